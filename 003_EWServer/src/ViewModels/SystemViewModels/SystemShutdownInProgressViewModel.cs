/*
 * Shows shutdown progress. The active sources are read once at construction. Each
 * SystemShutdownInProgressMessage becomes a line with the matching source name and the audio file
 * name. ShutdownNowCommand broadcasts a SystemShutdownMessage with true as its argument.
 */
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Services.SourceServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Model;
using System.Collections.ObjectModel;

namespace EW_Server.ViewModels.SystemViewModels
{
    public class SystemShutdownInProgressViewModel:ViewModelBase
    {
        #region CTORS
        public SystemShutdownInProgressViewModel()
        {

            ShutdownNowCommand = new RelayCommand(() => ShutdownNow());
            Messenger.Default.Register<SystemShutdownInProgressMessage>(this, (obj) => OnMessageReceived_SystemShutdownInProgress(obj));
            // Sources are read only here, so a source that becomes active afterwards is shown with
            // an empty name.
            GetSources();
        }
        #endregion
        #region PROPERTIES - COMMAND
        public RelayCommand ShutdownNowCommand { get; private set; }
        #endregion
        #region TEXT PROPERTIES
        private string message = "";

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                RaisePropertyChanged(() => Message);
            }
        }
        #endregion

        #region  METHODS
        private void GetSources()
        {
            SourceService _sourceService = new SourceService();
            Sources_All = _sourceService.GetAllActiveSources();
        }

        private void ShutdownNow()
        {

            SystemShutdownMessage ss = new SystemShutdownMessage(true);
            Messenger.Default.Send(ss);
        }

        #endregion

        /// <summary>
        /// The initializer runs before the constructor body, so the collection exists before
        /// GetSources replaces it.
        /// </summary>
        private ObservableCollection<Source> Sources_All = new ObservableCollection<Source>();

        #region EVENTS
        void OnMessageReceived_SystemShutdownInProgress(SystemShutdownInProgressMessage obj)
        {

            // Without a matching SourceID the name stays empty and the text begins with the
            // spaces; if several sources match, the last one wins.
            string sourceName = "";
            foreach (Source source in Sources_All)
            {
                if(obj.SourceID == source.SourceID)
                {

                    sourceName = source.SourceName;
                }
            }
            // For example, source "Lobby" and file "a.wav" give "Lobby  Audio File: a.wav"; each
            // message replaces the previous text.
            Message = sourceName + "  Audio File: " + obj.FileName;


        }

        #endregion
    }
}
