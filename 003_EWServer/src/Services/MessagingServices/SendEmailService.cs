/*
 * Sends notification emails over SMTP and picks each message's recipients from its type and each
 * recipient's subscription settings. The SMTP settings and the recipient list are cached in
 * fields. They are loaded from the IRackService at construction and replaced when the matching
 * update message arrives on the MvvmLight default Messenger. A SendMessageMessage or a call to
 * SendEmail starts a background task that builds and sends one mail, and failures are only written
 * to the console. A separate static method sends a test mail with given settings and reports the
 * result in message boxes.
 */
using EW_Server.Messages.MessagingMessages;
using System.Collections.Generic;
using Model;
using GalaSoft.MvvmLight.Messaging;
using System.Threading.Tasks;
using System;
using System.Net.Mail;
using System.Net;
using EW;
using static EW.Enums;
using EW_Server.Messages.IOCMessages;
using GalaSoft.MvvmLight.Ioc;
using EW_Server.IOC;
using System.Windows;

namespace EW_Server.Services.MessagingServices
{
    public class SendEmailService
    {
        /// <summary>
        /// Replaced whole on construction and on each SMTPConfig update message; every send reads
        /// whatever value is current when its task runs.
        /// </summary>
        private SMTPConfig SMTPConfig = new SMTPConfig();
        /// <summary>
        /// Each entry's SourceIDs and NotifyOn flags decide whether it receives a given message.
        /// </summary>
        private List<MessageRecipient> MessageRecipients = new List<MessageRecipient>();

        public SendEmailService()
        {
            Messenger.Default.Register<SendMessageMessage>(this, OnMessageRecieved_SendMessage);
            Messenger.Default.Register<SMTPConfig_UpdateAvailableMessage>(this, OnMessageRecieved_SMTPConfigUpdateAvailable);
            Messenger.Default.Register<MessageRecipients_UpdateAvailableMessage>(this, OnMessageRecieved_MessageRecipientsUpdateAvailable);
            // Requires IRackService to be resolvable from SimpleIoc when this service is
            // constructed.
            Initialize();
        }

        /// <summary>
        /// The message is only a signal; its content is ignored and the full config is fetched
        /// again from the rack service.
        /// </summary>
        private void OnMessageRecieved_SMTPConfigUpdateAvailable(SMTPConfig_UpdateAvailableMessage msg)
        {
            IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>(); //Get the Rack Service
            SMTPConfig = _rackService.GetSMTPConfig();
        }

        private void OnMessageRecieved_MessageRecipientsUpdateAvailable(MessageRecipients_UpdateAvailableMessage msg)
        {
            IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>(); //Get the Rack Service
            MessageRecipients = _rackService.GetMessageRecipients();
        }

        private void Initialize()
        {
            IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>(); //Get the Rack Service
            SMTPConfig = _rackService.GetSMTPConfig();
            MessageRecipients = _rackService.GetMessageRecipients();
        }

        private void OnMessageRecieved_SendMessage(SendMessageMessage message)
        {
            // Starts the send on the thread pool and returns at once, so the sender of the message
            // neither waits nor learns the outcome.
            Task.Factory.StartNew(() => SendEmailTask(message.MessageItem));            
        }

        public void SendEmail(MessageItem message)
        {            
             // Same fire-and-forget path as the messenger handler, for callers holding a direct
             // reference.
             Task.Factory.StartNew(() => SendEmailTask(message));            
        }

