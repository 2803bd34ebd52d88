/*
 * Turns record, fader and render messages into calls on an NAudio-based record service for a rack
 * of sources, each with a left and a right side. Left and right sources share one Recorder per
 * index: the left side drives its A recorders and the right side its B recorders. A tag above 99
 * is reduced by 100 to reach that shared index. Start paths build a dated folder and a file path
 * from the source settings and Bins, fill the recorder's fields, then hand the Recorder to the
 * record service. Stop paths write segment info once the stop succeeds. Each successful change is
 * reported with an EventLoggingMessage, and Log, Manual and Remote changes also set the matching
 * button flag. UpdateRecordControlService and the UpdateView message swap the collections
 * wholesale.
 */
using static EW.Enums;
using static EW.Errors;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.IOCMessages;
using EW_Server.Messages.RackMessages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Services.IOServices;
using EW_Server.Services.RecordServices;
using EW_Server.Services.SegmentInfoServices;
using EW_Server.Services_NAudio;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.ObjectModel;

namespace EW_Server.Services
{
    public class RecordControlService
    {
        #region Services
        /// <summary>
        /// Replaced with a new instance by UpdateRecordControlService. Every recording, volume and
        /// render call goes through whichever instance is current.
        /// </summary>
        NAudioRecordService recordService_NAudio;
        CreateFolderService createFolderService;
        SegmentInfoService segmentInfoService;
        FileService fileService;
        GetNextRecordService getNextRecordService;
        #endregion

        #region Private Variables
        private ObservableCollection<Recorder> Recorders;
        private ObservableCollection<Source> Sources;
        private ObservableCollection<Source> Sources_Right;
        /// <summary>
        /// Interleaved left and right copy built by CombineSources. It is used only to look sources
        /// up by SourceID.
        /// </summary>
        private ObservableCollection<Source> Sources_All;
        private ObservableCollection<Fader> Faders;
        private ObservableCollection<RecordButtonParam> RecordButtonParams;
        private ObservableCollection<RecordButtonParam> RecordButtonParams_Right;
        /// <summary>
        /// Indexed by LogBinNumber for log files and by RemoteBinNumber + 4 for remote files. Only
        /// the UpdateView handler replaces it.
        /// </summary>
        private ObservableCollection<Bin> Bins;
        #endregion

        /// <summary>
        /// While true, the next FaderLevelChangedMessage is ignored. Construction and UpdateView
        /// set it, and any fader message clears it.
        /// </summary>
        public bool OnStartup = true;
        public RecordControlService(ObservableCollection<Source> sources,
            ObservableCollection<Source> sources_right,
            ObservableCollection<Recorder> recorders,
            ObservableCollection<Fader> faders,
            ObservableCollection<RecordButtonParam> recordButtonParams,
            ObservableCollection<RecordButtonParam> recordButtonParams_Right,
            ObservableCollection<Bin> bins)
        {
            recordService_NAudio = new NAudioRecordService();

            createFolderService = new CreateFolderService();
            segmentInfoService = new SegmentInfoService();
            fileService = new FileService();
            getNextRecordService = new GetNextRecordService();

            Sources = sources;
            Sources_Right = sources_right;
            Recorders = recorders;
            Faders = faders;
            RecordButtonParams = recordButtonParams;
            RecordButtonParams_Right = recordButtonParams_Right;

            Bins = bins;


            // CombineSources reads the source count from the IOC app-config service, so that
            // service must already be registered.
            Sources_All = CombineSources(Sources, Sources_Right);

            #region Message Registration
            Messenger.Default.Register<RecordStateChangedMessage>(
                this, OnRecordStateChanged);

            Messenger.Default.Register<FaderLevelChangedMessage>(this, OnFaderLevelChanged);

            Messenger.Default.Register<StopAllRecordingMessage>(this, OnStopAllRecordingMessageReceived);

            Messenger.Default.Register<UpdateViewMessage>(this, OnMessageReceived_UpdateView);

            Messenger.Default.Register<ChangeRenderDeviceParametersMessage>(this, OnMessageReceived_ChangeRenderDeviceParameters);
            Messenger.Default.Register<ChangeRenderDeviceVolumeMessage>(this, OnMessageReceived_ChangeRenderDeviceVolume);

            Messenger.Default.Register<AppSettings_UpdateAvailableMessage>(this, OnMessageReceived_AppSettingsUpdateAvailable);
            #endregion

            // Monitoring starts only after every collection is assigned and every handler is
            // registered.
            recordService_NAudio.StartRecordMonitor(recorders);
        }

