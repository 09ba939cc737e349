/*
 * Builds and runs a dialog that edits one variant of a system component. The constructor picks the
 * variant's soort from the group by code and calls SoortWijzigen. SoortWijzigen rebuilds
 * OverzichtGrid from the variant's BeginWaarden, adding a header row per included onderdeel and a
 * 35-pixel row per visible parameter, each bound two-way to that parameter's BeginWaarde.
 * Inclusion and visibility come from the selected soort's onderdeel with the same Omschrijving,
 * and the window height is recomputed from the counted rows. Wijzigen writes the soort's code and
 * colour into the variant, puts it back into the shared collection at its index and closes with a
 * true result, while Annuleren closes with false.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace RalsaTec
{
    public partial class WijzigOnderdeel : MetroWindow, INotifyPropertyChanged
    {
        private SysteemOnderdeelSoort _systeemOnderdeelSoort;
        /// <summary>
        /// Set from DataContext in WindowLoaded, so it is still null while the constructor runs
        /// SoortWijzigen.
        /// </summary>
        private ViewModel ViewModel;

        public SysteemOnderdeelGroep Groep { get; set; }

        public SysteemOnderdeelVariant Variant { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged with this property's name so XAML bindings to the
        /// selected soort refresh; the new value is not compared with the old one, so every
        /// assignment notifies.
        /// </summary>
        public SysteemOnderdeelSoort SysteemOnderdeelSoort
        {
            get { return _systeemOnderdeelSoort; }
            set
            {
                _systeemOnderdeelSoort = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SysteemOnderdeelSoort"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The edited variant is written back into this collection at VariantIndex by Wijzigen, so
        /// the index passed to the constructor must lie within the collection.
        /// </summary>
        private ObservableCollection<SysteemOnderdeelVariant> Varianten = null;
        private int VariantIndex = -1;

        public WijzigOnderdeel(SysteemOnderdeelVariant SysteemOnderdeelVariant, ObservableCollection<SysteemOnderdeelVariant> SysteemOnderdeelVarianten, SysteemOnderdeelGroep SysteemOnderdeelGroep, int VariantNummer)
        {
            InitializeComponent();

            Groep = SysteemOnderdeelGroep;
            Varianten = SysteemOnderdeelVarianten;
            Variant = SysteemOnderdeelVariant;
            VariantIndex = VariantNummer;

            // Takes the first soort in the group whose Code equals the variant's Soort;
            // FirstOrDefault gives null when none matches, and SoortWijzigen reads
            // SysteemOnderdeelSoort.SysteemOnderdelen, so the variant's soort code is expected to
            // exist in the group.
            SysteemOnderdeelSoort = SysteemOnderdeelGroep.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Variant.Soort)).FirstOrDefault();
            // Builds the grid at once; the fields above must be set first because SoortWijzigen
            // reads Variant, Groep and SysteemOnderdeelSoort.
            SoortWijzigen(this, new EventArgs());
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = (ViewModel)DataContext;
        }

        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            // A variant whose Omschrijving is null, empty or whitespace is not accepted; the
            // window stays open and a message is shown instead.
            if (!string.IsNullOrWhiteSpace(Variant.Omschrijving))
            {
                // Soort and Kleur are copied only on confirm, while parameter values typed in the
                // grid have already been written to the variant's parameters through the two-way
                // bindings built in SoortWijzigen.
                Variant.Soort = SysteemOnderdeelSoort.Code;
                Variant.Kleur = SysteemOnderdeelSoort.Kleur;

                // Assigning through the indexer replaces the item in the ObservableCollection,
                // which raises a Replace change so views bound to the collection update even when
                // it holds the same object.
                Varianten[VariantIndex] = Variant;

                // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
                // return true.
                DialogResult = true;
            }
            else
            {
                // The returned task is not awaited, so Wijzigen returns at once while the message
                // dialog stays open over this window.
                ShowMessage("FOUT", "Vul een \nomschrijving in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Shows a MahApps message dialog over this window using the theme colour scheme and
        /// returns the button the user chose.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            // MetroDialogSettings is a class, so this changes the window's own MetroDialogOptions
            // object and the theme colour scheme stays set for later dialogs as well.
            MetroDialogSettings Setting = MetroDialogOptions;
            Setting.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowMessageAsync(this, title, message, dialogStyle, Setting);
        }

        /// <summary>
        /// Rebuilds the parameter grid in two passes over the variant's onderdelen: the first
        /// counts visible parameter rows for the height, the second creates the header rows,
        /// labels, value controls and bindings and adds header heights.
        /// </summary>
        private void SoortWijzigen(object sender, EventArgs e)
        {
            // Rows and children are cleared first so a repeated call does not stack controls from
            // an earlier soort on top of the new ones.
            OverzichtGrid.RowDefinitions.Clear();
            OverzichtGrid.Children.Clear();

            Binding OnderdeelParameterBinding = null;

            TextBox waardeTextBox = null;
            Label omschrijvingText = null;
            Label eenheidLabel = null;

            // Counts parameter rows only and feeds nothing but the window height; header rows are
            // added to the height in the second pass.
            int GrondgebruikVormen = 0;

            //Bepaal hoeveel regels benodigd zijn.
            foreach (SysteemOnderdeel SysteemOnderdeel in Variant.BeginWaarden)
            {
                foreach (SysteemOnderdeelParameter OnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters)
                {
                    bool Zichtbaar = true;

                    // A parameter is visible unless the soort has an onderdeel with the same
                    // Omschrijving: it is then hidden when that onderdeel's Toevoegen is false,
                    // and otherwise takes the Default flag of the soort parameter with the same
                    // Code, staying visible when there is no such parameter.
                    if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                    {
                        SysteemOnderdeel SoortOnderdeel = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();

                        if (SoortOnderdeel != null)
                        {
                            if (SoortOnderdeel.Toevoegen)
                            {
                                SysteemOnderdeelParameter SoortParameter = SoortOnderdeel.SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault();

                                if (SoortParameter != null)
                                {
                                    Zichtbaar = SoortParameter.Default;
                                }
                            }
                            else
                            {
                                Zichtbaar = false;
                            }
                        }
                    }

                    if (Zichtbaar)
                    {
                        GrondgebruikVormen++;

                        //Bij bypass bij een diepteonderdeel mag het aantal grondgebruikvormen niet
                        //meetellen.
                        if (OnderdeelParameter.Code.Equals("elm_vrm") && Groep.Niveau.Equals(1))
                        {
                            if (!SysteemOnderdeel.Grondverbetering)
                            {
                                // For a visible elm_vrm in a Niveau 1 group on an onderdeel
                                // without Grondverbetering, the +1 above and −2 here give a net
                                // −1, e.g. four visible parameters including such an elm_vrm count
                                // as 4 − 2 = 2 rows, 70 pixels.
                                GrondgebruikVormen = GrondgebruikVormen - 2;
                            }
                        }
                    }
                    else
                    {
                        if (OnderdeelParameter.Code.Equals("elm_vrm"))
                        {
                            // A hidden elm_vrm parameter is reset to "0" in the variant itself,
                            // not only left out of the display.
                            OnderdeelParameter.BeginWaarde = "0";
                        }
                    }
                }
            }

            // Example: 5 counted rows give 175; each included onderdeel adds 35 for its header
            // below, so two onderdelen make 245 and a window Height of 160 + 245 = 405.
            Double FormHeight = GrondgebruikVormen * 35;
            // Next free grid row index, shared by header rows and parameter rows so they stack in
            // order.
            int Row = 0;

            //Geef per onderdeel per parameter vem weer in grid.
            foreach (SysteemOnderdeel SysteemOnderdeel in Variant.BeginWaarden)
            {
                // Inclusion starts from the onderdeel's own Toevoegen flag and is overridden by
                // the soort's onderdeel with the same Omschrijving when one exists.
                bool Toevoegen = SysteemOnderdeel.Toevoegen;

                if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                {
                    SysteemOnderdeel SoortOnderdeel = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();

                    if (SoortOnderdeel != null)
                    {
                        Toevoegen = SoortOnderdeel.Toevoegen;
                    }
                }

                if (Toevoegen)
                {
                    //Breid hoogte van WijzigOnderdeel uit.
                    FormHeight = FormHeight + 35;
                    OverzichtGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });

                    omschrijvingText = new Label { Content = SysteemOnderdeel.Omschrijving, FontWeight = FontWeights.SemiBold, VerticalAlignment = VerticalAlignment.Center };
                    Grid.SetRow(omschrijvingText, Row);
                    Grid.SetColumn(omschrijvingText, 0);
                    // The header spans all three columns: 0 holds descriptions, 1 values and 2
                    // units.
                    Grid.SetColumnSpan(omschrijvingText, 3);
                    OverzichtGrid.Children.Add(omschrijvingText);
                    Row = Row + 1;

                    foreach (SysteemOnderdeelParameter SysteemOnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters)
                    {
                        bool Zichtbaar = true;

                        // Same visibility rule as the counting pass, except the soort onderdeel's
                        // Toevoegen flag is not checked, since onderdelen not to be added were
                        // already skipped above.
                        if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                        {
                            SysteemOnderdeel SoortOnderdeel = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();

                            if (SoortOnderdeel != null)
                            {
                                SysteemOnderdeelParameter SoortParameter = SoortOnderdeel.SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(SysteemOnderdeelParameter.Code)).FirstOrDefault();

                                if (SoortParameter != null)
                                {
                                    Zichtbaar = SoortParameter.Default;
                                }
                            }
                        }

                        if (Zichtbaar)
                        {
                            // The row definition is added to the grid only after the controls, so
                            // its Height can still be bound below for conditional rows.
                            RowDefinition Row35px = new RowDefinition { Height = new GridLength(35) };

                            //OmschrijvingTextBlock
                            omschrijvingText = new Label { Content = SysteemOnderdeelParameter.Omschrijving, VerticalAlignment = VerticalAlignment.Center };
                            Grid.SetRow(omschrijvingText, Row);
                            Grid.SetColumn(omschrijvingText, 0);
                            OverzichtGrid.Children.Add(omschrijvingText);

                            //EenheidTextblock
                            eenheidLabel = new Label { Content = SysteemOnderdeelParameter.Eenheid, VerticalAlignment = VerticalAlignment.Center };
                            Grid.SetRow(eenheidLabel, Row);
                            Grid.SetColumn(eenheidLabel, 2);
                            OverzichtGrid.Children.Add(eenheidLabel);
                            
                            // Every value control edits its parameter's BeginWaarde directly, and
                            // with PropertyChanged as trigger each change is written to the
                            // parameter immediately rather than on losing focus.
                            OnderdeelParameterBinding = new Binding
                            {
                                Source = SysteemOnderdeelParameter,
                                Path = new PropertyPath("BeginWaarde"),
                                Mode = BindingMode.TwoWay,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                            };

                            if (SysteemOnderdeelParameter.Code.Equals("elm_vrm"))
                            {
                                // BeginWaarde holds a string such as "0", while SelectedIndex is
                                // an integer, so the converter sits between them.
                                OnderdeelParameterBinding.Converter = new StringIntConverter();

                                SplitButton ElementLijstSoort = new SplitButton
                                {
                                    Width = 100,
                                    HorizontalAlignment = HorizontalAlignment.Right,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    Margin = new Thickness(0, 0, 5, 0),
                                    DisplayMemberPath = "Naam",
                                    ItemContainerStyle = (Style)this.Resources["GrondgebruikActief"]
                                };

                                // Items come from the group's onderdeel with the same
                                // Omschrijving, not from the variant; if none exists the
                                // SplitButton gets no items source but still binds its selected
                                // index.
                                SysteemOnderdeel GroepOnderdeel = Groep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();

                                if (GroepOnderdeel != null)
                                {
                                    Binding VormenBinding = new Binding
                                    {
                                        Source = GroepOnderdeel,
                                        Path = new PropertyPath("Vormen"),
                                        Mode = BindingMode.TwoWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                    };

                                    ElementLijstSoort.SetBinding(ItemsControl.ItemsSourceProperty, VormenBinding);
                                }

                                ElementLijstSoort.SetBinding(Selector.SelectedIndexProperty, OnderdeelParameterBinding);
                                Grid.SetRow(ElementLijstSoort, Row);
                                Grid.SetColumnSpan(ElementLijstSoort, 2);
                                Grid.SetColumn(ElementLijstSoort, 1);
                                OverzichtGrid.Children.Add(ElementLijstSoort);
                            }
                            else
                            {
                                waardeTextBox = new TextBox { Width = 60, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
                                waardeTextBox.SetBinding(TextBox.TextProperty, OnderdeelParameterBinding);
                                Grid.SetRow(waardeTextBox, Row);
                                Grid.SetColumn(waardeTextBox, 1);

                                if (SysteemOnderdeelParameter.Optioneel)
                                {
                                    // Optional parameters show a watermark of "0" while their text
                                    // box is empty.
                                    TextBoxHelper.SetWatermark(waardeTextBox, "0");
                                }

                                //Conditionele rijen voor selecteerbare vormen en hoogte (als dd 91 id).
                                if (SysteemOnderdeelParameter.Code.Equals("elm_tal") || SysteemOnderdeelParameter.Code.Equals("elm_bre") || SysteemOnderdeelParameter.Code.Equals("elm_hoo") || SysteemOnderdeelParameter.Code.Equals("elm_dia") || SysteemOnderdeelParameter.Code.Equals("elm_bod"))
                                {
                                    // These dimension parameters react to the shape only when
                                    // their own onderdeel also has an elm_vrm parameter.
                                    if (SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault() != null)
                                    {
                                        MultiBinding multibind = new MultiBinding()
                                        {
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new HoogteConverter()
                                        };

                                        MultiBinding multibind2 = new MultiBinding()
                                        {
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new BoolStringVisibilityConverter()
                                        };

                                        //Bepaal nieuwe waarde SysteemOnderdeelParameter index in viewmodel op basis van SysteemOnderdeelParameter index in GroepLijstOmschrijving.
                                        int Index = SysteemOnderdeel.SysteemOnderdeelParameters.IndexOf(SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault());

                                        // The path runs from this window through Variant to the
                                        // onderdeel's elm_vrm BeginWaarde by position, e.g.
                                        // onderdeel 1 with elm_vrm at index 0 gives
                                        // Variant.BeginWaarden[1].SysteemOnderdeelParameters[0].BeginWaarde;
                                        // the positions are fixed when the grid is built, so
                                        // reordering either list needs a rebuild.
                                        Binding VormBinding = new Binding()
                                        {
                                            Source = this,
                                            Path = new PropertyPath("Variant.BeginWaarden[" + Variant.BeginWaarden.IndexOf(SysteemOnderdeel) + "].SysteemOnderdeelParameters[" + Index + "].BeginWaarde"),
                                            ValidatesOnExceptions = true,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        };

                                        // The converter depends on the dimension code: elm_tal
                                        // uses TrapeziumConverter, elm_hoo and elm_bre use the
                                        // inverse bool converter, and elm_dia and elm_bod use the
                                        // plain one, so the two pairs react to the shape value in
                                        // opposite ways.
                                        if (SysteemOnderdeelParameter.Code.Equals("elm_tal"))
                                        {
                                            VormBinding.Converter = new TrapeziumConverter();
                                        }
                                        else if (SysteemOnderdeelParameter.Code.Equals("elm_hoo") || SysteemOnderdeelParameter.Code.Equals("elm_bre"))
                                        {
                                            VormBinding.Converter = new IntBoolInverseConverter();
                                        }
                                        else if (SysteemOnderdeelParameter.Code.Equals("elm_dia") || SysteemOnderdeelParameter.Code.Equals("elm_bod"))
                                        {
                                            VormBinding.Converter = new IntBoolConverter();
                                        }

                                        // The same shape binding feeds both multi-bindings, so row
                                        // height and the visibility of the row's three controls
                                        // follow one shape value.
                                        multibind.Bindings.Add(VormBinding);
                                        multibind2.Bindings.Add(VormBinding);

                                        if (SysteemOnderdeelParameter.Code.Equals("elm_tal"))
                                        {
                                            // For elm_tal the shape only enables or disables the
                                            // text box; its row keeps its height and visibility.
                                            waardeTextBox.SetBinding(IsEnabledProperty, VormBinding);
                                        }
                                        else
                                        {
                                            Row35px.SetBinding(RowDefinition.HeightProperty, multibind);
                                            omschrijvingText.SetBinding(VisibilityProperty, multibind2);
                                            waardeTextBox.SetBinding(VisibilityProperty, multibind2);
                                            eenheidLabel.SetBinding(VisibilityProperty, multibind2);
                                        }
                                    }
                                }

                                // The text box is added after all its bindings are set, whether or
                                // not it depends on the shape.
                                OverzichtGrid.Children.Add(waardeTextBox);
                            }

                            OverzichtGrid.RowDefinitions.Add(Row35px);
                            // Each visible parameter takes exactly one row, so Row always matches
                            // the number of row definitions added.
                            Row++;
                        }
                    }
                }
            }
            
            //Zet nieuwe hoogte
            Height = 160 + FormHeight;
            // OverzichtRij gets the counted rows' height and the window adds a fixed 160 for the
            // rest; rows collapsed by the multi-bindings at run time do not change these values.
            OverzichtRij.Height = new GridLength(FormHeight);
        }
    }
}
