/*
 * Lists the scheduled events of one source. A window-opened message supplies the source ID and
 * name; the list and title are loaded from them, and they are kept for later use. The view passes
 * its selection in through NewSelectedEventsFromView and EditSelectedEventFromView. Add and Edit
 * open the editor through OpenWindowDialogMessage, and the editor's close request reloads the list
 * and closes the editor. Mark-active and delete go through ScheduledEventRepository, whose
 * returned list replaces the shown one, and then broadcast
 * ScheduledEvent_UpdateScheduleItemsMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Model;
using DAL;
using EW_Server.Messages.SystemMessages;
using EW_Server.Messages.ScheduledEventsMessages;
using EW_Server.Messages;

namespace EW_Server.ViewModels.Schedule
{
    public class ScheduledEventsViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until the window-opened message loads the events for the source.
        /// </summary>
        private ObservableCollection<ScheduledEvent> scheduledEventsForSource = null;
        private ScheduledEvent selectedScheduledEvent = null;
        /// <summary>
        /// Starts as an empty list so Count checks work before the view reports a selection.
        /// </summary>
        private List<ScheduledEvent> selectedScheduledEvents = new List<ScheduledEvent>();

        /// <summary>
        /// SourceNumberAndName and SourceID are set only by OnCustomMessage_WindowOpened. Before
        /// that message they are "" and 0.
        /// </summary>
        private string SourceNumberAndName = "";
        private int SourceID = 0;

        #region Construction
        public ScheduledEventsViewModel()
        {
            LoadCommands();
            LoadServices();
        }
        #endregion

        #region Commands
        public RelayCommand CmdAddScheduledEvent { get; private set; }
        public RelayCommand CmdEditScheduledEvent { get; private set; }
        public RelayCommand CmdSelectedEvents_Delete { get; private set; }
        public RelayCommand<string> CmdSelectedEvents_MarkAsActive { get; private set; }

        private void LoadCommands()
        {
            CmdAddScheduledEvent = new RelayCommand(() => Open_AddScheduledEvent(SourceID, SourceNumberAndName));
            // Edit is enabled only for a single selection and is re-checked through the
            // SelectedScheduledEvents setter.
            CmdEditScheduledEvent = new RelayCommand(() => Open_EditScheduledEvent(SelectedScheduledEvents), () => CanOpen_EditScheduledEvent(SelectedScheduledEvents));
            // Delete has no predicate; the Yes/No prompt is its only gate.
            CmdSelectedEvents_Delete = new RelayCommand(() => SelectedEvents_Delete());
            // The command parameter is compared as a string: only exactly "true" marks events
            // active. Any other value, such as "True" or null, marks them inactive.
            CmdSelectedEvents_MarkAsActive = new RelayCommand<string>((IsActive) => SelectedEvents_MarkAsActive(IsActive));
        }
        #endregion

        #region Services
        private void LoadServices()
        {
            Messenger.Default.Register<ScheduledEventsWindowOpenedMessage>(this, OnCustomMessage_WindowOpened);
            Messenger.Default.Register<ScheduledEventEditorWindowCloseRequestMessage>(this, OnCustomMessage_CloseWindow);
        }
        #endregion

        #region Model Properties
        /// <summary>
        /// A plain auto-property raises no change notice, so OnCustomMessage_WindowOpened raises it
        /// after setting Title.
        /// </summary>
        public string Title { get; set; }
        public ObservableCollection<ScheduledEvent> ScheduledEventsForSource
        {
            get { return scheduledEventsForSource; }
            set
            {
                scheduledEventsForSource = value;
                RaisePropertyChanged(() => ScheduledEventsForSource);
            }
        }
        public ScheduledEvent SelectedScheduledEvent
        {
            get { return selectedScheduledEvent; }
            set
            {
                selectedScheduledEvent = value;
                RaisePropertyChanged(() => SelectedScheduledEvent);
            }
        }
        public List<ScheduledEvent> SelectedScheduledEvents
        {
            get { return selectedScheduledEvents; }
            set
            {
                selectedScheduledEvents = value;
                RaisePropertyChanged(() => SelectedScheduledEvents);
                // Makes WPF re-query CanExecute, so the Edit command enables or disables as the
                // selection changes; this RelayCommand re-queries only when it is told to.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                CmdEditScheduledEvent.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region Edit commands
        private void Open_AddScheduledEvent(int tag, string sourceNumberAndName)
        {
            ScheduledEvent obj = new ScheduledEvent(true);

            if(SelectedScheduledEvents.Count > 0) // must be a copy--user has ctrl or shift and clicked new button
            {
                obj = new ScheduledEvent(SelectedScheduledEvents[0]);
                obj.ID = DateTime.Now.Ticks; // list view does not allow duplicate keys
            }

            // The new or copied event opens in "ScheduledEventEditor" with false as the last
            // argument; editing uses "ScheduledEventEditor_EditMode" with true.
            OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("ScheduledEventEditor", tag, sourceNumberAndName, obj, false);
            Messenger.Default.Send(IDM);
        }

        /// <summary>
        /// Reads the SelectedScheduledEvents property: exactly one selected event gives true, and
        /// zero or several disable Edit.
        /// </summary>
        private bool CanOpen_EditScheduledEvent(List<ScheduledEvent> selectedScheduledEvents)
        {
            if (SelectedScheduledEvents.Count == 1)
                return true;

            return false;
        }

        private void Open_EditScheduledEvent(List<ScheduledEvent> selectedScheduledEvents)
        {
            if (selectedScheduledEvents.Count < 1)
                return;

            // Sends the selected event object itself, not a copy as Add does.
            OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("ScheduledEventEditor_EditMode", SourceID, SourceNumberAndName, selectedScheduledEvents[0], true);
            Messenger.Default.Send(IDM);
        }
        #endregion

        #region View Methods
        /// <summary>
        /// Stores the selection, which re-checks Edit. It opens the editor at once only when
        /// exactly one event is selected; with several it only updates the selection.
        /// </summary>
        public void EditSelectedEventFromView(List<ScheduledEvent> selectedScheduledEvents)
        {
            SelectedScheduledEvents = selectedScheduledEvents;

            if(SelectedScheduledEvents.Count == 1)
            {
                OpenWindowDialogMessage IDM = new OpenWindowDialogMessage("ScheduledEventEditor_EditMode", SourceID, SourceNumberAndName, selectedScheduledEvents[0], true);
                Messenger.Default.Send(IDM);
            }
        }

        /// <summary>
        /// Going through the property setter is what refreshes the Edit command's enabled state.
        /// </summary>
        public void NewSelectedEventsFromView(List<ScheduledEvent> selectedScheduledEvents)
        {
            SelectedScheduledEvents = selectedScheduledEvents;
        }
        #endregion

        #region Menu Commands
        private void SelectedEvents_MarkAsActive(string IsActive)
        {
            IScheduledEventRepository sedr = new ScheduledEventRepository();

            // Both branches pass the selection and SourceID to the repository, and the list it
            // returns replaces the shown events.
            if (IsActive == "true")
                ScheduledEventsForSource = sedr.MarkScheduledEventsAsActive(SelectedScheduledEvents, SourceID, true);
            else
                ScheduledEventsForSource = sedr.MarkScheduledEventsAsActive(SelectedScheduledEvents, SourceID, false);

            // Tells other listeners that the schedule changed, so they can refresh their items.
            ScheduledEvent_UpdateScheduleItemsMessage SUIM = new ScheduledEvent_UpdateScheduleItemsMessage(true);
            Messenger.Default.Send(SUIM);
        }

        private void SelectedEvents_Delete()
        {
            string sMessage = "Are you sure you want to delete " + SelectedScheduledEvents.Count.ToString() + " events?";

            // Uses the singular wording when one event is selected; any other count, zero
            // included, uses the plural.
            if (SelectedScheduledEvents.Count == 1)
                sMessage = "Are you sure you want to delete " + SelectedScheduledEvents.Count.ToString() + " event?";

            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(sMessage, "Are You Sure?", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
            // Only No cancels; Yes goes ahead with the delete.
            if (result == System.Windows.MessageBoxResult.No)
                return;

            IScheduledEventRepository sedr = new ScheduledEventRepository();
            // The repository deletes the selected events and returns the remaining list for the
            // source.
            ScheduledEventsForSource = sedr.DeleteScheduledEvents(SelectedScheduledEvents, SourceID);
            
            ScheduledEvent_UpdateScheduleItemsMessage SUIM = new ScheduledEvent_UpdateScheduleItemsMessage(true);
            Messenger.Default.Send(SUIM);
        }
        #endregion

        #region Custom Message Processing
        private void OnCustomMessage_WindowOpened(ScheduledEventsWindowOpenedMessage obj)
        {
            IScheduledEventRepository sedr = new ScheduledEventRepository();
            // Loads by the message's SourceID, then stores the source so later reloads, marks,
            // deletes and editor messages use it.
            ScheduledEventsForSource = sedr.GetScheduledEvents(obj.SourceID);

            SourceNumberAndName = obj.SourceNumberAndName;
            SourceID = obj.SourceID;

            // For example, a source name of "5 Main" gives the title "Scheduled Events - 5 Main".
            Title = "Scheduled Events - " + obj.SourceNumberAndName;
            RaisePropertyChanged(() => Title);
        }

        private void OnCustomMessage_CloseWindow(ScheduledEventEditorWindowCloseRequestMessage obj)
        {
            IScheduledEventRepository sedr = new ScheduledEventRepository();
            // Reloads before closing the editor, whether or not it saved, using the SourceID
            // stored when the window opened.
            ScheduledEventsForSource = sedr.GetScheduledEvents(SourceID);

            CloseWindowMessage cwmesg = new CloseWindowMessage("ScheduledEventEditorWindow");
            Messenger.Default.Send(cwmesg);
        }
        #endregion

    }
}
