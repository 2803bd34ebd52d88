/*
 * Sent with true by RackService.SetMessageRecipients through Messenger.Default after the recipient
 * list is replaced.
 */
namespace EW_Server.Messages.IOCMessages
{
    public class MessageRecipients_UpdateAvailableMessage
    {
        public MessageRecipients_UpdateAvailableMessage(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }
}
