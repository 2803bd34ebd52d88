namespace Model
{
    /// <summary>
    /// The line-in levels of one source, left and right, from 0 to 1. The faders write the
    /// array's items back directly.
    /// </summary>
    public class Fader
    {
        public Fader()
        {
            Volume_Line_In = new double[2];
            LargeChange = 0.1;
        }

        public double[] Volume_Line_In { get; set; }
        public double LargeChange { get; set; }
    }
}
