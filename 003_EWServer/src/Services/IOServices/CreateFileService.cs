/*
 * Makes sure a log file exists for a folder and file name, and returns an ERROR code. If needed it
 * creates the folder and a file with a short header. The work runs in a Task that the caller waits
 * on. A local Error variable shared with the lambda carries the result back. Each step's outcome
 * is published as an EventLoggingMessage on the MvvmLight default Messenger, and a failure caught
 * by the outer handler skips the file step.
 */
using System.IO;
using static EW.Errors;
using static EW.Enums;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using Model;
using EW_Server.Messages.EventLoggingMessages;
using System;

namespace EW_Server.Services.IOServices
{
    public class CreateFileService
    {
        public CreateFileService()
        {
            
        }       

        /// <summary>
        /// Returns NO_ERROR when the file already exists or was just created. Returns
        /// IO_CREATE_FOLDER_ERROR when the outer folder step throws and IO_CREATE_FILE_ERROR when
        /// writing the file throws.
        /// </summary>
        public ERROR CreateFile(string location, string fileName)
        {
            ERROR Error;
            // Joined with a single backslash, so Logs plus EventLog.txt gives Logs\EventLog.txt,
            // and a location already ending in a backslash yields two.
            string filePath = location + "\\" + fileName;

            // An existing file is left untouched and no event is sent; only a missing file reaches
            // the task below.
            if (File.Exists(filePath))
                return ERROR.NO_ERROR;
            else
            {
                // The lambda captures this variable, so whatever it assigns inside the task is
                // what the return below sees.
                Error = ERROR.NO_ERROR;

                //Create the log file on a seperate thread in an attempt to increase performance
                Task task = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // attempt to create the directory if it doesn't exist
                        if (!Directory.Exists(location))
                        {
                            try
                            {
                                // A failure here is only written to the console and does not reach
                                // the outer catch.
                                Directory.CreateDirectory(location);
                            }
                            catch (Exception e)
                            {
                                Console.Write(e.Message);
                            }
                        }

                        EventReportItem eventReportItem = new EventReportItem();
                        eventReportItem.TimeStamp = DateTime.Now;
                        eventReportItem.Type = REPORT_TYPE.REPORT_EVENT;
                        eventReportItem.Event = EVENT.DIRECTORY_CREATED;                        
                        eventReportItem.Details = location;                        
                        eventReportItem.State = EVENT_STATE.Successful;
                        EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(eventReportItem);

                        //Log to event                        
                        Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);
                    }
                    catch (Exception e)
                    {
                        //Log to event                        
                        EventReportItem eventReportItem = new EventReportItem();
                        eventReportItem.TimeStamp = DateTime.Now;
                        eventReportItem.Type = REPORT_TYPE.REPORT_ERROR;
                        eventReportItem.Error = ERROR.IO_CREATE_FOLDER_ERROR;                        
                        eventReportItem.Details = location + " - " + e.Message.ToString();
                        eventReportItem.Severity = SEVERITY.SEVERE;
                        EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(eventReportItem);                        
                        Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);

                        // Setting Error here makes the check below skip file creation, and the
                        // method returns this code.
                        Error = ERROR.IO_CREATE_FOLDER_ERROR;
                    }

                    if (Error == ERROR.NO_ERROR)
                    {
                        StreamWriter sw = null;

                        try
                        {                            
                            // CreateText opens the path for writing UTF-8 text and creates the
                            // file, which the existence check above found missing at that moment.
                            sw = File.CreateText(filePath);                            
                            // Matching is case-sensitive: EventLog.txt gets the event header,
                            // eventlog.txt gets none, a name containing both words gets both
                            // lines, and every file ends with one blank line.
                            if (fileName.Contains("Event"))
                                sw.WriteLine("EchoWave Event Log");

                            if (fileName.Contains("Error"))
                                sw.WriteLine("EchoWave Error Log");

                            sw.WriteLine("");
                            // Closing flushes the header before the success event is sent; the
                            // catch and finally may close the writer again, which StreamWriter
                            // allows.
                            sw.Close();

                            EventReportItem eventReportItem = new EventReportItem();
                            eventReportItem.TimeStamp = DateTime.Now;
                            eventReportItem.Type = REPORT_TYPE.REPORT_EVENT;
                            eventReportItem.Event = EVENT.FILE_CREATED;                            
                            // Details records the folder, not the file name.
                            eventReportItem.Details = location;                            
                            eventReportItem.State = EVENT_STATE.Successful;
                            EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(eventReportItem);

                            //Log to event                            
                            Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);
                        }
                        catch (Exception e)
                        {
                            Console.Write("Exception - " + e.Message);
                            if (sw != null)
                                sw.Close();

                            EventReportItem eventReportItem = new EventReportItem();
                            eventReportItem.TimeStamp = DateTime.Now;
                            eventReportItem.Type = REPORT_TYPE.REPORT_ERROR;
                            eventReportItem.Error = ERROR.IO_CREATE_FILE_ERROR;                            
                            eventReportItem.Details = location + " - " + e.Message.ToString();
                            eventReportItem.Severity = SEVERITY.SEVERE;
                            EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(eventReportItem);
                            Messenger.Default.Send<EventLoggingMessage>(eventLoggingMessage);

                            // Returned to the caller once the task has finished.
                            Error = ERROR.IO_CREATE_FILE_ERROR;
                        }
                        finally
                        {
                            if (sw != null)
                                sw.Close();
                        }
                    }
                });

                // Blocks the caller until the task ends, so Error holds the task's final value;
                // without this wait the method would return NO_ERROR before the work finished.
                task.Wait();

                return Error;
            }
        }
    }
}
