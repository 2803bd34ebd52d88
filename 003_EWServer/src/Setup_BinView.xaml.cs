using System.Windows;
using System.Windows.Controls;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for Setup_BinView.xaml
    /// </summary>
    public partial class Setup_BinView : Window
    {

        /// <summary>
        /// The bin location, title and buttons are declared in the XAML.
        /// </summary>
        public Setup_BinView()
        {
            InitializeComponent();        
        }        
    }
}
