/*
 * Code-behind for the remote event assignments control; only loads its XAML.
 */
namespace EW_Server.Views.GPIO
{
    using System.Windows.Controls;

    public partial class RemoteEventAssignmentsView : UserControl
    {
        public RemoteEventAssignmentsView()
        {
            this.InitializeComponent();
        }
    }
}
