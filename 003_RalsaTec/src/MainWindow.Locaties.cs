using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml;
using Path = System.IO.Path;

namespace RalsaTec
{
    /// <summary>
    /// Test locations: their measuring points, discharges, photo groups, map and systems.
    /// </summary>
    public partial class MainWindow
    {
        #region Inlezen
        /// <summary>
        /// Reads meetpunten/&lt;code&gt;.xml of the location, the file MeetpuntTab.MeetpuntOpslaan
        /// writes. The NAP level of each reading is not stored: it is worked out again from the
        /// sensor in force at its date, as MeetpuntTab does after an import.
        /// </summary>
        private void MeetpuntenInlezen(Project Locatie)
        {
            Locatie.Meetpunten.Clear();
            string Map = Path.Combine(Locatie.Pad, "meetpunten");

            if (Directory.Exists(Map))
            {
                foreach (string Bestand in Directory.GetFiles(Map, "*.xml"))
                {
                    XmlDocument Document = new XmlDocument();
                    Document.Load(Bestand);
                    XmlElement Root = Document.DocumentElement;

                    int.TryParse(Root.GetAttribute("positie"), out int Positie);
                    Meetpunt Meetpunt = new Meetpunt
                    {
                        Code = Path.GetFileNameWithoutExtension(Bestand),
                        DatumGewijzigd = XmlDatum(Root.GetAttribute("datum_gewijzigd")),
                        Positie = Root.HasAttribute("positie") ? Positie : -1,
                        Breedtegraad = Root.GetAttribute("breedtegraad"),
                        Lengtegraad = Root.GetAttribute("lengtegraad"),
                        Omschrijving = Root.GetAttribute("omschrijving")
                    };

                    if (!string.IsNullOrEmpty(Root.GetAttribute("kleur")))
                    {
                        Meetpunt.Kleur = (Color)ColorConverter.ConvertFromString(Root.GetAttribute("kleur"));
                    }

                    foreach (XmlElement Node in Root.SelectNodes("sensoren/sensor"))
                    {
                        bool.TryParse(Node.GetAttribute("luchtdruk"), out bool Luchtdruk);
                        Meetpunt.Sensoren.Add(new Sensor
                        {
                            Code = Node.GetAttribute("code"),
                            Datum = XmlDatum(Node.GetAttribute("datum")),
                            Merk = Node.GetAttribute("merk"),
                            Type = Node.GetAttribute("type"),
                            Serienummer = Node.GetAttribute("serienummer"),
                            ID = Node.GetAttribute("id"),
                            LuchtdrukGecompenseerd = Luchtdruk,
                            SoortelijkGewicht = Node.GetAttribute("soortelijkgewicht"),
                            ReferentieNiveau = Node.GetAttribute("referentieniveau"),
                            InstallatieDiepte = Node.GetAttribute("installatiediepte"),
                            SensorDiepte = Node.GetAttribute("sensordiepte"),
                            HoogteCorrectie = Node.GetAttribute("hoogtecorrectie")
                        });
                    }

                    foreach (XmlElement Node in Root.SelectNodes("segmenten/segment"))
                    {
                        Meetpunt.Segmenten.Add(new Segment
                        {
                            StartDatum = XmlDatum(Node.GetAttribute("datum_start")),
                            EindDatum = XmlDatum(Node.GetAttribute("datum_eind")),
                            Bestand = Node.GetAttribute("bestand")
                        });
                    }

                    foreach (XmlElement Node in Root.SelectNodes("meetwaarden/meetwaarde"))
                    {
                        double.TryParse(Node.GetAttribute("waterstand"), NumberStyles.Any, CultureInfo.InvariantCulture, out double Waterstand);
                        DateTime Datum = XmlDatum(Node.GetAttribute("datum"));
                        Sensor Sensor = Meetpunt.Sensoren.Where(Parameter => Parameter.Datum <= Datum).OrderByDescending(Parameter => Parameter.Datum).FirstOrDefault();

                        Meetpunt.Meetwaarden.Add(new Meetwaarde
                        {
                            Datum = Datum,
                            Waterstand = Waterstand,
                            WaterstandNAP = Sensor == null ? Waterstand : Getal(Sensor.ReferentieNiveau) + Waterstand - (Getal(Sensor.InstallatieDiepte) + Getal(Sensor.SensorDiepte)) + Getal(Sensor.HoogteCorrectie)
                        });
                    }

                    Locatie.Meetpunten.Add(Meetpunt);
                }
            }
        }

