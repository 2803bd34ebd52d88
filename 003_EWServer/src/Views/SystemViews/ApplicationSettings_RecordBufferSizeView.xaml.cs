//**************************************************************************
//
//	PROJECT		: EchoPlus Smart Logger
//	MODULE		: ApplicationSettings_RecordBufferSizeView.xaml.cs
//
//**************************************************************************

using DAL;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.SystemViews
{
    public partial class ApplicationSettings_RecordBufferSize : UserControl
    {

        #region Constructor
        /// <summary>
        /// The class carries no state or handlers, so edits to the buffer size setting travel only
        /// through markup bindings.
        /// </summary>
        public ApplicationSettings_RecordBufferSize()
        {
            // Loads the matching markup; any code added later that touches named elements must
            // come after this call.
            InitializeComponent();
        }

        #endregion
    }
}
