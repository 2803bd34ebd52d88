/*
 * Code-behind for the remote command list. On each selection change it copies the ListView's
 * selected commands into a new collection and passes it to the RemoteCommandAssignmentsViewModel
 * set as DataContext.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.GPIOUserControls
{
    public partial class RemoteCommand_List : UserControl
    {
        public RemoteCommand_List()
        {
            InitializeComponent();
        }

        private void lvRemoteCommands_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A fresh collection is built on every change, so the view model gets a snapshot
            // rather than SelectedItems itself.
            ObservableCollection<Model.RemoteCommand> selected = new ObservableCollection<Model.RemoteCommand>();

            foreach (Model.RemoteCommand item in lvRemoteCommands.SelectedItems)
            {
                selected.Add(item);
            }
            (this.DataContext as EW_Server.ViewModels.GPIOViewModels.RemoteCommandAssignmentsViewModel).NewRemoteCommandsFromView(selected);
        }

        private void lvRemoteCommands_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }

}
