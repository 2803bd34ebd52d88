/*
 * Carries one EventReportItem as a message payload, fixed once at construction.
 */
using Model;

namespace EW_Server.Messages.EventLoggingMessages
{
    class EventLoggingMessage
    {
        public EventLoggingMessage(EventReportItem reportItem)
        {
            ReportItem = reportItem;
        }

        public EventReportItem ReportItem { get; private set; }
    }
}
