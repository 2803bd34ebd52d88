//**************************************************************************
//
//	PROJECT		: EchoPlus
//	MODULE		: ReportRetentionView.xaml.cs
//	Description : Application Settings report retention view
//**************************************************************************

using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.SystemViews
{
    /// <summary>
    /// Interaction logic for ReportRetentionView.xaml
    /// </summary>
    public partial class ReportRetentionView : UserControl
    {
        public ReportRetentionView()
        {
            // The XAML holds only an empty Grid, unlike ApplicationSettings_ReportRetentionView,
            // so this class has no named fields.
            InitializeComponent();
        }
    }
}
