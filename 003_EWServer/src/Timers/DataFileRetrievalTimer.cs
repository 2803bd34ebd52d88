/*
 * Runs the data file retrieval service once at construction and then every three minutes on a
 * System.Timers.Timer, whose Elapsed handler runs on a thread-pool thread. A
 * SystemShutdownPendingMessage from the default Messenger stops and disposes the timer, then makes
 * one last retrieval call.
 */
using EW_Server.Messages.SystemMessages;
using EW_Server.Services.GPIO_Services;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Timers;

namespace EW_Server.Timers
{
    class DataFileRetrievalTimer
    {
        System.Timers.Timer tmrDataFileRetrieval;
        DataFileRetrievalService dataFileRetrievalService;
        private bool ShutdownPending = false;

        public DataFileRetrievalTimer()
        {
            dataFileRetrievalService = new DataFileRetrievalService();
            Messenger.Default.Register<SystemShutdownPendingMessage>(this, OnSystemShutdownPendingMessageReceived);
            StartTimer();

            // Called after the timer is started, so the first retrieval happens now rather than
            // three minutes later.
            dataFileRetrievalService.Retrieve();
        }

        private void StartTimer()
        {
            // Run every 3 minutes
            tmrDataFileRetrieval = new System.Timers.Timer(3 * 60 * 1000);
            tmrDataFileRetrieval.Elapsed += OnTimedEvent_Tick;
            tmrDataFileRetrieval.AutoReset = true;
            tmrDataFileRetrieval.Enabled = true;
            tmrDataFileRetrieval.Start();
        }

        private void OnTimedEvent_Tick(Object sender, EventArgs e)
        {
            dataFileRetrievalService.Retrieve();
        }

        // Shut down Timer
        private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)
        {
            tmrDataFileRetrieval.Stop();

            tmrDataFileRetrieval.Dispose();

            // Run retrieval before Shut down
            dataFileRetrievalService.Retrieve();
        }
    }
}
