/*
 * Turns a bound bool into the display text "Active" or "Disabled". ConvertBack always returns
 * false, whatever the input.
 */
using System;
using System.Windows.Data;

namespace EW_Server.Converters
{
    public class Bool_ActiveConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws when value is null or not a bool.
            bool val = (bool)value;

            if (!val)
            {
                return "Disabled";
            }
            else
            {
                return "Active";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
}
