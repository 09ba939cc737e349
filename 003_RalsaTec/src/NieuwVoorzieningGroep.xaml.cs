/*
 * Creates a new VoorzieningGroep at a given Niveau. The caller passes the Niveau, and the window
 * marks which SysteemOnderdeelGroepen of the active Rekentool apply to it. The user then picks a
 * groep, soort and variant. Picking a groep selects its first soort, and a change of soort lists
 * the matching variants, takes the first one and rebuilds OverzichtGrid with labels whose values
 * are bound by index path into this window's SysteemOnderdeelVariant. Aanmaken checks the
 * omschrijving against the groepen already in the ViewModel's Input, copies the three selections
 * into VoorzieningGroep and sets DialogResult to true, while Annuleren sets it to false. The
 * selection properties raise PropertyChanged so that bindings rooted at this window follow a new
 * selection, and the window's height grows with the rows built.
 */
namespace RalsaTec
{
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    public partial class NieuwVoorzieningGroep : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Niveau is kept so WindowLoaded can activate only groepen whose Niveau equals it;
        /// VoorzieningGroep starts as a new instance whose Groep, Soort and Variant are set only by
        /// Aanmaken.
        /// </summary>
        public NieuwVoorzieningGroep(int Niveau)
        {
            InitializeComponent();
            this.Niveau = Niveau;
            VoorzieningGroep = new VoorzieningGroep();
        }

        /// <summary>
        /// Holds the dialog's result; Aanmaken fills its Groep, Soort and Variant only when both of
        /// its checks pass.
        /// </summary>
        public VoorzieningGroep VoorzieningGroep { get; set; }

