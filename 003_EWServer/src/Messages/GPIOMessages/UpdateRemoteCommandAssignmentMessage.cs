/*
 * Carries a RemoteCommand collection and an Update flag. Only the collection reference is stored,
 * so receivers see any later changes made to that same collection.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages.GPIOMessages
{
    class UpdateRemoteCommandAssignmentMessage
    {
        public UpdateRemoteCommandAssignmentMessage(ObservableCollection<RemoteCommand> remoteCommands,
            bool update)
        {
            RemoteCommands = remoteCommands;
            Update = update;
        }

        public ObservableCollection<RemoteCommand> RemoteCommands { get; private set; }

        public bool Update { get; private set; }
    }
}
