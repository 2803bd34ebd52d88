/*
 * Code-behind for the daily schedule control; it only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.ScheduleUserControls
{
    public partial class Schedule_Daily : UserControl
    {
        public Schedule_Daily()
        {
            InitializeComponent();
        }
    }
}
