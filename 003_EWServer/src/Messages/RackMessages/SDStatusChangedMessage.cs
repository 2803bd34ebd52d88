/*
 * Carries a single SDSummaryAlarm flag, which is set in the constructor and read-only after that.
 */
namespace EW_Server.Messages.RackMessages
{
    public class SDStatusChangedMessage
    {
        public SDStatusChangedMessage(bool sdSummaryAlarm)
        {
            SDSummaryAlarm = sdSummaryAlarm;
        }

        public bool SDSummaryAlarm { get; private set; }
    }
}
