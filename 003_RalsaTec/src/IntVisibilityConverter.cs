using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Shows an element for a positive number, such as a list's Count or a tab's SelectedIndex,
    /// and collapses it for 0, a negative number or text that does not parse.
    /// </summary>
    public class IntVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int Getal;
            int.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

            return Getal > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
