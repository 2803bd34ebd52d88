/*
 * Code-behind for a schedule window. InitializeComponent builds the UI defined in the XAML, and
 * one click handler closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for ScheduleWindow.xaml
    /// </summary>
    public partial class ScheduleWindow : Window
    {
        #region Constructors
        public ScheduleWindow()
        {
            InitializeComponent();
        }
        #endregion Constructors

        /// <summary>
        /// The sender is not checked, so any control routed here closes the window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
