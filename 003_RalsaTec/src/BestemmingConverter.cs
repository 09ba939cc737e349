using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace RalsaTec
{
    /// <summary>
    /// Names the destination of a route. values[0] is the destination's index in the facility list
    /// (a parameter's Int), values[1] the facility that owns the route, values[2] the facility list.
    /// -1 means out of the system and the owner's own index means no destination, as
    /// BestemmingKiezen writes them. An empty or unknown index gives an empty text; a facility of a
    /// group is named with its group ("group: description").
    /// </summary>
    public class BestemmingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            IList<Voorziening> Voorzieningen = values[2] as IList<Voorziening>;

            if (Voorzieningen != null && int.TryParse(System.Convert.ToString(values[0], CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out int Index))
            {
                if (Index.Equals(-1))
                {
                    return "systeem uit";
                }
                else if (Index.Equals(Voorzieningen.IndexOf(values[1] as Voorziening)))
                {
                    return "geen";
                }
                else if (Index >= 0 && Index < Voorzieningen.Count)
                {
                    return Voorzieningen[Index].Groep != null ? Voorzieningen[Index].ToString() : Voorzieningen[Index].Omschrijving;
                }
            }

            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
