/*
 * Edits the application settings. The constructor reads them from AppSettingsRepository. Save
 * writes them back and passes the same object to the rack service from the SimpleIoc container.
 * Number picker messages from a sender whose name contains "AppSettingsRunTime" set the daily hour
 * or minute. OpenWindowCommand asks the window host to open the report retention window when given
 * that exact window name.
 */
using Model;
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using EW_Server.Services;
using EW_Server.Messages.SystemMessages;
using EW_Server.IOC;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

using EW_Server.Messages;
using DAL.SystemSettings;

using DAL;

namespace EW_Server.ViewModels.SystemViewModels
{
    public class AppSettingsViewModel : ViewModelBase
    {

        #region CTORS

        public AppSettingsViewModel()
        {
            // Messenger registration happens before the settings are loaded, so a
            // NumberPickerApplyMessage that arrives earlier would find AppSettings still null.
            LoadCommands();
            LoadServices();
            OpenAppSettings();
        }

        #endregion

        #region COMMANDS

        #region Properties.. Commands

        public RelayCommand Save { get; private set; }
        public RelayCommand<object> OpenWindowCommand { get; private set; }
        #endregion

        #region Methods.. Commands

        private void LoadCommands()
        {
            Save = new RelayCommand(() => SaveAppSettings());
            OpenWindowCommand = new RelayCommand<object>((windowToOpen) => OpenWindow(windowToOpen));
        }       
        private void OpenWindow(object windowToOpen)
        {

            // The cast needs a string or null: another type throws InvalidCastException, and null
            // matches nothing, so nothing opens.
            if((string)windowToOpen == "ReportRetentionWindow")
            {
                OpenWindowDialogMessage _msg = new OpenWindowDialogMessage("ReportRetentionWindow");
                Messenger.Default.Send(_msg);
            }
         
        }
        #endregion

        #endregion
        #region PROPERTIES 

        private Model.AppSettings appSettings;

        public Model.AppSettings AppSettings
        {
            get { return appSettings; }
            set
            {
                appSettings = value;
                RaisePropertyChanged(() => AppSettings);
            }
        }
        #endregion

        #region METHODS

        private void SaveAppSettings()
        {

            DAL.SystemSettings.IAppSettingsRepository _appSettingsRepository = new DAL.SystemSettings.AppSettingsRepository();
           // Persisted first, then handed to the rack service whatever the save call returned.
           _appSettingsRepository.SaveAppSettings(AppSettings);
            IRackService _rackService = SimpleIoc.Default.GetInstance<IRackService>();
            _rackService.SetAppSettings(AppSettings);

        }


        #endregion

        private void LoadServices()
        {
            Messenger.Default.Register<NumberPickerApplyMessage>(this, (obj) => OnMessageReceived_NumberPickerApplyMessage(obj));
        }
        private void OpenAppSettings()
        {            
            DAL.SystemSettings.IAppSettingsRepository _appSettingsRepository = new DAL.SystemSettings.AppSettingsRepository();
            AppSettings = _appSettingsRepository.OpenAppSettings();
           
        }


        #region Event raised from NumberPicker_Applied (UserControlsLib)
        void OnMessageReceived_NumberPickerApplyMessage(NumberPickerApplyMessage obj)
        {

            // Contains rather than equality, so any sender whose name includes
            // "AppSettingsRunTime" is accepted. A Parameter other than "Hour" or "Minute" changes
            // nothing but still raises the notification.
            if(obj.SenderName.Contains("AppSettingsRunTime"))
            {
                if(obj.Parameter == "Hour")
                {
                    AppSettings.SystemDaily_Hour = obj.Value;
                }
                if(obj.Parameter == "Minute")
                {
                    AppSettings.SystemDaily_Minute = obj.Value;
                }

                // Raised for AppSettings as a whole, so bindings on its members re-read the new
                // hour and minute.
                RaisePropertyChanged(() => AppSettings);
            }


        }
        #endregion
    }
}