        /// <summary>
        /// Interleaves by index: with 2 sources the result is L0, R0, L1, R1. Both lists need at
        /// least GetNumberOfSources entries or the indexer throws, and any entries beyond that
        /// count are left out. It also assigns Sources_All itself before returning it.
        /// </summary>
        private ObservableCollection<Source> CombineSources(ObservableCollection<Source> sources, ObservableCollection<Source> sources_Right)
        {
            IAppConfigService ioc_appconfig = SimpleIoc.Default.GetInstance<IAppConfigService>();

            int intNumSources = ioc_appconfig.GetNumberOfSources();

            Sources_All = new ObservableCollection<Source>();
            //add in proper order
            for (int iSourceNum = 0; iSourceNum < intNumSources; iSourceNum++)
            {
                Sources_All.Add(sources[iSourceNum]);
                Sources_All.Add(sources_Right[iSourceNum]);
            }

            return Sources_All;
        }

        /// <summary>
        /// Linear scan by SourceID over both sides. The first match wins, and null means no source
        /// has that ID.
        /// </summary>
        private Source GetSourceDetails(int sourceID)
        {
            for (int iLoop = 0; iLoop < Sources_All.Count; iLoop++)
            {
                if (Sources_All[iLoop].SourceID == sourceID)
                {
                    return Sources_All[iLoop];
                }
            }

            return null;
        }

