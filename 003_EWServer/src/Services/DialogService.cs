/*
 * Opens and closes the application's WPF windows in answer to MVVM Light messages and direct
 * calls. The constructor subscribes four handlers on Messenger.Default. OnCustomMessage_OpenWindow
 * maps a window name string to a ShowDialog_ method, and OnCustomMessage_CloseWindow maps a name
 * (or, for the setup wizard, a window reference) to a CloseDialog_ method. Each window kind has
 * its own field holding the last instance created, and the matching close method acts on that
 * field. Windows that need data follow a fixed order: the window is created, then sent a message
 * carrying the data, then shown. While a setup window is open, the setup wizard's Topmost flag is
 * lowered, and it is restored when that window is closed through this service.
 */
using EW_Server.Messages;
using EW_Server.Messages.GPIOMessages;
using EW_Server.Messages.MessagingMessages;
using EW_Server.Messages.RackMessages;
using EW_Server.Messages.ScheduledEventsMessages;
using EW_Server.Messages.SystemMessages;
using EW_Server.Windows;
using EW_Server.Windows.GPIOWindows;
using EW_Server.Windows.Setup_Email;
using EW_Server.Windows.SystemWindows;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.Windows;
using EW_Server.Windows.NotificationWindows;
namespace EW_Server.Services
{

    /// <summary>
    /// Holds one field per window kind. Fields start null, so every close method checks for null
    /// and does nothing when its window was never opened.
    /// </summary>
    public class DialogService
    {
        /// <summary>
        /// Each show method overwrites its field without closing the earlier instance, except for
        /// the GPIO devices window and the setup wizard, which close an existing one first. Only
        /// the GPIO devices, GPIO setup, both remote assignment and setup wizard close methods
        /// reset their field to null; the others keep a reference to the closed window.
        /// </summary>
        Window splashWindow = null;
        Window rackView = null;
        Window aboutView = null;
        Window setupServerInfoWindow = null;
        Window setupBinView = null;
        Window setupSourceView = null;
        Window setupSoundcardView = null;
        Window setupMeterView = null;
        Window setupLogWindow = null;
        Window setupRemoteWindow = null;
        Window customMessageBoxView = null;
        /// <summary>
        /// Also read by SetupWizardTopMost and compared by reference in
        /// OnCustomMessage_CloseWindow, so it must refer to the wizard currently shown.
        /// </summary>
        Window SetupWizardWindow = null;
        Window ScheduledEventsWindow = null;
        Window ScheduledEventEditorWindow = null;
        Window ScheduledEventEditor_DaysWindow = null;
        Window ScheduledEventEditor_HoursWindow = null;
        Window NotificationView = null;
        Window UpdateLicenseSerialNumberView = null;
        Window setup_EmailWindow = null;
        Window setup_MessagingRecipientsWindow = null;
        Window setup_MessagingRecipientAddWindow = null;
        Window ReportsWindow = null;
        Window AppSettingsWindow = null;
        Window GPIODevicesWindow = null;
        Window SetupGPIOWindow = null;
        Window RemoteEventAssignmentsWindow = null;
        Window RemoteCommandAssignmentsWindow = null;
        Window ReportRetentionWindow = null;
        Window SystemShutdownInProgressWindow = null;
        public DialogService()
        {
            // The handlers are bound to this instance. Constructing a second DialogService would
            // subscribe again, and every open or close message would then be handled twice, for
            // example opening two windows.
            Messenger.Default.Register<CloseWindowMessage>(this, OnCustomMessage_CloseWindow);
            Messenger.Default.Register<ScheduledEventEditor_DaysWindowOpenMessage>(this, OnCustomMessage_ScheduledEvent_DaysOpenWindow);
            Messenger.Default.Register<ScheduledEventEditor_HoursWindowOpenMessage>(this, OnCustomMessage_ScheduledEvent_HoursOpenWindow);
            // Most windows are opened through this single message, dispatched by its WindowName
            // string.
            Messenger.Default.Register<OpenWindowDialogMessage>(this, OnCustomMessage_OpenWindow);
        }
        /// <summary>
        /// Splash Window
        /// </summary>
        public void Show_Splash()
        {
            // Show does not block, so start-up continues while the splash is visible; Close_Splash
            // closes it later.
            splashWindow = new SplashWindow();
            splashWindow.Show();
        }
        public void Close_Splash()
        {
            if (splashWindow != null)
                splashWindow.Close();
        }

