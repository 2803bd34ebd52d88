/*
 * A WPF user control whose code-behind only loads the XAML layout and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using EW;
using EW_Server.Messages.TopRackPanelMessages;

namespace EW_Server.UserControls.TopRack
{
    public partial class TopRackPanel_MonitorView : UserControl
    {
        public TopRackPanel_MonitorView()
        {
            // InitializeComponent creates the named markup elements, so they exist only after this
            // call.
            this.InitializeComponent();
        }
    }
}
