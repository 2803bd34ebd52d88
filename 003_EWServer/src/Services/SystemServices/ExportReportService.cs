/*
 * Writes the event report items for a date range to a timestamped text or CSV file in a Reports
 * folder under common application data, then opens the file. All the work runs from the
 * constructor. The fields capture the range, report type and format, and ExportReport reads the
 * items from the report repository, writes a header and one line per item, and passes the path to
 * Process.Start. A failure deleting or creating the file is sent as an EventLoggingMessage
 * warning, and the export then stops without opening anything.
 */
using EW;
using EW_Server.IOC;
using EW_Server.Messages.EventLoggingMessages;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.Generic;
using System.IO;

namespace EW_Server.Services.SystemServices
{
    /// <summary>
    /// Exports event reports to a text or CSV file 
    /// </summary>
    public class ExportReportService
    {
        private DateTime From;
        private DateTime To;
        private Enums.REPORT_TYPE ReportType;
        private Enums.EXPORT_OPTION ExportAs;
        /// <summary>
        /// Holds the error or event description for the current line; it is cleared per item, so an
        /// item of any other type leaves the column empty.
        /// </summary>
        private string Event_Error = "";

        public ExportReportService(DateTime from, DateTime to, Enums.REPORT_TYPE reportType, Enums.EXPORT_OPTION exportAs)
        {
            this.From = from;
            this.To = to;
            this.ReportType = reportType;
            this.ExportAs = exportAs;

            // Creating the service performs the whole export; there is no separate call to make.
            ExportReport();
        }

        private void ExportReport()
        {
            DAL.IReportRepository dalRepo = new DAL.ReportRepository();
            List<EventReportItem> reportItems = new List<EventReportItem>();
            reportItems = dalRepo.GetReportItems(From, To, this.ReportType);

            // The folder is created before the file name is built, so the writer below has a
            // directory to write into.
            string reportDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Reports";
            IOServices.CreateFolderService cfs = new IOServices.CreateFolderService();
            cfs.CreateFolder(reportDirectory);

            // create file name
            string fileExtension = "txt";
            // The name carries the time down to milliseconds, and "yyy" still prints the full
            // four-digit year.
            string filename = reportDirectory + @"\" + DateTime.Now.ToString("yyyMMdd_HHmmss_fff") + " Report." + fileExtension;

            string SourceName = "";
            string Details = "";
            string Severity = "";
            string Spacer = " ";
            string Seperator = "\t";
            string DetailSeperator = "";

            // For CSV the extension and file name are rebuilt and every separator becomes a comma.
            // The text format uses a tab between the main fields, a space before the source name
            // and the state, and nothing before the details.
            if (this.ExportAs == Enums.EXPORT_OPTION.CSV)
            {
                fileExtension = "csv";
                filename = reportDirectory + @"\" + DateTime.Now.ToString("yyyMMdd_HHmmss_fff") + " Report." + fileExtension;
                Spacer = ",";
                Seperator = ",";
                DetailSeperator = ",";
            }

            // Delete if the report file was already created
            if (System.IO.File.Exists(filename))
            {
                // An existing file with the same name is deleted first; if deletion throws, a
                // warning is logged and the export ends.
                try
                {
                    System.IO.File.Delete(filename);
                }
                catch (Exception ex)
                {
                    EventReportItem reportItem = new EventReportItem();
                    reportItem.TimeStamp = DateTime.Now;
                    reportItem.Type = Enums.REPORT_TYPE.REPORT_ERROR;
                    reportItem.Error = Errors.ERROR.IO_DELETE_FILE_ERROR;
                    reportItem.Details = "Could not delete existing file! \n" + filename + "\n\n" + ex.Message;
                    reportItem.Severity = Errors.SEVERITY.WARNING;
                    EventLoggingMessage messege = new EventLoggingMessage(reportItem);
                    Messenger.Default.Send(messege);        // records in log and database and ports
                    // Returning here means the file is not opened. A failed create below returns
                    // too.
                    return;
                }
            }

            // Create the file
            if (!System.IO.File.Exists(filename))
            {
                try
                {
                    // The writer is disposed at the end of the using block, which flushes and
                    // closes the file before it is opened at the end of the method.
                    using (StreamWriter sw = System.IO.File.CreateText(filename))
                    {
                        // The server name comes from the rack service registered in SimpleIoc. It
                        // is added as a " - name" suffix only when the info is not null and the
                        // name is not empty.
                        IRackService rs = SimpleIoc.Default.GetInstance<IRackService>();
                        ServerInfo info = rs.GetServerInfo();
                        string serverName = "";
                        if (info != null)
                            if (info.ServerName != "")
                                serverName = " - " + info.ServerName;

                        sw.WriteLine("CalneVel Latitude Event Report" + serverName);
                        sw.WriteLine("From: " + this.From.ToShortDateString() + "  To " + To.ToShortDateString() );
                        sw.WriteLine(Enums.GetEnumDescription(ReportType));
                        sw.WriteLine();

                        foreach (EventReportItem reportItem in reportItems)
                        {
                            Event_Error = "";

                            if (reportItem.Type == Enums.REPORT_TYPE.REPORT_ERROR)
                            {
                                Event_Error = Enums.GetEnumDescription(reportItem.Error) + Spacer;
                            }
                            else if (reportItem.Type == Enums.REPORT_TYPE.REPORT_EVENT)
                            {
                                Event_Error = Enums.GetEnumDescription(reportItem.Event) + Spacer;
                            }

                            // A negative source number means the item has no source, so the source
                            // column is left blank.
                            if (reportItem.SourceNumber < 0)
                                SourceName = "";
                            else
                                SourceName = reportItem.SourceName;

                            Details = "";
                            // Non-empty details go on their own tab-indented line under the item.
                            if (reportItem.Details != "")
                                Details = "\n\t" + reportItem.Details;

                            Severity = Enums.GetEnumDescription(reportItem.Severity);
                            // Informational severities are wrapped in parentheses, so a
                            // description D is written as (D).
                            if (reportItem.Severity == Errors.SEVERITY.INFORMATIONAL)
                                Severity = "(" + Severity + ")";

                            // Title and type description are joined with no separator between
                            // them. Event_Error already ends in Spacer, and one more Spacer
                            // follows it before the source name.
                            sw.WriteLine(reportItem.TimeStamp
                                + Seperator + reportItem.Title
                                + Enums.GetEnumDescription(reportItem.Type)
                                + Seperator + reportItem.Message
                                + Seperator + Event_Error
                                + Spacer + SourceName
                                + Spacer + Enums.GetEnumDescription(reportItem.State) 
                                + DetailSeperator + Details
                                + Seperator + Severity);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while creating or writing the file ends in an
                    // IO_CREATE_FILE_ERROR warning, and the file is not opened.
                    EventReportItem reportItem = new EventReportItem();
                    reportItem.TimeStamp = DateTime.Now;
                    reportItem.Type = Enums.REPORT_TYPE.REPORT_ERROR;
                    reportItem.Error = Errors.ERROR.IO_CREATE_FILE_ERROR;
                    reportItem.Details = "Could not create file! \n" + filename;
                    reportItem.Severity = Errors.SEVERITY.WARNING;
                    EventLoggingMessage messege = new EventLoggingMessage(reportItem);
                    Messenger.Default.Send(messege);        // records in log and database and ports
                    return;
                }
            }


            // This point is reached only after the file was written without an exception.
            System.Diagnostics.Process.Start(filename);

        }

    }
}
