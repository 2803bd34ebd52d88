/*
 * Carries only the bool hour collection, by reference, so the receiving side works on the sender's
 * own instance.
 */
using System.Collections.ObjectModel;

namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEventEditor_HoursWindowOpenMessage
    {
        public ScheduledEventEditor_HoursWindowOpenMessage(ObservableCollection<bool> hours)
        {
            Hours = hours;
        }

        public ObservableCollection<bool> Hours { get; private set; }
    }
}
