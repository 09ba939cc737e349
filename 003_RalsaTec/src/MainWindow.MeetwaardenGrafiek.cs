/*
 * Draws the measurement chart for the selected location on a canvas, and creates or renames
 * location groups and locations in the ProevenBoom tree. The chart routine first scans the visible
 * measurement points for the vertical range and earliest date. It then places each point's
 * segments left to right at one unit per minute, with a start-date line for each separate run,
 * hour gridlines and discharge bars from the location's Lozingen. The tree handlers work on
 * ProevenBoom, the ViewModel.Static collections and the folders under the ProevenDirectory
 * setting. Dialog results arrive in a continuation, so UI changes go through the Dispatcher.
 */
namespace RalsaTec {
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using Microsoft.CSharp.RuntimeBinder;
    using Microsoft.Maps.MapControl.WPF;
    using Microsoft.Win32;
    using NGif;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Net.Http;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.Xml.Serialization;
    using Path = System.IO.Path;

    public partial class MainWindow : MetroWindow, INotifyPropertyChanged {

        #region MEETWAARDEGRAFIEK
        /// <summary>
        /// The sender is the canvas itself, and the whole chart is rebuilt on every call. With no
        /// location selected nothing happens, and whatever the canvas already shows stays there.
        /// </summary>
        private void MeetwaardenGrafiekTekenen(object sender, EventArgs e) {
            if(ViewModel.Static.Instellingen.LocatieSelectie != null) {
                Canvas MeetwaardenGrafiekCanvas = (Canvas)sender;
                // DatumLijnen is cleared together with the canvas because it is refilled in this
                // pass and read again further down for the hour gridlines. Old entries would draw
                // lines at positions from a previous layout.
                MeetwaardenGrafiekCanvas.Children.Clear();
                ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.Clear();

                // Before layout the canvas has zero size. In that case it stays empty after the
                // clear above and is drawn on a later call.
                if(MeetwaardenGrafiekCanvas.ActualWidth > 0 && MeetwaardenGrafiekCanvas.ActualHeight > 0) {
                    double canvasBreedte = MeetwaardenGrafiekCanvas.ActualWidth;
                    double canvasHoogte = MeetwaardenGrafiekCanvas.ActualHeight;
                    // The default DateTime counts as "not yet set": the first point with data
                    // always overwrites it.
                    DateTime minduur = new DateTime();
                    // maxwaterstand starts at 0 and minwaterstand at -1. Both count as unset only
                    // until the first measurement point with data has set them.
                    double maxwaterstand = 0.0;
                    double minwaterstand = -1.0;
                    // grenzenGezet becomes true after the first visible point with measurements.
                    // Until then that point's rounded minimum and maximum are taken without
                    // comparison.
                    bool grenzenGezet = false;
                    // scrollWidth holds the right edge of the furthest segment, which later
                    // decides the canvas width.
                    double scrollWidth = 0.0;

                    foreach(Meetpunt meetpunt in ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten.Where(Parameter => Parameter.Zichtbaar)) {
                        if(meetpunt.Meetwaarden.Count > 0) {
                            double maxreferentieniveau;

                            foreach(Sensor sensor in meetpunt.Sensoren) {
                                // Reference levels use a comma or a dot as the decimal sign, so
                                // "1,25" becomes 1.25. An unparsable or null level yields 0, and
                                // because the maximum starts at 0, only positive levels can raise
                                // the top of the chart.
                                Double.TryParse(sensor.ReferentieNiveau?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out maxreferentieniveau);
                                if(maxreferentieniveau > maxwaterstand) { maxwaterstand = maxreferentieniveau; }
                            }
                            // The bounds are floored and ceiled to whole units, so data from 0.37
                            // to 2.1 give a range of 0 to 3. A reference level of 3.5 stays the
                            // maximum, because the ceiling of 3 is lower.
                            if((Math.Floor(meetpunt.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP)) < minwaterstand) || !grenzenGezet) { 
                                minwaterstand = Math.Floor(meetpunt.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP));
                            }
                            if((Math.Ceiling(meetpunt.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP)) > maxwaterstand) || (!grenzenGezet && maxwaterstand.Equals(0.0))) {
                                maxwaterstand = Math.Ceiling(meetpunt.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP));
                            }
                            if(meetpunt.Meetwaarden.Min(Parameter => Parameter.Datum) < minduur || minduur.Equals(new DateTime())) { minduur = meetpunt.Meetwaarden.Min(Parameter => Parameter.Datum); }
                            grenzenGezet = true;
                        }
                    }
                    // 30 units are kept free below the plot for the date labels, which are 25 high
                    // and sit under the charts placed at bottom 25.
                    canvasHoogte -= 30;
                    bool dataAanwezig = false;
                    // Segments of all visible points are gathered and sorted by StartDatum.
                    // Breedtes runs parallel to this sorted list and holds each segment's left x
                    // position.
                    ObservableCollection<Segment> SegmentenLijst = new ObservableCollection<Segment>();

