/*
 * Code-behind for the schedule list control; the constructor just loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.ScheduleUserControls
{
    public partial class Schedule_List : UserControl
    {
        public Schedule_List()
        {
            InitializeComponent();
        }
    }
}
