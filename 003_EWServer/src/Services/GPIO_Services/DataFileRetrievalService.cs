/*
 * Imports entries from files dropped for GPIO devices and appends them to the remote event log.
 * The public Retrieve asks the rack service for all GPIO devices. For each enabled text-file or
 * XML-file device, the private Retrieve renames the drop file to a temp name, parses it with the
 * text or XML reader, and hands the items to the matching WriteToDB overload. Each WriteToDB
 * overload stamps the device name, source ID and tick-based IDs onto the items and throws if the
 * repository append fails. The caller's catch then keeps the temp file and reports the error.
 */
using EW_Server.IOC;
using EW_Server.Messages.EventLoggingMessages;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using EW;

namespace EW_Server.Services.GPIO_Services
{
    /// <summary>
    /// Holds no state between calls except the device list, which each call to the public Retrieve
    /// replaces.
    /// </summary>
    class DataFileRetrievalService
    {
        /// <summary>
        /// Snapshot of the rack's GPIO devices, rebuilt on every Retrieve call and read only by
        /// that call's loop.
        /// </summary>
        List<GPIO> gpioDevices;
        
        public DataFileRetrievalService()
        {            
        }

        /// <summary>
        /// Processes only devices whose type is TEXT_FILE or XML_FILE and whose Status is true;
        /// other GPIO types and disabled devices are skipped. A failure on one device is caught
        /// inside the private Retrieve, so the loop still reaches the remaining devices.
        /// </summary>
        public void Retrieve()
        {
            // Resolved from the MvvmLight container on each call, so the service must be
            // registered before Retrieve runs.
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            gpioDevices = new List<GPIO>(rackService.GetGPIODevices());

            foreach (GPIO g in gpioDevices)
            {
                if ((g.GPIOType == Enums.GPIO_TYPE.TEXT_FILE || g.GPIOType == Enums.GPIO_TYPE.XML_FILE) && g.Status)
                    Retrieve(g);
            }
        }

        /// <summary>
        /// The drop file is renamed to "~" + name before reading. This lets the writer start a
        /// fresh drop file, and the same entries are not imported twice. A temp file that a failed
        /// run left is imported first; the drop file is moved on the next run.
        /// </summary>
        private void Retrieve(GPIO gpioDevice)
        {
            string activeFilePath = gpioDevice.FileLocation + @"\" + gpioDevice.FileName;
            string tempFilePath = gpioDevice.FileLocation + @"\~" + gpioDevice.FileName;

            List<string> dataRead = new List<string>();
            List<RemoteEventReportItem> reportItemsRead = new List<RemoteEventReportItem>();

            try
            {
                // Nothing to import when neither the drop file nor a left-over temp file exists.
                if (!File.Exists(activeFilePath) && !File.Exists(tempFilePath))
                    return;

                // Move file to "Temp" file name, unless an old temp file still holds entries to import
                if (File.Exists(activeFilePath) && !File.Exists(tempFilePath))
                {
                    File.Move(activeFilePath, tempFilePath);
                }

                // Both readers work on the temp path, which by now exists either from the move
                // above or from an earlier failed run.
                if (gpioDevice.GPIOType == Enums.GPIO_TYPE.TEXT_FILE)
                {
                    dataRead = RetrieveData_Text(tempFilePath);
                    // WriteToDB throws on a bad line or a failed append, which skips the delete
                    // below and leaves the temp file in place.
                    WriteToDB(gpioDevice, dataRead);
                }
                else if (gpioDevice.GPIOType == Enums.GPIO_TYPE.XML_FILE)
                {
                    reportItemsRead = RetrieveData_xml(tempFilePath);
                    WriteToDB(gpioDevice, reportItemsRead);
                }

                // delete temp file
                if (File.Exists(tempFilePath))
                    File.Delete(tempFilePath);
            }
            catch (Exception ex)
            {
                // The temp file is kept, so its entries are imported on the next run.
                EventReportItem reportItem = new EventReportItem();
                reportItem.TimeStamp = DateTime.Now;
                reportItem.Type = Enums.REPORT_TYPE.REPORT_ERROR;
                reportItem.Error = Errors.ERROR.IO_GENERAL_ERROR;
                reportItem.Details = "Could not import file! \n" + tempFilePath + "\n\n" + ex.Message;
                reportItem.Severity = Errors.SEVERITY.WARNING;
                Messenger.Default.Send(new EventLoggingMessage(reportItem));
            }
        }

