/*
 * Builds, in code, a grid that lists check results for the input: errors (Type 1) first, then
 * warnings (Type 0), each section grouped under facility-group and facility labels, with one
 * editable value row per entry and one italic row per message. Each value row binds two-way to the
 * entry's parameter, so edits change the model directly, while destination parameters get a
 * converter-computed label and a button that opens a picker window on the floor-plan window.
 * WindowLoaded reads the ViewModel from DataContext and rebuilds the whole grid from the Fouten
 * field. Simuleren refreshes that field through the main window, rebuilds the grid and starts the
 * simulation after confirmation. Running row counters record where blocks begin and end, so
 * coloured background borders can be added afterwards and sized to span the rows drawn over them.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for FoutControle.xaml
    /// </summary>
    public partial class FoutControle : MetroWindow
    {
        /// <summary>
        /// Entries to show, set by the constructor and replaced by Simuleren before a rebuild.
        /// WindowLoaded filters them by Type, with 1 drawn as an error and 0 as a warning; entries
        /// with any other Type are not drawn.
        /// </summary>
        ObservableCollection<Fout> Fouten;

        /// <summary>
        /// Only stores the caller's collection; nothing is drawn until WindowLoaded runs, and by
        /// then DataContext must hold a ViewModel.
        /// </summary>
        public FoutControle(ObservableCollection<Fout> Fouten)
        {
            InitializeComponent();

            this.Fouten = Fouten;
        }

        /// <summary>
        /// Rebuilds FoutenGrid from scratch. Teller is the index of the next free grid row, and
        /// every RowDefinition added is matched by one Teller increment, so children and row
        /// definitions stay in step. StartTellerVoorziening marks the label row of the current
        /// facility and is not reset between the two passes.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Direct cast, so a DataContext of another type throws here, and a null one fails at
            // the first facility lookup below.
            ViewModel ViewModel = (ViewModel)this.DataContext;

            //Teller voor aantal rijen
            int Teller = 0;

            //Bijhouden van voorzieningen
            int StartTellerVoorziening = 0;
            int StartTellerVoorzieningGroep = 0;

            //Bijhouden van fouten en waarschuwingen
            int StartTellerFout = 0;
            // Row range of the error entries, used for the red stripe in column 0. The end is
            // exclusive, so end minus start is the number of rows.
            int EindTellerFout = 0;
            // Same range for warnings, used for the orange stripe.
            int StartTellerWaarschuwing = 0;
            int EindTellerWaarschuwing = 0;

            // Clearing both the children and the row definitions lets the method run again, as
            // Simuleren does, without stacking a second copy of the list.
            FoutenGrid.Children.Clear();
            FoutenGrid.RowDefinitions.Clear();

            // Two passes, Type 1 then Type 0, so all errors sit above all warnings. The current
            // group and facility are reset per pass, so a facility with both errors and warnings
            // gets its labels once in each section.
            for (int Type = 1; Type >= 0; Type--)
            {
                Voorziening VoorzieningHuidig = null;
                VoorzieningGroep VoorzieningGroepHuidig = null;

                // Whether this pass has written its count header yet; the switch below only acts
                // on the first entry of the pass.
                bool AantalFoutenBoven = false;
                bool AantalWaarschuwingenBoven = false;

                // Entries keep their order from Fouten. Group and facility labels are written only
                // when they differ from the previous entry, so entries of one facility that are
                // not adjacent repeat the labels.
                foreach (Fout Fout in Fouten.Where(Parameter => Parameter.Type.Equals(Type)))
                {
                    switch (Fout.Type)
                    {
                        case 1:
                            if (AantalFoutenBoven == false)
                            {
                                if (Fouten.Where(Parameter => Parameter.Type.Equals(1)).Count() > 0)
                                {
                                    FoutenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                                    // The number counts only entries carrying at least one
                                    // message, while the header appears for any Type 1 entry:
                                    // three errors of which two have messages give "2 fout(en)
                                    // gevonden.".
                                    Label AantalFouten = new Label() { Content = Fouten.Where(Parameter => Parameter.Type.Equals(1) && Parameter.Meldingen.Count > 0).Count() + " fout(en) gevonden.", VerticalAlignment = VerticalAlignment.Center, FontWeight = FontWeights.SemiBold };
                                    Grid.SetRow(AantalFouten, Teller);
                                    Grid.SetColumn(AantalFouten, 0);
                                    Grid.SetColumnSpan(AantalFouten, 3);
                                    FoutenGrid.Children.Add(AantalFouten);

                                    Teller++;

                                    // The error block, and with it the red stripe, starts on the
                                    // row after this header.
                                    StartTellerFout = Teller;
                                }

                                AantalFoutenBoven = true;
                            }

                            break;

                        case 0:
                            if (AantalWaarschuwingenBoven == false)
                            {
                                if (Fouten.Where(Parameter => Parameter.Type.Equals(0)).Count() > 0)
                                {
                                    FoutenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                                    // Same counting rule as for errors, over Type 0 entries; the
                                    // orange stripe starts on the row after this header.
                                    Label AantalWaarschuwingen = new Label() { Content = Fouten.Where(Parameter => Parameter.Type.Equals(0) && Parameter.Meldingen.Count > 0).Count() + " waarschuwing(en) gevonden.", VerticalAlignment = VerticalAlignment.Center, FontWeight = FontWeights.SemiBold };
                                    Grid.SetRow(AantalWaarschuwingen, Teller);
                                    Grid.SetColumn(AantalWaarschuwingen, 0);
                                    Grid.SetColumnSpan(AantalWaarschuwingen, 3);
                                    FoutenGrid.Children.Add(AantalWaarschuwingen);

                                    Teller++;

                                    StartTellerWaarschuwing = Teller;
                                }

                                AantalWaarschuwingenBoven = true;
                            }

                            break;
                    }

                    // Set when a group label has just been written, so the facility label can sit
                    // directly under it without the 5-pixel spacer row.
                    bool labelBoven = false;

                    //Voorziening ophalen
                    Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(Fout.Parameter)).FirstOrDefault();
                    // A parameter held by no facility is shown under a made-up "ondergrond"
                    // facility in group "bodem". That facility has no Onderdeel, which the lookup
                    // below depends on.
                    if (Voorziening == null)
                    {
                        Voorziening = new Voorziening()
                        {
                            Omschrijving = "ondergrond",
                            Groep = new VoorzieningGroep()
                            {
                                Omschrijving = "bodem"
                            }
                        };
                    }

                    //Voorzieningsgroep plaatsen
                    if (Voorziening.Groep.Equals(VoorzieningGroepHuidig) == false)
                    {
                        // The group label spans columns 1 and 2 with a -5 left margin, so it
                        // stands slightly left of the facility labels, which use a +5 margin.
                        FoutenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                        Label LabelVoorzieningGroep = new Label() { Content = Voorziening.Groep.Omschrijving, VerticalAlignment = VerticalAlignment.Center, FontWeight = FontWeights.SemiBold, Margin = new Thickness(-5, 0, 0, 0) };
                        Grid.SetRow(LabelVoorzieningGroep, Teller);
                        Grid.SetColumn(LabelVoorzieningGroep, 1);
                        Grid.SetColumnSpan(LabelVoorzieningGroep, 2);
                        FoutenGrid.Children.Add(LabelVoorzieningGroep);

                        Teller++;

                        // Remembering the group lets later entries of the same group skip this
                        // label.
                        VoorzieningGroepHuidig = Voorziening.Groep;
                        labelBoven = true;
                    }

                    //Rechthoek voorzieningsnaam achter fouten en waarschuwingen plaatsen en voorziening label toevoegen
                    if (Voorziening.Equals(VoorzieningHuidig) == false)
                    {
                        // Between two facilities of one group, a 5-pixel spacer row keeps their
                        // grey backgrounds apart.
                        if (labelBoven == false)
                        {
                            FoutenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(5) });
                            Teller++;
                        }

                        FoutenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                        Label LabelVoorziening = new Label() { Content = Voorziening.Omschrijving, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5, 0, 0, 0), FontWeight = FontWeights.SemiBold };
                        Grid.SetRow(LabelVoorziening, Teller);
                        Grid.SetColumn(LabelVoorziening, 1);
                        Grid.SetColumnSpan(LabelVoorziening, 2);
                        FoutenGrid.Children.Add(LabelVoorziening);

                        // Only a facility that follows another in the same pass closes the
                        // previous one's grey background here; the last facility of each pass is
                        // closed after the loop.
                        if (VoorzieningHuidig != null)
                        {
                            Border RechthoekVoorziening = new Border() { HorizontalAlignment = HorizontalAlignment.Stretch, Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"), Margin = new Thickness(0, 0, 5, 0) };
                            // ZIndex -1 draws the border behind the labels and inputs in its rows;
                            // from column 1 with a span of 4 it covers columns 1 to 4.
                            Panel.SetZIndex(RechthoekVoorziening, -1);
                            Grid.SetRow(RechthoekVoorziening, StartTellerVoorziening);
                            Grid.SetColumn(RechthoekVoorziening, 1);
                            // Stops before the spacer or group-label row just added. Example:
                            // previous label at row 3, an entry row 4 and a message row 5, then a
                            // spacer at 6 and the new label at 7 give 7 - 3 - 1 = 3 rows, rows 3
                            // to 5.
                            Grid.SetRowSpan(RechthoekVoorziening, Teller - StartTellerVoorziening - 1);
                            Grid.SetColumnSpan(RechthoekVoorziening, 4);
                            FoutenGrid.Children.Add(RechthoekVoorziening);
                        }

                        VoorzieningHuidig = Voorziening;

                        // The new facility's block begins at its own label row; Teller then moves
                        // on to the first entry row.
                        StartTellerVoorziening = Teller;
                        Teller++;
                    }

                    // Row for the entry itself: description in column 1, value in column 2, unit
                    // or picker button from column 3.
                    FoutenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                    // OnderdeelParameter supplies the label text and unit; ParameterBestemming
                    // switches the value cell to the destination display further down.
                    SysteemOnderdeelParameter OnderdeelParameter = null;
                    bool ParameterBestemming = false;

                    //Zoeken of de fouten erbij hoort, op basis van voorziening
                    if (Voorziening.Onderdeel != null)
                    {
                        // First lookup: the definition in the facility's own component whose Code
                        // equals the parameter name.
                        OnderdeelParameter = Voorziening.Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals(Fout.Parameter.Naam)).FirstOrDefault();
                    }
                    else
                    {
                        // With no component, the row gets this fixed description and unit, and
                        // because OnderdeelParameter is then non-null, every later lookup is
                        // skipped.
                        OnderdeelParameter = new SysteemOnderdeelParameter() { Omschrijving = "doorlatendheid verticaal", Eenheid = "mm/d" };
                    }

                    if (OnderdeelParameter == null)
                    {
                        // Second lookup: the component, in the group's parent list, whose
                        // Omschrijving equals the facility's Omschrijving, then its definition
                        // with the same Code.
                        SysteemOnderdeel Onderdeel = Voorziening.Groep.Groep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.Omschrijving)).FirstOrDefault();
                        if (Onderdeel != null)
                        {
                            OnderdeelParameter = Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals(Fout.Parameter.Naam)).FirstOrDefault();
                        }
                    }

                    Parameter Bestemming = null;

                    //Zoeken op basis van alleen het parameter (eventueel met "bst_" ervoor)
                    if (OnderdeelParameter == null)
                    {
                        // The two lookups above are repeated with "bst_" in front of the name; a
                        // match marks the entry as a destination instead of a plain value.
                        OnderdeelParameter = Voorziening.Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("bst_" + Fout.Parameter.Naam)).FirstOrDefault();
                        if (OnderdeelParameter == null)
                        {
                            SysteemOnderdeel Onderdeel = Voorziening.Groep.Groep.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.Omschrijving)).FirstOrDefault();
                            if (Onderdeel != null)
                            {
                                OnderdeelParameter = Onderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Code.Equals("bst_" + Fout.Parameter.Naam)).FirstOrDefault();
                            }
                        }

                        //Bestemmingsparameter van de voorziening ophalen
                        if (OnderdeelParameter != null)
                        {
                            // The facility's own parameter named "bst_" plus the name supplies the
                            // destination text for the picker; it may be null when the facility
                            // has no such parameter, and ParameterBestemming is set either way.
                            Bestemming = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_" + Fout.Parameter.Naam)).FirstOrDefault();

                            ParameterBestemming = true;
                        }
                    }

                    //Terugslagklep
                    if (Fout.Parameter.Naam.Equals("drl_klep_aan") || Fout.Parameter.Naam.Equals("drl2_klep_aan"))
                    {
                        // Both valve switches get the fixed label "terugslagklep", replacing any
                        // lookup result, and are shown as toggles below.
                        OnderdeelParameter = new SysteemOnderdeelParameter() { Omschrijving = "terugslagklep" };
                    }

                    //fout.Label toevoegen
                    Label Label = new Label() { Content = OnderdeelParameter?.Omschrijving ?? Fout.Parameter.Naam, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5, 0, 0, 0) };
                    Grid.SetRow(Label, Teller);
                    Grid.SetColumn(Label, 1);
                    FoutenGrid.Children.Add(Label);

                    //Waarde toevoegen (afhankelijk van parameter: double of boolean)
                    if (ParameterBestemming == false)
                    {
                        // The two valve parameters get a toggle bound to Bool; every other
                        // non-destination parameter gets a text box bound to Double and a unit
                        // label.
                        if (Fout.Parameter.Naam.Equals("drl_klep_aan") || Fout.Parameter.Naam.Equals("drl2_klep_aan"))
                        {
                            // Two-way with a PropertyChanged trigger, so each toggle writes
                            // straight into the parameter and an exception from its setter is
                            // shown as a validation error.
                            Binding ParameterBinding = new Binding()
                            {
                                Source = Fout.Parameter,
                                Path = new PropertyPath("Bool"),
                                FallbackValue = null,
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay
                            };

                            MahApps.Metro.Controls.ToggleSwitch ParameterWaarde = new MahApps.Metro.Controls.ToggleSwitch() { Width = 65, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
                            ParameterWaarde.SetBinding(ToggleSwitch.IsCheckedProperty, ParameterBinding);
                            Grid.SetRow(ParameterWaarde, Teller);
                            Grid.SetColumn(ParameterWaarde, 2);
                            FoutenGrid.Children.Add(ParameterWaarde);
                        }
                        else
                        {
                            // Each keystroke is pushed into Double; text that cannot be converted,
                            // or that makes the setter throw, is flagged as a validation error on
                            // the text box.
                            Binding ParameterBinding = new Binding()
                            {
                                Source = Fout.Parameter,
                                Path = new PropertyPath("Double"),
                                FallbackValue = null,
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay
                            };

                            TextBox ParameterWaarde = new TextBox() { Width = 60, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center };
                            ParameterWaarde.SetBinding(TextBox.TextProperty, ParameterBinding);
                            Grid.SetRow(ParameterWaarde, Teller);
                            Grid.SetColumn(ParameterWaarde, 2);
                            FoutenGrid.Children.Add(ParameterWaarde);
                            // Writes the current text straight back to the parameter, so the
                            // setter runs once when the row is built and a value it rejects is
                            // marked without waiting for an edit.
                            ParameterWaarde.GetBindingExpression(TextBox.TextProperty).UpdateSource();

                            // Empty when no definition was found, because OnderdeelParameter can
                            // still be null here.
                            Label ParameterEenheid = new Label() { Content = OnderdeelParameter?.Eenheid, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5, 0, 0, 0) };
                            Grid.SetRow(ParameterEenheid, Teller);
                            Grid.SetColumn(ParameterEenheid, 3);
                            Grid.SetColumnSpan(ParameterEenheid, 2);
                            FoutenGrid.Children.Add(ParameterEenheid);
                        }
                    }
                    else
                    {
                        //Binding voor label Bestemming
                        MultiBinding BestemmingBinding = new MultiBinding()
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new BestemmingConverter()
                        };

                        //Binding op de bestemmingsparameter
                        Binding ParameterBinding = new Binding()
                        {
                            Source = Bestemming,
                            Path = new PropertyPath("String"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };

                        //Binding op het ID in de parameterwaarde
                        Binding ParameterWaardeBinding = new Binding()
                        {
                            Source = Fout.Parameter,
                            Path = new PropertyPath("Int"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };

                        //Binding Voorzieningen om te refreshen bij iedere wijziging
                        Binding VoorzieningenBinding = new Binding()
                        {
                            Source = ViewModel.Input,
                            Path = new PropertyPath("Voorzieningen"),
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };

                        // The converter receives, in this order, the stored ID, the facility and
                        // the facility list. ParameterBinding is not part of this binding; it is
                        // only handed to the picker.
                        BestemmingBinding.Bindings.Add(ParameterWaardeBinding);
                        BestemmingBinding.Bindings.Add(new Binding() { Source = Voorziening });
                        BestemmingBinding.Bindings.Add(VoorzieningenBinding);

                        //Bestemming label
                        Label BestemmingLabel = new Label() { Width = 100, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 0), FontWeight = FontWeights.SemiBold };
                        BestemmingLabel.SetBinding(ContentControl.ContentProperty, BestemmingBinding);
                        Grid.SetRow(BestemmingLabel, Teller);
                        Grid.SetColumn(BestemmingLabel, 2);
                        Grid.SetColumnSpan(BestemmingLabel, 2);
                        FoutenGrid.Children.Add(BestemmingLabel);

                        //Bestemming selecteer button
                        Button BestemmingenKiezenButton = new Button()
                        {
                            ToolTip = "bestemming selecteren",
                            Style = (Style)FindResource("BlauweKnop"),
                            Width = 25,
                            Height = 25,
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Margin = new Thickness(0, 0, 10, 0),
                            Padding = new Thickness(0),
                        };
                        // The handler captures the definition's description as the picker title,
                        // plus both bindings, whose Source objects are the two parameters the
                        // picker works on.
                        BestemmingenKiezenButton.Click += (_sender, _e) => BestemmingKiezen(sender, new RoutedEventArgs(), OnderdeelParameter.Omschrijving, ParameterBinding, ParameterWaardeBinding);

                        //Rechthoek waarvan de vulling het benodigde icoon vormt
                        Rectangle BestemmingenKiezenIcon = new Rectangle() { Width = 15, Height = 15 };
                        // The icon takes the button's Foreground as its fill, and the resource
                        // visual used as opacity mask cuts out its shape, so the icon colour
                        // follows the button.
                        BestemmingenKiezenIcon.SetBinding(Shape.FillProperty, new Binding() { Path = new PropertyPath("Foreground"), RelativeSource = new RelativeSource() { AncestorType = typeof(Button) } });
                        BestemmingenKiezenIcon.OpacityMask = new VisualBrush() { Stretch = Stretch.Fill, Visual = (Visual)FindResource("appbar_cursor_hand") };

                        BestemmingenKiezenButton.Content = BestemmingenKiezenIcon;
                        Grid.SetRow(BestemmingenKiezenButton, Teller);
                        Grid.SetColumn(BestemmingenKiezenButton, 3);
                        Grid.SetColumnSpan(BestemmingenKiezenButton, 2);
                        FoutenGrid.Children.Add(BestemmingenKiezenButton);
                    }

                    // Moves past the entry row before its messages are laid out.
                    Teller++;

                    // One 30-pixel italic row per message in the form "Code - Bericht"; an entry
                    // without messages has only its value row.
                    foreach (Foutmelding Foutmelding in Fout.Meldingen)
                    {
                        FoutenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30) });

                        Label FoutmeldingLabel = new Label() { Content = Foutmelding.Code + " - " + Foutmelding.Bericht, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(5, 0, 0, 0), FontStyle = FontStyles.Italic };
                        Grid.SetRow(FoutmeldingLabel, Teller);
                        Grid.SetColumn(FoutmeldingLabel, 1);
                        Grid.SetColumnSpan(FoutmeldingLabel, 3);
                        FoutenGrid.Children.Add(FoutmeldingLabel);

                        Teller++;
                    }

                    // Updated after every entry, so by the end of the pass it holds the row after
                    // the last entry of that type.
                    switch (Fout.Type)
                    {
                        case 1:
                            EindTellerFout = Teller;
                            break;

                        case 0:
                            EindTellerWaarschuwing = Teller;
                            break;
                    }
                }

                // Red stripe in column 0 from the first error row to the last, header excluded. In
                // the warning pass this flag is false again, so the stripe is drawn only once.
                if (AantalFoutenBoven)
                {
                    Border Rechthoek = new Border() { HorizontalAlignment = HorizontalAlignment.Stretch, Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFF0000"), Margin = new Thickness(0, 0, 5, 0) };
                    Panel.SetZIndex(Rechthoek, -1);
                    Grid.SetRow(Rechthoek, StartTellerFout);
                    Grid.SetColumn(Rechthoek, 0);
                    Grid.SetRowSpan(Rechthoek, EindTellerFout - StartTellerFout);
                    FoutenGrid.Children.Add(Rechthoek);
                }

                // Orange stripe over the warning rows, drawn in the second pass only.
                if (AantalWaarschuwingenBoven)
                {
                    Border Rechthoek = new Border() { HorizontalAlignment = HorizontalAlignment.Stretch, Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFA500"), Margin = new Thickness(0, 0, 5, -0) };
                    Panel.SetZIndex(Rechthoek, -1);
                    Grid.SetRow(Rechthoek, StartTellerWaarschuwing);
                    Grid.SetColumn(Rechthoek, 0);
                    Grid.SetRowSpan(Rechthoek, EindTellerWaarschuwing - StartTellerWaarschuwing);
                    FoutenGrid.Children.Add(Rechthoek);
                }

                // Closes the grey background of the pass's last facility. With no following spacer
                // or label, the span runs right up to Teller; the check keeps a pass without
                // entries from drawing one.
                if (Fouten.Where(Parameter => Parameter.Type.Equals(Type)).Count() > 0)
                {
                    Border Rechthoek = new Border() { HorizontalAlignment = HorizontalAlignment.Stretch, Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"), Margin = new Thickness(0, 0, 5, 0) };
                    Panel.SetZIndex(Rechthoek, -1);
                    Grid.SetRow(Rechthoek, StartTellerVoorziening);
                    Grid.SetColumn(Rechthoek, 1);
                    Grid.SetRowSpan(Rechthoek, Teller - StartTellerVoorziening);
                    Grid.SetColumnSpan(Rechthoek, 4);
                    FoutenGrid.Children.Add(Rechthoek);
                }
            }
        }

        /// <summary>
        /// Re-runs the checks through the main window, shows the fresh list, and starts the
        /// calculation unless errors remain and the user declines. Warnings alone do not prompt.
        /// </summary>
        private async void Simuleren(object sender, RoutedEventArgs e)
        {
            bool Doorgaan = false;

            // The local hides the field; copying it into the field first is what makes
            // WindowLoaded draw the new result.
            ObservableCollection<Fout> Fouten = MainWindow.Window.FoutenControleren();
            this.Fouten = Fouten;
            WindowLoaded(sender, e);

            //Controle op aantal fouten
            if (Fouten.Where(Parameter => Parameter.Type.Equals(1)).Count() > 0)
            {
                // As in the header, the text counts only errors that have messages, while any Type
                // 1 entry triggers the question.
                MessageDialogResult FoutenDoorgaan = await this.ShowMessage("SIMULEREN", Fouten.Where(Parameter => Parameter.Type.Equals(1) && Parameter.Meldingen.Count > 0).Count() + " fout(en).\n\nWilt u toch simuleren?", MessageDialogStyle.AffirmativeAndNegative);
                if (FoutenDoorgaan.Equals(MessageDialogResult.Affirmative))
                {
                    Doorgaan = true;
                }
            }
            else
            {
                Doorgaan = true;
            }

            //Starten simulatie
            if (Doorgaan)
            {
                // The window closes only after the start call returns; declining leaves it open
                // with the refreshed list.
                MainWindow.Window.SimulatieRekenenStarten(true);
                this.Close();
            }
        }

        //Close window
        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the destination picker as a window owned by the floor-plan window, shown with Show
        /// rather than ShowDialog so it does not block, and puts the floor-plan window into
        /// selection mode for the same two parameters.
        /// </summary>
        private void BestemmingKiezen(object sender, RoutedEventArgs e, string Title, Binding BestemmingParameter, Binding BestemmingWaardeParameter)
        {
            ViewModel ViewModel = (ViewModel)this.DataContext;
            // Finds the facility whose Parameters contain both binding sources, using Contains
            // through the cast to IEnumerable<object>, and gives the picker its position in
            // Voorzieningen.
            int VoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(Parameter => ((IEnumerable<object>)Parameter.Parameters).Contains(BestemmingParameter.Source) && ((IEnumerable<object>)Parameter.Parameters).Contains(BestemmingWaardeParameter.Source)).FirstOrDefault());

            // Stored on the floor-plan window, so a later click replaces the stored reference with
            // a new picker.
            MainWindow.Window.Plattegrond.BestemmingKiezenWindow = new BestemmingKiezen(Title, BestemmingParameter.Source as Parameter, BestemmingWaardeParameter.Source as Parameter, VoorzieningIndex) { DataContext = this.DataContext, Owner = MainWindow.Window.Plattegrond };
            MainWindow.Window.Plattegrond.BestemmingKiezenWindow.Show();

            // The floor-plan window gets the same destination and ID parameters that were handed
            // to the picker.
            MainWindow.Window.Plattegrond.BestemmingSelecteren = true;
            MainWindow.Window.Plattegrond.BestemmingParameter = BestemmingParameter.Source as Parameter;
            MainWindow.Window.Plattegrond.BestemmingWaardeParameter = BestemmingWaardeParameter.Source as Parameter;
        }

        /// <summary>
        /// Shows a MahApps message dialog inside this window using the theme colour scheme and
        /// returns the button the user chose. It changes this window's MetroDialogOptions, so the
        /// scheme also applies to later dialogs.
        /// </summary>
        public async System.Threading.Tasks.Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;

            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;

            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
