/*
 * Holds one event-log entry as plain settable properties. The constructor gives every field a
 * neutral default, such as empty strings, NONE values and source -1, so an item built for one kind
 * of entry carries no stray values in the others.
 */
using System;

using static EW.Enums;
using static EW.Errors;

namespace Model
{
    /// <summary>
    /// One entry of the event and error log, stored as a row of the report table. SourceNumber
    /// below 0 means the entry concerns no source.
    /// </summary>
    public class EventReportItem
    {
        public EventReportItem()
        {
            ID = 0;
            // Defaults to the local time at which the item is constructed.
            TimeStamp = DateTime.Now;
            Type = REPORT_TYPE.REPORT_ALL;
            // Text fields start empty rather than null.
            Title = "";
            Message = "";
            Details = "";
            SourceNumber = -1;
            SourceName = "";
            Error = ERROR.NO_ERROR;
            ErrorCode = 0;
            Event = EVENT.NONE;
            Severity = SEVERITY.NONE;
            State = EVENT_STATE.None;
            RecordType = RECORD_TYPE.None;
            RecordAction = RECORD_ACTION.NONE;
        }

        public long ID { get; set; }
        public DateTime TimeStamp { get; set; }
        public REPORT_TYPE Type { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Details { get; set; }
        public int SourceNumber { get; set; }
        public string SourceName { get; set; }
        public ERROR Error { get; set; }
        public int ErrorCode { get; set; }
        public EVENT Event { get; set; }
        public SEVERITY Severity { get; set; }
        public EVENT_STATE State { get; set; }
        public RECORD_TYPE RecordType { get; set; }
        public RECORD_ACTION RecordAction { get; set; }
    }
}
