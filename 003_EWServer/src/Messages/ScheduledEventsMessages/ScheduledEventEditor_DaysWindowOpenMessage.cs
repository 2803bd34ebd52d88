/*
 * Carries only the bool day collection, by reference, so the receiving side works on the sender's
 * own instance.
 */
using System.Collections.ObjectModel;

namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEventEditor_DaysWindowOpenMessage
    {
        public ScheduledEventEditor_DaysWindowOpenMessage(ObservableCollection<bool> days)
        {
            Days = days;
        }

        public ObservableCollection<bool> Days { get; private set; }
    }
}
