/*
 * Converts between Visibility and bool for WPF bindings. Visible becomes true and every other
 * state false; going back, only a true value gives Visible, so Hidden is never produced.
 */
using System;
using System.Windows.Data;

namespace RalsaTec
{
    public class VisibilityBoolConverter : IValueConverter
    {
        /// <summary>
        /// converteer visible naar true, al het andere naar false
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool retBool;
            // The unboxing cast needs a Visibility value; a value of any other type, or null,
            // throws.
            if (((System.Windows.Visibility)value).Equals(System.Windows.Visibility.Visible))
            {
                retBool = true;
            }
            else
            {
                retBool = false;
            }
            return retBool;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool valueBool;
            // Accepts a bool or the text "true"/"false" in any case. Anything unparsable leaves
            // valueBool false, which yields Collapsed.
            bool.TryParse(value.ToString(), out valueBool);
            System.Windows.Visibility retVisibility = System.Windows.Visibility.Collapsed;
            if (valueBool)
            {
                retVisibility = System.Windows.Visibility.Visible;
            }
            return retVisibility;
        }
    }
}
