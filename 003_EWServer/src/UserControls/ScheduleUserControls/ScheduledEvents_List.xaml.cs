using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace EW_Server.UserControls.ScheduleUserControls
{
    /// <summary>
    /// Interaction logic for ScheduledEvents_List.xaml
    /// 
    /// Version 1.4.0
    /// </summary>
    public partial class ScheduledEvents_List : UserControl
    {
        #region ***** Constructor ........................................

        public ScheduledEvents_List()
        {
            InitializeComponent();
        }

        #endregion ***** Constructor ...................................



        #region ***** Events ***********************************************

        /// <summary>
        /// Every selected event is passed on, not only the row that was double-clicked. DataContext
        /// must be a ScheduledEventsViewModel; otherwise the "as" yields null and the call throws.
        /// </summary>
        private void lvScheduledEvents_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // NOTE: Alt-Click is needed for multiple selection in a ListView. ListBox ONLY needs Ctrl-Click.
            //
            // To handle this, a list (sel_list) containing currently selected ScheduledEvents is passed to the
            // ScheduledEventsViewModel code (EditSelectedEventFromView), as a List<ScheduledEvent>.

            List<Model.ScheduledEvent> sel_list = new List<Model.ScheduledEvent>();

            // SelectedItems is untyped, so foreach casts each item, and any item that is not a
            // Model.ScheduledEvent throws InvalidCastException.
            foreach (Model.ScheduledEvent ev in lvScheduledEvents.SelectedItems)
            {
                sel_list.Add(ev);
            }

            (this.DataContext as EW_Server.ViewModels.Schedule.ScheduledEventsViewModel).EditSelectedEventFromView(sel_list);
        }

        
        #region ***** SelectionChanged Events

        /// <summary>
        /// Sends the whole current selection on every change, including an empty list when
        /// everything is deselected.
        /// </summary>
        private void lvScheduledEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // NOTE: Alt-Click is needed for multiple selection in a ListView. ListBox ONLY needs Ctrl-Click.
            //
            // To handle this, a list (sel_list) containing currently selected ScheduledEvents is passed to the
            // ScheduledEventsViewModel code (NewSelectedEventsFromView), as a List<ScheduledEvent>.

            List<Model.ScheduledEvent> sel_list = new List<Model.ScheduledEvent>();

            foreach (Model.ScheduledEvent ev in lvScheduledEvents.SelectedItems)
            {
                sel_list.Add(ev);
            }

            (this.DataContext as EW_Server.ViewModels.Schedule.ScheduledEventsViewModel).NewSelectedEventsFromView(sel_list);
        }
        #endregion -- SelectionChanged Events ----------------

        /// <summary>
        /// The view must be a GridView with at least seven columns. At widths of 600 or less the
        /// column widths are left as they were.
        /// </summary>
        private void lvScheduledEvents_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ListView path_lv = sender as ListView;
            GridView view = path_lv.View as GridView;

            if (path_lv.ActualWidth > 600)
            {
                // 540 is the sum of the fixed columns (70+150+150+100+70). The vertical scrollbar
                // width is reserved so the columns still fit when it shows. For example, a width
                // of 1000 with a 17 scrollbar gives totalW 443, and Enabled and Playlist each get
                // 221.5.
                double totalW = path_lv.ActualWidth - 540 - SystemParameters.VerticalScrollBarWidth;

                double colWA = 0.5;
                double colWB = 0.5;

                view.Columns[0].Width = 70;   // ID
                view.Columns[1].Width =  (totalW * colWA);    // Enabled
                view.Columns[2].Width = 150;   // Start Date
                view.Columns[3].Width = 150;   // End Date
                view.Columns[4].Width = 100;   // Time
                view.Columns[5].Width = (totalW * colWB);    // Playlist
                view.Columns[6].Width = 70;    // Email
            }
        }

        #endregion ***** Events ............................................

    }
}
