/*
 * Backs a WPF tab that edits one Lozing. It imports a series of minutes and cumulative volumes
 * from CSV or Excel into per-minute rows, saves the Lozing as XML under the selected location's
 * "lozingen" folder, and draws two charts: the Lozing's own flow bars, and a timeline of all
 * measurement points with every Lozing's flow laid over it. LozingLaden caches the hosting
 * MainWindow and the DataContext ViewModel, which the import, delete, save and timeline code then
 * use. Import, delete and parameter edits set the LozingAangepast flag, and LozingOpslaan writes
 * only while that flag is set. Import and delete call the save right after changing Data and then
 * redraw both canvases held by MainWindow.
 */
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;
using Microsoft.Win32;

namespace RalsaTec
{
    #region LozingTab
    /// <summary>
    /// Interaction logic for LozingTab.xaml
    /// </summary>
    public partial class LozingTab : UserControl, INotifyPropertyChanged
    {
        #region Variabelen
        /// <summary>
        /// Backing field for Lozing; it stays null until something assigns the property, and the
        /// save and chart methods read it only through the property.
        /// </summary>
        private Lozing _lozing = null;
        /// <summary>
        /// Dirty flag set by delete, import and ParameterAangepast and cleared only by LozingLaden;
        /// LozingOpslaan writes nothing while it is false. Saving does not clear it, so once it is
        /// set every later LozingOpslaan call rewrites the file.
        /// </summary>
        bool LozingAangepast = false;

        /// <summary>
        /// Cached by LozingLaden and ParameterAangepast from the hosting window and null before
        /// either runs; the import and delete handlers use it for messages and for the two chart
        /// canvases.
        /// </summary>
        private MainWindow MainWindow;
        /// <summary>
        /// Taken from DataContext; it supplies the selected location (its path, measurement points
        /// and Lozingen) used by saving, the import overlap check and the timeline chart.
        /// </summary>
        private ViewModel ViewModel;

        /// <summary>
        /// Excel COM objects held only while an .xls or .xlsx import runs; both the normal path and
        /// the error path release them and set them back to null so the Excel instance can shut
        /// down.
        /// </summary>
        private Excel.Application ExcelApplicatie;
        private Excel.Workbook Werkboek;
        private Excel.Worksheet Sheet;

