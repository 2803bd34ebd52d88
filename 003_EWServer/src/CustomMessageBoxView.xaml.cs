/*
 * A plain message window whose code only builds its XAML-defined layout and closes itself when the
 * cancel button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace EW_Server
{
    /// <summary>
    /// Interaction logic for CustomMessageBoxView.xaml
    /// </summary>
    public partial class CustomMessageBoxView : Window
    {
        public CustomMessageBoxView()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
