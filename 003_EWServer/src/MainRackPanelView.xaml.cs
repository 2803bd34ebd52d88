/*
 * A user control that only builds its XAML-defined layout; any behaviour comes from the markup and
 * its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for MainRackPanelView.xaml
    /// </summary>
    public partial class MainRackPanelView : UserControl
    {     
        public MainRackPanelView()
        {
            InitializeComponent();
        }
    }
}
