/*
 * Keeps the scheduled events for all sources in one ScheduledEvents.xml file and changes it by
 * read-modify-write. Each change loads the whole list, edits it in memory and writes the whole
 * list back. Loading marks one-time events whose stop time has passed as expired. The field
 * scheduledEvents is set by each load and is null after a parse failure. Save, update, delete and
 * mark check it and stop before writing, so an unreadable file is not overwritten. Delete and mark
 * return the resulting events for one source only.
 */
using static EW.Enums;
using static EW.Errors;
using Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DAL
{
    public class ScheduledEventRepository : IScheduledEventRepository
    {
        /// <summary>
        /// Set by every load. It is null after GetScheduledEvents_xml fails to parse the file, and
        /// that null is the signal the changing methods test.
        /// </summary>
        private ObservableCollection<ScheduledEvent> scheduledEvents;

        public ScheduledEventRepository()
        { }
        /// <summary>
        /// Builds a new event through the ScheduledEvent constructor that takes an existing event.
        /// </summary>
        public ScheduledEvent GetScheduledEventCopy(ScheduledEvent _scheduledEvent)
        {
            ScheduledEvent newscheduledEvent = new ScheduledEvent(_scheduledEvent);

            return newscheduledEvent;
        }

        public ObservableCollection<ScheduledEvent> GetScheduledEvents()
        {
            scheduledEvents = new ObservableCollection<ScheduledEvent>();

            // A file that cannot be read leaves the field null, which the methods that save check,
            // and gives the caller an empty list.
            scheduledEvents = GetScheduledEvents_xml();
            if (scheduledEvents == null)
                return new ObservableCollection<ScheduledEvent>();

            // Check for past Once Only events and mark as Complete if in past...
            foreach (ScheduledEvent se in scheduledEvents)
            {
                // Expiry is set only in memory. It reaches the file when a later save writes this
                // list, because the save methods start from the list returned here.
                if (se.ScheduleFrequency == SCHEDULED_EVENT_FREQUENCY.ONE_TIME_ONLY)
                    if (se.Stop_OneTimeOnly < DateTime.Now)
                        se.Status = SCHEDULED_EVENT_STATUS.EXPIRED;
            }

            return scheduledEvents;
        }

        /// <summary>
        /// Returns only events whose SourceID matches. A read failure falls back to the empty
        /// collection made just above, so the caller gets no events rather than null. Expiry is
        /// checked only for the returned events.
        /// </summary>
        public ObservableCollection<ScheduledEvent> GetScheduledEvents(int SourceID)
        {
            scheduledEvents = new ObservableCollection<ScheduledEvent>();

            scheduledEvents = GetScheduledEvents_xml() ?? scheduledEvents;

            ObservableCollection<ScheduledEvent> retCollection = new ObservableCollection<ScheduledEvent>();

            // Check for past Once Only events and mark as Complete if in past...
            // And filter out any that don't match the requested SourceID
            foreach (ScheduledEvent se in scheduledEvents)
            {
                if(se.SourceID == SourceID)
                {
                    if (se.ScheduleFrequency == SCHEDULED_EVENT_FREQUENCY.ONE_TIME_ONLY)
                        if (se.Stop_OneTimeOnly < DateTime.Now)
                            se.Status = SCHEDULED_EVENT_STATUS.EXPIRED;

                    retCollection.Add(se);
                }
            }

            return retCollection;
        }

        /// <summary>
        /// Copies in order, so index i of the result is built from index i of the input.
        /// </summary>
        public ObservableCollection<ScheduledEvent> GetScheduledEventsCopy(ObservableCollection<ScheduledEvent> _scheduledEvents)
        {
            ObservableCollection<ScheduledEvent> newScheduledEvents = new ObservableCollection<ScheduledEvent>();
            ScheduledEvent newScheduledEvent;

            for (int i = 0; i < _scheduledEvents.Count; i++)
            {
                newScheduledEvent = new ScheduledEvent(_scheduledEvents[i]);
                newScheduledEvents.Add(newScheduledEvent);
            }

            return newScheduledEvents;
        }

        /// <summary>
        /// Appends the event to the full stored list without checking IDs, so an ID already stored
        /// is added a second time. UpdateScheduledEvent replaces an event by ID instead.
        /// </summary>
        public ERROR SaveScheduledEvent(ScheduledEvent scheduledEvent)
        {
            ERROR retVal = ERROR.NO_ERROR;

            // GetScheduledEvents(); with no parameters returns **ALL** events, not just the Events at the Index
            ObservableCollection<ScheduledEvent> scheduledEventsList = GetScheduledEvents();
            // GetScheduledEvents returns an empty list on a read failure, so this test of the
            // field is what tells a failed read from an empty file.
            if (scheduledEvents == null) return ERROR.IO_OPEN_FILE_ERROR;
            
            // The display strings are rebuilt from the schedule times before the event is stored,
            // so they match its current frequency and times.
            scheduledEvent = AdjustDisplayTimes(scheduledEvent);

            scheduledEventsList.Add(scheduledEvent);

            retVal = SaveScheduledEvents(scheduledEventsList);

            return retVal;
        }

        /// <summary>
        /// Creates the folder if it is missing, returning IO_CREATE_FOLDER_ERROR if that fails. It
        /// then replaces ScheduledEvents.xml with the whole given list, returning
        /// IO_SAVE_FILE_ERROR on failure and NO_ERROR on success. The finally block still runs
        /// after either return.
        /// </summary>
        private ERROR SaveScheduledEvents(ObservableCollection<ScheduledEvent> scheduledEvents)
        {
            // USED TO SAVE ALTERED SCHEDULED EVENTS TO THE .XML FILE

            string sysPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            if (!System.IO.Directory.Exists(sysPath + "\\CalneVel\\Latitude\\Server"))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(sysPath + "\\CalneVel\\Latitude\\Server");
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.Message);
                    return ERROR.IO_CREATE_FOLDER_ERROR;
                }
            }
            string fullPath = sysPath + "\\CalneVel\\Latitude\\Server\\ScheduledEvents.xml";

            XmlDocument doc = new XmlDocument();

            XmlSerializer xsSubmit = new XmlSerializer(typeof(ObservableCollection<ScheduledEvent>));
            MemoryStream xmlStream = new MemoryStream();


            try
            {
                // Serializes xml to ms
                xsSubmit.Serialize(xmlStream, scheduledEvents);
                // Resets stream position
                xmlStream.Position = 0;
                // Loads ms to doc
                doc.Load(xmlStream);
                // Saves doc
                doc.Save(fullPath);
                return ERROR.NO_ERROR;
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                return ERROR.IO_SAVE_FILE_ERROR;
            }
            finally
            {
                xmlStream.Close();
                xmlStream.Dispose();
            }
        }

        /// <summary>
        /// Replaces the first stored event whose ID matches. It returns IO_FILE_NOT_FOUND_ERROR
        /// without writing when no ID matches, and IO_OPEN_FILE_ERROR when the file could not be
        /// read.
        /// </summary>
        public ERROR UpdateScheduledEvent(ScheduledEvent scheduledEvent)
        {
            ERROR retVal = ERROR.NO_ERROR;

            int changedIndex = -1;
            bool foundID = false;

            // GetScheduledEvents(); with no parameters returns **ALL** events, not just the Events at the Index
            ObservableCollection<ScheduledEvent> scheduledEventsList = GetScheduledEvents();
            if (scheduledEvents == null) return ERROR.IO_OPEN_FILE_ERROR;

            // Find row to update:
            for(int i = 0; i < scheduledEventsList.Count; i++)
            {
                if(scheduledEventsList[i].ID == scheduledEvent.ID)
                {
                    changedIndex = i;
                    foundID = true;
                    break;
                }
            }

            // If not found, return an error
            if (!foundID) return ERROR.IO_FILE_NOT_FOUND_ERROR;

            scheduledEvent = AdjustDisplayTimes(scheduledEvent);

            // Apply the change
            scheduledEventsList[changedIndex] = scheduledEvent;

            retVal = SaveScheduledEvents(scheduledEventsList);

            return retVal;
        }

        /// <summary>
        /// Sets Start_Display and Stop_Display by frequency and changes the event in place as well
        /// as returning it. Frequencies other than one-time, hourly and daily keep their strings.
        /// In an English culture, an hourly start of 00:05:30.250 shows as "05:30.250", and a daily
        /// start of 14:05:30.250 as "02:05:30.250 PM". One-time events show the long date, a
        /// newline and three spaces, then the 12-hour time.
        /// </summary>
        private ScheduledEvent AdjustDisplayTimes(ScheduledEvent scheduledEvent)
        {
            if (scheduledEvent.ScheduleFrequency == SCHEDULED_EVENT_FREQUENCY.ONE_TIME_ONLY)
            {
                scheduledEvent.Start_Display = scheduledEvent.Start_OneTimeOnly.ToLongDateString() + "\n   "
                    + scheduledEvent.Start_OneTimeOnly.ToString("hh:mm:ss.fff tt");
                scheduledEvent.Stop_Display = scheduledEvent.Stop_OneTimeOnly.ToLongDateString() + "\n   "
                    + scheduledEvent.Stop_OneTimeOnly.ToString("hh:mm:ss.fff tt");
            }
            else if (scheduledEvent.ScheduleFrequency == SCHEDULED_EVENT_FREQUENCY.HOURLY)
            {
                scheduledEvent.Start_Display = scheduledEvent.Start_Hour.ToString("mm:ss.fff");
                scheduledEvent.Stop_Display = scheduledEvent.Stop_Hour.ToString("mm:ss.fff");
            }
            else if (scheduledEvent.ScheduleFrequency == SCHEDULED_EVENT_FREQUENCY.DAILY)
            {
                scheduledEvent.Start_Display = scheduledEvent.Start_Day.ToString("hh:mm:ss.fff tt");
                scheduledEvent.Stop_Display = scheduledEvent.Stop_Day.ToString("hh:mm:ss.fff tt");
            }

            return scheduledEvent;
        }

        /// <summary>
        /// Removes every stored event whose ID matches one in EventsToDelete, ignores IDs that are
        /// not stored, and saves the rest. The caller receives the remaining events for SourceID.
        /// </summary>
        public ObservableCollection<ScheduledEvent> DeleteScheduledEvents(List<ScheduledEvent> EventsToDelete, int SourceID)
        {
            ERROR retVal = ERROR.NO_ERROR;

            // GetScheduledEvents(); with no parameters returns **ALL** events, not just the Events at the Index
            ObservableCollection<ScheduledEvent> scheduledEventsList = GetScheduledEvents();
            // On a read failure nothing is removed or saved, and the empty list from
            // GetScheduledEvents is returned.
            if (scheduledEvents == null) return scheduledEventsList;

            // Find row(s) to update:
            foreach (ScheduledEvent _se in EventsToDelete)
            {
                foreach (ScheduledEvent xse in scheduledEventsList)
                {
                    if (_se.ID == xse.ID)
                    {
                        // The break right after Remove is needed, because continuing to enumerate
                        // a collection that has just changed would throw; each entry in
                        // EventsToDelete removes at most one stored event.
                        scheduledEventsList.Remove(xse);
                        break;
                    }
                }
            }

            // Updates the main collection
            retVal = SaveScheduledEvents(scheduledEventsList);

            // BUT, we also need a clean list for what gets sent back to the client
            // so...
            ObservableCollection<ScheduledEvent> submitEventsList = new ObservableCollection<ScheduledEvent>();

            foreach (ScheduledEvent xse in scheduledEventsList)
            {
                if (xse.SourceID == SourceID)
                    submitEventsList.Add(xse);
            }

            return submitEventsList;
        }

        /// <summary>
        /// Sets matching events to ACTIVE when isActive is true and to DISABLED otherwise, saves
        /// the whole list, and returns the events for SourceID. Only the first stored event with
        /// each ID is changed.
        /// </summary>
        public ObservableCollection<ScheduledEvent> MarkScheduledEventsAsActive(List<ScheduledEvent> EventsToMark, int SourceID, bool isActive)
        {
            ERROR retVal = ERROR.NO_ERROR;

            // GetScheduledEvents(); with no parameters returns **ALL** events, not just the Events at the Index
            ObservableCollection<ScheduledEvent> scheduledEventsList = GetScheduledEvents();
            if (scheduledEvents == null) return scheduledEventsList;

            // Find row(s) to update:
            foreach (ScheduledEvent _se in EventsToMark)
            {
                foreach (ScheduledEvent xse in scheduledEventsList)
                {
                    if (_se.ID == xse.ID)
                    {
                        if(isActive)
                            xse.Status = SCHEDULED_EVENT_STATUS.ACTIVE;
                        else
                            xse.Status = SCHEDULED_EVENT_STATUS.DISABLED;
                        break;
                    }
                }
            }

            // Updates the main collection
            retVal = SaveScheduledEvents(scheduledEventsList);

            // BUT, we also need a clean list for what gets sent back to the client
            // so...
            ObservableCollection<ScheduledEvent> submitEventsList = new ObservableCollection<ScheduledEvent>();

            foreach (ScheduledEvent xse in scheduledEventsList)
            {
                if (xse.SourceID == SourceID)
                    submitEventsList.Add(xse);
            }

            return submitEventsList;
        }

        /// <summary>
        /// Returns an empty list when the file is absent but null when it exists and cannot be
        /// parsed. The callers rely on this difference to avoid writing over a file they could not
        /// read.
        /// </summary>
        private ObservableCollection<ScheduledEvent> GetScheduledEvents_xml()
        {
            ObservableCollection<ScheduledEvent> all_events = new ObservableCollection<ScheduledEvent>();
            string fileName = "ScheduledEvents.xml"; 

            string sysPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string fullPath = sysPath + "\\CalneVel\\Latitude\\Server\\" + fileName;

            if (!File.Exists(fullPath))
            {
                return all_events;
            }
            else
            {

                try
                {
                    XmlDocument doc = new XmlDocument();
                    // No resolver is set on either the document or the reader, so references
                    // inside the file are not fetched while it is parsed.
                    doc.XmlResolver = null;
                    doc.Load(fullPath);

                    string xml = doc.OuterXml;

                    using (StringReader sr = new StringReader(xml))
                    {
                        XmlSerializer xsSubmit = new XmlSerializer(typeof(ObservableCollection<ScheduledEvent>));
                        using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
                        {
                            all_events = (ObservableCollection<ScheduledEvent>)xsSubmit.Deserialize(reader);
                            reader.Close();
                        }
                        sr.Close();
                    }
                    return all_events;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Exception: " + ex);
                    return null;

                }
            }
        }
    }
}