        /// <summary>
        /// Rack Window
        /// </summary>
        public void Show_RackView(object dataContext)
        {
            rackView = new RackView();
            // The view model is in place before Show, whose first render can raise Loaded.
            rackView.DataContext = dataContext;
            // Making the rack view the application's main window means that, once this has run,
            // the dialogs below that take Application.Current.MainWindow as Owner are owned by it.
            Application.Current.MainWindow = rackView;
            rackView.Show();
        }
        public void Close_RackView()
        {
            if (rackView != null)
                rackView.Close();
        }

        /// <summary>
        /// CustomMessageBoxView Window
        /// </summary>

        public void ShowDialog_CustomMessageBoxView()
        {
            customMessageBoxView = new CustomMessageBoxView();
            // ShowDialog blocks this call until the box closes. Close requests raised from within
            // the dialog therefore run while this call is still waiting.
            customMessageBoxView.ShowDialog();
        }
        public void CloseDialog_CustomMessageBoxView()
        {
            if (customMessageBoxView != null)
                customMessageBoxView.Close();
        }

        /// <summary>
        /// About Window
        /// </summary>
        public void ShowDialog_About()
        {
            aboutView = new AboutView();
            aboutView.ShowDialog();
        }

        public void CloseDialog_About()
        {
            if (aboutView != null)
                aboutView.Close();
        }

        /// <summary>
        /// Setup Server Info Window
        /// </summary>
        public void ShowDialog_SetupServerInfo()
        {
            // The wizard is Topmost while shown, which would keep it above this window, so it is
            // lowered here and raised again in CloseDialog_SetupServerInfo. This window uses Show,
            // so the call returns at once.
            SetupWizardTopMost(false);
            setupServerInfoWindow = new Setup_ServerInfoWindow();
            setupServerInfoWindow.Show();
        }
        public void CloseDialog_SetupServerInfo()
        {
            // Topmost is restored before the close and whether or not this window exists; when no
            // wizard is open, SetupWizardTopMost does nothing.
            SetupWizardTopMost(true);
            if (setupServerInfoWindow != null)
                setupServerInfoWindow.Close();
        }
        /// <summary>
        /// SystemShutdownInProgress Window
        /// </summary>
        public void ShowDialog_SystemShutdownInProgressWindow()
        {

            // Shown with Show rather than ShowDialog, so the caller carries on while it is
            // displayed.
            SystemShutdownInProgressWindow = new SystemShutdownInProgressWindow();
            SystemShutdownInProgressWindow.Show();
        }

        public void CloseDialog_SystemShutdownInProgressWindow()
        {
            if (SystemShutdownInProgressWindow != null)
                SystemShutdownInProgressWindow.Close();
        }

        /// <summary>
        /// SetupBin Window
        /// </summary>

        public void ShowDialog_SetupBin(object _bins, int tag)
        {
            

            // The window is created before the message is sent and shown after it. Send delivers
            // synchronously, so the selection reaches its receivers before ShowDialog blocks; a
            // Send placed after ShowDialog would only run once the dialog had closed.
            setupBinView = new Setup_BinView();

            // _bins must be an ObservableCollection<Model.Bin> or null; any other object throws
            // InvalidCastException here, before the window is shown.
            SetupBinSelectedBinMessage message = new SetupBinSelectedBinMessage((ObservableCollection<Model.Bin>)_bins, tag);
            Messenger.Default.Send<SetupBinSelectedBinMessage>(message);

            SetupWizardTopMost(false);
            // Owned by the main window, so the dialog stays above it, is minimised with it and
            // closes with it.
            setupBinView.Owner = Application.Current.MainWindow;
            setupBinView.ShowDialog();
        }

        public void CloseDialog_SetupBin()
        {
            SetupWizardTopMost(true);
            if (setupBinView != null)
                setupBinView.Close();
        }

