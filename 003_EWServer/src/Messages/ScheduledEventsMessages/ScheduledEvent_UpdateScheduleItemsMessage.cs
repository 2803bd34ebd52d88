/*
 * Carries a single Update flag, which is set by the constructor and read-only afterwards.
 */
namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEvent_UpdateScheduleItemsMessage
    {
        public ScheduledEvent_UpdateScheduleItemsMessage(bool update)
        {
            Update = update;
        }

        public bool Update { get; private set; }
    }
}
