using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Combines several Visibility values, such as a component's IndicatorZichtbaar and an
    /// indicator's own Zichtbaar: Visible only when every one of them is Visible, else Collapsed.
    /// </summary>
    public class MultiVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.All(Waarde => Visibility.Visible.Equals(Waarde)))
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
