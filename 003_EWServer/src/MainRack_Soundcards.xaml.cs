/*
 * Code-behind of a rack user control; the constructor builds its XAML content.
 */
using System.Windows.Controls;

namespace EW_Server
{
    public partial class MainRack_Soundcards : UserControl
    {
        public MainRack_Soundcards()
        {
            InitializeComponent();
        }
    }
}