        /// <summary>
        /// Every folder under fotos/ of the location is a photo group holding its photos.
        /// </summary>
        private void FotoGroepenInlezen(Project Locatie)
        {
            Locatie.FotoGroepen.Clear();
            string Map = Path.Combine(Locatie.Pad, "fotos");

            if (Directory.Exists(Map))
            {
                foreach (string GroepMap in Directory.GetDirectories(Map))
                {
                    Locatie.FotoGroepen.Add(new FotoGroep { Naam = new DirectoryInfo(GroepMap).Name, Pad = GroepMap, Fotos = Fotos(GroepMap) });
                }
            }
        }

        private static ObservableCollection<string> Fotos(string Map)
        {
            string[] Extensies = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
            return new ObservableCollection<string>(Directory.GetFiles(Map).Where(Bestand => Extensies.Contains(Path.GetExtension(Bestand).ToLower())));
        }

        /// <summary>
        /// Dates in the location's files are written as "yyyy MM dd HH:mm"; what does not parse
        /// gives DateTime.MinValue.
        /// </summary>
        private static DateTime XmlDatum(string Tekst)
        {
            DateTime.TryParseExact(Tekst, "yyyy MM dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime Datum);
            return Datum;
        }

        private static double Getal(string Tekst)
        {
            double.TryParse(Tekst, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
            return Waarde;
        }
        #endregion

        #region Laden
        /// <summary>
        /// Rebuilds the measuring-point tabs of the location, as LozingenLaden does for the
        /// discharges: tab 0 is the overview, tab n + 1 is measuring point n.
        /// </summary>
        private void MeetpuntenLaden(Project Locatie)
        {
            MeetpuntControl.SelectedIndex = 0;

            for (int i = MeetpuntControl.Items.Count - 1; i > 0; i--)
            {
                MeetpuntControl.Items.RemoveAt(i);
            }

            foreach (Meetpunt Meetpunt in Locatie.Meetpunten)
            {
                MeetpuntControl.Items.Add(MeetpuntTabItem(Meetpunt));
            }

            // A new location's chart starts at its first reading.
            MetingSlider.Value = 0;
        }

        /// <summary>
        /// The tab of a measuring point with a tab per sensor after its overview: sensor i stands
        /// at tab i + 1, as MeetpuntTab's NieuweSensor, SelecteerSensor and SensorVerwijderen
        /// count them.
        /// </summary>
        private TabItem MeetpuntTabItem(Meetpunt Meetpunt)
        {
            MeetpuntTab MeetpuntTab = new MeetpuntTab { Meetpunt = Meetpunt };

            foreach (Sensor Sensor in Meetpunt.Sensoren)
            {
                MeetpuntTab.SensorControl.Items.Add(KopTab(new SensorTab { Meetpunt = Meetpunt, Sensor = Sensor }, Sensor));
            }

            return KopTab(MeetpuntTab, Meetpunt);
        }

        /// <summary>
        /// A tab headed by the code of what it shows, in capitals.
        /// </summary>
        private static TabItem KopTab(object Inhoud, object Bron)
        {
            TabItem Tab = new TabItem { Content = Inhoud };
            ControlsHelper.SetHeaderFontSize(Tab, 14);
            Tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Code") { Source = Bron, Converter = new UpperCaseConverter() });
            return Tab;
        }

        private void FotoGroepenLaden(Project Locatie)
        {
            FotoControl.Items.Clear();

            foreach (FotoGroep FotoGroep in Locatie.FotoGroepen)
            {
                FotoControl.Items.Add(FotoGroepTab(FotoGroep));
            }
        }

        /// <summary>
        /// The photos are read into memory (OnLoad), so their files stay free to move or delete.
        /// </summary>
        private TabItem FotoGroepTab(FotoGroep FotoGroep)
        {
            WrapPanel Fotos = new WrapPanel();

            foreach (string Foto in FotoGroep.Fotos)
            {
                BitmapImage Bron = new BitmapImage();
                Bron.BeginInit();
                Bron.UriSource = new Uri(Foto);
                Bron.DecodePixelWidth = 200;
                Bron.CacheOption = BitmapCacheOption.OnLoad;
                Bron.EndInit();
                Fotos.Children.Add(new Image { Source = Bron, Width = 200, Margin = new Thickness(5), ToolTip = Path.GetFileName(Foto) });
            }

            TabItem Tab = new TabItem { Header = FotoGroep.Naam, Content = new ScrollViewer { Content = Fotos } };
            ControlsHelper.SetHeaderFontSize(Tab, 14);
            return Tab;
        }
        #endregion

        #region Kaart
        /// <summary>
        /// Draws the location on a new map: its corners in red, joined by a line, and its measuring
        /// points in their own colour. The map becomes the location's SysteemKaart and is shown on
        /// the tab that is open; a map can stand in one place only, so the other tabs let go of
        /// theirs.
        /// </summary>
        private void SysteemKaartTekenen()
        {
            Project Locatie = ViewModel.Static.Instellingen.LocatieSelectie;

            if (Locatie != null)
            {
                Map Kaart = new Map { CredentialsProvider = new ApplicationIdCredentialsProvider("YOUR_BING_MAPS_KEY"), Mode = new AerialMode(true) };
                Kaart.SetBinding(Map.ZoomLevelProperty, new Binding("Rekentool.LocatieZoom") { Source = Locatie, Mode = BindingMode.TwoWay });
                Kaart.SetBinding(Map.CenterProperty, new Binding("Center") { Source = Locatie, Mode = BindingMode.TwoWay });

                MapLayer Laag = new MapLayer();
                LocationCollection Hoeken = new LocationCollection();

                foreach (Coordinaat Coordinaat in Locatie.Coordinaten.Where(Parameter => !string.IsNullOrWhiteSpace(Parameter.Breedtegraad) && !string.IsNullOrWhiteSpace(Parameter.Lengtegraad)))
                {
                    Location Positie = KaartPositie(Coordinaat.Breedtegraad, Coordinaat.Lengtegraad);
                    Hoeken.Add(Positie);
                    Laag.AddChild(new Rectangle { Fill = Brushes.Red, Width = 16, Height = 16, Margin = new Thickness(-8, -8, 0, 0) }, Positie);
                }

                if (Hoeken.Count > 1)
                {
                    Kaart.Children.Add(new MapPolyline { Stroke = Brushes.Red, StrokeThickness = 5, Locations = Hoeken });
                }

                foreach (Meetpunt Meetpunt in Locatie.Meetpunten.Where(Parameter => !string.IsNullOrWhiteSpace(Parameter.Breedtegraad) && !string.IsNullOrWhiteSpace(Parameter.Lengtegraad)))
                {
                    Rectangle Punt = new Rectangle { Fill = Brushes.White, StrokeThickness = 5, Width = 16, Height = 16, Margin = new Thickness(-8, -8, 0, 0), ToolTip = Meetpunt.Code + " (" + Meetpunt.Omschrijving + ")" };
                    Punt.SetBinding(Shape.StrokeProperty, new Binding("Kleur") { Source = Meetpunt, Converter = new ColorBrushConverter() });
                    Laag.AddChild(Punt, KaartPositie(Meetpunt.Breedtegraad, Meetpunt.Lengtegraad));
                }

                Kaart.Children.Add(Laag);
                Locatie.SysteemKaart = Kaart;

                OverzichtSysteemKaartContent.Content = null;
                MeetpuntKaartContent.Content = null;
                SysteemKaartContent.Content = null;

                if (LocatieControl.SelectedItem == ProefOverzicht)
                {
                    OverzichtSysteemKaartContent.Content = Kaart;
                }
                else if (LocatieControl.SelectedItem == Metingen)
                {
                    MeetpuntKaartContent.Content = Kaart;
                }
                else if (LocatieControl.SelectedItem == ProefLocatie)
                {
                    SysteemKaartContent.Content = Kaart;
                }
            }
        }

        /// <summary>
        /// A coordinate within the range of degrees is taken as degrees; otherwise it is an RD
        /// coordinate (x, y in metres) and is converted as LocatieLaden does.
        /// </summary>
        private static Location KaartPositie(string Breedtegraad, string Lengtegraad)
        {
            double X = Getal(Breedtegraad);
            double Y = Getal(Lengtegraad);
            double Dx = (X - 155000) * Math.Pow(10, -5);
            double Dy = (Y - 463000) * Math.Pow(10, -5);
            double DLatTimes = 3235.65389 * Dy + -32.58297 * Math.Pow(Dx, 2) + -0.2475 * Math.Pow(Dy, 2) + -0.84978 * Math.Pow(Dx, 2) * Dy + -0.0655 * Math.Pow(Dy, 3) + -0.01709 * Math.Pow(Dx, 2) * Math.Pow(Dy, 2) + -0.00738 * Dx + 0.0053 * Math.Pow(Dx, 4) + -0.00039 * Math.Pow(Dx, 2) * Math.Pow(Dy, 3) + 0.00033 * Math.Pow(Dx, 4) * Dy + -0.00012 * Dx * Dy;
            double DLongTimes = 5260.52916 * Dx + 105.94684 * Dx * Dy + 2.45656 * Dx * Math.Pow(Dy, 2) + -0.81885 * Math.Pow(Dx, 3) + 0.05594 * Dx * Math.Pow(Dy, 3) + -0.05607 * Math.Pow(Dx, 3) * Dy + 0.01199 * Dy + -0.00256 * Math.Pow(Dx, 3) * Math.Pow(Dy, 2) + 0.00128 * Dx * Math.Pow(Dy, 4) + 0.00022 * Math.Pow(Dy, 2) + -0.00022 * Math.Pow(Dx, 2) + 0.00026 * Math.Pow(Dx, 5);
            double Grens = Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI;

            return new Location
            {
                Latitude = X >= -Grens && X <= Grens ? X : 52.15517 + (DLatTimes / 3600),
                Longitude = Y >= -180 && Y <= 180 ? Y : 5.387206 + (DLongTimes / 3600)
            };
        }

        /// <summary>
        /// Selections inside the location tabs bubble up to here too; only a change of tab moves
        /// the map to the tab that is shown.
        /// </summary>
        private void LocatieControlChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source == LocatieControl && ViewModel.Static.Instellingen.LocatieSelectie != null && SysteemKaartContent.Visibility == Visibility.Visible)
            {
                SysteemKaartTekenen();
            }
        }

