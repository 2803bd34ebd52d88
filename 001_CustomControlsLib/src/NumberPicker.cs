/*
 * A WPF templated control that publishes a caption, an integer value, lower and upper bounds, a
 * decimal count and two step sizes as dependency properties for its theme template to bind to.
 * None of them is registered with metadata, so each starts at its type's default (null for the
 * caption, 0 for the integers) and has no change callback, coercion or validation. The class also
 * implements INotifyPropertyChanged through RaisePropertyChanged, though nothing in this class
 * raises it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CustomControlsLib
{
    public class NumberPicker : Control, System.ComponentModel.INotifyPropertyChanged
    {
        static NumberPicker()
        {
            // Overriding the default style key makes WPF look up a theme style keyed to
            // NumberPicker; without it the control would fall back to Control's style and render
            // no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumberPicker), new FrameworkPropertyMetadata(typeof(NumberPicker)));
        }

        public override void OnApplyTemplate()
        {

        }

        public string EW_Caption
        {
            get { return (string)GetValue(EW_CaptionProperty); }
            set { SetValue(EW_CaptionProperty, value); }
        }

        /// <summary>
        /// Registered without PropertyMetadata, so the caption starts as null.
        /// </summary>
        public static readonly DependencyProperty EW_CaptionProperty =
            DependencyProperty.Register("EW_Caption", typeof(string), typeof(NumberPicker));


        public int EW_Value
        {
            get { return (int)GetValue(EW_ValueProperty); }
            set { SetValue(EW_ValueProperty, value); }
        }

        /// <summary>
        /// No coercion callback is registered, so a value outside EW_Min..EW_Max is stored
        /// unchanged by this class.
        /// </summary>
        public static readonly DependencyProperty EW_ValueProperty =
            DependencyProperty.Register("EW_Value", typeof(int), typeof(NumberPicker));


        public int EW_Min
        {
            get { return (int)GetValue(EW_MinProperty); }
            set { SetValue(EW_MinProperty, value); }
        }

        public static readonly DependencyProperty EW_MinProperty =
            DependencyProperty.Register("EW_Min", typeof(int), typeof(NumberPicker));


        public int EW_Max
        {
            get { return (int)GetValue(EW_MaxProperty); }
            set { SetValue(EW_MaxProperty, value); }
        }

        public static readonly DependencyProperty EW_MaxProperty =
            DependencyProperty.Register("EW_Max", typeof(int), typeof(NumberPicker));

        public int EW_DecimalsToDisplay
        {
            get { return (int)GetValue(EW_DecimalsToDisplayProperty); }
            set { SetValue(EW_DecimalsToDisplayProperty, value); }
        }

        public static readonly DependencyProperty EW_DecimalsToDisplayProperty =
            DependencyProperty.Register("EW_DecimalsToDisplay", typeof(int), typeof(NumberPicker));

        public int EW_LargeChange
        {
            get { return (int)GetValue(EW_LargeChangeProperty); }
            set { SetValue(EW_LargeChangeProperty, value); }
        }

        public static readonly DependencyProperty EW_LargeChangeProperty =
            DependencyProperty.Register("EW_LargeChange", typeof(int), typeof(NumberPicker));


        public int EW_SmallChange
        {
            get { return (int)GetValue(EW_SmallChangeProperty); }
            set { SetValue(EW_SmallChangeProperty, value); }
        }

        public static readonly DependencyProperty EW_SmallChangeProperty =
            DependencyProperty.Register("EW_SmallChange", typeof(int), typeof(NumberPicker));

        #region INotifyPropertyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copying the delegate to a local before the null check means a handler removed on another
        /// thread between the check and the call can't cause a NullReferenceException.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
