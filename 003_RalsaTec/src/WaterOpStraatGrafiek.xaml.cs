/*
 * Draws a bar chart of water-on-street events for one selected facility or facility group, scaled
 * to the available width and height. Tekenen does all the work. It reads the cached ViewModel,
 * finds the hosting Gebeurtenissen control by walking up the parents, totals the drained area,
 * derives a reference volume, and then adds one pair of rectangles per event to the Grafiek
 * canvas. GrafiekLoaded must run before any drawing, because Tekenen does nothing while ViewModel
 * is null. Size changes redraw directly, and Updaten redraws only when UpToDate is false.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
namespace RalsaTec
{
    /// <summary>
    /// WaterOpStraatGrafiek.xaml
    /// </summary>
    public partial class WaterOpStraatGrafiek : UserControl
    {
        /// <summary>
        /// Gate for Updaten. Tekenen sets it back to true only when it reaches the branch where a
        /// facility or group index is selected.
        /// </summary>
        public bool UpToDate = true;
        public WaterOpStraatGrafiek()
        {
            // In the designer, InitializeComponent is skipped, so the named elements stay unset
            // and nothing can be drawn.
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            InitializeComponent();
        }
        /// <summary>
        /// Tekenen draws only while this number equals the ResultaatNummer in the ViewModel's
        /// result settings and is not -1.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(WaterOpStraatGrafiek), new PropertyMetadata(0));
        public int ResultaatNummer
        {
            get { return (int)GetValue(ResultaatNummerProperty); }
            // Only assignments through this wrapper raise PropertyChanged. WPF bindings and styles
            // set the dependency property directly and skip this setter.
            set { SetValue(ResultaatNummerProperty, value); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatNummer")); }
        }
        /// <summary>
        /// Defaults to -1, meaning no group is selected. A group is used only when VoorzieningIndex
        /// is also -1.
        /// </summary>
        public static readonly DependencyProperty VoorzieningGroepIndexProperty = DependencyProperty.Register("VoorzieningGroepIndex", typeof(int), typeof(WaterOpStraatGrafiek), new PropertyMetadata(-1));
        public int VoorzieningGroepIndex
        {
            get { return (int)GetValue(VoorzieningGroepIndexProperty); }
            set { SetValue(VoorzieningGroepIndexProperty, value); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGroepIndex")); }
        }
        /// <summary>
        /// Defaults to -1, meaning no facility is selected. When set, it takes precedence over
        /// VoorzieningGroepIndex and is also used to pick the facility whose ref_opp and brg_bak
        /// parameters adjust the scale.
        /// </summary>
        public static readonly DependencyProperty VoorzieningIndexProperty = DependencyProperty.Register("VoorzieningIndex", typeof(int), typeof(WaterOpStraatGrafiek), new PropertyMetadata(-1));
        public int VoorzieningIndex
        {
            get { return (int)GetValue(VoorzieningIndexProperty); }
            set { SetValue(VoorzieningIndexProperty, value); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningIndex")); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        ViewModel ViewModel;
        MainWindow MainWindow;
        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            // Caches the DataContext and the hosting window. Until this runs, ViewModel is null
            // and Tekenen leaves the canvas untouched.
            ViewModel = DataContext as ViewModel; MainWindow = Window.GetWindow(this) as MainWindow;
        }
        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            // Redraws on every size change, regardless of UpToDate, because bar widths and heights
            // depend on the current size.
            Tekenen();
        }
        public void Updaten()
        {
            // Avoids a full redraw when nothing has marked the chart as stale.
            if (!UpToDate)
            {
                Tekenen();
            }
        }
        public void Tekenen()
        {
            // Any NullReferenceException or ArgumentException thrown while drawing is swallowed.
            // The canvas then keeps whatever was added before the exception.
            try
            {
                if (ViewModel != null)
                {
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) & !ResultaatNummer.Equals(-1))
                    {
                        Canvas Grafiek = this.Grafiek;
                        // The canvas is cleared first, so repeated calls replace the chart instead
                        // of stacking new shapes on old ones.
                        Grafiek.Children.Clear();
                        Gebeurtenissen Gebeurtenissen = null;
                        // Two fixed parent chains are supported: GroupBox, TabItem, TabControl,
                        // Grid, Gebeurtenissen; or Grid, Flyout, FlyoutsControl, Gebeurtenissen.
                        // The layout in the XAML must match one of these chains.
                        if (this.Parent is GroupBox)
                            Gebeurtenissen = ((((this.Parent as GroupBox).Parent as TabItem).Parent as TabControl).Parent as Grid).Parent as Gebeurtenissen;
                        else if (this.Parent is Grid)
                            Gebeurtenissen = (((this.Parent as Grid).Parent as Flyout).Parent as FlyoutsControl).Parent as Gebeurtenissen;
                        // Before the first layout pass these sizes are 0, and the check below then
                        // skips drawing entirely.
                        double GrafiekWidth = ScrollViewer.ActualWidth;
                        double GrafiekHeight = ScrollViewer.ActualHeight;
                        if (GrafiekWidth > 0 & GrafiekHeight > 0)
                        {
                            string MeldingGeenGebeurtenissen = "geen water op straat gebeurtenissen";
                            // The canvas's own parent viewer sets the minimum chart width. A wider
                            // canvas is what makes the chart scroll horizontally.
                            ScrollViewer MasterScrollviewer = Grafiek.Parent as ScrollViewer;
                            // The sort setting only recolours the surrounding group boxes, and
                            // only when the chart sits inside a GroupBox with a host found.
                            switch (ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering)
                            {
                                // Sort mode 0 paints this group box and the host's group box with
                                // the same semi-transparent blue.
                                case 0:
                                    if (this.Parent is GroupBox & Gebeurtenissen != null)
                                    {
                                        (this.Parent as GroupBox).Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                        (this.Parent as GroupBox).BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                        Gebeurtenissen.GebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                        Gebeurtenissen.GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                    }
                                    break;
                                // Sort mode 1 paints both group boxes green with a white header.
                                // This green is also the fill used for the on-street bars below.
                                case 1:
                                    if (this.Parent is GroupBox & Gebeurtenissen != null)
                                    {
                                        GroupBoxHelper.SetHeaderForeground((this.Parent as GroupBox), (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF"));
                                        (this.Parent as GroupBox).Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                        (this.Parent as GroupBox).BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                        GroupBoxHelper.SetHeaderForeground(Gebeurtenissen.GebeurtenissenGroepBox, (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF"));
                                        Gebeurtenissen.GebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                        Gebeurtenissen.GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                    }
                                    break;
                            }
                            // Only the first result in ResultatenCollectie is used. With no
                            // facilities in it, the empty-message label is shown instead.
                            if (ViewModel.Input.ResultatenCollectie[0].Voorzieningen.Count > 0)
                            {
                                // At least one of the two indices must be set. Otherwise the else
                                // branch shows the empty-message label.
                                if (!VoorzieningIndex.Equals(-1) | !VoorzieningGroepIndex.Equals(-1))
                                {
                                    UpToDate = true;
                                    ObservableCollection<OpStraatGebeurtenis> WaterOpStraatGebeurtenissen = null;
                                    if (!VoorzieningIndex.Equals(-1))
                                    {
                                        WaterOpStraatGebeurtenissen = ViewModel.Input.ResultatenCollectie[0].Voorzieningen[VoorzieningIndex].WaterOpStraatGebeurtenissen;
                                    }
                                    else
                                    {
                                        WaterOpStraatGebeurtenissen = ViewModel.Input.ResultatenCollectie[0].VoorzieningGroepen[VoorzieningGroepIndex].WaterOpStraatGebeurtenissen;
                                    }
                                    // Clamped to the configured series count. The foreach below
                                    // takes the same number of events, so the bar count and the
                                    // bar width agree.
                                    int ReeksAantal = WaterOpStraatGebeurtenissen.Count;
                                    if (ReeksAantal > ViewModel.Static.GrafiekInstellingen.ReeksAantal)
                                    {
                                        ReeksAantal = ViewModel.Static.GrafiekInstellingen.ReeksAantal;
                                    }
                                    // Each bar needs at least 4 px plus a 1 px gap, minus one. For
                                    // 100 events that is 400 + 99 - 1 = 498, so in a 300 px viewer
                                    // the canvas grows to 498 px and scrolls. In an 800 px viewer
                                    // it simply fills the viewer.
                                    if (ReeksAantal * 4 + (ReeksAantal - 1) - 1 > MasterScrollviewer.ActualWidth)
                                    {
                                        Grafiek.Width = (ReeksAantal) * 4 + (ReeksAantal - 1) - 1;
                                        GrafiekWidth = ReeksAantal * 4 + (ReeksAantal - 1) - 1;
                                    }
                                    else
                                    {
                                        Grafiek.Width = MasterScrollviewer.ActualWidth;
                                        GrafiekWidth = MasterScrollviewer.ActualWidth;
                                    }
                                    // Subtracts the gaps and splits the rest evenly. For example,
                                    // (800 - 99) / 100 = 7.01 px per bar. With n bars of that
                                    // width and n - 1 gaps of 1 px, the bars fill exactly the
                                    // chart width. When there are 0 events the division gives
                                    // infinity, but no bar is drawn then.
                                    double BarWidth = ((GrafiekWidth - (ReeksAantal - 1)) / ReeksAantal);

                                    double BarTotalePositie = 0;
                                    double OppervlakInDouble = 0;
                                    double OppervlakTotaal = 0;
                                    // Sums the positive afv_opp values of all surfaces. A value
                                    // that fails to parse leaves 0 in OppervlakInDouble, which the
                                    // > 0 test skips.
                                    foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken)
                                    {
                                        double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out OppervlakInDouble);
                                        if(OppervlakInDouble>0)
                                        {
                                            OppervlakTotaal += OppervlakInDouble;
                                        }
                                    }

                                    // Adjusted surfaces add to the same total as the original
                                    // surfaces.
                                    foreach (Oppervlak Oppervlak in ViewModel.Input.OppervlakkenAangepast)
                                    {
                                        double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out OppervlakInDouble);
                                        if (OppervlakInDouble > 0)
                                        {
                                            OppervlakTotaal += OppervlakInDouble;
                                        }
                                    }


                                    // Only active facilities are kept, and VoorzieningIndex is
                                    // applied to this filtered list.
                                    ObservableCollection<Voorziening> Voorzieningen = new ObservableCollection<Voorziening>(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief));
                                    Voorziening Voorziening = null;
                                    if (!VoorzieningIndex.Equals(-1))
                                    {
                                        Voorziening = Voorzieningen[VoorzieningIndex];
                                    }
                                    
                                        // In the Grondgebruik calculation mode, the positive
                                        // afv_opp of every facility, active or not, is also added
                                        // to the area total.
                                        if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(Rekentool.Soort.Grondgebruik))
                                        {
                                            foreach (Voorziening OVoorziening in ViewModel.Input.Voorzieningen)
                                            {
                                                if(OVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault()!=null)
                                                {
                                                    double.TryParse(OVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                                        CultureInfo.InvariantCulture, out OppervlakInDouble);
                                                    if (OppervlakInDouble > 0)
                                                    {
                                                        OppervlakTotaal += OppervlakInDouble;
                                                    }
                                                }
                                            }
                                        }
                                    

                                    // Starts from the summed area. If a single facility is
                                    // selected and has a ref_opp parameter, that value replaces
                                    // the sum. If that parse fails, TryParse sets it to 0, and
                                    // then nothing is drawn.
                                    double OppervlakTotaalHerberekend = OppervlakTotaal;
                                    if(Voorziening!=null)
                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null)
                                    {
                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                                    CultureInfo.InvariantCulture, out OppervlakTotaalHerberekend);
                                    }
                                    // With a non-positive area no bars and no label are drawn, so
                                    // the canvas stays empty.
                                    if (OppervlakTotaalHerberekend>0)
                                    {
                                        // Reference volume that maps to half the chart height. For
                                        // example, ReeksVolume 20 with an area of 5000 gives 20 ×
                                        // 5000 / 1000 = 100.
                                        double ReeksVolumeHerberekend = ViewModel.Static.GrafiekInstellingen.ReeksVolume *  OppervlakTotaalHerberekend / 1000;
                                        if (Voorziening != null)
                                        {
                                            double VoorzieningBergingHerberekend = 0;
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any,
                                                    CultureInfo.InvariantCulture, out VoorzieningBergingHerberekend);
                                                // A storage value larger than ReeksVolume enlarges
                                                // the scale by twice that storage over the same
                                                // area. Continuing the example, brg_bak 30 adds 2 ×
                                                // 30 × 5000 / 1000 = 300, giving 400.
                                                if (VoorzieningBergingHerberekend>ViewModel.Static.GrafiekInstellingen.ReeksVolume)
                                                {
                                                    ReeksVolumeHerberekend += (2 * VoorzieningBergingHerberekend * OppervlakTotaalHerberekend / 1000);
                                                }
                                            }
                                        }
                                            foreach (OpStraatGebeurtenis OpStraatGebeurtenis
                                                in WaterOpStraatGebeurtenissen.Take(ViewModel.Static.GrafiekInstellingen.ReeksAantal))
                                            {
                                                // The tooltip lists the event's N_frq and N_dat,
                                                // then its on-street and nuisance volumes rounded to
                                                // 2 decimals, each with the N_dnt duration.
                                                StackPanel TipStackPanel = new StackPanel();
                                                TipStackPanel.Orientation = Orientation.Vertical;
                                                TextBlock TextBlock;
                                                TextBlock = new TextBlock();
                                                TextBlock.FontWeight = FontWeights.SemiBold;
                                                TextBlock.Text = "#" + OpStraatGebeurtenis.N_frq.ToString() + " (" + OpStraatGebeurtenis.N_dat.ToString() + ")";
                                                TipStackPanel.Children.Add(TextBlock);
                                                TextBlock = new TextBlock();
                                                TextBlock.Text = "op straat: " + Math.Round(OpStraatGebeurtenis.N_wos, 2, MidpointRounding.AwayFromZero).ToString() + " m³ in " + OpStraatGebeurtenis.N_dnt.ToString() + " minuten";
                                                TipStackPanel.Children.Add(TextBlock);
                                                TextBlock = new TextBlock();
                                                TextBlock.Text = "overlast: " + Math.Round(OpStraatGebeurtenis.N_lst, 2, MidpointRounding.AwayFromZero).ToString() + " m³ in " + OpStraatGebeurtenis.N_dnt.ToString() + " minuten";
                                                TipStackPanel.Children.Add(TextBlock);
                                                // Green bar height is N_wos relative to the
                                                // reference volume, times half the height. With a
                                                // reference volume of 100, N_wos 100 reaches half of
                                                // GrafiekHeight, and N_wos 200 reaches the full
                                                // height.
                                                Rectangle OpStraat = new Rectangle() {
                                                    ToolTip = TipStackPanel,
                                                    Width = BarWidth,
                                                    Height = (OpStraatGebeurtenis.N_wos / ReeksVolumeHerberekend) * (GrafiekHeight / 2),
                                                    VerticalAlignment = VerticalAlignment.Bottom,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050")
                                                };
                                                // Clicks on either bar call the host's sort
                                                // handlers, left button for SorterenOverlast and
                                                // right button for SorterenDatum. This needs the
                                                // host that was found above.
                                                OpStraat.MouseLeftButtonDown += new MouseButtonEventHandler(Gebeurtenissen.SorterenOverlast);
                                                OpStraat.MouseRightButtonDown += new MouseButtonEventHandler(Gebeurtenissen.SorterenDatum);
                                                Canvas.SetLeft(OpStraat, BarTotalePositie);
                                                // Both bars sit 5 px above the canvas bottom, so
                                                // they share the same baseline.
                                                Canvas.SetBottom(OpStraat, 5);
                                                
                                                // The red bar stacks N_wos and N_lst. It is always
                                                // at least as tall as the green bar when N_lst is
                                                // non-negative, so its exposed top part shows the
                                                // nuisance volume.
                                                Rectangle Overlast = new Rectangle() {
                                                    ToolTip = TipStackPanel,
                                                    Width = BarWidth,
                                                    Height = (OpStraatGebeurtenis.N_wos + OpStraatGebeurtenis.N_lst) / ReeksVolumeHerberekend * (GrafiekHeight / 2),
                                                    VerticalAlignment = VerticalAlignment.Bottom,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#C00000")
                                                };
                                                Overlast.MouseLeftButtonDown += new MouseButtonEventHandler(Gebeurtenissen.SorterenOverlast);
                                                Overlast.MouseRightButtonDown += new MouseButtonEventHandler(Gebeurtenissen.SorterenDatum);
                                                Canvas.SetLeft(Overlast, BarTotalePositie);
                                                Canvas.SetBottom(Overlast, 5);
                                                // The red bar is added first so the green bar is
                                                // drawn over its lower part. Reversing this order
                                                // would hide the green bar.
                                                Grafiek.Children.Add(Overlast);
                                                Grafiek.Children.Add(OpStraat);
                                                // Moves to the next slot: one bar width plus a 1 px
                                                // gap.
                                                BarTotalePositie += BarWidth + 1;
                                            }
                                            // An empty event list draws no bars, so a centred
                                            // italic message fills the chart instead.
                                            if(WaterOpStraatGebeurtenissen.Count.Equals(0))
                                            {
                                                Label MeldingGeenGebeurtenis = new Label { 
                                                    Content = MeldingGeenGebeurtenissen, 
                                                    Height = GrafiekHeight, 
                                                    Width = GrafiekWidth, 
                                                    HorizontalContentAlignment = HorizontalAlignment.Center, 
                                                    VerticalContentAlignment = VerticalAlignment.Center, 
                                                    FontStyle = FontStyles.Italic };
                                                Grafiek.Children.Add(MeldingGeenGebeurtenis);
                                            }
                                            
                                        
                                    }
                                }
                                else
                                {
                                    // Shown when neither a facility nor a group is selected.
                                    Label MeldingGeenGebeurtenis = new Label { Content = MeldingGeenGebeurtenissen, Height = GrafiekHeight, Width = GrafiekWidth, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, FontStyle = FontStyles.Italic };
                                    Grafiek.Children.Add(MeldingGeenGebeurtenis);
                                }
                            }
                            else
                            {
                                // Shown when the first result has no facilities at all.
                                Label MeldingGeenGebeurtenis = new Label { Content = MeldingGeenGebeurtenissen, Height = GrafiekHeight, Width = GrafiekWidth, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, FontStyle = FontStyles.Italic };
                                Grafiek.Children.Add(MeldingGeenGebeurtenis);
                            }
                        }
                    }
                }
            }
            catch (System.NullReferenceException)
            {
            }
            catch(System.ArgumentException)
            {
            }
        }
    }
}