        /// <summary>
        /// Reads the file line by line and keeps every non-empty line in order. A read error part
        /// way through stops the loop silently and returns the lines read so far. A missing or
        /// locked file makes the StreamReader constructor throw to the caller instead.
        /// </summary>
        private List<string> RetrieveData_Text(string file)
        {
            List<string> data = new List<string>();
            StreamReader reader = new StreamReader(file);
            string line = "";
            try
            {
                while ((line = reader.ReadLine()) != null)
                {
                    // Only the exactly empty string is dropped; a line of spaces is kept and later
                    // becomes an item with no parsed fields.
                    if (line != "")
                        data.Add(line);
                }
            }
            catch (Exception) { }

            reader.Close();

            return data;
        }

        /// <summary>
        /// Walks the XML with a forward-only reader. An audio start tag begins a new item, child
        /// elements fill its fields, and the matching audio end tag adds the item to the list.
        /// Elements that appear before the first audio tag write into the initial, unattached
        /// instance. Unknown elements are ignored.
        /// </summary>
        private List<RemoteEventReportItem> RetrieveData_xml(string file)
        {
            List<RemoteEventReportItem> reportItems = new List<RemoteEventReportItem>();
            RemoteEventReportItem reportItem = new RemoteEventReportItem();

            // Open File
            XmlTextReader xmlReader = new XmlTextReader(file);
            // With no resolver, external resources that the document refers to, such as a DTD, are
            // not fetched.
            xmlReader.XmlResolver = null;
            
            while (xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    switch (xmlReader.Name)
                    {
                        case "audio": reportItem = new RemoteEventReportItem();               
                            break;
                        
                        case "type": reportItem.Type = xmlReader.ReadString();
                            break;

                        case "played_date":
                            // The date must match MM/dd/yyyy exactly; a value that does not parse
                            // leaves DateTimeStamp unchanged and is not reported.
                            try { reportItem.DateTimeStamp = DateTime.ParseExact(xmlReader.ReadString(), "MM/dd/yyyy", null); }
                            catch (Exception) { }
                            break;

                        case "played_time":
                            try
                            {    
                                // The time is added to whatever DateTimeStamp already holds, so
                                // played_date must come before played_time. A played_time of
                                // 15:52:28 after a parsed date gives that date at 15:52:28.
                                TimeSpan time = TimeSpan.Parse(xmlReader.ReadString());
                                reportItem.DateTimeStamp = reportItem.DateTimeStamp.Add(time);
                            }
                            catch (Exception) { }
                            break;

                        case "number": reportItem.Cart = xmlReader.ReadString();
                            break;

                        case "cut": reportItem.Cut = xmlReader.ReadString();
                            break;

                        case "title": string title = xmlReader.ReadString();
                            reportItem.Title = title; 
                            break;

                        case "artist": string artist = xmlReader.ReadString();
                            reportItem.Artist = artist; 
                            break;
                    }
                }

                // An end tag named audio closes the item; the same object is added and replaced
                // only when the next audio start tag arrives.
                if (!xmlReader.IsStartElement() && xmlReader.Name == "audio")
                    reportItems.Add(reportItem);
            }

            // Close file
            xmlReader.Close();
            
            /* XML document structure 
           <?xml version="1.0"?>
           <log>
                <audio>
                    <type>spot</type>
                    <played_date>05/18/2015</played_date>
                    <played_time>15:52:28</played_time>
                    <number>CART001</number>
                    <cut>000</cut>
                    <title>Sample Title</title>
                    <artist>Sample Artist</artist>
                </audio>
            </log>
           */
            return reportItems;
        }
         