        private void LocatieLogboekOpslaan(object sender, RoutedEventArgs e)
        {
            Project Locatie = ViewModel.Static.Instellingen.LocatieSelectie;

            if (Locatie != null)
            {
                Locatie.Logboek = ((TextBox)sender).Text;
                File.WriteAllText(Path.Combine(Locatie.Pad, "logboek.txt"), Locatie.Logboek);
            }
        }
        #endregion

        #region Lozingen
        /// <summary>
        /// Draws the discharge of the open discharge tab or, on the overview, the one selected in
        /// the table, with the drawing of its LozingTab.
        /// </summary>
        private void DebietGrafiekTekenen(object sender, EventArgs e)
        {
            Lozing Lozing = ((LozingControl.SelectedItem as TabItem)?.Content as LozingTab)?.Lozing ?? LozingenTabel.SelectedItem as Lozing;
            LozingTab Tab = LozingControl.Items.OfType<TabItem>().Select(Item => Item.Content).OfType<LozingTab>().FirstOrDefault(Item => Item.Lozing != null && Item.Lozing == Lozing);

            if (Tab != null)
            {
                Tab.DebietGrafiekTekenen(sender, e);
            }
            else
            {
                ((Canvas)sender).Children.Clear();
            }
        }

        private void SelecteerLozingTabel(object sender, SelectionChangedEventArgs e)
        {
            DebietGrafiekTekenen(DebietCanvas, e);
        }

