namespace Model
{
    /// <summary>
    /// Everything one rack panel shows of a source; the panel's DataContext. Its values are set
    /// before the panel binds, so it raises no change notification.
    /// </summary>
    public class SourcePanel
    {
        public SourcePanel()
        {
            FaderLock = false;
            // Right-hand panels are given no range, so the defaults are the range itself.
            FaderMaximum = 1;
            FaderMinimum = 0;
            FaderChannel_Left = 0;
            FaderChannel_Right = 1;
        }

        public Source Source { get; set; }
        public Soundcard Soundcard { get; set; }
        public Recorder Recorder { get; set; }
        public Meter Meter { get; set; }
        public Fader Fader { get; set; }
        public RecordButtonParam RecordButtonParam { get; set; }
        public bool FaderLock { get; set; }
        public double FaderMaximum { get; set; }
        public double FaderMinimum { get; set; }

        /// <summary>
        /// The input channel each fader controls.
        /// </summary>
        public int FaderChannel_Left { get; set; }
        public int FaderChannel_Right { get; set; }
    }
}
