/*
 * Code-behind for the GPIO device list. Selection changes and double-clicks copy the ListView's
 * selected devices into a new collection and hand it to the GPIOViewModel in DataContext, and
 * resizing sets fixed column widths.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EW_Server.UserControls.GPIOUserControls
{
    public partial class GPIO_List : UserControl
    {
        public GPIO_List()
        {
            InitializeComponent();
        }

        private void lvGPIODevices_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The DataContext must be a GPIOViewModel; otherwise the as-cast yields null and the
            // call below throws.
            ObservableCollection<Model.GPIO> selected = new ObservableCollection<Model.GPIO>();

            foreach(Model.GPIO item in lvGPIODevices.SelectedItems)
            {
                selected.Add(item);
            }
            (this.DataContext as EW_Server.ViewModels.GPIOViewModels.GPIOViewModel).OpenSetup_EditGPIO(selected);
        }


        private void lvGPIODevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ObservableCollection<Model.GPIO> selected = new ObservableCollection<Model.GPIO>();

            foreach(Model.GPIO item in lvGPIODevices.SelectedItems)
            {
                selected.Add(item);
            }
            (this.DataContext as EW_Server.ViewModels.GPIOViewModels.GPIOViewModel).NewGPIODevicesFromView(selected);
        }

        private void lvGPIODevices_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ListView lv = sender as ListView;
            GridView gv = lv.View as GridView;
            // Only widths above 600 pixels change anything. The eight columns are then set to
            // fixed widths totalling 710, so the ListView needs a GridView with at least eight
            // columns.
            if (lv.ActualWidth > 600)
            {
                double tempWidth = 40 + 55 + 80 + 80 + 200 + 110 + 20 + 35;
                double newWidth = lv.ActualWidth - tempWidth - SystemParameters.VerticalScrollBarWidth;

                gv.Columns[0].Width = 40;
                gv.Columns[1].Width = 150;
                gv.Columns[2].Width = 100;
                gv.Columns[3].Width = 55;
                gv.Columns[4].Width = 80;
                gv.Columns[5].Width = 80;
                gv.Columns[6].Width = 110;
                gv.Columns[7].Width = 95;
            }

        }
    }

}
