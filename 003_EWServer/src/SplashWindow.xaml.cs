/*
 * A startup splash window that closes itself once a ready message arrives on the shared messenger
 * or when its button is clicked, and can be dragged by its border.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EW_Server.Messages.SystemMessages;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {

        public SplashWindow()
        {

            this.InitializeComponent();
            // Registering in the constructor means a ready message sent at any time after creation
            // is received.
            Messenger.Default.Register<SystemReadyMessage>(this, OnMessageReceived_SystemReady);            

        }

        private void OnMessageReceived_SystemReady(SystemReadyMessage obj)
        {
            // A message whose SystemReady is false is ignored, and the splash stays open.
            if (obj.SystemReady)
                this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Normal;
            }
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();


        }

    }
}
