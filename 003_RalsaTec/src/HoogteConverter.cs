/*
 * Turns up to four multi-binding values into a row height of 35 or 0 pixels. The first value
 * decides first, and the second and third refine it. A fourth value parsing as false forces 0 at
 * the end.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Linq;

namespace RalsaTec
{
    public class HoogteConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            GridLength HoogteWaarde = new GridLength(35);

            bool L;

            // Text that does not parse as a boolean leaves L false, which gives height 0.
            bool.TryParse(values[0].ToString(), out L);

            if (L == false)
            {
                HoogteWaarde = new GridLength(0);
            }
            else
            {
                if (values.Count() > 1)
                {
                    // values[1] is cast, not parsed, so it must be a boxed bool or the cast
                    // throws.
                    if ((bool)values[1] == true)
                    {
                        HoogteWaarde = new GridLength(35);
                    }
                    else
                    {
                        if (values.Count() > 2)
                        {
                            // Read only when values[1] is false: true collapses the row, while
                            // false or unparsable text keeps 35. So [true, false, true] gives 0
                            // and [true, false, false] gives 35.
                            if (bool.TryParse(values[2].ToString(), out L))
                            {
                                if (L == true)
                                {
                                    HoogteWaarde = new GridLength(0);
                                }
                                else
                                {
                                    HoogteWaarde = new GridLength(35);
                                }

                            }
                        }
                        else
                        {
                            // With exactly two values and values[1] false, the row collapses.
                            HoogteWaarde = new GridLength(0);
                        }
                    }
                }
            }

            if(values.Count().Equals(4))
            {
                if (bool.TryParse(values[3].ToString(), out L))
                {
                    if (L == false)
                    {
                        HoogteWaarde = new GridLength(0);
                    }
                }
            }

            return HoogteWaarde;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
