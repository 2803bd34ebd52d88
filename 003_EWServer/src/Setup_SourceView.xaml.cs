using EW_Server.ViewModels;
using System.Windows;
using System.Windows.Controls;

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

        /// <summary>
        /// The combo writes the mode into the selected source, which does not notify; reading the
        /// selection re-runs the view model's UpdateGUI, so the right-hand parts follow the mode.
        /// </summary>
        private void cbxMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _ = ((Setup_SourceViewModel)DataContext).SelectedSource;
        }
    }
}
