/*
 * The main window: it runs its view model's loaded command, offers minimize and drag-to-move from
 * its title strip, and ends the whole application when it is closed.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for RackView.xaml
    /// </summary>
    public partial class RackView : Window
    {

        public RackView()
        {
            this.InitializeComponent();      
        }

        /// <summary>
        /// The window gets App's RackViewModel before Show, so the first-run check of the setup
        /// files runs here.
        /// </summary>
        private void RackView_Loaded(object sender, RoutedEventArgs e)
        {
            ((RackViewModel)DataContext).LoadedCommand.Execute(null);
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void DockPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A maximized window is restored first, so the drag moves a normal-sized window rather
            // than a fixed full-screen one.
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Normal;
            }
            // DragMove works only while the left button is held down, so it is skipped if the
            // button has already been released.
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        private void DockPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Maximized)
                WindowState = System.Windows.WindowState.Normal;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Shutdown ends the application, so closing this window also closes any other windows
            // still open.
            Application.Current.Shutdown();
        }

    }
}
