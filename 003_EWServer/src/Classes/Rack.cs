/*
 * Builds the server's rack and keeps it running. The constructor checks the licence with retries,
 * prepares the database, registers shared services in SimpleIoc, registers message handlers and
 * then loads all models. Loading reads the repositories on a worker task, then finishes on the
 * captured synchronization context: it builds recorders, faders, panels and control services,
 * checks soundcards, starts timers and begins any startup logging. The loaded collections are
 * handed to one cached IRackService instance. Edits arrive as MvvmLight messages and are saved,
 * rebuilt and pushed back through UpdateRackView. A confirmed shutdown reply stops recording and
 * services before the exit is posted.
 */
using EW;
using DAL;
using DAL.SystemSettings;
using Model;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.TopRackPanelMessages;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Messages.RackMessages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services;
using EW_Server.Services.ClientInfoServices;
using EW_Server.Services.EventLoggingServices;
using EW_Server.Services.FaderServices;
using EW_Server.Services.GPIO_Services;
using EW_Server.Services.IOServices;
using EW_Server.Services.MeterServices;
using EW_Server.Services.RecordButtonServices;
using EW_Server.Services.SecurityServices;
using EW_Server.Services.SoundcardServices;
using EW_Server.Services.SystemServices;
using EW_Server.Services.MessagingServices;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Ioc;
using EW_Server.Timers;
using EW_Server.IOC;
using EW_Server.Services.EW_Services;
using System.Windows.Interop;
using NAudio.Wave;

namespace EW_Server.Classes
{
    /// <summary>
    /// Holds the live rack state as public collections that are shared with the timers, the control
    /// services and the rack service, and reacts to edit and shutdown messages by rebuilding that
    /// state.
    /// </summary>
    public class Rack
    {
        /// <summary>
        /// Captured in the constructor from the thread that creates the Rack.
        /// OnMessageReceived_SystemShutdown posts to it, so the Rack must be created on a thread
        /// that has a synchronization context, such as a WPF UI thread, or that Post has nothing to
        /// run on.
        /// </summary>
        private readonly SynchronizationContext _syncContext;
        private EW_Server.Services.EventLoggingServices.EventLoggingService eventLoggingService;
        /// <summary>
        /// Set by Authenticate before anything else runs. Its NumberOfSources sizes the sources,
        /// selected soundcards, record buttons, faders and meter panels, and it is the authority
        /// for the stored server ID.
        /// </summary>
        public ServerLicense ServerLicense;
        private ArchiveDeleteBinFolderService deleteBinFolderService;
        private GPIOService gpioService;
        public RecordControlService RecordControlService;
        public GPIOControlService GPIOControlService;

        public SendEmailService sendEmailservice;

        public DialogService DialogService;



        public Model.ServerInfo serverInfo;
        public ObservableCollection<Source> sources;
        /// <summary>
        /// Second source set. UpdateSource addresses it with IDs offset by 100, so source ID 101 is
        /// index 1 here.
        /// </summary>
        public ObservableCollection<Source> sources_Right;
        public ObservableCollection<SourcePanel> sourcePanels;
        public ObservableCollection<MeterPanel> meterPanels;
        public ObservableCollection<Soundcard> soundcards_selected;
        public ObservableCollection<MonitorMap> monitorMaps;
        public ObservableCollection<Recorder> recorders;
        public ObservableCollection<Bin> bins;
        public ObservableCollection<Meter> meters;
        public ObservableCollection<MessageItem> messageItems;
        public ObservableCollection<GPIO> gpioDevices;
        public ObservableCollection<Fader> faders;
        public ObservableCollection<RecordButtonParam> recordButtonParams;
        public ObservableCollection<RecordButtonParam> recordButtonParams_Right;
        /// <summary>
        /// Filled in LoadRackView by the soundcard check. Each pair holds a zero-based soundcard
        /// index and a name, and the warning shows the index one-based.
        /// </summary>
        private List<Tuple<int, string>> verifySoundcardResults = new List<Tuple<int,string>>();

        /// <summary>
        /// Becomes true only when a confirmed shutdown begins in
        /// ShutdownApplicationRequestReceived, and it is never cleared in this class.
        /// </summary>
        public bool ShutdownPending = false;

        public Rack()
        { 
            DialogService = new DialogService();
            _syncContext = SynchronizationContext.Current;
            // Makes up to four licence attempts, numbered 0 through 3. The loop stops as soon as
            // Authenticate returns false, and on a fatal status Authenticate exits the process
            // itself. Example: database errors on attempts 0 and 1 followed by AUTHENTICATED on
            // attempt 2 make three calls in total.
            for (int i = 0; i < 4; i++)
            {
                if (!Authenticate(i))
                    break;
            }
            // ServerLicense is set by now. RegisterIOC reads NumberOfSources from it, and
            // RegisterIOC must come before LoadServices, which resolves IRackService from
            // SimpleIoc.
            CreateDBTables();
            RegisterIOC();
         
            // Handlers are registered before LoadModels starts its task, so edit and shutdown
            // messages already have a receiver while models load.
            LoadServices();
            LoadModels();
        }


