/*
 * A window whose code-behind only builds it from XAML and closes it when the button click handler
 * runs.
 */
using System.Windows;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for ScheduledEventEditor_HoursWindow.xaml
    /// </summary>
    public partial class ScheduledEventEditor_HoursWindow : Window
    {
        public ScheduledEventEditor_HoursWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
