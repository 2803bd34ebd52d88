using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.ComponentModel;
using Model;
using EW;
using static EW.Errors;

namespace DAL
{
    /// <summary>
    /// Keeps the server details in one BinaryWriter file under the shared application data folder.
    /// Reads and writes must list the fields in the same order and with the same types.
    /// </summary>
    public class ServerInfoRepository : IServerInfoRepository
    {
        /// <summary>
        /// Never throws and never returns null. A missing or unreadable file gives a default
        /// ServerInfo, and the next save recreates the file.
        /// </summary>
        public ServerInfo GetServerInfo()
        {
            // Step 1 - Get ServerInfo.dat file path
            ServerInfo serverinfo = new ServerInfo();
            try
            {
                // Open Binary Stream for Server Info on local file system

                String m_basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                String m_strPath = m_basePath + @"\EchoWave\Latitude\Server\Client Services\ServerInfo.dat";

                // Make sure the file exists
                if (!File.Exists(m_strPath))
                {
                    return serverinfo;
                }

                // Read the file
                serverinfo = ReadServerInfo(m_strPath);
            }
            catch (Exception)
            {
                // There was a problem reading the ServerInfo.dat file (its probably empty)
                // We will create a new ServerInfo.dat on the next save
                return serverinfo;
            }
            return serverinfo;
            
        }
        
        /// <summary>
        /// Returns IO_CREATE_FOLDER_ERROR when the Client Services folder cannot be
        /// created, otherwise the result of the file write.
        /// </summary>
        public ERROR SaveServerInfo(ServerInfo serverInfo)
        {
            ERROR m_nError = ERROR.NO_ERROR;

            // Step 1 - Get path to save the ServerInfo.dat file to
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
                    return ERROR.IO_CREATE_FOLDER_ERROR; // Could Not Save Server Info To Disk Error
                }
            }
            
            // Create full path to save to
            String m_strSaveTo = m_basePath + @"\EchoWave\Latitude\Server\Client Services\ServerInfo.dat";

            // Step 2 - Save the ServerInfo.dat to disk
            m_nError = SaveServerInfo(serverInfo, m_strSaveTo);

            // Return
            return m_nError;
        }
    
        public Boolean ServerInfoFileExists()
        {
            // Step 1 - Get path to ServerInfo.dat file
            String basePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            // Make sure the base folder exists
            if (!System.IO.Directory.Exists(basePath + @"\EchoWave\Latitude\Server\Client Services"))
                return false;

            // Full Path to File
            String strPath = basePath + @"\EchoWave\Latitude\Server\Client Services\ServerInfo.dat";

            // Step 2 - Check for the ServerInfo.dat file
            return File.Exists(strPath);
        }

        /// <summary>
        /// Field order mirrors SaveServerInfo exactly: an Int32, ten strings, an Int64, two
        /// strings, a Double, a string, then the Int32 ServerID. Change both sides together or
        /// every later field is read from the wrong bytes.
        /// </summary>
        private ServerInfo ReadServerInfo(String strReadFrom)
        {
            // Open Binary Stream in Read mode
            System.IO.FileStream objFilestream;
            System.IO.BinaryReader objReader;
            ServerInfo serverinfo = new ServerInfo();
            try
            {
                // This first open only tests that the file can be opened. If it is locked or
                // inaccessible, the default object is returned instead of throwing.
                objFilestream = new FileStream(strReadFrom, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                objFilestream.Close();
            }
            catch (Exception)
            {
                return serverinfo;
            }

            objFilestream = new System.IO.FileStream(strReadFrom, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            objReader = new System.IO.BinaryReader(objFilestream);

            // Set Position
            objReader.BaseStream.Position = 0;

            // A failure part way through leaves the fields read so far set and the rest at their
            // defaults, and no error reaches the caller.
            try
            {
                // Read data from file stream
                serverinfo.AccessKey = objReader.ReadInt32();
                serverinfo.Address = objReader.ReadString();
                serverinfo.Address_2 = objReader.ReadString();
                serverinfo.City = objReader.ReadString();
                serverinfo.CompanyName = objReader.ReadString();
                serverinfo.ContactEmail = objReader.ReadString();
                serverinfo.ContactName = objReader.ReadString();
                serverinfo.ContactPhone = objReader.ReadString();
                serverinfo.Country = objReader.ReadString();
                serverinfo.Description = objReader.ReadString();
                serverinfo.PostalCode = objReader.ReadString();
                serverinfo.SerialNumber = objReader.ReadInt64();
                serverinfo.ServerBuild = objReader.ReadString();
                serverinfo.ServerName = objReader.ReadString();
                serverinfo.ServerVersion = objReader.ReadDouble();
                serverinfo.State_Province = objReader.ReadString();
                
                // ServerID is last and read on its own, so a file written without it still loads
                // every earlier field. Reaching the end of the stream leaves ServerID at its
                // default.
                try
                {
                    serverinfo.ServerID = objReader.ReadInt32();
                }
                catch (Exception)
                {
                    // serverID hasn't been saved so it keeps its default
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            objReader.Close(); // Close Stream
            return serverinfo;
        }

        /// <summary>
        /// Version and build are overwritten from AppConfig on every save, so the passed object is
        /// changed and the caller's values for them are discarded.
        /// </summary>
        private ERROR SaveServerInfo(ServerInfo serverInfo, String strSaveTo)
        {
            // Stamp the current application version and build
            AppConfig appConfig = new AppConfig();
            serverInfo.ServerVersion = appConfig.Version;
            serverInfo.ServerBuild = appConfig.Build;

            try
            {
                // Remove the old file (if it exists)
                if (File.Exists(strSaveTo))
                {
                    // A failed delete is only logged. FileMode.Create below truncates an existing
                    // file anyway.
                    try
                    {
                        File.Delete(strSaveTo);
                    }
                    catch (Exception ex)
                    {
                        Console.Write(ex.Message);
                    }
                }

                // Open new Binary Stream in Write mode
                FileStream objFilestream = new FileStream(strSaveTo, FileMode.Create, FileAccess.ReadWrite);
                BinaryWriter objWriter = new BinaryWriter(objFilestream);

                // Write server data to file stream
                objWriter.Write(serverInfo.AccessKey);
                objWriter.Write(serverInfo.Address);
                objWriter.Write(serverInfo.Address_2);
                objWriter.Write(serverInfo.City);
                objWriter.Write(serverInfo.CompanyName);
                objWriter.Write(serverInfo.ContactEmail);
                objWriter.Write(serverInfo.ContactName);
                objWriter.Write(serverInfo.ContactPhone);
                objWriter.Write(serverInfo.Country);
                objWriter.Write(serverInfo.Description);
                objWriter.Write(serverInfo.PostalCode);
                objWriter.Write(serverInfo.SerialNumber);
                objWriter.Write(serverInfo.ServerBuild);
                objWriter.Write(serverInfo.ServerName);
                objWriter.Write(serverInfo.ServerVersion);
                objWriter.Write(serverInfo.State_Province);
                // ServerID is written last to match the separate read in ReadServerInfo.
                objWriter.Write(serverInfo.ServerID);

                // Close Stream
                objWriter.Close();
            }
            catch (Exception ex)
            {
                Console.Write("Exception - " + ex.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }

            // Return
            return ERROR.NO_ERROR;
        }
    }
}
