/*
 * Sent with true by RackService.SetRemoteCommands through Messenger.Default after the command
 * collection is replaced.
 */
namespace EW_Server.Messages.IOCMessages
{
    class RemoteCommands_UpdateAvailableMessage
    {
        public RemoteCommands_UpdateAvailableMessage(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }
}
