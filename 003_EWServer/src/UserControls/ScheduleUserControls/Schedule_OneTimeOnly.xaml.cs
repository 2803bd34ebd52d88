/*
 * Code-behind for the one-time-only schedule control; it only calls InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.ScheduleUserControls
{
    public partial class Schedule_OneTimeOnly : UserControl
    {
        public Schedule_OneTimeOnly()
        {
            InitializeComponent();
        }
    }
}
