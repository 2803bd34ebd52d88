/*
 * A user control whose code-behind does nothing but load its XAML-defined layout, leaving all
 * behaviour to the markup and its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.IO.Ports;
using Model;
using EW_Server.UserControls.TopRack;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Commands;
using System.Windows.Threading;

namespace EW_Server
{
    public partial class MainRack_Bins_Log : UserControl
    {
        public MainRack_Bins_Log()
        {
            InitializeComponent();
        }

    }
}
