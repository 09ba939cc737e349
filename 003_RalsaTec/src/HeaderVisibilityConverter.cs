/*
 * Combines multi-binding values into one Visibility. The result is Collapsed if any value equals
 * boolean false and Visible otherwise, including for an empty array.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Linq;

namespace RalsaTec
{
    public class HeaderVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility Zichtbaar = Visibility.Visible;

            if (values.Count() > 0)
            {
                foreach (object item in values)
                {
                    // Only a boxed false matches: the string "False" does not, and a null item
                    // throws.
                    if (item.Equals(false))
                    {
                        Zichtbaar = Visibility.Collapsed;
                    }
                }
            }

            return Zichtbaar;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
