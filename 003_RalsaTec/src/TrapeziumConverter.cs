using System;
using System.Globalization;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// True when the shape index (elm_vrm, kept as text) picks the trapezium, the only shape with a
    /// slope (elm_tal). Index 0 is the shape every position allows, which the code falls back to;
    /// "rond" and "trapezium" follow in that order in a component's Vormen.
    /// </summary>
    public class TrapeziumConverter : IValueConverter
    {
        private const int TrapeziumIndex = 2;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int Vorm;
            // Text that does not parse reads as shape 0, as in StringIntConverter.
            int.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Vorm);

            return Vorm.Equals(TrapeziumIndex);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text box's IsEnabled never writes a shape back.
            return Binding.DoNothing;
        }
    }
}
