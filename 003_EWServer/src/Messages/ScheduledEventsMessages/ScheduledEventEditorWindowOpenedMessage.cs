/*
 * Bundles a source ID, its number-and-name text, a ScheduledEvent and an edit-mode flag into one
 * payload. Each value is written only by the constructor and stays fixed while receivers read it.
 */
using Model;

namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEventEditorWindowOpenedMessage
    {
        public ScheduledEventEditorWindowOpenedMessage(int sourceID, string sourceNumberAndName, ScheduledEvent scheduledEvent, bool editMode)
        {
            SourceID = sourceID;
            SourceNumberAndName = sourceNumberAndName;
            ScheduledEvent = scheduledEvent;
            EditMode = editMode;
        }

        public int SourceID { get; private set; }

        public string SourceNumberAndName { get; private set; }

        public ScheduledEvent ScheduledEvent { get; private set; }

        public bool EditMode { get; private set; }
    }
}
