/*
 * A picker window whose slider takes keyboard focus when the window is created and which closes on
 * a button click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EW_Server
{
    public partial class NumberPicker : Window
    {
        public NumberPicker( )
        {
            InitializeComponent();
            // Makes the slider the focused element in the grid's focus scope, so arrow keys move
            // it without a click first.
            System.Windows.Input.FocusManager.SetFocusedElement(ControlGrid, pickerSlider); // make keyboard work!
        }
        
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