        #region RecordStateChanged
        private void OnRecordStateChanged(RecordStateChangedMessage obj)
        {
            // The raw tag stays in obj.Tag for the source lookup and the new-segment call, while
            // intIndex becomes the shared recorder index.
            int intIndex = obj.Tag;

            bool IsOn = false;

            DUAL_MONO_MODE dualMonoMode = obj.DualMonoMode;
            CHANNEL_MODE channelMode = obj.ChannelMode;

            Source srcThis = GetSourceDetails(obj.Tag);
            // A SourceIDOnly message carries only the tag, so the modes come from the source.
            // Remote uses the remote channel mode, and every other type, Manual included, uses the
            // log channel mode.
            if (obj.SourceIDOnly)
            {
                if (srcThis == null) return;
                dualMonoMode = srcThis.DualMonoMode;
                if (obj.Record_Type == RECORD_TYPE.Remote)
                    channelMode = srcThis.ChannelMode_Remote;
                else
                    channelMode = srcThis.ChannelMode_Log;
            }

            // Example: tag 103 gives index 3, the same Recorder as tag 3. Which side it drives
            // still comes from dualMonoMode, not from the tag.
            if (intIndex > 99)
            {
                intIndex = intIndex - 100;
            }

            if (obj.Record_Type == RECORD_TYPE.Log_NewSegment)
            {
                if (obj.Action == RECORD_ACTION.START)
                {
                    // Passes the raw tag, because StartNewLoggingSegment applies the same
                    // minus-100 rule itself. A segment that fails to start is not logged.
                    if (StartNewLoggingSegment(obj.Tag, dualMonoMode, channelMode) != ERROR.NO_ERROR) return;

                    // Logged with the reduced index and the name of the source found by the raw
                    // tag.
                    SendEventLoggingMessage_RecordStateChanged(intIndex, srcThis.SourceNumberAndName, obj.Record_Type, obj.Action);
                }
            }
            else if (obj.Record_Type == RECORD_TYPE.Log || obj.Record_Type == RECORD_TYPE.Manual)
            {
                ERROR output = ERROR.NO_ERROR;
                if (obj.Action == RECORD_ACTION.START)
                {
                    if (obj.Record_Type == RECORD_TYPE.Log)
                    {
                        // Throughout this class, DUAL_MONO_RIGHT selects the right-side
                        // collections and the B recorders. Every other mode uses the left side and
                        // the A recorders.
                        if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                            Sources_Right[intIndex].dtNextRecord = getNextRecordService.GetNextRecord(Sources_Right[intIndex]);
                        else
                            Sources[intIndex].dtNextRecord = getNextRecordService.GetNextRecord(Sources[intIndex]);
                    }

                    // Manual starts skip the schedule update and use StartRecording_Log with
                    // restart false, so their file names carry milliseconds.
                    output = StartRecording_Log(intIndex, dualMonoMode, false);
                }
                else
                {
                    if (obj.Record_Type == RECORD_TYPE.Log)
                    {
                        // Stopping a log moves the next scheduled time a hundred years ahead of
                        // now.
                        if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                            Sources_Right[intIndex].dtNextRecord = System.DateTime.Now.AddYears(100);
                        else
                            Sources[intIndex].dtNextRecord = System.DateTime.Now.AddYears(100);
                    }

                    // Stops return no result here, so a stop always goes on to set the button flag
                    // and log the event. Only a failed start returns at the check below.
                    StopRecording_Log(intIndex, dualMonoMode, channelMode);
                }

                if (output != ERROR.NO_ERROR) return;

                if (obj.Action == RECORD_ACTION.START) IsOn = true;

                if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                {
                    if (obj.Record_Type == RECORD_TYPE.Log)
                        RecordButtonParams_Right[intIndex].IsOn_Log = IsOn;
                    else
                        RecordButtonParams_Right[intIndex].IsOn_Manual = IsOn;
                }
                else
                {
                    if (obj.Record_Type == RECORD_TYPE.Log)
                        RecordButtonParams[intIndex].IsOn_Log = IsOn;
                    else
                        RecordButtonParams[intIndex].IsOn_Manual = IsOn;
                }

                SendEventLoggingMessage_RecordStateChanged(intIndex, srcThis.SourceNumberAndName, obj.Record_Type, obj.Action);
            }
            else if (obj.Record_Type == RECORD_TYPE.Remote)
            {
                ERROR output = ERROR.NO_ERROR;

                if (obj.Action == RECORD_ACTION.START)
                {
                    // Remote starts always use millisecond file names and a bin four entries past
                    // RemoteBinNumber.
                    output = StartRecording_Remote(intIndex, dualMonoMode);

                }
                else
                {
                    StopRecording_Remote(intIndex, dualMonoMode, channelMode);
                }

                if (output != ERROR.NO_ERROR) return;

                if (obj.Action == RECORD_ACTION.START) IsOn = true;

                // Remote has one flag per side, while Log and Manual each have their own flags
                // above.
                if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                    RecordButtonParams_Right[intIndex].IsOn_Remote = IsOn;
                else
                    RecordButtonParams[intIndex].IsOn_Remote = IsOn;

                SendEventLoggingMessage_RecordStateChanged(intIndex, srcThis.SourceNumberAndName, obj.Record_Type, obj.Action);

            }
        }

