/*
 * Builds a summary text of a Voorziening's parameters and handles three actions of the main
 * window: creating projects, creating simulations and opening a simulation. New projects and
 * simulations come from modal dialogs. They are added to the shared ViewModel collections, which
 * are then re-sorted, and are mirrored by hand into the ProjectenBoom tree. In that tree, projects
 * of the first group sit at the top level and projects of other groups sit under their group node.
 * Opening a simulation clears the active tool, project and simulation, then reads the simulation
 * on a BackgroundWorker. The worker's completion handler closes the progress dialog, reports
 * errors and selects the menu page for the loaded tool.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        #region Functions

        #region Others

        /// <summary>
        /// Returns an empty string unless the active tool shows the VoorzieningKenmerken column.
        /// Otherwise it appends each known parameter that exists and is marked Zichtbaar, with its
        /// unit. For example, ref_opp "120.5", typ_opp "dak" and deb_led "2" give "120.5 m² (dak),
        /// 2 mm/h".
        /// </summary>
        private string VoorzieningKenmerkenAanmaken(Voorziening Voorziening)
        {
            // Built up by concatenation in a fixed order: area, type, storage height, threshold,
            // decoupling percentage, volume, demand.
            string Tekst = string.Empty;

            // The whole text depends on the result column's visibility, so a hidden column yields
            // an empty string for every Voorziening.
            if (this.ViewModel.Static.Instellingen.ActieveRekentool.ResultaatKolommen.VoorzieningKenmerken.Equals(Visibility.Visible))
            {
                // The area is the only part written without a leading ", ". The type is checked
                // only inside this block, so a type without an area parameter is never shown.
                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null)
                {
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Zichtbaar)
                    {
                        double ReferentieOppervlak;

                        // Parsed with the invariant culture, so a decimal point is expected. If
                        // parsing fails, TryParse leaves 0, and "0 m²" is shown.
                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ReferentieOppervlak);

                        Tekst = Tekst + ReferentieOppervlak.ToString(CultureInfo.InvariantCulture) + " m²";
                    }

                    // Adds the type text in parentheses directly after the area, without any
                    // parsing.
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("typ_opp")).FirstOrDefault() != null)
                    {
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("typ_opp")).FirstOrDefault().Zichtbaar)
                        {
                            Tekst = Tekst + " (" + Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("typ_opp")).FirstOrDefault().String + ")";
                        }
                    }
                }

                // The storage height is appended with no separator in front of it.
                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                {
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Zichtbaar)
                    {
                        double BergingHoogte;

                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingHoogte);

                        // Printed with the invariant culture so the decimal separator matches the
                        // parsed input.
                        Tekst = Tekst + BergingHoogte.ToString(CultureInfo.InvariantCulture) + " mm";
                    }
                }

                // The threshold value is printed with a ", " prefix and the unit mm/h.
                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault() != null)
                {
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Zichtbaar)
                    {
                        double DrempelWaarde;

                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out DrempelWaarde);

                        Tekst = Tekst + ", " + DrempelWaarde.ToString(CultureInfo.InvariantCulture) + " mm/h";
                    }
                }

                // The percentage depends on the first system component flagged as Voorziening and
                // whether it allows decoupling, not on the Voorziening passed in.
                if (this.ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen != null)
                {
                    // FirstOrDefault here is dereferenced directly, so the active tool's component
                    // list must contain an entry with Voorziening set.
                    if (this.ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Voorziening).FirstOrDefault().AfkoppelenMogelijk)
                    {
                        Tekst = Tekst + ", " + Voorziening.AfkoppelPercentage.ToString(CultureInfo.InvariantCulture) + "%";
                    }
                }

                // The standard volume is shown in m³ with the same parse-then-print pattern.
                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault() != null)
                {
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Zichtbaar)
                    {
                        double StandaardVolume;

                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out StandaardVolume);

                        Tekst = Tekst + ", " + StandaardVolume.ToString(CultureInfo.InvariantCulture) + " m³";
                    }
                }

                // The water demand is shown in litres per day.
                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault() != null)
                {
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Zichtbaar)
                    {
                        double VraagVolume;

                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VraagVolume);

                        Tekst = Tekst + ", " + VraagVolume.ToString(CultureInfo.InvariantCulture) + " l/dag";
                    }
                }
            }

            // Empty when the column is hidden or no listed parameter is present and visible.
            return Tekst;
        }

        #endregion

        #region Projectenboom

        /// <summary>
        /// Works out the group implied by the tree selection and opens the NieuwProject dialog. A
        /// confirmed project is then added to the model and placed into the tree at its sorted
        /// position.
        /// </summary>
        private void ProjectAanmaken(object sender, RoutedEventArgs e)
        {
            // Without a valid projects directory, nothing is created; the settings flyout is
            // opened and the user is asked to choose one.
            if (ProjectenDirectoryControleren())
            {
                string ProjectPad = string.Empty;
                string ParentPad = string.Empty;

                Groep Groep = null;

                // A top-level node is treated as a group node. A child node is treated as a
                // project under its parent group, and its path is built from both headers.
                if (ProjectenBoom.SelectedItem is TreeViewItem Splitter)
                {
                    if (Splitter.Parent.Equals(ProjectenBoom))
                    {
                        ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, Splitter.Header.ToString());

                        // The group is matched on the folder name of the combined path. Groep
                        // stays null when a child node, no node or an unmatched node is selected.
                        Groep = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(new DirectoryInfo(ProjectPad).Name)).FirstOrDefault();
                    }
                    else
                    {
                        ParentPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, ((TreeViewItem)Splitter.Parent).Header.ToString());

                        ProjectPad = Path.Combine(ParentPad, Splitter.Header.ToString());
                    }
                }

                Project Selectie = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

                // The dialog shares this window's DataContext and is owned by it, so it opens
                // modally over the main window.
                NieuwProject NieuwProjectWindow = new NieuwProject(Groep) { DataContext = this.DataContext, Owner = this };

                // ShowDialog returns a nullable bool. Only an explicit true continues.
                if ((bool)NieuwProjectWindow.ShowDialog())
                {
                    // The project is registered both in its group and in the global list.
                    NieuwProjectWindow.Project.Groep.Projecten.Add(NieuwProjectWindow.Project);

                    ViewModel.Static.Projecten.Add(NieuwProjectWindow.Project);
                    // The collection is replaced rather than sorted in place, so bindings to
                    // Projecten see a new instance sorted by name.
                    ViewModel.Static.Projecten = new ObservableCollection<Project>(ViewModel.Static.Projecten.OrderBy(Parameter => Parameter.Naam));

                    // The new node is created already selected so it becomes the tree's current
                    // item.
                    TreeViewItem ProjectIndeling = new TreeViewItem() { Header = NieuwProjectWindow.Project.Naam, IsSelected = true, FontWeight = FontWeights.Normal };

                    // Groups after the first are shown as tree nodes. An index of 0 or -1 (not
                    // found) puts the project at the top level instead.
                    int Teller = ViewModel.Static.Groepen.IndexOf(NieuwProjectWindow.Project.Groep);

                    // The search starts at tree position Teller - 1. For example, a group at index
                    // 2 is first looked for at tree item 1.
                    if (Teller > 0)
                    {
                        TreeViewItem ProjectGroep = ProjectenBoom.Items.GetItemAt(Teller - 1) as TreeViewItem;

                        // Walks forward because top-level project nodes can sit before the group
                        // nodes and shift their positions. The loop assumes a node with the
                        // group's name exists further on.
                        while (!ProjectGroep.Header.ToString().Equals(NieuwProjectWindow.Project.Groep.Naam))
                        {
                            Teller++;

                            ProjectGroep = ProjectenBoom.Items.GetItemAt(Teller - 1) as TreeViewItem;
                        }

                        // Taken from the freshly name-sorted list, so the new project's index here
                        // is its sorted position within the group.
                        ObservableCollection<Project> GroepProjecten = new ObservableCollection<Project>(ViewModel.Static.Projecten.Where(Parameter => Parameter.Groep.Equals(NieuwProjectWindow.Project.Groep)));

                        ProjectGroep.IsExpanded = true;
                        // Expands the group so the newly selected child is visible.
                        ProjectGroep.Items.Insert(GroepProjecten.IndexOf(NieuwProjectWindow.Project), ProjectIndeling);
                    }
                    else
                    {
                        // Projects of the first group are added as top-level nodes at the end.
                        ProjectenBoom.Items.Add(ProjectIndeling);
                    }
                }
            }
            else
            {
                // Opens flyout 0 before the message is shown. The message is not awaited, so the
                // method returns at once.
                ToggleFlyout(0);
                ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Derives the target project and group from the tree selection and opens the
        /// NieuwSimulatie dialog for the active tool. A confirmed simulation is then stored, its
        /// project is marked in the tree if filtered, and it is opened.
        /// </summary>
        private void SimulatieAanmaken(object sender, RoutedEventArgs e)
        {
            if (ProjectenDirectoryControleren())
            {
                // Null when nothing is selected in the tree.
                TreeViewItem MapSelectie = ProjectenBoom.SelectedItem as TreeViewItem;

                string ProjectPad = string.Empty;
                string ParentPad = string.Empty;

                Groep Groep = null;
                Project Project = null;

                // Top-level nodes give a path directly under the projects directory. Child nodes
                // give parent header plus own header, the same layout ProjectAanmaken uses.
                if (MapSelectie != null)
                {
                    if (MapSelectie.Parent.Equals(ProjectenBoom))
                    {
                        ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());
                    }
                    else
                    {
                        ParentPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, ((TreeViewItem)MapSelectie.Parent).Header.ToString());

                        ProjectPad = Path.Combine(ParentPad, MapSelectie.Header.ToString());
                    }

                    // Projects are matched on their full path.
                    Project = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

                    // A matched project supplies its group. Otherwise the selected header is tried
                    // as a group name, which leaves Groep null if it matches neither.
                    if (Project != null)
                    {
                        Groep = Project.Groep;
                    }
                    else
                    {
                        // The group is looked up by the selected node's header when no project
                        // path matched.
                        Groep = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();
                    }
                }
                else
                {
                    // Without a selection, the dialog defaults to the first group, so Groepen must
                    // not be empty.
                    Groep = ViewModel.Static.Groepen[0];
                }

                // Project may be null here; the dialog returns the project the simulation actually
                // belongs to.
                NieuwSimulatie NieuwSimulatieWindow = new NieuwSimulatie(Groep, Project, this.ViewModel.Static.Instellingen.ActieveRekentool) { DataContext = this.DataContext, Owner = this };

                if ((bool)NieuwSimulatieWindow.ShowDialog())
                {
                    NieuwSimulatieWindow.Project.Simulaties.Add(NieuwSimulatieWindow.Simulatie);
                    // Simulations with Filter set come first, and within each part the most
                    // recently changed come first. The collection is replaced so bindings see the
                    // new order.
                    NieuwSimulatieWindow.Project.Simulaties = new ObservableCollection<Simulatie>(NieuwSimulatieWindow.Project.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));

                    // Only filtered simulations make their project's tree node SemiBold.
                    if (NieuwSimulatieWindow.Simulatie.Filter)
                    {
                        // If the dialog kept the selected project, the selected node is bolded
                        // directly. Otherwise the node for the chosen project has to be found.
                        if (NieuwSimulatieWindow.Project.Equals(Project))
                        {
                            MapSelectie.FontWeight = FontWeights.SemiBold;
                        }
                        else
                        {
                            // Projects of the first group are top-level nodes, so only the top
                            // level is searched by path.
                            if (ViewModel.Static.Groepen.IndexOf(NieuwSimulatieWindow.Project.Groep).Equals(0))
                            {
                                foreach (TreeViewItem Item in ProjectenBoom.Items)
                                {
                                    string ItemPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, Item.Header.ToString());

                                    if (ItemPad.Equals(NieuwSimulatieWindow.Project.Pad))
                                    {
                                        Item.FontWeight = FontWeights.SemiBold;
                                    }
                                }
                            }
                            else
                            {
                                // For other groups, each group node's children are compared by
                                // combined group and project path.
                                foreach (TreeViewItem Item in ProjectenBoom.Items)
                                {
                                    string ItemPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, Item.Header.ToString());

                                    foreach (TreeViewItem Splitter in Item.Items)
                                    {
                                        string SplitterPad = Path.Combine(ItemPad, Splitter.Header.ToString());

                                        if (SplitterPad.Equals(NieuwSimulatieWindow.Project.Pad))
                                        {
                                            Splitter.FontWeight = FontWeights.SemiBold;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Passing the Simulatie as sender makes SimulatieOpenen take it directly
                    // instead of reading the grid selection.
                    this.SimulatieOpenen(NieuwSimulatieWindow.Simulatie, e);
                }
            }
            else
            {
                // Same handling as in ProjectAanmaken when no projects directory is set.
                ToggleFlyout(0);
                ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        #endregion

        #region Simulatietabel

        /// <summary>
        /// Closes any map and event windows, works out which simulation was requested from the type
        /// of sender, and starts reading it on a new BackgroundWorker. Any request is ignored while
        /// a read is running or a progress dialog is still open.
        /// </summary>
        private async void SimulatieOpenen(object sender, RoutedEventArgs e)
        {
            // The map window is hidden and dropped, so a later Grondgebruik load needs a new
            // Plattegrond before OpenThreadCompleet calls Show on it.
            if (this.Plattegrond != null)
            {
                this.Plattegrond.Hide();
                this.Plattegrond = null;
            }

            // All event windows are hidden before the list is cleared.
            foreach (Gebeurtenissen GebeurtenissenWindow in GebeurtenissenWindows)
            {
                GebeurtenissenWindow.Hide();
            }

            GebeurtenissenWindows.Clear();

            // This guard blocks a second open while the previous read or its dialog is still
            // active; OpenThreadCompleet clears the dialog reference.
            if (!OpenThread.IsBusy && OpenenVoortgangsDialoog == null)
            {
                Simulatie Selectie = null;

                // Invoke runs synchronously, so Selectie is set before the null check below.
                Dispatcher.Invoke(new Action(() =>
                {
                    // There are three callers. A Simulatie comes from SimulatieAanmaken, a Button
                    // uses the grid's selected row, and any other sender is cast to DataGridRow.
                    if (sender.GetType().Equals(typeof(Simulatie)))
                    {
                        Selectie = sender as Simulatie;
                    }
                    else if (sender.GetType().Equals(typeof(Button)))
                    {
                        if (this.SimulatieTabel.SelectedItem != null)
                        {
                            Selectie = this.SimulatieTabel.SelectedItem as Simulatie;
                        }
                    }
                    else
                    {
                        Selectie = ((DataGridRow)sender).Item as Simulatie;
                    }
                }));

                // A button press with no selected row ends here without starting a read.
                if (Selectie == null)
                {
                    return;
                }

                // A simulation whose tool is not open is refused with a message naming the tool.
                if (Selectie.Rekentool.Open)
                {
                    // WijzigingOverride stays true until the completion handler sees an
                    // uncancelled run.
                    this.WijzigingOverride = true;
                    this.SimulatieActief = false;
                    this.SimulatieFout = false;

                    // The active tool, project and simulation are cleared before reading, so the
                    // completion handler relies on the worker setting them again.
                    this.ViewModel.Static.Instellingen.ActieveRekentool = null;
                    this.ViewModel.Static.Instellingen.ActieveProject = null;
                    this.ViewModel.Static.Instellingen.ActieveSimulatie = null;

                    // Clears the input model before the new simulation is read into it.
                    this.SchoonInputModel();

                    // With SimulatieOverride set, no progress dialog is shown, and the completion
                    // handler does nothing.
                    if (!this.SimulatieOverride)
                    {
                        //VOORTGANG
                        this.OpenenVoortgangsDialoog = await this.ShowProgressMessage("SIMULATIE OPENEN", "Bezig met openen van de simulatie.", MessageDialogStyle.Affirmative);
                    }

                    //THREAD

                    this.OpenThread = new BackgroundWorker() { WorkerSupportsCancellation = true, WorkerReportsProgress = false };

                    // Handlers are attached to a new worker each time, so earlier workers'
                    // handlers are not triggered again.
                    this.OpenThread.DoWork += new DoWorkEventHandler(this.SimulatieLezen);
                    this.OpenThread.RunWorkerCompleted += this.OpenThreadCompleet;

                    // The selected simulation is passed as the worker's argument.
                    this.OpenThread.RunWorkerAsync(Selectie);
                }
                else
                {
                    // Shows the access-denied message naming the tool.
                    await this.ShowMessage("SIMULATIE OPENEN", "Toegang tot '" + Selectie.Rekentool.Naam + "'-tegel geweigerd.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Runs after the read finishes. It fills in the test label, releases WijzigingOverride if
        /// the run was not cancelled, closes the progress dialog, and either reports an error or
        /// activates the simulation and picks the menu page.
        /// </summary>
        private async void OpenThreadCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // Everything is skipped when SimulatieOverride is set, matching the missing progress
            // dialog. WijzigingOverride then stays true.
            if (!this.SimulatieOverride)
            {
                // The active tool, simulation and project are dereferenced here and below, so they
                // must have been set during the read.
                if (this.ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
                {
                    double Duur;

                    DateTime Datum = this.ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin;

                    double.TryParse(this.ViewModel.Static.Instellingen.ActieveSimulatie.Duur, NumberStyles.Any, CultureInfo.InvariantCulture, out Duur);

                    // Duur is read as minutes. Begin and end are formatted as "yyyyMMdd HH:mm -
                    // yyyyMMdd HH:mm". An unparsable Duur gives 0, so begin and end are the same.
                    string Code = Datum.ToString("yyyyMMdd HH:mm") + " - " + Datum.AddMinutes(Duur).ToString("yyyyMMdd HH:mm");

                    // Counts discharges whose date falls in the window, with both ends included.
                    int Aantal = this.ViewModel.Static.Instellingen.ActieveProject.Lozingen.Where(Parameter => Parameter.Datum >= Datum && Parameter.Datum <= Datum.AddMinutes(Duur)).Count();

                    // With no discharges the label is just "lozing". Otherwise the window is
                    // followed by a bracketed list.
                    if (Aantal.Equals(0))
                    {
                        Code = "lozing";
                    }
                    else
                    {
                        Code = Code + " [";
                    }

                    int Teller = 0;

                    // Codes are lowercased and separated by ", ". Codes "A" and "B" give "... [a,
                    // b]".
                    foreach (Lozing Lozing in this.ViewModel.Static.Instellingen.ActieveProject.Lozingen.Where(Parameter => Parameter.Datum >= Datum && Parameter.Datum <= Datum.AddMinutes(Duur)))
                    {
                        if (!Teller.Equals(0))
                        {
                            Code = Code + ", ";
                        }

                        Code = Code + Lozing.Code.ToLower();

                        Teller++;
                    }

                    // Closes the bracket only when an opening one was added.
                    if (this.ViewModel.Static.Instellingen.ActieveProject.Lozingen.Where(Parameter => Parameter.Datum >= Datum && Parameter.Datum <= Datum.AddMinutes(Duur)).Count() > 0)
                    {
                        Code = Code + "]";
                    }

                    // The label goes to the result entry with file code "l_01", if there is one.
                    if (this.ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.BestandCode.Equals("l_01")).FirstOrDefault() != null)
                    {
                        this.ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.BestandCode.Equals("l_01")).FirstOrDefault().Code = Code;
                    }
                }

                // A cancelled read leaves WijzigingOverride true.
                if (!e.Cancelled)
                {
                    this.WijzigingOverride = false;
                }

                //VOORTGANG AFSLUITEN

                await this.OpenenVoortgangsDialoog.CloseAsync();

                // Clearing the reference allows SimulatieOpenen to start another read.
                this.OpenenVoortgangsDialoog = null;

                //MELDINGEN

                if (this.SimulatieFout)
                {
                    // SimulatieFoutBericht is shown, and SimulatieActief keeps the false value set
                    // when opening started.
                    await this.ShowMessage("SIMULATIE OPENEN", SimulatieFoutBericht, MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                else
                {
                    // SimulatieActief is set only for a finished, uncancelled read.
                    if (!this.OpenThread.IsBusy && !e.Cancelled)
                    {
                        this.SimulatieActief = true;
                    }

                    // With results present, the page is the substance balance if the tool has
                    // substances, otherwise the water balance.
                    if (this.ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten)
                    {
                        if (this.ViewModel.Static.Instellingen.ActieveRekentool.Stoffen)
                        {
                            this.Menu.SelectedItem = this.Stoffenbalans;
                        }
                        else
                        {
                            this.Menu.SelectedItem = this.Waterbalans;
                        }
                    }
                    else
                    {
                        // Without results, the input page is chosen by tool type 0, 1 or 2. Other
                        // values leave the menu unchanged.
                        switch (this.ViewModel.Static.Instellingen.ActieveRekentool.Type)
                        {
                            case 0:
                                this.Menu.SelectedItem = this.Simulatie;
                                break;
                            case 1:
                                this.Menu.SelectedItem = this.SimulatieDetail;
                                break;
                            case 2:
                                this.Menu.SelectedItem = this.SimulatiePlattegrond;
                                break;
                        }
                    }

                    // For Grondgebruik tools the map is shown and its relation table is built.
                    // This needs Plattegrond to be non-null again after SimulatieOpenen cleared
                    // it.
                    if (this.ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                    {
                        this.Plattegrond.Show();

                        this.Plattegrond.RelatieTabelAanmaken();
                    }

                    // The old-simulation notice appears only when flagged and its text is not
                    // blank.
                    if (SimulatieOud && !string.IsNullOrWhiteSpace(SimulatieOudBericht))
                    {
                        await this.ShowMessage(SimulatieOudHeader, SimulatieOudBericht, MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
