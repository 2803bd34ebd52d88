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
            // The XAML holds only an empty Grid, so this creates no named controls.
            InitializeComponent();
        }
    }
}
