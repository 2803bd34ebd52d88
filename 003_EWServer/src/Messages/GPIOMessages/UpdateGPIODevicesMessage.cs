/*
 * Pairs one GPIO device with an Update flag. Only the constructor writes either value, so
 * receivers see what was sent.
 */
using Model;

namespace EW_Server.Messages.GPIOMessages
{
    class UpdateGPIODevicesMessage
    {
        public UpdateGPIODevicesMessage(GPIO gpioDevice, bool update)
        {
            GPIODevice = gpioDevice;
            Update = update;
        }

        public GPIO GPIODevice { get; private set; }

        public bool Update { get; private set; }
    }
}
