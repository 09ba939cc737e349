/*
 * Shows and edits one rain storm record: a grid of rows with a time and an amount of rain, a bar
 * chart of the rain intensity per interval, and a map marker for the storm's location.
 * WindowLoaded must run first. It takes the ViewModel from the DataContext, picks the storm by
 * BuiType and BuiNummer, binds the grid and draws the chart and map panels. Grid edits, deletes,
 * pastes and parameter edits set the shared BuiAangepast flag and redraw. BuiOpslaan writes the
 * storm to an XML file only while that flag is set. BerekenBuiSom fills the derived per-row and
 * total figures that the chart tooltips and the storm totals show.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for BuiTab.xaml
    /// </summary>
    public partial class BuiTab : UserControl, INotifyPropertyChanged
    {
        // generic property
        private ViewModel ViewModel;
        /// <summary>
        /// Null until WindowLoaded finds a storm with the matching type and number, and stays null
        /// if none matches.
        /// </summary>
        private Bui _bui = null;
        public Bui Bui
        {
            get { return _bui; }
            set
            {
                _bui = value;
                // Raising PropertyChanged lets bindings on this control see the newly selected
                // storm.
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Bui"));
                }
            }
        }
        /// <summary>
        /// Picks the storm list and the chart scale; only "Regulier", "Extreem" and "Aangepast" are
        /// handled, and any other value leaves Bui null and the scale 0.
        /// </summary>
        public string BuiType
        {
            get { return (string)GetValue(_buiType); }
            set { SetValue(_buiType, value); }
        }
        public int BuiNummer
        {
            get { return (int)GetValue(_buiNummer); }
            set { SetValue(_buiNummer, value); }
        }
        /// <summary>
        /// Defaults to true, so the control is read-only unless the host sets it to false;
        /// read-only hides the first grid column and blocks pasting.
        /// </summary>
        public bool AlleenLezen
        {
            get { return (bool)GetValue(_alleenLezen); }
            set { SetValue(_alleenLezen, value); }
        }
        // generic event
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Registrations back the CLR properties above; the defaults are an empty string, 0 and
        /// true.
        /// </summary>
        public static DependencyProperty _buiType = DependencyProperty.Register(
            "BuiType",
            typeof(string),
            typeof(BuiTab),
            new PropertyMetadata(string.Empty)
        );
        public static DependencyProperty _buiNummer = DependencyProperty.Register(
            "BuiNummer",
            typeof(int),
            typeof(BuiTab),
            new PropertyMetadata(0)
        );
        public static DependencyProperty _alleenLezen = DependencyProperty.Register(
            "AlleenLezen",
            typeof(bool),
            typeof(BuiTab),
            new PropertyMetadata(true)
        );

        /// <summary>
        /// Set by every edit handler and only cleared in WindowLoaded; BuiOpslaan writes nothing
        /// while it is false.
        /// </summary>
        private bool BuiAangepast = false;

        public BuiTab()
        {
            // The designer gets an empty control, since the XAML parts are only built at run time.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
            }
            else
            {
                // code runs in regular
                InitializeComponent();
            }
        }

        /// <summary>
        /// Walks the rows in order, where Tijd is the end of each interval in minutes and Neerslag
        /// is in hundredths of a millimetre. It stores per row the intensity in l/s/ha and the
        /// running total in mm, then sets the storm's total rain and the wet time, which is the sum
        /// of the intervals that had rain.
        /// </summary>
        private void BerekenBuiSom(object sender, EventArgs e)
        {
            var Totaal = 0.0;
            var TotaalTijd = 0;
            foreach (var Tabel in Bui.BuiTabel)
            {
                // Every row after the first uses the previous row's Tijd as its interval start;
                // the first row starts at 0.
                if (Bui.BuiTabel.IndexOf(Tabel) > 0)
                {
                    if (Tabel.Tijd - Bui.BuiTabel[Bui.BuiTabel.IndexOf(Tabel) - 1].Tijd > 0)
                    {
                        // mm per interval minutes times 60 gives mm/h, and mm/h times 10 / 3.6
                        // gives l/s/ha; e.g. Neerslag 500 over 10 minutes is 5 mm, so 30 mm/h, so
                        // about 83.3 l/s/ha.
                        Tabel.NeerslagLSHa = (Tabel.Neerslag / 100.0) / (Tabel.Tijd - Bui.BuiTabel[Bui.BuiTabel.IndexOf(Tabel) - 1].Tijd) * 60 / 3.6 * 10;
                        if (Tabel.Neerslag > 0)
                        {
                            // A zero or negative interval leaves NeerslagLSHa unchanged and adds
                            // nothing to the wet time, but its rain still counts in the total
                            // below.
                            TotaalTijd += Tabel.Tijd - Bui.BuiTabel[Bui.BuiTabel.IndexOf(Tabel) - 1].Tijd;
                        }
                    }
                }
                else
                {
                    if (Tabel.Tijd > 0)
                    {
                        Tabel.NeerslagLSHa = (Tabel.Neerslag / 100.0) / Tabel.Tijd * 60 / 3.6 * 10;
                    }
                    else
                    {
                        Tabel.NeerslagLSHa = 0.0;
                    }
                    if (Tabel.Neerslag > 0)
                    {
                        TotaalTijd += Tabel.Tijd;
                    }
                }
                // The cumulative value is in mm, and it is what the chart tooltip shows as
                // "neerslag cumulatief".
                Totaal += Tabel.Neerslag / 100.0;
                Tabel.NeerslagCum = Totaal;
            }
            // For rows of 500 at 10 and 200 at 30 minutes, this gives 7 mm total and 30 minutes
            // wet time.
            Bui.Neerslag = Totaal;
            Bui.NatteTijd = TotaalTijd;
        }

        private void BuiOpslaan(object sender, RoutedEventArgs e)
        {
            if (BuiAangepast)
            {
                Bui.DatumGewijzigd = DateTime.Now;
                // The file is named after the storm's Code inside the "_buien" folder of the
                // projects directory, and an existing file of that name is overwritten.
                string sDirectory = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_buien");
                string FileName = System.IO.Path.Combine(sDirectory, String.Format("{0}.xml", Bui.Code));
                using (XmlWriter writer = XmlWriter.Create(FileName))
                {
                    writer.WriteStartDocument();

                    writer.WriteStartElement("bui");

                    // Name and place are stored lower-cased, and a missing date is written as an
                    // empty attribute.
                    writer.WriteAttributeString("naam", Bui.Naam.ToLower());
                    writer.WriteAttributeString("plaats", Bui.Plaats.ToLower());
                    if (Bui.Datum.HasValue)
                    {
                        writer.WriteAttributeString("datum", Bui.Datum.Value.ToString("yyyy MM dd"));
                    }
                    else
                    {
                        writer.WriteAttributeString("datum", string.Empty);
                    }
                    writer.WriteAttributeString("lat", Bui.Lat);
                    writer.WriteAttributeString("lng", Bui.Lng);
                    writer.WriteAttributeString("bron", Bui.Bron);
                    writer.WriteAttributeString("type", Bui.Type);
                    writer.WriteAttributeString("merk", Bui.Merk);
                    writer.WriteAttributeString("toelichting", Bui.Toelichting);
                    writer.WriteAttributeString("versie", Bui.Versie.ToString());
                    // DatumGewijzigd was set to the current time just above, so every save stamps
                    // its own time.
                    writer.WriteAttributeString("datum_gewijzigd", Bui.DatumGewijzigd.ToString("yyyy MM dd HH:mm"));

                    if (Bui.BuiTabel.Count > 0)
                    {
                        // Each row becomes one "belasting" child element, in grid order.
                        foreach (BuiData Data in Bui.BuiTabel)
                        {
                            writer.WriteStartElement("belasting");
                            // Rain uses the invariant culture so the decimal separator does not
                            // depend on the user's locale.
                            writer.WriteAttributeString("neerslag", Data.Neerslag.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            writer.WriteAttributeString("tijd", Data.Tijd.ToString());
                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                }
            }
        }

        /// <summary>
        /// Turning the wheel forward lowers the scale maximum for the current storm type, so bars
        /// grow, and turning it back raises it. The cap is 120 for regular and extreme storms and
        /// 300 for custom ones.
        /// </summary>
        private void BuiGrafiekZoom(object sender, MouseWheelEventArgs e)
        {
            switch (BuiType)
            {
                case "Regulier":
                    ViewModel.Static.GrafiekInstellingen.RegulierHoeveelheid = BerekenNieuwMaximum(ViewModel.Static.GrafiekInstellingen.RegulierHoeveelheid, e.Delta, 120);
                    break;
                case "Extreem":
                    ViewModel.Static.GrafiekInstellingen.ExtreemHoeveelheid = BerekenNieuwMaximum(ViewModel.Static.GrafiekInstellingen.ExtreemHoeveelheid, e.Delta, 120);
                    break;
                case "Aangepast":
                    ViewModel.Static.GrafiekInstellingen.AangepastHoeveelheid = BerekenNieuwMaximum(ViewModel.Static.GrafiekInstellingen.AangepastHoeveelheid, e.Delta, 300);
                    break;
            }
        }

        /// <summary>
        /// Scales the value by 1.1, rounding halves away from zero and forcing a change of at least
        /// 1. Delta &gt; 0 shrinks it with a floor of 0, and otherwise it grows, capped at Maximum.
        /// E.g. 50 gives 45 or 55, and 5 shrinks to 4, because 5/1.1 rounds back to 5, or grows to
        /// 6, since 5.5 rounds up.
        /// </summary>
        internal static int BerekenNieuwMaximum(int Waarde, int Delta, int Maximum)
        {
            var Nieuw = 0;
            if (Delta > 0)
            {
                // Small values stop changing under division, e.g. 0 stays 0, hence the step of 1
                // and the clamp to 0.
                Nieuw = (int)Math.Round(Waarde / 1.1, 0, MidpointRounding.AwayFromZero);
                if (Nieuw.Equals(Waarde))
                {
                    Nieuw = Waarde - 1;
                }
                if (Nieuw < 0)
                {
                    Nieuw = 0;
                }
            }
            else
            {
                // For example 4 * 1.1 = 4.4 rounds back to 4 and becomes 5, and 115 * 1.1 = 126.5
                // rounds to 127 and is clamped to 120.
                Nieuw = (int)Math.Round(Waarde * 1.1, 0, MidpointRounding.AwayFromZero);
                if (Nieuw.Equals(Waarde))
                {
                    Nieuw = Waarde + 1;
                }
                if (Nieuw > Maximum)
                {
                    Nieuw = Maximum;
                }
            }
            return Nieuw;
        }

        /// <summary>
        /// Used both as an event handler with the chart canvas as sender and from the code here;
        /// the sender must be a Canvas.
        /// </summary>
        internal void BuiGrafiekTekenen(object sender, EventArgs e)
        {
            try
            {
                double hoeveelheid = 0;
                // The full-height value comes from the shared graph settings for this storm type
                // and is 0 for an unknown type.
                switch (BuiType)
                {
                    case "Regulier":
                        hoeveelheid = ViewModel.Static.GrafiekInstellingen.RegulierHoeveelheid;
                        break;
                    case "Extreem":
                        hoeveelheid = ViewModel.Static.GrafiekInstellingen.ExtreemHoeveelheid;
                        break;
                    case "Aangepast":
                        hoeveelheid = ViewModel.Static.GrafiekInstellingen.AangepastHoeveelheid;
                        break;
                }
                // A null storm passes a null table, which clears the canvas and draws nothing.
                BuiTekenen((Canvas)sender, Bui?.BuiTabel, hoeveelheid);
            }
            catch (NullReferenceException)
            {
            }
        }

        /// <summary>
        /// Draws the rows of a storm on canvas as bars of mm/h, hoeveelheid mm/h at full height,
        /// with the row times along the bottom. The main window draws its online storms with it.
        /// </summary>
        internal static void BuiTekenen(Canvas canvas, ObservableCollection<BuiData> BuiTabel, double hoeveelheid)
        {
            try
            {
                // Children are cleared before any check, so a canvas with no size or a null table
                // ends up empty.
                canvas.Children.Clear();
                if (canvas.ActualWidth>0 && canvas.ActualHeight>0)
                {
                    if (BuiTabel != null)
                    {
                        if (BuiTabel.Count > 0)
                        {
                            double actualWidth = canvas.ActualWidth;
                            double actualHeight = canvas.ActualHeight;
                            var aantal = 0;
                            // Horizontal positions are fractions of the largest Tijd, so the last
                            // interval ends at the right edge.
                            var tjdmax = BuiTabel.Max(Parameter => Parameter.Tijd);
                            var vorigetjd = 0;
                            double itsp = 0;
                            double vorigex = 0;
                            double x = 0;
                            double w = 0;
                            // The bottom 25 pixels are kept for the time labels. Bar heights
                            // subtract 25 again below, so full scale is the canvas height minus
                            // 50.
                            actualHeight = actualHeight - 25;
                            foreach (var Tabel in BuiTabel)
                            {
                                // Each 30-pixel-wide label is centred on its row's time, hence the
                                // offset of 15.
                                double currentx = ((double)Tabel.Tijd) / ((double)tjdmax);
                                var lbl = new Label()
                                {
                                    Content = Tabel.Tijd,
                                    Width = 30,
                                    Height = 25,
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Bottom
                                };
                                Canvas.SetBottom(lbl, 0);
                                Canvas.SetLeft(lbl, currentx * actualWidth - 15);
                                canvas.Children.Add(lbl);

                                // From here currentx is the width fraction of this row's own
                                // interval, from the previous Tijd to this one.
                                currentx = ((double)Tabel.Tijd - vorigetjd) / ((double)tjdmax);
                                if (Tabel.Neerslag > 0)
                                {
                                    w = currentx * actualWidth;
                                    // 60 / interval minutes times mm gives mm/h; e.g. rows (10,
                                    // 500) and (30, 200) give 30 mm/h and 6 mm/h. On a 300-pixel
                                    // canvas the first bar is 100 pixels wide at left 0, and the
                                    // second is 200 pixels wide at left 100.
                                    double itx = 60 / ((double)Tabel.Tijd - vorigetjd);
                                    itsp = Tabel.Neerslag / 100.0;
                                    if (BuiTabel.IndexOf(Tabel) > 0)
                                    {
                                        if (currentx < (((double)BuiTabel[BuiTabel.IndexOf(Tabel) - 1].Tijd) - vorigetjd) / ((double)tjdmax))
                                        {
                                            w = w + 1;
                                            vorigex = x - 1;
                                        }
                                    }
                                    // When this check passes the bar reaches one pixel into the
                                    // next interval.
                                    if (BuiTabel.IndexOf(Tabel) < BuiTabel.Count - 1)
                                    {
                                        if (currentx < (((double)BuiTabel[BuiTabel.IndexOf(Tabel) + 1].Tijd) + vorigetjd) / ((double)tjdmax))
                                        {
                                            w = w + 1;
                                        }
                                    }
                                    // Height is mm/h divided by the scale maximum, so a bar at
                                    // exactly hoeveelheid mm/h fills the drawing height.
                                    var bar = new Rectangle()
                                    {
                                        Height = itx * itsp / hoeveelheid * (actualHeight - 25),
                                        Width = w,
                                        Fill = (SolidColorBrush)(new BrushConverter().ConvertFrom("#376092")),
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Bottom
                                    };
                                    // Bars sit on top of the label strip and start at the right
                                    // end of the previous interval.
                                    Canvas.SetBottom(bar, 25);
                                    Canvas.SetLeft(bar, vorigex);
                                    var sp = new StackPanel()
                                    {
                                        Orientation = Orientation.Vertical
                                    };
                                    sp.Children.Add(new TextBlock()
                                    {
                                        FontWeight = FontWeights.SemiBold,
                                        Text = "bui"
                                    });
                                    sp.Children.Add(new TextBlock()
                                    {
                                        Text = "tijdstip: " + vorigetjd.ToString() + "-" + Tabel.Tijd.ToString() + " min"
                                    });
                                    sp.Children.Add(new TextBlock()
                                    {
                                        Text = "neerslag: " + Math.Round(Tabel.Neerslag/100.0, 2, MidpointRounding.AwayFromZero).ToString() + " mm"
                                    });
                                    // The cumulative and l/s/ha figures come from values stored by
                                    // BerekenBuiSom, so they only match the table after that has
                                    // run.
                                    sp.Children.Add(new TextBlock()
                                    {
                                        Text = "neerslag cumulatief: " + Math.Round(Tabel.NeerslagCum, 2, MidpointRounding.AwayFromZero).ToString() + " mm"
                                    });
                                    sp.Children.Add(new TextBlock()
                                    {
                                        Text = "intensiteit: " + Math.Round(itx * itsp, 2, MidpointRounding.AwayFromZero).ToString() + " mm/h (" + Math.Round(Tabel.NeerslagLSHa, 0, MidpointRounding.AwayFromZero).ToString() + " l/s/ha)"
                                    });
                                    bar.ToolTip = sp;
                                    canvas.Children.Add(bar);
                                }
                                // Rows without rain draw no bar but still advance x, leaving a gap
                                // of their interval's width.
                                x = x + (currentx * actualWidth);
                                vorigex = x;
                                vorigetjd = Tabel.Tijd;
                                aantal++;
                            }
                        }
                        else
                        {
                            // An empty table shows an italic hint across the whole canvas instead
                            // of a chart.
                            Label lbl = new Label()
                            {
                                Content = "geen neerslag beschikbaar, vul de tabel in",
                                Height = canvas.ActualHeight,
                                Width = canvas.ActualWidth,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                FontStyle = FontStyles.Italic
                            };
                            canvas.Children.Add(lbl);
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary>
        /// Loaded handler: all other handlers depend on ViewModel and Bui set here.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // init
            this.ViewModel = (ViewModel)DataContext;
            // The first storm in the type's list with the matching Nummer is chosen, and null if
            // none matches.
            switch (BuiType)
            {
                case "Regulier":
                    Bui = ViewModel.Static.BuienRegulier.Where(Parameter => Parameter.Nummer == BuiNummer).FirstOrDefault();
                    break;
                case "Extreem":
                    Bui = ViewModel.Static.BuienExtreem.Where(Parameter => Parameter.Nummer == BuiNummer).FirstOrDefault();
                    break;
                case "Aangepast":
                    Bui = ViewModel.Static.BuienAangepast.Where(Parameter => Parameter.Nummer == BuiNummer).FirstOrDefault();
                    break;
            }

            // Read-only mode collapses the grid's first column to zero width instead of removing
            // it.
            if (AlleenLezen)
            {
                BuiGrid.ColumnDefinitions[0].Width = new GridLength(0);
            }

            // datagrid
            if (Bui != null)
            {
                // The grid is bound to the storm's row collection two-way, so grid edits change
                // the storm itself.
                var BuiTabelBinding = new Binding
                {
                    Source = Bui,
                    Path = new PropertyPath("BuiTabel"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                BuiTabel.SetBinding(DataGrid.ItemsSourceProperty, BuiTabelBinding);
            }

            // The flag starts cleared, so a freshly loaded storm is not written until something is
            // edited.
            BuiAangepast = false;

            // teken grafiek
            BuiGrafiekTekenen(BuiCanvas, e);

            // overzicht kaart
            var overzicht = false;
            // One of three panels is shown: offline, map with marker, or an empty hint when
            // latitude or longitude is blank; the marker is only drawn when online with both
            // values filled.
            if (Bui != null && !string.IsNullOrWhiteSpace(Bui.Lat) && !string.IsNullOrWhiteSpace(Bui.Lng))
            {
                overzicht = true;
            }
            if (!MainWindow.Window.Online)
            {
                LocatieOffline.Visibility = Visibility.Visible;
                Locatie.Visibility = Visibility.Collapsed;
                LocatieLeeg.Visibility = Visibility.Collapsed;
            }
            else
            {
                LocatieOffline.Visibility = Visibility.Collapsed;
                if (overzicht)
                {
                    Locatie.Visibility = Visibility.Visible;
                    LocatieLeeg.Visibility = Visibility.Collapsed;
                    SysteemKaartTekenen();
                }
                else
                {
                    Locatie.Visibility = Visibility.Collapsed;
                    LocatieLeeg.Visibility = Visibility.Visible;
                }
            }
        }

        private void BuiGrafiekAangepast(object sender, DataGridCellEditEndingEventArgs e)
        {
            // CellEditEnding fires before the edited value reaches the row, so the redraw is
            // queued at ContextIdle to run after the commit.
            BuiAangepast = true;

            // teken grafiek
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                BuiGrafiekTekenen(BuiCanvas, e);
            }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
        }

        /// <summary>
        /// Any bound text field edit marks the storm changed; only latitude and longitude edits
        /// redraw the marker.
        /// </summary>
        private void ParameterAangepast(object sender, EventArgs e)
        {
            BuiAangepast = true;

            // overzicht kaart
            var tb = sender as TextBox;
            if (tb != null)
            {
                // The resolved source property name tells which storm field this text box is bound
                // to.
                var bindingExpr = tb.GetBindingExpression(TextBox.TextProperty);
                if (bindingExpr.ResolvedSourcePropertyName != null)
                {
                    if (bindingExpr.ResolvedSourcePropertyName.Equals("Breedtegraad") || bindingExpr.ResolvedSourcePropertyName.Equals("Lengtegraad"))
                    {
                        SysteemKaartTekenen();
                    }
                }
            }
            // Repeats the panel choice of WindowLoaded, without redrawing the marker when only the
            // visibility changes.
            var overzicht = false;
            if (!string.IsNullOrWhiteSpace(Bui.Lat) && !string.IsNullOrWhiteSpace(Bui.Lng))
            {
                overzicht = true;
            }
            if (!MainWindow.Window.Online)
            {
                LocatieOffline.Visibility = Visibility.Visible;
                Locatie.Visibility = Visibility.Collapsed;
                LocatieLeeg.Visibility = Visibility.Collapsed;
            }
            else
            {
                LocatieOffline.Visibility = Visibility.Collapsed;
                if (overzicht)
                {
                    Locatie.Visibility = Visibility.Visible;
                    LocatieLeeg.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Locatie.Visibility = Visibility.Collapsed;
                    LocatieLeeg.Visibility = Visibility.Visible;
                }
            }
        }

        private void BuiGrafiekRijAangepast(object sender, KeyEventArgs e)
        {
            // Only the Delete key counts as a row change; the redraw is queued so it runs after
            // the grid has handled the key.
            if (e.Key.Equals(Key.Delete))
            {
                BuiAangepast = true;

                // teken grafiek
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    BuiGrafiekTekenen(BuiCanvas, e);
                }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);
            }
        }

        /// <summary>
        /// Shows a themed dialog on the MetroWindow that hosts this control and returns the button
        /// the user picked.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            var metroWindow = (Window.GetWindow(this) as MetroWindow);
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        private void BuiPlakken(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Pasting is ignored in read-only mode.
                if (!AlleenLezen)
                {
                    var Tekst = Clipboard.GetText();
                    // Lines are split on CRLF and cells on tabs. The first cell is the time in
                    // minutes and the second is the rain in hundredths of a millimetre, and rows
                    // are appended after the existing ones.
                    var regels = Tekst.Split(new[] { "\r\n" }, StringSplitOptions.None);
                    foreach (var regel in regels)
                    {
                        if (!string.IsNullOrWhiteSpace(regel))
                        {
                            var cellen = regel.Split(new[] { "\t" }, StringSplitOptions.None);
                            // Commas are turned into points before parsing. A value with non-zero
                            // decimals does not parse as a whole number, and that line is skipped.
                            if (int.TryParse(cellen[0].Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out int WaardeTijd))
                            {
                                if (int.TryParse(cellen[1].Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out int WaardeNeerslag))
                                {
                                    // A non-blank line with a numeric first cell but no tab makes
                                    // cellen[1] throw. The catch below then shows the error, and
                                    // rows added before that line stay in the table.
                                    Bui.BuiTabel.Add(new BuiData() { Tijd = WaardeTijd, Neerslag = WaardeNeerslag });
                                    BuiAangepast = true;
                                }
                            }
                        }
                    }

                    // Totals and the chart are refreshed when the flag is set, which includes
                    // edits made before this paste.
                    if (BuiAangepast)
                    {
                        // bereken som
                        BerekenBuiSom(BuiTabel, e);

                        // teken grafiek
                        BuiGrafiekTekenen(BuiCanvas, e);
                    }
                }
            }
            catch (Exception)
            {
                // The dialog is started without waiting for it to close.
                ShowMessage("IMPORTEREN", "Ongeldige clipboard data.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        private void BuiDataSelecteren(object sender, ExecutedRoutedEventArgs e)
        {
            for (int i = 0; i < Bui.BuiTabel.Count; i++)
            {
                // Selection is set on each row's generated container, one index at a time.
                DataGridRow tmpRow = (DataGridRow)BuiTabel.ItemContainerGenerator.ContainerFromIndex(i);
                tmpRow.IsSelected = true;
            }
        }

        /// <summary>
        /// Puts one marker on the map layer, reading the storm's Lat and Lng as plain invariant
        /// numbers; a value that fails to parse becomes 0.
        /// </summary>
        private void SysteemKaartTekenen()
        {
            LocatieLaag.Children.Clear();
            // This check needs only one of the two values filled, while its callers require both.
            if (!string.IsNullOrWhiteSpace(Bui.Lat) || !string.IsNullOrWhiteSpace(Bui.Lng))
            {
                double.TryParse(Bui.Lat, NumberStyles.Any, CultureInfo.InvariantCulture, out double locatielat);
                double.TryParse(Bui.Lng, NumberStyles.Any, CultureInfo.InvariantCulture, out double locatielng);

                // Both parsed values are shifted and scaled, then fed into the two polynomials
                // below. The results are offsets in seconds that are divided by 3600 and added to
                // a base point to give degrees.
                var x = (locatielat - 155000) * Math.Pow(10, -5);
                var y = (locatielng - 463000) * Math.Pow(10, -5);

                var lat = 3235.65389 * y + -32.58297 * Math.Pow(x, 2) + -0.24750 * Math.Pow(y, 2) + -0.84978 * Math.Pow(x, 2) * y + -0.06550 * Math.Pow(y, 3) + -0.01709 * Math.Pow(x, 2) * Math.Pow(y, 2) + -0.00738 * x + 0.00530 * Math.Pow(x, 4) + -0.00039 * Math.Pow(x, 2) * Math.Pow(y, 3) + 0.00033 * Math.Pow(x, 4) * y + -0.00012 * x * y;
                var lng = 5260.52916 * x + 105.94684 * x * y + 2.45656 * x * Math.Pow(y, 2) + -0.81885 * Math.Pow(x, 3) + 0.05594 * x * Math.Pow(y, 3) + -0.05607 * Math.Pow(x, 3) * y + 0.01199 * y + -0.00256 * Math.Pow(x, 3) * Math.Pow(y, 2) + 0.00128 * x * Math.Pow(y, 4) + 0.00022 * Math.Pow(y, 2) + -0.00022 * Math.Pow(x, 2) + 0.00026 * Math.Pow(x, 5);
                var newlat = 52.15517 + lat / 3600;
                var newlng = 5.387206 + lng / 3600;

                var locatie = new Location();
                // atan(sinh(pi)) in degrees is about 85.05. A Lat within plus or minus that is
                // used as degrees directly, and otherwise the polynomial result is used.
                if (locatielat >= (-1 * Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI) && locatielat <= (Math.Atan(Math.Sinh(Math.PI)) * 180 / Math.PI))
                {
                    locatie.Latitude = locatielat;
                }
                else
                {
                    locatie.Latitude = newlat;
                }
                // Longitude is chosen on its own: a Lng in -180..180 is used directly, so the
                // marker can mix a direct value with a transformed one.
                if (locatielng >= -180 && locatielng <= 180)
                {
                    locatie.Longitude = locatielng;
                }
                else
                {
                    locatie.Longitude = newlng;
                }
                // The negative margin of half the 16-pixel size centres the square on the
                // location.
                var sl = new Rectangle()
                {
                    Stroke = Brushes.Red,
                    Fill = Brushes.White,
                    StrokeThickness = 5,
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(-8, -8, 0, 0)
                };
                LocatieLaag.AddChild(sl, locatie);
            }
        }
    }
}
