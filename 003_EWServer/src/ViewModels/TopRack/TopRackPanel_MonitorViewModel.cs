/*
 * Backs the two monitor outputs of the top rack. Each output pairs a render soundcard, a source, a
 * connected state and a volume, and is stored in MonitorMaps at index 0 or 1. LoadModels reads the
 * maps, the active sources and the available render soundcards, then copies each map into the
 * properties while onStartup holds back most side effects. After startup, changing a soundcard,
 * source or connected state rewrites the matching map through UpdateMonitorMaps. That method saves
 * all maps, hands them to IRackService and sends a ChangeRenderDeviceParametersMessage. Volume
 * changes go out as ChangeRenderDeviceVolumeMessage, and two monitors on one device keep equal
 * volumes.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using EW_Server.Messages;
using EW_Server.IOC;
using EW_Server.Services.SoundcardServices;
using EW_Server.Messages.RecordMessages;
using Model;
using EW_Server.Services.SourceServices;
using EW_Server.Services;
using EW_Server.Services.MonitorServices;
using NAudio.Wave;
using NAudio.CoreAudioApi;
using DAL;



namespace EW_Server.ViewModels.TopRack
{
    /// <summary>
    /// When one monitor selects or connects a source that the other monitor's stored map holds with
    /// State true, the other monitor is disconnected through its ConnectedState setter.
    /// </summary>
    public class TopRackPanel_MonitorViewModel : ViewModelBase
    {
        #region Variables
        ObservableCollection<Source> sources;
        ObservableCollection<Soundcard> soundcards_available;
        /// <summary>
        /// Must hold at least two entries: index 0 backs the _1 properties and index 1 the _2
        /// properties.
        /// </summary>
        ObservableCollection<MonitorMap> MonitorMaps;

        int selectedSourceID_1;
        int selectedSourceID_2;

        string selectedSoundcardMMDeviceID_1;
        string selectedSoundcardMMDeviceID_2;

        bool connectedState_1 = false;
        bool connectedState_2 = false;

        double volumeValue_1 = 0;
        double volumeValue_2 = 0;

        bool connectButtonsEnabled = false;

        /// <summary>
        /// True during LoadModels. While it is set, the soundcard, source and volume setters only
        /// store and announce values. LoadModels clears it at the end.
        /// </summary>
        bool onStartup = true;

        /// <summary>
        /// Set briefly while one volume copies the other, so the mirrored setter stores the value
        /// without sending a second volume message or copying it back.
        /// </summary>
        bool RenderVolumeChangeDisabled_1 = false;
        bool RenderVolumeChangeDisabled_2 = false;
        #endregion

        #region Constructor
        public TopRackPanel_MonitorViewModel()
            : base()
        {
            LoadModels();
        }
        #endregion

        #region Load Models
        /// <summary>
        /// MonitorMaps must be read first, because every Load method and setter indexes it.
        /// Soundcards are listed for DataFlow.Render only. Sources and devices are set before
        /// connected states, which compare against them.
        /// </summary>
        private void LoadModels()
        {
            MonitorMaps = GetMonitorMaps();

            SourceService ss = new SourceService();
            Sources = ss.GetAllActiveSources();

            SoundcardsAvailableDataService sads = new SoundcardsAvailableDataService();
            Soundcards_Available = sads.GetAvailableSoundcards(DataFlow.Render);

            LoadSelectedSoundcards();
            LoadSelectedSources();

            LoadConnectedStates();

            ConnectButtonsEnabled = true;
            onStartup = false;
        }
        #endregion

        #region Properties

        #region Sources and Soundcards available

        public ObservableCollection<Soundcard> Soundcards_Available
        {
            get { return soundcards_available; }
            set { soundcards_available = value; RaisePropertyChanged(() => Soundcards_Available); }
        }

        /// <summary>
        /// After startup, the newly chosen device is sent the current VolumeValue_1, so the volume
        /// stays with the monitor rather than the device. If monitor 2 uses the same device,
        /// VolumeValue_2 is set through its setter, which sends the volume again and copies it back
        /// with monitor 1's send held back.
        /// </summary>
        public string SelectedSoundcardMMDeviceID_1
        {
            get { return selectedSoundcardMMDeviceID_1; }
            set { 
                selectedSoundcardMMDeviceID_1 = value;
                RaisePropertyChanged(() => SelectedSoundcardMMDeviceID_1);
                if (!onStartup)
                {
                    ChangeRenderVolume(SelectedSoundcardMMDeviceID_1, VolumeValue_1);
                    if (SelectedSoundcardMMDeviceID_2 == SelectedSoundcardMMDeviceID_1)
                    {
                        VolumeValue_2 = VolumeValue_1;
                    }
                    
                    UpdateMonitorMaps(0, SelectedSoundcardMMDeviceID_1, SelectedSourceID_1, ConnectedState_1);
                }
            }
        }

        /// <summary>
        /// Same steps as the _1 setter with the two monitors swapped, saving map 1.
        /// </summary>
        public string SelectedSoundcardMMDeviceID_2
        {
            get { return selectedSoundcardMMDeviceID_2; }
            set
            {
                selectedSoundcardMMDeviceID_2 = value;
                RaisePropertyChanged(() => SelectedSoundcardMMDeviceID_2);
                if (!onStartup)
                {
                    ChangeRenderVolume(SelectedSoundcardMMDeviceID_2, VolumeValue_2);
                    if (SelectedSoundcardMMDeviceID_1 == SelectedSoundcardMMDeviceID_2)
                    {
                        VolumeValue_1 = VolumeValue_2;
                    }
                    UpdateMonitorMaps(1, SelectedSoundcardMMDeviceID_2, SelectedSourceID_2, ConnectedState_2);
                }
            }
        }

        public ObservableCollection<Source> Sources
        {
            get { return sources; }
            set { sources = value; RaisePropertyChanged(() => Sources); }
        }

        /// <summary>
        /// Checks the stored maps, not the current properties. If a map other than index 0 has this
        /// source ID with State true, monitor 2 is disconnected through its setter, which saves map
        /// 1 after startup. Map 0 is then saved with the new source.
        /// </summary>
        public int SelectedSourceID_1
        {
            get { return selectedSourceID_1; }
            set { 
                selectedSourceID_1 = value;
                RaisePropertyChanged(() => SelectedSourceID_1);
                if (!onStartup)
                {
                    for (int i = 0; i < MonitorMaps.Count; i++)
                    {
                        if (MonitorMaps[i].SourceID == SelectedSourceID_1 && MonitorMaps[i].State && i != 0)
                        {
                            ConnectedState_2 = false;
                            RaisePropertyChanged(() => ConnectedState_2);
                        }
                    }

                    UpdateMonitorMaps(0, SelectedSoundcardMMDeviceID_1, SelectedSourceID_1, ConnectedState_1);
                }
            }
        }
        /// <summary>
        /// Same rule as SelectedSourceID_1 with the monitors swapped: a connected match in map 0
        /// disconnects monitor 1.
        /// </summary>
        public int SelectedSourceID_2
        {
            get { return selectedSourceID_2; }
            set
            {
                selectedSourceID_2 = value;
                RaisePropertyChanged(() => SelectedSourceID_2);
                if (!onStartup)
                {
                    for (int i = 0; i < MonitorMaps.Count; i++)
                    {
                        if (MonitorMaps[i].SourceID == SelectedSourceID_2 && MonitorMaps[i].State && i != 1)
                        {
                            ConnectedState_1 = false;
                            RaisePropertyChanged(() => ConnectedState_1);
                        }
                    }

                    UpdateMonitorMaps(1, SelectedSoundcardMMDeviceID_2, SelectedSourceID_2, ConnectedState_2);
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one also runs its block during startup when the value is
        /// true. Loading a connected map therefore saves it back, sends the render message, and may
        /// disconnect the other monitor if that monitor's stored map holds the same source.
        /// </summary>
        public bool ConnectedState_1
        {
            get { return connectedState_1; }
            set
            {
                connectedState_1 = value;
                RaisePropertyChanged(() => ConnectedState_1);
                // Turned off while the maps are rewritten and back on at the end of the setter,
                // also when the block is skipped.
                ConnectButtonsEnabled = false;
                if (!onStartup || ConnectedState_1)
                { 
                    for (int i = 0; i < MonitorMaps.Count; i++ )
                    {
                        if (MonitorMaps[i].SourceID == SelectedSourceID_1 && MonitorMaps[i].State && i != 0)
                        {
                            ConnectedState_2 = false;
                            RaisePropertyChanged(() => ConnectedState_2);
                        }
                    }

                    UpdateMonitorMaps(0, SelectedSoundcardMMDeviceID_1, SelectedSourceID_1, ConnectedState_1);
                } 
                ConnectButtonsEnabled = true;
            }
        }

        /// <summary>
        /// Same steps as ConnectedState_1 with the monitors swapped, saving map 1.
        /// </summary>
        public bool ConnectedState_2
        {
            get { return connectedState_2; }
            set
            {
                connectedState_2 = value;
                RaisePropertyChanged(() => ConnectedState_2);
                ConnectButtonsEnabled = false;
                if (!onStartup || ConnectedState_2)
                {
                    for (int i = 0; i < MonitorMaps.Count; i++)
                    {
                        if (MonitorMaps[i].SourceID == SelectedSourceID_2 && MonitorMaps[i].State && i != 1)
                        {
                            ConnectedState_1 = false;
                            RaisePropertyChanged(() => ConnectedState_1);
                        }
                    }

                    UpdateMonitorMaps(1, SelectedSoundcardMMDeviceID_2, SelectedSourceID_2, ConnectedState_2);
                } 
                ConnectButtonsEnabled = true;
            }
        }

        public bool ConnectButtonsEnabled
        {
            get { return connectButtonsEnabled; }
            set { connectButtonsEnabled = value; RaisePropertyChanged(() => ConnectButtonsEnabled); }
        }
        
        /// <summary>
        /// Example with both monitors on device X: setting 0.5 sends 0.5 for X once, then sets
        /// VolumeValue_2 to 0.5 with its send held back, so X gets a single message. When the
        /// monitors use different devices, only monitor 1's device is changed.
        /// </summary>
        public double VolumeValue_1
        {
            get { return volumeValue_1; }
            set { volumeValue_1 = value;
            RaisePropertyChanged(() => VolumeValue_1);
            if (!onStartup && !RenderVolumeChangeDisabled_1)
            {
                ChangeRenderVolume(SelectedSoundcardMMDeviceID_1, VolumeValue_1);
                if (SelectedSoundcardMMDeviceID_2 == SelectedSoundcardMMDeviceID_1)
                {
                    RenderVolumeChangeDisabled_2 = true;
                    VolumeValue_2 = VolumeValue_1;
                    RenderVolumeChangeDisabled_2 = false;
                }
            }
            }
        }

        /// <summary>
        /// Same mirroring as VolumeValue_1, here holding back monitor 1's send while it copies the
        /// value.
        /// </summary>
        public double VolumeValue_2
        {
            get { return volumeValue_2; }
            set { 
                volumeValue_2 = value;
                RaisePropertyChanged(() => VolumeValue_2);
                if (!onStartup && !RenderVolumeChangeDisabled_2)
                {
                    ChangeRenderVolume(SelectedSoundcardMMDeviceID_2, VolumeValue_2);
                    if (SelectedSoundcardMMDeviceID_1 == SelectedSoundcardMMDeviceID_2)
                    {
                        RenderVolumeChangeDisabled_1 = true;
                        VolumeValue_1 = VolumeValue_2;
                        RenderVolumeChangeDisabled_1 = false;
                    }
                }
            }
        }

        #endregion

        #endregion


        #region Load/Save MonitorMap
        /// <summary>
        /// Builds a new repository on each call and returns its maps as they are.
        /// </summary>
        public ObservableCollection<MonitorMap> GetMonitorMaps()
        {
            IMonitorMapRepository monitorMapRepository = new MonitorMapRepository();
            return monitorMapRepository.GetMonitorMaps();
        }
        #endregion

        #region Load functions
        /// <summary>
        /// Runs with onStartup true, so the ID and volume setters only store values and raise
        /// change. Each volume starts from the device's master level as a scalar from 0 to 1. An
        /// empty or null ID gives 0, and a failed device lookup is ignored, which leaves the volume
        /// at its previous value (0 on first load).
        /// </summary>
        private void LoadSelectedSoundcards()
        {
            SelectedSoundcardMMDeviceID_1 = MonitorMaps[0].MMDeviceIDString;
            SelectedSoundcardMMDeviceID_2 = MonitorMaps[1].MMDeviceIDString;

            MonitorService ms = new MonitorService();
            if (SelectedSoundcardMMDeviceID_1 != null && SelectedSoundcardMMDeviceID_1 != "")
            {
                try 
                {
                    MMDevice temp_mm = ms.GetMMDeviceFromIDString(SelectedSoundcardMMDeviceID_1);
                    VolumeValue_1 = temp_mm.AudioEndpointVolume.MasterVolumeLevelScalar;
                }
                catch (System.Exception)
                {}
            }
            else
                VolumeValue_1 = 0;

            if (SelectedSoundcardMMDeviceID_2 != null && SelectedSoundcardMMDeviceID_2 != "")
            {
                try 
                {
                    MMDevice temp_mm = ms.GetMMDeviceFromIDString(SelectedSoundcardMMDeviceID_2);
                    VolumeValue_2 = temp_mm.AudioEndpointVolume.MasterVolumeLevelScalar;
                }
                catch (System.Exception)
                {}
            }
            else
                VolumeValue_2 = 0;
        }

        /// <summary>
        /// During startup the source setters have no side effects, so no map is rewritten here.
        /// </summary>
        private void LoadSelectedSources()
        {
            SelectedSourceID_1 = MonitorMaps[0].SourceID;
            SelectedSourceID_2 = MonitorMaps[1].SourceID;
        }

        /// <summary>
        /// Runs after the sources are set, because the connected setters compare the stored maps
        /// with SelectedSourceID_1 and SelectedSourceID_2.
        /// </summary>
        private void LoadConnectedStates()
        {
            ConnectedState_1 = MonitorMaps[0].State;
            ConnectedState_2 = MonitorMaps[1].State;
        }
        #endregion

        /// <summary>
        /// indexChanged is 0 or 1. The old map is built from the entry before its fields are
        /// overwritten and is sent with the updated entry in the message. Every call saves all maps
        /// and passes them to the rack service, not only the changed one.
        /// </summary>
        public void UpdateMonitorMaps(int indexChanged, string mmDeviceIDString, int sourceID, bool state)
        {
            MonitorMap old_MonitorMap = new MonitorMap(MonitorMaps[indexChanged]);

            MonitorMaps[indexChanged].MMDeviceIDString = mmDeviceIDString;
            MonitorMaps[indexChanged].SourceID = sourceID;
            MonitorMaps[indexChanged].State = state;

            IMonitorMapRepository monitorMapRepository = new MonitorMapRepository();
            monitorMapRepository.SaveMonitorMaps(MonitorMaps);

            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            rackService.SetMonitorMaps(MonitorMaps);

            ChangeRenderDeviceParametersMessage changeRenderDeviceParametersMessage = new ChangeRenderDeviceParametersMessage(old_MonitorMap, MonitorMaps[indexChanged]);
            Messenger.Default.Send(changeRenderDeviceParametersMessage);
        }

        /// <summary>
        /// Only sends a message: the device ID and value are passed unchanged, and nothing here
        /// checks that the device exists.
        /// </summary>
        private void ChangeRenderVolume(string mmDeviceIDString, double value)
        {
            ChangeRenderDeviceVolumeMessage changeRenderDeviceVolumeMessage = new ChangeRenderDeviceVolumeMessage(mmDeviceIDString, value);
            Messenger.Default.Send(changeRenderDeviceVolumeMessage);
        }
    }
}
