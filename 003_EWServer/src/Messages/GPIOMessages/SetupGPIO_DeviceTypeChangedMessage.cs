/*
 * A signal payload with a single Update flag, set in the constructor and read-only afterwards.
 */
namespace EW_Server.Messages.GPIOMessages
{
    class SetupGPIO_DeviceTypeChangedMessage
    {
        public SetupGPIO_DeviceTypeChangedMessage(bool update)
        {
            Update = update;
        }

        public bool Update { get; private set; }
    }
}