        /// <summary>
        /// Unlike ShowDialog_SetupBin, this leaves the wizard's Topmost flag and the window's Owner
        /// untouched, and CloseDialog_SetupMeter likewise does not restore Topmost.
        /// </summary>
        public void ShowDialog_SetupMeter(object _meters, object _sources, int tag)
        {
            

            setupMeterView = new Setup_MeterView();

            // _meters must be an ObservableCollection<Model.Meter> and _sources an
            // ObservableCollection<Model.Source>, or null; any other type throws before anything
            // is shown.
            Messages.TopRackPanelMessages.SetupMeterSelectedMeterMessage message = new Messages.TopRackPanelMessages.SetupMeterSelectedMeterMessage((ObservableCollection<Model.Meter>)_meters, (ObservableCollection<Model.Source>)_sources, tag);
            Messenger.Default.Send<Messages.TopRackPanelMessages.SetupMeterSelectedMeterMessage>(message);

            setupMeterView.ShowDialog();
        }
        public void CloseDialog_SetupMeter()
        {
            if (setupMeterView != null)
                setupMeterView.Close();
        }
        
        /// <summary>
        /// SetupSource Window
        /// </summary>

        public void ShowDialog_SetupSource(object _sources, object _sources_Right, int tag)
        {
            

            setupSourceView = new Setup_SourceView();

            // Carries the left and right source collections plus the tag, with _sources_Right as
            // the second argument. Both casts must succeed before the window is shown.
            Messages.SetupSourceSelectedSourceMessage message = new Messages.SetupSourceSelectedSourceMessage((ObservableCollection<Model.Source>)_sources, (ObservableCollection<Model.Source>)_sources_Right, tag);
            Messenger.Default.Send<SetupSourceSelectedSourceMessage>(message);

            SetupWizardTopMost(false);
            // No Owner is set here, unlike the bin dialog.
            setupSourceView.ShowDialog();
        }

        public void CloseDialog_SetupSource()
        {
            SetupWizardTopMost(true);
            if (setupSourceView != null)
                setupSourceView.Close();
        }

        /// <summary>
        /// SetupSoundcard Window
        /// </summary>

        public void Init_SetupSoundcard()
        {
            // ShowDialog_SetupSoundcard builds its own instance and overwrites this field, so a
            // window created here is only reachable until that call.
            setupSoundcardView = new Setup_SoundcardView();
        }

        public void ShowDialog_SetupSoundcard(object _soundcards_selected, object Sources, int tag )
        {
            

            setupSoundcardView = new Setup_SoundcardView();

            // Argument order differs from the other setup messages: the tag comes before the
            // Sources collection.
            Messages.SetupSoundcardSelectedSoundcardMessage message = new Messages.SetupSoundcardSelectedSoundcardMessage((ObservableCollection<Model.Soundcard>)_soundcards_selected, tag,(ObservableCollection<Model.Source>)Sources);
            Messenger.Default.Send<SetupSoundcardSelectedSoundcardMessage>(message);

            SetupWizardTopMost(false);
            setupSoundcardView.ShowDialog();
        }

        public void CloseDialog_SetupSoundcard()
        {
            SetupWizardTopMost(true);
            if (setupSoundcardView != null)
                setupSoundcardView.Close();
        }

        /// <summary>
        /// SetupLogWindow Window
        /// </summary>
        public void ShowDialog_SetupLogWindow( object sourceToSetup, int tag)
        {
            setupLogWindow = new Setup_LogWindow();
            // Like the remote window, this one is owned by the main window.
            setupLogWindow.Owner = Application.Current.MainWindow;
            // sourceToSetup must be a Model.Source. The "Log" string tells receivers which window
            // the source is for, because ShowDialog_SetupRemoteWindow sends the same message type
            // with "Remote".
            SetupWindowSelectedSourceMessage message = new SetupWindowSelectedSourceMessage((Model.Source)sourceToSetup, tag, "Log");
            Messenger.Default.Send<SetupWindowSelectedSourceMessage>(message);
            
            setupLogWindow.ShowDialog();
        }

        public void CloseDialog_SetupLogWindow()
        {
            if (setupLogWindow != null)
                setupLogWindow.Close();
        }

        /// <summary>
        /// SetupRemoteWindow Window
        /// </summary>
        public void ShowDialog_SetupRemoteWindow( object sourceToSetup, int tag)
        {
            setupRemoteWindow = new Setup_RemoteWindow();
            setupRemoteWindow.Owner = Application.Current.MainWindow;
            // Same message type as the log window, distinguished by the "Remote" string.
            SetupWindowSelectedSourceMessage message = new SetupWindowSelectedSourceMessage((Model.Source)sourceToSetup, tag, "Remote");
            Messenger.Default.Send<SetupWindowSelectedSourceMessage>(message);
            
            setupRemoteWindow.ShowDialog();
        }

