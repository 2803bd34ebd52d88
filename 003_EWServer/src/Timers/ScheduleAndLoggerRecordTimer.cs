/*
 * Two timers that turn times into RecordStateChangedMessage sends. ScheduleRecordTimer holds a
 * queue from ScheduledEventService.BuildSchedule and, every 500 ms, sends one message for each due
 * item at the head, stopping at the first item still in the future. The queue is rebuilt when a
 * saving editor closes or an update message comes in. LoggerRecordTimer checks every source once a
 * second and requests a new log segment for any whose dtNextRecord has passed. Both timers stop on
 * the shutdown message.
 */
using EW;
using static EW.Enums;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.EventLoggingMessages;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Messages.RecordMessages;
using EW_Server.Messages.ScheduledEventsMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services.ScheduledEventServices;
using EW_Server.Services.SecurityServices;
using EW_Server.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;

namespace EW_Server.Timers
{
    public class ScheduleRecordTimer
    {
        private Timer tmrScheduleRecordTimer;
        private DateTime dtCurrentTime;
        /// <summary>
        /// Only the head is checked, so items behind a future head wait until the head is due.
        /// </summary>
        private List<ScheduleItem> ScheduleItemRecordQueue;
        // A tick and the queue rebuilds run on different threads, and ticks can overlap: the queue
        // is swapped and read under this lock.
        private readonly object ScheduleItemRecordQueueLock = new object();
        private RecordStateChangedMessage recordStateChangedMessage;
        private ObservableCollection<Source> Sources;
        private ObservableCollection<Source> Sources_Right;
        private Source SelectedSource;
        private ScheduledEventService scheduledEventService;

        // CONSTRUCTOR
        public ScheduleRecordTimer(ObservableCollection<Source> sources, ObservableCollection<Source> sources_Right)
        {
            Messenger.Default.Register<ScheduledEventEditorWindowCloseRequestMessage>(this, OnCustomMessage_EditorClosedUpdateScheduleItems);
            Messenger.Default.Register<ScheduledEvent_UpdateScheduleItemsMessage>(this, OnCustomMessage_UpdateScheduleItems);
            Messenger.Default.Register<SystemShutdownPendingMessage>(this, OnSystemShutdownPendingMessageReceived);
            // The empty list is replaced by BuildSchedule right away.
            ScheduleItemRecordQueue = new List<ScheduleItem>();
            scheduledEventService = new ScheduledEventService();
            ScheduleItemRecordQueue = scheduledEventService.BuildSchedule();
            Sources = sources;
            Sources_Right = sources_Right;
            StartTimer();
        }

        // METHODS

        #region private void OnCustomMessage_EditorClosedUpdateScheduleItems(ScheduledEventEditorWindowCloseRequestMessage obj)

        private void OnCustomMessage_EditorClosedUpdateScheduleItems(ScheduledEventEditorWindowCloseRequestMessage obj)
        {
            // Closing the editor without saving keeps the current queue.
            if (!obj.Save)
                return;

            // A fresh service instance is made for each rebuild.
            scheduledEventService = new ScheduledEventService();
            lock (ScheduleItemRecordQueueLock)
                ScheduleItemRecordQueue = scheduledEventService.BuildSchedule();
        }

        #endregion

        #region private void OnCustomMessage_UpdateScheduleItems(ScheduledEvent_UpdateScheduleItemsMessage obj)

        private void OnCustomMessage_UpdateScheduleItems(ScheduledEvent_UpdateScheduleItemsMessage obj)
        {
            scheduledEventService = new ScheduledEventService();
            lock (ScheduleItemRecordQueueLock)
                ScheduleItemRecordQueue = scheduledEventService.BuildSchedule();
        }

        #endregion

        /// <summary>
        /// Holds the list index of the source being handled in the current tick.
        /// </summary>
        private int Tag = 0;

        private void StartTimer()
        {
            // Elapsed runs on a thread-pool thread, not the UI thread. The queue reference can be
            // swapped by the message handlers while the timer is running, but not during a tick.
            tmrScheduleRecordTimer = new Timer(500);
            tmrScheduleRecordTimer.Elapsed += OnTick_ScheduleRecord;
            // AutoReset true makes the timer fire every 500 ms, not once.
            tmrScheduleRecordTimer.AutoReset = true;
            tmrScheduleRecordTimer.Enabled = true;
            tmrScheduleRecordTimer.Start();
        }

