/*
 * Code-behind for a server-information window. The XAML is loaded in the constructor, and one
 * click handler closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for Setup_ServerInfoWindow.xaml
    /// </summary>
    public partial class Setup_ServerInfoWindow : Window
    {
        public Setup_ServerInfoWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Closing ends the window's lifetime, so it cannot be shown again afterwards.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