        /// <summary>
        /// Left sources stop their A recorders and shut down capture id SourceID; right sources
        /// stop their B recorders and shut down index + 100. For example, a right source with
        /// SourceID 102 stops the B recorders of Recorders[2] and shuts down 102. Button flags and
        /// the event log are not touched here.
        /// </summary>
        private void OnStopAllRecordingMessageReceived(StopAllRecordingMessage obj)
        {
            //clear the remote delay queue so no attempts are made to start again
            ClearRemoteDelayQueueMessage newHandlingMessage = new ClearRemoteDelayQueueMessage(obj.AllowNewRemoteDelayRecordRequests);
            // Messenger.Send runs the registered handlers before it returns, so the queue message
            // is handled before the first stop.
            Messenger.Default.Send<ClearRemoteDelayQueueMessage>(newHandlingMessage);

            foreach (Source sourceLeft in Sources)
            {
                int intIndex = sourceLeft.SourceID;

                if (intIndex > 99)
                {
                    intIndex = intIndex - 100;
                }

                // DUAL_MONO_LEFT selects the A recorders; DUAL_MONO_RIGHT in the loop below
                // selects the B recorders.
                StopRecording_Log(intIndex, DUAL_MONO_MODE.DUAL_MONO_LEFT, CHANNEL_MODE.STEREO);

                StopRecording_Remote(intIndex, DUAL_MONO_MODE.DUAL_MONO_LEFT, CHANNEL_MODE.STEREO);

                recordService_NAudio.ShutdownRecorder(intIndex);
            }

            foreach (Source sourceRight in Sources_Right)
            {
                int intIndex = sourceRight.SourceID;

                if (intIndex > 99)
                {
                    intIndex = intIndex - 100;
                }

                // The stop methods ignore the channel mode argument; only the side decides between
                // the A and B recorders.
                StopRecording_Log(intIndex, DUAL_MONO_MODE.DUAL_MONO_RIGHT, CHANNEL_MODE.MONO_R_TO_STEREO);

                StopRecording_Remote(intIndex, DUAL_MONO_MODE.DUAL_MONO_RIGHT, CHANNEL_MODE.MONO_R_TO_STEREO);

                recordService_NAudio.ShutdownRecorder(intIndex + 100);
            }
        }

        /// <summary>
        /// The running segment is stopped first, which writes its segment info. The next segment
        /// then starts with restart true, so its file name has whole seconds only. The next segment
        /// time advances from its previous scheduled value, not from now: with a 15-minute
        /// interval, a due time of 10:00 becomes 10:15 even if the message is handled a few seconds
        /// late, so segment boundaries don't drift. Returns the result of the new segment's start.
        /// </summary>
        private ERROR StartNewLoggingSegment(int tag, DUAL_MONO_MODE dualMonoMode, CHANNEL_MODE channelMode)
        {
            int intIndex = tag;

            if (intIndex > 99)
            {
                intIndex = intIndex - 100;
            }

            // The stop writes segment info from the recorder's current file fields, which
            // StartRecording_Log then overwrites with the new file's fields. Reversing these steps
            // would describe the wrong file.
            StopRecording_Log(intIndex, dualMonoMode, channelMode);

            // intRecordInterval is in minutes, so an interval of 0 leaves dtNextRecord unchanged.
            if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                Sources_Right[intIndex].dtNextRecord = Sources_Right[intIndex].dtNextRecord + TimeSpan.FromMinutes(Sources_Right[intIndex].intRecordInterval);
            else
                Sources[intIndex].dtNextRecord = Sources[intIndex].dtNextRecord + TimeSpan.FromMinutes(Sources[intIndex].intRecordInterval);

            return StartRecording_Log(intIndex, dualMonoMode, true);
        }

