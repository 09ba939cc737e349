/*
 * Maps an index to a bool: 0 or more is true, below 0 false. ConvertBack returns 1 or 0, not the
 * original index.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace RalsaTec
{
    public class IndexBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int)value > -1)
                return true;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value == true)
                return 1;
            else
                return 0;
        }
    }
}
