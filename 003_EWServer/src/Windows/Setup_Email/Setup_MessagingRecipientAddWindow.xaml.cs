using System.Windows;

namespace EW_Server.Windows.Setup_Email
{
    /// <summary>
    /// Interaction logic for Setup_MessagingRecipientAddWindow.xaml
    /// </summary>
    public partial class Setup_MessagingRecipientAddWindow : Window
    {
        #region Constructors
        public Setup_MessagingRecipientAddWindow()
        {
            // Loads the XAML, which creates the view model and hosts the add view.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