        /// <summary>
        /// Returns SOURCE_NOT_ENABLED when the source or its logging is off, and IO_CREATE_FOLDER_ERROR
        /// when CreateFolder returns a non-empty string. The file goes to
        /// Bins[LogBinNumber].Location\SourceName\yyyyMMdd_dddd\~HH_mm_ss.ext. Only a start with
        /// restart false adds milliseconds, as in ~14_05_00_123.wav.
        /// </summary>
        private ERROR StartRecording_Log(int tag, DUAL_MONO_MODE dualMonoMode, bool restart)
        {
            ERROR intError = ERROR.NO_ERROR;
            string strFolderPath = "";
            // yyyyMMdd_dddd gives the date digits followed by the full weekday name in the current
            // culture.
            string Month_Day = DateTime.Now.ToString("yyyyMMdd_dddd");
            if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
            {
                // Checked before any folder is made, so a disabled source leaves the recorder's
                // fields untouched.
                if (!Sources_Right[tag].SourceEnabled || !Sources_Right[tag].LogEnabled) return ERROR.SOURCE_NOT_ENABLED; //Source is disabled

                strFolderPath = Bins[Sources_Right[tag].LogBinNumber].Location + "\\" +
                  Sources_Right[tag].SourceName + "\\" + Month_Day;

                //create path if not exist
                if (createFolderService.CreateFolder(strFolderPath) != "") return ERROR.IO_CREATE_FOLDER_ERROR;

                string START = DateTime.Now.ToString("HH_mm_ss");
                if (!restart) START = DateTime.Now.ToString("HH_mm_ss_fff");

                // The leading ~ is part of both the file name and the full path below.
                Recorders[tag].Recorder_Log_B.strFileName = "~" + START + "." + Sources_Right[tag].LogSaveExtension;

                Recorders[tag].Recorder_Log_B.strFileExtension = Sources_Right[tag].LogSaveExtension;
                Recorders[tag].Recorder_Log_B.intSampleRate = Sources_Right[tag].intLogSampleRate;
                Recorders[tag].Recorder_Log_B.intBitsPerSample = Sources_Right[tag].intLogBit_wav;
                Recorders[tag].Recorder_Log_B.intBitRate_MPEG = Sources_Right[tag].intLogBitsPerSample_MPEG;

                string strPath = strFolderPath + "\\~" + START + "." + Sources_Right[tag].LogSaveExtension;
                Recorders[tag].Recorder_Log_B.strFilePath = strPath;
                Recorders[tag].Recorder_Log_B.strFolderPath = strFolderPath;

                Recorders[tag].Recorder_Log_B.TimeStamp_Record = DateTime.Now;
                // dual_mono_mode is stored on the Recorder shared by both sides, so each start
                // overwrites the value the other side last set.
                Recorders[tag].dual_mono_mode = dualMonoMode;
                Recorders[tag].Recorder_Log_B.channel_mode = Sources_Right[tag].ChannelMode_Log;

                // Every field is filled before Record is called, since the record service receives
                // the whole Recorder along with the index and record type.
                intError = recordService_NAudio.Record(Recorders[tag], tag, RECORD_TYPE.Log, restart);
            }
            else
            {
                if (!Sources[tag].SourceEnabled || !Sources[tag].LogEnabled) return ERROR.SOURCE_NOT_ENABLED; //Source is disabled

                strFolderPath = Bins[Sources[tag].LogBinNumber].Location + "\\" +
                    Sources[tag].SourceName + "\\" + Month_Day;

                //create path if not exist
                if (createFolderService.CreateFolder(strFolderPath) != "") return ERROR.IO_CREATE_FOLDER_ERROR;

                string START = DateTime.Now.ToString("HH_mm_ss");

                if (!restart) START = DateTime.Now.ToString("HH_mm_ss_fff");

                Recorders[tag].Recorder_Log_A.strFileName = "~" + START + "." + Sources[tag].LogSaveExtension;

                Recorders[tag].Recorder_Log_A.strFileExtension = Sources[tag].LogSaveExtension;
                Recorders[tag].Recorder_Log_A.intSampleRate = Sources[tag].intLogSampleRate;
                Recorders[tag].Recorder_Log_A.intBitsPerSample = Sources[tag].intLogBit_wav;
                Recorders[tag].Recorder_Log_A.intBitRate_MPEG = Sources[tag].intLogBitsPerSample_MPEG;

                string strPath = strFolderPath + "\\~" + START + "." + Sources[tag].LogSaveExtension;
                Recorders[tag].Recorder_Log_A.strFilePath = strPath;
                Recorders[tag].Recorder_Log_A.strFolderPath = strFolderPath;

                Recorders[tag].Recorder_Log_A.TimeStamp_Record = DateTime.Now;
                Recorders[tag].dual_mono_mode = dualMonoMode;
                Recorders[tag].Recorder_Log_A.channel_mode = Sources[tag].ChannelMode_Log;

                intError = recordService_NAudio.Record(Recorders[tag], tag, RECORD_TYPE.Log, restart);
            }
            return intError;
        }

