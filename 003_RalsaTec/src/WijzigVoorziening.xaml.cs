/*
 * A modal editor for one Voorziening. WindowLoaded builds its input grid at run time from the
 * active calculation tool's settings, Wijzigen checks and stores the edits, and Annuleren closes
 * without storing. The ViewModel is taken from DataContext on load, so the handlers depend on the
 * window having loaded first. Every input is bound two-way to the Voorziening given to the
 * constructor and updates on each keystroke, so that object already holds the typed values when
 * Wijzigen runs. On acceptance Wijzigen derives two parameters from others, writes the object back
 * into the ViewModel's list at the constructor's index and sets DialogResult to true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class WijzigVoorziening : MetroWindow
    {
        #region Variabelen

        /// <summary>
        /// Stays null until WindowLoaded reads it from DataContext; Wijzigen dereferences it
        /// without a check.
        /// </summary>
        private ViewModel ViewModel;
        public Voorziening Voorziening { get; set; }

        /// <summary>
        /// Position in ViewModel.Input.Voorzieningen where the edited object is written back; it
        /// keeps -1 only until the constructor overwrites it.
        /// </summary>
        private int VoorzieningIndex = -1;

        #endregion

        #region Opstart

        /// <summary>
        /// Only stores the object and its list position; the grid is built later in WindowLoaded,
        /// because it needs the DataContext.
        /// </summary>
        public WijzigVoorziening(Voorziening ActieveVoorziening, int VoorzieningNummer)
        {
            InitializeComponent();
            this.Voorziening = ActieveVoorziening;
            this.VoorzieningIndex = VoorzieningNummer;
        }

        /// <summary>
        /// Accepts the edit only if no TextBox shows a validation error and the description is
        /// either new and usable or belongs to the item being edited; otherwise it shows an error
        /// message and the window stays open for correction.
        /// </summary>
        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            bool DataCorrect = true;
            // Only TextBox children are checked, so the typ_opp selection control never blocks
            // saving; their errors come from the validation rules and exceptions set on the
            // bindings in WindowLoaded.
            IEnumerable<TextBox> Tekstvakken = VoorzieningGegevens.Children.OfType<TextBox>();
            foreach (TextBox item in Tekstvakken)
            {
                BindingExpression bindingExpression = item.GetBindingExpression(TextBox.TextProperty);
                if(bindingExpression.HasValidationError)
                {
                    DataCorrect = false;
                    break;
                }
            }

            if(DataCorrect)
            {
                // The search also matches the item being edited when its description is unchanged,
                // which is why the branch below compares list positions.
                Voorziening VoorzieningBestaat = this.ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(this.Voorziening.Omschrijving)).FirstOrDefault();

                // No match means the description differs from every stored one, so it is first
                // checked for being blank or numeric.
                if (VoorzieningBestaat == null)
                {
                    if (!String.IsNullOrWhiteSpace(this.Voorziening.Omschrijving))
                    {
                        // A description that parses as a number under the invariant culture, such
                        // as "12.5", is rejected.
                        if (!double.TryParse(this.Voorziening.Omschrijving, NumberStyles.Any, CultureInfo.InvariantCulture, out _))
                        {
                            // If ref_opp does not parse, TryParse leaves RefOpp at 0, and the
                            // divisions below then yield infinity or NaN by double arithmetic.
                            _ = double.TryParse(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double RefOpp);
                            double InhBak = 0;
                            if(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Zichtbaar)
                            {
                                _ = double.TryParse(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InhBak);
                                // brg_bak is derived only when the inh_bak row is visible; for
                                // example inh_bak 20 and ref_opp 100 give 20 / 100 * 1000 = 200,
                                // stored as an invariant-culture string.
                                this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = ((InhBak / RefOpp) * 1000.0).ToString(CultureInfo.InvariantCulture);
                            }
                            if (this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Zichtbaar)
                            {
                                // InhBak is reused here to hold wat_vra; a failed parse sets it to
                                // 0.
                                _ = double.TryParse(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InhBak);
                                // For example wat_vra 4800 and ref_opp 100: 4800 / 1000 = 4.8, /
                                // 100 = 0.048, * 1000 = 48, / 24 = 2 stored in deb_led.
                                this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (((InhBak / 1000.0) / RefOpp) * 1000.0 / 24.0).ToString(CultureInfo.InvariantCulture);
                            }

                            // Replaces the entry at the original position rather than adding one,
                            // so the list length stays the same.
                            this.ViewModel.Input.Voorzieningen[VoorzieningIndex] = Voorziening;
                            // Setting DialogResult closes a window shown with ShowDialog and hands
                            // true back to the caller.
                            this.DialogResult = true;
                        }
                        else
                            this.ShowMessage("FOUT", "Vul een geldige \nomschrijving in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                    else
                        this.ShowMessage("FOUT", "Vul een \nomschrijving in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                else if (this.ViewModel.Input.Voorzieningen.IndexOf(VoorzieningBestaat).Equals(VoorzieningIndex))
                {
                    // Reached when the only item with this description is the one being edited;
                    // the name is kept as it is and the same two derived values are computed as in
                    // the new-name branch.
                    _ = double.TryParse(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double RefOpp);
                    double InhBak = 0;
                    if (this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Zichtbaar)
                    {
                        _ = double.TryParse(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InhBak);
                        this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = ((InhBak / RefOpp) * 1000.0).ToString(CultureInfo.InvariantCulture);
                    }
                    if (this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Zichtbaar)
                    {
                        _ = double.TryParse(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InhBak);
                        this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (((InhBak / 1000.0) / RefOpp) * 1000.0 / 24.0).ToString(CultureInfo.InvariantCulture);
                    }

                    this.ViewModel.Input.Voorzieningen[VoorzieningIndex] = this.Voorziening;
                    this.DialogResult = true;
                }
                else
                    this.ShowMessage("FOUT", "\"" + this.Voorziening.Omschrijving + "\" \nbestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else
                this.ShowMessage("FOUT", "Vul de gegevens \ncorrect in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);

        }

        #endregion

        #region Operating

        /// <summary>
        /// Closes with false and writes nothing to the list, but does not undo values the bindings
        /// have already written into Voorziening.
        /// </summary>
        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Applies the theme colour scheme to this window's dialog options and shows a MahApps
        /// message dialog over it; Wijzigen does not await the task, so its handler returns at once
        /// while the dialog is open.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow Venster = this;
            Venster.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(Venster, title, message, dialogStyle, Venster.MetroDialogOptions);
        }

        #endregion

        #region Window

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // The cast throws if DataContext holds another type.
            this.ViewModel = (ViewModel)this.DataContext;

            // Grid row for the next control; each filled row adds its RowDefinition before placing
            // controls and then advances Teller, so rows and definitions stay in step.
            int Teller = 0;

            VoorzieningGegevens.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

            // Omschrijving
            Label LabelOmschrijving = new Label()
            {
                Content = "omschrijving",
                VerticalAlignment = VerticalAlignment.Center,
            };
            Grid.SetRow(LabelOmschrijving, Teller);
            Grid.SetColumn(LabelOmschrijving, 0);
            VoorzieningGegevens.Children.Add(LabelOmschrijving);

            Binding BindingOmschrijving = new Binding()
            {
                Source = this.Voorziening,
                Path = new PropertyPath("Omschrijving"),
                FallbackValue = null,
                ValidatesOnExceptions = true,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.TwoWay
            };

            TextBox TbInput = new TextBox()
            {
                Margin = new Thickness(5, 0, 5, 0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Center
            };

            // The description cannot be edited when the active tool does not allow multiple
            // voorzieningen.
            if (!this.ViewModel.Static.Instellingen.ActieveRekentool.MultiVoorziening)
                TbInput.IsEnabled = false;

            TbInput.SetBinding(TextBox.TextProperty, BindingOmschrijving);

            Grid.SetRow(TbInput, Teller);
            Grid.SetColumn(TbInput, 1);
            Grid.SetColumnSpan(TbInput, 2);

            VoorzieningGegevens.Children.Add(TbInput);

            Teller++;

            // Voorziening parameters
            foreach (SysteemOnderdeelParameter VoorzieningParameter in this.ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Voorziening).FirstOrDefault().SysteemOnderdeelParameters)
            {
                // Position in this object's Parameters of the entry whose Naam equals the
                // setting's Code; the binding paths below address that list by this position,
                // fixed at load time.
                int ParameterIndex = this.Voorziening.Parameters.IndexOf(this.Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Code)).FirstOrDefault());

                // Settings that are not visible get no row and do not advance Teller.
                if (VoorzieningParameter.Zichtbaar)
                {
                    VoorzieningGegevens.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                    Label LabelParameter = new Label()
                    {
                        Content = VoorzieningParameter.Omschrijving,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    Grid.SetRow(LabelParameter, Teller);
                    Grid.SetColumn(LabelParameter, 0);
                    VoorzieningGegevens.Children.Add(LabelParameter);

                    // typ_opp is chosen from a list instead of typed as a number, and is bound to
                    // the parameter's String rather than its Double.
                    if (!VoorzieningParameter.Code.Equals("typ_opp"))
                    {
                        Binding BindingParameter = new Binding()
                        {
                            Source = this.Voorziening,
                            Path = new PropertyPath("Parameters[" + ParameterIndex + "].Double"),
                            FallbackValue = null,
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };

                        // DoubleValidation errors are the ones Wijzigen looks for before accepting
                        // the edit.
                        BindingParameter.ValidationRules.Add(new DoubleValidation());

                        TbInput = new TextBox()
                        {
                            Width = 60,
                            HorizontalAlignment = HorizontalAlignment.Right,
                            VerticalAlignment = VerticalAlignment.Center,
                        };

                        TbInput.SetBinding(TextBox.TextProperty, BindingParameter);

                        Grid.SetRow(TbInput, Teller);
                        Grid.SetColumn(TbInput, 1);

                        VoorzieningGegevens.Children.Add(TbInput);

                        Label LabelEenheid = new Label()
                        {
                            Content = VoorzieningParameter.Eenheid,
                            VerticalAlignment = VerticalAlignment.Center
                        };
                        Grid.SetRow(LabelEenheid, Teller);
                        Grid.SetColumn(LabelEenheid, 2);
                        VoorzieningGegevens.Children.Add(LabelEenheid);
                    }
                    else
                    {
                        Binding BindingParameter = new Binding()
                        {
                            Source = this.Voorziening,
                            Path = new PropertyPath("Parameters[" + ParameterIndex + "].String"),
                            FallbackValue = null,
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };

                        // The choices come from Input.DakenLijst; the selected item is written
                        // into the typ_opp parameter through BindingParameter.
                        Binding BindingDaken = new Binding()
                        {
                            Source = this.ViewModel.Input,
                            Path = new PropertyPath("DakenLijst"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };

                        MahApps.Metro.Controls.SplitButton DaktypeCombobox = new MahApps.Metro.Controls.SplitButton()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(5, 0, 5, 0)
                        };

                        DaktypeCombobox.SetBinding(ItemsControl.ItemsSourceProperty, BindingDaken);
                        DaktypeCombobox.SetBinding(Selector.SelectedItemProperty, BindingParameter);

                        Grid.SetRow(DaktypeCombobox, Teller);
                        Grid.SetColumn(DaktypeCombobox, 1);
                        Grid.SetColumnSpan(DaktypeCombobox, 2);

                        VoorzieningGegevens.Children.Add(DaktypeCombobox);
                    }

                    Teller++;
                }
            }

            // Uses the same first system part flagged as Voorziening as the loop above; the
            // percentage row appears only when that part allows disconnection.
            if (this.ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Voorziening).FirstOrDefault().AfkoppelenMogelijk)
            {
                VoorzieningGegevens.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                Label LabelAfkoppelpercentage = new Label()
                {
                    Content = "afkoppelpercentage",
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(LabelAfkoppelpercentage, Teller);
                Grid.SetColumn(LabelAfkoppelpercentage, 0);
                VoorzieningGegevens.Children.Add(LabelAfkoppelpercentage);

                Binding BindingAfkoppelpercentage = new Binding()
                {
                    Source = this.Voorziening,
                    Path = new PropertyPath("AfkoppelPercentage"),
                    FallbackValue = null,
                    ValidatesOnExceptions = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay
                };

                // IntValidation makes a non-integer percentage show an error, which blocks
                // Wijzigen like the other text boxes.
                BindingAfkoppelpercentage.ValidationRules.Add(new IntValidation());

                TbInput = new TextBox()
                {
                    Width = 60,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                };

                TbInput.SetBinding(TextBox.TextProperty, BindingAfkoppelpercentage);

                Grid.SetRow(TbInput, Teller);
                Grid.SetColumn(TbInput, 1);

                VoorzieningGegevens.Children.Add(TbInput);

                Label LabelEenheidOpp = new Label()
                {
                    Content = "%",
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(LabelEenheidOpp, Teller);
                Grid.SetColumn(LabelEenheidOpp, 2);
                VoorzieningGegevens.Children.Add(LabelEenheidOpp);

                Teller++;
            }

            // A final star-sized row takes the remaining height, so the fixed 35-pixel rows stay
            // packed at the top of the grid.
            VoorzieningGegevens.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1.0, GridUnitType.Star) });
        }

        #endregion
    }
}