        /// <summary>
        /// Checks for another server process under two groups of process names. A match in the
        /// first group shows an error, broadcasts a shutdown notice and calls Shutdown. A match in
        /// the second group shows the error and broadcasts the notice only.
        /// </summary>
        private void UniqueProcessVerification()
        {
            SystemReadyMessage systemReadyMessage = new SystemReadyMessage("Verifying application is not already running...", false);
            Messenger.Default.Send(systemReadyMessage);

            ProcessStateService processStateService = new ProcessStateService();
            if (processStateService.ProcessIsRunning("EW_Server") || processStateService.ProcessIsRunning("EW_Server (32 bit)"))
            {
                MessageBox.Show("EW_Server is already running", "Error");
                MessageItem msg = new MessageItem(Enums.MESSAGING_TYPE.SYSTEM_SHUTDOWN);
                SendMessageMessage sendMessageMessage = new SendMessageMessage(msg);
                Messenger.Default.Send(sendMessageMessage);
                App.Current.Shutdown();
            }
            if (processStateService.ProcessIsRunning("EchoWave Server.exe") || processStateService.ProcessIsRunning("EchoWave Server") || processStateService.ProcessIsRunning("EchoWaveServer"))
            {
                MessageBox.Show("EchoWaveServer is already running", "Error");
                MessageItem msg = new MessageItem(Enums.MESSAGING_TYPE.SYSTEM_SHUTDOWN);
                SendMessageMessage sendMessageMessage = new SendMessageMessage(msg);
                Messenger.Default.Send(sendMessageMessage);
            }

        }

        /// <summary>
        /// Returns true only to ask the caller for another attempt. That happens when the status is
        /// ERROR_DB_CONNECTION on attempt 0, 1 or 2. AUTHENTICATED or EXPIRED returns false, which
        /// ends the loop and lets startup continue. Any other status, or ERROR_DB_CONNECTION on
        /// attempt 3, logs a licence failure, sends the stopped message and exits the process.
        /// </summary>
        private bool Authenticate(int retryAttempts)
        {
            // retry tells the licence service whether more attempts follow. It is false on the
            // last attempt, number 3.
            bool retry = true;
            if (retryAttempts >= 3)
                retry = false;

            SystemReadyMessage systemReadyMessage = new SystemReadyMessage("Authenticating license...", false);
            Messenger.Default.Send(systemReadyMessage);
        
            ServerLicenseAuthenticationService serverLicenseAuthenticationService = new ServerLicenseAuthenticationService();
            // ServerLicense is overwritten on each attempt, so the result of the final attempt is
            // the one the rest of startup reads.
            ServerLicense = serverLicenseAuthenticationService.Authenticate(retry);

            if (ServerLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.AUTHENTICATED || ServerLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.EXPIRED)
                return false;
            else
            {
                if (ServerLicense.AuthenticationStatus == Enums.LICENSE_AUTHENTICATION.ERROR_DB_CONNECTION)
                {
                    if (retryAttempts < 3)
                    {
                        retry = true;
                        return retry;
                    }
                }
                // On the fatal path the licence alarm is sent before the shutdown notice. Both
                // Shutdown and Environment.Exit are then called, and Exit does not return, so the
                // constructor never continues past a failed licence.
                MessageItem msg = new MessageItem(Enums.MESSAGING_TYPE.SYSTEM_LICENSE_ALARM);
                SendMessageMessage sendMessageMessage = new SendMessageMessage(msg);
                Messenger.Default.Send(sendMessageMessage);
                msg = new MessageItem(Enums.MESSAGING_TYPE.SYSTEM_SHUTDOWN);
                sendMessageMessage = new SendMessageMessage(msg);
                Messenger.Default.Send(sendMessageMessage);
                App.Current.Shutdown();
                Environment.Exit(Environment.ExitCode);
                return retry;
            }
        }

        /// <summary>
        /// Runs on every start, after the licence check and before any repository reads, and
        /// reports its progress through the startup message.
        /// </summary>
        private void CreateDBTables()
        {
            SystemReadyMessage systemReadyMessage = new SystemReadyMessage("Initializing database for first time use...", false);
            Messenger.Default.Send(systemReadyMessage);

            DAL.MySQL.IEW_ServerRepository _eW_ServerRepository = new DAL.MySQL.EW_ServerRepository();
            _eW_ServerRepository.SetRootPassword();
            _eW_ServerRepository.CreateDatabase();
            _eW_ServerRepository.CreateDefaultUser();
            _eW_ServerRepository.CreateTable("event_log");
            _eW_ServerRepository.CreateTable("remote_event_log");
        }

