/*
 * Code-behind for the hourly schedule control; it does nothing beyond InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace EW_Server.UserControls.ScheduleUserControls
{
    public partial class Schedule_Hourly : UserControl
    {
        public Schedule_Hourly()
        {
            InitializeComponent();
        }
    }
}
