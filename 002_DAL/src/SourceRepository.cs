using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.IO;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Model;
using System.Runtime.Serialization.Formatters.Binary;

namespace DAL
{
    /// <summary>
    /// Each source has its own file in the Server folder: Source_N.xml for left sources and
    /// Source_NR.xml for right sources. Binary .dat files of the same names are read when no XML
    /// file exists.
    /// </summary>
    public class SourceRepository : ISourceRepository
    {
        #region Constructors

        public SourceRepository()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ids above 99 are right sources. Example: id 0 reads Source_1.dat and id 104 reads
        /// Source_5R.dat. SourceExists is set only when a file is found; otherwise the default
        /// Source(id) is returned.
        /// </summary>
        private Source GetSource_dat(Int32 intSource)
        {
            Source source = new Source(intSource);

            int intSourceAdjusted = intSource + 1;

            string fileName = @"Source_" + intSourceAdjusted.ToString() + ".dat";
            if (intSource > 99)
            {
                // We're dealing with a right source
                intSourceAdjusted = intSource - 100 + 1;
                fileName = @"Source_" + intSourceAdjusted.ToString() + "R.dat";
            }
            string basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string strPath = basePath + @"\EchoWave\Latitude\Server\" + fileName;

            if (!File.Exists(strPath))
                return source;

            using (Stream stream = File.OpenRead(strPath))
            {
                var bformatter = new BinaryFormatter();
                bformatter.Binder = new BinRepository.BinFileBinder();
                source = (Source)bformatter.Deserialize(stream);
                source.SourceExists = true;
                return source;
            }
        }

        /// <summary>
        /// Uses the same naming as GetSource_dat with .xml, and falls back to .dat only when no XML
        /// file exists. A parse failure returns the default Source(id). SourceExists is not set
        /// here, so it keeps whatever the file holds.
        /// </summary>
        private Source GetSource_xml(Int32 intSource)
        {
            Source source = new Source(intSource);

            int intSourceAdjusted = intSource + 1;

            string fileName = @"Source_" + intSourceAdjusted.ToString() + ".xml";
            if (intSource > 99)
            {
                // We're dealing with a right source
                intSourceAdjusted = intSource - 100 + 1;
                fileName = @"Source_" + intSourceAdjusted.ToString() + "R.xml";
            }
            string basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string strPath = basePath + @"\EchoWave\Latitude\Server\" + fileName;

            // If we don't find the XML file for the source check for the source file saved as .dat.
            if (!File.Exists(strPath))
            {
                source = GetSource_dat(intSource);
                return source;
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
                    Type dataTypeClass = typeof(Source);

                    //Step 5 : Initialize xml serializer
                    XmlSerializer serializer_Source_Info = new XmlSerializer(dataTypeClass);

                    //Step 6 : Initialize xml reader with string reader
                    using (XmlReader xmlReader = new XmlTextReader(stringReader))
                    {
                        //We got using class that take care of impliciate close and dispose so no need of reader close separetly.
                        //Step 7 : Deserialize binds data with object and let you access it
                        source = (Source)serializer_Source_Info.Deserialize(xmlReader);

                        xmlReader.Close();
                    }

                    stringReader.Close();
                }

                return source;

            }
            catch (Exception ex)
            {
                Console.Write("Exception - " + ex.Message );
                return source;
            }
            
        }

        /// <summary>
        /// Builds a new collection whose items are made with the Source copy constructor.
        /// </summary>
        public ObservableCollection<Source> GetSourcesCopy(ObservableCollection<Source> _sources)
        {
            ObservableCollection<Source> sources = new ObservableCollection<Source>();
            for (int i = 0; i < _sources.Count; i++)
            {
                Source source = new Source(_sources[i]);
                sources.Add(source);
            }

            return sources;
        }

        /// <summary>
        /// Example: sourceID 0 saves Source_1.xml and 100 saves Source_1R.xml. Returns an empty
        /// string on success, otherwise the error text.
        /// </summary>
        public string SaveSource(Source sourceToSave, int sourceID)
        {
            string saveResult = "";
            
            // Step 1 - Get path to save the source XML file to
            String m_basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (!System.IO.Directory.Exists(m_basePath + @"\EchoWave\Latitude\Server"))
            {
                // We should only get here if the m_basePath folder didn't exist during application startup
                try
                {
                    System.IO.Directory.CreateDirectory(m_basePath + @"\EchoWave\Latitude\Server");
                }
                catch (Exception ex)
                {
                    return ex.ToString();
                }
            }

            // Step 2 - Create the File Name
            string fileName = @"Source_" + (sourceID + 1).ToString() + ".xml";

            if (sourceID > 99)
            {
                // We're dealing with a right source
                fileName = @"Source_" + (sourceID - 100 + 1).ToString() + "R.xml";
            }

            String strPath = m_basePath + @"\EchoWave\Latitude\Server\" + fileName;

            // Step - Save Source XML
            saveResult = SaveFileToXML(strPath, sourceToSave);
            return saveResult;
        }