        public void CloseDialog_SetupRemoteWindow()
        {
            if (setupRemoteWindow != null)
                setupRemoteWindow.Close();
        }

        /// <summary>
        /// Setup_EmailWindow
        /// </summary>
        public void ShowDialog_Setup_EmailWindow()
        {
            // Here the wizard is lowered before the window is created, and
            // CloseDialog_Setup_EmailWindow raises it again. No close message name maps to this
            // window, so it is closed only by a direct call.
            SetupWizardTopMost(false);
            setup_EmailWindow = new Setup_EmailWindow();
            setup_EmailWindow.ShowDialog();
        }

        public void CloseDialog_Setup_EmailWindow()
        {
            SetupWizardTopMost(true);
            if (setup_EmailWindow != null)
                setup_EmailWindow.Close();
        }

        /// <summary>
        /// Setup_MessagingRecipientsWindow
        /// </summary>

        public void ShowDialog_SetupMessagingRecipients()
        {
            // Opened by the name "Setup_MessagingRecipients", but closed through the close name
            // "Setup_MessagingAddRecipients".
            setup_MessagingRecipientsWindow = new Setup_MessagingRecipientsWindow();
            setup_MessagingRecipientsWindow.ShowDialog();
        }

        public void CloseDialog_Setup_MessagingRecipients()
        {
            if (setup_MessagingRecipientsWindow != null)
                setup_MessagingRecipientsWindow.Close();
        }

        /// <summary>
        /// ReportsWindow
        /// </summary>

        public void ShowDialog_ReportsWindow()
        {

            
            // In new ReportsWindow() the name resolves to the window type, while on the left of
            // the assignment it is the field. The same holds for the other fields named after
            // their window types.
            ReportsWindow = new ReportsWindow();
            ReportsWindow.ShowDialog();

        }

        public void CloseDialogReportsWindow()
        {
            if (ReportsWindow != null)
                ReportsWindow.Close();
        }

        /// <summary>
        /// AppSettingsWindow
        /// </summary>

        public void ShowDialog_AppSettingsWindow()
        {
            AppSettingsWindow = new AppSettingsWindow();
            AppSettingsWindow.ShowDialog();
        }

        /// <summary>
        /// GPIOWindow
        /// </summary>

        public void ShowDialog_GPIODevicesWindow()
        {
            
            // A GPIO devices window that is still referenced is closed and cleared first, so at
            // most one instance is tracked.
            if (GPIODevicesWindow != null)
            {
                GPIODevicesWindow.Close();
                GPIODevicesWindow = null;
            }

            GPIODevicesWindow = new GPIOWindow();
            GPIODevicesWindow.Owner = Application.Current.MainWindow;
            GPIODevicesWindow.ShowDialog();
        }

        public void CloseDialog_GPIODevicesWindow()
        {
            if (GPIODevicesWindow != null)
            {
                GPIODevicesWindow.Close();
                GPIODevicesWindow = null;
            }
        }

        /// <summary>
        /// Setup_GPIOWindow
        /// </summary>

        public void ShowDialog_SetupGPIOWindow(int tag, string sourceNumberAndName, Model.GPIO gpioDevice, bool editMode)
        {
            SetupGPIOWindow = new Setup_GPIOWindow();
            SetupGPIOWindow.Owner = Application.Current.MainWindow;
             // Sent after Owner is set and before the blocking ShowDialog, so receivers have the
             // tag, source label, device and editMode before the dialog appears.
             GPIOEditorWindowOpenedMessage message = new GPIOEditorWindowOpenedMessage(tag, sourceNumberAndName, gpioDevice, editMode);
            Messenger.Default.Send<GPIOEditorWindowOpenedMessage>(message);
            // The close name "Setup_GPIOWindow" leads to CloseDialog_SetupGPIOWindow, which closes
            // this dialog and clears the field.
            SetupGPIOWindow.ShowDialog();
        }
        public void CloseDialog_SetupGPIOWindow()
        {
            if (SetupGPIOWindow != null)
            {
                SetupGPIOWindow.Close();
                SetupGPIOWindow = null;
            }
        }

        /// <summary>
        /// ReportRetentionWindow
        /// </summary>

        public void ShowDialog_ReportRetentionWindow()
        {
            ReportRetentionWindow = new ReportRetentionWindow();
            ReportRetentionWindow.ShowDialog();
        }

