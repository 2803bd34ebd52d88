using Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EW_Server.Messages.IOCMessages;
using GalaSoft.MvvmLight.Messaging;

namespace EW_Server.IOC
{
    /// <summary>
    /// Service for handling the various list
    /// </summary>
    public class RackService : IRackService
    {
        #region Public Fields

        /// <summary>
        /// These fields are public as well as exposed through the Set and Get methods. Writing a
        /// field directly skips the update message that some setters send.
        /// </summary>
        public ServerInfo ServerInfo;

        public AppSettings AppSettings;

        public ObservableCollection<Source> Sources;
        public ObservableCollection<Source> Sources_Right;

        public ObservableCollection<Soundcard> Soundcards;
        
        public ObservableCollection<MonitorMap> MonitorMaps;

        public ObservableCollection<SourcePanel> SourcePanels;

        public ObservableCollection<Bin> Bins;

        public ObservableCollection<Recorder> Recorders;

        public ObservableCollection<Meter> Meters;

        public ObservableCollection<Fader> Faders;

        public ObservableCollection<RecordButtonParam> RecordButtonParams;
        public ObservableCollection<RecordButtonParam> RecordButtonParams_Right;

        public ObservableCollection<MeterPanel> MeterPanels;

        public ObservableCollection<GPIO> GPIODevices;

        public ObservableCollection<RemoteEvent> RemoteEvents;

        public ObservableCollection<RemoteCommand> RemoteCommands;

        public SMTPConfig SMTPConfig;

        public List<MessageRecipient> MessageRecipients;

        #endregion

        #region Constructors

        public RackService() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the reference without copying and sends no message, so readers have to call
        /// GetServerInfo again to see a change.
        /// </summary>
        public void SetServerInfo(ServerInfo serverInfo)
        {
            ServerInfo = serverInfo;
        }

        /// <summary>
        /// Returns null until SetServerInfo has been called; every getter here behaves the same way
        /// before its setter runs.
        /// </summary>
        public ServerInfo GetServerInfo()
        {
            return ServerInfo;
        }

        /// <summary>
        /// Sets the AppSettings
        /// </summary>
        /// <param name="appSettings"></param>
        public void SetAppSettings(AppSettings appSettings)
        {
            // The field is assigned before the message is sent. MVVM Light delivers Send
            // synchronously, so recipients that call GetAppSettings in their handler already see
            // the new value.
            AppSettings = appSettings;
            Messenger.Default.Send(new AppSettings_UpdateAvailableMessage(true));
        }

        /// <summary>
        /// Gets the AppSettings
        /// </summary>
        /// <returns></returns>
        public AppSettings GetAppSettings()
        {
            return AppSettings;
        }


        /// <summary>
        /// Sets the Sources
        /// </summary>
        /// <param name="sources"></param>
        public void SetSources(ObservableCollection<Source> sources, ObservableCollection<Source> sources_Right)
        {
            // Both lists are replaced together and one message covers them; there is no separate
            // message for the right-hand list alone.
            Sources = sources;
            Sources_Right = sources_Right;
            Messenger.Default.Send(new Sources_UpdateAvailableMessage(true));
        }

        /// <summary>
        /// Gets the Sources
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Source> GetSources()
        {
            return Sources;
        }

        /// <summary>
        /// Returns null until SetSources has been called.
        /// </summary>
        public ObservableCollection<Source> GetSources_Right()
        {
            return Sources_Right;
        }
        
        /// <summary>
        /// Sets the Soundcards
        /// </summary>
        /// <param name="soundcards"></param>
        public void SetSoundcards(ObservableCollection<Soundcard> soundcards)
        {
            // Unlike the settings and sources setters, this sends no message. Views holding the
            // old collection keep it until they call GetSoundcards again.
            Soundcards = soundcards;
        }

        /// <summary>
        /// Gets the Soundcards
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Soundcard> GetSoundcards()
        {
            return Soundcards;
        }

        /// <summary>
        /// Sets the MonitorMaps
        /// </summary>
        /// <param name="monitorMaps"></param>
        public void SetMonitorMaps(ObservableCollection<MonitorMap> monitorMaps)
        {
            // Sends no message; readers must pull the new collection themselves.
            MonitorMaps = monitorMaps;
        }

        /// <summary>
        /// Gets the MonitorMaps
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<MonitorMap> GetMonitorMaps()
        {
            return MonitorMaps;
        }

        /// <summary>
        /// Sets the SourcePanels
        /// </summary>
        /// <param name="sourcePanels"></param>
        public void SetSourcePanels(ObservableCollection<SourcePanel> sourcePanels)
        {
            SourcePanels = sourcePanels;
        }

        /// <summary>
        /// Gets the SourcePanels
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<SourcePanel> GetSourcePanels()
        {
            return SourcePanels;
        }

        /// <summary>
        /// Sets the Bins
        /// </summary>
        /// <param name="bins"></param>
        public void SetBins(ObservableCollection<Bin> bins)
        {
            Bins = bins;
        }
        
        /// <summary>
        /// Gets the Bins
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Bin> GetBins()
        {
            return Bins;
        }

