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
            // Loads the XAML, which creates the view model and hosts Setup_EmailView.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
