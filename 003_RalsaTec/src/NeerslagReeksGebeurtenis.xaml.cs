/*
 * Shows one rainfall event from a rainfall series file as a bar chart, with a slider that moves a
 * dashed time line and the matching timestamp across the chart. The constructor does all the data
 * work: it reads the series file, takes the time step from the file extension and the scale factor
 * from the header, and keeps only the values inside the event window in Neerslagen.
 * GebeurtenisTekenen and GebeurtenisMaskerTekenen redraw the canvas from those fields, and
 * RadarTekenen redraws when the slider moves. RadarToolsOpenen passes the same window, coordinates
 * and series path to the external RadarTools program.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    public partial class NeerslagReeksGebeurtenis : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Series whose file is read and whose ID, coordinates, path and location are passed to
        /// RadarTools.
        /// </summary>
        private NeerslagReeks NeerslagReeks;
        private Gebeurtenis Gebeurtenis;
        /// <summary>
        /// Minutes per stored value, set from the file extension; drawing, slider time and window
        /// rounding all depend on it.
        /// </summary>
        private double MinutenStap = 0.0d;
        /// <summary>
        /// Rainfall per time step inside the event window, already divided by NeerslagFactor; one
        /// entry per step, so its count is the window length in steps.
        /// </summary>
        private List<double> Neerslagen = new List<double>();
        /// <summary>
        /// Start and end of the event window, both aligned to the time step; DatumEind is
        /// exclusive.
        /// </summary>
        private DateTime DatumBegin;
        private DateTime DatumEind;
        /// <summary>
        /// Divisor from the third '*' field of the file header, applied to every stored value.
        /// </summary>
        private int NeerslagFactor = 0;

        private bool _radarTools = false;
        /// <summary>
        /// Raises PropertyChanged so bindings on it refresh; set to true only when the event window
        /// passes both radar date checks in the constructor.
        /// </summary>
        public bool RadarTools { get { return _radarTools; } set { _radarTools = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RadarTools")); } }
        public event PropertyChangedEventHandler PropertyChanged;
        public NeerslagReeksGebeurtenis(NeerslagReeks NeerslagReeks, Gebeurtenis Gebeurtenis)
        {
            InitializeComponent();
            this.NeerslagReeks = NeerslagReeks;
            this.Gebeurtenis = Gebeurtenis;

            if (NeerslagReeks != null && Gebeurtenis != null)
            {
                DateTime ODat = new DateTime();
                // O_dat is stored as a number such as 20150612 and is parsed through its text; on
                // failure ODat becomes DateTime.MinValue.
                DateTime.TryParseExact(Gebeurtenis.O_dat.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out ODat);
                // Datum is the cursor for the value loop: it starts at midnight of the series
                // start date and moves forward one time step for each stored value.
                DateTime Datum = new DateTime(NeerslagReeks.StartDatum.Year, NeerslagReeks.StartDatum.Month, NeerslagReeks.StartDatum.Day);
                // O_time is expected as hours and minutes separated by a colon, so "14:37" gives
                // 877 minutes after midnight.
                string[] T = Gebeurtenis.O_time.Split(':');
                int.TryParse(T[0], out int OTijdInUren);
                int.TryParse(T[1], out int OTijdInMinuten);
                DateTime OTijd = ODat.AddMinutes((OTijdInUren * 60) + OTijdInMinuten);
                DateTime NTijd = OTijd.AddMinutes(Gebeurtenis.N_ref_dbr);
                int PositieBegindatum = NeerslagReeks.NeerslagDataPunten.Where(Parameter => Parameter.Jaar.Equals(Datum.Year) && Parameter.Maand.Equals(Datum.Month)).FirstOrDefault().Index;

                #region NEERSLAG
                string MetaData = string.Empty;
                string Waarden = string.Empty;

                // The first line holds the metadata and everything after it holds the values,
                // separated by spaces and line breaks.
                using (StreamReader Bestand = new StreamReader(NeerslagReeks.Pad))
                {
                    MetaData = Bestand.ReadLine();
                    Waarden = Bestand.ReadToEnd();
                }

                string[] SplitsMetaData = MetaData.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
                // Splitting on spaces and line breaks flattens the values into one sequence in
                // time order, so line layout in the file does not matter.
                string[] SplitsData = Waarden.Split(new char[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                    // When the header has fewer than three '*' fields, the exception is swallowed
                    // and the factor keeps its initial value.
                    int.TryParse(SplitsMetaData[2], NumberStyles.Any, CultureInfo.InvariantCulture, out NeerslagFactor);
                }
                catch (IndexOutOfRangeException) { }

                // 15 Minuten.
                if (System.IO.Path.GetExtension(NeerslagReeks.Pad).Equals(".r15", StringComparison.OrdinalIgnoreCase))
                    MinutenStap = 15.0d;
                // 5 MInuten.
                else if (System.IO.Path.GetExtension(NeerslagReeks.Pad).Equals(".r05", StringComparison.OrdinalIgnoreCase))
                    MinutenStap = 5.0d;
                // 10 Minuten.
                else if (System.IO.Path.GetExtension(NeerslagReeks.Pad).Equals(".r10", StringComparison.OrdinalIgnoreCase))
                    MinutenStap = 10.0d;
                // 1 Uur.
                else if (System.IO.Path.GetExtension(NeerslagReeks.Pad).Equals(".r60", StringComparison.OrdinalIgnoreCase))
                    MinutenStap = 60.0d;

                // The window starts four hours before the step-aligned event start. With a
                // 15-minute step and an event start of 14:37, the floor is 14:30 and DatumBegin is
                // 10:30.
                DatumBegin = DateTimeFloor(OTijd, new TimeSpan(0, (int)MinutenStap, 0)) + new TimeSpan(-4, 0, 0);
                // The end is the aligned start plus N_ref_dbr minutes; with N_ref_dbr 90 the same
                // example ends at 16:00, so the loop collects only values up to 15:45.
                DatumEind = DateTimeFloor(OTijd, new TimeSpan(0, (int)MinutenStap, 0)) + new TimeSpan(0, (int)Gebeurtenis.N_ref_dbr, 0);

                bool DatumBeginValide = false;
                bool DatumEindValide = false;
                // Last radar date used when the download below throws.
                DateTime LaatsteWaarneming = new DateTime(2019, 12, 31);
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        // The downloaded text is parsed as a yyyyMMdd date for the radar end
                        // check; any exception from the request leaves the default date in place.
                        string s = client.DownloadString("http://rainfall-data.example/radar25/radar.txt");
                        // If the download succeeds but the text does not parse, the out parameter
                        // becomes DateTime.MinValue, and the end check below then fails.
                        DateTime.TryParseExact(s, "yyyyMMdd", null /* formatprovider */, DateTimeStyles.None, out LaatsteWaarneming);
                    }
                }
                catch (Exception) { }

                // The window must start on or after a fixed lower bound for the radar tools to be
                // offered.
                if (DatumBegin >= new DateTime(2008, 1, 1))
                    DatumBeginValide = true;

                if (DatumEind < LaatsteWaarneming)
                    DatumEindValide = true;

                // Both checks must pass; otherwise RadarTools stays false.
                if (DatumBeginValide && DatumEindValide)
                    RadarTools = true;

                Title = NeerslagReeks.ID + " [" + DatumBegin.ToString("yyyyMMdd HH:mm") + " - " + DatumEind.ToString("yyyyMMdd HH:mm") + "]";

                // Each token is one value or a run of zeros. The loop walks the whole file from
                // the series start and keeps only the steps that fall inside the window.
                for (int i = 0; i < SplitsData.Length; i++)
                {
                    double.TryParse(SplitsData[i], NumberStyles.Any, CultureInfo.InvariantCulture, out double Hoeveelheid);

                    // A negative token encodes a run of dry steps: -4 stands for four consecutive
                    // zero values, and the cursor advances four steps.
                    if (Hoeveelheid < 0)
                    {
                        // Each step of the run is checked against the window separately, so a run
                        // that straddles DatumBegin adds zeros only for its steps inside the
                        // window.
                        for (int j = 0; j < Math.Abs(Hoeveelheid); j++)
                        {
                            if (Datum >= DatumBegin && Datum < DatumEind)
                                Neerslagen.Add(0.0d);

                            Datum = Datum.AddMinutes(MinutenStap);
                        }
                    }
                    else
                    {
                        // Stored values are scaled integers; with a factor of 100, a stored 25
                        // becomes 0.25.
                        if (Datum >= DatumBegin && Datum < DatumEind)
                            Neerslagen.Add(Hoeveelheid / NeerslagFactor);

                        Datum = Datum.AddMinutes(MinutenStap);
                    }

                    // The loop stops once the cursor reaches the exclusive end, so the rest of the
                    // file is not parsed.
                    if (Datum >= DatumEind)
                        break;
                }

                
                double.TryParse(NeerslagReeks.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out double Lengtegraad);
                double.TryParse(NeerslagReeks.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out double Breedtegraad);
                
                // The slider starts at zero, so the initial radar time is the window start.
                RadarTijd.Content = DatumBegin.ToString("yyyy-MM-dd HH:mm");

                // One slider unit is one time step, so RadarTekenen turns the slider value back
                // into a time with MinutenStap.
                TijdstipSlider.Maximum = Neerslagen.Count;
                #endregion
            }
        }

        #region EVENEMENTEN
        /// <summary>
        /// Rond DateTime af op een opgegeven tijdsinterval.
        /// </summary>
        /// <param name="date">DateTime</param>
        /// <param name="span">TimeSpan</param>
        /// <returns>DateTime</returns>
        private DateTime DateTimeFloor(DateTime date, TimeSpan span)
        {
            // Integer division of ticks drops the remainder, so 14:37 with a 15-minute span gives
            // 14:30; times already on a boundary stay the same.
            long Timepart = date.Ticks / span.Ticks;

            return new DateTime(Timepart * span.Ticks);
        }

        /// <summary>
        /// Runs on every size change of the canvas, because bar positions and widths are fractions
        /// of the current size; the canvas is cleared and rebuilt each time.
        /// </summary>
        private void GebeurtenisTekenen(object sender, SizeChangedEventArgs e)
        {
            Canvas Figuur = sender as Canvas;
            Figuur.Children.Clear();

            double Hoogte = Figuur.ActualHeight;
            double Breedte = Figuur.ActualWidth;
            double Verschuiving = 0.0d;

            foreach (double Neerslag in Neerslagen)
            {
                if (Neerslag > 0.0d)
                {
                    // Heights are relative to the largest value, so the wettest step fills the
                    // full height. Width is Breedte divided by the number of steps because
                    // MinutenStap cancels out: 24 steps on 480 pixels give 20-pixel bars.
                    Rectangle Rechthoek = new Rectangle
                    {
                        Height = (Neerslag / Neerslagen.Max()) * Hoogte,
                        Width = ((MinutenStap) / ((Neerslagen.Count * MinutenStap))) * Breedte,
                        Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        SnapsToDevicePixels = true,
                        ToolTip = Neerslag.ToString("F") + " mm in " + MinutenStap.ToString() + " minuten"
                    };

                    Canvas.SetLeft(Rechthoek, Verschuiving);
                    Canvas.SetBottom(Rechthoek, 0.0d);
                    Figuur.Children.Add(Rechthoek);
                }

                // The offset advances for dry steps too, so each bar stays at its own time
                // position even where zero steps draw nothing.
                Verschuiving += (MinutenStap / (Neerslagen.Count * MinutenStap)) * Breedte;
            }

            // Tekst met Duur van de Gebeurtenis
            Label Duur = new Label
            {
                Width = 250.0d,
                Height = 25.0d,
                HorizontalContentAlignment = HorizontalAlignment.Right,
                VerticalContentAlignment = VerticalAlignment.Center,
                Content = "duur: " + ((int)((DatumEind - DatumBegin).TotalMinutes)).ToString() + " minuten"
            };

            Canvas.SetRight(Duur, 0.0d);
            Canvas.SetTop(Duur, 0.0d);
            // A high Z-index keeps the labels above the bars.
            Panel.SetZIndex(Duur, 99);

            // Tekst met Neerslaghoeveelheid van de Gebeurtenis
            Label NeerslagTekst = new Label
            {
                Width = 250.0d,
                Height = 25.0d,
                HorizontalContentAlignment = HorizontalAlignment.Right,
                VerticalContentAlignment = VerticalAlignment.Center,
                Content = "neerslag: " + (Math.Round(Neerslagen.Sum(), 2, MidpointRounding.AwayFromZero)).ToString() + " mm"
            };

            Canvas.SetRight(NeerslagTekst, 0.0d);
            Canvas.SetTop(NeerslagTekst, 25.0d);
            Panel.SetZIndex(NeerslagTekst, 99);

            Figuur.Children.Add(Duur);
            Figuur.Children.Add(NeerslagTekst);

            // The time line is drawn last so it lies over the freshly drawn bars.
            GebeurtenisMaskerTekenen(Figuur);
        }

        /// <summary>
        /// Draws the dashed vertical time line at the slider position. Any earlier Polyline is
        /// removed first, so the canvas holds at most one line after each call.
        /// </summary>
        private void GebeurtenisMaskerTekenen(Canvas ActieveCanvas)
        {
            try
            {
                double Breedte = ActieveCanvas.ActualWidth;
                double Hoogte = ActieveCanvas.ActualHeight;
                List<UIElement> ChildrenVerwijderen = new List<UIElement>();

                // Children are collected in a separate list first, because removing them while
                // enumerating Children would alter the collection during the loop.
                foreach (UIElement Child in ActieveCanvas.Children)
                {
                    if (Child.GetType().Equals(typeof(Polyline)))
                        ChildrenVerwijderen.Add(Child);
                }

                foreach (UIElement Child in ChildrenVerwijderen)
                {
                    ActieveCanvas.Children.Remove(Child);
                }

                // Before layout the canvas has zero size, so nothing is drawn until it has real
                // dimensions.
                if (Breedte > 0.0d && Hoogte > 0.0d)
                {
                    // Punten om het Masker te tekenen.
                    PointCollection Punten = new PointCollection
                    {
                        new Point { X = (TijdstipSlider.Value / TijdstipSlider.Maximum) * Breedte, Y = 0 },
                        new Point { X = (TijdstipSlider.Value / TijdstipSlider.Maximum) * Breedte, Y = Hoogte },
                    };

                    // Masker tekenen.
                    Polyline VerticaleLijn = new Polyline
                    {
                        Name = "TijdLijn",
                        Points = Punten,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Stroke = Brushes.Black,
                        StrokeThickness = 1.0d,
                        StrokeDashArray = { 4, 4 }
                    };

                    // Aliased edges keep the one-pixel dashed line sharp instead of blurred across
                    // two pixel columns.
                    RenderOptions.SetEdgeMode(VerticaleLijn, EdgeMode.Aliased);
                    ActieveCanvas.Children.Add(VerticaleLijn);
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Slider changes convert the step count back to a time: value 8 with 15-minute steps shows
        /// the window start plus two hours.
        /// </summary>
        private void RadarTekenen(object sender, EventArgs e)
        {
            RadarTijd.Content = DatumBegin.AddMinutes(TijdstipSlider.Value * MinutenStap).ToString("yyyy-MM-dd HH:mm");
            GebeurtenisMaskerTekenen(GebeurtenisCanvas);
        }

        /// <summary>
        /// Opens RadarTools for the event window after asking for a grid size. The RadarTools
        /// folder must be set and must exist; otherwise a message is shown, and a missing setting
        /// also opens the owner window's first flyout.
        /// </summary>
        private async void RadarToolsOpenen(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = DataContext as ViewModel;

            if (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.RadarToolsDirectory))
            {
                if (Directory.Exists(ViewModel.Static.Instellingen.RadarToolsDirectory))
                {
                    MetroDialogSettings Instellingen = new MetroDialogSettings
                    {
                        DefaultText = "15"
                    };

                    // Cancelling the input dialog gives a null result, and nothing happens. The
                    // continuation can run off the UI thread, so the error dialog is marshalled
                    // through Dispatcher.Invoke.
                    await DialogManager.ShowInputAsync(this, "RADARTOOLS OPENEN", "Geef een raster grootte op.", Instellingen).ContinueWith(Input =>
                    {
                        if (Input.Result != null)
                        {
                            if (int.TryParse(Input.Result, NumberStyles.Any, CultureInfo.InvariantCulture, out int Raster))
                            {
                                // Even sizes are raised to the next odd number, so an entry of 10
                                // becomes 11.
                                if ((Raster % 2).Equals(0))
                                    Raster++;

                                // All fields are sent as one quoted, semicolon-separated argument.
                                // Quotes are stripped from the text fields so a value cannot close
                                // the surrounding quotes and split the argument.
                                ProcessStartInfo Info = new ProcessStartInfo(System.IO.Path.Combine(ViewModel.Static.Instellingen.RadarToolsDirectory, "RadarTools.exe"))
                                {
                                    WorkingDirectory = ViewModel.Static.Instellingen.RadarToolsDirectory,
                                    Arguments =
                                        "\"" + DatumBegin.ToString("yyyyMMddHHmm")
                                        + ";" + DatumEind.ToString("yyyyMMddHHmm")
                                        + ";" + ZonderAanhalingstekens(NeerslagReeks.Breedtegraad)
                                        + ";" + ZonderAanhalingstekens(NeerslagReeks.Lengtegraad)
                                        + ";" + Raster.ToString()
                                        + ";" + ZonderAanhalingstekens(NeerslagReeks.Pad)
                                        + ";" + ZonderAanhalingstekens(NeerslagReeks.Locatie) + "\"",
                                    CreateNoWindow = false,
                                    UseShellExecute = false
                                };

                                Process RadarTools = new Process
                                {
                                    StartInfo = Info
                                };

                                RadarTools.Start();
                            }
                            else
                                Dispatcher.Invoke(new Action(() => { ShowMessage("RADARTOOLS OPENEN", "Ongeldige raster grootte.", MessageDialogStyle.Affirmative); }));
                        }
                    });
                }
                else
                    ShowMessage("RADARTOOLS OPENEN", "Ongeldige RadarTools-map.", MessageDialogStyle.Affirmative);
            }
            else
            {
                (Owner as MainWindow).ToggleFlyout(0);
                ShowMessage("RADARTOOLS OPENEN", "Selecteer een RadarTools-map.", MessageDialogStyle.Affirmative);
            }
        }

        /// <summary>
        /// Verwijdert aanhalingstekens uit een waarde voor de opdrachtregel.
        /// </summary>
        /// <param name="Waarde">string</param>
        /// <returns>string</returns>
        private static string ZonderAanhalingstekens(string Waarde)
        {
            // A null value stays null and is concatenated as empty text.
            return Waarde?.Replace("\"", string.Empty);
        }

        /// <summary>
        /// Laat een dialoogvenster zien.
        /// </summary>
        /// <param name="title">string</param>
        /// <param name="message">string</param>
        /// <returns>Task<MessageDialogResult></returns>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            // The window's own dialog options are changed to use the theme colours before every
            // message.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
        #endregion
    }
}