        /// <summary>
        /// RemoteEventAssignmentsWindow
        /// </summary>

        public void ShowDialog_RemoteEventAssignmentsWindow(int tag, string sourceNumberAndName, Model.GPIO gpioDevice, bool editMode)
        {
            // Unlike the GPIO setup dialog, this window and the command assignments window get no
            // Owner.
            RemoteEventAssignmentsWindow = new RemoteEventAssignmentsWindow();
            RemoteEventAssignmentsWindowOpenedMessage message = new RemoteEventAssignmentsWindowOpenedMessage(tag, sourceNumberAndName, gpioDevice, editMode);
            Messenger.Default.Send<RemoteEventAssignmentsWindowOpenedMessage>(message);
            RemoteEventAssignmentsWindow.ShowDialog();
        }
        public void CloseDialog_RemoteEventAssignmentsWindow()
        {
            if (RemoteEventAssignmentsWindow != null)
            {
                RemoteEventAssignmentsWindow.Close();
                RemoteEventAssignmentsWindow = null;
            }
        }

        /// <summary>
        /// RemoteCommandAssignmentsWindow
        /// </summary>

        public void ShowDialog_RemoteCommandAssignmentsWindow(int tag, string sourceNumberAndName, Model.GPIO gpioDevice, bool editMode)
        {
            RemoteCommandAssignmentsWindow = new RemoteCommandAssignmentsWindow();
            RemoteCommandAssignmentsWindowOpenedMessage message = new RemoteCommandAssignmentsWindowOpenedMessage(tag, sourceNumberAndName, gpioDevice, editMode);
            Messenger.Default.Send<RemoteCommandAssignmentsWindowOpenedMessage>(message);
            RemoteCommandAssignmentsWindow.ShowDialog();
        }

        public void CloseDialog_RemoteCommandAssignmentsWindow()
        {
            if (RemoteCommandAssignmentsWindow != null)
            {
                RemoteCommandAssignmentsWindow.Close();
                RemoteCommandAssignmentsWindow = null;
            }
        }

        /// <summary>
        /// Setup_MessagingRecipientsAdd
        /// </summary>
        public void ShowDialog_SetupMessagingRecipientsAdd(Model.MessageRecipient messageRecipient, bool editMode)
        {
            // In add mode (editMode false) no message is sent, so the window opens without a
            // recipient; messageRecipient is then unused and may be null.
            setup_MessagingRecipientAddWindow = new Setup_MessagingRecipientAddWindow();
            if(editMode)
            {
                EditMessageRecipientMessage message = new EditMessageRecipientMessage(messageRecipient);
                Messenger.Default.Send<EditMessageRecipientMessage>(message);
            }
            
            // Closed through the close name "Setup_MessagingAddRecipientsAdd", although it is
            // opened with "Setup_MessagingAddRecipients".
            setup_MessagingRecipientAddWindow.ShowDialog();
        }

        public void CloseDialog_Setup_MessagingRecipientAdd()
        {
            if (setup_MessagingRecipientAddWindow != null)
                setup_MessagingRecipientAddWindow.Close();
        }

        /// <summary>
        /// SetupWizard Window
        /// </summary>
        public void ShowDialog_SetupWizard()
        {
            // Check to make sure one is not open already
            if (SetupWizardWindow != null)
                SetupWizardWindow.Close();
            
            // A previous wizard has just been closed, but the field is overwritten directly, so
            // only the new one is tracked from here on.
            SetupWizardWindow = new EW_Server.Views.SetupWizardWindow();
                // Topmost keeps the wizard above other windows; setup windows lower it with
                // SetupWizardTopMost while they are open.
                SetupWizardWindow.Topmost = true;

            // Show does not block, so the wizard stays open while other windows are opened from
            // this service.
            SetupWizardWindow.Show();
        }
        /// <summary>
        /// Private, and reached only through a CloseWindowMessage whose WindowToClose is the wizard
        /// instance. Clearing the field makes later SetupWizardTopMost calls do nothing.
        /// </summary>
        private void CloseDialog_SetupWizard()
        {
            if (SetupWizardWindow != null)
            {
                SetupWizardWindow.Close();
                SetupWizardWindow = null;
            }
        }
        
