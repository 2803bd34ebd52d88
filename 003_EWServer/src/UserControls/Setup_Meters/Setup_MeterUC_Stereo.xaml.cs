/*
 * Code-behind for a user control defined entirely in XAML; the constructor only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.Setup_Meters
{
    /// <summary>
    /// Interaction logic for Setup_MeterUC_Stereo.xaml
    /// </summary>
    public partial class Setup_MeterUC_Stereo : UserControl
    {
        public Setup_MeterUC_Stereo()
        {
            InitializeComponent();
        }
    }
}
