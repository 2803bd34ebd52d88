namespace Model
{
    /// <summary>
    /// What one source's record buttons show: which record types are available and which are
    /// recording. Nothing is available or on until the record services say so.
    /// </summary>
    public class RecordButtonParam
    {
        public RecordButtonParam()
        {
        }

        public bool IsAvailable_Log { get; set; }
        public bool IsAvailable_Manual { get; set; }
        public bool IsAvailable_Remote { get; set; }
        public bool IsAvailable_Scheduled { get; set; }
        public bool IsOn_Log { get; set; }
        public bool IsOn_Manual { get; set; }
        public bool IsOn_Remote { get; set; }
    }
}
