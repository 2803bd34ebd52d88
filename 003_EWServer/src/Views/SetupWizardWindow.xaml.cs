/*
 * Window whose code-behind asks listeners on the shared messenger to close it when its button is
 * clicked.
 */
using EW_Server.Messages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views
{
    /// <summary>
    /// Interaction logic for SetupWizardWindow.xaml
    /// </summary>
    public partial class SetupWizardWindow : Window
    {
        public SetupWizardWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The message carries this window, so the recipient can tell which window to close.
            CloseWindowMessage closeMessage = new CloseWindowMessage(this);
            // If nothing is registered for CloseWindowMessage, the send does nothing and the
            // window stays open.
            Messenger.Default.Send<CloseWindowMessage>(closeMessage);
        }
    }
}
