using System.Windows;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for Setup_SourceView.xaml
    /// </summary>
    public partial class Setup_SourceView : Window
    {
        /// <summary>
        /// The view model is created with the window, so it is registered before DialogService
        /// sends the selection message.
        /// </summary>
        public Setup_SourceView()
        {
            InitializeComponent();
        }
    }
}
