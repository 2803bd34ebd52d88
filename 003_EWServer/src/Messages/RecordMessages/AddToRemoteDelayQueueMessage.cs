/*
 * Carries one ScheduleItem, exposed as RemoteDelayItem and set only by the constructor.
 */
using Model;

namespace EW_Server.Messages.RecordMessages
{
    class AddToRemoteDelayQueueMessage
    {
        public AddToRemoteDelayQueueMessage(ScheduleItem remoteDelayItem)
        {
            RemoteDelayItem = remoteDelayItem;
        }

        public ScheduleItem RemoteDelayItem { get; private set; }
    }
}
