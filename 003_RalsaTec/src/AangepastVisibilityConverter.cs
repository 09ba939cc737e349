using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Shows the tabs of the user-defined events: values[0] is the switch for those events
    /// (BuiParameters[2].Bool), the rest are each event's Actief. Visible only when the switch is on
    /// and at least one event is active.
    /// </summary>
    public class AangepastVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool[] Waarden = values.Select(Waarde => bool.TryParse(System.Convert.ToString(Waarde, CultureInfo.InvariantCulture), out bool Bool) && Bool).ToArray();

            if (Waarden.Length > 0 && Waarden[0] && Waarden.Skip(1).Any(Actief => Actief))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