        /// <summary>
        /// The channel mode is not used. A positive result from Stop_A or Stop_B skips the segment
        /// info; zero or a negative value writes it from the log recorder just stopped.
        /// </summary>
        private void StopRecording_Log(int tag, DUAL_MONO_MODE dualMonoMode, CHANNEL_MODE channelMode)
        {
            int intError = 0;
            if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                intError = recordService_NAudio.Stop_B(Recorders[tag], RECORD_TYPE.Log, tag);
            else
                intError = recordService_NAudio.Stop_A(Recorders[tag], RECORD_TYPE.Log, tag);

            if (intError > 0) return;

            if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
            {
                segmentInfoService.CreateSegmentInfo(Recorders[tag].Recorder_Log_B);
            }
            else
            {
                segmentInfoService.CreateSegmentInfo(Recorders[tag].Recorder_Log_A);
            }
        }

        private ERROR StartRecording_Remote(int tag, DUAL_MONO_MODE dualMonoMode)
        {
            ERROR _output = ERROR.NO_ERROR;
            string strFolderPath = "";
            string Month_Day = DateTime.Now.ToString("yyyyMMdd_dddd");
            if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
            {
                if (!Sources_Right[tag].SourceEnabled || !Sources_Right[tag].RemoteEnabled) return ERROR.SOURCE_NOT_ENABLED; //Source is disabled

                // Remote bins are looked up four places after the number, so RemoteBinNumber 1
                // reads Bins[5].
                strFolderPath = Bins[Sources_Right[tag].RemoteBinNumber + 4].Location + "\\" +
                    Sources_Right[tag].SourceName + "\\" + Month_Day;

                if (createFolderService.CreateFolder(strFolderPath) != "") return ERROR.IO_CREATE_FOLDER_ERROR;

                string START = DateTime.Now.ToString("HH_mm_ss_fff");
                Recorders[tag].Recorder_Remote_B.strFileName = "~" + START + "." + Sources_Right[tag].RemoteSaveExtension;

                Recorders[tag].Recorder_Remote_B.strFileExtension = Sources_Right[tag].RemoteSaveExtension;
                Recorders[tag].Recorder_Remote_B.intSampleRate = Sources_Right[tag].intRemoteSampleRate;
                Recorders[tag].Recorder_Remote_B.intBitsPerSample = Sources_Right[tag].intRemoteBit_wav;
                Recorders[tag].Recorder_Remote_B.intBitRate_MPEG = Sources_Right[tag].intRemoteBitsPerSample_MPEG;

                string strPath = strFolderPath + "\\~" + START + "." + Sources_Right[tag].RemoteSaveExtension;
                Recorders[tag].Recorder_Remote_B.strFilePath = strPath;
                Recorders[tag].Recorder_Remote_B.strFolderPath = strFolderPath;

                Recorders[tag].Recorder_Remote_B.TimeStamp_Record = DateTime.Now;
                Recorders[tag].dual_mono_mode = dualMonoMode;
                Recorders[tag].Recorder_Remote_B.channel_mode = Sources_Right[tag].ChannelMode_Remote;

                _output = recordService_NAudio.Record(Recorders[tag], tag, RECORD_TYPE.Remote, false);
            }
            else
            {
                if (!Sources[tag].SourceEnabled || !Sources[tag].RemoteEnabled) return ERROR.SOURCE_NOT_ENABLED; //Source is disabled

                strFolderPath = Bins[Sources[tag].RemoteBinNumber + 4].Location + "\\" +
                    Sources[tag].SourceName + "\\" + Month_Day;

                if (createFolderService.CreateFolder(strFolderPath) != "") return ERROR.IO_CREATE_FOLDER_ERROR;

                string START = DateTime.Now.ToString("HH_mm_ss_fff");
                Recorders[tag].Recorder_Remote_A.strFileName = "~" + START + "." + Sources[tag].RemoteSaveExtension;

                Recorders[tag].Recorder_Remote_A.strFileExtension = Sources[tag].RemoteSaveExtension;
                Recorders[tag].Recorder_Remote_A.intSampleRate = Sources[tag].intRemoteSampleRate;
                Recorders[tag].Recorder_Remote_A.intBitsPerSample = Sources[tag].intRemoteBit_wav;
                Recorders[tag].Recorder_Remote_A.intBitRate_MPEG = Sources[tag].intRemoteBitsPerSample_MPEG;

                // This branch sets the mode before the path fields, unlike the right-hand branch.
                // Either way, all fields are set before Record.
                Recorders[tag].dual_mono_mode = dualMonoMode;
                Recorders[tag].Recorder_Remote_A.channel_mode = Sources[tag].ChannelMode_Remote;

                string strPath = strFolderPath + "\\~" + START + "." + Sources[tag].RemoteSaveExtension;
                Recorders[tag].Recorder_Remote_A.strFilePath = strPath;
                Recorders[tag].Recorder_Remote_A.strFolderPath = strFolderPath;

                Recorders[tag].Recorder_Remote_A.TimeStamp_Record = DateTime.Now;
                _output = recordService_NAudio.Record(Recorders[tag], tag, RECORD_TYPE.Remote, false);
            }
            return _output;
        }

