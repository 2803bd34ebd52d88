/*
 * Code-behind for a reports window. The constructor builds the window from its XAML, and a single
 * click handler closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows.SystemWindows
{
    // ##############################################################################################
    /// <summary>
    /// Interaction logic for ReportsWindow.xaml
    /// </summary>
    public partial class ReportsWindow : Window
    {
        // ##############################################################################################
        public ReportsWindow()
        {
            // The controls named in the XAML, along with their handlers such as Button_Click, are
            // only connected once this call runs.
            InitializeComponent();
        }
        // ##############################################################################################
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sender is not examined, so any control whose Click routes here closes the
            // window.
            this.Close();
        }
    }
}
