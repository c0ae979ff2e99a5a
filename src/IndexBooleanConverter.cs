/*
 * Converts between an integer index and a boolean. Each checkable control bound to one index is
 * checked only when its parameter equals that index, and checking it writes its parameter back as
 * the new index.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RoadApp
{
    public class IndexBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null) return false;
            // The value must be a boxed int. The parameter is converted to an int, so a XAML
            // parameter of "2" matches the index 2.
            return (int) value == System.Convert.ToInt32(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null) return null;

            if ((bool) value) return System.Convert.ToInt32(parameter);
            // An unchecked control sends back DoNothing, so clearing one option leaves the bound
            // index unchanged.
            return Binding.DoNothing;
        }
    }
}
