using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MahApps.Metro.Controls;

namespace RalsaTec
{
    public partial class MainWindow
    {
        /// <summary>
        /// The land-use groups of the floor plan (tool type 2), in the order of their data tabs.
        /// </summary>
        public ObservableCollection<VoorzieningGroep> PlattegrondVoorzieningGroepen => ViewModel.Input.VoorzieningGroepen;

        /// <summary>
        /// Adds a land-use group to the floor plan: to VoorzieningGroepen right after Plaats (at the
        /// end when Plaats is null), its data tab at the same position in
        /// Plattegrond.GegevensControlPlattegrond, and one facility per component of its variant.
        /// The facilities go where the group stands, as Indexeren keeps Voorzieningen in the order
        /// of the groups; the destination indices behind them move along.
        /// </summary>
        public void VoorzieningGroepToevoegen(VoorzieningGroep Groep, VoorzieningGroep Plaats)
        {
            int Index = ViewModel.Input.VoorzieningGroepen.Contains(Plaats) ? ViewModel.Input.VoorzieningGroepen.IndexOf(Plaats) + 1 : ViewModel.Input.VoorzieningGroepen.Count;
            Groep.ElementNummer = ViewModel.Input.VoorzieningGroepen.Select(Parameter => Parameter.ElementNummer).DefaultIfEmpty(0).Max() + 1;
            Groep.Plattegrond = Plattegrond;
            foreach (PlattegrondRechthoek Rechthoek in Groep.Rechthoeken)
            {
                Rechthoek.Groep = Groep;
            }
            ViewModel.Input.VoorzieningGroepen.Insert(Index, Groep);
            int Positie = ViewModel.Input.Voorzieningen.Count(Parameter => ViewModel.Input.VoorzieningGroepen.IndexOf(Parameter.Groep) < Index);

            if (Groep.Groep != null)
            {
                // A group read from a file or from Excel has no variant: its kind's default variant
                // (else its first) gives the start values.
                if (Groep.Variant == null && Groep.Soort != null && Groep.Groep.SysteemOnderdeelVarianten != null)
                {
                    IEnumerable<SysteemOnderdeelVariant> Varianten = Groep.Groep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Soort.Equals(Groep.Soort.Code));
                    Groep.Variant = Varianten.Where(Parameter => Parameter.Default).FirstOrDefault() ?? Varianten.FirstOrDefault();
                }

                foreach (SysteemOnderdeel BeginWaarden in Groep.Variant?.BeginWaarden ?? Groep.Groep.SysteemOnderdelen ?? new ObservableCollection<SysteemOnderdeel>())
                {
                    // As in NieuwVoorzieningGroep: the kind's own component, when it has one,
                    // decides whether the component is part of the group.
                    SysteemOnderdeel SoortOnderdeel = Groep.Soort?.SysteemOnderdelen?.Where(Parameter => Parameter.Omschrijving.Equals(BeginWaarden.Omschrijving)).FirstOrDefault();
                    if ((SoortOnderdeel ?? BeginWaarden).Toevoegen)
                    {
                        SysteemOnderdeel Onderdeel = Groep.Groep.SysteemOnderdelen?.Where(Parameter => Parameter.Omschrijving.Equals(BeginWaarden.Omschrijving)).FirstOrDefault() ?? BeginWaarden;
                        PlattegrondVoorzieningToevoegen(Groep, Onderdeel, BeginWaarden, Positie);
                        Positie++;
                    }
                }

                // The first facility is the group's input element, the last its output element.
                if (Groep.Voorzieningen.Count > 0)
                {
                    Groep.Voorzieningen.First().Input = true;
                    Groep.Voorzieningen.Last().Output = true;
                }
            }

            Plattegrond.GegevensControlPlattegrond.Items.Insert(Index, VoorzieningGroepTab(Groep));
            // As after a removal, the relation table follows the new facilities.
            Plattegrond.RelatieTabelAanmaken();
        }

