/*
 * Part of the main window that numbers groundwater zones on the floor plan, opens the destination
 * and colour-scheme dialogs, and edits the lists of component variants. GrondwaterIndexeren marks
 * level-0 rectangles as unvisited and then numbers each connected zone not covered by a drainage
 * group, using the recursive FloodFill. The edit, copy, delete and create handlers each find the
 * active DataGrid by walking the selected tabs down a fixed control layout. They find the owning
 * group by tool name and by collection identity, change the shared ObservableCollection, and then
 * set StandaardOnderdelenGewijzigd and call OnderdelenSorteren. The selection handlers keep
 * Instellingen.OnderdeelSelectie in step with whether a row is selected.
 */
using Microsoft.Maps.MapControl.WPF;
using NGif;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow, INotifyPropertyChanged
    {
        #region Methoden: Plattegrond tekenen

        /// <summary>
        /// Gives every level-0 rectangle the groundwater index -1, the "unvisited" mark that
        /// FloodFill looks for, and then numbers each connected zone with FloodFill. Rectangles on
        /// other levels keep their index.
        /// </summary>
        public void GrondwaterIndexeren()
        {
            foreach (PlattegrondRechthoek Rechthoek in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(byte.MinValue)))
            {
                Rechthoek.GrondwaterIndex = -1;
            }

            // Zone counter. Each fill that starts from an unvisited, non-drainage rectangle uses
            // the current value and then increments it, so two separate zones get 0 and 1.
            int Value = 0;
            // Where is evaluated lazily during the foreach, so rectangles that an earlier
            // FloodFill already numbered no longer match -1 and are skipped. Drainage rectangles
            // stay at -1, so they are yielded here and then rejected by the check below.
            foreach (PlattegrondRechthoek Rechthoek in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => (Parameter.GrondwaterIndex.Equals(-1) && Parameter.Niveau.Equals(byte.MinValue))))
            {
                bool DrainageGrond = false;

                // Only the first VoorzieningGroep that holds a rectangle at the same level, row
                // and column is considered. The cell counts as drainage ground when that group's
                // Groep.Code is "D".
                if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Rechthoek.Niveau) && SubParameter.Rij.Equals(Rechthoek.Rij) && SubParameter.Kolom.Equals(Rechthoek.Kolom)).Count() > 0).FirstOrDefault() != null)
                {
                    if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Rechthoek.Niveau) && SubParameter.Rij.Equals(Rechthoek.Rij) && SubParameter.Kolom.Equals(Rechthoek.Kolom)).Count() > 0).FirstOrDefault().Groep.Code.Equals("D"))
                    {
                        DrainageGrond = true;
                    }
                }

                // No zone number is used for a drainage start cell, so the numbering stays without
                // gaps.
                if (DrainageGrond == false)
                {
                    FloodFill(Rechthoek, Value);
                    Value += 1;
                }
            }
        }

        /// <summary>
        /// Recursive four-neighbour fill on one level. It spreads GrondwaterIndex over rectangles
        /// above, below, left and right that are still at -1 and not drainage ground.
        /// </summary>
        private void FloodFill(PlattegrondRechthoek Rechthoek, int GrondwaterIndex)
        {
            // FirstOrDefault gives null where no rectangle exists at a neighbour position, which
            // stops the fill at the plan's edges and holes.
            if (Rechthoek != null)
            {

                bool DrainageGrond = false;

                if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Rechthoek.Niveau) && SubParameter.Rij.Equals(Rechthoek.Rij) && SubParameter.Kolom.Equals(Rechthoek.Kolom)).Count() > 0).FirstOrDefault() != null)
                {
                    if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Rechthoek.Niveau) && SubParameter.Rij.Equals(Rechthoek.Rij) && SubParameter.Kolom.Equals(Rechthoek.Kolom)).Count() > 0).FirstOrDefault().Groep.Code.Equals("D"))
                    {
                        DrainageGrond = true;
                    }
                }

                if (DrainageGrond == false)
                {
                    // The -1 check is what ends the recursion. A rectangle that is already
                    // numbered is not revisited, so the fill cannot loop between two neighbours.
                    if (Rechthoek.GrondwaterIndex.Equals(-1))
                    {
                        // The index is set before recursing so that neighbours coming back to this
                        // cell see it as visited.
                        Rechthoek.GrondwaterIndex = GrondwaterIndex;
                        FloodFill(ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij - 1) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault(), GrondwaterIndex);
                        FloodFill(ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij + 1) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault(), GrondwaterIndex);
                        FloodFill(ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom - 1) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault(), GrondwaterIndex);
                        FloodFill(ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom + 1) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault(), GrondwaterIndex);
                    }
                }
            }
        }

        #endregion
        #region Methoden: Onderdelen selecteren

        /// <summary>
        /// sender and e are not used. The two bindings supply the Parameter objects whose
        /// destination is being chosen.
        /// </summary>
        private void BestemmingKiezen(object sender, RoutedEventArgs e, string Title, System.Windows.Data.Binding BestemmingParameter, System.Windows.Data.Binding BestemmingWaardeParameter)
        {
            // Finds the position of the first Voorziening whose Parameters contain both binding
            // sources, and passes it to the dialog as Index.
            int Index = ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(Parameter => (Parameter.Parameters.Contains(BestemmingParameter.Source) && Parameter.Parameters.Contains(BestemmingWaardeParameter.Source))).FirstOrDefault());

            // The dialog is owned by the Plattegrond window and opened with Show, not ShowDialog,
            // so the map stays usable while it is open.
            this.Plattegrond.BestemmingKiezenWindow = new BestemmingKiezen(Title, BestemmingParameter.Source as Parameter, BestemmingWaardeParameter.Source as Parameter, Index) { DataContext = this.DataContext, Owner = this.Plattegrond };
            this.Plattegrond.BestemmingKiezenWindow.Show();
            // The flag and the two parameters are stored on Plattegrond for use while the
            // destination window is open.
            this.Plattegrond.BestemmingSelecteren = true;
            this.Plattegrond.BestemmingParameter = BestemmingParameter.Source as Parameter;
            this.Plattegrond.BestemmingWaardeParameter = BestemmingWaardeParameter.Source as Parameter;
        }

        /// <summary>
        /// Called when destination selection ends. Both the map and the cross-sections are redrawn
        /// before the change is flagged and the simulation is saved.
        /// </summary>
        public void BestemmingKiezenSluiten()
        {
            this.Plattegrond.BestemmingenTekenen();
            DoorsnedenBestemmingenTekenen();
            SimulatieWijziging(this, new EventArgs());
            SimulatieOpslaan(this, new RoutedEventArgs());
        }

        private void KleurenschemaWijzigen(object sender, RoutedEventArgs e)
        {
            KleurenschemaSelectie Window = new KleurenschemaSelectie() { DataContext = this.DataContext, Owner = this };
            // ShowDialog returns a nullable bool, and Value is true only when the dialog was
            // accepted. On cancel nothing is applied.
            if (Window.ShowDialog().Value == true)
            {
                KleurenschemaSelecteren(Window.Kleurenschema);
                // The new colours are always stored, but a repaint happens only during an active
                // simulation whose active tool type is Grondgebruik.
                if (SimulatieActief == true)
                {
                    if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                    {
                        this.Plattegrond.PlattegrondKleurenAanpassen();
                        DoorsnedenTekenen(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the scheme's colours onto the static tool data. Tool, group and kind are each
        /// matched by Code, and entries in the scheme without a match are skipped.
        /// </summary>
        private void KleurenschemaSelecteren(Kleurenschema Kleurenschema)
        {
            foreach (RekentoolKleurenschema Rekentool in Kleurenschema.Rekentools)
            {
                var Rekentool1 = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Code.Equals(Rekentool.Code)).FirstOrDefault();
                if (Rekentool1 != null)
                {
                    foreach (GroepKleurenschema Groep in Rekentool.Groepen)
                    {
                        SysteemOnderdeelGroep SysteemOnderdeelGroep = Rekentool1.SysteemOnderdeelGroepen.Where(Parameter => Parameter.Code.Equals(Groep.Code)).FirstOrDefault();
                        if (SysteemOnderdeelGroep != null)
                        {
                            foreach (SoortKleurenschema Soort in Groep.Soorten)
                            {
                                SysteemOnderdeelSoort SysteemOnderdeelSoort = SysteemOnderdeelGroep.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(Soort.Code)).FirstOrDefault();
                                if (SysteemOnderdeelSoort != null)
                                {
                                    // Each kind and each variant gets its own new SolidColorBrush
                                    // built from the scheme colour.
                                    SysteemOnderdeelSoort.Kleur = new SolidColorBrush(Soort.Kleur);
                                }

                                // Variants are coloured by their Soort code even when no
                                // SysteemOnderdeelSoort with that code was found above.
                                foreach (SysteemOnderdeelVariant SysteemOnderdeelVariant in SysteemOnderdeelGroep.SysteemOnderdeelVarianten.Where(Parameter => Parameter.Soort.Equals(Soort.Code)))
                                {
                                    SysteemOnderdeelVariant.Kleur = new SolidColorBrush(Soort.Kleur);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Methoden: Onderdelen wijzigen

        /// <summary>
        /// Tile changes re-run the variant check. The path TabItem → GroupBox → Grid.Children[0]
        /// TabControl depends on the XAML layout, and a different layout would make a cast return
        /// null and throw further down.
        /// </summary>
        private void OnderdeelTegelSelecteren(object sender, SelectionChangedEventArgs e)
        {
            TabControl OnderdeelTegelControl = sender as TabControl;
            TabItem OnderdeelTegel = OnderdeelTegelControl.SelectedItem as TabItem;
            GroupBox GroupBox = OnderdeelTegel.Content as GroupBox;
            Grid Grid = GroupBox.Content as Grid;
            TabControl OnderdeelVariantControl = Grid.Children[0] as TabControl;
            TabItem OnderdeelVariant = OnderdeelVariantControl.SelectedItem as TabItem;
            if (OnderdeelVariant != null)
            {
                // The selected variant tab's content is passed as if it were the sender, so
                // OnderdeelVariantSelecteren handles tile and variant changes in the same way.
                OnderdeelVariantSelecteren(OnderdeelVariant.Content as TabControl, e);
            }
        }

        private void OnderdeelVariantSelecteren(object sender, SelectionChangedEventArgs e)
        {
            TabControl OnderdeelVariantControl = sender as TabControl;
            TabItem OnderdeelVariant = OnderdeelVariantControl.SelectedItem as TabItem;
            if (OnderdeelVariant != null)
            {
                Grid Grid = OnderdeelVariant.Content as Grid;
                // The variant DataGrid is expected at index 1 of the tab's Grid. With no selected
                // row (SelectedIndex -1), the copy, edit and delete actions are switched off.
                DataGrid OnderdeelVariantGrid = Grid.Children[1] as DataGrid;
                if (OnderdeelVariantGrid.SelectedIndex.Equals(-1))
                {
                    ViewModel.Static.Instellingen.OnderdeelSelectie = false;
                }
                else
                {
                    ViewModel.Static.Instellingen.OnderdeelSelectie = true;
                }
            }
        }

        /// <summary>
        /// Selecting a row in a variant table enables copy, edit and delete; losing the selection
        /// disables them again.
        /// </summary>
        private void OnderdeelSelecteren(object sender, SelectedCellsChangedEventArgs e)
        {
            DataGrid OnderdeelVariantGrid = sender as DataGrid;
            ViewModel.Static.Instellingen.OnderdeelSelectie = !OnderdeelVariantGrid.SelectedIndex.Equals(-1);
        }

        /// <summary>
        /// Opens the edit dialog on a copy of the selected variant. The path tile → variant tab →
        /// kind tab → Grid.Children[1] DataGrid is the same in the copy, delete and create
        /// handlers.
        /// </summary>
        private void OnderdeelWijzigen(object sender, RoutedEventArgs e)
        {
            TabItem OnderdeelTegel = OnderdelenControl.SelectedItem as TabItem;
            GroupBox GroupBox1 = OnderdeelTegel.Content as GroupBox;
            Grid Grid1 = GroupBox1.Content as Grid;
            TabControl OnderdeelVariantControl = Grid1.Children[0] as TabControl;
            TabItem OnderdeelVariant = OnderdeelVariantControl.SelectedItem as TabItem;

            if (OnderdeelVariant != null)
            {
                TabControl OnderdeelControl = OnderdeelVariant.Content as TabControl;
                TabItem OnderdeelSoort = OnderdeelControl.SelectedItem as TabItem;

                if (OnderdeelSoort != null)
                {
                    Grid Grid = OnderdeelSoort.Content as Grid;
                    DataGrid OnderdeelVariantGrid = Grid.Children[1] as DataGrid;
                    ObservableCollection<SysteemOnderdeelVariant> OnderdeelVarianten = OnderdeelVariantGrid.ItemsSource as ObservableCollection<SysteemOnderdeelVariant>;
                    // The tool is matched to the tile header, ignoring case. The group is the one
                    // whose SysteemOnderdeelVarianten is the grid's ItemsSource collection;
                    // ObservableCollection does not override Equals, so this is an identity match.
                    SysteemOnderdeelGroep OnderdeelGroep = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Naam.Equals(OnderdeelTegel.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().SysteemOnderdeelGroepen.Where(SubParameter => SubParameter.SysteemOnderdeelVarianten.Equals(OnderdeelVarianten)).FirstOrDefault();
                    SysteemOnderdeelVariant Onderdeel = OnderdeelVariantGrid.SelectedItem as SysteemOnderdeelVariant;

                    if (Onderdeel != null)
                    {
                        // A new variant, new BeginWaarden and new parameter objects are built
                        // field by field. Changes made in the dialog therefore do not touch the
                        // selected item unless the dialog applies them.
                        SysteemOnderdeelVariant OnderdeelVariant1 = new SysteemOnderdeelVariant() { Soort = Onderdeel.Soort, Omschrijving = Onderdeel.Omschrijving, Code = Onderdeel.Code, Default = Onderdeel.Default };
                        OnderdeelVariant1.BeginWaarden = new ObservableCollection<SysteemOnderdeel>();

                        foreach (SysteemOnderdeel SysteemOnderdeel in Onderdeel.BeginWaarden)
                        {
                            SysteemOnderdeel Object = new SysteemOnderdeel() { Omschrijving = SysteemOnderdeel.Omschrijving, Grondverbetering = SysteemOnderdeel.Grondverbetering };
                            Object.SysteemOnderdeelParameters = new ObservableCollection<SysteemOnderdeelParameter>();

                            foreach (SysteemOnderdeelParameter SubObject in SysteemOnderdeel.SysteemOnderdeelParameters)
                            {
                                Object.SysteemOnderdeelParameters.Add(new SysteemOnderdeelParameter() { Omschrijving = SubObject.Omschrijving, Code = SubObject.Code, Eenheid = SubObject.Eenheid, BeginWaarde = SubObject.BeginWaarde, Optioneel = SubObject.Optioneel, Default = SubObject.Default });
                            }

                            OnderdeelVariant1.BeginWaarden.Add(Object);
                        }

                        // The original's position in the list is passed to the dialog together
                        // with the list and the group.
                        int Index = OnderdeelVarianten.IndexOf(Onderdeel);
                        WijzigOnderdeel WijzigOnderdeel = new WijzigOnderdeel(OnderdeelVariant1, OnderdeelVarianten, OnderdeelGroep, Index) { DataContext = this.DataContext, Owner = this };
                        if (WijzigOnderdeel.ShowDialog().Value == true)
                        {
                            // After an accepted dialog, the change flag is set and the group's
                            // list is re-sorted. Copy, delete and create end with the same pair of
                            // calls.
                            StandaardOnderdelenGewijzigd = true;
                            OnderdelenSorteren(OnderdeelGroep);
                        }
                    }
                }
            }
        }

        private void OnderdeelKopieren(object sender, RoutedEventArgs e)
        {
            TabItem OnderdeelTegel = OnderdelenControl.SelectedItem as TabItem;
            GroupBox GroupBox1 = OnderdeelTegel.Content as GroupBox;
            Grid Grid1 = GroupBox1.Content as Grid;
            TabControl OnderdeelVariantControl = Grid1.Children[0] as TabControl;
            TabItem OnderdeelVariant = OnderdeelVariantControl.SelectedItem as TabItem;

            if (OnderdeelVariant != null)
            {
                TabControl OnderdeelControl = OnderdeelVariant.Content as TabControl;
                TabItem OnderdeelSoort = OnderdeelControl.SelectedItem as TabItem;

                if (OnderdeelSoort != null)
                {
                    Grid Grid = OnderdeelSoort.Content as Grid;
                    DataGrid OnderdeelVariantGrid = Grid.Children[1] as DataGrid;
                    ObservableCollection<SysteemOnderdeelVariant> OnderdeelVarianten = OnderdeelVariantGrid.ItemsSource as ObservableCollection<SysteemOnderdeelVariant>;
                    SysteemOnderdeelGroep OnderdeelGroep = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Naam.Equals(OnderdeelTegel.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().SysteemOnderdeelGroepen.Where(SubParameter => SubParameter.SysteemOnderdeelVarianten.Equals(OnderdeelVarianten)).FirstOrDefault();
                    SysteemOnderdeelVariant OnderdeelVariant1 = OnderdeelVariantGrid.SelectedItem as SysteemOnderdeelVariant;


                    if (OnderdeelVariant1 != null)
                    {
                        double DoubleValue = 0;
                        // The code starts from the seconds between the Unix epoch and the local
                        // time now, sent through a text round-trip. It is truncated to an integer
                        // and written in hex, for example 1,700,000,000 seconds gives "6553F100".
                        // The user ID from settings follows after a dash.
                        double.TryParse((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out DoubleValue);
                        long value = (int)DoubleValue;
                        string code = value.ToString("X") + "-" + Properties.Settings.Default.GebruikerID;
                        // Unlike the edit handler, this handler copies the variant through its
                        // Clone method.
                        SysteemOnderdeelVariant Onderdeel = OnderdeelVariant1.Clone() as SysteemOnderdeelVariant;
                        string NaamSuffix = " kopie";
                        // Adds " kopie" until no variant in the list has that description. For
                        // example, "Buis" becomes "Buis kopie", or "Buis kopie kopie" when "Buis
                        // kopie" already exists.
                        while (OnderdeelVarianten.Where(Parameter => Parameter.Omschrijving.Equals(OnderdeelVariant1.Omschrijving + NaamSuffix)).FirstOrDefault() != null)
                        {
                            NaamSuffix = NaamSuffix + " kopie";
                        }
                        Onderdeel.Code = code;
                        Onderdeel.Omschrijving = Onderdeel.Omschrijving + NaamSuffix;
                        // A copy is never a default variant, so it can later be removed by
                        // OnderdeelVerwijderen.
                        Onderdeel.Default = false;
                        OnderdeelVarianten.Add(Onderdeel);
                        StandaardOnderdelenGewijzigd = true;
                        OnderdelenSorteren(OnderdeelGroep);
                    }
                }
            }
        }

        private void OnderdeelVerwijderen(object sender, RoutedEventArgs e)
        {
            TabItem OnderdeelTegel = OnderdelenControl.SelectedItem as TabItem;
            GroupBox GroupBox1 = OnderdeelTegel.Content as GroupBox;
            Grid Grid1 = GroupBox1.Content as Grid;
            TabControl OnderdeelVariantControl = Grid1.Children[0] as TabControl;
            TabItem OnderdeelVariant = OnderdeelVariantControl.SelectedItem as TabItem;

            if (OnderdeelVariant != null)
            {
                TabControl OnderdeelControl = OnderdeelVariant.Content as TabControl;
                TabItem OnderdeelSoort = OnderdeelControl.SelectedItem as TabItem;

                if (OnderdeelSoort != null)
                {
                    Grid Grid = OnderdeelSoort.Content as Grid;
                    DataGrid OnderdeelVariantGrid = Grid.Children[1] as DataGrid;
                    ObservableCollection<SysteemOnderdeelVariant> OnderdeelVarianten = OnderdeelVariantGrid.ItemsSource as ObservableCollection<SysteemOnderdeelVariant>;
                    SysteemOnderdeelGroep OnderdeelGroep = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Naam.Equals(OnderdeelTegel.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().SysteemOnderdeelGroepen.Where(SubParameter => SubParameter.SysteemOnderdeelVarianten.Equals(OnderdeelVarianten)).FirstOrDefault();
                    SysteemOnderdeelVariant Onderdeel = OnderdeelVariantGrid.SelectedItem as SysteemOnderdeelVariant;

                    if (Onderdeel != null)
                    {
                        // Default variants are protected: only variants with Default false are
                        // removed from the shared list.
                        if (Onderdeel.Default == false)
                        {
                            OnderdeelVarianten.Remove(Onderdeel);
                            StandaardOnderdelenGewijzigd = true;
                            OnderdelenSorteren(OnderdeelGroep);
                        }
                        else
                        {
                            // ShowMessage is not awaited, so the handler returns while the message
                            // dialog is still showing.
                            ShowMessage("VARIANT VERWIJDEREN", "Standaard varianten kunnen niet verwijderd worden.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false);
                        }
                    }
                }
            }
        }

        private void OnderdeelAanmaken(object sender, RoutedEventArgs e)
        {
            TabItem OnderdeelTegel = OnderdelenControl.SelectedItem as TabItem;
            GroupBox GroupBox1 = OnderdeelTegel.Content as GroupBox;
            Grid Grid1 = GroupBox1.Content as Grid;
            TabControl OnderdeelVariantControl = Grid1.Children[0] as TabControl;
            TabItem OnderdeelVariant = OnderdeelVariantControl.SelectedItem as TabItem;

            if (OnderdeelVariant != null)
            {
                TabControl OnderdeelControl = OnderdeelVariant.Content as TabControl;
                TabItem OnderdeelSoort = OnderdeelControl.SelectedItem as TabItem;

                if (OnderdeelSoort != null)
                {
                    Grid Grid = OnderdeelSoort.Content as Grid;
                    DataGrid OnderdeelVariantGrid = Grid.Children[1] as DataGrid;
                    ObservableCollection<SysteemOnderdeelVariant> OnderdeelVarianten = OnderdeelVariantGrid.ItemsSource as ObservableCollection<SysteemOnderdeelVariant>;
                    double DoubleValue = 0;
                    // The new variant gets a code built the same way as in OnderdeelKopieren: the
                    // hex of the seconds since the epoch, then a dash and the user ID.
                    double.TryParse((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out DoubleValue);
                    long value = (int)DoubleValue;
                    string code = value.ToString("X") + "-" + Properties.Settings.Default.GebruikerID;

                    SysteemOnderdeelGroep OnderdeelGroep = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Naam.Equals(OnderdeelTegel.Header.ToString(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().SysteemOnderdeelGroepen.Where(SubParameter => SubParameter.SysteemOnderdeelVarianten.Equals(OnderdeelVarianten)).FirstOrDefault();
                    // The variant starts without a description or kind, and with Default false.
                    SysteemOnderdeelVariant Onderdeel = new SysteemOnderdeelVariant() { Code = code, Default = false };

                    Onderdeel.BeginWaarden = new ObservableCollection<SysteemOnderdeel>();
                    // Initial values are built from the group's SysteemOnderdelen. Only parameters
                    // marked Default are included, each with an empty BeginWaarde, and the
                    // parameter's own Default flag is not copied.
                    foreach (SysteemOnderdeel SysteemOnderdeel in OnderdeelGroep.SysteemOnderdelen)
                    {
                        SysteemOnderdeel Object = new SysteemOnderdeel() { Omschrijving = SysteemOnderdeel.Omschrijving, Grondverbetering = SysteemOnderdeel.Grondverbetering };
                        Object.SysteemOnderdeelParameters = new ObservableCollection<SysteemOnderdeelParameter>();

                        foreach (SysteemOnderdeelParameter SubObject in SysteemOnderdeel.SysteemOnderdeelParameters.Where(Parameter => Parameter.Default))
                        {
                            Object.SysteemOnderdeelParameters.Add(new SysteemOnderdeelParameter() { Omschrijving = SubObject.Omschrijving, Code = SubObject.Code, Eenheid = SubObject.Eenheid, BeginWaarde = string.Empty, Optioneel = SubObject.Optioneel });
                        }

                        Onderdeel.BeginWaarden.Add(Object);
                    }

                    // The dialog gets the new variant, the list and the group. Only an accepted
                    // dialog leads to the change flag and the re-sort below.
                    NieuwOnderdeel NieuwOnderdeel = new NieuwOnderdeel(Onderdeel, OnderdeelVarianten, OnderdeelGroep) { DataContext = this.DataContext, Owner = this };

                    if (NieuwOnderdeel.ShowDialog().Value == true)
                    {
                        StandaardOnderdelenGewijzigd = true;
                        OnderdelenSorteren(OnderdeelGroep);
                    }
                }
            }
        }
        #endregion
    }
}
