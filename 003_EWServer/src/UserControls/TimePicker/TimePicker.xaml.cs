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
    /// Interaction logic for TimePicker.xaml
    /// </summary>
    public partial class TimePicker : UserControl
    {
        public TimePicker()
        {
            InitializeComponent();
            // Focus and the dialog service are set up on Loaded because the visual tree exists by
            // then. Before that, MoveFocus would have no child text boxes to reach.
            Loaded += (s, e) =>
            {
                // This records the control as its own focused element, so GetFocusedElement
                // returns it. MoveFocus with First then moves keyboard focus from there to the
                // first focusable child, txtHour, so typing starts in the hour box.
                FocusManager.SetFocusedElement(this, this);

                //this will look for a text box in the timepicker
                UIElement keyboardFocusedElement = FocusManager.GetFocusedElement(this) as UIElement;

                //this method applies the focus to element you wish
                keyboardFocusedElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));

                // This is created here rather than in the constructor. Every button handler below
                // dereferences it, so none of them may run before Loaded. Loaded can fire again
                // when the control is re-added to a tree, and that replaces this instance.
                dialogService_NumberPicker = new DialogService_NumberPicker();
            };
        }

        #region dependency_properties
        // using a DependencyProperty as the backing store
        public string EW_Name
        {
            get { return (string)GetValue(EW_NameProperty); }
            set { SetValue(EW_NameProperty, value); }
        }
        // Using a DependencyProperty as the backing store for EW_Name.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EW_NameProperty =
            DependencyProperty.Register("EW_Name", typeof(String), typeof(TimePicker), new PropertyMetadata(""));
        
        // using a DependencyProperty as the backing store
        public int EW_Hour
        {
            get { return (int)GetValue(EW_HourProperty); }
            set { SetValue(EW_HourProperty, value); }
        }
        // Using a DependencyProperty as the backing store for EW_Hour.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EW_HourProperty =
            DependencyProperty.Register("EW_Hour", typeof(int), typeof(TimePicker), new FrameworkPropertyMetadata(0, OnEW_HourPropertyChanged));
        /// <summary>
        /// The static callback forwards to a virtual instance method so that a subclass can change
        /// the clamping.
        /// </summary>
        private static void OnEW_HourPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as TimePicker;
            if (i != null)
            {
                i.OnEW_HourPropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Keeps EW_Hour within 0..23. For example, setting 30 stores 30 and raises this with 30,
        /// and SetCurrentValue(23), which keeps a binding on EW_Hour, raises it again with 23. That
        /// second call sets 23 once more, an equal value, so WPF raises no further change and the
        /// recursion ends. Zero and negatives settle at 0 the same way.
        /// </summary>
        protected virtual void OnEW_HourPropertyChanged(int value)
        {
            if (value <= 0)
            {
                value = 0;
                SetCurrentValue(EW_HourProperty, value);
            }
            else
            {
                if (value >= 23)
                {
                    value = 23;
                    SetCurrentValue(EW_HourProperty, value);
                }
            }
        }

        // using a DependencyProperty as the backing store
        public int EW_Minute
        {
            get { return (int)GetValue(EW_MinuteProperty); }
            set { SetValue(EW_MinuteProperty, value); }
        }
        // Using a DependencyProperty as the backing store for EW_Minute.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EW_MinuteProperty =
            DependencyProperty.Register("EW_Minute", typeof(int), typeof(TimePicker), new FrameworkPropertyMetadata(0, OnEW_MinutePropertyChanged));
        private static void OnEW_MinutePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as TimePicker;
            if (i != null)
            {
                i.OnEW_MinutePropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Same clamping as EW_Hour, bounded to 0..59.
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
            DependencyProperty.Register("EW_Second", typeof(int), typeof(TimePicker), new FrameworkPropertyMetadata(0, OnEW_SecondPropertyChanged));
        private static void OnEW_SecondPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as TimePicker;
            if (i != null)
            {
                i.OnEW_SecondPropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Same clamping as EW_Hour, bounded to 0..59.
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
            DependencyProperty.Register("EW_Millisecond", typeof(int), typeof(TimePicker), new FrameworkPropertyMetadata(0, OnEW_MillisecondPropertyChanged));
        private static void OnEW_MillisecondPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var i = d as TimePicker;
            if (i != null)
            {
                i.OnEW_MillisecondPropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Same clamping as EW_Hour, bounded to 0..999.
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
        /// Composed text containing any character outside 0-9 marks the event handled, so the
        /// TextBox never inserts it. For example, "7" passes, while "a" or "-" is dropped, so a
        /// minus sign cannot be typed.
        /// </summary>
        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex haveDigitReg = new Regex("[^0-9]+");
            e.Handled = haveDigitReg.IsMatch(e.Text);
        }

        /// <summary>
        /// Up and Down step the value by one within 0..59. If the text is empty or not an int,
        /// TryParse fails and the key changes nothing. Writing Text raises TextChanged, which hands
        /// the value on at once.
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
                        // The 59 cap applies to every box using this handler, including the hour
                        // box. There, 23 steps to 24 in the text, and EW_Hour's callback then
                        // holds the property at 23.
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
        /// Millisecond stepping, bounded to 0..999. For example, 998 steps up to 999, and Up at 999
        /// keeps 999.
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
        /// Selecting everything on focus makes typed digits replace the value, so typing 5 into
        /// "12" gives "5", not "125".
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// This is needed besides the focus handler. Clicking into a box that already has focus
        /// raises no focus event, and the click would otherwise only place the caret.
        /// </summary>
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
            DependencyProperty property = sender == txtHour ? EW_HourProperty : sender == txtMinutes ? EW_MinuteProperty
                : sender == txtSeconds ? EW_SecondProperty : EW_MillisecondProperty;
            int value;
            if (!int.TryParse(((TextBox)sender).Text, out value) || value == (int)GetValue(property)) return;
            SetCurrentValue(property, value);
            Messenger.Default.Send(new NumberPickerApplyMessage(EW_Name, property.Name.Substring(3), (int)GetValue(property)));
        }

        #endregion textboxes

        #region btn_click

        private void btnHour_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnMinute_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnSecond_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void btnMillisecond_Click(object sender, RoutedEventArgs e)
        {
            
        }

        #endregion btn_click

        #region btn_popup_dialog
        private DialogService_NumberPicker dialogService_NumberPicker;
        
        /// <summary>
        /// The dialog opens on PreviewMouseDown, so it runs on a press of any mouse button and
        /// before Click. It is placed relative to the cursor in screen pixels: a cursor at (500,
        /// 400) gives (520, 250), 20 to the right and 150 above. The range 0..23 matches EW_Hour's
        /// clamp, and the current EW_Hour is passed in.
        /// </summary>
        private void btnHour_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(point.X + 20, point.Y - 150);
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Hour", "Hours", 0, 23, 1, 1, EW_Hour);
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private void btnHour_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {

        }


        private void btnMinute_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(point.X + 20, point.Y - 150);
            // The range 0..59 matches EW_Minute's clamp.
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Minute", "Minutes", 0, 59, 5, 1, EW_Minute);
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private void btnSecond_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(point.X + 20, point.Y - 150);
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Second", "Seconds", 0, 59, 5, 1, EW_Second);
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private void btnMillisecond_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            dialogService_NumberPicker.Init_NumberPicker(point.X + 20, point.Y - 150);
            // The range 0..999 matches EW_Millisecond's clamp.
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Millisecond", "MSeconds", 0, 999, 125, 1, EW_Millisecond);
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }
        #endregion btn_popup_dialog
    }
}
