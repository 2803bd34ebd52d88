/*
 * Code-behind for a WPF window. The constructor only loads the XAML markup, and the class adds no
 * behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows.GPIOWindows
{
    /// <summary>
    /// Interaction logic for GPIOWindow.xaml
    /// </summary>
    public partial class GPIOWindow : Window
    {
        #region Constructors
        public GPIOWindow()
        {
            InitializeComponent();
        }
        #endregion Constructors
    }
}
