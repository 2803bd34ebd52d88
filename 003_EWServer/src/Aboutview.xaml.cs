/*
 * Shows an about window whose XAML binds to this window's own AppConfig property and closes when
 * its button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using Model;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window
    {
        private AppConfig appConfig;

        public AboutView()
        {
            // Created before InitializeComponent and the DataContext assignment, so bindings see a
            // config object on their first evaluation.
            this.appConfig = new AppConfig();
            this.InitializeComponent();
            this.DataContext = this;
        }

        public AppConfig AppConfig
        {
            get { return appConfig; }
            set { appConfig = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
