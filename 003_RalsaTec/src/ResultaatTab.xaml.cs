/*
 * Fills a results tab for one computed result once it has loaded. It picks the result by
 * ResultaatNummer, gives that number to every chart, wires the result and maxima tables to that
 * result's Voorzieningen and VoorzieningGroepen, and restores the saved tab, row and time
 * selections. The saved tab indexes are copied into locals and passed through a chain of checks,
 * so a tab the active tool or the current input cannot fill is swapped for another before it is
 * selected. NeerslagReeks decides which checks and axis settings apply: series mode uses the
 * series axis, while single-storm mode looks up the Bui for this result and updates the tables.
 * The last step runs later through the dispatcher and selects table rows and redraws the animation
 * canvases.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for ResultaatTab.xaml
    /// </summary>
    public partial class ResultaatTab : UserControl, System.ComponentModel.INotifyPropertyChanged, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Both fields are filled at the start of ResultaatLoaded, from the DataContext and from
        /// the hosting window. They stay null until the tab has loaded, and the explicit cast
        /// throws if either object is of another type.
        /// </summary>
        ViewModel ViewModel;
        MainWindow MainWindow;

        /// <summary>
        /// Dependency property that picks which result this tab shows. ResultaatLoaded uses it as a
        /// zero-based index into ResultatenCollectie and as a one-based position across the storm
        /// lists, so it must be set before the Loaded event fires.
        /// </summary>
        public int ResultaatNummer
        {
            get { return (int)GetValue(ResultaatNummerProperty); }
            set { SetValue(ResultaatNummerProperty, value); }
        }

        private double _neerslagSom = 0;
        /// <summary>
        /// Plain CLR property with its own change notification. ResultaatLoaded fills it from the
        /// last entry of the result's Som list.
        /// </summary>
        public double NeerslagSom
        {
            get { return _neerslagSom; }
            set { 
                _neerslagSom = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NeerslagSom"));
                }
            }
        }
        

        /// <summary>
        /// Dependency-backed flag that switches ResultaatLoaded between series mode and
        /// single-storm mode. The extra PropertyChanged call only runs when code sets the value
        /// through this wrapper. WPF bindings and XAML set the dependency property directly and do
        /// not pass through this setter.
        /// </summary>
        public bool NeerslagReeks
        {
            get { return (bool)GetValue(NeerslagReeksProperty); }
            set
            {
                SetValue(NeerslagReeksProperty, value); 
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NeerslagReeks"));
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection raises PropertyChanged so bindings move to the new
        /// instance. Items added to or removed from the current instance are reported by the
        /// ObservableCollection itself.
        /// </summary>
        private ObservableCollection<Doorlatendheid> _doorlatendheden = new ObservableCollection<Doorlatendheid>();
        public ObservableCollection<Doorlatendheid> Doorlatendheden
        {
            get { return _doorlatendheden; }
            set
            {
                _doorlatendheden = value;
                if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Doorlatendheden")); }
            }
        }

        private int _voorzieningGroepIndex = -1;
        public int VoorzieningGroepIndex
        {
            get
            {
                return _voorzieningGroepIndex;
            }

            set
            {
                _voorzieningGroepIndex = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("VoorzieningGroepIndex"));
                }
            }
        }

        private int _voorzieningIndex = -1;
        public int VoorzieningIndex
        {
            get
            {
                return _voorzieningIndex;
            }

            set
            {
                _voorzieningIndex = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("VoorzieningIndex"));
                }
            }
        }

        /// <summary>
        /// Storm matched to ResultaatNummer in single-storm mode. It is left unchanged when the
        /// number falls outside the three storm lists, and when NeerslagReeks is true.
        /// </summary>
        private Bui _bui = null;
        public Bui Bui
        {
            get
            {
                return _bui;
            }

            set
            {
                _bui = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Bui"));
                }
            }
        }

        /// <summary>
        /// The axis properties start at -1. ResultaatLoaded gives the same value to the axes that
        /// do not belong to the current mode: OverzichtAs and ResultaatAs in series mode, and
        /// ReeksResultaatAs otherwise.
        /// </summary>
        private int _overzichtAs = -1;
        public int OverzichtAs
        {
            get
            {
                return _overzichtAs;
            }

            set
            {
                _overzichtAs = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("OverzichtAs"));
                }
            }
        }

        private int _resultaatAs = -1;
        public int ResultaatAs
        {
            get
            {
                return _resultaatAs;
            }

            set
            {
                _resultaatAs = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ResultaatAs"));
                }
            }
        }

        private int _reeksResultaatAs = -1;
        public int ReeksResultaatAs
        {
            get
            {
                return _reeksResultaatAs;
            }

            set
            {
                _reeksResultaatAs = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ReeksResultaatAs"));
                }
            }
        }

        private int _verloopAs = -1;
        public int VerloopAs
        {
            get
            {
                return _verloopAs;
            }

            set
            {
                _verloopAs = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("VerloopAs"));
                }
            }
        }

        private int _cumulatiefVerloopAs = -1;
        public int CumulatiefVerloopAs
        {
            get
            {
                return _cumulatiefVerloopAs;
            }

            set
            {
                _cumulatiefVerloopAs = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CumulatiefVerloopAs"));
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        double KWaardeStap = 0.1;
        /// <summary>
        /// In the designer InitializeComponent is skipped, so the named child controls from the
        /// XAML are only created at run time.
        /// </summary>
        public ResultaatTab()
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
            }
            else
            {
                this.InitializeComponent();
            }
        }

        /// <summary>
        /// Runs on the Loaded event, when the named controls, the DataContext and the hosting
        /// window are all available. Everything after the two chart bindings only runs when an
        /// active tool is set; with no tool the tab keeps its XAML state.
        /// </summary>
        private void ResultaatLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = (ViewModel)this.DataContext;
            MainWindow = (MainWindow)Window.GetWindow(this);

            // VoorzieningGroepenGrafiek and VoorzieningenSubGrafiek both follow
            // ResultaatControl.SelectedIndex, one through IntVisibilityInverseConverter and the
            // other through IntVisibilityConverter. Changing that selected tab, as happens further
            // down when there are no groups, therefore changes the visibility of both charts at
            // once.
            Binding VoorzieningGroepenBinding = new Binding
            {
                Source = ResultaatControl,
                Path = new PropertyPath("SelectedIndex"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new IntVisibilityInverseConverter()
            };
            VoorzieningGroepenGrafiek.SetBinding(VisibilityProperty, VoorzieningGroepenBinding);

            Binding VoorzieningenBinding = new Binding
            {
                Source = ResultaatControl,
                Path = new PropertyPath("SelectedIndex"),
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new IntVisibilityConverter()
            };
            VoorzieningenSubGrafiek.SetBinding(VisibilityProperty, VoorzieningenBinding);

            if (ViewModel.Static.Instellingen.ActieveRekentool != null)
            {
                // All ten charts get this tab's result number, even when the number is past the
                // end of ResultatenCollectie.
                SysteemGrafiek.ResultaatNummer = ResultaatNummer;
                GebiedenGrafiek.ResultaatNummer = ResultaatNummer;
                OppervlakkenGrafiek.ResultaatNummer = ResultaatNummer;
                VoorzieningenGrafiek.ResultaatNummer = ResultaatNummer;
                VoorzieningGroepenGrafiek.ResultaatNummer = ResultaatNummer;
                VoorzieningenSubGrafiek.ResultaatNummer = ResultaatNummer;
                CumulatiefVerloopGrafiek.ResultaatNummer = ResultaatNummer;
                VerloopGrafiek.ResultaatNummer = ResultaatNummer;
                WaterstandGrafiek.ResultaatNummer = ResultaatNummer;
                WatervraagGrafiek.ResultaatNummer = ResultaatNummer;

                // If ResultatenCollectie holds no entry at this number, the tables and their
                // empty-state bindings are not set up here, and NeerslagSom keeps its previous
                // value.
                if (ResultaatNummer < ViewModel.Input.ResultatenCollectie.Count)
                {
                    if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som != null)
                    {
                        // Takes the first value in Resultaten of the last entry in Som.
                        NeerslagSom = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Som.LastOrDefault().Resultaten[0].Double.Value;
                    }

                    // The property path embeds the result number as an indexer: for example,
                    // ResultaatNummer 3 gives ResultatenCollectie[3].Voorzieningen.Count. The
                    // placeholder binding and the table binding read that same count through
                    // opposite converters, so the two react in opposite ways when the count
                    // changes.
                    Binding VoorzieningenLeegBinding = new Binding
                    {
                        Source = ViewModel.Input,
                        Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen.Count"),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new IntVisibilityInverseConverter()
                    };

                    Binding VoorzieningenBindings = new Binding
                    {
                        Source = ViewModel.Input,
                        Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen.Count"),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new IntVisibilityConverter()
                    };
                    // The empty-state binding goes to both the result and the maxima placeholder,
                    // and the count binding to both tables, so each pair always shows the same
                    // state.
                    VoorzieningenLeeg.SetBinding(VisibilityProperty, VoorzieningenLeegBinding);
                    VoorzieningenMaximaLeeg.SetBinding(VisibilityProperty, VoorzieningenLeegBinding);

                    VoorzieningResultaatTabel.SetBinding(VisibilityProperty, VoorzieningenBindings);
                    VoorzieningMaximaTabel.SetBinding(VisibilityProperty, VoorzieningenBindings);

                    // ItemsSource is assigned directly rather than bound. The tables therefore
                    // keep the collection instances read here, even if the entry in
                    // ResultatenCollectie is replaced later.
                    VoorzieningResultaatTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
                    VoorzieningMaximaTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;

                    // Same pattern as for the Voorzieningen, here driven by
                    // VoorzieningGroepen.Count of this result.
                    Binding VoorzieningGroepenLeegBinding = new Binding
                    {
                        Source = ViewModel.Input,
                        Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].VoorzieningGroepen.Count"),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new IntVisibilityInverseConverter()
                    };

                    Binding VoorzieningGroepenBindings = new Binding
                    {
                        Source = ViewModel.Input,
                        Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].VoorzieningGroepen.Count"),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new IntVisibilityConverter()
                    };
                    VoorzieningGroepenLeeg.SetBinding(VisibilityProperty, VoorzieningGroepenLeegBinding);
                    VoorzieningGroepenMaximaLeeg.SetBinding(VisibilityProperty, VoorzieningGroepenLeegBinding);

                    VoorzieningGroepResultaatTabel.SetBinding(VisibilityProperty, VoorzieningGroepenBindings);
                    VoorzieningGroepMaximaTabel.SetBinding(VisibilityProperty, VoorzieningGroepenBindings);

                    VoorzieningGroepResultaatTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen;
                    VoorzieningGroepMaximaTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen;
                }

                // Makes the existing Visibility binding of WatervraagTab read its source again
                // now, instead of waiting for the next change notification.
                BindingOperations.GetBindingExpressionBase(WatervraagTab, VisibilityProperty).UpdateTarget();
                LocatieUpdaten();

                // Local copies of the saved tab indexes. The checks below only change these
                // copies, and the final values go to LoopControl and GrafiekenControl once every
                // check has run. Inside this method the local named ResultaatTab hides the class
                // name.
                int ResultaatTab = ViewModel.Input.ResultaatInstellingen.ResultaatTab;
                int GrafiekTab = ViewModel.Input.ResultaatInstellingen.GrafiekTab;

                // Series mode: the single-storm axes are cleared to -1, and the series axis comes
                // from the shared chart settings.
                if (NeerslagReeks == true)
                {
                    OverzichtAs = -1;
                    ResultaatAs = -1;
                    ReeksResultaatAs = ViewModel.Static.GrafiekInstellingen.ReeksResultaatAs;

                    // When the first series parameter is true, result tabs 1 to 4 fall back to tab
                    // 0. Chart tabs 0, 1 and 5 to 8 fall back to tab 2, while a saved 2, 3 or 4 is
                    // kept. For example, a saved chart tab 7 becomes 2, and the shared fallback
                    // chain below may move it further.
                    if (ViewModel.Input.ReeksParameters[0].Bool.Value == true)
                    {
                        if (ResultaatTab.Equals(1) || ResultaatTab.Equals(2) || ResultaatTab.Equals(3) || ResultaatTab.Equals(4))
                        {
                            ResultaatTab = 0;
                        }
                        if (GrafiekTab.Equals(0) || GrafiekTab.Equals(1) || GrafiekTab.Equals(5) || GrafiekTab.Equals(6) || GrafiekTab.Equals(7) || GrafiekTab.Equals(8))
                        {
                            GrafiekTab = 2;
                        }
                    }
                }
                else
                {
                    // ResultaatNummer is a one-based position over BuienRegulier, BuienExtreem and
                    // BuienAangepast, in that order. With 4 regular, 3 extreme and 2 adjusted
                    // storms: numbers 1 to 4 map to BuienRegulier[0..3], and 5 to 7 to
                    // BuienExtreem (6 gives index 6 - 5 = 1). Numbers 8 and 9 map to
                    // BuienAangepast, 10 or more take the branch after the storm lists, and 0
                    // matches no branch.
                    if (ResultaatNummer >= 1 && ResultaatNummer <= ViewModel.Static.BuienRegulier.Count)
                    {
                        Bui = ViewModel.Static.BuienRegulier[ResultaatNummer - 1];
                    }
                    else if (ResultaatNummer >= ViewModel.Static.BuienRegulier.Count + 1 && ResultaatNummer <= ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count)
                    {
                        Bui = ViewModel.Static.BuienExtreem[ResultaatNummer - (ViewModel.Static.BuienRegulier.Count + 1)];
                    }
                    else if (ResultaatNummer >= ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + 1 && ResultaatNummer <= ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + ViewModel.Static.BuienAangepast.Count)
                    {
                        Bui = ViewModel.Static.BuienAangepast[ResultaatNummer - (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + 1)];
                    }
                    else if (ResultaatNummer >= ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + ViewModel.Static.BuienAangepast.Count + 1)
                    {
                        if (ViewModel.Static.Instellingen.ActieveRekentool.ResultaatGrafieken.Doorlatendheid.Equals(Visibility.Visible))
                        {
                            if (MainWindow.Menu.SelectedItem.Equals(MainWindow.Waterbalans))
                            {
                                KWaardenBerekenen();
                            }
                        }
                    }
                    // Single-storm mode: the series axis is cleared, and the overview, result,
                    // flow and cumulative axes come from the shared chart settings.
                    ReeksResultaatAs = -1;
                    OverzichtAs = ViewModel.Static.GrafiekInstellingen.OverzichtAs;
                    ResultaatAs = ViewModel.Static.GrafiekInstellingen.ResultaatAs;
                    VerloopAs = ViewModel.Static.GrafiekInstellingen.VerloopAs;
                    CumulatiefVerloopAs = ViewModel.Static.GrafiekInstellingen.CumulatiefVerloopAs;

                    // Result tab 2 needs SchematiseringAnimatie, tab 3 needs DoorsnedenAnimatie,
                    // and tab 4 needs a visible Doorlatendheid chart. A saved tab whose
                    // requirement is missing falls back to 0.
                    if (ViewModel.Static.Instellingen.ActieveRekentool != null)
                    {
                        if (ResultaatTab.Equals(2) && ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringAnimatie == false)
                        {
                            ResultaatTab = 0;
                        }
                        if (ResultaatTab.Equals(3) && ViewModel.Static.Instellingen.ActieveRekentool.DoorsnedenAnimatie == false)
                        {
                            ResultaatTab = 0;
                        }
                        if (ResultaatTab.Equals(4) && ViewModel.Static.Instellingen.ActieveRekentool.ResultaatGrafieken.Doorlatendheid.Equals(Visibility.Collapsed))
                        {
                            ResultaatTab = 0;
                        }
                    }
                    // Chart tabs 7 and 8 need the tool's Waterstand and Watervraag charts to be
                    // visible; otherwise chart tab 0 is used.
                    if (GrafiekTab.Equals(7) && ViewModel.Static.Instellingen.ActieveRekentool.ResultaatGrafieken.Waterstand.Equals(Visibility.Collapsed))
                    {
                        GrafiekTab = 0;
                    }
                    if (GrafiekTab.Equals(8) && ViewModel.Static.Instellingen.ActieveRekentool.ResultaatGrafieken.Watervraag.Equals(Visibility.Collapsed))
                    {
                        GrafiekTab = 0;
                    }

                    // TabellenUpdaten is only called in single-storm mode, after the axes and tab
                    // indexes have been settled.
                    TabellenUpdaten();
                }

                // Fallback chain shared by both modes. It runs once from top to bottom, so one
                // value can move several steps. Tab 2 needs visible surfaces and at least one
                // entry in Oppervlakken or OppervlakkenAangepast; tab 3 needs groups. For example,
                // a saved 2 with hidden surfaces, no groups and some Voorzieningen goes from 2 to
                // 3 to 4 and stays at 4.
                if (GrafiekTab.Equals(2) && (ViewModel.Static.Instellingen.ActieveRekentool.OppervlakkenZichtbaar.Equals(Visibility.Collapsed)
                    || (ViewModel.Input.Oppervlakken.Count.Equals(0) && ViewModel.Input.OppervlakkenAangepast.Count.Equals(0))))
                {
                    GrafiekTab = 3;
                }
                if (GrafiekTab.Equals(3) && ViewModel.Input.VoorzieningGroepen.Count.Equals(0))
                {
                    GrafiekTab = 4;
                }
                // Tab 4 becomes 0 when groups exist, and 2 when there are neither groups nor
                // Voorzieningen. With Voorzieningen but no groups it stays 4.
                if (GrafiekTab.Equals(4))
                {
                    if (!ViewModel.Input.VoorzieningGroepen.Count.Equals(0))
                    {
                        GrafiekTab = 0;
                    }
                    else if (ViewModel.Input.Voorzieningen.Count.Equals(0))
                    {
                        if (ViewModel.Input.VoorzieningGroepen.Count.Equals(0))
                        {
                            GrafiekTab = 2;
                        }
                        else
                        {
                            GrafiekTab = 3;
                        }
                    }
                }

                // The indexes are applied only here, so both controls receive the values after
                // every check above has run.
                LoopControl.SelectedIndex = ResultaatTab;
                GrafiekenControl.SelectedIndex = GrafiekTab;

                // Uses the same surface test as the chart fallback for tab 2. Hidden or empty
                // surfaces give the surface rows height 0 and collapse the surface tab; otherwise
                // both rows share the space as star rows.
                if (ViewModel.Static.Instellingen.ActieveRekentool.OppervlakkenZichtbaar.Equals(Visibility.Collapsed) ||
                    (ViewModel.Input.Oppervlakken.Count.Equals(0) && ViewModel.Input.OppervlakkenAangepast.Count.Equals(0)))
                {
                    Oppervlakken.Height = new GridLength(0);
                    OppervlakkenMaxima.Height = new GridLength(0);
                    OppervlakTab.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Oppervlakken.Height = new GridLength(1, GridUnitType.Star);
                    OppervlakkenMaxima.Height = new GridLength(1, GridUnitType.Star);
                    OppervlakTab.Visibility = Visibility.Visible;
                }
                // Only active Voorzieningen count here, so a list that holds only inactive ones
                // still collapses both rows.
                if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief == true).Count().Equals(0))
                {
                    Voorzieningen.Height = new GridLength(0);
                    VoorzieningenMaxima.Height = new GridLength(0);
                }
                else
                {
                    Voorzieningen.Height = new GridLength(1, GridUnitType.Star);
                    VoorzieningenMaxima.Height = new GridLength(1, GridUnitType.Star);
                }

                // Without groups, ResultaatControl and MaximaControl move to index 1 before their
                // tab headers are hidden, which also feeds the two chart Visibility bindings made
                // at the top. VoorzieningTab is then shown in place of VoorzieningGroepTab; with
                // groups, all headers and VoorzieningGroepTab are shown instead.
                if (ViewModel.Input.VoorzieningGroepen.Count.Equals(0))
                {
                    ResultaatControl.SelectedIndex = 1;
                    MaximaControl.SelectedIndex = 1;
                    foreach(TabItem tab in ResultaatControl.Items)
                    {
                        tab.Visibility = Visibility.Collapsed;
                    }
                    foreach(TabItem tab in MaximaControl.Items)
                    {
                        tab.Visibility = Visibility.Collapsed;
                    }
                    VoorzieningGroepTab.Visibility = Visibility.Collapsed;
                    VoorzieningTab.Visibility = Visibility.Visible;
                }
                else
                {
                    foreach (TabItem tab in ResultaatControl.Items)
                    {
                        tab.Visibility = Visibility.Visible;
                    }
                    foreach (TabItem tab in MaximaControl.Items)
                    {
                        tab.Visibility = Visibility.Visible;
                    }
                    VoorzieningGroepTab.Visibility = Visibility.Visible;
                    VoorzieningTab.Visibility = Visibility.Collapsed;
                }

                // Columns after the first are bound in order to the property names in
                // ResultaatKolommen.Volgorde: column 1 gets Volgorde[0], column 2 gets
                // Volgorde[1], and so on. Volgorde therefore needs at least one entry fewer than
                // the table has columns. Every column must be a DataGridTextColumn, because the
                // foreach casts each item to that type.
                int index = 0;
                foreach (DataGridTextColumn column in VoorzieningResultaatTabel.Columns)
                {
                    if (VoorzieningResultaatTabel.Columns.IndexOf(column) > 0)
                    {
                        // The path is built from the stored name, so a Volgorde entry X binds the
                        // column's Visibility to Instellingen.ActieveRekentool.ResultaatKolommen.X
                        // on ViewModel.Static.
                        Binding VoorzieningenColumnBinding = new Binding
                        {
                            Source = ViewModel.Static,
                            Path = new PropertyPath("Instellingen.ActieveRekentool.ResultaatKolommen." + ViewModel.Static.Instellingen.ActieveRekentool.ResultaatKolommen.Volgorde[index]),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };
                        BindingOperations.SetBinding(column, DataGridColumn.VisibilityProperty, VoorzieningenColumnBinding);
                        index++;
                    }
                }

                // Same mapping for the maxima table, so both voorziening tables show and hide the
                // same columns.
                index = 0;
                foreach (DataGridTextColumn column in VoorzieningMaximaTabel.Columns)
                {
                    if (VoorzieningMaximaTabel.Columns.IndexOf(column) > 0)
                    {
                        Binding VoorzieningenColumnBinding = new Binding
                        {
                            Source = ViewModel.Static,
                            Path = new PropertyPath("Instellingen.ActieveRekentool.ResultaatKolommen." + ViewModel.Static.Instellingen.ActieveRekentool.ResultaatKolommen.Volgorde[index]),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };
                        BindingOperations.SetBinding(column, DataGridColumn.VisibilityProperty, VoorzieningenColumnBinding);
                        index++;
                    }
                }

                // Group tables skip their first two columns and start at Volgorde[1]: column 2
                // gets Volgorde[1], column 3 gets Volgorde[2]. A column index k thus maps to
                // Volgorde[k - 1], as in the voorziening tables, and no group column is bound to
                // Volgorde[0].
                index = 0;
                foreach (DataGridTextColumn column in VoorzieningGroepResultaatTabel.Columns)
                {
                    if (VoorzieningGroepResultaatTabel.Columns.IndexOf(column) > 1)
                    {
                        Binding VoorzieningenColumnBinding = new Binding
                        {
                            Source = ViewModel.Static,
                            Path = new PropertyPath("Instellingen.ActieveRekentool.ResultaatKolommen." + ViewModel.Static.Instellingen.ActieveRekentool.ResultaatKolommen.Volgorde[index + 1]),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };
                        BindingOperations.SetBinding(column, DataGridColumn.VisibilityProperty, VoorzieningenColumnBinding);
                        index++;
                    }
                }

                // Same mapping for the group maxima table, so both group tables follow the same
                // column settings.
                index = 0;
                foreach (DataGridTextColumn column in VoorzieningGroepMaximaTabel.Columns)
                {
                    if (VoorzieningGroepMaximaTabel.Columns.IndexOf(column) > 1)
                    {
                        Binding VoorzieningenColumnBinding = new Binding
                        {
                            Source = ViewModel.Static,
                            Path = new PropertyPath("Instellingen.ActieveRekentool.ResultaatKolommen." + ViewModel.Static.Instellingen.ActieveRekentool.ResultaatKolommen.Volgorde[index + 1]),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };
                        BindingOperations.SetBinding(column, DataGridColumn.VisibilityProperty, VoorzieningenColumnBinding);
                        index++;
                    }
                }
                
                // Outside series mode, a saved time of -1 or one beyond the slider maximum is set
                // to that maximum. For example, with a maximum of 48 the saved values -1 and 60
                // both become 48, while 20 is kept.
                if (NeerslagReeks == false)
                {
                    if (ViewModel.Input.ResultaatInstellingen.Tijdstip.Equals(-1) ||
                        ViewModel.Input.ResultaatInstellingen.Tijdstip > (int)TijdstipSlider.Maximum)
                    {
                        ViewModel.Input.ResultaatInstellingen.Tijdstip = (int)TijdstipSlider.Maximum;
                    }
                }

                // Row selection and canvas drawing are queued at ContextIdle priority, so they run
                // after work WPF has queued at higher priorities, such as applying the bindings
                // and tab selections set above. They are only queued when the main menu has
                // Waterbalans selected.
                if (MainWindow.Menu.SelectedItem.Equals(MainWindow.Waterbalans))
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {

                        // When both saved selections are -1, the first group row is selected if
                        // groups exist, and otherwise the tool's default VoorzieningSelectie row.
                        // A saved group selection takes precedence over a saved voorziening
                        // selection.
                        if (ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie.Equals(-1) && ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie.Equals(-1))
                        {
                            if(ViewModel.Input.VoorzieningGroepen.Count > 0)
                            {
                                VoorzieningGroepResultaatTabel.SelectedIndex = 0;
                            }
                            else
                            {
                                VoorzieningResultaatTabel.SelectedIndex = ViewModel.Static.Instellingen.ActieveRekentool.VoorzieningSelectie;
                            }                             
                        }
                        else if (!ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie.Equals(-1))
                        {
                            VoorzieningGroepResultaatTabel.SelectedIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie;
                        }
                        else
                        {
                            VoorzieningResultaatTabel.SelectedIndex = ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie;
                        }

                        // Only the canvas of the currently selected LoopControl tab is redrawn,
                        // and only when the tool enables that animation. In each case the Tekenen
                        // call runs before its matching Vulling call.
                        TabItem currentTab = (TabItem)LoopControl.SelectedItem;
                        if (currentTab != null)
                        {
                            if (ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringAnimatie)
                            {
                                if (currentTab.Equals(SchematiseringTab))
                                {
                                    SchematiseringTekenen(SchematiseringCanvas, new EventArgs());
                                    SchematiseringVullingTekenen(SchematiseringCanvas);
                                }
                            }
                            if (ViewModel.Static.Instellingen.ActieveRekentool.DoorsnedenAnimatie)
                            {
                                if (currentTab.Equals(DoorsnedenTab))
                                {
                                    DoorsnedenTekenen(this, new EventArgs());
                                    DoorsnedenVullingTekenen();
                                }
                            }
                        }
                    }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                }
            }
        }
    }
}
