/*
 * Carries one RemoteEventReportItem as a message payload, and only the constructor sets the
 * property.
 */
using Model;

namespace EW_Server.Messages.EventLoggingMessages
{
    class RemoteEventLoggingMessage
    {
        public RemoteEventLoggingMessage(RemoteEventReportItem reportItem)
        {
            ReportItem = reportItem;
        }

        public RemoteEventReportItem ReportItem { get; private set; }
    }
}
