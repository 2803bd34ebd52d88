/*
 * Clicking edit sends a SetupMessage on the default MvvmLight messenger, built from this control's
 * Tag as an integer and the Meters panel type.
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
    public partial class TemplateSmall_Meter : UserControl
    {
        public TemplateSmall_Meter()
        {
            this.InitializeComponent();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Tag null yields 0, Tag "2" yields 2, and a non-numeric Tag throws FormatException.
            SetupMessage s = new SetupMessage(Convert.ToInt32(this.Tag), EW.Enums.PANEL_TYPE.Meters);
            Messenger.Default.Send(s);
        }

    }
}
