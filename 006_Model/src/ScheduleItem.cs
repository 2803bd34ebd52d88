/*
 * Plain data record that pairs a record action with its scheduled time, source ID and record type,
 * with no behaviour of its own.
 */
using System;

using static EW.Enums;

namespace Model
{
    public class ScheduleItem
    {
        public ScheduleItem()
        {

        }

        public RECORD_ACTION ScheduleAction { get; set; }
        public DateTime ScheduledTime { get; set; }
        public int SourceID { get; set; }
        public RECORD_TYPE RecordType { get; set; }
    }
}
