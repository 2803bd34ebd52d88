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
            // Builds the window from XAML, which creates its view model; the hosted EditorView
            // inherits it.
            InitializeComponent();
        }
    }
}
