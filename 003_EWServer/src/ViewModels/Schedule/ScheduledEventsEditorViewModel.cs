/*
 * Backs the dialog that creates or edits one scheduled event for a source, and talks to windows
 * only through the MVVM Light default messenger. An opened-window message hands in the event, its
 * source and the mode. The days and hours sub-windows and the number pickers send messages back
 * that change that event in place and refresh the summary strings. Save writes the event through
 * the scheduled-event repository, as an insert or an update depending on edit mode, and then asks
 * for the window to close. Start, stop and duration are kept consistent for one-time, daily and
 * hourly schedules: changing start or duration moves stop, and changing stop recomputes duration.
 */
using EW_Server.Messages.ScheduledEventsMessages;
using EW_Server.Services;
using static EW.Enums;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace EW_Server.ViewModels.Schedule
{
    /// <summary>
    /// Registers itself on the default messenger during construction and holds one ScheduledEvent
    /// at a time. Every handler below reads or writes that object, so the days, hours,
    /// number-picker and save handlers all need the opened-window message to have set it first.
    /// </summary>
    public class ScheduledEventsEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the frequency and record type option lists; it is created in LoadServices and
        /// read in LoadModels.
        /// </summary>
        SourceParameterService sourceParameterService;
        ScheduledEvent scheduledEvent;
        /// <summary>
        /// Source number and name, together with the source ID below, are copied from the
        /// opened-window message so that Save and add another can stamp them onto each following
        /// event.
        /// </summary>
        string SourceNumberAndName = "";
        int SourceID = 0;
        /// <summary>
        /// Chooses insert or update on save; it is set from the opened-window message and cleared
        /// by Save and add another.
        /// </summary>
        bool isInEditMode = false;
        /// <summary>
        /// The backing field starts true without touching ScheduledEvent; only the IsActive setter
        /// keeps the event's Status in step.
        /// </summary>
        bool isActive = true;
        string selectedDaysDisplay = "";
        string selectedHoursDisplay = "";
        DialogService_NumberPicker dialogService_NumberPicker;

        public ScheduledEventsEditorViewModel()
        {
            // Order matters: LoadModels calls sourceParameterService, which LoadServices creates,
            // so swapping the last two calls would dereference a null field.
            this.LoadCommands();
            this.LoadServices();
            this.LoadModels();
        }

        #region Commands

        public RelayCommand Save { get; private set; }
        public RelayCommand Cancel { get; private set; }
        public RelayCommand Save_AddAnother { get; private set; }
        public RelayCommand ShowHours { get; private set; }
        public RelayCommand ShowDays { get; private set; }

        #endregion

        #region Models

        /// <summary>
        /// Handlers edit this object in place, and the setter raises change only when the reference
        /// is replaced. Views therefore rely on explicit RaisePropertyChanged calls, such as the
        /// ones in the IsActive setter and at the end of the opened-window handler.
        /// </summary>
        public ScheduledEvent ScheduledEvent
        {
            get { return scheduledEvent; }
            set
            {
                scheduledEvent = value;
                RaisePropertyChanged(() => ScheduledEvent);
            }
        }
        /// <summary>
        /// These are the bound option lists; RecordType is trimmed in LoadModels before use.
        /// </summary>
        public ObservableCollection<Option> ScheduleFrequency { get; set; }
        public ObservableCollection<Option> RecordType { get; set; }
        public string Title { get; set; }
        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                isInEditMode = value;
                RaisePropertyChanged(() => IsInEditMode);
            }
        }
        /// <summary>
        /// Mirrors the flag onto ScheduledEvent.Status, ACTIVE for true and DISABLED for false, and
        /// then raises change for ScheduledEvent so that bindings on the event refresh. Setting it
        /// while ScheduledEvent is null throws.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                RaisePropertyChanged(() => IsActive);
                if (IsActive)
                    ScheduledEvent.Status = SCHEDULED_EVENT_STATUS.ACTIVE;
                else if (!IsActive)
                    ScheduledEvent.Status = SCHEDULED_EVENT_STATUS.DISABLED;
                RaisePropertyChanged(() => ScheduledEvent);
            }
        }
        public string SelectedDaysDisplay
        {
            get { return selectedDaysDisplay; }
            set
            {
                selectedDaysDisplay = value;
                RaisePropertyChanged(() => SelectedDaysDisplay);
            }
        }
        public string SelectedHoursDisplay
        {
            get { return selectedHoursDisplay; }
            set
            {
                selectedHoursDisplay = value;
                RaisePropertyChanged(() => SelectedHoursDisplay);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Inserts a new event or updates the existing one depending on IsInEditMode, then sends a
        /// close request that carries the saved event and true. A new repository is made on each
        /// call, and if the repository call throws, no close request is sent.
        /// </summary>
        private void SaveEvent()
        {
            DAL.IScheduledEventRepository repo = new DAL.ScheduledEventRepository();
            if (!IsInEditMode)
            {
                repo.SaveScheduledEvent(ScheduledEvent);
            }
            else
            {
                repo.UpdateScheduledEvent(ScheduledEvent);
            }
            ScheduledEventEditorWindowCloseRequestMessage message = new ScheduledEventEditorWindowCloseRequestMessage(ScheduledEvent, true);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ScheduledEventEditorWindowCloseRequestMessage>(message);
        }

        /// <summary>
        /// Sends a close request with a null event and false, so the receiver can tell a cancel
        /// from a save; nothing is written.
        /// </summary>
        private void CancelEvent()
        {
            ScheduledEventEditorWindowCloseRequestMessage message = new ScheduledEventEditorWindowCloseRequestMessage(null, false);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ScheduledEventEditorWindowCloseRequestMessage>(message);
        }

        /// <summary>
        /// Hands the event's current Days to whoever opens the days window; the chosen days come
        /// back through OnCustomMessage_DaysMessage.
        /// </summary>
        private void ShowDaysWindow()
        {
            ScheduledEventEditor_DaysWindowOpenMessage message = new ScheduledEventEditor_DaysWindowOpenMessage(ScheduledEvent.Days);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ScheduledEventEditor_DaysWindowOpenMessage>(message);
        }

        /// <summary>
        /// Hands the event's current Hours to the hours window; the result returns through
        /// OnCustomMessage_HoursMessage.
        /// </summary>
        private void ShowHoursWindow()
        {
            ScheduledEventEditor_HoursWindowOpenMessage message = new ScheduledEventEditor_HoursWindowOpenMessage(ScheduledEvent.Hours);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<ScheduledEventEditor_HoursWindowOpenMessage>(message);
        }

        /// <summary>
        /// Makes the same insert-or-update choice as SaveEvent, but the window stays open for the
        /// next event.
        /// </summary>
        private void Save_AddAnotherEvent()
        {
            DAL.IScheduledEventRepository repo = new DAL.ScheduledEventRepository();
            if (!IsInEditMode) repo.SaveScheduledEvent(ScheduledEvent);
            else repo.UpdateScheduledEvent(ScheduledEvent);
            // What follows is a new event; the queue is rebuilt now, as Save's close request does.
            IsInEditMode = false;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new ScheduledEvent_UpdateScheduleItemsMessage(true));
            MessageBox.Show(ScheduledEvent.Name + " was saved.", "Event Saved", MessageBoxButton.OK, MessageBoxImage.Information);
            // The next event is built from the one just saved and keeps its settings. It gets a
            // new ID from the current clock ticks, and the source fields are applied again. The
            // dialog stays open.
            ScheduledEvent = new ScheduledEvent(ScheduledEvent){ID=DateTime.Now.Ticks, SourceID=SourceID,SourceNumberAndName=SourceNumberAndName};
        }

        /// <summary>
        /// Builds a summary with one three-character slot per entry in Days, indexed from Sunday at
        /// 0 to Saturday at 6. For example, Days of false,true,true,true,true,true,false gives "--
        /// Mo Tu We Th Fr -- ". A selected entry past index 6 also shows as "-- ". Each += goes
        /// through the property setter, so change is raised once per slot.
        /// </summary>
        private void UpdateSelectedDaysDisplay()
        {
            string currentDay = "";
            // Cleared first because the loop only appends.
            SelectedDaysDisplay = "";
            for (int i=0; i<ScheduledEvent.Days.Count; i++)
            {
                if (!ScheduledEvent.Days[i])
                    SelectedDaysDisplay += "-- ";
                else
                {
                    switch(i)
                    {
                        case 0:
                            currentDay = "Su ";
                            break;
                        case 1:
                            currentDay = "Mo ";
                            break;
                        case 2:
                            currentDay = "Tu ";
                            break;
                        case 3:
                            currentDay = "We ";
                            break;
                        case 4:
                            currentDay = "Th ";
                            break;
                        case 5:
                            currentDay = "Fr ";
                            break;
                        case 6:
                            currentDay = "Sa ";
                            break;
                        default:
                            currentDay = "-- ";
                            break;
                    }
                    SelectedDaysDisplay += currentDay;
                }
            }
        }

        /// <summary>
        /// Counts the selected entries in Hours. The switch runs on every pass, so only the count
        /// after the last entry decides the text: exactly 24 gives All Hours Selected, 0 gives No
        /// Hours Selected, and anything else gives Various Hours Selected. For example, 3 of 24
        /// checked gives Various Hours Selected.
        /// </summary>
        private void UpdateSelectedHoursDisplay()
        {
            // This text survives only when Hours is empty, because any pass through the loop
            // overwrites it.
            SelectedHoursDisplay = "All Hours";
            int hourCheckedCount = 0;
            for (int i=0; i<ScheduledEvent.Hours.Count; i++)
            {
                if (ScheduledEvent.Hours[i])
                    hourCheckedCount++;
                switch (hourCheckedCount)
                {
                    case 0:
                        SelectedHoursDisplay = "No Hours Selected";
                        break;
                    case 24:
                        SelectedHoursDisplay = "All Hours Selected";
                        break;
                    default:
                        SelectedHoursDisplay = "Various Hours Selected";
                        break;
                }
                
            }
        }
        #endregion

        #region Services

        /// <summary>
        /// Each command wraps one private handler and has no can-execute check, so each is always
        /// enabled.
        /// </summary>
        void LoadCommands()
        {
            this.Save = new RelayCommand(() => this.SaveEvent());
            this.Cancel = new RelayCommand(() => this.CancelEvent());
            this.Save_AddAnother = new RelayCommand(() => this.Save_AddAnotherEvent());
            this.ShowHours = new RelayCommand(() => this.ShowHoursWindow());
            this.ShowDays = new RelayCommand(() => this.ShowDaysWindow());
        }
        
        void LoadServices()
        {
            sourceParameterService = new SourceParameterService();
            this.dialogService_NumberPicker = new DialogService_NumberPicker();
            // Registers this instance on the default messenger for four message types; each
            // matching Send calls the handler given here.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ScheduledEventEditorWindowOpenedMessage>(this, OnCustomMessage_WindowOpened);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ScheduledEventEditor_DaysMessage>(this, OnCustomMessage_DaysMessage);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<ScheduledEventEditor_HoursMessage>(this, OnCustomMessage_HoursMessage);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<EW_Server.Messages.NumberPickerApplyMessage>(this, OnMessageReceived_NumberPickerApplyMessage);
        }
        
        void LoadModels()
        {
            // Both lists are built from enum values by the parameter service.
            ScheduleFrequency = sourceParameterService.GetOptionParameters<SCHEDULED_EVENT_FREQUENCY>();
            RecordType = sourceParameterService.GetOptionParameters<RECORD_TYPE>();

            // NOTE - need to do this backwards or else it will not remove all (counter-intuitive, reacts weird)
            for (int i = RecordType.Count - 1; i > -1; i--)
            {
                // RemoveAt shifts later items down one slot. Going from the end means the shifted
                // items were already checked, while counting up would skip the item right after
                // each removal. For a list A,CUSTOM,SPECTRUM,B, counting up removes CUSTOM at 1,
                // then tests B at 2 and leaves SPECTRUM in place.
                if (RecordType[i].Name == RECORD_TYPE.CUSTOM.ToString() ||
                    RecordType[i].Name == RECORD_TYPE.SPECTRUM.ToString())
                {
                    RecordType.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Receives the event to edit, or a new event, from whoever opens the window, together with
        /// its source and its mode. The source fields are stored and also written onto the event,
        /// so they travel with it when it is saved.
        /// </summary>
        private void OnCustomMessage_WindowOpened(ScheduledEventEditorWindowOpenedMessage obj)
        {
            SourceID = (int)obj.SourceID;
            SourceNumberAndName = obj.SourceNumberAndName;
            ScheduledEvent = obj.ScheduledEvent;
            ScheduledEvent.SourceID = (int)obj.SourceID;
            ScheduledEvent.SourceNumberAndName = obj.SourceNumberAndName;
            // Must stay after ScheduledEvent is assigned, because the IsActive setter writes
            // ScheduledEvent.Status. Only a new event starts active; edit mode reads the stored one.
            if (!obj.EditMode) IsActive = true;

            // Set after the new-event IsActive call above, so edit mode comes from the message
            // alone.
            IsInEditMode = obj.EditMode;
            Title = "New Scheduled Event - " + obj.SourceNumberAndName;

            // In edit mode the stored Status decides the toggle, so a disabled event reopens
            // unchecked and the setter writes the same Status back.
            if (IsInEditMode)
            {
                ScheduledEvent = obj.ScheduledEvent;
                if (ScheduledEvent.Status == SCHEDULED_EVENT_STATUS.ACTIVE)
                    IsActive = true;
                else
                    IsActive = false;
                Title = "Edit Scheduled Event - " + obj.SourceNumberAndName;
            }

            // Both summaries are rebuilt from the event just received, then change is raised so
            // every binding on the event and on the toggle reads the new values.
            UpdateSelectedDaysDisplay();
            UpdateSelectedHoursDisplay();
            RaisePropertyChanged(() => ScheduledEvent);
            RaisePropertyChanged(() => IsActive);
        }

        /// <summary>
        /// Only a message whose CloseWindow is true is applied; other messages leave Days
        /// unchanged. The Days from the message replace the event's collection before the summary
        /// is rebuilt.
        /// </summary>
        private void OnCustomMessage_DaysMessage(ScheduledEventEditor_DaysMessage obj)
        {
            if (obj.CloseWindow)
            {
                ScheduledEvent.Days = obj.Days;
                UpdateSelectedDaysDisplay();
            }
        }

        /// <summary>
        /// Applied only when CloseWindow is true; the Hours from the message replace the event's
        /// collection and the summary text is recounted.
        /// </summary>
        private void OnCustomMessage_HoursMessage(ScheduledEventEditor_HoursMessage obj)
        {
            if (obj.CloseWindow)
            {
                ScheduledEvent.Hours = obj.Hours;
                UpdateSelectedHoursDisplay();
            }
        }

        /// <summary>
        /// Applies one value from a number picker. SenderName picks the schedule kind and the field
        /// by substring, and Parameter names the time component. Every test is a separate if, so a
        /// name holding several keywords is applied in each block it matches.
        /// </summary>
        private void OnMessageReceived_NumberPickerApplyMessage(EW_Server.Messages.NumberPickerApplyMessage obj)
        {
            // ONE TIME ONLY
            if (obj.SenderName.Contains("OneTimeOnly"))
            {
                // START
                if (obj.SenderName.Contains("Start"))
                {
                    if (obj.Parameter == "Hour")
                    {
                        // Adding the difference from the current hour replaces only the hour and
                        // keeps the date and the smaller units. For start 10:45 and value 14,
                        // AddHours(-10 + 14) adds 4 hours, giving 14:45.
                        ScheduledEvent.Start_OneTimeOnly = ScheduledEvent.Start_OneTimeOnly.AddHours((-ScheduledEvent.Start_OneTimeOnly.Hour) + obj.Value);
                    }
                    if (obj.Parameter == "Minute")
                    {
                        ScheduledEvent.Start_OneTimeOnly = ScheduledEvent.Start_OneTimeOnly.AddMinutes((-ScheduledEvent.Start_OneTimeOnly.Minute) + obj.Value);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Start_OneTimeOnly = ScheduledEvent.Start_OneTimeOnly.AddSeconds((-ScheduledEvent.Start_OneTimeOnly.Second) + obj.Value);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Start_OneTimeOnly = ScheduledEvent.Start_OneTimeOnly.AddMilliseconds((-ScheduledEvent.Start_OneTimeOnly.Millisecond) + obj.Value);
                    }
                    // Duration is held fixed when start moves, so stop follows it: a start of
                    // 14:45 with a 30 minute duration gives a stop of 15:15.
                    ScheduledEvent.Stop_OneTimeOnly = ScheduledEvent.Start_OneTimeOnly + ScheduledEvent.Duration_OneTimeOnly;
                }
                // STOP
                if (obj.SenderName.Contains("Stop"))
                {
                    if (obj.Parameter == "Hour")
                    {
                        // Replaces the stop hour the same way, leaving the date part as it was.
                        ScheduledEvent.Stop_OneTimeOnly = ScheduledEvent.Stop_OneTimeOnly.AddHours(-ScheduledEvent.Stop_OneTimeOnly.Hour + obj.Value);
                    }
                    if (obj.Parameter == "Minute")
                    {
                        ScheduledEvent.Stop_OneTimeOnly = ScheduledEvent.Stop_OneTimeOnly.AddMinutes(-ScheduledEvent.Stop_OneTimeOnly.Minute + obj.Value);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Stop_OneTimeOnly = ScheduledEvent.Stop_OneTimeOnly.AddSeconds(-ScheduledEvent.Stop_OneTimeOnly.Second + obj.Value);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Stop_OneTimeOnly = ScheduledEvent.Stop_OneTimeOnly.AddMilliseconds(-ScheduledEvent.Stop_OneTimeOnly.Millisecond + obj.Value);
                    }
                    // Start is held and the duration is recomputed from the new stop; a stop
                    // earlier than start yields a negative duration.
                    ScheduledEvent.Duration_OneTimeOnly = ScheduledEvent.Stop_OneTimeOnly - ScheduledEvent.Start_OneTimeOnly;
                }
                // DURATION
                if (obj.SenderName.Contains("Duration"))
                {
                    if (obj.Parameter == "Hour")
                    {
                        // Rebuilds the TimeSpan with one component replaced and the days, minutes,
                        // seconds and milliseconds kept.
                        ScheduledEvent.Duration_OneTimeOnly = new TimeSpan(ScheduledEvent.Duration_OneTimeOnly.Days,
                            obj.Value, ScheduledEvent.Duration_OneTimeOnly.Minutes,
                            ScheduledEvent.Duration_OneTimeOnly.Seconds, ScheduledEvent.Duration_OneTimeOnly.Milliseconds);
                    }
                    if (obj.Parameter == "Minute")
                    {
                        // The TimeSpan constructor normalises out-of-range parts, so Minute 90 on
                        // a 0:10 duration becomes 1:30:00 rather than failing.
                        ScheduledEvent.Duration_OneTimeOnly = new TimeSpan(ScheduledEvent.Duration_OneTimeOnly.Days,
                            ScheduledEvent.Duration_OneTimeOnly.Hours, obj.Value,
                            ScheduledEvent.Duration_OneTimeOnly.Seconds, ScheduledEvent.Duration_OneTimeOnly.Milliseconds);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Duration_OneTimeOnly = new TimeSpan(ScheduledEvent.Duration_OneTimeOnly.Days,
                            ScheduledEvent.Duration_OneTimeOnly.Hours, ScheduledEvent.Duration_OneTimeOnly.Minutes,
                            obj.Value, ScheduledEvent.Duration_OneTimeOnly.Milliseconds);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Duration_OneTimeOnly = new TimeSpan(ScheduledEvent.Duration_OneTimeOnly.Days,
                            ScheduledEvent.Duration_OneTimeOnly.Hours, ScheduledEvent.Duration_OneTimeOnly.Minutes,
                            ScheduledEvent.Duration_OneTimeOnly.Seconds, obj.Value);
                    }
                    // Start stays where it is and stop moves to match the new duration.
                    ScheduledEvent.Stop_OneTimeOnly = ScheduledEvent.Start_OneTimeOnly + ScheduledEvent.Duration_OneTimeOnly;
                }


            }

            // DAILY
            if (obj.SenderName.Contains("Daily"))
            {
                // START
                if (obj.SenderName.Contains("Start"))
                {
                    // Daily start mirrors the one-time start: one component of the time of day is
                    // replaced, then stop moves to keep Duration_Day.
                    if (obj.Parameter == "Hour")
                    {
                        ScheduledEvent.Start_Day = ScheduledEvent.Start_Day.AddHours((-ScheduledEvent.Start_Day.Hour) + obj.Value);
                    }
                    if (obj.Parameter == "Minute")
                    {
                        ScheduledEvent.Start_Day = ScheduledEvent.Start_Day.AddMinutes((-ScheduledEvent.Start_Day.Minute) + obj.Value);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Start_Day = ScheduledEvent.Start_Day.AddSeconds((-ScheduledEvent.Start_Day.Second) + obj.Value);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Start_Day = ScheduledEvent.Start_Day.AddMilliseconds((-ScheduledEvent.Start_Day.Millisecond) + obj.Value);
                    }
                    ScheduledEvent.Stop_Day = ScheduledEvent.Start_Day + ScheduledEvent.Duration_Day;
                }
                // STOP
                if (obj.SenderName.Contains("Stop"))
                {
                    if (obj.Parameter == "Hour")
                    {
                        ScheduledEvent.Stop_Day = ScheduledEvent.Stop_Day.AddHours(-ScheduledEvent.Stop_Day.Hour + obj.Value);
                    }
                    if (obj.Parameter == "Minute")
                    {
                        ScheduledEvent.Stop_Day = ScheduledEvent.Stop_Day.AddMinutes(-ScheduledEvent.Stop_Day.Minute + obj.Value);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Stop_Day = ScheduledEvent.Stop_Day.AddSeconds(-ScheduledEvent.Stop_Day.Second + obj.Value);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Stop_Day = ScheduledEvent.Stop_Day.AddMilliseconds(-ScheduledEvent.Stop_Day.Millisecond + obj.Value);
                    }
                    // Tick subtraction gives the same span as subtracting the two DateTimes, which
                    // is how the one-time and hourly branches do it.
                    ScheduledEvent.Duration_Day = new TimeSpan(ScheduledEvent.Stop_Day.Ticks - ScheduledEvent.Start_Day.Ticks);
                }
                // DURATION
                if (obj.SenderName.Contains("Duration"))
                {
                    if (obj.Parameter == "Hour")
                    {
                        // Only the hour part of the daily duration changes; stop is moved
                        // afterwards from the unchanged start.
                        ScheduledEvent.Duration_Day = new TimeSpan(ScheduledEvent.Duration_Day.Days,
                            obj.Value, ScheduledEvent.Duration_Day.Minutes,
                            ScheduledEvent.Duration_Day.Seconds, ScheduledEvent.Duration_Day.Milliseconds);
                    }
                    if (obj.Parameter == "Minute")
                    {
                        ScheduledEvent.Duration_Day = new TimeSpan(ScheduledEvent.Duration_Day.Days,
                            ScheduledEvent.Duration_Day.Hours, obj.Value,
                            ScheduledEvent.Duration_Day.Seconds, ScheduledEvent.Duration_Day.Milliseconds);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Duration_Day = new TimeSpan(ScheduledEvent.Duration_Day.Days,
                            ScheduledEvent.Duration_Day.Hours, ScheduledEvent.Duration_Day.Minutes,
                            obj.Value, ScheduledEvent.Duration_Day.Milliseconds);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Duration_Day = new TimeSpan(ScheduledEvent.Duration_Day.Days,
                            ScheduledEvent.Duration_Day.Hours, ScheduledEvent.Duration_Day.Minutes,
                            ScheduledEvent.Duration_Day.Seconds, obj.Value);
                    }
                    // Stop follows start plus the edited duration, so start is never moved by a
                    // duration edit.
                    ScheduledEvent.Stop_Day = ScheduledEvent.Start_Day + ScheduledEvent.Duration_Day;
                }

            }

            // HOURLY
            if (obj.SenderName.Contains("Hourly"))
            {
                // START
                if (obj.SenderName.Contains("Start"))
                {
                    // Hourly schedules have no Hour branch; an Hour parameter matches no branch
                    // here, and only the stop recompute below runs.
                    if (obj.Parameter == "Minute")
                    {
                        ScheduledEvent.Start_Hour = ScheduledEvent.Start_Hour.AddMinutes((-ScheduledEvent.Start_Hour.Minute) + obj.Value);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Start_Hour = ScheduledEvent.Start_Hour.AddSeconds((-ScheduledEvent.Start_Hour.Second) + obj.Value);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Start_Hour = ScheduledEvent.Start_Hour.AddMilliseconds((-ScheduledEvent.Start_Hour.Millisecond) + obj.Value);
                    }
                    // Keeps Duration_Hour fixed, so an hourly start change moves stop by the same
                    // amount.
                    ScheduledEvent.Stop_Hour = ScheduledEvent.Start_Hour + ScheduledEvent.Duration_Hour;
                }
                // STOP
                if (obj.SenderName.Contains("Stop"))
                {
                    if (obj.Parameter == "Minute")
                    {
                        ScheduledEvent.Stop_Hour = ScheduledEvent.Stop_Hour.AddMinutes(-ScheduledEvent.Stop_Hour.Minute + obj.Value);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Stop_Hour = ScheduledEvent.Stop_Hour.AddSeconds(-ScheduledEvent.Stop_Hour.Second + obj.Value);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Stop_Hour = ScheduledEvent.Stop_Hour.AddMilliseconds(-ScheduledEvent.Stop_Hour.Millisecond + obj.Value);
                    }
                    // Duration is recomputed with start held, as in the other schedule kinds.
                    ScheduledEvent.Duration_Hour = ScheduledEvent.Stop_Hour - ScheduledEvent.Start_Hour;
                }
                // DURATION
                if (obj.SenderName.Contains("Duration"))
                {
                    if (obj.Parameter == "Minute")
                    {
                        // The days and hours of Duration_Hour carry over unchanged; only the
                        // picker's component is replaced.
                        ScheduledEvent.Duration_Hour = new TimeSpan(ScheduledEvent.Duration_Hour.Days, 
                            ScheduledEvent.Duration_Hour.Hours, obj.Value,
                            ScheduledEvent.Duration_Hour.Seconds, ScheduledEvent.Duration_Hour.Milliseconds);
                    }
                    if (obj.Parameter == "Second")
                    {
                        ScheduledEvent.Duration_Hour = new TimeSpan(ScheduledEvent.Duration_Hour.Days,
                            ScheduledEvent.Duration_Hour.Hours, ScheduledEvent.Duration_Hour.Minutes,
                            obj.Value, ScheduledEvent.Duration_Hour.Milliseconds);
                    }
                    if (obj.Parameter == "Millisecond")
                    {
                        ScheduledEvent.Duration_Hour = new TimeSpan(ScheduledEvent.Duration_Hour.Days,
                            ScheduledEvent.Duration_Hour.Hours, ScheduledEvent.Duration_Hour.Minutes,
                            ScheduledEvent.Duration_Hour.Seconds, obj.Value);
                    }
                    // Stop is moved from the unchanged start by the edited duration.
                    ScheduledEvent.Stop_Hour = ScheduledEvent.Start_Hour + ScheduledEvent.Duration_Hour;
                }
            }
        }
        #endregion

        
    }
}
