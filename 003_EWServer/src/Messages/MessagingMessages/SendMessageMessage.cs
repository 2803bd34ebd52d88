/*
 * Wraps a single MessageItem in a message whose property only the constructor sets.
 */
using Model;

namespace EW_Server.Messages.MessagingMessages
{
    public class SendMessageMessage
    {
        public SendMessageMessage(MessageItem messageItem)
        {
            MessageItem = messageItem;
        }

        public MessageItem MessageItem { get; private set; }
    }
}
