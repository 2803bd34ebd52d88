using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views
{
    /// <summary>
    /// Interaction logic for SetupWizardView.xaml
    /// </summary>
    public partial class SetupWizardView : UserControl
    {
        public SetupWizardView()
        {
            // Creates the five status TextBlocks; their fields are null before this call.
            InitializeComponent();
        }
    }
}
