/*
 * Describes a number-picker request with a sender, a parameter, units, bounds, step sizes and a
 * starting value. The two constructors differ only in the starting value's type. The int
 * constructor fills Value and the double constructor fills dblValue, and whichever is not set
 * stays zero. A receiver has to know which constructor was used.
 */
namespace EW_Server.Messages
{
    class NumberPickerMessage
    {
        public NumberPickerMessage(string senderName, string parameter, string units, int min, int max, int largeChange, int smallChange, int value)   
        {
            this.SenderName = senderName;
            this.Parameter = parameter;
            this.Units = units;
            this.Min = min;
            this.Max = max;
            this.LargeChange = largeChange;
            this.SmallChange = smallChange;
            this.Value = value; 
        }

        /// <summary>
        /// Min, Max and both step sizes stay integers even when the value is a double, and nothing
        /// here checks that the value lies between Min and Max.
        /// </summary>
        public NumberPickerMessage(string senderName, string parameter, string units, int min, int max, int largeChange, int smallChange, double value)
        {
            this.SenderName = senderName;
            this.Parameter = parameter;
            this.Units = units;
            this.Min = min;
            this.Max = max;
            this.LargeChange = largeChange;
            this.SmallChange = smallChange;
            this.dblValue = value;
        }

        public string SenderName { get; private set; }

        public string Parameter { get; private set; }

        public string Units { get; private set; }

        public int Min { get; private set; }

        public int Max { get; private set; }

        public int LargeChange { get; private set; }

        public int SmallChange { get; private set; }

        public int Value { get; private set; }

        public double dblValue { get; private set; }
    }
}
