/*
 * Buffers local and remote event report items that arrive over the MVVM Light messenger, and
 * writes each buffer to its repository every 30 seconds. The two message handlers only append to
 * the current list. On each timer tick, the current list goes to the repository and is replaced by
 * a new empty one, so items that arrive during a write land in the fresh list. This service never
 * hands the same list to a repository twice. The two queues use separate locks, so a write on one
 * never holds up additions to the other.
 */
using System.Collections.Generic;
using System.Timers;
using DAL;
using DAL.MySQL;
using GalaSoft.MvvmLight.Messaging;
using Model;
using EW_Server.Messages.EventLoggingMessages;

namespace EW_Server.Services.EventLoggingServices
{
    public class EventLoggingService
    {
        List<EventReportItem> EventReportItems;
        List<RemoteEventReportItem> RemoteEventReportItems;
        Timer tmrLoggingQueueReader;
        // Messages arrive on other threads than the tick: each list is appended, written and
        // swapped under its lock.
        readonly object EventReportItemsLock = new object();
        readonly object RemoteEventReportItemsLock = new object();

        public EventLoggingService()
        {
            EventReportItems = new List<EventReportItem>();
            RemoteEventReportItems = new List<RemoteEventReportItem>();

            Messenger.Default.Register<EventLoggingMessage>(this, OnEventLoggingMessageReceived);
            Messenger.Default.Register<RemoteEventLoggingMessage>(this, OnRemoteEventLoggingMessageReceived);

            // The interval is in milliseconds, so 30,000 gives a flush every 30 seconds, repeated
            // because AutoReset is true; Elapsed is raised on a thread-pool thread.
            tmrLoggingQueueReader = new Timer(30_000);
            tmrLoggingQueueReader.Elapsed += OnTick_EventLogging;
            tmrLoggingQueueReader.AutoReset = true;
            tmrLoggingQueueReader.Enabled = true;
            tmrLoggingQueueReader.Start();
        }

        private void OnTick_EventLogging(object source, ElapsedEventArgs e)
        {
            //Write Report Event Items to Database
            IReportRepository reportRepository = new ReportRepository();
            lock (EventReportItemsLock)
            {
                // The repository is called on every tick, even when no item arrived and the list
                // is empty.
                reportRepository.AppendReportItems(EventReportItems);
                EventReportItems = new List<EventReportItem>();
            }

            //Write Report Event Items to MySQL Database
            IRemoteEventLogRepository remoteEventLogRepository = new RemoteEventLogRepository();
            lock (RemoteEventReportItemsLock)
            {
                remoteEventLogRepository.AppendRemoteEventReportItems(RemoteEventReportItems);
                RemoteEventReportItems = new List<RemoteEventReportItem>();
            }
        }

        private void OnEventLoggingMessageReceived(EventLoggingMessage obj)
        {
            lock (EventReportItemsLock)
                EventReportItems.Add(obj.ReportItem);
        }

        private void OnRemoteEventLoggingMessageReceived(RemoteEventLoggingMessage obj)
        {
            lock (RemoteEventReportItemsLock)
                RemoteEventReportItems.Add(obj.ReportItem);
        }
    }
}