        private void OnTick_ScheduleRecord(object sender, ElapsedEventArgs e)
        {
            // The time is read once per tick, so every item due up to that instant fires in this
            // tick.
            dtCurrentTime = DateTime.Now;
    
            lock (ScheduleItemRecordQueueLock)
            while (ScheduleItemRecordQueue.Count > 0)
            {
                // A head scheduled later than now ends the tick; return also leaves the lock.
                if (ScheduleItemRecordQueue[0].ScheduledTime.CompareTo(dtCurrentTime) > 0)
                    return;

                ScheduleItem scheduledItem = ScheduleItemRecordQueue[0];
                ScheduleItemRecordQueue.RemoveAt(0);

                // IDs above 99 select the right-hand list with 100 taken off: SourceID 103 gives
                // Sources_Right[3], while 7 gives Sources[7].
                Tag = scheduledItem.SourceID;
                if (scheduledItem.SourceID > 99)
                {
                    Tag = scheduledItem.SourceID - 100;
                    SelectedSource = Sources_Right[Tag];
                }
                else
                {
                    SelectedSource = Sources[Tag];
                }

                // Remote items carry the source's remote channel mode; every other record type
                // carries the log channel mode.
                if (scheduledItem.RecordType == RECORD_TYPE.Remote)
                    recordStateChangedMessage = new RecordStateChangedMessage(scheduledItem.SourceID, scheduledItem.RecordType, SelectedSource.DualMonoMode, SelectedSource.ChannelMode_Remote, scheduledItem.ScheduleAction, false);
                else
                    recordStateChangedMessage = new RecordStateChangedMessage(scheduledItem.SourceID, scheduledItem.RecordType, SelectedSource.DualMonoMode, SelectedSource.ChannelMode_Log, scheduledItem.ScheduleAction, false);
                // Messenger delivers synchronously on this pool thread while the lock is held, so
                // a queue rebuild from another thread waits until the tick has finished.
                Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
            }
        }

        //***********************************************************************
        #region private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)

        private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)
        {
            // A tick already running when the timer stops can still complete.
            tmrScheduleRecordTimer.Stop();
            tmrScheduleRecordTimer.Close();
            tmrScheduleRecordTimer.Dispose();
        }

        #endregion

        //***********************************************************************
    }

    //*****************************************************************************
    public class LoggerRecordTimer
    {
        private Timer tmrLoggerRecordTimer;
        private DateTime dtCurrentTime;
        private ObservableCollection<Source> Sources;
        private ObservableCollection<Source> Sources_Right;
        private RecordStateChangedMessage recordStateChangedMessage;

        // CONSTRUCTOR
        public LoggerRecordTimer(ObservableCollection<Source> sources, ObservableCollection<Source> sources_Right)
        {
            Messenger.Default.Register<SystemShutdownPendingMessage>(this, OnSystemShutdownPendingMessageReceived);
            Sources = sources;
            Sources_Right = sources_Right;
            StartTimer();
        }

        // METHODS
        private void StartTimer()
        {
            // Fires once a second.
            tmrLoggerRecordTimer = new Timer(1000);
            tmrLoggerRecordTimer.Elapsed += OnTick_LoggerRecord;
            tmrLoggerRecordTimer.AutoReset = true;
            tmrLoggerRecordTimer.Enabled = true;
            tmrLoggerRecordTimer.Start();
        }

        private void OnTick_LoggerRecord(object sender, ElapsedEventArgs e)
        {
            // Read once, so left and right sources are checked against the same instant.
            dtCurrentTime = DateTime.Now;

            //Left-Right only right now
            foreach (Source source in Sources)
            {
                // A source is due when dtNextRecord is now or earlier; this class never moves
                // dtNextRecord, so a START goes out each second until it is advanced.
                if (source.dtNextRecord > dtCurrentTime)
                    continue;

                recordStateChangedMessage = new RecordStateChangedMessage(source.SourceID, RECORD_TYPE.Log_NewSegment, source.DualMonoMode, source.ChannelMode_Log, RECORD_ACTION.START, false);
                Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
            }

            foreach (Source source in Sources_Right)
            {
                if (source.dtNextRecord > dtCurrentTime)
                    continue;

                // Right-hand sources are sent with their own SourceID, with nothing added.
                recordStateChangedMessage = new RecordStateChangedMessage(source.SourceID, RECORD_TYPE.Log_NewSegment, source.DualMonoMode, source.ChannelMode_Log, RECORD_ACTION.START, false);
                Messenger.Default.Send<RecordStateChangedMessage>(recordStateChangedMessage);
            }
        }

        //***********************************************************************
        #region private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)

        private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)
        {
            // A tick already running when the timer stops can still complete.
            tmrLoggerRecordTimer.Stop();
            tmrLoggerRecordTimer.Close();
            tmrLoggerRecordTimer.Dispose();
        }

        #endregion
        //***********************************************************************
    }
}
