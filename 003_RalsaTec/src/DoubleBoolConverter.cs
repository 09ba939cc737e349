using System;
using System.Windows.Data;
using System.Globalization;

namespace RalsaTec
{
    public class DoubleBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool Waarde = false;

            double Getal;

            // A failed parse leaves Getal at 0, so unparsable text converts to false. A null value
            // throws on ToString.
            double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

            // True only for strictly positive values.
            if (Getal > 0)
                Waarde = true;

            return Waarde;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
