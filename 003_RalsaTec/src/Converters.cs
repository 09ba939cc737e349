/*
 * Three WPF multi-binding converters that each turn an array of bound values into one display
 * string. StringConverter joins the values, TijdConverter builds a simulation-time label from flag
 * and number inputs, and TitleConverter assembles a title from up to five position-dependent
 * parts. Each skips null inputs, and none supports converting back.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace RalsaTec
{
    public class StringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string s = string.Empty;
            // With exactly four inputs, an unset third binding means only the first value is
            // shown. For example, {"A", "B", unset, "D"} gives "A", while {"A", "B", "C", "D"}
            // gives "ABCD".
            if (values.Count().Equals(4))
            {
                // The string compared here is what WPF's DependencyProperty.UnsetValue returns
                // from ToString, so this detects a binding that produced no value.
                if (values[2] != null && values[2].ToString().Equals("{DependencyProperty.UnsetValue}"))
                {
                    s = values[0] != null ? values[0].ToString() : string.Empty;
                }
                else
                {
                    foreach (var item in values)
                    {
                        if (item != null && !item.ToString().Equals("{DependencyProperty.UnsetValue}"))
                        {
                            s += item.ToString();
                        }
                    }
                } 
            }
            else
            {
                // Any other input count simply concatenates every value that is neither null nor
                // unset, in binding order.
                foreach (var item in values)
                {
                    if (item != null && !item.ToString().Equals("{DependencyProperty.UnsetValue}"))
                    {
                        s += item.ToString();
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// Only source-to-target conversion exists, so a two-way binding using this converter would
        /// throw when writing back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class TijdConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool b = false;
            bool eind = false;
            // The counter j counts the booleans and integers met so far, so the meaning of each
            // integer depends on how many parsed values came before it.
            int i = 0;
            int j = 0;
            string s = string.Empty;
            foreach (var item in values)
            {
                if (item != null)
                {
                    // The boolean check runs before the integer check. Text such as "True" or
                    // "False" sets the end flag, while "0" fails the boolean parse and is treated
                    // as a number.
                    if (Boolean.TryParse(item.ToString(), out b))
                    {
                        eind = b;
                        j += 1;
                    }
                    else if (int.TryParse(item.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out i))
                    {
                        // Example: {false, 30, 1} sets eind to false and j to 1. Then 30 gives "na
                        // 30 minuten" and j becomes 2, and 1 gives " (as: maximum bui)".
                        switch (j)
                        {
                            case 1:
                                if (eind)
                                {
                                    s += "einde simulatie";
                                }
                                else
                                {
                                    // A negative minute count while not at the end adds no time
                                    // text, although j still advances.
                                    if (i.Equals(0))
                                    {
                                        s += "begin simulatie";
                                    }
                                    else if (i > 0)
                                    {
                                        s += "na " + i.ToString() + " minuten";
                                    }
                                }
                                break;
                            // The second numbered slot chooses among three axis labels. Negative
                            // numbers add nothing, including the brackets.
                            case 2:
                                if (i >= 0)
                                {
                                    s += " (as: ";
                                    switch (i)
                                    {
                                        case 0:
                                            s += "maximum voorziening";
                                            break;
                                        case 1:
                                            s += "maximum bui";
                                            break;
                                        case 2:
                                            s += "maximum alle buien";
                                            break;
                                    }
                                    s += ")";
                                }
                                break;
                            // The third numbered slot offers only two axis labels, ending with
                            // "maximum neerslagreeks" instead of the two rainfall options.
                            case 3:
                                if (i >= 0)
                                {
                                    s += " (as: ";
                                    switch (i)
                                    {
                                        case 0:
                                            s += "maximum voorziening";
                                            break;
                                        case 1:
                                            s += "maximum neerslagreeks";
                                            break;
                                    }
                                    s += ")";
                                }
                                break;
                            default:
                                break;
                        }
                        j += 1;
                    }
                    else
                    {
                        // Any value that parses as neither a boolean nor an integer is appended
                        // verbatim.
                        s += item.ToString();
                    }
                }
            }
            return s;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class TitleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string s = String.Empty;

            foreach (var item in values)
            {
                if (item != null)
                {
                    if (!string.IsNullOrWhiteSpace(item.ToString()))
                    {
                        // The position is looked up with Array.IndexOf, which returns the first
                        // equal element. If a later value equals an earlier one, it is formatted
                        // as if it sat at the earlier index.
                        switch (Array.IndexOf(values, item))
                        {
                            // Example: {"App", "2", "A", "B", "C"} gives "App [v2] - A/B - C".
                            // Blank or whitespace values are skipped together with their
                            // separator, and values past index 4 are ignored.
                            case 0:
                                s += item.ToString();
                                break;
                            case 1:
                                s += " [v";
                                s += item.ToString();
                                s += "]";
                                break;
                            case 2:
                                s += " - ";
                                s += item.ToString();
                                break;
                            case 3:
                                s += "/";
                                s += item.ToString();
                                break;
                            case 4:
                                s += " - ";
                                s += item.ToString();
                                break;
                            default:
                                break;
                        }
                    }         
                }
            }                  

            return s;
        }

        /// <summary>
        /// Conversion back is not supported, so this converter only suits one-way bindings.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
