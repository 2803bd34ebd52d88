/*
 * A window whose code-behind only builds it from XAML and closes it when the button click handler
 * runs.
 */
using System.Windows;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for ScheduledEventEditor_DaysWindow.xaml
    /// </summary>
    public partial class ScheduledEventEditor_DaysWindow : Window
    {
        public ScheduledEventEditor_DaysWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
