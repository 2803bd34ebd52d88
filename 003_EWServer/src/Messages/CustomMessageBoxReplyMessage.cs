/*
 * Pairs a message string with a proceed flag, both set once by the constructor and read-only to
 * receivers.
 */
namespace EW_Server.Messages
{
    class CustomMessageBoxReplyMessage
    {
        public CustomMessageBoxReplyMessage(string message, bool proceed)
        {
            Message = message;
            Proceed = proceed;
        }

        public string Message { get; private set; }
        public bool Proceed { get; private set; }
    }
}
