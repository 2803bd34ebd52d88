using EW_Server.Classes;
using EW_Server.Messages.SystemMessages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace EW_Server
{
    /// <summary>
    /// Shows the splash, then creates the Rack on the UI thread, which runs startup. When the rack
    /// reports ready, the rack view opens with its view model.
    /// </summary>
    public partial class App : Application
    {
        private Rack rack;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Registered before the splash, so the rack view opens before the splash closes itself
            // on the same message and the application never runs without a window.
            Messenger.Default.Register<SystemReadyMessage>(this, OnMessageReceived_SystemReady);
            new SplashWindow().Show();
            rack = new Rack();
        }

        private void OnMessageReceived_SystemReady(SystemReadyMessage obj)
        {
            if (!obj.SystemReady)
                return;
            rack.DialogService.Show_RackView(new RackViewModel());
        }
    }
}
