using System.Windows;
using System.Windows.Controls;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for Setup_MeterView.xaml
    /// </summary>
    public partial class Setup_MeterView : Window
    {

        /// <summary>
        /// The save and cancel buttons are declared in the XAML.
        /// </summary>
        public Setup_MeterView()
        {
            InitializeComponent();        
        }        
    }
}
