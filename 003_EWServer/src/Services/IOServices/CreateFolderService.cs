/*
 * Creates a folder when it is missing and reports failure through the event log messenger,
 * returning an empty string on success or the exception message on failure.
 */
using EW_Server.IOC;
using EW_Server.Messages.EventLoggingMessages;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.IO;
using EW;

namespace EW_Server.Services.IOServices
{
    public class CreateFolderService
    {

        public CreateFolderService()
        {
            
        }

        /// <summary>
        /// Returns "" both when the folder already exists and when it was created. The finally
        /// block runs after every return, so a failed create sends two reports: one with the
        /// exception message from the catch, and one without any message from the finally.
        /// </summary>
        public string CreateFolder(string folderToCreate)
        {
            try
            {
                // Try to create the directory if it doesn't already exist.
            	if(Directory.Exists(folderToCreate))
            		return "";

                Directory.CreateDirectory(folderToCreate);
                return "";
            }
            catch (Exception ex)
            {
                ReportFailure(folderToCreate, ex.Message);
                return ex.Message.ToString();
            }
            finally
            {
               if (!Directory.Exists(folderToCreate))
                {
                    ReportFailure(folderToCreate, "");
                }
            }
        }

        /// <summary>
        /// Every report is a warning with IO_CREATE_FOLDER_ERROR; message may be empty.
        /// </summary>
        private void ReportFailure(string folderToCreate, string message)
        {
            EventReportItem reportItem = new EventReportItem();
            reportItem.TimeStamp = DateTime.Now;
            reportItem.Type = Enums.REPORT_TYPE.REPORT_ERROR;
            reportItem.Error = Errors.ERROR.IO_CREATE_FOLDER_ERROR;
            reportItem.Details = "The required file folder is not available! \n" + folderToCreate + "\n\n" + message;
            reportItem.Severity = Errors.SEVERITY.WARNING;

            EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(reportItem);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);

           
        }        
    }
}
