/*
 * Draws time-series area charts for one simulation result onto one of two canvases chosen by a tab
 * selection, then lays a translucent mask over the part of the timeline after the selected moment.
 * Tekenen clears the selected canvas and works out a vertical scale. It builds stacked polygons
 * per chart parameter, one series hanging from the top edge and one rising from the bottom, may
 * add duration and volume labels, and ends by calling MaskerTekenen. MaskerTekenen swaps only
 * Rectangle children, so it can be rerun alone when the moment changes. Per-tab flags record what
 * has been drawn, so Updaten redraws only stale parts. The data comes from the view model cached
 * when the control loads, so nothing is drawn before that.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Threading;
using MahApps.Metro.Controls;
using System;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for SysteemGrafiek.xaml
    /// </summary>
    public partial class SysteemGrafiek : UserControl, INotifyPropertyChanged, IComponentConnector
    {
        // voeg dependency properties hieronder toe:
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(SysteemGrafiek), new PropertyMetadata(0));

        /// <summary>
        /// Builds the visual tree only at run time, so a designer can show the control without its
        /// named canvases existing.
        /// </summary>
        public SysteemGrafiek()
        {
            // In design mode the constructor returns before InitializeComponent, so
            // GrafiekControl, TotaalGrafiek and BergingGrafiek stay null there; every drawing
            // method would then fail on its first access.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            else
            {
                InitializeComponent();
            }
        }

        /// <summary>
        /// Index into ResultatenCollectie of the result this instance shows. The drawing methods do
        /// nothing unless it matches the globally selected result number and is not -1.
        /// </summary>
        public int ResultaatNummer
        {
            get { return (int)GetValue(ResultaatNummerProperty); }
            set
            {
                // WPF bindings and styles call SetValue directly and skip this wrapper, so the
                // PropertyChanged event below fires only when the property is assigned from code.
                SetValue(ResultaatNummerProperty, value);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ResultaatNummer"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Cached from DataContext in GrafiekLoaded. Until then it is null, and both drawing
        /// methods return without doing anything.
        /// </summary>
        private ViewModel ViewModel;
        private MainWindow MainWindow;

        /// <summary>
        /// Runs when the control is loaded. It caches the DataContext as the view model and the
        /// hosting window, so a DataContext of another type leaves ViewModel null and disables
        /// drawing.
        /// </summary>
        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = DataContext as ViewModel;
            MainWindow = (Window.GetWindow(this)) as MainWindow;
        }

        /// <summary>
        /// Redraws on every size change because all point coordinates are computed from the canvas
        /// ActualWidth and ActualHeight at drawing time.
        /// </summary>
        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            Tekenen();
        }

        /// <summary>
        /// One flag per tab, index 0 for TotaalGrafiek and 1 for BergingGrafiek. Tekenen sets a
        /// flag to true once it draws that canvas at a non-zero size, and Updaten skips the redraw
        /// while it stays true.
        /// </summary>
        public List<bool> UpToDate = new List<bool>() { false, false };
        /// <summary>
        /// Same per-tab indexing as UpToDate, but for the mask overlay. MaskerTekenen sets it after
        /// placing or clearing the mask on a sized canvas.
        /// </summary>
        public List<bool> MaskerUpToDate = new List<bool>() { false, false };

        /// <summary>
        /// Brings the selected tab up to date. It calls Tekenen and MaskerTekenen only for the
        /// parts whose flag is false, and does nothing while no tab is selected (SelectedIndex -1).
        /// </summary>
        public void Updaten()
        {
            if (!GrafiekControl.SelectedIndex.Equals(-1))
            {
                if (!UpToDate[GrafiekControl.SelectedIndex])
                {
                    Tekenen();
                }
                // Checked after the redraw on purpose. Tekenen already calls MaskerTekenen, so
                // after a full redraw this flag is normally true and the mask is not drawn twice.
                if (!MaskerUpToDate[GrafiekControl.SelectedIndex])
                {
                    MaskerTekenen();
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole chart for the selected tab. Point coordinates depend on maxWaarde, so
        /// the scale is computed first, then the polygons, then the optional labels and finally the
        /// mask.
        /// </summary>
        public void Tekenen()
        {
            try
            {
                if (ViewModel != null)
                {
                    // Only the instance whose ResultaatNummer equals the selected result draws.
                    // Other instances sharing the same view model leave their canvases as they
                    // are.
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && !ResultaatNummer.Equals(-1))
                    {
                        List<Canvas> Grafieken = new List<Canvas>() { TotaalGrafiek, BergingGrafiek };

                        // The list order must match the tab order of GrafiekControl, since the
                        // selected index picks the canvas. Index 0 shows all parameters and index
                        // 1 only storage ones.
                        Canvas Grafiek = Grafieken[GrafiekControl.SelectedIndex];

                        // actualWidth
                        double ActualWidth = Grafiek.ActualWidth;

                        // actualHeight
                        double ActualHeight = Grafiek.ActualHeight;

                        // Clears before the size check, so a canvas that currently has zero width
                        // or height ends up empty. Its UpToDate flag then stays false and the next
                        // Updaten draws it again.
                        Grafiek.Children.Clear();

                        if (ActualWidth > 0 && ActualHeight > 0)
                        {
                            UpToDate[GrafiekControl.SelectedIndex] = true;

                            int VoorzieningGroepSelectie = ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie;
                            int VoorzieningSelectie = ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie;

                            // Vertical scale: a value equal to maxWaarde reaches ActualHeight - 5
                            // pixels from the baseline of its series.
                            double maxWaarde = 0;
                            string ReferentieParameter = "Inl.nsl";

                            // A null Voorzieningen list draws nothing. An empty list shows the
                            // "geen resultaten beschikbaar" label instead.
                            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen != null)
                            {
                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0)
                                {
                                    // Total volume is the final time step's "Inl.nsl" value plus
                                    // the absolute "Bal.dif" value. For example 120 and -3.5 give
                                    // 123.5. The volume label shows this number, and the total tab
                                    // uses it as its scale.
                                    double overweldigingVolume = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ReferentieParameter)).FirstOrDefault().Double.Value
                                                                + Math.Abs(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Bal.dif")).FirstOrDefault().Double.Value);

                                    // OverzichtAs chooses how the scale is set: 0 scales to this
                                    // result alone, 1 scales to the largest value over all results
                                    // so that charts of different results can be compared. The
                                    // parent GroupBox is tinted with a fixed colour for each mode.
                                    switch (ViewModel.Static.GrafiekInstellingen.OverzichtAs)
                                    {
                                        case 0:
                                            if (Parent is GroupBox)
                                            {
                                                (Parent as GroupBox).Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CC60A917"));
                                                (Parent as GroupBox).BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CC60A917"));
                                            }

                                            // On the storage tab the scale is the peak, over all
                                            // time steps, of the storage parameters summed across
                                            // all provisions. For example, step totals 4, 9 and 7
                                            // give maxWaarde 9.
                                            if (GrafiekControl.SelectedIndex.Equals(1))
                                            {
                                                // Indexes each provision's TijdVerloop with the Som
                                                // step index, so every provision must have at least
                                                // as many time steps as Som.
                                                for (int i = 0; i < ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.Count; i++)
                                                {
                                                    double bergingVolume = 0;

                                                    foreach (VoorzieningResultaat Voorziening in ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen)
                                                    {
                                                        foreach (GrafiekParameter GrafiekParameter in ViewModel.Static.TijdGrafiekParameters)
                                                        {
                                                            if (GrafiekParameter.Berging)
                                                            {
                                                                bergingVolume += Voorziening.TijdVerloop[i].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                                            }
                                                        }
                                                    }

                                                    if (bergingVolume > maxWaarde)
                                                    {
                                                        maxWaarde = bergingVolume;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // On the total tab the scale is the total volume, so
                                                // the combined stacked areas fill the chart height
                                                // when they sum to it.
                                                maxWaarde = overweldigingVolume;
                                            }
                                            break;
                                        case 1:
                                            if (Parent is GroupBox)
                                            {
                                                (Parent as GroupBox).Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CCE51400"));
                                                (Parent as GroupBox).BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CCE51400"));
                                            }

                                            // Every result except those with Code "n" takes part
                                            // in the shared scale. Each one gets the same
                                            // peak-storage or total-volume figure as mode 0, and
                                            // maxWaarde keeps the largest.
                                            foreach (Resultaten Resultaat in ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.Code.Equals("n").Equals(false)))
                                            {
                                                // Results without a Som list are skipped rather than
                                                // treated as zero volume.
                                                if(Resultaat.Som != null)
                                                {
                                                    double OverweldigingVolume = 0;

                                                    if (GrafiekControl.SelectedIndex.Equals(1))
                                                    {
                                                        for (int i = 0; i < Resultaat.Som.Count; i++)
                                                        {
                                                            double bergingVolume = 0;

                                                            foreach (VoorzieningResultaat Voorziening in Resultaat.Voorzieningen)
                                                            {
                                                                foreach (GrafiekParameter GrafiekParameter in ViewModel.Static.TijdGrafiekParameters)
                                                                {
                                                                    if (GrafiekParameter.Berging)
                                                                    {
                                                                        bergingVolume += Voorziening.TijdVerloop[i].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                                                    }
                                                                }
                                                            }

                                                            if (bergingVolume > OverweldigingVolume)
                                                            {
                                                                OverweldigingVolume = bergingVolume;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        OverweldigingVolume = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ReferentieParameter)).FirstOrDefault().Double.Value
                                                                + Math.Abs(Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Bal.dif")).FirstOrDefault().Double.Value);
                                                    }

                                                    if (OverweldigingVolume > maxWaarde)
                                                    {
                                                        maxWaarde = OverweldigingVolume;
                                                    }
                                                }
                                            }
                                            break;
                                    }

                                    // The number of time steps comes from Som, while the curves
                                    // below read OpenbaarSom and ParticulierSom at the same
                                    // indices, so both must have at least this many entries.
                                    int tijdsduur = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.Count;

                                    // Running totals per time step. Each parameter adds its value
                                    // on top of the previous parameters' values, so each polygon's
                                    // outline is a cumulative sum and the areas stack.
                                    double[] Poldercurve = new double[tijdsduur];
                                    double[] Inlaatcurve = new double[tijdsduur];

                                    for (int i = 0; i < tijdsduur; i++)
                                    {
                                        Poldercurve[i] = 0;
                                        Inlaatcurve[i] = 0;
                                    }

                                    // Parameters are processed in list order. Their running totals
                                    // and z-index rules together make each band visible: with A =
                                    // 2 and B = 3 at a step, A's polygon reaches 2 and B's reaches
                                    // 5, and A, having the higher z-index, covers B's lower part.
                                    foreach (GrafiekParameter GrafiekParameter in ViewModel.Static.TijdGrafiekParameters)
                                    {
                                        // The total tab (index 0) draws every parameter, and the
                                        // storage tab draws only those marked Berging. Skipped
                                        // parameters also add nothing to the running totals.
                                        if (Grafieken.IndexOf(Grafiek).Equals(0) || GrafiekParameter.Berging)
                                        {
                                            PointCollection PointsPol = new PointCollection();
                                            PointCollection PointsInl = new PointCollection();

                                            // Set once any time step has a positive value. A
                                            // parameter that is zero throughout adds no polygon,
                                            // though its zeros still pass through the running
                                            // totals.
                                            bool tekenen = false;
                                            bool tekenen2 = false;

                                            double tekenenX = -1;
                                            double tekenenX2 = -1;

                                            // Time step i is placed at x = i / (tijdsduur - 1) *
                                            // ActualWidth. With 61 steps and a width of 600, step
                                            // 30 lands at x = 300 and the last step at the right
                                            // edge.
                                            for (int i = 0; i < tijdsduur; i++)
                                            {
                                                // polder
                                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].OpenbaarSom[i].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value > 0)
                                                {
                                                    tekenen = true;

                                                    if (tekenenX.Equals(-1))
                                                    {
                                                        if (i > 0)
                                                        {
                                                            tekenenX = (i - 1) / (double)(tijdsduur - 1) * ActualWidth;
                                                        }
                                                        else
                                                        {
                                                            tekenenX = (i / (double)(tijdsduur - 1)) * ActualWidth;
                                                        }
                                                    }
                                                }

                                                Poldercurve[i] += ViewModel.Input.ResultatenCollectie[ResultaatNummer].OpenbaarSom[i].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;

                                                // Y is measured downward from the top edge, so the
                                                // polder series hangs from the top of the chart.
                                                PointsPol.Add(new Point((i / (double)(tijdsduur - 1)) * ActualWidth, Poldercurve[i] / maxWaarde * (ActualHeight - 5)));

                                                // inlaat
                                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].ParticulierSom[i].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value > 0)
                                                {
                                                    tekenen2 = true;

                                                    if (tekenenX2.Equals(-1))
                                                    {
                                                        if (i > 0)
                                                        {
                                                            tekenenX2 = (i - 1) / (double)(tijdsduur - 1) * ActualWidth;
                                                        }
                                                        else
                                                        {
                                                            tekenenX2 = (i / (double)(tijdsduur - 1)) * ActualWidth;
                                                        }
                                                    }
                                                }

                                                Inlaatcurve[i] += ViewModel.Input.ResultatenCollectie[ResultaatNummer].ParticulierSom[i].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;

                                                // Y is subtracted from ActualHeight, so the inlaat
                                                // series grows upward from the bottom edge,
                                                // mirroring the polder series.
                                                PointsInl.Add(new Point((i / (double)(tijdsduur - 1)) * ActualWidth, ActualHeight - (Inlaatcurve[i] / maxWaarde * (ActualHeight - 5))));
                                            }

                                            if (tekenen)
                                            {
                                                // Closes the outline along the top edge, from the
                                                // right corner back to the left, so the polygon
                                                // fills the area between the curve and the top of
                                                // the canvas.
                                                PointsPol.Add(new Point(ActualWidth, 0));
                                                PointsPol.Add(new Point(0, 0));

                                                Polygon polygon = new Polygon
                                                {
                                                    ToolTip = GrafiekParameter.Omschrijving,
                                                    Points = PointsPol,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Top,
                                                    Fill = GrafiekParameter.Kleur,
                                                };

                                                // Earlier parameters get higher z-indexes (Count
                                                // minus their position). Because their cumulative
                                                // outlines are lower, they are drawn over the larger
                                                // areas of later parameters.
                                                Panel.SetZIndex(polygon, ViewModel.Static.TijdGrafiekParameters.Count - ViewModel.Static.TijdGrafiekParameters.IndexOf(GrafiekParameter));

                                                Grafiek.Children.Add(polygon);
                                            }

                                            if (tekenen2)
                                            {
                                                // Closes the inlaat outline along the bottom edge so
                                                // it fills between the curve and the bottom of the
                                                // canvas.
                                                PointsInl.Add(new Point(ActualWidth, ActualHeight));
                                                PointsInl.Add(new Point(0, ActualHeight));

                                                Polygon polygon = new Polygon
                                                {
                                                    ToolTip = GrafiekParameter.Omschrijving,
                                                    Points = PointsInl,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Top,
                                                    Fill = GrafiekParameter.Kleur,
                                                };

                                                Panel.SetZIndex(polygon, ViewModel.Static.TijdGrafiekParameters.Count - ViewModel.Static.TijdGrafiekParameters.IndexOf(GrafiekParameter));

                                                Grafiek.Children.Add(polygon);
                                            }
                                        }
                                    }

                                    // The duration and volume labels are added only when the
                                    // control sits in a Grid directly inside a MahApps Flyout.
                                    // Embedded elsewhere it shows the areas without text.
                                    if (Parent is Grid)
                                    {
                                        if ((Parent as Grid).Parent is Flyout)
                                        {
                                            // The duration shows tijdsduur - 1, the number of
                                            // intervals between the first and the last step. For
                                            // example 61 steps give "duur: 60 minuten".
                                            Label labelTijdsduur = new Label
                                            {
                                                Width = 250,
                                                Height = 25,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Bottom,
                                                Content = "duur: " + (tijdsduur - 1).ToString() + " minuten",
                                            };

                                            Canvas.SetLeft(labelTijdsduur, 0);
                                            Canvas.SetTop(labelTijdsduur, 0);
                                            // Z-index 99 keeps the labels above the mask (98) and
                                            // above every polygon, whose z-index is at most the
                                            // parameter count.
                                            Panel.SetZIndex(labelTijdsduur, 99);

                                            // The volume is rounded to two decimals with midpoint
                                            // values rounded away from zero, so 3.125 is shown as
                                            // 3.13 m³.
                                            Label labelVolume = new Label
                                            {
                                                Width = 250,
                                                Height = 25,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Bottom,
                                                Content = "volume: " + Math.Round(overweldigingVolume, 2, MidpointRounding.AwayFromZero).ToString() + " m³",
                                            };

                                            Canvas.SetLeft(labelVolume, 0);
                                            Canvas.SetTop(labelVolume, 25);
                                            Panel.SetZIndex(labelVolume, 99);

                                            Grafiek.Children.Add(labelTijdsduur);
                                            Grafiek.Children.Add(labelVolume);
                                        }
                                    }

                                    // Clearing the canvas also removed the previous mask, so it is
                                    // redrawn here for the current moment. This also sets
                                    // MaskerUpToDate.
                                    MaskerTekenen();
                                }
                                else
                                {
                                    // Sized to the canvas at drawing time with centred content, so
                                    // the message appears in the middle of the chart area.
                                    Label label = new Label
                                    {
                                        Content = "geen resultaten beschikbaar",
                                        Height = Grafiek.ActualHeight,
                                        Width = Grafiek.ActualWidth,
                                        HorizontalContentAlignment = HorizontalAlignment.Center,
                                        VerticalContentAlignment = VerticalAlignment.Center,
                                        FontStyle = FontStyles.Italic
                                    };

                                    Grafiek.Children.Add(label);
                                }
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Places or refreshes the mask without touching the polygons. It can be called on its own
        /// when only the selected moment changes, and uses the same result-number guard as Tekenen.
        /// </summary>
        public void MaskerTekenen()
        {
            try
            {
                if (ViewModel != null)
                {
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && !ResultaatNummer.Equals(-1))
                    {
                        List<Canvas> Grafieken = new List<Canvas>() { TotaalGrafiek, BergingGrafiek };

                        Canvas Grafiek = Grafieken[GrafiekControl.SelectedIndex];

                        // actualWidth
                        double ActualWidth = Grafiek.ActualWidth;

                        // actualHeight
                        double ActualHeight = Grafiek.ActualHeight;

                        // Rectangles are gathered into a separate list first, because removing
                        // children from Grafiek.Children while enumerating it would throw. Only
                        // the mask is a Rectangle here, so polygons and labels survive.
                        List<UIElement> Elementen = new List<UIElement>();

                        foreach (UIElement Element in Grafiek.Children)
                        {
                            if (Element.GetType().Equals(typeof(System.Windows.Shapes.Rectangle)))
                            {
                                Elementen.Add(Element);
                            }
                        }

                        // Removal runs before the size check, so an old mask is cleared even when
                        // the canvas currently has no size.
                        foreach (UIElement Element in Elementen)
                        {
                            Grafiek.Children.Remove(Element);
                        }

                        // MaskerUpToDate stays false while the canvas has no size, so a later
                        // Updaten tries again.
                        if (ActualWidth > 0 && ActualHeight > 0)
                        {
                            MaskerUpToDate[GrafiekControl.SelectedIndex] = true;

                            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen != null)
                            {
                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0)
                                {
                                    // Result 0 never gets a mask; only results with a number above
                                    // zero show the moment overlay.
                                    if (ResultaatNummer > 0)
                                    {
                                        // The step count comes from the first provision's
                                        // TijdVerloop rather than from Som, so x positions match
                                        // the chart only when both have the same length.
                                        int TijdsDuur = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.FirstOrDefault().TijdVerloop.Count;

                                        // Covers from the selected moment to the right edge, plus
                                        // one pixel. With 61 steps, Tijdstip 15 and width 600:
                                        // left = 15 / 60 * 600 = 150 and width = 45 / 60 * 600 + 1
                                        // = 451.
                                        System.Windows.Shapes.Rectangle Masker = new System.Windows.Shapes.Rectangle
                                        {
                                            Height = ActualHeight,
                                            Width = ((((TijdsDuur - 1) - ViewModel.Input.ResultaatInstellingen.Tijdstip) / (double)(TijdsDuur - 1)) * ActualWidth) + 1,
                                            Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#C8FFFFFF")),
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Bottom,
                                        };

                                        Canvas.SetLeft(Masker, (ViewModel.Input.ResultaatInstellingen.Tijdstip / (double)(TijdsDuur - 1)) * ActualWidth);

                                        // Z-index 98 puts the mask above every polygon but below
                                        // the labels (99), so the text stays readable over the
                                        // masked part.
                                        Panel.SetZIndex(Masker, 98);

                                        Grafiek.Children.Add(Masker);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Runs when the tab selection changes and redraws the newly shown canvas if its flags say
        /// it is stale.
        /// </summary>
        private void GrafiekSelecteren(object sender, SelectionChangedEventArgs e)
        {
            // Deferred at ContextIdle priority so that it runs after layout has handled the
            // selection change. The newly shown canvas then has its real ActualWidth and
            // ActualHeight, which would otherwise still be zero, and nothing would be drawn.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                Updaten();
            }), DispatcherPriority.ContextIdle, null);
        }
    }
}
