/*
 * Code-behind for a settings window. The constructor loads the XAML, and the save button's handler
 * only closes the window.
 */
using System.Windows;

namespace EW_Server.Windows.SystemWindows
{
    // ##############################################################################################
    public partial class AppSettingsWindow : Window
    {
        // ##############################################################################################
        public AppSettingsWindow()
        {
            InitializeComponent();
        }
        // ##############################################################################################
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written here; closing the window is this handler's only effect.
            this.Close();
        }
    }
}
