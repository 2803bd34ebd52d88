/*
 * Code-behind for a user control whose layout and bindings live in XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.Setup_Email
{
    /// <summary>
    /// Interaction logic for Setup_EmailRecipients_List.xaml
    /// </summary>
    public partial class Setup_EmailRecipients_List : UserControl
    {
        public Setup_EmailRecipients_List()
        {
            InitializeComponent();
        }
    }
}
