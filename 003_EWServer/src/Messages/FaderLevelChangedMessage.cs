/*
 * Carries a fader change: an integer tag, a native handle or pointer held as an IntPtr, a channel
 * number and a level value, all set once by the constructor.
 */
using System;

namespace EW_Server.Messages
{
    class FaderLevelChangedMessage
    {
        public FaderLevelChangedMessage(int tag, IntPtr volumeControl, int channel, double value)
        {
            this.Tag = tag;
            this.VolumeControl = volumeControl;
            this.Channel = channel;
            this.Value = value;
        }

        public int Tag { get; private set; }
        public IntPtr VolumeControl { get; private set; }
        public int Channel { get; private set; }
        public double Value { get; private set; }
    }
}
