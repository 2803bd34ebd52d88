using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.Setup_Email
{
    /// <summary>
    /// Interaction logic for Setup_EmailRecipientNotifyOn.xaml
    /// </summary>
    public partial class Setup_EmailRecipientNotifyOn : UserControl
    {
        #region ***** Constructor ********

        /// <summary>
        /// The layout holds the recipient's notify check boxes, and the constructor only loads the XAML.
        /// </summary>
        public Setup_EmailRecipientNotifyOn()
        {
            InitializeComponent();
        }
        #endregion ***** Constructor
    }
}
