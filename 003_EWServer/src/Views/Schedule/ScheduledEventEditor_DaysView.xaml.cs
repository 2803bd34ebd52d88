/*
 * Code-behind for a weekday picker whose handler sets the select-all box to match the seven day
 * boxes.
 */
namespace EW_Server.Views.Schedule
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ScheduledEventEditor_DaysView : UserControl
    {
        public ScheduledEventEditor_DaysView()
        {
            this.InitializeComponent();
        }



        private void chkDay_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox[] days =
            {
                this.chkSunday, this.chkMonday, this.chkTuesday, this.chkWednesday,
                this.chkThursday, this.chkFriday, this.chkSaturday
            };

            bool allChecked = true;
            foreach (CheckBox day in days)
            {
                // Only an explicit false clears the flag, so a day left null still counts as
                // checked; for example, six days ticked and Friday null gives select-all true.
                if (day.IsChecked == false)
                {
                    allChecked = false;
                }
            }

            this.chkSelectAll.IsChecked = allChecked;
        }
    }
}
