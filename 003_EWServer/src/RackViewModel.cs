/*
 * Acts as the main rack screen's view model: on construction it reads the source count from app
 * configuration, registers message handlers, builds its commands, loads every rack collection from
 * IRackService, starts a named-pipe server and logs two startup events. Most UI commands do not
 * open windows themselves. Instead they send OpenWindowDialogMessage, CloseWindowMessage or
 * SetupMessage on Messenger.Default, and some of those SetupMessages come back into
 * OnMessageReceived_OpenSetup. Integer tags pick a source: values above 99 index Sources_Right
 * after subtracting 100, while lower values index Sources. An UpdateViewMessage reloads all
 * collections, and UpdateSources rebuilds SourcePanels from the lists currently held.
 */
using DAL;
using EW;
using static EW.Errors;
using EW_Server.Commands;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.RackMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Messages.TopRackPanelMessages;
using EW_Server.Services;
using EW_Server.Services.SetupWizardServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserControlsLib;

namespace EW_Server
{
    public class RackViewModel : ViewModelBase
    {
        #region Member Variables
        /// <summary>
        /// Set by the constructor to the last startup event it sends. LoadModels declares a local
        /// of the same name, so the error it logs never lands in this field.
        /// </summary>
        EventLoggingMessage eventLoggingMessage;

        private ObservableCollection<Bin> _bins;
        private ObservableCollection<Source> _sources;
        private ObservableCollection<Source> _sources_Right;
        private ObservableCollection<Model.SourcePanel> _sourcePanels;
        private ObservableCollection<Model.MeterPanel> _meterPanels;
        private ObservableCollection<Soundcard> _soundcards_selected;
        private ObservableCollection<Recorder> _recorders;
        private ObservableCollection<Meter> _meters;
        private ObservableCollection<GPIO> _gpioDevices;
        /// <summary>
        /// The faders and both record-button parameter lists have no public property. They are kept
        /// only so UpdateSources can pass them to SourcePanelDataService.
        /// </summary>
        private ObservableCollection<Fader> _faders;
        private ObservableCollection<RecordButtonParam> _recordButtonParams;
        private ObservableCollection<RecordButtonParam> _recordButtonParams_Right;

        /// <summary>
        /// Starts on Meters and changes only through TopPanelSelectedChangeCommand.
        /// </summary>
        private EW.Enums.PANEL_TYPE selectedTopPanel = EW.Enums.PANEL_TYPE.Meters;
        /// <summary>
        /// The Log bin template starts visible and the other three start hidden. After any scroll
        /// command, exactly one of the four is Visible.
        /// </summary>
        private Visibility isVisible_BinTemplate_Log = Visibility.Visible;
        private Visibility isVisible_BinTemplate_Remote = Visibility.Hidden;
        private Visibility isVisible_BinTemplate_LogArchive = Visibility.Hidden;
        private Visibility isVisible_BinTemplate_RemoteArchive = Visibility.Hidden;
        private int levelValue = 0;
        /// <summary>
        /// Filled from IAppConfigService in LoadServices.
        /// </summary>
        private int NumberOfSources = 0;
        /// <summary>
        /// Mirrors the latest SDStatusChangedMessage; see OnMessageReceived_SDStatusChanged.
        /// </summary>
        private bool sdSummaryAlarm = false;
        #endregion

