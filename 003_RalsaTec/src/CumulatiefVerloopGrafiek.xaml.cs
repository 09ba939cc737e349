/*
 * Draws a cumulative stacked area chart of one result's volume parameters over time on one of two
 * canvases chosen by GrafiekControl's selected index: index 0 shows every chart parameter and
 * index 1 only those flagged as storage. Tekenen takes the selected group's or provision's time
 * series from the view model, scales each parameter against a reference total, builds one polygon
 * per parameter, adds duration and volume labels, and then calls MaskerTekenen. MaskerTekenen
 * overlays a translucent rectangle on the part of the chart after the selected moment. Both
 * methods draw only after Loaded has cached the view model, only while the view model's selected
 * result number equals ResultaatNummer, and only when the canvas has a nonzero size. The
 * per-canvas flags let Updaten skip work that is already current, a size change always redraws,
 * and a selection change defers Updaten until the dispatcher is idle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    public partial class CumulatiefVerloopGrafiek : UserControl
    {
        /// <summary>
        /// Filled from DataContext in GrafiekLoaded. While it is null, both drawing methods return
        /// without drawing anything.
        /// </summary>
        private ViewModel ViewModel;
        private MainWindow MainWindow;

        /// <summary>
        /// One flag per canvas, indexed like GrafiekControl.SelectedIndex (0 for the total chart, 1
        /// for the storage chart). Tekenen sets a flag to true once it has drawn that canvas at a
        /// nonzero size, and Updaten redraws only the canvases whose flag is false.
        /// </summary>
        public List<Boolean> UpToDate = new List<Boolean>() { false, false };
        /// <summary>
        /// Same indexing as UpToDate, but for the mask rectangle. MaskerTekenen sets the flag, and
        /// Updaten checks it independently of the chart flag.
        /// </summary>
        public List<Boolean> MaskerUpToDate = new List<Boolean>() { false, false };

        /// <summary>
        /// Identifies which entry of ResultatenCollectie this chart shows and defaults to 0.
        /// Drawing happens only while the view model's current result number equals this value.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(Int32), typeof(CumulatiefVerloopGrafiek), new PropertyMetadata(0));
        public Int32 ResultaatNummer
        {
            get { return (Int32)GetValue(ResultaatNummerProperty); }
            // Bindings and XAML set the dependency property directly and bypass this CLR setter,
            // so PropertyChanged is raised only when code assigns the property.
            set { SetValue(ResultaatNummerProperty, value); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatNummer")); }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public CumulatiefVerloopGrafiek()
        {
            // In the designer the constructor returns before InitializeComponent, so the named
            // canvases and the selector are never created there.
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }

            InitializeComponent();
        }

        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of any other type leaves ViewModel null, which turns every later
            // drawing call into a no-op.
            ViewModel = DataContext as ViewModel;
            MainWindow = Window.GetWindow(this) as MainWindow;
        }

        /// <summary>
        /// Redraws on every size change regardless of UpToDate, because all point coordinates are
        /// computed from the canvas's actual width and height.
        /// </summary>
        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            Tekenen();
        }

        public void Updaten()
        {
            // A SelectedIndex of -1 would be an invalid index into the two flag lists, so nothing
            // happens when no chart is selected.
            if (!GrafiekControl.SelectedIndex.Equals(-1))
            {
                if (!UpToDate[GrafiekControl.SelectedIndex])
                {
                    Tekenen();
                }

                // Checked after the chart step. When Tekenen draws a chart it also redraws the
                // mask, so this branch usually runs only when the mask alone is stale.
                if (!MaskerUpToDate[GrafiekControl.SelectedIndex])
                {
                    MaskerTekenen();
                }
            }
        }

        /// <summary>
        /// Rebuilds the currently selected canvas from scratch. Any NullReferenceException or
        /// ArgumentException raised along the way is swallowed by the handlers at the end, leaving
        /// whatever had been added up to that point.
        /// </summary>
        public void Tekenen()
        {
            try
            {
                if (ViewModel != null)
                {
                    // The chart must belong to the result currently selected in the view model,
                    // and -1 means no result. A mismatch leaves the canvas untouched.
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(this.ResultaatNummer) && !this.ResultaatNummer.Equals(-1))
                    {
                        // The list position matches the selector index. A SelectedIndex of -1
                        // throws ArgumentOutOfRangeException here, and the ArgumentException
                        // handler catches it.
                        var Canvassen = new List<Canvas>() { TotaalGrafiek, BergingGrafiek };
                        var Canvas = Canvassen[GrafiekControl.SelectedIndex];
                        // The canvas is cleared before the size check. A zero-size canvas
                        // therefore ends up empty, and its UpToDate flag stays false so a later
                        // Updaten tries again.
                        Canvas.Children.Clear();

                        var Breedte = Canvas.ActualWidth;
                        var Hoogte = Canvas.ActualHeight;

                        if (Breedte > 0 && Hoogte > 0)
                        {
                            UpToDate[GrafiekControl.SelectedIndex] = true;

                            Int32 VoorzieningGroepIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie;
                            Int32 VoorzieningIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie;

                            Int32 TijdstipIndex = ViewModel.Input.ResultaatInstellingen.Tijdstip;

                            // Name of the inflow parameter whose final value, together with the
                            // absolute balance difference, gives the volume shown in the label.
                            String ReferentieParameter = "Inl.nsl";

                            ObservableCollection<VoorzieningResultaat> VoorzieningenCollectie = null;
                            ObservableCollection<Resultaat> TijdVerloop = null;

                            // A selected provision group takes precedence over a single provision.
                            // If neither applies, both variables stay null and the "no results"
                            // label is shown.
                            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen.Count > 0 && !VoorzieningGroepIndex.Equals(-1))
                            {
                                VoorzieningenCollectie = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen;
                                TijdVerloop = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[VoorzieningGroepIndex].TijdVerloop;
                            }
                            else
                            {
                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0 && !VoorzieningIndex.Equals(-1))
                                {
                                    VoorzieningenCollectie = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
                                    TijdVerloop = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].TijdVerloop;
                                }
                            }

                            if (TijdVerloop != null)
                            {
                                if (TijdVerloop.Count > 0)
                                {
                                    // One horizontal step per sample interval, so the first sample
                                    // sits at x = 0 and the last at the right edge. For example,
                                    // 61 samples on a 600-pixel canvas give a step of 10.
                                    Double Tijdstap = Breedte / (TijdVerloop.Count - 1);

                                    // Only used for the volume label. It is the last sample's
                                    // inflow value plus the absolute value of its balance
                                    // difference, so 120 and -3 give 123.
                                    Double TotaalVolume = TijdVerloop.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ReferentieParameter)).FirstOrDefault().Double.Value + Math.Abs(TijdVerloop.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Bal.dif")).FirstOrDefault().Double.Value);
                                    Double TotaalVolumeGrafiek = 0.0;

                                    // Picks the vertical scale, TotaalVolumeGrafiek, that all band
                                    // heights are divided by. Setting 0 scales to the shown series
                                    // itself, and setting 1 scales to a value shared by all
                                    // provisions so that charts are comparable. It also colours
                                    // the surrounding GroupBox differently for each setting.
                                    switch (ViewModel.Static.GrafiekInstellingen.CumulatiefVerloopAs)
                                    {
                                        case 0:
                                            if (Parent is GroupBox)
                                            {
                                                (Parent as GroupBox).Background = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                                (Parent as GroupBox).BorderBrush = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                            }

                                            // For the storage chart, the scale is the sum of the
                                            // last sample's maxima over every parameter flagged as
                                            // storage.
                                            if (GrafiekControl.SelectedIndex.Equals(1))
                                            {
                                                foreach (GrafiekParameter GrafiekParameter in ViewModel.Static.TijdGrafiekParameters)
                                                {
                                                    if (GrafiekParameter.Berging)
                                                    {
                                                        TotaalVolumeGrafiek += TijdVerloop.LastOrDefault().Maxima.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For the total chart, the scale is the last
                                                // sample's "Vrz.in" value plus the absolute balance
                                                // difference.
                                                TotaalVolumeGrafiek = TijdVerloop.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value + Math.Abs(TijdVerloop.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Bal.dif")).FirstOrDefault().Double.Value);
                                            }
                                            break;

                                        case 1:
                                            if (Parent is GroupBox)
                                            {
                                                (Parent as GroupBox).Background = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#CC60A917");
                                                (Parent as GroupBox).BorderBrush = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#CC60A917");
                                            }

                                            if (GrafiekControl.SelectedIndex.Equals(1))
                                            {
                                                // The scale is the largest storage-maxima sum found
                                                // across all entries of the same collection (groups
                                                // or provisions), so the fullest entry reaches the
                                                // top and the others are drawn relative to it.
                                                foreach (VoorzieningResultaat VoorzieningResultaat in VoorzieningenCollectie)
                                                {
                                                    Double TempVolumeGrafiek = 0;

                                                    foreach (GrafiekParameter GrafiekParameter in ViewModel.Static.TijdGrafiekParameters)
                                                    {
                                                        if (GrafiekParameter.Berging)
                                                        {
                                                            TempVolumeGrafiek += VoorzieningResultaat.TijdVerloop.LastOrDefault().Maxima.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                                        }
                                                    }

                                                    if (TempVolumeGrafiek > TotaalVolumeGrafiek)
                                                    {
                                                        TotaalVolumeGrafiek = TempVolumeGrafiek;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // For the total chart, the scale comes from the
                                                // result's Som series instead of the selected
                                                // series: its final inflow plus the absolute balance
                                                // difference.
                                                TotaalVolumeGrafiek = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ReferentieParameter)).FirstOrDefault().Double.Value + Math.Abs(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Bal.dif")).FirstOrDefault().Double.Value);
                                            }
                                            break;
                                    }

                                    // X walks across the canvas one step per sample. Y holds, for
                                    // each sample, the stacked height reached so far, and it grows
                                    // as each parameter is added.
                                    Double X = 0;
                                    var Y = new Double[TijdVerloop.Count];

                                    // Arrays indexed like TijdGrafiekParameters: Vullend records
                                    // the x where a parameter's band starts, Vullingen whether it
                                    // has started, and Punten the band's outline points.
                                    var Vullend = new Double[ViewModel.Static.TijdGrafiekParameters.Count];
                                    var Vullingen = new Boolean[ViewModel.Static.TijdGrafiekParameters.Count];
                                    var Punten = new PointCollection[ViewModel.Static.TijdGrafiekParameters.Count];
                                    for (Int32 index = 0; index < ViewModel.Static.TijdGrafiekParameters.Count; index++)
                                    {
                                        Vullingen[index] = false;
                                        Punten[index] = new PointCollection();
                                    }

                                    foreach (Resultaat TempResultaat in TijdVerloop)
                                    {
                                        // IndexOf gives the sample's position, which indexes Y and
                                        // is used to look ahead to the next sample.
                                        Int32 ResultaatIndex = TijdVerloop.IndexOf(TempResultaat);

                                        foreach (GrafiekParameter GrafiekParameter in ViewModel.Static.TijdGrafiekParameters)
                                        {
                                            // The total canvas (position 0) takes every parameter,
                                            // while the storage canvas takes only parameters
                                            // flagged as storage.
                                            if (Canvassen.IndexOf(Canvas).Equals(0) || GrafiekParameter.Berging)
                                            {
                                                // "Inl.ovl" is charted only when no input provision
                                                // is active. Every other parameter passes this test.
                                                if ((GrafiekParameter.Naam.Equals("Inl.ovl") && ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief).Count().Equals(0)) || !GrafiekParameter.Naam.Equals("Inl.ovl"))
                                                {
                                                    Int32 GrafiekParameterIndex = ViewModel.Static.TijdGrafiekParameters.IndexOf(GrafiekParameter);

                                                    // Looks one sample ahead: a band starts at the
                                                    // current x as soon as the next sample's value is
                                                    // positive, so its outline rises from the baseline
                                                    // one step before the first nonzero value. Once
                                                    // started, a band stays started.
                                                    Resultaat VolgendResultaat = TijdVerloop.ElementAtOrDefault(ResultaatIndex + 1);

                                                    if (VolgendResultaat != null)
                                                    {
                                                        Double VolgendResultaatParameterVolume = VolgendResultaat.Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;

                                                        if (!Vullingen[GrafiekParameterIndex])
                                                        {
                                                            if (VolgendResultaatParameterVolume > 0)
                                                            {
                                                                Vullingen[GrafiekParameterIndex] = true;
                                                                Vullend[GrafiekParameterIndex] = X;
                                                            }
                                                        }
                                                    }

                                                    // fix om te voorkomen dat gemalen in het oppervlaktewaterpeil ook zichtbaar zijn in het waterbergings gedeelte van de grafiek
                                                    if (!VoorzieningIndex.Equals(-1))
                                                    {
                                                        Voorziening Voorziening = null;

                                                        // The result row is matched to its input provision
                                                        // by description, taken from Resultaten[2]. For the
                                                        // land-use tool the group description in
                                                        // Resultaten[1] must match as well.
                                                        if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(Rekentool.Soort.Grondgebruik))
                                                        {
                                                            Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Resultaten[2].String) && Parameter.Groep.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Resultaten[1].String)).FirstOrDefault();
                                                        }
                                                        else
                                                        {
                                                            Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Resultaten[2].String)).FirstOrDefault();
                                                        }

                                                        // When the provision has an "ovl_niv" parameter, the
                                                        // "Vrz.brg_wos" band is switched off again for every
                                                        // sample, so it never gets points or a polygon.
                                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl_niv")).FirstOrDefault() != null && GrafiekParameter.Naam.Equals("Vrz.brg_wos"))
                                                        {
                                                            Vullingen[GrafiekParameterIndex] = false;
                                                        }
                                                    }

                                                    if (Vullingen[GrafiekParameterIndex])
                                                    {
                                                        // The parameter's value at the current sample, not
                                                        // the look-ahead value used to start the band.
                                                        Double ResultaatVolume = TempResultaat.Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;

                                                        // Parameters are processed in list order and all add
                                                        // to the same Y entry, so each band's top sits on
                                                        // the bands before it. WPF's y axis points down,
                                                        // hence Hoogte minus the height. With Hoogte 200,
                                                        // scale 100, and values 30 then 20, the two points
                                                        // land at y 140 and y 100.
                                                        Y[ResultaatIndex] += ResultaatVolume / TotaalVolumeGrafiek * Hoogte;
                                                        Punten[GrafiekParameterIndex].Add(new Point() { X = X, Y = Hoogte - Y[ResultaatIndex] });
                                                    }
                                                }
                                            }
                                        }

                                        // X advances for every sample, including samples where no
                                        // parameter was drawn, so the positions stay aligned with
                                        // time.
                                        X += Tijdstap;
                                    }

                                    for (Int32 index = 0; index < ViewModel.Static.TijdGrafiekParameters.Count; index++)
                                    {
                                        if (Vullingen[index])
                                        {
                                            // Closes each outline along the bottom edge, from the
                                            // right edge back to the band's start x, so the
                                            // polygon fills down to the baseline.
                                            Punten[index].Add(new Point() { X = Breedte, Y = Hoogte });
                                            Punten[index].Add(new Point() { X = Vullend[index], Y = Hoogte });

                                            Polygon Polygon = new Polygon()
                                            {
                                                ToolTip = ViewModel.Static.TijdGrafiekParameters[index].Omschrijving,
                                                Points = Punten[index],
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                Fill = ViewModel.Static.TijdGrafiekParameters[index].Kleur
                                            };

                                            // Earlier parameters get higher z-values, so with 5
                                            // parameters index 0 gets 10 and index 4 gets 6. Each
                                            // band is filled down to the baseline, and this keeps
                                            // a lower band from being covered by the taller
                                            // outlines above it. These values stay below the mask
                                            // (98) and the labels (99) only while the list has at
                                            // most 48 parameters.
                                            Panel.SetZIndex(Polygon, ViewModel.Static.TijdGrafiekParameters.Count * 2 - index);
                                            Canvas.Children.Add(Polygon);
                                        }
                                    }

                                    // The duration counts sample intervals and treats each
                                    // interval as one minute, so 61 samples read "duur: 60
                                    // minuten".
                                    Label LabelTotaleDuur = new Label()
                                    {
                                        Width = 250,
                                        Height = 25,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        Content = "duur: " + (TijdVerloop.Count - 1).ToString(CultureInfo.InvariantCulture) + " minuten"
                                    };

                                    Canvas.SetLeft(LabelTotaleDuur, 0);
                                    Canvas.SetTop(LabelTotaleDuur, 0);
                                    Panel.SetZIndex(LabelTotaleDuur, 99);

                                    // Rounded to two decimals with midpoints away from zero and
                                    // formatted in the current culture, unlike the duration, which
                                    // uses the invariant culture. It is placed 25 pixels lower so
                                    // the two labels stack.
                                    Label LabelTotaalVolume = new Label()
                                    {
                                        Width = 250,
                                        Height = 25,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        Content = "volume: " + Math.Round(TotaalVolume, 2, MidpointRounding.AwayFromZero).ToString() + " m³"
                                    };

                                    Canvas.SetLeft(LabelTotaalVolume, 0);
                                    Canvas.SetTop(LabelTotaalVolume, 25);
                                    Panel.SetZIndex(LabelTotaalVolume, 99);

                                    Canvas.Children.Add(LabelTotaleDuur);
                                    Canvas.Children.Add(LabelTotaalVolume);

                                    // Children.Clear above also removed the previous mask, so the
                                    // mask is drawn again after each chart redraw.
                                    MaskerTekenen();
                                }
                                else
                                {
                                    // Covers the case where a series was selected but holds no
                                    // samples. The label fills the whole canvas and centres its
                                    // text.
                                    Label LabelGeenResultatenBeschikbaar = new Label()
                                    {
                                        Content = "geen resultaten beschikbaar",
                                        Height = Hoogte,
                                        Width = Breedte,
                                        HorizontalContentAlignment = HorizontalAlignment.Center,
                                        VerticalContentAlignment = VerticalAlignment.Center,
                                        FontStyle = FontStyles.Italic
                                    };

                                    Canvas.Children.Add(LabelGeenResultatenBeschikbaar);
                                }
                            }
                            else
                            {
                                Label LabelGeenResultatenBeschikbaar = new Label()
                                {
                                    Content = "geen resultaten beschikbaar",
                                    Height = Canvas.ActualHeight,
                                    Width = Canvas.ActualWidth,
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    FontStyle = FontStyles.Italic
                                };

                                Canvas.Children.Add(LabelGeenResultatenBeschikbaar);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Replaces only the translucent time mask on the selected canvas and leaves the chart
        /// polygons and labels in place. It uses the same result check, selector index and
        /// exception handling as Tekenen.
        /// </summary>
        public void MaskerTekenen()
        {
            try
            {
                if (ViewModel != null)
                {
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(this.ResultaatNummer) && !this.ResultaatNummer.Equals(-1))
                    {
                        var Canvassen = new List<Canvas>() { TotaalGrafiek, BergingGrafiek };
                        Canvas Canvas = Canvassen[GrafiekControl.SelectedIndex];

                        Double Breedte = Canvas.ActualWidth;
                        Double Hoogte = Canvas.ActualHeight;

                        // Rectangles are only ever added to the canvas here, so removing every
                        // Rectangle removes exactly the old mask. The removal runs before the size
                        // check, so a zero-size canvas is left without a mask.
                        var GrafiekenElementenVerwijderen = new List<UIElement>();
                        foreach (UIElement UIElement in Canvas.Children)
                        {
                            if (UIElement.GetType().Equals(typeof(Rectangle)))
                            {
                                GrafiekenElementenVerwijderen.Add(UIElement);
                            }
                        }

                        foreach (UIElement Element in GrafiekenElementenVerwijderen)
                        {
                            Canvas.Children.Remove(Element);
                        }

                        if (Breedte > 0 && Hoogte > 0)
                        {
                            MaskerUpToDate[GrafiekControl.SelectedIndex] = true;

                            Int32 VoorzieningGroepIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie;
                            Int32 VoorzieningIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie;

                            Int32 TijdstipIndex = ViewModel.Input.ResultaatInstellingen.Tijdstip;

                            // Starts as an empty collection rather than null, so when neither a
                            // group nor a provision is selected the count check skips drawing.
                            ObservableCollection<Resultaat> TijdVerloop = new ObservableCollection<Resultaat>();

                            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen.Count > 0 && !VoorzieningGroepIndex.Equals(-1))
                            {
                                TijdVerloop = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[VoorzieningGroepIndex].TijdVerloop;
                            }
                            else
                            {
                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0 && !VoorzieningIndex.Equals(-1))
                                {
                                    TijdVerloop = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].TijdVerloop;
                                }
                            }

                            if (TijdVerloop != null)
                            {
                                if (TijdVerloop.Count > 0)
                                {
                                    Int32 Tijden = TijdVerloop.Count;

                                    // The mask covers from the selected moment to the right edge,
                                    // with one extra pixel to hide the seam at the boundary. With
                                    // 61 samples, Tijdstip 20 and width 600, it starts at x 200
                                    // and is 401 pixels wide.
                                    Rectangle MaskerRectangle = new Rectangle()
                                    {
                                        Height = Hoogte,
                                        Width = ((System.Convert.ToDouble((Tijden - 1) - ViewModel.Input.ResultaatInstellingen.Tijdstip)) / (Tijden - 1)) * Breedte + 1,
                                        Fill = (System.Windows.Media.SolidColorBrush)new BrushConverter().ConvertFrom("#C8FFFFFF"),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom
                                    };

                                    Canvas.SetLeft(MaskerRectangle, ((System.Convert.ToDouble(ViewModel.Input.ResultaatInstellingen.Tijdstip)) / (Tijden - 1)) * Breedte);
                                    // Drawn above every chart polygon but below the two labels at
                                    // z 99, so the labels stay readable over the masked part.
                                    Panel.SetZIndex(MaskerRectangle, 98);
                                    Canvas.Children.Add(MaskerRectangle);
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
        /// Handles a change of the selected chart.
        /// </summary>
        private void GrafiekSelecteren(object sender, SelectionChangedEventArgs e)
        {
            // Queued at ContextIdle priority, which runs after pending layout and render work, so
            // the newly selected canvas has its actual size before Updaten checks the flags and
            // draws.
            this.Dispatcher.BeginInvoke(new Action(() => Updaten()), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