        /// <summary>
        /// Does nothing when no wizard is tracked, so setup windows can call it whether or not a
        /// wizard is open.
        /// </summary>
        private void SetupWizardTopMost(bool SetAsTopmost)
        {
            if (SetupWizardWindow != null)
                SetupWizardWindow.Topmost = SetAsTopmost;
        }

        /// <summary>
        /// ScheduledEventsWindow Window
        /// </summary>
        public void ShowDialog_ScheduledEventsWindow(int tag, string sourceNumberAndName)
        {
            // A close message naming "ScheduledEventsWindow" matches no case in
            // OnCustomMessage_CloseWindow and is ignored.
            ScheduledEventsWindow = new ScheduledEventsWindow();
            ScheduledEventsWindowOpenedMessage message = new ScheduledEventsWindowOpenedMessage(tag, sourceNumberAndName);
            Messenger.Default.Send<ScheduledEventsWindowOpenedMessage>(message);
            ScheduledEventsWindow.ShowDialog();
        }
        
        /// <summary>
        /// ScheduledEventEditorWindow Window
        /// </summary>
        public void ShowDialog_ScheduledEventEditorWindow(int tag, string sourceNumberAndName, Model.ScheduledEvent scheduledEvent, bool editMode)
        {
            // editMode is passed through unchanged; the add-mode overload below sends the same
            // message with false.
            ScheduledEventEditorWindow = new ScheduledEventEditorWindow();
            ScheduledEventEditorWindowOpenedMessage message = new ScheduledEventEditorWindowOpenedMessage(tag, sourceNumberAndName, scheduledEvent, editMode);
            Messenger.Default.Send<ScheduledEventEditorWindowOpenedMessage>(message);
            ScheduledEventEditorWindow.ShowDialog();
        }
        
        // parameter for add mode
        public void ShowDialog_ScheduledEventEditorWindow(int tag, string sourceNumberAndName, Model.ScheduledEvent scheduledEvent)
        {
            // Equivalent to the four-argument overload with editMode false. The
            // "ScheduledEventEditor" open name uses this overload.
            ScheduledEventEditorWindow = new ScheduledEventEditorWindow();
            ScheduledEventEditorWindowOpenedMessage message = new ScheduledEventEditorWindowOpenedMessage(tag, sourceNumberAndName, scheduledEvent, false);
            Messenger.Default.Send<ScheduledEventEditorWindowOpenedMessage>(message);
            ScheduledEventEditorWindow.ShowDialog();
        }
        public void ShowDialog_ScheduledEventEditor_DaysWindow(ObservableCollection<bool> days)
        {
            ScheduledEventEditor_DaysWindow = new ScheduledEventEditor_DaysWindow();
            // Reached through ScheduledEventEditor_DaysWindowOpenMessage rather than the named
            // open message. The days collection is sent with the flag false before the dialog
            // blocks.
            ScheduledEventEditor_DaysMessage message = new ScheduledEventEditor_DaysMessage(days,false);
            Messenger.Default.Send<ScheduledEventEditor_DaysMessage>(message);
            ScheduledEventEditor_DaysWindow.ShowDialog();
        }
        public void ShowDialog_ScheduledEventEditor_HoursWindow(ObservableCollection<bool> hours)
        {
            ScheduledEventEditor_HoursWindow = new ScheduledEventEditor_HoursWindow();
            // Mirrors the days dialog, with the hours collection and the flag false.
            ScheduledEventEditor_HoursMessage message = new ScheduledEventEditor_HoursMessage(hours, false);
            Messenger.Default.Send<ScheduledEventEditor_HoursMessage>(message);
            ScheduledEventEditor_HoursWindow.ShowDialog();
        }

        public void CloseDialog_ScheduledEventEditorWindow()
        {
            // Reached by the close name "ScheduledEventEditorWindow", which differs from both open
            // names, "ScheduledEventEditor" and "ScheduledEventEditor_EditMode".
            if (ScheduledEventEditorWindow != null)
                ScheduledEventEditorWindow.Close();
        }

        /// <summary>
        /// Notification Window
        /// </summary>
        public void ShowDialog_NotificationWindow(string title, string message_1, string message_2, bool autoClose)
        {
            NotificationView = new NotificationView();
            // The title, the two text lines and autoClose travel in a ServerLicenseMessage.
            // Closing happens through the close name "NotificationWindow", handled inline in
            // OnCustomMessage_CloseWindow.
            ServerLicenseMessage message = new ServerLicenseMessage(title, message_1, message_2, autoClose);
            Messenger.Default.Send<ServerLicenseMessage>(message);
            NotificationView.ShowDialog();
        }
        
