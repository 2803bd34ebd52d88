/*
 * A WPF user control whose code-behind only loads the XAML layout and contributes no logic itself.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using EW;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace EW_Server.UserControls.WindowScrollViewerUserControl
{
    public partial class CustomScrollViewerUC_Log : UserControl
    {
        public CustomScrollViewerUC_Log()
        {
            this.InitializeComponent();
        }
    }
}
