/*
 * Edits one measuring point (Meetpunt) and its dated sensor parameter records, saves it to XML,
 * and draws the water level chart for every measuring point of the selected location. Edits in
 * bound text boxes and date pickers reach ParameterAangepast. That handler marks the point as
 * changed. For level parameters or a sensor date, it also recomputes each measurement's NAP level
 * with WaterstandBerekenen and redraws the chart. MeetpuntOpslaan later writes a marked point to a
 * file named after its code, and the two flags carry that state between the handlers.
 * ParameterAangepast and the chart drawing do nothing while the main window's LocatieOverride flag
 * is set. The chart places all segments of all measuring points on one horizontal axis at one
 * pixel per minute, with logger markers, hourly grid lines and discharge bars.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for SensorTab.xaml
    /// </summary>
    public partial class SensorTab : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Re-read from the visual tree and DataContext at the start of SensorLaden,
        /// MeetpuntOpslaan and ParameterAangepast. MeetwaardenGrafiekTekenen uses ViewModel without
        /// setting it, so one of those handlers must have run first.
        /// </summary>
        private MainWindow MainWindow;
        private ViewModel ViewModel;

        private Meetpunt _meetpunt = null;
        private Sensor _sensor = null;

         /// <summary>
         /// Set by any parameter edit while LocatieOverride is off, and cleared on load and after
         /// the file has been written. MeetpuntOpslaan writes nothing while it is false.
         /// </summary>
         private bool MeetpuntAangepast = false;
         /// <summary>
         /// Set only when a level parameter or a sensor date changes. The next save then stamps
         /// DatumGewijzigd with the current time and clears it. SensorLaden does not reset it.
         /// </summary>
         private bool MeetpuntDataAangepast = false;


        /// <summary>
        /// In the designer nothing is initialised, so named controls such as SensorDatum stay unset
        /// there. At runtime the date picker gets a culture that shows day-month-year with a
        /// 24-hour time.
        /// </summary>
        public SensorTab()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // Code alleen in runtime uitvoeren, niet in designer
            }
            else
            {
                this.InitializeComponent();

                // voor aanpassingen t.b.v. datum controls
                global::System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-IN");
                // A new DateTimeFormatInfo is culture-independent, so only the patterns set below
                // differ from its defaults. The en-IN culture keeps its other settings.
                culture.DateTimeFormat = new System.Globalization.DateTimeFormatInfo();
                culture.DateTimeFormat.FullDateTimePattern = "dd-MM-yyyy HH:mm";
                culture.DateTimeFormat.ShortDatePattern = "dd-MM-yyyy";
                culture.DateTimeFormat.ShortTimePattern = "HH:mm";
                culture.DateTimeFormat.LongDatePattern = "dd-MM-yyyy";
                this.SensorDatum.Culture = culture;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Raises PropertyChanged under the name "Meetpunt" on every set, even when the value is
        /// the same, so bindings to it refresh each time.
        /// </summary>
        public Meetpunt Meetpunt
        {
            get
            {
                return this._meetpunt;
            }
            set
            {
                this._meetpunt = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Meetpunt"));
            }
        }

        /// <summary>
        /// Raises PropertyChanged under the name "Sensor" on every set, in the same way as
        /// Meetpunt.
        /// </summary>
        public Sensor Sensor
        {
            get
            {
                return this._sensor;
            }
            set
            {
                this._sensor = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Sensor"));
            }
        }

        #endregion

        /// <summary>
        /// Runs when the control loads: caches the window and view model, and starts with no
        /// pending change, so a save right after loading writes nothing.
        /// </summary>
        private void SensorLaden(object sender, RoutedEventArgs e)
        {
            this.MainWindow = (MainWindow)Window.GetWindow(this);
            this.ViewModel = ((ViewModel)this.DataContext);

            this.MeetpuntAangepast = false;
        }


        #region MeetpuntenWijzigen

        /// <summary>
        /// Saves only when a point is selected and MeetpuntAangepast is set. The whole file is
        /// overwritten with the root attributes, then the sensoren, segmenten and meetwaarden
        /// lists, in that order. If writing throws, the flag stays set, so a later save tries
        /// again.
        /// </summary>
        private void MeetpuntOpslaan(object sender, EventArgs e)
        {
            this.MainWindow = (MainWindow)Window.GetWindow(this);
            this.ViewModel = ((ViewModel)this.DataContext);

            if (this.Meetpunt != null)
                if (this.MeetpuntAangepast)
                {
                    // The change date moves only for level or date edits. Text edits such as the
                    // description save without touching DatumGewijzigd.
                    if (this.MeetpuntDataAangepast)
                    {
                        this.Meetpunt.DatumGewijzigd = DateTime.Now;
                        this.MeetpuntDataAangepast = false;
                    }

                    // Creates the meetpunten subfolder of the selected location on first save, so
                    // XmlWriter.Create does not fail on a missing folder.
                    if (!Directory.Exists(System.IO.Path.Combine(this.ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten")))
                    {
                        Directory.CreateDirectory(System.IO.Path.Combine(this.ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten"));
                    }
                    // The code is lowercased, so points whose codes differ only in case share one
                    // file. For example, code "PB01" is saved as meetpunten/pb01.xml.
                    string bestand = System.IO.Path.Combine(this.ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", this.Meetpunt.Code.ToLower() + ".xml");
                    double breedtegraad = 0;
                    double lengtegraad = 0;

                    using (XmlWriter writer = XmlWriter.Create(@bestand))
                    {
                        writer.WriteStartDocument();
                        writer.WriteStartElement("meetpunt");
                        // All dates in the file use the "yyyy MM dd HH:mm" format, for example
                        // "2023 04 07 14:30", without seconds.
                        writer.WriteAttributeString("datum_gewijzigd", this.Meetpunt.DatumGewijzigd.ToString("yyyy MM dd HH:mm"));
                        writer.WriteAttributeString("positie", this.Meetpunt.Positie.ToString());
                        // Coordinates are written as the original text when it parses as a number
                        // under invariant culture, and otherwise as an empty attribute. Unlike the
                        // sensor fields, they are not rewritten or normalised to a number.
                        if (double.TryParse(this.Meetpunt.Breedtegraad, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out breedtegraad))
                        {
                            writer.WriteAttributeString("breedtegraad", this.Meetpunt.Breedtegraad);
                        }
                        else
                        {
                            writer.WriteAttributeString("breedtegraad", string.Empty);
                        }
                        if (double.TryParse(this.Meetpunt.Lengtegraad, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out lengtegraad))
                        {
                            writer.WriteAttributeString("lengtegraad", this.Meetpunt.Lengtegraad);
                        }
                        else
                        {
                            writer.WriteAttributeString("lengtegraad", string.Empty);
                        }
                        writer.WriteAttributeString("omschrijving", this.Meetpunt.Omschrijving);
                        writer.WriteAttributeString("kleur", this.Meetpunt.Kleur.ToString());

                        writer.WriteStartElement("sensoren");

                        // One sensor element per dated parameter record, in collection order. Each
                        // one holds the parameters that apply from its datum onward, as used by
                        // WaterstandBerekenen.
                        foreach (Sensor Sensor in this.Meetpunt.Sensoren)
                        {
                            writer.WriteStartElement("sensor");
                            writer.WriteAttributeString("code", Sensor.Code);
                            writer.WriteAttributeString("datum", Sensor.Datum.ToString("yyyy MM dd HH:mm"));
                            writer.WriteAttributeString("merk", Sensor.Merk);
                            writer.WriteAttributeString("type", Sensor.Type);
                            writer.WriteAttributeString("serienummer", Sensor.Serienummer);
                            writer.WriteAttributeString("id", Sensor.ID);
                            // Written with the default ToString of LuchtdrukGecompenseerd, with no
                            // format or culture argument.
                            writer.WriteAttributeString("luchtdruk", Sensor.LuchtdrukGecompenseerd.ToString());
                            // Numeric sensor fields are normalized before writing. Text that fails
                            // to parse is stored as 0. A comma is read as the decimal separator,
                            // so "1,5" is stored as 1.5.
                            double SoortelijkGewicht = 0;
                            double.TryParse(Sensor.SoortelijkGewicht?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out SoortelijkGewicht);
                            double ReferentieNiveau = 0;
                            double.TryParse(Sensor.ReferentieNiveau?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieNiveau);
                            double InstallatieDiepte = 0;
                            double.TryParse(Sensor.InstallatieDiepte?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out InstallatieDiepte);
                            double SensorDiepte = 0;
                            double.TryParse(Sensor.SensorDiepte?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out SensorDiepte);
                            double HoogteCorrectie = 0;
                            double.TryParse(Sensor.HoogteCorrectie?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteCorrectie);

                            writer.WriteAttributeString("soortelijkgewicht", SoortelijkGewicht.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("referentieniveau", ReferentieNiveau.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("installatiediepte", InstallatieDiepte.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("sensordiepte", SensorDiepte.ToString(CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("hoogtecorrectie", HoogteCorrectie.ToString(CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("segmenten");

                        // Segments keep only their start, end and source file name; the
                        // measurements themselves go into the meetwaarden list below.
                        foreach (Segment Segment in this.Meetpunt.Segmenten)
                        {
                            writer.WriteStartElement("segment");
                            writer.WriteAttributeString("datum_start", Segment.StartDatum.ToString("yyyy MM dd HH:mm"));
                            writer.WriteAttributeString("datum_eind", Segment.EindDatum.ToString("yyyy MM dd HH:mm"));
                            writer.WriteAttributeString("bestand", Segment.Bestand);

                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteStartElement("meetwaarden");

                        foreach (Meetwaarde Meetwaarde in this.Meetpunt.Meetwaarden)
                        {

                            writer.WriteStartElement("meetwaarde");
                            writer.WriteAttributeString("datum", Meetwaarde.Datum.ToString("yyyy MM dd HH:mm"));
                            // The raw sensor reading Waterstand is stored, not WaterstandNAP, so
                            // NAP levels are recomputed from the parameters rather than read back
                            // from the file.
                            writer.WriteAttributeString("waterstand", Meetwaarde.Waterstand.ToString(CultureInfo.InvariantCulture));
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                    }
                    // Cleared only after the writer has been disposed without an exception, so the
                    // file is complete before the point counts as saved.
                    this.MeetpuntAangepast = false;
                }
        }

        /// <summary>
        /// Handles edits from parameter text boxes and sensor date pickers. Nothing at all happens
        /// while LocatieOverride is set, so edits made then do not mark the point as changed.
        /// </summary>
        private void ParameterAangepast(object sender, EventArgs e)
        {
            this.MainWindow = (MainWindow)Window.GetWindow(this);
            this.ViewModel = ((ViewModel)this.DataContext);

            if (!MainWindow.Window.LocatieOverride)
            {
                {
                    var TextBox = sender as TextBox;
                    if (TextBox != null)
                    {
                        // The source property name of the text box binding decides whether the
                        // edit affects computed levels. SoortelijkGewicht and other fields still
                        // reach the MeetpuntAangepast line below, but trigger no recomputation.
                        var Property = TextBox.GetBindingExpression(TextBox.TextProperty);
                        if (Property.ResolvedSourcePropertyName != null)
                        {
                            if (Property.ResolvedSourcePropertyName.Equals("ReferentieNiveau") || Property.ResolvedSourcePropertyName.Equals("InstallatieDiepte") || Property.ResolvedSourcePropertyName.Equals("SensorDiepte") || Property.ResolvedSourcePropertyName.Equals("HoogteCorrectie"))
                            {
                                this.MeetpuntDataAangepast = true;
                                // Levels must be recomputed before drawing, because the chart
                                // scales and plots WaterstandNAP. The mask is drawn after the
                                // chart, because drawing the chart clears the canvas first.
                                this.WaterstandBerekenen();
                                this.MeetwaardenGrafiekTekenen(MainWindow.MeetwaardenCanvas, e);
                                this.MainWindow.MeetwaardenGrafiekMaskerTekenen(MainWindow.MeetwaardenCanvas);
                            }
                        }
                    }
                    else
                    {
                        var DateTimePicker = sender as DateTimePicker;
                        if (DateTimePicker != null)
                        {
                            // A changed sensor Datum can move which parameter record applies to
                            // which measurement, so it triggers the same recomputation and redraw
                            // as a level change.
                            var Property = DateTimePicker.GetBindingExpression(DateTimePicker.SelectedDateProperty);
                            if (Property.ResolvedSourcePropertyName != null)
                            {
                                if (Property.ResolvedSourcePropertyName.Equals("Datum"))
                                {
                                    this.MeetpuntDataAangepast = true;
                                    this.WaterstandBerekenen();
                                    this.MeetwaardenGrafiekTekenen(MainWindow.MeetwaardenCanvas, e);
                                    this.MainWindow.MeetwaardenGrafiekMaskerTekenen(MainWindow.MeetwaardenCanvas);
                                }
                            }
                        }
                    }
                }
                // Set for every sender type, including ones that are neither a text box nor a date
                // picker, so any handled edit makes the next MeetpuntOpslaan write the file.
                this.MeetpuntAangepast = true;
            }
        }

        /// <summary>
        /// Needs a non-null Meetpunt. For each measurement, it picks the sensor record with the
        /// latest Datum on or before the measurement date, so a new record replaces the previous
        /// one from its date onward.
        /// </summary>
        private void WaterstandBerekenen()
        {
            foreach (Meetwaarde Meetwaarde in this.Meetpunt.Meetwaarden)
            {
                Sensor SensorParameters = this.Meetpunt.Sensoren.Where(Parameter => Parameter.Datum <= Meetwaarde.Datum).OrderByDescending(Parameter => Parameter.Datum).FirstOrDefault();

                if (SensorParameters != null)
                {
                    double ReferentieNiveau = 0;
                    // Parsed like the saved values: a comma becomes a decimal point, and null or
                    // unparsable text counts as 0.
                    double.TryParse(SensorParameters.ReferentieNiveau?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieNiveau);
                    double InstallatieDiepte = 0;
                    double.TryParse(SensorParameters.InstallatieDiepte?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out InstallatieDiepte);
                    double SensorDiepte = 0;
                    double.TryParse(SensorParameters.SensorDiepte?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out SensorDiepte);
                    double HoogteCorrectie = 0;
                    double.TryParse(SensorParameters.HoogteCorrectie?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteCorrectie);

                    // Example: reference 2.5, reading 1.2, installation depth 3.0, sensor depth
                    // 0.2 and height correction 0.1 give 2.5 + 1.2 - (3.0 + 0.2) + 0.1 = 0.6.
                    Meetwaarde.WaterstandNAP = ReferentieNiveau + Meetwaarde.Waterstand - (InstallatieDiepte + SensorDiepte) + HoogteCorrectie;
                }
                else
                {
                    // Measurements dated before every sensor record get no correction: their NAP
                    // level equals the raw reading.
                    Meetwaarde.WaterstandNAP = Meetwaarde.Waterstand;
                }
            }
        }

        /// <summary>
        /// The sender must be the chart Canvas, and that canvas's parent must be a ScrollViewer.
        /// The canvas is cleared first, and nothing further is drawn while it has no size. The
        /// canvas is left empty in that case, as it is when no location is selected.
        /// </summary>
        private void MeetwaardenGrafiekTekenen(object sender, EventArgs e)
        {
            
            if (!MainWindow.Window.LocatieOverride)
            {
                {
                    if (this.ViewModel.Static.Instellingen.LocatieSelectie != null)
                    {
                        Canvas CanvasMeetwaardengrafiek = (Canvas)sender;
                        CanvasMeetwaardengrafiek.Children.Clear();

                        if (CanvasMeetwaardengrafiek.ActualWidth > 0 && CanvasMeetwaardengrafiek.ActualHeight > 0)
                        {
                            // GrafiekBreedte is replaced below by the computed canvas width before
                            // it is used for the grid lines.
                            double GrafiekBreedte = CanvasMeetwaardengrafiek.ActualWidth;
                            double GrafiekHoogte = CanvasMeetwaardengrafiek.ActualHeight;

                            DateTime GrafiekStart = new DateTime();
                            // GrafiekHoogste starts at 0 and GrafiekLaagste at -1. Both are
                            // treated as unset until GrenzenGezet is true, so the first measuring
                            // point always sets both bounds.
                            double GrafiekHoogste = 0;
                            double GrafiekLaagste = -1;
                            bool GrenzenGezet = false;
                            double TotaleGrafiekLengte = 0;

                            // Points with no measurements are skipped entirely, so their sensors'
                            // reference levels do not widen the range either.
                            foreach (Meetpunt Meetpunt in this.ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten)
                            {
                                if (Meetpunt.Meetwaarden.Count > 0)
                                {
                                    foreach (Sensor Sensor in Meetpunt.Sensoren)
                                    {
                                        double result = 0;
                                        double.TryParse(Sensor.ReferentieNiveau?.Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out result);
                                        // The top bound is at least the highest positive reference
                                        // level of any sensor, so the reference line stays inside
                                        // the chart even when the water stays below it.
                                        if (result > GrafiekHoogste)
                                        {
                                            GrafiekHoogste = result;
                                        }
                                    }
                                    // The bounds are whole numbers around the NAP levels. Example:
                                    // NAP values from -0.4 to 1.3 with reference level 0.8 give a
                                    // floor of -1, a top of 0.8 after the sensor loop, and then a
                                    // ceiling of 2, for a range of -1 to 2.
                                    if ((Math.Floor(Meetpunt.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP))) < (GrafiekLaagste) || !GrenzenGezet)
                                    {
                                        GrafiekLaagste = (Math.Floor(Meetpunt.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP)));
                                    }
                                    if ((Math.Ceiling(Meetpunt.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP))) > (GrafiekHoogste) || (!GrenzenGezet && GrafiekHoogste.Equals(0)))
                                    {
                                        GrafiekHoogste = (Math.Ceiling(Meetpunt.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP)));
                                    }
                                    // A default DateTime marks the start as unset, so the first
                                    // point with data always sets it, and later points only move
                                    // it earlier.
                                    if (Meetpunt.Meetwaarden.Min(Parameter => Parameter.Datum) < GrafiekStart || GrafiekStart.Equals(new DateTime()))
                                    {
                                        GrafiekStart = Meetpunt.Meetwaarden.Min(Parameter => Parameter.Datum);
                                    }
                                    GrenzenGezet = true;
                                }
                            }

                            // Reserves 30 px at the bottom for the date labels: graphs sit 25 px
                            // above the bottom edge, and labels are 25 px tall.
                            GrafiekHoogte = GrafiekHoogte - 30;

                            bool MeetwaardenBeschikbaar = false;

                            //opsplitsen van meetreeksen tot segmenten
                            ObservableCollection<Segment> MeetreeksSegmenten = new ObservableCollection<Segment>();
                            foreach (Meetpunt Meetpunt in this.ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten)
                            {
                                foreach (Segment Segment in Meetpunt.Segmenten)
                                {
                                    MeetreeksSegmenten.Add(Segment);
                                }
                            }
                            // Segments from all points are merged and sorted by start. Their index
                            // in this list is the key into GrafiekPositie, which holds each
                            // segment's left X in pixels.
                            MeetreeksSegmenten = new ObservableCollection<Segment>(MeetreeksSegmenten.OrderBy(Parameter => Parameter.StartDatum));

                            double[] GrafiekPositie = new double[MeetreeksSegmenten.Count];
                            List<double> PositieLoggers = new List<double>();


                            foreach (Segment Segment in MeetreeksSegmenten)
                            {
                                bool Logger = false;
                                // The owning point is the first point whose Segmenten contains
                                // this segment. The measurements passed to the graph are those
                                // dated within the segment's start and end, both inclusive.
                                Meetpunt MeetpuntenSelectie = this.ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten.Where(Parameter => Parameter.Segmenten.Contains(Segment)).FirstOrDefault();
                                ObservableCollection<Meetwaarde> MeetwaardenSelectie = new ObservableCollection<Meetwaarde>(
                                   MeetpuntenSelectie.Meetwaarden.Where(Parameter => Parameter.Datum >= Segment.StartDatum && Parameter.Datum <= Segment.EindDatum));

                                try
                                {
                                    // The test is on all measurements of the owning point, not on
                                    // the selection. A segment with no measurements in its range
                                    // still gets an empty graph and a position.
                                    if (MeetpuntenSelectie.Meetwaarden.Count > 0)
                                    {
                                        MeetwaardenBeschikbaar = true;

                                        MeetwaardenGrafiek Meetwaardengrafiek = new MeetwaardenGrafiek(MeetwaardenSelectie, GrafiekHoogte, GrafiekLaagste, GrafiekHoogste, Segment.StartDatum
                                           , new Binding()
                                           {
                                               Source = MeetpuntenSelectie,
                                               Path = new PropertyPath("Kleur"),
                                               ValidatesOnExceptions = true,
                                               UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                               Mode = BindingMode.TwoWay,
                                               Converter = new ColorBrushConverter()
                                           })
                                        {
                                            Height = GrafiekHoogte,
                                            Width = (Segment.EindDatum - Segment.StartDatum).TotalMinutes,
                                        };

                                        GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)] = 0;

                                        // Loggerposities tekenen
                                        if (MeetreeksSegmenten.IndexOf(Segment) > 0)
                                        {
                                            // Because the list is sorted by start, this finds the
                                            // earliest segment that is still running when this one
                                            // starts. If no earlier segment overlaps, the match is
                                            // this segment itself, which leads to the else branch.
                                            Segment VorigeSegment = MeetreeksSegmenten.Where(Parameter => Parameter.StartDatum <= Segment.StartDatum && Parameter.EindDatum >= Segment.StartDatum).FirstOrDefault();

                                            if ((VorigeSegment != null) && (!VorigeSegment.Equals(Segment)))
                                            {
                                                // Overlapping segments share one timeline. Example:
                                                // the earlier segment sits at X 1450 and starts at
                                                // 08:00; this one starts at 10:30, so it goes at
                                                // 1450 + 150 = 1600, with no logger marker.
                                                GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)] = GrafiekPositie[MeetreeksSegmenten.IndexOf(VorigeSegment)] + (Segment.StartDatum - VorigeSegment.StartDatum).TotalMinutes;
                                            }
                                            else
                                            {
                                                // No earlier segment overlaps, so this one goes 10
                                                // px after the segment that ends latest among
                                                // those ending before it starts. Example: the previous
                                                // segment is at X 0 and spans 1440 minutes, so this
                                                // one lands at 1450. A gap in time always shrinks to
                                                // 10 px, so X is only proportional to time inside a
                                                // run of overlapping segments.
                                                VorigeSegment = MeetreeksSegmenten.Where(Parameter => Parameter.EindDatum <= Segment.StartDatum).OrderBy(Parameter => Parameter.EindDatum).LastOrDefault();
                                                GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)] = GrafiekPositie[MeetreeksSegmenten.IndexOf(VorigeSegment)] + (VorigeSegment.EindDatum - VorigeSegment.StartDatum).TotalMinutes + 10;
                                                Logger = true;
                                            }
                                        }
                                        else
                                        {
                                            // The first segment always starts at X 0 and gets a
                                            // logger marker.
                                            Logger = true;
                                        }
                                        if (Logger)
                                        {

                                            // A logger marker is a 2 px black line from the top to
                                            // 25 px below the plot area, plus a start-time label 5
                                            // px to its right along the bottom. Both sit behind
                                            // the graphs at z-index -1.
                                            Polyline Polyline = new Polyline()
                                            {
                                                Points = new PointCollection()
                                                {
                                                    new Point()
                                                    {
                                                        X =  0,
                                                        Y = 0
                                                        },
                                                    new Point()
                                                    {
                                                        X = 0,
                                                        Y = GrafiekHoogte + 25
                                                    },
                                                },
                                                StrokeThickness = 2,
                                                Stroke = Brushes.Black,
                                                UseLayoutRounding = true
                                            };
                                           Polyline.ToolTip = Segment.StartDatum.ToString("yyyyMMdd HH:mm");
                                        RenderOptions.SetEdgeMode(Polyline, EdgeMode.Aliased);
                                        Canvas.SetTop(Polyline, 0);
                                        Canvas.SetLeft(Polyline, GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)]);
                                        Panel.SetZIndex(Polyline, -1);
                                        CanvasMeetwaardengrafiek.Children.Add(Polyline);


                                        Label LabelTijd = new Label()
                                        {
                                            Content = Segment.StartDatum.ToString("yyyyMMdd HH:mm"),
                                            FontWeight = FontWeights.SemiBold,
                                            Height = 25,
                                            Width = 100,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Bottom,
                                            VerticalContentAlignment = VerticalAlignment.Center,
                                        };

                                        Canvas.SetBottom(LabelTijd, 0);
                                        Canvas.SetLeft(LabelTijd, GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)] + 5);
                                        Panel.SetZIndex(LabelTijd, -1);
                                        CanvasMeetwaardengrafiek.Children.Add(LabelTijd);

                                        // Each marker position is recorded here, in the order the
                                        // segments are drawn.
                                        PositieLoggers.Add(GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)]);
                                        }

                                        // Tracks the rightmost graph edge, which sets the
                                        // scrollable canvas width below.
                                        if (GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes > TotaleGrafiekLengte)
                                        {
                                            TotaleGrafiekLengte = GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes;
                                        }
                                        Canvas.SetLeft(Meetwaardengrafiek, GrafiekPositie[MeetreeksSegmenten.IndexOf(Segment)]);
                                        Canvas.SetBottom(Meetwaardengrafiek, 25);

                                        RenderOptions.SetEdgeMode(Meetwaardengrafiek, EdgeMode.Aliased);
                                        // Visibility follows the owning point's Zichtbaar flag
                                        // through the converter, so hiding a point hides its
                                        // graphs without a redraw.
                                        Meetwaardengrafiek.SetBinding(VisibilityProperty, new Binding()
                                        {
                                            Source = MeetpuntenSelectie,
                                            Path = new PropertyPath("Zichtbaar"),
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new BoolVisibilityConverter(),
                                        });

                                        // The tooltip is bound to this control's MeetwaardeTooltip
                                        // path.
                                        Meetwaardengrafiek.SetBinding(ToolTipProperty, new Binding()
                                        {
                                            Source = this,
                                            Path = new PropertyPath("MeetwaardeTooltip"),
                                            ValidatesOnExceptions = true,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        });

                                        CanvasMeetwaardengrafiek.Children.Add(Meetwaardengrafiek);


                                    }
                                }
                                catch (NullReferenceException) { }
                                catch (ArgumentException) { }
                            }


                            // datumlijn tekenen
                            var Sv = CanvasMeetwaardengrafiek.Parent as ScrollViewer;
                            // The canvas is at least the viewport width minus 20. Example: an 800
                            // px wide viewport with 500 px of graphs gives a 780 px canvas, while
                            // 3000 px of graphs gives 3000 px and scrolling.
                            if(TotaleGrafiekLengte > Sv.ActualWidth - 20)
                            {
                            CanvasMeetwaardengrafiek.Width = TotaleGrafiekLengte;
                            GrafiekBreedte = TotaleGrafiekLengte;
                            }
                            else
                            {
                                CanvasMeetwaardengrafiek.Width = Sv.ActualWidth - 20;
                                GrafiekBreedte = Sv.ActualWidth - 20;
                            }

                            // When no owning point had any measurements, a centred italic message
                            // is shown in place of the graphs, but the grid lines and discharge
                            // bars below are still drawn.
                            if (MeetwaardenBeschikbaar == false)
                            {
                                Label Label = new Label()
                                {
                                    Content = "geen meting beschikbaar, importeer een meting",
                                    Height = CanvasMeetwaardengrafiek.ActualHeight,
                                    Width = CanvasMeetwaardengrafiek.ActualWidth,
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    FontStyle = FontStyles.Italic,
                                };

                                CanvasMeetwaardengrafiek.Children.Add(Label);
                            }
                            // Each date line maps pixel X to time from its own Positie and Datum.
                            // Its range ends 10 px before the next line's position, which matches
                            // the 10 px gap between separate segment groups, or just past the
                            // chart width for the last line.
                            foreach (DatumLijn DatumLijn in this.ViewModel.Static.MeetwaardenGrafiek.DatumLijnen)
                            {
                                double EindPositie = 0;
                                if ((this.ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1) < this.ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.Count)
                                {
                                    EindPositie = this.ViewModel.Static.MeetwaardenGrafiek.DatumLijnen[(this.ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1)].Positie - 10;
                                }
                                else
                                {
                                    EindPositie = GrafiekBreedte + 1;
                                }
                                // Pixel i stands for Datum plus (i - Positie) minutes, and a light
                                // grey line is drawn where that time is on a full hour, so one
                                // line every 60 px. Example: Positie 100 at 09:45 puts the first
                                // line at i = 115.
                                for (int i = (int)DatumLijn.Positie; i < EindPositie; i++)
                                {
                                    if (DatumLijn.Datum.AddMinutes(i - DatumLijn.Positie).Minute.Equals(0))
                                    {
                                        Polyline Polyline = new Polyline()
                                        {
                                            Points = new PointCollection()
                                            {
                                                new Point()
                                                {
                                                    X =  i,
                                                    Y = 0
                                                },
                                                new Point()
                                                {
                                                    X = i,
                                                    Y = GrafiekHoogte
                                                },
                                            },
                                            StrokeThickness = 1,
                                            Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD3D3D3")
                                        };
                                        RenderOptions.SetEdgeMode(Polyline, EdgeMode.Aliased);
                                        // The grid uses z-index -2 so it sits behind the logger
                                        // markers at -1 and the graphs.
                                        Panel.SetZIndex(Polyline, -2);
                                        CanvasMeetwaardengrafiek.Children.Add(Polyline);
                                    }
                                }
                            }

                            // lozingstappen tekenen
                            foreach (Lozing Lozing in this.ViewModel.Static.Instellingen.LocatieSelectie.Lozingen)
                            {
                                // Discharges with no steps are skipped. Bar heights are scaled
                                // against the largest flow of that discharge alone.
                                if (Lozing.Data.Count > 0)
                                {
                                    double MaxDebietLozing = Lozing.Data.Max(Parameter => Parameter.Debiet);
                                    int TijdStapVorig = 0;
                                    foreach (LozingData LozingStap in Lozing.Data)
                                    {
                                        // A step is drawn only when its date falls inside some
                                        // segment. Its X is that segment's X plus the minutes
                                        // since the segment start, so steps in gaps between
                                        // segments are not drawn.
                                        Segment LozingSegment = MeetreeksSegmenten.Where(Parameter => Parameter.StartDatum <= LozingStap.Datum && Parameter.EindDatum >= LozingStap.Datum).FirstOrDefault();
                                        if (LozingSegment != null)
                                        {
                                            double LozingPositie = GrafiekPositie[MeetreeksSegmenten.IndexOf(LozingSegment)] + (LozingStap.Datum - LozingSegment.StartDatum).TotalMinutes;
                                            if (Lozing.Data.IndexOf(LozingStap) > 0)
                                            {
                                                // Each bar spans from the previous step's Tijd to
                                                // this step's Tijd, so the first step spans from 0.
                                                // Example: Tijd values 30 then 45 give widths 30 and
                                                // 15 px.
                                                TijdStapVorig = Lozing.Data[(Lozing.Data.IndexOf(LozingStap) - 1)].Tijd;
                                            }
                                            else
                                            {
                                                TijdStapVorig = 0;
                                            }

                                            // Only steps with positive flow are drawn. That also
                                            // means MaxDebietLozing is positive whenever the
                                            // division below runs.
                                            if (LozingStap.Debiet > 0)
                                            {
                                                // The tallest step is a third of the plot height.
                                                // Example: a maximum of 2.0, this step 1.0 and a
                                                // plot height of 370 give 1.0 / 2.0 * 370 / 3 ≈ 61.7
                                                // px. Bars hang from the top of the canvas.
                                                Rectangle Stap = new Rectangle()
                                                {
                                                    Height = LozingStap.Debiet / MaxDebietLozing * GrafiekHoogte / 3,
                                                    Width = LozingStap.Tijd - TijdStapVorig,
                                                    Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Bottom,
                                                };
                                                Canvas.SetTop(Stap, 0);
                                                Canvas.SetLeft(Stap, LozingPositie);

                                                StackPanel StapStack = new StackPanel()
                                                {
                                                    Orientation = Orientation.Vertical,
                                                };
                                                StapStack.Children.Add(new TextBlock()
                                                {
                                                    Text = Lozing.Code,
                                                    FontWeight = FontWeights.SemiBold,
                                                });
                                                StapStack.Children.Add(new TextBlock()
                                                {
                                                    Text = Lozing.Omschrijving,
                                                    FontStyle = FontStyles.Italic,
                                                });
                                                StapStack.Children.Add(new TextBlock()
                                                {
                                                    Text = "tijd: " + LozingStap.Tijd.ToString() + " min",
                                                });
                                                StapStack.Children.Add(new TextBlock()
                                                {
                                                    Text = "datum: " + LozingStap.Datum.ToString("yyyy MM dd HH:mm"),
                                                });
                                                StapStack.Children.Add(new TextBlock()
                                                {
                                                    Text = "volume: " + Math.Round(LozingStap.Volume, 2, MidpointRounding.AwayFromZero).ToString() + " m³" ,
                                                });
                                                StapStack.Children.Add(new TextBlock()
                                                {
                                                    Text = "debiet: " + Math.Round(LozingStap.Debiet, 2, MidpointRounding.AwayFromZero).ToString() + " m³/min",
                                                });

                                                Stap.ToolTip = StapStack;

                                                CanvasMeetwaardengrafiek.Children.Add(Stap);


                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
