using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace EW_Server.Converters
{
    /// <summary>
    /// This converter will return a red SolidColorBrush if the value is true, or black if the value is false.
    /// </summary>
    class Bool_ColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is treated like false and gives black.
            if (value == null)
                return new SolidColorBrush(Colors.Black);
            else
            {
                // A non-null value that is not a bool throws InvalidCastException. A new brush is
                // created on every call.
                bool val = (bool)value;

                if (val)
                    return new SolidColorBrush(Colors.Red);
                else
                    return new SolidColorBrush(Colors.Black);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }
}
