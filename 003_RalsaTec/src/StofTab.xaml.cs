/*
 * Builds the substance-results tab of a MahApps window. It lists the substances, exposures and
 * limit values of the loaded input as clickable tab headers, stores each choice in
 * ViewModel.Input.StoffenInstellingen, and redraws the views that depend on it: a summary grid,
 * result tables, a concentration chart with coloured limit bands, a per-month chart and a map. The
 * handlers share StofIndex, BlootstellingIndex, GrenswaardeIndex and VoorzieningIndex, which index
 * both ViewModel.Input and ResultatenCollectie[ResultaatNummer], with -1 meaning nothing chosen.
 * StofLoaded must run first: it takes the view model and host window, then replays the stored
 * selections, which fill the remaining lists. Drawing is queued on the Dispatcher at ContextIdle
 * so canvas sizes are known, and where graph and bands are both redrawn the graph is queued first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Shapes;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using System.Collections.Generic;
using System.Globalization;

namespace RalsaTec
{
    public partial class StofTab : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the plain CLR properties below so XAML bindings on this control, such as the
        /// graph tooltip bound in ConcentratieGrafiekTekenen, pick up changes; the two dependency
        /// properties notify through WPF instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Taken from the DataContext in StofLoaded; every handler reads ViewModel.Input through
        /// it, so none of them can do useful work before the control has loaded.
        /// </summary>
        private ViewModel ViewModel;
        /// <summary>
        /// The hosting window, found in StofLoaded; ShowMessage shows its dialogs on it and
        /// InformatieOpenen makes it the owner of the info window.
        /// </summary>
        private MainWindow MainWindow;
        /// <summary>
        /// Chooses the entry of ViewModel.Input.ResultatenCollectie that every result lookup reads;
        /// default 0. The exceedance table is only filled while it is 0.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(StofTab), new PropertyMetadata(defaultValue: 0));
        /// <summary>
        /// Boolean dependency property with default false, settable from XAML or from the host like
        /// ResultaatNummer.
        /// </summary>
        public static readonly DependencyProperty NeerslagReeksProperty = DependencyProperty.Register("NeerslagReeks", typeof(bool), typeof(StofTab), new PropertyMetadata(defaultValue: false));

        // variables - general
        private int BeginReferentieHoogte = 2;
        /// <summary>
        /// With BeginReferentieHoogte above, these are the powers of ten at the bottom and top of
        /// the concentration axis: the axis labels run from 10² to 10⁷, ConcentratieGrafiek
        /// receives both values, and ConcentratieGrenzenTekenen scales its bands between them.
        /// </summary>
        private int EindReferentieHoogte = 7;

        // properties - general
        public int ResultaatNummer { get { return (int)GetValue(ResultaatNummerProperty); } set { SetValue(ResultaatNummerProperty, value); } }
        public bool NeerslagReeks { get { return (bool)GetValue(NeerslagReeksProperty); } set { SetValue(NeerslagReeksProperty, value); } }

        /// <summary>
        /// Index into the provision lists of ViewModel.Input and of each result. The setter also
        /// copies that provision's Omschrijving, so ViewModel must already be set and value must be
        /// a valid index of ViewModel.Input.Voorzieningen.
        /// </summary>
        public int VoorzieningIndex
        {
            get { return _voorzieningIndex; }
            set
            {
                _voorzieningIndex = value;
                _voorzieningOmschrijving = ViewModel.Input.Voorzieningen[value].Omschrijving;

                // Both names are raised because the setter wrote the description field directly
                // rather than through VoorzieningOmschrijving, whose own notification therefore
                // did not fire.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningIndex"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOmschrijving"));
            }
        }
        /// <summary>
        /// Stays -1 until StofLoaded picks a provision, which it only does when ViewModel.Input has
        /// at least one.
        /// </summary>
        private int _voorzieningIndex = -1;
        public string VoorzieningOmschrijving
        {
            get { return _voorzieningOmschrijving; }
            set
            {
                _voorzieningOmschrijving = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningOmschrijving"));
            }
        }
        private string _voorzieningOmschrijving = string.Empty;
        /// <summary>
        /// Position of the selected substance in ViewModel.Input.Stoffen. The same number indexes
        /// StofResultaten of the chosen result, so the code relies on both lists having the same
        /// order.
        /// </summary>
        public int StofIndex
        {
            get { return _stofIndex; }
            set
            {
                _stofIndex = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("StofIndex"));
            }
        }
        /// <summary>
        /// -1 until StofSelecteren runs; GrenswaardenLaden builds no limit list while it is -1.
        /// </summary>
        private int _stofIndex = -1;
        /// <summary>
        /// Position of the chosen exposure in the full ViewModel.Input.Blootstellingen list, not
        /// among the active ones only; -1 when the "GEEN" tab is chosen. Band drawing, the
        /// per-month chart and the exceedance table skip their exposure work while it is -1.
        /// </summary>
        public int BlootstellingIndex
        {
            get { return _blootstellingIndex; }
            set
            {
                _blootstellingIndex = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BlootstellingIndex"));
            }
        }
        private int _blootstellingIndex = -1;
        /// <summary>
        /// Position of the chosen limit in the current substance's Grenswaarden. Result lists are
        /// read one place further, at GrenswaardeIndex + 1, and the stored GrenswaardeSelectie is
        /// likewise this value plus one.
        /// </summary>
        public int GrenswaardeIndex
        {
            get { return _grenswaardeIndex; }
            set
            {
                _grenswaardeIndex = value;

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrenswaardeIndex"));
            }
        }
        private int _grenswaardeIndex = -1;
        /// <summary>
        /// Bound TwoWay as the ToolTip of the concentration graph; HoverPoint rewrites it as the
        /// mouse moves, and the notification makes the shown tooltip follow.
        /// </summary>
        public string ConcentratieTooltip
        {
            get { return _concentratieTooltip; }
            set
            {
                _concentratieTooltip = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ConcentratieTooltip"));
            }
        }
        private string _concentratieTooltip = string.Empty;
        /// <summary>
        /// Header text above the Ziektegevallen tables, set by ZiektegevallenHeaderUpdaten from the
        /// selected tab index.
        /// </summary>
        public string ZiektegevallenSelectie
        {
            get { return _ziektegevallenSelectie; }
            set
            {
                _ziektegevallenSelectie = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ZiektegevallenSelectie"));
            }
        }
        private string _ziektegevallenSelectie = string.Empty;

        // variables - general
        private ConcentratieGrafiek ConcentratieGrafiek = null;

        /// <summary>
        /// In the designer the constructor returns before InitializeComponent, so no XAML content
        /// or event wiring is created there and nothing can touch the still-null ViewModel.
        /// </summary>
        public StofTab()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();
        }

        /// <summary>
        /// Runs on Loaded, which WPF can raise again when the control is re-attached, so each list
        /// it fills is cleared and rebuilt from ViewModel.Input. The order matters: ViewModel and
        /// MainWindow are needed by LocatieUpdaten and by every handler replayed below, and
        /// VoorzieningIndex must be set before StofSelecteren reads results.
        /// </summary>
        private void StofLoaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must be a ViewModel and the containing window a MainWindow; any
            // other type makes these casts throw.
            ViewModel = (ViewModel)this.DataContext;
            MainWindow = (MainWindow)Window.GetWindow(this);
            LocatieUpdaten();
            // Dropping the cached graph makes the next ConcentratieGrafiekTekenen build a new one
            // from the current data even when the canvas size has not changed.
            ConcentratieGrafiek = null;
            StoffenLijst.Children.Clear();
            StoffenLijst.RowDefinitions.Clear();
            if (ViewModel.Input != null)
            {
                // With no provision at all VoorzieningIndex keeps its previous value, -1 on first
                // load.
                if (ViewModel.Input.Voorzieningen.Count > 0)
                {
                    // Substance results are stored at Voorzieningen[1] (see the concentration
                    // reading in MainWindow.ResultaatInlezen); 0 only when there is one provision.
                    VoorzieningIndex = Math.Min(1, ViewModel.Input.Voorzieningen.Count - 1);
                }
            }
            // Without an active Rekentool no selection list is built, and the substance list stays
            // empty after the clearing above.
            if (ViewModel.Static.Instellingen.ActieveRekentool != null)
            {
                // stoffenlijst
                foreach (Stof Stof in ViewModel.Input.Stoffen)
                {
                    // One 25-pixel row per substance; each tab goes in the row equal to its
                    // position in Stoffen.
                    StoffenLijst.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });

                    int Index = ViewModel.Input.Stoffen.IndexOf(Stof);
                    TabItem StofTab = new TabItem
                    {
                        Header = Stof.Afkorting.ToUpper(),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(StofTab, 14);
                    Grid.SetRow(StofTab, Index);
                    // Handling the tunnelling preview event lets StofSelecteren run before the
                    // TabItem reacts to the click itself.
                    StofTab.PreviewMouseLeftButtonDown += StofSelecteren;

                    // TwoWay binding of IsSelected to Stoffen[Index].Actief: when StofSelecteren
                    // clears and sets IsSelected on the tabs, the Actief flags in the input are
                    // written to match.
                    Binding StofTabSelected = new Binding
                    {
                        Source = ViewModel,
                        Path = new PropertyPath("Input.Stoffen[" + Index + "].Actief"),
                        ValidatesOnExceptions = true,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay
                    };
                    StofTab.SetBinding(TabItem.IsSelectedProperty, StofTabSelected);

                    StoffenLijst.Children.Add(StofTab);

                    // Replays the stored choice. With StofSelectie -1 the first substance matches,
                    // StofSelecteren then stores 0, and no later substance matches; otherwise at
                    // most the tab at the stored index is selected.
                    if (Index.Equals(ViewModel.Input.StoffenInstellingen.StofSelectie) || ViewModel.Input.StoffenInstellingen.StofSelectie.Equals(-1))
                    {
                        // A synthetic left-button event only fills the handler signature;
                        // StofSelecteren uses nothing but the sender.
                        StofSelecteren(StofTab, new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left));
                    }
                }

                // blootstellinglijst
                BlootstellingenLijst.Children.Clear();
                BlootstellingenLijst.RowDefinitions.Clear();
                // A local row counter for this grid that hides the BlootstellingIndex property
                // inside this method; row 0 holds the "GEEN" tab.
                int BlootstellingIndex = 0;
                // nul
                BlootstellingenLijst.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                TabItem NulTab = new TabItem
                {
                    Header = "GEEN",
                    VerticalAlignment = VerticalAlignment.Center
                };
                MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(NulTab, 14);
                Grid.SetRow(NulTab, BlootstellingIndex);
                Grid.SetColumn(NulTab, 0);
                NulTab.PreviewMouseLeftButtonDown += BlootstellingSelecteren;

                BlootstellingenLijst.Children.Add(NulTab);

                // BlootstellingSelectie uses 0 for "GEEN" and -1 for nothing stored; either
                // selects this tab, after which BlootstellingSelecteren stores 0, so no exposure
                // tab built below matches.
                if (ViewModel.Input.StoffenInstellingen.BlootstellingSelectie.Equals(0) || ViewModel.Input.StoffenInstellingen.BlootstellingSelectie.Equals(-1))
                {
                    BlootstellingSelecteren(NulTab, new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left));
                }
                BlootstellingIndex++;

                // Only active exposures get a tab, so rows follow the running counter, while the
                // stored selection is compared with the exposure's position in the full list plus
                // one. Example: with exposure A inactive and B active, B sits in row 1 and is
                // chosen when BlootstellingSelectie is 2.
                foreach (Blootstelling Blootstelling in ViewModel.Input.Blootstellingen.Where(Parameter => Parameter.Actief == true))
                {
                    BlootstellingenLijst.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                    // The header is the uppercased Omschrijving; BlootstellingSelecteren maps it
                    // back with a case-insensitive comparison, taking the first exposure whose
                    // description matches.
                    TabItem BlootstellingTab = new TabItem
                    {
                        Header = Blootstelling.Omschrijving.ToUpper(),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(BlootstellingTab, 14);
                    Grid.SetRow(BlootstellingTab, BlootstellingIndex);
                    Grid.SetColumn(BlootstellingTab, 0);
                    BlootstellingTab.PreviewMouseLeftButtonDown += BlootstellingSelecteren;

                    BlootstellingenLijst.Children.Add(BlootstellingTab);

                    if (ViewModel.Input.StoffenInstellingen.BlootstellingSelectie.Equals(ViewModel.Input.Blootstellingen.IndexOf(Blootstelling) + 1))
                    {
                        BlootstellingSelecteren(BlootstellingTab, new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left));
                    }
                    BlootstellingIndex++;
                }

                // Only the chart on the visible tab is drawn; the other is drawn when
                // GrafiekenUpdaten sees its tab selected, since a hidden canvas reports size 0.
                if (GrafiekenControl.SelectedItem != null)
                {
                    if (GrafiekenControl.SelectedItem.Equals(ConcentratieTab))
                    {
                        ConcentratieGrafiekTekenen(ConcentratieCanvas);
                        // Queued after ConcentratieGrafiekTekenen, which queues its own work at
                        // ContextIdle too; the Dispatcher runs equal-priority items in order, so
                        // the bands are added after the graph step may have cleared the canvas. In
                        // the other order a rebuilt graph would wipe the bands.
                        Dispatcher.BeginInvoke(new Action(() => { ConcentratieGrenzenTekenen(ConcentratieCanvas); }), DispatcherPriority.ContextIdle, null);
                    }
                    else if (GrafiekenControl.SelectedItem.Equals(ZiektegevallenTab))
                    {
                        // The per-month chart is drawn in one step and has no second layer to
                        // order.
                        Dispatcher.BeginInvoke(new Action(() => { ZiektegevallenGrafiekTekenen(ZiektegevallenCanvas); }), DispatcherPriority.ContextIdle, null);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the two-column limit list for StofIndex: tab headers on the left, colour strips
        /// on the right. Row 0 is a disabled tab for values under the first limit, coloured with
        /// that limit's Kleur; row n+1 is limit n, coloured with the Kleur of limit n+1, and the
        /// last limit gets a fixed brush. Example with limits 10, 100 and 1000: rows "&lt;10 KVE"
        /// and three tabs, strips coloured by limits 0, 1, 2 and then the fixed brush.
        /// </summary>
        private void GrenswaardenLaden()
        {
            GrenswaardenLijst.Children.Clear();
            GrenswaardenLijst.RowDefinitions.Clear();
            // With no substance chosen the cleared list stays empty, as it does for a substance
            // without limits.
            if (!StofIndex.Equals(-1))
            {
                if (ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count > 0)
                {
                    GrenswaardenLijst.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                    // The first limit's Waarde makes the header; disabled, so it cannot be chosen.
                    TabItem LaagstGrenswaardeTab = new TabItem
                    {
                        Header = "<" + ViewModel.Input.Stoffen[StofIndex].Grenswaarden[0].Waarde.ToString() + " KVE",
                        VerticalAlignment = VerticalAlignment.Center,
                        IsEnabled = false
                    };
                    MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(LaagstGrenswaardeTab, 14);
                    Grid.SetRow(LaagstGrenswaardeTab, 0);
                    Grid.SetColumn(LaagstGrenswaardeTab, 0);
                    GrenswaardenLijst.Children.Add(LaagstGrenswaardeTab);

                    Border GrenswaardeRband = new Border
                    {
                        Background = ViewModel.Input.Stoffen[StofIndex].Grenswaarden[0].Kleur,
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    };
                    Grid.SetRow(GrenswaardeRband, 0);
                    Grid.SetColumn(GrenswaardeRband, 1);
                    GrenswaardenLijst.Children.Add(GrenswaardeRband);

                    foreach (Grenswaarde Grenswaarde in ViewModel.Input.Stoffen[StofIndex].Grenswaarden)
                    {
                        GrenswaardenLijst.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
                        TabItem GrenswaardeTab = new TabItem
                        {
                            Header = Grenswaarde.Header.ToUpper(),
                            VerticalAlignment = VerticalAlignment.Center
                        };
                        MahApps.Metro.Controls.ControlsHelper.SetHeaderFontSize(GrenswaardeTab, 14);
                        Grid.SetRow(GrenswaardeTab, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) + 1);
                        Grid.SetColumn(GrenswaardeTab, 0);
                        // The handler captures this limit's Waarde; GrenswaardeSelecteren finds
                        // the limit again by Waarde, so within one substance the first limit with
                        // that value is the one selected.
                        GrenswaardeTab.PreviewMouseLeftButtonDown += (sender, e) => GrenswaardeSelecteren(GrenswaardeTab, new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left), Grenswaarde.Waarde);

                        GrenswaardenLijst.Children.Add(GrenswaardeTab);

                        GrenswaardeRband = new Border
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch
                        };

                        // Every limit except the last takes the colour of the next one, the rule
                        // also used by GrenswaardeSelecteren and the summary grid; if Waarde rises
                        // with the index, this is the colour the concentration chart shows just
                        // above that limit's band.
                        if (!ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde).Equals(ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count - 1))
                        {
                            GrenswaardeRband.Background = ViewModel.Input.Stoffen[StofIndex].Grenswaarden[ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) + 1].Kleur;
                        }
                        else
                        {
                            // The last limit gets the same fixed brush that
                            // ConcentratieGrenzenTekenen uses for the area above all bands.
                            GrenswaardeRband.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC647687");
                        }
                        Grid.SetRow(GrenswaardeRband, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) + 1);
                        Grid.SetColumn(GrenswaardeRband, 1);
                        GrenswaardenLijst.Children.Add(GrenswaardeRband);

                        // Stored selections are one-based. GrenswaardeSelectie -1, set by
                        // StofSelecteren on a change of substance, selects the last limit instead.
                        // Example: with three limits and -1, limit index 2 is selected and
                        // GrenswaardeSelectie becomes 3.
                        if (ViewModel.Input.StoffenInstellingen.GrenswaardeSelectie.Equals(ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) + 1))
                        {
                            GrenswaardeSelecteren(GrenswaardeTab, new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left), Grenswaarde.Waarde);
                        }
                        else if (ViewModel.Input.StoffenInstellingen.GrenswaardeSelectie.Equals(-1) && ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde).Equals(ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count - 1))
                        {
                            GrenswaardeSelecteren(GrenswaardeTab, new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left), Grenswaarde.Waarde);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a substance tab and rebuilds all that depends on the substance:
        /// stored selection, tab states, limit list, concentration graph, result tables and the
        /// SamenvattingGrid summary. The summary has fixed rows 0 to 4 (title band, limit headings,
        /// three header lines), then one row per active exposure, and columns 0 to 3 (description,
        /// type, distance, count) followed by two columns per limit.
        /// </summary>
        private void StofSelecteren(object sender, MouseButtonEventArgs e)
        {
            #region Variabelen: inlezen
            // Set when indexing into the results fails; the warning dialog is shown once, after
            // the whole grid is built.
            bool Foutmelding = false;
            TabItem Stof = sender as TabItem;
            // The tab header is the uppercased Afkorting, matched back case-insensitively; a
            // header with no matching Afkorting gives index -1, and the Stoffen lookup below then
            // throws.
            StofIndex = ViewModel.Input.Stoffen.IndexOf(ViewModel.Input.Stoffen.Where(Parameter => Parameter.Afkorting.Equals(Stof.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());

            // Only a real change of substance clears the stored limit choice, so GrenswaardenLaden
            // falls back to the last limit; clicking the selected substance again keeps the chosen
            // limit.
            if (!StofIndex.Equals(ViewModel.Input.StoffenInstellingen.StofSelectie))
            {
                ViewModel.Input.StoffenInstellingen.GrenswaardeSelectie = -1;
            }
            ViewModel.Input.StoffenInstellingen.StofSelectie = StofIndex;
            ViewModel.Input.StoffenInstellingen.StofSelectieAfkorting = ViewModel.Input.Stoffen[StofIndex].Afkorting;
            
            #endregion

            #region Grafische lijst inlezen
            // All tabs are cleared before the clicked one is set; through the IsSelected binding
            // this rewrites the Actief flags as well.
            foreach (UIElement Element in StoffenLijst.Children)
            {
                if (Element.GetType().Equals(typeof(TabItem)))
                {
                    TabItem Item = Element as TabItem;
                    Item.IsSelected = false;
                }
            }
            Stof.IsSelected = true;
            #endregion

            #region Grenswaarden
            // Must follow the StofIndex update, since the list is built from the new substance's
            // limits and may replay a limit selection.
            GrenswaardenLaden();
            #endregion

            #region Grafieken
            // Only queues the work at ContextIdle, so the graph is drawn after this handler
            // returns.
            ConcentratieGrafiekTekenen(ConcentratieCanvas);
            #endregion

            #region Ziektegevallen
            // Rebuilt from scratch on each substance change because its column count depends on
            // how many limits the substance has.
            SamenvattingGrid.Children.Clear();
            SamenvattingGrid.RowDefinitions.Clear();
            SamenvattingGrid.ColumnDefinitions.Clear();

            // instellen grid
            SamenvattingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            SamenvattingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            SamenvattingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            SamenvattingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            SamenvattingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });

            // Columns 0 to 3 are fixed, the first stretching with a 105-pixel minimum; each limit
            // adds two 75-pixel columns. Example: three limits give 4 + 6 = 10 columns.
            SamenvattingGrid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 105, Width = new GridLength(1, GridUnitType.Star) });
            SamenvattingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(105) });
            SamenvattingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
            SamenvattingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
            for (int i = 0; i < ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count * 2; i++)
            {
                SamenvattingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75) });
            }

            // blokken
            Label GrenswaardeLabel = new Label
            {
                Content = "grenswaarden",
                FontWeight = FontWeights.SemiBold,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(GrenswaardeLabel, 0);
            Grid.SetColumn(GrenswaardeLabel, 4);
            // The title covers exactly the limit columns, starting at column 4.
            Grid.SetColumnSpan(GrenswaardeLabel, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count * 2);
            SamenvattingGrid.Children.Add(GrenswaardeLabel);

            Border GrenswaardenBand = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                Margin = new Thickness(2.5)
            };
            // Negative ZIndex keeps the grey background borders behind the labels that share their
            // cells.
            Panel.SetZIndex(GrenswaardenBand, -1);
            Grid.SetRow(GrenswaardenBand, 0);
            Grid.SetColumn(GrenswaardenBand, 0);
            Grid.SetColumnSpan(GrenswaardenBand, 5 + ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count * 2);
            SamenvattingGrid.Children.Add(GrenswaardenBand);

            Border BlootstellingenBand = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                Margin = new Thickness(2.5)
            };
            Panel.SetZIndex(BlootstellingenBand, -1);
            Grid.SetRow(BlootstellingenBand, 0);
            // Covers the five header rows, one row per active exposure and the 5-pixel spacer row
            // added after the loop, down the four fixed columns.
            Grid.SetRowSpan(BlootstellingenBand, 5 + ViewModel.Input.Blootstellingen.Where(Parameter => Parameter.Actief == true).Count() + 1);
            Grid.SetColumn(BlootstellingenBand, 0);
            Grid.SetColumnSpan(BlootstellingenBand, 4);
            SamenvattingGrid.Children.Add(BlootstellingenBand);

            Label BlootstellingenLabel = new Label
            {
                Content = "blootstellingen",
                Padding = new Thickness(10, 2.5, 5, 0),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            // Rows 2 to 4 form three-line column headings; the distance and count columns use all
            // three lines.
            Grid.SetRow(BlootstellingenLabel, 2);
            Grid.SetColumn(BlootstellingenLabel, 0);
            SamenvattingGrid.Children.Add(BlootstellingenLabel);

            Label ManierLabel = new Label
            {
                Content = "manier",
                Padding = new Thickness(10, 2.5, 5, 0),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(ManierLabel, 2);
            Grid.SetColumn(ManierLabel, 1);
            SamenvattingGrid.Children.Add(ManierLabel);

            Label AfstandLabel = new Label
            {
                Content = "afstand",
                Padding = new Thickness(10, 2.5, 5, 0),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(AfstandLabel, 2);
            Grid.SetColumn(AfstandLabel, 2);
            SamenvattingGrid.Children.Add(AfstandLabel);

            Label FonteinLabel = new Label
            {
                Content = "fontein",
                Padding = new Thickness(10, 0, 5, 0),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(FonteinLabel, 3);
            Grid.SetColumn(FonteinLabel, 2);
            SamenvattingGrid.Children.Add(FonteinLabel);

            Label AfstandenLabel = new Label
            {
                Content = "(m)",
                Padding = new Thickness(10, 0, 5, 5),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(AfstandenLabel, 4);
            Grid.SetColumn(AfstandenLabel, 2);
            SamenvattingGrid.Children.Add(AfstandenLabel);

            Label AantalLabel = new Label
            {
                Content = "aantal",
                Padding = new Thickness(10, 2.5, 5, 0),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(AantalLabel, 2);
            Grid.SetColumn(AantalLabel, 3);
            SamenvattingGrid.Children.Add(AantalLabel);

            Label PersonenLabel = new Label
            {
                Content = "mensen",
                Padding = new Thickness(10, 0, 5, 0),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(PersonenLabel, 3);
            Grid.SetColumn(PersonenLabel, 3);
            SamenvattingGrid.Children.Add(PersonenLabel);

            Label AantalenLabel = new Label
            {
                Content = "(-/dag)",
                Padding = new Thickness(10, 0, 5, 5),
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(AantalenLabel, 4);
            Grid.SetColumn(AantalenLabel, 3);
            SamenvattingGrid.Children.Add(AantalenLabel);

            // Counts active exposures only; their rows start at 5, under the header block.
            int BlootstellingTeller = 0;
            foreach (Blootstelling Blootstelling in ViewModel.Input.Blootstellingen.Where(Parameter => Parameter.Actief == true))
            {
                SamenvattingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });

                Label BlootstellingOmschrijving = new Label
                {
                    Content = Blootstelling.Omschrijving,
                    Padding = new Thickness(10, 0, 5, 0),
                    FontWeight = FontWeights.SemiBold,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(BlootstellingOmschrijving, BlootstellingTeller + 5);
                Grid.SetColumn(BlootstellingOmschrijving, 0);
                SamenvattingGrid.Children.Add(BlootstellingOmschrijving);

                Label BlootstellingTypeLabel = new Label
                {
                    Padding = new Thickness(10, 0, 5, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(BlootstellingTypeLabel, BlootstellingTeller + 5);
                Grid.SetColumn(BlootstellingTypeLabel, 1);
                SamenvattingGrid.Children.Add(BlootstellingTypeLabel);

                #region Bepalen wat het blootstellingstype is m.b.t. ingeslikt / geinademd water
                // Picks the type label with the same test used for the bands and the map circle:
                // the exposure distance against elm_hoo times a factor chosen by led (0 gives 3, 2
                // gives 7, any other value 5). Both parameters must exist in FonteinParameters,
                // and led must carry an Int. Example: elm_hoo 4 with led 0 gives 12, so a distance
                // of 10 shows "inslikken" and 15 shows "inademen".
                int ParameterLed = ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value;
                // TryParse leaves 0 when the text cannot be read, so an unreadable distance counts
                // as 0 and falls under any positive threshold.
                double.TryParse(Blootstelling.Afstand, NumberStyles.Any, CultureInfo.InvariantCulture, out double FonteinAfstand);
                double.TryParse(ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double HoogteSpraywater);
                int EpsilonIngaand = 0;
                if (ParameterLed.Equals(0))
                {
                    EpsilonIngaand = 3;
                }
                else if (ParameterLed.Equals(2))
                {
                    EpsilonIngaand = 7;
                }
                else
                {
                    EpsilonIngaand = 5;
                }
                if (FonteinAfstand < HoogteSpraywater * EpsilonIngaand)
                {
                    BlootstellingTypeLabel.Content = "inslikken";
                }
                else
                {
                    BlootstellingTypeLabel.Content = "inademen";
                }
                #endregion

                Label BlootstellingAfstand = new Label
                {
                    Content = string.Format("{0:f2}", FonteinAfstand),
                    Padding = new Thickness(10, 0, 5, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(BlootstellingAfstand, BlootstellingTeller + 5);
                Grid.SetColumn(BlootstellingAfstand, 2);
                SamenvattingGrid.Children.Add(BlootstellingAfstand);

                Label BlootstellingAantal = new Label
                {
                    Content = Blootstelling.Aantal,
                    Padding = new Thickness(10, 0, 5, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(BlootstellingAantal, BlootstellingTeller + 5);
                Grid.SetColumn(BlootstellingAantal, 3);
                SamenvattingGrid.Children.Add(BlootstellingAantal);

                // The tables and per-limit numbers are only filled when the chosen result has
                // provisions and substance results; otherwise the row shows only the input
                // columns.
                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0)
                {
                    if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten.Count > 0)
                    {
                        // All five tables receive the same BlootstellingResultaten list; the
                        // assignments repeat for each exposure row with the same list.
                        ZiektegevallenTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten;
                        ZiektegevallenExtraTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten;
                        ZiektegevallenRelatiefTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten;
                        ZiektegevallenRisicoTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten;
                        ZiektefactorTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten;

                        double AantalDagen = 0, AantalBlootstellingen = 0;
                        // The length of ConcentratieVerloop is taken as the simulated span in
                        // days; dividing by 365.25 turns it into years. Example: 3652 entries are
                        // about 9.9986 years.
                        double SimulatieDuur = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop.Count;

                        // Two columns per limit, filled from GrenswaardeResultaten[limit + 1] of
                        // this exposure; the exposure is found by its position in the full list,
                        // not by its grid row.
                        for (int GrenswaardeTeller = 0; GrenswaardeTeller < ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count; GrenswaardeTeller++)
                        {
                            try
                            {
                                // The length check skips limits missing from a shorter result
                                // list; the catches below set Foutmelding when an index into the
                                // result lists is out of range.
                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[ViewModel.Input.Blootstellingen.IndexOf(Blootstelling)].GrenswaardeResultaten.Count > GrenswaardeTeller + 1)
                                {
                                    AantalDagen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[ViewModel.Input.Blootstellingen.IndexOf(Blootstelling)].GrenswaardeResultaten[GrenswaardeTeller + 1].AantalDagen;
                                    AantalBlootstellingen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[ViewModel.Input.Blootstellingen.IndexOf(Blootstelling)].GrenswaardeResultaten[GrenswaardeTeller + 1].AantalBlootstellingen;
                                }
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                Foutmelding = true;
                            }
                            catch (IndexOutOfRangeException)
                            {
                                Foutmelding = true;
                            }

                            // Days per year over this limit. Example: AantalDagen 30 over 3652
                            // simulated days gives 30 / 9.9986, about 3.0004, shown as "3".
                            Label RelatiefLabel = new Label
                            {
                                Content = string.Format("{0:f0}", AantalDagen / (SimulatieDuur / 365.25)),
                                Padding = new Thickness(10, 0, 5, 0),
                                VerticalAlignment = VerticalAlignment.Center
                            };
                            Grid.SetRow(RelatiefLabel, BlootstellingTeller + 5);
                            Grid.SetColumn(RelatiefLabel, 4 + GrenswaardeTeller * 2);
                            SamenvattingGrid.Children.Add(RelatiefLabel);

                            // Same per-year scaling for AantalBlootstellingen, in the column right
                            // of the days column.
                            Label RisicoLabel = new Label
                            {
                                Content = string.Format("{0:f0}", AantalBlootstellingen / (SimulatieDuur / 365.25)),
                                Padding = new Thickness(10, 0, 5, 0),
                                VerticalAlignment = VerticalAlignment.Center
                            };
                            Grid.SetRow(RisicoLabel, BlootstellingTeller + 5);
                            Grid.SetColumn(RisicoLabel, 4 + GrenswaardeTeller * 2 + 1);
                            SamenvattingGrid.Children.Add(RisicoLabel);
                        }
                    }
                }

                // Advances only per active exposure, keeping rows consecutive from 5.
                BlootstellingTeller++;
            }
            // 5-pixel spacer row that closes the exposure band at its bottom.
            SamenvattingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            // Second pass over the limits adds their headings: a coloured strip in row 1 using the
            // next limit's Kleur or the fixed brush for the last, as in GrenswaardenLaden, a grey
            // column band, the Header text, and the two sub-headings with "per jaar".
            foreach (Grenswaarde Grenswaarde in ViewModel.Input.Stoffen[StofIndex].Grenswaarden)
            {
                Border GrenswaardeRband = new Border
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new Thickness(2.5)
                };
                if (!ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde).Equals(ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count - 1))
                {
                    GrenswaardeRband.Background = ViewModel.Input.Stoffen[StofIndex].Grenswaarden[ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) + 1].Kleur;
                }
                else
                {
                    GrenswaardeRband.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC647687");
                }
                Panel.SetZIndex(GrenswaardeRband, -1);
                Grid.SetRow(GrenswaardeRband, 1);
                // Limit n occupies columns 4 + 2n and 4 + 2n + 1, the same columns the value
                // labels in the exposure loop use.
                Grid.SetColumn(GrenswaardeRband, 4 + ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) * 2);
                Grid.SetColumnSpan(GrenswaardeRband, 2);
                SamenvattingGrid.Children.Add(GrenswaardeRband);

                Border GrenswaardeKolomBand = new Border
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                    Margin = new Thickness(2.5)
                };
                Panel.SetZIndex(GrenswaardeKolomBand, -1);
                Grid.SetRow(GrenswaardeKolomBand, 2);
                Grid.SetRowSpan(GrenswaardeKolomBand, 3 + ViewModel.Input.Blootstellingen.Count + 1);
                Grid.SetColumn(GrenswaardeKolomBand, 4 + ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) * 2);
                Grid.SetColumnSpan(GrenswaardeKolomBand, 2);
                SamenvattingGrid.Children.Add(GrenswaardeKolomBand);

                Label GrenswaardeHeaderLabel = new Label
                {
                    Content = Grenswaarde.Header,
                    FontWeight = FontWeights.SemiBold,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(GrenswaardeHeaderLabel, 1);
                Grid.SetColumn(GrenswaardeHeaderLabel, 4 + ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) * 2);
                Grid.SetColumnSpan(GrenswaardeHeaderLabel, 2);
                SamenvattingGrid.Children.Add(GrenswaardeHeaderLabel);

                string[] Aggregatietype = new string[] { "dagen", "mensen" };
                string[] Aggregatieperiode = new string[] { "per jaar", "per jaar" };
                // i 0 heads the days column and i 1 the people column, matching the RelatiefLabel
                // and RisicoLabel order above.
                for (int i = 0; i < 2; i++)
                {
                    Label AggregatietypeLabel = new Label
                    {
                        Content = Aggregatietype[i],
                        Padding = new Thickness(10, 2.5, 5, 0),
                        FontWeight = FontWeights.SemiBold,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    Grid.SetRow(AggregatietypeLabel, 2);
                    Grid.SetColumn(AggregatietypeLabel, 4 + i + ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) * 2);
                    Grid.SetColumnSpan(AggregatietypeLabel, 1);
                    SamenvattingGrid.Children.Add(AggregatietypeLabel);

                    Label AggregatieperiodeLabel = new Label
                    {
                        Content = Aggregatieperiode[i],
                        Padding = new Thickness(10, 0, 5, 5),
                        FontWeight = FontWeights.SemiBold,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    Grid.SetRow(AggregatieperiodeLabel, 3);
                    Grid.SetColumn(AggregatieperiodeLabel, 4 + i + ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grenswaarde) * 2);
                    Grid.SetColumnSpan(AggregatieperiodeLabel, 1);
                    SamenvattingGrid.Children.Add(AggregatieperiodeLabel);
                }
            }

            // ShowMessage starts the MahApps dialog and returns its task; this handler does not
            // wait for the user to close it.
            if (Foutmelding)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    ShowMessage("RESULTATEN INLEZEN",
                                "Oud resultaten bestand, resultaten mogelijk incompleet." + "\n\n" + 
                                    "Voer de simulatie opnieuw uit om de resultaten aan te vullen.",
                                MessageDialogStyle.Affirmative);
                }));
            }
            #endregion
        }

        /// <summary>
        /// Handles a click on an exposure tab: stores the choice, marks the tab, queues a redraw of
        /// the visible chart and, when a limit is already chosen, rebinds the exceedance table. The
        /// "GEEN" tab stores BlootstellingSelectie 0 and sets BlootstellingIndex to -1; an exposure
        /// stores its full-list position plus one.
        /// </summary>
        private void BlootstellingSelecteren(object sender, MouseButtonEventArgs e)
        {
            #region Variabelen: inlezen
            TabItem Blootstelling = sender as TabItem;
            if (Blootstelling.Header.ToString().Equals("GEEN"))
            {
                BlootstellingIndex = -1;
                ViewModel.Input.StoffenInstellingen.BlootstellingSelectie = 0;
                ViewModel.Input.StoffenInstellingen.BlootstellingSelectieOmschrijving = "geen";
            }
            else
            {
                // Matched back from the uppercased header by case-insensitive comparison; the
                // first exposure with that Omschrijving is taken, active or not.
                BlootstellingIndex = ViewModel.Input.Blootstellingen.IndexOf(ViewModel.Input.Blootstellingen.Where(Parameter => Parameter.Omschrijving.Equals(Blootstelling.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault());
                ViewModel.Input.StoffenInstellingen.BlootstellingSelectie = BlootstellingIndex + 1;
                ViewModel.Input.StoffenInstellingen.BlootstellingSelectieOmschrijving = ViewModel.Input.Blootstellingen[BlootstellingIndex].Omschrijving;
            }
            foreach (UIElement Element in BlootstellingenLijst.Children)
            {
                if (Element.GetType().Equals(typeof(TabItem)))
                {
                    TabItem Item = Element as TabItem;
                    Item.IsSelected = false;
                }
            }
            Blootstelling.IsSelected = true;

            // Only the bands of the concentration chart depend on the exposure, so only they are
            // queued; the per-month chart is redrawn in full.
            if (GrafiekenControl.SelectedItem != null)
            {
                if (GrafiekenControl.SelectedItem.Equals(ConcentratieTab))
                {
                    Dispatcher.BeginInvoke(new Action(() => { ConcentratieGrenzenTekenen(ConcentratieCanvas); }), DispatcherPriority.ContextIdle, null);
                }
                else if (GrafiekenControl.SelectedItem.Equals(ZiektegevallenTab))
                {
                    Dispatcher.BeginInvoke(new Action(() => { ZiektegevallenGrafiekTekenen(ZiektegevallenCanvas); }), DispatcherPriority.ContextIdle, null);
                }
            }
            #endregion

            // The exceedance table needs a chosen limit, result 0 and existing results. With
            // "GEEN" chosen or no substance results, the empty label is shown instead.
            if (!GrenswaardeIndex.Equals(-1))
            {
                if (ResultaatNummer.Equals(0) && ViewModel.Input.ResultatenCollectie.Count > 0)
                {
                    if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0)
                    {
                        // BlootstellingSelectie > 0 excludes "GEEN" before BlootstellingIndex,
                        // which is -1 then, is used as an index.
                        if (ViewModel.Input.StoffenInstellingen.BlootstellingSelectie > 0 && ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten.Count > 0)
                        {
                            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten.Count > 0)
                            {
                                if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[BlootstellingIndex].GrenswaardeResultaten.Count > GrenswaardeIndex + 1)
                                {
                                    #region Meldingen maken binnenkant kaart
                                    // Binding paths carry the current indices as literal text, so
                                    // they must be built again whenever the exposure, limit or
                                    // substance changes. The empty label and the table both watch
                                    // the same StofGebeurtenissen.Count, one through
                                    // IntVisibilityInverseConverter and one through
                                    // IntVisibilityConverter.
                                    Binding Leeg = new Binding
                                    {
                                        Source = ViewModel.Input,
                                        Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].StofResultaten[" + StofIndex + "].BlootstellingResultaten[" + BlootstellingIndex + "].GrenswaardeResultaten[" + (GrenswaardeIndex + 1) + "].StofGebeurtenissen.Count"),
                                        Mode = BindingMode.OneWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                        Converter = new IntVisibilityInverseConverter()
                                    };

                                    Binding NietLeeg = new Binding
                                    {
                                        Source = ViewModel.Input,
                                        Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].StofResultaten[" + StofIndex + "].BlootstellingResultaten[" + BlootstellingIndex + "].GrenswaardeResultaten[" + (GrenswaardeIndex + 1) + "].StofGebeurtenissen.Count"),
                                        Mode = BindingMode.OneWay,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                        Converter = new IntVisibilityConverter()
                                    };

                                    OverschrijdingenLeeg.SetBinding(Label.VisibilityProperty, Leeg);
                                    OverschrijdingenTabel.SetBinding(DataGrid.VisibilityProperty, NietLeeg);
                                    // The table shows the live event list of this exposure and
                                    // limit, which OverschrijdingenSorteren renumbers after each
                                    // sort.
                                    OverschrijdingenTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[BlootstellingIndex].GrenswaardeResultaten[GrenswaardeIndex + 1].StofGebeurtenissen;
                                    #endregion
                                }
                                else
                                {
                                    #region Meldingen maken binnenkant kaart
                                    // Without a result entry for this limit the visibilities are
                                    // set directly; a local value set this way replaces a OneWay
                                    // binding set earlier on the same property.
                                    OverschrijdingenLeeg.Visibility = Visibility.Visible;
                                    OverschrijdingenTabel.Visibility = Visibility.Hidden;

                                    #endregion
                                }
                            }
                        }
                        else
                        {
                            #region Meldingen maken binnenkant kaart
                            // Reached for "GEEN" or when the chosen provision has no substance
                            // results.
                            OverschrijdingenLeeg.Visibility = Visibility.Visible;
                            OverschrijdingenTabel.Visibility = Visibility.Hidden;

                            #endregion
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a limit tab and is also called by GrenswaardenLaden to replay the
        /// stored choice. It finds the limit by Waarde, stores GrenswaardeSelectie as index + 1
        /// with the text "&gt;Waarde kve", colours OverschrijdingenGroupBox like the list strip,
        /// marks the tab, and rebinds the exceedance table when an exposure is chosen. StofIndex
        /// must be set and the sender must be a TabItem.
        /// </summary>
        private void GrenswaardeSelecteren(object sender, MouseButtonEventArgs e, int GrensWaardeInt)
        {
            #region Variabelen: inlezen
            TabItem GrenswaardeTab = sender as TabItem;
            string GrenswaardeType = GrenswaardeTab.Header.ToString();
            // When no limit has this Waarde, IndexOf returns -1 and the Grenswaarden lookup below
            // throws.
            GrenswaardeIndex = ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Where(Parameter => Parameter.Waarde.Equals(GrensWaardeInt)).FirstOrDefault());

            ViewModel.Input.StoffenInstellingen.GrenswaardeSelectie = GrenswaardeIndex + 1;
            ViewModel.Input.StoffenInstellingen.GrenswaardeSelectieWaarde = ">" + ViewModel.Input.Stoffen[StofIndex].Grenswaarden[GrenswaardeIndex].Waarde.ToString() + " kve";
            #endregion

            #region Vergroting vlak
            // The box takes the next limit's colour, or the fixed brush for the last, matching the
            // strip beside this limit in GrenswaardenLaden.
            if (!GrenswaardeIndex.Equals(ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count - 1))
            {
                OverschrijdingenGroupBox.Background = ViewModel.Input.Stoffen[StofIndex].Grenswaarden[GrenswaardeIndex + 1].Kleur;
                OverschrijdingenGroupBox.BorderBrush = ViewModel.Input.Stoffen[StofIndex].Grenswaarden[GrenswaardeIndex + 1].Kleur;
            }
            else
            {
                OverschrijdingenGroupBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC647687");
                OverschrijdingenGroupBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC647687");
            }
            #endregion

            #region Grafische lijst inlezen
            // The disabled row-0 tab is a TabItem too and is cleared along with the others.
            foreach (UIElement Element in GrenswaardenLijst.Children)
            {
                if (Element.GetType().Equals(typeof(TabItem)))
                {
                    TabItem Item = Element as TabItem;
                    Item.IsSelected = false;
                }
            }
            GrenswaardeTab.IsSelected = true;
            #endregion

            #region Openen detail meldingen dataGrid
            // With "GEEN" chosen BlootstellingIndex is -1 and the exceedance table is left as it
            // was.
            if (!BlootstellingIndex.Equals(-1))
            {
                if (ResultaatNummer.Equals(0) && ViewModel.Input.ResultatenCollectie.Count > 0)
                {
                    if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0)
                    {
                        if (ViewModel.Input.StoffenInstellingen.BlootstellingSelectie > 0 && ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten.Count > 0)
                        {
                            // Same rebuild of the index-bearing bindings as in
                            // BlootstellingSelecteren, now for the new GrenswaardeIndex.
                            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[BlootstellingIndex].GrenswaardeResultaten.Count > GrenswaardeIndex + 1)
                            {
                                #region Meldingen maken binnenkant kaart
                                Binding Leeg = new Binding
                                {
                                    Source = ViewModel.Input,
                                    Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].StofResultaten[" + StofIndex + "].BlootstellingResultaten[" + BlootstellingIndex + "].GrenswaardeResultaten[" + (GrenswaardeIndex + 1) + "].StofGebeurtenissen.Count"),
                                    Mode = BindingMode.OneWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Converter = new IntVisibilityInverseConverter()
                                };

                                Binding NietLeeg = new Binding
                                {
                                    Source = ViewModel.Input,
                                    Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].StofResultaten[" + StofIndex + "].BlootstellingResultaten[" + BlootstellingIndex + "].GrenswaardeResultaten[" + (GrenswaardeIndex + 1) + "].StofGebeurtenissen.Count"),
                                    Mode = BindingMode.OneWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Converter = new IntVisibilityConverter()
                                };

                                OverschrijdingenLeeg.SetBinding(Label.VisibilityProperty, Leeg);
                                OverschrijdingenTabel.SetBinding(DataGrid.VisibilityProperty, NietLeeg);
                                OverschrijdingenTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[BlootstellingIndex].GrenswaardeResultaten[GrenswaardeIndex + 1].StofGebeurtenissen;
                                #endregion
                            }
                            else
                            {
                                #region Meldingen maken binnenkant kaart
                                // This exposure has no result entry at GrenswaardeIndex + 1, so
                                // the empty label is shown.
                                OverschrijdingenLeeg.Visibility = Visibility.Visible;
                                OverschrijdingenTabel.Visibility = Visibility.Hidden;

                                #endregion
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Draws the concentration graph and its axes; all work is queued at ContextIdle so it runs
        /// after layout, when ActualWidth and ActualHeight are known. It removes only Label
        /// children, reuses the cached ConcentratieGrafiek while its size still fits, and otherwise
        /// clears the whole canvas, bands included; callers that want bands queue
        /// ConcentratieGrenzenTekenen after this.
        /// </summary>
        private void ConcentratieGrafiekTekenen(Canvas ActieveCanvas)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A null reference or a bad index or argument while drawing ends the drawing at
                // that point without a message, leaving whatever was already added.
                try
                {
                    #region Variabelen: inlezen
                    double ActualWidth = ActieveCanvas.ActualWidth, ActualHeight = ActieveCanvas.ActualHeight;
                    // A canvas not yet laid out, or on a hidden tab, reports size 0 and nothing is
                    // drawn.
                    if (ActualWidth > 0 && ActualHeight > 0)
                    {
                        #region Canvas legen om nieuw werk te kunnen tekenen
                        // Labels are collected first and removed afterwards, because Children
                        // cannot change while it is being enumerated.
                        List<UIElement> DeleteElements = new List<UIElement>();
                        foreach (UIElement Element in ActieveCanvas.Children)
                        {
                            if (Element.GetType().Equals(typeof(Label)))
                            {
                                DeleteElements.Add(Element);
                            }
                        }
                        foreach (UIElement Element in DeleteElements)
                        {
                            ActieveCanvas.Children.Remove(Element);
                        }
                        #endregion

                        if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0)
                        {
                            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten.Count > 0)
                            {
                                int Aantal = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop.Count * 2;
                                // Whole years on the axis, rounded. Example: 3652 days give
                                // 9.9986, rounded to 10 year labels.
                                int AantalJaar = (int)Math.Round(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop.Count / 365.25);

                                ScrollViewer ScrollViewer = ActieveCanvas.Parent as ScrollViewer;
                                // Past ten years the canvas grows inside its ScrollViewer by a
                                // whole multiple, since AantalJaar / 10 is integer division.
                                // Example: 25 years give 2, so a ScrollViewer 825 pixels wide gets
                                // an 800 × 2 + 25 = 1625-pixel canvas. The canvas's parent must be
                                // a ScrollViewer.
                                if (AantalJaar > 10)
                                {
                                    ActieveCanvas.Width = ((ScrollViewer.ActualWidth - 25) * (AantalJaar / 10)) + 25;
                                    ActualWidth = ((ScrollViewer.ActualWidth - 25) * (AantalJaar / 10)) + 25;
                                }
                                else
                                {
                                    ActieveCanvas.Width = ScrollViewer.ActualWidth;
                                    ActualWidth = ScrollViewer.ActualWidth;
                                }
                                // Keeps 25 pixels on the left for the exponent labels and 37.5 of
                                // height: 25 at the bottom for year labels plus 12.5 at the top,
                                // so the highest exponent label, centred on its line, still fits.
                                ActualWidth -= 25;
                                ActualHeight -= 37.5;

                                #endregion

                                #region Grafiek
                                // Binds the graph's ToolTip to this control's ConcentratieTooltip,
                                // which HoverPoint keeps updated.
                                Binding ConcentratieTooltipBinding = new Binding
                                {
                                    Source = this,
                                    Path = new PropertyPath("ConcentratieTooltip"),
                                    ValidatesOnExceptions = true,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay
                                };
                                // The cached graph is reused while its size matches; then only the
                                // axis labels are redrawn and the existing bands stay in place.
                                if (ConcentratieGrafiek != null)
                                {
                                    if (!ConcentratieGrafiek.Width.Equals(ActualWidth) || !ConcentratieGrafiek.Height.Equals(ActualHeight))
                                    {
                                        ConcentratieGrafiek = new ConcentratieGrafiek(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop, ActualWidth, ActualHeight, BeginReferentieHoogte, EindReferentieHoogte)
                                        {
                                            Width = ActualWidth,
                                            Height = ActualHeight
                                        };
                                        Canvas.SetLeft(ConcentratieGrafiek, 25);
                                        Canvas.SetBottom(ConcentratieGrafiek, 25);
                                        // One above the highest band ZIndex, which is the number
                                        // of limits, so the graph stays in front of every band.
                                        Panel.SetZIndex(ConcentratieGrafiek, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count + 1);
                                        // Aliased edges keep the thin graph lines sharp instead of
                                        // blurred by anti-aliasing.
                                        RenderOptions.SetEdgeMode(this.ConcentratieGrafiek, System.Windows.Media.EdgeMode.Aliased);
                                        ConcentratieGrafiek.SetBinding(ToolTipProperty, ConcentratieTooltipBinding);

                                        // Clearing also removes the old bands and any "geen
                                        // resultaten beschikbaar" notice along with the previous
                                        // graph.
                                        ActieveCanvas.Children.Clear();
                                        ActieveCanvas.Children.Add(ConcentratieGrafiek);
                                    }
                                }
                                else
                                {
                                    ConcentratieGrafiek = new ConcentratieGrafiek(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop, ActualWidth, ActualHeight, BeginReferentieHoogte, EindReferentieHoogte)
                                    {
                                        Width = ActualWidth,
                                        Height = ActualHeight
                                    };
                                    Canvas.SetLeft(ConcentratieGrafiek, 25);
                                    Canvas.SetBottom(ConcentratieGrafiek, 25);
                                    Panel.SetZIndex(ConcentratieGrafiek, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count + 1);
                                    RenderOptions.SetEdgeMode(this.ConcentratieGrafiek, System.Windows.Media.EdgeMode.Aliased);
                                    ConcentratieGrafiek.SetBinding(ToolTipProperty, ConcentratieTooltipBinding);

                                    ActieveCanvas.Children.Clear();
                                    ActieveCanvas.Children.Add(ConcentratieGrafiek);
                                }
                                #endregion

                                #region Assenstelsel
                                int BeginJaar;
                                // The first year label is the year of ReeksParameters[3].DateTime,
                                // the same start date from which ConcentratieGrenzenTekenen counts
                                // its days.
                                int.TryParse(ViewModel.Input.ReeksParameters[3].DateTime.Value.ToString("yyyy"), out BeginJaar);
                                for (int i = 0; i < AantalJaar; i++)
                                {
                                    // Label i sits at the start of its share of the plot width.
                                    // Example: 10 years on an 800-pixel plot put label 3 at 25 +
                                    // 240.
                                    double ActualLeft = (double)i / (double)AantalJaar * ActualWidth;
                                    Label JaarLabel = new Label
                                    {
                                        Content = BeginJaar + i,
                                        Height = 25,
                                        Padding = new Thickness(0, 5, 5, 5),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        HorizontalContentAlignment = HorizontalAlignment.Center
                                    };
                                    Canvas.SetBottom(JaarLabel, 0);
                                    Canvas.SetLeft(JaarLabel, 25 + ActualLeft);
                                    ActieveCanvas.Children.Add(JaarLabel);
                                }

                                // One label per power of ten, spread evenly: i = 4 lands at (4 −
                                // 2) / (7 − 2) = 0.4 of the plot height. The extra 12.5 pixels
                                // centre the 25-pixel label on the line at 25 + ActualBottom,
                                // where the graph's own axis starts.
                                for (int i = BeginReferentieHoogte; i <= EindReferentieHoogte; i++)
                                {
                                    double ActualBottom = ((double)i - (double)BeginReferentieHoogte) / ((double)EindReferentieHoogte - (double)BeginReferentieHoogte) * ActualHeight;
                                    Label KolomNaam = new Label()
                                    {
                                        Content = "10",
                                        Height = 25,
                                        Padding = new Thickness(0, 5, 5, 5),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom
                                    };
                                    Canvas.SetBottom(KolomNaam, 12.5 + ActualBottom);
                                    Canvas.SetLeft(KolomNaam, 0);
                                    // The exponent is written in superscript digit by digit, so an
                                    // exponent of 10 would read "10¹⁰".
                                    char[] Superscript = i.ToString().ToCharArray();
                                    foreach (char SuperscriptCharacter in Superscript)
                                    {
                                        int.TryParse(SuperscriptCharacter.ToString(), out int SuperScriptInteger);
                                        if (SuperScriptInteger.Equals(1)) { KolomNaam.Content += "¹"; }
                                        else if (SuperScriptInteger.Equals(2)) { KolomNaam.Content += "²"; }
                                        else if (SuperScriptInteger.Equals(3)) { KolomNaam.Content += "³"; }
                                        else if (SuperScriptInteger.Equals(4)) { KolomNaam.Content += "⁴"; }
                                        else if (SuperScriptInteger.Equals(5)) { KolomNaam.Content += "⁵"; }
                                        else if (SuperScriptInteger.Equals(6)) { KolomNaam.Content += "⁶"; }
                                        else if (SuperScriptInteger.Equals(7)) { KolomNaam.Content += "⁷"; }
                                        else if (SuperScriptInteger.Equals(8)) { KolomNaam.Content += "⁸"; }
                                        else if (SuperScriptInteger.Equals(9)) { KolomNaam.Content += "⁹"; }
                                        else if (SuperScriptInteger.Equals(0)) { KolomNaam.Content += "⁰"; }
                                    }
                                    ActieveCanvas.Children.Add(KolomNaam);
                                }
                                #endregion
                            }
                            else
                            {
                                // With no substance results for this provision the canvas shows
                                // only a centred notice.
                                ActieveCanvas.Children.Clear();
                                Label Leeg = new Label
                                {
                                    Content = "geen resultaten beschikbaar",
                                    Height = ActieveCanvas.ActualHeight,
                                    Width = ActieveCanvas.ActualWidth,
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    FontStyle = FontStyles.Italic
                                };
                                ActieveCanvas.Children.Add(Leeg);
                            }
                        }
                    }
                }
                catch (NullReferenceException)
                {
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (ArgumentException)
                {
                }
            }), DispatcherPriority.ContextIdle, null);
        }

        /// <summary>
        /// Draws the limit bands behind the concentration graph for the chosen exposure. For each
        /// limit it turns Waarde into the water concentration at which this exposure reaches it,
        /// places that on the log axis, and draws a coloured rectangle up to there; a full-height
        /// rectangle with the fixed brush lies behind all of them. When szn_aan is set, bands are
        /// darkened outside the mnd_aan to mnd_uit months. Only Rectangle children are replaced, so
        /// the graph and labels survive.
        /// </summary>
        private void ConcentratieGrenzenTekenen(Canvas ActieveCanvas)
        {
            try
            {
                #region Variabelen: inlezen
                double ActualWidth = ActieveCanvas.ActualWidth, ActualHeight = ActieveCanvas.ActualHeight;

                // Zero size, as on a hidden tab, draws nothing.
                if (ActualWidth > 0 && ActualHeight > 0)
                {
                    #region Canvas legen om nieuw werk te kunnen tekenen
                    List<UIElement> DeleteElements = new List<UIElement>();
                    foreach (UIElement Element in ActieveCanvas.Children)
                    {
                        if (Element.GetType().Equals(typeof(System.Windows.Shapes.Rectangle)))
                        {
                            DeleteElements.Add(Element);
                        }
                    }
                    foreach (UIElement Element in DeleteElements)
                    {
                        ActieveCanvas.Children.Remove(Element);
                    }
                    #endregion

                    #region Definiëren variabelen
                    // With "GEEN" chosen the old rectangles are removed and none are drawn.
                    if (!BlootstellingIndex.Equals(-1))
                    {
                        int ParameterLed = ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value;
                        double.TryParse(ViewModel.Input.Blootstellingen[BlootstellingIndex].Afstand, NumberStyles.Any, CultureInfo.InvariantCulture, out double FonteinAfstand);
                        double.TryParse(ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double HoogteSpraywater);
                        // The same led rule as in StofSelecteren, now with two factors:
                        // EpsilonIngaand sets the distance up to which the "inslikken" branch is
                        // used, EpsilonUitgaand is subtracted in the inhalation formula. led 0
                        // gives 3 and 1, led 2 gives 7 and 5, any other value 5 and 3.
                        int EpsilonIngaand = 0, EpsilonUitgaand = 0;
                        if (ParameterLed.Equals(0))
                        {
                            EpsilonIngaand = 3;
                            EpsilonUitgaand = 1;
                        }
                        else if (ParameterLed.Equals(2))
                        {
                            EpsilonIngaand = 7;
                            EpsilonUitgaand = 5;
                        }
                        else
                        {
                            EpsilonIngaand = 5;
                            EpsilonUitgaand = 3;
                        }

                        bool BerekenZonsterfte = false;
                        // szn_aan is optional; without it nothing is darkened.
                        if (ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("szn_aan")).FirstOrDefault() != null)
                        {
                            BerekenZonsterfte = ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("szn_aan")).FirstOrDefault().Bool.Value;
                        }

                        SolidColorBrush ActualColor;
                        double ColorDifference = 0.5, NewRed = 0, NewGreen = 0, NewBlue = 0;
                        Color NewColor;

                        int Van = 0, Tot = 0;
                        // mnd_aan and mnd_uit are optional, and each is raised by one to compare
                        // with DateTime.Month, which runs 1 to 12. A missing mnd_aan leaves 0,
                        // which every month passes; a missing mnd_uit leaves 0, which no month
                        // passes, so no run is found.
                        if (ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_aan")).FirstOrDefault() != null)
                        {
                            Van = ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_aan")).FirstOrDefault().Int.Value;
                            Van++;
                        }
                        if (ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_uit")).FirstOrDefault() != null)
                        {
                            Tot = ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_uit")).FirstOrDefault().Int.Value;
                            Tot++;
                        }
                        DateTime CurrentDate;
                        bool Opstarten = false;
                        int IndexPauze = 0, AantalPauze = 0;

                        #region Start - eind opstartperiode
                        // Pauzelijst collects runs of consecutive days whose month lies in
                        // Van..Tot, each as {first day index, number of days}, counted from
                        // ReeksParameters[3].DateTime. Example: from 1 January of a non-leap year
                        // with Van 4 and Tot 9, the first run is {90, 183}, 1 April to 30
                        // September.
                        List<int[]> Pauzelijst = new List<int[]>();
                        // All bands are drawn inside this block, so without substance results the
                        // canvas keeps no bands.
                        if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten.Count > 0)
                        {
                            int ConcentratieAantal = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop.Count;
                            for (int i = 0; i < ConcentratieAantal; i++)
                            {
                                CurrentDate = ViewModel.Input.ReeksParameters[3].DateTime.Value.AddDays(i);
                                if (CurrentDate.Month >= Van && CurrentDate.Month <= Tot)
                                {
                                    if (!Opstarten)
                                    {
                                        Opstarten = true;
                                        AantalPauze = 0;
                                        IndexPauze = i;
                                    }
                                    AantalPauze++;
                                }
                                // A run closes on the first day whose month is past Tot, or in
                                // January when Tot is 12, since no month can be past 12.
                                if ((CurrentDate.Month > Tot || (CurrentDate.Month.Equals(1) && Tot.Equals(12))) && Opstarten)
                                {
                                    Pauzelijst.Add(new int[] { IndexPauze, AantalPauze });
                                    Opstarten = false;
                                }
                            }
                            // A run still open on the last simulated day is closed here so it is
                            // drawn as well.
                            if (Opstarten)
                            {
                                Pauzelijst.Add(new int[] { IndexPauze, AantalPauze });
                                Opstarten = false;
                            }
                        #endregion
                        #endregion

                            // One band per limit of the current substance, in list order.
                            foreach (Grenswaarde Grens in ViewModel.Input.Stoffen[StofIndex].Grenswaarden)
                            {
                                #region Bepaling concentraties
                                double WaterVolume = 0;
                                // Same threshold as the type label in StofSelecteren: below it the
                                // limit is divided by the exposure's Inslikken, otherwise by an
                                // Inademen value computed just below.
                                if (FonteinAfstand < HoogteSpraywater * EpsilonIngaand)
                                {
                                    #region Inslikken
                                    // Example: Waarde 50 with Inslikken 0.1 gives 50 / 0.1 × 1E6 =
                                    // 5E8, which becomes log10(5E4) ≈ 4.7 below and (4.7 − 2) / 5
                                    // ≈ 0.54 of the plot height.
                                    WaterVolume = Grens.Waarde / ViewModel.Input.Blootstellingen[BlootstellingIndex].Inslikken * 1E6;
                                    #endregion
                                }
                                else
                                {
                                    #region Inademen
                                    // Inademen is written back into the exposure object on every
                                    // redraw: 1.2E-10 × Duur × 1E6 × e^(−0.05 × (distance −
                                    // elm_hoo × EpsilonUitgaand)). Example: Duur 10 at a distance
                                    // equal to elm_hoo × EpsilonUitgaand gives 1.2E-3, and every
                                    // further 20 metres divides it by e.
                                    ViewModel.Input.Blootstellingen[BlootstellingIndex].Inademen = 1.2E-10 * ViewModel.Input.Blootstellingen[BlootstellingIndex].Duur * 1E6 * Math.Exp(-0.05 * (FonteinAfstand - (HoogteSpraywater * EpsilonUitgaand)));
                                    WaterVolume = Grens.Waarde / ViewModel.Input.Blootstellingen[BlootstellingIndex].Inademen * 1E6;
                                    #endregion
                                }
                                /*  - Begin: Waterconcentratiegrafiek
                                *   - De y-as begint bij BeginReferentieHoogte en eindigt bij EindReferentieHoogte. 
                                *     Vandaar de minimale waarde hier zetten op BeginReferentieHoogte, zodat alle getallen kleiner dan dat een uitkomst geven van 0.
                                *   - Formule voor de concentratieberekening is afgeleid uit ConcentratieGrafiek.Tekenen 
                                */
                                double WaterConcentratie = Math.Log10(WaterVolume / 1000000 * 100); //naar de kve op 100ml water in plaats van kve op 1m3 water
                                // Maps the log concentration onto 0..1 of the plot height between
                                // the two reference exponents. Example: Waarde 1 and Inslikken
                                // 0.01 give WaterVolume 1E8, which is 1E4 per 100 ml, log 4, and
                                // (4 - 2) / (7 - 2) = 0.4. The result is kept between 0 and 1.
                                double ActualY = (WaterConcentratie - BeginReferentieHoogte) / ((double)EindReferentieHoogte - (double)BeginReferentieHoogte);
                                // Values off the axis are clamped so a band never drops below the
                                // plot or rises past its top.
                                if (ActualY > 1)
                                {
                                    ActualY = 1;
                                }
                                else if (ActualY < 0)
                                {
                                    ActualY = 0;
                                }
                                #endregion

                                #region Rechthoek tekenen
                                ActualColor = Grens.Kleur;
                                NewRed = ((255 - ActualColor.Color.R) * ColorDifference) + ActualColor.Color.R;
                                NewGreen = ((255 - ActualColor.Color.G) * ColorDifference) + ActualColor.Color.G;
                                NewBlue = ((255 - ActualColor.Color.B) * ColorDifference) + ActualColor.Color.B;
                                NewColor = Color.FromArgb(ActualColor.Color.A,
                                                            (byte)NewRed,
                                                            (byte)NewGreen,
                                                            (byte)NewBlue
                                                        );

                                // Same origin as the graph, left 25 and bottom 25, with the height
                                // a fraction of the plot height.
                                System.Windows.Shapes.Rectangle Rechthoek = new System.Windows.Shapes.Rectangle
                                {
                                    Height = ActualY * (ActualHeight - 37.5),
                                    Width = ActualWidth - 25,
                                    VerticalAlignment = VerticalAlignment.Bottom,
                                    Fill = Grens.Kleur
                                };
                                Canvas.SetLeft(Rechthoek, 25);
                                Canvas.SetBottom(Rechthoek, 25);
                                // Earlier limits get a higher ZIndex, the first the number of
                                // limits and the last 1; with Waarde rising along the list, each
                                // shorter band sits in front of the taller ones and the chart
                                // shows stacked colours.
                                Panel.SetZIndex(Rechthoek, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count - ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grens));
                                ActieveCanvas.Children.Add(Rechthoek);

                                // Darkening: a translucent black copy goes over the band at the
                                // same ZIndex, where later children draw on top, then coloured
                                // copies limited to each run in Pauzelijst go over that, so only
                                // days outside the runs stay darkened.
                                if (BerekenZonsterfte)
                                {
                                    Rechthoek = new System.Windows.Shapes.Rectangle
                                    {
                                        Height = ActualY * (ActualHeight - 37.5),
                                        Width = ActualWidth - 25,
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#50000000")
                                    };
                                    Canvas.SetLeft(Rechthoek, 25);
                                    Canvas.SetBottom(Rechthoek, 25);
                                    Panel.SetZIndex(Rechthoek, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count - ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grens));
                                    ActieveCanvas.Children.Add(Rechthoek);

                                    for (int i = 0; i < Pauzelijst.Count; i++)
                                    {
                                        // A run {start, length} maps to plot x by its share of
                                        // ConcentratieAantal. Example: {90, 183} of 3650 days on a
                                        // 1000-pixel plot gives left 25 + 24.7 and width 50.1.
                                        Rechthoek = new System.Windows.Shapes.Rectangle
                                        {
                                            Height = ActualY * (ActualHeight - 37.5),
                                            Width = ((double)Pauzelijst[i][1] / (double)ConcentratieAantal) * (ActualWidth - 25),
                                            VerticalAlignment = VerticalAlignment.Bottom,
                                            Fill = Grens.Kleur
                                        };
                                        Canvas.SetLeft(Rechthoek, 25 + (((double)Pauzelijst[i][0] / (double)ConcentratieAantal) * (ActualWidth - 25)));
                                        Canvas.SetBottom(Rechthoek, 25);
                                        Panel.SetZIndex(Rechthoek, ViewModel.Input.Stoffen[StofIndex].Grenswaarden.Count - ViewModel.Input.Stoffen[StofIndex].Grenswaarden.IndexOf(Grens));
                                        ActieveCanvas.Children.Add(Rechthoek);
                                    }

                                }
                                #endregion
                            }

                            #region Rechthoek tekenen
                            ActualColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC647687");
                            NewRed = ((255 - ActualColor.Color.R) * ColorDifference) + ActualColor.Color.R;
                            NewGreen = ((255 - ActualColor.Color.G) * ColorDifference) + ActualColor.Color.G;
                            NewBlue = ((255 - ActualColor.Color.B) * ColorDifference) + ActualColor.Color.B;
                            NewColor = Color.FromArgb(ActualColor.Color.A,
                                                        (byte)NewRed,
                                                        (byte)NewGreen,
                                                        (byte)NewBlue
                                                    );

                            // The area above the highest band gets the fixed brush used elsewhere
                            // for the last limit's colour, at ZIndex 0, behind every band.
                            System.Windows.Shapes.Rectangle BovensteRechthoek = new System.Windows.Shapes.Rectangle
                            {
                                Height = ActualHeight - 37.5,
                                Width = ActualWidth - 25,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC647687")
                            };
                            Canvas.SetLeft(BovensteRechthoek, 25);
                            Canvas.SetBottom(BovensteRechthoek, 25);
                            Panel.SetZIndex(BovensteRechthoek, 0);
                            ActieveCanvas.Children.Add(BovensteRechthoek);

                            // Same darkening as for the bands, over the full plot height.
                            if (BerekenZonsterfte)
                            {
                                BovensteRechthoek = new System.Windows.Shapes.Rectangle
                                {
                                    Height = ActualHeight - 37.5,
                                    Width = ActualWidth - 25,
                                    VerticalAlignment = VerticalAlignment.Bottom,
                                    Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#50000000")
                                };
                                Canvas.SetLeft(BovensteRechthoek, 25);
                                Canvas.SetBottom(BovensteRechthoek, 25);
                                Panel.SetZIndex(BovensteRechthoek, 0);
                                ActieveCanvas.Children.Add(BovensteRechthoek);

                                for (int i = 0; i < Pauzelijst.Count; i++)
                                {
                                    BovensteRechthoek = new System.Windows.Shapes.Rectangle
                                    {
                                        Height = ActualHeight - 37.5,
                                        Width = ((double)Pauzelijst[i][1] / (double)ConcentratieAantal) * (ActualWidth - 25),
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC647687")
                                    };
                                    Canvas.SetLeft(BovensteRechthoek, 25 + (((double)Pauzelijst[i][0] / (double)ConcentratieAantal) * (ActualWidth - 25)));
                                    Canvas.SetBottom(BovensteRechthoek, 25);
                                    Panel.SetZIndex(BovensteRechthoek, 0);
                                    ActieveCanvas.Children.Add(BovensteRechthoek);
                                }
                            }
                            #endregion
                        }
                    }
                }
                #endregion
            }
            catch (NullReferenceException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Mouse-move handler for the concentration canvas: turns the x position into a day index
        /// of ConcentratieVerloop and writes that day's Datum and C_t00 into ConcentratieTooltip.
        /// Example: on a 1025-pixel canvas with 3651 days, x = 525 gives (500 / 1000) × 3650 =
        /// 1825. Left of the plot the index is negative and the tooltip is left unchanged.
        /// </summary>
        private void HoverPoint(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(ConcentratieCanvas);

            double ActualWidth = ConcentratieCanvas.ActualWidth;
            double ActualHeight = ConcentratieCanvas.ActualHeight;

            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten.Count > 0)
            {
                int Index = (int)Math.Floor(((p.X - 25) / (ActualWidth - 25)) * (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop.Count - 1));

                if (Index >= 0)
                {
                    // Uses the Int of the Datum entry and the Double of C_t00 with a fixed unit
                    // text; both entries must be present in that day's Resultaten.
                    ConcentratieTooltip = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop[Index].Resultaten.Where(Parameter => Parameter.Naam.Equals("Datum")).FirstOrDefault().Int + ": " +
                                            ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].ConcentratieVerloop[Index].Resultaten.Where(Parameter => Parameter.Naam.Equals("C_t00")).FirstOrDefault().Double + " kve/100mL";
                }
            }
        }

        /// <summary>
        /// Redraws the bands at once, without queueing, since the inhalation branch of
        /// ConcentratieGrenzenTekenen reads the exposure's values afresh, then rebuilds the
        /// exceedance bindings for result 0 when both an exposure and a limit are chosen.
        /// </summary>
        private void BlootstellingTypeAanpassen(object sender, EventArgs e)
        {
            ConcentratieGrenzenTekenen(ConcentratieCanvas);

            if (!BlootstellingIndex.Equals(-1) && !GrenswaardeIndex.Equals(-1))
            {
                // resultaat
                if (ResultaatNummer.Equals(0))
                {
                    // Unlike the selection handlers, this path indexes the result lists directly
                    // and needs results to exist.
                    if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[BlootstellingIndex].GrenswaardeResultaten.Count > GrenswaardeIndex + 1)
                    {
                        #region Meldingen maken binnenkant kaart
                        Binding Leeg = new Binding
                        {
                            Source = ViewModel.Input,
                            Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].StofResultaten[" + StofIndex + "].BlootstellingResultaten[" + BlootstellingIndex + "].GrenswaardeResultaten[" + (GrenswaardeIndex + 1) + "].StofGebeurtenissen.Count"),
                            Mode = BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Converter = new IntVisibilityInverseConverter()
                        };

                        Binding NietLeeg = new Binding
                        {
                            Source = ViewModel.Input,
                            Path = new PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].StofResultaten[" + StofIndex + "].BlootstellingResultaten[" + BlootstellingIndex + "].GrenswaardeResultaten[" + (GrenswaardeIndex + 1) + "].StofGebeurtenissen.Count"),
                            Mode = BindingMode.OneWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Converter = new IntVisibilityConverter()
                        };

                        OverschrijdingenLeeg.SetBinding(Label.VisibilityProperty, Leeg);
                        OverschrijdingenTabel.SetBinding(DataGrid.VisibilityProperty, NietLeeg);
                        OverschrijdingenTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[BlootstellingIndex].GrenswaardeResultaten[GrenswaardeIndex + 1].StofGebeurtenissen;
                        #endregion
                    }
                    else
                    {
                        #region Meldingen maken binnenkant kaart
                        OverschrijdingenLeeg.Visibility = Visibility.Visible;
                        OverschrijdingenTabel.Visibility = Visibility.Hidden;

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// After a resize the cached graph's size no longer matches, so ConcentratieGrafiekTekenen
        /// rebuilds it and clears the canvas, which is why the bands are queued after it.
        /// SelectedItem must not be null here.
        /// </summary>
        private void GrafiekenGrootteUpdaten(object sender, SizeChangedEventArgs e)
        {
            if (GrafiekenControl.SelectedItem.Equals(ConcentratieTab))
            {
                ConcentratieGrafiekTekenen(ConcentratieCanvas);
                Dispatcher.BeginInvoke(new Action(() => { ConcentratieGrenzenTekenen(ConcentratieCanvas); }), DispatcherPriority.ContextIdle, null);
            }
            else if (GrafiekenControl.SelectedItem.Equals(ZiektegevallenTab))
            {
                Dispatcher.BeginInvoke(new Action(() => { ZiektegevallenGrafiekTekenen(ZiektegevallenCanvas); }), DispatcherPriority.ContextIdle, null);
            }
        }

        /// <summary>
        /// Switching chart tabs draws the newly visible chart; until its tab is shown the canvas
        /// has size 0 and drawing would do nothing.
        /// </summary>
        private void GrafiekenUpdaten(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (GrafiekenControl.SelectedItem.Equals(ConcentratieTab))
            {
                ConcentratieGrafiekTekenen(ConcentratieCanvas);
                Dispatcher.BeginInvoke(new Action(() => { ConcentratieGrenzenTekenen(ConcentratieCanvas); }), DispatcherPriority.ContextIdle, null);
            }
            else if (GrafiekenControl.SelectedItem.Equals(ZiektegevallenTab))
            {
                Dispatcher.BeginInvoke(new Action(() => { ZiektegevallenGrafiekTekenen(ZiektegevallenCanvas); }), DispatcherPriority.ContextIdle, null);
            }
        }

        /// <summary>
        /// Shows a MahApps message dialog on the hosting window. It sets ColorScheme on the
        /// window's own MetroDialogOptions, so later dialogs on that window use it too. MainWindow
        /// must be set, which happens in StofLoaded.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            var metroWindow = MainWindow;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        /// <summary>
        /// Sorting fires before the DataGrid applies the new order, so renumbering is queued to run
        /// after it. Each row's G_num becomes its shown position plus one; rows are found in
        /// ItemsSource by G_frq, so with repeated G_frq values the first match takes the number.
        /// Example: rows shown as B, A, C get G_num 1, 2 and 3. ItemsSource must be an
        /// ObservableCollection of StofGebeurtenis.
        /// </summary>
        private void OverschrijdingenSorteren(object sender, DataGridSortingEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (StofGebeurtenis Overschrijding in OverschrijdingenTabel.Items)
                {
                    (OverschrijdingenTabel.ItemsSource as System.Collections.ObjectModel.ObservableCollection<StofGebeurtenis>).Where(Parameter => Parameter.G_frq.Equals(Overschrijding.G_frq)).FirstOrDefault().G_num = OverschrijdingenTabel.Items.IndexOf(Overschrijding) + 1;
                }
            }));
        }

        /// <summary>
        /// Draws one column per month of MaandenLijst for the chosen exposure: a month label and,
        /// where ZiektegevallenExtra has a value and the exposure is active, a bar whose height is
        /// the extra cases divided by that month's exposures, with a tooltip of the figures.
        /// Without results, without an exposure, or with no extra cases a notice is shown instead.
        /// A null reference or bad argument stops drawing silently.
        /// </summary>
        private void ZiektegevallenGrafiekTekenen(Canvas ActieveCanvas)
        {
            try
            {
                #region Canvas legen om nieuw werk te kunnen tekenen
                // Unlike the concentration chart, this canvas is fully cleared and redrawn every
                // time.
                ActieveCanvas.Children.Clear();
                #endregion

                #region Variabelen: inlezen
                double ActualWidth = ActieveCanvas.ActualWidth, ActualHeight = ActieveCanvas.ActualHeight;
                if (ActualWidth > 0 && ActualHeight > 0)
                {
                    // Columns share the width minus 5-pixel gaps. Example: 12 months on 1000
                    // pixels give (1000 − 55) / 12 = 78.75 pixels each.
                    double WidthColumn = (ActualWidth - ((ViewModel.Input.MaandenLijst.Count - 1) * 5)) / ViewModel.Input.MaandenLijst.Count;
                    double Left = 0;
                    if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten.Count > 0)
                    {
                        if (!BlootstellingIndex.Equals(-1))
                        {
                            // Both are read at the same BlootstellingIndex, because the result
                            // lists follow the full exposure list.
                            BlootstellingResultaat BlootstellingResultaat = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].StofResultaten[StofIndex].BlootstellingResultaten[BlootstellingIndex];
                            Blootstelling Blootstelling = ViewModel.Input.Blootstellingen[BlootstellingIndex];

                            #region Staven tekenen
                            // Aantal is stored as text; unreadable text gives 0.
                            double.TryParse(Blootstelling.Aantal, NumberStyles.Any, CultureInfo.InvariantCulture, out double AantalBlootstellingen);
                            // The sum skips months without a value; a total of 0 shows "geen extra
                            // ziektegevallen" instead of empty columns.
                            if (BlootstellingResultaat.ZiektegevallenExtra.Sum() > 0)
                            {
                                foreach (DropdownItem Maand in ViewModel.Input.MaandenLijst)
                                {
                                    // The label shows the first three characters of the month
                                    // name, so each Naam needs at least three.
                                    Label MaandLabel = new Label()
                                    {
                                        Width = WidthColumn,
                                        Height = 25,
                                        HorizontalContentAlignment = HorizontalAlignment.Center,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        Content = Maand.Naam.Substring(0, 3)
                                    };
                                    Canvas.SetLeft(MaandLabel, Left);
                                    Canvas.SetBottom(MaandLabel, 0);
                                    ActieveCanvas.Children.Add(MaandLabel);

                                    // ZiektegevallenExtra, Percentages and MaandenLijst are read
                                    // at the same month position, so they must share order and
                                    // length.
                                    if (BlootstellingResultaat.ZiektegevallenExtra[ViewModel.Input.MaandenLijst.IndexOf(Maand)] != null && Blootstelling.Actief)
                                    {
                                        // Height is the ratio the tooltip calls "ziektefactor",
                                        // scaled so 1.0 fills the plot above the 25-pixel label
                                        // row. Example: Aantal 200 with a month percentage of 10
                                        // gives 20 exposures; 5 extra cases give 0.25, a quarter
                                        // of the height.
                                        System.Windows.Shapes.Rectangle Staaf = new System.Windows.Shapes.Rectangle
                                        {
                                            Height = (BlootstellingResultaat.ZiektegevallenExtra[ViewModel.Input.MaandenLijst.IndexOf(Maand)].Value / (AantalBlootstellingen * Blootstelling.Percentages[ViewModel.Input.MaandenLijst.IndexOf(Maand)] / 100d)) * (ActualHeight - 25),
                                            Width = WidthColumn,
                                            VerticalAlignment = VerticalAlignment.Bottom,
                                            Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD")
                                        };
                                        Canvas.SetLeft(Staaf, Left);
                                        Canvas.SetBottom(Staaf, 25);
                                        ActieveCanvas.Children.Add(Staaf);

                                        StackPanel TipStackPanel = new StackPanel
                                        {
                                            Orientation = Orientation.Vertical
                                        };
                                        TipStackPanel.Children.Add(new TextBlock { FontWeight = FontWeights.SemiBold, Text = Maand.Naam });
                                        // The tooltip rounds half away from zero: cases and
                                        // exposures to whole numbers, the factor to two decimals.
                                        TipStackPanel.Children.Add(new TextBlock { Text = "extra ziektegevallen: " + Math.Round(BlootstellingResultaat.ZiektegevallenExtra[ViewModel.Input.MaandenLijst.IndexOf(Maand)].Value, 0, MidpointRounding.AwayFromZero) });
                                        TipStackPanel.Children.Add(new TextBlock { Text = "aantal blootstellingen: " + Math.Round(AantalBlootstellingen * Blootstelling.Percentages[ViewModel.Input.MaandenLijst.IndexOf(Maand)] / 100d, 0, MidpointRounding.AwayFromZero) });
                                        TipStackPanel.Children.Add(new TextBlock { Text = "ziektefactor: " + Math.Round(BlootstellingResultaat.ZiektegevallenExtra[ViewModel.Input.MaandenLijst.IndexOf(Maand)].Value / (AantalBlootstellingen * Blootstelling.Percentages[ViewModel.Input.MaandenLijst.IndexOf(Maand)] / 100d), 2, MidpointRounding.AwayFromZero) });

                                        Staaf.ToolTip = TipStackPanel;
                                    }

                                    // Left advances for every month, with or without a bar, so
                                    // columns stay under their labels.
                                    Left += WidthColumn + 5;
                                }
                            }
                            else
                            {
                                Label Leeg = new Label
                                {
                                    Content = "geen extra ziektegevallen",
                                    Height = ActieveCanvas.ActualHeight,
                                    Width = ActieveCanvas.ActualWidth,
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    FontStyle = FontStyles.Italic
                                };
                                ActieveCanvas.Children.Add(Leeg);
                            }
                            #endregion
                        }
                        else
                        {
                            Label Leeg = new Label
                            {
                                Content = "selecteer een blootstelling",
                                Height = ActieveCanvas.ActualHeight,
                                Width = ActieveCanvas.ActualWidth,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                FontStyle = FontStyles.Italic
                            };
                            ActieveCanvas.Children.Add(Leeg);
                        }
                    }
                    else
                    {
                        Label Leeg = new Label
                        {
                            Content = "geen resultaten beschikbaar",
                            Height = ActieveCanvas.ActualHeight,
                            Width = ActieveCanvas.ActualWidth,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            FontStyle = FontStyles.Italic
                        };
                        ActieveCanvas.Children.Add(Leeg);
                    }
                }
                #endregion
            }
            catch (NullReferenceException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Shows a map around the simulation's location when a Rekentool is active, it is not in
        /// Proeven mode, and Breedtegraad and Lengtegraad are filled in; otherwise it shows
        /// LocatieLeeg and drops the map. In Proeven mode nothing changes. The map is built anew on
        /// each call, and a red circle marks the distance up to which exposure counts as
        /// "inslikken".
        /// </summary>
        private void LocatieUpdaten()
        {
            if (ViewModel.Static.Instellingen.ActieveRekentool != null)
            {
                bool LocatieOphalen = false;
                if (!ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
                {
                    if (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveSimulatie.Breedtegraad) &&
                        !string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveSimulatie.Lengtegraad))
                    {
                        LocatieOphalen = true;
                    }

                    if (LocatieOphalen)
                    {
                        #region Zichtbaarheid
                        LocatieContent.Visibility = Visibility.Visible;
                        LocatieLeeg.Visibility = Visibility.Hidden;
                        #endregion

                        #region Map
                        #region Locatiekaart
                        #region Instellen kaart
                        Microsoft.Maps.MapControl.WPF.Map Map = new Microsoft.Maps.MapControl.WPF.Map
                        {
                            CredentialsProvider = new ApplicationIdCredentialsProvider("YOUR_BING_MAPS_KEY")
                        };

                        // These bindings have no Source, so they resolve against the DataContext
                        // the map inherits once it becomes LocatieContent's content; being TwoWay,
                        // the settings follow panning and zooming.
                        Binding ZoomLevelVast = new Binding
                        {
                            Path = new PropertyPath("Static.Instellingen.ActieveRekentool.LocatieZoom"),
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        };
                        Binding CenterVast = new Binding
                        {
                            Path = new PropertyPath("Static.Instellingen.ActieveSimulatie.LatLng"),
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                        };
                        Map.SetBinding(MapCore.ZoomLevelProperty, ZoomLevelVast);
                        Map.SetBinding(MapCore.CenterProperty, CenterVast);

                        // LocatieMode 1 gives aerial imagery with labels; any other value gives
                        // the road map.
                        if (ViewModel.Static.Instellingen.ActieveRekentool.LocatieMode.Equals(1))
                        {
                            Map.Mode = new AerialMode(true);
                        }
                        else
                        {
                            Map.Mode = new RoadMode();
                        }
                        #endregion

                        #region Cirkel tekenen
                        // Same led factor and elm_hoo height as the "inslikken" test in
                        // StofSelecteren and ConcentratieGrenzenTekenen.
                        int ParameterLed = ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value;
                        double.TryParse(ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double HoogteSpraywater);
                        int EpsilonIngaand = 0;
                        if (ParameterLed.Equals(0))
                        {
                            EpsilonIngaand = 3;
                        }
                        else if (ParameterLed.Equals(2))
                        {
                            EpsilonIngaand = 7;
                        }
                        else
                        {
                            EpsilonIngaand = 5;
                        }

                        LocationCollection Polygon = new LocationCollection();
                        // LatLng must read "latitude,longitude" with invariant-culture numbers; a
                        // part that cannot be parsed becomes 0.
                        string[] Coordinaten = ViewModel.Static.Instellingen.ActieveSimulatie.LatLng.Split(new char[] { ',' });
                        double.TryParse(Coordinaten[0], NumberStyles.Any, CultureInfo.InvariantCulture, out double CenterLatitude);
                        double.TryParse(Coordinaten[1], NumberStyles.Any, CultureInfo.InvariantCulture, out double CenterLongitude);

                        // 361 points from 0 to 360 degrees inclusive, so the last repeats the
                        // first and the ring closes.
                        for (double i = 0; i <= 360; i++)
                        {
                            // The radius in metres is elm_hoo times the led factor. Example:
                            // elm_hoo 4 with led 2 gives 28 m.
                            Polygon.Add(BerekenCirkelPunt(new Location { Latitude = CenterLatitude, Longitude = CenterLongitude }, (HoogteSpraywater * EpsilonIngaand), i));
                        }
                        // 25% opacity keeps the map readable beneath the circle.
                        SolidColorBrush FillColor = new SolidColorBrush(Colors.Red) { Opacity = 0.25 };
                        MapPolygon PlanPolygon = new MapPolygon
                        {
                            Fill = FillColor,
                            Stroke = System.Windows.Media.Brushes.Red,
                            StrokeThickness = 3,
                            Locations = Polygon
                        };
                        Map.Children.Add(PlanPolygon);
                        #endregion

                        #region Content toekennen aan Canvas
                        LocatieContent.Content = Map;
                        #endregion
                        #endregion
                        #endregion
                    }
                    else
                    {
                        #region Zichtbaarheid
                        LocatieContent.Visibility = Visibility.Hidden;
                        LocatieLeeg.Visibility = Visibility.Visible;
                        #endregion

                        #region Map
                        #region Content leegmaken toekennen aan Canvas
                        LocatieContent.Content = null;
                        #endregion
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Writes the canvas to Pad as a PNG of its current size at 96 dpi. Measure and Arrange at
        /// that size run before rendering so the bitmap matches what is shown, and File.Create
        /// replaces any existing file. RenderTargetBitmap rejects a width or height of 0, so the
        /// canvas must be laid out.
        /// </summary>
        private void CanvasOpslaan(Canvas Canvas, string Pad)
        {
            RenderTargetBitmap Bitmap = new RenderTargetBitmap((int)Canvas.ActualWidth, (int)Canvas.ActualHeight, 96, 96, PixelFormats.Default);
            Canvas.Measure(new Size((int)Canvas.ActualWidth, (int)Canvas.ActualHeight));
            Canvas.Arrange(new Rect(new Size((int)Canvas.ActualWidth, (int)Canvas.ActualHeight)));

            Bitmap.Render(Canvas);

            PngBitmapEncoder PNGImage = new PngBitmapEncoder();
            PNGImage.Frames.Add(BitmapFrame.Create(Bitmap));
            using (FileStream fileStream = System.IO.File.Create(Pad))
            {
                PNGImage.Save(fileStream);
            }
        }

        /// <summary>
        /// Sets the Ziektegevallen header from the selected tab of the sending TabControl; indexes
        /// other than 0, 1 and 2 leave the previous text.
        /// </summary>
        private void ZiektegevallenHeaderUpdaten(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if ((sender as TabControl).SelectedIndex.Equals(0))
            {
                ZiektegevallenSelectie = "basis aantal ziektegevallen gemiddeld per jaar";
            }
            else if ((sender as TabControl).SelectedIndex.Equals(1))
            {
                ZiektegevallenSelectie = "extra aantal ziektegevallen gemiddeld per jaar";
            }
            else if ((sender as TabControl).SelectedIndex.Equals(2))
            {
                ZiektegevallenSelectie = "relatief aantal ziektegevallen";
            }
        }

        /// <summary>
        /// Clears row and cell selection each time the selection changes, so ZiektefactorTabel does
        /// not keep a selection.
        /// </summary>
        private void ZiektefactorDeselecteren(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ZiektefactorTabel.UnselectAll();
            ZiektefactorTabel.UnselectAllCells();
        }

        /// <summary>
        /// Returns the point at Straal metres from Midden in direction Hoek degrees, 0 pointing
        /// east and 90 north, using a flat local approximation on a sphere: the centre is turned
        /// into metres along the meridian and along its latitude circle, the offset added, and both
        /// turned back into degrees. Example: from latitude 52 with Straal 100 and Hoek 90,
        /// latitude rises by 100 / 111195 ≈ 0.0009 degrees.
        /// </summary>
        private Location BerekenCirkelPunt(Location Midden, double Straal, double Hoek)
        {
            double Radius = 6371000;  // aarde's straal in meters
            double Omtrek = 2 * Math.PI * Radius;   // De omtrek van de aarde in meters
            Location Cirkelpunt = new Location();
            double HeadingRadians = Hoek / 180 * Math.PI;

            // A degree of longitude shrinks with cos(latitude): at 52 degrees it is about 111195 ×
            // 0.616 ≈ 68 km.
            double OmtrekBreedtecirkel = 2 * Math.PI * Math.Cos((Midden.Latitude / 180) * Math.PI) * Radius;
            double upwardCircumferencePosition = Omtrek / 360 * Midden.Latitude;
            double rightwardCircumferencePosition = OmtrekBreedtecirkel / 360 * Midden.Longitude;

            // Sine gives the northward and cosine the eastward part of the offset, which sets
            // where angle 0 points.
            double upwardDistance = upwardCircumferencePosition + (Math.Sin(HeadingRadians) * Straal);
            double rightwardDistance = rightwardCircumferencePosition + (Math.Cos(HeadingRadians) * Straal);

            Cirkelpunt.Latitude = upwardDistance / (Omtrek / 360);
            Cirkelpunt.Longitude = rightwardDistance / (OmtrekBreedtecirkel / 360);

            return Cirkelpunt;
        }

        /// <summary>
        /// Opens the HTML info window for the active Rekentool, reading info.html from the folders
        /// info, the Rekentool's Code and stoffen under the application base directory. The window
        /// is modeless and owned by MainWindow, so it stays above that window and closes with it.
        /// </summary>
        private void InformatieOpenen(object sender, RoutedEventArgs e)
        {
            Window HtmlWindow = new HTML("stoffenbalans informatie (" + ViewModel.Static.Instellingen.ActieveRekentool.Naam + ")", System.IO.Path.Combine(new string[] { AppDomain.CurrentDomain.BaseDirectory, "info", ViewModel.Static.Instellingen.ActieveRekentool.Code, "stoffen", "info.html" }))
            {
                Owner = MainWindow
            };
            HtmlWindow.Show();
        }
    }
}
