/*
 * Lets the user pick a soort for a new variant of a system-part group, fill in the variant's
 * starting parameter values in a generated form, and add the variant to a collection the caller
 * supplies. The constructor stores the variant, the target collection and the group, and selects
 * the group's first soort. SoortWijzigen is a selection-changed handler that rebuilds
 * OverzichtGrid from Variant.BeginWaarden, filtered by the soort's settings, and then resizes the
 * window. Each input is two-way bound to a parameter's BeginWaarde, so edits go straight into the
 * variant. Aanmaken copies the soort's code and colour into the variant and sets DialogResult to
 * true, while Annuleren sets it to false.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace RalsaTec
{
    public partial class NieuwOnderdeel : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for the selected soort; assign through the property so the change
        /// notification fires.
        /// </summary>
        private SysteemOnderdeelSoort _systeemOnderdeelSoort;

        /// <summary>
        /// Group the new variant belongs to; it supplies the soort list, the Niveau checked in
        /// SoortWijzigen and the Vormen lists for the elm_vrm selector.
        /// </summary>
        public SysteemOnderdeelGroep Groep { get; set; }
        /// <summary>
        /// Variant being created; the property-path bindings built in SoortWijzigen reach it by
        /// this property's name from the window, so renaming it breaks those bindings without an
        /// exception.
        /// </summary>
        public SysteemOnderdeelVariant Variant { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the same soort is
        /// assigned again.
        /// </summary>
        public SysteemOnderdeelSoort SysteemOnderdeelSoort
        {
            get { return _systeemOnderdeelSoort; }
            set
            {
                _systeemOnderdeelSoort = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SysteemOnderdeelSoort)));
            }
        }

        /// <summary>
        /// Raised only by the SysteemOnderdeelSoort setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Collection the finished variant is appended to; Aanmaken adds to it only when the
        /// description check passes.
        /// </summary>
        private ObservableCollection<SysteemOnderdeelVariant> Varianten = null;

        /// <summary>
        /// Filled from DataContext once the window has loaded.
        /// </summary>
        private ViewModel ViewModel;

        public NieuwOnderdeel(SysteemOnderdeelVariant SysteemOnderdeelVariant, ObservableCollection<SysteemOnderdeelVariant> SysteemOnderdeelVarianten, SysteemOnderdeelGroep SysteemOnderdeelGroep)
        {
            InitializeComponent();
            Groep = SysteemOnderdeelGroep;
            Variant = SysteemOnderdeelVariant;
            Varianten = SysteemOnderdeelVarianten;

            // Assigning through the property raises PropertyChanged for the first soort; the group
            // must have at least one soort or this index fails.
            SysteemOnderdeelSoort = Groep.SysteemOnderdeelSoorten[0];
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Direct cast: a DataContext of another type throws here, and a null DataContext
            // leaves the field null.
            ViewModel = (ViewModel)this.DataContext;
        }

        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            // A blank or whitespace-only description blocks creation; the window stays open and
            // shows an error message instead.
            if (!string.IsNullOrWhiteSpace(Variant.Omschrijving))
            {
                // Soort and Kleur are set only here, from whichever soort is selected when the
                // button is pressed.
                Variant.Soort = SysteemOnderdeelSoort.Code;
                Variant.Kleur = SysteemOnderdeelSoort.Kleur;
                // The variant is added before DialogResult is set, so the caller finds it in the
                // collection once the dialog returns true.
                Varianten.Add(Variant);

                DialogResult = true;
            }
            else
            {
                // The returned task is not awaited; the handler returns at once while the message
                // dialog stays open on its own.
                ShowMessage("FOUT", "Vul een \nomschrijving in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            // Values already typed through the two-way bindings stay in Variant's parameters; only
            // the Add to Varianten is skipped.
            DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            // Changes the window's shared dialog options, so later Metro dialogs on this window
            // also use the theme colour scheme.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        /// <summary>
        /// Rebuilds the form in two passes over Variant.BeginWaarden: the first counts visible
        /// parameter rows to size the form, and the second creates the rows and controls. A soort
        /// entry whose Omschrijving matches a part overrides whether that part is shown
        /// (Toevoegen). Its parameters, matched by Code, decide whether each parameter is shown
        /// (Default).
        /// </summary>
        private void SoortWijzigen(object sender, SelectionChangedEventArgs e)
        {
            // Rows and controls are both cleared, so each call starts from an empty grid and
            // RijTeller can restart at 0.
            OverzichtGrid.RowDefinitions.Clear();
            OverzichtGrid.Children.Clear();
            Binding WaardeBinding = null;
            TextBox Waarde = null;
            Label Naam = null;
            Label Eenheid = null;
            int Params = 0;
            double Hoogte;
            int RijTeller;

            foreach (SysteemOnderdeel SysteemOnderdeel in Variant.BeginWaarden)
            {
                foreach (SysteemOnderdeelParameter OnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters)
                {
                    // Visible by default; in this pass only a matching soort entry can hide a
                    // parameter.
                    bool Toevoegen = true;
                    if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                    {
                        // Matching uses Equals on Omschrijving, so the text must agree exactly;
                        // when several entries share a description, the first one wins.
                        if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                        {
                            // A matched entry with Toevoegen false hides all of the part's
                            // parameters. With Toevoegen true, each parameter follows the Default
                            // of the entry parameter with the same Code, and a parameter with no
                            // such match stays visible.
                            if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Toevoegen)
                            {
                                if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault() != null)
                                {
                                    Toevoegen = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(OnderdeelParameter.Code)).FirstOrDefault().Default;
                                }
                            }
                            else
                            {
                                Toevoegen = false;
                            }
                        }
                    }

                    if (Toevoegen)
                    {
                        Params++;
                        // At group level 1 a shape row counts only when the part has
                        // Grondverbetering; otherwise its +1 becomes a net -1. Example: three
                        // counted parameters including elm_vrm give Params 3 with Grondverbetering
                        // and 1 without.
                        if (OnderdeelParameter.Code.Equals("elm_vrm") && Groep.Niveau.Equals(1))
                        {
                            if (!SysteemOnderdeel.Grondverbetering)
                            {
                                Params -= 2;
                            }
                        }
                    }
                    else
                    {
                        if (OnderdeelParameter.Code.Equals("elm_vrm"))
                        {
                            // A hidden shape selector resets the stored shape to "0", so this
                            // counting pass also changes the variant's data on every soort change.
                            OnderdeelParameter.BeginWaarde = "0";
                        }
                    }
                }
            }
            // 35 units per counted parameter row, and the second pass adds 35 more for each shown
            // part header. Example: two parts with three counted parameters each give 6 * 35 =
            // 210, then 210 + 2 * 35 = 280.
            Hoogte = Params * 35;
            RijTeller = 0;

            foreach (SysteemOnderdeel SysteemOnderdeel in Variant.BeginWaarden)
            {
                // In this pass the part's own Toevoegen is the default, and a matching soort entry
                // overrides it.
                bool Toevoegen = SysteemOnderdeel.Toevoegen;
                if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                {
                    if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                    {
                        Toevoegen = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Toevoegen;
                    }
                }
                
                if (Toevoegen)
                {
                    Hoogte += 35;
                    OverzichtGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(35)
                    });

                    Naam = new Label()
                    {
                        Content = SysteemOnderdeel.Omschrijving,
                        FontWeight = FontWeights.SemiBold,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    // The header spans all three columns (name, value, unit).
                    Grid.SetRow(Naam, RijTeller);
                    Grid.SetColumn(Naam, 0);
                    Grid.SetColumnSpan(Naam, 3);
                    OverzichtGrid.Children.Add(Naam);
                    // RijTeller is the next free row index; it advances once per header and once
                    // per parameter row, in the same order the RowDefinitions are added.
                    RijTeller++;
                    foreach (SysteemOnderdeelParameter SysteemOnderdeelParameter in SysteemOnderdeel.SysteemOnderdeelParameters)
                    {
                        // Same Default lookup as in the counting pass; a part only gets here when
                        // its matching entry has Toevoegen true or no entry matched, so that flag
                        // needs no second check.
                        bool ParameterToevoegen = true;
                        if (SysteemOnderdeelSoort.SysteemOnderdelen != null)
                        {
                            if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                            {
                                if (SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(SysteemOnderdeelParameter.Code)).FirstOrDefault() != null)
                                {
                                    ParameterToevoegen = SysteemOnderdeelSoort.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().SysteemOnderdeelParameters.Where(SubParameter => SubParameter.Code.Equals(SysteemOnderdeelParameter.Code)).FirstOrDefault().Default;
                                }
                            }
                        }

                        if (ParameterToevoegen)
                        {
                            // Created before its controls so a height binding can be set on it; it
                            // is added to the grid after them.
                            RowDefinition OverzichtRij = new RowDefinition()
                            {
                                Height = new GridLength(35)
                            };
                            Naam = new Label()
                            {
                                Content = SysteemOnderdeelParameter.Omschrijving,
                                VerticalAlignment = VerticalAlignment.Center
                            };
                            Grid.SetRow(Naam, RijTeller);
                            Grid.SetColumn(Naam, 0);
                            OverzichtGrid.Children.Add(Naam);

                            Eenheid = new Label()
                            {
                                Content = SysteemOnderdeelParameter.Eenheid,
                                VerticalAlignment = VerticalAlignment.Center
                            };
                            Grid.SetRow(Eenheid, RijTeller);
                            Grid.SetColumn(Eenheid, 2);
                            OverzichtGrid.Children.Add(Eenheid);

                            // Two-way with PropertyChanged: each keystroke or selection writes
                            // straight into this parameter's BeginWaarde.
                            WaardeBinding = new Binding();
                            WaardeBinding.Source = SysteemOnderdeelParameter;
                            WaardeBinding.Path = new PropertyPath("BeginWaarde");
                            WaardeBinding.Mode = BindingMode.TwoWay;
                            WaardeBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                            // The shape parameter gets a SplitButton whose SelectedIndex is bound
                            // to BeginWaarde, with StringIntConverter between the stored string
                            // and the integer index.
                            if (SysteemOnderdeelParameter.Code.Equals("elm_vrm"))
                            {
                                WaardeBinding.Converter = new StringIntConverter();
                                SplitButton Vormen = new SplitButton()
                                {
                                    Width = 100,
                                    HorizontalAlignment = HorizontalAlignment.Right,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    Margin = new Thickness(0, 0, 5, 0),
                                    DisplayMemberPath = "Naam",
                                    ItemContainerStyle = (Style)Resources["GrondgebruikActief"]
                                };
                                // Shape choices come from the group's part with the same
                                // Omschrijving; if there is none, the button gets no ItemsSource
                                // and shows no items.
                                if (Groep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                                {
                                    Binding KolomBinding = new Binding();
                                    KolomBinding.Source = Groep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();
                                    KolomBinding.Path = new PropertyPath("Vormen");
                                    KolomBinding.Mode = BindingMode.TwoWay;
                                    KolomBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                    Vormen.SetBinding(ItemsControl.ItemsSourceProperty, KolomBinding);
                                }
                                Vormen.SetBinding(Selector.SelectedIndexProperty, WaardeBinding);
                                Grid.SetRow(Vormen, RijTeller);
                                Grid.SetColumnSpan(Vormen, 2);
                                // Spans columns 1 and 2, over both the value and the unit column.
                                Grid.SetColumn(Vormen, 1);
                                OverzichtGrid.Children.Add(Vormen);
                            }
                            else
                            {
                                Waarde = new TextBox()
                                {
                                    Width = 60,
                                    HorizontalAlignment = HorizontalAlignment.Right,
                                    VerticalAlignment = VerticalAlignment.Center
                                };
                                Waarde.SetBinding(TextBox.TextProperty, WaardeBinding);
                                Grid.SetRow(Waarde, RijTeller);
                                Grid.SetColumn(Waarde, 1);
                                if (SysteemOnderdeelParameter.Optioneel)
                                {
                                    // Optional parameters show "0" as a watermark while the box is
                                    // empty.
                                    MahApps.Metro.Controls.TextBoxHelper.SetWatermark(Waarde, "0");
                                }
                                // These dimension parameters depend on the part's shape; the
                                // dependency is wired only when the same part also has an elm_vrm
                                // parameter.
                                if (SysteemOnderdeelParameter.Code.Equals("elm_tal")
                                    || SysteemOnderdeelParameter.Code.Equals("elm_bre")
                                    || SysteemOnderdeelParameter.Code.Equals("elm_hoo")
                                    || SysteemOnderdeelParameter.Code.Equals("elm_dia")
                                    || SysteemOnderdeelParameter.Code.Equals("elm_bod"))
                                {
                                    if (SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault() != null)
                                    {
                                        MultiBinding HoogteBinding = new MultiBinding()
                                        {
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new HoogteConverter()
                                        };
                                        MultiBinding VisibilityBinding = new MultiBinding()
                                        {
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new BoolStringVisibilityConverter()
                                        };

                                        // Position of the shape parameter within this part, used
                                        // to build a property path to its value.
                                        int VormIndex = SysteemOnderdeel.SysteemOnderdeelParameters.IndexOf(SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("elm_vrm")).FirstOrDefault());

                                        Binding PathBinding = new Binding();
                                        PathBinding.Source = this;
                                        PathBinding.Path = new PropertyPath("Variant.BeginWaarden[" + Variant.BeginWaarden.IndexOf(SysteemOnderdeel) + "].SysteemOnderdeelParameters[" + VormIndex + "].BeginWaarde");
                                        PathBinding.ValidatesOnExceptions = true;
                                        PathBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                                        PathBinding.Mode = BindingMode.TwoWay;

                                        // The converter depends on which dimension this is, so the
                                        // same shape value can switch different fields on or off.
                                        if (SysteemOnderdeelParameter.Code.Equals("elm_tal"))
                                        {
                                            PathBinding.Converter = new TrapeziumConverter();
                                        }
                                        else if (SysteemOnderdeelParameter.Code.Equals("elm_hoo") || SysteemOnderdeelParameter.Code.Equals("elm_bre"))
                                        {
                                            PathBinding.Converter = new IntBoolInverseConverter();
                                        }
                                        else if (SysteemOnderdeelParameter.Code.Equals("elm_dia") || SysteemOnderdeelParameter.Code.Equals("elm_bod"))
                                        {
                                            PathBinding.Converter = new IntBoolConverter();
                                        }
                                        
                                        // The one PathBinding feeds both multibindings, so a row's
                                        // height and its controls' visibility follow the same
                                        // converted shape value.
                                        HoogteBinding.Bindings.Add(PathBinding);
                                        VisibilityBinding.Bindings.Add(PathBinding);

                                        if (SysteemOnderdeelParameter.Code.Equals("elm_tal"))
                                        {
                                            // elm_tal keeps its row and only has its box enabled
                                            // or disabled by the shape.
                                            Waarde.SetBinding(TextBox.IsEnabledProperty, PathBinding);
                                        }
                                        else
                                        {
                                            // The other dimensions tie their row height and the
                                            // visibility of their label, box and unit to the shape
                                            // together.
                                            OverzichtRij.SetBinding(RowDefinition.HeightProperty, HoogteBinding);
                                            Naam.SetBinding(Label.VisibilityProperty, VisibilityBinding);
                                            Waarde.SetBinding(TextBox.VisibilityProperty, VisibilityBinding);
                                            Eenheid.SetBinding(Label.VisibilityProperty, VisibilityBinding);
                                        }
                                    }
                                }
                                // Added after all its bindings are set.
                                OverzichtGrid.Children.Add(Waarde);
                            }
                            // The row is added after its controls; RijTeller already pointed at
                            // its index.
                            OverzichtGrid.RowDefinitions.Add(OverzichtRij);
                            RijTeller++;
                        }
                    }
                }
            }

            // Window height is a fixed 160 plus the form height; with the 280 from the example
            // above, the window becomes 440 high.
            Height = 160 + Hoogte;
            // Outside the loop this name refers to the window's own OverzichtRij member, not the
            // per-parameter local, and that row gets the whole form height.
            OverzichtRij.Height = new GridLength(Hoogte);
        }
    }
}
