/*
 * A clicked edit button becomes a SetupMessage carrying this control's Tag as an integer and the
 * Bins panel type, sent on the default MvvmLight messenger.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EW;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using EW_Server.Messages.TopRackPanelMessages;

namespace EW_Server.UserControls.TopRackPanelTemplates_Small
{
    public partial class TemplateSmall_Bin : UserControl
    {
        public TemplateSmall_Bin()
        {
            this.InitializeComponent();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // A null Tag converts to 0, a numeric string like "3" gives 3, and non-numeric text
            // throws FormatException.
            SetupMessage s = new SetupMessage(Convert.ToInt32(this.Tag), EW.Enums.PANEL_TYPE.Bins);
            Messenger.Default.Send(s);
        }

    }
}
