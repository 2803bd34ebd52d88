/*
 * A WPF control that edits the minute, second and millisecond parts of a named time value, each
 * held in an int dependency property that clamps itself to its range. The text boxes accept only
 * digits and step with the Up and Down keys. Each text change parses the box, writes the value
 * with SetCurrentValue so the clamp runs, and sends a NumberPickerApplyMessage with EW_Name, the
 * field name and the clamped value through the MVVM Light messenger. Buttons open a number-picker
 * dialog near the mouse cursor, seeded with the field's range and current value. The dialog
 * service is created in the Loaded handler, so the button handlers only work after the control has
 * loaded.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EW_Server.Services;
using EW_Server.Messages;
using GalaSoft.MvvmLight.Messaging;

namespace EW_Server.UserControls.TimePicker
{
    /// <summary>
    /// Interaction logic for TimePicker_Hour.xaml
    /// </summary>
    public partial class TimePicker_Hour : UserControl
    {
        public TimePicker_Hour()
        {
            InitializeComponent();
            // Runs once the control is in the visual tree, when focus can be moved and the dialog
            // service can be built.
            Loaded += (s, e) =>
            {
                // Makes the control itself the focused element of its own scope, so the next
                // lookup returns it and MoveFocus can pass keyboard focus to its first focusable
                // child.
                FocusManager.SetFocusedElement(this, this);

                //this will look for a text box in the timepicker
                UIElement keyboardFocusedElement = FocusManager.GetFocusedElement(this) as UIElement;

                //this method applies the focus to element you wish
                keyboardFocusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));

                // The button handlers use this field, so it must be set before any button is
                // pressed.
                dialogService_NumberPicker = new DialogService_NumberPicker();
            };
        }

        /// <summary>
        /// One dialog service instance, reused by all three button handlers; each click sets it up
        /// again.
        /// </summary>
        private DialogService_NumberPicker dialogService_NumberPicker;

        #region dependency_properties
        // using a DependencyProperty as the backing store
        public string EW_Name
        {
            // Passed unchanged as the first argument of every NumberPickerApplyMessage and every
            // dialog setup.
            get { return (string)GetValue(EW_NameProperty); }
            set { SetValue(EW_NameProperty, value); }
        }
        // Using a DependencyProperty as the backing store for EW_Name.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EW_NameProperty =
            DependencyProperty.Register("EW_Name", typeof(String), typeof(TimePicker_Hour), new PropertyMetadata(""));

        

        // using a DependencyProperty as the backing store
        public int EW_Minute
        {
            get { return (int)GetValue(EW_MinuteProperty); }
            set { SetValue(EW_MinuteProperty, value); }
        }
        // Using a DependencyProperty as the backing store for EW_Minute.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EW_MinuteProperty =
            DependencyProperty.Register("EW_Minute", typeof(int), typeof(TimePicker_Hour), new FrameworkPropertyMetadata(0, OnEW_MinutePropertyChanged));
        /// <summary>
        /// WPF hands the callback a DependencyObject, so the cast finds the instance; any other
        /// type is ignored.
        /// </summary>
        private static void OnEW_MinutePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as TimePicker_Hour;
            if (i != null)
            {
                i.OnEW_MinutePropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Keeps EW_Minute within 0..59. Setting 75 raises this with 75. SetCurrentValue(59) raises
        /// it again with 59, which sets 59 once more. WPF sees no change and the chain stops.
        /// Setting 59 itself takes the same branch and writes an equal value with no effect.
        /// </summary>
        protected virtual void OnEW_MinutePropertyChanged(int value)
        {
            if (value <= 0)
            {
                value = 0;
                SetCurrentValue(EW_MinuteProperty, value);
            }
            else
            {
                if (value >= 59)
                {
                    value = 59;
                    SetCurrentValue(EW_MinuteProperty, value);
                }
            }
        }

        // using a DependencyProperty as the backing store
        public int EW_Second
        {
            get { return (int)GetValue(EW_SecondProperty); }
            set { SetValue(EW_SecondProperty, value); }
        }
        // Using a DependencyProperty as the backing store for EW_Second.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EW_SecondProperty =
            DependencyProperty.Register("EW_Second", typeof(int), typeof(TimePicker_Hour), new FrameworkPropertyMetadata(0, OnEW_SecondPropertyChanged));
        private static void OnEW_SecondPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as TimePicker_Hour;
            if (i != null)
            {
                i.OnEW_SecondPropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Same clamp as minutes, with the range 0..59.
        /// </summary>
        protected virtual void OnEW_SecondPropertyChanged(int value)
        {
            if (value <= 0)
            {
                value = 0;
                SetCurrentValue(EW_SecondProperty, value);
            }
            else
            {
                if (value >= 59)
                {
                    value = 59;
                    SetCurrentValue(EW_SecondProperty, value);
                }
            }
        }

        // using a DependencyProperty as the backing store
        public int EW_Millisecond
        {
            get { return (int)GetValue(EW_MillisecondProperty); }
            set { SetValue(EW_MillisecondProperty, value); }
        }
        // Using a DependencyProperty as the backing store for EW_Millisecond.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EW_MillisecondProperty =
            DependencyProperty.Register("EW_Millisecond", typeof(int), typeof(TimePicker_Hour), new FrameworkPropertyMetadata(0, OnEW_MillisecondPropertyChanged));
        private static void OnEW_MillisecondPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as TimePicker_Hour;
            if (i != null)
            {
                i.OnEW_MillisecondPropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Clamps EW_Millisecond to 0..999. For example, -5 becomes 0 and 1500 becomes 999.
        /// </summary>
        protected virtual void OnEW_MillisecondPropertyChanged(int value)
        {
            if (value <= 0)
            {
                value = 0;
                SetCurrentValue(EW_MillisecondProperty, value);
            }
            else
            {
                if (value >= 999)
                {
                    value = 999;
                    SetCurrentValue(EW_MillisecondProperty, value);
                }
            }
        }
        #endregion dependency_properties

        #region textboxes
        /// <summary>
        /// Any typed text containing a non-digit is marked handled and never reaches the box, so
        /// minus signs and letters can't be entered by typing.
        /// </summary>
        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex haveDigitReg = new Regex("[^0-9]+");
            e.Handled = haveDigitReg.IsMatch(e.Text);
        }

        /// <summary>
        /// Up and Down step the minute or second box by one within 0..59. Empty or non-numeric text
        /// fails TryParse, and the key then changes nothing. For example, 58 Up gives 59, 59 Up
        /// stays 59, and a typed 75 Up becomes 59.
        /// </summary>
        private void txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                int parsed_Number = 0;
                bool works1 = int.TryParse(((TextBox)sender).Text, out parsed_Number);

                if (works1)
                {
                    if (e.Key == Key.Down)
                    {
                        if (parsed_Number <= 0)
                        {
                            parsed_Number = 0;
                            ((TextBox)sender).Text = parsed_Number.ToString();
                            return;
                        }
                        else
                        {
                            parsed_Number = parsed_Number - 1;
                        }

                    }
                    else
                    {
                        if (parsed_Number >= 59)
                        {
                            parsed_Number = 59;
                            ((TextBox)sender).Text = parsed_Number.ToString();
                            return;
                        }
                        else
                        {
                            parsed_Number = parsed_Number + 1;
                        }
                    }
                    ((TextBox)sender).Text = parsed_Number.ToString();
                }

            }
        }

        /// <summary>
        /// Same stepping for the millisecond box with the range 0..999. Down on an out-of-range
        /// value such as 1200 only subtracts one, to 1199. The property clamp then stores 999 when
        /// TextChanged passes it on.
        /// </summary>
        private void txtMS_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                int parsed_Number = 0;
                bool works1 = int.TryParse(((TextBox)sender).Text, out parsed_Number);
                if (works1)
                {
                    if (e.Key == Key.Down)
                    {
                        if (parsed_Number <= 0)
                        {
                            parsed_Number = 0;
                            ((TextBox)sender).Text = parsed_Number.ToString();
                            return;
                        }
                        else
                        {
                            parsed_Number = parsed_Number - 1;
                        }

                    }
                    else
                    {
                        if (parsed_Number >= 999)
                        {
                            parsed_Number = 999;
                            ((TextBox)sender).Text = parsed_Number.ToString();
                            return;
                        }
                        else
                        {
                            parsed_Number = parsed_Number + 1;
                        }
                    }
                    ((TextBox)sender).Text = parsed_Number.ToString();
                }
            }
        }

        /// <summary>
        /// Selecting the whole text means the next typed digits replace the old value instead of
        /// being appended to it.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// A typed or stepped value goes to the view model as a "..." pick of it does. The boxes'
        /// bindings are Explicit, so they never SetValue EW_*, which would replace its one-way
        /// binding; SetCurrentValue keeps that binding and runs the clamp. A box that only shows a
        /// new bound value holds EW_*'s value and sends nothing.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any box that is neither txtMinutes nor txtSeconds is treated as the millisecond box.
            DependencyProperty property = sender == txtMinutes ? EW_MinuteProperty
                : sender == txtSeconds ? EW_SecondProperty : EW_MillisecondProperty;
            int value;
            // Skips text that fails to parse and values already held by the property, so showing a
            // bound value sends no message.
            if (!int.TryParse(((TextBox)sender).Text, out value) || value == (int)GetValue(property)) return;
            SetCurrentValue(property, value);
            // GetValue is read again after SetCurrentValue so the message carries the clamped
            // value. For example, typing 75 in minutes sends 59. Substring(3) removes the "EW_"
            // prefix, giving "Minute", "Second" or "Millisecond", the same field names the dialog
            // handlers pass.
            Messenger.Default.Send(new NumberPickerApplyMessage(EW_Name, property.Name.Substring(3), (int)GetValue(property)));
        }

        #endregion textboxes

        #region btn_click
        /// <summary>
        /// Control.MousePosition is in screen pixels. The dialog is placed 20 to the right of the
        /// cursor and 150 above it, given the range 0 to 59 and the current EW_Minute, then shown.
        /// Init, SetParams and Show are called in that order by every handler.
        /// </summary>
        private void btnMinute_Click(object sender, RoutedEventArgs e)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(point.X + 20, point.Y - 150);
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Minute", "Minutes", 0, 59, 5, 1, EW_Minute);
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        /// <summary>
        /// Same dialog setup as minutes, seeded with EW_Second and the range 0 to 59.
        /// </summary>
        private void btnSecond_Click(object sender, RoutedEventArgs e)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(point.X + 20, point.Y - 150);
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Second", "Seconds", 0, 59, 5, 1, EW_Second);
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        /// <summary>
        /// Millisecond dialog with the range 0 to 999, seeded with EW_Millisecond. The other
        /// numeric arguments are passed as given.
        /// </summary>
        private void btnMillisecond_Click(object sender, RoutedEventArgs e)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(point.X + 20, point.Y - 150);
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Millisecond", "Millisec...", 0, 999, 125, 1, EW_Millisecond);
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        #endregion btn_click
    }
}
