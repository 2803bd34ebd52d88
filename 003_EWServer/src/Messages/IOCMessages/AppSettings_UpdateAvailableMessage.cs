/*
 * RackService.SetAppSettings sends this with true through Messenger.Default right after storing
 * the new AppSettings.
 */
namespace EW_Server.Messages.IOCMessages
{
    public class AppSettings_UpdateAvailableMessage
    {
        public AppSettings_UpdateAvailableMessage(bool updateAvailable)
        {
            UpdateAvailable = updateAvailable;
        }

        public bool UpdateAvailable { get; private set; }
    }
}
