/*
 * Carries the full meter collection by reference plus an update flag, so receivers see later
 * changes made to that collection.
 */
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.Messages.TopRackPanelMessages
{
    class UpdateMetersMessage
    {
        public UpdateMetersMessage(ObservableCollection<Meter> allMeters, bool update)
        {
            this.AllMeters = allMeters;
            this.Update = update;
        }

        public ObservableCollection<Meter> AllMeters { get; private set; }
        public bool Update { get; private set; }
    }
}