        public void ShowDialog_UpdateLicenseSerialnumberView()
        {
            UpdateLicenseSerialNumberView = new UpdateLicenseSerialNumberView();
            UpdateLicenseSerialNumberView.ShowDialog();
        }

        /// <summary>
        /// Page View Methods
        /// </summary>

        // Messages received from here from the ViewModel.

        void OnCustomMessage_OpenWindow(OpenWindowDialogMessage obj)
        {
            // These are independent if statements rather than else-if, so all of them are checked.
            // Because the names are distinct, at most one matches, and an unknown name opens
            // nothing. String == is ordinal and case-sensitive, so "about" would not match
            // "About".
            if (obj.WindowName == "SetupWizard")
            {
                ShowDialog_SetupWizard();
            }
            if (obj.WindowName == "About")
            {
                ShowDialog_About();
            }
            if (obj.WindowName == "ReportsWindow")
            {
                ShowDialog_ReportsWindow();
            }
            if (obj.WindowName == "AppSettingsWindow")
            {
                ShowDialog_AppSettingsWindow();
            }
            if (obj.WindowName == "GPIODevicesWindow")
            {
                ShowDialog_GPIODevicesWindow();
            }
            if (obj.WindowName == "Setup_GPIOWindow")
            {
                // For the GPIO and remote windows, Tag, Parameter (the source label), Obj (a
                // Model.GPIO) and Option (the edit mode) are forwarded. An Obj of another type
                // throws InvalidCastException.
                ShowDialog_SetupGPIOWindow(obj.Tag, obj.Parameter, (Model.GPIO)obj.Obj, obj.Option);
            }
            if (obj.WindowName == "ReportRetentionWindow")
            {
                ShowDialog_ReportRetentionWindow();
            }
            if (obj.WindowName == "RemoteEventAssignmentsWindow")
            {
                ShowDialog_RemoteEventAssignmentsWindow( obj.Tag, obj.Parameter, (Model.GPIO)obj.Obj,  obj.Option);
            }
            if (obj.WindowName == "RemoteCommandAssignmentsWindow")
            {
                ShowDialog_RemoteCommandAssignmentsWindow( obj.Tag, obj.Parameter, (Model.GPIO)obj.Obj,  obj.Option);
            }
            if (obj.WindowName == "ScheduledEventsWindow")
            {
                ShowDialog_ScheduledEventsWindow( obj.Tag, obj.Parameter);
            }
            if (obj.WindowName == "ScheduledEventEditor")
            {
                // Add mode: Option is ignored and editMode is false.
                ShowDialog_ScheduledEventEditorWindow(obj.Tag, obj.Parameter, (Model.ScheduledEvent)obj.Obj);
            }
            if (obj.WindowName == "ScheduledEventEditor_EditMode")
            {
                ShowDialog_ScheduledEventEditorWindow(obj.Tag, obj.Parameter, (Model.ScheduledEvent)obj.Obj, obj.Option);
            }
            if (obj.WindowName == "Setup_MessagingAddRecipients")
            {
                // Option chooses edit or add, and only in edit mode is Obj sent on to the window.
                ShowDialog_SetupMessagingRecipientsAdd((Model.MessageRecipient)obj.Obj, obj.Option);

            }
            if (obj.WindowName == "Setup_MessagingRecipients")
            {
                ShowDialog_SetupMessagingRecipients();
            }
            if (obj.WindowName == "SetupServerInfo")
            {
                ShowDialog_SetupServerInfo();
            }

            if (obj.WindowName == "SetupSource")
            {
                // Obj and Obj_2 stay untyped here and are cast inside the show methods.
                ShowDialog_SetupSource(obj.Obj, obj.Obj_2, obj.Tag);
            }
            if (obj.WindowName == "SetupBin")
            {
                ShowDialog_SetupBin(obj.Obj, obj.Tag);
            }
            if (obj.WindowName == "SetupSoundcard")
            {
                ShowDialog_SetupSoundcard(obj.Obj, obj.Obj_2, obj.Tag);
            }
            if (obj.WindowName == "SetupMeter")
            {
                ShowDialog_SetupMeter(obj.Obj, obj.Obj_2, obj.Tag);
            }
            if (obj.WindowName == "SetupLogWindow")
            {
                ShowDialog_SetupLogWindow(obj.Obj, obj.Tag);
            }
            if (obj.WindowName == "SetupRemoteWindow")
            {
                ShowDialog_SetupRemoteWindow(obj.Obj, obj.Tag);
            }
            if (obj.WindowName == "SetupEmailWindow")
            {
                ShowDialog_Setup_EmailWindow();
            }
            if (obj.WindowName == "NotificationWindow")
            {
                // Parameter is the title, Obj and Obj_2 must be strings or null for the two text
                // lines, and Option is autoClose.
                ShowDialog_NotificationWindow(obj.Parameter, (string)obj.Obj, (string)obj.Obj_2, obj.Option);
            }
            if (obj.WindowName == "UpdateLicenseSerialNumberView")
            {
                ShowDialog_UpdateLicenseSerialnumberView();
            }
            if (obj.WindowName == "CustomMessageBoxView")
            {
                ShowDialog_CustomMessageBoxView();
            }
        }

