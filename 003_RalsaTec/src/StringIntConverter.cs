using System;
using System.Globalization;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Maps a number kept as text (BeginWaarde) to an int such as a list's SelectedIndex, and back.
    /// Text that does not parse gives 0, the first item.
    /// </summary>
    public class StringIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int Getal;
            int.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

            return Getal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
