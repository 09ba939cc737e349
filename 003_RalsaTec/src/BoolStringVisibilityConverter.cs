using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Multi-binding form of BoolVisibilityConverter: the element shows only when the text of every
    /// bound value parses as true. False, unparsable or unset values collapse it, just as
    /// HoogteConverter gives the same row a height of 0.
    /// </summary>
    public class BoolStringVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool Zichtbaar = values.All(Waarde => bool.TryParse(System.Convert.ToString(Waarde, CultureInfo.InvariantCulture), out bool Bool) && Bool);

            return Zichtbaar ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
