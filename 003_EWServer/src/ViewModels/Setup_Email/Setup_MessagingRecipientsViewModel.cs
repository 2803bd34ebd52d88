/*
 * Lists the message recipients read from MessagingRepository and manages them. Add opens the
 * add/edit dialog through an OpenWindowDialogMessage, and Edit opens the same dialog with the
 * selected recipient and true. Remove asks for confirmation, deletes, reloads, and passes a copy
 * of the list to the rack service. The same reload and handoff run when the dialog sends its
 * "Setup_MessagingAddRecipientsAdd" close message. Edit and Remove are enabled only while a
 * recipient is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DAL;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.SystemMessages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;

namespace EW_Server.ViewModels.Setup_Email
{
    public class Setup_MessagingRecipientsViewModel:ViewModelBase
    {
        #region CTORS

        public Setup_MessagingRecipientsViewModel()
        {
            // Commands come first because the SelectedMessageRecipient setter calls
            // RaiseCanExecuteChanged on Edit and Remove, which would throw while they are null.
            LoadCommands();
            LoadServices();
            LoadModels();
        }
        #endregion
        #region COMMANDS
        #region PROPERTIES (Commands)
        public RelayCommand Add { get; private set; }
        public RelayCommand Remove { get; private set; }
        public RelayCommand Edit { get; private set; }
        
        #endregion

        private void LoadCommands()
        {
            Add = new RelayCommand(() =>AddMessageRecipients()); 
            Remove = new RelayCommand(() => RemoveMessageRecipients(), () => CanExecute_Edit_Remove());
            Edit = new RelayCommand(() => EditMessageRecipients(), () => CanExecute_Edit_Remove());
        }

        #endregion
        #region SERVICES

        /// <summary>
        /// Every CloseWindowMessage reaches the handler, which acts only on the name used by the
        /// add/edit dialog.
        /// </summary>
        void LoadServices()
        {
            //Close window (Setup_MessagingAddRecipients uses this code)
            Messenger.Default.Register<CloseWindowMessage>(this, (obj) => OnCustomMessage_CloseWindow(obj));
        }
        #endregion

        #region MODELS

        void LoadModels()
        {
            MessageRecipients = new ObservableCollection<MessageRecipient>();
            IMessagingRepository _messagingRepository = new MessagingRepository();
            // Each call replaces the whole collection with a fresh read, and the setter notifies
            // the view of the new instance.
            MessageRecipients = _messagingRepository.GetMessageRecipients();

        }

        #region PROPERTIES (Model)
        private MessageRecipient selectedMessageRecipient;
        public MessageRecipient SelectedMessageRecipient
        {
            get { return selectedMessageRecipient; }
            set
            {
                selectedMessageRecipient = value;

                RaisePropertyChanged(() => SelectedMessageRecipient);

                //Single recipient selected - Enable the Edit and Remove button
                Edit.RaiseCanExecuteChanged();
                Remove.RaiseCanExecuteChanged();
            }
        }

        private ObservableCollection<MessageRecipient> messageRecipients;

        public ObservableCollection<MessageRecipient> MessageRecipients
        {
            get { return messageRecipients; }
            set
            {
                messageRecipients = value;
                RaisePropertyChanged(() => MessageRecipients);
            }
        }

        #endregion

        #endregion


        #region METHODS
        /// <summary>
        /// Can Execute
        /// Disabled  - Edit until single item is selected
        /// </summary>
        /// <returns></returns>
        private bool CanExecute_Edit_Remove()
        {

            // Any selected recipient enables both commands; a null selection disables them.
            if (SelectedMessageRecipient != null)
                return true;

            return false;
        }
        void AddMessageRecipients()
        {

            OpenWindowDialogMessage o = new OpenWindowDialogMessage("Setup_MessagingAddRecipients", 0, "", null, false);
            Messenger.Default.Send(o);

        }
        private void EditMessageRecipients()
        {
            if (SelectedMessageRecipient != null)
            {
                // Same dialog name as Add, but carrying the selected recipient and true instead of
                // null and false.
                OpenWindowDialogMessage o = new OpenWindowDialogMessage("Setup_MessagingAddRecipients", 0, "", SelectedMessageRecipient, true);
                Messenger.Default.Send(o);
                // Reloaded right after the send returns; the close handler reloads again when the
                // dialog saves.
                LoadModels();
            }

        }
        private void RemoveMessageRecipients()
        {

            //Are you sure?
            if (SelectedMessageRecipient != null)
            {
                string m = "Are you sure you want to delete the selected recipient?";
                MessageBoxResult r = MessageBox.Show(m, "Are You Sure?", MessageBoxButton.YesNo, MessageBoxImage.Question);

                // Only an explicit No cancels; Yes deletes, reloads from the repository and hands
                // the list to the rack service, as the add/edit close does.
                if (r == MessageBoxResult.No) return;

                IMessagingRepository _messagingRepository = new MessagingRepository();
                _messagingRepository.DeleteMessageRecipient(SelectedMessageRecipient);
                LoadModels();
                // The rack service gets a List copy of the freshly reloaded collection, so it no
                // longer holds the deleted recipient.
                SimpleIoc.Default.GetInstance<IRackService>().SetMessageRecipients(new List<MessageRecipient>(MessageRecipients));
            }

        }

        #endregion
        #region EVENTS

        void OnCustomMessage_CloseWindow(CloseWindowMessage obj)
        {
            // Only the add/edit dialog's close name triggers the reload; other windows' close
            // messages are ignored here.
            if (obj.WindowNameToClose == "Setup_MessagingAddRecipientsAdd")
            {
                LoadModels();

                IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>();
                // Copies the reloaded collection into a List for SetMessageRecipients; later
                // changes to the ObservableCollection do not alter that list.
                List<MessageRecipient> recipients = new List<MessageRecipient>(MessageRecipients);
                _rackService.SetMessageRecipients(recipients);

            }

        }

        #endregion

    }
}
