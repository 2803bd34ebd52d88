/*
 * Loads the server settings from the repository when constructed and exposes them as a bindable
 * property. The save command writes those settings back and, if the write reports an error, sends
 * an event-log message through the default messenger. It then passes the same object to the rack
 * service and broadcasts an update message.
 */
namespace EW_Server.ViewModels
{
    using DAL;
    using static EW.Enums;
    using static EW.Errors;
    using EW_Server.IOC;
    using EW_Server.Messages;
    using EW_Server.Messages.EventLoggingMessages;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Ioc;
    using Model;
    using System;

    public class SetupServerInfoViewModel : ViewModelBase
    {
        private ServerInfo serverInfo;



        public SetupServerInfoViewModel()
        {
            this.serverInfo = new ServerInfo();
            this.SaveCommand = new RelayCommand(() => this.SaveServerInfo());



            // Assigned through the property rather than the field so that bound views are notified
            // of the loaded values.
            this.ServerInfo = this.GetServerInfo();
        }



        public RelayCommand SaveCommand { get; private set; }



        public ServerInfo ServerInfo
        {
            get
            {
                return this.serverInfo;
            }
            set
            {
                this.serverInfo = value;
                // The lambda overload takes the property name from the expression, so renaming the
                // property keeps the notification in step.
                this.RaisePropertyChanged(() => this.ServerInfo);
            }
        }



        private void SaveServerInfo()
        {
            // Each save and each load builds its own repository, and no repository is kept between
            // calls.
            IServerInfoRepository _dataAccess = new ServerInfoRepository();
            ERROR error = _dataAccess.SaveServerInfo(this.ServerInfo);

            if (error != ERROR.NO_ERROR)
            {
                string errorString = "Error saving 'Server Info' file.";
                EventReportItem eventReportItem = new EventReportItem();
                eventReportItem.TimeStamp = DateTime.Now;
                eventReportItem.Type = REPORT_TYPE.REPORT_ERROR;
                // The report always carries IO_SAVE_FILE_ERROR, whatever code the repository
                // returned; that code only decides whether the report is sent.
                eventReportItem.Error = ERROR.IO_SAVE_FILE_ERROR;
                eventReportItem.Details = errorString;
                eventReportItem.Severity = SEVERITY.INFORMATIONAL;
                EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(eventReportItem);
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(eventLoggingMessage);
            }

            // Handed to the rack service and sent whether or not the save succeeded, so the
            // exported reports and listeners receive the in-memory values either way.
            SimpleIoc.Default.GetInstance<IRackService>().SetServerInfo(this.ServerInfo);
            UpdateServerInfoMessage message = new UpdateServerInfoMessage(this.ServerInfo);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(message);
        }



        private ServerInfo GetServerInfo()
        {
            IServerInfoRepository _dataAccess = new ServerInfoRepository();
            return _dataAccess.GetServerInfo();
        }
    }
}
