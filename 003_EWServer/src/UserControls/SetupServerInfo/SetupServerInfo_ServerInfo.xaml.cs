/*
 * Code-behind for a user control whose layout and bindings live in XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.SetupServerInfo
{
    /// <summary>
    /// Interaction logic for SetupServerInfo_ServerInfo.xaml
    /// </summary>
    public partial class SetupServerInfo_ServerInfo : UserControl
    {
        public SetupServerInfo_ServerInfo()
        {
            InitializeComponent();
        }
    }
}
