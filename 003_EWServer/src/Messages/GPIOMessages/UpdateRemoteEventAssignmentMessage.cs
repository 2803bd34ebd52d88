/*
 * Carries a RemoteEvent collection together with an Update flag. The collection is held by
 * reference, so edits made through it reach the sender's own instance.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages.GPIOMessages
{
    class UpdateRemoteEventAssignmentMessage
    {
        public UpdateRemoteEventAssignmentMessage(ObservableCollection<RemoteEvent> remoteEvents,
            bool update)
        {
            RemoteEvents = remoteEvents;
            Update = update;
        }

        public ObservableCollection<RemoteEvent> RemoteEvents { get; private set; }

        public bool Update { get; private set; }
    }
}
