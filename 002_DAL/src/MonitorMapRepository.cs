/*
 * Loads and saves the list of monitor maps as MonitorMaps.xml in the server folder under the
 * common application data folder. GetMonitorMaps reads the file, and when that yields no maps it
 * returns a default set of blank maps. SaveMonitorMaps writes a whole list back. Failures are not
 * thrown: the reader logs to the console and yields an empty list, and the saver returns the
 * exception text.
 */
using Model;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DAL
{
    public class MonitorMapRepository : IMonitorMapRepository
    {
        /// <summary>
        /// Number of blank maps made when none are stored; their EW_ID values run from 0 to
        /// numMonitors - 1, that is 0 and 1.
        /// </summary>
        private int numMonitors = 2;

        public MonitorMapRepository()
        { }

        public ObservableCollection<MonitorMap> GetMonitorMaps()
        {
            ObservableCollection<MonitorMap> monitorMaps = new ObservableCollection<MonitorMap>();

            // An empty result here covers a missing file, an unreadable file and a file holding no
            // maps alike; all three lead to the blank defaults.
            monitorMaps = GetMonitorMaps_xml();

            // if there are no MonitorMaps, create 2 blank ones.
            if (monitorMaps.Count == 0)
            {
                for (int i = 0; i < numMonitors; i++)
                {
                    MonitorMap monitor = new MonitorMap()
                    {
                        EW_ID = i
                    };

                    monitorMaps.Add(monitor);
                }
            }

            return monitorMaps;
        }

        /// <summary>
        /// Reads MonitorMaps.xml in two passes: first into an XmlDocument with no resolver, then
        /// through XmlSerializer with a reader that has no resolver. A missing file gives an empty
        /// list without logging. A parse failure is written to the console and also gives an empty
        /// list.
        /// </summary>
        private ObservableCollection<MonitorMap> GetMonitorMaps_xml()
        {
            ObservableCollection<MonitorMap> monitorMaps = new ObservableCollection<MonitorMap>();
            string fileName = "MonitorMaps.xml";

            string sysPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string fullPath = sysPath + "\\CalneVel\\Latitude\\Server\\" + fileName;

            if (!File.Exists(fullPath))
            {
                return monitorMaps;
            }
            else
            {

                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(fullPath);

                    string xml = doc.OuterXml;

                    using (StringReader sr = new StringReader(xml))
                    {
                        XmlSerializer xsSubmit = new XmlSerializer(typeof(ObservableCollection<MonitorMap>));
                        using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
                        {
                            monitorMaps = (ObservableCollection<MonitorMap>)xsSubmit.Deserialize(reader);
                            reader.Close();
                        }
                        sr.Close();
                    }
                    return monitorMaps;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Exception: " + ex);
                    return monitorMaps;

                }
            }
        }

        /// <summary>
        /// Returns an empty string on success and exception text otherwise. A failure to create the
        /// folder sets the text but does not stop the method, so the save is still tried, and an
        /// error from the save replaces the folder error text.
        /// </summary>
        public String SaveMonitorMaps(ObservableCollection<MonitorMap> monitorMaps)
        {
            string retVal = "";

            try
            {
                string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

                if (!System.IO.Directory.Exists(sPath + "\\CalneVel\\Latitude\\Server"))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(sPath + "\\CalneVel\\Latitude\\Server");
                    }
                    catch (Exception ex)
                    {
                        retVal = ex.ToString();
                    }
                }

                string fullPath = sPath + "\\CalneVel\\Latitude\\Server\\MonitorMaps.xml";

                // The list is serialized to memory first and then loaded as a document, and only
                // that document is saved to the file path.
                XmlDocument doc = new XmlDocument();

                XmlSerializer xsSubmit = new XmlSerializer(typeof(ObservableCollection<MonitorMap>));
                MemoryStream xmlStream = new MemoryStream();


                try
                {
                    // Serializes xml to ms
                    xsSubmit.Serialize(xmlStream, monitorMaps);
                    // Resets stream position
                    xmlStream.Position = 0;
                    // Loads ms to doc
                    doc.Load(xmlStream);
                    // Saves doc
                    doc.Save(fullPath);
                }
                catch (Exception ex)
                {
                    retVal = ex.ToString();
                }
                finally
                {
                    // Releases the memory stream whether the save succeeded or not.
                    xmlStream.Close();
                    xmlStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner blocks, such as resolving the common
                // application data folder.
                retVal = ex.ToString();
            }

            return retVal;
        }
    }
}
