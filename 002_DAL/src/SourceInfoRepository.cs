using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.IO;
using EW;
using static EW.Enums;
using static EW.Errors;

namespace DAL
{
    /// <summary>
    /// Writes the source details as binary files for two readers, Client Services and WebClient
    /// Services. The web client file adds an EWLiveEnabled flag to each record.
    /// </summary>
    public class SourceInfoRepository : ISourceInfoRepository
    {
        /// <summary>
        /// Returns a default SourceInfo when the file is missing. Only the first record is read,
        /// though a save writes one record per list item.
        /// </summary>
        public SourceInfo GetSourceInfo()
        {
            // Step 1 - Get SourceInfo.dat file path
            SourceInfo sourceinfo = new SourceInfo();
            String basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            String strPath = basePath + @"\EchoWave\Latitude\Server\Client Services\SourceInfo.dat";

            // Make sure the file exists
            if (!File.Exists(strPath))
            {
                return sourceinfo;
            }

            // Step 2 - Read the file
            sourceinfo = ReadSourceInfo(strPath);

            // Return
            return sourceinfo;
        }

        /// <summary>
        /// Both folders are ensured before anything is written. Both files are always written, and
        /// the returned code is that of the web client write alone.
        /// </summary>
        public ERROR SaveSourceInfo(List<SourceInfo> sourceInfoList)
        {
            ERROR m_nError = ERROR.NO_ERROR;

            // Step 1 - Get path to save the SourceInfo.dat file to
            String m_basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (!System.IO.Directory.Exists(m_basePath + @"\EchoWave\Latitude\Server\Client Services"))
            {
                // We should only get here if the &"\EchoWave\Latitude\Server" folder didn't exist during application startup
                try
                {
                    System.IO.Directory.CreateDirectory(m_basePath + @"\EchoWave\Latitude\Server\Client Services");
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }
            
            if (!System.IO.Directory.Exists(m_basePath + @"\EchoWave\Latitude\Server\WebClient Services"))
            {
                // We should only get here if the &"\EchoWave\Latitude\Server" folder didn't exist during application startup
                try
                {
                    System.IO.Directory.CreateDirectory(m_basePath + @"\EchoWave\Latitude\Server\WebClient Services");
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }

            String m_strSaveTo = m_basePath + @"\EchoWave\Latitude\Server\Client Services\SourceInfo.dat";

            // Step 2 - Save the SourceInfo.dat to disk
            m_nError = SaveSourceInfo(sourceInfoList, m_strSaveTo);

            // Save file used by the Web Client
            m_strSaveTo = m_basePath + @"\EchoWave\Latitude\Server\WebClient Services\SourceInfo.dat";
            m_nError = SaveSourceInfo_WebClient(sourceInfoList, m_strSaveTo);

            // Return
            return m_nError;
        }

        /// <summary>
        /// Reads one record in the order SaveSourceInfo writes it. The open is not guarded, so a
        /// locked file throws to the caller.
        /// </summary>
        private SourceInfo ReadSourceInfo(String strReadFrom)
        {
            // Open Binary Stream in Read mode
            System.IO.FileStream objFilestream;
            System.IO.BinaryReader objReader;

            objFilestream = new System.IO.FileStream(strReadFrom, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            objReader = new System.IO.BinaryReader(objFilestream);
            SourceInfo srcinfo = new SourceInfo();

            // Set Position
            objReader.BaseStream.Position = 0;

            try
            {
                // Read data from file stream
                srcinfo.BinNumber = objReader.ReadInt32();
                // BinType is stored as its enum name and parsed case-insensitively. An unknown
                // name throws and leaves the remaining fields at their defaults.
                srcinfo.BinType = (BIN_TYPE)Enum.Parse(typeof(BIN_TYPE), objReader.ReadString(), true);
                srcinfo.Comment = objReader.ReadString();
                srcinfo.ID = objReader.ReadInt64();
                srcinfo.IsCurrent = objReader.ReadBoolean();
                srcinfo.IsDefault = objReader.ReadBoolean();
                srcinfo.IsVisible = objReader.ReadBoolean();
                srcinfo.SourceID = objReader.ReadInt32();
                srcinfo.SourceName = objReader.ReadString();
            }
            catch (Exception ex)
            {
                Console.Write("Exception - " + ex.Message);
            }

            objReader.Close(); // Close Stream

            return srcinfo;
        }

        /// <summary>
        /// Deletes the old file first; if the delete fails it returns IO_DELETE_FILE_ERROR and the old
        /// file stays. Each record is an Int32, two strings, an Int64, three Booleans, an Int32 and
        /// a string. An empty list gives an empty file.
        /// </summary>
        private ERROR SaveSourceInfo(List<SourceInfo> sourceInfoList, String strSaveTo)
        {
            // Remove the old file (if it exists)
            if (File.Exists(strSaveTo))
            {
                try
                {
                    File.Delete(strSaveTo);
                }
                catch (Exception ex)
                {
                    Console.Write("Exception - " + ex.Message);
                    return ERROR.IO_DELETE_FILE_ERROR;
                }
            }

            // Open new Binary Stream in Write mode
            FileStream objFilestream;
            BinaryWriter objWriter;
            try
            {
                objFilestream = new FileStream(strSaveTo, FileMode.Create, FileAccess.ReadWrite);
                objWriter = new BinaryWriter(objFilestream);
            }
            catch (Exception)
            {
                return ERROR.IO_OPEN_FILE_ERROR;
            }
            
            // Write Data to file stream
            foreach (SourceInfo info in sourceInfoList)
            {
                // A failed write closes the file and returns, leaving it holding only the records
                // written so far.
                try
                {
                    objWriter.Write(info.BinNumber);
                    objWriter.Write(info.BinType.ToString());
                    objWriter.Write(info.Comment);
                    objWriter.Write(info.ID);
                    objWriter.Write(info.IsCurrent);
                    objWriter.Write(info.IsDefault);
                    objWriter.Write(info.IsVisible);
                    objWriter.Write(info.SourceID);
                    objWriter.Write(info.SourceName);
                }
                catch (Exception ex)
                {
                    Console.Write("Exception - " + ex.Message);
                    // Close Stream
                    objWriter.Close();

                    // Return
                    return ERROR.IO_SAVE_FILE_ERROR;
                }
            }

            // Close Stream
            objWriter.Close();

            // Return
            return ERROR.NO_ERROR;
        }

        /// <summary>
        /// Same layout as SaveSourceInfo plus a trailing Boolean per record, so the two files need
        /// different readers.
        /// </summary>
        private ERROR SaveSourceInfo_WebClient(List<SourceInfo> sourceInfoList, String strSaveTo)
        {
            // Remove the old file (if it exists)
            if (File.Exists(strSaveTo))
            {
                try
                {
                    File.Delete(strSaveTo);
                }
                catch (Exception)
                {
                    return ERROR.IO_DELETE_FILE_ERROR;
                }
            }

            // Open new Binary Stream in Write mode
            FileStream objFilestream;
            BinaryWriter objWriter;
            try
            {
                objFilestream = new FileStream(strSaveTo, FileMode.Create, FileAccess.ReadWrite);
                objWriter = new BinaryWriter(objFilestream);
            }
            catch (Exception)
            {
                return ERROR.IO_OPEN_FILE_ERROR;
            }

            // Write Data to file stream
            foreach (SourceInfo info in sourceInfoList)
            {
                try
                {
                    objWriter.Write(info.BinNumber);
                    objWriter.Write(info.BinType.ToString());
                    objWriter.Write(info.Comment);
                    objWriter.Write(info.ID);
                    objWriter.Write(info.IsCurrent);
                    objWriter.Write(info.IsDefault);
                    objWriter.Write(info.IsVisible);
                    objWriter.Write(info.SourceID);
                    objWriter.Write(info.SourceName);
                    objWriter.Write(info.EWLiveEnabled);
                }
                catch (Exception ex)
                {
                    Console.Write("Exception - " + ex.Message);
                    // Close Stream
                    objWriter.Close();

                    // Return
                    return ERROR.IO_SAVE_FILE_ERROR;
                }
            }

            // Close Stream
            objWriter.Close();

            // Return
            return ERROR.NO_ERROR;
        }
    }
}
