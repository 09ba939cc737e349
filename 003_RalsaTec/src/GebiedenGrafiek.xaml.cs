using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    /// <summary>
    /// Interactielogica voor GebiedenGrafiek.xaml
    /// </summary>
    public partial class GebiedenGrafiek : UserControl
    {
        /// <summary>
        /// Taken from DataContext when the control loads. Both drawing methods return without
        /// drawing while it is null, so nothing appears before GrafiekLoaded has run with a
        /// ViewModel as DataContext.
        /// </summary>
        private ViewModel ViewModel;
        /// <summary>
        /// Cached from the hosting window in GrafiekLoaded and null when that window is not a
        /// MainWindow. The flyout check in the drawing methods goes through the static
        /// RalsaTec.MainWindow.Window instead of this field.
        /// </summary>
        private MainWindow MainWindow;
        /// <summary>
        /// One flag per tab of GrafiekControl: index 0 for TotaalGrafiek and 1 for BergingGrafiek.
        /// Tekenen only ever sets the selected tab's flag to true, and Updaten redraws a tab only
        /// while its flag is false. So making a chart redraw on the next Updaten means writing
        /// false into this public list.
        /// </summary>
        public List<bool> UpToDate = new List<bool>() { false, false };
        /// <summary>
        /// Same per-tab scheme for the mask overlay. MaskerTekenen sets the selected tab's entry to
        /// true, and Updaten calls MaskerTekenen only while that entry is false.
        /// </summary>
        public List<bool> MaskerUpToDate = new List<bool>() { false, false };
        /// <summary>
        /// Raised only from the ResultaatNummer CLR setter. Bindings, styles and XAML set a
        /// dependency property through SetValue directly, so a value that arrives that way does not
        /// raise this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region "GrafiekAlgemeen"

        /// <summary>
        /// In the designer the constructor returns before InitializeComponent. The canvases and the
        /// tab control from the XAML are then never created, and the designer shows an empty
        /// control.
        /// </summary>
        public GebiedenGrafiek()
        {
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
        /// Index into ViewModel.Input.ResultatenCollectie of the result this chart shows. Both
        /// drawing methods draw only when it equals the view model's selected ResultaatNummer, so a
        /// control bound to another number leaves its canvas unchanged. Result 0 is treated as
        /// having no time course, and -1 stops Tekenen.
        /// </summary>
        public int ResultaatNummer
        {
            get { return (int)GetValue(ResultaatNummerProperty); }
            set
            {
                SetValue(ResultaatNummerProperty, value);
                // Notifies only callers that assign through this wrapper. Assigning the same value
                // again still raises the event, because there is no equality check.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatNummer"));
            }
        }

        /// <summary>
        /// Registered with default value 0, so a control that is never given a number draws result
        /// 0 whenever that result is the selected one.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(GebiedenGrafiek), new PropertyMetadata(0));

        /// <summary>
        /// Handler for Loaded. Both casts use "as", so a DataContext of another type leaves
        /// ViewModel null and keeps both drawing methods idle.
        /// </summary>
        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = (DataContext as ViewModel);
            MainWindow = (Window.GetWindow(this) as MainWindow);
        }

        /// <summary>
        /// SizeChanged handler. A resize changes panel widths and heights, so the selected chart is
        /// rebuilt unconditionally instead of first checking UpToDate.
        /// </summary>
        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            Tekenen();
        }

        /// <summary>
        /// Redraws the selected tab only where its flags say it is stale. Tekenen runs first and,
        /// after a complete draw, calls MaskerTekenen itself, which sets MaskerUpToDate. The second
        /// check then normally finds the mask current and does not draw it twice. With no tab
        /// selected (index -1) nothing happens.
        /// </summary>
        public void Updaten()
        {
            if (!GrafiekControl.SelectedIndex.Equals(-1))
            {
                if (!UpToDate[GrafiekControl.SelectedIndex])
                {
                    Tekenen();
                }

                if (!MaskerUpToDate[GrafiekControl.SelectedIndex])
                {
                    MaskerTekenen();
                }
            }
        }

        /// <summary>
        /// Rebuilds the selected canvas from scratch. It removes every child, lays out one panel
        /// per charted Gebied, computes the shared vertical scale m, adds the Gebied code labels
        /// and the parameter polygons, and finally redraws the masks. It draws only when the view
        /// model is set and this control's ResultaatNummer is the selected one and not -1.
        /// </summary>
        public void Tekenen()
        {
            try
            {
                if (ViewModel != null)
                {
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && !ResultaatNummer.Equals(-1))
                    {
                        // A tab index picks its canvas by position in this list, so TotaalGrafiek
                        // must stay first and BergingGrafiek second to match the tab order and the
                        // two flag lists. With no tab selected, indexing with -1 throws
                        // ArgumentOutOfRangeException, which the ArgumentException handler at the
                        // end swallows.
                        var grafieken = new List<Canvas>() { TotaalGrafiek, BergingGrafiek };
                        var grafiek = grafieken[GrafiekControl.SelectedIndex];
                        // Clearing removes labels, polygons and previous mask rectangles alike,
                        // which is why MaskerTekenen is called again once all panels are drawn.
                        grafiek.Children.Clear();
                        // The canvas is expected to sit directly in a ScrollViewer. Panel widths
                        // are fitted to that viewport's width, while the canvas itself may be made
                        // wider so that it scrolls.
                        var scrollviewer = grafiek.Parent as ScrollViewer;
                        var breedte = grafiek.ActualWidth;
                        var hoogte = grafiek.ActualHeight;

                        // A canvas that has not been laid out yet, such as one on a tab never
                        // shown, has zero size. Then nothing is drawn and UpToDate stays false,
                        // which leaves the work to a later Updaten or resize.
                        if (breedte > 0 && hoogte > 0)
                        {
                            // Set before any drawing. A draw cut short by one of the caught
                            // exceptions therefore still counts as current for this tab until the
                            // flag is cleared.
                            UpToDate[GrafiekControl.SelectedIndex] = true;

                            // When the view model has no Gebieden at all, a centred italic label
                            // filling the canvas replaces the chart.
                            if (ViewModel.Input.Gebieden.Count > 0)
                            {
                                var g = 0d;
                                // Number of panels that fit side by side in the viewport before
                                // the canvas has to scroll. It is 3 unless the control sits in the
                                // large flyout.
                                var n = 3;

                                if (Parent is Grid)
                                {
                                    // The check is structural: the control's parent must be a Grid
                                    // whose own parent is MainWindow.Window.GebiedenGrootFlyout.
                                    // There the visible panel count comes from the chart settings.
                                    if ((Parent as Grid).Parent.Equals(RalsaTec.MainWindow.Window.GebiedenGrootFlyout))
                                    {
                                        n = ViewModel.Static.GrafiekInstellingen.AantalGebieden;
                                    }
                                }

                                // Only Gebieden with Grafiek set get a panel. The maximum pass and
                                // the drawing pass use the same filter, so panels follow the order
                                // of ViewModel.Input.Gebieden.
                                var aantalgebieden = ViewModel.Input.Gebieden.Where(Parameter => Parameter.Grafiek).Count();

                                // With more panels than fit, each panel is as wide as one of n
                                // slots, and the canvas grows to hold all of them with 5-pixel
                                // gaps. For example, a 605-pixel viewport with n = 3 gives g =
                                // (605 - 2·5) / 3 ≈ 198.3. For 5 panels the canvas is then 5·198.3
                                // + 4·5 ≈ 1011.7 wide.
                                if (aantalgebieden > n)
                                {
                                    g = (scrollviewer.ActualWidth - (n - 1) * 5) / n;
                                    grafiek.Width = g * aantalgebieden + (5 * (aantalgebieden - 1));
                                    breedte = g * aantalgebieden + (5 * (aantalgebieden - 1));
                                }
                                else
                                {
                                    // Otherwise the panels share the viewport exactly. Two panels
                                    // in 605 pixels give g = (605 - 5) / 2 = 300. The canvas width
                                    // is reset to the viewport width, undoing any earlier
                                    // widening.
                                    g = (scrollviewer.ActualWidth - (aantalgebieden - 1) * 5) / aantalgebieden;
                                    grafiek.Width = scrollviewer.ActualWidth;
                                    breedte = scrollviewer.ActualWidth;
                                }

                                // The bottom 25 pixels are reserved for the Gebied code labels,
                                // which are 25 high and anchored to the canvas bottom.
                                hoogte -= 25;
                                // One point per entry of Som, so within a panel the time steps are
                                // g / (aantaltijdstippen - 1) apart.
                                var aantaltijdstippen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.Count();

                                // Result 0 is drawn with two points. Its values come from the
                                // groups' fixed Resultaten at every index, so the two equal points
                                // give a flat band across the whole panel.
                                if (ResultaatNummer.Equals(0))
                                {
                                    aantaltijdstippen = 2;
                                }

                                var t = g / (aantaltijdstippen - 1);
                                // Group result whose value, plus the absolute Bal.dif, starts each
                                // group's total in the maximum pass.
                                var mvrz = "Vrz.in";
                                // Largest Gebied total. Every plotted value is divided by it, so
                                // the fullest Gebied reaches hoogte - 5 pixels and all panels
                                // share one vertical scale.
                                var m = 0d;

                                #region "Maximum"
                                //maximum bepalen
                                foreach (var gebied in ViewModel.Input.Gebieden.Where(Parameter => Parameter.Grafiek))
                                {
                                    // Total for one Gebied, summed over its groups. It uses final
                                    // values only (the last TijdVerloop entry, or the fixed
                                    // Resultaten for result 0), not the value at each time step.
                                    var h = 0d;

                                    foreach (var groep in gebied.Groepen)
                                    {
                                        // The code relies on a group's position in the input
                                        // VoorzieningGroepen being its position in the result's
                                        // VoorzieningGroepen as well.
                                        var gi = ViewModel.Input.VoorzieningGroepen.IndexOf(groep);
                                        var groepresultaten = new ObservableCollection<ResultaatParameter>();

                                        if (ResultaatNummer.Equals(0))
                                        {
                                            groepresultaten = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[gi].Resultaten;
                                        }
                                        else
                                        {
                                            // For a result with a time course, the final state is
                                            // the last TijdVerloop entry of the group.
                                            groepresultaten = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[gi].TijdVerloop.LastOrDefault().Resultaten;
                                        }

                                        // On the Berging tab the total is the sum of every
                                        // parameter with Berging set. For time results these
                                        // values come from the Maxima of the last time step rather
                                        // than from its Resultaten.
                                        if (GrafiekControl.SelectedIndex.Equals(1))
                                        {
                                            foreach (var parameter in ViewModel.Static.TijdGrafiekParameters)
                                            {
                                                if (parameter.Berging)
                                                {
                                                    if (ResultaatNummer.Equals(0))
                                                    {
                                                        h += groepresultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals(parameter.Naam)).FirstOrDefault().Double.Value;
                                                    }
                                                    else
                                                    {
                                                        h += ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[gi].TijdVerloop.LastOrDefault().Maxima.Where(ResultaatParameter => ResultaatParameter.Naam.Equals(parameter.Naam)).FirstOrDefault().Double.Value;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //inlaatvariabele volumes meetellen op diepste punt
                                            h += groepresultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals(mvrz)).FirstOrDefault().Double.Value + Math.Abs(groepresultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Bal.dif")).FirstOrDefault().Double.Value);

                                            // Volumes that this group's voorzieningen pass on to
                                            // another group inside the same Gebied are subtracted
                                            // below. Such transfers then do not add to the
                                            // Gebied's total a second time.
                                            foreach (var voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(groep)))
                                            {
                                                // The result row for this voorziening is found by
                                                // its own Omschrijving in Resultaten[2] and its
                                                // group's Omschrijving in Resultaten[1].
                                                // Resultaten[0] holds the number that relations
                                                // refer to through Van. A missing row makes
                                                // FirstOrDefault return null and ends the draw in
                                                // the NullReferenceException handler.
                                                var voorzieningresultaat = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(voorziening.Omschrijving) && Parameter.Resultaten[1].String.Equals(groep.Omschrijving)).FirstOrDefault().Resultaten[0].Int.Value;

                                                //ledigingsvolumes aftrekken
                                                if (voorziening.Onderdeel.LedigingVariabel)
                                                {
                                                    //2e ledigingsvariabele weghalen
                                                    if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() != null)
                                                    {
                                                        // A "led" value of -1 means no target is set. Any
                                                        // other value is an index into
                                                        // ViewModel.Input.Voorzieningen, and that target's
                                                        // group decides whether the volume stays inside this
                                                        // Gebied.
                                                        if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value.Equals(-1))
                                                        {
                                                            // Only when the target's group belongs to this same
                                                            // Gebied is the group's Vrz.led1 subtracted.
                                                            if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value].Groep))
                                                            {
                                                                h -= groepresultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Vrz.led1")).FirstOrDefault().Double.Value;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Second emptying target: same test on "led2",
                                                // subtracting Vrz.led2.
                                                if (voorziening.Onderdeel.ExtraLedigingVariabel)
                                                {
                                                    //2e ledigingsvariabele weghalen
                                                    if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault() != null)
                                                    {
                                                        if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault().Int.Value.Equals(-1))
                                                        {
                                                            if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault().Int.Value].Groep))
                                                            {
                                                                h -= groepresultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Vrz.led2")).FirstOrDefault().Double.Value;
                                                            }
                                                        }
                                                    }
                                                }

                                                //doorlaatvolumes aftrekken
                                                if (voorziening.Onderdeel.DoorlaatVariabel)
                                                {
                                                    //2e doorlaatvariabele weghalen
                                                    if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl")).FirstOrDefault() != null)
                                                    {
                                                        // Doorlaat volumes are taken from relations instead
                                                        // of group results. Each type 6 relation leaving
                                                        // this voorziening whose target group lies in this
                                                        // Gebied has the Dbt_vol of its last time step
                                                        // subtracted.
                                                        if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl")).FirstOrDefault().Int.Value.Equals(-1))
                                                        {
                                                            var relaties = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Relaties.Where(Parameter => Parameter.Van.Equals(voorzieningresultaat) && Parameter.Type.Equals(6));
                                                            foreach (var relatieresultaat in relaties)
                                                            {
                                                                // Naar is one-based, hence the -1 when indexing the
                                                                // result's Voorzieningen. The target group is then
                                                                // found by matching that row's group Omschrijving in
                                                                // Resultaten[1].
                                                                var nvg = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[relatieresultaat.Naar - 1].Resultaten[1].String)).FirstOrDefault();

                                                                if (gebied.Groepen.Contains(nvg))
                                                                {
                                                                    h -= relatieresultaat.TijdVerloop.LastOrDefault().Resultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (voorziening.Onderdeel.ExtraDoorlaatVariabel)
                                                {
                                                    //2e doorlaatvariabele weghalen
                                                    if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault() != null)
                                                    {
                                                        // The second doorlaat works the same way but with
                                                        // relation type 7.
                                                        if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault().Int.Value.Equals(-1))
                                                        {
                                                            var relaties = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Relaties.Where(Parameter => Parameter.Van.Equals(voorzieningresultaat) && Parameter.Type.Equals(7));
                                                            foreach (var relatieresultaat in relaties)
                                                            {
                                                                var nvg = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[relatieresultaat.Naar - 1].Resultaten[1].String)).FirstOrDefault();

                                                                if (gebied.Groepen.Contains(nvg))
                                                                {
                                                                    h -= relatieresultaat.TijdVerloop.LastOrDefault().Resultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                //overloopvolumes aftrekken
                                                if (voorziening.Onderdeel.OverloopVariabel)
                                                {
                                                    //2e overloopvariabele weghalen
                                                    if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                                                    {
                                                        // The overloop target is tested like the "led"
                                                        // target. When it lies in this Gebied, the group's
                                                        // Vrz.ovl is subtracted.
                                                        if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value.Equals(-1))
                                                        {
                                                            if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value].Groep))
                                                            {
                                                                h -= groepresultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Vrz.ovl")).FirstOrDefault().Double.Value;
                                                            }

                                                            // Where KoppelingMogelijk is set, type 3 relations
                                                            // out of this voorziening are also checked, and
                                                            // their final Dbt_vol is subtracted for targets in
                                                            // this Gebied. This runs whether or not the "ovl"
                                                            // target itself lies in the Gebied.
                                                            if (voorziening.Onderdeel.KoppelingMogelijk)
                                                            {
                                                                var relaties = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Relaties.Where(Parameter => Parameter.Van.Equals(voorzieningresultaat) && Parameter.Type.Equals(3));

                                                                foreach (var relatieresultaat in relaties)
                                                                {
                                                                    var nvg = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[relatieresultaat.Naar - 1].Resultaten[1].String)).FirstOrDefault();

                                                                    if (gebied.Groepen.Contains(nvg))
                                                                    {
                                                                        h -= relatieresultaat.TijdVerloop.LastOrDefault().Resultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                //wos volumes aftrekken
                                                if (voorziening.Onderdeel.NooduitlaatMogelijk)
                                                {
                                                    //2e wosariabele weghalen
                                                    if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault() != null)
                                                    {
                                                        // Same test on the "wos" target, subtracting the
                                                        // group's Vrz.wos when that target's group is in
                                                        // this Gebied.
                                                        if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault().Int.Value.Equals(-1))
                                                        {
                                                            if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault().Int.Value].Groep))
                                                            {
                                                                h -= groepresultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Vrz.wos")).FirstOrDefault().Double.Value;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    //maximum over alle gebieden
                                    if (h > m)
                                    {
                                        // m ends as the largest Gebied total. If every total is 0
                                        // or negative it stays 0.
                                        m = h;
                                    }
                                }
                                #endregion

                                #region "GrafiekTekenen"
                                // Panel position of the current Gebied among the charted ones. It
                                // fixes the panel's left edge x = gi2 · (g + 5).
                                var gi2 = 0;
                                //grafiekwaarden plotten
                                foreach (var gebied in ViewModel.Input.Gebieden.Where(Parameter => Parameter.Grafiek))
                                {
                                    // Running sums per time step for the non-Particulier groups
                                    // (l) and the Particulier groups (fo) of this Gebied. They are
                                    // created once per Gebied and keep growing through the
                                    // parameter loop. Each parameter's polygon therefore shows the
                                    // sum of itself and all parameters drawn before it, which
                                    // stacks the areas.
                                    var l = new double[aantaltijdstippen];
                                    var fo = new double[aantaltijdstippen];

                                    for (var i = 0; i < aantaltijdstippen; i++)
                                    {
                                        l[i] = 0;
                                        fo[i] = 0;
                                    }

                                    #region "Gebiedsnaam"
                                    // With g = 300, the second panel (gi2 = 1) starts at 305, one
                                    // panel width plus the 5-pixel gap.
                                    var x = gi2 * (g + 5);

                                    var gebiednaamlabel = new Label
                                    {
                                        Width = g,
                                        Height = 25,
                                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                        VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                                        Content = gebied.Code
                                    };

                                    // The label spans the full panel width at the canvas bottom,
                                    // inside the 25 pixels removed from hoogte.
                                    Canvas.SetLeft(gebiednaamlabel, x);
                                    Canvas.SetBottom(gebiednaamlabel, 0);
                                    grafiek.Children.Add(gebiednaamlabel);
                                    #endregion

                                    #region "Parameters"
                                    // Parameters are drawn in list order on top of the growing
                                    // running sums. For example, if the first parameter is 10 and
                                    // the second 5 at some time step, their polygons reach 10 and
                                    // 15. Because the first sits in front, the second is visible
                                    // only as the band between 10 and 15.
                                    foreach (var parameter in ViewModel.Static.TijdGrafiekParameters)
                                    {
                                        // On the Totaal tab (index 0) every parameter is drawn,
                                        // and on the Berging tab only those with Berging set.
                                        // "Inl.ovl" is never drawn and so never enters the running
                                        // sums.
                                        if (grafieken.IndexOf(grafiek).Equals(0) || parameter.Berging)
                                        {
                                            if (!parameter.Naam.Equals("Inl.ovl"))
                                            {
                                                var pi = ViewModel.Static.TijdGrafiekParameters.IndexOf(parameter);
                                                // pl outlines the top polygon (non-Particulier) and
                                                // pr the bottom one (Particulier). Each gets one
                                                // point per time step, plus two closing points if it
                                                // is drawn.
                                                var pl = new PointCollection();
                                                var pr = new PointCollection();
                                                // Whether any positive value was seen. A polygon
                                                // whose flag stays false is not added, so parameters
                                                // that are zero throughout leave no shape.
                                                var lpb = false;
                                                var rpb = false;
                                                // Left x where each polygon starts, with -1 meaning
                                                // no positive value has been found yet.
                                                var ml = -1d;
                                                var mr = -1d;


                                                // For each time step all groups of the Gebied are
                                                // added into l and fo first, then one point is added
                                                // to each outline.
                                                for (var i = 0; i < aantaltijdstippen; i++)
                                                {
                                                    foreach (var groep in gebied.Groepen)
                                                    {
                                                        #region "flag inzet berekeningen"
                                                        var gi = ViewModel.Input.VoorzieningGroepen.IndexOf(groep);
                                                        // Result numbers (Resultaten[0]) of this group's
                                                        // voorzieningen, used below to find the relations
                                                        // for the doorlaat and Vrz.mvd parameters.
                                                        var voorzieningen = new List<int>();
                                                        // Cleared when the current parameter is a transfer
                                                        // from this group into another group of the same
                                                        // Gebied. The group then contributes nothing for
                                                        // this parameter at this time step, which keeps
                                                        // transfers inside a Gebied out of the chart.
                                                        var doorgaan = true;

                                                        foreach (var voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(groep)))
                                                        {
                                                            voorzieningen.Add(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(voorziening.Omschrijving) && Parameter.Resultaten[1].String.Equals(groep.Omschrijving)).FirstOrDefault().Resultaten[0].Int.Value);

                                                            #region "ledigingsvariabelen"
                                                            // For Vrz.led, a group with a voorziening whose
                                                            // "led" target lies in a group of this Gebied is
                                                            // skipped.
                                                            if (voorziening.Onderdeel.LedigingVariabel && parameter.Naam.Equals("Vrz.led"))
                                                            {
                                                                //2e ledigingsvariabele weghalen
                                                                if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() != null)
                                                                {
                                                                    if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value.Equals(-1))
                                                                    {
                                                                        if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value].Groep))
                                                                        {
                                                                            doorgaan = false;
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // Same for the "led2" target.
                                                            if (voorziening.Onderdeel.ExtraLedigingVariabel && parameter.Naam.Equals("Vrz.led"))
                                                            {
                                                                //2e ledigingsvariabele weghalen
                                                                if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault() != null)
                                                                {
                                                                    if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault().Int.Value.Equals(-1))
                                                                    {
                                                                        if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault().Int.Value].Groep))
                                                                        {
                                                                            doorgaan = false;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            #endregion

                                                            #region "overloopvariabelen"
                                                            // For Vrz.ovl, a group whose overloop target lies in
                                                            // this Gebied is skipped.
                                                            if (voorziening.Onderdeel.OverloopVariabel && parameter.Naam.Equals("Vrz.ovl"))
                                                            {
                                                                //2e overloopvariabele weghalen
                                                                if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                                                                {
                                                                    if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value.Equals(-1))
                                                                    {
                                                                        if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value].Groep))
                                                                        {
                                                                            doorgaan = false;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            #endregion

                                                            #region "wosvariabelen"
                                                            // For Vrz.wos, a group whose "wos" target lies in
                                                            // this Gebied is skipped.
                                                            if (voorziening.Onderdeel.NooduitlaatMogelijk && parameter.Naam.Equals("Vrz.wos"))
                                                            {
                                                                //2e wosvariabele weghalen
                                                                if (voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault() != null)
                                                                {
                                                                    if (!voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault().Int.Value.Equals(-1))
                                                                    {
                                                                        if (gebied.Groepen.Contains(ViewModel.Input.Voorzieningen[voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault().Int.Value].Groep))
                                                                        {
                                                                            doorgaan = false;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            #endregion
                                                        }
                                                        #endregion

                                                        if (doorgaan)
                                                        {
                                                            //resultaat parameter bepalen
                                                            var gpr = new ObservableCollection<ResultaatParameter>();

                                                            // For result 0 the same fixed Resultaten are used at
                                                            // every i. Otherwise entry i of the group's
                                                            // TijdVerloop is used, so that list needs at least
                                                            // aantaltijdstippen entries. A shorter one throws
                                                            // ArgumentOutOfRangeException, which ends the draw.
                                                            if (ResultaatNummer.Equals(0))
                                                            {
                                                                gpr = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[gi].Resultaten;
                                                            }
                                                            else
                                                            {
                                                                gpr = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[gi].TijdVerloop[i].Resultaten;
                                                            }

                                                            #region "bepaal resultaat"
                                                            var ge = 0d;

                                                            // Doorlaat parameters are computed from relations
                                                            // that leave the Gebied rather than read from the
                                                            // group's results.
                                                            if (parameter.Naam.Equals("Vrz.drl1") || parameter.Naam.Equals("Vrz.drl2"))
                                                            {
                                                                //bepaal type 6 relatie volume - relatieresultaat = doorlaatvolume
                                                                var type = 0;
                                                                // The relation type comes from the last character of
                                                                // the name. "Vrz.drl1" gives 1 + 5 = 6 and
                                                                // "Vrz.drl2" gives 2 + 5 = 7, the types used for
                                                                // "drl" and "drl2" in the maximum pass.
                                                                int.TryParse(parameter.Naam[parameter.Naam.Length - 1].ToString(), out type);
                                                                type += 5;

                                                                foreach (var voorzieningresultaat in voorzieningen)
                                                                {
                                                                    var relaties = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Relaties.Where(Parameter => Parameter.Van.Equals(voorzieningresultaat) && Parameter.Type.Equals(type));
                                                                    foreach (var relatieresultaat in relaties)
                                                                    {
                                                                        var nvg = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[relatieresultaat.Naar - 1].Resultaten[1].String)).FirstOrDefault();

                                                                        // Only relations whose target group lies outside
                                                                        // this Gebied count here. This is the reverse of the
                                                                        // maximum pass, which subtracts those inside it.
                                                                        if (!gebied.Groepen.Contains(nvg))
                                                                        {
                                                                            // Result 0 has no per-step relation values, so its
                                                                            // final entry is used. Otherwise the entry for time
                                                                            // step i is used.
                                                                            if (ResultaatNummer.Equals(0))
                                                                            {
                                                                                ge += relatieresultaat.TijdVerloop.LastOrDefault().Resultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                                                            }
                                                                            else
                                                                            {
                                                                                ge += relatieresultaat.TijdVerloop[i].Resultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else if (parameter.Naam.Equals("Vrz.mvd"))
                                                            {
                                                                //bepaal type 3 relatie volume - relatieresultaat = overloopvolume
                                                                var type = 3;

                                                                foreach (var voorzieningresultaat in voorzieningen)
                                                                {
                                                                    var relaties = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Relaties.Where(Parameter => Parameter.Van.Equals(voorzieningresultaat) && Parameter.Type.Equals(type));
                                                                    foreach (var relatieresultaat in relaties)
                                                                    {
                                                                        var nvg = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[relatieresultaat.Naar - 1].Resultaten[1].String)).FirstOrDefault();

                                                                        if (!gebied.Groepen.Contains(nvg))
                                                                        {
                                                                            if (ResultaatNummer.Equals(0))
                                                                            {
                                                                                ge += relatieresultaat.TijdVerloop.LastOrDefault().Resultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                                                            }
                                                                            else
                                                                            {
                                                                                ge += relatieresultaat.TijdVerloop[i].Resultaten.Where(ResultaatParameter => ResultaatParameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Any other parameter is read by name from the
                                                                // group's results for this step. A name that is not
                                                                // there ends the draw in the NullReferenceException
                                                                // handler.
                                                                ge = gpr.Where(ResultaatParameter => ResultaatParameter.Naam.Equals(parameter.Naam)).FirstOrDefault().Double.Value;
                                                            }
                                                            #endregion

                                                            // The first positive value fixes where the polygon
                                                            // begins, one time step before it, so the shape
                                                            // rises from zero. With 5 time steps and g = 200, a
                                                            // first positive value at i = 2 starts the polygon
                                                            // at x + 1/4 · 200 = x + 50. At i = 0 it starts at x
                                                            // itself.
                                                            if (ge > 0)
                                                            {
                                                                // Particulier groups feed the bottom polygon (fo,
                                                                // mr, rpb), and all other groups feed the top
                                                                // polygon (l, ml, lpb).
                                                                if (groep.Particulier)
                                                                {
                                                                    rpb = true;

                                                                    //mr gelijk -1, begin flag in canvas
                                                                    if (mr.Equals(-1d))
                                                                    {
                                                                        if (i > 0)
                                                                        {
                                                                            mr = x + (i - 1) / ((double)aantaltijdstippen - 1) * g;
                                                                        }
                                                                        else
                                                                        {
                                                                            mr = x + i / ((double)aantaltijdstippen - 1) * g;
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    lpb = true;

                                                                    //ml gelijk aan -1, begin flag in canvas
                                                                    if (ml.Equals(-1d))
                                                                    {
                                                                        if (i > 0)
                                                                        {
                                                                            ml = x + (i - 1) / ((double)aantaltijdstippen - 1) * g;
                                                                        }
                                                                        else
                                                                        {
                                                                            ml = x + i / ((double)aantaltijdstippen - 1) * g;
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            //voeg op juiste index de waarde toe
                                                            if (groep.Particulier)
                                                            {
                                                                // Values are added whether positive or not. Only the
                                                                // start point and the drawn flags depend on ge > 0.
                                                                fo[i] += ge;
                                                            }
                                                            else
                                                            {
                                                                l[i] += ge;
                                                            }
                                                        }
                                                    }

                                                    //volgende flag
                                                    pl.Add(new Point(x + i / ((double)aantaltijdstippen - 1) * g, l[i] / m * (hoogte - 5)));
                                                    // The top polygon grows downward from y = 0 by l[i]
                                                    // / m · (hoogte - 5), and the bottom one grows
                                                    // upward from hoogte. With hoogte 375 and a running
                                                    // sum of half of m, the top point is at y = 185 and
                                                    // the bottom one at y = 375 - 185 = 190.
                                                    pr.Add(new Point(x + i / ((double)aantaltijdstippen - 1) * g, hoogte - (fo[i] / m * (hoogte - 5))));
                                                }

                                                //eind uiterst rechts
                                                if (lpb)
                                                {
                                                    // The panel's right edge works out to x + g. The
                                                    // outline runs along y = 0 to that edge and back to
                                                    // ml. The polygon's implicit closing edge then
                                                    // returns to the first point at x.
                                                    pl.Add(new Point((gi2 + 1) * g + (gi2 * 5), 0));

                                                    //eind bevestigen
                                                    pl.Add(new Point(ml, 0));
                                                    // The tooltip and fill come from the parameter, so
                                                    // every panel shows the same parameter in the same
                                                    // colour.
                                                    var lp = new Polygon
                                                    {
                                                        ToolTip = parameter.Omschrijving,
                                                        Points = pl,
                                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                        Fill = parameter.Kleur
                                                    };

                                                    // Earlier parameters get a higher z-index (Count -
                                                    // index), so a smaller running sum is drawn in front
                                                    // of the larger ones behind it. With 4 parameters,
                                                    // index 0 gets 4 and index 3 gets 1.
                                                    Panel.SetZIndex(lp, ViewModel.Static.TijdGrafiekParameters.Count - ViewModel.Static.TijdGrafiekParameters.IndexOf(parameter));
                                                    grafiek.Children.Add(lp);
                                                }

                                                //eindpunten vormen, uiterst rechts
                                                if (rpb)
                                                {
                                                    // The bottom outline is closed along y = hoogte, the
                                                    // top of the label strip, from the panel's right
                                                    // edge back to mr.
                                                    pr.Add(new Point((gi2 + 1) * g + (gi2 * 5), hoogte));
                                                    pr.Add(new Point(mr, hoogte));
                                                    var rp = new Polygon
                                                    {
                                                        ToolTip = parameter.Omschrijving,
                                                        Points = pr,
                                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                        Fill = parameter.Kleur
                                                    };

                                                    Panel.SetZIndex(rp, ViewModel.Static.TijdGrafiekParameters.Count - ViewModel.Static.TijdGrafiekParameters.IndexOf(parameter));

                                                    grafiek.Children.Add(rp);
                                                }
                                            }
                                        }
                                    }
                                    #endregion

                                    // Next charted Gebied moves one panel width plus the 5-pixel
                                    // gap to the right.
                                    gi2++;
                                }
                                #endregion

                                // Re-adds the masks that Children.Clear removed. It is reached
                                // only when every panel was drawn without an exception.
                                MaskerTekenen();
                            }
                            else
                            {
                                // Sized to the whole canvas, with hoogte still the full height
                                // because the label strip is reserved only on the chart path.
                                var geengebiedenlabel = new Label
                                {
                                    Content = "geen gebieden beschikbaar",
                                    Height = hoogte,
                                    Width = breedte,
                                    HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                                    VerticalContentAlignment = System.Windows.VerticalAlignment.Center,
                                    FontStyle = System.Windows.FontStyles.Italic
                                };

                                grafiek.Children.Add(geengebiedenlabel);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Replaces only the mask rectangles on the selected canvas and leaves labels and polygons
        /// alone, so a new time step shows without rebuilding the chart. It draws only when
        /// ResultaatNummer is the selected one and above 0, since result 0 has no time axis.
        /// </summary>
        public void MaskerTekenen()
        {
            try
            {
                if (ViewModel != null)
                {
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && ResultaatNummer > 0)
                    {
                        var grafieken = new List<Canvas>() { TotaalGrafiek, BergingGrafiek };
                        var grafiek = grafieken[GrafiekControl.SelectedIndex];
                        var scrollviewer = grafiek.Parent as ScrollViewer;
                        // Sizes come from the ScrollViewer viewport, not from the canvas that
                        // Tekenen may have widened. The width is replaced below by the same panel
                        // layout that Tekenen uses.
                        var breedte = scrollviewer.ActualWidth;
                        var hoogte = scrollviewer.ActualHeight;
                        var verweideren = new List<UIElement>();

                        #region "oude vormen gelijk inladen"
                        //verwijderen van elementen kan niet binnen de for-next lus omdat je de foreach anders verlaat
                        foreach (UIElement uie in grafiek.Children)
                        {
                            // Exact type comparison, so only plain Rectangle children count as
                            // masks. Tekenen adds only Label and Polygon elements besides them.
                            if (uie.GetType().Equals(typeof(Rectangle)))
                            {
                                verweideren.Add(uie);
                            }
                        }
                        #endregion

                        //verwijderen
                        foreach (var uie in verweideren)
                        {
                            grafiek.Children.Remove(uie);
                        }

                        // The old masks are already gone at this point. A zero-size viewport
                        // therefore leaves the canvas without masks and MaskerUpToDate false.
                        if (breedte > 0 && hoogte > 0)
                        {
                            MaskerUpToDate[GrafiekControl.SelectedIndex] = true;

                            if (ViewModel.Input.Gebieden.Count > 0)
                            {
                                var g = 0d;
                                var n = 3;

                                // Same panel layout as in Tekenen, so the masks line up with the
                                // panels. Any change to the layout there has to be made here as
                                // well.
                                if (Parent is Grid)
                                {
                                    if ((Parent as Grid).Parent.Equals(RalsaTec.MainWindow.Window.GebiedenGrootFlyout))
                                    {
                                        n = ViewModel.Static.GrafiekInstellingen.AantalGebieden;
                                    }
                                }

                                var aantalgebieden = ViewModel.Input.Gebieden.Where(Parameter => Parameter.Grafiek).Count();

                                if (aantalgebieden > n)
                                {
                                    g = (scrollviewer.ActualWidth - (n - 1) * 5) / n;
                                    grafiek.Width = g * aantalgebieden + (5 * (aantalgebieden - 1));
                                    breedte = g * aantalgebieden + (5 * (aantalgebieden - 1));
                                }
                                else
                                {
                                    g = (scrollviewer.ActualWidth - (aantalgebieden - 1) * 5) / aantalgebieden;
                                    grafiek.Width = scrollviewer.ActualWidth;
                                    breedte = scrollviewer.ActualWidth;
                                }

                                // Keeps the masks clear of the 25-pixel label strip, matching the
                                // reduced hoogte in Tekenen.
                                hoogte -= 25;
                                var tijdstip = ViewModel.Input.ResultaatInstellingen.Tijdstip;
                                var aantaltijdstippen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.Count();
                                var t = g / (aantaltijdstippen - 1);

                                //nieuwe vormen
                                var gi2 = 0;
                                foreach (var gebied in ViewModel.Input.Gebieden.Where(Parameter => Parameter.Grafiek))
                                {
                                    // Each mask covers the panel from the selected Tijdstip to its
                                    // right edge, plus one pixel. With 11 time steps, g = 200 and
                                    // Tijdstip 4, it starts at x + 4/10 · 200 = x + 80 and is 6/10
                                    // · 200 + 1 = 121 wide. The ARGB fill is white with partial
                                    // alpha, so the chart behind stays faintly visible.
                                    var mask = new Rectangle
                                    {
                                        Height = hoogte,
                                        Width = (aantaltijdstippen - 1 - ViewModel.Input.ResultaatInstellingen.Tijdstip) / ((double)aantaltijdstippen - 1) * g + 1,
                                        Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#C8FFFFFF"),
                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                        VerticalAlignment = System.Windows.VerticalAlignment.Bottom
                                    };

                                    Canvas.SetLeft(mask, ((gi2) * (g + 5)) + (ViewModel.Input.ResultaatInstellingen.Tijdstip / ((double)aantaltijdstippen - 1) * g));
                                    // Anchored 25 pixels above the bottom so the Gebied codes stay
                                    // uncovered. The height hoogte reaches the top of the
                                    // viewport.
                                    Canvas.SetBottom(mask, 25);
                                    // Z-index 98 puts the mask in front of the polygons, whose
                                    // z-index is at most the number of TijdGrafiekParameters.
                                    Panel.SetZIndex(mask, 98);
                                    grafiek.Children.Add(mask);
                                    gi2++;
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
        /// Fired when the tab selection changes. The update is queued at ContextIdle, a priority
        /// below layout and rendering, so the newly shown canvas is measured before Updaten reads
        /// its size. A canvas that had never been shown would otherwise still be zero-size, and
        /// Tekenen would leave it empty.
        /// </summary>
        private void GrafiekSelecteren(object sender, SelectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Updaten();
            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        #endregion
    }
}
