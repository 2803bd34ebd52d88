using System;

namespace Model
{
    /// <summary>
    /// One event received from a remote device or an automation drop file, stored as a row of the
    /// remote event log. Source is a source id. Strings default to "" because the log refuses
    /// null.
    /// </summary>
    public class RemoteEventReportItem
    {
        public RemoteEventReportItem()
        {
            ID = 0;
            DateTimeStamp = DateTime.Now;
            Type = "";
            Title = "";
            Artist = "";
            Event = "";
            Message = "";
            Source = -1;
            SourceName = "";
            Cart = "";
            Cut = "";
            Status = "";
            SentFrom = "";
        }

        public long ID { get; set; }
        public DateTime DateTimeStamp { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Event { get; set; }
        public string Message { get; set; }
        public int Source { get; set; }
        public string SourceName { get; set; }
        public string Cart { get; set; }
        public string Cut { get; set; }
        public string Status { get; set; }
        public string SentFrom { get; set; }
    }
}
