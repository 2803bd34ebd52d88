/*
 * Wraps one SMTP configuration object, set once by the constructor, for receivers to apply.
 */
using Model;

namespace EW_Server.Messages
{
    public class UpdateSMTPConfigMessage
    {
        public UpdateSMTPConfigMessage(SMTPConfig smtpConfig)
        {
            this.SMTPConfig = smtpConfig;
        }

        public SMTPConfig SMTPConfig { get; private set; }
    }
}
