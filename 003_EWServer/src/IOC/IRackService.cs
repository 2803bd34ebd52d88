using System.Collections.Generic;
using System.Collections.ObjectModel;
using Model;

namespace EW_Server.IOC
{
    /// <summary>
    /// Holds the rack setup as separate pieces, each with a setter and a matching getter. Sources
    /// and record button parameters are the only pieces split into left and right lists. Their
    /// setters take both lists in one call, so neither side can be replaced on its own through this
    /// contract. Most lists are passed as ObservableCollection, so a holder of a list can watch
    /// CollectionChanged for adds, removes and resets. Changes to properties of an item already in
    /// the list raise no such event. Message recipients are a plain List and raise no change events
    /// at all. The contract fixes no order between the setters. It also says nothing of what a
    /// getter returns before its setter has run, so callers cannot count on a non-null result.
    /// </summary>
    public interface IRackService
    {
        /// <summary>
        /// Sets the server configuration.
        /// </summary>
        /// <param name="serverInfo"></param>
        void SetServerInfo(ServerInfo serverInfo);

        /// <summary>
        /// Sets the application settings.
        /// </summary>
        /// <param name="appSettings"></param>
        void SetAppSettings(AppSettings appSettings);

        /// <summary>
        /// Sets the left and right source lists.
        /// </summary>
        /// <param name="sources"></param>
        /// <param name="sources_Right"></param>
        void SetSources(ObservableCollection<Source> sources, ObservableCollection<Source> sources_Right);

        /// <summary>
        /// Sets the configured soundcards.
        /// </summary>
        /// <param name="Soundcards"></param>
        void SetSoundcards(ObservableCollection<Soundcard> Soundcards);

        /// <summary>
        /// Sets the monitor maps.
        /// </summary>
        /// <param name="MonitorMaps"></param>
        void SetMonitorMaps(ObservableCollection<MonitorMap> MonitorMaps);

        /// <summary>
        /// Sets the source panels.
        /// </summary>
        /// <param name="SourcePanels"></param>
        void SetSourcePanels(ObservableCollection<SourcePanel> SourcePanels);

        /// <summary>
        /// Sets the bins.
        /// </summary>
        /// <param name="Bins"></param>
        void SetBins(ObservableCollection<Bin> Bins);

        /// <summary>
        /// Sets the recorders.
        /// </summary>
        /// <param name="Recorders"></param>
        void SetRecorders(ObservableCollection<Recorder> Recorders);

        /// <summary>
        /// Sets the meters.
        /// </summary>
        /// <param name="Meters"></param>
        void SetMeters(ObservableCollection<Meter> Meters);

        /// <summary>
        /// Sets the faders.
        /// </summary>
        /// <param name="Faders"></param>
        void SetFaders(ObservableCollection<Fader> Faders);

        /// <summary>
        /// Sets the record button parameters.
        /// </summary>
        /// <param name="RecordButtonParams"></param>
        /// <param name="RecordButtonParams_Right"></param>
        void SetRecordButtonParams(ObservableCollection<RecordButtonParam> RecordButtonParams, ObservableCollection<RecordButtonParam> RecordButtonParams_Right);

        /// <summary>
        /// Sets the meter panels.
        /// </summary>
        /// <param name="MeterPanels"></param>
        void SetMeterPanels(ObservableCollection<MeterPanel> MeterPanels);

        /// <summary>
        /// Sets the list of GPIO devices.
        /// </summary>
        /// <param name="GPIODevices"></param>
        void SetGPIODevices(ObservableCollection<GPIO> GPIODevices);

        /// <summary>
        /// Sets the list of remote events.
        /// </summary>
        /// <param name="RemoteEvents"></param>
        void SetRemoteEvents(ObservableCollection<RemoteEvent> RemoteEvents);

        /// <summary>
        /// Sets the list of remote commands.
        /// </summary>
        /// <param name="RemoteCommands"></param>
        void SetRemoteCommands(ObservableCollection<RemoteCommand> RemoteCommands);

        /// <summary>
        /// Sets the SMTP configuration details.
        /// </summary>
        /// <param name="SMTPConfig"></param>
        void SetSMTPConfig(SMTPConfig SMTPConfig);

        /// <summary>
        /// Sets the message rcipients.
        /// </summary>
        /// <param name="MessageRecipients"></param>
        void SetMessageRecipients(List<MessageRecipient> MessageRecipients);

        /// <summary>
        /// Gets the server configuration.
        /// </summary>
        /// <returns></returns>
        ServerInfo GetServerInfo();

        /// <summary>
        /// Gets the application settings.
        /// </summary>
        /// <returns></returns>
        AppSettings GetAppSettings();

        /// <summary>
        /// Gets the left source list.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<Source> GetSources();

        /// <summary>
        /// Gets the right source list.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<Source> GetSources_Right();

        /// <summary>
        /// Gets the configured soundcards.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<Soundcard> GetSoundcards();

        /// <summary>
        /// Gets the monitor maps.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<MonitorMap> GetMonitorMaps();

        /// <summary>
        /// Gets the source panels.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<SourcePanel> GetSourcePanels();

        /// <summary>
        /// Gets the bins.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<Bin> GetBins();

        /// <summary>
        /// Gets the recorders.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<Recorder> GetRecorders();

        /// <summary>
        /// Gets the meters.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<Meter> GetMeters();

        /// <summary>
        /// Gets the faders.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<Fader> GetFaders();

        /// <summary>
        /// Gets the record button parameters.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<RecordButtonParam> GetRecordButtonParams();
        /// <summary>
        /// Right-hand counterpart of GetRecordButtonParams, matching the second argument of
        /// SetRecordButtonParams. It mirrors GetSources_Right, the only other right-hand getter
        /// here.
        /// </summary>
        ObservableCollection<RecordButtonParam> GetRecordButtonParams_Right();

        /// <summary>
        /// Gets the meter panels.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<MeterPanel> GetMeterPanels();

        /// <summary>
        /// Gets the list of GPIO devices.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<GPIO> GetGPIODevices();

        /// <summary>
        /// Gets the list of remote events.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<RemoteEvent> GetRemoteEvents();

        /// <summary>
        /// Gets the list of remote commands.
        /// </summary>
        /// <returns></returns>
        ObservableCollection<RemoteCommand> GetRemoteCommands();

        /// <summary>
        /// Gets the SMTP configuration details.
        /// </summary>
        /// <returns></returns>
        SMTPConfig GetSMTPConfig();

        /// <summary>
        /// Gets the message recipients.
        /// </summary>
        /// <returns></returns>
        List<MessageRecipient> GetMessageRecipients();
    }
}
