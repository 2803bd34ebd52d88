/*
 * Computes the next recording start time for a source, from the top of the current hour, its
 * Offset in minutes and its record interval.
 */
using Model;
using System;

namespace EW_Server.Services.RecordServices
{
    public class GetNextRecordService
    {
        private DateTime dtNextRecord;
        int intNewInterval = 0;
        int intCurrentHour = 0;

        public GetNextRecordService()
        {
        }

        public DateTime GetNextRecord(Source source)
        {
            intNewInterval = 0;

            if (source.blnOverlap)
                intNewInterval = source.intRecordInterval / 2;
            else
                intNewInterval = source.intRecordInterval;

            DateTime dtNow = DateTime.Now;
            intCurrentHour = dtNow.Hour;
            dtNextRecord = dtNow.Date.AddHours(intCurrentHour);
            dtNextRecord += TimeSpan.FromMinutes(source.Offset);

            // Example: at 10:47 with Offset 5 and a 30-minute interval halved for overlap to 15,
            // the time steps 10:05, 10:20, 10:35, 10:50, and 10:50 is returned.
            while (dtNextRecord < DateTime.Now)
            {
                dtNextRecord += TimeSpan.FromMinutes(intNewInterval);
            }
            
            return dtNextRecord;
        }
    }
}
