/*
 * Positions and shows a number picker window. Callers must call Init_NumberPicker first, then
 * SetParams_NumberPicker to send the range, step sizes and value, then ShowDialog_NumberPicker.
 */
using EW_Server.Messages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace EW_Server.Services
{
    public class DialogService_NumberPicker
    {
        Window numberPicker = null;

        public DialogService_NumberPicker()
        {
        }
        public void Init_NumberPicker( int Left, int Top)
        {
            numberPicker = new NumberPicker();
            numberPicker.Left = Left;
            numberPicker.Top = Top;
        }

        public void SetParams_NumberPicker( string senderName, string parameter,string units, int min,int max, int largeChange, int smallChange, int value)
        {
            // Sent before showing, because ShowDialog blocks.
            NumberPickerMessage message = new NumberPickerMessage( senderName, parameter, units, min, max, largeChange, smallChange, value );
            Messenger.Default.Send<NumberPickerMessage>(message);
        }

        public void ShowDialog_NumberPicker()
        {
            // Throws NullReferenceException if Init_NumberPicker was never called.
            numberPicker.ShowDialog();
        }
        
        public void CloseDialog_NumberPicker()
        {
            if (numberPicker != null)
                numberPicker.Close();
        }
    }
}
