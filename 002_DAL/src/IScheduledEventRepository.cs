/*
 * Declares access to scheduled events, all of them or those of one SourceID, plus copying one or a
 * collection. Saving and updating one event return ERROR codes. Deleting and marking events active
 * both take a list of events with a SourceID and return a collection of scheduled events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Model;
using static EW.Errors;

namespace DAL
{
    public interface IScheduledEventRepository
    {
        ObservableCollection<ScheduledEvent> GetScheduledEvents();
        ObservableCollection<ScheduledEvent> GetScheduledEvents(int SourceID);
        ScheduledEvent GetScheduledEventCopy(ScheduledEvent _scheduledEvent);
        ObservableCollection<ScheduledEvent> GetScheduledEventsCopy(ObservableCollection<ScheduledEvent> ScheduledEvents);
        ERROR SaveScheduledEvent(ScheduledEvent scheduledEvent);
        ERROR UpdateScheduledEvent(ScheduledEvent scheduledEvent);
        ObservableCollection<ScheduledEvent> DeleteScheduledEvents(List<ScheduledEvent> eventsToDelete, int SourceID);
        ObservableCollection<ScheduledEvent> MarkScheduledEventsAsActive(List<ScheduledEvent> eventsToDelete, int SourceID, bool IsActive);
    }
}
