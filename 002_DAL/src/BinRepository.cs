/*
 * Loads and saves the collection of Bin objects and fills in each bin's disk space figures.
 * Loading prefers Bins.xml read with XmlSerializer. If that file is missing it falls back to
 * Bins.dat, read with BinaryFormatter through BinFileBinder, which admits only a fixed list of
 * types. When neither yields any bins, GetBins and GetBinBy_ID_Type build a default set of eight.
 * Saving always writes Bins.xml, so while that file exists Bins.dat is not read. GetBins,
 * GetBinBy_ID_Type and GetBin_xml each overwrite the bins field.
 */
namespace DAL
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Xml;
    using System.Xml.Serialization;
    using static EW.Enums;
    using static EW.Errors;
    using Model;

    /// <summary>
    /// BinRepository
    /// </summary>
    public class BinRepository : IBinRepository
    {
        /// <summary>
        /// Most recent collection loaded; each loading method replaces it, so callers can rely on
        /// no state here between calls.
        /// </summary>
        private ObservableCollection<Bin> bins;

        public BinRepository()
        {
        }

        #region Private Methods

        private ObservableCollection<Bin> GetBin_dat()
        {
            ObservableCollection<Bin> tempBins = new ObservableCollection<Bin>();
            string strFileName = "Bins.dat";
            string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string completePath = CommonApplicationData + @"\EchoWave\Latitude\Server\" + strFileName;

            // A missing .dat file gives an empty collection, which GetBins treats as no bins saved
            // and replaces with defaults.
            if (!File.Exists(completePath)) return tempBins;

            using (Stream stream = File.OpenRead(completePath))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder checks each type named in the stream before it is created. An
                // unlisted type makes Deserialize throw a SerializationException, which is not
                // caught here and reaches the caller.
                formatter.Binder = new BinFileBinder();
                tempBins = (ObservableCollection<Bin>)formatter.Deserialize(stream);
                return tempBins;
            }
        }

        /// <summary>
        /// Gets the bin xml.
        /// </summary>
        /// <returns>The ObservableCollection of Bin</returns>
        private ObservableCollection<Bin> GetBin_xml()
        {
            ObservableCollection<Bin> tempBins = new ObservableCollection<Bin>();

            string strFileName = "Bins.xml";
            string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string completePath = CommonApplicationData + @"\EchoWave\Latitude\Server\" + strFileName;

            if (!File.Exists(completePath))
            {
                // Also sets the field, though GetBins and GetBinBy_ID_Type assign the returned
                // collection to it anyway.
                bins = GetBin_dat();
                return bins;
            }

            try
            {
                XmlDocument doc = new XmlDocument();
                // The document is first loaded with no resolver. Its text is then read a second
                // time through an XmlTextReader with DTDs prohibited, and only that reader feeds
                // the XmlSerializer.
                doc.XmlResolver = null;
                doc.Load(completePath);
                string docToString = doc.OuterXml;

                using (StringReader StrRead = new StringReader(docToString))
                {
                    Type typeList = typeof(ObservableCollection<Bin>);
                    XmlSerializer ser = new XmlSerializer(typeList);
                    using (XmlTextReader XmlRead = new XmlTextReader(StrRead))
                    {
                        XmlRead.DtdProcessing = DtdProcessing.Prohibit;
                        XmlRead.XmlResolver = null;
                        tempBins = (ObservableCollection<Bin>)ser.Deserialize(XmlRead);
                        XmlRead.Close();
                    }

                    StrRead.Close();
                }

                return tempBins;
            }
            catch (Exception exception)
            {
                // Any load or parse failure yields the empty collection, so callers fall back to
                // default bins rather than failing.
                Console.WriteLine("Exception: " + exception);
                return tempBins;
            }
        }

        /// <summary>
        /// Limits the types read from the .dat files (bins, sources, meters, sound cards) to the
        /// types those files hold: the models, their collections and enums.
        /// </summary>
        internal sealed class BinFileBinder : SerializationBinder
        {
            /// <summary>
            /// Holds seven fixed entries; the static constructor adds four more for each of five
            /// model types, 27 types in all.
            /// </summary>
            private static readonly List<Type> FileTypes = new List<Type> { typeof(Source), typeof(List<DateTime>), typeof(PropertyChangedEventHandler),
                typeof(BIN_TYPE), typeof(DUAL_MONO_MODE), typeof(CHANNEL_MODE), typeof(ARCHIVE_TASK) };

            static BinFileBinder()
            {
                // SimpleMonitor is a non-public class nested in ObservableCollection<T>, and
                // binary-serialized ObservableCollection data includes an instance of it. Its
                // closed form for each item type must therefore be allowed too.
                Type monitor = typeof(ObservableCollection<>).GetNestedType("SimpleMonitor", BindingFlags.NonPublic);
                foreach (Type item in new[] { typeof(Bin), typeof(Meter), typeof(Soundcard), typeof(Soundcard_Input), typeof(Soundcard_Output) })
                    FileTypes.AddRange(new[] { item, typeof(ObservableCollection<>).MakeGenericType(item), monitor.MakeGenericType(item), typeof(List<>).MakeGenericType(item) });
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                string shortName = new AssemblyName(assemblyName).Name;

                // The first filter is the assembly short name: only mscorlib, System, Model and EW
                // pass, before any type is loaded.
                if (shortName != "mscorlib" && shortName != "System" && shortName != "Model" && shortName != "EW")
                {
                    throw new SerializationException("Unexpected type in bin file: " + typeName);
                }

                // Resolves the exact type. If it cannot be found, Type.GetType returns null, which
                // is not in FileTypes and so also throws.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (!FileTypes.Contains(type))
                {
                    throw new SerializationException("Unexpected type in bin file: " + typeName);
                }

                return type;
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Gets the bins.
        /// </summary>
        /// <returns>The ObservableCollection of Bin</returns>
        public ObservableCollection<Bin> GetBins()
        {
            bins = new ObservableCollection<Bin>();

            bins = GetBin_xml();

            // An empty result, whether from no file, an empty file or a failed XML read, is
            // replaced by eight default bins: i = 0 to 3 with BIN_TYPE.Logger, then i = 0 to 3
            // with BIN_TYPE.Remote. These defaults are not saved.
            if (bins.Count == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    Bin bin = new Bin(i, BIN_TYPE.Logger);
                    bins.Add(bin);
                }

                for (int i = 0; i < 4; i++)
                {
                    Bin bin = new Bin(i, BIN_TYPE.Remote);
                    bins.Add(bin);
                }
            }

            // Disk space is refreshed on every load. Its ERROR is ignored here, so a bin whose
            // drive cannot be read keeps whatever space values it already had.
            UpdateDiskInfo(bins);
            return bins;
        }

        /// <summary>
        /// Gets the bins the copy.
        /// </summary>
        /// <param name="_bins">The bins.</param>
        /// <returns>The ObservableCollection of Bin</returns>
        public ObservableCollection<Bin> GetBinsCopy(ObservableCollection<Bin> _bins)
        {
            ObservableCollection<Bin> _newBins = new ObservableCollection<Bin>();

            for (var i = 0; i < _bins.Count; i++)
            {
                // Each entry is a new Bin built by the Bin(Bin) constructor, so the returned
                // collection holds different instances from _bins. Disk figures are refreshed on
                // those new instances only.
                Bin knewBin = new Bin(_bins[i]);
                _newBins.Add(knewBin);
            }

            UpdateDiskInfo(_newBins);
            return _newBins;
        }

        /// <summary>
        /// Gets the bin.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="type">The type.</param>
        /// <returns>The Bin</returns>
        public Bin GetBinBy_ID_Type(int id, BIN_TYPE type)
        {
            bins = new ObservableCollection<Bin>();
            Bin bin = new Bin();

            bins = GetBin_xml();
            // Builds the same eight defaults as GetBins when nothing was loaded; they are not
            // saved either.
            if (bins.Count == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    Bin tbin = new Bin(i, BIN_TYPE.Logger);
                    bins.Add(tbin);
                }

                for (int i = 0; i < 4; i++)
                {
                    Bin tbin = new Bin(i, BIN_TYPE.Remote);
                    bins.Add(tbin);
                }
            }

            for (int i = 0; i < bins.Count; i++)
            {
                // The loop does not stop at a match, so among duplicates with the same type and
                // index the last one wins. With no match, the default-constructed Bin from above
                // is returned, never null.
                if (bins[i].Type == type && bins[i].Index == id) bin = bins[i];
            }

            return bin;
        }

        /// <summary>
        /// Saves the bins.
        /// </summary>
        /// <param name="bins">The bins.</param>
        /// <returns>The ERROR</returns>
        public ERROR SaveBins(ObservableCollection<Bin> bins)
        {
            string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            if (!Directory.Exists(CommonApplicationData + @"\EchoWave\Latitude\Server"))
            {
                try
                {
                    Directory.CreateDirectory(CommonApplicationData + @"\EchoWave\Latitude\Server");
                }
                catch (Exception e)
                {
                    Console.Write(e.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }

            string strFileToSaveTo = CommonApplicationData + @"\EchoWave\Latitude\Server\Bins.xml";

            XmlDocument doc = new XmlDocument();
            // The collection is serialized to memory and loaded into an XmlDocument, which then
            // writes the file, so a serialization error leaves an existing Bins.xml untouched.
            XmlSerializer ser = new XmlSerializer(typeof(ObservableCollection<Bin>));
            MemoryStream stream = new MemoryStream();

            try
            {
                ser.Serialize(stream, bins);
                // Rewinds the stream so doc.Load reads from the start of what was just written;
                // otherwise Load would find no data after the end.
                stream.Position = 0;
                doc.Load(stream);
                doc.Save(strFileToSaveTo);
                return ERROR.NO_ERROR;
            }
            catch (Exception exception)
            {
                Console.Write(exception.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            finally
            {
                stream.Close();
                stream.Dispose();
            }
        }

        /// <summary>
        /// Does the bin file exist.
        /// </summary>
        /// <returns>True if file exist.</returns>
        public bool BinFileExists()
        {
            string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Only Bins.xml counts, so this returns false even when a Bins.dat exists that GetBins
            // could still load.
            if (!Directory.Exists(CommonApplicationData + @"\EchoWave\Latitude\Server")) return false;
            string strFileToSaveTo = CommonApplicationData + @"\EchoWave\Latitude\Server\Bins.xml";

            return File.Exists(strFileToSaveTo);
        }

        /// <summary>
        /// Updates the free and used space for each bin.
        /// </summary>
        /// <param name="bins">A list of bins to update the disk space info of.</param>
        /// <returns>An ERROR indicating if the calculuations were successfull.</returns>
        public ERROR UpdateDiskInfo(ObservableCollection<Bin> bins)
        {
            ERROR error = ERROR.NO_ERROR;

            // A null collection is reported as an error instead of throwing.
            if (bins == null) return ERROR.IO_GENERAL_ERROR;

            foreach (Bin bin in bins)
            {
                // Bins at the "Not Configured" location get zeroed figures instead of a drive
                // lookup.
                if (bin.Location != "Not Configured")
                {
                    try
                    {
                        DirectoryInfo diretoryInfo = new DirectoryInfo(bin.Location);
                        // The drive is taken from the root of the bin's path. For example,
                        // Location "D:\Bins\Logger" reports the totals of drive D:\, not the space
                        // the folder itself uses.
                        DriveInfo available_space = new DriveInfo(diretoryInfo.Root.FullName);

                        bin.DiskSpace_BytesTotal = available_space.TotalSize;
                        bin.DiskSpace_BytesRemaining = available_space.AvailableFreeSpace;
                    }
                    catch (Exception)
                    {
                        // A failing bin sets the error, but the loop continues, so the other bins
                        // are still updated and IO_GENERAL_ERROR is returned if any one failed.
                        error = ERROR.IO_GENERAL_ERROR;
                    }
                }
                else
                {
                    // Only this branch sets DiskSpace_PercentFull; the drive branch leaves it as
                    // it was.
                    bin.DiskSpace_PercentFull = 0;
                    bin.DiskSpace_BytesRemaining = 0;
                    bin.DiskSpace_BytesTotal = 0;
                }
            }

            return error;
        }

        #endregion Public Methods
    }
}
