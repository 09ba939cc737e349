using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    /// <summary>
    /// Drawing shared by the overview, surface, facility, course and water-demand charts: stacked
    /// bars, a time course per parameter, the mask over the moments after the chosen time and the
    /// "no results" label.
    /// </summary>
    public static class StaafGrafiek
    {
        /// <summary>
        /// Height kept free under the bars for their names.
        /// </summary>
        private const double LabelHoogte = 25;

        /// <summary>
        /// The value of parameter Naam in Resultaten, 0 when it is missing or empty.
        /// </summary>
        public static double Waarde(IEnumerable<ResultaatParameter> Resultaten, string Naam)
        {
            ResultaatParameter Parameter = Resultaten?.Where(p => p.Naam.Equals(Naam)).FirstOrDefault();
            return Parameter?.Double ?? 0;
        }

        /// <summary>
        /// The values that a bar shows: the totals for the series (result 0) or when there is no
        /// time course, else those of the chosen moment.
        /// </summary>
        public static IEnumerable<ResultaatParameter> Waarden(IEnumerable<ResultaatParameter> Resultaten, IList<Resultaat> TijdVerloop, int ResultaatNummer, int Tijdstip)
        {
            return ResultaatNummer.Equals(0) || TijdVerloop.Count.Equals(0) ? Resultaten : TijdVerloop[Moment(Tijdstip, TijdVerloop.Count)].Resultaten;
        }

        public static string Omschrijving(IEnumerable<ResultaatParameter> Resultaten)
        {
            return Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault()?.String;
        }

        /// <summary>
        /// The height of a stacked bar: the sum of its positive parts.
        /// </summary>
        public static double Som(IEnumerable<Tuple<GrafiekParameter, double>> Staaf)
        {
            return Staaf.Where(Deel => Deel.Item2 > 0).Sum(Deel => Deel.Item2);
        }

        /// <summary>
        /// The moment that the charts show: the chosen Tijdstip, or the last moment when none is
        /// chosen (-1) or the chosen one lies past the end.
        /// </summary>
        public static int Moment(int Tijdstip, int Aantal)
        {
            return (Tijdstip < 0 || Tijdstip >= Aantal) ? Aantal - 1 : Tijdstip;
        }

        /// <summary>
        /// The time course of the selected facility group, or else of the selected facility, of
        /// result ResultaatNummer; null when neither is selected.
        /// </summary>
        public static IList<Resultaat> GekozenVerloop(ViewModel ViewModel, int ResultaatNummer)
        {
            Resultaten Resultaat = ViewModel.Input.ResultatenCollectie[ResultaatNummer];
            int VoorzieningGroepIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie;
            int VoorzieningIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie;

            if (VoorzieningGroepIndex >= 0 && VoorzieningGroepIndex < Resultaat.VoorzieningGroepen.Count)
            {
                return Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].TijdVerloop;
            }
            if (VoorzieningIndex >= 0 && VoorzieningIndex < Resultaat.Voorzieningen.Count)
            {
                return Resultaat.Voorzieningen[VoorzieningIndex].TijdVerloop;
            }
            return null;
        }

        /// <summary>
        /// The amount of parameter Naam per moment: the time course holds running totals, so each
        /// moment gets its difference with the moment before.
        /// </summary>
        public static double[] PerMoment(IList<Resultaat> TijdVerloop, string Naam)
        {
            double[] Stappen = new double[TijdVerloop.Count];
            double Vorige = 0;

            for (int i = 0; i < TijdVerloop.Count; i++)
            {
                double Huidige = Waarde(TijdVerloop[i].Resultaten, Naam);
                Stappen[i] = Huidige - Vorige;
                Vorige = Huidige;
            }

            return Stappen;
        }

        /// <summary>
        /// Draws one stacked bar per entry of Staven, each part in the colour of its parameter and
        /// scaled so that Maximum fills the canvas height above the names. Only positive values
        /// are drawn.
        /// </summary>
        public static void Staven(Canvas Grafiek, IList<string> Namen, IList<List<Tuple<GrafiekParameter, double>>> Staven, double Maximum, string Eenheid)
        {
            double Breedte = Grafiek.ActualWidth;
            double Hoogte = Grafiek.ActualHeight - LabelHoogte;

            if (Staven.Count.Equals(0) || Maximum <= 0 || Hoogte <= 0)
            {
                Leeg(Grafiek, "geen resultaten beschikbaar");
                return;
            }

            double Vak = Breedte / Staven.Count;

            for (int i = 0; i < Staven.Count; i++)
            {
                double Onder = 0;

                foreach (var Deel in Staven[i].Where(Onderdeel => Onderdeel.Item2 > 0))
                {
                    double DeelHoogte = Deel.Item2 / Maximum * Hoogte;

                    Rectangle Balk = new Rectangle
                    {
                        Width = Vak * 0.6,
                        Height = DeelHoogte,
                        Fill = Deel.Item1.Kleur,
                        ToolTip = Deel.Item1.Omschrijving + ": " + Math.Round(Deel.Item2, 2, MidpointRounding.AwayFromZero).ToString() + " " + Eenheid
                    };

                    Canvas.SetLeft(Balk, i * Vak + Vak * 0.2);
                    Canvas.SetBottom(Balk, LabelHoogte + Onder);
                    Grafiek.Children.Add(Balk);

                    Onder += DeelHoogte;
                }

                Label Naam = new Label
                {
                    Content = Namen[i],
                    Width = Vak,
                    Height = LabelHoogte,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    Padding = new Thickness(0)
                };

                Canvas.SetLeft(Naam, i * Vak);
                Canvas.SetBottom(Naam, 0);
                Grafiek.Children.Add(Naam);
            }
        }

        /// <summary>
        /// Draws one line per parameter over the moments of Reeksen, all on one scale: the largest
        /// absolute value reaches the top or the bottom of the canvas, and zero lies in the middle
        /// when values below zero occur.
        /// </summary>
        public static void Verloop(Canvas Grafiek, IList<Tuple<GrafiekParameter, double[]>> Reeksen)
        {
            double Breedte = Grafiek.ActualWidth;
            double Hoogte = Grafiek.ActualHeight;
            double Maximum = Reeksen.SelectMany(r => r.Item2).Select(Math.Abs).DefaultIfEmpty(0).Max();

            if (Maximum <= 0)
            {
                Leeg(Grafiek, "geen resultaten beschikbaar");
                return;
            }

            bool Negatief = Reeksen.Any(r => r.Item2.Any(w => w < 0));
            double Nul = Negatief ? Hoogte / 2 : Hoogte;
            double Schaal = (Negatief ? Hoogte / 2 : Hoogte - 5) / Maximum;

            foreach (var Reeks in Reeksen.Where(r => r.Item2.Any(w => !w.Equals(0))))
            {
                PointCollection Punten = new PointCollection();

                for (int i = 0; i < Reeks.Item2.Length; i++)
                {
                    Punten.Add(new Point(i / (double)Math.Max(Reeks.Item2.Length - 1, 1) * Breedte, Nul - Reeks.Item2[i] * Schaal));
                }

                Grafiek.Children.Add(new Polyline
                {
                    Points = Punten,
                    Stroke = Reeks.Item1.Kleur,
                    StrokeThickness = 1.5,
                    ToolTip = Reeks.Item1.Omschrijving
                });
            }
        }

        /// <summary>
        /// Covers the moments after Tijdstip with a white veil, as the time charts do. Earlier
        /// veils on the canvas are removed first.
        /// </summary>
        public static void Masker(Canvas Grafiek, int Tijdstip, int Aantal)
        {
            foreach (UIElement Element in Grafiek.Children.OfType<Rectangle>().Where(r => "Masker".Equals(r.Tag)).ToList())
            {
                Grafiek.Children.Remove(Element);
            }

            if (Aantal < 2 || Grafiek.ActualWidth <= 0 || Grafiek.ActualHeight <= 0)
            {
                return;
            }

            int Moment = StaafGrafiek.Moment(Tijdstip, Aantal);

            Rectangle Sluier = new Rectangle
            {
                Tag = "Masker",
                Height = Grafiek.ActualHeight,
                Width = ((Aantal - 1 - Moment) / (double)(Aantal - 1)) * Grafiek.ActualWidth + 1,
                Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#C8FFFFFF")
            };

            Canvas.SetLeft(Sluier, Moment / (double)(Aantal - 1) * Grafiek.ActualWidth);
            Canvas.SetTop(Sluier, 0);
            Panel.SetZIndex(Sluier, 98);
            Grafiek.Children.Add(Sluier);
        }

        public static void Leeg(Canvas Grafiek, string Tekst)
        {
            Grafiek.Children.Add(new Label
            {
                Content = Tekst,
                Width = Grafiek.ActualWidth,
                Height = Grafiek.ActualHeight,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                FontStyle = FontStyles.Italic
            });
        }
    }
}