        #region Constructor
        public RackViewModel()
        {
            // Taken before any loading, so the ApplicationStartComplete event carries the time
            // construction began rather than the time it finished.
            DateTime startTime = DateTime.Now;

            // LoadModels writes the backing fields directly and raises no change notifications.
            // UpdateSources and the setup handlers depend on those fields being filled, which
            // these calls do before the constructor returns.
            LoadServices();
            LoadCommands();
            LoadModels();
            LoadPipes();

            // The first startup event reports ApplicationStartComplete in the Started state,
            // stamped with startTime.
            EventReportItem reportItem = new EventReportItem() { TimeStamp = startTime, Type = EW.Enums.REPORT_TYPE.REPORT_EVENT, Event = EW.Enums.EVENT.ApplicationStartComplete, State = EW.Enums.EVENT_STATE.Started };
            eventLoggingMessage = new EventLoggingMessage(reportItem);
            Messenger.Default.Send(eventLoggingMessage);

            // The second event, SELF_CHECK_TOP, is stamped with the current time instead.
            reportItem = new EventReportItem() { TimeStamp = DateTime.Now, Type = EW.Enums.REPORT_TYPE.REPORT_EVENT, Event = EW.Enums.EVENT.SELF_CHECK_TOP, State = EW.Enums.EVENT_STATE.None };
            eventLoggingMessage = new EventLoggingMessage(reportItem);
            Messenger.Default.Send(eventLoggingMessage);

            
        }
        #endregion

