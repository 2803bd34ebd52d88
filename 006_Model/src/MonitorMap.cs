using System;

namespace Model
{
    /// <summary>
    /// One monitor output: which source is heard on which render device, and whether it is on.
    /// Saved as MonitorMaps.xml.
    /// </summary>
    [Serializable]
    public class MonitorMap
    {
        public MonitorMap()
        {
            EW_ID = 0;
            MMDeviceIDString = "";
            SourceID = 0;
            State = false;
        }

        /// <summary>
        /// A snapshot of the map, kept as the old value when the map changes.
        /// </summary>
        public MonitorMap(MonitorMap monitorMap)
        {
            EW_ID = monitorMap.EW_ID;
            MMDeviceIDString = monitorMap.MMDeviceIDString;
            SourceID = monitorMap.SourceID;
            State = monitorMap.State;
        }

        public int EW_ID { get; set; }
        public string MMDeviceIDString { get; set; }

        /// <summary>
        /// Above 99 a right source.
        /// </summary>
        public int SourceID { get; set; }
        public bool State { get; set; }
    }
}
