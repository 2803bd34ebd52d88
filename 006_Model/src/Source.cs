using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Model.Services;

using static EW.Enums;

namespace Model
{
    /// <summary>
    /// One record source with its log and remote settings. Ids 0 and up are left sources, 100 and
    /// up their right partners. Saved as XML; read from an older .dat file by BinaryFormatter.
    /// Only the settings the log setup dialog writes without re-raising the source notify.
    /// </summary>
    [Serializable]
    public class Source : INotifyPropertyChanged
    {
        private int offset;
        private int logSaveFor;
        private int sdThreshold;
        private int sdDelay;
        private string logArchivePath;

        /// <summary>
        /// A blank source: not existing, disabled, stereo, WAV at 44.1 kHz/16 bit, hourly files.
        /// </summary>
        public Source()
        {
            SourceID = 0;
            SourceName = "";
            SourceName_RightPartner = "";
            SourceExists = false;
            SourceEnabled = false;
            LogEnabled = false;
            RemoteEnabled = false;
            EWLiveEnabled = false;
            blnSDEnabled = false;
            blnScheduleREnabled = false;
            ModeSelector = 0;
            DualMonoMode = DUAL_MONO_MODE.DUAL_MONO_NONE;
            ChannelMode_Log = CHANNEL_MODE.STEREO;
            ChannelMode_Remote = CHANNEL_MODE.STEREO;
            // The interval must not be zero: the next record time is found by adding it.
            intRecordInterval = 60;
            Offset = 0;
            LogOnStartup = false;
            LogBinNumber = 0;
            RemoteBinNumber = 0;
            LogFileType = 0;
            RemoteFileType = 0;
            intLogSampleRate = 44100;
            intRemoteSampleRate = 44100;
            intLogBit_wav = 16;
            intRemoteBit_wav = 16;
            intLogBitsPerSample_MPEG = 128000;
            intRemoteBitsPerSample_MPEG = 128000;
            LogSaveFor = 30;
            RemoteSaveFor = 30;
            LogArchivePath = "";
            RemoteArchivePath = "";
            ArchiveTask_Log = ARCHIVE_TASK.DoNothing;
            ArchiveTask_Remote = ARCHIVE_TASK.DoNothing;
            SDThreshold = -50;
            SDDelay = 30;
            StartDelay = 0;
            StopDelay = 0;
            GPIOStartInput = 0;
            GPIOStopInput = 0;
            NotificationRelay = 0;
            NotificationRelay2 = 0;
            strIODevice = "";
            intIODeviceIndex = -1;
            FaderLock = false;
            Comment = "";
            dtNextRecord = DateTime.Now.AddYears(100);
            dtNextRecord_overlap = DateTime.Now.AddYears(100);
            RemoteDelayQueue_Start = new List<DateTime>();
            RemoteDelayQueue_Stop = new List<DateTime>();
        }

        /// <summary>
        /// The default source for an id, named "Source 3" for id 2 and "Source 3R" for id 102.
        /// </summary>
        public Source(int sourceID) : this()
        {
            SourceID = sourceID;
            SourceName = "Source " + SourceNumber;
        }

        /// <summary>
        /// An independent copy: the delay queues are new lists, so editing the copy leaves the
        /// source untouched.
        /// </summary>
        public Source(Source source)
        {
            SourceID = source.SourceID;
            SourceName = source.SourceName;
            SourceName_RightPartner = source.SourceName_RightPartner;
            SourceExists = source.SourceExists;
            SourceEnabled = source.SourceEnabled;
            LogEnabled = source.LogEnabled;
            RemoteEnabled = source.RemoteEnabled;
            EWLiveEnabled = source.EWLiveEnabled;
            blnSDEnabled = source.blnSDEnabled;
            blnScheduleREnabled = source.blnScheduleREnabled;
            ModeSelector = source.ModeSelector;
            DualMonoMode = source.DualMonoMode;
            ChannelMode_Log = source.ChannelMode_Log;
            ChannelMode_Remote = source.ChannelMode_Remote;
            intRecordInterval = source.intRecordInterval;
            Offset = source.Offset;
            LogOnStartup = source.LogOnStartup;
            LogBinNumber = source.LogBinNumber;
            RemoteBinNumber = source.RemoteBinNumber;
            LogFileType = source.LogFileType;
            RemoteFileType = source.RemoteFileType;
            intLogSampleRate = source.intLogSampleRate;
            intRemoteSampleRate = source.intRemoteSampleRate;
            intLogBit_wav = source.intLogBit_wav;
            intRemoteBit_wav = source.intRemoteBit_wav;
            intLogBitsPerSample_MPEG = source.intLogBitsPerSample_MPEG;
            intRemoteBitsPerSample_MPEG = source.intRemoteBitsPerSample_MPEG;
            LogSaveFor = source.LogSaveFor;
            RemoteSaveFor = source.RemoteSaveFor;
            LogArchivePath = source.LogArchivePath;
            RemoteArchivePath = source.RemoteArchivePath;
            ArchiveTask_Log = source.ArchiveTask_Log;
            ArchiveTask_Remote = source.ArchiveTask_Remote;
            SDThreshold = source.SDThreshold;
            SDDelay = source.SDDelay;
            StartDelay = source.StartDelay;
            StopDelay = source.StopDelay;
            GPIOStartInput = source.GPIOStartInput;
            GPIOStopInput = source.GPIOStopInput;
            NotificationRelay = source.NotificationRelay;
            NotificationRelay2 = source.NotificationRelay2;
            strIODevice = source.strIODevice;
            intIODeviceIndex = source.intIODeviceIndex;
            FaderLock = source.FaderLock;
            Comment = source.Comment;
            dtNextRecord = source.dtNextRecord;
            dtNextRecord_overlap = source.dtNextRecord_overlap;
            RemoteDelayQueue_Start = new List<DateTime>(source.RemoteDelayQueue_Start);
            RemoteDelayQueue_Stop = new List<DateTime>(source.RemoteDelayQueue_Stop);
        }

