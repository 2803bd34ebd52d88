using System;
using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// Someone who is mailed, with the kinds of message they want and the sources whose silence
    /// alarms reach them. Strings default to "" because the repository writes them with
    /// BinaryWriter, which refuses null.
    /// </summary>
    public class MessageRecipient
    {
        public MessageRecipient()
        {
            // Ticks give each new recipient its own ID, as for scheduled events.
            ID = DateTime.Now.Ticks;
            RecipientName = "";
            EmailAddress = "";
            MessagingNumber = "";
            MessagingPreference = "";
            MessagingProvider = "";
            NotifyOn_SystemMessages_Warning = false;
            NotifyOn_SystemMessages_Alarm = false;
            NotifyOn_DiskMessages_Warning = false;
            NotifyOn_DiskMessages_Alarm = false;
            NotifyOn_SecurityMessages = false;
            SourceIDs = new List<int>();
        }

        public long ID { get; set; }
        public string RecipientName { get; set; }
        public string EmailAddress { get; set; }
        public string MessagingNumber { get; set; }
        public string MessagingPreference { get; set; }
        public string MessagingProvider { get; set; }
        public bool NotifyOn_SystemMessages_Warning { get; set; }
        public bool NotifyOn_SystemMessages_Alarm { get; set; }
        public bool NotifyOn_DiskMessages_Warning { get; set; }
        public bool NotifyOn_DiskMessages_Alarm { get; set; }
        public bool NotifyOn_SecurityMessages { get; set; }

        /// <summary>
        /// Sources 0 and up are left, 100 and up right.
        /// </summary>
        public List<int> SourceIDs { get; set; }
    }
}
