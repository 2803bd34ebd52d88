/*
 * Saves objects to disk with binary serialization, and renames a file whose name starts with a
 * tilde to the same path without tildes. It sends a warning event through the messenger when
 * either cannot be done. Both methods catch only IOException; other exceptions reach the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using EW;

namespace EW_Server.Services.IOServices
{
    public class FileService
    {

        public FileService()
        {
           
        }
            /// <summary>
            /// FileMode.Create overwrites an existing file. Returns true after serializing and
            /// false after reporting an IOException. A type that cannot be serialized, or denied
            /// access, throws to the caller, since those exceptions are not IOExceptions.
            /// </summary>
            public bool SaveFileAsBinary(string strSaveToFilePath, object objectToSave)
            {
            try
            {
                using (System.IO.Stream stream = System.IO.File.Open(strSaveToFilePath, FileMode.Create))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bin.Serialize(stream, objectToSave);
                }
                return true;
            }
            catch (IOException e)
            {
                string details = "The required file folder is not available! \n" + strSaveToFilePath + "\n\n" + e.Message.ToString();

                Model.EventReportItem reportItem = new Model.EventReportItem()
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = Errors.ERROR.IO_CREATE_FILE_ERROR,
                    Details = details + " - " + e.Message,
                    Severity = Errors.SEVERITY.WARNING
                };

                Messages.EventLoggingMessages.EventLoggingMessage eventLoggingMessage = new Messages.EventLoggingMessages.EventLoggingMessage(reportItem);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);
                return false;
            }
        }

        /// <summary>
        /// Takes a file path despite the parameter name. It does nothing when the name lacks a
        /// leading ~ or when the target file already exists, so an existing file is never
        /// overwritten.
        /// </summary>
        public void RemoveTildeFromFileName(string strFolderPath)
        {
            string fileName = Path.GetFileName(strFolderPath);
            if (!fileName.StartsWith("~")) return;

            string shouldBeFilePath = strFolderPath.Replace("~", "");
            if (File.Exists(shouldBeFilePath))
                return;

            // A missing tilde file is reported as a warning, and nothing is moved.
            if (!File.Exists(strFolderPath))
            {
                Model.EventReportItem reportItem = new Model.EventReportItem()
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = Errors.ERROR.IO_RENAME_FILE_ERROR,
                    Details = "Could not find file: " + strFolderPath,
                    Severity = Errors.SEVERITY.WARNING
                };

                Messages.EventLoggingMessages.EventLoggingMessage eventLoggingMessage = new Messages.EventLoggingMessages.EventLoggingMessage(reportItem);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);                
                return;
            }

            try
            {
                // File.Move fails if the target has appeared since the check above; that
                // IOException is reported rather than thrown.
                File.Move(strFolderPath, shouldBeFilePath);
            }
            catch (IOException e)
            {                
                Model.EventReportItem reportItem = new Model.EventReportItem()
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = Errors.ERROR.IO_RENAME_FILE_ERROR,
                    Details = e.ToString(),
                    Severity = Errors.SEVERITY.WARNING
                };

                Messages.EventLoggingMessages.EventLoggingMessage eventLoggingMessage = new Messages.EventLoggingMessages.EventLoggingMessage(reportItem);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);                
            }
        }      
    }
}