        /// <summary>
        /// Raised only by the Lozing setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructie
        public LozingTab()
        {
            // In the designer the whole body is skipped, including InitializeComponent and the
            // culture setup below.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                InitializeComponent();

                //HET GROSSIER GEFORMATTEERDE WINDOWS .NET FRAMEWORK MAAKT HET ONMOGELIJK OM
                //DATUM/TIJD OP HET SHORT PATTERN ZONDER AM/PM TE WEERGEVEN;
                //OPLOSSING IS OM EEN AANGEPASTE CULTURE TOE TE KENNEN;
                CultureInfo ci = new CultureInfo("en-IN")
                {
                    DateTimeFormat = new DateTimeFormatInfo()
                    {
                        FullDateTimePattern = "dd-MM-yyyy HH:mm",
                        ShortDatePattern = "dd-MM-yyyy",
                        ShortTimePattern = "HH:mm",
                        LongDatePattern = "dd-MM-yyyy"
                    }
                };
                // Only the LozingDatum picker gets this culture. new DateTimeFormatInfo() starts
                // from invariant settings, so only the four patterns set above differ, giving
                // day-month-year with 24-hour time.
                LozingDatum.Culture = ci;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the same instance is
        /// assigned again, so bindings on Lozing refresh each time.
        /// </summary>
        public Lozing Lozing
        {
            get { return _lozing; }
            set { _lozing = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lozing")); }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Loaded handler; it must run before the import, delete or save handlers because they
        /// dereference MainWindow and ViewModel. Resetting the flag means a newly shown Lozing is
        /// not written until something changes.
        /// </summary>
        private void LozingLaden(object sender, RoutedEventArgs e)
        {
            MainWindow = (MainWindow)Window.GetWindow(this);
            ViewModel = (ViewModel)this.DataContext;
            LozingAangepast = false;
        }

        /// <summary>
        /// Replaces Data with a new empty collection and redraws both charts, so the flow chart
        /// shows its no-data label. It then forces a save, so the XML keeps only the root
        /// attributes.
        /// </summary>
        private void LozingVerwijderen(object sender, RoutedEventArgs e)
        {
            Lozing.Data = new ObservableCollection<LozingData>();
            DebietGrafiekTekenen(MainWindow.DebietCanvas, e);
            MeetwaardenGrafiekTekenen(MainWindow.MeetwaardenCanvas, e);

            LozingAangepast = true;
            LozingOpslaan(sender, e);
        }

        private void LozingImporteren(object sender, RoutedEventArgs e)
        {
            OpenFileDialog Bestandsdialoog = new OpenFileDialog()
            {
                Filter = "CSV files (*.csv)|*.csv|Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls"
            };

            // Works on a copy of the current rows, so Lozing.Data is replaced only at the end,
            // after the overlap check passes. Existing rows also block duplicates of their minute
            // during the fill below.
            ObservableCollection<LozingData> LozingData = new ObservableCollection<LozingData>(Lozing.Data);

            bool? OK = Bestandsdialoog.ShowDialog();
            string Extensie = string.Empty;
            // Fout collects format problems without stopping the read; one message is shown after
            // all lines are processed.
            bool Fout = false ;

            if (OK == true)
            {
                try
                {
                    #region CSV Importeren
                    // Tijd and TijdVorig are minute offsets from the start and Volume is
                    // cumulative; TijdVorig starts at 0 even when rows already exist.
                    int Tijd = 0;
                    int TijdVorig = 0;

                    double Volume = 0;
                    double VolumeVorig = 0;
                    double Debiet = 0;

                    // With existing rows, the running volume starts from the first row's volume.
                    // After an earlier import the list is ordered by Tijd, so that is the lowest
                    // minute.
                    if (LozingData.FirstOrDefault() != null)
                        VolumeVorig = LozingData.FirstOrDefault().Volume;
                    // The start is cut to a whole minute, so every generated Datum falls on a
                    // minute boundary; e.g. a start of 10:15:42 gives 10:15:00, and Tijd 5 becomes
                    // 10:20:00.
                    DateTime StartDatum = DateTimeRoundDown(Lozing.Datum, TimeSpan.FromMinutes(1));

                    Extensie = System.IO.Path.GetExtension(Bestandsdialoog.FileName);
                    // String Equals is ordinal and case-sensitive, so ".CSV" matches neither
                    // branch and nothing is read, with no error shown.
                    if (Extensie.Equals(".csv"))
                    { 
                        using (var Lezer = new StreamReader(File.OpenRead(Bestandsdialoog.FileName)))
                        {
                            int Index = 0;

                            while (!Lezer.EndOfStream)
                            {
                                var Lijn = Lezer.ReadLine();
                                // Fields are split on ';'; only the first two are used and any
                                // further fields are ignored.
                                var Waarden = Lijn.Split(';');

                                // A line with fewer than two fields, or with a blank first or
                                // second field, always sets Fout, even as the first line; an empty
                                // trailing line therefore also triggers the message.
                                if (Waarden.Count() > 1 && !string.IsNullOrWhiteSpace(Waarden[0]) && !string.IsNullOrWhiteSpace(Waarden[1]))
                                {
                                    // Decimal commas are turned into dots and parsed with the
                                    // invariant culture, so "2,5" and "2.5" both read as 2.5. A
                                    // line that fails to parse counts as an error only after the
                                    // first line, so a header line is skipped silently.
                                    if (int.TryParse(Waarden[0], out Tijd) && double.TryParse(Waarden[1].Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Volume)) 
                                    {
                                        if (LozingData.FirstOrDefault() != null)
                                            Debiet = (Volume - VolumeVorig) / (Tijd - TijdVorig);
                                        else
                                            Debiet = 0;

                                        //  LET OP: NIET INTERPOLEREN NAAR DEBIET

                                        for (int n = 1; n <= Tijd - TijdVorig; n++)
                                        {
                                            // Fills each minute from TijdVorig+1 up to Tijd with
                                            // the same flow, the volume rising by Debiet each
                                            // minute; continuing the example, minutes 1 to 5 get
                                            // volumes 2, 4, 6, 8 and 10. A minute that already has
                                            // a row is not added, yet VolumeVorig still advances.
                                            // When Tijd is not above TijdVorig the loop runs zero
                                            // times. A repeated time also gives a zero divisor
                                            // above, which as double division yields Infinity or
                                            // NaN instead of throwing.
                                            int Gevonden = LozingData.Where(Parameter => Parameter.Tijd.Equals(TijdVorig + n)).Count();
                                            if (Gevonden.Equals(0))
                                            {
                                                LozingData.Add(new LozingData
                                                {
                                                    Tijd = TijdVorig + n,
                                                    Datum = StartDatum.AddMinutes(TijdVorig + n),
                                                    Volume = VolumeVorig + Debiet,
                                                    Debiet = Debiet,
                                                });
                                            }

                                            VolumeVorig += Debiet;
                                        }

                                        // Time 0 produces no fill rows, so it is added here with
                                        // its own volume, which also seeds VolumeVorig for the
                                        // next point. This step does not look for an existing row,
                                        // so a second 0 line adds a second row at minute 0.
                                        if (Tijd.Equals(0))
                                        {
                                            LozingData.Add(new LozingData
                                            {
                                                Tijd = Tijd,
                                                Datum = StartDatum.AddMinutes(Tijd),
                                                Volume = Volume,
                                                Debiet = Debiet,
                                            });

                                            VolumeVorig = Volume;
                                        }

                                        // The next point's interval is measured from this one even
                                        // when this one lies earlier; an out-of-order point adds
                                        // no fill rows, and only the final sort reorders the rows.
                                        TijdVorig = Tijd;
                                    }
                                    else if (Index > 0)
                                        Fout = true;
                                }
                                else
                                    Fout = true;

                                // Index only separates the first line, which may be a header, from
                                // later parse failures.
                                Index++;
                            }
                        }
                    }
                    
                    // Applies the same rules as the CSV branch to the first worksheet's used
                    // range, using the first two cells of each row. Value2.ToString() turns
                    // numeric cells into text before parsing. Any exception while reading a cell
                    // falls through to the general catch, which marks the import invalid and
                    // releases Excel.
                    if (Extensie.Equals(".xls") || Extensie.Equals(".xlsx"))
                    {
                        ExcelApplicatie = new Microsoft.Office.Interop.Excel.Application();
                        // Hidden and without alert prompts, so the workbook opens with no user
                        // interaction.
                        ExcelApplicatie.Visible = false;
                        ExcelApplicatie.DisplayAlerts = false;

                        Werkboek = ExcelApplicatie.Workbooks.Open(Bestandsdialoog.FileName);
                        Sheet = (Excel.Worksheet)Werkboek.Worksheets.get_Item(1);

                        // UsedRange need not start at A1, and Cells[1,1] and Cells[1,2] are
                        // relative to each row of that range, so they are its first two used
                        // columns rather than always columns A and B.
                        Excel.Range Bereik = Sheet.UsedRange;
                        int Index = 0;
                        foreach (Excel.Range Rij in Bereik.Rows)
                        {
                            if (!string.IsNullOrWhiteSpace(Rij.Cells[1, 1].Value2.ToString()) && !string.IsNullOrWhiteSpace(Rij.Cells[1, 2].Value2.ToString()))
                            {
                                if (int.TryParse(Rij.Cells[1, 1].Value2.ToString(), out Tijd) && double.TryParse(Rij.Cells[1, 2].Value2.ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Volume))
                                {
                                    if (LozingData.FirstOrDefault() != null)
                                        Debiet = (Volume - VolumeVorig) / (Tijd - TijdVorig);
                                    else
                                        Debiet = 0;

                                    //  LET OP: NIET INTERPOLEREN NAAR DEBIET

                                    for (int n = 1; n <= Tijd - TijdVorig; n++)
                                    {
                                        var Gevonden = LozingData.Where(Parameter => Parameter.Tijd.Equals(TijdVorig + n)).Count();
                                        if (Gevonden.Equals(0))
                                        {
                                            LozingData.Add(new LozingData
                                            {
                                                Tijd = TijdVorig + n,
                                                Datum = StartDatum.AddMinutes(TijdVorig + n),
                                                Volume = VolumeVorig + Debiet,
                                                Debiet = Debiet,
                                            });
                                        }

                                        VolumeVorig += Debiet;
                                    }

                                    if (Tijd.Equals(0))
                                    {
                                        LozingData.Add(new LozingData
                                        {
                                            Tijd = Tijd,
                                            Datum = StartDatum.AddMinutes(Tijd),
                                            Volume = Volume,
                                            Debiet = Debiet,
                                        });

                                        VolumeVorig = Volume;
                                    }

                                    TijdVorig = Tijd;
                                }
                                else if (Index > 0)
                                    Fout = true;
                            }
                            else
                                Fout = true;

                            Index++;
                        }
                        Sheet = null;

                        try
                        {
                            // The workbook close and the Excel quit each sit in their own try, so
                            // a failure while closing the workbook still lets Excel quit.
                            Werkboek.Close();
                            Marshal.ReleaseComObject(Werkboek);
                            Werkboek = null;
                        }
                        catch (Exception) { }

                        try
                        {
                            ExcelApplicatie.Quit();
                            Marshal.ReleaseComObject(ExcelApplicatie);
                            ExcelApplicatie = null;
                        }
                        catch (Exception) { }

                        // Two collect and finalize passes let the runtime finalize the remaining
                        // COM wrappers, such as the Range objects from the loop, so Excel can exit
                        // after Quit.
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();

                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                    }
                    #endregion
                }
                catch (IOException)
                {
                    // An IOException shows this message but does not set Fout, and ShowMessage is
                    // not awaited, so execution continues while the dialog shows. Rows read before
                    // the exception stay in the working list and are still applied below if they
                    // pass the overlap check.
                    MainWindow.ShowMessage("LOZING IMPORTEREN", "Kan het databestand niet openen, sluit het databestand.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                catch (Exception Exception)
                {
                    // Any other failure marks the import invalid and releases whichever Excel
                    // objects are still held. The null checks matter because the failure can occur
                    // before the objects were created or after they were released.
                    Fout = true;

                    Sheet = null;
                    if (Werkboek != null)
                    {
                        try { Werkboek.Close(); Marshal.ReleaseComObject(Werkboek); } catch { }
                        Werkboek = null;
                    }
                    if (ExcelApplicatie != null)
                    {
                        try { ExcelApplicatie.Quit(); Marshal.ReleaseComObject(ExcelApplicatie); } catch { }
                        ExcelApplicatie = null;
                    }

                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }

                // Shown once after reading, however many lines failed; valid rows read alongside
                // the bad ones still go on to the overlap check.
                if (Fout)
                {
                    string TekstBulder = "Ongeldig databestand." + Environment.NewLine + Environment.NewLine +
                        "Een geldig databestand bestaat uit de volgende velden gescheiden door een tab:" + Environment.NewLine + 
                        "\t" + "•" + "   tijd (min)" + Environment.NewLine +
                        "\t" + "•" + "   cumulatief volume (m&#xb3;)"; 

                    MainWindow.ShowMessage("LOZING IMPORTEREN", TekstBulder, MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }

                // Runs even when Fout is set, so a partly valid file still replaces the data, as
                // long as at least one row exists.
                if (LozingData.Count > 0)
                {
                    // Sorting by minute puts the earliest and latest dates at the first and last
                    // rows, which the check below compares.
                    LozingData = new ObservableCollection<LozingData>(LozingData.OrderBy(Parameter => Parameter.Tijd));

                    bool Controle = true;
                    // Every Lozing of the selected location that has data must lie entirely before
                    // or entirely after the new rows. The comparisons are strict, so a shared
                    // boundary counts as overlap: new rows spanning 10:00 to 10:30 fail against
                    // another series spanning 10:30 to 11:00.
                    foreach (Lozing Lozing in ViewModel.Static.Instellingen.LocatieSelectie.Lozingen)
                    {
                        if (Lozing.Data.Count > 0)
                        {
                            if ((LozingData.FirstOrDefault().Datum < Lozing.Data.FirstOrDefault().Datum && LozingData.LastOrDefault().Datum < Lozing.Data.FirstOrDefault().Datum) ||
                                (LozingData.FirstOrDefault().Datum > Lozing.Data.LastOrDefault().Datum && LozingData.LastOrDefault().Datum > Lozing.Data.LastOrDefault().Datum))
                            {
                                //  GELDIGE IMPORT; ALLE ELEMENTEN LIGGEN VOOR OF NA DE ANDERE LOZINGEN
                            }
                            else
                                Controle = false;
                        }
                    }

                    // When the check fails, Data is left unchanged, but the save below still runs.
                    if (Controle)
                        Lozing.Data = LozingData;
                    else
                        MainWindow.ShowMessage("LOZING IMPORTEREN", "Meerdere lozingen op een tijdstip niet mogelijk.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }

            // Runs even when the dialog was cancelled or the overlap check failed, so in every
            // case the file is rewritten and DatumGewijzigd refreshed before both charts are
            // redrawn.
            LozingAangepast = true;
            LozingOpslaan(sender, e);
            DebietGrafiekTekenen(MainWindow.DebietCanvas, e);
            MeetwaardenGrafiekTekenen(MainWindow.MeetwaardenCanvas, e);
        }

        /// <summary>
        /// Draws the measurement timeline. It finds the value range, lays each segment of every
        /// measurement point on one shared horizontal axis at one pixel per minute, and adds
        /// separators and hour lines. It then draws every Lozing's flow bars onto the segments that
        /// contain their dates. sender must be the Canvas, whose parent is a ScrollViewer.
        /// </summary>
        private void MeetwaardenGrafiekTekenen(object sender, EventArgs e)
        {
            // Without a selected location nothing is cleared or drawn, so the previous content
            // stays.
            if (this.ViewModel.Static.Instellingen.LocatieSelectie != null)
            {
                Canvas Grafiekvlak = (Canvas)sender;
                Grafiekvlak.Children.Clear();
                // Before layout the canvas has zero size; drawing then stops right after clearing.
                if (Grafiekvlak.ActualWidth > 0 && Grafiekvlak.ActualHeight > 0)
                {
                    double GrafiekBreedte = Grafiekvlak.ActualWidth;
                    double GrafiekHoogte = Grafiekvlak.ActualHeight;

                    DateTime StartDatum = new DateTime();
                    // NieuweOnderkant starts at 0 and NieuweBovenkant at −1, both acting as "not
                    // yet set" markers. Onderkant ends as the largest of the sensor reference
                    // levels and the rounded-up maximum water levels; Bovenkant ends as the
                    // rounded-down minimum. E.g. levels 1.2 to 3.4 with a reference level of 2.0
                    // give Bovenkant 1 and Onderkant 4. Both are passed to MeetwaardenGrafiek as
                    // they are.
                    double NieuweOnderkant = 0;
                    double NieuweBovenkant = -1;
                    double Breedte = 0;
                    bool DataAanwezig = false;
                
                    //  Bepalen van hoog en laag EN Bepalen van start en eind
                    foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten)
                    {
                        if (Meetpunt.Meetwaarden.Count > 0)
                        {
                            foreach (Sensor Sensor in Meetpunt.Sensoren)
                            {
                                // An unparseable reference level reads as 0 and never raises the
                                // value.
                                double.TryParse(Sensor.ReferentieNiveau, NumberStyles.Any, CultureInfo.InvariantCulture, out double ReferentieNiveau);
                                if (ReferentieNiveau > NieuweOnderkant)
                                    NieuweOnderkant = ReferentieNiveau;
                            }

                            if (Math.Floor(Meetpunt.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP)) < NieuweBovenkant || NieuweBovenkant.Equals(-1))
                                NieuweBovenkant = Math.Floor(Meetpunt.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP));
                            if (Math.Ceiling(Meetpunt.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP)) > NieuweOnderkant || NieuweOnderkant.Equals(0))
                                NieuweOnderkant = Math.Ceiling(Meetpunt.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP));

                            if (Meetpunt.Meetwaarden.Min(Parameter => Parameter.Datum) < StartDatum || StartDatum.Equals(new DateTime()))
                                StartDatum = Meetpunt.Meetwaarden.Min(Parameter => Parameter.Datum);
                        }
                    }

                    //  Fictief de ruimte onder de grafieken verlagen zodat deze wordt weergegeven
                    GrafiekHoogte -= 30;

                    //  Bepalen van de relatieve startpositie van de grafiekelementen (in breedte)
                    DataAanwezig = false;
                    // Segments of all measurement points go into one list, so overlapping periods
                    // of different points share x positions.
                    ObservableCollection<Segment> Segmenten = new ObservableCollection<Segment>();
                    foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten)
                    {
                        foreach (Segment Segment in Meetpunt.Segmenten)
                            Segmenten.Add(Segment);
                    }

                    //  Sorteren van de segmenten op startdatum voor correcte weergave in de grafiek
                    Segmenten = new ObservableCollection<Segment>(Segmenten.OrderBy(Parameter => Parameter.StartDatum));

                    // StartPositie is indexed by each segment's place in the sorted list;
                    // Separatoren collects the x of each separator drawn.
                    double[] StartPositie = new double[Segmenten.Count];
                    List<double> Separatoren = new List<double>();

                    foreach (Segment Segment in Segmenten)
                    {
                        bool Opeenvolgend = false;
                        // The owning point is found by containment, and Meetwaarden keeps only its
                        // values between the segment's start and end, both inclusive.
                        Meetpunt Meetpunt = ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten.Where(Parameter => Parameter.Segmenten.Contains(Segment)).FirstOrDefault();
                        ObservableCollection<Meetwaarde> Meetwaarden = new ObservableCollection<Meetwaarde>(Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum >= Segment.StartDatum && Parameter.Datum <= Segment.EindDatum));

                        try
                        {
                            // Tested on the point's full value list rather than the segment's
                            // slice, so a segment with no values of its own still gets a series, a
                            // width and a position.
                            if (Meetpunt.Meetwaarden.Count > 0)
                            {
                                DataAanwezig = true;

                                //  Bindings en element bepalen
                                Binding ZichtbaarBinding = new Binding();
                                // Visibility follows the point's Zichtbaar through
                                // BoolVisibilityConverter, colour follows its Kleur, and the
                                // tooltip binds to a property named MeetwaardeTooltip on this
                                // control.
                                ZichtbaarBinding.Source = Meetpunt;
                                ZichtbaarBinding.Path = new PropertyPath("Zichtbaar");
                                ZichtbaarBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                ZichtbaarBinding.Mode = BindingMode.TwoWay;
                                ZichtbaarBinding.Converter = new BoolVisibilityConverter();

                                Binding TooltipBinding = new Binding();
                                TooltipBinding.Source = this;
                                TooltipBinding.Path = new PropertyPath("MeetwaardeTooltip");
                                TooltipBinding.ValidatesOnExceptions = true;
                                TooltipBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                TooltipBinding.Mode = BindingMode.TwoWay;

                                Binding KleurBinding = new Binding();
                                KleurBinding.Source = Meetpunt;
                                KleurBinding.Path = new PropertyPath("Kleur");
                                KleurBinding.ValidatesOnExceptions = true;
                                KleurBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                KleurBinding.Mode = BindingMode.TwoWay;
                                KleurBinding.Converter = new ColorBrushConverter();

                                // The width equals the segment length in minutes, so one pixel is
                                // one minute; e.g. a 120-minute segment is 120 px wide.
                                MeetwaardenGrafiek Series = new MeetwaardenGrafiek(Meetwaarden, GrafiekHoogte, NieuweBovenkant, NieuweOnderkant, Segment.StartDatum, KleurBinding) { Height = GrafiekHoogte, Width = (Segment.EindDatum - Segment.StartDatum).TotalMinutes };

                                // The first segment sits at x 0 and starts a separator.
                                StartPositie[Segmenten.IndexOf(Segment)] = 0;
                                
                                //  Een segment heeft een breedte die geheel gelijk is de lengte in minuten en wordt horizontaal op volgorde van startdatum toegevoegd.

                                if (Segmenten.IndexOf(Segment) > 0)
                                {
                                    // Takes the first sorted segment whose span contains this
                                    // start. When that is another segment, this one shares its
                                    // timeline and sits at its x plus the minute offset, with no
                                    // separator; e.g. a segment starting 30 minutes into one
                                    // placed at 60 goes to 90.
                                    Segment TusssenSegmentStart = Segmenten.Where(Parameter => Parameter.StartDatum <= Segment.StartDatum && Parameter.EindDatum >= Segment.StartDatum).FirstOrDefault();
                                    if (TusssenSegmentStart != null && !TusssenSegmentStart.Equals(Segment))
                                    {
                                        StartPositie[Segmenten.IndexOf(Segment)] = StartPositie[Segmenten.IndexOf(TusssenSegmentStart)] + (Segment.StartDatum - TusssenSegmentStart.StartDatum).TotalMinutes;
                                    }
                                    else
                                    {
                                        // Otherwise every earlier segment ended before this start,
                                        // so this is never null. The segment goes after the one of
                                        // them that ends furthest right with a 10 px gap: with B at 60 and 120 minutes
                                        // long, the next one goes to 190. Only these
                                        // non-overlapping starts get a separator.
                                        TusssenSegmentStart = Segmenten.Where(Parameter => Parameter.EindDatum <= Segment.StartDatum).OrderBy(Parameter => StartPositie[Segmenten.IndexOf(Parameter)] + (Parameter.EindDatum - Parameter.StartDatum).TotalMinutes).LastOrDefault();
                                        StartPositie[Segmenten.IndexOf(Segment)] = StartPositie[Segmenten.IndexOf(TusssenSegmentStart)] + (TusssenSegmentStart.EindDatum - TusssenSegmentStart.StartDatum).TotalMinutes + 10;
                                        Opeenvolgend = true;
                                    }
                                }
                                else 
                                    Opeenvolgend = true;

                                // Only the first segment and those placed after a gap get a black
                                // separator at their left edge. The start time is its tooltip and
                                // also a label 5 px to its right along the bottom; z-index −1
                                // keeps both behind the series.
                                if (Opeenvolgend)
                                {
                                    //  BEPALEN SEPARATORPOSITIE TUSSEN CONTINUE SEGMENTEN
                                    Polyline Separator = new Polyline()
                                    {
                                        Points = new PointCollection() { new Point() { X = 0, Y = 0 }, new Point() { X = 0, Y = (GrafiekHoogte + 25) } },
                                        StrokeThickness = 2,
                                        Stroke = Brushes.Black,
                                        UseLayoutRounding = true,

                                        ToolTip = Segment.StartDatum.ToString("yyyyMMdd HH:mm"),
                                    };

                                    RenderOptions.SetEdgeMode(Separator, EdgeMode.Aliased);
                                    Canvas.SetTop(Separator, 0);
                                    Canvas.SetLeft(Separator, StartPositie[Segmenten.IndexOf(Segment)]);
                                    Panel.SetZIndex(Separator, -1);
                                    Grafiekvlak.Children.Add(Separator);

                                    Label SeparatorDatum = new Label()
                                    {
                                        Content = Segment.StartDatum.ToString("yyyyMMdd HH:mm"),
                                        FontWeight = System.Windows.FontWeights.SemiBold,
                                        Height = 25,
                                        Width = 100,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        VerticalContentAlignment = VerticalAlignment.Center,
                                    };

                                    Canvas.SetBottom(SeparatorDatum, 0);
                                    Canvas.SetLeft(SeparatorDatum, StartPositie[Segmenten.IndexOf(Segment)] + 5);
                                    Panel.SetZIndex(SeparatorDatum, -1);
                                    Grafiekvlak.Children.Add(SeparatorDatum);

                                    Separatoren.Add(StartPositie[Segmenten.IndexOf(Segment)]);
                                }

                                //  Bepalen van de grafiekbreedte o.b.v. het einde van het laatste segment (het segment met de hoogste x; niet altijd het einde van het laatst toegevoegde segment)
                                if ((StartPositie[Segmenten.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes) > Breedte)
                                    Breedte = StartPositie[Segmenten.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes;
                                
                                //  Element op grafiek plaatsen
                                Canvas.SetLeft(Series, StartPositie[Segmenten.IndexOf(Segment)]);
                                // Lifted 25 px so the series clears the date labels along the
                                // bottom.
                                Canvas.SetBottom(Series, 25);
                                RenderOptions.SetEdgeMode(Series, EdgeMode.Aliased);
                                Series.SetBinding(Polyline.VisibilityProperty, ZichtbaarBinding);
                                Series.SetBinding(Polyline.ToolTipProperty, TooltipBinding);
                                Grafiekvlak.Children.Add(Series);
                            }
                        }
                        catch (NullReferenceException) { }
                        catch (ArgumentException) { }
                    }

                    //  Bepalen van de werkelijke breedte van de container/canvas; op de breedte van de scrollviewer indien kleiner (zodat er niet gescrold moet worden)
                    ScrollViewer Container = Grafiekvlak.Parent as ScrollViewer;
                    // The canvas takes the content width when that exceeds the viewport minus 20
                    // px, so the ScrollViewer scrolls; otherwise it fills the viewport.
                    // GrafiekBreedte follows it and bounds the hour lines below.
                    if ((Breedte + 0) > (Container.ActualWidth - 20))
                    {
                        Grafiekvlak.Width = Breedte;
                        GrafiekBreedte = Breedte;
                    }
                    else
                    {
                        Grafiekvlak.Width = Container.ActualWidth - 20;
                        GrafiekBreedte = Container.ActualWidth - 20;
                    }

                    //  Geen data aanwezig voor dit meetpunt > label plaatsen
                    if (!DataAanwezig)
                    {
                        // Sized from ActualHeight and ActualWidth, which hold the values from the
                        // last layout pass.
                        Label Bericht = new Label()
                        {
                            Content = "geen meting beschikbaar, importeer een meting",
                            Height = Grafiekvlak.ActualHeight,
                            Width = Grafiekvlak.ActualWidth,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            FontStyle = FontStyles.Italic,
                        };
                        Grafiekvlak.Children.Add(Bericht);
                    }

                    //  Uurlijnen tekenen
                    foreach (DatumLijn DatumLijn in ViewModel.Static.MeetwaardenGrafiek.DatumLijnen)
                    {
                        // Each DatumLijn covers the pixels from its Positie to 10 px before the
                        // next DatumLijn, or to the chart's right edge for the last one.
                        double Einde = 0;
                        if (ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1 < ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.Count)
                            Einde = ViewModel.Static.MeetwaardenGrafiek.DatumLijnen[ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1].Positie - 10;
                        else
                            Einde = GrafiekBreedte + 1;

                        for (int n = (int)DatumLijn.Positie; n < Einde; n++)
                        {
                            // Each pixel counts one minute from the line's date, and a line is
                            // drawn where that minute falls on the hour; e.g. a DatumLijn at x 200
                            // dated 10:45 draws at 215, 275 and so on. Z-index −2 keeps these
                            // lines behind the separators and series.
                            if (DatumLijn.Datum.AddMinutes(n - DatumLijn.Positie).Minute.Equals(0))
                            {
                                Polyline Lijn = new Polyline()
                                {
                                    Points = new PointCollection() { new Point() { X = n, Y = 0 }, new Point() { X = n, Y = GrafiekHoogte } },
                                    StrokeThickness = 1,
                                    Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD3D3D3")
                                };
                                RenderOptions.SetEdgeMode(Lijn, EdgeMode.Aliased);
                                Panel.SetZIndex(Lijn, -2);

                                Grafiekvlak.Children.Add(Lijn);
                            }
                        }
                    }

                    foreach (Lozing Lozing in ViewModel.Static.Instellingen.LocatieSelectie.Lozingen)
                    {
                        if (Lozing.Data.Count > 0)
                        {
                            // Bar heights are scaled per Lozing, so its largest flow reaches a
                            // third of the plotted height; e.g. a flow of 2 with a maximum of 4
                            // and a height of 300 gives 50 px. Only flows above 0 get bars, so a
                            // zero maximum is never divided by.
                            double DebietMaximum = Lozing.Data.Max(Parameter => Parameter.Debiet);
                            int VorigeTijd = 0;

                            foreach (LozingData LozingStap in Lozing.Data)
                            {
                                // A row whose date lies in no segment is skipped, so flow outside
                                // the measured periods is not shown; otherwise x is the segment's
                                // position plus the minutes into it.
                                Segment LozingStapSegment = Segmenten.Where(Parameter => Parameter.StartDatum <= LozingStap.Datum && Parameter.EindDatum >= LozingStap.Datum).FirstOrDefault();
                                if (LozingStapSegment != null)
                                {
                                    double Positie = StartPositie[Segmenten.IndexOf(LozingStapSegment)] + (LozingStap.Datum - LozingStapSegment.StartDatum).TotalMinutes;
                                    
                                    if (Lozing.Data.IndexOf(LozingStap) > 0)
                                    {
                                        // The bar width is the minute gap to the previous row, or
                                        // the row's own Tijd for the first row, matching one pixel
                                        // per minute. Because of IndexOf, each step scans the
                                        // list.
                                        VorigeTijd = Lozing.Data[Lozing.Data.IndexOf(LozingStap) - 1].Tijd;
                                    }
                                    else
                                        VorigeTijd = 0;

                                    if (LozingStap.Debiet > 0)
                                    {
                                        Rectangle Staaf = new Rectangle()
                                        {
                                            Height = (LozingStap.Debiet / DebietMaximum) * GrafiekHoogte / 3,
                                            Width = (LozingStap.Tijd - VorigeTijd),
                                            Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Bottom,
                                        };
                                        // Bars hang from the top edge of the canvas, and each
                                        // tooltip lists the code, description, minute, date, and
                                        // volume and flow rounded to two decimals.
                                        Canvas.SetTop(Staaf, 0);
                                        Canvas.SetLeft(Staaf, Positie);

                                        StackPanel Item = new StackPanel() { Orientation = Orientation.Vertical };
                                        Item.Children.Add(new TextBlock() { FontWeight = System.Windows.FontWeights.SemiBold, Text = Lozing.Code });
                                        Item.Children.Add(new TextBlock() { FontStyle = System.Windows.FontStyles.Italic, Text = Lozing.Omschrijving });
                                        Item.Children.Add(new TextBlock() { Text = "tijd: " + LozingStap.Tijd.ToString() + " min" });
                                        Item.Children.Add(new TextBlock() { Text = "datum: " + LozingStap.Datum.ToString("yyyy MM dd HH:mm") });
                                        Item.Children.Add(new TextBlock() { Text = "volume: " + Math.Round(LozingStap.Volume, 2, MidpointRounding.AwayFromZero) + " m³" });
                                        Item.Children.Add(new TextBlock() { Text = "debiet: " + Math.Round(LozingStap.Debiet, 2, MidpointRounding.AwayFromZero) + " m³/min" });
                                        Staaf.ToolTip = Item;

                                        Grafiekvlak.Children.Add(Staaf);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the Lozing to the location's lozingen folder as its code in lower case plus
        /// ".xml", creating the folder when needed. Nothing happens without a Lozing or while the
        /// flag is false. It needs ViewModel set and a non-null Code.
        /// </summary>
        private void LozingOpslaan(object sender, EventArgs e)
        {
            if (Lozing != null)
            {
                if (LozingAangepast)
                {
                    // Set before writing, so the stored value is the time of this save.
                    Lozing.DatumGewijzigd = DateTime.Now;

                    if (!Directory.Exists(System.IO.Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "lozingen")))
                        Directory.CreateDirectory(System.IO.Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "lozingen"));

                    string Pad = System.IO.Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "lozingen", Lozing.Code.ToLower() + ".xml");
                    // XmlWriter.Create on a path replaces any existing file, and disposing at the
                    // end of the block flushes it.
                    using (XmlWriter schrijver = XmlWriter.Create(Pad))
                    {
                        schrijver.WriteStartDocument();
                        schrijver.WriteStartElement("lozing");
                        // The date pattern has no culture argument, so its ':' becomes the current
                        // culture's time separator. Each row stores only Tijd and Volume, in
                        // invariant culture; Datum and Debiet are not written.
                        schrijver.WriteAttributeString("datum", Lozing.Datum.ToString("yyyy MM dd HH:mm"));
                        schrijver.WriteAttributeString("omschrijving", Lozing.Omschrijving);
                        schrijver.WriteAttributeString("datum_gewijzigd", Lozing.DatumGewijzigd.ToString("yyyy MM dd HH:mm"));

                        foreach (LozingData LozingData in Lozing.Data)
                        {
                            schrijver.WriteStartElement("data");
                            schrijver.WriteAttributeString("tijd", LozingData.Tijd.ToString(CultureInfo.InvariantCulture));
                            schrijver.WriteAttributeString("volume", LozingData.Volume.ToString(CultureInfo.InvariantCulture));
                            schrijver.WriteEndElement();
                        }

                        schrijver.WriteEndElement();
                        schrijver.WriteEndDocument();
                    }
                }
            }
        }

        /// <summary>
        /// Draws the current Lozing's flow as bars on a scale where the canvas width covers the
        /// whole series, at least 30 minutes. The last row's Tijd sets the span, so rows must be
        /// ordered by Tijd, as import leaves them.
        /// </summary>
        internal void DebietGrafiekTekenen(object sender, EventArgs e)
        {
            // Any NullReferenceException or ArgumentException, for instance with no Lozing set or
            // a parent that is not a ScrollViewer, ends drawing silently and leaves whatever was
            // already added.
            try
            {
                Canvas Grafiekvlak = (Canvas)sender;
                Grafiekvlak.Children.Clear();
                if (Grafiekvlak.ActualWidth > 0 && Grafiekvlak.ActualHeight > 0)
                {
                    if (Lozing.Data.Count > 0)
                    {
                        double Tijd = Lozing.Data.LastOrDefault().Tijd;
                        // A fixed maximum not taken from the data: a flow of 2.5 fills half the
                        // plotted height, and a flow above 5 gives a bar taller than the plot.
                        double DebietMaximum = 5;

                        ScrollViewer Container = Grafiekvlak.Parent as ScrollViewer;
                        // Longer series widen the canvas so 30 minutes span one viewport: 90
                        // minutes in an 820 px viewport gives (90 / 30) × 800 = 2400 px. Shorter
                        // ones fill the viewport and Tijd is raised to 30, so a 10-minute series
                        // uses one third of the width.
                        if (Tijd > 30)
                            Grafiekvlak.Width = (Tijd / 30) * (Container.ActualWidth - 20);
                        else
                        {
                            Grafiekvlak.Width = Container.ActualWidth - 20;
                            Tijd = 30;
                        }

                        // ActualWidth is the width from the last layout pass, not the Width just
                        // assigned, until WPF lays the canvas out again.
                        double GrafiekBreedte = Grafiekvlak.ActualWidth;
                        double GrafiekHoogte = Grafiekvlak.ActualHeight;

                        double Positie = 0;
                        double dT;
                        double Breedte = 0;
                        
                        GrafiekHoogte -= 25;

                        //  TijdAs
                        Label WaardeLabel;
                        int TijdVorig = 0;
                        foreach (LozingData LozingStap in Lozing.Data)
                        {
                            // Tick labels appear only at rows whose minute is a multiple of 5;
                            // each is centred by shifting its 30 px width left by 15.
                            if ((LozingStap.Tijd % 5).Equals(0))
                            {
                                WaardeLabel = new Label() { Content = LozingStap.Tijd, Width = 30, Height = 25, HorizontalContentAlignment = HorizontalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
                                Canvas.SetBottom(WaardeLabel, 0);
                                Canvas.SetLeft(WaardeLabel, ((LozingStap.Tijd / Tijd) * GrafiekBreedte) - 15);
                                Grafiekvlak.Children.Add(WaardeLabel);
                            }

                            // Each row's share of the axis is its gap to the previous row; e.g. on
                            // the 30-minute scale with an 800 px width, row 5 after row 0 gets
                            // 133.3 px. Positie advances even when no bar is drawn, so zero-flow
                            // intervals stay as gaps.
                            dT = (LozingStap.Tijd - TijdVorig) / Tijd;
                            if (LozingStap.Debiet > 0)
                            {
                                Breedte = dT * GrafiekBreedte;
                                Rectangle Staaf = new Rectangle()
                                {
                                    Height = (LozingStap.Debiet / DebietMaximum) * GrafiekHoogte,
                                    Width = Breedte,
                                    Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Bottom,
                                };
                                Canvas.SetBottom(Staaf, 25);
                                Canvas.SetLeft(Staaf, Positie);

                                StackPanel Item = new StackPanel() { Orientation = Orientation.Vertical };
                                Item.Children.Add(new TextBlock() { FontWeight = System.Windows.FontWeights.SemiBold, Text = "lozing" });
                                Item.Children.Add(new TextBlock() { Text = "tijd: " + LozingStap.Tijd.ToString() + " min" });
                                // The tooltip date is Lozing.Datum plus Tijd without rounding, so
                                // it can differ from the minute-rounded Datum that import stores.
                                Item.Children.Add(new TextBlock() { Text = "datum: " + Lozing.Datum.AddMinutes(LozingStap.Tijd).ToString("yyyy MM dd HH:mm") });
                                Item.Children.Add(new TextBlock() { Text = "volume: " + Math.Round(LozingStap.Volume, 2, MidpointRounding.AwayFromZero) + " m³" });
                                Item.Children.Add(new TextBlock() { Text = "debiet: " + Math.Round(LozingStap.Debiet, 2, MidpointRounding.AwayFromZero) + " m³/min" });
                                Staaf.ToolTip = Item;

                                Grafiekvlak.Children.Add(Staaf);
                            }

                            Positie += (dT * GrafiekBreedte);
                            TijdVorig = LozingStap.Tijd;
                        }
                    }
                    else
                    {
                        Label Bericht = new Label()
                        {
                            Content = "geen lozing data beschikbaar, importeer een lozing",
                            Height = Grafiekvlak.ActualHeight,
                            Width = Grafiekvlak.ActualWidth,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            FontStyle = FontStyles.Italic,
                        };
                        Grafiekvlak.Children.Add(Bericht);
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }

        /// <summary>
        /// Change handler for the edit controls. It fetches MainWindow and ViewModel again, so it
        /// also works when an edit fires before Loaded. It marks the Lozing changed but does not
        /// save by itself.
        /// </summary>
        private void ParameterAangepast(object sender, EventArgs e)
        {
            MainWindow = (MainWindow)Window.GetWindow(this);
            ViewModel = (ViewModel)this.DataContext;

            DateTimePicker Element = sender as DateTimePicker;
            if (Element != null)
            {
                // The picker is recognised by the source property its SelectedDate binding
                // resolves to, not by its name, so any picker bound to a property named Datum
                // triggers the update.
                var BindingExpressie = Element.GetBindingExpression(DateTimePicker.SelectedDateProperty);
                if (BindingExpressie.ResolvedSourcePropertyName != null)
                {
                    if (BindingExpressie.ResolvedSourcePropertyName.Equals("Datum"))
                    {
                        // Changing the start date (the picker's SelectedDate, bound to Lozing.Datum)
                        // moves every row; Tijd stays a minute offset from it.
                        DatumBerekenen();
                    }
                }
            }

            LozingAangepast = true;
        }

        private void DatumBerekenen()
        {
            foreach (LozingData LozingData in Lozing.Data)
            {
                // Datum becomes the start plus Tijd minutes without rounding; e.g. a start of
                // 10:15:42 and Tijd 5 give 10:20:42, where import would produce 10:20:00.
                LozingData.Datum = Lozing.Datum.AddMinutes(LozingData.Tijd);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Rounds down to a multiple of d counted from DateTime's tick zero and keeps Kind; e.g.
        /// 10:15:42 with one minute drops the 42 seconds to give 10:15:00. A zero span divides by
        /// zero and throws DivideByZeroException.
        /// </summary>
        private DateTime DateTimeRoundDown(DateTime dt, TimeSpan d)
        {
            long delta = dt.Ticks % d.Ticks;
            return new DateTime(dt.Ticks - delta, dt.Kind);
        }
        #endregion
    }
    #endregion
}
