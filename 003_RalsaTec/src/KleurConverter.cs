using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalsaTec
{
    /// <summary>
    /// Fills a plan cell. values: Alpha, Kleur, Arcering, the layer switch, cell width, cell height.
    /// Alpha fades the colour: 0 shows it in full (a group, a selected cell), 0.25 is the hover and
    /// 1 leaves only the transparent fill of an empty cell. A cell that holds the footprint of a
    /// group on the other level (Arcering) is hatched while that layer is switched on; the stripes
    /// are sized to the cell so that they run on across neighbouring cells.
    /// </summary>
    public class KleurConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double Alpha;
            double.TryParse(System.Convert.ToString(values[0], CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Alpha);

            Color Kleur = values[1] is SolidColorBrush Brush ? Brush.Color : Colors.Transparent;
            // The fade goes into the colour itself, so the brush still paints and takes mouse input.
            Kleur.A = (byte)(Kleur.A * Math.Max(0, Math.Min(1, 1 - Alpha)));

            bool Arcering = false;
            bool LaagZichtbaar = false;
            if (values.Length > 5)
            {
                bool.TryParse(System.Convert.ToString(values[2]), out Arcering);
                bool.TryParse(System.Convert.ToString(values[3]), out LaagZichtbaar);
            }

            double Breedte = 0;
            double Hoogte = 0;
            if (Arcering && LaagZichtbaar)
            {
                double.TryParse(System.Convert.ToString(values[4], CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Breedte);
                double.TryParse(System.Convert.ToString(values[5], CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Hoogte);
            }

            if (Breedte > 0 && Hoogte > 0)
            {
                Color Lijn = (Color)ColorConverter.ConvertFromString("#FF727272");
                GradientStopCollection Strepen = new GradientStopCollection
                {
                    new GradientStop(Lijn, 0),
                    new GradientStop(Lijn, 0.3),
                    new GradientStop(Kleur, 0.3),
                    new GradientStop(Kleur, 1)
                };

                // Two diagonal stripes per cell: the gradient repeats twice along each side, so a
                // stripe leaving one cell goes on in the next. Example: a 20 by 20 cell gives an
                // end point of (5, 5).
                double X = 2 / Breedte;
                double Y = 2 / Hoogte;
                double Kwadraat = X * X + Y * Y;
                return new LinearGradientBrush(Strepen, new Point(0, 0), new Point(X / Kwadraat, Y / Kwadraat))
                {
                    MappingMode = BrushMappingMode.Absolute,
                    SpreadMethod = GradientSpreadMethod.Repeat
                };
            }

            return new SolidColorBrush(Kleur);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
