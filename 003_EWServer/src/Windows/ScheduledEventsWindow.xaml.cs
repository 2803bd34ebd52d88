/*
 * Code-behind for a scheduled-events window. The constructor loads the XAML layout, and the click
 * handler only closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for ScheduledEventsWindow.xaml
    /// </summary>
    public partial class ScheduledEventsWindow : Window
    {
        #region Constructors
        public ScheduledEventsWindow()
        {
            InitializeComponent();
        }
        #endregion Constructors

        /// <summary>
        /// The handler reads neither argument, so each control wired to it has the same effect:
        /// closing the window.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
