using System.Windows;

namespace CustomControlsLib
{
    /// <summary>
    /// Raised by RecordButton's Click: the source (Tag), the kind of recording and the state asked
    /// for. All values are set once by the constructor.
    /// </summary>
    public class RecordRoutedEventArgs : RoutedEventArgs
    {
        public RecordRoutedEventArgs(RoutedEvent routedEvent, int tag, EW.Enums.RECORD_TYPE record_Type,
            EW.Enums.DUAL_MONO_MODE dualMonoMode, EW.Enums.CHANNEL_MODE channelMode,
            bool remoteDelay_Start, bool remoteDelay_Stop, bool state) : base(routedEvent)
        {
            Tag = tag;
            Record_Type = record_Type;
            DualMonoMode = dualMonoMode;
            ChannelMode = channelMode;
            RemoteDelay_Start = remoteDelay_Start;
            RemoteDelay_Stop = remoteDelay_Stop;
            State = state;
        }

        public int Tag { get; private set; }

        public EW.Enums.RECORD_TYPE Record_Type { get; private set; }

        public EW.Enums.DUAL_MONO_MODE DualMonoMode { get; private set; }

        public EW.Enums.CHANNEL_MODE ChannelMode { get; private set; }

        public bool RemoteDelay_Start { get; private set; }

        public bool RemoteDelay_Stop { get; private set; }

        public bool State { get; private set; }
    }
}
