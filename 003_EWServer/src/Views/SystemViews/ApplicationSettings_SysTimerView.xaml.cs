//**************************************************************************
//
//	PROJECT		: EchoPlus Smart Logger
//	MODULE		: ApplicationSettings_SysTimerView.xaml.cs
//
//**************************************************************************

using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.SystemViews
{
    public partial class ApplicationSettings_SysTimerView : UserControl
    {
        #region Constructor
        /// <summary>
        /// The timer settings view keeps no state in code, so its values flow through the markup's
        /// bindings.
        /// </summary>
        public ApplicationSettings_SysTimerView()
        {
            // Loads the matching markup; code that reads named elements must run after this call.
            InitializeComponent();
        }

        #endregion

       
    }
}
