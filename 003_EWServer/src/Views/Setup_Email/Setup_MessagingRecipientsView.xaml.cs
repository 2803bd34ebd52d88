//**************************************************************************
//
//	PROJECT		: EchoPlus
//	MODULE		: Setup_MessagingRecipientsView.xaml.cs
//	Description : Configure recipients for messaging service
//**************************************************************************
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.Setup_Email
{
    /// <summary>
    /// Interaction logic for Setup_MessagingRecipientsView.xaml
    /// </summary>
    public partial class Setup_MessagingRecipientsView : UserControl
    {
        #region Constructor

        public Setup_MessagingRecipientsView()
        {
            // Creates the available-recipients list and the add, edit, remove and cancel buttons;
            // none has a handler in this class.
            InitializeComponent();
        }

        #endregion
    }
}
