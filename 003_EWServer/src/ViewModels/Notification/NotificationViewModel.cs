/*
 * Shows a notification window whose texts come from each ServerLicenseMessage it receives. Each
 * message replaces all four properties. When the message has AutoClose set, a CloseWindowMessage
 * for "NotificationWindow" is sent ten seconds later.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using EW_Server.Messages.RackMessages;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages;

namespace EW_Server.ViewModels.Notification
{
    public class NotificationViewModel : ViewModelBase
    {
        private string titleLabel = "";
        private string message_1 = "";
        private string message_2 = "";
        private bool autoClose = false;

        public NotificationViewModel()
        {
            Messenger.Default.Register<ServerLicenseMessage>(this, OnMessageReceived_Open);
        }

        #region Model Properties
        public string TitleLabel
        {
            get { return titleLabel; }
            set
            {
                titleLabel = value;
                RaisePropertyChanged(() => TitleLabel);
            }
        }

        public string Message_1
        {
            get { return message_1; }
            set
            {
                message_1 = value;
                RaisePropertyChanged(() => Message_1);
            }
        }

        public string Message_2
        {
            get { return message_2; }
            set
            {
                message_2 = value;
                RaisePropertyChanged(() => Message_2);
            }
        }

        public bool AutoClose
        {
            get { return autoClose; }
            set
            {
                autoClose = value;
                RaisePropertyChanged(() => AutoClose);
            }
        }
        #endregion
        #region Services
        /// <summary>
        /// Runs as async void, so the message handler returns at once. Timers are not cancelled:
        /// each auto-close message starts its own, and each sends the close message ten seconds
        /// after it began.
        /// </summary>
        private async void StartTimer()
        {
            await PutTaskDelay();

            CloseWindowMessage cwmesg = new CloseWindowMessage("NotificationWindow");
            Messenger.Default.Send(cwmesg);
        }

        private async Task PutTaskDelay()
        {
            // 10000 milliseconds gives the ten-second delay before the window is closed.
            await Task.Delay(10000);
        }
        #endregion
        #region Message Callbacks
        private void OnMessageReceived_Open(ServerLicenseMessage obj)
        {
            TitleLabel = obj.TitleLabel;
            Message_1 = obj.Message_1;
            Message_2 = obj.Message_2;
            AutoClose = obj.AutoClose;

            // Tests the property just set from the message, so a message with AutoClose false
            // starts no timer.
            if (AutoClose)
                StartTimer();
        }
        #endregion
    }
}
