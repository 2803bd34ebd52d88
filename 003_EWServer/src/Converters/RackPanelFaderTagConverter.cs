using System;
using System.Windows.Data;

namespace EW_Server.Converters.RackPanelConverters
{
    /// <summary>
    /// Hands the source panel's Tag, the source number, to a fader's int EW_Tag. A null Tag gives 0.
    /// </summary>
    public class RackPanelFaderTagConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToInt32(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
