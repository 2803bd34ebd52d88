/*
 * Backs a two-button message box. OK and Cancel both send a CustomMessageBoxReplyMessage tagged
 * "ShutdownApplication" on the default MvvmLight messenger, true for OK and false for Cancel, and
 * whichever recipient is registered for that message type acts on the reply. Both commands can
 * always execute.
 */
using EW_Server.Commands;
using EW_Server.IOC;
using EW_Server.Messages;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace EW_Server.ViewModels
{
    public class CustomMessageBoxViewModel: INotifyPropertyChanged
    {

   
        public CustomMessageBoxViewModel()
        {
            LoadCommands();
        }

        #region Public Properties

        public ICommand CmdMessageReply_OK { get; set; }
        public ICommand CmdMessageReply_Cancel { get; set; }
        #endregion

        #region Private Methods

        private void LoadCommands()
        {
            // Commands are created in the constructor, so a view bound afterwards finds them set;
            // their setters do not raise PropertyChanged.
            CmdMessageReply_OK = new CustomCommand(this.MessageReply_OK, this.CanMessageReply_OK);
            CmdMessageReply_Cancel = new CustomCommand(this.MessageReply_Cancel, this.CanMessageReply_Cancel);
        }

        private bool CanMessageReply_Cancel(object obj)
        {
            return true;
        }

        private void MessageReply_Cancel(object obj)
        {
            // Same tag as the OK reply; only the boolean differs, so receivers tell the two
            // answers apart by it.
            var message = new CustomMessageBoxReplyMessage("ShutdownApplication", false);
            Messenger.Default.Send<CustomMessageBoxReplyMessage>(message);
        }

        private bool CanMessageReply_OK(object obj)
        {
            return true;
        }

        private void MessageReply_OK(object obj)
        {
            var message = new CustomMessageBoxReplyMessage("ShutdownApplication", true);
            Messenger.Default.Send<CustomMessageBoxReplyMessage>(message);
        }

        #endregion
        #region Property Changed Functions and event handler




        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