        private SysteemOnderdeelGroep _systeemOnderdeelGroep = null;
        /// <summary>
        /// Selected groep; the setter raises PropertyChanged on every set, even when the value is
        /// unchanged, and WindowLoaded sets it to the first active groep.
        /// </summary>
        public SysteemOnderdeelGroep SysteemOnderdeelGroep
        {
            get
            {
                return _systeemOnderdeelGroep;
            }
            set
            {
                _systeemOnderdeelGroep = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SysteemOnderdeelGroep"));
                }
            }
        }

        private SysteemOnderdeelSoort _systeemOnderdeelSoort = null;
        /// <summary>
        /// Selected soort; SysteemOnderdeelGroepChanged sets it to the groep's first soort, and
        /// SysteemOnderdeelSoortChanged uses its Code to filter variants and its SysteemOnderdelen
        /// as per-onderdeel overrides.
        /// </summary>
        public SysteemOnderdeelSoort SysteemOnderdeelSoort
        {
            get
            {
                return _systeemOnderdeelSoort;
            }
            set
            {
                _systeemOnderdeelSoort = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SysteemOnderdeelSoort"));
                }
            }
        }

        private SysteemOnderdeelVariant _systeemOnderdeelVariant = new SysteemOnderdeelVariant();
        /// <summary>
        /// Starts as a fresh instance rather than null; SysteemOnderdeelSoortChanged replaces it
        /// with the first matching variant, which may be null. The grid bindings use paths that
        /// start at this property, so raising PropertyChanged makes them resolve against the new
        /// variant.
        /// </summary>
        public SysteemOnderdeelVariant SysteemOnderdeelVariant
        {
            get
            {
                return _systeemOnderdeelVariant;
            }
            set
            {
                _systeemOnderdeelVariant = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SysteemOnderdeelVariant"));
                }
            }
        }

        /// <summary>
        /// Same name as the constructor parameter, which is why the constructor assigns it through
        /// this.Niveau.
        /// </summary>
        private int Niveau = 0;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Validates in two steps: a null or empty Omschrijving and a name already used by an
        /// existing VoorzieningGroep each show an error message and leave the dialog open.
        /// </summary>
        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            ViewModel dataContext = (ViewModel)DataContext;
            if (!string.IsNullOrEmpty(VoorzieningGroep.Omschrijving) == true)
            {
                // The duplicate check uses string.Equals, so it is exact and case-sensitive: with
                // an existing "Kolk", the name "kolk" passes and "Kolk" is rejected.
                if (dataContext.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningGroep.Omschrijving)).Count().Equals(0) == true)
                {
                    // Selections are copied only after both checks pass, so a rejected attempt
                    // leaves Groep, Soort and Variant of VoorzieningGroep untouched.
                    VoorzieningGroep.Groep = _systeemOnderdeelGroep;
                    VoorzieningGroep.Soort = _systeemOnderdeelSoort;
                    VoorzieningGroep.Variant = _systeemOnderdeelVariant;
                    // Setting DialogResult on a window shown with ShowDialog closes it and hands
                    // true back to the caller.
                    base.DialogResult = true;
                }
                else
                {
                    // The message task is not awaited, so Aanmaken returns at once while the
                    // message is shown inside this window.
                    ShowMessage("FOUT", "\"" + VoorzieningGroep.Omschrijving + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
            else
            {
                ShowMessage("FOUT", "Ongeldige omschrijving.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Hands false back to the caller without touching VoorzieningGroep.
        /// </summary>
        private void Annuleren(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
        }

        /// <summary>
        /// Shows a MahApps message dialog inside this window and returns the button chosen. The
        /// accented colour scheme is written to the window's own MetroDialogOptions, which are
        /// passed on and stay set for later dialogs.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;

            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        /// <summary>
        /// Marks each groep of the active Rekentool as Actief when it is Zichtbaar and its Niveau
        /// equals this dialog's Niveau, and every other groep as not Actief. The flags are written
        /// on the groep objects held by the ViewModel, so they remain after the dialog closes.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel dataContext = (ViewModel)DataContext;
            // DataContext is cast to ViewModel here, so the window needs a ViewModel as
            // DataContext before it loads.
            foreach (SysteemOnderdeelGroep SysteemOnderdeelGroep in dataContext.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen)
            {
                if (SysteemOnderdeelGroep.Zichtbaar == true)
                {
                    if (SysteemOnderdeelGroep.Niveau.Equals(Niveau) == true)
                    {
                        // Only the first matching groep in list order is selected, and later
                        // matches are only activated. If none match, SysteemOnderdeelGroep stays
                        // null and the soort handler builds nothing.
                        if (this.SysteemOnderdeelGroep == null)
                        {
                            this.SysteemOnderdeelGroep = SysteemOnderdeelGroep;
                        }
                        SysteemOnderdeelGroep.Actief = true;
                    }
                    else
                    {
                        SysteemOnderdeelGroep.Actief = false;
                    }
                }
                else
                {
                    SysteemOnderdeelGroep.Actief = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the overview in two passes over the chosen variant's BeginWaarden: the first
        /// counts parameter rows to size the window, the second creates the labels, rows and
        /// bindings. Both passes decide per parameter whether it is shown (Aanpasbaar) from the
        /// soort's SysteemOnderdelen, matched to the variant's onderdelen by Omschrijving.
        /// </summary>
        private void SysteemOnderdeelSoortChanged(object sender, SelectionChangedEventArgs e)
        {
            // Cleared first so that a new soort, or a missing groep or soort, never leaves rows
            // from the previous selection.
            OverzichtGrid.RowDefinitions.Clear();
            OverzichtGrid.Children.Clear();
            if (SysteemOnderdeelGroep != null && SysteemOnderdeelSoort != null)
            {
                // The variant list holds only the groep's variants whose Soort equals the soort's
                // Code. The next line takes the first of the same filter as current variant, or
                // null when none match, in which case the grid stays empty.
                SysteemOnderdeelVarianten.ItemsSource = new ObservableCollection<SysteemOnderdeelVariant>(SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Soort.Equals(SysteemOnderdeelSoort.Code)));
                SysteemOnderdeelVariant = SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Soort.Equals(SysteemOnderdeelSoort.Code)).FirstOrDefault();
                if (SysteemOnderdeelVariant != null)
                {
                    int AantalElementen = 0;
                    foreach (SysteemOnderdeel SysteemOnderdeel in SysteemOnderdeelVariant.BeginWaarden)
                    {
                        foreach (SysteemOnderdeelParameter OnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters)
                        {
                            // Defaults to shown. If the soort has an onderdeel with the same
                            // Omschrijving, that override decides: its Toevoegen false hides every
                            // parameter, and a listed parameter with the same Code takes its
                            // Default flag, while an unlisted one stays shown.
                            bool Aanpasbaar = true;
                            if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                            {
                                if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                                {
                                    if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Toevoegen == true)
                                    {
                                        if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault() != null)
                                        {
                                            Aanpasbaar = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault().Default;
                                        }
                                    }
                                    else
                                    {
                                        Aanpasbaar = false;
                                    }
                                }
                            }
                            // Each shown parameter adds one to the count, and an elm_vrm parameter
                            // then gets a correction.
                            if (Aanpasbaar == true)
                            {
                                AantalElementen += 1;
                                if (OnderdeelParameter.Code.Equals("elm_vrm") == true)
                                {
                                    // At Niveau 1 the correction depends on Grondverbetering: with
                                    // it, one is taken off only when the begin value is 0; without
                                    // it, two are taken off whatever the value. For example, three
                                    // shown parameters including elm_vrm without Grondverbetering
                                    // count 3 - 2 = 1.
                                    if (SysteemOnderdeelGroep.Niveau.Equals(1) == true)
                                    {
                                        if (SysteemOnderdeel.Grondverbetering == true)
                                        {
                                            // A failed TryParse leaves BeginWaarde at 0, so a
                                            // missing or non-numeric value also takes one off.
                                            int.TryParse(OnderdeelParameter.BeginWaarde, NumberStyles.Any, CultureInfo.InvariantCulture, out int BeginWaarde);
                                            if (BeginWaarde.Equals(0) == true)
                                            {
                                                AantalElementen -= 1;
                                            }
                                        }
                                        else
                                        {
                                            AantalElementen -= 2;
                                        }
                                    }
                                    else
                                    {
                                        // At any other Niveau only a begin value of 0, or one that
                                        // does not parse, takes one off.
                                        int.TryParse(OnderdeelParameter.BeginWaarde, NumberStyles.Any, CultureInfo.InvariantCulture, out int BeginWaarde);
                                        if (BeginWaarde.Equals(0) == true)
                                        {
                                            AantalElementen -= 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // 35 is the height used for every grid row below; a count of 4 gives 140.
                    // Onderdeel header rows are added to this in the second pass.
                    double RijenHoogte = AantalElementen * 35;
                    int Rij = 0;
                    int OnderdeelIndex = 0;
                    foreach (SysteemOnderdeel SysteemOnderdeel in SysteemOnderdeelVariant.BeginWaarden)
                    {
                        // An onderdeel is included based on its own Toevoegen flag, which is
                        // overridden by the soort's onderdeel with the same Omschrijving when
                        // there is one.
                        bool Toevoegen = SysteemOnderdeel.Toevoegen;
                        if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                        {
                            if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                            {
                                Toevoegen = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Toevoegen;
                            }
                        }
                        if (Toevoegen == true)
                        {
                            // Each included onderdeel's header row adds another 35, since the
                            // first pass counted only parameters.
                            RijenHoogte += 35;
                            OverzichtGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                            Label Omschrijving = new Label()
                            {
                                Content = SysteemOnderdeel.Omschrijving,
                                VerticalAlignment = VerticalAlignment.Center,
                                FontWeight = FontWeights.SemiBold,
                                Margin = new Thickness(5, 0, 0, 0)
                            };
                            // The header label sits in column 0, and Rij advances right after it
                            // so the parameter rows follow below.
                            Grid.SetRow(Omschrijving, Rij);
                            Grid.SetColumn(Omschrijving, 0);
                            OverzichtGrid.Children.Add(Omschrijving);
                            Rij++;
                            foreach (SysteemOnderdeelParameter OnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters)
                            {
                                // Uses the same override lookup as the first pass, but without
                                // reading the override's Toevoegen, because inclusion of the whole
                                // onderdeel was decided above.
                                bool Aanpasbaar = true;
                                if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                                {
                                    if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                                    {
                                        if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault() != null)
                                        {
                                            Aanpasbaar = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault().Default;
                                        }
                                    }
                                }
                                if (Aanpasbaar == true)
                                {
                                    // The RowDefinition is created now but added to the grid only
                                    // after its labels, so its Height can still be bound for
                                    // shape-dependent parameters; labels may name this row index
                                    // before the row exists because Grid resolves rows at layout.
                                    RowDefinition Regel = new RowDefinition() { Height = new GridLength(35) };
                                    Label OnderdeelParameterOmschrijving = new Label()
                                    {
                                        Content = OnderdeelParameter.Omschrijving,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Margin = new Thickness(5, 0, 0, 0)
                                    };
                                    Grid.SetRow(OnderdeelParameterOmschrijving, Rij);
                                    Grid.SetColumn(OnderdeelParameterOmschrijving, 0);
                                    OverzichtGrid.Children.Add(OnderdeelParameterOmschrijving);
                                    Label OnderdeelParameterEenheid = new Label()
                                    {
                                        Content = OnderdeelParameter.Eenheid,
                                        VerticalAlignment = VerticalAlignment.Center
                                    };
                                    Grid.SetColumn(OnderdeelParameterEenheid, 2);
                                    Grid.SetRow(OnderdeelParameterEenheid, Rij);
                                    OverzichtGrid.Children.Add(OnderdeelParameterEenheid);
                                    // The path starts at this window's SysteemOnderdeelVariant and
                                    // uses this parameter's position within its onderdeel. For
                                    // example, the third parameter of the second BeginWaarden
                                    // entry gives
                                    // BeginWaarden[1].SysteemOnderdeelParameters[2].BeginWaarde.
                                    Binding BeginWaardeBinding = new Binding()
                                    {
                                        Source = this,
                                        Path = new PropertyPath("SysteemOnderdeelVariant.BeginWaarden[" + OnderdeelIndex + "].SysteemOnderdeelParameters[" + SysteemOnderdeel.SysteemOnderdeelParameters.IndexOf(OnderdeelParameter) + "].BeginWaarde"),
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                        Mode = BindingMode.TwoWay
                                    };
                                    Label OnderdeelParameterWaarde = new Label()
                                    {
                                        FontWeight = FontWeights.SemiBold,
                                        VerticalAlignment = VerticalAlignment.Center
                                    };
                                    // For elm_vrm the shown value goes through VormConverter
                                    // together with the Vormen of the groep's onderdeel of the
                                    // same Omschrijving; without such an onderdeel the plain begin
                                    // value is shown.
                                    if (OnderdeelParameter.Code.Equals("elm_vrm") == true)
                                    {
                                        if (SysteemOnderdeelGroep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                                        {
                                            Binding VormBinding = new Binding()
                                            {
                                                Source = SysteemOnderdeelGroep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault(),
                                                Path = new PropertyPath("Vormen"),
                                                Mode = BindingMode.TwoWay,
                                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                            };
                                            // The order of the added bindings is the order of the
                                            // converter's values: Vormen first, then the begin
                                            // value.
                                            MultiBinding Meervoudig = new MultiBinding()
                                            {
                                                Mode = BindingMode.TwoWay,
                                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                Converter = new VormConverter()
                                            };
                                            Meervoudig.Bindings.Add(VormBinding);
                                            Meervoudig.Bindings.Add(BeginWaardeBinding);
                                            OnderdeelParameterWaarde.SetBinding(ContentProperty, Meervoudig);
                                        }
                                        else
                                        {
                                            OnderdeelParameterWaarde.SetBinding(ContentProperty, BeginWaardeBinding);
                                        }
                                    }
                                    else
                                    {
                                        OnderdeelParameterWaarde.SetBinding(ContentProperty, BeginWaardeBinding);
                                    }
                                    // For the dimension parameters elm_tal, elm_bre, elm_hoo,
                                    // elm_dia and elm_bod, the row height and the visibility of
                                    // their three labels follow the onderdeel's elm_vrm value when
                                    // it has one.
                                    if (OnderdeelParameter.Code.Equals("elm_tal") || OnderdeelParameter.Code.Equals("elm_bre") || OnderdeelParameter.Code.Equals("elm_hoo") || OnderdeelParameter.Code.Equals("elm_dia") || OnderdeelParameter.Code.Equals("elm_bod"))
                                    {
                                        // BeginWaarden[OnderdeelIndex] is the current
                                        // SysteemOnderdeel because OnderdeelIndex counts every
                                        // entry; without an elm_vrm parameter the row keeps its
                                        // fixed 35 and stays visible.
                                        if (SysteemOnderdeelVariant.BeginWaarden[OnderdeelIndex].SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault() != null)
                                        {
                                            MultiBinding HoogteBinding = new MultiBinding() { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new HoogteConverter() };
                                            MultiBinding GroepBinding = new MultiBinding() { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new BoolStringVisibilityConverter() };
                                            // HoogteIndex is the position of elm_vrm among the
                                            // onderdeel's parameters, so the binding below reads
                                            // the shape's begin value, not this parameter's own.
                                            int HoogteIndex = SysteemOnderdeelVariant.BeginWaarden[OnderdeelIndex].SysteemOnderdeelParameters.IndexOf(SysteemOnderdeelVariant.BeginWaarden[OnderdeelIndex].SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault());
                                            Binding HoogteNulBinding = new Binding()
                                            {
                                                Source = this,
                                                Path = new PropertyPath("SysteemOnderdeelVariant.BeginWaarden[" + OnderdeelIndex + "].SysteemOnderdeelParameters[" + HoogteIndex + "].BeginWaarde"),
                                                ValidatesOnExceptions = true,
                                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                                Mode = BindingMode.TwoWay
                                            };
                                            // The inner converter depends on the dimension:
                                            // TrapeziumConverter for elm_tal,
                                            // IntBoolInverseConverter for elm_hoo and elm_bre,
                                            // IntBoolConverter for elm_dia and elm_bod. Its output
                                            // feeds HoogteConverter and
                                            // BoolStringVisibilityConverter.
                                            if (OnderdeelParameter.Code.Equals("elm_tal"))
                                            {
                                                HoogteNulBinding.Converter = new TrapeziumConverter();
                                            }
                                            else if (OnderdeelParameter.Code.Equals("elm_hoo") || OnderdeelParameter.Code.Equals("elm_bre"))
                                            {
                                                HoogteNulBinding.Converter = new IntBoolInverseConverter();
                                            }
                                            else if (OnderdeelParameter.Code.Equals("elm_dia") || OnderdeelParameter.Code.Equals("elm_bod"))
                                            {
                                                HoogteNulBinding.Converter = new IntBoolConverter();
                                            }
                                            // One binding instance goes into both MultiBindings,
                                            // so height and visibility come from the same elm_vrm
                                            // value and converter.
                                            HoogteBinding.Bindings.Add(HoogteNulBinding);
                                            GroepBinding.Bindings.Add(HoogteNulBinding);
                                            Regel.SetBinding(RowDefinition.HeightProperty, HoogteBinding);
                                            OnderdeelParameterOmschrijving.SetBinding(VisibilityProperty, GroepBinding);
                                            OnderdeelParameterWaarde.SetBinding(VisibilityProperty, GroepBinding);
                                            OnderdeelParameterEenheid.SetBinding(VisibilityProperty, GroepBinding);
                                        }
                                    }
                                    Grid.SetColumn(OnderdeelParameterWaarde, 1);
                                    Grid.SetRow(OnderdeelParameterWaarde, Rij);
                                    OverzichtGrid.Children.Add(OnderdeelParameterWaarde);
                                    // The row is added only after its Height binding, if any, is
                                    // set. Rij advances once per added row, keeping each label's
                                    // row index equal to its RowDefinition's position.
                                    OverzichtGrid.RowDefinitions.Add(Regel);
                                    Rij++;
                                }
                            }
                        }
                        // OnderdeelIndex counts every entry of BeginWaarden, including those skipped
                        // because Toevoegen is false. That keeps the "BeginWaarden[n]" binding
                        // paths pointing at the right entry, so it must stay outside the Toevoegen
                        // block.
                        OnderdeelIndex++;
                    }
                    // The window height is 350 plus the estimated rows: a count of 4 with two
                    // included onderdelen gives 140 + 70 = 210, so Height is 560 and OverzichtRij
                    // is 210.
                    Height = 350 + RijenHoogte;
                    OverzichtRij.Height = new GridLength(RijenHoogte);
                }
            }
        }

        /// <summary>
        /// When a groep is picked, its first soort is selected, or null when it has no soorten; the
        /// setter raises PropertyChanged for the soort.
        /// </summary>
        private void SysteemOnderdeelGroepChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SysteemOnderdeelGroep != null)
            {
                SysteemOnderdeelSoort = SysteemOnderdeelGroep.SysteemOnderdeelSoorten.FirstOrDefault();
            }
        }
    }
}
