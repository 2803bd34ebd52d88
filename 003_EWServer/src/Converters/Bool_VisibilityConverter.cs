/*
 * Maps a bound bool to Visibility.Visible or Visibility.Hidden and back again. A converter
 * parameter whose text is "invert" flips the mapping in both directions, and any other parameter,
 * including null, keeps the plain mapping.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace EW_Server.Converters
{
    /// <summary>
    /// This converter will return Visibility.Visible if the value is true, and Visibility.Hidden if false. 
    /// Can pass any object as the ConverterParameter - if set to string "invert", the inverse of the above is returned.
    /// </summary>
    class Bool_VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value gives Hidden even when the parameter is "invert", so null is not
            // handled the same as false.
            if (value == null)
                return Visibility.Hidden;
            else
            {
                // Example: true with "invert" gives Hidden, true with null or any other parameter
                // gives Visible, and false with "invert" gives Visible.
                bool val = (bool)value;
                if (val)
                {
                    // The parameter is compared through ToString, so any object whose text is
                    // exactly "invert" inverts the result, and the match is case-sensitive.
                    if (parameter == null)
                        return Visibility.Visible;
                    else if (parameter.ToString() == "invert")
                        return Visibility.Hidden;
                    else
                        return Visibility.Visible;
                }
                else
                {
                    if (parameter == null)
                        return Visibility.Hidden;
                    else if (parameter.ToString() == "invert")
                        return Visibility.Visible;
                    else
                        return Visibility.Hidden;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed counts as not Visible and maps back like Hidden: false, or true under
            // "invert". The cast throws for a non-Visibility value.
            Visibility visibility = (Visibility)value;

            if (visibility == Visibility.Visible)
            {
                if (parameter != null && parameter.ToString() == "invert")
                    return false;
                else 
                    return true;
            }
            else
            {
                if (parameter != null && parameter.ToString() == "invert")
                    return true;
                else
                    return false;
            }
        }
    }
}