                    foreach(Meetpunt meetpunt in ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten.Where(Parameter => Parameter.Zichtbaar)) {
                        foreach(Segment Segment in meetpunt.Segmenten) {
                            SegmentenLijst.Add(Segment);
                        }
                    }
                    SegmentenLijst = new ObservableCollection<Segment>(SegmentenLijst.OrderBy(Parameter => Parameter.StartDatum));
                    double[] Breedtes = new double[SegmentenLijst.Count];

                    foreach(Segment Segment in SegmentenLijst) {
                        bool TekenStartdatum = false;
                        // The owning point is searched among all points of the location, not only
                        // the visible ones. If a segment were in two points, the first one would
                        // win.
                        Meetpunt SegmentMeetpunt = ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten.Where(Parameter => Parameter.Segmenten.Contains(Segment)).FirstOrDefault();
                        // Both segment bounds are inclusive when picking the measurements to draw.
                        ObservableCollection<Meetwaarde> SegmentMeetwaarden = new ObservableCollection<Meetwaarde>(SegmentMeetpunt.Meetwaarden.Where(Parameter => Parameter.Datum >= Segment.StartDatum && Parameter.Datum <= Segment.EindDatum));

                        // A NullReferenceException or ArgumentException while placing a segment
                        // drops just that segment. Its Breedtes entry then keeps whatever value it
                        // had.
                        try {
                            // The test is on the whole point's measurements, so a segment whose
                            // date range holds none is still positioned and drawn.
                            if(SegmentMeetpunt.Meetwaarden.Count > 0) {
                                dataAanwezig = true;

                                // The chart's visibility follows the point's Zichtbaar through
                                // BoolVisibilityConverter. Its tooltip comes from this window's
                                // MeetwaardeTooltip, and its colour from the point's Kleur.
                                Binding meetwaardeZichtbaarheidBinding = new Binding() { Source = SegmentMeetpunt, Path = new PropertyPath("Zichtbaar"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, 
                                                                                      Mode = BindingMode.TwoWay, Converter = new BoolVisibilityConverter() };
                                Binding meetwaardeTooltipBinding = new Binding() { Source = this, Path = new PropertyPath("MeetwaardeTooltip"), ValidatesOnExceptions = true,
                                                                               UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                                Binding meetwaardeKleurBinding = new Binding() { Source = SegmentMeetpunt, Path = new PropertyPath("Kleur"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                                                        Mode = BindingMode.TwoWay, Converter = new ColorBrushConverter() };
                                // The chart gets the plot height, the common vertical range and
                                // the segment start as its time origin. Its width is one unit per
                                // minute, so a six-hour segment is 360 wide.
                                MeetwaardenGrafiek Grafiek = new MeetwaardenGrafiek(SegmentMeetwaarden, canvasHoogte, minwaterstand, maxwaterstand, Segment.StartDatum, meetwaardeKleurBinding) {
                                                             Height = canvasHoogte, Width = (Segment.EindDatum - Segment.StartDatum).TotalMinutes };
                                Breedtes[SegmentenLijst.IndexOf(Segment)] = 0;

                                // The first segment in start order always sits at x=0 and gets a
                                // start-date line.
                                if(SegmentenLijst.IndexOf(Segment) > 0) {
                                    // This looks for a segment that is running when this one
                                    // starts. Since the search covers the whole sorted list, the
                                    // first hit may be the segment itself; that case goes to the
                                    // else branch.
                                    Segment VorigSegment = SegmentenLijst.Where(Parameter => Parameter.StartDatum <= Segment.StartDatum && Parameter.EindDatum >= Segment.StartDatum).FirstOrDefault();

                                    if(VorigSegment != null && !VorigSegment.Equals(Segment)) {
                                        // An earlier segment that overlaps shares its time axis
                                        // with this one: it starts at 08:00 at x=0 and this one
                                        // starts at 09:30, so this one goes to x=90, with no date
                                        // line of its own.
                                        Breedtes[SegmentenLijst.IndexOf(Segment)] = Breedtes[SegmentenLijst.IndexOf(VorigSegment)] + (Segment.StartDatum - VorigSegment.StartDatum).TotalMinutes;
                                    }
                                    else {
                                        // Otherwise the segment is placed after the segment that
                                        // ended latest before it starts, with a 10-pixel gap, and it
                                        // gets its own start-date line. For example, a previous
                                        // segment at x=0 that is 600 minutes long puts this one at
                                        // x=610. If no such earlier segment exists, the lookup is
                                        // null and the segment is skipped.
                                        VorigSegment = SegmentenLijst.Where(Parameter => Parameter.EindDatum <= Segment.StartDatum).OrderBy(Parameter => Parameter.EindDatum).LastOrDefault();
                                        Breedtes[SegmentenLijst.IndexOf(Segment)] = Breedtes[SegmentenLijst.IndexOf(VorigSegment)] + (VorigSegment.EindDatum - VorigSegment.StartDatum).TotalMinutes + 10;
                                        TekenStartdatum = true;
                                    }
                                }
                                else { TekenStartdatum = true; }

                                // The start line is a 2-wide black vertical line from the top down
                                // past the plot into the label strip, behind the charts at z-index
                                // -1. Its label sits 5 units to its right.
                                if(TekenStartdatum == true) {
                                    Polyline Startdatum = new Polyline() { Points = new PointCollection() {new Point() { X = 0, Y = 0}, new Point() {X = 0, Y = canvasHoogte + 25}}, StrokeThickness = 2, 
                                                          Stroke = Brushes.Black, ToolTip = Segment.StartDatum.ToString("yyyyMMdd HH:mm"), UseLayoutRounding = true };
                                    RenderOptions.SetEdgeMode(Startdatum, EdgeMode.Aliased);
                                    Canvas.SetTop(Startdatum, 0);
                                    Canvas.SetLeft(Startdatum, Breedtes[SegmentenLijst.IndexOf(Segment)]);
                                    Panel.SetZIndex(Startdatum, -1);
                                    MeetwaardenGrafiekCanvas.Children.Add(Startdatum);

                                    Label StartdatumLabel = new Label() { FontWeight = FontWeights.SemiBold, Content = Segment.StartDatum.ToString("yyyyMMdd HH:mm"), Height = 25, Width = 100,
                                                            HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom, VerticalContentAlignment = VerticalAlignment.Center };
                                    Canvas.SetBottom(StartdatumLabel, 0);
                                    Canvas.SetLeft(StartdatumLabel, Breedtes[SegmentenLijst.IndexOf(Segment)] + 5);
                                    Panel.SetZIndex(StartdatumLabel, -1);
                                    MeetwaardenGrafiekCanvas.Children.Add(StartdatumLabel);

                                    // Each start line is recorded with its x position and date,
                                    // because the hour grid below reckons time from these anchors.
                                    ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.Add(new DatumLijn() { Positie = Breedtes[SegmentenLijst.IndexOf(Segment)], Datum = Segment.StartDatum });
                                }
                                // The right edge is the segment's x plus its length in minutes;
                                // the largest edge becomes scrollWidth.
                                if(Breedtes[SegmentenLijst.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes > scrollWidth) {
                                    scrollWidth = Breedtes[SegmentenLijst.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes;
                                }
                                Canvas.SetLeft(Grafiek, Breedtes[SegmentenLijst.IndexOf(Segment)]);
                                // Bottom 25 lifts the chart above the date-label strip.
                                Canvas.SetBottom(Grafiek, 25);
                                RenderOptions.SetEdgeMode(Grafiek, EdgeMode.Aliased);
                                Grafiek.SetBinding(VisibilityProperty, meetwaardeZichtbaarheidBinding);
                                Grafiek.SetBinding(ToolTipProperty, meetwaardeTooltipBinding);
                                MeetwaardenGrafiekCanvas.Children.Add(Grafiek);
                            }
                        }
                        catch(NullReferenceException) { }
                        catch(ArgumentException) { }
                    }
                    // The canvas must be the direct child of a ScrollViewer. Its width becomes the
                    // larger of the content width and the viewer width minus 20: with a viewer of
                    // 800, content 500 gives 780 and content 1500 gives 1500.
                    var scrollViewer = MeetwaardenGrafiekCanvas.Parent as ScrollViewer;

                    if(scrollWidth > scrollViewer.ActualWidth - 20) {
                        MeetwaardenGrafiekCanvas.Width = scrollWidth;
                        canvasBreedte = scrollWidth;
                    }
                    else {
                        MeetwaardenGrafiekCanvas.Width = scrollViewer.ActualWidth - 20;
                        canvasBreedte = scrollViewer.ActualWidth - 20;
                    }                    
                    // When no visible segment's point had measurements, a centred italic message
                    // fills the canvas instead.
                    if(!dataAanwezig) {
                        Label GeenMetingLabel = new Label() {Content = "geen meting beschikbaar, importeer een meting", Height = MeetwaardenGrafiekCanvas.ActualHeight, Width = 
                                                MeetwaardenGrafiekCanvas.ActualWidth, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center,
                                                FontStyle = FontStyles.Italic };
                        MeetwaardenGrafiekCanvas.Children.Add(GeenMetingLabel);
                    }

                    // Each date line covers the area up to 10 units before the next date line,
                    // which skips the gap, or past the canvas edge for the last one. Each x in
                    // that area is one minute after the anchor date, and a light grey line is
                    // drawn at each whole hour, behind everything at z-index -2. For example, an
                    // anchor at x=610 with 08:45 puts 09:00 at x=625.
                    foreach(DatumLijn DatumLijn in ViewModel.Static.MeetwaardenGrafiek.DatumLijnen) {
                        double Eind = 0.0;

                        if(ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1 < ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.Count) {
                            Eind = ViewModel.Static.MeetwaardenGrafiek.DatumLijnen[ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1].Positie - 10;
                        }
                        else { Eind = canvasBreedte + 1; }

                        for(int Positie = (int)DatumLijn.Positie; Positie < Eind; Positie++) {
                            DateTime Datum = DatumLijn.Datum;
                            Datum = Datum.AddMinutes(Positie - DatumLijn.Positie);

                            if(Datum.Minute.Equals(0)) { 
                                Polyline MinutenLijn = new Polyline() { Points = new PointCollection() {new Point() { X = Positie, Y = 0}, new Point() {X = Positie, Y = canvasHoogte}}, StrokeThickness = 1,
                                                       Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD3D3D3") };
                                RenderOptions.SetEdgeMode(MinutenLijn, EdgeMode.Aliased);
                                Panel.SetZIndex(MinutenLijn, -2);
                                MeetwaardenGrafiekCanvas.Children.Add(MinutenLijn);
                            }
                        }
                    }
                    // Bars are scaled so that the largest Debiet of a discharge reaches one third
                    // of the plot height. With a maximum of 4, Debiet 2 and a plot height of 300,
                    // the bar is 50 high. They hang down from the top of the canvas.
                    foreach(Lozing LozingDefinitie in ViewModel.Static.Instellingen.LocatieSelectie.Lozingen) {
                        if(LozingDefinitie.Data.Count > 0) {
                            double MaxDebiet = LozingDefinitie.Data.Max(Parameter => Parameter.Debiet);
                            int BasisTijd = 0;

                            foreach(LozingData LozingStap in LozingDefinitie.Data) {
                                // A step is placed inside the first segment whose range contains
                                // its date. Steps outside every segment are not drawn.
                                Segment Segment = SegmentenLijst.Where(Parameter => Parameter.StartDatum <= LozingStap.Datum && Parameter.EindDatum >= LozingStap.Datum).FirstOrDefault();

                                if(Segment != null) {
                                    double Plaats = Breedtes[SegmentenLijst.IndexOf(Segment)] + (LozingStap.Datum - Segment.StartDatum).TotalMinutes;

                                    // Tijd is read as cumulative minutes, so a bar's width is this
                                    // step's Tijd minus the previous step's. With 30 and then 45,
                                    // the bar is 15 wide.
                                    if(LozingDefinitie.Data.IndexOf(LozingStap) > 0) {
                                        BasisTijd = LozingDefinitie.Data[LozingDefinitie.Data.IndexOf(LozingStap) - 1].Tijd;
                                    }
                                    else {
                                        BasisTijd = 0;
                                    }
                                    // Skipped steps still count as the base time for the step
                                    // after them, because the base is always read from the
                                    // previous entry in Data.
                                    if(LozingStap.Debiet > 0) { //controle voor verwijderen lozingstappen
                                        Rectangle Balkje = new Rectangle() { Height = (LozingStap.Debiet / MaxDebiet) * (canvasHoogte / 3), Width = LozingStap.Tijd - BasisTijd, 
                                                           Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
                                        Panel.SetZIndex(Balkje, -1);
                                        Canvas.SetTop(Balkje, 0);
                                        Canvas.SetLeft(Balkje, Plaats);
                                        StackPanel Tooltip = new StackPanel() { Orientation = System.Windows.Controls.Orientation.Vertical };
                                        Tooltip.Children.Add(new TextBlock() { FontWeight = FontWeights.SemiBold, Text = LozingDefinitie.Code });
                                        Tooltip.Children.Add(new TextBlock() { FontStyle = FontStyles.Italic, Text = LozingDefinitie.Omschrijving });
                                        Tooltip.Children.Add(new TextBlock() { Text = "tijd: " + LozingStap.Tijd.ToString() + " min" });
                                        Tooltip.Children.Add(new TextBlock() { Text = "datum: " + LozingStap.Datum.ToString("yyyy MM dd HH:mm") });
                                        Tooltip.Children.Add(new TextBlock() { Text = "volume: " + Math.Round(LozingStap.Volume, 2, MidpointRounding.AwayFromZero).ToString() + " m³" });
                                        Tooltip.Children.Add(new TextBlock() { Text = "debiet: " + Math.Round(LozingStap.Debiet, 2, MidpointRounding.AwayFromZero).ToString() + " m³/min" });
                                        Balkje.ToolTip = Tooltip;
                                        MeetwaardenGrafiekCanvas.Children.Add(Balkje);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Without a valid trial folder, flyout 0 is opened and the user is asked to pick one. A
        /// cancelled or blank input is ignored, and the rest runs inside Dispatcher.Invoke so the
        /// tree and collections are changed on the UI thread.
        /// </summary>
        private void LocatieGroepAanmaken(object sender, RoutedEventArgs e) {
            if(ProevenDirectoryControleren() == true) {
                DialogManager.ShowInputAsync(this, "LOCATIEGROEP AANMAKEN", "Geef een locatiegroepnaam op.").ContinueWith(delegate (Task<string> Parameter) {
                    if(!string.IsNullOrWhiteSpace(Parameter.Result)) {
                        base.Dispatcher.Invoke(delegate {
                            try {
                                string ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Parameter.Result);

                                // A name is accepted when its folder name is not in ZwarteLijst
                                // and it has no "/", or when it is exactly "NUL".
                                if((!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(ProjectPad).Name) && !Parameter.Result.Contains("/")) || Parameter.Result.Equals("NUL")) {
                                    if(!Directory.Exists(ProjectPad)) {
                                        Directory.CreateDirectory(ProjectPad);
                                        Groep nieuweLocatieGroep = new Groep { Naam = Parameter.Result };
                                        ViewModel.Static.LocatieGroepen.Add(nieuweLocatieGroep);
                                        // LocatieGroepen is replaced with a copy sorted by name.
                                        // Tree items are offset by one from this list, so a group
                                        // at sorted index 3 is inserted at tree position 2.
                                        ViewModel.Static.LocatieGroepen = new ObservableCollection<Groep>(ViewModel.Static.LocatieGroepen.OrderBy(SubParameter => SubParameter.Naam));
                                        TreeViewItem locatieGroep = new TreeViewItem { Header = Parameter.Result, IsSelected = true, IsExpanded = true };
                                        ProevenBoom.Items.Insert(ViewModel.Static.LocatieGroepen.IndexOf(nieuweLocatieGroep) - 1, locatieGroep);
                                    }
                                    else {
                                        Dispatcher.Invoke(() => ShowMessage("LOCATIEGROEP AANMAKEN", "Locatiegroep '" + Parameter.Result + "' bestaat al.").ConfigureAwait(false));
                                    }
                                }
                                else {
                                    Dispatcher.Invoke(() => ShowMessage("LOCATIEGROEP AANMAKEN", "Ongeldige locatiegroepnaam.").ConfigureAwait(false));
                                }
                            }
                            catch(PathTooLongException) {
                                // PathTooLongException can come from building the path or from
                                // creating the folder. This code already runs on the dispatcher,
                                // so the message is shown directly.
                                ShowMessage("LOCATIEGROEP AANMAKEN", "Locatiegroepnaam te lang.").ConfigureAwait(false);
                            }
                        });
                    }
                }).ConfigureAwait(true);
            }
            else {
                ToggleFlyout(0);
                ShowMessage("PROEVENMAP", "Selecteer een proevenmap.").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A top-level tree item stands for a group folder, and its Groep is found by folder name
        /// to preselect it in the dialog. A nested item gives the path of a child under its
        /// parent's folder and leaves the group null.
        /// </summary>
        private void LocatieAanmaken(object sender, RoutedEventArgs e) {
            if(ProevenDirectoryControleren() == true) {
                string LocatiePad = string.Empty, Stroomgebied = string.Empty;
                Groep LocatieGroep = null;
                TreeViewItem Map = ProevenBoom.SelectedItem as TreeViewItem;

                if(Map != null) {
                    if(Map.Parent.Equals(ProevenBoom)) {
                        LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Map.Header.ToString());
                        LocatieGroep = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(new DirectoryInfo(LocatiePad).Name)).FirstOrDefault();
                    }
                    else {
                        Stroomgebied = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, (Map.Parent as TreeViewItem).Header.ToString());
                        LocatiePad = Path.Combine(Stroomgebied, Map.Header.ToString());
                    }
                }
                Project Locatie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();
                // NieuwLocatie gets the preselected group, which may be null, and the active
                // rekentool. On OK its Locatie already carries the chosen Groep.
                NieuwLocatie Invoerscherm = new NieuwLocatie(LocatieGroep, ViewModel.Static.Instellingen.ActieveRekentool) { DataContext = DataContext, Owner = this };

                if(Invoerscherm.ShowDialog().Value == true) {
                    // The new location is added to its group and to Locaties, and Locaties is then
                    // re-sorted by name.
                    Invoerscherm.Locatie.Groep.Projecten.Add(Invoerscherm.Locatie);
                    ViewModel.Static.Locaties.Add(Invoerscherm.Locatie);
                    ViewModel.Static.Locaties = new ObservableCollection<Project>(ViewModel.Static.Locaties.OrderBy(Parameter => Parameter.Naam));
                    TreeViewItem LocatieTreeViewItem = new TreeViewItem() { Header = Invoerscherm.Locatie.Naam, IsSelected = true, FontWeight = FontWeights.Normal };

                    // The group's sorted index minus one is only a starting guess for its tree
                    // item. The loop steps forward until a header matches the group name.
                    int locatieGroepNietGeordendIndex = ViewModel.Static.LocatieGroepen.IndexOf(Invoerscherm.Locatie.Groep);

                    if(locatieGroepNietGeordendIndex > 0) {
                        TreeViewItem locatieGroepTreeViewItem = ProevenBoom.Items.GetItemAt(locatieGroepNietGeordendIndex - 1) as TreeViewItem;

                        while(!locatieGroepTreeViewItem.Header.ToString().Equals(Invoerscherm.Locatie.Groep.Naam)) {
                            ++locatieGroepNietGeordendIndex;
                            locatieGroepTreeViewItem = ProevenBoom.Items.GetItemAt(locatieGroepNietGeordendIndex - 1) as TreeViewItem;
                        }
                        // The insert position is the location's index among its own group's
                        // locations in the sorted Locaties. With A and C present, a new B goes in
                        // at index 1.
                        ObservableCollection<Project> Locaties2 = new ObservableCollection<Project>(ViewModel.Static.Locaties.Where(Parameter => Parameter.Groep.Equals(Invoerscherm.Locatie.Groep)));
                        locatieGroepTreeViewItem.IsExpanded = true;
                        locatieGroepTreeViewItem.Items.Insert(Locaties2.IndexOf(Invoerscherm.Locatie), LocatieTreeViewItem);
                    }
                    else {
                        // A group at index 0, or one not in the list, sends the new item to the
                        // end of the tree root.
                        ProevenBoom.Items.Add(LocatieTreeViewItem);
                    }
                }
            }
            else {
                ToggleFlyout(0);
                ShowMessage("PROEVENMAP", "Selecteer een proevennmap.").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The selected item's path is rebuilt the same way as in LocatieAanmaken. A path that
        /// matches a project's Pad means a location is edited; any other path is handled as
        /// renaming a group.
        /// </summary>
        private void LocatieWijzigen(object sender, RoutedEventArgs e) {
            object Selectie = ProevenBoom.SelectedItem;
            TreeViewItem MapSelectie = Selectie as TreeViewItem;

            if(MapSelectie != null) {
                string LocatiePad = string.Empty, Stroomgebied = string.Empty;
                bool Success = true;

                if(MapSelectie.Parent.Equals(ProevenBoom)) {
                    LocatiePad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, MapSelectie.Header.ToString());
                }
                else {
                    Stroomgebied = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, (MapSelectie.Parent as TreeViewItem).Header.ToString());
                    LocatiePad = Path.Combine(Stroomgebied, MapSelectie.Header.ToString());
                }
                Project Locatie = ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(LocatiePad)).FirstOrDefault();

                if(Locatie != null) {
                    Project ShallowCopy = Locatie.Clone() as Project;
                    // The dialog is given the result of Clone, not the listed project. On OK the
                    // tabs are closed with SluitSpecifiekeTabs and the tree is rebuilt from disk
                    // with ProevenLaden, not patched.
                    WijzigLocatie Invoerscherm = new WijzigLocatie(ShallowCopy) { DataContext = DataContext, Owner = this };

                    if(Invoerscherm.ShowDialog().Value == true) {
                        SluitSpecifiekeTabs();
                        ProevenLaden();
                        ViewModel.Static.Instellingen.LocatieGeselecteerd = false;
                    }
                }
                else {
                    Groep LocatieGroep = ViewModel.Static.LocatieGroepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header)).FirstOrDefault();
                    // The group is matched by its header text, and its current name is the default
                    // input. A null result from a cancelled dialog ends the rename.
                    DialogManager.ShowInputAsync(this, "LOCATIEGROEP WIJZIGEN", "Geef een nieuwe locatiegroepnaam op.", new MetroDialogSettings { DefaultText = LocatieGroep.Naam }).ContinueWith(delegate (Task<string> Parameter) {
                        if(Success == true) {
                            if(Parameter.Result != null) {
                                base.Dispatcher.Invoke(delegate {
                                    try {
                                        string NieuweLocatieGroepPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Parameter.Result);

                                        // The same name rule as when creating a group applies, and
                                        // an existing folder with the new name is refused.
                                        if((!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(NieuweLocatieGroepPad).Name) && !Parameter.Result.Contains("/")) || Parameter.Result.Equals("NUL")) {
                                            if(!Directory.Exists(NieuweLocatieGroepPad)) {
                                                IEnumerable<Project> GroepProjectenIEnum = ViewModel.Static.Locaties.Where(Parameter2 => Parameter2.Groep.Equals(LocatieGroep));
                                                List<Project> GroepProjecten = GroepProjectenIEnum.ToList();

                                                // When the group has locations, its folder is moved,
                                                // each project gets the new group name and its folder
                                                // under the new group folder, and its project XML is
                                                // rewritten. The tree is then rebuilt from disk.
                                                if(GroepProjecten.Count > 0) {
                                                    SluitSpecifiekeTabs();
                                                    // The folder is moved before the loop, so each
                                                    // project's new Pad already exists when its XML is
                                                    // written.
                                                    Directory.Move(LocatiePad, NieuweLocatieGroepPad);

                                                    foreach(Project GroepProject in GroepProjecten) {
                                                        GroepProject.Groep.Naam = Parameter.Result;
                                                        GroepProject.Pad = Path.Combine(NieuweLocatieGroepPad, new DirectoryInfo(GroepProject.Pad).Name);
                                                        GroepProject.SchrijvenXMLBestand(XMLType.PROJECT);
                                                    }
                                                    ProevenLaden();
                                                }
                                                else {
                                                    // A group without locations is renamed in place. The
                                                    // folder is moved, and the old group name is
                                                    // replaced inside each file name, so "Oost.xml"
                                                    // becomes "West.xml". The Groep is renamed and the
                                                    // list re-sorted, and the tree header is updated
                                                    // without a reload.
                                                    if(Directory.Exists(ViewModel.Static.Instellingen.ProevenDirectory + "\\" + MapSelectie.Header)) {
                                                        Directory.Move(ViewModel.Static.Instellingen.ProevenDirectory + "\\" + MapSelectie.Header, ViewModel.Static.Instellingen.ProevenDirectory + "\\" + Parameter.Result);

                                                        foreach(FileInfo LocatieGroepBestand in new DirectoryInfo(ViewModel.Static.Instellingen.ProevenDirectory + @"\" + Parameter.Result).GetFiles()) {
                                                            LocatieGroepBestand.MoveTo(NieuweLocatieGroepPad + @"\" + LocatieGroepBestand.Name.Replace(MapSelectie.Header.ToString(), Parameter.Result));
                                                        }
                                                        ViewModel.Static.LocatieGroepen.Where(Parameter2 => Parameter2.Naam.Equals(MapSelectie.Header)).FirstOrDefault().Naam = Parameter.Result;
                                                        ViewModel.Static.LocatieGroepen = new ObservableCollection<Groep>(ViewModel.Static.LocatieGroepen.OrderBy(Parameter2 => Parameter2.Naam));
                                                        MapSelectie.Header = Parameter.Result;
                                                    }
                                                }
                                            }
                                            else {
                                                Dispatcher.Invoke(() => ShowMessage("LOCATIEGROEP WIJZIGEN", "Locatiegroep '" + Parameter.Result + "' bestaat al.").ConfigureAwait(false));
                                            }
                                        }
                                        else {
                                            Dispatcher.Invoke(() => ShowMessage("LOCATIEGROEP WIJZIGEN", "Ongeldige locatiegroepnaam.").ConfigureAwait(false));
                                        }
                                    }
                                    catch(PathTooLongException) {
                                        Dispatcher.Invoke(() => ShowMessage("LOCATIEGROEP WIJZIGEN", "Locatiegroepnaam te lang.").ConfigureAwait(false));
                                    }
                                });
                            }
                        }
                    }).ConfigureAwait(true);
                }
            }
            else {
                // With no tree item selected, only this message is shown.
                ShowMessage("LOCATIE(GROEP) WIJZIGEN", "Selecteer een locatie(groep).").ConfigureAwait(false);
            }
        }
    }
}
