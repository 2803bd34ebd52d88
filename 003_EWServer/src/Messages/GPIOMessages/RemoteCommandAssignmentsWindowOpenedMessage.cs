/*
 * Holds a source ID, the source's number-and-name text, a GPIO device and an edit-mode flag. All
 * four are passed positionally to the constructor and cannot be changed afterwards.
 */
using Model;

namespace EW_Server.Messages.GPIOMessages
{
    class RemoteCommandAssignmentsWindowOpenedMessage
    {
        public RemoteCommandAssignmentsWindowOpenedMessage(int sourceID, string sourceNumberAndName, GPIO gpioDevice, bool editMode)
        {
            SourceID = sourceID;
            SourceNumberAndName = sourceNumberAndName;
            GPIODevice = gpioDevice;
            EditMode = editMode;
        }

        public int SourceID { get; private set; }

        public string SourceNumberAndName { get; private set; }

        public GPIO GPIODevice { get; private set; }

        public bool EditMode { get; private set; }
    }
}
