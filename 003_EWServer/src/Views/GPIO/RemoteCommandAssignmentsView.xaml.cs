/*
 * Code-behind for the remote command assignments control; it only loads its XAML.
 */
namespace EW_Server.Views.GPIO
{
    using System.Windows.Controls;

    public partial class RemoteCommandAssignmentsView : UserControl
    {
        public RemoteCommandAssignmentsView()
        {
            this.InitializeComponent();
        }
    }
}
