using System;
using System.Globalization;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// True when a number kept as text (a parameter's Double, e.g. "#B_LEDIGING#") is not 0, of
    /// either sign. Empty or unparsable text gives false. DoubleBoolConverter is the positive-only
    /// form.
    /// </summary>
    public class AbsDoubleBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double Getal;
            double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

            return Math.Abs(Getal) > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
