/*
 * Code-behind for a GPIO user control; it only loads its XAML layout.
 */
namespace EW_Server.Views.GPIO
{
    using System.Windows.Controls;

    public partial class GPIOView : UserControl
    {
        public GPIOView()
        {
            this.InitializeComponent();
        }
    }
}
