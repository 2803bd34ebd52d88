/*
 * Keeps the list of GPIO devices for a window and opens the dialogs that add, edit, copy or assign
 * them. The list is read from GPIORepository when the object is built and again after each change.
 * The view reports its selection through NewGPIODevicesFromView, which turns the Edit and
 * assignment buttons on or off. Dialogs are opened by sending OpenWindowDialogMessage on the
 * default Messenger, and their results come back as the Update messages registered in
 * LoadServices. CanEditRemoteEvents carries state from an Edit to the update that follows it.
 * Close saves dirty devices, reloads them and hands the list to IRackService.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages.GPIOMessages;
using EW_Server.Messages;
using DAL;
using Model;
using EW_Server.IOC;
using EW_Server.Messages.SystemMessages;


namespace EW_Server.ViewModels.GPIOViewModels
{
    public class GPIOViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts null and is set by LoadModels in the constructor. Each reload assigns a new
        /// collection through the property instead of changing this one in place, so bindings are
        /// told through RaisePropertyChanged.
        /// </summary>
        private ObservableCollection<GPIO> gpioDevices = null;
        /// <summary>
        /// Starts as an empty collection so the Count checks in Add and in the command predicates
        /// work before the view reports any selection. NewGPIODevicesFromView replaces it.
        /// </summary>
        private ObservableCollection<GPIO> selectedGPIODevices = new ObservableCollection<GPIO>();

        /// <summary>
        /// SourceNumberAndName and SourceID are passed unchanged into every dialog message this
        /// class sends.
        /// </summary>
        private string SourceNumberAndName = "";
        private int SourceID = 0;
        /// <summary>
        /// Set true only when an edit dialog opens and set back to false once the update handler
        /// has used it. This way only an update that follows Edit, not one that follows Add, goes
        /// on to open remote event assignments.
        /// </summary>
        private bool CanEditRemoteEvents = false;

        private bool IsDirty = false;

        #region Construction
        public GPIOViewModel()
        {
            // Commands are built first because the property setters and NewGPIODevicesFromView
            // call RaiseCanExecuteChanged on them.
            LoadCommands();
            LoadServices();
            LoadModels();
        }
        #endregion

        #region Commands
        public RelayCommand AddCommand { get; private set; }
        public RelayCommand EditCommand { get; private set; }
        public RelayCommand RemoteEventAssignmentsCommand { get; private set; }
        public RelayCommand RemoteCommandAssignmentsCommand { get; private set; }
        public RelayCommand DeleteCommand { get; private set; }
        public RelayCommand CloseCommand { get; private set; }

        private void LoadCommands()
        {
            // Add has no CanExecute, so it is always enabled; whether anything is selected decides
            // between a new device and a copy.
            AddCommand = new RelayCommand(() => OpenSetup_AddGPIO(SourceID, SourceNumberAndName));
            // These three commands get the current selection on each call. They re-check
            // CanExecute only when NewGPIODevicesFromView raises CanExecuteChanged.
            EditCommand = new RelayCommand(() => OpenSetup_EditGPIO(SelectedGPIODevices), () => CanOpenSetup_EditGPIO(SelectedGPIODevices));
            RemoteEventAssignmentsCommand = new RelayCommand(() => Open_RemoteEventAssignments(SelectedGPIODevices), () => CanOpenRemoteEventAssignments(SelectedGPIODevices));
            RemoteCommandAssignmentsCommand = new RelayCommand(() => Open_RemoteCommandAssignments(SelectedGPIODevices), () => CanOpenRemoteCommandAssignments(SelectedGPIODevices));
            // Delete has no predicate; the Yes/No prompt in DeleteSelectedGPIODevices is its only
            // gate.
            DeleteCommand = new RelayCommand(() => DeleteSelectedGPIODevices(SelectedGPIODevices));
            CloseCommand = new RelayCommand(() => CloseWindow());
        }
        #endregion

        #region Services
        private void LoadServices()
        {
            // Each handler is registered for this instance on the default messenger; the dialogs
            // opened below report back through them.
            Messenger.Default.Register<UpdateGPIODevicesMessage>(this, OnCustomMessage_UpdateGPIODevices);
            Messenger.Default.Register<UpdateRemoteEventAssignmentMessage>(this, OnCustomMessage_UpdateRemoteEvents);
            Messenger.Default.Register<UpdateRemoteCommandAssignmentMessage>(this, OnCustomMessage_UpdateRemoteCommands);
        }
        #endregion

        #region Models
        private void LoadModels()
        {
            IGPIORepository gpior = new GPIORepository();
            // Called by the constructor and by the cancel path of the update handler, so a cancel
            // throws away changes made to the objects in memory.
            GPIODevices = gpior.GetGPIODevices();
        }
        #endregion

        #region Model Properties
        public ObservableCollection<GPIO> GPIODevices
        {
            get { return gpioDevices; }
            set
            {
                gpioDevices = value;
                RaisePropertyChanged(() => GPIODevices);
            }
        }

        public ObservableCollection<GPIO> SelectedGPIODevices
        {
            get { return selectedGPIODevices; }
            set
            {
                selectedGPIODevices = value;
                RaisePropertyChanged(() => SelectedGPIODevices);
            }
        }
        #endregion


        #region Command Inplmetations
        public void OpenSetup_AddGPIO(int tag, string sourceNumberAndName)
        {
            GPIO gpio = new GPIO();

            // With a selection, a copy of the first selected device is sent instead of the new one,
            // after it is given the ID a new GPIO got; the listed device stays as it is.
            if(SelectedGPIODevices.Count > 0)
            {
                long tempID = gpio.ID;
                // The XmlSerializer round trip builds a separate object from the public read/write
                // members. Members that are not serialized keep the values the GPIO constructor
                // gives them.
                XmlSerializer serializer = new XmlSerializer(typeof(GPIO));
                StringWriter writer = new StringWriter();
                serializer.Serialize(writer, SelectedGPIODevices[0]);
                gpio = (GPIO)serializer.Deserialize(new StringReader(writer.ToString())); // copy mode
                gpio.ID = tempID;
            }

            // The final argument is false here and true on the edit paths.
            OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("Setup_GPIOWindow", tag, sourceNumberAndName, gpio, false);
            Messenger.Default.Send(IDM);
        }

        /// <summary>
        /// Returns true only when exactly one device is selected; null, empty or two or more give
        /// false.
        /// </summary>
        private bool CanOpenSetup_EditGPIO(ObservableCollection<GPIO> selectedGPIODevices)
        {
            if (selectedGPIODevices == null)
                return false;

            if (selectedGPIODevices.Count < 1)
                return false;

            if (SelectedGPIODevices.Count == 1)
                return true;

            return false;
        }

        public void OpenSetup_EditGPIO(ObservableCollection<GPIO> selectedGPIODevices)
        {
            if (selectedGPIODevices.Count < 1)
                return;

            // Read by OnCustomMessage_UpdateGPIODevices to decide whether to open remote event
            // assignments after the save.
            CanEditRemoteEvents = true;

            // Sends the selected instance itself, not a copy as Add does.
            OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("Setup_GPIOWindow", SourceID, SourceNumberAndName, selectedGPIODevices[0], true);
            Messenger.Default.Send(IDM);
        }

        /// <summary>
        /// Called by the view when its selection changes. Raising CanExecuteChanged here is what
        /// enables or disables the three predicated commands.
        /// </summary>
        public void NewGPIODevicesFromView(ObservableCollection<GPIO> selectedGPIODevices)
        {
            SelectedGPIODevices = selectedGPIODevices;
            EditCommand.RaiseCanExecuteChanged();
            RemoteEventAssignmentsCommand.RaiseCanExecuteChanged();
            RemoteCommandAssignmentsCommand.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// True only for exactly one selected device whose type is none of
        /// USB_IN_WITH_ENHANCED_SERIAL_HEADER, USB_IN_WITHOUT_ENHANCED_SERIAL_HEADER or USB_OUT.
        /// For example, one device of type USB_IN_WITH_ENHANCED_SERIAL_HEADER makes the first check
        /// below true, so the result is false.
        /// </summary>
        private bool CanOpenRemoteEventAssignments(ObservableCollection<GPIO> selectedGPIODevices)
        {
            if (selectedGPIODevices == null)
                return false;

            if (selectedGPIODevices.Count < 1)
                return false;


            // The negated AND is true when the type equals either USB_IN type; together with the
            // USB_OUT test, those three types are excluded.
            if (!(selectedGPIODevices[0].GPIOType != EW.Enums.GPIO_TYPE.USB_IN_WITH_ENHANCED_SERIAL_HEADER &&
                selectedGPIODevices[0].GPIOType != EW.Enums.GPIO_TYPE.USB_IN_WITHOUT_ENHANCED_SERIAL_HEADER) ||
                selectedGPIODevices[0].GPIOType == EW.Enums.GPIO_TYPE.USB_OUT)
                return false;

            if (SelectedGPIODevices.Count == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Checks only the count and USB_OUT. The USB_IN exclusions come from
        /// CanOpenRemoteEventAssignments, which decides whether the command is enabled.
        /// </summary>
        private void Open_RemoteEventAssignments(ObservableCollection<GPIO> selectedGPIODevices)
        {
            if (selectedGPIODevices.Count < 1)
                return;

            if (selectedGPIODevices[0].GPIOType == EW.Enums.GPIO_TYPE.USB_OUT)
                return;

            OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("RemoteEventAssignmentsWindow", SourceID, SourceNumberAndName, selectedGPIODevices[0], true);
            Messenger.Default.Send(IDM);
        } 

        /// <summary>
        /// Same rule as CanOpenRemoteEventAssignments: exactly one device, and not one of the two
        /// USB_IN types or USB_OUT.
        /// </summary>
        private bool CanOpenRemoteCommandAssignments(ObservableCollection<GPIO> selectedGPIODevices)
        {
            if (selectedGPIODevices == null)
                return false;

            if (selectedGPIODevices.Count < 1)
                return false;


            if (!(selectedGPIODevices[0].GPIOType != EW.Enums.GPIO_TYPE.USB_IN_WITH_ENHANCED_SERIAL_HEADER &&
                selectedGPIODevices[0].GPIOType != EW.Enums.GPIO_TYPE.USB_IN_WITHOUT_ENHANCED_SERIAL_HEADER) ||
                selectedGPIODevices[0].GPIOType == EW.Enums.GPIO_TYPE.USB_OUT)
                return false;

            if (SelectedGPIODevices.Count == 1)
                return true;

            return false;
        }

        private void Open_RemoteCommandAssignments(ObservableCollection<GPIO> selectedGPIODevices)
        {
            if (selectedGPIODevices.Count < 1)
                return;

            if (selectedGPIODevices[0].GPIOType == EW.Enums.GPIO_TYPE.USB_OUT)
                return;

            OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("RemoteCommandAssignmentsWindow", SourceID, SourceNumberAndName, selectedGPIODevices[0], true);
            Messenger.Default.Send(IDM);
        }

        /// <summary>
        /// Order matters: dirty devices are written first, then the list is reloaded and handed to
        /// the rack service, and only then is the window closed. This way the rack service gets the
        /// saved state.
        /// </summary>
        private void CloseWindow()
        {
            IGPIORepository gpior = new GPIORepository();
            gpior.UpdateDirtyGPIODevices(GPIODevices);

            UpdateGPIODevices();

            CloseWindowMessage cwm = new CloseWindowMessage("GPIODevicesWindow");
            Messenger.Default.Send(cwm);
        }

        private void DeleteSelectedGPIODevices(ObservableCollection<GPIO> selectedGPIODevices)
        {
            string sMessage = "Are you sure you want to delete " + selectedGPIODevices.Count.ToString() + " GPIO Devices?";

            // Uses the singular wording when one device is selected; any other count, zero
            // included, uses the plural.
            if (selectedGPIODevices.Count == 1)
                sMessage = "Are you sure you want to delete " + selectedGPIODevices.Count.ToString() + " GPIO Device?";

            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(sMessage, "Are You Sure?", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
            // The box offers only Yes and No, so every answer but No goes ahead with the delete.
            if (result == System.Windows.MessageBoxResult.No)
                return;

            IGPIORepository gpior = new GPIORepository();

            EW.Errors.ERROR err = gpior.DeleteGPIODevices(selectedGPIODevices);

            // The reload shows the deletion in the list; the rack service is updated only by Close
            // or by an update message.
            GPIODevices = gpior.GetGPIODevices();
        }
        #endregion

        #region Custom Message Processing
        /// <summary>
        /// The setup window closes whether or not anything was saved. An update reloads the devices
        /// for the rack service and may go on to remote event assignments; a cancel reloads them
        /// here only, so the edits made on the list's own device are not saved by Close.
        /// </summary>
        private void OnCustomMessage_UpdateGPIODevices(UpdateGPIODevicesMessage obj)
        {
            // The setup window is closed first, on both the update and the cancel path.
            CloseWindowMessage cwmesg = new CloseWindowMessage("Setup_GPIOWindow");
            Messenger.Default.Send(cwmesg);

            if (!obj.Update)
                LoadModels();

            if (obj.Update)
            {
                UpdateGPIODevices();

                Messenger.Default.Send(cwmesg);

                // The same three types that the assignment predicates exclude stop the chain to
                // remote event assignments.
                if (!(obj.GPIODevice.GPIOType != EW.Enums.GPIO_TYPE.USB_IN_WITH_ENHANCED_SERIAL_HEADER &&
                    obj.GPIODevice.GPIOType != EW.Enums.GPIO_TYPE.USB_IN_WITHOUT_ENHANCED_SERIAL_HEADER) ||
                    obj.GPIODevice.GPIOType == EW.Enums.GPIO_TYPE.USB_OUT)
                    return;

                // Only an update that follows Edit goes on; an update after Add stops here.
                if (!CanEditRemoteEvents)
                    return;

                OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("RemoteEventAssignmentsWindow", SourceID, SourceNumberAndName, obj.GPIODevice, false);
                Messenger.Default.Send(IDM);

                // Reset so a later update that does not come from Edit does not open the
                // assignments window.
                CanEditRemoteEvents = false;
            }
        }

        /// <summary>
        /// Loads the devices again and passes the new collection to the IRackService registered in
        /// SimpleIoc.
        /// </summary>
        private void UpdateGPIODevices()
        {
            IGPIORepository gpior = new GPIORepository();
            GPIODevices = gpior.GetGPIODevices();

            IRackService rackService = SimpleIoc.Default.GetInstance<IRackService>();
            rackService.SetGPIODevices(GPIODevices);
        }

        /// <summary>
        /// Closing is all these two handlers do; assignments are not shown in this list, so nothing
        /// is reloaded.
        /// </summary>
        private void OnCustomMessage_UpdateRemoteEvents(UpdateRemoteEventAssignmentMessage obj)
        {
            CloseWindowMessage cwmesg = new CloseWindowMessage("RemoteEventAssignmentsWindow");
            Messenger.Default.Send(cwmesg);
        }

        private void OnCustomMessage_UpdateRemoteCommands(UpdateRemoteCommandAssignmentMessage obj)
        {
            CloseWindowMessage cwmesg = new CloseWindowMessage("RemoteCommandAssignmentsWindow");
            Messenger.Default.Send(cwmesg);
        }
        #endregion
    }
}
