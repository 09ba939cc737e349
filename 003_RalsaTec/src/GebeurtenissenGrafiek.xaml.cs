/*
 * Draws a bar chart of the events (Gebeurtenis) stored for one provision or provision group of the
 * first result in the ViewModel, onto the Grafiek canvas inside a ScrollViewer. ResultaatNummer,
 * VoorzieningIndex and VoorzieningGroepIndex pick what is shown. GrafiekLoaded must have run to
 * capture the ViewModel before Tekenen can draw anything. Tekenen clears and rebuilds the canvas
 * on every call and is invoked on size changes, and from Updaten when UpToDate is false. It also
 * recolours the enclosing group boxes by sort mode and wires each bar's clicks to sort handlers on
 * the ancestor Gebeurtenissen control.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.Controls;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for GebeurtenissenGrafiek.xaml
    /// </summary>
    public partial class GebeurtenissenGrafiek : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to 0. Tekenen draws only while this matches the view model's selected
        /// ResultaatNummer and is not -1.
        /// </summary>
        public static readonly DependencyProperty ResultaatNummerProperty = DependencyProperty.Register("ResultaatNummer", typeof(int), typeof(GebeurtenissenGrafiek), new PropertyMetadata(0));
        /// <summary>
        /// -1 means no provision group is chosen. This index is only consulted when
        /// VoorzieningIndex is also -1.
        /// </summary>
        public static readonly DependencyProperty VoorzieningGroepIndexProperty = DependencyProperty.Register("VoorzieningGroepIndex", typeof(int), typeof(GebeurtenissenGrafiek), new PropertyMetadata(-1));
        /// <summary>
        /// -1 means no single provision is chosen. Any other value takes precedence over
        /// VoorzieningGroepIndex and is also used to find the active provision whose ref_opp and
        /// brg_bak parameters shape the scale.
        /// </summary>
        public static readonly DependencyProperty VoorzieningIndexProperty = DependencyProperty.Register("VoorzieningIndex", typeof(int), typeof(GebeurtenissenGrafiek), new PropertyMetadata(-1));

        /// <summary>
        /// Captured from DataContext in GrafiekLoaded. While it is null, Tekenen returns without
        /// touching the canvas.
        /// </summary>
        private ViewModel ViewModel;

        /// <summary>
        /// Only assignments through these CLR setters raise PropertyChanged. WPF bindings and
        /// direct SetValue calls write the dependency property without passing here. None of the
        /// setters redraws the chart, so callers still have to call Tekenen or Updaten.
        /// </summary>
        public int ResultaatNummer
        {
            get
            {
                return (int)GetValue(ResultaatNummerProperty);
            }
            set
            {
                SetValue(ResultaatNummerProperty, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ResultaatNummer"));
            }
        }

        public int VoorzieningGroepIndex
        {
            get
            {
                return (int)GetValue(VoorzieningGroepIndexProperty);
            }
            set
            {
                SetValue(VoorzieningGroepIndexProperty, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningGroepIndex"));
            }
        }

        public int VoorzieningIndex
        {
            get
            {
                return (int)GetValue(VoorzieningIndexProperty);
            }
            set
            {
                SetValue(VoorzieningIndexProperty, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VoorzieningIndex"));
            }
        }

        private MainWindow MainWindow;
        /// <summary>
        /// Public flag checked by Updaten. Tekenen sets it back to true once it reaches the
        /// event-drawing stage, so a caller marks the chart stale by setting it to false.
        /// </summary>
        public bool UpToDate = true;

        public GebeurtenissenGrafiek()
        {
            // In the designer the constructor returns before InitializeComponent, so the named
            // XAML elements are never created there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a ViewModel the field becomes null, and every later
            // Tekenen call is then a no-op.
            ViewModel = DataContext as ViewModel;
            // Holds the hosting window only when it is a MainWindow; otherwise null.
            MainWindow = Window.GetWindow(this) as MainWindow;
        }

        /// <summary>
        /// Handles SizeChanged. Every resize rebuilds the chart, which recomputes canvas width, bar
        /// width and bar heights from the new sizes.
        /// </summary>
        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            Tekenen();
        }

        /// <summary>
        /// Redraws only when UpToDate is false, so callers can skip a full rebuild when nothing has
        /// been marked stale.
        /// </summary>
        public void Updaten()
        {
            if (!UpToDate)
            {
                Tekenen();
            }
        }

        /// <summary>
        /// Builds the chart from scratch in this order: clears the canvas, finds the owning
        /// Gebeurtenissen control, colours the group boxes, then selects and caps the events. Next
        /// it derives the horizontal and vertical scale and adds five rectangles per event. When
        /// there is nothing to draw, a centred italic message takes the bars' place.
        /// </summary>
        public void Tekenen()
        {
            // Any NullReferenceException or ArgumentException is caught at the end and ignored;
            // the latter includes ArgumentOutOfRangeException from an index beyond a list. The
            // canvas then keeps whatever was added before the failure.
            try
            {
                if (ViewModel != null)
                {
                    // Several charts may share one ViewModel. Only the one whose ResultaatNummer
                    // equals the selected result draws, and -1 never draws.
                    if (ViewModel.Input.ResultaatInstellingen.ResultaatNummer.Equals(ResultaatNummer) && !ResultaatNummer.Equals(-1))
                    {
                        Canvas Grafiek = this.Grafiek;

                        // Clearing first drops the old rectangles together with their click
                        // handlers on every redraw. When a later check fails, the canvas simply
                        // stays empty.
                        Grafiek.Children.Clear();
                        
                        Gebeurtenissen ResultaatWeergave = null;

                        // Walks the logical tree to the owning Gebeurtenissen control for two
                        // layouts: a GroupBox inside TabItem, TabControl and Grid, or a Grid
                        // inside Flyout and FlyoutsControl. A missing intermediate parent throws
                        // NullReferenceException, which ends the draw. Any other parent leaves
                        // ResultaatWeergave null.
                        if (this.Parent is GroupBox)
                        {
                            ResultaatWeergave = ((((Parent as GroupBox).Parent as TabItem).Parent as TabControl).Parent as Grid).Parent as Gebeurtenissen;
                        }
                        else if (Parent is Grid)
                        {
                            ResultaatWeergave = (((Parent as Grid).Parent as Flyout).Parent as FlyoutsControl).Parent as Gebeurtenissen;
                        }
                        
                        // Sizes come from the ScrollViewer rather than the canvas. If either is 0,
                        // for instance before layout, nothing is drawn and no message is shown.
                        double ActualWidth = ScrollViewer.ActualWidth;
                        double ActualHeight = ScrollViewer.ActualHeight;

                        if (ActualWidth > 0 && ActualHeight > 0)
                        {
                            string Message = "geen overloop gebeurtenissen";
                            double Offset = 16;

                            // The canvas's direct parent, whose ActualWidth decides below whether
                            // the canvas must grow wider than the viewport.
                            ScrollViewer ScrollViewer = Grafiek.Parent as ScrollViewer;

                            // Colours this chart's GroupBox and the owner's GebeurtenissenGroepBox
                            // to match a bar series. Mode 1 takes the overflow bar colour, 2 the
                            // rainfall bar, 3 the on-street bar and 4 the prefill bar. Any other
                            // value leaves colours unchanged, and colouring happens only in the
                            // GroupBox layout, not inside the flyout.
                            switch (ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering)
                            {
                                case 0:
                                    if(this.Parent is GroupBox && ResultaatWeergave != null)
                                    {
                                        (Parent as GroupBox).Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CC4F81BD"));
                                        (Parent as GroupBox).BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CC4F81BD"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CC4F81BD"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#CC4F81BD"));
                                    }
                                    break;
                                case 1:
                                    if (this.Parent is GroupBox && ResultaatWeergave != null)
                                    {
                                        (Parent as GroupBox).Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#C96009"));
                                        (Parent as GroupBox).BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#C96009"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#C96009"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#C96009"));
                                    }
                                    break;
                                case 2:
                                    if (this.Parent is GroupBox && ResultaatWeergave != null)
                                    {
                                        (Parent as GroupBox).Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#376092"));
                                        (Parent as GroupBox).BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#376092"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#376092"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#376092"));
                                    }
                                    break;
                                case 3:
                                    if(this.Parent is GroupBox && ResultaatWeergave != null)
                                    {
                                        // Case 3 is the only branch that sets the header
                                        // foreground, turning both headers white.
                                        GroupBoxHelper.SetHeaderForeground((Parent as GroupBox), (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFFFFF")));
                                        (Parent as GroupBox).Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#92D050"));
                                        (Parent as GroupBox).BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#92D050"));
                                        GroupBoxHelper.SetHeaderForeground(ResultaatWeergave.GebeurtenissenGroepBox, (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFFFFF")));
                                        ResultaatWeergave.GebeurtenissenGroepBox.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#92D050"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#92D050"));

                                    }

                                    Message = "geen water op straat gebeurtenissen" + Environment.NewLine + Environment.NewLine + "druk op ↑ of ↓ om te schakelen naar overloop gebeurtenissen";

                                    Offset = 48;
                                    break;
                                case 4:
                                    if (this.Parent is GroupBox && ResultaatWeergave != null)
                                    {
                                        (Parent as GroupBox).Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#558ED5"));
                                        (Parent as GroupBox).BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#558ED5"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#558ED5"));
                                        ResultaatWeergave.GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#558ED5"));
                                    }
                                    break;
                            }
                            // Only the first result is read. An empty ResultatenCollectie throws
                            // ArgumentOutOfRangeException, which is caught below, while a result
                            // without provisions shows the message instead.
                            if (ViewModel.Input.ResultatenCollectie[0].Voorzieningen.Count > 0)
                            {
                                // At least one index must be set; with both at -1 only the message
                                // is shown.
                                if (!VoorzieningIndex.Equals(-1) || !VoorzieningGroepIndex.Equals(-1))
                                {
                                    // Marked current here, before the lookups that can still
                                    // throw, so a draw that fails later still counts as up to date
                                    // for Updaten.
                                    UpToDate = true;

                                    ObservableCollection<Gebeurtenis> Gebeurtenissen = null;

                                    // In sort mode 3 only events with on-street volume O_wos above
                                    // 0 are kept, in a new collection. Other modes use the stored
                                    // collection as it is. In both cases a set VoorzieningIndex
                                    // wins over the group index.
                                    if (ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering.Equals(3))
                                    {
                                        if (!VoorzieningIndex.Equals(-1))
                                        {
                                            Gebeurtenissen = new ObservableCollection<Gebeurtenis>(ViewModel.Input.ResultatenCollectie[0].Voorzieningen[VoorzieningIndex].OverloopGebeurtenissen.Where(Parameter => Parameter.O_wos > 0));
                                        }
                                        else
                                        {
                                            Gebeurtenissen = new ObservableCollection<Gebeurtenis>(ViewModel.Input.ResultatenCollectie[0].VoorzieningGroepen[VoorzieningGroepIndex].OverloopGebeurtenissen.Where(Parameter => Parameter.O_wos > 0));
                                        }
                                    }
                                    else
                                    {
                                        if (!VoorzieningIndex.Equals(-1))
                                        {
                                            Gebeurtenissen = ViewModel.Input.ResultatenCollectie[0].Voorzieningen[VoorzieningIndex].OverloopGebeurtenissen;
                                        }
                                        else
                                        {
                                            Gebeurtenissen = ViewModel.Input.ResultatenCollectie[0].VoorzieningGroepen[VoorzieningGroepIndex].OverloopGebeurtenissen;
                                        }
                                    }

                                    // The bar count is capped at ReeksAantal, the same cap the
                                    // drawing loop applies with Take, so the layout and the drawn
                                    // bars agree.
                                    int TotalLength = Gebeurtenissen.Count;

                                    if (TotalLength > ViewModel.Static.GrafiekInstellingen.ReeksAantal)
                                    {
                                        TotalLength = ViewModel.Static.GrafiekInstellingen.ReeksAantal;
                                    }
                                    
                                    // Each bar needs at least 4 px plus a 1 px gap between
                                    // neighbours, giving 5n - 2. For n = 200 that is 998. In an
                                    // 800 px viewport the canvas grows to 998 and scrolls;
                                    // otherwise it just fills the viewport width.
                                    if ((TotalLength * 4) + (TotalLength - 1) - 1 > ScrollViewer.ActualWidth)
                                    {
                                        Grafiek.Width = (TotalLength * 4) + (TotalLength - 1) - 1;
                                        ActualWidth = (TotalLength * 4) + (TotalLength - 1) - 1;
                                    }

                                    else
                                    {
                                        Grafiek.Width = ScrollViewer.ActualWidth;
                                        ActualWidth = ScrollViewer.ActualWidth;
                                    }

                                    // Bar width after removing the n - 1 gaps. 998 px and 200 bars
                                    // give (998 - 199) / 200 = 3.995, and a 600 px viewport with
                                    // 50 bars gives (600 - 49) / 50 = 11.02. With n = 0 this
                                    // double division yields infinity, but no bar is then drawn.
                                    double Width = (ActualWidth - (TotalLength - 1)) / TotalLength;

                                    // CanvasLeft advances by Width + 1 per event, and Opp is
                                    // reused as the TryParse output for every area parameter.
                                    double CanvasLeft = 0;
                                    double Opp = 0;
                                    double OppTotaal = 0;

                                    // Sums the positive afv_opp values of all surfaces, normal and
                                    // adjusted, parsed with the invariant culture. A parse failure
                                    // yields 0 and is skipped. A surface without an afv_opp
                                    // parameter makes FirstOrDefault return null, and the .Double
                                    // access then throws, ending the draw.
                                    foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken)
                                    {
                                        double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Opp);

                                        if (Opp > 0)
                                        {
                                            OppTotaal = OppTotaal + Opp;
                                        }
                                    }

                                    foreach (Oppervlak Oppervlak in ViewModel.Input.OppervlakkenAangepast)
                                    {
                                        double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Opp);

                                        if (Opp > 0)
                                        {
                                            OppTotaal = OppTotaal + Opp;
                                        }
                                    }

                                    // VoorzieningIndex is used here as a position among the active
                                    // provisions. The event lookup above uses it as a position in
                                    // the result's Voorzieningen, so both lists are expected to
                                    // line up.
                                    ObservableCollection<Voorziening> ActieveVoorzieningen = new ObservableCollection<Voorziening>(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief));
                                    Voorziening ActieveVoorziening = null;

                                    if (!VoorzieningIndex.Equals(-1))
                                    {
                                        ActieveVoorziening = ActieveVoorzieningen[VoorzieningIndex];
                                    }

                                    // For the Grondgebruik tool the provisions' own afv_opp values
                                    // are added too, for every provision whether active or not.
                                    // Here a missing parameter is checked for and skipped.
                                    if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(Rekentool.Soort.Grondgebruik))
                                    {
                                        foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen)
                                        {
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Opp);

                                                if (Opp > 0)
                                                {
                                                    OppTotaal = OppTotaal + Opp;
                                                }
                                            }
                                        }
                                    }

                                    // Max is the area that sets the vertical scale: the summed
                                    // area by default, or the ref_opp value of a single provision
                                    // that has one. If ref_opp fails to parse, TryParse sets Max
                                    // to 0, and the chart is left empty without a message.
                                    double Max = OppTotaal;

                                    if (ActieveVoorziening != null)
                                    {
                                        if (ActieveVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null)
                                        {
                                            double.TryParse(ActieveVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Max);
                                        }
                                    }

                                    if (Max > 0)
                                    {
                                        // ReeksVolumeMax is the volume that reaches half the chart
                                        // height, because each bar height is volume /
                                        // ReeksVolumeMax × ActualHeight / 2. With ReeksVolume 20
                                        // and Max 5000 it is 100, so an event of 100 fills half
                                        // the height.
                                        double ReeksVolumeMax = (ViewModel.Static.GrafiekInstellingen.ReeksVolume * Max) / 1000;

                                        if (ActieveVoorziening != null)
                                        {
                                            double Bergingsvolumeopvang = 0;

                                            if (ActieveVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(ActieveVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Bergingsvolumeopvang);

                                                // When the provision's brg_bak exceeds ReeksVolume,
                                                // the scale grows by twice brg_bak over the same
                                                // area. With brg_bak 30, the 100 above becomes 100 +
                                                // 300 = 400.
                                                if (Bergingsvolumeopvang > ViewModel.Static.GrafiekInstellingen.ReeksVolume)
                                                {
                                                    ReeksVolumeMax = ReeksVolumeMax + ((2 * Bergingsvolumeopvang * Max) / 1000);
                                                }
                                            }
                                        }

                                        foreach (Gebeurtenis Gebeurtenis in Gebeurtenissen.Take(ViewModel.Static.GrafiekInstellingen.ReeksAantal))
                                        {
                                            // One tooltip panel is built per event and shared by
                                            // all five of its rectangles. Values are rounded to
                                            // two decimals away from zero and formatted with the
                                            // current culture.
                                            StackPanel Panel = new StackPanel()
                                            {
                                                Orientation = Orientation.Vertical
                                            };

                                            Panel.Children.Add(new TextBlock()
                                            {
                                                FontWeight = FontWeights.SemiBold,
                                                Text = "#" + Gebeurtenis.O_frq.ToString() + " (" + Gebeurtenis.O_dat.ToString() + ")"
                                            });

                                            Panel.Children.Add(new TextBlock()
                                            {
                                                Text = "neerslag: " + Math.Round(Gebeurtenis.N_ref_vol, 2, MidpointRounding.AwayFromZero).ToString() + " m³ in " + Gebeurtenis.N_ref_dnt.ToString() + " minuten"
                                            });

                                            Panel.Children.Add(new TextBlock()
                                            {
                                                Text = "vulling vooraf: " + Math.Round(Gebeurtenis.Vul_ref, 2, MidpointRounding.AwayFromZero).ToString() + " m³"
                                            });

                                            Panel.Children.Add(new TextBlock()
                                            {
                                                Text = "overgelopen: " + Math.Round(Gebeurtenis.O_vol, 2, MidpointRounding.AwayFromZero).ToString() + " m³ in " + Gebeurtenis.O_dnt.ToString() + " minuten"
                                            });

                                            Panel.Children.Add(new TextBlock()
                                            {
                                                Text = "op straat: " + Math.Round(Gebeurtenis.O_wos, 2, MidpointRounding.AwayFromZero).ToString() + " m³ in " + Gebeurtenis.D_wos.ToString() + " minuten"
                                            });

                                            Panel.Children.Add(new TextBlock()
                                            {
                                                Text = "overlast: " + Math.Round(Gebeurtenis.O_lst, 2, MidpointRounding.AwayFromZero).ToString() + " m³ in " + Gebeurtenis.D_lst.ToString() + " minuten"
                                            });

                                            // The lower half holds three bars anchored 5 px above
                                            // the canvas bottom: rainfall plus prefill, overflow
                                            // plus prefill, then prefill alone. Later children
                                            // paint over earlier ones, so prefill sits in front at
                                            // the base, and each taller bar shows only where it
                                            // exceeds the one in front.
                                            Rectangle NeerslagRectangle = new Rectangle()
                                            {
                                                ToolTip = Panel,
                                                Width = Width,
                                                Height = (Gebeurtenis.N_ref_vol + Gebeurtenis.Vul_ref) / ReeksVolumeMax * (ActualHeight / 2),
                                                VerticalAlignment = VerticalAlignment.Bottom,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#376092"))
                                            };

                                            // A left click goes to the owner's sort handler for
                                            // the series this bar shows. A right click on any bar
                                            // goes to SorterenTijd.
                                            NeerslagRectangle.MouseLeftButtonDown += ResultaatWeergave.SorterenNeerslag;
                                            NeerslagRectangle.MouseRightButtonDown += ResultaatWeergave.SorterenTijd;

                                            Canvas.SetLeft(NeerslagRectangle, CanvasLeft);
                                            Canvas.SetBottom(NeerslagRectangle, 5);

                                            Rectangle OverloopRectangle = new Rectangle()
                                            {
                                                ToolTip = Panel,
                                                Width = Width,
                                                Height = (Gebeurtenis.O_vol + Gebeurtenis.Vul_ref) / ReeksVolumeMax * (ActualHeight / 2),
                                                VerticalAlignment = VerticalAlignment.Bottom,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#C96009"))
                                            };

                                            OverloopRectangle.MouseLeftButtonDown += ResultaatWeergave.SorterenOverloop;
                                            OverloopRectangle.MouseRightButtonDown += ResultaatWeergave.SorterenTijd;

                                            Canvas.SetLeft(OverloopRectangle, CanvasLeft);
                                            Canvas.SetBottom(OverloopRectangle, 5);

                                            Rectangle VullingVoorafRectangle = new Rectangle()
                                            {
                                                ToolTip = Panel,
                                                Width = Width,
                                                Height = Gebeurtenis.Vul_ref / ReeksVolumeMax * (ActualHeight / 2),
                                                VerticalAlignment = VerticalAlignment.Bottom,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#558ED5"))
                                            };

                                            VullingVoorafRectangle.MouseLeftButtonDown += ResultaatWeergave.SorterenVullingVooraf;
                                            VullingVoorafRectangle.MouseRightButtonDown += ResultaatWeergave.SorterenTijd;

                                            Canvas.SetLeft(VullingVoorafRectangle, CanvasLeft);
                                            Canvas.SetBottom(VullingVoorafRectangle, 5);

                                            // The upper half hangs from the top edge. The
                                            // on-street bar is O_wos high, and the overlast bar
                                            // below it extends a further O_lst.
                                            Rectangle OpStraatRectangle = new Rectangle()
                                            {
                                                ToolTip = Panel,
                                                Width = Width,
                                                Height = Gebeurtenis.O_wos / ReeksVolumeMax * (ActualHeight / 2),
                                                VerticalAlignment = VerticalAlignment.Top,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#92D050"))
                                            };

                                            // Both top bars share SorterenVulling for left clicks,
                                            // while each lower bar has its own handler.
                                            OpStraatRectangle.MouseLeftButtonDown += ResultaatWeergave.SorterenVulling;
                                            OpStraatRectangle.MouseRightButtonDown += ResultaatWeergave.SorterenTijd;

                                            Canvas.SetLeft(OpStraatRectangle, CanvasLeft);
                                            Canvas.SetTop(OpStraatRectangle, 0);

                                            Rectangle OverlastRectangle = new Rectangle()
                                            {
                                                ToolTip = Panel,
                                                Width = Width,
                                                Height = (Gebeurtenis.O_wos + Gebeurtenis.O_lst) / ReeksVolumeMax * (ActualHeight / 2),
                                                VerticalAlignment = VerticalAlignment.Top,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#C00000"))
                                            };

                                            OverlastRectangle.MouseLeftButtonDown += ResultaatWeergave.SorterenVulling;
                                            OverlastRectangle.MouseRightButtonDown += ResultaatWeergave.SorterenTijd;

                                            Canvas.SetLeft(OverlastRectangle, CanvasLeft);
                                            Canvas.SetTop(OverlastRectangle, 0);

                                            // Overlast is added before OpStraat so the on-street
                                            // part is painted in front of the upper end of the
                                            // taller overlast bar.
                                            Grafiek.Children.Add(NeerslagRectangle);
                                            Grafiek.Children.Add(OverloopRectangle);
                                            Grafiek.Children.Add(VullingVoorafRectangle);
                                            Grafiek.Children.Add(OverlastRectangle);
                                            Grafiek.Children.Add(OpStraatRectangle);

                                            // The next bar starts after this one plus a 1 px gap,
                                            // matching the n - 1 gaps subtracted for the width.
                                            CanvasLeft = CanvasLeft + Width + 1;
                                        }

                                        // Reached only when Max > 0. In sort mode 3 this happens
                                        // when no event has on-street volume, and the street text
                                        // is shown.
                                        if (Gebeurtenissen.Count.Equals(0))
                                        {
                                            TextBlock TextBlock = new TextBlock()
                                            {
                                                Text = Message,
                                                Width = ActualWidth,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                TextAlignment = TextAlignment.Center,
                                                FontStyle = FontStyles.Italic
                                            };

                                            // Centres on the canvas's own ActualHeight: with 200
                                            // px and Offset 16, the text's top sits at 92.
                                            Canvas.SetTop(TextBlock, (Grafiek.ActualHeight - Offset) / 2);
                                            Grafiek.Children.Add(TextBlock);
                                        }
                                    }
                                }

                                else
                                {
                                    // Shown when both VoorzieningIndex and VoorzieningGroepIndex
                                    // are -1.
                                    TextBlock TextBlock = new TextBlock()
                                    {
                                        Text = Message,
                                        Width = ActualWidth,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        TextAlignment = TextAlignment.Center,
                                        FontStyle = FontStyles.Italic
                                    };

                                    Canvas.SetTop(TextBlock, (Grafiek.ActualHeight - Offset) / 2);
                                    Grafiek.Children.Add(TextBlock);
                                }
                            }
                            else
                            {
                                // Shown when the first result has no provisions.
                                TextBlock TextBlock = new TextBlock()
                                {
                                    Text = Message,
                                    Width = ActualWidth,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    TextAlignment = TextAlignment.Center,
                                    FontStyle = FontStyles.Italic
                                };

                                Canvas.SetTop(TextBlock, (Grafiek.ActualHeight - Offset) / 2);
                                Grafiek.Children.Add(TextBlock);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException) { }
            catch (ArgumentException) { }
        }
    }
}