        /// <summary>
        /// Files are named by position in each collection, not by source id. Example: sources[2]
        /// goes to Source_3.xml. Only the last save result is returned, but a failed delete stops
        /// the whole run at once.
        /// </summary>
        public string SaveSources(ObservableCollection<Source> sources, ObservableCollection<Source> sources_right)
        {
            string saveResult = "";

            // Step 1 - Get path to save the source XML file to
            String m_basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (!System.IO.Directory.Exists(m_basePath + @"\EchoWave\Latitude\Server"))
            {
                // We should only get here if the m_basePath folder didn't exist during application startup
                try
                {
                    System.IO.Directory.CreateDirectory(m_basePath + @"\EchoWave\Latitude\Server");
                }
                catch (Exception ex)
                {
                    return ex.ToString();
                }
            }

            // Step 2 - Save each source as an XML file
            // Note use index as source id since sources is an ordered collection that has no gaps (sources may not have source_x.xml names)
            for (int i = 0; i < sources.Count; i++)
            {
                // Step 2 - Create the File Name
                string fileName = @"Source_" + (i + 1).ToString() + ".xml";
                String strPath = m_basePath + @"\EchoWave\Latitude\Server\" + fileName;

                // Step - Save Source XML
                Source tmpSource = sources[i];
                // Deleting the file of a source marked as not existing keeps it from being loaded
                // again on the next read.
                if (!tmpSource.SourceExists && File.Exists(strPath)) 
                {
                    try
                    {
                        File.Delete(strPath);
                    }
                    catch (Exception ex)
                    {
                        return ex.ToString();
                    }
                }
                if (!tmpSource.SourceExists)
                    continue; // because were iterating in terms of each source's index instead of source id and we may not initialize each index
                
                saveResult = SaveFileToXML(strPath, tmpSource);
            }

            for (int i = 0; i < sources_right.Count; i++)
            {
                // Step 2 - Create the File Name
                string fileName = @"Source_" + (i + 1).ToString() + "R.xml";
                String strPath = m_basePath + @"\EchoWave\Latitude\Server\" + fileName;

                // Step - Save Source XML
                Source tmpSource = sources_right[i];
                if (!tmpSource.SourceExists && File.Exists(strPath))
                {
                    try
                    {
                        File.Delete(strPath);
                    }
                    catch (Exception ex)
                    {
                        return ex.ToString();
                    }
                }
                if (!tmpSource.SourceExists)
                    continue; // because were iterating in terms of each source's index instead of source id and we may not initialize each index
                
                saveResult = SaveFileToXML(strPath, tmpSource);
            }

            return saveResult;
        }

        /// <summary>
        /// Serialises into memory and loads the result into an XmlDocument before touching the
        /// file. A serialisation error therefore leaves the existing file as it was. Returns an
        /// empty string on success.
        /// </summary>
        private string SaveFileToXML(string strSaveToFilePath, Source sourceToSave)
        {
            string saveResult = "";

            try
            {
                // Step 1  : Crate a xmldocument object 
                //Document object represent the full XML document
                XmlDocument xmldoc = new XmlDocument();

                // Step 2 : Create a serializer 
                //XmlSerializer use for generatting Xml
                XmlSerializer serializer_Source_Info = new XmlSerializer(typeof(Source));

                // Step 3  -  Create a MemoryStream 
                //Memory Stream is equivalent to FileStream.It streams data from memory.
                MemoryStream memStream = new MemoryStream();

                // Step 4 - Load the memory stream with the serializer containing the instance of the source object, and load the memory stream with the XML doc
                //To avoid extra spaces provide memoryStream.Position at start
                try
                {
                    serializer_Source_Info.Serialize(memStream, sourceToSave);

                    //Load Serialize object in Xml document 
                    memStream.Position = 0;
                    // Rewinding is required, or Load would start at the end of the stream.
                    xmldoc.Load(memStream);

                    // Save the .xml
                    xmldoc.Save(strSaveToFilePath);
                }
                catch (Exception ex)
                {
                    saveResult = ex.ToString();
                }
                finally
                {
                    memStream.Close();
                    memStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                saveResult = ex.Message;
            }

            return saveResult;
        }

        /// <summary>
        /// Counts left and right XML source files together; .dat files are not counted. Returns 0
        /// when the folder is missing or cannot be listed.
        /// </summary>
        public Int32 SourceFileExists()
        {
            String m_basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (!System.IO.Directory.Exists(m_basePath + @"\EchoWave\Latitude\Server"))
                return 0;

            String strSearchPath = m_basePath + @"\EchoWave\Latitude\Server\";
            int fileCount = 0;
            try
            {
                String[] fileNames = System.IO.Directory.GetFiles(strSearchPath, @"Source_*.xml");
                return fileNames.Count();
            }
            catch (Exception ex)
            {
                Console.Write("Exception - " + ex.Message);
                return fileCount;
            }
        }

        /// <summary>
        /// Loads numSources sources, starting at id 0, or at 100 for right sources. The work runs
        /// on a task, but Wait blocks the caller until it finishes.
        /// </summary>
        public ObservableCollection<Source> GetSources(Int32 numSources, Boolean isRightSource)
        {
            ObservableCollection<Source> _sources = new ObservableCollection<Source>();
            Task task = Task.Factory.StartNew(() =>
            {
                ObservableCollection<Source> sources = new ObservableCollection<Source>();
                int intSourceOffset = 0;
                if (isRightSource)
                    intSourceOffset = 100;

                for (int i = 0; i < numSources; i++)
                {
                    // Adds 100 ms per source. Example: 8 sources take at least 0.8 s.
                    Thread.Sleep(100);
                    Source source = GetSource_xml(i + intSourceOffset);
                    // Both record times are pushed 100 years ahead of the current time.
                    source.dtNextRecord = DateTime.Now.AddYears(100);
                    source.dtNextRecord_overlap = DateTime.Now.AddYears(100);
                    sources.Add(source);
                }

                _sources = sources;
            });
            task.Wait();
            
            return _sources;
        }
        #endregion
    }
}
