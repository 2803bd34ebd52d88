//**************************************************************************
//
//	PROJECT		: EchoPlus
//	MODULE		: ReportsView.xaml.cs
//	Description : Reports view
//**************************************************************************

using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.SystemViews
{
    /// <summary>
    /// Interaction logic for ReportsView.xaml
    /// </summary>
    public partial class ReportsView : UserControl
    {
        #region Constructor

        public ReportsView()
        {
            // Creates the type and export combo boxes and the from/to date pickers; export is not
            // handled in this class.
            InitializeComponent();
        }

        #endregion

    }
}
