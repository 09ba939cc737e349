using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// The opposite of IntVisibilityConverter: shows an element, such as an "empty" label, for 0 or
    /// less and collapses it for a positive number. The two are bound to the same number so that
    /// exactly one of a pair shows.
    /// </summary>
    public class IntVisibilityInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int Getal;
            int.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

            return Getal > 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
