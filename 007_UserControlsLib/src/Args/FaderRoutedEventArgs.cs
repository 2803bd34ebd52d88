using System;
using System.Windows;

namespace UserControlsLib.Args
{
    /// <summary>
    /// Raised by Fader_Vertical on every change: which fader (Tag, Channel), its volume handle and
    /// the new value. All values are set once by the constructor.
    /// </summary>
    public class FaderRoutedEventArgs : RoutedEventArgs
    {
        public FaderRoutedEventArgs(RoutedEvent routedEvent, int tag, IntPtr volumeControl, int channel, double value)
            : base(routedEvent)
        {
            Tag = tag;
            VolumeControl = volumeControl;
            Channel = channel;
            Value = value;
        }

        public int Tag { get; private set; }

        public IntPtr VolumeControl { get; private set; }

        public int Channel { get; private set; }

        public double Value { get; private set; }
    }
}
