namespace DAL
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using static EW.Enums;
    using static EW.Errors;
    using Model;

    /// <summary>
    /// Writes Sec.dat into the location of Logger bin 0 and stores the matching access key in the
    /// server settings.
    /// </summary>
    public class ClientSecurityRepository : IClientSecurityRepository
    {
        #region Public Methods

        /// <summary>
        /// Creates the client security file that is used by survey clients to check and see if they are 
        /// 'allowed' to communicate with the server
        /// </summary>
        /// <returns>An ERROR indicating if the file was created or if there was an issue.</returns>
        public ERROR CreateClientSecurityFile()
        {
            // This and calcKey below each read DateTime.Now, so they match only when both run on
            // the same calendar day.
            ERROR returnError = CreateAccessKey();

            // Key = year × month × day. With month 12 and day 31 that is 372 × year, well inside
            // Int32.
            int calcKey = DateTime.Now.Year;
            calcKey *= DateTime.Now.Month;
            calcKey *= DateTime.Now.Day;

            BinRepository binRepo = new BinRepository();
            // If no Logger bin 0 exists, this is a default new Bin() and its Location is used as
            // it is.
            Bin bin = binRepo.GetBinBy_ID_Type(0, BIN_TYPE.Logger);

            if (!Directory.Exists(bin.Location))
            {
                try
                {
                    Directory.CreateDirectory(bin.Location);
                }
                catch (Exception exception)
                {
                    Console.Write(exception.Message);
                }
            }

            // Writing proceeds even if creating the folder failed, in which case the FileStream
            // constructor throws out of this method.
            string strFileToSetPermissionsOn = bin.Location + "\\Sec.dat";
            FileStream fs = new FileStream(strFileToSetPermissionsOn, FileMode.Create, FileAccess.ReadWrite);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(calcKey);
            bw.Close();

            // Grants the Everyone group Read, then Write, then FullControl on Sec.dat.
            SetFilePermissions(bin.Location + "\\Sec.dat", "Everyone");

            return returnError; //Note: this error is always from assembling the access key.
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Creates the access key that will be used server wide to control communication
        /// Updates the server setting file.
        /// </summary>
        /// <returns>An ERROR indicating if the key was created.</returns>
        private ERROR CreateAccessKey()
        {
            ERROR returnError = ERROR.NO_ERROR;

            try
            {
                IServerInfoRepository rep = new ServerInfoRepository();
                ServerInfo settings = rep.GetServerInfo();

                int accessKey = DateTime.Now.Year;
                accessKey *= DateTime.Now.Month;
                accessKey *= DateTime.Now.Day;

                // Uses the same formula as the value CreateClientSecurityFile writes to Sec.dat.
                settings.AccessKey = accessKey;
                returnError = rep.SaveServerInfo(settings);
            }
            catch (Exception exception)
            {
                Console.Write(exception.Message);
                returnError = ERROR.IO_SAVE_FILE_ERROR;
                return returnError;
            }

            return returnError;
        }

        /// <summary>
        /// Sets the file permissions on a given file for a given group
        /// </summary>
        /// <param name="strFileToSet">The file path of the file to set permissions for.</param>
        /// <param name="strGroup">The Group that the permission is for.</param>
        private void SetFilePermissions(string strFileToSet, string strGroup)
        {
            // Any path containing a dot is treated as a file, so a folder name with a dot takes
            // the file branch.
            if (strFileToSet.Contains("."))
            {
                string fileName = strFileToSet;
                string accountToAdd = strGroup;

                // Create a new FileInfo object.
                FileInfo fInfo = new FileInfo(fileName);

                // Get a FileSecurity object that represents the
                // current security settings.
                FileSecurity fSecurity = fInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings.
                fSecurity.AddAccessRule(new FileSystemAccessRule(accountToAdd,
                    FileSystemRights.Read, AccessControlType.Allow));

                // Set the new access settings.
                fInfo.SetAccessControl(fSecurity);

                // Add the FileSystemAccessRule to the security settings.
                fSecurity.AddAccessRule(new FileSystemAccessRule(accountToAdd,
                    FileSystemRights.Write, AccessControlType.Allow));

                // Set the new access settings.
                fInfo.SetAccessControl(fSecurity);

                // Add the FileSystemAccessRule to the security settings.
                fSecurity.AddAccessRule(new FileSystemAccessRule(accountToAdd,
                    FileSystemRights.FullControl, AccessControlType.Allow));

                // Set the new access settings.
                fInfo.SetAccessControl(fSecurity);
            }
            else
            {
                string dirName = strFileToSet;
                string accountToAdd = strGroup;

                DirectoryInfo dInfo = new DirectoryInfo(dirName);

                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                dSecurity.AddAccessRule(new FileSystemAccessRule(accountToAdd,
                    FileSystemRights.Read, AccessControlType.Allow));

                dInfo.SetAccessControl(dSecurity);

                dSecurity.AddAccessRule(new FileSystemAccessRule(accountToAdd,
                    FileSystemRights.Write, AccessControlType.Allow));

                dInfo.SetAccessControl(dSecurity);

                dSecurity.AddAccessRule(new FileSystemAccessRule(accountToAdd,
                    FileSystemRights.FullControl, AccessControlType.Allow));

                dInfo.SetAccessControl(dSecurity);
            }
        }

        #endregion Private Methods
    }
}
