/*
 * Provides the editor for one measuring point: its position and map, its sensors, the import of
 * water-level readings, saving to XML and a chart of readings and discharges. MeetpuntLaden must
 * run first, because it caches MainWindow and ViewModel, and handlers such as NieuweSensor use
 * those fields without fetching them again. Edit handlers only raise the MeetpuntAangepast flag,
 * and MeetpuntOpslaan writes the file only when that flag is set. Imports add readings to
 * Meetpunt.Meetwaarden and record a Segment. MeetwaardenGrafiekTekenen lays out the segments of
 * every point on a canvas, at one pixel per minute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Maps.MapControl.WPF;
using System.Windows.Media;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Shapes;
using System.IO.Compression;
using Path = System.IO.Path;

namespace RalsaTec
{
    public partial class MeetpuntTab : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Cached owner window. MeetpuntLaden, MeetpuntOpslaan and SysteemKaartTekenen set it from
        /// Window.GetWindow. Handlers such as NieuweSensor, SensorWijzigen and
        /// MeetwaardenVerwijderen use it without refreshing it, so one of those three must have run
        /// first.
        /// </summary>
        MainWindow MainWindow;
        /// <summary>
        /// Cached DataContext, cast to ViewModel. ParameterAangepast and MeetpuntPositieAangepast
        /// check it for null, so while it is unset, events raised before loading are ignored.
        /// </summary>
        ViewModel ViewModel;
        /// <summary>
        /// These three COM references are set only during a spreadsheet import. The finally block
        /// in MeetwaardenImporteren closes them, releases them and sets the workbook and
        /// application back to null.
        /// </summary>
        Excel.Application ExcelApplicatie;
        Excel.Workbook Werkboek;
        Excel.Worksheet Sheet;
        private Meetpunt _meetpunt = null;
        /// <summary>
        /// Raises PropertyChanged on each assignment, so bindings on this control switch to a newly
        /// assigned point.
        /// </summary>
        public Meetpunt Meetpunt
        {
            get { return _meetpunt; }
            set
            {
                _meetpunt = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Meetpunt"));
            }
        }
        /// <summary>
        /// Replacing the collection raises PropertyChanged. Adding items to the existing collection
        /// is reported by the collection itself.
        /// </summary>
        private ObservableCollection<DropdownItem> _posities = new ObservableCollection<DropdownItem>();
        public ObservableCollection<DropdownItem> Posities
        {
            get { return _posities; }
            set
            {
                _posities = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Posities"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Gates MeetpuntOpslaan: the XML file is written only while this is true. Edits set it,
        /// and only MeetpuntLaden clears it.
        /// </summary>
        bool MeetpuntAangepast = false;
        /// <summary>
        /// When set, the next save stamps DatumGewijzigd with the current time and clears this flag
        /// again.
        /// </summary>
        bool PositieAangepast = false;
        /// <summary>
        /// In the designer the component tree is not built, so the named controls stay null there.
        /// </summary>
        public MeetpuntTab()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            InitializeComponent();
        }
        /// <summary>
        /// Prepares the tab for the selected location. It enables the three position choices and
        /// gives an unset position a default. It then copies coordinates through
        /// MeetpuntPositieAangepast and decides which of the three map panels is visible. Nothing
        /// happens when no location is selected.
        /// </summary>
        private void MeetpuntLaden(object sender, RoutedEventArgs e)
        {
            MainWindow = (MainWindow)Window.GetWindow(this);
            ViewModel = (ViewModel)DataContext;
            if (ViewModel.Static.Instellingen.LocatieSelectie != null)
            {
                // MeetpuntPositieLijst entries 0, 1 and 2 follow the location type flags Element,
                // EerstePut and TweedePut, so the list needs at least three items.
                ViewModel.Static.MeetpuntPositieLijst[0].Actief = ViewModel.Static.Instellingen.LocatieSelectie.Type.Element;
                ViewModel.Static.MeetpuntPositieLijst[1].Actief = ViewModel.Static.Instellingen.LocatieSelectie.Type.EerstePut;
                ViewModel.Static.MeetpuntPositieLijst[2].Actief = ViewModel.Static.Instellingen.LocatieSelectie.Type.TweedePut;
                // Positie -1 means no position has been chosen yet. It defaults to 0 when the
                // location type has an Element, otherwise to 1.
                if (Meetpunt.Positie.Equals(-1))
                {
                    if (ViewModel.Static.Instellingen.LocatieSelectie.Type.Element)
                    {
                        Meetpunt.Positie = 0;
                    }
                    else
                    {
                        Meetpunt.Positie = 1;
                    }
                }
                // This call copies the location coordinates for positions 1 and 2 and redraws the
                // map, but it also raises both change flags.
                MeetpuntPositieAangepast(sender, e);
                // The flags are cleared right after the call, so merely opening the tab does not
                // cause a save or a new DatumGewijzigd.
                MeetpuntAangepast = false;
                PositieAangepast = false;
                // True when any of the first three location coordinates has latitude or longitude
                // text. Only then is there anything to put on the map.
                bool Coordinaten = false;
                if (ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten.Count > 0)
                {
                    // Indices 1 and 2 are read only when Coordinaten holds them.
                    if (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[0].Breedtegraad) || !string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[0].Lengtegraad))
                    {
                        Coordinaten = true;
                    }
                    else if ((ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten.Count > 1 && (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[1].Breedtegraad) || !string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[1].Lengtegraad))) || (ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten.Count > 2 && (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[2].Breedtegraad) || !string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[2].Lengtegraad))))
                    {
                        Coordinaten = true;
                    }
                }
                // Being offline takes precedence: the offline panel shows regardless of
                // coordinates, and the map is built only when online with at least one coordinate.
                if (!MainWindow.Window.Online)
                {
                    MeetpuntKaartOffline.Visibility = Visibility.Visible;
                    MeetpuntKaartLeeg.Visibility = Visibility.Collapsed;
                    MeetpuntKaartContent.Visibility = Visibility.Collapsed;
                }
                else
                {
                    MeetpuntKaartOffline.Visibility = Visibility.Collapsed;
                    if (Coordinaten)
                    {
                        MeetpuntKaartLeeg.Visibility = Visibility.Collapsed;
                        MeetpuntKaartContent.Visibility = Visibility.Visible;
                        SysteemKaartTekenen();
                    }
                    else
                    {
                        MeetpuntKaartLeeg.Visibility = Visibility.Visible;
                        MeetpuntKaartContent.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
        /// <summary>
        /// Asks for a code, then rejects duplicates (ignoring case) and codes longer than five
        /// characters. On success it adds a sensor and a tab for it. The dialog result arrives in a
        /// continuation, so every UI change and message goes through Dispatcher.Invoke.
        /// </summary>
        private void NieuweSensor(object sender, RoutedEventArgs e)
        {
            MainWindow.ShowInputAsync("NIEUWE SENSOR", "Geef een sensorcode op (maximaal 5 karakters).").ContinueWith(Parameter =>
            {
                // The comparison ignores case: with "ab1" present, entering "AB1" is refused.
                // Stored codes are lower case, and the check runs before the null check, so a
                // cancelled dialog (null) matches nothing here.
                if (Meetpunt.Sensoren.Where(SubParameter => SubParameter.Code.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
                {
                    Dispatcher.Invoke(() =>
                    {
                        MainWindow.ShowMessage("NIEUWE SENSOR", "Sensorcode '" + Parameter.Result.ToLower() + "' bestaat al.").ConfigureAwait(false);
                    });
                    return;
                }
                // A null result adds nothing and shows no message.
                if (Parameter.Result != null)
                {
                    if (Parameter.Result.Length > 5)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            MainWindow.ShowMessage("NIEUWE SENSOR", "Sensorcode bevat te veel karakters.").ConfigureAwait(false);
                        });
                        return;
                    }
                    Dispatcher.Invoke(() =>
                    {
                        // If TryParse fails, Datum stays DateTime.MinValue. The literal is parsed
                        // with the current culture. Imports and WaterstandBerekenen apply the
                        // latest sensor whose Datum is at or before a reading, so this start
                        // moment decides which readings the new sensor covers until the user edits
                        // it.
                        DateTime Datum = new DateTime();
                        DateTime.TryParse("01-01-2016 00:00", out Datum);
                        Sensor Sensor = new Sensor()
                        {
                            Code = Parameter.Result.ToLower(),
                            Datum = Datum
                        };
                        Meetpunt.Sensoren.Add(Sensor);
                        // The header is bound two-way to Code through UpperCaseConverter, so the
                        // tab shows the code in upper case while the sensor stores it in lower
                        // case. A later rename in SensorWijzigen updates the header by itself.
                        Binding SensorCodeBinding = new Binding()
                        {
                            Source = Sensor,
                            Path = new PropertyPath("Code"),
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Converter = new UpperCaseConverter()
                        };
                        TabItem SensorTabItem = new TabItem
                        {
                            Content = new SensorTab
                            {
                                Meetpunt = Meetpunt,
                                Sensor = Sensor
                            }
                        };
                        MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(SensorTabItem, 14);
                        SensorTabItem.SetBinding(TabItem.HeaderProperty, SensorCodeBinding);
                        // Sensor tabs follow tab 0 in the same order as Meetpunt.Sensoren.
                        // SelecteerSensor and SensorVerwijderen rely on tab index = sensor index +
                        // 1, so tabs must not be inserted or reordered elsewhere.
                        SensorControl.Items.Add(SensorTabItem);
                        SensorControl.SelectedItem = SensorTabItem;
                    });
                }
            });
        }
        /// <summary>
        /// Opens the removal dialog for this point. Only when it closes with true is the point
        /// stamped, flagged, saved and redrawn, including the mask from MainWindow.
        /// </summary>
        private void MeetwaardenVerwijderen(object sender, RoutedEventArgs e)
        {
            VerwijderMeetwaarden VerwijderMeetwaarden = new VerwijderMeetwaarden()
            {
                Meetpunt = Meetpunt,
                DataContext = DataContext,
                Owner = MainWindow
            };
            // ShowDialog returns bool?. Value takes the plain result, and a dialog that closes
            // without setting DialogResult yields false.
            if (VerwijderMeetwaarden.ShowDialog().Value)
            {
                Meetpunt.DatumGewijzigd = DateTime.Now;
                MeetpuntAangepast = true;
                MeetpuntOpslaan(sender, e);
                MeetwaardenGrafiekTekenen(MainWindow.MeetwaardenCanvas, e);
                MainWindow.MeetwaardenGrafiekMaskerTekenen(MainWindow.MeetwaardenCanvas);
            }
        }
        /// <summary>
        /// Imports readings from a text file or the first sheet of a workbook. Each valid row is
        /// scaled, moved in time, converted with the sensor active at that moment and added unless
        /// that minute already exists. The source file is copied into the point's folder and
        /// recorded as a Segment covering the imported range. Once a file has been chosen, the
        /// point is saved and the chart redrawn even if the import dialog was cancelled.
        /// </summary>
        private void MeetwaardenImporteren(object sender, RoutedEventArgs e)
        {
            var OpenFileDialog = new OpenFileDialog
            {
                Filter = "TXT files (*.txt)|*.txt|Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls"
            };
            if (OpenFileDialog.ShowDialog() == true)
            {
                MeetwaardenImporteren MeetwaardenImporteren = new MeetwaardenImporteren
                {
                    DataContext = DataContext,
                    Owner = MainWindow
                };
                var result = MeetwaardenImporteren.ShowDialog();
                string Extensie = string.Empty;
                bool ImporteerfoutGevonden = false;
                if (result.Value)
                {
                    try
                    {
                        double CorrectieFactor;
                        // A factor that does not parse is left as 0, and every reading is then
                        // multiplied by 0. Parsing is invariant, so "0.01" means one hundredth.
                        double.TryParse(MeetwaardenImporteren.CorrectieFactor, NumberStyles.Any, CultureInfo.InvariantCulture, out CorrectieFactor);
                        int Dagen;
                        // Day, hour and minute shifts that do not parse are 0, so no shift. They
                        // may be negative to move readings back.
                        int.TryParse(MeetwaardenImporteren.Dagen, out Dagen);
                        int Uren;
                        int.TryParse(MeetwaardenImporteren.Uren, out Uren);
                        int Minuten;
                        int.TryParse(MeetwaardenImporteren.Minuten, out Minuten);
                        // First and last accepted timestamps, after the shift. Both must be set
                        // for a Segment to be recorded and the file copied.
                        DateTime? DatumImportStart = null;
                        DateTime? DatumImportEind = null;
                        int RegelNummer = 0;
                        DateTime Datum = new DateTime();
                        // Last minute that was processed. The default DateTime.MinValue differs
                        // from any parsed time, so the first row is always processed. A following
                        // row with the same minute skips the lookup and the add.
                        DateTime DatumInterval = new DateTime();
                        double Waterstand = 0;
                        double WaterstandNAP = 0;
                        Extensie = Path.GetExtension(OpenFileDialog.FileName);
                        // The extension comparison is ordinal and case-sensitive: ".TXT" matches
                        // neither branch, so nothing is imported and no error is shown.
                        if (Extensie.Equals(".txt"))
                        {
                            using (StreamReader Reader = new StreamReader(File.OpenRead(OpenFileDialog.FileName)))
                            {
                                while (!Reader.EndOfStream)
                                {
                                    string Regel = Reader.ReadLine();
                                    // Fields are split on tab or semicolon. A line with fewer than
                                    // two fields, an empty line included (it splits into one empty
                                    // field), sets the error flag, but the loop carries on.
                                    var Velden = Regel.Split('\t', ';');
                                    if (Velden.Count() > 1)
                                    {
                                        // Lines whose first two fields are both blank are skipped
                                        // without an error.
                                        if (!string.IsNullOrWhiteSpace(Velden[0]) || !string.IsNullOrWhiteSpace(Velden[1]))
                                        {
                                            // The date must match "yyyy-MM-dd HH:mm" exactly. In
                                            // the value a comma becomes a dot, so "1,25" reads as
                                            // 1.25 under the invariant culture.
                                            if (
                                                DateTime.TryParseExact(Velden[0], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out Datum) &&
                                                double.TryParse(Velden[1].Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Waterstand)
                                                )
                                            {
                                                // With factor 0.01, a raw value of 125 becomes 1.25.
                                                // Parsed times carry no seconds, so the rounding
                                                // keeps them as they are.
                                                Waterstand = Waterstand * CorrectieFactor;
                                                DateTime DatumRond = DateTimeRoundDown(Datum, TimeSpan.FromMinutes(1));
                                                // Shifts are applied in order days, hours, minutes.
                                                // With Dagen 1, Uren -2 and Minuten 30, a reading at
                                                // 10:00 moves to 08:30 on the next day.
                                                DatumRond = DatumRond.AddDays(Dagen);
                                                DatumRond = DatumRond.AddHours(Uren);
                                                DatumRond = DatumRond.AddMinutes(Minuten);
                                                if (DatumImportStart == null)
                                                {
                                                    DatumImportStart = DatumRond;
                                                }
                                                if (!DatumRond.Equals(DatumInterval))
                                                {
                                                    // Picks the sensor with the latest Datum that is not
                                                    // after the reading. With sensors from t1 and t2 and
                                                    // a reading between them, the one from t1 applies.
                                                    Sensor HuidigeSensor = Meetpunt.Sensoren
                                                        .Where(Parameter => Parameter.Datum <= DatumRond)
                                                        .OrderByDescending(Parameter => Parameter.Datum)
                                                        .FirstOrDefault();
                                                    if (HuidigeSensor != null)
                                                    {
                                                        double ReferentieNiveau;
                                                        // A missing or unparsable sensor field counts as 0
                                                        // in the formula below.
                                                        double.TryParse(HuidigeSensor.ReferentieNiveau?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieNiveau);
                                                        double InstallatieDiepte;
                                                        double.TryParse(HuidigeSensor.InstallatieDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out InstallatieDiepte);
                                                        double SensorDiepte;
                                                        double.TryParse(HuidigeSensor.SensorDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out SensorDiepte);
                                                        double HoogteCorrectie;
                                                        double.TryParse(HuidigeSensor.HoogteCorrectie?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteCorrectie);
                                                        // Example: reference 1.50, reading 0.80,
                                                        // installation depth 2.00, sensor depth 0.10,
                                                        // correction 0.05 gives 1.50 + 0.80 - 2.10 + 0.05 =
                                                        // 0.25.
                                                        WaterstandNAP = ReferentieNiveau + Waterstand - (InstallatieDiepte + SensorDiepte) + HoogteCorrectie;
                                                    }
                                                    else
                                                    {
                                                        // A reading from before every sensor's Datum, or
                                                        // from a point without sensors, keeps its raw level
                                                        // as WaterstandNAP.
                                                        WaterstandNAP = Waterstand;
                                                    }
                                                    DatumInterval = DatumRond;
                                                    // Only one reading per minute is kept: an existing
                                                    // reading at that minute wins, so importing the same
                                                    // file again adds nothing new.
                                                    if (Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum.Equals(DatumRond)).Count().Equals(0))
                                                    {
                                                        Meetpunt.Meetwaarden.Add(new Meetwaarde()
                                                        {
                                                            Datum = DatumRond,
                                                            Waterstand = Waterstand,
                                                            WaterstandNAP = WaterstandNAP
                                                        });
                                                    }
                                                }
                                                // Set for every accepted row in file order. The
                                                // segment end is therefore the time of the last
                                                // valid row, which matches the latest time only when
                                                // the file is in time order.
                                                DatumImportEind = DatumRond;
                                            }
                                            else if (RegelNummer > 0)
                                            {
                                                ImporteerfoutGevonden = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ImporteerfoutGevonden = true;
                                    }
                                    RegelNummer++;
                                }
                            }
                        }
                        else if (Extensie.Equals(".xls") || Extensie.Equals(".xlsx"))
                        {
                            // Excel runs hidden and without prompts. Rows come from the used range
                            // of the first worksheet, with the date in column 1 and the value in
                            // column 2.
                            ExcelApplicatie = new Excel.Application();
                            ExcelApplicatie.Visible = false;
                            ExcelApplicatie.DisplayAlerts = false;
                            try
                            {
                            Werkboek = ExcelApplicatie.Workbooks.Open(OpenFileDialog.FileName);
                            Sheet = (Excel.Worksheet)Werkboek.Worksheets[1];
                            Excel.Range Bereik = Sheet.UsedRange;
                            foreach (Excel.Range Rij in Bereik.Rows)
                            {
                                // A DateTime cell is formatted to "yyyy-MM-dd HH:mm" and parsed
                                // back, which drops its seconds. Other cells must already be text
                                // in that format. An empty cell makes the dynamic ToString call
                                // throw. The outer catch then ends the whole import, without a
                                // segment, but readings already added stay in the list.
                                if (DateTime.TryParseExact(Rij.Cells[1, 1].Value is DateTime ? ((DateTime)Rij.Cells[1, 1].Value).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : Rij.Cells[1, 1].Value.ToString(), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out Datum) &&
                                    double.TryParse(Rij.Cells[1, 2].Value2.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Waterstand)
                                    )
                                {
                                    // Same steps as the text branch: factor, minute rounding,
                                    // shift, sensor lookup and first-minute-wins adding.
                                    Waterstand = Waterstand * CorrectieFactor;
                                    DateTime DatumRond = DateTimeRoundDown(Datum, TimeSpan.FromMinutes(1));
                                    DatumRond = DatumRond.AddDays(Dagen);
                                    DatumRond = DatumRond.AddHours(Uren);
                                    DatumRond = DatumRond.AddMinutes(Minuten);
                                    if (DatumImportStart == null)
                                    {
                                        DatumImportStart = DatumRond;
                                    }
                                    if (!DatumRond.Equals(DatumInterval))
                                    {
                                        Sensor HuidigeSensor = Meetpunt.Sensoren
                                            .Where(Parameter => Parameter.Datum <= DatumRond)
                                            .OrderByDescending(Parameter => Parameter.Datum)
                                            .FirstOrDefault();
                                        if (HuidigeSensor != null)
                                        {
                                            double ReferentieNiveau;
                                            double.TryParse(HuidigeSensor.ReferentieNiveau?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieNiveau);
                                            double InstallatieDiepte;
                                            double.TryParse(HuidigeSensor.InstallatieDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out InstallatieDiepte);
                                            double SensorDiepte;
                                            double.TryParse(HuidigeSensor.SensorDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out SensorDiepte);
                                            double HoogteCorrectie;
                                            double.TryParse(HuidigeSensor.HoogteCorrectie?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteCorrectie);
                                            WaterstandNAP = ReferentieNiveau + Waterstand - (InstallatieDiepte + SensorDiepte) + HoogteCorrectie;
                                        }
                                        else
                                        {
                                            WaterstandNAP = Waterstand;
                                        }
                                        DatumInterval = DatumRond;
                                        if (Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum.Equals(DatumRond)).Count().Equals(0))
                                        {
                                            Meetpunt.Meetwaarden.Add(new Meetwaarde()
                                            {
                                                Datum = DatumRond,
                                                Waterstand = Waterstand,
                                                WaterstandNAP = WaterstandNAP
                                            });
                                        }
                                    }
                                    DatumImportEind = DatumRond;
                                }
                                else
                                {
                                    // Unlike the text branch, this branch has no header allowance:
                                    // any row that fails, a header row included, sets the error
                                    // flag, while the rows that parse are still imported.
                                    ImporteerfoutGevonden = true;
                                }
                            }
                            }
                            finally
                            {
                            // Each release has its own try, so a failure closing the workbook (for
                            // example when Open threw and Werkboek is null) still lets Excel quit.
                            Sheet = null;
                            try
                            {
                                Werkboek.Close();
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(Werkboek);
                                Werkboek = null;
                            }
                            catch (Exception) { }
                            try
                            {
                                ExcelApplicatie.Quit();
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(ExcelApplicatie);
                                ExcelApplicatie = null;
                            }
                            catch (Exception) { }
                            // Two collect-and-wait passes finalize the leftover COM wrappers, such
                            // as the Range objects made in the loop, so the hidden Excel process
                            // can exit.
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            }
                        }
                        // Only an import that accepted at least one row creates the point's
                        // folder, copies the source file into it and records a Segment.
                        if (DatumImportStart != null && DatumImportEind != null)
                        {
                            if (!Directory.Exists(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten")))
                            {
                                Directory.CreateDirectory(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten"));
                            }
                            if (!Directory.Exists(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", Meetpunt.Code)))
                            {
                                Directory.CreateDirectory(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", Meetpunt.Code));
                            }
                            Segment Segment = null;
                            string BestandsNaam = Path.GetFileNameWithoutExtension(OpenFileDialog.FileName);
                            string NieuwBestand = Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", Meetpunt.Code, BestandsNaam + Path.GetExtension(OpenFileDialog.FileName));
                            // Finds a free name. If "data.txt" exists, the copy becomes "data
                            // (1).txt", then "data (2).txt" and so on. BestandsNaam keeps the
                            // chosen name without extension for the segment.
                            int Variant = 1;
                            while (File.Exists(NieuwBestand))
                            {
                                NieuwBestand = Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", Meetpunt.Code, BestandsNaam + " (" + Variant + ")" + Path.GetExtension(OpenFileDialog.FileName));
                                BestandsNaam = Path.GetFileNameWithoutExtension(OpenFileDialog.FileName) + " (" + Variant + ")";
                                Variant++;
                            }
                            // An IOException here, or while reading a locked file, is caught below
                            // and shown as a message. Readings already added are kept.
                            File.Copy(OpenFileDialog.FileName, NieuwBestand);
                            Segment = new Segment()
                            {
                                StartDatum = DatumImportStart.Value,
                                EindDatum = DatumImportEind.Value,
                                Bestand = BestandsNaam,
                            };
                            // Segments are stored in import order; the chart sorts them by
                            // StartDatum itself.
                            Meetpunt.Segmenten.Add(Segment);
                        }
                    }
                    catch (IOException)
                    {
                        // A file that cannot be opened gets its own message and does not set the
                        // error flag.
                        MainWindow.ShowMessage("LOZING IMPORTEREN", "Kan het databestand niet openen, sluit het databestand.").ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                        // Any other exception, such as a failing dynamic cell access, is reported
                        // as an invalid data file.
                        ImporteerfoutGevonden = true;
                    }
                    if (ImporteerfoutGevonden)
                    {
                        // The help text describes the expected layout for the extension chosen.
                        // For any other extension it stays empty.
                        string Informatie = string.Empty;
                        if (Extensie.Equals(".xls") || Extensie.Equals(".xlsx"))
                        {
                            Informatie = "Ongeldig databestand." +
                                Environment.NewLine +
                                Environment.NewLine +
                                "Een geldig databestand bestaat uit de volgende kolommen:" +
                                Environment.NewLine +
                                "\t•   datum (jjjj-mm-dd hh:mm)" +
                                Environment.NewLine +
                                "\t•   meetwaarde (m)";
                        }
                        else if (Extensie.Equals(".txt"))
                        {
                            Informatie = "Ongeldig databestand." +
                                Environment.NewLine +
                                Environment.NewLine +
                                "Een geldig databestand bestaat uit de volgende velden gescheiden door een tab of puntkomma:" +
                                Environment.NewLine +
                                "\t•   datum (jjjj-mm-dd hh:mm)" +
                                Environment.NewLine +
                                "\t•   meetwaarde (m)";
                        }
                        MainWindow.ShowMessage("MEETWAARDEN IMPORTEREN", Informatie).ConfigureAwait(false);
                    }
                    if (Meetpunt.Meetwaarden.Count > 0)
                    {
                        // New readings are appended after the existing ones, so the whole list is
                        // rebuilt in date order. This replaces the collection instance on the
                        // point.
                        Meetpunt.Meetwaarden = new ObservableCollection<Meetwaarde>(Meetpunt.Meetwaarden.OrderBy(Parameter => Parameter.Datum));
                    }
                }
                // This runs whenever a file was picked, even if the import dialog was cancelled,
                // so the point is still stamped and saved.
                Meetpunt.DatumGewijzigd = DateTime.Now;
                MeetpuntAangepast = true;
                MeetpuntOpslaan(sender, e);
                MeetwaardenGrafiekTekenen(MainWindow.MeetwaardenCanvas, e);
                MainWindow.MeetwaardenGrafiekMaskerTekenen(MainWindow.MeetwaardenCanvas);
            }
        }
        /// <summary>
        /// Writes the point to &lt;location path&gt;/meetpunten/&lt;code in lower case&gt;.xml,
        /// replacing the file. It does nothing unless a point is set and MeetpuntAangepast is true.
        /// It refreshes MainWindow and ViewModel first, so callers that run before loading still
        /// work.
        /// </summary>
        private void MeetpuntOpslaan(object sender, EventArgs e)
        {
            MainWindow = (MainWindow)Window.GetWindow(this);
            ViewModel = (ViewModel)DataContext;
            if (Meetpunt != null && MeetpuntAangepast)
            {
                if (PositieAangepast)
                {
                    Meetpunt.DatumGewijzigd = DateTime.Now;
                    PositieAangepast = false;
                }
                if (!Directory.Exists(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten")))
                {
                    Directory.CreateDirectory(Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten"));
                }
                // The XML name uses the lower-case code, while imported data files go into a
                // subfolder named with the code as it stands.
                string MeetpuntBestand = Path.Combine(ViewModel.Static.Instellingen.LocatieSelectie.Pad, "meetpunten", Meetpunt.Code.ToLower() + ".xml");
                double Breedtegraad = 0;
                double Lengtegraad = 0;
                using (var Writer = XmlWriter.Create(MeetpuntBestand))
                {
                    Writer.WriteStartDocument();
                    Writer.WriteStartElement("meetpunt");
                    // Every date in this file uses "yyyy MM dd HH:mm" with spaces, which differs
                    // from the import format. Whatever reads the file must use the same pattern.
                    Writer.WriteAttributeString("datum_gewijzigd", Meetpunt.DatumGewijzigd.ToString("yyyy MM dd HH:mm"));
                    Writer.WriteAttributeString("positie", Meetpunt.Positie.ToString());
                    // Parsing here only validates. The original text is written when it parses
                    // invariantly, otherwise an empty attribute. Because NumberStyles.Any allows
                    // thousands separators, "52,1" is accepted and written as it is.
                    if (double.TryParse(Meetpunt.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Breedtegraad))
                    {
                        Writer.WriteAttributeString("breedtegraad", Meetpunt.Breedtegraad);
                    }
                    else
                    {
                        Writer.WriteAttributeString("breedtegraad", string.Empty);
                    }
                    if (double.TryParse(Meetpunt.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Lengtegraad))
                    {
                        Writer.WriteAttributeString("lengtegraad", Meetpunt.Lengtegraad);
                    }
                    else
                    {
                        Writer.WriteAttributeString("lengtegraad", string.Empty);
                    }
                    Writer.WriteAttributeString("omschrijving", Meetpunt.Omschrijving);
                    Writer.WriteAttributeString("kleur", Meetpunt.Kleur.ToString());
                    Writer.WriteStartElement("sensoren");
                    foreach (Sensor Sensor in Meetpunt.Sensoren)
                    {
                        Writer.WriteStartElement("sensor");
                        Writer.WriteAttributeString("code", Sensor.Code);
                        Writer.WriteAttributeString("datum", Sensor.Datum.ToString("yyyy MM dd HH:mm"));
                        Writer.WriteAttributeString("merk", Sensor.Merk);
                        Writer.WriteAttributeString("type", Sensor.Type);
                        Writer.WriteAttributeString("serienummer", Sensor.Serienummer);
                        Writer.WriteAttributeString("id", Sensor.ID);                        
                        Writer.WriteAttributeString("luchtdruk", Sensor.LuchtdrukGecompenseerd.ToString());

                        // Sensor numbers are normalised: a comma becomes a dot, the text is parsed
                        // invariantly and written back invariantly. "1,5" is saved as "1.5", and a
                        // blank or invalid field is saved as "0".
                        double SoortelijkGewicht = 0;
                        double.TryParse(Sensor.SoortelijkGewicht?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out SoortelijkGewicht);
                        double ReferentieNiveau = 0;
                        double.TryParse(Sensor.ReferentieNiveau?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieNiveau);
                        double Installatiediepte = 0;
                        double.TryParse(Sensor.InstallatieDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Installatiediepte);
                        double SensorDiepte = 0;
                        double.TryParse(Sensor.SensorDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out SensorDiepte);
                        double Hoogtecorrectie = 0;
                        double.TryParse(Sensor.HoogteCorrectie?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Hoogtecorrectie);
                        Writer.WriteAttributeString("soortelijkgewicht", SoortelijkGewicht.ToString(CultureInfo.InvariantCulture));
                        Writer.WriteAttributeString("referentieniveau", ReferentieNiveau.ToString(CultureInfo.InvariantCulture));
                        Writer.WriteAttributeString("installatiediepte", Installatiediepte.ToString(CultureInfo.InvariantCulture));
                        Writer.WriteAttributeString("sensordiepte", SensorDiepte.ToString(CultureInfo.InvariantCulture));
                        Writer.WriteAttributeString("hoogtecorrectie", Hoogtecorrectie.ToString(CultureInfo.InvariantCulture));
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                    Writer.WriteStartElement("segmenten");
                    foreach (Segment Segment in Meetpunt.Segmenten)
                    {
                        Writer.WriteStartElement("segment");
                        Writer.WriteAttributeString("datum_start", Segment.StartDatum.ToString("yyyy MM dd HH:mm"));
                        Writer.WriteAttributeString("datum_eind", Segment.EindDatum.ToString("yyyy MM dd HH:mm"));
                        Writer.WriteAttributeString("bestand", Segment.Bestand);
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                    // Only the raw Waterstand is saved. WaterstandNAP is derived from the sensor
                    // fields by the formula shared with the import and WaterstandBerekenen.
                    Writer.WriteStartElement("meetwaarden");
                    foreach (Meetwaarde Meetwaarde in Meetpunt.Meetwaarden)
                    {
                        Writer.WriteStartElement("meetwaarde");
                        Writer.WriteAttributeString("datum", Meetwaarde.Datum.ToString("yyyy MM dd HH:mm"));
                        Writer.WriteAttributeString("waterstand", Meetwaarde.Waterstand.ToString(CultureInfo.InvariantCulture));
                        Writer.WriteEndElement();
                    }
                    Writer.WriteEndElement();
                    Writer.WriteEndElement();
                    Writer.WriteEndDocument();
                }
            }
        }
        /// <summary>
        /// Rebuilds the chart on the given canvas. It takes a vertical scale from all points and
        /// places every segment of every point along x at one pixel per minute. It then adds date
        /// markers, hourly grid lines and discharge bars. The canvas must sit directly in a
        /// ScrollViewer, whose width sets the minimum chart width.
        /// </summary>
        private void MeetwaardenGrafiekTekenen(object sender, EventArgs e)
        {
            if (ViewModel.Static.Instellingen.LocatieSelectie != null)
            {
                var Parent = sender as Canvas;
                Parent.Children.Clear();
                // Before layout the canvas has zero size. It is still cleared, but nothing is
                // drawn until a later call.
                if (Parent.ActualWidth > 0 && Parent.ActualHeight > 0)
                {
                    // Pixel gap between a segment and the next one that starts after it has ended.
                    // The hourly grid also stops this far before the next date line.
                    const double BreedteKleurLaag = 10;
                    double Breedte = Parent.ActualWidth;
                    double Hoogte = Parent.ActualHeight;
                    double Maximum = 0;
                    double Minimum = -1;
                    double MinimumPositie = 0;
                    bool EersteStation = true;
                    foreach (Meetpunt Station in ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten)
                    {
                        if (Station.Meetwaarden.Count > 0)
                        {
                            // Only points with readings take part in the scale. Their sensors'
                            // reference levels can lift the top even above every reading.
                            foreach (Sensor Sensor in Station.Sensoren)
                            {
                                double ReferentieNiveau;
                                double.TryParse(Sensor.ReferentieNiveau?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieNiveau);
                                if (ReferentieNiveau > Maximum)
                                {
                                    Maximum = ReferentieNiveau;
                                }
                            }
                            // Minimum starts at -1 and Maximum at 0. The first station with
                            // readings replaces them, Maximum only while still 0. Sensor reference levels
                            // can also raise Maximum. Bounds are widened to whole metres, so NAP
                            // levels from -0.3 to 1.2 give a scale of -1 to 2.
                            if (Math.Floor(Station.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP)) < Minimum || EersteStation)
                            {
                                Minimum = Math.Floor(Station.Meetwaarden.Min(Parameter => Parameter.WaterstandNAP));
                            }
                            if (Math.Ceiling(Station.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP)) > Maximum || (EersteStation && Maximum.Equals(0)))
                            {
                                Maximum = Math.Ceiling(Station.Meetwaarden.Max(Parameter => Parameter.WaterstandNAP));
                            }
                            EersteStation = false;
                        }
                    }
                    // Leaves 25 px at the bottom for date labels and 5 px at the top, which gives
                    // the drawing height shared by graphs, grid lines and bars.
                    Hoogte = Hoogte - 25 - 5;
                    bool Meetpunten = false;
                    // Segments of all points in one list, sorted by start. SegmentenPositie holds
                    // each segment's x at the same index in that sorted list.
                    ObservableCollection<Segment> GesorteerdeSegmenten = new ObservableCollection<Segment>();
                    foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten)
                    {
                        foreach (Segment Segment in Meetpunt.Segmenten)
                        {
                            GesorteerdeSegmenten.Add(Segment);
                        }
                    }
                    GesorteerdeSegmenten = new ObservableCollection<Segment>(GesorteerdeSegmenten.OrderBy(Parameter => Parameter.StartDatum));
                    double[] SegmentenPositie = new double[GesorteerdeSegmenten.Count];
                    foreach (Segment Segment in GesorteerdeSegmenten)
                    {
                        bool ResetX = false;
                        // The owning point is found by searching each point's Segmenten. If none
                        // matches, the next line throws a NullReferenceException. That is caught
                        // below, so the segment is skipped silently and its x stays 0.
                        Meetpunt Meetpunt = ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten.Where(Parameter => Parameter.Segmenten.Contains(Segment)).FirstOrDefault();
                        // Readings within the segment, both ends included, are handed to the
                        // segment graph.
                        var SubSet = new ObservableCollection<Meetwaarde>(Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum >= Segment.StartDatum && Parameter.Datum <= Segment.EindDatum));
                        try
                        {
                            // A segment of a point without readings is not drawn, and its x entry
                            // stays 0. Later segments that lean on it are then placed from 0.
                            if (Meetpunt.Meetwaarden.Count > 0)
                            {
                                Meetpunten = true;
                                Binding ZichtbaarHeidBinding = new Binding()
                                {
                                    Source = Meetpunt,
                                    Path = new PropertyPath("Zichtbaar"),
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay,
                                    Converter = new BoolVisibilityConverter()
                                };
                                Binding TooltipBinding = new Binding()
                                {
                                    Source = this,
                                    Path = new PropertyPath("MeetwaardeTooltip"),
                                    ValidatesOnExceptions = true,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay
                                };
                                Binding KleurBinding = new Binding()
                                {
                                    Source = Meetpunt,
                                    Path = new PropertyPath("Kleur"),
                                    ValidatesOnExceptions = true,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay,
                                    Converter = new ColorBrushConverter()
                                };
                                // The width is the segment length in minutes, so a six-hour
                                // segment is 360 px wide. Minimum and Maximum are passed so every
                                // graph shares one vertical scale.
                                MeetwaardenGrafiek GraphedStation = new MeetwaardenGrafiek(SubSet, Hoogte, Minimum, Maximum, Segment.StartDatum, KleurBinding)
                                {
                                    Height = Hoogte,
                                    Width = (Segment.EindDatum - Segment.StartDatum).TotalMinutes                                
                                };
                                SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)] = 0;
                                if (GesorteerdeSegmenten.IndexOf(Segment) > 0)
                                {
                                    // Layout rule, one pixel per minute. If an earlier-starting
                                    // segment is still running at this segment's start, this one
                                    // is placed at that segment's x plus the minute gap between
                                    // their starts. For example, a segment starting 90 minutes
                                    // after an overlapping one sits 90 px to its right. Otherwise
                                    // it goes after the segment that ended latest by this start,
                                    // plus a 10 px gap, and opens a new date line.
                                    Segment VorigeSegment = GesorteerdeSegmenten.Where(Parameter => Parameter.StartDatum <= Segment.StartDatum && Parameter.EindDatum >= Segment.StartDatum).FirstOrDefault();
                                    // FirstOrDefault returns the earliest-starting segment still
                                    // running at this start. When that is this segment itself, no
                                    // earlier one overlaps and the else branch places it.
                                    if (VorigeSegment != null && !VorigeSegment.Equals(Segment))
                                    {
                                        SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)] = SegmentenPositie[GesorteerdeSegmenten.IndexOf(VorigeSegment)] + (Segment.StartDatum - VorigeSegment.StartDatum).TotalMinutes;
                                    }
                                    else
                                    {
                                        // Example: the latest segment to end sits at x 0 and lasts
                                        // 120 minutes, so this one goes to 0 + 120 + 10 = 130.
                                        VorigeSegment = GesorteerdeSegmenten.Where(Parameter => Parameter.EindDatum <= Segment.StartDatum).OrderBy(Parameter => Parameter.EindDatum).LastOrDefault();
                                        SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)] = SegmentenPositie[GesorteerdeSegmenten.IndexOf(VorigeSegment)] + (VorigeSegment.EindDatum - VorigeSegment.StartDatum).TotalMinutes + BreedteKleurLaag;
                                        ResetX = true;
                                    }
                                }
                                else
                                {
                                    ResetX = true;
                                }

                                // A new date line marks where an overlap group begins: a black
                                // vertical line down through the label band, with a tooltip and a
                                // label showing the start in "yyyyMMdd HH:mm", 5 px to its right.
                                if (ResetX)
                                {
                                    Polyline DatumLijn = new Polyline
                                    {
                                        Points = new PointCollection()
                                        {
                                            new System.Windows.Point()
                                            {
                                                X = 0,
                                                Y = 0
                                            },
                                            new System.Windows.Point()
                                            {
                                                X = 0,
                                                Y = Hoogte + 25
                                            }
                                        },
                                        StrokeThickness = 2,
                                        Stroke = Brushes.Black,
                                        UseLayoutRounding = true,
                                        ToolTip = Segment.StartDatum.ToString("yyyyMMdd HH:mm")
                                    };
                                    RenderOptions.SetEdgeMode(DatumLijn, EdgeMode.Aliased);
                                    Canvas.SetTop(DatumLijn, 0);
                                    Canvas.SetLeft(DatumLijn, SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)]);
                                    Panel.SetZIndex(DatumLijn, -2);
                                    Parent.Children.Add(DatumLijn);
                                    Label DatumLabel = new Label
                                    {
                                        FontWeight = FontWeights.SemiBold,
                                        Content = Segment.StartDatum.ToString("yyyyMMdd HH:mm"),
                                        Height = 25,
                                        Width = 100,
                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                        VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                                        VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                                    };
                                    Canvas.SetBottom(DatumLabel, 0);
                                    Canvas.SetLeft(DatumLabel, SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)] + 5);
                                    Panel.SetZIndex(DatumLabel, -2);
                                    Parent.Children.Add(DatumLabel);
                                }

                                // Tracks the right-most segment end, which sets the canvas width
                                // below.
                                if (SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes > MinimumPositie)
                                {
                                    MinimumPositie = SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)] + (Segment.EindDatum - Segment.StartDatum).TotalMinutes;
                                }
                                Canvas.SetLeft(GraphedStation, SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)]);
                                // Lifting the graph 25 px from the bottom keeps it above the date
                                // labels.
                                Canvas.SetBottom(GraphedStation, 25);
                                RenderOptions.SetEdgeMode(GraphedStation, EdgeMode.Aliased);
                                // Visibility follows the point's Zichtbaar flag and the colour
                                // follows Kleur through the binding handed to the graph, so both
                                // update without a redraw.
                                GraphedStation.SetBinding(VisibilityProperty, ZichtbaarHeidBinding);
                                GraphedStation.SetBinding(ToolTipProperty, TooltipBinding);
                                Parent.Children.Add(GraphedStation);                                
                            }
                        }
                        catch (NullReferenceException) { }
                        catch (ArgumentException) { }
                    }
                    // The canvas is at least 20 px narrower than the viewer and grows to the
                    // right-most segment end when that is wider, which lets the viewer scroll. A
                    // parent that is not a ScrollViewer leaves ParentViewer null.
                    ScrollViewer ParentViewer = Parent.Parent as ScrollViewer;
                    if (MinimumPositie > ParentViewer.ActualWidth - 20)
                    {
                        Parent.Width = MinimumPositie;
                        Breedte = MinimumPositie;
                    }
                    else
                    {
                        Parent.Width = ParentViewer.ActualWidth - 20;
                        Breedte = ParentViewer.ActualWidth - 20;
                    }

                    if (!Meetpunten)
                    {
                        // The placeholder uses the canvas size from before this call changed its
                        // width.
                        Label Geen_Meetwaarden = new Label
                        {
                            Content = "geen meting beschikbaar, importeer een meting",
                            Height = Parent.ActualHeight,
                            Width = Parent.ActualWidth,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            FontStyle = FontStyles.Italic,
                        };
                        Parent.Children.Add(Geen_Meetwaarden);
                    }
                    // DatumLijnen come from the shared chart state, each with an x position and a
                    // start date. Each pixel after a line is one more minute, and a grey line is
                    // drawn where the minute is 0. A line at x 130 with Datum 09:45 gets its first
                    // hour line at x 145, the 10:00 mark.
                    foreach (DatumLijn DatumLijn in ViewModel.Static.MeetwaardenGrafiek.DatumLijnen)
                    {
                        double AllesTotIndex = 0;
                        if (ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1 < ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.Count)
                        {
                            AllesTotIndex = ViewModel.Static.MeetwaardenGrafiek.DatumLijnen[ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.IndexOf(DatumLijn) + 1].Positie - BreedteKleurLaag;
                        }
                        else
                        {
                            // The last date line runs its grid up to the full chart width.
                            AllesTotIndex = Breedte + 1;
                        }
                        for (int i = (int)DatumLijn.Positie; i < AllesTotIndex; i++)
                        {
                            DateTime Datum = DatumLijn.Datum;
                            Datum = Datum.AddMinutes(i - DatumLijn.Positie);
                            if (Datum.Minute.Equals(0))
                            {
                                Polyline Polyline = new Polyline
                                {
                                    Points = new PointCollection()
                                    {
                                        new System.Windows.Point()
                                        {
                                            X = i,
                                            Y = 0
                                        },
                                        new System.Windows.Point()
                                        {
                                            X = i,
                                            Y = Hoogte
                                        }
                                    },
                                    StrokeThickness = 1,
                                    Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFD3D3D3")
                                };
                                RenderOptions.SetEdgeMode(Polyline, EdgeMode.Aliased);
                                Panel.SetZIndex(Polyline, -3);
                                Parent.Children.Add(Polyline);
                            }
                        }
                    }
                    // Draws one bar per discharge step whose time falls inside a segment, hanging
                    // from the top at the step's x. Steps outside every segment, or with a
                    // discharge of 0 or less, are not drawn. MaximumDebiet is then never 0 in the
                    // division below, because any drawn step has a positive Debiet.
                    foreach (Lozing Lozing in ViewModel.Static.Instellingen.LocatieSelectie.Lozingen)
                    {
                        if (Lozing.Data.Count > 0)
                        {
                            double MaximumDebiet = Lozing.Data.Max(Parameter => Parameter.Debiet);
                            int Tijd = 0;
                            foreach (LozingData LozingStap in Lozing.Data)
                            {
                                Segment Segment = GesorteerdeSegmenten
                                    .Where(Parameter => Parameter.StartDatum <= LozingStap.Datum && Parameter.EindDatum >= LozingStap.Datum)
                                    .FirstOrDefault();
                                if (Segment != null)
                                {
                                    // The x position is the segment's x plus the minutes from the
                                    // segment start to the step.
                                    double X = SegmentenPositie[GesorteerdeSegmenten.IndexOf(Segment)] + (LozingStap.Datum - Segment.StartDatum).TotalMinutes;
                                    if (Lozing.Data.IndexOf(LozingStap) > 0)
                                    {
                                        // Tijd is cumulative minutes. The bar spans from the
                                        // previous step's Tijd to this one's, so steps at 10 and
                                        // 25 give a 15 px bar.
                                        Tijd = Lozing.Data[Lozing.Data.IndexOf(LozingStap) - 1].Tijd;
                                    }
                                    else
                                    {
                                        Tijd = 0;
                                    }
                                    if (LozingStap.Debiet > 0)
                                    {                                       
                                        // The height is scaled to a third of the drawing height.
                                        // With Debiet 2, maximum 4 and Hoogte 300, the bar is 50
                                        // px tall.
                                        Rectangle RectangleToFill = new Rectangle
                                        {
                                            Height = (LozingStap.Debiet / MaximumDebiet) * Hoogte / 3,
                                            Width = LozingStap.Tijd - Tijd,
                                            Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092"),
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Bottom
                                        };
                                        Canvas.SetTop(RectangleToFill, 0);
                                        Canvas.SetLeft(RectangleToFill, X);
                                        Panel.SetZIndex(RectangleToFill, -1);
                                        StackPanel StackPanel = new StackPanel
                                        {
                                            Orientation = Orientation.Vertical
                                        };
                                        StackPanel.Children.Add(new TextBlock
                                        {
                                            FontWeight = FontWeights.SemiBold,
                                            Text = Lozing.Code
                                        });
                                        StackPanel.Children.Add(new TextBlock
                                        {
                                            FontStyle = FontStyles.Italic,
                                            Text = Lozing.Omschrijving
                                        });
                                        StackPanel.Children.Add(new TextBlock
                                        {
                                            Text = "tijd: " + LozingStap.Tijd + " min"
                                        });
                                        StackPanel.Children.Add(new TextBlock
                                        {
                                            Text = "datum: " + LozingStap.Datum.ToString("yyyy MM dd HH:mm")
                                        });
                                        StackPanel.Children.Add(new TextBlock
                                        {
                                            Text = "volume: " + Math.Round(LozingStap.Volume, 2, MidpointRounding.AwayFromZero) + " m³"
                                        });
                                        StackPanel.Children.Add(new TextBlock
                                        {
                                            Text = "debiet: " + Math.Round(LozingStap.Debiet, 2, MidpointRounding.AwayFromZero) + " m³/min"
                                        });
                                        RectangleToFill.ToolTip = StackPanel;
                                        Parent.Children.Add(RectangleToFill);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the remainder of the ticks modulo the interval and keeps the Kind. 10:17:45 with
        /// one minute gives 10:17:00. A zero interval would divide by zero, so d must be positive.
        /// </summary>
        private DateTime DateTimeRoundDown(DateTime dt, TimeSpan d)
        {
            long ticks = dt.Ticks % d.Ticks;
            return new DateTime(dt.Ticks - ticks, dt.Kind);
        }
        /// <summary>
        /// Only flags the change; the colour is written when MeetpuntOpslaan next runs.
        /// </summary>
        private void KleurWijzigen(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            MeetpuntAangepast = true;
        }
        /// <summary>
        /// Tab 0 is the sensor overview; sensor tabs follow it.
        /// </summary>
        private void SensorenOverzichtSelecteren(object sender, RoutedEventArgs e)
        {
            SensorControl.SelectedIndex = 0;
        }
        /// <summary>
        /// Any bound parameter edit flags the point for saving. When the edited TextBox is bound to
        /// Breedtegraad or Lengtegraad, the map is rebuilt to move the marker. A TextBox passed
        /// here must have a binding on Text.
        /// </summary>
        private void ParameterAangepast(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                MeetpuntAangepast = true;
                TextBox Textbox = sender as TextBox;
                if (Textbox != null)
                {
                    BindingExpression BindingExpression = Textbox.GetBindingExpression(TextBox.TextProperty);
                    if (BindingExpression.ResolvedSourcePropertyName != null)
                    {
                        if (BindingExpression.ResolvedSourcePropertyName.Equals("Breedtegraad") || BindingExpression.ResolvedSourcePropertyName.Equals("Lengtegraad"))
                        {
                            SysteemKaartTekenen();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Positions 1 and 2 take their coordinates from the location's Coordinaten at the same
        /// index, and the map is redrawn. Position 0 keeps the point's own coordinates. Both flags
        /// are raised, so the save also stamps DatumGewijzigd.
        /// </summary>
        private void MeetpuntPositieAangepast(object sender, EventArgs e)
        {
            if (Meetpunt != null && ViewModel != null)
            {
                MeetpuntAangepast = true;
                PositieAangepast = true;
                if (Meetpunt.Positie > 0 && Meetpunt.Positie < 3)
                {
                    // For position 2, Coordinaten needs at least three entries.
                    Meetpunt.Breedtegraad = ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[Meetpunt.Positie].Breedtegraad;
                    Meetpunt.Lengtegraad = ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten[Meetpunt.Positie].Lengtegraad;
                    SysteemKaartTekenen();
                }
            }
        }
        /// <summary>
        /// Builds a new map each call, with zoom and centre bound two-way to the location. It adds
        /// red squares for the location coordinates, joined by a red line, and white squares
        /// outlined in each point's colour for the points. The map is stored on the location and
        /// the content binding is refreshed.
        /// </summary>
        private void SysteemKaartTekenen()
        {
            MainWindow = (MainWindow)Window.GetWindow(this);
            ViewModel = (ViewModel)DataContext;
            Binding ZoomLevelBinding = new Binding()
            {
                Source = ViewModel.Static.Instellingen.LocatieSelectie,
                Path = new PropertyPath("Rekentool.LocatieZoom"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            Binding CenterBinding = new Binding()
            {
                Source = ViewModel.Static.Instellingen.LocatieSelectie,
                Path = new PropertyPath("Center"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            Map Map = new Map()
            {
                CredentialsProvider = new ApplicationIdCredentialsProvider("YOUR_BING_MAPS_KEY"),
                Mode = new AerialMode(true)
            };
            Map.SetBinding(Map.ZoomLevelProperty, ZoomLevelBinding);
            Map.SetBinding(Map.CenterProperty, CenterBinding);
            MapLayer MapLayer = new MapLayer();
            double Breedtegraad = 0;
            double Lengtegraad = 0;
            LocationCollection MapPointCollection = new LocationCollection();
            if (this.ViewModel != null)
            {
                foreach (Coordinaat Coordinaat in ViewModel.Static.Instellingen.LocatieSelectie.Coordinaten)
                {
                    // Entries with no latitude text are skipped. A value that does not parse
                    // becomes 0.
                    if (!string.IsNullOrWhiteSpace(Coordinaat.Breedtegraad) || !string.IsNullOrWhiteSpace(Coordinaat.Breedtegraad))
                    {
                        double.TryParse(Coordinaat.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Breedtegraad);
                        double.TryParse(Coordinaat.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Lengtegraad);
                        // The raw values are shifted by 155000 and 463000 and scaled by 10^-5. Two
                        // polynomials then give offsets in seconds of arc, divided by 3600 into
                        // degrees and added to a base latitude and longitude. These results are
                        // used only when a raw value falls outside the degree ranges checked
                        // below. Raw values of 155000 and 463000 give exactly the base 52.15517,
                        // 5.387206.
                        double dx = (Breedtegraad - 155000) * Math.Pow(10, -5);
                        double dy = (Lengtegraad - 463000) * Math.Pow(10, -5);
                        double dF = (3235.65389 * dy +
                            -32.58297 * Math.Pow(dx, 2) +
                            -0.2475 * Math.Pow(dy, 2) +
                            -0.84978 * Math.Pow(dx, 2) * dy +
                            -0.0655 * Math.Pow(dy, 3) +
                            -0.01709 * Math.Pow(dx, 2) * Math.Pow(dy, 2) +
                            -0.00738 * dx +
                            0.0053 * Math.Pow(dx, 4) +
                            -0.00039 * Math.Pow(dx, 2) * Math.Pow(dy, 3) +
                            0.00033 * Math.Pow(dx, 4) * dy +
                            -0.00012 * dx * dy) / 3600;
                        double dg = (5260.52916 * dx +
                            105.94684 * dx * dy +
                            2.45656 * dx * Math.Pow(dy, 2) +
                            -0.81885 * Math.Pow(dx, 3) +
                            0.05594 * dx * Math.Pow(dy, 3) +
                            -0.05607 * Math.Pow(dx, 3) * dy +
                            0.01199 * dy +
                            -0.00256 * Math.Pow(dx, 3) * Math.Pow(dy, 2) +
                            0.00128 * dx * Math.Pow(dy, 4) +
                            0.00022 * Math.Pow(dy, 2) +
                            -0.00022 * Math.Pow(dx, 2) +
                            0.00026 * Math.Pow(dx, 5)) / 3600;
                        double Latitude = 52.15517 + dF;
                        double Longitude = 5.387206 + dg;
                        Location location = new Location();
                        // The bound is atan(sinh(π)) in degrees, about 85.05. A raw latitude
                        // within ±85.05 and a longitude within ±180 are used as they are. Each
                        // axis is decided on its own, so 52.1 and 5.3 pass straight through.
                        if (Breedtegraad >= ((Math.Atan(Math.Sinh(Math.PI))) * -1) * 180 / Math.PI && Breedtegraad <= ((Math.Atan(Math.Sinh(Math.PI))) * 180 / Math.PI))
                        {
                            location.Latitude = Breedtegraad;
                        }
                        else
                        {
                            location.Latitude = Latitude;
                        }
                        if (Lengtegraad >= -180 && Lengtegraad <= 180)
                        {
                            location.Longitude = Lengtegraad;
                        }
                        else
                        {
                            location.Longitude = Longitude;
                        }
                        MapPointCollection.Add(location);
                        // A negative margin of half the size centres the 16 px square on its
                        // location.
                        Rectangle MapRectangle = new Rectangle()
                        {
                            Fill = Brushes.Red,
                            Width = 16,
                            Height = 16,
                            Margin = new Thickness(-8, -8, 0, 0)
                        };
                        MapLayer.AddChild(MapRectangle, location);
                    }
                }
                // A connecting line is drawn only when at least two coordinates were plotted.
                if (MapPointCollection.Count > 1)
                {
                    MapPolyline MapLine = new MapPolyline
                    {
                        Stroke = Brushes.Red,
                        StrokeThickness = 5,
                        Locations = MapPointCollection
                    };
                    Map.Children.Add(MapLine);
                }
                // Point markers use the same conversion. Their outline is bound to Kleur so colour
                // changes show at once, while the tooltip text is fixed when the map is drawn.
                foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.LocatieSelectie.Meetpunten)
                {
                    if (!string.IsNullOrWhiteSpace(Meetpunt.Breedtegraad) || !string.IsNullOrWhiteSpace(Meetpunt.Breedtegraad))
                    {
                        double.TryParse(Meetpunt.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Breedtegraad);
                        double.TryParse(Meetpunt.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Lengtegraad);
                        double dx = (Breedtegraad - 155000) * Math.Pow(10, -5);
                        double dy = (Lengtegraad - 463000) * Math.Pow(10, -5);
                        double dF = (3235.65389 * dy +
                            -32.58297 * Math.Pow(dx, 2) +
                            -0.2475 * Math.Pow(dy, 2) +
                            -0.84978 * Math.Pow(dx, 2) * dy +
                            -0.0655 * Math.Pow(dy, 3) +
                            -0.01709 * Math.Pow(dx, 2) * Math.Pow(dy, 2) +
                            -0.00738 * dx +
                            0.0053 * Math.Pow(dx, 4) +
                            -0.00039 * Math.Pow(dx, 2) * Math.Pow(dy, 3) +
                            0.00033 * Math.Pow(dx, 4) * dy +
                            -0.00012 * dx * dy) / 3600;
                        double dg = (5260.52916 * dx +
                            105.94684 * dx * dy +
                            2.45656 * dx * Math.Pow(dy, 2) +
                            -0.81885 * Math.Pow(dx, 3) +
                            0.05594 * dx * Math.Pow(dy, 3) +
                            -0.05607 * Math.Pow(dx, 3) * dy +
                            0.01199 * dy +
                            -0.00256 * Math.Pow(dx, 3) * Math.Pow(dy, 2) +
                            0.00128 * dx * Math.Pow(dy, 4) +
                            0.00022 * Math.Pow(dy, 2) +
                            -0.00022 * Math.Pow(dx, 2) +
                            0.00026 * Math.Pow(dx, 5)) / 3600;
                        double Latitude = 52.15517 + dF;
                        double Longitude = 5.387206 + dg;
                        Location location = new Location();
                        if (Breedtegraad >= ((Math.Atan(Math.Sinh(Math.PI))) * -1) * 180 / Math.PI && Breedtegraad <= ((Math.Atan(Math.Sinh(Math.PI))) * 180 / Math.PI))
                        {
                            location.Latitude = Breedtegraad;
                        }
                        else
                        {
                            location.Latitude = Latitude;
                        }
                        if (Lengtegraad >= -180 && Lengtegraad <= 180)
                        {
                            location.Longitude = Lengtegraad;
                        }
                        else
                        {
                            location.Longitude = Longitude;
                        }
                        Binding StrokeBinding = new Binding()
                        {
                            Source = Meetpunt,
                            Path = new PropertyPath("Kleur"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new ColorBrushConverter()
                        };
                        Rectangle MapRectangle = new Rectangle()
                        {
                            Fill = Brushes.White,
                            StrokeThickness = 5,
                            Width = 16,
                            Height = 16,
                            Margin = new Thickness(-8, -8, 0, 0),
                            ToolTip = Meetpunt.Code + " (" + Meetpunt.Omschrijving + ")"
                        };
                        MapRectangle.SetBinding(System.Windows.Shapes.Rectangle.StrokeProperty, StrokeBinding);
                        MapLayer.AddChild(MapRectangle, location);
                    }
                }
                Map.Children.Add(MapLayer);
                // The new map replaces the previous one on the location, which is what the map
                // panel displays.
                ViewModel.Static.Instellingen.LocatieSelectie.SysteemKaart = Map;
            }
            // Forces the panel's Content binding to read the source again, so the new map shows
            // even if no change notification reaches it.
            MeetpuntKaartContent.GetBindingExpression(ContentControl.ContentProperty).UpdateTarget();
        }
        private void SelecteerSensor(object sender, EventArgs e)
        {
            // Row n in the sensor table matches sensor tab n + 1, since tab 0 is the overview.
            var Item = (DataGridRow)sender;
            int RijIndex = Item.GetIndex();
            // Queued on the dispatcher, so the tab switch happens after the current row event has
            // finished.
            Dispatcher.BeginInvoke(new Action(() => SensorControl.SelectedIndex = RijIndex + 1));
        }
        /// <summary>
        /// Renames the sensor selected in the table, with the same duplicate and length checks as
        /// NieuweSensor, and saves straight away. A selection must exist, since Sensor.Code is read
        /// before the dialog opens.
        /// </summary>
        private void SensorWijzigen(object sender, RoutedEventArgs e)
        {
            Sensor Sensor = SensorenTabel.SelectedItem as Sensor;
            MainWindow.ShowInputAsync("SENSOR WIJZIGEN", "Geef een sensorcode op (maximaal 5 karakters).", new MahApps.Metro.Controls.Dialogs.MetroDialogSettings() { DefaultText = Sensor.Code }).ContinueWith(Parameter =>
            {
                // An unchanged code does nothing. A cancelled dialog (null) is unequal, but
                // matches no sensor below and is then dropped by the null check.
                if (!Sensor.Code.Equals(Parameter.Result))
                {
                    if (Meetpunt.Sensoren.Where(SubParameter => SubParameter.Code.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            MainWindow.ShowMessage("SENSOR WIJZIGEN", "Sensorcode '" + Parameter.Result.ToLower() + "' bestaat al.").ConfigureAwait(false);
                        });
                        return;
                    }
                    if (Parameter.Result != null)
                    {
                        if (Parameter.Result.Length > 5)
                        {
                            Dispatcher.Invoke(() =>
                            {
                                MainWindow.ShowMessage("SENSOR WIJZIGEN", "Sensorcode bevat te veel karakters.").ConfigureAwait(false);
                            });
                            return;
                        }
                        // Applied on the UI thread in lower case. The tab header follows through
                        // its converter binding, and the point is saved at once.
                        Dispatcher.Invoke(() =>
                        {
                            Sensor.Code = Parameter.Result.ToLower();
                            MeetpuntAangepast = true;
                            MeetpuntOpslaan(sender, e);
                        });
                    }
                }
            });
        }
        /// <summary>
        /// Removes the selected sensor and its tab, then recalculates levels, saves and redraws.
        /// The tab index is computed before the sensor leaves Meetpunt.Sensoren, because removing
        /// it first would shift the index.
        /// </summary>
        private void SensorVerwijderen(object sender, RoutedEventArgs e)
        {
            Sensor Sensor = SensorenTabel.SelectedItem as Sensor;
            TabItem SensorTabItem = SensorControl.Items[Meetpunt.Sensoren.IndexOf(Sensor) + 1] as TabItem;
            SensorTab SensorTab = SensorTabItem.Content as SensorTab;
            // Clearing the sensor and the content detaches the tab's control from the sensor
            // before the tab is removed and a collection is forced.
            SensorTab.Sensor = null;
            SensorTab = null;
            SensorTabItem.Content = null;
            SensorControl.Items.Remove(SensorTabItem);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Meetpunt.Sensoren.Remove(Sensor);
            // Without this sensor, readings may now fall under an earlier sensor or under none, so
            // every WaterstandNAP is recalculated before saving.
            WaterstandBerekenen();
            Meetpunt.DatumGewijzigd = DateTime.Now;
            MeetpuntAangepast = true;
            MeetpuntOpslaan(sender, e);
            MeetwaardenGrafiekTekenen(MainWindow.MeetwaardenCanvas, e);
        }
        /// <summary>
        /// Recomputes WaterstandNAP for every reading of this point with the sensor active at its
        /// time, using the same formula and zero defaults as the import. A reading from before
        /// every sensor falls back to its raw level.
        /// </summary>
        private void WaterstandBerekenen()
        {
            foreach (Meetwaarde Meetwaarde in Meetpunt.Meetwaarden)
            {
                Sensor HuidigeSensor = Meetpunt.Sensoren
                         .Where(Parameter => Parameter.Datum <= Meetwaarde.Datum)
                         .OrderByDescending(Parameter => Parameter.Datum)
                         .FirstOrDefault();
                if (HuidigeSensor != null)
                {
                    double ReferentieNiveau;
                    double.TryParse(HuidigeSensor.ReferentieNiveau?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieNiveau);
                    double InstallatieDiepte;
                    double.TryParse(HuidigeSensor.InstallatieDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out InstallatieDiepte);
                    double SensorDiepte;
                    double.TryParse(HuidigeSensor.SensorDiepte?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out SensorDiepte);
                    double HoogteCorrectie;
                    double.TryParse(HuidigeSensor.HoogteCorrectie?.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteCorrectie);
                    Meetwaarde.WaterstandNAP = ReferentieNiveau + Meetwaarde.Waterstand - (InstallatieDiepte + SensorDiepte) + HoogteCorrectie;
                }
                else
                {
                    Meetwaarde.WaterstandNAP = Meetwaarde.Waterstand;
                }
            }
        }
    }
}
