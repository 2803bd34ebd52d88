/*
 * Code-behind for a window whose constructor only calls InitializeComponent to load its XAML
 * layout.
 */
using System.Windows;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for Setup_LogWindow.xaml
    /// </summary>
    public partial class Setup_LogWindow : Window
    {
        #region Constructors
        public Setup_LogWindow()
        {
            InitializeComponent();
        }
        #endregion Constructors
    }
}
