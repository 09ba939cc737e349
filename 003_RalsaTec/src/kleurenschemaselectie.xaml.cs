/*
 * Edits the colour schemes used by the land-use tools. On load it selects the scheme whose Code
 * matches the saved KleurenschemaCode and builds one tab per tool of type Grondgebruik. Each tab
 * has a grid row per kind, holding a ColorPicker bound two-way into the current scheme by
 * position. Every colour change rewrites that scheme's XML file. Nieuw copies the current scheme
 * under a new name and code, Verwijderen deletes a non-default scheme, and Selecteren stores the
 * chosen code in the user settings. ViewModel is only set in WindowLoaded, so the button handlers
 * depend on the window having loaded.
 */
namespace RalsaTec {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml;
    using MahApps.Metro.Controls.Dialogs;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using MahApps.Metro.Controls;
    using Xceed.Wpf.Toolkit;
    using System.Windows.Data;

    public partial class KleurenschemaSelectie : MahApps.Metro.Controls.MetroWindow, INotifyPropertyChanged {
        /// <summary>
        /// Raising PropertyChanged here matters because every picker binding starts at this
        /// property, so replacing the scheme rebinds all pickers to the new scheme's colours.
        /// </summary>
        private Kleurenschema _kleurenschema;
        public Kleurenschema Kleurenschema {
            get { return _kleurenschema; }
            set { this._kleurenschema = value; this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Kleurenschema")); }
        }

        private ViewModel ViewModel;

        public event PropertyChangedEventHandler PropertyChanged;

        public KleurenschemaSelectie() {
            InitializeComponent();
        }

        /// <summary>
        /// Shows a MahApps message over this window using the theme colours; the returned task
        /// completes with the button the user pressed.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle) {
            MahApps.Metro.Controls.MetroWindow window = this;
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(window, title, message, dialogStyle, window.MetroDialogOptions);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e) {
            this.ViewModel = (ViewModel)DataContext;
            // FirstOrDefault leaves Kleurenschema null when no scheme has the saved code; the
            // picker bindings then have no value, and KleurAanpassen does not save.
            this.Kleurenschema = this.ViewModel.Static.Kleurenschemas.Where(Parameter => Parameter.Code.Equals(RalsaTec.Properties.Settings.Default.KleurenschemaCode)).FirstOrDefault();

            foreach(Rekentool Rekentool in this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(Rekentool.Soort.Grondgebruik))) {
                // RowIndex restarts at zero for each tool because each tab gets its own grid.
                int RowIndex = 0;
                System.Windows.Controls.TabItem TabItem = new System.Windows.Controls.TabItem { Header = Rekentool.Code.ToUpper() };
                MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(TabItem, 16);
                this.KleurenschemaControl.Items.Add(TabItem);
                int SubRowIndex = 0;
                Grid Grid = new Grid();
                // The columns are the group label (stretching), the kind label at 85 px, the
                // picker at 45 px, and an empty 5 px column; the group label spans the first
                // three.
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(85) });
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
                foreach(SysteemOnderdeelGroep Grondgebruikgroep in Rekentool.SysteemOnderdeelGroepen) {
                    // Each group adds one row and puts its label in column 0 at the current
                    // RowIndex without advancing it, so the group's first kind shares this row.
                    // For example, a group with three kinds takes three rows, with the label
                    // beside the first kind.
                    Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
                    System.Windows.Controls.Label GroepLabel = new System.Windows.Controls.Label {
                        Content = Grondgebruikgroep.Omschrijving,
                        FontWeight = FontWeights.SemiBold,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    Grid.SetRow(GroepLabel, RowIndex);
                    Grid.SetColumn(GroepLabel, 0);
                    Grid.SetColumnSpan(GroepLabel, 3);
                    Grid.Children.Add(GroepLabel);
                    foreach(SysteemOnderdeelSoort Grondgebruiksoort in Grondgebruikgroep.SysteemOnderdeelSoorten) {
                        SubRowIndex++;
                        // Only kinds after the first add a row, because the first reuses the
                        // group's row.
                        if(Grondgebruikgroep.SysteemOnderdeelSoorten.IndexOf(Grondgebruiksoort) > 0) {
                            Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
                        }
                        System.Windows.Controls.Label SubLabel = new System.Windows.Controls.Label {
                            Content = Grondgebruiksoort.Omschrijving,
                            VerticalAlignment = VerticalAlignment.Center
                        };
                        Grid.SetRow(SubLabel, RowIndex);
                        Grid.SetColumn(SubLabel, 1);
                        Grid.Children.Add(SubLabel);
                        // The path addresses the scheme by position, not by code. The tool index
                        // counts only Grondgebruik tools, in loop order, so with tools A
                        // (Grondgebruik), B (other) and C (Grondgebruik), C maps to Rekentools[1].
                        // The scheme's tools, groups and kinds must therefore be in the same order
                        // as the ViewModel's lists. Because Source is this window, the path is
                        // re-evaluated whenever Kleurenschema changes.
                        Binding Binding = new Binding {
                            Source = this,
                            Path = new PropertyPath("Kleurenschema.Rekentools[" + this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Type.Equals(Rekentool.Soort.Grondgebruik)).ToList().IndexOf(Rekentool).ToString() + "].Groepen[" + Rekentool.SysteemOnderdeelGroepen.IndexOf(Grondgebruikgroep).ToString() + "].Soorten[" + Grondgebruikgroep.SysteemOnderdeelSoorten.IndexOf(Grondgebruiksoort).ToString() + "].Kleur"),
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        };
                        ColorPicker ColorPicker = new ColorPicker() {
                            Height = 25,
                            ShowDropDownButton = false,
                            ShowAdvancedButton = false,
                            DisplayColorAndName = false,
                            ColorMode = ColorMode.ColorCanvas,
                            UsingAlphaChannel = false
                        };
                        ColorPicker.SetBinding(ColorPicker.SelectedColorProperty, Binding);
                        // Every colour change saves the whole scheme file through KleurAanpassen.
                        ColorPicker.SelectedColorChanged += KleurAanpassen;
                        Grid.SetRow(ColorPicker, RowIndex);
                        Grid.SetColumn(ColorPicker, 2);
                        Grid.Children.Add(ColorPicker);
                        RowIndex++;
                    }
                }
                ScrollViewer ScrollViewer = new ScrollViewer {
                    Content = Grid
                };
                TabItem.Content = ScrollViewer;
            }
            this.KleurenschemaControl.SelectedIndex = 0;
        }

        private void Selecteren(object sender, RoutedEventArgs e) {
            // Stores the chosen code so that the next WindowLoaded preselects it, and Save
            // persists the user settings.
            RalsaTec.Properties.Settings.Default.KleurenschemaCode = this.Kleurenschema.Code;
            RalsaTec.Properties.Settings.Default.Save();
            this.DialogResult = true;
        }

        private void Annuleren(object sender, RoutedEventArgs e) {
            this.DialogResult = false;
        }

        private void Nieuw(object sender, RoutedEventArgs e) {
            // The continuation runs on the UI synchronisation context; a cancelled or blank name
            // does nothing.
            DialogManager.ShowInputAsync(this, "NIEUW KLEUEREN- SCHEMA", "Geef een naam op.").ContinueWith(Parameter => {
                if(!String.IsNullOrWhiteSpace(Parameter.Result)) {
                    // Names are compared with exact, case-sensitive equality, so a name that
                    // differs only in case is accepted.
                    if(this.ViewModel.Static.Kleurenschemas.Where(SubParameter => SubParameter.Naam.Equals(Parameter.Result)).Count() > 0) {
                        ShowMessage("FOUT", "\"" + Parameter.Result + "\" bestaat al.", MessageDialogStyle.Affirmative);
                    } else {
                        this.Dispatcher.Invoke(() => {
                        double TotalSeconds;
                        // The seconds elapsed since the DateTime in this line, by the local clock,
                        // are round-tripped through an invariant-culture string and then cut to a
                        // whole number by the Int32 cast. The code is that number in hex plus the
                        // user ID; for example, 255.6 seconds with GebruikerID 7 gives FF-7.
                        double.TryParse((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out TotalSeconds);
                        Int64 RoundedTotalSeconds = (Int32)TotalSeconds;
                        string Code = RoundedTotalSeconds.ToString("X") + "-" + RalsaTec.Properties.Settings.Default.GebruikerID.ToString();
                        // Default is false so the copy can later be removed with Verwijderen.
                        Kleurenschema NewKleurenschema = new Kleurenschema {
                            Naam = Parameter.Result,
                            Code = Code,
                            Default = false,
                            Rekentools = new ObservableCollection<RekentoolKleurenschema>()
                        };
                        // Copies the current scheme level by level into new collections, carrying
                        // over codes, descriptions and colours. The copy keeps the order that the
                        // positional picker bindings rely on.
                        foreach(RekentoolKleurenschema RekentoolKleurenschema in this.Kleurenschema.Rekentools) {
                            RekentoolKleurenschema NewRekentoolKleurenschema = new RekentoolKleurenschema {
                                Code = RekentoolKleurenschema.Code,
                                Groepen = new ObservableCollection<GroepKleurenschema>()
                            };
                            foreach(GroepKleurenschema GroepKleurenschema in RekentoolKleurenschema.Groepen) {
                                GroepKleurenschema NewGroepKleurenschema = new GroepKleurenschema {
                                    Code = GroepKleurenschema.Code,
                                    Omschrijving = GroepKleurenschema.Omschrijving,
                                    Soorten = new ObservableCollection<SoortKleurenschema>()
                                };
                                foreach(SoortKleurenschema Grondgebruiken in GroepKleurenschema.Soorten) {
                                    SoortKleurenschema NewGrondgebruiken = new SoortKleurenschema {
                                        Code = Grondgebruiken.Code,
                                        Omschrijving = Grondgebruiken.Omschrijving,
                                        Kleur = Grondgebruiken.Kleur
                                    };
                                    NewGroepKleurenschema.Soorten.Add(NewGrondgebruiken);
                                }
                                NewRekentoolKleurenschema.Groepen.Add(NewGroepKleurenschema);
                            }
                            NewKleurenschema.Rekentools.Add(NewRekentoolKleurenschema);
                        }
                        // The new scheme joins the shared list, becomes current (which rebinds the
                        // pickers) and is written to disk at once.
                        this.ViewModel.Static.Kleurenschemas.Add(NewKleurenschema);
                        this.Kleurenschema = NewKleurenschema;
                        KleurenschemaOpslaan();
                        });
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void Verwijderen(object sender, RoutedEventArgs e) {
            // Default schemes cannot be removed; for them the call does nothing.
            if(!this.Kleurenschema.Default) {
                string DefaultsPath = Path.Combine(this.ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults");
                string ExclusiefPath = Path.Combine(DefaultsPath, "_kleurenschemas");
                // This is the same path that KleurenschemaOpslaan writes, built from the scheme's
                // Code.
                string FilePath = Path.Combine(ExclusiefPath, this.Kleurenschema.Code + ".xml");
                if(File.Exists(FilePath)) {
                    File.Delete(FilePath);
                }
                this.ViewModel.Static.Kleurenschemas.Remove(this.Kleurenschema);
                // Falls back to the first remaining scheme, or to null if the list is now empty.
                this.Kleurenschema = this.ViewModel.Static.Kleurenschemas.FirstOrDefault();
            }
        }

        /// <summary>
        /// Writes the current scheme to _defaults/_kleurenschemas/&lt;Code&gt;.xml under the
        /// projects directory, creating the folder if needed and replacing any existing file. The
        /// code appears only in the file name. Elements nest as kleurenschema, rekentool,
        /// grondgebruik (one per group) and soort, with each soort carrying its kleur.
        /// </summary>
        private void KleurenschemaOpslaan() {
            string DefaultsPath = Path.Combine(this.ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults");
            string ExclusiefPath = Path.Combine(DefaultsPath, "_kleurenschemas");
            if(!Directory.Exists(ExclusiefPath)) {
                Directory.CreateDirectory(ExclusiefPath);
            }
            string FilePath = Path.Combine(ExclusiefPath, this.Kleurenschema.Code + ".xml");
            using(XmlWriter XmlWriter = XmlWriter.Create(FilePath)) {
                XmlWriter.WriteStartDocument();
                XmlWriter.WriteStartElement("kleurenschema");
                XmlWriter.WriteAttributeString("naam", this.Kleurenschema.Naam);
                // bool.ToString writes True or False.
                XmlWriter.WriteAttributeString("default", this.Kleurenschema.Default.ToString());
                foreach(RekentoolKleurenschema Rekentool in this.Kleurenschema.Rekentools) {
                    XmlWriter.WriteStartElement("rekentool");
                    XmlWriter.WriteAttributeString("code", Rekentool.Code);
                    foreach(GroepKleurenschema Groep in Rekentool.Groepen) {
                        XmlWriter.WriteStartElement("grondgebruik");
                        XmlWriter.WriteAttributeString("code", Groep.Code);
                        foreach(SoortKleurenschema Grondgebruik in Groep.Soorten) {
                            XmlWriter.WriteStartElement("soort");
                            XmlWriter.WriteAttributeString("code", Grondgebruik.Code);
                            XmlWriter.WriteAttributeString("kleur", Grondgebruik.Kleur.ToString());
                            XmlWriter.WriteEndElement();
                        }
                        XmlWriter.WriteEndElement();
                    }
                    XmlWriter.WriteEndElement();
                }
                XmlWriter.WriteEndDocument();
            }
        }

        /// <summary>
        /// Handles SelectedColorChanged for every picker and is skipped while no scheme is current.
        /// </summary>
        private void KleurAanpassen(object sender, RoutedEventArgs e) {
            if(this.Kleurenschema != null) {
                KleurenschemaOpslaan();
            }
        }
    }
}
