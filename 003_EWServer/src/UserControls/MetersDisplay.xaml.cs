/*
 * A WPF user control whose code-behind only loads its XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using EW;

namespace EW_Server.UserControls
{
    public partial class MetersDisplay : UserControl
    {
        public MetersDisplay()
        {
            this.InitializeComponent();
        }
    }
}