        private TabItem TabVan(TabControl Tabs, object Onderdeel)
        {
            return Tabs.Items.OfType<TabItem>().FirstOrDefault(Tab => Equals(Onderdeel, (Tab.Content as LozingTab)?.Lozing) || Equals(Onderdeel, (Tab.Content as MeetpuntTab)?.Meetpunt));
        }

        private void LozingWijzigen(object sender, RoutedEventArgs e)
        {
            if (LozingenTabel.SelectedItem is Lozing Lozing)
            {
                LozingControl.SelectedItem = TabVan(LozingControl, Lozing);
            }
            else
            {
                ShowMessage("LOZING WIJZIGEN", "Kies een lozing.").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Removes the discharge selected in the table with its file and tab.
        /// </summary>
        private async void LozingVerwijderen(object sender, RoutedEventArgs e)
        {
            Project Locatie = ViewModel.Static.Instellingen.LocatieSelectie;

            if (LozingenTabel.SelectedItem is Lozing Lozing && Locatie != null)
            {
                if (await ShowMessage("LOZING VERWIJDEREN", "Wilt u lozing '" + Lozing.Code.ToUpper() + "' verwijderen?", MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                {
                    string Bestand = Path.Combine(Locatie.Pad, "lozingen", Lozing.Code.ToLower() + ".xml");

                    if (File.Exists(Bestand))
                    {
                        File.Delete(Bestand);
                    }

                    Lozing.IsVerwijderd = true;
                    LozingControl.SelectedIndex = 0;
                    LozingControl.Items.Remove(TabVan(LozingControl, Lozing));
                    Locatie.Lozingen.Remove(Lozing);

                    DebietGrafiekTekenen(DebietCanvas, e);
                    MeetwaardenGrafiekTekenen(MeetwaardenCanvas, e);
                    MeetwaardenGrafiekMaskerTekenen(MeetwaardenCanvas);
                }
            }
            else
            {
                await ShowMessage("LOZING VERWIJDEREN", "Kies een lozing.");
            }
        }
        #endregion

        #region Meetpunten
        /// <summary>
        /// Adds a measuring point and opens its tab; like a new discharge, it is written once it
        /// is edited in its tab.
        /// </summary>
        private void NieuwMeetpunt(object sender, RoutedEventArgs e)
        {
            Project Locatie = ViewModel.Static.Instellingen.LocatieSelectie;

            DialogManager.ShowInputAsync(this, "NIEUW MEETPUNT", "Geef een meetpuntcode op (maximaal 5 karakters).").ContinueWith(Parameter =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (Parameter.Result == null || Locatie == null)
                    {
                        return;
                    }

                    if (Locatie.Meetpunten.Where(SubParameter => SubParameter.Code.Equals(Parameter.Result, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() != null)
                    {
                        ShowMessage("NIEUW MEETPUNT", "Meetpuntcode '" + Parameter.Result.ToLower() + "' bestaat al.").ConfigureAwait(false);
                    }
                    else if (Parameter.Result.Length > 5 || Parameter.Result.Trim().Length == 0 || Parameter.Result.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        ShowMessage("NIEUW MEETPUNT", "Ongeldige meetpuntcode (maximaal 5 karakters).").ConfigureAwait(false);
                    }
                    else
                    {
                        Meetpunt Meetpunt = new Meetpunt { Code = Parameter.Result.ToLower() };
                        Locatie.Meetpunten.Add(Meetpunt);

                        TabItem Tab = MeetpuntTabItem(Meetpunt);
                        MeetpuntControl.Items.Add(Tab);
                        MeetpuntControl.SelectedItem = Tab;
                    }
                }));
            });
        }

        private void MeetpuntWijzigen(object sender, RoutedEventArgs e)
        {
            if (MeetpuntenTabel.SelectedItem is Meetpunt Meetpunt)
            {
                MeetpuntControl.SelectedItem = TabVan(MeetpuntControl, Meetpunt);
            }
            else
            {
                ShowMessage("MEETPUNT WIJZIGEN", "Kies een meetpunt.").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Removes the measuring point selected in the table: its file, the folder with its
        /// imported files, its tab, and its place on the chart and the map.
        /// </summary>
        private async void MeetpuntVerwijderen(object sender, RoutedEventArgs e)
        {
            Project Locatie = ViewModel.Static.Instellingen.LocatieSelectie;

            if (MeetpuntenTabel.SelectedItem is Meetpunt Meetpunt && Locatie != null)
            {
                if (await ShowMessage("MEETPUNT VERWIJDEREN", "Wilt u meetpunt '" + Meetpunt.Code.ToUpper() + "' (inc. meetwaarden) verwijderen?", MessageDialogStyle.AffirmativeAndNegative) == MessageDialogResult.Affirmative)
                {
                    string Bestand = Path.Combine(Locatie.Pad, "meetpunten", Meetpunt.Code.ToLower() + ".xml");
                    string Map = Path.Combine(Locatie.Pad, "meetpunten", Meetpunt.Code);

                    // The folder with the imported files goes first, so a locked file stops the
                    // removal before the measuring point's own file is deleted.
                    try
                    {
                        if (Directory.Exists(Map))
                        {
                            Directory.Delete(Map, true);
                        }
                    }
                    catch (IOException)
                    {
                        await ShowMessage("MEETPUNT VERWIJDEREN", "Sluit alle bestanden en mappen.");
                        return;
                    }

                    if (File.Exists(Bestand))
                    {
                        File.Delete(Bestand);
                    }

                    MeetpuntControl.SelectedIndex = 0;
                    MeetpuntControl.Items.Remove(TabVan(MeetpuntControl, Meetpunt));
                    Locatie.Meetpunten.Remove(Meetpunt);

                    MeetwaardenGrafiekTekenen(MeetwaardenCanvas, e);
                    MeetwaardenGrafiekMaskerTekenen(MeetwaardenCanvas);

                    if (SysteemKaartContent.Visibility == Visibility.Visible)
                    {
                        SysteemKaartTekenen();
                    }
                }
            }
            else
            {
                await ShowMessage("MEETPUNT VERWIJDEREN", "Kies een meetpunt.");
            }
        }
        #endregion

        #region Meetwaardengrafiek
        /// <summary>
        /// One pixel of the values chart is one minute. The date slider picks a minute on the chart
        /// (MetingDatum) and scrolls it into view; scrolling, which comes back here, only redraws
        /// the mask.
        /// </summary>
        private void MetingDatumAanpassen(object sender, RoutedEventArgs e)
        {
            MetingSlider.Maximum = MeetwaardenCanvas.ActualWidth;

            if (sender == MetingSlider)
            {
                MetingDatum = (int)MetingSlider.Value;
                MeetwaardenScrollViewer.ScrollToHorizontalOffset(MetingDatum - (MeetwaardenScrollViewer.ViewportWidth / 2));
            }

            MeetwaardenGrafiekMaskerTekenen(MeetwaardenCanvas);
        }

        /// <summary>
        /// Lays a light veil over the chart from the chosen minute (MetingDatum) to its end, as the
        /// result graphs do from the chosen moment. It lets the mouse through, so the tooltips of
        /// the lines below keep working.
        /// </summary>
        public void MeetwaardenGrafiekMaskerTekenen(Canvas Grafiekvlak)
        {
            Rectangle Masker = Grafiekvlak.Children.OfType<Rectangle>().FirstOrDefault(Element => "masker".Equals(Element.Tag));

            if (Masker != null)
            {
                Grafiekvlak.Children.Remove(Masker);
            }

            if (MetingDatum > 0 && MetingDatum < Grafiekvlak.ActualWidth && Grafiekvlak.ActualHeight > 0)
            {
                Masker = new Rectangle
                {
                    Tag = "masker",
                    Width = Grafiekvlak.ActualWidth - MetingDatum,
                    Height = Grafiekvlak.ActualHeight,
                    Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#C8FFFFFF"),
                    IsHitTestVisible = false
                };
                Canvas.SetLeft(Masker, MetingDatum);
                Canvas.SetTop(Masker, 0);
                Panel.SetZIndex(Masker, 98);
                Grafiekvlak.Children.Add(Masker);
            }
        }

        /// <summary>
        /// Sets the tooltip of the chart's lines to the minute under the mouse and the NAP level
        /// of each shown measuring point at that minute. The minute follows from the date line to
        /// the left of the mouse.
        /// </summary>
        private void MeetwaardenHoverPoint(object sender, MouseEventArgs e)
        {
            double X = e.GetPosition((Canvas)sender).X;
            DatumLijn Lijn = ViewModel.Static.MeetwaardenGrafiek.DatumLijnen.Where(Parameter => Parameter.Positie <= X).LastOrDefault();
            Project Locatie = ViewModel.Static.Instellingen.LocatieSelectie;

            if (Lijn != null && Locatie != null)
            {
                DateTime Datum = Lijn.Datum.AddMinutes(Math.Floor(X - Lijn.Positie));
                StackPanel Tooltip = new StackPanel { Orientation = Orientation.Vertical };
                Tooltip.Children.Add(new TextBlock { FontWeight = FontWeights.SemiBold, Text = Datum.ToString("yyyy MM dd HH:mm") });

                foreach (Meetpunt Meetpunt in Locatie.Meetpunten.Where(Parameter => Parameter.Zichtbaar))
                {
                    Meetwaarde Meetwaarde = Meetpunt.Meetwaarden.FirstOrDefault(Parameter => Parameter.Datum.Equals(Datum));

                    if (Meetwaarde != null)
                    {
                        Tooltip.Children.Add(new TextBlock { Text = Meetpunt.Code + ": " + Math.Round(Meetwaarde.WaterstandNAP, 3, MidpointRounding.AwayFromZero) + " m NAP" });
                    }
                }

                MeetwaardeTooltip = Tooltip;
            }
        }
        #endregion

        #region Fotogroepen
        /// <summary>
        /// Asks for a group name and photos, and copies the photos into fotos/&lt;naam&gt; of the
        /// location.
        /// </summary>
        private void NieuweFotoGroep(object sender, RoutedEventArgs e)
        {
            Project Locatie = ViewModel.Static.Instellingen.LocatieSelectie;

            if (Locatie == null)
            {
                ShowMessage("NIEUWE FOTOGROEP", "Kies een locatie.").ConfigureAwait(false);
                return;
            }

            DialogManager.ShowInputAsync(this, "NIEUWE FOTOGROEP", "Geef een naam op voor de fotogroep.").ContinueWith(Parameter =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (string.IsNullOrWhiteSpace(Parameter.Result))
                    {
                        return;
                    }

                    if (Parameter.Result.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        ShowMessage("NIEUWE FOTOGROEP", "Ongeldige naam.").ConfigureAwait(false);
                        return;
                    }

                    string Map = Path.Combine(Locatie.Pad, "fotos", Parameter.Result);

                    if (Directory.Exists(Map))
                    {
                        ShowMessage("NIEUWE FOTOGROEP", "Fotogroep '" + Parameter.Result + "' bestaat al.").ConfigureAwait(false);
                        return;
                    }

                    OpenFileDialog Bestandsdialoog = new OpenFileDialog { Multiselect = true, Filter = "Foto's (*.jpg, *.jpeg, *.png, *.bmp, *.gif)|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };

                    if (Bestandsdialoog.ShowDialog() == true)
                    {
                        Directory.CreateDirectory(Map);

                        foreach (string Foto in Bestandsdialoog.FileNames)
                        {
                            File.Copy(Foto, Path.Combine(Map, Path.GetFileName(Foto)), true);
                        }

                        FotoGroep FotoGroep = new FotoGroep { Naam = Parameter.Result, Pad = Map, Fotos = Fotos(Map) };
                        Locatie.FotoGroepen.Add(FotoGroep);

                        TabItem Tab = FotoGroepTab(FotoGroep);
                        FotoControl.Items.Add(Tab);
                        FotoControl.SelectedItem = Tab;
                    }
                }));
            });
        }
        #endregion

        #region Systemen
        private void SysteemSelecteren(object sender, SelectedCellsChangedEventArgs e)
        {
            ViewModel.Static.Instellingen.SysteemSelectie = SysteemTabel.SelectedItem != null;
        }

        /// <summary>
        /// Runs every system of the selected location, or of all locations of the selected group,
        /// through the same worker as the simulations of a project (SimulatiesRekenen, which takes
        /// the tree the selection is read from).
        /// </summary>
        private async void SystemenUitvoeren(object sender, RoutedEventArgs e)
        {
            if (ProevenBoom.SelectedItem is TreeViewItem)
            {
                SimulatieOverride = true;
                VoortgangsDialoog = await ShowProgressMessage("SIMULATIES UITVOEREN", "Bezig met het simuleren.");

                BackgroundWorker RekenThread = new BackgroundWorker { WorkerReportsProgress = true };
                RekenThread.DoWork += SimulatiesRekenen;
                RekenThread.ProgressChanged += SystemenRekenenUpdate;
                RekenThread.RunWorkerCompleted += SystemenRekenenCompleet;
                RekenThread.RunWorkerAsync(ProevenBoom);
            }
            else
            {
                await ShowMessage("SIMULATIES UITVOEREN", "Kies een locatie(groep).");
            }
        }
        #endregion
    }
}
