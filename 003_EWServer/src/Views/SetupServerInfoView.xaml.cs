using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views
{
    /// <summary>
    /// Interaction logic for SetupServerInfoView.xaml
    /// </summary>
    public partial class SetupServerInfoView : UserControl
    {
        public SetupServerInfoView()
        {
            // Hosts the server, location and contact user controls, which inherit the view model.
            InitializeComponent();
        }
    }
}
