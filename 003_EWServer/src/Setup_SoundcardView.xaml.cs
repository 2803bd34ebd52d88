using System.Windows;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for Setup_SoundcardView.xaml
    /// </summary>
    public partial class Setup_SoundcardView : Window
    {
        /// <summary>
        /// The view model is created with the window, so it is registered before DialogService
        /// sends the selection message.
        /// </summary>
        public Setup_SoundcardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the list of available soundcards when the window opens; paging reads it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((ViewModels.Setup_SoundcardViewModel)DataContext).GetAvailableSoundcardsCommand.Execute(null);
        }
    }
}
