using System;
using System.Linq;
using Model;
using EW;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DAL
{
    /// <summary>
    /// Stores the audio device choices in AudioDevices.xml, and reads the binary AudioDevices.dat
    /// only when no XML file exists.
    /// </summary>
    public class SoundcardRepository : ISoundcardRepository
    {
        ObservableCollection<Soundcard> soundcards_selected;


        public SoundcardRepository()
        {
        }
        /// <summary>
        /// A missing file yields an empty collection. Deserialisation errors are not caught here
        /// and pass to the caller.
        /// </summary>
        private ObservableCollection<Soundcard> GetSoundcardsSelected_dat()
        {
            ObservableCollection<Soundcard> sources = new ObservableCollection<Soundcard>();

            string fileName = @"AudioDevices.dat";
            string basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string strPath = basePath + @"\EchoWave\Latitude\Server\" + fileName;

            if (!File.Exists(strPath))
                return sources;

            using (Stream stream = File.OpenRead(strPath))
            {
                var bformatter = new BinaryFormatter();
                bformatter.Binder = new BinRepository.BinFileBinder();
                sources = (ObservableCollection<Soundcard>)bformatter.Deserialize(stream);
                return sources;
            }
        }

        /// <summary>
        /// An XML parse failure returns an empty collection; the .dat file is tried only when the
        /// XML file is absent.
        /// </summary>
        private ObservableCollection<Soundcard> GetSoundcardSelected_xml()
        {
            ObservableCollection<Soundcard> sources = new ObservableCollection<Soundcard>();

            string fileName = @"AudioDevices.xml";
            string basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string strPath = basePath + @"\EchoWave\Latitude\Server\" + fileName;

            if (!File.Exists(strPath))
            {
                sources = GetSoundcardsSelected_dat();
                return sources;
            }

            try
            {
                //Step 1  : Load Xml file
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(strPath);

                //Step 2 : Prepare Xml String
                string xmlData = xmldoc.OuterXml;

                //Step 3 : Initialize string reader class to prepare stream 
                using (StringReader stringReader = new StringReader(xmlData))
                {
                    //Step 4 : Type let you inform the serializer about the type of class data stream will have
                    Type dataTypeClass = typeof(ObservableCollection<Soundcard>);

                    //Step 5 : Initialize xml serializer
                    XmlSerializer serializer_Souncard = new XmlSerializer(dataTypeClass);

                    //Step 6 : Initialize xml reader with string reader
                    using (XmlReader xmlReader = new XmlTextReader(stringReader))
                    {
                        //We got using class that take care of impliciate close and dispose so no need of reader close separetly.
                        //Step 7 : Deserialize binds data with object and let you access it
                        sources = (ObservableCollection<Soundcard>)serializer_Souncard.Deserialize(xmlReader);


                        xmlReader.Close();
                    }

                    stringReader.Close();
                }

                return sources;

            }

            catch (Exception ex)
            {
                Console.WriteLine("Exception: " + ex);
                return sources;
            }

        }


        /// <summary>
        /// Pads the stored list with new Soundcard(true) entries up to numSources, using the index
        /// as EW_ID. Example: 2 stored and numSources 4 adds entries with EW_ID 2 and 3. A longer
        /// stored list is returned as it is.
        /// </summary>
        public ObservableCollection<Soundcard> GetSoundcardsSelected(int numSources)
        {
            soundcards_selected = new ObservableCollection<Soundcard>();
            soundcards_selected = GetSoundcardSelected_xml();
            
            if (soundcards_selected.Count < numSources)
            {
                for (int i = soundcards_selected.Count; i < numSources; i++)
                {
                    Soundcard hardware = new Soundcard(true);
                    hardware.EW_ID = i;
                    soundcards_selected.Add(hardware);
                }
            }
            return soundcards_selected;
        }

        /// <summary>
        /// Builds a new collection whose items are made with the Soundcard copy constructor, so the
        /// list itself can be changed without changing the input list.
        /// </summary>
        public ObservableCollection<Soundcard> GetSoundcardsSelectedCopy(ObservableCollection<Soundcard> _soundcardsSelected)
        {
            ObservableCollection<Soundcard> soundcards = new ObservableCollection<Soundcard>();
            for (int i = 0; i < _soundcardsSelected.Count; i++)
            {
                Soundcard soundcard = new Soundcard(_soundcardsSelected[i]);
                soundcards.Add(soundcard);
            }
            
            return soundcards;
        }

        public Soundcard GetSoundcardSelectedBy_ID(int id)
        {
            soundcards_selected = new ObservableCollection<Soundcard>();
            Soundcard ret = new Soundcard(true);
            soundcards_selected = GetSoundcardSelected_xml();
            

            //If there aren't any soundcards then create 4 dummy ones
            if (soundcards_selected.Count == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    Soundcard hardware = new Soundcard(true);
                    soundcards_selected.Add(hardware);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns an empty string on success, otherwise the text of the last exception caught.
        /// Callers must test for a non-empty result.
        /// </summary>
        public String SaveSoundcardsForSources(ObservableCollection<Soundcard> soundcardsForSources)
        {
            string strSaveSoundcardsResult = "";

            try{

                // Step 1 - Get path to save the AudioDevice.xml file to
                String m_basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                if (!System.IO.Directory.Exists(m_basePath + @"\EchoWave\Latitude\Server"))
                {
                    // We should only get here if the &"\EchoWave\Latitude\Server" folder didn't exist during application startup
                    try
                    {
                        System.IO.Directory.CreateDirectory(m_basePath + @"\EchoWave\Latitude\Server");
                    }
                    catch (Exception ex)
                    {
                        // A folder creation failure is recorded, but the save is still attempted,
                        // and any error from the save replaces this text.
                        strSaveSoundcardsResult = ex.ToString();
                    }
                }

                // Step - Save Source XML
                String strPath = m_basePath + @"\EchoWave\Latitude\Server\AudioDevices.xml";

                //Document object represent the full XML document
                XmlDocument xmldoc = new XmlDocument();

                //XmlSerializer use for generatting Xml
                XmlSerializer serializer_Source_Info = new XmlSerializer(typeof(ObservableCollection<Soundcard>));

                //Memory Stream is equivalent to FileStream.It streams data from memory.
                MemoryStream memStream = new MemoryStream();

                //To avoid extra spaces provide memoryStream.Position at start
                try
                {
                    serializer_Source_Info.Serialize(memStream, soundcardsForSources);

                    //Load Serialize object in Xml document 
                    memStream.Position = 0;
                    // The stream must be rewound after serialising, or Load would start at its end
                    // and find no document.
                    xmldoc.Load(memStream);
                    xmldoc.Save(strPath);
                }
                catch (Exception ex)
                {
                    strSaveSoundcardsResult = ex.ToString();
                }
                finally
                {
                    memStream.Close();
                    memStream.Dispose();
                }

            } catch (Exception ex)
            {
                strSaveSoundcardsResult = ex.ToString();
            }

            return strSaveSoundcardsResult;
        }

        /// <summary>
        /// Checks only for the XML file, so an existing AudioDevices.dat alone gives false.
        /// </summary>
        public Boolean AudioDevicesFileExists()
        {
            // Step 1 - Get path to Audiodevices.xml file
            String basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            // Make sure the base folder exists
            if (!System.IO.Directory.Exists(basePath + @"\EchoWave\Latitude\Server"))
                return false;

            // Full Path to File
            String strPath = basePath + @"\EchoWave\Latitude\Server\AudioDevices.xml";

            // Step 2 - Check for the AudioDevices.xml file
            return File.Exists(strPath);
        }
    }
}
