using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Shows a shape by name: values[0] is a component's Vormen, values[1] the shape index kept as
    /// text (elm_vrm's BeginWaarde). An index outside the list, or text that does not parse, is
    /// shown as it is.
    /// </summary>
    public class VormConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string Tekst = System.Convert.ToString(values[1], CultureInfo.InvariantCulture);

            if (values[0] is IEnumerable<DropdownItem> Vormen && int.TryParse(Tekst, NumberStyles.Any, CultureInfo.InvariantCulture, out int Index))
            {
                DropdownItem Vorm = Vormen.ElementAtOrDefault(Index);
                if (Vorm != null)
                {
                    return Vorm.Naam;
                }
            }

            return Tekst;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
