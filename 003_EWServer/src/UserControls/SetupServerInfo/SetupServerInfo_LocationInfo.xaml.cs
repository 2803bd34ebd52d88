/*
 * Code-behind for a user control whose content is defined entirely in XAML; the constructor only
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.SetupServerInfo
{
    /// <summary>
    /// Interaction logic for SetupServerInfo_LocationInfo.xaml
    /// </summary>
    public partial class SetupServerInfo_LocationInfo : UserControl
    {
        public SetupServerInfo_LocationInfo()
        {
            InitializeComponent();
        }
    }
}
