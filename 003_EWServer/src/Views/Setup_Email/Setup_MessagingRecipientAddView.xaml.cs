//**************************************************************************
//
//	PROJECT		: EchoPlus
//	MODULE		: Setup_MessagingRecipientAddView.xaml.cs
//	Description : Configure recipients for messaging service
//**************************************************************************
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.Setup_Email
{
    /// <summary>
    /// Interaction logic for Setup_MessagingRecipientAddView.xaml
    /// </summary>
    public partial class Setup_MessagingRecipientAddView : UserControl
    {
        #region Constructor

        public Setup_MessagingRecipientAddView()
        {
            // Creates the fields and the Save and Cancel buttons; neither has a click handler in this class.
            InitializeComponent();
        }

        #endregion
    }
}
