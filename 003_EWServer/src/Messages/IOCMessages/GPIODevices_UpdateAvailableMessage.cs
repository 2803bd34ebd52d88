/*
 * Sent with true by RackService.SetGPIODevices through Messenger.Default after the GPIO collection
 * is replaced.
 */
namespace EW_Server.Messages.IOCMessages
{
    public class GPIODevices_UpdateAvailableMessage
    {
        public GPIODevices_UpdateAvailableMessage(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }
}
