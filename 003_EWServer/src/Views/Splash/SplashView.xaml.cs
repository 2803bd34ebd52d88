//**************************************************************************
//
//	PROJECT		: EchoPlus
//	MODULE		: SplashView
//**************************************************************************

using EW_Server.Messages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Views.Splash
{
    /// <summary>
    /// Interaction logic for SplashView.xaml
    /// </summary>
    public partial class SplashView : UserControl
    {

        #region Constructor

        /// <summary>
        /// The constructor holds no logic of its own, so what the splash screen shows and does
        /// comes from its markup and bindings.
        /// </summary>
        public SplashView()
        {
            // Builds the control tree from the markup; named elements stay null until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
