/*
 * Code-behind for a user control defined entirely in XAML; the constructor only loads that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.SystemUserControls
{
    /// <summary>
    /// Interaction logic for Spinner_Reel.xaml
    /// </summary>
    public partial class Spinner_Reel : UserControl
    {
        public Spinner_Reel()
        {
            InitializeComponent();
        }
    }
}
