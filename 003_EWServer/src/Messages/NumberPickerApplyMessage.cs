/*
 * Carries an integer value tagged with a sender name and a parameter name; the constructor sets
 * all three once.
 */
namespace EW_Server.Messages
{
    class NumberPickerApplyMessage
    {
        public NumberPickerApplyMessage(string senderName, string parameter, int value)
        {
            this.SenderName = senderName;
            this.Parameter = parameter;
            this.Value = value;
        }

        public string SenderName { get; private set; }

        public string Parameter { get; private set; }

        public int Value { get; private set; }
    }
}
