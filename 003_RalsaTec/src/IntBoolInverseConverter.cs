using System;
using System.Globalization;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// The opposite of IntBoolConverter: true for 0, a negative number or text that does not parse,
    /// false above 0. The shape index elm_vrm 0 uses the height and width (elm_hoo, elm_bre).
    /// </summary>
    public class IntBoolInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int Getal;
            int.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

            return !(Getal > 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
