using System.Windows;

namespace EW_Server.Windows.Setup_Email
{
    /// <summary>
    /// Interaction logic for Setup_EmailWindow.xaml
    /// </summary>
    public partial class Setup_EmailWindow : Window
    {
        #region Constructors
        public Setup_EmailWindow()
        {
            // Loads the XAML, which holds only an empty Grid.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
