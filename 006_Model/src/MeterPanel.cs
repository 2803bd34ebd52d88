namespace Model
{
    /// <summary>
    /// The meter view of one source and its right partner, with the record buttons of both.
    /// </summary>
    public class MeterPanel
    {
        public MeterPanel()
        {
        }

        public Source Source { get; set; }
        public Source Source_R { get; set; }
        public Meter Meter { get; set; }
        public RecordButtonParam RecordButtonParam { get; set; }
        public RecordButtonParam RecordButtonParam_Right { get; set; }
    }
}
