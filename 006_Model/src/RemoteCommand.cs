using System;

using static EW.Enums;

namespace Model
{
    /// <summary>
    /// A relay of a remote device and the command that sets it. Saved as XML with the other
    /// commands.
    /// </summary>
    [Serializable]
    public class RemoteCommand
    {
        public RemoteCommand()
        {
            // Ticks give each new command its own ID, as for scheduled events.
            ID = DateTime.Now.Ticks;
            ID_GPIO = 0;
            // The relay number; it must parse as a number.
            SLIO = "0";
            CommandToSend = "";
            GPIOType = GPIO_TYPE.TEXT_FILE;
        }

        /// <summary>
        /// A new command on the given device.
        /// </summary>
        public RemoteCommand(GPIO device) : this()
        {
            ID_GPIO = device.ID;
            GPIOType = device.GPIOType;
        }

        /// <summary>
        /// Copies every member, the ID included.
        /// </summary>
        public RemoteCommand(RemoteCommand remoteCommand)
        {
            ID = remoteCommand.ID;
            ID_GPIO = remoteCommand.ID_GPIO;
            SLIO = remoteCommand.SLIO;
            CommandToSend = remoteCommand.CommandToSend;
            GPIOType = remoteCommand.GPIOType;
        }

        public long ID { get; set; }
        public long ID_GPIO { get; set; }
        public string SLIO { get; set; }
        public string CommandToSend { get; set; }
        public GPIO_TYPE GPIOType { get; set; }
    }
}
