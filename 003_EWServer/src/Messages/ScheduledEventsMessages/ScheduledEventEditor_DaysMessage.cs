/*
 * Carries a collection of bool day flags plus a CloseWindow flag. The collection is passed by
 * reference, so the receiver shares it with the sender.
 */
using System.Collections.ObjectModel;

namespace EW_Server.Messages.ScheduledEventsMessages
{
    class ScheduledEventEditor_DaysMessage
    {
        public ScheduledEventEditor_DaysMessage(ObservableCollection<bool> days, bool closeWindow)
        {
            Days = days;
            CloseWindow = closeWindow;
        }

        public ObservableCollection<bool> Days { get; private set; }

        public bool CloseWindow { get; private set; }
    }
}
