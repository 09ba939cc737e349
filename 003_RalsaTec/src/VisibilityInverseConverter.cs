/*
 * Binding converter that maps a true value to Collapsed and false to Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalsaTec
{
public class VisibilityInverseConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // System.Convert.ToBoolean turns null into false, so a null source shows the element;
        // values it cannot convert throw.
        return System.Convert.ToBoolean(value) ? Visibility.Collapsed : Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
}