        /// <summary>
        /// One facility of a group at position Eigen of Voorzieningen, with a parameter per parameter
        /// of its component, the start value taken from the variant. A destination "bst_X" holds its
        /// kind (E, K, R or O) and gets a second parameter X with the facility it points to: -1 out
        /// of the system, its own index for none (as BestemmingKiezen writes them); X takes the
        /// description of the component's own parameter X, when it lists one.
        /// </summary>
        private void PlattegrondVoorzieningToevoegen(VoorzieningGroep Groep, SysteemOnderdeel Onderdeel, SysteemOnderdeel BeginWaarden, int Eigen)
        {
            // The facilities from Eigen on move one place up, and so do the indices that point at them.
            string[] Bestemmingen = { "led", "led2", "drl", "drl2", "ovl", "wos" };
            foreach (Parameter Bestemming in ViewModel.Input.Voorzieningen.SelectMany(Parameter => Parameter.Parameters).Where(Parameter => Bestemmingen.Contains(Parameter.Naam) && Parameter.Int >= Eigen))
            {
                Bestemming.Int += 1;
            }
            foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Voorziening >= Eigen))
            {
                Oppervlak.Voorziening += 1;
            }

            Voorziening Voorziening = new Voorziening()
            {
                Omschrijving = Onderdeel.Omschrijving,
                Groep = Groep,
                Onderdeel = Onderdeel,
                SysteemOnderdeelGroep = Groep.Groep,
                SysteemOnderdeelSoort = Groep.Soort,
                Rechthoek = Groep.Rechthoeken.FirstOrDefault(),
                Plattegrond = Plattegrond,
            };

            foreach (SysteemOnderdeelParameter OnderdeelParameter in (Onderdeel.SysteemOnderdeelParameters ?? new ObservableCollection<SysteemOnderdeelParameter>()).Where(Parameter => !Bestemmingen.Contains(Parameter.Code)))
            {
                string BeginWaarde = BeginWaarden.SysteemOnderdeelParameters?.Where(Parameter => Parameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault()?.BeginWaarde ?? OnderdeelParameter.BeginWaarde;
                Parameter VoorzieningParameter = new Parameter()
                {
                    Naam = OnderdeelParameter.Code,
                    Code = OnderdeelParameter.Code,
                    ParameterCode = OnderdeelParameter.ParameterCode ?? OnderdeelParameter.Code,
                    Omschrijving = OnderdeelParameter.Omschrijving,
                    Actief = OnderdeelParameter.Actief,
                    Zichtbaar = OnderdeelParameter.Zichtbaar,
                    Opslaan = OnderdeelParameter.Opslaan,
                    Optioneel = OnderdeelParameter.Optioneel,
                    Voorziening = Voorziening,
                };
                Voorziening.Parameters.Add(VoorzieningParameter);

                if (OnderdeelParameter.Code.StartsWith("bst_"))
                {
                    VoorzieningParameter.String = BeginWaarde;
                    string Naam = OnderdeelParameter.Code.Substring(4);
                    Voorziening.Parameters.Add(new Parameter()
                    {
                        Naam = Naam,
                        Code = Naam,
                        ParameterCode = Naam,
                        Omschrijving = Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals(Naam)).FirstOrDefault()?.Omschrijving ?? OnderdeelParameter.Omschrijving,
                        Zichtbaar = false,
                        Opslaan = OnderdeelParameter.Opslaan,
                        Int = BeginWaarde == "R" || BeginWaarde == "O" ? -1 : Eigen,
                        Voorziening = Voorziening,
                    });
                }
                else if (bool.TryParse(BeginWaarde, out bool Bool))
                {
                    VoorzieningParameter.Bool = Bool;
                }
                else if (OnderdeelParameter.Code.Contains("vrm") || OnderdeelParameter.Code.Equals("elm_pos") || OnderdeelParameter.Code.Equals("fou_aan"))
                {
                    // Choices, as SimulatieLezen reads them back.
                    int.TryParse(BeginWaarde, NumberStyles.Any, CultureInfo.InvariantCulture, out int Keuze);
                    VoorzieningParameter.Int = Keuze;
                }
                else if (OnderdeelParameter.Code.Equals("type"))
                {
                    VoorzieningParameter.String = BeginWaarde;
                }
                else
                {
                    VoorzieningParameter.Double = BeginWaarde;
                }
            }

            // The data row of the facility, in step with Voorzieningen.
            GegevensCollectie Gegevens = new GegevensCollectie();
            Gegevens.Gegevens.Add(new ResultaatParameter() { Naam = "omschrijving", String = Voorziening.Omschrijving });
            Gegevens.Gegevens.Add(new ResultaatParameter() { Naam = "afkoppelpercentage", Double = Voorziening.AfkoppelPercentage });
            foreach (ResultaatParameter Gegeven in ViewModel.Input.GegevensVoorziening)
            {
                double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Gegeven.Naam)).FirstOrDefault()?.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
                Gegevens.Gegevens.Add(new ResultaatParameter() { Naam = Gegeven.Naam, Double = Waarde });
            }

            ViewModel.Input.Voorzieningen.Insert(Eigen, Voorziening);
            ViewModel.Input.VoorzieningGegevens.Insert(Eigen, Gegevens);
            Groep.Voorzieningen.Add(Voorziening);
        }

        /// <summary>
        /// The data tab of a group: a grid with its description, kind, level and land use, and per
        /// facility its visible parameters (FoutenControleren reads the text boxes of this grid).
        /// </summary>
        private TabItem VoorzieningGroepTab(VoorzieningGroep Groep)
        {
            Grid Gegevens = new Grid() { Margin = new Thickness(5) };
            Gegevens.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            Gegevens.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(130) });
            Gegevens.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(60) });

            TextBox Omschrijving = new TextBox();
            Omschrijving.SetBinding(TextBox.TextProperty, new Binding("Omschrijving") { Source = Groep, Mode = BindingMode.TwoWay });
            Omschrijving.LostFocus += VoorzieningGroepOmschrijvingWijziging;
            GegevensRij(Gegevens, "omschrijving", Omschrijving, null);

            Button Soort = new Button() { Content = Groep.Soort?.Omschrijving ?? "soort" };
            Soort.Click += (sender, e) => Plattegrond.VoorzieningGroepSoortWijzigen(sender, e, Groep);
            GegevensRij(Gegevens, "soort", Soort, null);

            if (Groep.Groep != null && Groep.Groep.Peil)
            {
                TextBox Peil = new TextBox();
                Peil.SetBinding(TextBox.TextProperty, new Binding("Peil") { Source = Groep, Mode = BindingMode.TwoWay });
                GegevensRij(Gegevens, "peil", Peil, "mNAP");
            }

            CheckBox Bebouwd = new CheckBox();
            Bebouwd.SetBinding(CheckBox.IsCheckedProperty, new Binding("Bebouwd") { Source = Groep, Mode = BindingMode.TwoWay });
            GegevensRij(Gegevens, "bebouwd", Bebouwd, null);
            CheckBox Particulier = new CheckBox();
            Particulier.SetBinding(CheckBox.IsCheckedProperty, new Binding("Particulier") { Source = Groep, Mode = BindingMode.TwoWay });
            GegevensRij(Gegevens, "particulier", Particulier, null);

            foreach (Voorziening Voorziening in Groep.Voorzieningen)
            {
                GegevensRij(Gegevens, Voorziening.Omschrijving, null, null);

                foreach (Parameter VoorzieningParameter in Voorziening.Parameters.Where(Parameter => Parameter.Zichtbaar))
                {
                    FrameworkElement Waarde;

                    if (VoorzieningParameter.Naam.StartsWith("bst_"))
                    {
                        // The button shows the destination and opens BestemmingKiezen, after which
                        // a click on the floor plan (or its own buttons) sets it.
                        Parameter Doel = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Naam.Substring(4))).FirstOrDefault();
                        Binding BestemmingParameter = new Binding("String") { Source = VoorzieningParameter, Mode = BindingMode.TwoWay };
                        Binding BestemmingWaardeParameter = new Binding("Int") { Source = Doel, Mode = BindingMode.TwoWay };
                        MultiBinding BestemmingNaam = new MultiBinding() { Converter = new BestemmingConverter() };
                        BestemmingNaam.Bindings.Add(new Binding("Int") { Source = Doel });
                        BestemmingNaam.Bindings.Add(new Binding() { Source = Voorziening });
                        BestemmingNaam.Bindings.Add(new Binding("Voorzieningen") { Source = ViewModel.Input });
                        Button Bestemming = new Button() { ToolTip = "bestemming selecteren" };
                        Bestemming.SetBinding(ContentControl.ContentProperty, BestemmingNaam);
                        Bestemming.Click += (sender, e) => BestemmingKiezen(sender, e, VoorzieningParameter.Omschrijving, BestemmingParameter, BestemmingWaardeParameter);
                        Waarde = Bestemming;
                    }
                    else if (VoorzieningParameter.Bool != null)
                    {
                        ToggleSwitch Schakelaar = new ToggleSwitch();
                        Schakelaar.SetBinding(ToggleSwitch.IsCheckedProperty, new Binding("Bool") { Source = VoorzieningParameter, Mode = BindingMode.TwoWay });
                        Schakelaar.IsCheckedChanged += SimulatieWijziging;
                        Waarde = Schakelaar;
                    }
                    else if (VoorzieningParameter.Int != null)
                    {
                        ComboBox Keuze = new ComboBox() { DisplayMemberPath = VoorzieningParameter.Naam.Contains("vrm") ? "Naam" : null };
                        Keuze.ItemsSource = VoorzieningParameter.Naam.Contains("vrm") ? Voorziening.Onderdeel.Vormen : VoorzieningParameter.Naam.Equals("elm_pos") ? (System.Collections.IEnumerable)ViewModel.Input.PositieLijst : ViewModel.Input.FoutieveAansluitingenLijst;
                        Keuze.SetBinding(ComboBox.SelectedIndexProperty, new Binding("Int") { Source = VoorzieningParameter, Mode = BindingMode.TwoWay });
                        Keuze.SelectionChanged += SimulatieWijziging;
                        Waarde = Keuze;
                    }
                    else
                    {
                        TextBox Tekst = new TextBox();
                        Tekst.SetBinding(TextBox.TextProperty, new Binding("Double") { Source = VoorzieningParameter, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                        Tekst.TextChanged += SimulatieWijziging;
                        Waarde = Tekst;
                    }

                    string Eenheid = Voorziening.Onderdeel?.SysteemOnderdeelParameters?.Where(Parameter => Parameter.Code.Equals(VoorzieningParameter.Code)).FirstOrDefault()?.Eenheid;
                    GegevensRij(Gegevens, VoorzieningParameter.Omschrijving, Waarde, Eenheid);
                }
            }

            TabItem Tab = new TabItem() { Content = new ScrollViewer() { Content = Gegevens } };
            Tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Omschrijving") { Source = Groep });
            return Tab;
        }

        /// <summary>
        /// Adds a 35 high row to a data grid: the label, the value control (none for a facility's
        /// heading, which is bold) and the unit.
        /// </summary>
        private void GegevensRij(Grid Gegevens, string Omschrijving, FrameworkElement Waarde, string Eenheid)
        {
            int Rij = Gegevens.RowDefinitions.Count;
            Gegevens.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

            Label Label = new Label() { Content = Omschrijving, VerticalAlignment = VerticalAlignment.Center, FontWeight = Waarde == null ? FontWeights.SemiBold : FontWeights.Normal };
            Grid.SetRow(Label, Rij);
            Gegevens.Children.Add(Label);

            if (Waarde != null)
            {
                Waarde.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetRow(Waarde, Rij);
                Grid.SetColumn(Waarde, 1);
                Gegevens.Children.Add(Waarde);
            }

            if (!string.IsNullOrEmpty(Eenheid))
            {
                Label EenheidLabel = new Label() { Content = Eenheid, VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(EenheidLabel, Rij);
                Grid.SetColumn(EenheidLabel, 2);
                Gegevens.Children.Add(EenheidLabel);
            }
        }
    }
}
