namespace Model
{
    /// <summary>
    /// The application's version and build, which every instance carries, and the number of
    /// licensed sources, which the rack sets after the licence check.
    /// </summary>
    public class AppConfig
    {
        public AppConfig()
        {
            // No earlier version or build number is recorded in the code; this is the first.
            Version = 1.0;
            Build = "1";
            NumSources = 0;
        }

        public double Version { get; set; }
        public string Build { get; set; }
        public int NumSources { get; set; }
    }
}
