/*
 * Carries three separate flags: whether to stop recording, whether new remote-delay record
 * requests stay allowed, and whether pending scheduled record requests stay allowed. The last two
 * are adjacent bools, so swapping them still compiles.
 */
namespace EW_Server.Messages.RecordMessages
{
    class StopAllRecordingMessage
    {
        public StopAllRecordingMessage(bool stopRecording, bool allowNewRemoteDelayRecordRequests, 
            bool allowPendingScheduledRecordRequests)
        {
            StopRecording = stopRecording;
            AllowNewRemoteDelayRecordRequests = allowNewRemoteDelayRecordRequests;
            AllowPendingScheduledRecordRequests = allowPendingScheduledRecordRequests;
        }

        public bool StopRecording { get; private set; }

        public bool AllowNewRemoteDelayRecordRequests { get; private set; }

        public bool AllowPendingScheduledRecordRequests { get; private set; }
    }
}
