/*
 * Edits the SMTP settings used for outgoing mail. At construction the settings are read from
 * MessagingRepository and exposed for binding, with the password set separately by the view. Save
 * is enabled only while the required fields look filled in. A successful save is followed by
 * handing the settings to the rack service, broadcasting them, and confirming to the user. Other
 * commands send a test mail with the current values and ask the window host to open the recipients
 * dialog.
 */
using System;
using System.Linq;
using System.Windows;
using DAL;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services.MessagingServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;

namespace EW_Server.ViewModels.Setup_Email
{
    public class Setup_EmailViewModel: ViewModelBase
    {
        #region CTORS
        public Setup_EmailViewModel()
        {
            // LoadCommands must run first: LoadModels and the SMTPConfig setter call
            // Save.RaiseCanExecuteChanged, which would throw while Save is still null.
            LoadCommands();
            LoadModels();
        }


        #endregion

        #region COMMANDS
        #region PROPERTIES
        public RelayCommand Save { get; private set; }
        public RelayCommand SendTest { get; private set; }
        public RelayCommand SetupRecipients { get; private set; }
        
        #endregion

        private void LoadCommands()
        {
            Save = new RelayCommand(() => SaveSMTPConfig(), ()=>CanExecuteSave());
            SendTest = new RelayCommand(()=> TestSMTPConfig());
            SetupRecipients = new RelayCommand(() => OpenDialog_SetupRecipients());
        }

        #endregion

        private void LoadModels()
        {
            SMTPConfig = new SMTPConfig();
            IMessagingRepository _messagingRepository = new MessagingRepository();
            // Assigning through the property notifies the view and re-evaluates whether Save is
            // enabled for the loaded values.
            SMTPConfig = _messagingRepository.GetSMTPSettings();

            Save.RaiseCanExecuteChanged();
        }


        #region PROPERTIES 
        private SMTPConfig smtpConfig = new SMTPConfig();
        public SMTPConfig SMTPConfig { get { return smtpConfig; } set { smtpConfig = value; RaisePropertyChanged(() => this.SMTPConfig); Save.RaiseCanExecuteChanged(); } }
        /// <summary>
        /// Set by the view's PasswordBox, which cannot be bound.
        /// </summary>
        public string Password { get { return SMTPConfig.Password; } set { SMTPConfig.Password = value; Save.RaiseCanExecuteChanged(); } }





        #endregion

        #region METHODS

        private bool CanExecuteSave()
        {

            // All of these must hold: the password is non-empty and has no run of seven plus
            // signs, Port > 0, and the server name and username are non-empty. For example, Port 0
            // keeps Save disabled. A null password passes the first test and then throws on
            // Contains.
            if (SMTPConfig.Password != ""
                && !SMTPConfig.Password.Contains("+++++++") 
                && SMTPConfig.Port > 0 
                && SMTPConfig.SMTPServerName != ""
                && SMTPConfig.Username != "")
                return true;

            return false;

        }
        
        private void SaveSMTPConfig()
        {
            IMessagingRepository _messagingRepository = new MessagingRepository();
            // Order: persist, update the rack service, notify listeners, then confirm. A failed
            // save, or an exception in one step, skips the later steps and the confirmation.
            if (_messagingRepository.SaveSMTPSettings(SMTPConfig) != EW.Errors.ERROR.NO_ERROR)
            {
                MessageBox.Show("SMTP Settings Not Saved", "Error");
                return;
            }

            // The rack service is resolved from the SimpleIoc container at save time, so it must
            // be registered before Save is used.
            IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>();
            _rackService.SetSMTPConfig(SMTPConfig);


            // Broadcast only after the repository save and the rack service update have both run.
            UpdateSMTPConfigMessage _updateSMTPCfg = new UpdateSMTPConfigMessage(SMTPConfig);
            Messenger.Default.Send(_updateSMTPCfg); 

            MessageBox.Show("SMTP Settings Saved", "Success");
        }

        private void TestSMTPConfig()
        {

            // Built from the current SMTPConfig, so the test uses the values on screen, saved or
            // not; the sender is the configured username.
            MessageItem _message = new MessageItem();


            _message.MessageName = "Test";
            _message.Message = "This is a test messge from EchoWave Server";
            _message.MessageType = EW.Enums.MESSAGING_TYPE.TEST;
            _message.Sender = SMTPConfig.Username;
            _message.Subject = "This is a test";



            // No SendEmailService instance: one would register for every alert sent afterwards.
            SendEmailService.SendTestEmail(SMTPConfig, _message);

        }



        private void OpenDialog_SetupRecipients()
        {
            // The window is chosen by the name "Setup_MessagingRecipients"; the handler of
            // OpenWindowDialogMessage must recognise that exact string.
            OpenWindowDialogMessage o = new OpenWindowDialogMessage("Setup_MessagingRecipients", 0, "", null, false);
            Messenger.Default.Send(o);
        }


        #endregion
    }
}
