/*
 * Carries a collection of bool hour flags plus a CloseWindow flag. The collection is passed by
 * reference, so the receiver shares it with the sender.
 */
using System.Collections.ObjectModel;

namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEventEditor_HoursMessage
    {
        public ScheduledEventEditor_HoursMessage(ObservableCollection<bool> hours, bool closeWindow)
        {
            Hours = hours;
            CloseWindow = closeWindow;
        }

        public ObservableCollection<bool> Hours { get; private set; }

        public bool CloseWindow { get; private set; }
    }
}
