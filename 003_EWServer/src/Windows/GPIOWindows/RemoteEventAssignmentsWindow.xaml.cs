/*
 * Code-behind for a WPF window. The constructor builds the visual tree from the XAML, and the
 * class defines no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows.GPIOWindows
{
    /// <summary>
    /// Interaction logic for RemoteEventAssignmentsWindow.xaml
    /// </summary>
    public partial class RemoteEventAssignmentsWindow : Window
    {
        #region Constructors
        public RemoteEventAssignmentsWindow()
        {
            InitializeComponent();
        }
        #endregion Constructors
    }
}
