/*
 * A WPF user control with no logic of its own; its constructor builds the layout from markup.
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
    public partial class TopRackPanel_System : UserControl
    {
        public TopRackPanel_System()
        {
            // Any named element from the XAML is usable only after InitializeComponent has run.
            this.InitializeComponent();
        }
    }
}
