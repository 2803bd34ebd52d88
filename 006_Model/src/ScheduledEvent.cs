/*
 * Describes one scheduled recording event with three timing sets (one-time, hourly and daily),
 * each a start, stop and duration, plus source, frequency, status and record type. Each of the
 * nine timing properties raises a change notification only when its value differs; the rest are
 * plain auto-properties. Days and Hours are lists of boolean flags that XML serialization writes
 * under their own element names. An event is built with defaults and empty flag lists, with
 * defaults and every flag set, or as a copy of another event.
 */
using static EW.Enums;
using GalaSoft.MvvmLight;
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Model
{
    [Serializable]
    [XmlRoot("ScheduledEvents")]
    public class ScheduledEvent : ObservableObject
    {
        /// <summary>
        /// Each constructor assigns all nine timing properties, so these starting values are
        /// replaced before construction ends.
        /// </summary>
        private DateTime start_OneTimeOnly = DateTime.Now;
        private DateTime stop_OneTimeOnly = DateTime.Now.AddHours(1);
        private TimeSpan duration_OneTimeOnly = TimeSpan.FromHours(1);

        private DateTime start_Hour = DateTime.Now;
        private DateTime stop_Hour = DateTime.Now.AddMinutes(5);
        private TimeSpan duration_Hour = TimeSpan.FromMinutes(5);

        private DateTime start_Day = DateTime.Now;
        private DateTime stop_Day = DateTime.Now.AddHours(1);
        private TimeSpan duration_Day = TimeSpan.FromHours(1);

        /// <summary>
        /// Builds an event with default times but empty Days and Hours lists, so code that indexes
        /// a day or hour flag on such an event finds no entries.
        /// </summary>
        public ScheduledEvent()
        {
            // The ID is the current clock tick count; the copy constructor keeps the source's ID,
            // so a copy and its original share one.
            ID = DateTime.Now.Ticks;
            Name = "Scheduled Event";
            Begin = DateTime.Now;
            Expire = DateTime.Now.AddHours(1);
            // Start and stop fall on the next whole hour and the one after it: at 14:37 this gives
            // 15:00 and 16:00, and at 23:20 the added 24 hours roll over to 00:00 and 01:00 on the
            // next day.
            Start_OneTimeOnly = DateTime.Now.Date.AddHours(DateTime.Now.Hour + 1);
            Stop_OneTimeOnly = DateTime.Now.Date.AddHours(DateTime.Now.Hour + 2);
            Duration_OneTimeOnly = TimeSpan.FromHours(1);
            // Hourly and daily timings start at today's midnight and last five minutes and one
            // hour, with each stop equal to start plus duration.
            Start_Hour = DateTime.Now.Date;
            Stop_Hour = DateTime.Now.Date.AddMinutes(5);
            Duration_Hour = TimeSpan.FromMinutes(5);
            Start_Day = DateTime.Now.Date;
            Stop_Day = DateTime.Now.Date.AddHours(1);
            Duration_Day = TimeSpan.FromHours(1);
            SourceNumberAndName = "";
            SourceID = 0;
            ScheduleFrequency = SCHEDULED_EVENT_FREQUENCY.ONE_TIME_ONLY;
            Status = SCHEDULED_EVENT_STATUS.TESTING;
            RecordType = RECORD_TYPE.None;
            Days = new ObservableCollection<bool>();
            Hours = new ObservableCollection<bool>();
        }

        /// <summary>
        /// Uses the same defaults as the parameterless constructor but fills Days with seven and
        /// Hours with twenty-four true flags. The argument's value is never read, so passing false
        /// gives the same result.
        /// </summary>
        public ScheduledEvent(bool NewEvent)
        {
            ID = DateTime.Now.Ticks;
            Name = "Scheduled Event";
            Begin = DateTime.Now;
            Expire = DateTime.Now.AddHours(1);
            Start_OneTimeOnly = DateTime.Now.Date.AddHours(DateTime.Now.Hour + 1);
            Stop_OneTimeOnly = DateTime.Now.Date.AddHours(DateTime.Now.Hour + 2);
            Duration_OneTimeOnly = TimeSpan.FromHours(1);
            Start_Hour = DateTime.Now.Date;
            Stop_Hour = DateTime.Now.Date.AddMinutes(5);
            Duration_Hour = TimeSpan.FromMinutes(5);
            Start_Day = DateTime.Now.Date;
            Stop_Day = DateTime.Now.Date.AddHours(1);
            Duration_Day = TimeSpan.FromHours(1);
            SourceNumberAndName = "";
            SourceID = 0;
            ScheduleFrequency = SCHEDULED_EVENT_FREQUENCY.ONE_TIME_ONLY;
            Status = SCHEDULED_EVENT_STATUS.TESTING;
            RecordType = RECORD_TYPE.None;

            Days = new ObservableCollection<bool>();
            for (int i = 0; i < 7; i++)
            {
                this.Days.Add(true);
            }

            Hours = new ObservableCollection<bool>();
            for (int j = 0; j < 24; j++)
            {
                Hours.Add(true);
            }
        }

        /// <summary>
        /// Copies every field of another event, so the source and its Days and Hours must not be
        /// null; the collection constructor rejects a null list. Start_Display and Stop_Display are
        /// not copied and stay null.
        /// </summary>
        public ScheduledEvent(ScheduledEvent _scheduledEvent)
        {
            this.ID = _scheduledEvent.ID;
            this.Name = _scheduledEvent.Name;
            this.Begin = _scheduledEvent.Begin;
            this.Expire = _scheduledEvent.Expire;
            this.Start_OneTimeOnly = _scheduledEvent.Start_OneTimeOnly;
            this.Stop_OneTimeOnly = _scheduledEvent.Stop_OneTimeOnly;
            this.Duration_OneTimeOnly = _scheduledEvent.Duration_OneTimeOnly;
            this.Start_Hour = _scheduledEvent.Start_Hour;
            this.Stop_Hour = _scheduledEvent.Stop_Hour;
            this.Duration_Hour = _scheduledEvent.Duration_Hour;
            this.Start_Day = _scheduledEvent.Start_Day;
            this.Stop_Day = _scheduledEvent.Stop_Day;
            this.Duration_Day = _scheduledEvent.Duration_Day;
            this.SourceNumberAndName = _scheduledEvent.SourceNumberAndName;
            this.SourceID = _scheduledEvent.SourceID;
            this.ScheduleFrequency = _scheduledEvent.ScheduleFrequency;
            this.Status = _scheduledEvent.Status;
            this.RecordType = _scheduledEvent.RecordType;
            // Days and Hours are copied, so changing a flag on the copy leaves the source as it is.
            this.Days = new ObservableCollection<bool>(_scheduledEvent.Days);
            this.Hours = new ObservableCollection<bool>(_scheduledEvent.Hours);
        }

        public long ID { get; set; }
        public string Name { get; set; }
        public DateTime Begin { get; set; }
        public DateTime Expire { get; set; }
        /// <summary>
        /// No constructor sets these display strings, so they are null until something assigns
        /// them.
        /// </summary>
        public string Start_Display { get; set; }
        public string Stop_Display { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged only on a real change, so assigning the current value
        /// notifies no listener; the other eight timing properties follow the same pattern.
        /// </summary>
        public DateTime Start_OneTimeOnly
        {
            get { return start_OneTimeOnly; }
            set
            {
                if (start_OneTimeOnly != value)
                {
                    start_OneTimeOnly = value;
                    RaisePropertyChanged(() => Start_OneTimeOnly);
                }
            }
        }

        public DateTime Stop_OneTimeOnly
        {
            get { return stop_OneTimeOnly; }
            set
            {
                if (stop_OneTimeOnly != value)
                {
                    stop_OneTimeOnly = value;
                    RaisePropertyChanged(() => Stop_OneTimeOnly);
                }
            }
        }

        public TimeSpan Duration_OneTimeOnly
        {
            get { return duration_OneTimeOnly; }
            set
            {
                if (duration_OneTimeOnly != value)
                {
                    duration_OneTimeOnly = value;
                    RaisePropertyChanged(() => Duration_OneTimeOnly);
                }
            }
        }

        public DateTime Start_Hour
        {
            get { return start_Hour; }
            set
            {
                if (start_Hour != value)
                {
                    start_Hour = value;
                    RaisePropertyChanged(() => Start_Hour);
                }
            }
        }

        public DateTime Stop_Hour
        {
            get { return stop_Hour; }
            set
            {
                if (stop_Hour != value)
                {
                    stop_Hour = value;
                    RaisePropertyChanged(() => Stop_Hour);
                }
            }
        }

        public TimeSpan Duration_Hour
        {
            get { return duration_Hour; }
            set
            {
                if (duration_Hour != value)
                {
                    duration_Hour = value;
                    RaisePropertyChanged(() => Duration_Hour);
                }
            }
        }

        public DateTime Start_Day
        {
            get { return start_Day; }
            set
            {
                if (start_Day != value)
                {
                    start_Day = value;
                    RaisePropertyChanged(() => Start_Day);
                }
            }
        }

        public DateTime Stop_Day
        {
            get { return stop_Day; }
            set
            {
                if (stop_Day != value)
                {
                    stop_Day = value;
                    RaisePropertyChanged(() => Stop_Day);
                }
            }
        }

        public TimeSpan Duration_Day
        {
            get { return duration_Day; }
            set
            {
                if (duration_Day != value)
                {
                    duration_Day = value;
                    RaisePropertyChanged(() => Duration_Day);
                }
            }
        }
        /// <summary>
        /// These remaining scalar properties raise no change notification, so bound views are not
        /// told when they change.
        /// </summary>
        public string SourceNumberAndName { get; set; }
        public int SourceID { get; set; }
        public SCHEDULED_EVENT_FREQUENCY ScheduleFrequency { get; set; }
        public SCHEDULED_EVENT_STATUS Status { get; set; }
        public RECORD_TYPE RecordType { get; set; }

        /// <summary>
        /// Serialized as a Days element with one child element per flag. It holds seven entries
        /// after the bool constructor and none after the parameterless one.
        /// </summary>
        [XmlArray(ElementName = "Days")]
        public ObservableCollection<bool> Days { get; set; }

        /// <summary>
        /// Holds twenty-four flags after the bool constructor and none after the parameterless one;
        /// the copy constructor gives the copy its own list.
        /// </summary>
        [XmlArray(ElementName = "Hours")]
        public ObservableCollection<bool> Hours { get; set; }

        private void UpdateDisplayTimes()
        {

        }
    }
}