        private void LoadServices()
        {
            // Resolves the IRackService registered by RegisterIOC. SimpleIoc caches the default
            // instance, so the SMTP settings and recipients set here stay on the same object that
            // LoadModels and UpdateRackView fill later.
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            
            SystemReadyMessage systemReadyMessage = new SystemReadyMessage("Loading services...", false);
            Messenger.Default.Send(systemReadyMessage);

            eventLoggingService = new EventLoggingService();

            deleteBinFolderService = new ArchiveDeleteBinFolderService();

            IClientSecurityRepository clientSecurityRepository = new ClientSecurityRepository();
            Errors.ERROR error = clientSecurityRepository.CreateClientSecurityFile();

            IMessagingRepository messagingRepository = new MessagingRepository();
            var smtpSettings = messagingRepository.GetSMTPSettings();
            rackService.SetSMTPConfig(smtpSettings);
            var messageRecipients = new List<MessageRecipient>(messagingRepository.GetMessageRecipients());
            rackService.SetMessageRecipients(messageRecipients);

            sendEmailservice = new SendEmailService();

            // Each handler is registered with this Rack as recipient. MvvmLight calls handlers
            // synchronously on whichever thread sends the message, so edits and shutdown requests
            // run on the sender's thread.
            Messenger.Default.Register<Messages.CustomMessageBoxReplyMessage>(this, OnCustomMessageBoxReplyReceived);
            Messenger.Default.Register<Messages.UpdateSourceMessage>(this, OnMessageReceived_UpdateSourceDialog);
            Messenger.Default.Register<Messages.UpdateSourcesMessage>(this, OnMessageReceived_UpdateSourcesDialog);
            Messenger.Default.Register<Messages.TopRackPanelMessages.UpdateMetersMessage>(this, OnMessageReceived_UpdateMetersDialog);
            Messenger.Default.Register<Messages.UpdateSoundcardMessage>(this, OnMessageReceived_UpdateSoundcardDialog);
            Messenger.Default.Register<Messages.UpdateBinsMessage>(this, OnMessageReceived_UpdateBinDialog);
            Messenger.Default.Register<Messages.SystemMessages.SystemShutdownMessage>(this, OnMessageReceived_SystemShutdown);
            gpioService = new GPIOService();
        }

        /// <summary>
        /// A message whose Shutdown flag is false is ignored.
        /// </summary>
        private void OnMessageReceived_SystemShutdown(SystemShutdownMessage obj)
        {
            if (obj.Shutdown)
            {
                // Posting moves the shutdown onto the UI thread even when the message is sent from
                // another thread. Post only queues the work, so the sender's remaining code runs
                // first. After ShutdownApplicationRequestReceived returns, its caller still closes
                // one dialog. Shutdown is queued ahead of Exit.
                _syncContext.Post(o => App.Current.Shutdown(), null);
                _syncContext.Post(o => Environment.Exit(Environment.ExitCode), null);
            }
        }

        private void RegisterIOC()
        {
            // AppConfig carries the licensed source count into the shared config service.
            AppConfig appConfig = new AppConfig()
            {
                NumSources = ServerLicense.NumberOfSources,
            };

            // Registered with a factory. The first GetInstance builds the object and SimpleIoc
            // caches it, so later resolves see the config set on the next line.
            SimpleIoc.Default.Register<IAppConfigService>(() => { return new AppConfigService(); });
            IAppConfigService appConfigService = SimpleIoc.Default.GetInstance<IAppConfigService>();
            appConfigService.SetAppConfig(appConfig);
            // Only registered here. The instance is built on the first resolve, which happens in
            // LoadServices.
            SimpleIoc.Default.Register<IRackService>(() => { return new RackService(); });
            
        }

