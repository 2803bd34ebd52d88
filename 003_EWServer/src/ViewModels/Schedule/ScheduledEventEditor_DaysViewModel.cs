/*
 * Edits the on/off day flags of a scheduled event. The collection arrives in a
 * ScheduledEventEditor_DaysMessage on the default messenger and is assigned to Days. Each
 * assignment recomputes the select-all checkbox from the flags. The SelectAll command overwrites
 * every flag in place. Close sends the same collection back in a new message of the same type,
 * with true as the second argument. Because this instance is registered for that type, the send
 * also reaches its own handler, which reassigns Days and recomputes select-all.
 */
using EW_Server.Messages.ScheduledEventsMessages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.Linq;

namespace EW_Server.ViewModels.Schedule
{
    public class ScheduledEventEditor_DaysViewModel:ViewModelBase
    {
        #region CTORS

        public ScheduledEventEditor_DaysViewModel()
        {

            //Recieve message from ScheduledEventsViewModel - This window is opened from ScheduledEvents
            Messenger.Default.Register<ScheduledEventEditor_DaysMessage>(this, (obj) => OnMessageReceived_UpdateView_Days(obj));

            SelectAll = new RelayCommand<bool>((Checked) => OnCommandReceived_SelectAll(Checked));
            Close = new RelayCommand(() => OnCommandReceived_Close());
        }
        #endregion

        #region PROPERTIES - COMMAND
        public RelayCommand<bool> SelectAll { get; private set; }
        public RelayCommand Close { get; private set; }
        #endregion
        #region BOOL PROPERTIES
        /// <summary>
        /// Scratch value used only by the Days setter while it scans the flags; the bound
        /// SelectAll_Checked auto-property is separate and stays false until Days is first
        /// assigned.
        /// </summary>
        private bool selectAll_Checked = true;
        /// <summary>
        /// Plain auto-property with no notification of its own; the Days setter raises its change
        /// explicitly after writing it.
        /// </summary>
        public bool SelectAll_Checked { get; set; }

        #endregion

        #region COLLECTIONS - DAYS

        private ObservableCollection<bool> days;

        public ObservableCollection<bool> Days
        {
            get { return days; }
            set
            {
                days = value;
                RaisePropertyChanged(() => Days);

                //Update SelectAll Checkbox
                selectAll_Checked = true;
                // True only when every flag is true: [true, false, true, …] gives false, and an
                // empty collection gives true. The value must not be null, since this loop
                // enumerates it.
                foreach (bool day in Days)
                {
                    if (day == false)
                        selectAll_Checked = false;
                }
                // Changes to single entries, including those made by OnCommandReceived_SelectAll,
                // go through the collection's indexer and do not rerun this check.
                SelectAll_Checked = selectAll_Checked;
                RaisePropertyChanged(() => SelectAll_Checked);

            }
        }
        #endregion

        private void OnMessageReceived_UpdateView_Days(ScheduledEventEditor_DaysMessage obj)
        {
            Days = obj.Days;
        }

        #region COMMANDS METHODS

        /// <summary>
        /// SelectAll Checkbox pressed
        /// </summary>
        /// <param name="Checked"></param>
        void OnCommandReceived_SelectAll(bool Checked)
        {

            if (Checked)
            {
                // Writing through the indexer keeps the instance that came in the message, so the
                // view sees each replaced item and Close returns the edited collection.
                for (int day = 0; day < Days.Count; day++)
                {
                    Days[day] = true;
                }
            }
            else
            {
                for (int day = 0; day < Days.Count; day++)
                {
                    Days[day] = false;
                }
            }
        }

        // Close Windows and return the datamodel back to ScheduledEvent
        void OnCommandReceived_Close()
        {

            // Sends the field, the same collection the editor modified in place.
            ScheduledEventEditor_DaysMessage _msg = new ScheduledEventEditor_DaysMessage(days, true);
            Messenger.Default.Send(_msg);
        }


        #endregion

    }
}
