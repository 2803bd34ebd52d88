/*
 * Shows the startup status on the splash screen. The text starts as "Loading..." and is replaced
 * by the StartupMessage of each SystemReadyMessage received on the default messenger.
 */
using EW_Server.Messages;
using EW_Server.Messages.SystemMessages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace EW_Server.ViewModels.Splash
{
    public class SplashViewModel:ViewModelBase
    {
        #region CTORS
        public SplashViewModel()
        {
            // System Ready Event
            Messenger.Default.Register<SystemReadyMessage>(this, (obj) => OnMessageReceived_SystemReady(obj));

        }
        #endregion

        #region PROPERTIES 
        private string systemStartupStatus = "Loading...";
        public string SystemStartupStatus { get { return systemStartupStatus; } set { systemStartupStatus = value; RaisePropertyChanged(() => SystemStartupStatus); } }

        #endregion

        #region EVENTS 
        private void OnMessageReceived_SystemReady(SystemReadyMessage obj)
        {

            // Each message overwrites the text, so the most recent one is what the splash shows.
            SystemStartupStatus = obj.StartupMessage;
        }


        #endregion
    }
}