        /// <summary>
        /// Turns each line into one item by splitting on '~' into positional terms: term 0
        /// &lt;Date&gt;, 1 &lt;Time&gt;, 2 &lt;Cart&gt;, 3 &lt;Cut&gt;, 4 &lt;Title&gt;, 5
        /// &lt;Artist&gt;. For example,
        /// &lt;Date&gt;d~&lt;Time&gt;14:05:00~&lt;Cart&gt;C100~&lt;Cut&gt;001 gives a stamp of d at
        /// 14:05, cart C100 and cut 001, with no title or artist. A term in the wrong position or
        /// without its tag is ignored.
        /// </summary>
        private void WriteToDB(GPIO gpioDevice, List<string> dataToWrite)
        {
            List<RemoteEventReportItem> reportItems = new List<RemoteEventReportItem>();
            // IDs start at the current tick count and rise by one per item, so the items of one
            // batch get consecutive, distinct IDs.
            long i = DateTime.Now.Ticks;             

            foreach(string s in dataToWrite)
            {
                RemoteEventReportItem reportItem = new RemoteEventReportItem();
                DateTime d = DateTime.Now;
                d = d.Date;
                DateTime date = d.AddYears(100);
                TimeSpan time = new TimeSpan();

                string[] eachTerm = s.Split('~');

                // Try to parse DateTime
                if (eachTerm.Length > 1)
                {
                    // The time term is parsed only when term 0 starts with the <Date> tag; a line
                    // without it keeps the item's default DateTimeStamp.
                    if (eachTerm[0].StartsWith("<Date>"))
                    {
                        string sdate = eachTerm[0].Replace("<Date>", "");
                        // A bad date or time throws out of this method before the repository call,
                        // so no line of this file is written until the line is corrected.
                        date = DateTime.Parse(sdate);
                        string sTime = eachTerm[1].Replace("<Time>", "");
                        time = TimeSpan.Parse(sTime);
                        reportItem.DateTimeStamp = date.Add(time);
                    }
                }

                // Every item from a text file gets the fixed type SongSpot, unlike XML items,
                // which take their type from the file.
                reportItem.Type = "SongSpot";

                // Parse rest of terms
                if (eachTerm.Length > 2)
                {
                    // Contains is used here instead of StartsWith, and Replace strips the tag
                    // wherever it appears in the term.
                    if (eachTerm[2].Contains("<Cart>"))
                    {
                        string cart = eachTerm[2].Replace("<Cart>", "");
                        reportItem.Cart = cart;
                    }
                }

                if (eachTerm.Length > 3)
                {
                    if (eachTerm[3].Contains("<Cut>"))
                    {
                        string cut = eachTerm[3].Replace("<Cut>", "");
                        reportItem.Cut = cut;
                    }
                }

                if (eachTerm.Length > 4)
                {
                    if (eachTerm[4].Contains("<Title>"))
                    {
                        string title = eachTerm[4].Replace("<Title>", "");
                        reportItem.Title = title;
                    }
                }

                if (eachTerm.Length > 5)
                {
                    if (eachTerm[5].Contains("<Artist>"))
                    {
                        string artist = eachTerm[5].Replace("<Artist>", "");
                        reportItem.Artist = artist;
                    }
                }
                                
                reportItem.Event = gpioDevice.Name;
                reportItem.ID = i;
                i++;
                reportItem.Message = "";
                reportItem.SentFrom = "Text File";
                reportItem.Source = gpioDevice.SourceID;
                reportItem.SourceName = "";
                reportItem.Status = "";

                reportItems.Add(reportItem);
            }

            DAL.MySQL.RemoteEventLogRepository repo = new DAL.MySQL.RemoteEventLogRepository();
            // One append covers the whole file; a false result becomes an exception so that
            // Retrieve keeps the temp file.
            if (!repo.AppendRemoteEventReportItems(reportItems))
                throw new Exception("Could not write to the remote event log.");
        }

        /// <summary>
        /// Items parsed from XML already carry their type, stamp and play fields. This overload
        /// fills only the device fields and the IDs, numbering them from the current tick count as
        /// the text overload does.
        /// </summary>
        private void WriteToDB(GPIO gpioDevice, List<RemoteEventReportItem> reportItems)
        {
            long i = DateTime.Now.Ticks;

            foreach(RemoteEventReportItem r in reportItems)
            {
                r.Event = gpioDevice.Name;
                r.ID = i;
                r.Message = "";
                r.SentFrom = "XML File";
                r.Source = gpioDevice.SourceID;
                r.SourceName = "";
                r.Status = "";
                i++;
            }

            DAL.MySQL.RemoteEventLogRepository repo = new DAL.MySQL.RemoteEventLogRepository();
            if (!repo.AppendRemoteEventReportItems(reportItems))
                throw new Exception("Could not write to the remote event log.");
        }
    }
}
