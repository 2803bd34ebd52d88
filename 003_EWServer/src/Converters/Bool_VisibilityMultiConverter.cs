using System;
using System.Windows.Data;

namespace EW_Server.Converters
{
    /// <summary>
    /// This converter will return true or false depending on the conditions of the bool values passed in
    /// </summary>
    class Bool_VisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {            
            // Each element is cast to bool, so a non-bool element such as
            // DependencyProperty.UnsetValue throws. An empty array returns true, and the result is
            // a bool.
            foreach (bool b in values)
            {                
                if(!b)
                    return false;
            }

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
