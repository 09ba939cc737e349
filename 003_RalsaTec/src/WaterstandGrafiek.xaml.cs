/*
 * Draws a water-level chart for one simulation result on a WPF canvas and overlays details for a
 * chosen moment. Tekenen rebuilds the whole chart. It converts the stored volume series of the
 * "element" facility and of its lower layer into levels through each facility's volume-to-level
 * table. It then plots gauge readings, hour lines, pipe levels and a legend, and finally calls
 * MaskerTekenen. MaskerTekenen redraws only the time marker and three info panels for the
 * ViewModel's current Tijdstip, after removing its previous ones by name. HoverPoint recomputes
 * the same levels for the sample under the mouse and stores tooltip panels in the ViewModel, where
 * the drawn lines pick them up through bindings. All of this needs the ViewModel taken from
 * DataContext at load time, and series are drawn only when this control's ResultaatNummer matches
 * the ViewModel's selected result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    public partial class WaterstandGrafiek : UserControl
    {
        /// <summary>
        /// Registered with a default of 0. Tekenen and MaskerTekenen draw series only when the
        /// value equals the ViewModel's selected result number and is above 0, so a control left at
        /// 0 shows an empty canvas and -1 never draws.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(WaterstandGrafiek), new PropertyMetadata(0));

        /// <summary>
        /// Set from DataContext in GrafiekLoaded. While it is null, Tekenen, MaskerTekenen and
        /// HoverPoint return without doing anything.
        /// </summary>
        private ViewModel ViewModel;
        /// <summary>
        /// Used as Owner of the gauge selection window; stays null if the hosting window is not a
        /// MainWindow.
        /// </summary>
        private MainWindow MainWindow;
        private MeetpuntenSelecteren MeetpuntLegenda;
        /// <summary>
        /// Read by Updaten: when false, the next Updaten call runs Tekenen. Tekenen sets it back to
        /// true as soon as it passes the result-number check, before any drawing, so a later
        /// failure still leaves it true.
        /// </summary>
        public bool UpToDate = true;
        /// <summary>
        /// Same role for MaskerTekenen, which also resets it right after its result-number check.
        /// </summary>
        public bool MaskerUpToDate = true;
        /// <summary>
        /// Guards against opening a second selection window; the window's Closed handler clears it
        /// again.
        /// </summary>
        private bool MeetpuntLegendaOpen = false;

        private StackPanel _infiltratieTooltip = new StackPanel() { Orientation = Orientation.Vertical };
        private StackPanel _cunetTooltip = new StackPanel() { Orientation = Orientation.Vertical };

        public WaterstandGrafiek()
        {
            // In the designer the constructor returns before InitializeComponent, so the named
            // elements used below (Grafiek, Grid, ScrollViewer) are never created there.
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }
            InitializeComponent();
        }

        #region PublicProperties
        public int ResultaatNummer
        {
            // Reads straight from the dependency property, so values set by bindings or styles are
            // seen here even though they never pass through the setter below.
            get { return (int)GetValue(ResultaatNummerProperty); }
            // PropertyChanged is raised only when this CLR setter is used; WPF bindings call
            // SetValue directly and skip it.
            set { SetValue(ResultaatNummerProperty, value); if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("ResultaatNummer")); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// DataContext must be a ViewModel at load time, or the drawing methods do nothing.
        /// </summary>
        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            // The as-casts give null on a wrong type instead of throwing, and every drawing method
            // checks ViewModel for null before doing anything.
            ViewModel = DataContext as ViewModel;
            MainWindow = Window.GetWindow(this) as MainWindow;
        }

        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            // Any size change rebuilds the entire chart, because every coordinate is computed from
            // the current ScrollViewer and canvas sizes.
            Tekenen();
        }

        public void Updaten()
        {
            // Each flag triggers its own redraw. A Tekenen run that reaches the element series
            // already calls MaskerTekenen itself, so with both flags false the overlay can be
            // drawn twice in one call.
            if (!UpToDate)
            {
                Tekenen();
            }

            if (!MaskerUpToDate)
            {
                MaskerTekenen();
            }
        }

        public void Tekenen()
        {
            // Any NullReferenceException or ArgumentException in the body, such as a missing named
            // parameter, ends the drawing silently through the catches at the end. Whatever was
            // already added to the canvas stays there.
            try
            {
                if (ViewModel != null)
                {
                    // Only the control whose ResultaatNummer equals the ViewModel's selected
                    // result redraws; with -1 nothing is drawn and the canvas keeps its old
                    // content.
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && !ResultaatNummer.Equals(-1))
                    {
                        UpToDate = true;
                        Canvas Grafiek = this.Grafiek;
                        // Clears every child, including the TijdLijn marker added by
                        // MaskerTekenen; the marker comes back when MaskerTekenen is called later
                        // in this pass.
                        Grafiek.Children.Clear();

                        // Deze vars worden later gebruikt om de grafiek te tekenen
                        double ActualGraphWidth = ScrollViewer.ActualWidth;
                        // 58 units are left out of the scaling height, and every series line is
                        // later placed with Canvas.SetTop 58. Level lines therefore run from 58
                        // down to the bottom edge of the visible area.
                        double ActualGraphHeight = ScrollViewer.ActualHeight - 58;

                        // Nothing is drawn while the control has no layout size yet, for example
                        // before the first layout pass.
                        if (ActualGraphWidth > 0 && ActualGraphHeight > 0)
                        {
                            #region Duur
                            // Haal de duur op uit de viewmodel
                            int Duur; DateTime DatumBegin = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin; int.TryParse(ViewModel.Static.Instellingen.ActieveSimulatie.Duur, out Duur);

                            // Duur is parsed as a whole number (0 when the text does not parse)
                            // and is used as a count of minutes for the gauge window. When it
                            // exceeds the visible width the canvas becomes Duur units wide and the
                            // ScrollViewer scrolls. For example, Duur 1440 in an 800-wide view
                            // gives a 1440-wide canvas, while Duur 600 keeps it 800 wide.
                            if (Duur > ScrollViewer.ActualWidth)
                            {
                                Grafiek.Width = Duur;
                                ActualGraphWidth = Duur;
                            }
                            else
                            {
                                Grafiek.Width = ScrollViewer.ActualWidth;
                                ActualGraphWidth = ScrollViewer.ActualWidth;
                            }
                            #endregion

                            // testen of er een actieve simulatie resultaten is
                            ObservableCollection<VoorzieningResultaat> Voorzieningen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
                            // A result without a facility list draws nothing; an empty list draws
                            // the "geen resultaten beschikbaar" label instead.
                            if (Voorzieningen != null)
                            {
                                if (Voorzieningen.Count > 0)
                                {

                                    // With ResultaatNummer 0 the canvas stays empty after the
                                    // Clear above, and no legend is rebuilt.
                                    if (ResultaatNummer > 0)
                                    {
                                        // Zoek de voorziening op
                                        Voorziening InfiltratieVoorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals("element")).FirstOrDefault();

                                        #region Lengendes
                                        // Maak een grid aan zodat de legenda op de juiste plek getekend kan worden
                                        Grid LegendaGrid = new Grid() { Name = "LegendaGrid" };
                                        // One star row and two equal star columns: column 0 holds
                                        // the element's legend entry and column 1 the lower
                                        // layer's.
                                        LegendaGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                                        LegendaGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                        LegendaGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                                        // The legend sits in row 1, column 0 of the control's Grid
                                        // and is widened to three columns once it is filled.
                                        Grid.SetRow(LegendaGrid, 1);
                                        Grid.SetColumn(LegendaGrid, 0);

                                        // Maak een punten-verzameling waarmee
                                        // de legendalijntjes getekend kunnen worden.
                                        PointCollection LegendaQLijntjePoints = new PointCollection();

                                        // Both legend polylines share this 25-unit horizontal
                                        // segment. It is only a sample stroke and carries no data.
                                        LegendaQLijntjePoints.Add(new Point() { X = 0, Y = 0 });
                                        LegendaQLijntjePoints.Add(new Point() { X = 25, Y = 0 });
                                        #endregion

                                        // Without a facility whose Omschrijving is exactly
                                        // "element", no levels, pipe lines, series or gauge lines
                                        // are drawn. Only the legend background is rebuilt.
                                        if (InfiltratieVoorziening != null)
                                        {
                                            #region LengendeInfiltratievoorziening
                                            // Maak een nieuwe stackpanel zodat de label en het lijntje samen getekend worden
                                            StackPanel LegendaInfiltratieStackPanel;

                                            LegendaInfiltratieStackPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };

                                            // The stroke colour matches the element's series line
                                            // further down, which lets the legend entry identify
                                            // that line.
                                            Polyline LegendaInfiltratieQLijntje = new Polyline() { Margin = new Thickness(0, 5, 0, 0), VerticalAlignment = VerticalAlignment.Center, Points = LegendaQLijntjePoints, StrokeThickness = 2, Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092") };
                                            // Aliased edges keep thin lines sharp instead of
                                            // smoothed; every polyline in this control gets the
                                            // same setting.
                                            RenderOptions.SetEdgeMode(LegendaInfiltratieQLijntje, EdgeMode.Aliased);
                                            Label LegendaInfiltratieLabel = new Label() { Content = InfiltratieVoorziening.Omschrijving, VerticalAlignment = VerticalAlignment.Center };

                                            LegendaInfiltratieStackPanel.Children.Add(LegendaInfiltratieQLijntje);
                                            LegendaInfiltratieStackPanel.Children.Add(LegendaInfiltratieLabel);

                                            Grid.SetRow(LegendaInfiltratieStackPanel, 0);
                                            Grid.SetColumn(LegendaInfiltratieStackPanel, 0);
                                            LegendaGrid.Children.Add(LegendaInfiltratieStackPanel);
                                            #endregion

                                            #region Maakveld
                                            // Begin met het maken van het maakveld
                                            double Niveau = 0;
                                            double BodemNiveau = 0;
                                            double MaaiveldNiveau = 0;
                                            double ElementHoogte = 0;
                                            // Porosities default to 1, so volumes are used
                                            // unchanged when no elm_por parameter exists. If
                                            // elm_por exists but does not parse, TryParse sets the
                                            // porosity to 0.
                                            double InfiltratiePorositeit = 1;
                                            double CunetPorositeit = 1;

                                            // Parameters are looked up by Naam, and if several
                                            // share a name the first wins. The lookup is repeated
                                            // for the read, so the null check and the parse see
                                            // the same item.
                                            if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InfiltratiePorositeit);
                                            }

                                            // elm_pos chooses the layout. With 0, ground level,
                                            // pipe bottoms and bottom level come from per-manhole
                                            // parameters (pt1, pt2, ...). With any other value,
                                            // single mvd_niv and bod_niv levels and an element
                                            // length are used.
                                            int elm_pos = 0;
                                            if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault() != null)
                                            {
                                                elm_pos = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault().Int.Value;
                                            }
                                            // vorm chooses which parameter gives the element
                                            // height in the manhole layout: 0 reads elm_hoo, any
                                            // other value reads elm_dia.
                                            int vorm = 0;
                                            if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault() != null)
                                            {
                                                vorm = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value;
                                            }
                                            if (elm_pos.Equals(0))
                                            {
                                                // MaaiveldNiveau ends up as the lowest ground level
                                                // among pt1_mvd to ptN_mvd; for example, 1.20, 0.95
                                                // and 1.10 give 0.95. The first pass always takes
                                                // its value, so the starting 0 cannot win. A missing
                                                // ptN_mvd throws NullReferenceException, which ends
                                                // the drawing.
                                                for (int i = 0; i < InfiltratieVoorziening.Onderdeel.Putten; i++)
                                                {
                                                    double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_mvd")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);
                                                    if (Niveau < MaaiveldNiveau || i.Equals(0))
                                                    {
                                                        MaaiveldNiveau = Niveau;
                                                    }

                                                    // The height parameter does not depend on i, so each
                                                    // pass reads the same value. With zero manholes
                                                    // ElementHoogte stays 0.
                                                    if (vorm.Equals(0))
                                                    {
                                                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ElementHoogte);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ElementHoogte);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // In the single-level layout ground level comes from
                                                // mvd_niv, which must exist. The element length,
                                                // when present, takes the place of the height.
                                                double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                                if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ElementHoogte);
                                                }
                                            }

                                            // The lower layer is the facility whose
                                            // Onderdeel.TopLaag equals the element's Omschrijving.
                                            // If there is none, BodemNiveau stays 0 and
                                            // CunetPorositeit stays 1.
                                            Voorziening OnderLaag = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();

                                            // Results are matched to facilities by the string in
                                            // Resultaten[2] equalling the facility's Omschrijving,
                                            // not by position in the list.
                                            VoorzieningResultaat InfiltratieVoorzieningResultaat = Voorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();
                                            // The ternary keeps the predicate from reading
                                            // Omschrijving of a null lower layer.
                                            VoorzieningResultaat OnderLaagResultaat = OnderLaag == null ? null : Voorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(OnderLaag.Omschrijving)).FirstOrDefault();

                                            if (OnderLaag != null)
                                            {
                                                // The lower layer's own elm_por gives
                                                // CunetPorositeit, which is used only for the lower
                                                // layer's series.
                                                if (OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out CunetPorositeit);
                                                }
                                                // Maak een nieuwe stackpanel zodat de label en het lijntje samen getekend worden
                                                StackPanel LegendaOnderStackPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                                                // Same sample segment as the element's entry, drawn
                                                // in the lower layer's series colour.
                                                Polyline LegendaOnderQLijntje = new Polyline() { Margin = new Thickness(0, 5, 0, 0), VerticalAlignment = VerticalAlignment.Center, Points = LegendaQLijntjePoints, StrokeThickness = 2, Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#A94D0F") };
                                                RenderOptions.SetEdgeMode(LegendaOnderQLijntje, EdgeMode.Aliased);
                                                Label LegendaOnderLabel = new Label() { Content = OnderLaag.Omschrijving, VerticalAlignment = VerticalAlignment.Center };

                                                LegendaOnderStackPanel.Children.Add(LegendaOnderQLijntje);
                                                LegendaOnderStackPanel.Children.Add(LegendaOnderLabel);

                                                Grid.SetRow(LegendaOnderStackPanel, 0);
                                                Grid.SetColumn(LegendaOnderStackPanel, 1);
                                                LegendaGrid.Children.Add(LegendaOnderStackPanel);

                                                // The layout switch uses the element's elm_pos, not
                                                // a parameter of the lower layer. In the manhole
                                                // layout BodemNiveau is the minimum of pt1_niv to
                                                // ptN_niv over the lower layer's manholes; otherwise
                                                // it comes from bod_niv.
                                                if (elm_pos.Equals(0))
                                                {
                                                    for (int i = 0; i < OnderLaag.Onderdeel.Putten; i++)
                                                    {
                                                        double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);
                                                        if (Niveau < BodemNiveau || i.Equals(0))
                                                        {
                                                            BodemNiveau = Niveau;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BodemNiveau);
                                                }
                                            }

                                            double Volume = 0;
                                            double Waterstand = 0;
                                            double HoogteRelatieScale = 0;
                                            // GrafiekBereik is the vertical span of the chart:
                                            // ground level at the top and BodemNiveau at the
                                            // bottom. With ground 1.0 and bottom -1.5 the span is
                                            // 2.5, and a level L is drawn at y = (1 - (L + 1.5) /
                                            // 2.5) * height. Level 1.0 then sits at the top and
                                            // -1.5 at the bottom.
                                            double GrafiekBereik = MaaiveldNiveau - BodemNiveau;
                                            // LaagsteNiveau starts at ground level and is lowered
                                            // to the deepest pipe bottom or to BodemNiveau. Gauge
                                            // readings at positions below 2 are plotted only above
                                            // it.
                                            double LaagsteNiveau = MaaiveldNiveau;

                                            // Teken de buisniveaus
                                            if (elm_pos.Equals(0))
                                            {
                                                double Put;
                                                for (int i = 0; i < InfiltratieVoorziening.Onderdeel.Putten; i++)
                                                {
                                                    double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_bob")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Put);
                                                    // Tracks the deepest pipe bottom, starting from
                                                    // ground level.
                                                    if (Put < LaagsteNiveau)
                                                    {
                                                        LaagsteNiveau = Put;
                                                    }

                                                    Polyline BobLijn = new Polyline()
                                                    {
                                                        Points = new PointCollection()
                                                        {
                                                            new Point() { X = 0, Y = (1 - (Put - BodemNiveau) / GrafiekBereik) * ActualGraphHeight },
                                                            new Point() { X = ActualGraphWidth, Y = (1 - (Put - BodemNiveau) / GrafiekBereik) * ActualGraphHeight }
                                                        },
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        StrokeThickness = 1,
                                                        Stroke = Brushes.Black,
                                                        StrokeDashArray = { 2, 2 }
                                                    };
                                                    RenderOptions.SetEdgeMode(BobLijn, EdgeMode.Aliased);
                                                    // Offset 58 down like every series line, matching
                                                    // the reduced scaling height.
                                                    Canvas.SetTop(BobLijn, 58);
                                                    Canvas.SetLeft(BobLijn, 0);
                                                    Grafiek.Children.Add(BobLijn);

                                                    Polyline BovenkantBuisLijn = new Polyline()
                                                    {
                                                        Points = new PointCollection()
                                                        {
                                                            new Point() { X = 0, Y = (1 - (Put + ElementHoogte / 1000 - BodemNiveau) / GrafiekBereik) * ActualGraphHeight },
                                                            new Point() { X = ActualGraphWidth, Y = (1 - (Put + ElementHoogte / 1000 - BodemNiveau) / GrafiekBereik) * ActualGraphHeight }
                                                        },
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        StrokeThickness = 1,
                                                        Stroke = Brushes.Black,
                                                        StrokeDashArray = { 2, 2 }
                                                    };
                                                    RenderOptions.SetEdgeMode(BovenkantBuisLijn, EdgeMode.Aliased);
                                                    Canvas.SetTop(BovenkantBuisLijn, 58);
                                                    Canvas.SetLeft(BovenkantBuisLijn, 0);
                                                    Grafiek.Children.Add(BovenkantBuisLijn);
                                                }
                                            }
                                            else
                                            {
                                                // In the single-level layout the lowest level is the
                                                // bottom level. A single dashed line marks ground
                                                // level plus the element length, added without the
                                                // division by 1000 used for manhole heights.
                                                if (BodemNiveau < LaagsteNiveau)
                                                {
                                                    LaagsteNiveau = BodemNiveau;
                                                }

                                                Polyline ElementLijn = new Polyline()
                                                {
                                                    Points = new PointCollection()
                                                    {
                                                        new Point() { X = 0, Y = (1 - (MaaiveldNiveau + ElementHoogte - BodemNiveau) / GrafiekBereik) * ActualGraphHeight },
                                                        new Point() { X = ActualGraphWidth, Y = (1 - (MaaiveldNiveau + ElementHoogte - BodemNiveau) / GrafiekBereik) * ActualGraphHeight }
                                                    },
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Top,
                                                    StrokeThickness = 1,
                                                    Stroke = Brushes.Black,
                                                    StrokeDashArray = { 2, 2 }
                                                };
                                                RenderOptions.SetEdgeMode(ElementLijn, EdgeMode.Aliased);
                                                Canvas.SetTop(ElementLijn, 58);
                                                Canvas.SetLeft(ElementLijn, 0);
                                                Grafiek.Children.Add(ElementLijn);
                                            }

                                            // The lower layer's series is drawn only when a result
                                            // with its Omschrijving exists.
                                            if (OnderLaagResultaat != null)
                                            {
                                                // Maak nieuwe punten collectie aan voor de OnderLaag
                                                PointCollection CunetPoints = new PointCollection();

                                                // Loop door de tijdslijn van de OnderLaag en maak punten aan voor een lijn.
                                                foreach (Resultaat Result in OnderLaagResultaat.TijdVerloop)
                                                {
                                                    // The Vrz.brg_sys value of each sample is divided by
                                                    // the porosity before the table lookup; for example,
                                                    // 3.0 at porosity 0.95 becomes about 3.16.
                                                    Volume = Result.Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / CunetPorositeit;

                                                    // RelatieOnder is the last table row at or below the
                                                    // volume and RelatieBoven the first at or above it.
                                                    // These bracket the volume only if HoogteRelaties is
                                                    // ordered by ascending volume. Outside the table one
                                                    // of them is null, and the next dereference throws
                                                    // NullReferenceException, which ends the drawing.
                                                    HoogteRelatie RelatieOnder = OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume <= Volume).LastOrDefault();
                                                    HoogteRelatie RelatieBoven = OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume >= Volume).FirstOrDefault();

                                                    // When several rows share the lower volume, the
                                                    // first of them replaces the last, so a flat stretch
                                                    // in the table resolves to its first-listed level.
                                                    // The list is never empty, because it contains
                                                    // RelatieOnder itself.
                                                    ObservableCollection<HoogteRelatie> RelatieOnderOmverdeel = new ObservableCollection<HoogteRelatie>(OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(RelatieOnder.Volume)));
                                                    if (RelatieOnderOmverdeel.Count > 0)
                                                    {
                                                        RelatieOnder = RelatieOnderOmverdeel.FirstOrDefault();
                                                    }

                                                    // An exact hit on a row makes both neighbours equal,
                                                    // and dividing would give zero over zero. The scale
                                                    // is therefore set to 0 and the lower row's level is
                                                    // used.
                                                    if (!RelatieBoven.Volume.Equals(RelatieOnder.Volume))
                                                    {
                                                        HoogteRelatieScale = (Volume - RelatieOnder.Volume) / (RelatieBoven.Volume - RelatieOnder.Volume);
                                                    }
                                                    else
                                                    {
                                                        HoogteRelatieScale = 0;
                                                    }

                                                    // Linear interpolation: rows (volume 10, level -1.0)
                                                    // and (20, -0.6) with volume 15 give scale 0.5 and
                                                    // level -0.8.
                                                    Waterstand = RelatieOnder.HoogteNAP + (RelatieBoven.HoogteNAP - RelatieOnder.HoogteNAP) * HoogteRelatieScale;

                                                    // Plaats het punt op de grafiek
                                                    CunetPoints.Add(new Point()
                                                    {
                                                        X = ((double)OnderLaagResultaat.TijdVerloop.IndexOf(Result) / (OnderLaagResultaat.TijdVerloop.Count - 1)) * ActualGraphWidth,
                                                        Y = (1 - (Waterstand - BodemNiveau) / GrafiekBereik) * ActualGraphHeight
                                                    });
                                                }

                                                // Bind tooltip voor de user interface
                                                Binding Bind = new Binding
                                                {
                                                    Source = ViewModel.Input.ResultaatInstellingen,
                                                    Path = new PropertyPath("CunetTooltip"),
                                                    ValidatesOnExceptions = true,
                                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                    Mode = BindingMode.OneWay
                                                };

                                                // Maak een lijn van de CunetPoints collectie.
                                                Polyline CunetLine = new Polyline()
                                                {
                                                    Points = CunetPoints,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Top,
                                                    Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#A94D0F"),
                                                    StrokeThickness = 2
                                                };
                                                // The tooltip is bound rather than set. HoverPoint
                                                // replaces ResultaatInstellingen.CunetTooltip, and
                                                // this OneWay binding reads the current panel from
                                                // there.
                                                CunetLine.SetBinding(ToolTipProperty, Bind);
                                                RenderOptions.SetEdgeMode(CunetLine, EdgeMode.Aliased);
                                                Canvas.SetTop(CunetLine, 58);
                                                // Z-index 98 keeps the lower layer above the gauge
                                                // lines (50 at most) and below the element line at
                                                // 99.
                                                Panel.SetZIndex(CunetLine, 98);
                                                Grafiek.Children.Add(CunetLine);
                                            }

                                            // Gauge lines, hour lines, the overlay and the element
                                            // series are drawn only when the element has a result.
                                            if (InfiltratieVoorzieningResultaat != null)
                                            {
                                                // Bind tooltip voor de user interface
                                                Binding InfiltratieBind = new Binding
                                                {
                                                    Source = ViewModel.Input.ResultaatInstellingen,
                                                    Path = new PropertyPath("InfiltratieTooltip"),
                                                    ValidatesOnExceptions = true,
                                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                    Mode = BindingMode.OneWay
                                                };

                                                #region Meetpunten
                                                // One polyline per gauge of the active project,
                                                // using only readings from DatumBegin up to
                                                // DatumBegin plus Duur minutes.
                                                foreach (Meetpunt Punt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
                                                {
                                                    PointCollection MeetPoints = new PointCollection();

                                                    foreach (Meetwaarde Waarde in Punt.Meetwaarden.Where(Parameter => Parameter.Datum >= DatumBegin && Parameter.Datum <= DatumBegin.AddMinutes(Duur)))
                                                    {
                                                        // Relatief places the reading within the chart span,
                                                        // using the level rounded to 3 decimals. A reading
                                                        // of 0.25 with bottom -1.5 and span 2.5 gives 0.7,
                                                        // which is drawn 30% down from the top.
                                                        double Relatief = Math.Round(Waarde.WaterstandNAP - BodemNiveau, 3) / GrafiekBereik;
                                                        // Positions below 2 keep only readings whose
                                                        // 2-decimal level lies above LaagsteNiveau, while
                                                        // positions above 1 keep every reading. Skipped
                                                        // readings leave a straight segment between their
                                                        // neighbours rather than a gap, because all points
                                                        // share one polyline.
                                                        if ((Math.Round(Waarde.WaterstandNAP, 2) > LaagsteNiveau && Punt.Positie < 2) || Punt.Positie > 1)
                                                        {
                                                            // X follows the reading's own time: minutes since
                                                            // DatumBegin divided by Duur. A reading 90 minutes
                                                            // in with Duur 1440 sits at 1/16 of the width.
                                                            MeetPoints.Add(new Point()
                                                            {
                                                                X = (Waarde.Datum - DatumBegin).TotalMinutes / Duur * ActualGraphWidth,
                                                                Y = (1 - Relatief) * ActualGraphHeight
                                                            });
                                                        }
                                                    }

                                                    // TwoWay bindings to the gauge's Zichtbaar and Kleur
                                                    // let the selection window hide or recolour a line
                                                    // without a redraw. The converters turn the bool
                                                    // into a Visibility and the colour into a brush.
                                                    Binding ZichtbaarBind = new Binding
                                                    {
                                                        Source = Punt,
                                                        Path = new PropertyPath("Zichtbaar"),
                                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                        Mode = BindingMode.TwoWay,
                                                        Converter = new BoolVisibilityConverter()
                                                    };
                                                    Binding KleurBind = new Binding
                                                    {
                                                        Source = Punt,
                                                        Path = new PropertyPath("Kleur"),
                                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                        Mode = BindingMode.TwoWay,
                                                        Converter = new ColorBrushConverter()
                                                    };

                                                    Polyline MeetLijn = new Polyline()
                                                    {
                                                        Points = MeetPoints,
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        StrokeThickness = 6
                                                    };
                                                    MeetLijn.SetBinding(VisibilityProperty, ZichtbaarBind);
                                                    MeetLijn.SetBinding(Shape.StrokeProperty, KleurBind);
                                                    // Gauge lines show the same element tooltip as the
                                                    // element series, and that tooltip lists every
                                                    // gauge.
                                                    MeetLijn.SetBinding(ToolTipProperty, InfiltratieBind);
                                                    RenderOptions.SetEdgeMode(MeetLijn, EdgeMode.Aliased);
                                                    Canvas.SetTop(MeetLijn, 58);
                                                    // Earlier gauges in the list get a higher Z-index
                                                    // (50, 49, ...) and so draw on top of later ones.
                                                    Panel.SetZIndex(MeetLijn, 50 - ViewModel.Static.Instellingen.ActieveProject.Meetpunten.IndexOf(Punt));
                                                    Grafiek.Children.Add(MeetLijn);
                                                }
                                                #endregion

                                                #region Uurlijnen
                                                // Hour lines assume one result sample per minute.
                                                // With 1441 samples Uren is 24 and lines are drawn
                                                // for hours 1 to 23, leaving out both edges. Fewer
                                                // than 121 samples give no hour lines at all.
                                                int Uren = (int)Math.Floor((InfiltratieVoorzieningResultaat.TijdVerloop.Count - 1) / 60d);
                                                for (int i = 1; i < Uren; i++)
                                                {
                                                    Polyline UurLijn = new Polyline()
                                                    {
                                                        Points = new PointCollection()
                                                        {
                                                            new Point() { X = (double)(i * 60) / (InfiltratieVoorzieningResultaat.TijdVerloop.Count - 1) * ActualGraphWidth, Y = 0 },
                                                            new Point() { X = (double)(i * 60) / (InfiltratieVoorzieningResultaat.TijdVerloop.Count - 1) * ActualGraphWidth, Y = ActualGraphHeight }
                                                        },
                                                        StrokeThickness = 1,
                                                        Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD3D3D3"),
                                                        VerticalAlignment = VerticalAlignment.Top
                                                    };
                                                    RenderOptions.SetEdgeMode(UurLijn, EdgeMode.Aliased);
                                                    // Z-index -2 puts the hour grid behind every other
                                                    // canvas child.
                                                    Panel.SetZIndex(UurLijn, -2);
                                                    Canvas.SetTop(UurLijn, 58);
                                                    Grafiek.Children.Add(UurLijn);
                                                }
                                                #endregion

                                                // Rebuilds the time marker and info panels, since
                                                // the Children.Clear above removed the previous
                                                // marker.
                                                MaskerTekenen();

                                                // Maak nieuwe punten collectie aan voor de infiltratievoorziening
                                                PointCollection InfiltratiePoints = new PointCollection();

                                                // Sample k of N lands at x = k / (N - 1) of the
                                                // width, so 1441 samples on a 1440-wide canvas are
                                                // one unit apart. IndexOf returns the first matching
                                                // entry, so the position assumes each Result
                                                // instance appears only once in TijdVerloop.
                                                foreach (Resultaat Result in InfiltratieVoorzieningResultaat.TijdVerloop)
                                                {
                                                    // Same porosity division, table lookup and
                                                    // interpolation as the lower layer's series, but
                                                    // against the element's own HoogteRelaties and
                                                    // porosity.
                                                    Volume = Result.Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / InfiltratiePorositeit;

                                                    HoogteRelatie RelatieOnder = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= Volume).LastOrDefault();
                                                    HoogteRelatie RelatieBoven = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= Volume).FirstOrDefault();

                                                    ObservableCollection<HoogteRelatie> RelatieOnderOmverdeel = new ObservableCollection<HoogteRelatie>(InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(RelatieOnder.Volume)));
                                                    if (RelatieOnderOmverdeel.Count > 0)
                                                    {
                                                        RelatieOnder = RelatieOnderOmverdeel.FirstOrDefault();
                                                    }

                                                    if (!RelatieBoven.Volume.Equals(RelatieOnder.Volume))
                                                    {
                                                        HoogteRelatieScale = (Volume - RelatieOnder.Volume) / (RelatieBoven.Volume - RelatieOnder.Volume);
                                                    }
                                                    else
                                                    {
                                                        HoogteRelatieScale = 0;
                                                    }

                                                    Waterstand = RelatieOnder.HoogteNAP + (RelatieBoven.HoogteNAP - RelatieOnder.HoogteNAP) * HoogteRelatieScale;

                                                    // Plaats het punt op de grafiek
                                                    InfiltratiePoints.Add(new Point()
                                                    {
                                                        X = ((double)InfiltratieVoorzieningResultaat.TijdVerloop.IndexOf(Result) / (InfiltratieVoorzieningResultaat.TijdVerloop.Count - 1)) * ActualGraphWidth,
                                                        Y = (1 - (Waterstand - BodemNiveau) / GrafiekBereik) * ActualGraphHeight
                                                    });
                                                }

                                                Polyline InfiltratieLine = new Polyline()
                                                {
                                                    Points = InfiltratiePoints,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Top,
                                                    Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                                                    StrokeThickness = 2
                                                };
                                                // Shares the binding object with the gauge lines, so
                                                // all of them show the same element tooltip.
                                                InfiltratieLine.SetBinding(ToolTipProperty, InfiltratieBind);
                                                RenderOptions.SetEdgeMode(InfiltratieLine, EdgeMode.Aliased);
                                                Canvas.SetTop(InfiltratieLine, 58);
                                                // Z-index 99 keeps the element line above every
                                                // other series.
                                                Panel.SetZIndex(InfiltratieLine, 99);
                                                Grafiek.Children.Add(InfiltratieLine);
                                            }
                                            #endregion
                                        }

                                        // A background Border is added after the entries and then
                                        // pushed behind them. It sits in row 0 and spans both
                                        // legend columns.
                                        LegendaGrid.Children.Add(new Border()
                                        {
                                            HorizontalAlignment = HorizontalAlignment.Stretch,
                                            Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                                            Margin = new Thickness(0, 5, 0, 0)
                                        });
                                        // Children[Count - 1] is the Border just added, so these
                                        // attached properties apply to it alone.
                                        Panel.SetZIndex(LegendaGrid.Children[LegendaGrid.Children.Count - 1], -1);
                                        Grid.SetRow(LegendaGrid.Children[LegendaGrid.Children.Count - 1], 0);
                                        Grid.SetColumn(LegendaGrid.Children[LegendaGrid.Children.Count - 1], 0);
                                        Grid.SetColumnSpan(LegendaGrid.Children[LegendaGrid.Children.Count - 1], 2);

                                        // Widens the legend across three columns of the control's
                                        // Grid, the same three columns that MaskerTekenen fills
                                        // with info panels.
                                        Grid.SetColumnSpan(LegendaGrid, 3);

                                        // Old legends are found by the name LegendaGrid and
                                        // removed first, so repeated redraws leave exactly one.
                                        // ToList copies the matches, which avoids modifying the
                                        // collection being enumerated.
                                        foreach (UIElement El in Grid.Children.OfType<Grid>().Where(Parameter => Parameter.Name.Equals("LegendaGrid")).ToList())
                                        {
                                            Grid.Children.Remove(El);
                                        }
                                        Grid.Children.Add(LegendaGrid);
                                    }
                                }
                                else
                                {
                                    // Shown when the selected result has an empty facility list.
                                    // It takes the canvas's current actual size and is removed by
                                    // the Clear on the next redraw.
                                    Label NoResultsLabel = new Label()
                                    {
                                        Content = "geen resultaten beschikbaar",
                                        Height = Grafiek.ActualHeight,
                                        Width = Grafiek.ActualWidth,
                                        HorizontalContentAlignment = HorizontalAlignment.Center,
                                        VerticalContentAlignment = VerticalAlignment.Center,
                                        FontStyle = FontStyles.Italic
                                    };
                                    Grafiek.Children.Add(NoResultsLabel);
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
        /// Redraws only the overlay for the ViewModel's current Tijdstip: a dashed vertical time
        /// marker on the canvas, plus info panels for the element, the lower layer and the gauges
        /// in Grid columns 0 to 2. Previous overlay elements are found by Name and removed first,
        /// so repeated calls do not stack. Unlike Tekenen it needs both the element and its lower
        /// layer. Tijdstip serves both as an index into the result series and as minutes since
        /// DatumBegin.
        /// </summary>
        public void MaskerTekenen()
        {
            try
            {
                if (ViewModel != null)
                {
                    // Same gate as Tekenen: only the selected, non-negative result number
                    // proceeds.
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && !ResultaatNummer.Equals(-1))
                    {
                        MaskerUpToDate = true;
                        Canvas Grafiek = this.Grafiek;

                        // Deze vars worden later gebruikt om de grafiek te tekenen
                        double ActualGraphWidth = Grafiek.ActualWidth;
                        // Scaled from the canvas itself rather than the ScrollViewer, with the
                        // same 58 units taken off the height.
                        double ActualGraphHeight = Grafiek.ActualHeight - 58;

                        // Elements are collected first and removed afterwards, because removing
                        // from Children inside the foreach would throw for a modified collection.
                        List<UIElement> Removal = new List<UIElement>();
                        foreach (UIElement El in Grid.Children)
                        {
                            // Exact type match: only plain StackPanels with one of the two overlay
                            // names are removed. Both facility panels share the name
                            // VoorzieningenStackPanel.
                            if (El.GetType().Equals(typeof(StackPanel)))
                            {
                                if ((El as StackPanel).Name.Equals("VoorzieningenStackPanel"))
                                {
                                    Removal.Add(El);
                                }
                                else if ((El as StackPanel).Name.Equals("MeetpuntenStackPanel"))
                                {
                                    Removal.Add(El);
                                }
                            }
                        }

                        foreach (UIElement El in Removal)
                        {
                            Grid.Children.Remove(El);
                        }
                        // The list is emptied so it can be reused for the canvas pass.
                        Removal.Clear();

                        foreach (UIElement El in Grafiek.Children)
                        {
                            if (El.GetType().Equals(typeof(Polyline)))
                            {
                                // Only polylines named TijdLijn are removed, which leaves the
                                // series, pipe and hour lines in place.
                                if ((El as Polyline).Name.Equals("TijdLijn"))
                                {
                                    Removal.Add(El);
                                }
                            }
                        }

                        foreach (UIElement El in Removal)
                        {
                            Grafiek.Children.Remove(El);
                        }

                        // Removal runs before this size check, so a control without layout size
                        // loses its old overlay and gets no new one.
                        if (ActualGraphWidth > 0 && ActualGraphHeight > 0)
                        {
                            // The result index is checked against the collection size before it is
                            // used.
                            if (ViewModel.Input.ResultatenCollectie.Count > ResultaatNummer)
                            {
                                // testen of er een actieve simulatie resultaten is
                                ObservableCollection<VoorzieningResultaat> Voorzieningen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
                                if (Voorzieningen != null)
                                {
                                    if (Voorzieningen.Count > 0)
                                    {

                                        if (ResultaatNummer > 0)
                                        {
                                            // Zoek de voorziening op
                                            Voorziening InfiltratieVoorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals("element")).FirstOrDefault();
                                            // Neither the element nor the lower layer is
                                            // null-checked. If either is missing, a
                                            // NullReferenceException ends the method after the old
                                            // overlay has already been removed.
                                            Voorziening OnderLaag = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();

                                            VoorzieningResultaat InfiltratieVoorzieningResultaat = Voorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();
                                            VoorzieningResultaat OnderLaagResultaat = Voorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(OnderLaag.Omschrijving)).FirstOrDefault();

                                            #region Maaak en verwerk masker voorzieningeninformatie

                                            // The marker is drawn only for a Tijdstip strictly
                                            // inside the series; with 1441 samples that is 1 to
                                            // 1439. Its x is Tijdstip / (N - 1) of the width, the
                                            // same mapping as the series points.
                                            if (ViewModel.Input.ResultaatInstellingen.Tijdstip > 0 && ViewModel.Input.ResultaatInstellingen.Tijdstip < InfiltratieVoorzieningResultaat.TijdVerloop.Count - 1)
                                            {
                                                PointCollection tijdlijn_points = new PointCollection() { new Point() { X = (double)(ViewModel.Input.ResultaatInstellingen.Tijdstip) / (double)(InfiltratieVoorzieningResultaat.TijdVerloop.Count - 1) * ActualGraphWidth, Y = 0 }, new Point() { X = (double)(ViewModel.Input.ResultaatInstellingen.Tijdstip) / (double)(InfiltratieVoorzieningResultaat.TijdVerloop.Count - 1) * ActualGraphWidth, Y = ActualGraphHeight } };
                                                // Named TijdLijn so the next call finds and removes
                                                // it.
                                                Polyline TijdLijn = new Polyline() { Name = "TijdLijn", Points = tijdlijn_points, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom, Stroke = Brushes.Black, StrokeThickness = 1, StrokeDashArray = { 4, 4 } };
                                                // Anchored to the canvas bottom instead of using the
                                                // top offset. With height ActualGraphHeight it spans
                                                // the same band as the series lines, which start 58
                                                // down.
                                                Canvas.SetBottom(TijdLijn, 0);
                                                RenderOptions.SetEdgeMode(TijdLijn, EdgeMode.Aliased);
                                                Grafiek.Children.Add(TijdLijn);
                                            }

                                            #region Maakveld
                                            double InfiltratiePorositeit = 1;
                                            double CunetPorositeit = 1;

                                            if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InfiltratiePorositeit);
                                            }
                                            if (OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out CunetPorositeit);
                                            }

                                            double BuisNiveauLaag = 0;
                                            double BuisNiveauHoog = 0;
                                            double Put = 0;
                                            // BuisNiveauLaag and BuisNiveauHoog become the lowest
                                            // and highest pipe bottom over all manholes; 0.40,
                                            // 0.25 and 0.55 give 0.25 and 0.55. This loop runs
                                            // whatever elm_pos is, so every ptN_bob up to
                                            // Onderdeel.Putten must exist.
                                            for (int i = 0; i < InfiltratieVoorziening.Onderdeel.Putten; i++)
                                            {
                                                double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_bob")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Put);
                                                if (Put < BuisNiveauLaag || i.Equals(0))
                                                {
                                                    BuisNiveauLaag = Put;
                                                }
                                                if (Put > BuisNiveauHoog || i.Equals(0))
                                                {
                                                    BuisNiveauHoog = Put;
                                                }
                                            }

                                            // Bepaal de hoogte van het element
                                            double BuisHoogte = 0;
                                            // Same elm_pos, elm_vrm and height selection as in
                                            // Tekenen, here giving BuisHoogte.
                                            int elm_pos = 0;
                                            if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault() != null)
                                            {
                                                elm_pos = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault().Int.Value;
                                            }
                                            int vorm = 0;
                                            if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault() != null)
                                            {
                                                vorm = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value;
                                            }
                                            if (elm_pos.Equals(0))
                                            {
                                                for (int i = 0; i < InfiltratieVoorziening.Onderdeel.Putten; i++)
                                                {
                                                    if (vorm.Equals(0))
                                                    {
                                                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BuisHoogte);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BuisHoogte);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BuisHoogte);
                                                }
                                            }
                                            #endregion

                                            #region Bereken InfiltratieWaterstand en verwerk in wegingsvariabele
                                            // Tijdstip indexes both series directly, so both need
                                            // at least Tijdstip + 1 samples. Each volume is
                                            // divided by its own facility's porosity.
                                            double InfiltratieVolume = InfiltratieVoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / InfiltratiePorositeit;
                                            double CunetVolume = OnderLaagResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / CunetPorositeit;

                                            // Bepaal InfiltratieWaterstand
                                            double HoogteRelatieScale = 0;
                                            // Volume to level for the element, using the same
                                            // bracket-and-interpolate lookup as the series in
                                            // Tekenen.
                                            HoogteRelatie InfiltratieRelatieOnder = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= InfiltratieVolume).LastOrDefault();
                                            HoogteRelatie InfiltratieRelatieBoven = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= InfiltratieVolume).FirstOrDefault();

                                            ObservableCollection<HoogteRelatie> InfiltratieRelatieOnderOmverdeel = new ObservableCollection<HoogteRelatie>(InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(InfiltratieRelatieOnder.Volume)));
                                            if (InfiltratieRelatieOnderOmverdeel.Count > 0)
                                            {
                                                InfiltratieRelatieOnder = InfiltratieRelatieOnderOmverdeel.FirstOrDefault();
                                            }

                                            if (!InfiltratieRelatieBoven.Volume.Equals(InfiltratieRelatieOnder.Volume))
                                            {
                                                HoogteRelatieScale = (InfiltratieVolume - InfiltratieRelatieOnder.Volume) / (InfiltratieRelatieBoven.Volume - InfiltratieRelatieOnder.Volume);
                                            }
                                            else
                                            {
                                                HoogteRelatieScale = 0;
                                            }

                                            double InfiltratieWaterstandNAP = InfiltratieRelatieOnder.HoogteNAP + (InfiltratieRelatieBoven.HoogteNAP - InfiltratieRelatieOnder.HoogteNAP) * HoogteRelatieScale;

                                            // Bepaal volume bij de laagste bob
                                            InfiltratieRelatieOnder = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.HoogteNAP <= BuisNiveauLaag).LastOrDefault();
                                            // The reverse lookup brackets on HoogteNAP instead of
                                            // volume and interpolates the volume at the lowest
                                            // pipe bottom. Rows (level 0.2, volume 4) and (0.3, 6)
                                            // put a bottom at 0.25 at volume 5.
                                            InfiltratieRelatieBoven = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.HoogteNAP >= BuisNiveauLaag).FirstOrDefault();

                                            // Tied levels resolve to the first of the tied rows,
                                            // mirroring the tie rule for volumes.
                                            InfiltratieRelatieOnderOmverdeel = new ObservableCollection<HoogteRelatie>(InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.HoogteNAP.Equals(InfiltratieRelatieOnder.HoogteNAP)));
                                            if (InfiltratieRelatieOnderOmverdeel.Count > 0)
                                            {
                                                InfiltratieRelatieOnder = InfiltratieRelatieOnderOmverdeel.FirstOrDefault();
                                            }

                                            if (!InfiltratieRelatieBoven.HoogteNAP.Equals(InfiltratieRelatieOnder.HoogteNAP))
                                            {
                                                HoogteRelatieScale = (BuisNiveauLaag - InfiltratieRelatieOnder.HoogteNAP) / (InfiltratieRelatieBoven.HoogteNAP - InfiltratieRelatieOnder.HoogteNAP);
                                            }
                                            else
                                            {
                                                HoogteRelatieScale = 0;
                                            }

                                            double BuisNiveauLaagVolume = InfiltratieRelatieOnder.Volume + (InfiltratieRelatieBoven.Volume - InfiltratieRelatieOnder.Volume) * HoogteRelatieScale;

                                            // Bepaal Bovenkant BuisVolume
                                            double BovenkantBuis = BuisNiveauHoog + (BuisHoogte / 1000);

                                            // BovenkantBuis, the highest pipe bottom plus
                                            // BuisHoogte / 1000, goes through the same reverse
                                            // lookup to give the volume at the top of the pipe.
                                            HoogteRelatieScale = 0;
                                            InfiltratieRelatieOnder = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.HoogteNAP <= BovenkantBuis).LastOrDefault();
                                            InfiltratieRelatieBoven = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.HoogteNAP >= BovenkantBuis).FirstOrDefault();

                                            InfiltratieRelatieOnderOmverdeel = new ObservableCollection<HoogteRelatie>(InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.HoogteNAP.Equals(InfiltratieRelatieOnder.HoogteNAP)));
                                            if (InfiltratieRelatieOnderOmverdeel.Count > 0)
                                            {
                                                InfiltratieRelatieOnder = InfiltratieRelatieOnderOmverdeel.FirstOrDefault();
                                            }

                                            if (!InfiltratieRelatieBoven.HoogteNAP.Equals(InfiltratieRelatieOnder.HoogteNAP))
                                            {
                                                HoogteRelatieScale = (BovenkantBuis - InfiltratieRelatieOnder.HoogteNAP) / (InfiltratieRelatieBoven.HoogteNAP - InfiltratieRelatieOnder.HoogteNAP);
                                            }
                                            else
                                            {
                                                HoogteRelatieScale = 0;
                                            }

                                            // BuisNiveauLaagVolume and BovenkantBuisVolume are the
                                            // bounds for the fill percentage in the element panel.
                                            double BovenkantBuisVolume = InfiltratieRelatieOnder.Volume + (InfiltratieRelatieBoven.Volume - InfiltratieRelatieOnder.Volume) * HoogteRelatieScale;
                                            #endregion

                                            #region Bereken CunetWaterstand en verwerk in wegingsvariabele
                                            // Bepaal CunetWaterstand
                                            HoogteRelatie CunetOnderRelatie = OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume <= CunetVolume).LastOrDefault();
                                            // Lower layer level for the current volume, found the
                                            // same way as for the element but with the lower
                                            // layer's table.
                                            HoogteRelatie CunetBovenRelatie = OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume >= CunetVolume).FirstOrDefault();

                                            ObservableCollection<HoogteRelatie> CunetOnderRelatieOmverdeel = new ObservableCollection<HoogteRelatie>(OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(CunetOnderRelatie.Volume)));
                                            if (CunetOnderRelatieOmverdeel.Count > 0)
                                            {
                                                CunetOnderRelatie = CunetOnderRelatieOmverdeel.FirstOrDefault();
                                            }
                                            if (!CunetBovenRelatie.Volume.Equals(CunetOnderRelatie.Volume))
                                            {
                                                HoogteRelatieScale = (CunetVolume - CunetOnderRelatie.Volume) / (CunetBovenRelatie.Volume - CunetOnderRelatie.Volume);
                                            }
                                            else
                                            {
                                                HoogteRelatieScale = 0;
                                            }

                                            double CunetWaterstandNAP = CunetOnderRelatie.HoogteNAP + (CunetBovenRelatie.HoogteNAP - CunetOnderRelatie.HoogteNAP) * HoogteRelatieScale;
                                            #endregion

                                            #region Laagste niveau
                                            double Niveau = 0;
                                            double BodemNiveau = 0;
                                            // Here LaagsteNiveau starts at the current element
                                            // water level, not at ground level as in Tekenen. It
                                            // is then set to the lowest bob or lowered to BodemNiveau.
                                            double LaagsteNiveau = InfiltratieWaterstandNAP;
                                            // In the manhole layout the first iteration overwrites
                                            // LaagsteNiveau, so the starting water level matters
                                            // only when there are no manholes.
                                            if (elm_pos.Equals(0))
                                            {
                                                for (int i = 0; i < OnderLaag.Onderdeel.Putten; i++)
                                                {
                                                    double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);
                                                    if (Niveau < BodemNiveau || i.Equals(0))
                                                    {
                                                        BodemNiveau = Niveau;
                                                    }
                                                }
                                                for (int i = 0; i < InfiltratieVoorziening.Onderdeel.Putten; i++)
                                                {
                                                    double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_bob")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Put);
                                                    if (Put < LaagsteNiveau || i.Equals(0))
                                                    {
                                                        LaagsteNiveau = Put;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BodemNiveau);
                                                if (BodemNiveau < LaagsteNiveau)
                                                {
                                                    LaagsteNiveau = BodemNiveau;
                                                }
                                            }
                                            #endregion
                                            #endregion

                                            // Start of the simulation window; the gauge
                                            // interpolation below measures Tijdstip as minutes
                                            // from here.
                                            DateTime DatumBegin = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin;

                                            #region InfiltratieVoorziening
                                            // Both facility panels are named
                                            // VoorzieningenStackPanel so that the removal at the
                                            // top of this method finds them.
                                            StackPanel InfiltratieVoorzieningStackPanel = new StackPanel()
                                            {
                                                Name = "VoorzieningenStackPanel",
                                                Margin = new Thickness(5),
                                                Orientation = Orientation.Vertical,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                HorizontalAlignment = HorizontalAlignment.Stretch
                                            };
                                            InfiltratieVoorzieningStackPanel.Children.Add(new TextBlock()
                                            {
                                                FontWeight = FontWeights.SemiBold,
                                                Text = InfiltratieVoorziening.Omschrijving
                                            });
                                            // Levels are rounded half away from zero to 2 decimals
                                            // and formatted with "F", which uses the current
                                            // culture's decimal separator.
                                            InfiltratieVoorzieningStackPanel.Children.Add(new TextBlock()
                                            {
                                                Text = "waterstand: " + Math.Round(InfiltratieWaterstandNAP, 2, MidpointRounding.AwayFromZero).ToString("F") + " m+NAP"
                                            });
                                            // The percentage places the volume between the volume
                                            // at the lowest pipe bottom and the volume at the top
                                            // of the pipe. With bounds 2 and 12 m³, a volume of 7
                                            // m³ shows 50%; values outside the bounds give less
                                            // than 0 or more than 100. Math.Round with no mode
                                            // rounds halves to even. The trailing NewLine leaves a
                                            // blank line under the block.
                                            InfiltratieVoorzieningStackPanel.Children.Add(new TextBlock()
                                            {
                                                Text = "volume: " + Math.Round(InfiltratieVolume, 2, MidpointRounding.AwayFromZero).ToString("F") + " m³ (" + Math.Round((InfiltratieVolume - BuisNiveauLaagVolume) / (BovenkantBuisVolume - BuisNiveauLaagVolume) * 100, 0).ToString() + "%)" + Environment.NewLine
                                            });

                                            Grid.SetColumn(InfiltratieVoorzieningStackPanel, 0);
                                            Grid.Children.Add(InfiltratieVoorzieningStackPanel);
                                            #endregion

                                            #region OnderLaag
                                            StackPanel OnderLaagStackPanel = new StackPanel()
                                            {
                                                Name = "VoorzieningenStackPanel",
                                                Margin = new Thickness(5),
                                                Orientation = Orientation.Vertical,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                HorizontalAlignment = HorizontalAlignment.Stretch
                                            };
                                            OnderLaagStackPanel.Children.Add(new TextBlock()
                                            {
                                                FontWeight = FontWeights.SemiBold,
                                                Text = OnderLaag.Omschrijving
                                            });
                                            // Same formatting as the element panel; the lower
                                            // layer shows level and volume but no percentage.
                                            OnderLaagStackPanel.Children.Add(new TextBlock()
                                            {
                                                Text = "waterstand: " + Math.Round(CunetWaterstandNAP, 2, MidpointRounding.AwayFromZero).ToString("F") + " m+NAP"
                                            });
                                            OnderLaagStackPanel.Children.Add(new TextBlock()
                                            {
                                                Text = "volume: " + Math.Round(CunetVolume, 2, MidpointRounding.AwayFromZero).ToString("F") + " m³" + Environment.NewLine
                                            });
                                            Grid.SetColumn(OnderLaagStackPanel, 1);
                                            Grid.Children.Add(OnderLaagStackPanel);
                                            #endregion

                                            #region Meetpunten
                                            // Third column lists every gauge of the active project
                                            // at the current moment.
                                            StackPanel MeetpuntenStackPanel = new StackPanel()
                                            {
                                                Name = "MeetpuntenStackPanel",
                                                Margin = new Thickness(5),
                                                Orientation = Orientation.Vertical,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                HorizontalAlignment = HorizontalAlignment.Stretch
                                            };
                                            MeetpuntenStackPanel.Children.Add(new TextBlock()
                                            {
                                                FontWeight = FontWeights.SemiBold,
                                                Text = "metingen"
                                            });
                                            // Header text says values are relative to the lowest
                                            // pipe bottom, although LaagsteNiveau comes from
                                            // BodemNiveau in the single-level layout.
                                            MeetpuntenStackPanel.Children.Add(new TextBlock()
                                            {
                                                FontStyle = FontStyles.Italic,
                                                Text = "waterstand t.o.v. laagste bob"
                                            });
                                            // Each gauge's level is interpolated in time at
                                            // DatumBegin plus Tijdstip minutes. The two readings
                                            // used are the last one at or before that moment and
                                            // the first at or after it, which assumes Meetwaarden
                                            // is in time order.
                                            foreach (Meetpunt Punt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
                                            {
                                                #region MeetpuntenTelling
                                                Meetwaarde Meetwaarde1 = Punt.Meetwaarden.Where(Parameter => Parameter.Datum <= DatumBegin.AddMinutes(ViewModel.Input.ResultaatInstellingen.Tijdstip)).LastOrDefault();
                                                Meetwaarde Meetwaarde2 = Punt.Meetwaarden.Where(Parameter => Parameter.Datum >= DatumBegin.AddMinutes(ViewModel.Input.ResultaatInstellingen.Tijdstip)).FirstOrDefault();

                                                // Duur is parsed for each gauge. Unparsable text
                                                // gives 0, which puts any reading later than
                                                // DatumBegin outside the window.
                                                int Duur; int.TryParse(ViewModel.Static.Instellingen.ActieveSimulatie.Duur, out Duur);

                                                if (Meetwaarde1 != null && Meetwaarde2 != null)
                                                {
                                                    // The later reading must lie inside the simulation
                                                    // window. Otherwise, or when readings are missing on
                                                    // either side, the gauge shows a dash.
                                                    if (Meetwaarde2.Datum <= ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin.AddMinutes(Duur))
                                                    {
                                                        // Meetwaarde berekenen
                                                        double Meetwaarde;
                                                        double MeetDieptescale = 0;

                                                        if (!Meetwaarde2.Datum.Equals(Meetwaarde1.Datum))
                                                        {
                                                            // Time weight between the two readings: readings at
                                                            // 10:00 (1.20) and 10:10 (1.40) with the moment at
                                                            // 10:05 give 0.5 and then 1.30. When both are the
                                                            // same reading the weight is 0.
                                                            MeetDieptescale = (DatumBegin.AddMinutes(ViewModel.Input.ResultaatInstellingen.Tijdstip) - Meetwaarde1.Datum).TotalMinutes / (Meetwaarde2.Datum - Meetwaarde1.Datum).TotalMinutes;
                                                        }
                                                        else
                                                        {
                                                            MeetDieptescale = 0;
                                                        }

                                                        Meetwaarde = Meetwaarde1.WaterstandNAP + (Meetwaarde2.WaterstandNAP - Meetwaarde1.WaterstandNAP) * MeetDieptescale;
                                                        // Shows the level relative to LaagsteNiveau and the
                                                        // absolute level; with LaagsteNiveau 0.25, a reading
                                                        // of 1.30 shows "1.05 m (1.30 m+NAP)".
                                                        MeetpuntenStackPanel.Children.Add(new TextBlock()
                                                        {
                                                            Text = Punt.Code + ": " + Math.Round(Meetwaarde - LaagsteNiveau, 2, MidpointRounding.AwayFromZero).ToString("F") + " m (" + Math.Round(Meetwaarde, 2, MidpointRounding.AwayFromZero).ToString("F") + " m+NAP)"
                                                        });
                                                    }
                                                    else
                                                    {
                                                        MeetpuntenStackPanel.Children.Add(new TextBlock() { Text = Punt.Code + ": -" });
                                                    }
                                                }
                                                else
                                                {
                                                    MeetpuntenStackPanel.Children.Add(new TextBlock() { Text = Punt.Code + ": -" });
                                                }
                                                #endregion
                                            }
                                            // Column 2, next to the two facility panels in columns
                                            // 0 and 1.
                                            Grid.SetColumn(MeetpuntenStackPanel, 2);
                                            Grid.Children.Add(MeetpuntenStackPanel);
                                            #endregion
                                        }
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
        /// Opens a new gauge window, owned by the main window and sharing this DataContext, unless
        /// one is already open. Visibility and colour choices made there reach the gauge lines
        /// through their bindings.
        /// </summary>
        private void MeetpuntenSelecteren(object sender, RoutedEventArgs e)
        {
            if (!MeetpuntLegendaOpen)
            {
                MeetpuntLegenda = new MeetpuntenSelecteren() { DataContext = DataContext, Owner = MainWindow };
                // The handler clears the flag when the window closes, so the next click opens a
                // fresh window.
                MeetpuntLegenda.Closed += (s, a) => MeetpuntLegendaOpen = false;
                MeetpuntLegenda.Show();
                MeetpuntLegendaOpen = true;
            }
        }

        /// <summary>
        /// Handles mouse events: finds the sample under the pointer and builds new tooltip panels
        /// for the element and its lower layer. It stores them in ResultaatInstellingen, where the
        /// bound series and gauge lines read them. It draws nothing itself and leaves Tijdstip
        /// unchanged.
        /// </summary>
        private void HoverPoint(object sender, MouseEventArgs e)
        {
            // Position relative to the canvas, so horizontal scrolling is already accounted for.
            Point p = e.GetPosition(Grafiek);

            // Breedte van de grafiek
            double ActualGraphWidth = Grafiek.ActualWidth;

            // The guards are evaluated left to right, so a later condition never indexes a missing
            // result. ResultaatNummer 0 passes here, unlike in the drawing methods.
            if (ViewModel != null && ResultaatNummer >= 0 && ViewModel.Input.ResultatenCollectie.Count > ResultaatNummer && ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen != null && ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0)
            {
                // Bereken het correcte tijdstip
                int Tijd = (int)Math.Floor(p.X / ActualGraphWidth * (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[0].TijdVerloop.Count - 1));

                // Tijd is the sample index under the pointer, floor(x / width * (N - 1)), where N
                // is the first facility's series length. x = 300.7 on a 1440-wide canvas with 1441
                // samples gives 300. Index 0 and anything past the last sample are rejected.
                if (Tijd > 0 && Tijd < ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[0].TijdVerloop.Count)
                {
                    #region InfiltratieVoorziening
                    // Zoek informatie op over de infiltratievoorziening
                    Voorziening InfiltratieVoorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals("element")).FirstOrDefault();
                    // Null-guarded, so a missing element or lower layer leaves the previous
                    // tooltips in place.
                    Voorziening Laag2Voorziening = InfiltratieVoorziening == null ? null : ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();

                    if (InfiltratieVoorziening != null && Laag2Voorziening != null)
                    {
                        // Haal de porositeiten op
                        double InfiltratiePorositeit = 1;
                        double CunetPorositeit = 1;
                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                        {
                            double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InfiltratiePorositeit);
                        }
                        if (Laag2Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                        {
                            double.TryParse(Laag2Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out CunetPorositeit);
                        }

                        // Results are picked by the facilities' positions in Input.Voorzieningen,
                        // so the result's facility list must be in the same order. Tekenen and
                        // MaskerTekenen match by Omschrijving instead.
                        int VoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(InfiltratieVoorziening);
                        int Laag2Index = ViewModel.Input.Voorzieningen.IndexOf(Laag2Voorziening);
                        // Same porosity division as the drawing methods, here for the sample under
                        // the pointer.
                        double InfiltratieVolume = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].TijdVerloop[Tijd].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / InfiltratiePorositeit;
                        double CunetVolume = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[Laag2Index].TijdVerloop[Tijd].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / CunetPorositeit;

                        // Bereken InfiltratieWaterstand
                        double HoogteRelatieScale = 0;
                        HoogteRelatie InfiltratieRelatieOnder = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= InfiltratieVolume).LastOrDefault();
                        HoogteRelatie InfiltratieRelatieBoven = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= InfiltratieVolume).FirstOrDefault();

                        ObservableCollection<HoogteRelatie> InfiltratieRelatieOnderOmverdeel = new ObservableCollection<HoogteRelatie>(InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(InfiltratieRelatieOnder.Volume)));
                        if (InfiltratieRelatieOnderOmverdeel.Count > 0)
                        {
                            InfiltratieRelatieOnder = InfiltratieRelatieOnderOmverdeel.FirstOrDefault();
                        }

                        if (!InfiltratieRelatieBoven.Volume.Equals(InfiltratieRelatieOnder.Volume))
                        {
                            HoogteRelatieScale = (InfiltratieVolume - InfiltratieRelatieOnder.Volume) / (InfiltratieRelatieBoven.Volume - InfiltratieRelatieOnder.Volume);
                        }
                        else
                        {
                            HoogteRelatieScale = 0;
                        }

                        double InfiltratieWaterstand = InfiltratieRelatieOnder.HoogteNAP + (InfiltratieRelatieBoven.HoogteNAP - InfiltratieRelatieOnder.HoogteNAP) * HoogteRelatieScale;
                        // Besides HoogteNAP, the table's Hoogte column is interpolated with the
                        // same weight, which gives a second height for the same volume.
                        double InfiltratieWaterstandHoogte = InfiltratieRelatieOnder.Hoogte + (InfiltratieRelatieBoven.Hoogte - InfiltratieRelatieOnder.Hoogte) * HoogteRelatieScale;

                        // Bereken CunetWaterstand
                        HoogteRelatie CunetRelatieOnder = Laag2Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= CunetVolume).LastOrDefault();
                        HoogteRelatie CunetRelatieBoven = Laag2Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= CunetVolume).FirstOrDefault();

                        ObservableCollection<HoogteRelatie> CunetOnderRelatieOmverdeel = new ObservableCollection<HoogteRelatie>(Laag2Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(CunetRelatieOnder.Volume)));
                        if (CunetOnderRelatieOmverdeel.Count > 0)
                        {
                            CunetRelatieOnder = CunetOnderRelatieOmverdeel.FirstOrDefault();
                        }

                        if (!CunetRelatieBoven.Volume.Equals(CunetRelatieOnder.Volume))
                        {
                            HoogteRelatieScale = (CunetVolume - CunetRelatieOnder.Volume) / (CunetRelatieBoven.Volume - CunetRelatieOnder.Volume);
                        }
                        else
                        {
                            HoogteRelatieScale = 0;
                        }

                        double CunetWaterstand = CunetRelatieOnder.HoogteNAP + (CunetRelatieBoven.HoogteNAP - CunetRelatieOnder.HoogteNAP) * HoogteRelatieScale;
                        double CunetWaterstandHoogte = CunetRelatieOnder.Hoogte + (CunetRelatieBoven.Hoogte - CunetRelatieOnder.Hoogte) * HoogteRelatieScale;

                        // Set de variabelen
                        double InfiltratieWaterstandDiepte = InfiltratieWaterstand - InfiltratieWaterstandHoogte;
                        // Each Diepte is the NAP level minus the table height, the offset between
                        // the two scales; 0.80 m+NAP at height 0.30 gives 0.50.
                        double CunetWaterstandDiepte = CunetWaterstand - CunetWaterstandHoogte;

                        DateTime DatumBegin = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin;

                        // A new panel is built on each call: a header, the level both as Hoogte
                        // and in m+NAP, the volume, then one line per gauge.
                        StackPanel InfiltratieTooltip = new StackPanel() { Orientation = Orientation.Vertical };
                        InfiltratieTooltip.Children.Add(new TextBlock()
                        {
                            FontWeight = FontWeights.SemiBold,
                            Text = InfiltratieVoorziening.Omschrijving
                        });
                        InfiltratieTooltip.Children.Add(new TextBlock()
                        {
                            Text = "waterstand: " + Math.Round(InfiltratieWaterstandHoogte, 2, MidpointRounding.AwayFromZero).ToString("F") + " m (" + Math.Round(InfiltratieWaterstand, 2, MidpointRounding.AwayFromZero).ToString("F") + " m+NAP)"
                        });
                        InfiltratieTooltip.Children.Add(new TextBlock()
                        {
                            Text = "volume: " + Math.Round(InfiltratieVolume, 2, MidpointRounding.AwayFromZero).ToString("F") + " m³" + Environment.NewLine
                        });
                        InfiltratieTooltip.Children.Add(new TextBlock()
                        {
                            FontWeight = FontWeights.SemiBold,
                            Text = "meetpunten"
                        });

                        foreach (Meetpunt Punt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
                        {
                            #region MeetpuntenTelling
                            // Same time interpolation as in MaskerTekenen, at DatumBegin plus Tijd
                            // minutes, but without checking that the later reading lies inside the
                            // simulation window.
                            var Meetwaarde1 = Punt.Meetwaarden.Where(Parameter => Parameter.Datum <= DatumBegin.AddMinutes(Tijd)).LastOrDefault();
                            var Meetwaarde2 = Punt.Meetwaarden.Where(Parameter => Parameter.Datum >= DatumBegin.AddMinutes(Tijd)).FirstOrDefault();

                            double Meetwaarde = 0;
                            double NormaleWaarde = 0;
                            if (Meetwaarde1 != null && Meetwaarde2 != null)
                            {
                                // Meetwaarde berekenen
                                double MeetDieptescale = 0;

                                if (!Meetwaarde2.Datum.Equals(Meetwaarde1.Datum))
                                {
                                    MeetDieptescale = (DatumBegin.AddMinutes(Tijd) - Meetwaarde1.Datum).TotalMinutes / (Meetwaarde2.Datum - Meetwaarde1.Datum).TotalMinutes;
                                }
                                else
                                {
                                    MeetDieptescale = 0;
                                }

                                Meetwaarde = Meetwaarde1.WaterstandNAP + (Meetwaarde2.WaterstandNAP - Meetwaarde1.WaterstandNAP) * MeetDieptescale;

                                NormaleWaarde = Meetwaarde;
                                // Gauges at positions below 3 are shifted by the element's offset
                                // and the others by the lower layer's. This puts the reading on
                                // the same Hoogte scale as the facility level: 1.30 m+NAP with
                                // offset 0.50 shows 0.80.
                                if (Punt.Positie < 3)
                                {
                                    NormaleWaarde = NormaleWaarde - InfiltratieWaterstandDiepte;
                                }
                                else
                                {
                                    NormaleWaarde = NormaleWaarde - CunetWaterstandDiepte;
                                }

                                InfiltratieTooltip.Children.Add(new TextBlock()
                                {
                                    Text = Punt.Code + ": " + Math.Round(NormaleWaarde, 2, MidpointRounding.AwayFromZero).ToString("F") + " m (" + Math.Round(Meetwaarde, 2, MidpointRounding.AwayFromZero).ToString("F") + " m+NAP)"
                                });
                            }
                            else
                            {
                                InfiltratieTooltip.Children.Add(new TextBlock() { Text = Punt.Code + ": -" });
                            }
                            #endregion
                        }

                        // Assigning the property is what changes the tooltip content; the lines
                        // created in Tekenen read it through their OneWay bindings.
                        ViewModel.Input.ResultaatInstellingen.InfiltratieTooltip = InfiltratieTooltip;
                        #endregion

                        #region CunetVoorziening
                        // The lower layer's panel has no gauge list and no trailing blank line.
                        StackPanel CunetTooltip = new StackPanel() { Orientation = Orientation.Vertical };
                        CunetTooltip.Children.Add(new TextBlock()
                        {
                            FontWeight = FontWeights.SemiBold,
                            Text = Laag2Voorziening.Omschrijving
                        });
                        CunetTooltip.Children.Add(new TextBlock()
                        {
                            Text = "waterstand: " + Math.Round(CunetWaterstandHoogte, 2, MidpointRounding.AwayFromZero).ToString("F") + " m (" + Math.Round(CunetWaterstand, 2, MidpointRounding.AwayFromZero).ToString("F") + " m+NAP)"
                        });
                        CunetTooltip.Children.Add(new TextBlock()
                        {
                            Text = "volume: " + Math.Round(CunetVolume, 2, MidpointRounding.AwayFromZero).ToString("F") + " m³"
                        });

                        // Read by the lower layer's series line through its CunetTooltip binding.
                        ViewModel.Input.ResultaatInstellingen.CunetTooltip = CunetTooltip;
                        #endregion
                    }
                }
            }
        }
    }
}
