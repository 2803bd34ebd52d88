using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows.Setup_Email
{
    /// <summary>
    /// Interaction logic for Setup_MessagingRecipientsWindow.xaml
    /// </summary>
    public partial class Setup_MessagingRecipientsWindow : Window
    {
        #region Constructors
        public Setup_MessagingRecipientsWindow()
        {
            // Loads the XAML, which creates the view model and hosts the recipients view.
            InitializeComponent();
        }
        #endregion Constructors
    }
}
