/*
 * Holds a title label, two message strings and an AutoClose flag as one read-only payload. The
 * strings are stored exactly as given, so null or empty values pass through unchanged.
 */
namespace EW_Server.Messages.RackMessages
{
    public class ServerLicenseMessage
    {
        public ServerLicenseMessage(string titleLabel, string message_1, string message_2, bool autoClose)
        {
            TitleLabel = titleLabel;
            Message_1 = message_1;
            Message_2 = message_2;
            AutoClose = autoClose;
        }

        public string TitleLabel { get; private set; }

        public string Message_1 { get; private set; }

        public string Message_2 { get; private set; }

        public bool AutoClose { get; private set; }
    }
}
