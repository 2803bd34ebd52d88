/*
 * Pairs a device ID string with a double volume value. No range is checked here, so any double
 * passes through.
 */
namespace EW_Server.Messages.RecordMessages
{
    public class ChangeRenderDeviceVolumeMessage
    {
        public ChangeRenderDeviceVolumeMessage(string mmDeviceIDString, double value)
        {
            MMDeviceIDString = mmDeviceIDString;
            Value = value;
        }

        public string MMDeviceIDString { get; private set; }

        public double Value { get; private set; }
    }
}