        /// <summary>
        /// Source messages go to recipients whose SourceIDs contain the message's SourceID. Other
        /// messages go to every recipient with a matching flag: system warning, system alarm, disk
        /// warning, disk alarm, security.
        /// </summary>
        private void SendEmailTask(MessageItem message)
        {
            try
            {                
                MailMessage mail = new MailMessage();
                // Server name and sender come from the cached config at the time the task runs,
                // not when it was queued.
                SmtpClient SmtpServer = new SmtpClient(SMTPConfig.SMTPServerName);

                mail.From = new MailAddress(SMTPConfig.Sender);                

                //Determine the recipient(s)

                foreach (MessageRecipient messageRecipient in MessageRecipients)
                {                
                    //Add the recipient for source related messages
                    if(message.MessageType == MESSAGING_TYPE.SILENCE || message.MessageType == MESSAGING_TYPE.SILENCE_CLEARED)
                    {
                        // For example, a recipient listing SourceIDs 3 and 5 gets a SILENCE
                        // message for SourceID 5 but none for SourceID 4.
                        foreach(int sourceID in messageRecipient.SourceIDs)
                            if (sourceID == message.SourceID)
                            {
                                mail.To.Add(messageRecipient.EmailAddress);                                
                            }                        
                    }
                    else if(messageRecipient.NotifyOn_SystemMessages_Warning)
                    {
                        // SYSTEM_SHUTDOWN reaches both system warning and system alarm subscribers,
                        // each once.
                        if(message.MessageType == MESSAGING_TYPE.SYSTEM_LICENSE_WARNING || message.MessageType == MESSAGING_TYPE.SYSTEM_SHUTDOWN)
                            mail.To.Add(messageRecipient.EmailAddress);
                        
                    }
                    // These blocks run for every recipient whatever the branch above chose. Each
                    // tests message types no other block adds, apart from the guarded
                    // SYSTEM_SHUTDOWN, so a non-silence message adds a recipient at most once.
                    if (messageRecipient.NotifyOn_SystemMessages_Alarm)
                    {
                        if (message.MessageType == MESSAGING_TYPE.SYSTEM_LICENSE_ALARM || (message.MessageType == MESSAGING_TYPE.SYSTEM_SHUTDOWN && !messageRecipient.NotifyOn_SystemMessages_Warning))
                            mail.To.Add(messageRecipient.EmailAddress);

                    }
                    if (messageRecipient.NotifyOn_DiskMessages_Warning)
                    {
                        if (message.MessageType == MESSAGING_TYPE.SYSTEM_DISK_FULL_WARNING)
                            mail.To.Add(messageRecipient.EmailAddress);

                    }
                    if (messageRecipient.NotifyOn_DiskMessages_Alarm)
                    {
                        if (message.MessageType == MESSAGING_TYPE.SYSTEM_DISK_FULL_ALARM)
                            mail.To.Add(messageRecipient.EmailAddress);

                    }
                    if (messageRecipient.NotifyOn_SecurityMessages)
                    {
                        if (message.MessageType == MESSAGING_TYPE.SECURITY_LOGIN_FAILURE || message.MessageType == MESSAGING_TYPE.SECURITY_LOGIN_SUCCESS)
                            mail.To.Add(messageRecipient.EmailAddress);                        
                    }
                    else
                    {

                    }
                }

                // With no matching recipient the method ends here, without contacting the server
                // or logging anything.
                if (mail.To.Count == 0)
                    return;

                mail.Subject = message.Subject;
                mail.Body = message.Message;                

                // Port, credentials and SSL are applied just before sending. Any exception in this
                // method, for example from an invalid address, ends in the catch below and is only
                // printed.
                SmtpServer.Port = SMTPConfig.Port;
                SmtpServer.Credentials = new NetworkCredential(SMTPConfig.Username, SMTPConfig.Password);
                SmtpServer.EnableSsl = SMTPConfig.EnableSSL;

                SmtpServer.Send(mail);
                Console.WriteLine("Mail Sent");
            }
            catch (Exception e)
            {
                Console.WriteLine("Mail error: " + e.ToString());
            }
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and ignores the cached fields. It uses the
        /// passed settings, takes the sender from the message rather than the config, and mails
        /// only smtpConfig.TestRecipient.
        /// </summary>
        public static void SendTestEmail(SMTPConfig smtpConfig, MessageItem message)
        {
            try
            {
                MailMessage mail = new MailMessage();
                SmtpClient SmtpServer = new SmtpClient(smtpConfig.SMTPServerName);

                mail.From = new MailAddress(message.Sender);
                mail.To.Add(smtpConfig.TestRecipient);
                mail.Subject = message.Subject;
                mail.Body = message.Message;

                SmtpServer.Port = smtpConfig.Port;
                SmtpServer.Credentials = new NetworkCredential(smtpConfig.Username, smtpConfig.Password);
                SmtpServer.EnableSsl = smtpConfig.EnableSSL;

                try
                {
                    // A send failure shows the exception's short message and returns before the
                    // success box.
                    SmtpServer.Send(mail);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "Error sending test email");
                    return;
                }


                MessageBox.Show("Test email sent");
            }
            catch (Exception e)
            {
                // Failures before sending, such as a malformed address rejected by MailAddress,
                // show the full exception text.
                MessageBox.Show(e.ToString());
            }
        }
    }
}
