//**************************************************************************
//
//	PROJECT		: EchoPlus Smart Logger
//	MODULE		: ApplicationSettings_ReportRetentionView.xaml.cs
//
//**************************************************************************

using System.Windows.Controls;

namespace EW_Server.Views.SystemViews
{
    public partial class ApplicationSettings_ReportRetentionView : UserControl
    {

        #region Constructor
        /// <summary>
        /// Only the markup is loaded here, so retention values are read and written through its
        /// bindings.
        /// </summary>
        public ApplicationSettings_ReportRetentionView()
        {
            // Builds the element tree; named elements can be used only once this call has
            // returned.
            InitializeComponent();
        }

        #endregion
    }
}
