/*
 * Holds outgoing mail settings: server, user name, password, sender, test recipient, SSL flag and
 * port. The constructor sets SSL on and port 587. Only SMTPServerName raises a change
 * notification, so views bound to the other properties are not told when those values change.
 */
using GalaSoft.MvvmLight;
using System;

namespace Model
{
    public class SMTPConfig : ObservableObject
    {
        private String smtpServerName = "smtp.server.com"; 

        public SMTPConfig()
        {
            SMTPServerName = "smtp.server.com";
            Username = "";
            Password = "";
            Sender = "RecorderServer@recorder.example";
            TestRecipient = "RecorderServer@recorder.example";
            EnableSSL = true;
            Port = 587;
        }

        public String SMTPServerName 
        {
            get
            {
                return smtpServerName;
            }
            set
            {
                smtpServerName = value;
                RaisePropertyChanged(() => SMTPServerName);
            }
        }
        public String Username { get; set; }
        public String Password { get; set; }
        public String Sender { get; set; }
        public String TestRecipient { get; set; }
        public Boolean EnableSSL { get; set; }
        public Int32 Port { get; set; }
    }
}
