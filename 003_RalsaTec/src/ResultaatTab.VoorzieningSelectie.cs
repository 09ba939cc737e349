/*
 * Keeps the result tab in step with what the user picks: which location panel shows, which chart
 * is redrawn, which Voorziening or Voorziening group is selected, and which time step the tables
 * show. Selecting a row in the Voorziening or group table clears the other table's selection. It
 * then stores the index in ViewModel.Input.ResultaatInstellingen, sets SelectieOmschrijving and
 * marks charts stale, redrawing only the chart on the visible tab. A time-step change clamps
 * Tijdstip, rebuilds the column bindings of the six result and maxima tables through
 * TabellenUpdaten, and then refreshes the visible chart and animated drawings. Each maxima table
 * and its time-course table mirror each other's selected index, in a direction set by whether
 * LoopControl shows MaximaTab.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.ComponentModel;
using MahApps.Metro.Controls;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Timers;
using System.IO;
using System;
using System.Windows;
using System.Windows.Data;
using Microsoft.Maps.MapControl.WPF;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for ResultaatTab.xaml
    /// </summary>
    public partial class ResultaatTab : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Chooses which of the three location panels is visible (LocatieOffline, LocatieContent,
        /// LocatieLeeg) and fills LocatieContent. When the active tool has Proeven set, the first
        /// three project coordinates decide, and the content is bound to the shared map in
        /// LocatieSelectie. Otherwise the active simulation's latitude and longitude decide, and a
        /// new map is built on each call.
        /// </summary>
        private void LocatieUpdaten()
        {
            // Stays false unless one of the checks below finds a filled coordinate, which leads to
            // the empty panel.
            bool LocatiesAanwezig = false;

            if (ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
            {
                // An empty coordinate list skips every check, so the result is the offline panel
                // or the empty panel.
                if (ViewModel.Static.Instellingen.ActieveProject.Coordinaten.Count > 0)
                {
                    // The first coordinate counts when either its latitude or its longitude is
                    // filled in, so a pair with only one value is enough.
                    if (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveProject.Coordinaten[0].Breedtegraad) ||
                        !string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveProject.Coordinaten[0].Lengtegraad))
                    {
                        LocatiesAanwezig = true;
                    }
                    else if ((ViewModel.Static.Instellingen.ActieveProject.Coordinaten.Count > 1 &&
                        !(string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveProject.Coordinaten[1].Breedtegraad) &&
                        string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveProject.Coordinaten[1].Lengtegraad))) ||
                        (ViewModel.Static.Instellingen.ActieveProject.Coordinaten.Count > 2 &&
                        !(string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveProject.Coordinaten[2].Breedtegraad) &&
                        string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveProject.Coordinaten[2].Lengtegraad))))
                    {
                        // Reached when the first coordinate is blank. The second or third
                        // coordinate counts by the same either-value rule, and each Count test
                        // keeps the index inside the list. For example, with two coordinates only
                        // index 1 is read, and a latitude of "52" there is enough.
                        LocatiesAanwezig = true;
                    }
                }

                // Being offline wins over having coordinates: the offline notice shows even when
                // LocatiesAanwezig is true. Only this Proeven branch checks the online state.
                if (!MainWindow.Window.Online)
                {
                    LocatieOffline.Visibility = Visibility.Visible;
                    LocatieContent.Visibility = Visibility.Collapsed;
                    LocatieLeeg.Visibility = Visibility.Collapsed;
                }
                else if (LocatiesAanwezig)
                {
                    LocatieOffline.Visibility = Visibility.Collapsed;
                    LocatieContent.Visibility = Visibility.Visible;
                    LocatieLeeg.Visibility = Visibility.Collapsed;
                    // No map is built here. The content is bound two-way to SysteemKaart in
                    // LocatieSelectie, and the path is resolved against this control's
                    // DataContext.
                    Binding SysteemKaartBinding = new Binding("Static.Instellingen.LocatieSelectie.SysteemKaart");
                    SysteemKaartBinding.Mode = BindingMode.TwoWay;
                    SysteemKaartBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    LocatieContent.SetBinding(ContentControl.ContentProperty, SysteemKaartBinding);
                }
                else
                {
                    LocatieOffline.Visibility = Visibility.Collapsed;
                    LocatieContent.Visibility = Visibility.Collapsed;
                    LocatieLeeg.Visibility = Visibility.Visible;
                    LocatieContent.Content = null;
                }
            }
            else
            {
                // Outside Proeven mode both latitude and longitude of the active simulation must
                // be filled, unlike the either-value rule above.
                if (!string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveSimulatie.Breedtegraad) &&
                    !string.IsNullOrWhiteSpace(ViewModel.Static.Instellingen.ActieveSimulatie.Lengtegraad))
                {
                    LocatiesAanwezig = true;
                }

                if (LocatiesAanwezig)
                {
                    LocatieContent.Visibility = Visibility.Visible;
                    LocatieLeeg.Visibility = Visibility.Collapsed;
                    // A new Map on each call carries no earlier view, so its zoom and centre come
                    // only from the bindings set up below.
                    Map Kaart = new Map();
                    Kaart.CredentialsProvider = new ApplicationIdCredentialsProvider("YOUR_BING_MAPS_KEY");
                    // Zoom is kept on the active calculation tool and the centre on the active
                    // simulation. Because both bindings are two-way with PropertyChanged, panning
                    // or zooming the map writes back into those settings at once.
                    Binding KaartZoomBinding = new Binding("Static.Instellingen.ActieveRekentool.LocatieZoom");
                    Binding KaartCenterBinding = new Binding("Static.Instellingen.ActieveSimulatie.LatLng");
                    KaartZoomBinding.Mode = BindingMode.TwoWay;
                    KaartZoomBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    KaartCenterBinding.Mode = BindingMode.TwoWay;
                    KaartCenterBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    Kaart.SetBinding(Map.ZoomLevelProperty, KaartZoomBinding);
                    Kaart.SetBinding(Map.CenterProperty, KaartCenterBinding);

                    // LocatieMode 1 gives the aerial view with labels; any other value, including
                    // 0, gives the road view.
                    if (ViewModel.Static.Instellingen.ActieveRekentool.LocatieMode.Equals(1))
                    {
                        Kaart.Mode = new AerialMode(true);
                    }
                    else
                    {
                        Kaart.Mode = new RoadMode();
                    }

                    LocatieContent.Content = Kaart;
                }
                else
                {
                    LocatieContent.Visibility = Visibility.Collapsed;
                    LocatieLeeg.Visibility = Visibility.Visible;
                    LocatieContent.Content = null;
                }
            }
        }

        /// <summary>
        /// Stores the selected chart tab and queues a refresh of that tab's chart, but only while
        /// ViewModel exists and the Waterbalans menu item is selected. Each Updaten is posted at
        /// ContextIdle priority, so it runs after pending input, layout and render work, and the
        /// newly shown tab is laid out before its chart is drawn.
        /// </summary>
        public void GrafiekenUpdaten(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                if (MainWindow.Menu.SelectedItem.Equals(MainWindow.Waterbalans))
                {
                    // Stored before the TabItem test, so the index is saved even when nothing is
                    // selected; in that case -1 is written.
                    ViewModel.Input.ResultaatInstellingen.GrafiekTab = GrafiekenControl.SelectedIndex;

                    if (GrafiekenControl.SelectedItem is TabItem GrafiekTabControl)
                    {
                        if (GrafiekTabControl.Equals(CumulatiefVerloopTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                CumulatiefVerloopGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(VerloopTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                VerloopGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(OverzichtTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                SysteemGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(GebiedenTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                GebiedenGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(OppervlakTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                OppervlakkenGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(VoorzieningGroepTab))
                        {
                            // The Voorziening group tab hosts two charts: ResultaatControl index 0
                            // picks VoorzieningGroepenGrafiek, and any other index picks
                            // VoorzieningenSubGrafiek. The index is read inside the queued action,
                            // so it is the value at the time the action runs.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (ResultaatControl.SelectedIndex.Equals(0))
                                {
                                    VoorzieningGroepenGrafiek.Updaten();
                                }
                                else
                                {
                                    VoorzieningenSubGrafiek.Updaten();
                                }
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(VoorzieningTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                VoorzieningenGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(WaterstandTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WaterstandGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                        else if (GrafiekTabControl.Equals(WatervraagTab))
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WatervraagGrafiek.Updaten();
                            }), DispatcherPriority.ContextIdle);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns a new maximum about 10% lower when Delta is positive and about 10% higher
        /// otherwise (Delta 0 also grows), moving by at least 1 each time. Example: Waarde 50 and
        /// Delta 120 give 50 / 1.1 = 45.45, which rounds to 45. Waarde 50 and Delta -120 give 55,
        /// which is cut to Maximum if Maximum is below 55.
        /// </summary>
        private int BerekenNieuwMaximum(int Waarde, int Delta, int Maximum)
        {
            int NieuwMaximum;

            if (Delta>0)
            {
                // Worked case: Waarde 10 gives 10 / 1.1 = 9.09, which rounds to 9.
                NieuwMaximum = (int)Math.Round(Waarde / 1.1, 0, MidpointRounding.AwayFromZero);

                // For small values the 10% step rounds away. For example, 5 / 1.1 = 4.55 rounds
                // back to 5, so one is subtracted to get 4 and the value keeps moving.
                if (NieuwMaximum.Equals(Waarde))
                {
                    NieuwMaximum = Waarde - 1;
                }

                // The floor is 1. Waarde 1 gives 0.91, which rounds to 1; the forced step makes it
                // 0, and it is raised back to 1.
                if (NieuwMaximum < 1)
                {
                    NieuwMaximum = 1;
                }
            }
            else
            {
                // Worked case: Waarde 4 gives 4.4, which rounds to 4 and equals Waarde, so it
                // becomes 5 in the next step.
                NieuwMaximum = (int)Math.Round(Waarde * 1.1, 0, MidpointRounding.AwayFromZero);

                if (NieuwMaximum.Equals(Waarde))
                {
                    NieuwMaximum = Waarde + 1;
                }

                // The only bound in this branch is the caller's Maximum. Waarde itself is not
                // checked against it first.
                if (NieuwMaximum > Maximum)
                {
                    NieuwMaximum = Maximum;
                }
            }

            return NieuwMaximum;
        }

        /// <summary>
        /// Flips the open state of the flyout at the given position in the main window's flyout
        /// list. The index must lie inside Items and the item there must be a Flyout, or the
        /// indexer or the cast throws before the null test is reached.
        /// </summary>
        private void ToggleFlyout(int index)
        {
            Flyout FlyoutControl = (Flyout)MainWindow.Flyouts.Items[index];
            if (FlyoutControl == null)
                return;
            FlyoutControl.IsOpen = !FlyoutControl.IsOpen;
        }

        /// <summary>
        /// Opens or closes the large view of the chart that is showing: the window's large views
        /// follow the chart tabs in their order, from the overview's on.
        /// </summary>
        internal void GrafiekVergroten()
        {
            // SelectedIndex is -1 when no chart tab is selected, and adding it would toggle the
            // flyout before the overview's. Worked case: overview flyout at position 3 and chart
            // tab 2 selected toggle flyout 5.
            if (GrafiekenControl.SelectedIndex >= 0)
            {
                ToggleFlyout(MainWindow.Flyouts.Items.IndexOf(MainWindow.OverzichtGrootFlyout) + GrafiekenControl.SelectedIndex);
            }
        }

        /// <summary>
        /// Handles a new row in VoorzieningGroepResultaatTabel. It clears every Voorziening
        /// selection so that only one kind is selected, and copies the row to the group maxima
        /// table. It then records the group index and description, empties the surface tables and
        /// marks the dependent charts stale.
        /// </summary>
        private void VoorzieningGroepSelecteren(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            // -1 arrives when the selection is cleared, including when VoorzieningSelecteren
            // clears this table. The guard keeps that from wiping the Voorziening selection that
            // was just made.
            if (!VoorzieningGroepResultaatTabel.SelectedIndex.Equals(-1))
            {
                VoorzieningIndex = -1;
                VoorzieningResultaatTabel.SelectedIndex = -1;
                VoorzieningMaximaTabel.SelectedIndex = -1;
                ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie = -1;

                if (LoopControl.SelectedItem != null)
                {
                    // While MaximaTab is shown, the maxima table drives the selection (see
                    // VoorzieningGroepMaximaSelecteren). Skipping the copy here stops the two
                    // tables from feeding each other.
                    if (!LoopControl.SelectedItem.Equals(MaximaTab))
                    {
                        VoorzieningGroepMaximaTabel.SelectedIndex = VoorzieningGroepResultaatTabel.SelectedIndex;
                    }
                }

                if (VoorzieningGroepResultaatTabel.SelectedItem is VoorzieningResultaat Voorziening)
                {
                    // The row item is looked up in the group list of the result set at
                    // ResultaatNummer. It is that list position, not the table row index, that is
                    // stored and used to read Resultaten below.
                    VoorzieningGroepIndex = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen.IndexOf(Voorziening);
                    ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie = VoorzieningGroepIndex;

                    if (Voorziening.Resultaten != null)
                    {
                        if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[VoorzieningGroepIndex].Resultaten.Count > 0)
                        {
                            // The String of Resultaten entry 2 becomes SelectieOmschrijving; blank
                            // text falls back to a fixed label. If Resultaten is null or empty,
                            // the previous description stays.
                            if (!string.IsNullOrWhiteSpace(ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[VoorzieningGroepIndex].Resultaten[2].String))
                            {
                                ViewModel.Static.Instellingen.SelectieOmschrijving = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen[VoorzieningGroepIndex].Resultaten[2].String;
                            }
                            else
                            {
                                ViewModel.Static.Instellingen.SelectieOmschrijving = "voorzieninggroep";
                            }
                        }
                    }

                    // Surface rows are only bound for a single Voorziening, in
                    // VoorzieningSelecteren. So after a group is picked, the surface table is
                    // detached and its empty notice shown.
                    OppervlakkenLeeg.Visibility = Visibility.Visible;
                    OppervlakkenResultaatTabel.Visibility = Visibility.Collapsed;
                    OppervlakkenResultaatTabel.ItemsSource = null;

                    // The surface maxima table is only touched while NeerslagReeks is false,
                    // matching the other NeerslagReeks checks in this class.
                    if (!NeerslagReeks)
                    {
                        OppervlakkenMaximaLeeg.Visibility = Visibility.Visible;
                        OppervlakkenMaximaTabel.Visibility = Visibility.Collapsed;
                        OppervlakkenMaximaTabel.ItemsSource = null;
                    }

                    // Chart work is skipped unless the Waterbalans menu item is selected. The
                    // stale flags below are then left as they are.
                    if (MainWindow.Menu.SelectedItem.Equals(MainWindow.Waterbalans))
                    {
                        // Marks the surface, progress and water-demand charts as stale, then
                        // redraws only the one that is visible. The others redraw when their tab
                        // is opened.
                        OppervlakkenGrafiek.UpToDate = false;

                        CumulatiefVerloopGrafiek.UpToDate[0] = false;
                        CumulatiefVerloopGrafiek.UpToDate[1] = false;
                        VerloopGrafiek.UpToDate = false;
                        WatervraagGrafiek.UpToDate = false;

                        if (GrafiekenControl.SelectedItem is TabItem GrafiekTabControl)
                        {
                            if (GrafiekTabControl.Equals(OppervlakTab))
                            {
                                OppervlakkenGrafiek.Tekenen();
                            }
                            else if (GrafiekTabControl.Equals(CumulatiefVerloopTab))
                            {
                                CumulatiefVerloopGrafiek.Tekenen();
                            }
                            else if (GrafiekTabControl.Equals(VerloopTab))
                            {
                                VerloopGrafiek.Tekenen();
                            }
                            else if (GrafiekTabControl.Equals(WatervraagTab))
                            {
                                WatervraagGrafiek.Tekenen();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of VoorzieningGroepSelecteren for VoorzieningResultaatTabel: it clears the
        /// group selection and stores the Voorziening index. Unlike the group handler, it binds the
        /// surface tables to the chosen Voorziening's Oppervlakken. The description comes from
        /// Resultaten entry 2, from a fixed label when that entry is blank, or from the first
        /// active input Voorziening when the row has no Resultaten.
        /// </summary>
        private void VoorzieningSelecteren(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            // Guards against the -1 raised when VoorzieningGroepSelecteren clears this table,
            // which would otherwise undo the group selection.
            if (!VoorzieningResultaatTabel.SelectedIndex.Equals(-1))
            {
                VoorzieningGroepIndex = -1;
                VoorzieningGroepResultaatTabel.SelectedIndex = -1;
                VoorzieningGroepMaximaTabel.SelectedIndex = -1;
                ViewModel.Input.ResultaatInstellingen.VoorzieningGroepSelectie = -1;

                if (LoopControl.SelectedItem != null)
                {
                    if (!LoopControl.SelectedItem.Equals(MaximaTab))
                    {
                        VoorzieningMaximaTabel.SelectedIndex = VoorzieningResultaatTabel.SelectedIndex;
                    }
                }

                if (VoorzieningResultaatTabel.SelectedItem is VoorzieningResultaat Voorziening)
                {
                    // As in the group handler, the stored index is the item's position in the
                    // Voorzieningen list of the current result set, found by the row item itself.
                    VoorzieningIndex = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.IndexOf(Voorziening);
                    ViewModel.Input.ResultaatInstellingen.VoorzieningSelectie = VoorzieningIndex;

                    if (Voorziening.Resultaten != null)
                    {
                        if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Resultaten.Count > 0)
                        {
                            if (!string.IsNullOrWhiteSpace(ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Resultaten[2].String))
                            {
                                ViewModel.Static.Instellingen.SelectieOmschrijving = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Resultaten[2].String;
                            }
                            else
                            {
                                ViewModel.Static.Instellingen.SelectieOmschrijving = "voorziening";
                            }
                        }
                    }
                    else
                    {
                        // When the row has no Resultaten, the first active entry in
                        // ViewModel.Input.Voorzieningen supplies the description. The loop stops
                        // at that entry, and if none is active the old description stays.
                        foreach (var Voorzieningtje in ViewModel.Input.Voorzieningen)
                        {
                            if (Voorzieningtje.Actief)
                            {
                                ViewModel.Static.Instellingen.SelectieOmschrijving = Voorzieningtje.Omschrijving;
                                break;
                            }
                        }
                    }

                    // Both bindings watch Oppervlakken.Count through a path with the current
                    // indices fixed in it, for example
                    // ResultatenCollectie[0].Voorzieningen[3].Oppervlakken.Count. A new selection
                    // therefore needs new bindings. The empty notice gets
                    // IntVisibilityInverseConverter and the table gets IntVisibilityConverter on
                    // the same count.
                    Binding OppervlakkenLabelBinding = new Binding() { Source = ViewModel.Input, Path = new System.Windows.PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].Oppervlakken.Count"), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new IntVisibilityInverseConverter() };
                    Binding OppervlakkenTabelBinding = new Binding() { Source = ViewModel.Input, Path = new System.Windows.PropertyPath("ResultatenCollectie[" + ResultaatNummer + "].Voorzieningen[" + VoorzieningIndex + "].Oppervlakken.Count"), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new IntVisibilityConverter() };

                    OppervlakkenLeeg.SetBinding(System.Windows.UIElement.VisibilityProperty, OppervlakkenLabelBinding);
                    OppervlakkenResultaatTabel.SetBinding(System.Windows.UIElement.VisibilityProperty, OppervlakkenTabelBinding);
                    // ItemsSource is the Oppervlakken collection of the chosen Voorziening, taken
                    // at the indices that were just stored.
                    OppervlakkenResultaatTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Oppervlakken;

                    if (!NeerslagReeks)
                    {
                        // The same two Binding objects are applied again to the maxima pair. WPF
                        // lets one Binding serve several targets.
                        OppervlakkenMaximaLeeg.SetBinding(System.Windows.UIElement.VisibilityProperty, OppervlakkenLabelBinding);
                        OppervlakkenMaximaTabel.SetBinding(System.Windows.UIElement.VisibilityProperty, OppervlakkenTabelBinding);
                        OppervlakkenMaximaTabel.ItemsSource = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen[VoorzieningIndex].Oppervlakken;
                    }

                    if (MainWindow.Menu.SelectedItem.Equals(MainWindow.Waterbalans))
                    {
                        OppervlakkenGrafiek.UpToDate = false;

                        CumulatiefVerloopGrafiek.UpToDate[0] = false;
                        CumulatiefVerloopGrafiek.UpToDate[1] = false;
                        VerloopGrafiek.UpToDate = false;
                        WatervraagGrafiek.UpToDate = false;

                        if (GrafiekenControl.SelectedItem is TabItem GrafiekTabControl)
                        {
                            if (GrafiekTabControl.Equals(OppervlakTab))
                            {
                                OppervlakkenGrafiek.Tekenen();
                            }
                            else if (GrafiekTabControl.Equals(CumulatiefVerloopTab))
                            {
                                CumulatiefVerloopGrafiek.Tekenen();
                            }
                            else if (GrafiekTabControl.Equals(VerloopTab))
                            {
                                VerloopGrafiek.Tekenen();
                            }
                            else if (GrafiekTabControl.Equals(WatervraagTab))
                            {
                                WatervraagGrafiek.Tekenen();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears any selection in the DataGrid that raised the event, so that grid keeps no
        /// selected row. Setting SelectedItem to null raises the event again, and the null test
        /// ends that second pass.
        /// </summary>
        private void SelectieOngedaanMaken(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            if ((sender as System.Windows.Controls.DataGrid).SelectedItem != null)
            {
                (sender as System.Windows.Controls.DataGrid).SelectedItem = null;
            }
        }

        /// <summary>
        /// While MaximaTab is shown, a pick in the group maxima table is copied into
        /// VoorzieningGroepResultaatTabel, which then runs VoorzieningGroepSelecteren. On other
        /// tabs the copy runs the other way, inside that handler.
        /// </summary>
        private void VoorzieningGroepMaximaSelecteren(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            if (LoopControl.SelectedItem != null)
            {
                if (LoopControl.SelectedItem.Equals(MaximaTab))
                {
                    VoorzieningGroepResultaatTabel.SelectedIndex = VoorzieningGroepMaximaTabel.SelectedIndex;
                }
            }
        }

        /// <summary>
        /// Same rule as VoorzieningGroepMaximaSelecteren, here for the Voorziening tables, so
        /// VoorzieningSelecteren does the rest of the work.
        /// </summary>
        private void VoorzieningMaximaSelecteren(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            if (LoopControl.SelectedItem != null)
            {
                if (LoopControl.SelectedItem.Equals(MaximaTab))
                {
                    VoorzieningResultaatTabel.SelectedIndex = VoorzieningMaximaTabel.SelectedIndex;
                }
            }
        }

        /// <summary>
        /// Rebinds the value columns of the six result and maxima tables to the time step in
        /// ResultaatInstellingen.Tijdstip. A column's position doubles as the index into Resultaten
        /// or Maxima. Example: with Tijdstip 12, column 5 of VoorzieningResultaatTabel binds to
        /// TijdVerloop[12].Resultaten[5].Double, shown with two decimals. Every column must be a
        /// DataGridTextColumn or the foreach cast throws.
        /// </summary>
        private void TabellenUpdaten()
        {
            foreach (DataGridTextColumn GridColumn in OppervlakkenResultaatTabel.Columns)
            {
                // The surface table's first two columns keep their existing binding; from index 2
                // on, the column index picks the Resultaten entry.
                if (OppervlakkenResultaatTabel.Columns.IndexOf(GridColumn) > 1)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Resultaten[" + OppervlakkenResultaatTabel.Columns.IndexOf(GridColumn) + "].Double") { StringFormat = @"{0:f2}" };
                }
            }

            foreach (DataGridTextColumn GridColumn in VoorzieningResultaatTabel.Columns)
            {
                // The Voorziening and group tables leave columns 0 to 3 unchanged and rebind only
                // from index 4 on.
                if (VoorzieningResultaatTabel.Columns.IndexOf(GridColumn) > 3)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Resultaten[" + VoorzieningResultaatTabel.Columns.IndexOf(GridColumn) + "].Double") { StringFormat = @"{0:f2}" };
                }
            }

            foreach (DataGridTextColumn GridColumn in VoorzieningGroepResultaatTabel.Columns)
            {
                if (VoorzieningGroepResultaatTabel.Columns.IndexOf(GridColumn) > 3)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Resultaten[" + VoorzieningGroepResultaatTabel.Columns.IndexOf(GridColumn) + "].Double") { StringFormat = @"{0:f2}" };
                }
            }

            foreach (DataGridTextColumn GridColumn in OppervlakkenMaximaTabel.Columns)
            {
                // In the surface maxima table, column 0 shows the Int of Maxima entry 0 and column
                // 1 the String of entry 1. From column 2 on the Double of the matching entry is
                // shown with two decimals.
                if (OppervlakkenMaximaTabel.Columns.IndexOf(GridColumn).Equals(0))
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[0].Int");
                }
                else if (OppervlakkenMaximaTabel.Columns.IndexOf(GridColumn).Equals(1))
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[1].String");
                }
                else if (OppervlakkenMaximaTabel.Columns.IndexOf(GridColumn) > 1)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[" + OppervlakkenMaximaTabel.Columns.IndexOf(GridColumn) + "].Double") { StringFormat = @"{0:f2}" };
                }
            }

            foreach (DataGridTextColumn GridColumn in VoorzieningMaximaTabel.Columns)
            {
                if (VoorzieningMaximaTabel.Columns.IndexOf(GridColumn).Equals(0))
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[0].Int");
                }
                else if (VoorzieningMaximaTabel.Columns.IndexOf(GridColumn) <= 3)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[" + VoorzieningMaximaTabel.Columns.IndexOf(GridColumn) + "].String");
                }
                else if (VoorzieningMaximaTabel.Columns.IndexOf(GridColumn) > 3)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[" + VoorzieningMaximaTabel.Columns.IndexOf(GridColumn) + "].Double") { StringFormat = @"{0:f2}" };
                }
            }

            foreach (DataGridTextColumn GridColumn in VoorzieningGroepMaximaTabel.Columns)
            {
                if (VoorzieningGroepMaximaTabel.Columns.IndexOf(GridColumn).Equals(0))
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[0].Int");
                }
                else if (VoorzieningGroepMaximaTabel.Columns.IndexOf(GridColumn) <= 3)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[" + VoorzieningGroepMaximaTabel.Columns.IndexOf(GridColumn) + "].String");
                }
                else if (VoorzieningGroepMaximaTabel.Columns.IndexOf(GridColumn) > 3)
                {
                    GridColumn.Binding = new Binding("TijdVerloop[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Maxima[" + VoorzieningGroepMaximaTabel.Columns.IndexOf(GridColumn) + "].Double") { StringFormat = @"{0:f2}" };
                }
            }
        }

        /// <summary>
        /// Reacts to a time-step change, but only when ViewModel and an active simulation exist and
        /// NeerslagReeks is false. It clamps Tijdstip and rebinds the tables. If the main window is
        /// active and the simulation has results, it also marks the time-dependent chart parts
        /// stale, refreshes the chart on the visible tab, and redraws the animated schematic or
        /// cross sections.
        /// </summary>
        private void TijdstipAanpassen(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                if (ViewModel.Static.Instellingen.ActieveSimulatie != null)
                {
                    if (!NeerslagReeks)
                    {
                        // -1 and any value past the slider's end both jump to the last step.
                        // Example: Maximum 364 and Tijdstip -1 give 364. Negative values other
                        // than -1 are not caught here.
                        if (ViewModel.Input.ResultaatInstellingen.Tijdstip.Equals(-1) || ViewModel.Input.ResultaatInstellingen.Tijdstip > (int)TijdstipSlider.Maximum)
                        {
                            ViewModel.Input.ResultaatInstellingen.Tijdstip = (int)TijdstipSlider.Maximum;
                        }

                        // Runs even when the window is inactive, so the tables follow the time
                        // step while chart redraws wait.
                        TabellenUpdaten();

                        if (MainWindow.Window.IsActive && ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten)
                        {
                            // Charts with a MaskerUpToDate flag lose only that flag. The others
                            // lose UpToDate and are redrawn in full when next updated.
                            SysteemGrafiek.MaskerUpToDate[0] = false;
                            SysteemGrafiek.MaskerUpToDate[1] = false;
                            GebiedenGrafiek.MaskerUpToDate[0] = false;
                            GebiedenGrafiek.MaskerUpToDate[1] = false;
                            OppervlakkenGrafiek.UpToDate = false;
                            VoorzieningenGrafiek.UpToDate = false;
                            VoorzieningGroepenGrafiek.UpToDate = false;
                            VoorzieningenSubGrafiek.UpToDate = false;

                            CumulatiefVerloopGrafiek.MaskerUpToDate[0] = false;
                            CumulatiefVerloopGrafiek.MaskerUpToDate[1] = false;
                            VerloopGrafiek.MaskerUpToDate = false;

                            WaterstandGrafiek.MaskerUpToDate = false;
                            WatervraagGrafiek.UpToDate = false;

                            if (GrafiekenControl.SelectedItem is TabItem GrafiekTabControl)
                            {
                                if (GrafiekTabControl.Equals(OverzichtTab))
                                {
                                    SysteemGrafiek.Updaten();
                                }

                                if (GrafiekTabControl.Equals(GebiedenTab))
                                {
                                    GebiedenGrafiek.Updaten();
                                }
                                else if (GrafiekTabControl.Equals(OppervlakTab))
                                {
                                    OppervlakkenGrafiek.Updaten();
                                }
                                else if (GrafiekTabControl.Equals(VoorzieningGroepTab))
                                {
                                    // Same ResultaatControl rule as in GrafiekenUpdaten, but here
                                    // Updaten runs at once instead of being queued.
                                    if (ResultaatControl.SelectedIndex.Equals(0))
                                    {
                                        VoorzieningGroepenGrafiek.Updaten();
                                    }
                                    else
                                    {
                                        VoorzieningenSubGrafiek.Updaten();
                                    }
                                }
                                else if (GrafiekTabControl.Equals(VoorzieningTab))
                                {
                                    VoorzieningenGrafiek.Updaten();
                                }
                                else if (GrafiekTabControl.Equals(CumulatiefVerloopTab))
                                {
                                    CumulatiefVerloopGrafiek.Updaten();
                                }
                                else if (GrafiekTabControl.Equals(VerloopTab))
                                {
                                    VerloopGrafiek.Updaten();
                                }
                                else if (GrafiekTabControl.Equals(WaterstandTab))
                                {
                                    WaterstandGrafiek.Updaten();
                                }
                                else if (GrafiekTabControl.Equals(WatervraagTab))
                                {
                                    WatervraagGrafiek.Updaten();
                                }

                            }
                            // The cast throws if the selected item is not a TabItem. A null
                            // selection passes through and skips both drawings.
                            TabItem LoopTabControl = (TabItem)LoopControl.SelectedItem;
                            if (LoopTabControl != null)
                            {
                                if (ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringAnimatie)
                                {
                                    // The schematic is drawn first and its fill after it, for the
                                    // new time step, only when SchematiseringAnimatie is on and
                                    // the schematic tab is shown.
                                    if (LoopTabControl.Equals(SchematiseringTab))
                                    {
                                        SchematiseringTekenen(SchematiseringCanvas, new EventArgs());
                                        SchematiseringVullingTekenen(SchematiseringCanvas);
                                    }
                                }

                                if (ViewModel.Static.Instellingen.ActieveRekentool.DoorsnedenAnimatie)
                                {
                                    // For the cross sections only the fill is redrawn, and only
                                    // when DoorsnedenAnimatie is on and that tab is shown.
                                    if (LoopTabControl.Equals(DoorsnedenTab))
                                    {
                                        DoorsnedenVullingTekenen();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the time step by 5 per wheel event: a positive Delta moves forward, and zero or a
        /// negative Delta moves back. The result is kept within the slider's Minimum and Maximum.
        /// Example: Tijdstip 362 with Maximum 364 and wheel up gives 367, which is cut to 364. The
        /// value is written to ResultaatInstellingen.Tijdstip, not to the slider.
        /// </summary>
        private void TijdstipScroll(object sender, MouseWheelEventArgs e)
        {
            var Tijdstip = ViewModel.Input.ResultaatInstellingen.Tijdstip;

            if (e.Delta > 0)
            {
                Tijdstip += 5;

                if (Tijdstip > TijdstipSlider.Maximum)
                {
                    Tijdstip = (int)TijdstipSlider.Maximum;
                }
            }
            else
            {
                Tijdstip -= 5;

                if (Tijdstip< TijdstipSlider.Minimum)
                {
                    Tijdstip = (int)TijdstipSlider.Minimum;
                }
            }

            ViewModel.Input.ResultaatInstellingen.Tijdstip = Tijdstip;
        }
    }
}
