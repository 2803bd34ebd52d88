using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Model;
using static EW.Errors;
using static EW.Enums;
using DAL;

namespace DAL.SystemSettings
{
    /// <summary>
    /// Settings live in CommonApplicationData under CalneVel\Latitude\Server\Settings.xml, shared by
    /// all users of the machine.
    /// </summary>
    public class AppSettingsRepository : IAppSettingsRepository
    {
        // Read AppSettings from xml file in system's common Application Data folder
        public AppSettings OpenAppSettings()
        {
            AppSettings ret = new AppSettings();

            // The new instance above is replaced by whatever the loader returns; the loader itself
            // falls back to a default instance.
            ret = OpenAppSettings_xml();

            return ret;
        }

        // Save the AppSettings settings to the xml file 
        public ERROR SaveAppSettings(AppSettings appSettings)
        {
            // Get the common Application Data folder
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // If the directory doesn't exist then create it if there are none is there 
            if (!Directory.Exists(path + @"\EchoWave\Latitude\Server"))
            {
                // Try to create the directory.
                try
                {
                    // CreateDirectory builds every missing folder on the path, so the CalneVel and
                    // Latitude levels are created too.
                    Directory.CreateDirectory(path + @"\EchoWave\Latitude\Server");
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                    // A failed directory creation is reported as IO_CREATE_FOLDER_ERROR rather
                    // than thrown.
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }
            
            string fullPath = path + @"\EchoWave\Latitude\Server\Settings.xml";

            XmlDocument xmlDoc = new XmlDocument();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AppSettings));
            var memoryStream = new MemoryStream();

            try
            {
                // The serializer writes into memory first so a serialization failure never touches
                // the file on disk.
                xmlSerializer.Serialize(memoryStream, appSettings);
                // The stream must be rewound before loading, or XmlDocument would read from the
                // end and find no content.
                memoryStream.Position = 0;
                xmlDoc.Load(memoryStream);
                // Save overwrites any existing Settings.xml.
                xmlDoc.Save(fullPath);
                return ERROR.NO_ERROR;
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
                // Serialization and write failures are returned as IO_SAVE_FILE_ERROR.
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            finally
            {
                memoryStream.Close();
                memoryStream.Dispose();
            }           
        }
       
        // Open AppSettings from xml file
        private AppSettings OpenAppSettings_xml()
        {
            AppSettings ret = new AppSettings();

            string filename = @"Settings.xml";
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string fullPath = path + @"\EchoWave\Latitude\Server\" + filename;

            //see if file exists
            if (!File.Exists(fullPath))
            {
                // A missing file is not an error; callers get a default AppSettings.
                return ret;
            }

            // Try to load the application setting
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fullPath);

                //Have to get the xmldocument into a string before the Deserializer, so :
                String strXml = xmlDoc.OuterXml;

                using (StringReader reader = new StringReader(strXml))
                {
                    Type type = typeof(AppSettings);
                    XmlSerializer serializer = new XmlSerializer(type);
                    // The reader also gets a null resolver so the deserialization pass cannot
                    // resolve external references either.
                    using (XmlReader xreader = new XmlTextReader(reader) { XmlResolver = null })
                    {
                        ret = (AppSettings)serializer.Deserialize(xreader);
                        xreader.Close();
                    }
                    reader.Close();
                }

                return ret;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Exception: " + ex);
                // Any parse or deserialization failure yields a default AppSettings, so a corrupt
                // file silently looks like first start.
                return ret;
            }
        }        
    }
}
