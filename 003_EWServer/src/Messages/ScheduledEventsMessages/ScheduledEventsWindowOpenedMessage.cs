/*
 * Carries only a source ID and its number-and-name display text. Both are assigned once in the
 * constructor and cannot change afterwards.
 */
namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEventsWindowOpenedMessage
    {
        public ScheduledEventsWindowOpenedMessage(int sourceID, string sourceNumberAndName)
        {
            SourceID = sourceID;
            SourceNumberAndName = sourceNumberAndName;
        }

        public int SourceID { get; private set; }

        public string SourceNumberAndName { get; private set; }
    }
}