        public int SourceID { get; set; }
        public string SourceName { get; set; }
        public string SourceName_RightPartner { get; set; }

        /// <summary>
        /// The number shown to users: "3" for id 2, "3R" for id 102.
        /// </summary>
        private string SourceNumber
        {
            get { return SourceID > 99 ? (SourceID - 99).ToString() + "R" : (SourceID + 1).ToString(); }
        }

        /// <summary>
        /// For titles and logs, for example "3R - Studio B".
        /// </summary>
        public string SourceNumberAndName
        {
            get { return SourceNumber + " - " + SourceName; }
        }

        public bool SourceExists { get; set; }
        public bool SourceEnabled { get; set; }
        public bool LogEnabled { get; set; }
        public bool RemoteEnabled { get; set; }
        public bool EWLiveEnabled { get; set; }
        public bool blnSDEnabled { get; set; }
        public bool blnScheduleREnabled { get; set; }

        /// <summary>
        /// 0 Standard, 1 Overlap, 2 Dual Mono.
        /// </summary>
        public int ModeSelector { get; set; }

        /// <summary>
        /// Overlap mode starts a new file every half interval.
        /// </summary>
        public bool blnOverlap
        {
            get { return ModeSelector == 1; }
        }

        public DUAL_MONO_MODE DualMonoMode { get; set; }
        public CHANNEL_MODE ChannelMode_Log { get; set; }
        public CHANNEL_MODE ChannelMode_Remote { get; set; }

        /// <summary>
        /// Minutes between log files.
        /// </summary>
        public int intRecordInterval { get; set; }

        /// <summary>
        /// Minutes past the hour of the first log file.
        /// </summary>
        public int Offset
        {
            get { return offset; }
            set
            {
                offset = value;
                this.RaisePropertyChanged("Offset");
            }
        }

        public bool LogOnStartup { get; set; }
        public int LogBinNumber { get; set; }
        public int RemoteBinNumber { get; set; }

        /// <summary>
        /// The file type's option ID (ParameterService.GetFileTypes: 0 WAV, 1 MP3, 2 AAC, 3 OGG).
        /// </summary>
        public int LogFileType { get; set; }
        public int RemoteFileType { get; set; }

        /// <summary>
        /// The extension without a dot, from the file type: "wav", "mp3", "aac" or "ogg".
        /// </summary>
        public string LogSaveExtension
        {
            get { return new ParameterService().GetFileType(LogFileType); }
        }

        public string RemoteSaveExtension
        {
            get { return new ParameterService().GetFileType(RemoteFileType); }
        }

        public int intLogSampleRate { get; set; }
        public int intRemoteSampleRate { get; set; }
        public int intLogBit_wav { get; set; }
        public int intRemoteBit_wav { get; set; }

        /// <summary>
        /// The MPEG bit rate in bits per second, despite the name.
        /// </summary>
        public int intLogBitsPerSample_MPEG { get; set; }
        public int intRemoteBitsPerSample_MPEG { get; set; }

        /// <summary>
        /// Days the log files are kept.
        /// </summary>
        public int LogSaveFor
        {
            get { return logSaveFor; }
            set
            {
                logSaveFor = value;
                this.RaisePropertyChanged("LogSaveFor");
            }
        }
        public int RemoteSaveFor { get; set; }

        /// <summary>
        /// "" means no archive.
        /// </summary>
        public string LogArchivePath
        {
            get { return logArchivePath; }
            set
            {
                logArchivePath = value;
                this.RaisePropertyChanged("LogArchivePath");
            }
        }
        public string RemoteArchivePath { get; set; }
        public ARCHIVE_TASK ArchiveTask_Log { get; set; }
        public ARCHIVE_TASK ArchiveTask_Remote { get; set; }

        /// <summary>
        /// Silence threshold in dB.
        /// </summary>
        public int SDThreshold
        {
            get { return sdThreshold; }
            set
            {
                sdThreshold = value;
                this.RaisePropertyChanged("SDThreshold");
            }
        }

        /// <summary>
        /// Seconds of silence before the alarm.
        /// </summary>
        public int SDDelay
        {
            get { return sdDelay; }
            set
            {
                sdDelay = value;
                this.RaisePropertyChanged("SDDelay");
            }
        }

        public double StartDelay { get; set; }
        public double StopDelay { get; set; }
        public int GPIOStartInput { get; set; }
        public int GPIOStopInput { get; set; }
        public int NotificationRelay { get; set; }
        public int NotificationRelay2 { get; set; }
        public string strIODevice { get; set; }
        public int intIODeviceIndex { get; set; }
        public bool FaderLock { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Run-time state, set again when the sources are loaded.
        /// </summary>
        public DateTime dtNextRecord { get; set; }
        public DateTime dtNextRecord_overlap { get; set; }

        /// <summary>
        /// Due times of delayed remote starts and stops; run-time state, not saved.
        /// </summary>
        [XmlIgnore]
        public List<DateTime> RemoteDelayQueue_Start { get; set; }
        [XmlIgnore]
        public List<DateTime> RemoteDelayQueue_Stop { get; set; }

        #region Property Changed Event Notifier
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
