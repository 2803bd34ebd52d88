//**************************************************************************
//
//	PROJECT		: EchoPlus
//	MODULE		: Setup_EmailView.xaml.cs
//	Description : Configures Message Service Settings
//**************************************************************************
using System.Net;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.Setup_Email
{
    
    public partial class Setup_EmailView : UserControl
    {
        #region Constructor
        public Setup_EmailView()
        {
            InitializeComponent();
            // Setting this placeholder raises PasswordChanged, and the handler must not copy it
            // into the data context.
            this.txtPassword.Password = "++++++++";
        }

        #endregion

        #region Events
        //PasswordChanged for txtPassword
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as  PasswordBox;

            if (this.DataContext != null)
            {
                var test = new NetworkCredential(string.Empty, box.SecurePassword).Password; // this gets the plain text password
                // Text equal to the placeholder is never saved; the dynamic call throws unless the
                // data context has a settable Password.
                if (test != "++++++++")
                    (this.DataContext as dynamic).Password = test; // sets the Password property of the data context
            }
        }
        #endregion
    }
}
