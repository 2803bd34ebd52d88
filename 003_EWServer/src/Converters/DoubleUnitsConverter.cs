using System;
using System.Windows.Data;

namespace EW_Server.Converters
{
    /// <summary>
    /// This converter will append units (passed in as the parameter) to an outputed double number
    /// </summary>
    class DoubleUnitsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double and the parameter non-null, or this throws. For
            // example, 3.5 with "dB" gives "3.5 dB".
            double valueCast = (double)value;            
            string returnVal = value + " " + parameter.ToString();
            
            return returnVal;
        }

        public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string valueCast = value.ToString();

            double returnVal = -1;
            // Text that does not parse yields 0, the value TryParse assigns on failure.
            bool result = Double.TryParse(valueCast, out returnVal);

            return returnVal;
        }
    }
}
