/*
 * Sent with true by RackService.SetSMTPConfig through Messenger.Default after the SMTP
 * configuration is replaced.
 */
namespace EW_Server.Messages.IOCMessages
{
    public class SMTPConfig_UpdateAvailableMessage
    {
        public SMTPConfig_UpdateAvailableMessage(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }
}
