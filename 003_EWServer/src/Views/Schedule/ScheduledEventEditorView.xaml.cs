using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.Schedule
{
    /// <summary>
    /// Interaction logic for ScheduledEventEditorView.xaml
    /// </summary>
    public partial class ScheduledEventEditorView : UserControl
    {
        //Default constructor
        public ScheduledEventEditorView()
        {
            // All three schedule editors are created here, whatever frequency is selected.
            InitializeComponent();
        }
    }
}
