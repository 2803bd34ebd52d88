//**************************************************************************
//
//	PROJECT		: EchoPlus
//	MODULE		: Setup_GPIOWindow.xaml.cs
//	Description : GPIO Setup window
//**************************************************************************

using EW_Server.Messages.GPIOMessages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace EW_Server.Windows.GPIOWindows
{
    public partial class Setup_GPIOWindow : Window
    {
        #region Constructor

        /// <summary>
        /// The only code-behind logic in this window relays changes of device type to listeners on
        /// the shared messenger.
        /// </summary>
        public Setup_GPIOWindow()
        {
            // Builds the window from its markup, including the device type combo box.
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        //cbxGPIOType SelectionChanged
        private void cbxGPIOType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag is always true, and the newly chosen type is not sent, so listeners must
            // read the selection themselves.
            SetupGPIO_DeviceTypeChangedMessage m = new SetupGPIO_DeviceTypeChangedMessage(true);
            // Sent without a token, so every recipient of this message type is notified.
            Messenger.Default.Send(m);
        }

        #endregion
    }
}
