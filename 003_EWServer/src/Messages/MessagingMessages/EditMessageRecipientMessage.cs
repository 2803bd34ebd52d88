/*
 * Carries one MessageRecipient as a read-only payload, and only the constructor assigns the
 * property.
 */
using Model;

namespace EW_Server.Messages.MessagingMessages
{
    class EditMessageRecipientMessage
    {
        public EditMessageRecipientMessage(MessageRecipient messageRecipient)
        {
            MessageRecipient = messageRecipient;
        }

        public MessageRecipient MessageRecipient { get; private set; }
    }
}
