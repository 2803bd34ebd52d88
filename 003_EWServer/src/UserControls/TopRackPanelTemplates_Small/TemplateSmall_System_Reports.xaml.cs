/*
 * A WPF user control whose constructor only loads the layout from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using EW;

namespace EW_Server.UserControls.TopRackPanelTemplates_Small
{
    public partial class TemplateSmall_System_Reports : UserControl
    {
        public TemplateSmall_System_Reports()
        {
            this.InitializeComponent();
        }
    }
}
