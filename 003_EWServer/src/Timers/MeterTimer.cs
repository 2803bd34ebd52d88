/*
 * Refreshes meter levels ten times a second on a DispatcherTimer, passing the meters and recorders
 * to MeterService and keeping what it returns. An UpdateViewMessage replaces both collections with
 * those from IRackService, so later ticks use the new rack. On shutdown the timer stops and the
 * meters are set to zero once.
 */
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.RackMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services.MeterServices;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace EW_Server.Timers
{
    public class MeterTimer
    {
        private MeterService meterService;
        private ObservableCollection<Meter> _meters;
        private ObservableCollection<Recorder> _recorders;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher of the thread that creates it.
        /// </summary>
        private DispatcherTimer tmrMeters = new DispatcherTimer();

        // CONSTRUCTOR
        public MeterTimer(ObservableCollection<Meter> meters, ObservableCollection<Recorder> recorders)
        {
            _meters = meters;
            _recorders = recorders;
            Messenger.Default.Register<SystemShutdownPendingMessage>(this, OnSystemShutdownPendingMessageReceived);
            Messenger.Default.Register<UpdateViewMessage>(this, OnMessageReceived_UpdateView);
            meterService = new MeterService();
            // The timer starts at once, so meters update from construction.
            StartTimer();
        }

        // METHODS
        #region private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)

        private void OnSystemShutdownPendingMessageReceived(SystemShutdownPendingMessage obj)
        {
            tmrMeters.Stop();
            // Zeroing after Stop means no later tick overwrites the zero levels.
            _meters = meterService.GetLevels_Zero(_meters);
        }
        #endregion

        #region private void OnMessageReceived_UpdateView(UpdateViewMessage obj)

        private void OnMessageReceived_UpdateView(UpdateViewMessage obj)
        {
            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            // The fetched collections replace the ones given to the constructor.
            _meters = rackService.GetMeters();
            _recorders = rackService.GetRecorders();
        }
        #endregion

        public void StartTimer()
        {
            tmrMeters.Tick += MetersTimer_Tick;
            // 100 ms gives ten meter updates per second.
            tmrMeters.Interval = TimeSpan.FromMilliseconds(100);
            tmrMeters.Start();
        }

        private void MetersTimer_Tick(object sender, EventArgs e)
        {
            // The result is stored back, so the service may return the same collection or a new
            // one.
            _meters = meterService.GetLevels(_meters, _recorders);
        } 
    }
}
