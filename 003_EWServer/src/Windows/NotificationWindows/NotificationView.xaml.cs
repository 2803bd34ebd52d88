/*
 * Code-behind for a notification window. The constructor loads the XAML, and a single click
 * handler closes the window.
 */
using System.Windows;

namespace EW_Server.Windows.NotificationWindows
{
    /// <summary>
    /// Interaction logic for NotificationView.xaml
    /// </summary>
    public partial class NotificationView : Window
    {
        #region Constructors
        public NotificationView()
        {
            InitializeComponent();
        }
        #endregion Constructors

        /// <summary>
        /// If the window was opened with ShowDialog, closing it returns control to the caller.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
