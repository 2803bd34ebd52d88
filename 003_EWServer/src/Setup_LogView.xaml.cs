using System.Windows;
using System.Windows.Controls;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for Setup_LogView.xaml
    /// </summary>
    public partial class Setup_LogView : UserControl
    {
        public Setup_LogView()
        {
            // Builds the layout from XAML; no DataContext is assigned here.
            InitializeComponent();
        }
    }
}
