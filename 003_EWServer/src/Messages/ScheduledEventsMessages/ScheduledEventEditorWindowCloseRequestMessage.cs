/*
 * Carries a scheduled event together with a save flag, both set once by the constructor, for a
 * request to close its editor window.
 */
using Model;

namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEventEditorWindowCloseRequestMessage
    {
        public ScheduledEventEditorWindowCloseRequestMessage(ScheduledEvent scheduledEvent, bool save)
        {
            this.ScheduledEvent = scheduledEvent;
            this.Save = save;
        }

        public ScheduledEvent ScheduledEvent { get; private set; }
        public bool Save { get; private set; }
    }
}
