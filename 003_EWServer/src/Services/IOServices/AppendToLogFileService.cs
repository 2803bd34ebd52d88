/*
 * Declares an empty service class whose constructor does nothing, so it holds no state and has no
 * behavior.
 */
using System.Net.Mail;
using GalaSoft.MvvmLight.Messaging;
using EW;
using static EW.Errors;
using EW_Server.Messages.EventLoggingMessages;
using Model;

namespace EW_Server.Services.IOServices
{
    public class AppendToLogFileService
    {
        public AppendToLogFileService()
        {

        }
    }
}
