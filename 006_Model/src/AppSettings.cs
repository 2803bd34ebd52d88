using System;

namespace Model
{
    /// <summary>
    /// Application settings saved as Settings.xml. A missing or unreadable file gives these
    /// defaults. Plain properties: the settings view re-raises the whole object.
    /// </summary>
    [Serializable]
    public class AppSettings
    {
        public AppSettings()
        {
            // The daily job runs at 03:00, the hourly job at five past each hour.
            SystemDaily_Hour = 3;
            SystemDaily_Minute = 0;
            SystemHourly_Minute = 5;
            // Seconds of audio buffered before it is written, as the capture's own default.
            RecordBufferSize = .1;
        }

        public int SystemDaily_Hour { get; set; }
        public int SystemDaily_Minute { get; set; }
        public int SystemHourly_Minute { get; set; }
        public double RecordBufferSize { get; set; }
    }
}
