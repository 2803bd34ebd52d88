/*
 * Code-behind for a shutdown-progress window. The constructor only loads the XAML, and the class
 * adds no handlers, so the window has no close logic of its own.
 */
using System.Windows;

namespace EW_Server.Windows.SystemWindows
{
    // #####################################################################################
    /// <summary>
    /// Interaction logic for SystemShutdownInProgressWindow.xaml
    /// </summary>
    public partial class SystemShutdownInProgressWindow : Window
    {
        // #####################################################################################
        public SystemShutdownInProgressWindow()
        {
            InitializeComponent();
        }
    }
}
