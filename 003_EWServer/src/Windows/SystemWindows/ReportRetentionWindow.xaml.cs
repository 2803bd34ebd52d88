/*
 * Code-behind for a report-retention window. InitializeComponent loads the XAML layout, and the
 * close button's handler shuts the window.
 */
using System.Windows;

namespace EW_Server.Windows.SystemWindows
{
    // ##############################################################################################
    public partial class ReportRetentionWindow : Window
    {
        // ##############################################################################################
        public ReportRetentionWindow()
        {
            InitializeComponent();
        }
        // ##############################################################################################
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The handler ignores its sender and event arguments. If the window was shown with
            // ShowDialog, closing it returns control to the caller.
            this.Close();
        }
    }
}
