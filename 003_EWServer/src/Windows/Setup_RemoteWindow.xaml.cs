/*
 * Code-behind for a window that loads its XAML in the constructor and defines no other members.
 */
using System.Windows;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for Setup_RemoteWindow.xaml
    /// </summary>
    public partial class Setup_RemoteWindow : Window
    {
        #region Constructors
        public Setup_RemoteWindow()
        {
            InitializeComponent();
        }
        #endregion Constructors

    }
}
