using static EW.Enums;

namespace Model
{
    /// <summary>
    /// One mail message. Strings default to "" because the repository writes them with
    /// BinaryWriter, which refuses null. SourceID -1 ties the message to no source.
    /// </summary>
    public class MessageItem
    {
        public MessageItem()
        {
            ID = 0;
            MessageName = "";
            Message = "";
            Subject = "";
            Sender = "";
            MessageType = MESSAGING_TYPE.NONE;
            SourceID = -1;
        }

        /// <summary>
        /// A message of the given type whose name, subject and text are the type's description,
        /// for example "EchoWave Shutdown Warning".
        /// </summary>
        public MessageItem(MESSAGING_TYPE messageType) : this()
        {
            MessageType = messageType;
            MessageName = GetEnumDescription(messageType);
            Subject = MessageName;
            Message = MessageName;
        }

        /// <summary>
        /// A message about one source. The text ends with the source's number in brackets, for
        /// example "Silence Detected: Studio A (3)" for source id 2.
        /// </summary>
        public MessageItem(MESSAGING_TYPE messageType, string sourceName, int sourceID) : this(messageType)
        {
            Subject = MessageName + " - " + sourceName;
            Message = MessageName + ": " + sourceName + " (" + (sourceID + 1).ToString() + ")";
            SourceID = sourceID;
        }

        public int ID { get; set; }
        public string MessageName { get; set; }
        public string Message { get; set; }
        public string Subject { get; set; }
        public string Sender { get; set; }
        public MESSAGING_TYPE MessageType { get; set; }
        public int SourceID { get; set; }
    }
}
