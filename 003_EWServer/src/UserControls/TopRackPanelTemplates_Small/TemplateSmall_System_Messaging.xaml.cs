/*
 * A WPF user control with no code-behind logic beyond loading its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using EW;

namespace EW_Server.UserControls.TopRackPanelTemplates_Small
{
    public partial class TemplateSmall_System_Messaging : UserControl
    {
        public TemplateSmall_System_Messaging()
        {
            this.InitializeComponent();
        }
    }
}
