/*
 * Code-behind for a WPF window. The constructor only loads the XAML, so all content and bindings
 * come from the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows.GPIOWindows
{
    /// <summary>
    /// Interaction logic for RemoteCommandAssignmentsWindow.xaml
    /// </summary>
    public partial class RemoteCommandAssignmentsWindow : Window
    {
        #region Constructors
        public RemoteCommandAssignmentsWindow()
        {
            InitializeComponent();
        }
        #endregion Constructors
    }
}
