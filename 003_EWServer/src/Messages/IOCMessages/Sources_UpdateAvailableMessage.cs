/*
 * Sent with true by RackService.SetSources after it replaces Sources and Sources_Right together.
 */
namespace EW_Server.Messages.IOCMessages
{
    class Sources_UpdateAvailableMessage
    {
        public Sources_UpdateAvailableMessage(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }
}