        /// <summary>
        /// channelMode is unused here too. Segment info is written from the A or B remote recorder
        /// unless the stop returns a positive value.
        /// </summary>
        private void StopRecording_Remote(int tag, DUAL_MONO_MODE dualMonoMode, CHANNEL_MODE channelMode)
        {
            int intError = 0;

            if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
                intError = recordService_NAudio.Stop_B(Recorders[tag], RECORD_TYPE.Remote, tag);
            else
                intError = recordService_NAudio.Stop_A(Recorders[tag], RECORD_TYPE.Remote, tag);

            if (intError > 0) return;

            if (dualMonoMode == DUAL_MONO_MODE.DUAL_MONO_RIGHT)
            {
                segmentInfoService.CreateSegmentInfo(Recorders[tag].Recorder_Remote_B);
            }
            else
            {
                segmentInfoService.CreateSegmentInfo(Recorders[tag].Recorder_Remote_A);
            }
        }
        #endregion

        /// <summary>
        /// Replaces every helper service and every collection except Bins. The old
        /// NAudioRecordService's recordings are stopped (both sets), its captures shut
        /// down, and a fresh one takes over, monitoring the new recorders as the constructor does.
        /// </summary>
        public void UpdateRecordControlService(
            ObservableCollection<Source> sources,
            ObservableCollection<Source> sources_Right,
            ObservableCollection<Recorder> recorders,
            ObservableCollection<Fader> faders,
            ObservableCollection<RecordButtonParam> recordButtonParams,
            ObservableCollection<RecordButtonParam> recordButtonParams_Right)
        {
            // The stops and shutdowns go through the old record service before it is replaced.
            // Capture ids i and i + 100 match the ids OnStopAllRecordingMessageReceived shuts down
            // for the left and right sides.
            for (int i = 0; i < Recorders.Count; i++)
            {
                recordService_NAudio.Stop_B(Recorders[i], RECORD_TYPE.Log, i);
                recordService_NAudio.Stop_B(Recorders[i], RECORD_TYPE.Remote, i);
                recordService_NAudio.ShutdownRecorder(i);
                recordService_NAudio.ShutdownRecorder(i + 100);
            }
            recordService_NAudio = new NAudioRecordService();

            createFolderService = new CreateFolderService();
            segmentInfoService = new SegmentInfoService();
            fileService = new FileService();
            getNextRecordService = new GetNextRecordService();

            Sources = sources;
            Sources_Right = sources_Right;

            // Sources and Sources_Right must be assigned first, and the new lists must hold at
            // least the configured number of sources.
            Sources_All = CombineSources(Sources, Sources_Right);

            Recorders = recorders;
            Faders = faders;
            RecordButtonParams = recordButtonParams;
            RecordButtonParams_Right = recordButtonParams_Right;

            recordService_NAudio.StartRecordMonitor(recorders);
        }

