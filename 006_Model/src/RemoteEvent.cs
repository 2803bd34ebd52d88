using System;

using static EW.Enums;

namespace Model
{
    /// <summary>
    /// What an input of a remote device does to a source's recording. Saved as XML with the other
    /// events.
    /// </summary>
    [Serializable]
    public class RemoteEvent
    {
        public RemoteEvent()
        {
            // Ticks give each new event its own ID, as for scheduled events.
            ID = DateTime.Now.Ticks;
            ID_GPIO = 0;
            Name = "";
            SourceID = -1;
            Action = REMOTE_EVENT_ACTION.NONE;
            // The input number; it must parse as a number.
            SLIO = "0";
            EventReceived = "";
            GPIOType = GPIO_TYPE.TEXT_FILE;
        }

        /// <summary>
        /// A new event on the given device, for the device's source.
        /// </summary>
        public RemoteEvent(GPIO device) : this()
        {
            ID_GPIO = device.ID;
            Name = device.Name;
            SourceID = device.SourceID;
            GPIOType = device.GPIOType;
        }

        /// <summary>
        /// Copies every member, the ID included.
        /// </summary>
        public RemoteEvent(RemoteEvent remoteEvent)
        {
            ID = remoteEvent.ID;
            ID_GPIO = remoteEvent.ID_GPIO;
            Name = remoteEvent.Name;
            SourceID = remoteEvent.SourceID;
            Action = remoteEvent.Action;
            SLIO = remoteEvent.SLIO;
            EventReceived = remoteEvent.EventReceived;
            GPIOType = remoteEvent.GPIOType;
        }

        public long ID { get; set; }
        public long ID_GPIO { get; set; }
        public string Name { get; set; }
        public int SourceID { get; set; }
        public REMOTE_EVENT_ACTION Action { get; set; }
        public string SLIO { get; set; }
        public string EventReceived { get; set; }
        public GPIO_TYPE GPIOType { get; set; }
    }
}
