/*
 * Holds a device handle, an unsigned bit number and a bool state as a read-only payload set in the
 * constructor.
 */
namespace EW_Server.Messages.GPIOMessages
{
    public class SeaIO_SendRelayMessage
    {
        public SeaIO_SendRelayMessage(int hDevice, uint bitNumber, bool state)
        {
            HDevice = hDevice;
            BitNumber = bitNumber;
            State = state;
        }

        public int HDevice { get; private set; }

        public uint BitNumber { get; private set; }

        public bool State { get; private set; }
    }
}
