/*
 * Supplies three one-way WPF binding converters, and each ConvertBack throws
 * NotSupportedException. One gives a DataGridRow its 1-based position by walking up to the owning
 * DataGrid. One flattens multi-line text onto a single line. One adds up several bound values as
 * numbers parsed with the invariant culture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace RalsaTec
{
    public class RowIndexConverter : IValueConverter
    {
        /// <summary>
        /// Returns -1 for a null value and 0 when no DataGrid ancestor or no matching container is
        /// found; otherwise it returns the index plus one, so the third row shows 3.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                DataGridRow Rij = value as DataGridRow;
                DependencyObject Ouder = VisualTreeHelper.GetParent(Rij);
                // Walks up the visual tree to the owning DataGrid; if none is found the row gets 0.
                while (Ouder != null && Ouder.GetType() != typeof(DataGrid))
                {
                    Ouder = VisualTreeHelper.GetParent(Ouder);
                }

                int Rijnummer = 0;
                if (Ouder == null)
                {
                    return Rijnummer;
                }
                // The row's container is looked up again through the grid's generator from its
                // data item, and a null result keeps the number at 0.
                DataGridRow GevondenRij = (DataGridRow)((DataGrid)Ouder).ItemContainerGenerator.ContainerFromItem(Rij.Item);
                if (GevondenRij != null)
                {
                    Rijnummer = GevondenRij.GetIndex() + 1;
                }
                return Rijnummer;
            }
            else
            {
                return -1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SingleLineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Casts to string, so a non-string value throws here; a null one gives an empty string.
            string Tekst = (string)value;
            if (Tekst == null)
            {
                return string.Empty;
            }
            // Only the exact Environment.NewLine sequence is replaced, so a lone line feed or
            // carriage return stays in the text.
            Tekst = Tekst.Replace(Environment.NewLine, " ");
            return Tekst;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SomConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double Som = 0;
            double Waarde = 0;
            foreach (object Item in values)
            {
                // TryParse sets Waarde to 0 on failure, so non-string or unparsable items add
                // nothing; for example "1.5", "x" and "2" give 3.5.
                double.TryParse(Item as string, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                Som += Waarde;
            }
            // Inputs are parsed with the invariant culture, but the sum is formatted with the
            // current culture.
            return Som.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