        /// <summary>
        /// Only Remote maps to RemoteRecordStateChanged; Log, Manual and Log_NewSegment all log as
        /// LogRecordStateChanged. Details joins the two enum descriptions with a space.
        /// </summary>
        private void SendEventLoggingMessage_RecordStateChanged(int sourceNumber, string sourceNumberAndName, RECORD_TYPE recordType, RECORD_ACTION recordAction)
        {
            EventReportItem newEvent = new EventReportItem()
            {
                TimeStamp = DateTime.Now,
                Type = REPORT_TYPE.REPORT_EVENT,
                Event = recordType == RECORD_TYPE.Remote ? EW.Enums.EVENT.RemoteRecordStateChanged : EW.Enums.EVENT.LogRecordStateChanged,
                SourceNumber = sourceNumber,
                SourceName = sourceNumberAndName,
                Details = EW.Enums.GetEnumDescription(recordType) + " " + EW.Enums.GetEnumDescription(recordAction),
                RecordType = recordType,
                RecordAction = recordAction
            };

            EventLoggingMessage loggingMessage = new EventLoggingMessage(newEvent);
            Messenger.Default.Send<EventLoggingMessage>(loggingMessage);
        }

        #region Faders
        /// <summary>
        /// The first fader message after construction or a view update is dropped. A tag above 99
        /// (a right-hand panel) sets the recorder it shares, tag - 100. Any exception from
        /// SetVolume, such as an out-of-range Tag, is written to the console and swallowed, and
        /// OnStartup is cleared either way.
        /// </summary>
        private void OnFaderLevelChanged(FaderLevelChangedMessage obj)
        {
            try
            {
                if (!OnStartup)
                    recordService_NAudio.SetVolume(Recorders[obj.Tag > 99 ? obj.Tag - 100 : obj.Tag], (float)obj.Value, obj.Channel);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
            }
            OnStartup = false;
        }
        #endregion
        private void OnMessageReceived_ChangeRenderDeviceParameters(ChangeRenderDeviceParametersMessage obj)
        {
            recordService_NAudio.ChangeRenderDeviceParameters(obj);
        }
        /// <summary>
        /// Only references are swapped: unlike UpdateRecordControlService, the current NAudio
        /// service, its monitor and the helper services stay. Sources and Sources_Right are
        /// assigned before CombineSources reads them.
        /// </summary>
        private void OnMessageReceived_UpdateView(UpdateViewMessage obj)
        {
            OnStartup = true;
            IRackService recordPlayerService = SimpleIoc.Default.GetInstance<IRackService>();

            Sources = recordPlayerService.GetSources();
            Sources_Right = recordPlayerService.GetSources_Right();
            Sources_All = CombineSources(Sources, Sources_Right);
            Recorders = recordPlayerService.GetRecorders();
            Bins = recordPlayerService.GetBins();
            Faders = recordPlayerService.GetFaders();
            RecordButtonParams = recordPlayerService.GetRecordButtonParams();
            RecordButtonParams_Right = recordPlayerService.GetRecordButtonParams_Right();
        }

        #region Update Settings
        private void OnMessageReceived_ChangeRenderDeviceVolume(ChangeRenderDeviceVolumeMessage obj)
        {
            // Passes the device id string and the value straight to the current record service.
            recordService_NAudio.SetVolume_Render(obj.MMDeviceIDString, obj.Value);
        }

        private void OnMessageReceived_AppSettingsUpdateAvailable(AppSettings_UpdateAvailableMessage obj)
        {
            // Reapplies the record buffer size on the current record service each time app
            // settings change.
            recordService_NAudio.SetRecordSizeBuffer();
        }
        #endregion
    }
}
