/*
 * Shows the overflow events and the water-on-street events of one provision group or one
 * provision, chosen by index, as sortable tables and charts. The constructor stores the two
 * indices, with -1 meaning unused, and the Loaded handler takes the ViewModel from DataContext,
 * sets the title, sorts both lists and draws the chart once the dispatcher is idle. Sort modes
 * live in shared ViewModel settings, so each change re-sorts the result collections, then re-binds
 * and redraws every window in MainWindow.Window.GebeurtenissenWindows and saves the mode in the
 * application settings. The table tab control and the chart tab control keep each other on the
 * matching tab, and closing the window removes it from that shared list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class Gebeurtenissen : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Index into ViewModel.Input.VoorzieningGroepen, or -1 when the window shows a single
        /// provision. The title uses this index before VoorzieningIndex, and so does the choice of
        /// which result list gets sorted. The setter raises PropertyChanged on every assignment,
        /// even when the value does not change.
        /// </summary>
        public int VoorzieningGroepIndex
        {
            get { return _voorzieningGroepIndex; }
            set
            {
                _voorzieningGroepIndex = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("VoorzieningGroepIndex"));
                }
            }
        }

        /// <summary>
        /// Index into the provisions of the input and of ResultatenCollectie[0], or -1 when the
        /// window shows a group. When both indices are set, the title prefers the group, while the
        /// shown table prefers this provision.
        /// </summary>
        public int VoorzieningIndex
        {
            get { return _voorzieningIndex; }
            set
            {
                _voorzieningIndex = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("VoorzieningIndex"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Null until GebeurtenissenLoaded copies it from DataContext. Handlers that can fire
        /// before loading check it and do nothing while it is null.
        /// </summary>
        private ViewModel ViewModel = null;
        /// <summary>
        /// The result set whose provisions are re-sorted. Nothing in this class assigns it, so it
        /// stays 0, the same set whose lists are shown.
        /// </summary>
        private int ResultaatNummer = 0;
        private int _voorzieningGroepIndex = -1;
        private int _voorzieningIndex = -1;

        /// <summary>
        /// Both indices are stored after InitializeComponent and before the window loads, because
        /// the Loaded handler reads them for the title and for the lists. Pass -1 for the one that
        /// is not used.
        /// </summary>
        public Gebeurtenissen(int VoorzieningGroepIndex, int VoorzieningIndex)
        {
            InitializeComponent();
            this.VoorzieningGroepIndex = VoorzieningGroepIndex;
            this.VoorzieningIndex = VoorzieningIndex;
        }

        private void GebeurtenissenLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be a ViewModel, or this cast throws. From this point on, the
            // selection handlers no longer skip their work.
            ViewModel = (ViewModel)DataContext;

            // Titel instellen
            if (!VoorzieningGroepIndex.Equals(-1))
            {
                // A group index wins over a provision index. If both are -1, the title stays as
                // set in the markup.
                Title = "neerslagreeks gebeurtenissen - " + ViewModel.Input.VoorzieningGroepen[VoorzieningGroepIndex].Omschrijving;
            }
            else if (!VoorzieningIndex.Equals(-1))
            {
                Title = "neerslagreeks gebeurtenissen - " + ViewModel.Input.Voorzieningen[VoorzieningIndex].Omschrijving;
            }

            // Flyout breedte binding
            Binding Bindingsbreedte = new Binding { Source = this, Path = new PropertyPath("Width"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
            // A TwoWay binding from each large flyout's Width to the window's Width, so the
            // flyouts span the window and follow it when it is resized.
            BindingOperations.SetBinding(GebeurtenissenGrootFlyout, WidthProperty, Bindingsbreedte);
            BindingOperations.SetBinding(WaterOpStraatGrootFlyout, WidthProperty, Bindingsbreedte);

            // Gebeurtenissen sortering
            GebeurtenissenSortering(this);

            // Water op straat gebeurtenissen sortering
            WaterOpStraatGebeurtenissenSortering(this);

            // Tekening vernieuwen
            Dispatcher.BeginInvoke((Action)(() =>
            {
                // Queued at ContextIdle, so it runs after the sort calls above and after layout.
                // The charts then draw at their final size with the freshly bound lists. The large
                // chart is redrawn only when its flyout is open.
                GebeurtenissenGrafiek.Tekenen();

                // Grote grafiek tekenen
                if (GebeurtenissenGrootFlyout.IsOpen)
                {
                    var Grafiek = (((Grid)GebeurtenissenGrootFlyout.Content).Children[0] as GebeurtenissenGrafiek);
                    Grafiek.Tekenen();
                }
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Handles a change of the table tab. It records the selected index in
        /// ResultaatInstellingen.ResultaatTab, tints the group box of the active list by the
        /// current sort mode, and then selects the matching chart tab. The ViewModel check skips
        /// selection changes that fire before the window has loaded.
        /// </summary>
        private void LoopControlSelectie(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                var ActieveTab = (TabItem)LoopControl.SelectedItem;
                ViewModel.Input.ResultaatInstellingen.ResultaatTab = LoopControl.SelectedIndex;

                if (ActieveTab != null)
                {
                    if (ActieveTab.Equals(OverloopGebeurtenissenTab))
                    {
                        // Each of the five overflow sort modes gets its own background and border
                        // colour, so the active mode shows on the table. Mode 3 also sets the
                        // header foreground. A mode outside 0 to 4 leaves the colours unchanged.
                        switch (ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering)
                        {
                            case 0:
                                GebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                break;
                            case 1:
                                GebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#C96009");
                                GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#C96009");
                                break;
                            case 2:
                                GebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092");
                                GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#376092");
                                break;
                            case 3:
                                GroupBoxHelper.SetHeaderForeground(GebeurtenissenGroepBox, (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF"));
                                GebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                break;
                            case 4:
                                GebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5");
                                GebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5");
                                break;
                        }

                        // Deferred to ApplicationIdle, so the chart tab is switched only after the
                        // current selection change has finished. GrafiekenUpdaten then selects
                        // this same table tab, which is already selected, so the two handlers do
                        // not keep switching each other.
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            GrafiekenControl.SelectedItem = GebeurtenissenTab;
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                    else if (ActieveTab.Equals(WaterOpStraatGebeurtenissenTab))
                    {
                        // The water-on-street list has only two sort modes, so only 0 and 1 get a
                        // colour. Mode 1 also sets the header foreground.
                        switch (ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering)
                        {
                            case 0:
                                WaterOpStraatGebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                WaterOpStraatGebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD");
                                break;
                            case 1:
                                GroupBoxHelper.SetHeaderForeground(WaterOpStraatGebeurtenissenGroepBox, (SolidColorBrush)new BrushConverter().ConvertFrom("#FFFFFF"));
                                WaterOpStraatGebeurtenissenGroepBox.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                WaterOpStraatGebeurtenissenGroepBox.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#92D050");
                                break;
                        }

                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            GrafiekenControl.SelectedItem = WaterOpStraatTab;
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of LoopControlSelectie for the chart tabs. It stores GrafiekTab, then at
        /// ContextIdle selects the matching table tab and calls Updaten on the chart that has just
        /// become visible.
        /// </summary>
        private void GrafiekenUpdaten(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Input.ResultaatInstellingen.GrafiekTab = GrafiekenControl.SelectedIndex;

                var ActieveTab = GrafiekenControl.SelectedItem as TabItem;
                if (ActieveTab != null)
                {
                    if (ActieveTab.Equals(GebeurtenissenTab))
                    {
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            LoopControl.SelectedItem = OverloopGebeurtenissenTab;
                            GebeurtenissenGrafiek.Updaten();
                        }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                    }
                    else if (ActieveTab.Equals(WaterOpStraatTab))
                    {
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            LoopControl.SelectedItem = WaterOpStraatGebeurtenissenTab;
                            WaterOpStraatGrafiek.Updaten();
                        }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                    }
                }
            }
        }

        /// <summary>
        /// Row handler for the detailed overflow table. It opens a detail window for the table's
        /// selected event, using the series from ReeksParameters[2]. The detail window is owned by
        /// the main window, not by this one, and shares this window's DataContext. Show returns at
        /// once, so both windows stay usable.
        /// </summary>
        private void SelecteerGebeurtenis(object sender, EventArgs e)
        {
            var TabelRij = (DataGridRow)sender;
            var RijNummer = TabelRij.GetIndex();
            var Reeks = ViewModel.Input.ReeksParameters[2].Reeks;
            var Evenement = OverloopGebeurtenissenTabel.SelectedItem as Gebeurtenis;

            var Info = new NeerslagReeksGebeurtenis(Reeks, Evenement)
            {
                Owner = MainWindow.Window,
                DataContext = DataContext
            };
            Info.Show();
        }

        /// <summary>
        /// Same as SelecteerGebeurtenis, but it reads the selection from the simple overflow table.
        /// </summary>
        private void SelecteerGebeurtenisSimpel(object sender, EventArgs e)
        {
            var TabelRij = (DataGridRow)sender;
            var RijNummer = TabelRij.GetIndex();
            var Reeks = ViewModel.Input.ReeksParameters[2].Reeks;
            var Evenement = OverloopGebeurtenissenTabelSimpel.SelectedItem as Gebeurtenis;

            var Info = new NeerslagReeksGebeurtenis(Reeks, Evenement)
            {
                Owner = MainWindow.Window,
                DataContext = DataContext
            };
            Info.Show();
        }

        /// <summary>
        /// The mouse wheel over the chart changes ReeksVolume in the shared settings, so every
        /// chart that reads that value is affected. Wheel up (positive Delta) lowers it and wheel
        /// down raises it, with 150 as the upper limit.
        /// </summary>
        private void GebeurtenissenGrafiekZoom(object sender, MouseWheelEventArgs e)
        {
            int Maximum = 150;
            ViewModel.Static.GrafiekInstellingen.ReeksVolume = BerekenNieuwMaximum(ViewModel.Static.GrafiekInstellingen.ReeksVolume, e.Delta, Maximum);
        }

        /// <summary>
        /// Steps Waarde by a factor of 1.1, rounding half away from zero. It forces a change of at
        /// least 1, so small values cannot get stuck, and keeps the result between 1 and Maximum. A
        /// Delta of zero counts as wheel down.
        /// </summary>
        private int BerekenNieuwMaximum(int Waarde, int Delta, int Maximum)
        {
            int Resultaat;

            if (Delta > 0)
            {
                // Worked examples: 10 / 1.1 = 9.09 gives 9. 5 / 1.1 = 4.55 rounds back to 5, which
                // equals the input, so the result becomes 4. 1 / 1.1 rounds to 1, is forced to 0,
                // and the lower bound lifts it back to 1.
                Resultaat = (int)Math.Round(Waarde / 1.1, 0, MidpointRounding.AwayFromZero);
                if (Resultaat.Equals(Waarde)) { Resultaat = Waarde - 1; }
                if (Resultaat < 1) { Resultaat = 1; }
            }
            else
            {
                // Worked examples: 10 * 1.1 gives 11. 5 * 1.1 = 5.5 rounds away from zero to 6. 3
                // * 1.1 = 3.3 rounds back to 3, so the result becomes 4. 140 * 1.1 = 154 is capped
                // at Maximum, which is 150.
                Resultaat = (int)Math.Round(Waarde * 1.1, 0, MidpointRounding.AwayFromZero);
                if (Resultaat.Equals(Waarde)) { Resultaat = Waarde + 1; }
                if (Resultaat > Maximum) { Resultaat = Maximum; }
            }

            return Resultaat;
        }

        // Mogelijkheid tot pijltjestoetsen gebruiken
        private void ResultaatHotkeys(object sender, KeyEventArgs e)
        {
            // Keys act on the active chart tab. Up and Down step the sort mode of that tab's list
            // by +1 or -1 with wrap-around. Left opens the large flyout for that chart and draws
            // it. Handled keys are marked, so the focused control does not also act on them; every
            // other key passes through.
            var ActieveTab = GrafiekenControl.SelectedItem as TabItem;
            if (ActieveTab != null)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        if (ActieveTab.Equals(GebeurtenissenTab))
                        {
                            GebeurtenissenSorteren(1, false);
                            e.Handled = true;
                        }
                        else if (ActieveTab.Equals(WaterOpStraatTab))
                        {
                            WaterOpStraatGebeurtenissenSorteren(1, false);
                            e.Handled = true;
                        }
                        break;
                    case Key.Down:
                        if (ActieveTab.Equals(GebeurtenissenTab))
                        {
                            GebeurtenissenSorteren(-1, false);
                            e.Handled = true;
                        }
                        else if (ActieveTab.Equals(WaterOpStraatTab))
                        {
                            WaterOpStraatGebeurtenissenSorteren(-1, false);
                            e.Handled = true;
                        }
                        break;
                    case Key.Left:
                        if (ActieveTab.Equals(GebeurtenissenTab))
                        {
                            GebeurtenissenGrootFlyout.IsOpen = true;
                            // The flyout's content is a Grid whose first child is the large chart,
                            // and it is drawn explicitly right after the flyout opens.
                            var FlyOutGrafiek = ((Grid)GebeurtenissenGrootFlyout.Content).Children[0] as GebeurtenissenGrafiek;
                            FlyOutGrafiek.Tekenen();
                            e.Handled = true;
                        }
                        else if (ActieveTab.Equals(WaterOpStraatTab))
                        {
                            WaterOpStraatGrootFlyout.IsOpen = true;
                            var FlyOutGrafiek = ((Grid)WaterOpStraatGrootFlyout.Content).Children[0] as WaterOpStraatGrafiek;
                            FlyOutGrafiek.Tekenen();
                            e.Handled = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The Right arrow closes whichever flyout raised the key event. It is the counterpart of
        /// Left in ResultaatHotkeys.
        /// </summary>
        private void ZoomFlyOutDicht(object sender, KeyEventArgs e)
        {
            var ActieveFlyOut = sender as Flyout;
            if (e.Key.Equals(Key.Right))
            {
                ActieveFlyOut.IsOpen = false;
                e.Handled = true;
            }
        }

        // Sorteren van gebeurtenissen
        public void SorterenOverlast(object sender, EventArgs e)
        {
            // The button handlers set a sort mode directly. For water on street, mode 1 orders by
            // N_lst and then N_wos, both descending, and mode 0 orders by N_frq ascending.
            WaterOpStraatGebeurtenissenSorteren(1, true);
        }

        public void SorterenDatum(object sender, EventArgs e)
        {
            WaterOpStraatGebeurtenissenSorteren(0, true);
        }

        public void SorterenVullingVooraf(object sender, EventArgs e)
        {
            // For overflow events, modes 4, 3, 2 and 1 order by Vul_ref, O_vul, N_ref_vol and
            // O_vol, each descending with O_frq ascending to break ties. Mode 0 orders by O_frq
            // ascending. Mode 3 also limits the table to events whose O_wos is above 0.
            GebeurtenissenSorteren(4, true);
        }

        public void SorterenVulling(object sender, EventArgs e)
        {
            GebeurtenissenSorteren(3, true);
        }

        public void SorterenNeerslag(object sender, EventArgs e)
        {
            GebeurtenissenSorteren(2, true);
        }

        public void SorterenOverloop(object sender, EventArgs e)
        {
            GebeurtenissenSorteren(1, true);
        }

        public void SorterenTijd(object sender, EventArgs e)
        {
            GebeurtenissenSorteren(0, true);
        }

        /// <summary>
        /// With Direct, the mode is set to Stap. Otherwise Stap is added and the result wraps
        /// within 0 to 4, so 4 + 1 gives 0 and 0 - 1 gives 4. The mode is shared, so every open
        /// events window is re-sorted and re-bound and its overflow chart is marked stale. A
        /// window's chart is redrawn at once only when its overflow chart tab is active.
        /// </summary>
        private void GebeurtenissenSorteren(int Stap, bool Direct)
        {
            if (Direct)
            {
                ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering = Stap;
            }
            else
            {
                ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering = ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering + Stap;

                if (ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering < 0)
                {
                    ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering = 4;
                }
                if (ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering > 4)
                {
                    ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering = 0;
                }
            }

            // Walks the main window's list of events windows, which includes this one. Sluiten
            // removes each window from the list as it closes, so this loop never touches the
            // controls of a closed window.
            foreach (Gebeurtenissen GebeurtenissenWindow in MainWindow.Window.GebeurtenissenWindows)
            {
                GebeurtenissenSortering(GebeurtenissenWindow);

                GebeurtenissenWindow.GebeurtenissenGrafiek.UpToDate = false;
                var ActieveTab = GebeurtenissenWindow.GrafiekenControl.SelectedItem as TabItem;
                if (ActieveTab != null)
                {
                    if (ActieveTab.Equals(GebeurtenissenWindow.GebeurtenissenTab))
                    {
                        GebeurtenissenWindow.GebeurtenissenGrafiek.Tekenen();

                        // Grote grafiek tekenen
                        if (GebeurtenissenWindow.GebeurtenissenGrootFlyout.IsOpen)
                        {
                            var Grafiek = (((Grid)GebeurtenissenWindow.GebeurtenissenGrootFlyout.Content).Children[0] as GebeurtenissenGrafiek);
                            Grafiek.Tekenen();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-sorts the overflow events and re-binds the tables of the given window, always using
        /// this window's ViewModel. Sorting replaces each provision's collection with a new one, so
        /// the tables and the Count bindings are attached again every time. It ends by writing the
        /// mode to the application settings and saving them.
        /// </summary>
        private void GebeurtenissenSortering(Gebeurtenissen GebeurtenissenWindow)
        {
            // Window locatie
            var VoorzieningGroepID = GebeurtenissenWindow.VoorzieningGroepIndex;
            var VoorzieningID = GebeurtenissenWindow.VoorzieningIndex;

            // The window decides which list is sorted. If it shows a group and the result set has
            // groups, all groups are sorted. Otherwise, if it shows a provision and there are
            // provisions, all provisions are sorted. Otherwise this empty collection leaves
            // nothing to sort. Every entry in the chosen list is sorted, not only the one this
            // window shows.
            var Voorzieningen = new System.Collections.ObjectModel.ObservableCollection<VoorzieningResultaat>();

            // Lijst met resultaten ophalen
            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen.Count > 0 && !VoorzieningGroepID.Equals(-1))
            {
                Voorzieningen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen;
            }
            else if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0 && !VoorzieningID.Equals(-1))
            {
                Voorzieningen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
            }

            // Alle overlast gebeurtenissen sorteren
            foreach (VoorzieningResultaat Voorziening in Voorzieningen)
            {
                switch (ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering)
                {
                    case 0:
                        Voorziening.OverloopGebeurtenissen = new System.Collections.ObjectModel.ObservableCollection<Gebeurtenis>(Voorziening.OverloopGebeurtenissen.OrderBy(Parameter => Parameter.O_frq).ThenBy(Parameter => Parameter.O_frq));
                        break;
                    case 1:
                        Voorziening.OverloopGebeurtenissen = new System.Collections.ObjectModel.ObservableCollection<Gebeurtenis>(Voorziening.OverloopGebeurtenissen.OrderByDescending(Parameter => Parameter.O_vol).ThenBy(Parameter => Parameter.O_frq));
                        break;
                    case 2:
                        Voorziening.OverloopGebeurtenissen = new System.Collections.ObjectModel.ObservableCollection<Gebeurtenis>(Voorziening.OverloopGebeurtenissen.OrderByDescending(Parameter => Parameter.N_ref_vol).ThenBy(Parameter => Parameter.O_frq));
                        break;
                    case 3:
                        Voorziening.OverloopGebeurtenissen = new System.Collections.ObjectModel.ObservableCollection<Gebeurtenis>(Voorziening.OverloopGebeurtenissen.OrderByDescending(Parameter => Parameter.O_vul).ThenBy(Parameter => Parameter.O_frq));
                        break;
                    case 4:
                        Voorziening.OverloopGebeurtenissen = new System.Collections.ObjectModel.ObservableCollection<Gebeurtenis>(Voorziening.OverloopGebeurtenissen.OrderByDescending(Parameter => Parameter.Vul_ref).ThenBy(Parameter => Parameter.O_frq));
                        break;
                }

                foreach (var Gebeurtenis in Voorziening.OverloopGebeurtenissen)
                {
                    // O_num becomes the event's 1-based position after sorting. For example, in
                    // mode 1 the event with the largest O_vol gets 1.
                    Gebeurtenis.O_num = Voorziening.OverloopGebeurtenissen.IndexOf(Gebeurtenis) + 1;
                }
            }

            ObservableCollection<Gebeurtenis> Evenementen = null;
            // Both lists are shown from ResultatenCollectie[0]. When that set has no provisions,
            // the window shows only its empty placeholder and the tables get no source.
            if (ViewModel.Input.ResultatenCollectie[0].Voorzieningen.Count > 0) // Bij analyse
            {
                // If neither index is set, the else branch below shows the empty state. If both
                // are set, the provision wins.
                if (!VoorzieningID.Equals(-1) || !VoorzieningGroepID.Equals(-1))
                {
                    if (ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering.Equals(3))
                    {
                        if (!VoorzieningID.Equals(-1))
                        {
                            // In mode 3 the table gets a filtered copy that holds only events with
                            // O_wos above 0. The provision's own collection keeps all of its
                            // events.
                            Evenementen = new System.Collections.ObjectModel.ObservableCollection<Gebeurtenis>(ViewModel.Input.ResultatenCollectie[0].Voorzieningen[VoorzieningID].OverloopGebeurtenissen.Where(Parameter => Parameter.O_wos > 0));
                        }
                        else
                        {
                            Evenementen = new System.Collections.ObjectModel.ObservableCollection<Gebeurtenis>(ViewModel.Input.ResultatenCollectie[0].VoorzieningGroepen[VoorzieningGroepID].OverloopGebeurtenissen.Where(Parameter => Parameter.O_wos > 0));
                        }
                    }
                    else
                    {
                        if (!VoorzieningID.Equals(-1))
                        {
                            // In the other modes, the table shows the provision's sorted
                            // collection itself, so later changes to that collection reach the
                            // table.
                            Evenementen = ViewModel.Input.ResultatenCollectie[0].Voorzieningen[VoorzieningID].OverloopGebeurtenissen;
                        }
                        else
                        {
                            Evenementen = ViewModel.Input.ResultatenCollectie[0].VoorzieningGroepen[VoorzieningGroepID].OverloopGebeurtenissen;
                        }
                    }

                    // The placeholder and the table control bind to the same Count through the
                    // inverse and the plain IntVisibility converters, so they switch together as
                    // the list empties or fills. Both tables share the same source.
                    var Bindingtellingleeg = new Binding { Source = Evenementen, Path = new PropertyPath("Count"), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new IntVisibilityInverseConverter() };
                    var Bindingtelling = new Binding { Source = Evenementen, Path = new PropertyPath("Count"), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new IntVisibilityConverter() };
                    GebeurtenissenWindow.OverloopGebeurtenissenLeeg.SetBinding(VisibilityProperty, Bindingtellingleeg);
                    GebeurtenissenWindow.OverloopGebeurtenissenControl.SetBinding(VisibilityProperty, Bindingtelling);
                    GebeurtenissenWindow.OverloopGebeurtenissenTabel.ItemsSource = Evenementen;
                    GebeurtenissenWindow.OverloopGebeurtenissenTabelSimpel.ItemsSource = Evenementen;
                }
                else
                {
                    // No index is set, so only the placeholder is shown and both tables are
                    // detached from any source.
                    GebeurtenissenWindow.OverloopGebeurtenissenLeeg.Visibility = Visibility.Visible;
                    GebeurtenissenWindow.OverloopGebeurtenissenControl.Visibility = Visibility.Collapsed;
                    GebeurtenissenWindow.OverloopGebeurtenissenTabel.ItemsSource = null;
                    GebeurtenissenWindow.OverloopGebeurtenissenTabelSimpel.ItemsSource = null;
                }
            }
            else // Bij berekening
            {
                GebeurtenissenWindow.OverloopGebeurtenissenLeeg.Visibility = Visibility.Visible;
                GebeurtenissenWindow.OverloopGebeurtenissenControl.Visibility = Visibility.Collapsed;
                GebeurtenissenWindow.OverloopGebeurtenissenTabel.ItemsSource = null;
                GebeurtenissenWindow.OverloopGebeurtenissenTabelSimpel.ItemsSource = null;
            }

            RalsaTec.Properties.Settings.Default.GebeurtenissenSortering = ViewModel.Static.GrafiekInstellingen.GebeurtenissenSortering;
            RalsaTec.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Uses the same scheme as GebeurtenissenSorteren for the water-on-street list. That list
        /// has only modes 0 and 1, so any step wraps: 1 + 1 gives 0 and 0 - 1 gives 1. Only the
        /// water-on-street chart of each window is marked stale, and it is redrawn at once when
        /// that chart tab is active.
        /// </summary>
        private void WaterOpStraatGebeurtenissenSorteren(int Stap, bool Direct)
        {
            if (Direct)
            {
                ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering = Stap;
            }
            else
            {
                ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering = ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering + Stap;

                if (ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering < 0)
                {
                    ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering = 1;
                }
                if (ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering > 1)
                {
                    ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering = 0;
                }
            }

            foreach (Gebeurtenissen GebeurtenissenWindow in MainWindow.Window.GebeurtenissenWindows)
            {
                WaterOpStraatGebeurtenissenSortering(GebeurtenissenWindow);

                GebeurtenissenWindow.WaterOpStraatGrafiek.UpToDate = false;
                var ActieveTab = GebeurtenissenWindow.GrafiekenControl.SelectedItem as TabItem;
                if (ActieveTab != null)
                {
                    if (ActieveTab.Equals(GebeurtenissenWindow.WaterOpStraatTab))
                    {
                        GebeurtenissenWindow.WaterOpStraatGrafiek.Tekenen();

                        // Grote grafiek tekenen
                        if (GebeurtenissenWindow.WaterOpStraatGrootFlyout.IsOpen)
                        {
                            var Grafiek = (((Grid)GebeurtenissenWindow.WaterOpStraatGrootFlyout.Content).Children[0] as WaterOpStraatGrafiek);
                            Grafiek.Tekenen();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of GebeurtenissenSortering for water-on-street events. It chooses the list
        /// the same way, sorts it, renumbers N_num from 1, re-binds and saves the mode. It has a
        /// single table and no filtered mode.
        /// </summary>
        private void WaterOpStraatGebeurtenissenSortering(Gebeurtenissen GebeurtenissenWindow)
        {
            // Window locatie
            var VoorzieningGroepID = GebeurtenissenWindow.VoorzieningGroepIndex;
            var VoorzieningID = GebeurtenissenWindow.VoorzieningIndex;

            var Voorzieningen = new System.Collections.ObjectModel.ObservableCollection<VoorzieningResultaat>();

            // Lijst met resultaten ophalen
            if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen.Count > 0 && !VoorzieningGroepID.Equals(-1))
            {
                Voorzieningen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].VoorzieningGroepen;
            }
            else if (ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen.Count > 0 && !VoorzieningID.Equals(-1))
            {
                Voorzieningen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
            }

            // Alle water op straat gebeurtenissen sorteren
            foreach (VoorzieningResultaat Voorziening in Voorzieningen)
            {
                switch (ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering)
                {
                    case 0:
                        Voorziening.WaterOpStraatGebeurtenissen = new System.Collections.ObjectModel.ObservableCollection<OpStraatGebeurtenis>(Voorziening.WaterOpStraatGebeurtenissen.OrderBy(Parameter => Parameter.N_frq));
                        break;
                    case 1:
                        Voorziening.WaterOpStraatGebeurtenissen = new System.Collections.ObjectModel.ObservableCollection<OpStraatGebeurtenis>(Voorziening.WaterOpStraatGebeurtenissen.OrderByDescending(Parameter => Parameter.N_lst).ThenByDescending(Parameter => Parameter.N_wos));
                        break;
                }

                foreach (var Gebeurtenis in Voorziening.WaterOpStraatGebeurtenissen)
                {
                    // N_num becomes the event's 1-based position in the new order. For example, in
                    // mode 0 the event with the smallest N_frq gets 1.
                    Gebeurtenis.N_num = Voorziening.WaterOpStraatGebeurtenissen.IndexOf(Gebeurtenis) + 1;
                }
            }

            ObservableCollection<OpStraatGebeurtenis> Evenementen = null;
            // As with overflow events, a list is shown only when ResultatenCollectie[0] has
            // provisions and the window has an index, and a provision index wins over a group
            // index.
            if (ViewModel.Input.ResultatenCollectie[0].Voorzieningen.Count > 0) // Bij analyse
            {
                if (!VoorzieningID.Equals(-1) || !VoorzieningGroepID.Equals(-1))
                {
                    if (!VoorzieningID.Equals(-1))
                    {
                        Evenementen = ViewModel.Input.ResultatenCollectie[0].Voorzieningen[VoorzieningID].WaterOpStraatGebeurtenissen;
                    }
                    else
                    {
                        Evenementen = ViewModel.Input.ResultatenCollectie[0].VoorzieningGroepen[VoorzieningGroepID].WaterOpStraatGebeurtenissen;
                    }

                    var Bindingtellingleeg = new Binding { Source = Evenementen, Path = new PropertyPath("Count"), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new IntVisibilityInverseConverter() };
                    var Bindingtelling = new Binding { Source = Evenementen, Path = new PropertyPath("Count"), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new IntVisibilityConverter() };
                    GebeurtenissenWindow.WaterOpStraatGebeurtenissenLeeg.SetBinding(VisibilityProperty, Bindingtellingleeg);
                    GebeurtenissenWindow.WaterOpStraatGebeurtenissenControl.SetBinding(VisibilityProperty, Bindingtelling);
                    GebeurtenissenWindow.WaterOpStraatGebeurtenissenTabel.ItemsSource = Evenementen;
                }
                else
                {
                    GebeurtenissenWindow.WaterOpStraatGebeurtenissenLeeg.Visibility = Visibility.Visible;
                    GebeurtenissenWindow.WaterOpStraatGebeurtenissenControl.Visibility = Visibility.Collapsed;
                    GebeurtenissenWindow.WaterOpStraatGebeurtenissenTabel.ItemsSource = null;
                }
            }
            else // Bij berekening
            {
                GebeurtenissenWindow.WaterOpStraatGebeurtenissenLeeg.Visibility = Visibility.Visible;
                GebeurtenissenWindow.WaterOpStraatGebeurtenissenControl.Visibility = Visibility.Collapsed;
                GebeurtenissenWindow.WaterOpStraatGebeurtenissenTabel.ItemsSource = null;
            }

            RalsaTec.Properties.Settings.Default.WaterOpStraatGebeurtenissenSortering = ViewModel.Static.GrafiekInstellingen.WaterOpStraatGebeurtenissenSortering;
            RalsaTec.Properties.Settings.Default.Save();
        }

        // Info venster openen
        private void InformatieOpenen(object sender, RoutedEventArgs e)
        {
            // Opens the help page for the active calculation tool. The path is built from the
            // application base directory, the info folder, the tool's Code and reeks/info.html,
            // and the title includes the tool's Naam. The help window is owned by this window.
            var Help = new HTML(
                "waterbalans neerslagreeks informatie (" + ViewModel.Static.Instellingen.ActieveRekentool.Naam + ")",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "info", ViewModel.Static.Instellingen.ActieveRekentool.Code, "reeks", "info.html"))
            {
                Owner = this
            };
            Help.Show();
        }

        // Vensterlijst aanpassen na sluiten
        private void Sluiten(object sender, CancelEventArgs e)
        {
            // Keeps the shared window list limited to open windows, so sort changes made in other
            // windows no longer re-bind or redraw this one.
            MainWindow.Window.GebeurtenissenWindows.Remove(this);
        }
    }
}
