using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Management;
using System.Windows.Input;
using Path = System.IO.Path;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for NeerslagreeksTab.xaml
    /// </summary>
    public partial class NeerslagReeksTab : UserControl
    {
        private ViewModel ViewModel;
        private MainWindow MainWindow;
        private BackgroundWorker ReeksThread = null;
        private NeerslagReeks NeerslagReeks = null;
        private ObservableCollection<NeerslagGebeurtenis> NeerslagReeksGebeurtenissen = new ObservableCollection<NeerslagGebeurtenis>();
        private ProgressDialogController ReeksVoortgangsDialoog = null;

        public NeerslagReeksTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Deze functie maakt de neerslagreeks aan
        /// </summary>
        private void NeerslagReeksTekenen()
        {
            Canvas ActieveCanvas = NeerslagReeksCanvas;
            Dispatcher.Invoke(new Action(() =>
            {
                ActieveCanvas.Children.Clear(); // Maak de reekstab leeg (verwijder de geladen reeks)
            }));

            // Als er gebeurtenissen in de reeks zitten, teken deze dan
            if (NeerslagReeksGebeurtenissen.Count > 0)
            {
                if (ReeksVoortgangsDialoog != null)
                {
                    ReeksVoortgangsDialoog.SetMessage("Bezig met tekenen van de neerslagreeks.");
                }

                // ActualHeight and ActualWidth are read through the Dispatcher. Drawing stops
                // silently while the canvas has not been laid out yet and its size is still 0.
                double CanvasHoogte = Dispatcher.Invoke(() => ActieveCanvas.ActualHeight);
                double CanvasBreedte = Dispatcher.Invoke(() => ActieveCanvas.ActualWidth);

                if (CanvasHoogte > 0 && CanvasBreedte > 0)
                {
                    double MaximumAs = NeerslagReeksGebeurtenissen.Max<NeerslagGebeurtenis>(Parameter => Parameter.Neerslag); // Maximale breedte van de staven
                    // Datum van de eerste datum in de reeks

                    DateTime StartDatum = NeerslagReeks.StartDatum;
                    DateTime EindDatum = NeerslagReeks.EindDatum;
                    DateTime EindAsDatum; // Datum van de laatste Januari na de laatste datum in de reeks
                    int TijdStapDelingsFactor = 1;
                    
                    if (NeerslagReeks.TijdFactor.Equals("15 minuten"))
                    {
                        TijdStapDelingsFactor = 15;
                    }
                    else if (NeerslagReeks.TijdFactor.Equals("5 minuten"))
                    {
                        TijdStapDelingsFactor = 5;
                    }
                    else if (NeerslagReeks.TijdFactor.Equals("10 minuten"))
                    {
                        TijdStapDelingsFactor = 10;
                    }
                    else if (NeerslagReeks.TijdFactor.Equals("klokuren"))
                    {
                        TijdStapDelingsFactor = 60;
                    }

                    // Aantal tijdstappen per uur
                    int TijdFactor = 60 / TijdStapDelingsFactor;

                    // Totaal aantal uren = lengte van de reeks = 'x-as'
                    double TotaalUren = (EindDatum - StartDatum).TotalHours;

                    // Totaal aantal tijdstappen (15 minuten, 5 minuten, 10 minuten of klokuren) = 'x-as'
                    double TotaalStappen = TotaalUren * TijdFactor;

                    // Als de laatste datum in de reeks niet op 31/12 valt, gebruik 31/12 van dat jaar als laatste datum op de jaarschaal
                    if (!(EindDatum.Month == 12 && EindDatum.Day == 31))
                    {
                        // "yyyy 12 31" is parsed with the current culture. If parsing fails,
                        // EindAsDatum is DateTime.MinValue and the year axis ends up in the
                        // negative range.
                        DateTime.TryParse((EindDatum.Year).ToString() + " 12 31", out EindAsDatum);
                    }
                    else
                    {
                        // Anders gebruik de daadwerkelijke datum
                        EindAsDatum = EindDatum;
                    }

                    // De uren tussen de startdatum en de datum waarop de jaarschaal eindigt (31/12 in het laatste jaar)
                    double TotaalAsUren = (EindAsDatum - StartDatum).TotalHours;
                    // This is the ratio of the span up to 31 December to the span of the data; it
                    // stretches the year labels over that longer span. For example, data from 1
                    // January to 1 July with the axis ending on 31 December gives about 2.0.
                    double AsFactor = TotaalAsUren / TotaalUren;

                    // Vernieuw het venster met eventuele nieuwe gegevens
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // De breedte van de neerslagreeks is het aantal dagen in de reeks
                        ActieveCanvas.Width = TotaalUren / 24;
                        // The canvas is one pixel wide per day of data. CanvasBreedte is set here
                        // as well, so the bars use the same width instead of the earlier
                        // ActualWidth.
                        CanvasBreedte = TotaalUren / 24;
                    }));

                    int Voortgang = -1;
                    int Index = 0;
                    int Totaal = NeerslagReeksGebeurtenissen.Count;
                    foreach (NeerslagGebeurtenis NeerslagGebeurtenis in NeerslagReeksGebeurtenissen)
                    {
                        // Update het voortgangsbalkje elke 1%
                        if ((int)Math.Floor(((double)Index / Totaal) * 100) > Voortgang)
                        {
                            Voortgang = (int)Math.Round(((double)Index / Totaal) * 100);
                            ReeksVoortgangsDialoog.SetProgress((double)Index / Totaal);
                        }

                        /* Bereken relatieve breedte en hoogte van de staven.
                         * Verschuif de staven naar rechts om de relatieve breedte/locatie in de neerslagreeks weer te geven.
                         * Voeg de staven toe aan het Canvas.
                         */
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // Bar height is scaled so the largest event fills the height above the
                            // bottom 25 pixels, which are kept free for the year labels.
                            double Hoogte = (NeerslagGebeurtenis.Neerslag / MaximumAs) * (CanvasHoogte - 25);
                            double Breedte = (NeerslagGebeurtenis.BrutoDuur / TotaalStappen) * CanvasBreedte;
                            // Left position and width share one scale, steps divided by total
                            // steps times the canvas width, so bars sit in proportion on the time
                            // axis.
                            double Links = (NeerslagGebeurtenis.TijdStap / TotaalStappen) * CanvasBreedte;

                            Rectangle NeerslagRechthoek = new Rectangle()
                            {
                                ToolTip = NeerslagGebeurtenis.Datum + ": " + NeerslagGebeurtenis.Neerslag + " mm in " + (NeerslagGebeurtenis.BrutoDuur / TijdFactor) + " uur" ,
                                Height = Hoogte,
                                Width = Breedte,
                                MinWidth = 1,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092")
                            };
                            Canvas.SetBottom(NeerslagRechthoek, 25);
                            Canvas.SetLeft(NeerslagRechthoek, Links);

                            ActieveCanvas.Children.Add(NeerslagRechthoek);
                        }));

                        Index++;
                    }

                    // Maak de labels van de jaarassen
                    for (int Jaar = StartDatum.Year; Jaar <= EindAsDatum.Year; Jaar++)
                    {
                        /* Bereken relatieve breedte van de labels.
                         * Verschuif de labels naar rechts om de relatieve breedte/locatie in de neerslagreeks weer te geven.
                         * Voeg de labels toe aan het Canvas.
                         */
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // Each year gets an equal share of the axis, and leap years or a
                            // partial first year are not taken into account. The label position is
                            // an approximation of the real position of 1 January.
                            double Links = (((double)Jaar - StartDatum.Year) / ((EindAsDatum.Year - StartDatum.Year) + 1)) * CanvasBreedte * AsFactor;
                            Label Label = new Label()
                            {
                                Content = Jaar,
                                Height = 25,
                                Padding = new Thickness(0, 5, 5, 5),
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Bottom
                            };
                            Canvas.SetBottom(Label, 0);
                            Canvas.SetLeft(Label, Links);
                            TextOptions.SetTextRenderingMode(Label, TextRenderingMode.Aliased);
                            TextOptions.SetTextFormattingMode(Label, TextFormattingMode.Display);
                            ActieveCanvas.Children.Add(Label);
                        }));
                    }
                }
            }
        }
        
        /// <summary>
        /// Deze functie zorgt ervoor dat deze tab horizontaal te scrollen is
        /// </summary>
        private void NeerslagReeksScroll(object sender, MouseWheelEventArgs e)
        {
            var ScrollView = (ScrollViewer)sender;
            // Mouse wheel input is turned into horizontal scrolling because vertical scrolling is
            // switched off in the XAML.
            if (e.Delta > 0) ScrollView.LineLeft();
            else ScrollView.LineRight();
        }

        /// <summary>
        /// Deze functie slaat een Canvas op als PNG-afbeelding
        /// </summary>
        private void CanvasOpslaan(Canvas Canvas, string Pad)
        {
            int width = (int)Canvas.ActualWidth;
            int height = (int)Canvas.ActualHeight;

            // Rendering uses the current ActualWidth and ActualHeight at 96 dpi. A canvas that has
            // not been laid out yet has a size of 0, and the bitmap cannot be created.
            RenderTargetBitmap rt = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            Canvas.Measure(new Size(width, height));
            Canvas.Arrange(new Rect(new Size(width, height)));
            rt.Render(Canvas);

            PngBitmapEncoder png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(rt));
            using (Stream stm = File.Create(Pad))
            {
                png.Save(stm);
            }
        }

        /// <summary>
        /// Deze functie leest een neerslagreeks in en zet deze om in een array van neerslaggebeurtenissen
        /// </summary>
        private void NeerslagReeksInlezen()
        {
            if (NeerslagReeks != null)
            {
                int[] DagenPerMaand = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 }; // Aantal dagen per maand

                // Bepaal aan de hand van de extensie welke tijdstapgrootte de te laden reeks heeft
                int TijdStap = 0;
                string Datum = string.Empty;

                if (Path.GetExtension(NeerslagReeks.Pad).Equals(".r15", StringComparison.OrdinalIgnoreCase))
                {
                    TijdStap = 15; // 15 minuten tijdstap
                }
                else if (Path.GetExtension(NeerslagReeks.Pad).Equals(".r05", StringComparison.OrdinalIgnoreCase))
                {
                    TijdStap = 05; // 5 minuten tijdstap
                }
                else if (Path.GetExtension(NeerslagReeks.Pad).Equals(".r10", StringComparison.OrdinalIgnoreCase))
                {
                    TijdStap = 10; // 10 minuten stap
                }
                else if (Path.GetExtension(NeerslagReeks.Pad).Equals(".r60", StringComparison.OrdinalIgnoreCase))
                {
                    TijdStap = 60; // klokuren
                }

                int TotaalAantalTijdStappen = 0; // De totale lengte van de reeks tot nu toe in tijdstappen (5/10/15 minuten of klokuren)
                int AantalNulStappen = 0; // Het aantal opeenvolgende nulstappen sinds de laatste neerslag in de gebeurtenis
                int TijdStappenInGebeurtenis = 0; // Het brute aantal stappen van de gebeurtenis, inclusief nulstappen

                int NatteStappenInGebeurtenis = 0; // Het aantal stappen met neerslag in een regenvalgebeurtenis (netto duur)
                int StartTijdStapGebeurtenis = 0; // De tijdstap in de reeks waarop de huidige regenvalgebeurtenis begint
                bool GebeurtenisActief = false; // Bool om bij te houden of de huidige inleesactie zich in een regenval gebeurtenis bevindt

                int StappenSindsBeginDag = 0; // Aantal tijdstappen sinds het begin van de huidige dag
                double Optellen = 0; // Totale gebeurtenisoptelling (som van de neerslag in de gebeurtenis)
                double OptellenDelen = 0; // Totale gebeurtenisoptelling gedeeld door de neerslagfactor
                string DatumJaarMaandDag = string.Empty; // String met jaar/maand/dag van de gebeurtenissen datum

                using (StreamReader SR = new StreamReader(NeerslagReeks.Pad))
                {
                    // The first line is skipped without being read; the values start on the second
                    // line.
                    string Eerste = SR.ReadLine(); // Eerste rij van het neerslagreeks-bestand, deze mogen we overslaan
                    string Overig = SR.ReadToEnd(); // Alle rijen/getallen/regels daarna

                    // Lees het bestand waarde voor waarde in
                    char[] Delimiters = new char[] { ' ', '\r', '\n' }; // Er zijn sommige bestanden met regels die langer zijn dan 3000 karakters, deze worden netjes ingelezen als ze via een spatie worden opgedeeld
                    // All values in the rest of the file are split on spaces and line breaks, so a
                    // value at the end of one line and the first value on the next stay separate
                    // tokens.
                    string[] Waarden = Overig.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries);

                    int Jaar = NeerslagReeks.StartDatum.Year;
                    int Maand = NeerslagReeks.StartDatum.Month;
                    int Dag = NeerslagReeks.StartDatum.Day;

                    // Only the four extensions .r05, .r10, .r15 and .r60 set TijdStap. Any other
                    // extension leaves it at 0, and this division then throws
                    // DivideByZeroException on the worker thread.
                    int DelingsFactor = 60 / TijdStap; // Aantal tijdstappen per uur, bijv. 4 voor 15 minuten en 1 voor klokuren
                    // Zero times anything is zero, so every zero step or run of zeros inside an
                    // event ends it at once; this makes each event exactly one unbroken run of
                    // positive values.
                    int NulStappenDetectie = 0 * DelingsFactor; // Vanaf hoeveel nulstappen een regenvalgebeurtenis eindigt

                    int Teller = 0;

                    foreach (string Regel in Waarden)
                    {
                        // This runs on the BackgroundWorker thread and calls the dialog controller
                        // directly, without going through ReportProgress.
                        ReeksVoortgangsDialoog.SetProgress((double)Teller / Waarden.Length);
                        // If a value cannot be parsed, Waarde stays 0 and the step counts as a dry
                        // step of zero length. It adds no time and, because the threshold is zero,
                        // it closes any open event.
                        double.TryParse(Regel, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);

                        // Als de waarde groter dan 0 is oftewel er is sprake van een regenval gebeurtenis
                        if (Waarde > 0)
                        {
                            // Pak de eerste datum van de gebeurtenis
                            if (!GebeurtenisActief)
                            {
                                DatumJaarMaandDag = Jaar.ToString() + Maand.ToString("D2") + Dag.ToString("D2");
                                // TijdStap stores the event start as a step offset from the first
                                // step of the series; the drawing code turns this into a left
                                // position on the canvas.
                                StartTijdStapGebeurtenis = TotaalAantalTijdStappen;
                            }

                            GebeurtenisActief = true;

                            AantalNulStappen = 0; // Aantal opeenvolgende stappen met 0 neerslag
                            Optellen += Waarde; // Neerslag van de gebeurtenis optellen
                            NatteStappenInGebeurtenis++;
                            TijdStappenInGebeurtenis++;
                            TotaalAantalTijdStappen++; // Totaal aantal 'stappen' van de reeks
                            StappenSindsBeginDag++; // Tel de stappen van de dag op, om de juiste regenval-gebeurtenisdatum te bepalen
                            
                            // Als een hele dag aan tijdstappen is verstreken, ga naar de volgende dag
                            if (StappenSindsBeginDag.Equals(24*DelingsFactor))
                            {
                                StappenSindsBeginDag = 0;
                                Dag++;
                                
                                // Controleer of de maand voorbij is; februari heeft in schrikkeljaren 29 dagen
                                if (Maand.Equals(2) && Jaar % 4 == 0)
                                {
                                    // Index Maand - 1 maps month 1..12 onto the 0 based table; in
                                    // a leap February the limit is raised from 28 to 29.
                                    if (Dag > DagenPerMaand[Maand - 1] + 1)
                                    {
                                        Dag = 1;
                                        Maand++;

                                        if (Maand > 12)
                                        {
                                            Maand = 1;
                                            Jaar++;
                                        }
                                    }
                                }
                                else
                                {
                                    if (Dag > DagenPerMaand[Maand - 1])
                                    {
                                        Dag = 1;
                                        Maand++;

                                        if (Maand > 12)
                                        {
                                            Maand = 1;
                                            Jaar++;
                                        }
                                    }
                                }
                            }
                        }
                        // Maar als de waarde kleiner dan of gelijk aan 0 is oftewel er is sprake van nulregen
                        else
                        {
                            // Bereken ook (als het aan het einde van de dag is) wat de volgende dag is.
                            StappenSindsBeginDag = StappenSindsBeginDag + ((int)(Waarde * -1));
                            
                            // Tel het aantal gebeurtenisloze 5/10/15-minuten stappen op.
                            TotaalAantalTijdStappen = TotaalAantalTijdStappen + ((int)(Waarde * -1));

                            // A dry run can span several days, so whole days are removed in a loop
                            // until less than one day is left. For example 200 steps at 15 minutes
                            // gives 200 - 96 - 96 = 8 and moves the date two days on.
                            while (StappenSindsBeginDag >= 24 * DelingsFactor)
                            {
                                StappenSindsBeginDag -= 24 * DelingsFactor;
                                Dag++;
                            
                                // Controleer of de maand voorbij is; februari heeft in schrikkeljaren 29 dagen
                                if (Maand.Equals(2) && Jaar % 4 == 0)
                                {
                                    if (Dag > DagenPerMaand[Maand - 1] + 1)
                                    {
                                        Dag = 1;
                                        Maand++;

                                        if (Maand > 12)
                                        {
                                            Maand = 1;
                                            Jaar++;
                                        }
                                    }
                                }
                                else
                                {
                                    if (Dag > DagenPerMaand[Maand - 1])
                                    {
                                        Dag = 1;
                                        Maand++;

                                        if (Maand > 12)
                                        {
                                            Maand = 1;
                                            Jaar++;
                                        }
                                    }
                                }
                            }

                            if (GebeurtenisActief)
                            {
                                TijdStappenInGebeurtenis = TijdStappenInGebeurtenis + ((int)(Waarde * -1));
                                AantalNulStappen = AantalNulStappen + ((int)(Waarde * -1));

                                if (AantalNulStappen >= NulStappenDetectie)
                                {
                                    // De afsluitende nulstappen horen niet bij de bruto duur
                                    TijdStappenInGebeurtenis = TijdStappenInGebeurtenis - ((int)(Waarde * -1));
                                    // The event is dated by the day on which its first wet step
                                    // fell, not by the day it ended.
                                    Datum = DatumJaarMaandDag;
                                    // The summed file values are divided by NeerslagFactor to give
                                    // millimetres. A NeerslagFactor of 0 gives infinity or NaN as
                                    // the depth.
                                    OptellenDelen = Optellen / NeerslagReeks.NeerslagFactor;

                                    NeerslagReeksGebeurtenissen.Add(new NeerslagGebeurtenis
                                    {
                                        Neerslag = OptellenDelen,
                                        NettoDuur = NatteStappenInGebeurtenis,
                                        BrutoDuur = TijdStappenInGebeurtenis,
                                        Datum = Datum,
                                        TijdStap = StartTijdStapGebeurtenis
                                    });

                                    GebeurtenisActief = false;
                                    Optellen = 0;
                                    NatteStappenInGebeurtenis = 0;
                                    TijdStappenInGebeurtenis = 0;
                                }
                            }
                        }

                        Teller++;
                    }
                    // Als er geen 0-neerslag regels aan het einde van de file zijn, pakken we de laatste regenval-gebeurtenis toch mee
                    if (GebeurtenisActief)
                    {
                        OptellenDelen = Optellen / NeerslagReeks.NeerslagFactor;

                        NeerslagReeksGebeurtenissen.Add(new NeerslagGebeurtenis
                        {
                            Neerslag = OptellenDelen,
                            NettoDuur = NatteStappenInGebeurtenis,
                            BrutoDuur = TijdStappenInGebeurtenis,
                            Datum = DatumJaarMaandDag,
                            TijdStap = StartTijdStapGebeurtenis
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Deze functie laadt een neerslagreeks in zodra de reekstab opent
        /// </summary>
        private async void NeerslagReeksTabLoaded(object sender, RoutedEventArgs e)
        {
            // Krijg toegang tot alle elementen van het venster
            ViewModel = (ViewModel)DataContext;
            MainWindow = (MainWindow)Window.GetWindow(this);

            // The check only passes for SelectedIndex above 0, so the first set tab never loads a
            // series.
            if (MainWindow.NeerslagReeksenControl.SelectedIndex > 0)
            {
                // Pak de geselecteerde neerslagreekstab
                TabItem SetTab = MainWindow.NeerslagReeksenControl.SelectedItem as TabItem;
                TabItem ReeksTab = (SetTab.Content as TabControl).SelectedItem as TabItem;

                // Pak de bijbehorende neerslagset uit de geladen sets
                NeerslagReeksenSet Set = ViewModel.Static.NeerslagReeksenSets.Where(Parameter => Parameter.Code.Equals(SetTab.Header.ToString().Replace("__", "_"), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                if (Set != null)
                {
                    // Pak de bijbehorende neerslagreeks van de bevestigde neerslagset
                    NeerslagReeks = Set.NeerslagReeksen.Where(Parameter => Parameter.Code.Equals(ReeksTab.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                }
                
                if (NeerslagReeks != null)
                {
                    // Maak een voortgangsbalkje aan
                    ReeksVoortgangsDialoog = await (this.ShowProgressMessage("NEERSLAGREEKS LADEN", "Bezig met laden van de neerslagreeks.", MessageDialogStyle.Affirmative));

                    // Cancellation and progress reporting are switched on, but only progress is
                    // used through ReeksThreadUpdate.
                    ReeksThread = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };

                    ReeksThread.DoWork += NeerslagReeksLaden;
                    ReeksThread.ProgressChanged += ReeksThreadUpdate;
                    ReeksThread.RunWorkerCompleted += ReeksThreadCompleet;
                    ReeksThread.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Deze functie werkt het voortgangsbalkje bij
        /// </summary>
        private void ReeksThreadUpdate(object sender, ProgressChangedEventArgs e)
        {
            ReeksVoortgangsDialoog.SetProgress(e.ProgressPercentage / 100d);
        }

        /// <summary>
        /// Deze functie laadt de neerslagreeks
        /// </summary>
        private void NeerslagReeksLaden(object sender, DoWorkEventArgs e)
        {
            // Reading must finish before drawing, because drawing uses the event list that reading
            // fills. Both run on the worker thread, and each UI change goes through the
            // Dispatcher.
            NeerslagReeksInlezen();
            NeerslagReeksTekenen();
        }

        /// <summary>
        /// Deze functie sluit het voortgangsbalkje zodra de neerslagreeks is geladen
        /// </summary>
        private async void ReeksThreadCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs after the work is done, also when it ended in an exception; that exception
            // is shown to the user here.
            await ReeksVoortgangsDialoog.CloseAsync();
            if (e.Error != null)
            {
                await MainWindow.ShowMessageAsync("NEERSLAGREEKS LADEN", e.Error.Message);
            }
        }

        /// <summary>
        /// Deze functie maakt een dialoogvenster aan met een voortgangsbalkje
        /// </summary>
        public async Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = MainWindow;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await metroWindow.ShowProgressAsync(title, message, false, metroWindow.MetroDialogOptions);
        }
    }
}
