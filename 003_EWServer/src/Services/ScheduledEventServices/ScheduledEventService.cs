using DAL;
using EW;
using EW_Server.IOC;
using EW_Server.Messages.EventLoggingMessages;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EW_Server.Services.ScheduledEventServices
{
    /// <summary>
    /// Scans the database for scheduled events for the next time period then
    /// queues the schedules events.
    /// </summary>
    public class ScheduledEventService
    {
        /// <summary>
        /// Look-ahead window in hours for one-time and hourly events. Daily events use their own
        /// range of yesterday through tomorrow.
        /// </summary>
        private int HoursToQueue = 4;

        public ScheduledEventService()
        {
        }
        /// <summary>
        /// Only events with status ACTIVE are used, and only the one-time, hourly and daily frequencies
        /// build items. Items are sorted by time and those already past are dropped, so a one-time
        /// event that has already started yields only its stop.
        /// </summary>
        public List<ScheduleItem> BuildSchedule()
        {
            // Gets all known scheduled events from the database
            DAL.IScheduledEventRepository scheduledEventRepo = new ScheduledEventRepository();
            ObservableCollection<ScheduledEvent> scheduledEvents = scheduledEventRepo.GetScheduledEvents();

            // Query the scheduledEvents for the recording

            List<ScheduleItem> unsortedSchedule = new List<ScheduleItem>();
            ScheduleItem item = new ScheduleItem();     // queued item built from scheduled event definition

            foreach ( ScheduledEvent se in scheduledEvents)
            {
                if (se.Status != Enums.SCHEDULED_EVENT_STATUS.ACTIVE)
                    continue;

                // Build a one time only event
                if (se.ScheduleFrequency == Enums.SCHEDULED_EVENT_FREQUENCY.ONE_TIME_ONLY)
                {
                    // Only build the schedule items IF within the HoursToQueue
                    if (se.Start_OneTimeOnly > DateTime.Now.AddHours(HoursToQueue))
                        continue;

                    unsortedSchedule.AddRange( GetScheduleItemsFromEvent_OneTimeOnly(se) );
                }

                // Build an HOURLY event
                else if (se.ScheduleFrequency == Enums.SCHEDULED_EVENT_FREQUENCY.HOURLY)
                {
                    unsortedSchedule.AddRange(GetScheduleItemsFromEvent_Hourly(se) );
                }

                // Build a DAILY event
                else if (se.ScheduleFrequency == Enums.SCHEDULED_EVENT_FREQUENCY.DAILY)
                {
                    unsortedSchedule.AddRange(GetScheduleItemsFromEvent_Daily(se));
                }
            }

            List<ScheduleItem> schedule = unsortedSchedule.OrderBy(o => o.ScheduledTime).ToList();


            // Clean the schedule
            // Remove item from the past
            schedule.RemoveAll(i => i.ScheduledTime < DateTime.Now);

            Console.WriteLine("SCHEDULE BUILD " + DateTime.Now.ToString() +" - Number of items: " + schedule.Count);
            foreach (ScheduleItem i in schedule)
            {
                Console.WriteLine(i.ScheduledTime.ToString()  + ", " + i.RecordType.ToString() + " " + i.ScheduleAction + "' ID:" + i.SourceID);
            }

            return schedule;
        }

        private List<ScheduleItem> GetScheduleItemsFromEvent_OneTimeOnly(ScheduledEvent se)
        {
            List<ScheduleItem> list = new List<ScheduleItem>();

            // Recording event Start
            ScheduleItem item = new ScheduleItem();
            item.ScheduleAction = Enums.RECORD_ACTION.START;
            item.ScheduledTime = se.Start_OneTimeOnly;
            item.RecordType = se.RecordType;
            item.SourceID = se.SourceID;
            list.Add(item);

            // Recording event Stop
            item = new ScheduleItem();
            item.ScheduleAction = Enums.RECORD_ACTION.STOP;
            item.ScheduledTime = se.Stop_OneTimeOnly;
            item.RecordType = se.RecordType;
            item.SourceID = se.SourceID;
            list.Add(item);

            return list;

        }

        private List<ScheduleItem> GetScheduleItemsFromEvent_Hourly(ScheduledEvent se)
        {
            List<ScheduleItem> list = new List<ScheduleItem>();

            // Recording event Start
            int peroid = -1;        // Gets the previous hour

            // Periods run from -1 to HoursToQueue-1, which is the previous hour through three
            // hours ahead. Starting one hour back keeps the stop of a recording already running:
            // at 10:20 with start at :00 and stop at :30, period 0 gives a past start of 10:00 but
            // a stop of 10:30 that is still queued.
            while (peroid < HoursToQueue)
            {
                // START
                ScheduleItem item = new ScheduleItem();
                item.ScheduleAction = Enums.RECORD_ACTION.START;
                item.ScheduledTime = GetStartStopTime_Hourly(se.Start_Hour, peroid);
                item.RecordType = se.RecordType;
                item.SourceID = se.SourceID;

                // The active flag is looked up by the hour of the start time (0-23). An inactive
                // hour drops both the start and the stop for that period.
                if (!se.Hours[item.ScheduledTime.Hour])
                {
                    // this hour period is not active
                }
                else
                {
                    if (item.ScheduledTime > DateTime.Now)
                        list.Add(item);

                    // STOP
                    ScheduleItem item_stop = new ScheduleItem();
                    item_stop.ScheduleAction = Enums.RECORD_ACTION.STOP;
                    item_stop.ScheduledTime = GetStartStopTime_Hourly(se.Stop_Hour, peroid);
                    item_stop.RecordType = se.RecordType;
                    item_stop.SourceID = se.SourceID;

                    if (item_stop.ScheduledTime > DateTime.Now)
                        list.Add(item_stop);
                }
                peroid++;
            }
            return list;
        }

        private List<ScheduleItem> GetScheduleItemsFromEvent_Daily(ScheduledEvent se)
        {
            List<ScheduleItem> list = new List<ScheduleItem>();

            // Recording event Start
            int peroid = -1;  // Gets the previous day

            // Periods -1, 0 and 1 cover yesterday, today and tomorrow.
            while ( peroid < 2)
            {
                // START
                ScheduleItem item = new ScheduleItem();
                item.ScheduleAction = Enums.RECORD_ACTION.START;
                item.ScheduledTime = GetStartStopTime_Daily(se.Start_Day, peroid);
                item.RecordType = se.RecordType;
                item.SourceID = se.SourceID;

                // Days is indexed by DayOfWeek, with Sunday as 0. The stop is placed on the same
                // day as the start for that period.
                if (!se.Days[(int)item.ScheduledTime.DayOfWeek])
                {
                    // this day is not active
                }
                else
                {
                    if (item.ScheduledTime > DateTime.Now)
                        list.Add(item);

                    // STOP
                    ScheduleItem item_stop = new ScheduleItem();
                    item_stop.ScheduleAction = Enums.RECORD_ACTION.STOP;
                    item_stop.ScheduledTime = GetStartStopTime_Daily(se.Stop_Day, peroid);
                    item_stop.RecordType = se.RecordType;
                    item_stop.SourceID = se.SourceID;

                    if (item_stop.ScheduledTime > DateTime.Now)
                        list.Add(item_stop);
                }

                peroid++;
            }
            return list;
        }

        private DateTime GetStartStopTime_Hourly(DateTime scheduledTime, int hourModifier)
        {
            // Create a DateTime structure starting from now
            // Populate the hours, minutes, seconds, milliseconds with scheduledTime values
            DateTime dt = DateTime.Today;
            // Only the minute, second and millisecond of the stored time are used. The hour comes
            // from now plus the modifier, and AddHours rolls past midnight into the adjacent day.
            dt = dt.AddHours(DateTime.Now.Hour + hourModifier);
            dt = dt.AddMinutes(scheduledTime.Minute);
            dt = dt.AddSeconds(scheduledTime.Second);
            dt = dt.AddMilliseconds(scheduledTime.Millisecond);

            return dt;
        }

        private DateTime GetStartStopTime_Daily(DateTime scheduledTime, int dayModifier)
        {
            // Create a DateTime structure starting from now
            // Populate the hours, minutes, seconds, milliseconds with scheduledTime values
            DateTime dt = DateTime.Today.AddDays(dayModifier);
            // The stored time of day is added to midnight of the shifted day.
            dt = dt.AddHours(scheduledTime.Hour);
            dt = dt.AddMinutes(scheduledTime.Minute);
            dt = dt.AddSeconds(scheduledTime.Second);
            dt = dt.AddMilliseconds(scheduledTime.Millisecond);

            return dt;
        }
    }
}
