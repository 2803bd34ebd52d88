/*
 * Loads the meter list from an XML file in the server folder under the common application data
 * folder, and saves it back there. When the XML file is absent, it reads a binary .dat file
 * instead. GetMeters is the entry point. It reads the stored list, clears each meter's alarm
 * state, and pads the list with blank meters up to the requested count. The copy methods build new
 * Meter objects from existing ones through a Meter constructor, passing the clearSDAlarms flag on.
 */
using static EW.Errors;
using Model;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DAL
{
    public class MeterRepository : IMeterRepository
    {
        /// <summary>
        /// Holds the list last built by GetMeters; no other method in the class reads or sets it.
        /// </summary>
        private ObservableCollection<Meter> meters;

        public MeterRepository()
        { }

        /// <summary>
        /// Returns at least numSources meters. New meters are indexed from the current count: with
        /// 3 stored and numSources 5, meters with Index 3 and 4 are added. A stored list longer
        /// than numSources is returned as it is, not trimmed.
        /// </summary>
        public ObservableCollection<Meter> GetMeters(int numSources)
        {
            meters = new ObservableCollection<Meter>();

            meters = GetMeter_xml();

            foreach (Meter met in meters)
            {
                // Alarm state is not carried over from the file. Every loaded meter starts with no
                // pending or raised alarm on either side, and both time stamps are set to the
                // moment of loading.
                met.SDAlarmPending_Left = false;
                met.SDAlarmPending_Right = false;
                met.SDAlarm_Left = false;
                met.SDAlarm_LR = false;
                met.SDAlarm_Right = false;
                met.SDTimeStamp_Left = DateTime.Now;
                met.SDTimeStamp_Right = DateTime.Now;
            }

            // If there are NOT enough meters, then create "blank"
            // sources to match the number in the list.
            if(meters.Count < numSources)
            {
                for (int i = meters.Count; i < numSources; i++)
                {

                    Meter thisMeter = new Meter()
                    {
                        Index = i
                    };

                    meters.Add(thisMeter);
                }
            }
            return meters;
        }
        
        /// <summary>
        /// Reads the binary form of the list; only GetMeter_xml calls it, when Meters.xml is
        /// missing. Returns an empty list when the .dat file is absent too. No exception is caught
        /// here, so a read or cast failure reaches GetMeters' caller.
        /// </summary>
        private ObservableCollection<Meter> GetMeter_dat()
        {
            ObservableCollection<Meter> all_meters = new ObservableCollection<Meter>();
            string fileName = "Meters.dat";

            string sysPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string fullPath = sysPath + "\\CalneVel\\Latitude\\Server\\" + fileName;


            if (!File.Exists(fullPath))
                return all_meters;
            else
            {
                using (Stream stream = File.OpenRead(fullPath))
                {
                    var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    binaryFormatter.Binder = new BinRepository.BinFileBinder();
                    all_meters = (ObservableCollection<Meter>)binaryFormatter.Deserialize(stream);
                    return all_meters;
                }
            }
        }

        /// <summary>
        /// Loads the file into an XmlDocument with no resolver, then deserializes its text through
        /// a reader that also has no resolver, so references in the file are not fetched. Any
        /// failure is written to the console and the empty list is returned, so a bad file reads as
        /// a list with no meters.
        /// </summary>
        private ObservableCollection<Meter> GetMeter_xml()
        {
            ObservableCollection<Meter> all_meters = new ObservableCollection<Meter>();
            string fileName = "Meters.xml";

            string sysPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string fullPath = sysPath + "\\CalneVel\\Latitude\\Server\\" + fileName;


            if (!File.Exists(fullPath))
            {
                // Try to load info from .dat file
                all_meters = GetMeter_dat();
                return all_meters;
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
                        XmlSerializer xsSubmit = new XmlSerializer(typeof(ObservableCollection<Meter>));
                        using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
                        {
                            all_meters = (ObservableCollection<Meter>)xsSubmit.Deserialize(reader);
                            reader.Close();
                        }
                        sr.Close();
                    }
                    return all_meters;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Exception: " + ex);
                    return all_meters;

                }
            }
        }

        public Meter GetMeterCopy(Meter _meter, bool clearSDAlarms)
        {

            Meter newMeter = new Meter(_meter, clearSDAlarms);

            return newMeter;
        }

        /// <summary>
        /// Copies in order, so index i of the result is built from index i of the input; an empty
        /// input gives an empty list.
        /// </summary>
        public ObservableCollection<Meter> GetMetersCopy(ObservableCollection<Meter> _meters, bool clearSDAlarms)
        {
            ObservableCollection<Meter> newMeters = new ObservableCollection<Meter>();
            Meter newMeter;

            for (int i = 0; i < _meters.Count; i++)
            {
                newMeter = new Meter(_meters[i], clearSDAlarms);
                newMeters.Add(newMeter);
            }

            return newMeters;
        }

        /// <summary>
        /// Creates the server folder if it is missing, and returns IO_CREATE_FOLDER_ERROR without
        /// writing anything if that fails. Otherwise it serializes the whole list and replaces
        /// Meters.xml, returning IO_SAVE_FILE_ERROR on any failure and NO_ERROR on success.
        /// </summary>
        public ERROR SaveMeters(ObservableCollection<Meter> meters)
        {
            ERROR retVal = ERROR.NO_ERROR;

            string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            if (!System.IO.Directory.Exists(sPath + "\\CalneVel\\Latitude\\Server"))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(sPath + "\\CalneVel\\Latitude\\Server");
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }

            string fullPath = sPath + "\\CalneVel\\Latitude\\Server\\Meters.xml";

            XmlDocument doc = new XmlDocument();

            XmlSerializer xsSubmit = new XmlSerializer(typeof(ObservableCollection<Meter>));
            MemoryStream xmlStream = new MemoryStream();


            try
            {
                // Serializes xml to ms
                xsSubmit.Serialize(xmlStream, meters);
                // Resets stream position
                xmlStream.Position = 0;
                // Loads ms to doc
                doc.Load(xmlStream);
                // Saves doc
                doc.Save(fullPath);
                retVal = ERROR.NO_ERROR;
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                retVal = ERROR.IO_SAVE_FILE_ERROR;
            }
            finally
            {
                // Runs after both success and failure, so the memory stream is released either
                // way.
                xmlStream.Close();
                xmlStream.Dispose();
            }

            return retVal;
        }
    }
}
