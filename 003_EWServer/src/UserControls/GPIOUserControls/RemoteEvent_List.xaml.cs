/*
 * Code-behind for the remote event list. On each selection change it copies the ListView's
 * selected events into a new collection and passes it to the RemoteEventAssignmentsViewModel in
 * DataContext.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.GPIOUserControls
{
    public partial class RemoteEvent_List : UserControl
    {
        public RemoteEvent_List()
        {
            InitializeComponent();
        }


        private void lvRemoteEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If the DataContext is of any other type, the as-cast below yields null and the call
            // throws.
            ObservableCollection<Model.RemoteEvent> selected = new ObservableCollection<Model.RemoteEvent>();

            foreach (Model.RemoteEvent item in lvRemoteEvents.SelectedItems)
            {
                selected.Add(item);
            }
            (this.DataContext as EW_Server.ViewModels.GPIOViewModels.RemoteEventAssignmentsViewModel).NewRemoteEventsFromView(selected);
        }

        private void lvRemoteEvents_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }

}
