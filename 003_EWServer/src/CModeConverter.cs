/*
 * Holds stateless WPF converters that bindings call to turn numbers and flags into display text or
 * brushes and, for two-way bindings, to turn edited text back into source values. The two
 * multi-value converters join a number and an on/off flag into a single label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace EW_Server
{
    class CGenericUnitConverter : IValueConverter
    {        
        public object Convert(object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            int delay = (int)value;
                        
            // The value divided by 1000 is shown only when the parameter starts with "K": 2500
            // with "Kx" shows "2.5 Kx", while 2500 with "units" shows "2500 units". The parameter
            // must not be null, because ToString is called on it.
            double BitsToSeconds = delay / 1000.0;
            string returnValue = delay.ToString() + " " + parameter.ToString();
            if (parameter.ToString().StartsWith("K"))
                returnValue = BitsToSeconds.ToString() + " " + parameter.ToString();

            return returnValue;
        }
        public object ConvertBack(object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            string value_string = value.ToString();
            int newInt = -1;
            // If the text is not an integer, TryParse sets newInt to 0, so 0 is returned to the
            // source.
            bool success = Int32.TryParse(value_string, out newInt);

            return newInt;
        }
    }

    class CModeConverter : IValueConverter    //  value = 0 1 2   =>    text =    Overlap, Dual Mono, Standard
    {        
        public object Convert(object value, Type targetType,
                   object parameter, System.Globalization.CultureInfo culture)
        {

            // The value must be 0, 1 or 2; any other index throws when the array is read.
            int intvalue = (int)value;

            string[] ModeStrings = {"Overlap", "Dual Mono", "Standard"};

            return ModeStrings[intvalue];
        }
        public object ConvertBack(object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            string input = value.ToString();
            string[] ModeStrings = { "Overlap", "Dual Mono", "Standard" };

            // Matches by substring: "Mono" gives 1, an empty string gives 0 because every string
            // contains it, and text found in no entry gives -1.
            return Array.FindIndex(ModeStrings,
                    row => row.Contains(input));
        }
    }

    class CEnabledConverter : IValueConverter    // Enable = true => LimeGreen.  Enable = false => Red
    {        
        public object Convert(object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            SolidColorBrush brush = null;
            bool enabled = (bool)value;

            if (enabled)
            {
                brush = Brushes.LimeGreen;
            }
            else
            {
                brush = Brushes.Red;
            }

            return brush;
        }
        public object ConvertBack(object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null, so edits to the target pass no colour back to the source.
            return null;
        }
    }

    public class CDelaySecondsConverter : IValueConverter    // Number with space followed by 'Seconds' or 'Second'
    {
        public object Convert(object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            double fvalue = (double)value;
            
            string suffix = "Seconds";
            
            // Singular only for exactly 1: 1 gives "1 Second" and 2.5 gives "2.5 Seconds". The
            // source must be a boxed double or the cast throws.
            if (fvalue == 1)
                suffix = suffix.Remove(suffix.Length - 1);
            
            string s = value + " " + suffix;
            return s;
        }
        public object ConvertBack(object value, Type targetType,
                    object parameter, System.Globalization.CultureInfo culture)
        {
            string value_string = value.ToString();
            double newInt = -1;
            // Unparseable text leaves newInt at 0, which is returned.
            bool success = Double.TryParse(value_string, out newInt);

            return newInt;
        }
    }

    class CStartCommandConverter : IMultiValueConverter    // { NODNumber , Command }
    {
        public object Convert(object[] value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            // value[0] is the number and value[1] the flag, both boxed ints: {3, 0} becomes "3
            // Off" and {3, 2} becomes "3 On", since any non-zero flag counts as on.
            int ival1 = (int)value[0];
            int ival2 = (int)value[1];

            string s = ival1.ToString();
            if (ival2 == 0)
                s += " Off";
            else
                s += " On";

            return s;
        }
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            string value_string = value.ToString();
            // The edited text is not read; the sources always receive 0 and 1.
            object[] objarr = new object[2];
            int pos11 = 0;
            int pos22 = 1;
            objarr[0] = pos11;
            objarr[1] = pos22;

            return objarr;
        }
    }

    class CStopCommandConverter : IMultiValueConverter    // { NODNumber , Command }
    {
        public object Convert(object[] value, Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            int ival1 = (int)value[0];
            int ival2 = (int)value[1];

            // Formats exactly like the start converter: the number, a space, then Off or On.
            string s = ival1.ToString();
            if (ival2 == 0)
                s += " Off";
            else
                s += " On";

            return s;
        }
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            string value_string = value.ToString();
            // Likewise returns the fixed pair 0 and 1 whatever was typed.
            object[] objarr = new object[2];
            int pos11 = 0;
            int pos22 = 1;
            objarr[0] = pos11;
            objarr[1] = pos22;

            return objarr;
        }
    }
}
