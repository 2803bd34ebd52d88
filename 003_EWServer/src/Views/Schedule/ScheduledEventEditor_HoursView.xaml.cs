/*
 * Code-behind for an hour-of-day picker whose handler sets the select-all box to match the
 * twenty-four hour boxes, 00 to 23.
 */
namespace EW_Server.Views.Schedule
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ScheduledEventEditor_HoursView : UserControl
    {
        public ScheduledEventEditor_HoursView()
        {
            this.InitializeComponent();
        }



        private void chkHour_Checked(object sender, RoutedEventArgs e)
        {
            // The boxes are listed from 00 to 23; the order does not change the result, but every
            // hour box must be included.
            CheckBox[] hours =
            {
                this.chkHour_00, this.chkHour_01, this.chkHour_02, this.chkHour_03,
                this.chkHour_04, this.chkHour_05, this.chkHour_06, this.chkHour_07,
                this.chkHour_08, this.chkHour_09, this.chkHour_10, this.chkHour_11,
                this.chkHour_12, this.chkHour_13, this.chkHour_14, this.chkHour_15,
                this.chkHour_16, this.chkHour_17, this.chkHour_18, this.chkHour_19,
                this.chkHour_20, this.chkHour_21, this.chkHour_22, this.chkHour_23
            };

            bool allChecked = true;
            foreach (CheckBox hour in hours)
            {
                // A null box does not clear the flag, but one false hour, say 13, is enough to
                // make select-all false.
                if (hour.IsChecked == false)
                {
                    allChecked = false;
                }
            }

            this.chkSelectAll.IsChecked = allChecked;
        }
    }
}
