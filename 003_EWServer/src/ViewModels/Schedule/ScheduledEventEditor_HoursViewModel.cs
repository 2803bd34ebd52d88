/*
 * Edits the on/off hour-of-day flags of a scheduled event. The collection arrives in a
 * ScheduledEventEditor_HoursMessage on the default messenger and is assigned to Hours. The
 * SelectAll command sets every flag in place to the checkbox value. Close sends the same
 * collection back in a new message of the same type, with true as the second argument, which this
 * instance's own registration also receives.
 */
using EW_Server.Messages.ScheduledEventsMessages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.ObjectModel;
using System.Linq;

namespace EW_Server.ViewModels.Schedule
{
    public class ScheduledEventEditor_HoursViewModel : ViewModelBase
    {
        #region CTORS

        public ScheduledEventEditor_HoursViewModel()
        {

            //Recieve message from ScheduledEventsViewModel - This window is opened from ScheduledEvents
            Messenger.Default.Register<ScheduledEventEditor_HoursMessage>(this, (obj) => OnMessageReceived_UpdateView_Hours(obj));

            SelectAll = new RelayCommand<bool>((Checked) => OnCommandReceived_SelectAll(Checked));
            Close = new RelayCommand(() => OnCommandReceived_Close());
        }
        #endregion

        #region PROPERTIES - COMMAND
        public RelayCommand<bool> SelectAll { get; private set; }
        public RelayCommand Close { get; private set; }
        #endregion
        #region COLLECTIONS - HOURS OF DAY

        private ObservableCollection<bool> hours;

        public ObservableCollection<bool> Hours
        {
            get { return hours; }
            set
            {
                // Unlike the days editor, this setter keeps no select-all state; it only stores
                // the value and notifies the view.
                hours = value;
                RaisePropertyChanged(() => Hours);
            }
        }
        #endregion

        private void OnMessageReceived_UpdateView_Hours(ScheduledEventEditor_HoursMessage obj)
        {

            Hours = obj.Hours;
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
                // Replacing each item through the indexer keeps the collection instance, so the
                // view updates per item and the collection later sent by Close carries the
                // changes.
                for (int hour = 0; hour < Hours.Count; hour++)
                {
                    Hours[hour] = true;
                }
            }
            else
            {
                for (int hour = 0; hour < Hours.Count; hour++)
                {
                    Hours[hour] = false;
                }
            }

        }

        // Close Windows and return the datamodel back to ScheduledEvent
        void OnCommandReceived_Close()
        {

            // Sends the field directly; if no message has arrived yet, it is still null.
            ScheduledEventEditor_HoursMessage _msg = new ScheduledEventEditor_HoursMessage(hours, true);
            Messenger.Default.Send(_msg);
        }


        #endregion

    }
}