        private void LoadModels()
        {

            SystemReadyMessage systemReadyMessage = new SystemReadyMessage("Loading models...", false);
            Messenger.Default.Send(systemReadyMessage);

            
         
            // Empty collections are assigned before the task starts so these fields are not null
            // while loading runs. The task replaces each one with the loaded result.
            meters = new ObservableCollection<Meter>();
            sources = new ObservableCollection<Source>();
            sources_Right = new ObservableCollection<Source>();
            soundcards_selected = new ObservableCollection<Soundcard>();
            monitorMaps = new ObservableCollection<MonitorMap>();  
  
            // The repository reads run on a thread-pool thread, so every progress message inside
            // the task is sent from that thread and its handlers run there.
            Task t = Task.Run(() =>
                        {
                        systemReadyMessage = new SystemReadyMessage("Loading server information...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        IServerInfoRepository serverInfoRepository = new ServerInfoRepository();
                        serverInfo = serverInfoRepository.GetServerInfo();

                        // The licence decides the server ID. A stored ID that differs is
                        // overwritten and saved; for example, a stored 5 with a licence ID of 7
                        // saves 7.
                        if (serverInfo.ServerID != ServerLicense.ServerID)
                        {
                            serverInfo.ServerID = ServerLicense.ServerID;
                            serverInfoRepository.SaveServerInfo(serverInfo);
                        }

                        systemReadyMessage = new SystemReadyMessage("Loading sources...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        ISourceRepository sourceRepository = new SourceRepository();

                        // The flags false and true select the first and second source sets, and
                        // both are sized by the licensed source count.
                        sources = sourceRepository.GetSources(ServerLicense.NumberOfSources, false);
                        sources_Right = sourceRepository.GetSources(ServerLicense.NumberOfSources, true);

                        systemReadyMessage = new SystemReadyMessage("Loading soundcards...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        ISoundcardRepository soundcardRepository = new SoundcardRepository();
                        soundcards_selected = soundcardRepository.GetSoundcardsSelected(ServerLicense.NumberOfSources);
     
                        systemReadyMessage = new SystemReadyMessage("Loading Monitor Maps...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        IMonitorMapRepository monitorMapRepository = new MonitorMapRepository();
                        monitorMaps = monitorMapRepository.GetMonitorMaps();

                        systemReadyMessage = new SystemReadyMessage("Loading bins...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        IBinRepository binRepository = new BinRepository();
                        bins = binRepository.GetBins();

                        systemReadyMessage = new SystemReadyMessage("Loading meters...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        MeterService meterService = new MeterService();
                        // Meters must be loaded before the meter panels below, which take them as
                        // input.
                        meters = meterService.GetMeters();

                        systemReadyMessage = new SystemReadyMessage("Loading record buttons...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        RecordButtonService recordButtonService = new RecordButtonService();
                        recordButtonParams = recordButtonService.GetRecordButtons(ServerLicense.NumberOfSources);
                        recordButtonParams_Right = recordButtonService.GetRecordButtons(ServerLicense.NumberOfSources);

                        systemReadyMessage = new SystemReadyMessage("Loading rack panels...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        SourcePanelDataService sourcePanelDataService = new SourcePanelDataService();
                        // Meter panels need the sources, the meters and both record-button sets,
                        // so this step must follow all of them.
                        meterPanels = sourcePanelDataService.GetMeterPanels(sources, sources_Right, meters, recordButtonParams, recordButtonParams_Right, ServerLicense.NumberOfSources);

                        systemReadyMessage = new SystemReadyMessage("Loading messaging items...", false);
                        Messenger.Default.Send(systemReadyMessage);  
                        IMessagingRepository messagingRepository = new MessagingRepository();
                        messageItems = messagingRepository.GetMessageItems();
                    
                        systemReadyMessage = new SystemReadyMessage("Loading GPIO devices...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        IGPIORepository gpioRepository = new GPIORepository();
                        gpioDevices = gpioRepository.GetGPIODevices();

                        systemReadyMessage = new SystemReadyMessage("Loading remote event items...", false);
                        Messenger.Default.Send(systemReadyMessage);
                        // Remote events and commands are kept only in locals and are handed to the
                        // rack service below.
                        ObservableCollection<RemoteEvent> remoteEvents = gpioRepository.GetRemoteEvents();
                        ObservableCollection<RemoteCommand> remoteCommands = gpioRepository.GetRemoteCommands();


                        systemReadyMessage = new SystemReadyMessage("Loading network clients and servers...", false);
                        Messenger.Default.Send(systemReadyMessage);

                        systemReadyMessage = new SystemReadyMessage("Starting network clients and servers...", false);
                        Messenger.Default.Send(systemReadyMessage);

                        // Every loaded model is pushed to the shared rack service at the end of
                        // the task, so the service receives the whole set together.
                        IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
                        rackService.SetServerInfo(serverInfo);
                        rackService.SetSources(sources, sources_Right);
                        rackService.SetSoundcards(soundcards_selected);
                        rackService.SetMonitorMaps(monitorMaps);
                        rackService.SetBins(bins);
                        rackService.SetMeters(meters);
                        rackService.SetRecordButtonParams(recordButtonParams, recordButtonParams_Right);
                        rackService.SetMeterPanels(meterPanels);
                        rackService.SetGPIODevices(gpioDevices);
                        rackService.SetRemoteEvents(remoteEvents);
                        rackService.SetRemoteCommands(remoteCommands);


                    });


            // LoadRackView runs on the UI thread once the task ends. Running there lets it build
            // UI-bound objects and show message boxes. When a loading step threw, its error is
            // shown instead and the program shuts down rather than run on a partial load.
            t.ContinueWith((tsk) =>
                    {
                        if (tsk.IsFaulted)
                        {
                            // tsk.Exception is an AggregateException. Its InnerException is the
                            // first exception raised inside the task, and that message is what the
                            // user sees.
                            MessageBox.Show(tsk.Exception.InnerException.Message, "Error");
                            App.Current.Shutdown();
                        }
                        else
                            LoadRackView();
                    },
                    TaskScheduler.FromCurrentSynchronizationContext());

        }

        private void LoadRackView()
        {
            SystemReadyMessage systemReadyMessage = new SystemReadyMessage("Loading EchoWave System Rack...\nApplication Settings", false);
            Messenger.Default.Send(systemReadyMessage);

            // App settings are read here on the synchronization context rather than in the task,
            // and they reach the rack service together with the recorders.
            IAppSettingsRepository appSettingsRepository = new AppSettingsRepository();
            AppSettings appSettings = appSettingsRepository.OpenAppSettings();
            systemReadyMessage = new SystemReadyMessage("Loading EchoWave System Rack...\nRecorders", false);
            Messenger.Default.Send(systemReadyMessage);
            RecorderDataService recorderDataService = new RecorderDataService();
            // Recorders are built from the selected soundcards and both source sets. Faders need
            // the recorders, and source panels need both, so these three steps must stay in this
            // order.
            recorders = recorderDataService.GetRecorders(soundcards_selected, sources, sources_Right);
            systemReadyMessage = new SystemReadyMessage("Loading EchoWave System Rack...\nFaders", false);
            Messenger.Default.Send(systemReadyMessage);
            FaderService faderService = new FaderService();
            faders = faderService.GetFaders(recorders, ServerLicense.NumberOfSources);
            systemReadyMessage = new SystemReadyMessage("Loading EchoWave System Rack...\nRack panels", false);
            Messenger.Default.Send(systemReadyMessage);
            SourcePanelDataService sourcePanelDataService = new SourcePanelDataService();
            sourcePanels = sourcePanelDataService.GetSourcePanels(sources, sources_Right, soundcards_selected, recorders, meters, faders, recordButtonParams, recordButtonParams_Right);
    
            systemReadyMessage = new SystemReadyMessage("Loading EchoWave System Rack...\nRecord control service", false);
            Messenger.Default.Send(systemReadyMessage);

            

            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            rackService.SetAppSettings(appSettings);
            rackService.SetRecorders(recorders);
            rackService.SetFaders(faders);
            rackService.SetSourcePanels(sourcePanels);
            // Both control services are created once here. Later edits refresh
            // RecordControlService through UpdateRecordControlService instead of building a new
            // one.
            RecordControlService = new RecordControlService(sources, sources_Right, recorders, faders, recordButtonParams, recordButtonParams_Right, bins);
            GPIOControlService = new GPIOControlService(gpioDevices);

            systemReadyMessage = new SystemReadyMessage("Loading EchoWave System Rack...\nVerifying soundcards", false);
            Messenger.Default.Send(systemReadyMessage);
            VerifySoundcardsSelectedService verifySoundcardsSelectedService = new VerifySoundcardsSelectedService();
            // Each returned entry names one selected soundcard that was not found. An empty list
            // skips the warning below.
            verifySoundcardResults = verifySoundcardsSelectedService.VerifySoundcards(sources, sources_Right, soundcards_selected);

            // System Ready is announced before any soundcard warning, so the message box appears
            // after the ready state.
            systemReadyMessage = new SystemReadyMessage("System Ready", true);
            Messenger.Default.Send(systemReadyMessage);

            if (verifySoundcardResults.Count > 0)
            {
                string details = "";
                // num holds the first missing soundcard's index and is used to open the Sources
                // setup panel for that card.
                Int32 num = verifySoundcardResults[0].Item1;
                string text1 = "The following selected soundcards were not found on this computer...\n\n";
                // The heading is singular when exactly one soundcard is missing.
                if (verifySoundcardResults.Count == 1)
                    text1 = "The following selected soundcard was not found on this computer...\n\n";
                foreach (Tuple<int, string> tp in verifySoundcardResults)
                {
                    // Example: the entries (0, "A") and (2, "B") produce the lines "Soundcard 1 -
                    // A" and "Soundcard 3 - B".
                    details = details + "Soundcard " + (tp.Item1 + 1).ToString() + " - " + tp.Item2 + "\n";
                }
                string text = text1 + details;
                MessageBox.Show(text, "Warning");

                SetupMessage objSrc = new SetupMessage(System.Convert.ToInt32(num), Enums.PANEL_TYPE.Sources);
                Messenger.Default.Send(objSrc);


            }

            // Timers start once the rack is built. Sources flagged for log-on-startup begin
            // recording next, and the background services start last.
            StartTimers();
            LogOnStartup();

            EW_Services_Service eW_Services_Service = new EW_Services_Service();
            eW_Services_Service.StartServices();
        }

        /// <summary>
        /// Each timer receives the current collection objects. The timers are held only in locals
        /// here, not in fields.
        /// </summary>
        private void StartTimers()
        {
            MeterTimer meterTimer = new MeterTimer(meters, recorders);
            SystemTimer systemTimer = new SystemTimer(bins, sources, sources_Right);
            LoggerRecordTimer loggerRecordTimer = new LoggerRecordTimer(sources, sources_Right);
            ScheduleRecordTimer scheduleRecordTimer = new ScheduleRecordTimer(sources, sources_Right);
            RemoteDelayTimer remoteDelayTimer = new RemoteDelayTimer(sources, sources_Right);
            DataFileRetrievalTimer dataFileRetrievalTimer = new DataFileRetrievalTimer();
        }

        private void LogOnStartup()
        {
            // For every source flagged LogOnStartup, sends a START request for a Log recording
            // that uses the source's own dual-mono mode and log channel mode. The handlers of
            // RecordStateChangedMessage perform the recording.
            foreach (Source source in sources)
            {
                if (source.LogOnStartup)
                {
                    RecordStateChangedMessage recordStateChanged = new RecordStateChangedMessage(source.SourceID, Enums.RECORD_TYPE.Log, source.DualMonoMode, source.ChannelMode_Log, Enums.RECORD_ACTION.START, false);
                    Messenger.Default.Send(recordStateChanged);
                }

            }
            // The second set is scanned the same way, and its sources carry their own SourceIDs.
            foreach (Source source in sources_Right)
            {
                if (source.LogOnStartup)
                {
                    RecordStateChangedMessage recordStateChanged = new RecordStateChangedMessage(source.SourceID, Enums.RECORD_TYPE.Log, source.DualMonoMode, source.ChannelMode_Log, Enums.RECORD_ACTION.START, false);
                    Messenger.Default.Send(recordStateChanged);
                }

            }

        }


        private void OnMessageReceived_UpdateSoundcardDialog(UpdateSoundcardMessage obj)
        {
            UpdateSoundcard(obj.SoundcardForSources);
        }
        /// <summary>
        /// Replaces the selected soundcards and saves them. It then rebuilds the recorders for the
        /// new cards and hands them to RecordControlService, while the faders and record buttons
        /// are passed unchanged.
        /// </summary>
        public void UpdateSoundcard(ObservableCollection<Soundcard> obj)
        {
            soundcards_selected = obj;
            ISoundcardRepository soundcardRepository = new SoundcardRepository();

            // An empty string means the save succeeded. Any other text leads to a critical event
            // log entry, and the update continues regardless.
            string result = soundcardRepository.SaveSoundcardsForSources(soundcards_selected);

            RecorderDataService recorderDataService = new RecorderDataService();
            // Recorders depend on the soundcards, so they are rebuilt before RecordControlService
            // is updated.
            recorders = recorderDataService.GetRecorders(soundcards_selected, sources, sources_Right);
            RecordControlService.UpdateRecordControlService(sources, sources_Right, recorders, faders, recordButtonParams, recordButtonParams_Right);


            if (result != "")
            {
                EventReportItem item = new EventReportItem
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = Errors.ERROR.IO_SAVE_FILE_ERROR,
                    Details = "Error saving AudioDevices.xml",
                    Severity = Errors.SEVERITY.CRITICAL

                };

                EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(item);
                Messenger.Default.Send(eventLoggingMessage);
            }

            // UpdateRackView pushes the new soundcards and recorders to the rack service and
            // rebuilds the panels from them.
            UpdateRackView();

        }
        private void OnMessageReceived_UpdateBinDialog(UpdateBinsMessage obj)
        {
            UpdateBin(obj.AllBins);
        }

        public void UpdateBin(ObservableCollection<Bin> allBins)
        {
            IBinRepository binRepository = new BinRepository();
            // bins is replaced by the result of GetBinsCopy, and that result is what gets saved,
            // while UpdateBinInfo receives the caller's allBins.
            bins = binRepository.GetBinsCopy(allBins);
            Errors.ERROR error = binRepository.SaveBins(bins);
            UpdateBinInfoService updateBinInfoService = new UpdateBinInfoService();
            updateBinInfoService.UpdateBinInfo(allBins);

            // Any error other than NO_ERROR is logged as a critical save failure, and the view
            // update still goes ahead.
            if (error != Errors.ERROR.NO_ERROR)
            {
                EventReportItem item = new EventReportItem
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = Errors.ERROR.IO_SAVE_FILE_ERROR,
                    Details = "Error saving Bins.xml",
                    Severity = Errors.SEVERITY.CRITICAL

                };

                EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(item);
                Messenger.Default.Send(eventLoggingMessage);
            }

            UpdateRackView();

        }

        private void OnMessageReceived_UpdateSourceDialog(UpdateSourceMessage obj)
        {
            UpdateSource(obj.Source, obj.SourceID);
        }
        /// <summary>
        /// Finds the panel whose source has sourceID, puts the new source into the matching slot,
        /// then rebuilds the panels, saves the source and refreshes the dependent info and the rack
        /// service.
        /// </summary>
        public void UpdateSource(Source sourceToSave, Int32 sourceID)
        {
            for (int i =0; i < sourcePanels.Count; i++)
            {
                if (sourcePanels[i].Source.SourceID == sourceID)
                {
                    // IDs below 99 index the first set directly; other IDs have 100 subtracted to
                    // index the second set. Example: ID 3 replaces sources[3] and ID 102 replaces
                    // sources_Right[2], so each ID must equal its slot index plus the set's
                    // offset.
                    if (sourceID < 99)
                        sources[sourceID] = sourceToSave;
                    else
                    {
                        Int32 id = sourceID - 100;
                        sources_Right[id] = sourceToSave;
                    }

                    SourcePanelDataService sourcePanelDataService = new SourcePanelDataService();
                    // Panels are rebuilt so that the panel for this ID holds the new Source
                    // object.
                    sourcePanels = sourcePanelDataService.GetSourcePanels(sources, sources_Right, soundcards_selected, recorders, meters, faders, recordButtonParams, recordButtonParams_Right);

                    ISourceRepository sourceRepository = new SourceRepository();
                    string result = sourceRepository.SaveSource(sourceToSave, sourceID);

                    UpdateSourceInfoService updateSourceInfoService = new UpdateSourceInfoService();
                    // UpdateSourceInfo receives both complete sets and the bins after the
                    // replacement.
                    updateSourceInfoService.UpdateSourceInfo(sources, sources_Right, bins);

                    IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
                    rackService.SetSources(sources, sources_Right);

                    // A non-empty result is an error text, and it is logged as critical with a
                    // fixed detail.
                    if (result != "")
                    {
                        EventReportItem item = new EventReportItem
                        {
                            TimeStamp = DateTime.Now,
                            Type = Enums.REPORT_TYPE.REPORT_ERROR,
                            Error = Errors.ERROR.IO_SAVE_FILE_ERROR,
                            Details = "Error updating Sources.xml",
                            Severity = Errors.SEVERITY.CRITICAL

                        };

                        EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(item);
                        Messenger.Default.Send(eventLoggingMessage);
                    }
                }
                UpdateRackView();
            }

        }
        private void OnMessageReceived_UpdateSourcesDialog(UpdateSourcesMessage obj)
        {
            UpdateSources(obj.AllSources, obj.AllSources_Right);
        }
        public void UpdateSources(ObservableCollection<Source> sourcesToSave, ObservableCollection<Source> sourcesToSave_Right)
        {
            // The saved sources go into the collections that the timers, RecordControlService and
            // the rack service share, as UpdateSource does for one source.
            for (int i = 0; i < sourcesToSave.Count; i++)
                sources[i] = sourcesToSave[i];
            // Copies by index for as many items as each incoming list holds. An incoming list must
            // not be longer than the matching rack set, or the collection indexer throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < sourcesToSave_Right.Count; i++)
                sources_Right[i] = sourcesToSave_Right[i];

            SourcePanelDataService sourcePanelDataService = new SourcePanelDataService();
            sourcePanels = sourcePanelDataService.GetSourcePanels(sources, sources_Right, soundcards_selected, recorders, meters, faders, recordButtonParams, recordButtonParams_Right);

            ISourceRepository sourceRepository = new SourceRepository();
            // Saves the incoming sets. Any returned text becomes the details of the logged error.
            string result = sourceRepository.SaveSources(sourcesToSave, sourcesToSave_Right);


            UpdateSourceInfoService updateSourceInfoService = new UpdateSourceInfoService();
            // Uses the incoming sets, which now hold the same Source objects as the rack sets in
            // every copied slot.
            updateSourceInfoService.UpdateSourceInfo(sourcesToSave, sourcesToSave_Right, bins);

            RecorderDataService recorderDataService = new RecorderDataService();
            // Changed sources can change the recorders, so the recorders are rebuilt and
            // RecordControlService is refreshed with them.
            recorders = recorderDataService.GetRecorders(soundcards_selected, sources, sources_Right);
            RecordControlService.UpdateRecordControlService(sources, sources_Right, recorders, faders, recordButtonParams, recordButtonParams_Right);


            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();

            rackService.SetSources(sources, sources_Right);

            if (result != "")
            {
                EventReportItem item = new EventReportItem
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = Errors.ERROR.IO_SAVE_FILE_ERROR,
                    Details = result,
                    Severity = Errors.SEVERITY.CRITICAL

                };

                EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(item);
                Messenger.Default.Send(eventLoggingMessage);
            }

            UpdateRackView();

        }

        private void OnMessageReceived_UpdateMetersDialog(UpdateMetersMessage obj)
        {
            // Messages with Update set to false are ignored, so nothing is saved and no view
            // refresh happens.
            if (!obj.Update)
                return;
            UpdateMeter(obj.AllMeters);
        }

        public void UpdateMeter(ObservableCollection<Meter> allMeters)
        {

            IMeterRepository meterRepository = new MeterRepository();
            // meters is replaced by the result of GetMetersCopy, which is saved here and pushed to
            // the rack service later by UpdateRackView.
            meters = meterRepository.GetMetersCopy(allMeters, true);
            Errors.ERROR error = meterRepository.SaveMeters(meters);

            // Any error other than NO_ERROR is logged as a critical save failure, and the view
            // refresh still follows.
            if (error != Errors.ERROR.NO_ERROR)
            {
                EventReportItem item = new EventReportItem
                {
                    TimeStamp = DateTime.Now,
                    Type = Enums.REPORT_TYPE.REPORT_ERROR,
                    Error = Errors.ERROR.IO_SAVE_FILE_ERROR,
                    Details = "Error saving Meters.xml",
                    Severity = Errors.SEVERITY.CRITICAL

                };

                EventLoggingMessage eventLoggingMessage = new EventLoggingMessage(item);
                Messenger.Default.Send(eventLoggingMessage);
            }

            UpdateRackView();

        }

        /// <summary>
        /// Pushes the rack collections to IRackService, but for the server info, GPIO devices and
        /// monitor maps, which their own windows hand on after the start, rebuilds both panel sets
        /// from the current state, then tells views to refresh. Each edit path calls this last, so
        /// views see the state after saving.
        /// </summary>
        private void UpdateRackView()
        {
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            rackService.SetSources(sources, sources_Right);
            rackService.SetSoundcards(soundcards_selected);
            rackService.SetBins(bins);
            rackService.SetMeters(meters);
            rackService.SetRecordButtonParams(recordButtonParams, recordButtonParams_Right);
            rackService.SetRecorders(recorders);
            rackService.SetFaders(faders);

            SourcePanelDataService sourcePanelDataService = new SourcePanelDataService();
           sourcePanels = sourcePanelDataService.GetSourcePanels(sources, sources_Right, soundcards_selected, recorders, meters, faders, recordButtonParams, recordButtonParams_Right);
           // Meter panels take the licensed source count, as they do at startup.
           meterPanels = sourcePanelDataService.GetMeterPanels(sources, sources_Right, meters, recordButtonParams, recordButtonParams_Right, ServerLicense.NumberOfSources);



            rackService.SetSourcePanels(sourcePanels);
            rackService.SetMeterPanels(meterPanels);

            // Views are told to refresh only after the rack service holds the new panels.
            UpdateViewMessage updateViewMessage = new UpdateViewMessage();
            Messenger.Default.Send(updateViewMessage);

        }

        private void OnCustomMessageBoxReplyReceived(CustomMessageBoxReplyMessage obj)
        {
            // Only replies tagged ShutdownApplication are handled, and other tags are ignored
            // here.
            if (obj.Message == "ShutdownApplication")
            {
                if (obj.Proceed)
                {
                    // The dialog is closed in both branches. On Proceed it closes only after the
                    // whole shutdown sequence has run.
                    ShutdownApplicationRequestReceived();
                    DialogService.CloseDialog_CustomMessageBoxView();
                }
                else
                {
                    DialogService.CloseDialog_CustomMessageBoxView();
                }
            }
        }

      
        private void ShutdownApplicationRequestReceived()
        {
            // ShutdownPending is set first so that it already reads true while the following
            // messages are handled.
            ShutdownPending = true;

            MessageItem msg3 = new MessageItem(Enums.MESSAGING_TYPE.SYSTEM_SHUTDOWN);
            SendMessageMessage sendMessageMessage3 = new SendMessageMessage(msg3);
            Messenger.Default.Send(sendMessageMessage3);

            // Recording is asked to stop before the record buttons are reset and before the
            // services stop.
            StopAllRecordingMessage stopAllRecordingMessage = new StopAllRecordingMessage(true, false, false);
            Messenger.Default.Send(stopAllRecordingMessage);

            RecordButtonService recordButtonService = new RecordButtonService();
            // Both record-button sets are switched off directly rather than through a message.
            recordButtonService.SetAllRecordButtonsToOff(recordButtonParams, recordButtonParams_Right);

            SystemShutdownPendingMessage systemShutdownPendingMessage = new SystemShutdownPendingMessage(true);
            Messenger.Default.Send(systemShutdownPendingMessage);

            EW_Services_Service eW_Services_Service = new EW_Services_Service();
            // The background services started at the end of LoadRackView are stopped before the
            // progress window opens.
            eW_Services_Service.StopServices();

            // The window's view model is created with it, so the window opens before the message.
            DialogService.ShowDialog_SystemShutdownInProgressWindow();
            SystemShutdownInProgressMessage systemShutdownInProgressMessage = new SystemShutdownInProgressMessage(-1, "--Complete--");
            Messenger.Default.Send(systemShutdownInProgressMessage);

            // OnMessageReceived_SystemShutdown in this class handles this synchronously and queues
            // Shutdown and Exit on the captured context, so the application ends only after this
            // call chain returns.
            SystemShutdownMessage systemShutdownMessage = new SystemShutdownMessage(true);
            Messenger.Default.Send(systemShutdownMessage);

        }
    }
}
