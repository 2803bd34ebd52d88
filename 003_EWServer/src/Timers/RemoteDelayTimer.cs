/*
 * Delays remote record start and stop requests per source and fires them when they fall due. An
 * AddToRemoteDelayQueueMessage appends a due time to the target source's start or stop queue. A
 * 500 ms timer tick sends a RecordStateChangedMessage for each queue head whose time has passed,
 * then removes it. A ClearRemoteDelayQueueMessage empties every queue and sets whether new
 * requests are accepted. The queues live on the Source models, in the two collections shared with
 * the constructor's caller, and a shutdown message stops and disposes the timer.
 */
using EW_Server.Messages.RecordMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.ViewModels;
using EW_Server.ViewModels.SystemViewModels;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Timers;

namespace EW_Server.Timers
{
    public class RemoteDelayTimer
    {
        System.Timers.Timer tmrRemoteDelayRecordTimer;
        DateTime dtCurrentTime;
        RecordStateChangedMessage recordStateChangedMessage;

        ObservableCollection<Model.Source> Sources;
        ObservableCollection<Model.Source> Sources_Right;

        /// <summary>
        /// Set by each ClearRemoteDelayQueueMessage. While it is false, add requests are dropped
        /// until another clear message sets it back to true.
        /// </summary>
        private bool AllowNewRecordRequests = true;
       

        public RemoteDelayTimer(ObservableCollection<Model.Source> sources, ObservableCollection<Model.Source> sources_Right)
        {
            Messenger.Default.Register<SystemShutdownPendingMessage>(this, OnSystemShutdownPendingMessageReceived);
            Messenger.Default.Register<AddToRemoteDelayQueueMessage>(this, OnMessageReceived_AddToRemoteDelayQueue);
            Messenger.Default.Register<ClearRemoteDelayQueueMessage>(this, OnMessageReceived_ClearRemoteDelayQueue);
            Sources = sources;
            Sources_Right = sources_Right;

            StartTimer();
        }

        private void StartTimer()
        {
            tmrRemoteDelayRecordTimer = new System.Timers.Timer(500);
            tmrRemoteDelayRecordTimer.Elapsed += OnTick_RemoteDelayRecord;
            tmrRemoteDelayRecordTimer.AutoReset = true;
            tmrRemoteDelayRecordTimer.Enabled = true;
            tmrRemoteDelayRecordTimer.Start();
        }

        private void OnTick_RemoteDelayRecord(Object sender, EventArgs e)
        {
            // Taken once per tick, so every source in both collections is compared against the
            // same instant.
            dtCurrentTime = System.DateTime.Now;
            

            foreach(Model.Source source in Sources)
            {
                // Only the head of each queue is checked, and at most one entry per queue is sent
                // per tick. Two entries due at once therefore go out 500 ms apart, and an entry
                // queued behind a later-due head waits for that head. Stops are handled before
                // starts, so if both are due the stop message goes first.
                if (source.RemoteDelayQueue_Stop.Count > 0)
                {
                    // The due time must be strictly earlier than now; a time equal to the captured
                    // instant waits for the next tick.
                    if(source.RemoteDelayQueue_Stop[0] < dtCurrentTime)
                    {
                        recordStateChangedMessage = new RecordStateChangedMessage(source.SourceID, EW.Enums.RECORD_TYPE.Remote, source.DualMonoMode, source.ChannelMode_Log, EW.Enums.RECORD_ACTION.STOP, false);
                        Messenger.Default.Send(recordStateChangedMessage);

                       
                        source.RemoteDelayQueue_Stop.RemoveAt(0);
                    }
                }
                if (source.RemoteDelayQueue_Start.Count > 0)
                {
                    if (source.RemoteDelayQueue_Start[0] < dtCurrentTime)
                    {
                        recordStateChangedMessage = new RecordStateChangedMessage(source.SourceID, EW.Enums.RECORD_TYPE.Remote, source.DualMonoMode, source.ChannelMode_Log, EW.Enums.RECORD_ACTION.START, false);
                        Messenger.Default.Send(recordStateChangedMessage);
                       
                        source.RemoteDelayQueue_Start.RemoveAt(0);
                    }
                }
            }

            // Same handling for Sources_Right, whose sources are queued under SourceIDs of 100 and
            // above.
            foreach(Model.Source source in Sources_Right)
            {
                if (source.RemoteDelayQueue_Stop.Count > 0)
                {
                    if (source.RemoteDelayQueue_Stop[0] < dtCurrentTime)
                    {
                        recordStateChangedMessage = new RecordStateChangedMessage(source.SourceID, EW.Enums.RECORD_TYPE.Remote, source.DualMonoMode, source.ChannelMode_Log, EW.Enums.RECORD_ACTION.STOP, false);
                        Messenger.Default.Send(recordStateChangedMessage);

                        source.RemoteDelayQueue_Stop.RemoveAt(0);
                    }
                }
                if (source.RemoteDelayQueue_Start.Count > 0)
                {
                    if (source.RemoteDelayQueue_Start[0] < dtCurrentTime)
                    {
                        recordStateChangedMessage = new RecordStateChangedMessage(source.SourceID, EW.Enums.RECORD_TYPE.Remote, source.DualMonoMode, source.ChannelMode_Log, EW.Enums.RECORD_ACTION.START, false);
                        Messenger.Default.Send(recordStateChangedMessage);

                        source.RemoteDelayQueue_Start.RemoveAt(0);
                    }
                }
            }
        }

        private void OnMessageReceived_AddToRemoteDelayQueue(AddToRemoteDelayQueueMessage obj)
        {
            if (!AllowNewRecordRequests) return;

            Model.Source cursource;

            // IDs above 99 index Sources_Right after subtracting 100, and the others index Sources
            // directly. For example, 103 selects Sources_Right[3] and 5 selects Sources[5]. An ID
            // past the end of either collection throws from the indexer.
            if (obj.RemoteDelayItem.SourceID > 99)
                cursource = Sources_Right[obj.RemoteDelayItem.SourceID - 100];
            else
                cursource = Sources[obj.RemoteDelayItem.SourceID];

            // Delays are in seconds, as the setup picker sets them: a StartDelay of 2 queues a start
            // due two seconds from now. Any action other than Start is queued as a stop.
            if (obj.RemoteDelayItem.ScheduleAction == EW.Enums.RECORD_ACTION.START)
                cursource.RemoteDelayQueue_Start.Add(System.DateTime.Now.AddSeconds(cursource.StartDelay));
            else
                cursource.RemoteDelayQueue_Stop.Add(System.DateTime.Now.AddSeconds(cursource.StopDelay));
        }

        private void OnMessageReceived_ClearRemoteDelayQueue(ClearRemoteDelayQueueMessage obj)
        {
            // The flag is set before clearing and the clear always runs, so a message carrying
            // false both empties the queues and blocks new entries.
            AllowNewRecordRequests = obj.AllowNewRecordRequests;
            foreach (Model.Source cursource in Sources)
            {
                cursource.RemoteDelayQueue_Start.Clear();
                cursource.RemoteDelayQueue_Stop.Clear();
            }

            foreach (Model.Source cursource in Sources_Right)
            {
                cursource.RemoteDelayQueue_Start.Clear();
                cursource.RemoteDelayQueue_Stop.Clear();
            }
        }

        private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)
        {
            tmrRemoteDelayRecordTimer.Stop();
            tmrRemoteDelayRecordTimer.Close();
            tmrRemoteDelayRecordTimer.Dispose();
        }
    }
}
