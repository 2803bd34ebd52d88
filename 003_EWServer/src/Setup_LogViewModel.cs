/*
 * Edits one selected source's log settings and reports the result through the shared MVVM Light
 * messenger. A SetupWindowSelectedSourceMessage supplies the source and its slot index, and
 * NumberPickerApplyMessage writes picked numbers back into it. Save sends an UpdateSourceMessage,
 * Cancel sends a CancelSetupWindowMessage, and the silence-detector command sends a SetupMessage
 * for the meters panel. Each number picker is placed near the mouse, fed a NumberPickerMessage
 * holding a parameter key and bounds, and then shown; the apply handler matches that key and
 * closes the picker. NewSource stays null until a selection message arrives, so commands that read
 * it need one first.
 */
using EW_Server.Commands;
using EW_Server.Messages;
using EW_Server.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.WindowsAPICodePack.Dialogs;
using Model;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace EW_Server
{
    public class Setup_LogViewModel : ViewModelBase
    {
        private CancelSetupWindowMessage cancelSetupWindowMessage;
        private UpdateSourceMessage updateSourceMessage;

        /// <summary>
        /// Supplies every option list that LoadModels binds to the view.
        /// </summary>
        private SourceParameterService sourceParameterService;
        /// <summary>
        /// LoadServices must run before LoadModels, because LoadModels reads
        /// sourceParameterService, which is still null until LoadServices creates it.
        /// </summary>
        public Setup_LogViewModel()
        {
            LoadServices();
            LoadCommands();
            LoadModels();
        }

        #region Properties
        public ICommand cmdSave { get; set; }
        public ICommand cmdCancel { get; set; }
        public RelayCommand cmdBrowseFolder { get; set; }
        public RelayCommand SetupSilenceDetectorCommand { get; set; }
        public ICommand cmdNP_Offset { get; set; }
        public ICommand cmdNP_SaveFor { get; set; }
        public ICommand cmdNP_SDThreshold { get; set; }
        public ICommand cmdNP_SDDelay { get; set; }
        #endregion Properties

        #region Services
        private void LoadServices()
        {
            Messenger = new Messenger();

            // Both handlers register on the static default messenger with this as recipient and no
            // token, so every message of these two types sent on it arrives here, whoever sends
            // it.
            Messenger.Default.Register<SetupWindowSelectedSourceMessage>(this, OnSourceReceived);
            Messenger.Default.Register<NumberPickerApplyMessage>(this, OnNumberPickerApplyReceived);

            dialogService_NumberPicker = new DialogService_NumberPicker();
            sourceParameterService = new SourceParameterService();
        }
        #endregion Services

        #region Commands
        private void LoadCommands()
        {
            cmdSave = new CustomCommand(SaveSource, CanSaveSource);
            cmdCancel = new CustomCommand(Cancel, CanCancel);
            cmdBrowseFolder = new RelayCommand(() => ShowBrowseFolderDialog());
            SetupSilenceDetectorCommand = new RelayCommand(() => ShowSetup_SilenceDetector());
            cmdNP_Offset = new CustomCommand(ShowNumberPicker_Offset, CanShowNumberPicker_Offset);
            cmdNP_SaveFor = new CustomCommand(ShowNumberPicker_SaveFor, CanShowNumberPicker_SaveFor);
            cmdNP_SDThreshold = new CustomCommand(ShowNumberPicker_SDThreshold, CanShowNumberPicker_SDThreshold);
            cmdNP_SDDelay = new CustomCommand(ShowNumberPicker_SDDelay, CanShowNumberPicker_SDDelay);
        }
        #endregion Commands

        #region Models
        private void LoadModels()
        {
            // Each list is filled once at construction and is not refreshed when a different
            // source is selected.
            FileTypes = sourceParameterService.GetFileTypes();
            ChannelModes = sourceParameterService.GetOptionParameters<EW.Enums.CHANNEL_MODE>();
            SampleRate = sourceParameterService.GetSampleRate();
            BitsPerSample = sourceParameterService.GetBitsPerSample();
            BitRate = sourceParameterService.GetBitRate();
            LogOnStartup = sourceParameterService.GetBool();
            SaveBin = sourceParameterService.GetSaveBin_Log();
            ArchiveTask = sourceParameterService.GetOptionParameters<EW.Enums.ARCHIVE_TASK>();
            RecordInterval = sourceParameterService.GetRecordInterval();
            AudioProcessing = sourceParameterService.GetAudioProcessing();
        }

        public ObservableCollection<Option> FileTypes { get; set; }
        public ObservableCollection<Option> ChannelModes { get; set; }
        public ObservableCollection<Option> SampleRate { get; set; }
        public ObservableCollection<Option> BitsPerSample { get; set; }
        public ObservableCollection<Option> BitRate { get; set; }
        public ObservableCollection<Option> AudioProcessing { get; set; }
        public ObservableCollection<Option> SaveBin { get; set; }
        public ObservableCollection<Option> LogOnStartup { get; set; }
        public ObservableCollection<Option> SDEnabled { get; set; }
        public ObservableCollection<Option> ArchiveTask { get; set; }
        public ObservableCollection<Option> RecordInterval { get; set; }
        #endregion Models

        #region Properties
        private Model.Source _newSource;
        /// <summary>
        /// The setter notifies only when the reference changes, so edits to fields inside the same
        /// Source need an explicit RaisePropertyChanged, as the folder dialog does.
        /// </summary>
        public Source NewSource
        {
            get { return _newSource; }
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
        /// Slot index taken from the selection message and sent back unchanged with the save, so
        /// the receiver knows which source to replace.
        /// </summary>
        private int _sourceID;
        private Visibility visibleState = Visibility.Visible;
        public Visibility VisibleState
        {
            get
            {
                return visibleState;
            }
            set
            {
                if (value != visibleState)
                {
                    visibleState = value;
                    RaisePropertyChanged(() => VisibleState);
                }
            }
        }


        #endregion Properties

        #region Messenger
        private Messenger Messenger;
        private DialogService_NumberPicker dialogService_NumberPicker;
        #endregion Messenger

        private void ShowSetup_SilenceDetector()
        {
            // NewSource is null until a SetupWindowSelectedSourceMessage arrives, so this needs a
            // selected source first. A right-hand source (ID above 99) shares its left partner's
            // meter, ID - 100.
            Messages.TopRackPanelMessages.SetupMessage setupMessage = new Messages.TopRackPanelMessages.SetupMessage(Convert.ToInt32(NewSource.SourceID > 99 ? NewSource.SourceID - 100 : NewSource.SourceID), EW.Enums.PANEL_TYPE.Meters);
            Messenger.Default.Send(setupMessage);
        }
        /// <summary>
        /// Opens the folder picker at the current archive path. On OK it writes the chosen folder
        /// into the edited source and raises NewSource by hand, since the reference itself did not
        /// change.
        /// </summary>
        private void ShowBrowseFolderDialog()
        {
            CommonOpenFileDialog commonOpenFileDialog = new CommonOpenFileDialog()
            {
                InitialDirectory = _newSource.LogArchivePath,
                IsFolderPicker = true,
                Title = "Select Log Archive Folder"
            };

            if (commonOpenFileDialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                _newSource.LogArchivePath = commonOpenFileDialog.FileName;
                RaisePropertyChanged(() => NewSource);
            }
        }
        /// <summary>
        /// Every picker command is always enabled; none of these checks look at NewSource.
        /// </summary>
        private bool CanShowNumberPicker_Offset(object obj)
        {
            return true;
        }
        /// <summary>
        /// The picker opens 20 px right of and 150 px above the cursor, so a cursor at (400, 600)
        /// places it at (420, 450). The message is sent before the dialog is shown, so the picker
        /// gets its key, bounds and start value first.
        /// </summary>
        private void ShowNumberPicker_Offset(object obj)
        {
            System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;

            dialogService_NumberPicker.Init_NumberPicker(p.X + 20, p.Y - 150);

            // The upper bound follows the record interval: an intRecordInterval of 60 allows
            // offsets 0 to 59. The key "Offset" must match the string tested in
            // OnNumberPickerApplyReceived.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "Offset", "Minutes", 0, NewSource.intRecordInterval - 1, 5, 1, NewSource.Offset);
            Messenger.Default.Send(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }
        private bool CanShowNumberPicker_SaveFor(object obj)
        {
            return true;
        }
        private void ShowNumberPicker_SaveFor(object obj)
        {
            System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;

            dialogService_NumberPicker.Init_NumberPicker(p.X + 20, p.Y - 150);

            // Retention picker limited to 0–365 days; its key "LogSaveFor" routes the applied
            // value back to NewSource.LogSaveFor.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "LogSaveFor", "Days", 0, 365, 5, 1, NewSource.LogSaveFor);
            Messenger.Default.Send(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }
        private bool CanShowNumberPicker_SDThreshold(object obj)
        {
            return true;
        }
        private void ShowNumberPicker_SDThreshold(object obj)
        {
            System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;

            dialogService_NumberPicker.Init_NumberPicker(p.X + 20, p.Y - 150);

            // Threshold range runs from -100 to 0 dB, and the key "SDThreshold" routes the applied
            // value.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "SDThreshold", "dB", -100, 0, 5, 1, NewSource.SDThreshold);
            Messenger.Default.Send(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }
        private bool CanShowNumberPicker_SDDelay(object obj)
        {
            return true;
        }
        private void ShowNumberPicker_SDDelay(object obj)
        {
            System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;

            dialogService_NumberPicker.Init_NumberPicker(p.X + 20, p.Y - 150);

            // Delay range is 0 to 600 seconds; the key "SDDelay" routes the applied value.
            NumberPickerMessage numberPickerMessage = new NumberPickerMessage("", "SDDelay", "Seconds", 0, 600, 5, 1, NewSource.SDDelay);
            Messenger.Default.Send(numberPickerMessage);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }
        #region Cancel Command
        // can cancel command
        private bool CanCancel(object obj)
        {
            return true;
        }
        // cancel command
        private void Cancel(object obj)
        {
            // The message carries no source, so nothing edited here is sent on cancel.
            cancelSetupWindowMessage = new CancelSetupWindowMessage(true);
            Messenger.Default.Send(cancelSetupWindowMessage);
        }
        #endregion Cancel Command

        #region Save Command
        // can save command
        private bool CanSaveSource(object obj)
        {
            return true;
        }
        // save command
        private void SaveSource(object obj)
        {
            // Sends the edited copy together with the original slot index.
            updateSourceMessage = new UpdateSourceMessage(_newSource, _sourceID);
            Messenger.Default.Send(updateSourceMessage);
        }
        #endregion Save Command

        /// <summary>
        /// Builds a new Source from the received one rather than holding the sender's reference.
        /// Type "Log" shows the log controls; any other type, such as "Remote", sets Hidden, which
        /// keeps their layout space.
        /// </summary>
        private void OnSourceReceived(SetupWindowSelectedSourceMessage obj)
        {
            Source newSource = obj.Source;
            NewSource = new Source(newSource);
            _sourceID = obj.Index;

            if (obj.Type == "Log")
                VisibleState = Visibility.Visible;
            else
                VisibleState = Visibility.Hidden;
        }
        /// <summary>
        /// Routes the value by the key string the picker echoes back. An unknown key changes
        /// nothing, but the picker is still closed.
        /// </summary>
        private void OnNumberPickerApplyReceived(NumberPickerApplyMessage obj)
        {
            if (obj.Parameter == "Offset")
            {
                NewSource.Offset = obj.Value;
            }
            else if (obj.Parameter == "LogSaveFor")
            {
                NewSource.LogSaveFor = obj.Value;
            }
            else if (obj.Parameter == "SDThreshold")
            {
                NewSource.SDThreshold = obj.Value;
            }
            else if (obj.Parameter == "SDDelay")
            {
                NewSource.SDDelay = obj.Value;
            }

            // Runs after any match or none, so every apply message closes the picker.
            dialogService_NumberPicker.CloseDialog_NumberPicker();
        }

    }
}
