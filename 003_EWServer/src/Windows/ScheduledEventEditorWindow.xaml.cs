using System.Windows;

namespace EW_Server.Windows
{
    /// <summary>
    /// Interaction logic for ScheduledEventEditorWindow.xaml
    /// </summary>
    public partial class ScheduledEventEditorWindow : Window
    {
        public ScheduledEventEditorWindow()
        {
            // Builds the window from XAML; the hosted EditorView gets no DataContext here.
            InitializeComponent();
        }
    }
}
