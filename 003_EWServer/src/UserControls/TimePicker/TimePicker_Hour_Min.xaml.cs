/*
 * Code-behind for a time picker that holds hour, minute, second and millisecond as dependency
 * properties. The change callbacks clamp hour to 0..23 and minute and second to 0..59. The hour
 * and minute text boxes accept only digits, step by one with the Up and Down keys, and select
 * their whole text on focus or mouse down. Two buttons open a number picker dialog beside the
 * mouse cursor. The dialog service is created only in the Loaded handler, so the button handlers
 * rely on the control having loaded first.
 */
using EW_Server.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace EW_Server.UserControls.TimePicker
{
    /// <summary>
    /// Interaction logic for TimePicker_Hour_Min.xaml
    /// </summary>
    public partial class TimePicker_Hour_Min : UserControl
    {

        #region ***** Constructor ************************************************

        public TimePicker_Hour_Min()
        {
            InitializeComponent();
            // Work that needs the visual tree, focus and the dialog service, is deferred to Loaded
            // because the child elements are not ready inside the constructor.
            this.Loaded += (s, e) =>
            {
                System.Windows.Input.FocusManager.SetFocusedElement(this, this);
                var keyboardFocus = System.Windows.Input.FocusManager.GetFocusedElement(this) as System.Windows.UIElement;
                // The control first focuses itself, then MoveFocus with First sends keyboard focus
                // on to the first focusable element inside it, so the user can type at once.
                keyboardFocus.MoveFocus(new TraversalRequest((FocusNavigationDirection.First)));

                // The single number picker service is shared by both button handlers and is made
                // once per Loaded event.
                dialogService_NumberPicker = new DialogService_NumberPicker();
            };
        }

        #endregion ***** Constructor ...........................................



        #region ***** Dependency Properties ************

        // NOTE: Unique name of the Timepicker.

        public static readonly System.Windows.DependencyProperty EW_NameProperty =
            System.Windows.DependencyProperty.Register("EW_Name",
            typeof(string), typeof(TimePicker_Hour_Min),
                new System.Windows.PropertyMetadata(""));

        /// <summary>
        /// This value is passed as the first argument to the number picker by both button handlers.
        /// </summary>
        public string EW_Name
        {
            get { return (string)this.GetValue(EW_NameProperty); }
            set { this.SetValue(EW_NameProperty, value); }
        }

        /// <summary>
        /// Default 0; every change runs the callback below, which pulls out-of-range values back
        /// into 0..23.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EW_HourProperty =
            System.Windows.DependencyProperty.Register("EW_Hour",
            typeof(int), typeof(TimePicker_Hour_Min),
            new System.Windows.FrameworkPropertyMetadata(0, new System.Windows.PropertyChangedCallback(OnEW_HourPropertyChanged)));

        public int EW_Hour
        {
            get { return (int)this.GetValue(EW_HourProperty); }
            set { this.SetValue(EW_HourProperty, value); }
        }
        private static void OnEW_HourPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            TimePicker_Hour_Min uc = d as TimePicker_Hour_Min;
            if (uc != null)
            {
                uc.OnEW_HourPropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// Writing the clamped value with SetValue raises this callback once more, but that value
        /// is in range, so it stops there. For example, 30 is stored as 23 and -4 as 0, while 0 and
        /// 23 are written back unchanged and raise no new change.
        /// </summary>
        protected virtual void OnEW_HourPropertyChanged(int value)
        {
            if (value <= 0)
            {
                value = 0;
                this.SetValue(EW_HourProperty, value);
            }
            else if (value >= 23)
            {
                value = 23;
                this.SetValue(EW_HourProperty, value);
            }
        }

        /// <summary>
        /// Default 0, clamped to 0..59 by the callback below, the same way as the hour.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EW_MinuteProperty =
            System.Windows.DependencyProperty.Register("EW_Minute",
            typeof(int), typeof(TimePicker_Hour_Min),
            new System.Windows.FrameworkPropertyMetadata(0, new System.Windows.PropertyChangedCallback(OnEW_MinutePropertyChanged)));

        public int EW_Minute
        {
            get { return (int)this.GetValue(EW_MinuteProperty); }
            set { this.SetValue(EW_MinuteProperty, value); }
        }
        private static void OnEW_MinutePropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            TimePicker_Hour_Min uc = d as TimePicker_Hour_Min;
            if (uc != null)
            {
                uc.OnEW_MinutePropertyChanged((int)e.NewValue);
            }
        }
        /// <summary>
        /// For example, 75 becomes 59 and -1 becomes 0; the second SetValue lands in range, so
        /// there is no loop.
        /// </summary>
        protected virtual void OnEW_MinutePropertyChanged(int value)
        {
            if (value <= 0)
            {
                value = 0;
                this.SetValue(EW_MinuteProperty, value);
            }
            else if (value >= 59)
            {
                value = 59;
                this.SetValue(EW_MinuteProperty, value);
            }
        }

        /// <summary>
        /// Default 0, clamped to 0..59 like the minute; no text box or button in this code edits
        /// it.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EW_SecondProperty =
            System.Windows.DependencyProperty.Register("EW_Second",
            typeof(int), typeof(TimePicker_Hour_Min),
            new System.Windows.FrameworkPropertyMetadata(0, new System.Windows.PropertyChangedCallback(OnEW_SecondPropertyChanged)));

        public int EW_Second
        {
            get { return (int)this.GetValue(EW_SecondProperty); }
            set { this.SetValue(EW_SecondProperty, value); }
        }
        private static void OnEW_SecondPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            TimePicker_Hour_Min uc = d as TimePicker_Hour_Min;
            if (uc != null)
            {
                uc.OnEW_SecondPropertyChanged((int)e.NewValue);
            }
        }
        protected virtual void OnEW_SecondPropertyChanged(int value)
        {
            if (value <= 0)
            {
                value = 0;
                this.SetValue(EW_SecondProperty, value);
            }
            else if (value >= 59)
            {
                value = 59;
                this.SetValue(EW_SecondProperty, value);
            }
        }

        public static readonly System.Windows.DependencyProperty EW_MillisecondProperty =
            System.Windows.DependencyProperty.Register("EW_Millisecond",
            typeof(int), typeof(TimePicker_Hour_Min),
            new System.Windows.FrameworkPropertyMetadata(0, new System.Windows.PropertyChangedCallback(OnEW_MillisecondPropertyChanged)));

        public int EW_Millisecond
        {
            get { return (int)this.GetValue(EW_MillisecondProperty); }
            set { this.SetValue(EW_MillisecondProperty, value); }
        }
        private static void OnEW_MillisecondPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            TimePicker_Hour_Min uc = d as TimePicker_Hour_Min;
            if (uc != null)
            {
                uc.OnEW_MillisecondPropertyChanged((int)e.NewValue);
            }
        }
        protected virtual void OnEW_MillisecondPropertyChanged(int min)
        {
        }

        #endregion ***** Dependency Properties ..........................



        #region ***** Events ***********************************************

        private void txt_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digit characters, so marking the event handled
            // drops that input: "7" is accepted and "a" or "-" is not.
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Up and Down step the box by one, with bounds 0..23 for the hour box and 0..59 for the
        /// minute box.
        /// Empty or non-numeric text fails TryParse and the key is ignored.
        /// </summary>
        private void txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // All other keys pass through untouched to the text box.
            if (e.Key != Key.Down && e.Key != Key.Up) return;

            // Any sender other than the hour box is treated as a minute box with a top of 59.
            int max = sender == txtHour ? 23 : 59;
            int val = 0;
            // Empty or non-numeric text makes TryParse fail, and nothing is changed.
            bool conv = System.Int32.TryParse((((System.Windows.Controls.TextBox)sender).Text), out val);
            if (conv)
            {
                if (e.Key == Key.Down)
                {
                    // Down
                    if (val <= 0)
                    {
                        // Text at or below zero is rewritten as "0" rather than stepped, so "-3"
                        // with Down becomes "0".
                        val = 0;
                        ((TextBox)sender).Text = val.ToString();
                        return;
                    }
                    // Down only guards the lower end, so a minute box showing "75" steps to "74".
                    val--;
                }
                else
                {
                    // Up
                    if (val >= max)
                    {
                        // For example, "75" with Up becomes "59" rather than 76, and "23" in the
                        // hour box stays "23".
                        val = max;
                        ((TextBox)sender).Text = val.ToString();
                        return;
                    }
                    val++;
                }

                ((TextBox)sender).Text = val.ToString();
            }
        }

        /// <summary>
        /// Selecting all on focus lets a typed digit replace the whole value instead of being
        /// appended.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// The whole text is selected before the box itself handles the mouse press.
        /// </summary>
        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
        #endregion ***** Events ............................................



        #region ***** NumberPicker ... **************************************

        /// <summary>
        /// Created in the Loaded handler; it is null until the control has loaded.
        /// </summary>
        DialogService_NumberPicker dialogService_NumberPicker;

        private void btnHour_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Windows Forms MousePosition gives screen coordinates, and the dialog is placed 20 to
            // the right of and 150 above the cursor: a cursor at (400, 300) puts it at (420, 150).
            var point1 = System.Windows.Forms.Control.MousePosition;

            dialogService_NumberPicker.Init_NumberPicker(point1.X + 20, point1.Y - 150);

            // (EW_Name, "Hours", view, minmum, maximum, increment, multiplyer, result)
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Hour", "Hours", 0, 23, 1, 1, EW_Hour);

            // The dialog is opened only after its position and parameters have been set by the two
            // calls above.
            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        private void btnMinute_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var point1 = System.Windows.Forms.Control.MousePosition;

            // Same placement as the hour button; the parameters below differ only in range 0..59,
            // a step of 5 and the current EW_Minute as the last argument.
            dialogService_NumberPicker.Init_NumberPicker(point1.X + 20, point1.Y - 150);

            // (EW_Name, "Minutes", view, minmum, maximum, increment, multiplyer, result)
            dialogService_NumberPicker.SetParams_NumberPicker(EW_Name, "Minute", "Minutes", 0, 59, 5, 1, EW_Minute);

            dialogService_NumberPicker.ShowDialog_NumberPicker();
        }

        #endregion ***** NumberPicker ..................................

    }
}
