/*
 * Runs daily and hourly maintenance on two thread-pool timers whose times come from AppSettings
 * read through IRackService. The daily run writes the client security file, asks for bin archive
 * deletion, checks the server license, and on failure sends a warning, logs it and counts it,
 * asking for an application shutdown on the UI thread at the 61st failure. The hourly run starts
 * the services, asks for a bin disk space check and safety cleanup, and asks the schedule timer to
 * rebuild its queue. A settings update disposes both timers and calls StartTimer again to read the
 * new times.
 */
using DAL;
using EW;
using static EW.Enums;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.IOCMessages;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Messages.ScheduledEventsMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services;
using EW_Server.Services.EW_Services;
using EW_Server.Services.SecurityServices;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;

namespace EW_Server.Timers
{
    public class SystemTimer
    {
        private ArchiveDeleteBinFolderMessage archiveDeleteBinFolderMessage;
        private SystemCheckBinDiskSpaceMessage systemCheckBinDiskSpaceMessage;
        private SystemSafetyCleanupBinFolderMessage systemSafetyCleanupBinFolderMessage;
        private ObservableCollection<Source> Sources;
        private ObservableCollection<Source> Sources_Right;
        private ObservableCollection<Bin> Bins;
        private System.Threading.Timer tmrSystem;
        private System.Threading.Timer tmrSystem_Hourly;
        private AppSettings appSettings = new AppSettings();
        /// <summary>
        /// Only incremented, never reset, so failures add up across days even with passing checks
        /// between them.
        /// </summary>
        private int ServerLicenseFailureCount = 0;

        // CONSTRUCTOR
        public SystemTimer(ObservableCollection<Bin> _bins, ObservableCollection<Source> _sources, ObservableCollection<Source> _sources_Right)
        {
            Messenger.Default.Register<SystemShutdownPendingMessage>(this, OnSystemShutdownPendingMessageReceived);
            Messenger.Default.Register<AppSettings_UpdateAvailableMessage>(this, OnMessageReceived_AppSettingsUpdateAvailable);

            appSettings = new AppSettings();
            Sources = _sources;
            Sources_Right = _sources_Right;
            Bins = _bins;
            StartTimer();
        }

        //METHODS
        public void StartTimer()
        {
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            appSettings = rackService.GetAppSettings();

            DateTime dtNow = DateTime.Now;
            // Example: settings 2:30 at 14:00 put today's 02:30 in the past, so the run moves to
            // 02:30 tomorrow, a due time of 12.5 h or 45,000,000 ms.
            DateTime dtDailyScheduled = DateTime.Today.AddHours(appSettings.SystemDaily_Hour).AddMinutes(appSettings.SystemDaily_Minute);
            if (dtDailyScheduled < DateTime.Now)
                dtDailyScheduled = dtDailyScheduled.AddDays(1.0);               //add a day if past scheduled time
            // The due time is at most 24 h, about 86,400,000 ms, well within int.
            int dueTime = (int)(dtDailyScheduled - dtNow).TotalMilliseconds;    //time span in milliseconds from current time to dtScheduled
            int interval = (int)TimeSpan.FromHours(24).TotalMilliseconds;
            // The callbacks run on thread-pool threads, not the UI thread.
            System.Threading.TimerCallback tcb = SystemTimer_OnTick;            //added since we are using a STATE object
            tmrSystem = new System.Threading.Timer(tcb);
            // The first run comes after dueTime, then every 24 h.
            tmrSystem.Change(dueTime, interval);

            DateTime dtHourlyScheduled = DateTime.Today.AddMinutes(appSettings.SystemHourly_Minute);
            // A loop is used because the start may be many hours back: minute 15 at 14:40 starts
            // at 00:15 and steps to 15:15, due in 2,100,000 ms.
            while (dtHourlyScheduled < DateTime.Now)
                dtHourlyScheduled = dtHourlyScheduled.AddHours(1.0);               //add an hour if past scheduled time
            int dueTime2 = (int)(dtHourlyScheduled - dtNow).TotalMilliseconds;    //time span in milliseconds from current time to dtScheduled
            int interval2 = (int)TimeSpan.FromHours(1).TotalMilliseconds;
            System.Threading.TimerCallback tcb2 = SystemTimer_Hourly_OnTick;      //added since we are using a STATE object
            tmrSystem_Hourly = new System.Threading.Timer(tcb2);
            tmrSystem_Hourly.Change(dueTime2, interval2);
        }

