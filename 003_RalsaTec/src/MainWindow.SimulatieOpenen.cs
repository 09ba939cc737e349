using MahApps.Metro.Controls;
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Builds the input of the active tool's system parts once the facilities of the file are
        /// known: a facility for each facility part of a single-facility tool, each facility's
        /// parameters from its part's start values and its data row, the surfaces, the fountain,
        /// exposure, contamination and substance lists, and per part a tab with its input fields.
        /// SimulatieLezen then puts the stored values into these parameters.
        /// </summary>
        private void SysteemOnderdelenLaden()
        {
            Rekentool Rekentool = ViewModel.Static.Instellingen.ActieveRekentool;

            if (Rekentool.SysteemOnderdelen == null)
            {
                return;
            }

            foreach (SysteemOnderdeel Onderdeel in Rekentool.SysteemOnderdelen)
            {
                // A multi-facility tool reads its facilities from gegevens.xml; any other tool has
                // one facility per facility part, named after the part, unless SimulatieLezen
                // already gave that part its default facility.
                if (Onderdeel.Voorziening && !Rekentool.MultiVoorziening && !ViewModel.Input.Voorzieningen.Any(Parameter => Parameter.Onderdeel == Onderdeel))
                {
                    ViewModel.Input.Voorzieningen.Add(new Voorziening { Omschrijving = Onderdeel.Omschrijving, Groep = null, Onderdeel = Onderdeel });
                }

                if (Onderdeel.Oppervlak)
                {
                    ViewModel.Input.Oppervlakken.Add(new Oppervlak { Omschrijving = Onderdeel.Omschrijving, Snelkeuze = Onderdeel.Snelkeuze, Voorziening = -1, Parameters = OnderdeelParameters(Onderdeel) });
                }

                if (Onderdeel.Fontein)
                {
                    ViewModel.Input.FonteinParameters = OnderdeelParameters(Onderdeel);
                }

                foreach (SysteemOnderdeelParameter Parameter in Onderdeel.SysteemOnderdeelParameters ?? new ObservableCollection<SysteemOnderdeelParameter>())
                {
                    if (Onderdeel.Blootstelling)
                    {
                        ViewModel.Input.Blootstellingen.Add(new Blootstelling { Code = Parameter.Code, Omschrijving = Parameter.Omschrijving, Actief = Parameter.Actief, Afstand = Parameter.BeginWaarde, Aantal = string.Empty, AfstandVariabel = Parameter.AfstandVariabel, Percentages = Parameter.Percentages, Limiet = Parameter.Limiet });
                    }

                    if (Onderdeel.Verontreiniging)
                    {
                        ViewModel.Input.Verontreinigingen.Add(new Verontreiniging { Code = Parameter.Code, Omschrijving = Parameter.Omschrijving, Aantal = Parameter.BeginWaarde });
                    }
                }

                foreach (Stof Stof in Onderdeel.Stoffen.Where(Parameter => !ViewModel.Input.Stoffen.Contains(Parameter)))
                {
                    ViewModel.Input.Stoffen.Add(Stof);
                }
            }

            // Facilities and their data rows are parallel lists; rows are added for the
            // facilities that have none yet. A facility that takes surfaces gets one standard
            // surface per run-off type, linked by its index.
            for (int Index = ViewModel.Input.VoorzieningGegevens.Count; Index < ViewModel.Input.Voorzieningen.Count; Index++)
            {
                Voorziening Voorziening = ViewModel.Input.Voorzieningen[Index];

                if (Voorziening.Parameters.Count.Equals(0))
                {
                    Voorziening.Parameters = OnderdeelParameters(Voorziening.Onderdeel);
                }

                GegevensCollectie Gegevens = new GegevensCollectie();
                Gegevens.Gegevens.Add(new ResultaatParameter { Naam = "omschrijving", String = Voorziening.Omschrijving });
                Gegevens.Gegevens.Add(new ResultaatParameter { Naam = "afkoppelpercentage", Double = Voorziening.AfkoppelPercentage });

                foreach (ResultaatParameter Kolom in ViewModel.Input.GegevensVoorziening)
                {
                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Kolom.Naam)).FirstOrDefault()?.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
                    Gegevens.Gegevens.Add(new ResultaatParameter { Naam = Kolom.Naam, Double = Waarde });
                }

                ViewModel.Input.VoorzieningGegevens.Add(Gegevens);

                if (Voorziening.Onderdeel.OppervlakkenMogelijk)
                {
                    foreach (Inloop Inloop in ViewModel.Static.InloopStandaard)
                    {
                        ViewModel.Input.Oppervlakken.Add(new Oppervlak
                        {
                            Omschrijving = Inloop.Omschrijving,
                            Inloop = true,
                            Voorziening = Index,
                            Parameters = new ObservableCollection<Parameter> { new Parameter { Naam = "afv_opp" }, new Parameter { Naam = "ref_opp" } }
                        });
                    }
                }
            }

            SysteemOnderdelenSchermen(Rekentool);
        }

        /// <summary>
        /// One tab per visible part in OnderdeelControl, which selects the input page, and on that
        /// page (OverzichtGrid, below the location panel in row 0) a row per visible parameter of
        /// the part's facility or fountain: its name, and a switch for a yes/no value or else a
        /// text field. Edits go to SimulatieWijziging, and SysteemOnderdeelFouten checks these
        /// fields, which are therefore direct children of OverzichtGrid.
        /// </summary>
        private void SysteemOnderdelenSchermen(Rekentool Rekentool)
        {
            foreach (TabItem Tab in OnderdeelControl.Children.OfType<TabItem>().ToList())
            {
                OnderdeelControl.Children.Remove(Tab);
            }

            foreach (FrameworkElement Element in OverzichtGrid.Children.OfType<FrameworkElement>().Where(Parameter => Parameter != LocatieLeeg && Parameter != LocatieContent && Parameter != LocatieOffline).ToList())
            {
                OverzichtGrid.Children.Remove(Element);
            }

            OverzichtGrid.RowDefinitions.Clear();
            OverzichtGrid.RowDefinitions.Add(new RowDefinition());
            OnderdeelControl.RowDefinitions.Clear();
            OnderdeelControl.RowDefinitions.Add(new RowDefinition());
            OnderdeelControl.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            OnderdeelControl.ColumnDefinitions.Clear();

            foreach (SysteemOnderdeel Onderdeel in Rekentool.SysteemOnderdelen.Where(Parameter => Parameter.Zichtbaar))
            {
                // The tabs stand side by side in row 1, the row SysteemOnderdeelSelecteren turns
                // into the page index; the panel above spans them.
                TabItem Tab = new TabItem { Header = Onderdeel.Omschrijving };
                OnderdeelControl.ColumnDefinitions.Add(new ColumnDefinition());
                Grid.SetRow(Tab, 1);
                Grid.SetColumn(Tab, OnderdeelControl.ColumnDefinitions.Count - 1);
                Grid.SetColumnSpan(OnderdeelControl.Children[0], OnderdeelControl.ColumnDefinitions.Count);
                Tab.MouseLeftButtonUp += SysteemOnderdeelSelecteren;
                OnderdeelControl.Children.Add(Tab);

                Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel == Onderdeel).FirstOrDefault();
                ObservableCollection<Parameter> Parameters = Onderdeel.Fontein ? ViewModel.Input.FonteinParameters : Voorziening?.Parameters;

                foreach (Parameter Parameter in (Parameters ?? new ObservableCollection<Parameter>()).Where(SubParameter => SubParameter.Zichtbaar))
                {
                    OverzichtGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Label Omschrijving = new Label { Content = Parameter.Omschrijving ?? Parameter.Naam, HorizontalAlignment = HorizontalAlignment.Left };
                    Grid.SetRow(Omschrijving, OverzichtGrid.RowDefinitions.Count - 1);
                    OverzichtGrid.Children.Add(Omschrijving);

                    FrameworkElement Veld;

                    if (Parameter.Bool != null)
                    {
                        ToggleSwitch Schakelaar = new ToggleSwitch { HorizontalAlignment = HorizontalAlignment.Right };
                        Schakelaar.SetBinding(ToggleSwitch.IsCheckedProperty, new Binding("Bool") { Source = Parameter, Mode = BindingMode.TwoWay });
                        Schakelaar.IsCheckedChanged += SimulatieWijziging;
                        Veld = Schakelaar;
                    }
                    else
                    {
                        // Numbers kept as text are checked as numbers; choices and text are not.
                        Binding Binding = new Binding(Parameter.Int != null ? "Int" : Parameter.String != null ? "String" : "Double") { Source = Parameter, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, ValidatesOnExceptions = true };

                        if (Parameter.Int == null && Parameter.String == null)
                        {
                            Binding.ValidationRules.Add(new DoubleValidation());
                        }

                        TextBox Tekstvak = new TextBox { Width = 80, HorizontalAlignment = HorizontalAlignment.Right, IsEnabled = Parameter.Actief };
                        Tekstvak.SetBinding(TextBox.TextProperty, Binding);
                        Tekstvak.TextChanged += SimulatieWijziging;
                        Veld = Tekstvak;
                    }

                    Grid.SetRow(Veld, OverzichtGrid.RowDefinitions.Count - 1);
                    OverzichtGrid.Children.Add(Veld);
                }
            }
        }

        /// <summary>
        /// A part's parameters with its start values, typed the way SimulatieLezen reads them
        /// back: yes/no values as Bool, the destination, shape, position and month choices as Int,
        /// the roof type, the construction type, the numbers and the destination kinds (bst_*) as
        /// text in String, every other value as text in Double.
        /// A parameter's Definition is the part parameter's ParameterCode (else its code), by which
        /// the K-value export finds a well's values; its GUID is the code, by which the part's
        /// Input names it.
        /// </summary>
        private static ObservableCollection<Parameter> OnderdeelParameters(SysteemOnderdeel Onderdeel)
        {
            string[] Keuzes = { "led", "led2", "ovl", "drl", "drl2", "wos", "elm_pos", "fou_aan", "dbt_hgt_led", "dbt_hgt_led2", "dbt_hgt_ovl" };
            ObservableCollection<Parameter> Parameters = new ObservableCollection<Parameter>();

            foreach (SysteemOnderdeelParameter OnderdeelParameter in Onderdeel.SysteemOnderdeelParameters ?? new ObservableCollection<SysteemOnderdeelParameter>())
            {
                Parameter Parameter = new Parameter { Naam = OnderdeelParameter.Code, Omschrijving = OnderdeelParameter.Omschrijving, Zichtbaar = OnderdeelParameter.Zichtbaar, Actief = OnderdeelParameter.Actief, Opslaan = OnderdeelParameter.Opslaan, Optioneel = OnderdeelParameter.Optioneel, Definition = OnderdeelParameter.ParameterCode ?? OnderdeelParameter.Code, GUID = OnderdeelParameter.Code };

                if (bool.TryParse(OnderdeelParameter.BeginWaarde, out bool Bool))
                {
                    Parameter.Bool = Bool;
                }
                else if (Keuzes.Contains(OnderdeelParameter.Code) || OnderdeelParameter.Code.Contains("vrm") || (Onderdeel.Fontein && OnderdeelParameter.Code.Contains("mnd")))
                {
                    int.TryParse(OnderdeelParameter.BeginWaarde, NumberStyles.Any, CultureInfo.InvariantCulture, out int Int);
                    Parameter.Int = Int;
                }
                else if (OnderdeelParameter.Code.Equals("typ_opp") || OnderdeelParameter.Code.Equals("type") || OnderdeelParameter.Code.Contains("num") || OnderdeelParameter.Code.Contains("bst"))
                {
                    Parameter.String = OnderdeelParameter.BeginWaarde;
                }
                else
                {
                    Parameter.Double = OnderdeelParameter.BeginWaarde;
                }

                Parameters.Add(Parameter);
            }

            return Parameters;
        }

        /// <summary>
        /// Sets the overview selection of the active tool's part parameters from
        /// _defaults\&lt;tool code&gt;\overzicht.xml in the projects folder: a parameter is selected when
        /// the file lists it as overzicht/parameter @onderdeel @code. Without the file nothing is
        /// selected.
        /// </summary>
        private void OverzichtSelectieLaden()
        {
            OverzichtSelectieGewijzigd = false;
            XmlDocument Document = new XmlDocument();

            // A tool that works on tests may run without a projects folder.
            if (!string.IsNullOrEmpty(ViewModel.Static.Instellingen.ProjectenDirectory))
            {
                string Pad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults", ViewModel.Static.Instellingen.ActieveRekentool.Code, "overzicht.xml");

                if (File.Exists(Pad))
                {
                    Document.Load(Pad);
                }
            }

            foreach (SysteemOnderdeel Onderdeel in ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen ?? new ObservableCollection<SysteemOnderdeel>())
            {
                foreach (SysteemOnderdeelParameter Parameter in Onderdeel.SysteemOnderdeelParameters ?? new ObservableCollection<SysteemOnderdeelParameter>())
                {
                    Parameter.OverzichtSelectie = Document.SelectNodes("/overzicht/parameter").Cast<XmlNode>().Any(Node => Node.Attributes["onderdeel"]?.Value == Onderdeel.Omschrijving && Node.Attributes["code"]?.Value == Parameter.Code);
                }
            }
        }

        /// <summary>
        /// Shows the simulation's location on the overview page: the offline notice without a
        /// connection, else a map when coordinates are known (the location's system map for tools
        /// that work on tests, a map around the simulation's own point otherwise), else the empty
        /// notice.
        /// </summary>
        private void LocatieUpdaten()
        {
            bool Proeven = ViewModel.Static.Instellingen.ActieveRekentool.Proeven;
            Simulatie Simulatie = ViewModel.Static.Instellingen.ActieveSimulatie;
            bool LocatiesAanwezig = Proeven
                ? (ViewModel.Static.Instellingen.ActieveProject.Coordinaten ?? new ObservableCollection<Coordinaat>()).Any(Parameter => !string.IsNullOrWhiteSpace(Parameter.Breedtegraad) || !string.IsNullOrWhiteSpace(Parameter.Lengtegraad))
                : !string.IsNullOrWhiteSpace(Simulatie.Breedtegraad) && !string.IsNullOrWhiteSpace(Simulatie.Lengtegraad);

            LocatieOffline.Visibility = Online ? Visibility.Collapsed : Visibility.Visible;
            LocatieContent.Visibility = Online && LocatiesAanwezig ? Visibility.Visible : Visibility.Collapsed;
            LocatieLeeg.Visibility = Online && !LocatiesAanwezig ? Visibility.Visible : Visibility.Collapsed;
            BindingOperations.ClearBinding(LocatieContent, ContentControl.ContentProperty);
            LocatieContent.Content = null;

            if (Online && LocatiesAanwezig)
            {
                if (Proeven)
                {
                    LocatieContent.SetBinding(ContentControl.ContentProperty, new Binding("Static.Instellingen.LocatieSelectie.SysteemKaart"));
                }
                else
                {
                    // The centre follows the simulation's "breedtegraad,lengtegraad"; the zoom is
                    // kept per tool.
                    Map Kaart = new Map { CredentialsProvider = new ApplicationIdCredentialsProvider("YOUR_BING_MAPS_KEY") };
                    Kaart.Mode = ViewModel.Static.Instellingen.ActieveRekentool.LocatieMode.Equals(1) ? (MapMode)new AerialMode(true) : new RoadMode();
                    Kaart.SetBinding(MapCore.ZoomLevelProperty, new Binding("Static.Instellingen.ActieveRekentool.LocatieZoom") { Mode = BindingMode.TwoWay });
                    Kaart.SetBinding(MapCore.CenterProperty, new Binding("Static.Instellingen.ActieveSimulatie.LatLng") { Mode = BindingMode.OneWay });
                    LocatieContent.Content = Kaart;
                }
            }
        }

        /// <summary>
        /// Deletes a simulation's results: every file in its folder except the data files and the
        /// log, the four that SimulatieKopieren carries over. The result flags and the simulation
        /// date are cleared in the simulation and in its info.xml, and for the open simulation the
        /// balance tabs close.
        /// </summary>
        private void ResultatenVerwijderen(Simulatie Simulatie)
        {
            if (Simulatie == null || !Directory.Exists(Simulatie.Pad))
            {
                return;
            }

            string[] Gegevens = { "gegevens.xml", "info.xml", "inloop.xml", "logboek.txt" };
            FileInfo[] Bestanden = new DirectoryInfo(Simulatie.Pad).GetFiles().Where(Bestand => !Gegevens.Contains(Bestand.Name)).ToArray();

            // Every edit calls this, so a simulation without results is left alone.
            if (Bestanden.Length.Equals(0) && !Simulatie.Resultaten)
            {
                return;
            }

            foreach (FileInfo Bestand in Bestanden)
            {
                try
                {
                    Bestand.Delete();
                }
                catch (IOException) { }
            }

            Simulatie.Resultaten = false;
            Simulatie.ReeksResultaten = false;
            Simulatie.BuienResultaten = false;
            Simulatie.LozingResultaten = false;
            Simulatie.DatumSimulatie = null;

            string InfoPad = Path.Combine(Simulatie.Pad, "info.xml");

            if (File.Exists(InfoPad))
            {
                XmlDocument Info = new XmlDocument();
                Info.Load(InfoPad);

                foreach (string Naam in new[] { "resultaten", "reeks_resultaten", "buien_resultaten", "lozing_resultaten", "datum_simulatie" })
                {
                    XmlNode Node = Info.SelectSingleNode("//simulatie//" + Naam);

                    if (Node != null)
                    {
                        Node.InnerText = Naam.Equals("datum_simulatie") ? string.Empty : false.ToString();
                    }
                }

                Info.Save(InfoPad);
            }

            if (Simulatie.Equals(ViewModel.Static.Instellingen.ActieveSimulatie))
            {
                Waterbalans.IsEnabled = false;
                Stoffenbalans.IsEnabled = false;
            }
        }
    }
}
