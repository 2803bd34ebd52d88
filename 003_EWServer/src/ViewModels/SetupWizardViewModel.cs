using static EW.Enums;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.TopRackPanelMessages;
using EW_Server.Services.SetupWizardServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;

namespace EW_Server.ViewModels
{
    /// <summary>
    /// Shows which setup configuration parts exist and opens their editors. All five flags are
    /// re-read together whenever any editor reports an update.
    /// </summary>
    public class SetupWizardViewModel : ViewModelBase
    {
        CheckForSetupFilesService checkForSetupFilesService = new CheckForSetupFilesService();

        bool serverInfoFileExists = false;
        bool audioDevicesFileExists = false;
        int sourceFileExists;
        bool binFileExists = false;
        bool smtpConfigFileExists = false;


        public RelayCommand<string> cmdShowSetupView { get; private set; }


        public SetupWizardViewModel()
        {
            LoadCommands();
            LoadServices();
            InitView();
        }

        public bool ServerInfoFileExists
        {
            get { return serverInfoFileExists; }
            set { serverInfoFileExists = value; RaisePropertyChanged(() => ServerInfoFileExists); }
        }

        public bool AudioDevicesFileExists
        {
            get { return audioDevicesFileExists; }
            set { audioDevicesFileExists = value; RaisePropertyChanged(() => AudioDevicesFileExists); }
        }

        public int SourceFileExists
        {
            get { return sourceFileExists; }
            set { sourceFileExists = value; RaisePropertyChanged(() => SourceFileExists); }
        }

        public bool BinFileExists
        {
            get { return binFileExists; }
            set { binFileExists = value; RaisePropertyChanged(() => BinFileExists); }
        }

        public bool SMTPConfigFileExists
        {
            get { return smtpConfigFileExists; }
            set { smtpConfigFileExists = value; RaisePropertyChanged(() => SMTPConfigFileExists); }
        }



        /// <summary>
        /// Load the commands for the view and initialise their delegate function and if present its can execute function
        /// </summary>
        private void LoadCommands()
        {
            // The parameter is the caption text of the setup entry that was picked, matched by
            // ShowSetupView.
            cmdShowSetupView = new RelayCommand<string>(viewToShow => this.ShowSetupView(viewToShow));
        }

        /// <summary>
        /// Load all the (messaging) services for the view
        /// </summary>
        private void LoadServices()
        {
            // Replaces the instance created by the field initializer; InitView reads whichever
            // instance is current.
            checkForSetupFilesService = new CheckForSetupFilesService();

            // Messages received from server dialog views
            Messenger.Default.Register<UpdateServerInfoMessage>(this, OnMessageReceived_UpdateView_ServerInfo);
            // Each update message triggers a full re-read of every flag, not only the part that
            // changed.
            Messenger.Default.Register<UpdateSoundcardMessage>(this, OnMessageReceived_UpdateView);
            Messenger.Default.Register<UpdateSourcesMessage>(this, OnMessageReceived_UpdateView_Sources);
            Messenger.Default.Register<UpdateBinsMessage>(this, OnMessageReceived_UpdateView_Bins);
            Messenger.Default.Register<UpdateSMTPConfigMessage>(this, OnMessageReceived_UpdateView_SMTPConfig);
        }

        /// <summary>
        /// Initialise the view and its models
        /// </summary>
        private void InitView()
        {

            // All five checks run on every call, so a message from one editor also refreshes the
            // other flags.
            ServerInfoFileExists = checkForSetupFilesService.ServerInfoFileExists();
            AudioDevicesFileExists = checkForSetupFilesService.AudioDevicesFileExists();
            // SourceFileExists is an int, unlike the other flags.
            SourceFileExists = checkForSetupFilesService.SourceFileExists();
            BinFileExists = checkForSetupFilesService.BinFileExists();
            SMTPConfigFileExists = checkForSetupFilesService.SMTPConfigFileExists();

        }



        #region Command binding functions

        /// <summary>
        /// Determines whether this instance can show view.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can show view; otherwise, <c>false</c>.
        /// </returns>
        private bool CanShowView()
        {
            return true;
        }

        /// <summary>
        /// Shows the setup view.
        /// </summary>
        /// <param name="ViewToShow">The view to show.</param>
        private void ShowSetupView(string ViewToShow)
        {
            // Case-sensitive substring checks, not equality. The checks are independent, so a
            // string that contains more than one key sends one message per match. ViewToShow must
            // not be null.
            if (ViewToShow.Contains("Server Info"))
            {
                // Every panel request uses id 0; only the PANEL_TYPE varies.
                var message = new SetupMessage(0, PANEL_TYPE.ServerInfo);
                Messenger.Default.Send<SetupMessage>(message);
            }
            if (ViewToShow.Contains("Soundcard"))
            {
                var message = new SetupMessage(0, PANEL_TYPE.Soundcards);
                Messenger.Default.Send<SetupMessage>(message);
            }
            if (ViewToShow.Contains("Sources"))
            {
                var message = new SetupMessage(0, PANEL_TYPE.Sources);
                Messenger.Default.Send<SetupMessage>(message);
            }
            if (ViewToShow.Contains("Bin"))
            {
                var message = new SetupMessage(0, PANEL_TYPE.Bins);
                Messenger.Default.Send<SetupMessage>(message);
            }
            if (ViewToShow.Contains("SMTP"))
            {
                var message = new SetupMessage(0, PANEL_TYPE.SMTP);
                Messenger.Default.Send<SetupMessage>(message);
            }
        }


        #endregion



        #region Messaging functions

        /// <summary>
        /// Called in response to the message of type UpdateServerInfoMessage
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        private void OnMessageReceived_UpdateView_ServerInfo(UpdateServerInfoMessage obj)
        {
            // All five handlers share the same body. Any editor reporting a change re-checks every
            // setup file.
            InitView();
        }

        /// <summary>
        /// Called in response to the message of type UpdateSoundcardMessage
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        private void OnMessageReceived_UpdateView(UpdateSoundcardMessage obj)
        {
            InitView();
        }

        /// <summary>
        /// Called in response to the message of type UpdateSourcesMessage
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        private void OnMessageReceived_UpdateView_Sources(UpdateSourcesMessage obj)
        {
            InitView();
        }
        /// <summary>
        /// Called in response to the message of type UpdateBinsMessage
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        private void OnMessageReceived_UpdateView_Bins(UpdateBinsMessage obj)
        {
            InitView();
        }

        /// <summary>
        /// Called in response to the message of type UpdateSMTPConfigMessage
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        private void OnMessageReceived_UpdateView_SMTPConfig(UpdateSMTPConfigMessage obj)
        {
            InitView();
        }


        #endregion
    }
}
