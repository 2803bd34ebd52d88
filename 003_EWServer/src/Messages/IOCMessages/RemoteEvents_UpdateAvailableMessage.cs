/*
 * Sent with true by RackService.SetRemoteEvents through Messenger.Default after the event
 * collection is replaced.
 */
namespace EW_Server.Messages.IOCMessages
{
    class RemoteEvents_UpdateAvailableMessage
    {
        public RemoteEvents_UpdateAvailableMessage(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }
}
