using System;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.UserControls.Setup_Meters
{
    /// <summary>
    /// Interaction logic for setup_MeterUC_Mono.xaml
    /// 
    /// Version 1.4.0 Release 5/29/16
    /// </summary>
    public partial class setup_MeterUC_Mono : UserControl
    {
        /// <summary>
        /// The layout carries left and right enable, threshold and delay fields.
        /// </summary>
        public setup_MeterUC_Mono()
        {
            InitializeComponent();
        }
    }
}
