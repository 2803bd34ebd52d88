using System.Windows.Controls;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for Setup_RemoteView.xaml
    /// </summary>
    public partial class Setup_RemoteView : UserControl
    {
        public Setup_RemoteView()
        {
            // Builds the layout from XAML; no DataContext is assigned here.
            InitializeComponent();
        }
    }
}
