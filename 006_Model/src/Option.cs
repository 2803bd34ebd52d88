namespace Model
{
    /// <summary>
    /// One choice of a setup list: the Name shown, the ID the code looks up, and the Value the
    /// list selects (a rate, a count or an enum value).
    /// </summary>
    public class Option
    {
        /// <summary>
        /// A choice whose value is its ID, such as "Yes" = 0 or a file type.
        /// </summary>
        public Option(string name, int id)
        {
            Name = name;
            ID = id;
            Value = id;
            Description = "";
        }

        /// <summary>
        /// A choice with its own value, such as "48KHz" = 48000, at position id.
        /// </summary>
        public Option(string name, int value, int id)
        {
            Name = name;
            ID = id;
            Value = value;
            Description = "";
        }

        /// <summary>
        /// A choice made from an enum member: its name, its description and its value.
        /// </summary>
        public Option(string name, int id, string description, int value)
        {
            Name = name;
            ID = id;
            Value = value;
            Description = description;
        }

        public string Name { get; set; }
        public int ID { get; set; }
        public int Value { get; set; }
        public string Description { get; set; }
    }
}
