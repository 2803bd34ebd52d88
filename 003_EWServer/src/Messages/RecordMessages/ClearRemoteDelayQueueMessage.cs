/*
 * Carries one flag, AllowNewRecordRequests, which is set once in the constructor and read-only
 * afterwards.
 */
namespace EW_Server.Messages.RecordMessages
{
    public class ClearRemoteDelayQueueMessage
    {
        public ClearRemoteDelayQueueMessage(bool allowNewRecordRequests)
        {
            AllowNewRecordRequests = allowNewRecordRequests;
        }

        public bool AllowNewRecordRequests { get; private set; }
    }
}