        #region UI Command Properties
        public RelayCommand<Object> CmdShowSetupView { get; private set; }
        public RelayCommand CmdOpenReports { get; private set; }
        public RelayCommand<Object> CmdOpenAppSettings { get; private set; }
        public RelayCommand CmdOpenGPIODevices { get; private set; }
        /// <summary>
        /// The parameter is a source tag; see OpenScheduleR for how it selects the left or right
        /// list.
        /// </summary>
        public RelayCommand<int> CmdRecord_Scheduler { get; private set; }
        public RelayCommand CmdCloseWindowRequest { get; set; }
        /// <summary>
        /// Intended to run when the view finishes loading; it opens the setup wizard if setup files
        /// are missing.
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// The ICommand properties are CustomCommands whose can-execute predicates in this class
        /// all return true.
        /// </summary>
        public ICommand CmdAbout { get; set; }
        public ICommand CmdShowSetupWizard { get; set; }
        public ICommand CmdScrollToLog { get; set; }
        public ICommand CmdScrollToRemote { get; set; }
        public ICommand CmdScrollToLogArchive{get;set;}
        public ICommand CmdScrollToRemoteArchive { get; set; }
        public RelayCommand<Object> TopPanelSelectedChangeCommand{ get; private set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// collection of source models
        /// </summary>
        /// 
        public ObservableCollection<Source> Sources
        {
            get { return _sources; }
            set
            {
                // Raises a change only when a different collection instance is assigned. Edits to
                // the items of the same collection rely on ObservableCollection's own
                // notifications.
                if (value != _sources)
                {
                    _sources = value;
                    RaisePropertyChanged(() => Sources);
                }
            }
        }

        public ObservableCollection<Source> Sources_Right
        {
            get { return _sources_Right; }
            set
            {
                if (value != _sources_Right)
                {
                    _sources_Right = value;
                    RaisePropertyChanged(() => Sources_Right);

                }
            }
        }

        public ObservableCollection<SourcePanel> SourcePanels
        {
            get { return _sourcePanels; }
            set
            {
                if (value != _sourcePanels)
                {
                    _sourcePanels = value;
                    RaisePropertyChanged(() => SourcePanels);

                }
            }
        }

        public ObservableCollection<MeterPanel> MeterPanels
        {
            get { return _meterPanels; }
            set
            {
                if (value != _meterPanels)
                {
                    _meterPanels = value;
                    RaisePropertyChanged(() => MeterPanels);

                }
            }
        }

        public ObservableCollection<Soundcard> Soundcards_Selected
        {
            get { return _soundcards_selected; }
            set
            {
                if (value != _soundcards_selected)
                {
                    _soundcards_selected = value;
                    RaisePropertyChanged(() => Soundcards_Selected);

                }
            }
        }

        public ObservableCollection<Recorder> Recorders
        {
            get { return _recorders; }
            set
            {
                if (value != _recorders)
                {
                    _recorders = value;
                    RaisePropertyChanged(() => Recorders);

                }
            }
        }

        public ObservableCollection<Meter> Meters
        {
            get { return _meters; }
            set
            {
                if (value != _meters)
                {
                    _meters = value;
                    RaisePropertyChanged(() => Meters);

                }
            }
        }

        public ObservableCollection<Bin> Bins
        {
            get { return _bins; }
            set
            {
                if (value != _bins)
                {
                    _bins = value;
                    RaisePropertyChanged(() => Bins);

                }
            }
        }

        public Visibility IsVisible_BinTemplate_Log
        {
            get { return isVisible_BinTemplate_Log; }
            set
            {
                if (value != isVisible_BinTemplate_Log)
                {
                    this.isVisible_BinTemplate_Log = value;
                    RaisePropertyChanged(() => IsVisible_BinTemplate_Log);
                }
            }
        }

        public Visibility IsVisible_BinTemplate_Remote
        {
            get { return isVisible_BinTemplate_Remote; }
            set
            {
                if (value != isVisible_BinTemplate_Remote)
                {
                    this.isVisible_BinTemplate_Remote = value;
                    RaisePropertyChanged(() => IsVisible_BinTemplate_Remote);
                }
            }
        }

        public Visibility IsVisible_BinTemplate_LogArchive
        {
            get { return this.isVisible_BinTemplate_LogArchive; }
            set
            {
                if (value != this.isVisible_BinTemplate_LogArchive)
                {
                    this.isVisible_BinTemplate_LogArchive = value;
                    RaisePropertyChanged(() => IsVisible_BinTemplate_LogArchive);
                }
            }
        }

        public Visibility IsVisible_BinTemplate_RemoteArchive
        {
            get { return isVisible_BinTemplate_RemoteArchive; }
            set
            {
                if (value != this.isVisible_BinTemplate_RemoteArchive)
                {
                    this.isVisible_BinTemplate_RemoteArchive = value;
                    RaisePropertyChanged(() => IsVisible_BinTemplate_RemoteArchive);
                }
            }
        }

        /// <summary>
        /// Unlike the collection properties, this setter raises PropertyChanged on every
        /// assignment, even when the value is the same.
        /// </summary>
        public int LevelValue
        {
            get { return levelValue; }
            set
            {
                levelValue = value;
                RaisePropertyChanged(() => LevelValue);
            }
        }

        /// <summary>
        /// Also raises on every set, including repeats of the current value.
        /// </summary>
        public bool SDSummaryAlarm
        {
            get { return sdSummaryAlarm; }
            set
            {
                sdSummaryAlarm = value;
                RaisePropertyChanged(() => SDSummaryAlarm);
            }
        }

       
        /// <summary>
        /// Raises only on a real change, so re-selecting the current panel does not notify.
        /// </summary>
        public EW.Enums.PANEL_TYPE SelectedTopPanel
        {
            get { return this.selectedTopPanel; }
            set
            {
                if (value != selectedTopPanel)
                {
                    this.selectedTopPanel = value;
                    RaisePropertyChanged(() => SelectedTopPanel);
                }
            }
        }

        #endregion

        #region Private Methods

        #region Load

        private void LoadServices()
        {
            IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();
            NumberOfSources = appConfigService.GetNumberOfSources();

            // Every message type maps to one handler. Most handlers only answer with a
            // CloseWindowMessage naming the setup window to close.
            Messenger.Default.Register<UpdateServerInfoMessage>(this, UpdateServerInfoDialog);
            Messenger.Default.Register<CancelBinSetupMessage>(this, CloseSetupBinDialog);
            Messenger.Default.Register<UpdateBinsMessage>(this, OnMessageReceived_UpdateBinDialog);
            Messenger.Default.Register<UpdateMetersMessage>(this, UpdateMeterDialog);
            Messenger.Default.Register<CancelSoundcardSetupMessage>(this, CloseSetupSoundcardDialog);
            Messenger.Default.Register<UpdateSoundcardMessage>(this, OnMessageReceived_UpdateSoundcardDialog);
            Messenger.Default.Register<CancelSourceSetupMessage>(this, CloseSetupSourceDialog);
            Messenger.Default.Register<UpdateSourceMessage>(this, OnMessageReceived_UpdateSourceDialog);
            Messenger.Default.Register<UpdateSourcesMessage>(this, OnMessageReceived_UpdateSourcesDialog);
            Messenger.Default.Register<SDStatusChangedMessage>(this, OnMessageReceived_SDStatusChanged);
            Messenger.Default.Register<UpdateViewMessage>(this, OnMessageReceived_UpdateView);
            Messenger.Default.Register<CancelSetupWindowMessage>(this, CloseSetupWindowDialog);
            // SetupMessage is handled here, and ShowSetupView and OpenAppSettings also send it, so
            // those commands reach their windows through OnMessageReceived_OpenSetup.
            Messenger.Default.Register<SetupMessage>(this, OnMessageReceived_OpenSetup);
            
           
        }
       
        private void LoadCommands()
        {
            this.LoadedCommand = new RelayCommand(()=>OnCommandReceived_RackViewLoaded());
            // The command parameter must be the clicked Button itself, because ShowSetupView reads
            // its Name and Tag.
            this.CmdShowSetupView = new RelayCommand<Object>((Object viewToShow) => ShowSetupView(viewToShow));
            this.CmdOpenReports = new RelayCommand(()=>OpenReports());
            this.CmdOpenAppSettings = new RelayCommand<Object>((Object viewToShow) => OpenAppSettings(viewToShow));
            this.CmdOpenGPIODevices = new RelayCommand(()=>OpenGPIODevices());
            this.CmdRecord_Scheduler = new RelayCommand<int>((int tag) => OpenScheduleR(tag));
            this.CmdCloseWindowRequest = new RelayCommand(() => ShowCloseWindowOption());
            this.CmdAbout = new CustomCommand(new Action<object>(ShowAbout), new Predicate<object>(CanShowAbout));
            this.CmdScrollToLog = new CustomCommand(new Action<object>(ScrollToLog), new Predicate<object>(CanScrollToLog));
            this.CmdScrollToRemote = new CustomCommand(new Action<object>(ScrollToRemote), new Predicate<object>(CanScrollToRemote));
            this.CmdScrollToLogArchive = new CustomCommand(new Action<object>(ScrollToLogArchive), new Predicate<object>(CanScrollToLogArchive));
            this.CmdScrollToRemoteArchive = new CustomCommand(new Action<object>(ScrollToRemoteArchive), new Predicate<object>(CanScrollToRemoteArchive));
            this.CmdShowSetupWizard = new CustomCommand(new Action<object>(ShowSetupWizard), new Predicate<object>(CanShowSetupWizard));
            this.TopPanelSelectedChangeCommand = new RelayCommand<Object>((Object panelTypeSeletced) => CommandReceived_ChangeTopPanelSelected(panelTypeSeletced));
            
        }

        /// <summary>
        /// Opens the schedule window for one source. For example, tag 102 selects Sources_Right[2]
        /// and tag 5 selects Sources[5]. A tag past the end of the chosen list throws from the
        /// collection indexer before any message is sent.
        /// </summary>
        private void OpenScheduleR(int tag)
        {
            OpenWindowDialogMessage msg;
            if (tag > 99)
                msg = new OpenWindowDialogMessage("ScheduledEventsWindow", tag, this.Sources_Right[tag-100].SourceNumberAndName, null, false);
            else
                msg = new OpenWindowDialogMessage("ScheduledEventsWindow", tag, this.Sources[tag].SourceNumberAndName, null, false);
            Messenger.Default.Send(msg);

        }

        /// <summary>
        /// Assigns the backing fields, not the properties, so no PropertyChanged is raised while
        /// the view model is still being built.
        /// </summary>
        private void LoadModels()
        {
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            _sources = rackService.GetSources();
            _sources_Right = rackService.GetSources_Right();
            _soundcards_selected = rackService.GetSoundcards();
            _recorders = rackService.GetRecorders();
            _bins = rackService.GetBins();

            // Disk information is refreshed on the bins that were just loaded, before the
            // remaining collections are fetched.
            IBinRepository binRepo = new BinRepository();
            ERROR err = binRepo.UpdateDiskInfo(_bins);

            // Any result other than ERROR.NO_ERROR is logged as IO_SAVE_FILE_ERROR against Bin.xml at
            // the first severity level. The specific code returned is not passed on.
            if (err != ERROR.NO_ERROR)
            {
                // The local declared on the next line hides the field of the same name; the field
                // keeps whatever the constructor last set.
                EventReportItem eventItem = new EventReportItem{TimeStamp = DateTime.Now, Type = EW.Enums.REPORT_TYPE.REPORT_ERROR, 
                    Error = ERROR.IO_SAVE_FILE_ERROR, Details = "Bin.xml", Severity = SEVERITY.INFORMATIONAL};
                EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(eventItem);
                Messenger.Default.Send(eventLoggingMessage);
            }
            
            // Meters, faders, record-button parameters, panels and GPIO devices load after the bin
            // check, whatever its result.
            _meters = rackService.GetMeters();
            _faders = rackService.GetFaders();
            _recordButtonParams = rackService.GetRecordButtonParams();
            _recordButtonParams_Right = rackService.GetRecordButtonParams_Right();
            _sourcePanels = rackService.GetSourcePanels();
            _meterPanels = rackService.GetMeterPanels();
            _gpioDevices = rackService.GetGPIODevices();
        }

        /// <summary>
        /// Starts the synchronous pipe server on the pipe name "ew-pipe". The server object is held
        /// only in a local, so this class keeps no reference to it afterwards.
        /// </summary>
        private void LoadPipes()
        {
            Pipes.NPServerSyn npServerSyn = new Pipes.NPServerSyn();
            npServerSyn.StartServer("ew-pipe");
        }
        #endregion

        #region Commands Logic
        /// <summary>
        /// If any setup file is missing, this opens the wizard the same way CmdShowSetupWizard
        /// does. When all files exist, nothing is sent.
        /// </summary>
        void OnCommandReceived_RackViewLoaded()
        {
            CheckForSetupFilesService chkService = new CheckForSetupFilesService();
            if (!chkService.AllSetupFilesExist())
            {
                ShowSetupWizard(null);
            }
      
        }
        /// <summary>
        /// A close request closes nothing here. It only asks for the CustomMessageBoxView dialog to
        /// be opened.
        /// </summary>
        void ShowCloseWindowOption()
        {
            var msg = new OpenWindowDialogMessage("CustomMessageBoxView");
            Messenger.Default.Send(msg);
        }
        
        /// <summary>
        /// Always true, so the wizard command is always enabled.
        /// </summary>
        private bool CanShowSetupWizard(object obj)
        {
            return true;
        }

        private void ShowSetupWizard(object obj)
        {
            var msg = new OpenWindowDialogMessage("SetupWizard");
            Messenger.Default.Send(msg);
        }

        private bool CanScrollToLog(object obj)
        {
            return true;
        }

        /// <summary>
        /// All templates are hidden first and then one is shown. Reversing the order would leave
        /// every template hidden.
        /// </summary>
        private void ScrollToLog(object obj)
        {
            HideAllBinTemplates();
            IsVisible_BinTemplate_Log = Visibility.Visible;
        }
        
        private bool CanScrollToRemote(object obj)
        {
            return true;
        }

        private void ScrollToRemote(object obj)
        {
            HideAllBinTemplates();
            IsVisible_BinTemplate_Remote = Visibility.Visible;
        }

        private bool CanScrollToLogArchive(object obj)
        {
            return true;
        }

        private void ScrollToLogArchive(object obj)
        {
            HideAllBinTemplates();
            IsVisible_BinTemplate_LogArchive = Visibility.Visible;
        }
        private bool CanScrollToRemoteArchive(object obj)
        {
            return true;
        }

        private void ScrollToRemoteArchive(object obj)
        {
            HideAllBinTemplates();
            IsVisible_BinTemplate_RemoteArchive = Visibility.Visible;
        }

        void ShowAbout(object obj)
        {
            var msg = new OpenWindowDialogMessage("About");
            Messenger.Default.Send(msg);
        }

        bool CanShowAbout(object obj)
        {
            return true;
        }


        /// <summary>
        /// A parameter that is not a Button gives null here, and the Name access then throws. The
        /// "Log" test runs first, so a name containing both "Log" and "Remote" takes the Log
        /// branch.
        /// </summary>
        private void ShowSetupView(Object viewToShow)
        {
            Button setupButton = viewToShow as Button;
            if (setupButton.Name.Contains("Log"))
            {
                // The Tag goes through Convert.ToInt32. For example, a Tag of "101" selects
                // Sources_Right[1], and "3" selects Sources[3].
                int logTag = Convert.ToInt32(setupButton.Tag);
                // This placeholder is always replaced by one of the two branches below.
                Source source = new Source();
                if (logTag > 99)
                    source = this._sources_Right[logTag - 100];
                else
                    source = this._sources[logTag];
               

                var msg = new OpenWindowDialogMessage("SetupLogWindow", source, logTag);
                Messenger.Default.Send(msg);
            }
            else if(setupButton.Name.Contains("Remote"))
            {
                // Remote setup is not opened directly. The SetupMessage with SourcePanel_Remote
                // comes back to OnMessageReceived_OpenSetup, which opens SetupRemoteWindow.
                var msg = new SetupMessage(Convert.ToInt32(setupButton.Tag), EW.Enums.PANEL_TYPE.SourcePanel_Remote);
                Messenger.Default.Send(msg);
            }
            
        }

        private void OpenAppSettings(Object viewToShow)
        {
            // A non-string parameter makes this cast throw. A null parameter or any other string
            // matches neither branch, so nothing is sent.
            if ((string)viewToShow == "AppSettingsWindow")
            {
                var msg = new OpenWindowDialogMessage("AppSettingsWindow");
                Messenger.Default.Send(msg);
            }
            else if ((string)viewToShow == "MessagingWindow")
            {
                // Tag 0 with SMTP is turned into SetupEmailWindow by OnMessageReceived_OpenSetup.
                var msg = new SetupMessage(0, EW.Enums.PANEL_TYPE.SMTP);
                Messenger.Default.Send(msg);
            }
            
        }

        private void OpenGPIODevices()
        {
            var msg = new OpenWindowDialogMessage("GPIODevicesWindow");
            Messenger.Default.Send(msg);
        }

        private void OpenReports()
        {
            var msg = new OpenWindowDialogMessage("ReportsWindow");
            Messenger.Default.Send(msg);
        }
        
        private void CommandReceived_ChangeTopPanelSelected(Object panelTypeSelected)
        {
            // The parameter's text must name a PANEL_TYPE member exactly (the match is
            // case-sensitive) or be a numeric string; otherwise Enum.Parse throws
            // ArgumentException.
            this.SelectedTopPanel = (EW.Enums.PANEL_TYPE)Enum.Parse(typeof(EW.Enums.PANEL_TYPE), panelTypeSelected.ToString());

            Console.WriteLine(this.SelectedTopPanel);            
        }

        #endregion

        #region Messaging Logic
        /// <summary>
        /// Saving server info only closes the SetupServerInfo window.
        /// </summary>
        private void UpdateServerInfoDialog(UpdateServerInfoMessage obj)
        {
            var msg = new CloseWindowMessage("SetupServerInfo");
            Messenger.Default.Send(msg);
        }

        private void CloseSetupBinDialog(CancelBinSetupMessage obj)
        {
            var msg = new CloseWindowMessage("SetupBin");
            Messenger.Default.Send(msg);
        }
        /// <summary>
        /// Both cancelling and updating bins close SetupBin. Reloading the collections happens only
        /// when an UpdateViewMessage arrives.
        /// </summary>
        private void OnMessageReceived_UpdateBinDialog(UpdateBinsMessage obj)
        {
            var msg = new CloseWindowMessage("SetupBin");
            Messenger.Default.Send(msg);
        }
        /// <summary>
        /// A meter update closes SetupMeter and reloads nothing itself.
        /// </summary>
        private void UpdateMeterDialog(UpdateMetersMessage obj)
        {
            var msg = new CloseWindowMessage("SetupMeter");
            Messenger.Default.Send(msg);
        }

        private void CloseSetupSoundcardDialog(CancelSoundcardSetupMessage obj)
        {
            var msg = new CloseWindowMessage("SetupSoundcard");
            Messenger.Default.Send(msg);
        }
        private void OnMessageReceived_UpdateSoundcardDialog(UpdateSoundcardMessage obj)
        {
            var msg = new CloseWindowMessage("SetupSoundcard");
            Messenger.Default.Send(msg);
        }
        private void CloseSetupSourceDialog(CancelSourceSetupMessage obj)
        {
            var msg = new CloseWindowMessage("SetupSource");
            Messenger.Default.Send(msg);
        }

        /// <summary>
        /// A single source update closes all three source-editing windows, whichever of them sent
        /// it.
        /// </summary>
        private void OnMessageReceived_UpdateSourceDialog(UpdateSourceMessage obj)
        {
            var msg = new CloseWindowMessage("SetupSource");
            Messenger.Default.Send(msg);
            msg = new CloseWindowMessage("SetupLogWindow");
            Messenger.Default.Send(msg);
            msg = new CloseWindowMessage("SetupRemoteWindow");
            Messenger.Default.Send(msg);
        }

        /// <summary>
        /// Same closing sequence as a single-source update.
        /// </summary>
        private void OnMessageReceived_UpdateSourcesDialog(UpdateSourcesMessage obj)
        {
            var msg = new CloseWindowMessage("SetupSource");
            Messenger.Default.Send(msg);
            msg = new CloseWindowMessage("SetupLogWindow");
            Messenger.Default.Send(msg);
            msg = new CloseWindowMessage("SetupRemoteWindow");
            Messenger.Default.Send(msg);
        }

        /// <summary>
        /// Assigns through the public properties, so bound views receive change notifications; the
        /// unexposed lists are written to their fields directly. Unlike LoadModels, this does not
        /// refresh the bins' disk info.
        /// </summary>
        private void OnMessageReceived_UpdateView(UpdateViewMessage obj)
        {

            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            Sources = rackService.GetSources();
            Sources_Right = rackService.GetSources_Right();
            Soundcards_Selected = rackService.GetSoundcards();
            Recorders = rackService.GetRecorders();
            Bins = rackService.GetBins();
            Meters = rackService.GetMeters();
            _faders = rackService.GetFaders();
            _recordButtonParams = rackService.GetRecordButtonParams();
            _recordButtonParams_Right = rackService.GetRecordButtonParams_Right();
            SourcePanels = rackService.GetSourcePanels();
            MeterPanels = rackService.GetMeterPanels();
            _gpioDevices = rackService.GetGPIODevices();
            
        }
        #endregion

        /// <summary>
        /// Hides all four templates; every scroll command calls this before showing its own
        /// template.
        /// </summary>
        private void HideAllBinTemplates()
        {
            IsVisible_BinTemplate_Log = Visibility.Hidden;
            IsVisible_BinTemplate_LogArchive = Visibility.Hidden;
            IsVisible_BinTemplate_Remote = Visibility.Hidden;
            IsVisible_BinTemplate_RemoteArchive = Visibility.Hidden;
        }
        /// <summary>
        /// Replaces both source lists, then rebuilds SourcePanels from them together with the
        /// soundcards, recorders, meters, faders and record-button parameters this view model
        /// already holds.
        /// </summary>
        public void UpdateSources(ObservableCollection<Source> sourcesToSave, ObservableCollection<Source> sourcesToSave_Right)
        {
            this.Sources = sourcesToSave;
            this.Sources_Right = sourcesToSave_Right;

            SourcePanelDataService spService = new SourcePanelDataService();
            this.SourcePanels = spService.GetSourcePanels(this.Sources, this.Sources_Right, this.Soundcards_Selected, this.Recorders,this.Meters,
                this._faders,this._recordButtonParams, this._recordButtonParams_Right);
        }

        /// <summary>
        /// Cancelling a setup window closes both the Log and Remote source windows.
        /// </summary>
        private void CloseSetupWindowDialog(CancelSetupWindowMessage obj)
        {
            var msg = new CloseWindowMessage("SetupLogWindow");
            Messenger.Default.Send(msg);
            msg = new CloseWindowMessage("SetupRemoteWindow");
            Messenger.Default.Send(msg);
        }
        #endregion

        /// <summary>
        /// Chooses a window from PanelType. RECORD_BUTTON and METER_PANEL return without sending
        /// anything, and any type not listed also sends nothing. EW_Tag picks the source using the
        /// rule that values above 99 index Sources_Right minus 100.
        /// </summary>
        void OnMessageReceived_OpenSetup(SetupMessage obj)
        {
            if (obj.PanelType == EW.Enums.PANEL_TYPE.ServerInfo)
            {
                var msg = new OpenWindowDialogMessage("SetupServerInfo");
                Messenger.Default.Send(msg);
            }
            else if(obj.PanelType == EW.Enums.PANEL_TYPE.Sources)
            {
                // The sources dialog gets both full lists plus the tag.
                var msg = new OpenWindowDialogMessage("SetupSource", this._sources, this._sources_Right,obj.EW_Tag);
                Messenger.Default.Send(msg);
            }
            else if(obj.PanelType == EW.Enums.PANEL_TYPE.Bins)
            {
                var msg = new OpenWindowDialogMessage("SetupBin", this._bins, obj.EW_Tag);
                Messenger.Default.Send(msg);
            }
            else if (obj.PanelType == EW.Enums.PANEL_TYPE.RECORD_BUTTON)
            {
                return;
            }
            else if(obj.PanelType == EW.Enums.PANEL_TYPE.METER_PANEL)
            {
                return;
            }
            else if(obj.PanelType == EW.Enums.PANEL_TYPE.Soundcards)
            {
                // Soundcard and meter setup receive only the left-side Sources list.
                var msg = new OpenWindowDialogMessage("SetupSoundcard", this._soundcards_selected, this.Sources,obj.EW_Tag);
                Messenger.Default.Send(msg);
            }
            else if(obj.PanelType == EW.Enums.PANEL_TYPE.Meters)
            {
                var msg = new OpenWindowDialogMessage("SetupMeter", this.Meters, this.Sources, obj.EW_Tag);
                Messenger.Default.Send(msg);
            }
            else if (obj.PanelType == EW.Enums.PANEL_TYPE.SourcePanel_Log)
            {
                Source source = new Source();
                // Same left/right tag rule as ShowSetupView. A tag outside the chosen list throws.
                if (obj.EW_Tag > 99)
                    source = this._sources_Right[obj.EW_Tag - 100];
                else
                    source = this._sources[obj.EW_Tag];

                var msg = new OpenWindowDialogMessage("SetupLogWindow", source, obj.EW_Tag);
                Messenger.Default.Send(msg);
            }
            else if(obj.PanelType == EW.Enums.PANEL_TYPE.SourcePanel_Remote)
            {
                Source source = new Source();
                if (obj.EW_Tag > 99)
                    source = this._sources_Right[obj.EW_Tag - 100];
                else
                    source = this._sources[obj.EW_Tag];
                var msg = new OpenWindowDialogMessage("SetupRemoteWindow", source, obj.EW_Tag);
                Messenger.Default.Send(msg);
            }
            else if(obj.PanelType == EW.Enums.PANEL_TYPE.SMTP)
            {
                var msg = new OpenWindowDialogMessage("SetupEmailWindow");
                Messenger.Default.Send(msg);
            }
        }

        /// <summary>
        /// Copies the summary alarm flag, and SDSummaryAlarm raises a change on every message, even
        /// when the value is unchanged.
        /// </summary>
        void OnMessageReceived_SDStatusChanged(SDStatusChangedMessage obj)
        {
            SDSummaryAlarm = obj.SDSummaryAlarm;
        }

        
    }
}
