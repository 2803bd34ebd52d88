/*
 * Code-behind for the scheduled events list control; it only loads its XAML.
 */
namespace EW_Server.Views.Schedule
{
    using System.Windows.Controls;

    public partial class ScheduledEventsView : UserControl
    {
        public ScheduledEventsView()
        {
            this.InitializeComponent();
        }
    }
}