        void OnCustomMessage_CloseWindow(CloseWindowMessage obj)
        {
            // The wizard is matched by reference, not by name. If no wizard is tracked and
            // WindowToClose is null, the comparison is true, but CloseDialog_SetupWizard then
            // finds nothing to close.
            if (obj.WindowToClose == SetupWizardWindow)
                CloseDialog_SetupWizard();
                
            
            if (obj.WindowNameToClose == "ScheduledEventEditorWindow")
                CloseDialog_ScheduledEventEditorWindow();
                
            
            // Closing the server info, bin, soundcard or source window also restores the wizard's
            // Topmost flag inside the called method; the meter, log and remote close methods leave
            // it as it is.
            if (obj.WindowNameToClose == "SetupServerInfo")
                CloseDialog_SetupServerInfo();
            
            if (obj.WindowNameToClose == "SetupBin")
                CloseDialog_SetupBin();

            if (obj.WindowNameToClose == "SetupMeter")
                CloseDialog_SetupMeter();

            if (obj.WindowNameToClose == "SetupSoundcard")
                CloseDialog_SetupSoundcard();
            
            if (obj.WindowNameToClose == "SetupSource")
                CloseDialog_SetupSource();
            
            if (obj.WindowNameToClose == "SetupLogWindow")
                CloseDialog_SetupLogWindow();

            if (obj.WindowNameToClose == "SetupRemoteWindow")
                CloseDialog_SetupRemoteWindow();

            if (obj.WindowNameToClose == "GPIODevicesWindow")
                CloseDialog_GPIODevicesWindow();
                
            
            if (obj.WindowNameToClose == "RemoteEventAssignmentsWindow")
                CloseDialog_RemoteEventAssignmentsWindow();
                
            
            if (obj.WindowNameToClose == "RemoteCommandAssignmentsWindow")
                CloseDialog_RemoteCommandAssignmentsWindow();
                
            if (obj.WindowNameToClose == "Setup_GPIOWindow")
                    CloseDialog_SetupGPIOWindow();

            // The notification window is closed inline, and its field keeps referring to it.
            if (obj.WindowNameToClose == "NotificationWindow")
            {
                if (NotificationView != null)
                    NotificationView.Close();
            }
            // The names are crossed: "Setup_MessagingAddRecipientsAdd" closes the add dialog,
            // while "Setup_MessagingAddRecipients" closes the recipients list, even though the
            // open handler uses "Setup_MessagingAddRecipients" for the add dialog.
            if (obj.WindowNameToClose == "Setup_MessagingAddRecipientsAdd")
                CloseDialog_Setup_MessagingRecipientAdd();
            
            if (obj.WindowNameToClose == "Setup_MessagingAddRecipients")
                CloseDialog_Setup_MessagingRecipients();
        }

        /// <summary>
        /// The hours and days editors have their own open messages, each carrying the collection to
        /// edit.
        /// </summary>
        void OnCustomMessage_ScheduledEvent_HoursOpenWindow(ScheduledEventEditor_HoursWindowOpenMessage obj)
        {
            ShowDialog_ScheduledEventEditor_HoursWindow(obj.Hours);
        }
        void OnCustomMessage_ScheduledEvent_DaysOpenWindow(ScheduledEventEditor_DaysWindowOpenMessage obj)
        {
            ShowDialog_ScheduledEventEditor_DaysWindow(obj.Days);
        }
    }
}
