/*
 * Stores a list of BinInfo records in a binary file named BinInfo.dat, in a Client Services folder
 * under the machine's common application data folder, and reads them back. GetBinInfo builds the
 * path and hands it to ReadBinInfo, and returns an empty list when no file exists. The public
 * SaveBinInfo makes sure the folder exists, then passes the same path to the private overload,
 * which rewrites the file. Reading and writing share one record layout, so the field order in the
 * writer and the reader must stay in step.
 */
namespace DAL
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using static EW.Enums;
    using static EW.Errors;
    using Model;

    /// <summary>
    /// BinInfoRepository
    /// </summary>
    public class BinInfoRepository : IBinInfoRepository
    {
        /// <summary>
        /// Gets or sets the Messenger.
        /// </summary>
        /// <value>
        /// The Messenger.
        /// </value>
        public object Messenger { get; private set; }

        #region Public Methods

        /// <summary>
        /// Gets the bin information.
        /// </summary>
        /// <returns>The bin info</returns>
        public List<BinInfo> GetBinInfo()
        {
            // Returned unchanged when the file is absent, so callers get an empty list rather than
            // null.
            List<BinInfo> _List_BinInfo = new List<BinInfo>();

            string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string file = CommonApplicationData + @"\EchoWave\Latitude\Server\Client Services\BinInfo.dat";
            if (!File.Exists(file)) return _List_BinInfo;

            _List_BinInfo = ReadBinInfo(file);

            return _List_BinInfo;
        }

        /// <summary>
        /// Saves the bin information.
        /// </summary>
        /// <param name="binInfo">The bin information model.</param>
        /// <returns>The ERROR</returns>
        public ERROR SaveBinInfo(List<BinInfo> binInfo)
        {
            string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            ERROR error = ERROR.NO_ERROR;

            try
            {
                if (!Directory.Exists(CommonApplicationData + @"\EchoWave\Latitude\Server\Client Services"))
                {
                    Directory.CreateDirectory(CommonApplicationData + @"\EchoWave\Latitude\Server\Client Services");
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                error = ERROR.IO_CREATE_FOLDER_ERROR;
                return error;
            }

            string strFileToSaveTo = CommonApplicationData + @"\EchoWave\Latitude\Server\Client Services\BinInfo.dat";
            // Resolves to the private two-argument overload, which does the writing; its ERROR is
            // passed straight back.
            error = SaveBinInfo(binInfo, strFileToSaveTo);

            return error;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Reads the bin information.
        /// </summary>
        /// <param name="strReadFrom">The path to the file to read from.</param>
        /// <returns>The BinInfo</returns>
        private List<BinInfo> ReadBinInfo(string strReadFrom)
        {
            List<BinInfo> _List_BinInfo = new List<BinInfo>();
            FileStream fs;
            BinaryReader br;

            fs = new FileStream(strReadFrom, FileMode.Open, FileAccess.Read);
            br = new BinaryReader(fs);
            br.BaseStream.Position = 0;

            try
            {
                // Reads records back to back until the stream is used up. Each record is an Int32
                // ID, a one-byte bool, two length-prefixed strings and the enum name as a string,
                // in the order the private SaveBinInfo writes them.
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    // Type is stored as the enum name and parsed ignoring case, so "logger" and
                    // "Logger" both give BIN_TYPE.Logger; a name not in BIN_TYPE throws.
                    BinInfo binInfo = new BinInfo()
                    {
                        ID = br.ReadInt32(),
                        IsVisible = br.ReadBoolean(),
                        Location = br.ReadString(),
                        ShareName = br.ReadString(),
                        Type = (BIN_TYPE)Enum.Parse(typeof(BIN_TYPE), br.ReadString(), true)
                    };

                    _List_BinInfo.Add(binInfo);
                }
            }
            catch (Exception e)
            {
                // A truncated or unparsable record ends the loop here. Records read before it are
                // still returned and later ones are dropped.
                Console.Write(e.Message);
            }

            br.Close();
            return _List_BinInfo;
        }

        /// <summary>
        /// Saves the bin information.
        /// </summary>
        /// <param name="binInfos">The bin information model.</param>
        /// <param name="strSaveTo">The path to where to save .</param>
        /// <returns>The ERROR</returns>
        private ERROR SaveBinInfo(List<BinInfo> binInfos, string strSaveTo)
        {
            try
            {
                if (File.Exists(strSaveTo))
                {
                    try
                    {
                        File.Delete(strSaveTo);
                    }
                    catch (Exception e)
                    {
                        // If the delete fails, the message is written and the method still tries
                        // FileMode.Create below; a failure there yields IO_SAVE_FILE_ERROR.
                        Console.Write(e.Message);
                    }
                }

                FileStream fs;
                BinaryWriter bw;

                fs = new FileStream(strSaveTo, FileMode.Create, FileAccess.ReadWrite);
                bw = new BinaryWriter(fs);

                // An empty list writes a zero-length file, which ReadBinInfo reads back as an
                // empty list. Example: ID 3, visible, Location "D:\Bins", ShareName "Bins" and
                // Type Logger take 4 + 1 + 8 + 5 + 7 = 25 bytes, each string being a one-byte
                // length followed by its characters.
                foreach (BinInfo binInfo in binInfos)
                {
                    bw.Write(binInfo.ID);
                    bw.Write(binInfo.IsVisible);
                    bw.Write(binInfo.Location);
                    bw.Write(binInfo.ShareName);
                    bw.Write(binInfo.Type.ToString());
                }

                // Closing the writer also closes the FileStream under it.
                bw.Close();
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }

            return ERROR.NO_ERROR;
        }

        #endregion Private Methods
    }
}
