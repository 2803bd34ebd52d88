/*
 * Code-behind for a window whose constructor loads its XAML. Its only behaviour is a click handler
 * that closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows.NotificationWindows
{
    /// <summary>
    /// Interaction logic for UpdateLicenseSerialNumberView.xaml
    /// </summary>
    public partial class UpdateLicenseSerialNumberView : Window
    {
        public UpdateLicenseSerialNumberView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The sender is never inspected, so every control wired to this handler closes the window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
