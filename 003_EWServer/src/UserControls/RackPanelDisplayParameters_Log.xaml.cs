/*
 * A WPF user control whose code-behind does nothing beyond loading the layout defined in its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using EW;
using GalaSoft.MvvmLight;

namespace EW_Server.UserControls
{
    public partial class RackPanelDisplayParameters_Log : UserControl
    {
        public RackPanelDisplayParameters_Log()
        {
            this.InitializeComponent();
        }
    }
}
