/*
 * Code-behind for the schedule control; it only loads its XAML layout.
 */
namespace EW_Server.Views.Schedule
{
    using System.Windows.Controls;

    public partial class ScheduleView : UserControl
    {
        public ScheduleView()
        {
            this.InitializeComponent();
        }
    }
}