        /// <summary>
        /// Sets the Recorders
        /// </summary>
        /// <param name="recorders"></param>
        public void SetRecorders(ObservableCollection<Recorder> recorders)
        {
            // Sends no message; readers must pull the new collection themselves.
            Recorders = recorders;
        }

        /// <summary>
        /// Gets the Recorders
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Recorder> GetRecorders()
        {
            return Recorders;
        }

        /// <summary>
        /// Sets the Meters
        /// </summary>
        /// <param name="meters"></param>
        public void SetMeters(ObservableCollection<Meter> meters)
        {
            Meters = meters;
        }

        /// <summary>
        /// Gets the Meters
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Meter> GetMeters()
        {
            return Meters;
        }

        /// <summary>
        /// Sets the Faders
        /// </summary>
        /// <param name="faders"></param>
        public void SetFaders(ObservableCollection<Fader> faders)
        {
            Faders = faders;
        }

        /// <summary>
        /// Gets the Faders
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<Fader> GetFaders()
        {
            return Faders;
        }

        /// <summary>
        /// Sets the RecordButtonParams
        /// </summary>
        /// <param name="recordButtonParams"></param>
        public void SetRecordButtonParams(ObservableCollection<RecordButtonParam> recordButtonParams, ObservableCollection<RecordButtonParam> recordButtonParams_Right)
        {
            // Both lists are set together and no message is sent. Passing null for either one
            // stores null.
            RecordButtonParams = recordButtonParams;
            RecordButtonParams_Right = recordButtonParams_Right;
        }

        /// <summary>
        /// Gets the RecordButtonParams
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<RecordButtonParam> GetRecordButtonParams()
        {
            return RecordButtonParams;
        }

        public ObservableCollection<RecordButtonParam> GetRecordButtonParams_Right()
        {
            return RecordButtonParams_Right;
        }

        /// <summary>
        /// Sets the MeterPanels
        /// </summary>
        /// <param name="meterPanels"></param>
        public void SetMeterPanels(ObservableCollection<MeterPanel> meterPanels)
        {
            MeterPanels = meterPanels;
        }

        /// <summary>
        /// Gets the MeterPanels
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<MeterPanel> GetMeterPanels()
        {
            return MeterPanels;
        }
        
        /// <summary>
        /// Sets the GPIO Devices
        /// </summary>
        /// <param name="gpioDevices"></param>
        public void SetGPIODevices(ObservableCollection<GPIO> gpioDevices)
        {
            // Assigned before the message is sent, so handlers that read GetGPIODevices see the
            // new collection.
            GPIODevices = gpioDevices;
            Messenger.Default.Send(new GPIODevices_UpdateAvailableMessage(true));
        }

        /// <summary>
        /// Gets the GPIO Devices
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<GPIO> GetGPIODevices()
        {
            return GPIODevices;
        }
                        
        /// <summary>
        /// Sets the RemoteEvents
        /// </summary>
        /// <param name="remoteEvents"></param>
        public void SetRemoteEvents(ObservableCollection<RemoteEvent> remoteEvents)
        {
            RemoteEvents = remoteEvents;
            // The message carries only true; the new collection is available through
            // GetRemoteEvents.
            Messenger.Default.Send(new RemoteEvents_UpdateAvailableMessage(true));
        }

        /// <summary>
        /// Gets the RemoteEvents
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<RemoteEvent> GetRemoteEvents()
        {
            return RemoteEvents;
        }

        /// <summary>
        /// Sets RemoteCommands
        /// </summary>
        /// <param name="remoteCommands"></param>
        public void SetRemoteCommands(ObservableCollection<RemoteCommand> remoteCommands)
        {
            RemoteCommands = remoteCommands;
            // The message carries only true; the new collection is available through
            // GetRemoteCommands.
            Messenger.Default.Send(new RemoteCommands_UpdateAvailableMessage(true));
        }

        /// <summary>
        /// Gets RemoteCommands
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<RemoteCommand> GetRemoteCommands()
        {
            return RemoteCommands;
        }

        /// <summary>
        /// Sets the SMTP Config
        /// </summary>
        /// <param name="smtpConfig"></param>
        public void SetSMTPConfig(SMTPConfig smtpConfig)
        {
            SMTPConfig = smtpConfig;
            // The message carries no config, only true; the new value is available through
            // GetSMTPConfig.
            Messenger.Default.Send(new SMTPConfig_UpdateAvailableMessage(true));
        }

        /// <summary>
        /// Gets the SMTP Config
        /// </summary>
        /// <returns></returns>
        public SMTPConfig GetSMTPConfig()
        {
            return SMTPConfig;
        }

        /// <summary>
        /// Sets the Message Recipients
        /// </summary>
        /// <param name="messageRecipients"></param>
        public void SetMessageRecipients(List<MessageRecipient> messageRecipients)
        {
            // List raises no change events, so in-place edits to the stored list reach other views
            // only if this setter is called again to send the message.
            MessageRecipients = messageRecipients;
            Messenger.Default.Send(new MessageRecipients_UpdateAvailableMessage(true));
        }

        /// <summary>
        /// Gets the Message Recipients
        /// </summary>
        /// <returns></returns>
        public List<MessageRecipient> GetMessageRecipients()
        {
            return MessageRecipients;
        }

        #endregion
    }
}