        /// <summary>
        /// Daily callback; each step runs even if the one before it failed.
        /// </summary>
        private void SystemTimer_OnTick(object state)
        {
            IClientSecurityRepository clientSecurityRepository = new ClientSecurityRepository();
            EW.Errors.ERROR error = clientSecurityRepository.CreateClientSecurityFile();
            // A failed save is logged as a warning and the run goes on.
            if (error != EW.Errors.ERROR.NO_ERROR)
            {
                string errorDetails = "Error saving 'Client Security' file.";
                EventReportItem errorReportItem = new EventReportItem() { TimeStamp = DateTime.Now, Type = REPORT_TYPE.REPORT_SYSTEM, Error = EW.Errors.ERROR.IO_SAVE_FILE_ERROR, Details = errorDetails, Severity = EW.Errors.SEVERITY.WARNING };
                EventLoggingMessage errorLoggingMsg = new EventLoggingMessage(errorReportItem);
                Messenger.Default.Send<EventLoggingMessage>(errorLoggingMsg);
            }

            // Bin archive deletion is requested before the license check, so it runs even when the
            // license fails.
            // Left and right sources are joined at each run, so edits made since are included.
            archiveDeleteBinFolderMessage = new ArchiveDeleteBinFolderMessage(Bins, new ObservableCollection<Source>(Sources.Concat(Sources_Right)));
            Messenger.Default.Send<ArchiveDeleteBinFolderMessage>(archiveDeleteBinFolderMessage);

            ServerLicenseAuthenticationService serverLicenseAuthenticationService = new ServerLicenseAuthenticationService();
            ServerLicense serverLicense = serverLicenseAuthenticationService.Authenticate(true);
            // A passing check ends the run and leaves the failure count unchanged.
            if (serverLicense.AuthenticationStatus == LICENSE_AUTHENTICATION.AUTHENTICATED)
                return;

            //SHOW CLIENT BEFORE FORCED SHUTDOWN
            MessageItem messageItem = new MessageItem(MESSAGING_TYPE.SYSTEM_LICENSE_WARNING);
            SendMessageMessage sendMessageMessage = new SendMessageMessage(messageItem);
            Messenger.Default.Send<SendMessageMessage>(sendMessageMessage);
            // Counted after the warning, so the warning is sent for every failure, the shutdown
            // one included.
            ServerLicenseFailureCount++;

            //DISPATCH AUDIT
            string details = "Licensing Error - Expiration Date: " + serverLicense.Expiration.ToShortDateString();
            EventReportItem eventReportItem = new EventReportItem() { TimeStamp = DateTime.Now, Type = REPORT_TYPE.REPORT_SYSTEM, Error = EW.Errors.ERROR.SECURITY_LIC_ERR, Details = details, Severity = EW.Errors.SEVERITY.WARNING };
            EventLoggingMessage evntLoggingMsg = new EventLoggingMessage(eventReportItem);
            Messenger.Default.Send<EventLoggingMessage>(evntLoggingMsg);

            //INITIATE SHUTDOWN
            if (ServerLicenseFailureCount == 61)
            {
                // Invoke runs the window step on the UI thread and blocks this pool thread until
                // it returns.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    ShowNotificationWindow();
                }));
                
                return;
            }
        }

        private void SystemTimer_Hourly_OnTick(object state)
        {
            // Services are started again on every hourly run.
            EW_Services_Service ewServicesService = new EW_Services_Service();
            ewServicesService.StartServices();

            systemCheckBinDiskSpaceMessage = new SystemCheckBinDiskSpaceMessage(Bins);
            Messenger.Default.Send<SystemCheckBinDiskSpaceMessage>(systemCheckBinDiskSpaceMessage);

            // Left and right sources are joined afresh each hour.
            systemSafetyCleanupBinFolderMessage = new SystemSafetyCleanupBinFolderMessage(Bins, new ObservableCollection<Source>(Sources.Concat(Sources_Right)));
            Messenger.Default.Send<SystemSafetyCleanupBinFolderMessage>(systemSafetyCleanupBinFolderMessage);

            ScheduledEvent_UpdateScheduleItemsMessage scheduleItemsMessage = new ScheduledEvent_UpdateScheduleItemsMessage(true);
            // ScheduleRecordTimer handles this message by rebuilding its schedule queue, so
            // schedule edits are picked up at least hourly.
            Messenger.Default.Send<ScheduledEvent_UpdateScheduleItemsMessage>(scheduleItemsMessage);
        }

        public void ShowNotificationWindow()
        {
            // Checked again, so a call from elsewhere does nothing unless the count is exactly 61.
            if (ServerLicenseFailureCount == 61)
            {
                //SHUTDOWN THE SERVER APPLICATION
                CustomMessageBoxReplyMessage customMessageBoxReplyMessage = new CustomMessageBoxReplyMessage("ShutdownApplication", true);
                // The shutdown itself is left to whatever handles this reply message.
                Messenger.Default.Send<CustomMessageBoxReplyMessage>(customMessageBoxReplyMessage);
                return;
            }
        }

        //***********************************************************************
        #region private void OnMessageReceived_AppSettingsUpdateAvailable(AppSettings_UpdateAvailableMessage obj)
        private void OnMessageReceived_AppSettingsUpdateAvailable(AppSettings_UpdateAvailableMessage obj)
        {
            // -1 is Timeout.Infinite, so both timers stop before they are disposed and rebuilt
            // with the new settings; the failure count is kept.
            tmrSystem.Change(-1, -1);
            tmrSystem_Hourly.Change(-1, -1);
            tmrSystem.Dispose();
            tmrSystem_Hourly.Dispose();
            StartTimer();
        }
        #endregion
        //***********************************************************************
   
        //***********************************************************************
        #region private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)

        private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)
        {
            // Disposed without stopping first; a callback already running can still complete.
            tmrSystem.Dispose();
            tmrSystem_Hourly.Dispose();
        }

        #endregion
        //***********************************************************************
    }
}
