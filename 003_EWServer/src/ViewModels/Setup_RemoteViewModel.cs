/*
 * Backs the remote-recording setup dialog by editing a copy of one Source and handing the result
 * back through the default MVVM Light messenger. A SetupWindowSelectedSourceMessage must arrive
 * first, because OnSourceReceived creates NewSource, stores its index and loads the GPIO device
 * list that SelectedGPIODevice picks from. Each number-picker command places the shared picker
 * dialog near the mouse, sends a NumberPickerMessage tagged with a parameter key, and shows the
 * dialog. The matching NumberPickerApplyMessage returns to OnNumberPickerApplyReceived, which
 * writes the value into NewSource by that key and closes the dialog. Save sends
 * UpdateSourceMessage with the copy and index, and Cancel sends CancelSetupWindowMessage.
 */
using EW;
using EW_Server.Commands;
using EW_Server.IOC;
using EW_Server.Messages;
using EW_Server.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using Model;
using NAudio.CoreAudioApi;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace EW_Server.ViewModels
{
    /// <summary>
    /// The option lists are filled once in the constructor and are not reloaded when a different
    /// source arrives; only NewSource, the index and the GPIO list change per source.
    /// </summary>
    class Setup_RemoteViewModel : ViewModelBase
    {

        /// <summary>
        /// Both message fields are rebuilt on every send, so each holds only the last message sent.
        /// </summary>
        private CancelSetupWindowMessage cancelSetupWindowMessage;
        private UpdateSourceMessage updateSourceMessage;

        /// <summary>
        /// Read only by LoadModels to build the option lists.
        /// </summary>
        private SourceParameterService sourceParameterService;


        public RelayCommand cmdBrowseFolder { get; private set; }
        /// <summary>
        /// Asks, by window name, for the GPIO devices window to be opened.
        /// </summary>
        public RelayCommand SetupGPIOCommand { get; set; }

        public ObservableCollection<Option> FileTypes { get; set; }
        public ObservableCollection<Option> ChannelModes { get; set; }
        public ObservableCollection<Option> SampleRate { get; set; }
        public ObservableCollection<Option> BitsPerSample { get; set; }
        public ObservableCollection<Option> BitRate { get; set; }
        public ObservableCollection<Option> AudioProcessing { get; set; }
        public ObservableCollection<Option> SaveBin { get; set; }
        public ObservableCollection<Option> ArchiveTask { get; set; }
        public ObservableCollection<Option> StartStopCommands { get; set; }
        public ICommand cmdSave { get; set; }
        public ICommand cmdCancel { get; set; }
        public ICommand cmdNP_SaveFor { get; set; }
        public ICommand cmdNP_StartInput { get; set; }
        public ICommand cmdNP_StartDelay { get; set; }
        public ICommand cmdNP_StopInput { get; set; }
        public ICommand cmdNP_StopDelay { get; set; }
        public ICommand cmdNP_NotificationRelay { get; set; }
        public ICommand cmdNP_NotificationRelay_2 { get; set; }



        /// <summary>
        /// The order matters: LoadServices creates sourceParameterService, which LoadModels reads,
        /// and it registers the handlers before any message can be delivered.
        /// </summary>
        public Setup_RemoteViewModel()
        {
            LoadServices();
            LoadCommands();
            LoadModels();
        }


        private void LoadServices()
        {
            // The handlers register on the shared default messenger, keyed by message type, so
            // replies from the picker dialog reach this instance without a direct reference to it.
            Messenger = new Messenger();
            Messenger.Default.Register<SetupWindowSelectedSourceMessage>(this, OnSourceReceived);
            Messenger.Default.Register<NumberPickerApplyMessage>(this, OnNumberPickerApplyReceived);

            // One picker service is reused by all seven number-picker commands; each command
            // positions it again before showing it.
            dialogService_NumberPicker = new DialogService_NumberPicker();

            sourceParameterService = new SourceParameterService();

        }

        private void LoadCommands()
        {
            // Every can-execute delegate in this view model returns true, so these commands are
            // always enabled.
            cmdSave = new CustomCommand(SaveSource, CanSaveSource);
            cmdCancel = new CustomCommand(Cancel, CanCancel);
            SetupGPIOCommand = new RelayCommand(() => OpenGPIOdevices() );
            cmdNP_SaveFor = new CustomCommand(ShowNumberPicker_SaveFor, CanShowNumberPicker_SaveFor);
            cmdNP_StartInput = new CustomCommand(ShowNumberPicker_StartInput, CanShowNumberPicker_StartInput);
            cmdNP_StartDelay = new CustomCommand(ShowNumberPicker_StartDelay, CanShowNumberPicker_StartDelay);
            cmdNP_StopInput = new CustomCommand(ShowNumberPicker_StopInput, CanShowNumberPicker_StopInput);
            cmdNP_StopDelay = new CustomCommand(ShowNumberPicker_StopDelay, CanShowNumberPicker_StopDelay);
            cmdNP_NotificationRelay = new CustomCommand(ShowNumberPicker_NotificationRelay, CanShowNumberPicker_NotificationRelay);
            cmdNP_NotificationRelay_2 = new CustomCommand(ShowNumberPicker_NotificationRelay_2, CanShowNumberPicker_NotificationRelay_2);
            
            
            cmdBrowseFolder = new RelayCommand(() => ShowBrowseFolderDialog());
        }

        private void LoadModels()
        {
            // Channel modes and archive tasks are built from enums through the generic helper, and
            // the other lists come from dedicated service methods; SaveBin uses the remote
            // variant.
            FileTypes = sourceParameterService.GetFileTypes();
            ChannelModes = sourceParameterService.GetOptionParameters<Enums.CHANNEL_MODE>();
            SampleRate = sourceParameterService.GetSampleRate();
            BitsPerSample = sourceParameterService.GetBitsPerSample();
            BitRate = sourceParameterService.GetBitRate();
            SaveBin = sourceParameterService.GetSaveBin_Remote();
            ArchiveTask = sourceParameterService.GetOptionParameters<Enums.ARCHIVE_TASK>();
            AudioProcessing = sourceParameterService.GetAudioProcessing();
            StartStopCommands = sourceParameterService.GetStartStopCommands();
        }


        /// <summary>
        /// Replaced with the rack service's device list each time a source arrives.
        /// </summary>
        private ObservableCollection<GPIO> _gpioDevices;
        public ObservableCollection<GPIO> GPIODevices
        {
            get
            {
                return _gpioDevices;
            }
            set
            {
                // The reference check skips redundant change notifications when the same list is
                // assigned again.
                if (value != _gpioDevices)
                {
                    _gpioDevices = value;
                    RaisePropertyChanged(() => GPIODevices);
                }
            }
        }

        private GPIO selectedGPIODevice;
        public GPIO SelectedGPIODevice
        {
            get
            {
                return selectedGPIODevice;
            }
            set
            {
                if (value != selectedGPIODevice)
                {
                    selectedGPIODevice = value;
                    RaisePropertyChanged(() => SelectedGPIODevice);

                    // The guard covers a selection made before any source arrives and a null
                    // selection, which FirstOrDefault yields when no device name matches; in both
                    // cases NewSource keeps its stored device name and index.
                    if (NewSource != null && SelectedGPIODevice != null)
                    {
                        NewSource.strIODevice = selectedGPIODevice.Name;
                        NewSource.intIODeviceIndex = selectedGPIODevice.Index;
                        
                        RaisePropertyChanged(() => NewSource);
                    }

                }
            }
        }

        /// <summary>
        /// Holds the copy built in OnSourceReceived; every setter, picker and folder dialog writes
        /// into it until Save sends it.
        /// </summary>
        private Source _newSource;
        public Source NewSource
        {
            get
            {
                return _newSource;
            }
            set
            {
                if (value != _newSource)
                {
                    _newSource = value;
                    RaisePropertyChanged(() => NewSource);
                }
            }
        }

        /// <summary>
        /// The index from the selected-source message, sent back unchanged with the edited copy in
        /// UpdateSourceMessage.
        /// </summary>
        private int _sourceID;
        private Messenger Messenger;
        private DialogService_NumberPicker dialogService_NumberPicker;

        private bool CanCancel(object obj)
        {
            return true;
        }

        /// <summary>
        /// Sends the cancel request with true and leaves NewSource untouched.
        /// </summary>
        private void Cancel(object obj)
        {
            cancelSetupWindowMessage = new CancelSetupWindowMessage(true);
            Messenger.Default.Send<CancelSetupWindowMessage>(cancelSetupWindowMessage);

        }

        private bool CanSaveSource(object obj)
        {
            return true;
        }

        /// <summary>
        /// The field is sent as it stands; if no source message has arrived yet, it carries null.
        /// </summary>
        private void SaveSource(object obj)
        {
            updateSourceMessage = new UpdateSourceMessage(_newSource, _sourceID);
            Messenger.Default.Send<UpdateSourceMessage>(updateSourceMessage);
        }



        /// <summary>
        /// Only sends an open request naming the window; whatever opens it listens for
        /// OpenWindowDialogMessage.
        /// </summary>
        private void OpenGPIOdevices()
        {
            Messages.SystemMessages.OpenWindowDialogMessage openWindowMessage = new Messages.SystemMessages.OpenWindowDialogMessage("GPIODevicesWindow");
            Messenger.Default.Send<Messages.SystemMessages.OpenWindowDialogMessage>(openWindowMessage);
        }


         

        /// <summary>
        /// Starts in the current archive path and reads _newSource, so a source must have arrived;
        /// on Ok the chosen folder replaces the path, and on cancel nothing changes.
        /// </summary>
        private void ShowBrowseFolderDialog()
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog { InitialDirectory = _newSource.RemoteArchivePath, IsFolderPicker = true,
                Title = "Select Remote Archive Folder"};
            
            
            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                _newSource.RemoteArchivePath = dialog.FileName;
                RaisePropertyChanged(() => NewSource);
            }
        }




        private bool CanShowNumberPicker_SaveFor(object obj)
        {
            return true;
        }

        /// <summary>
        /// The steps run in a fixed order: position the dialog, send the message that configures
        /// it, then show it.
        /// </summary>
        private void ShowNumberPicker_SaveFor(object obj)
        {
            var mousePoint = System.Windows.Forms.Control.MousePosition;
            // Offsets of +20 and -150 from the cursor are passed to Init_NumberPicker.
            dialogService_NumberPicker.Init_NumberPicker(mousePoint.X + 20, mousePoint.Y - 150);

            // The key "RemoteSaveFor" must match the string tested in OnNumberPickerApplyReceived,
            // or the picked value is dropped; the last argument seeds the picker with the current
            // value.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "RemoteSaveFor", "Days", 0, 365, 5, 1, NewSource.RemoteSaveFor);
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private bool CanShowNumberPicker_StartInput(object obj)
        {
            return true;
        }

        private void ShowNumberPicker_StartInput(object obj)
        {
            var mousePoint = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(mousePoint.X + 20, mousePoint.Y - 150);

            // The key "RemoteStartInput" is matched on apply and written to GPIOStartInput.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "RemoteStartInput", "Opto", 0, 16, 1, 1, NewSource.GPIOStartInput);
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private bool CanShowNumberPicker_StartDelay(object obj)
        {
            return true;
        }

        private void ShowNumberPicker_StartDelay(object obj)
        {
            var mousePoint = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(mousePoint.X + 20, mousePoint.Y - 150);

            // StartDelay is cast to int for the message; the apply handler assigns the int result
            // back to StartDelay.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "RemoteStartDelay", "Seconds", 0, 600, 5, 1, (int)NewSource.StartDelay);
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }


        private bool CanShowNumberPicker_StopInput(object obj)
        {
            return true;
        }

        private void ShowNumberPicker_StopInput(object obj)
        {
            var mousePoint = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(mousePoint.X + 20, mousePoint.Y - 150);

            // The key "RemoteStopInput" is matched on apply and written to GPIOStopInput.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "RemoteStopInput", "Opto", 0, 16, 1, 1, NewSource.GPIOStopInput);
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private bool CanShowNumberPicker_StopDelay(object obj)
        {
            return true;
        }

        private void ShowNumberPicker_StopDelay(object obj)
        {
            var mousePoint = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(mousePoint.X + 20, mousePoint.Y - 150);

            // StopDelay is cast to int here, as StartDelay is in the start-delay picker.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "RemoteStopDelay", "Seconds", 0, 600, 5, 1, (int)NewSource.StopDelay);
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }


        private bool CanShowNumberPicker_NotificationRelay(object obj)
        {
            return true;
        }

        private void ShowNumberPicker_NotificationRelay(object obj)
        {
            var mousePoint = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(mousePoint.X + 20, mousePoint.Y - 150);

            // The key "RemoteNotificationRelay" is matched on apply and written to
            // NotificationRelay.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "RemoteNotificationRelay", "Relay", 0, 16, 1, 1, NewSource.NotificationRelay);
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private bool CanShowNumberPicker_NotificationRelay_2(object obj)
        {
            return true;
        }
        private void ShowNumberPicker_NotificationRelay_2(object obj)
        {
            var mousePoint = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(mousePoint.X + 20, mousePoint.Y - 150);

            // A separate key, "RemoteNotificationRelay_2", keeps this picker's result apart from
            // the first relay's and writes it to NotificationRelay2.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "RemoteNotificationRelay_2", "Relay", 0, 16, 1, 1, NewSource.NotificationRelay2);
            Messenger.Default.Send<NumberPickerMessage>(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }


        /// <summary>
        /// Each key is tested in turn and at most one matches; for example Parameter
        /// "RemoteStopDelay" with Value 30 sets StopDelay to 30. An unknown key changes nothing,
        /// but the dialog still closes.
        /// </summary>
        private void OnNumberPickerApplyReceived(NumberPickerApplyMessage obj)
        {
            if (obj.Parameter == "RemoteSaveFor") NewSource.RemoteSaveFor = obj.Value;
            if (obj.Parameter == "RemoteStartInput") NewSource.GPIOStartInput = obj.Value;
            if (obj.Parameter == "RemoteStartDelay") NewSource.StartDelay = obj.Value;
            if (obj.Parameter == "RemoteStopInput") NewSource.GPIOStopInput = obj.Value;
            if (obj.Parameter == "RemoteStopDelay") NewSource.StopDelay = obj.Value;
            if (obj.Parameter == "RemoteNotificationRelay") NewSource.NotificationRelay = obj.Value;
            if (obj.Parameter == "RemoteNotificationRelay_2") NewSource.NotificationRelay2 = obj.Value;
            // These members of Source do not notify: the picked value shows through NewSource.
            RaisePropertyChanged(() => NewSource);

            // The picker is closed here, after its value has been applied, not by the commands
            // that opened it.
            dialogService_NumberPicker.CloseDialog_NumberPicker();
        }



        /// <summary>
        /// NewSource is built with Source's copy constructor from the sent source, and the GPIO
        /// list is fetched again from the rack service on every new source.
        /// </summary>
        private void OnSourceReceived(SetupWindowSelectedSourceMessage obj)
        {
            Source source = obj.Source;
            NewSource = new Source(source);
            _sourceID = obj.Index;
            // The rack service is resolved from the IoC container on each call rather than stored.
            GPIODevices = SimpleIoc.Default.GetInstance<IRackService>().GetGPIODevices();
            // The picker opens on the source's stored device.
            SelectedGPIODevice = GPIODevices.FirstOrDefault(device => device.Name == source.strIODevice);
        }

    }

}
