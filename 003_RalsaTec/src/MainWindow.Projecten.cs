/*
 * Creates project-group folders, edits or renames the selected project or group, and edits a
 * simulation, all from the projects tree in the main window. The tree holds groups at the top and
 * their projects one level down, so the path of a selected item is rebuilt from its header and its
 * parent's header. Each edit goes through a modal window or an input dialog. Work on disk or in
 * the tree only follows a confirmed, non-empty answer. After a project edit the tree and projects
 * are read again, while a simulation edit moves the edited copy into its project list.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Asks for a name and creates a project-group folder under the projects directory, then
        /// adds the group to the view model and the tree.
        /// </summary>
        private void ProjectGroepAanmaken(object sender, RoutedEventArgs e)
        {
            // Without a valid projects folder, nothing is created and the user is asked to pick
            // one.
            if (ProjectenDirectoryControleren())
            {
                // The continuation runs off the UI thread, so its work goes through the Dispatcher.
                DialogManager.ShowInputAsync(this, "PROJECTGROEP AANMAKEN", "Geef een projectgroepnaam op.").ContinueWith(delegate (Task<string> Parameter)
                {
                    // A cancelled dialog or a blank name creates nothing.
                    if (!string.IsNullOrWhiteSpace(Parameter.Result))
                    {
                        Dispatcher.Invoke(delegate
                        {
                            try
                            {
                                string GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, Parameter.Result);

                                // DirectoryInfo.Name takes the last path segment, so for a name
                                // like "a\b" the segment "b" is what gets checked against
                                // ZwarteLijst.
                                if ((!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(GroepPad).Name) && !Parameter.Result.Contains("/")) || Parameter.Result.Equals("NUL"))
                                {
                                    // An existing folder is never reused; the user is told the
                                    // group already exists.
                                    if (!Directory.Exists(GroepPad))
                                    {
                                        // An empty folder reads back as a group, since it holds no
                                        // rekentool folders.
                                        Directory.CreateDirectory(GroepPad);
                                        Groep NieuweGroep = new Groep { Naam = Parameter.Result };
                                        ViewModel.Static.Groepen.Add(NieuweGroep);
                                        // The collection is replaced by a sorted copy, so the new
                                        // group takes its alphabetical place; with "A" and "C"
                                        // present, adding "B" gives A, B, C.
                                        ViewModel.Static.Groepen = new ObservableCollection<Groep>(ViewModel.Static.Groepen.OrderBy(SubParameter => SubParameter.Naam));
                                        ProjectenBoom.Items.Insert(ViewModel.Static.Groepen.IndexOf(NieuweGroep) - 1, new TreeViewItem { Header = Parameter.Result, IsSelected = true, IsExpanded = true });
                                    }
                                    else
                                    {
                                        ShowMessage("PROJECTGROEP AANMAKEN", "Projectgroep '" + Parameter.Result + "' bestaat al.").ConfigureAwait(false);
                                    }
                                }
                                else
                                {
                                    ShowMessage("PROJECTGROEP AANMAKEN", "Ongeldige projectgroepnaam.").ConfigureAwait(false);
                                }
                            }
                            catch (PathTooLongException)
                            {
                                ShowMessage("PROJECTGROEP AANMAKEN", "Projectgroepnaam te lang.").ConfigureAwait(false);
                            }
                        });
                    }
                }).ConfigureAwait(true);
            }
            else
            {
                ToggleFlyout(0);
                ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Edits the selected tree item: a project opens WijzigProject on a copy, any other item is
        /// a group and is renamed through ProjectgroepHernoemen.
        /// </summary>
        private void ProjectWijzigen(object sender, RoutedEventArgs e)
        {
            // Stays null when nothing in the tree is selected, or when the selection is not a
            // TreeViewItem.
            TreeViewItem MapSelectie = ProjectenBoom.SelectedItem as TreeViewItem;

            if (MapSelectie != null)
            {
                string ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());

                // Top-level items have the tree itself as parent and are read as groups. For a
                // project item the parent's header is included: group "Noord" and item "P1" give
                // <projects folder>\Noord\P1.
                if (!MapSelectie.Parent.Equals(ProjectenBoom))
                {
                    ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (MapSelectie.Parent as TreeViewItem).Header.ToString(), MapSelectie.Header.ToString());
                }

                // Matching is on the exact path string; when no project has that path, the item is
                // treated as a group.
                Project Project = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

                if (Project != null)
                {
                    // The window edits a clone, so cancelling leaves the listed project unchanged.
                    WijzigProject Invoerscherm = new WijzigProject(Project.Clone() as Project) { DataContext = DataContext, Owner = this };

                    if (Invoerscherm.ShowDialog().Value)
                    {
                        // The folder has moved, so the tree and the projects are read again.
                        SimulatieTabel.ItemsSource = null;
                        SluitSpecifiekeTabs();
                        ProjectenLaden();
                        // The reload discards the old project objects, so the selection flag is
                        // cleared along with them.
                        ViewModel.Static.Instellingen.ProjectGeselecteerd = false;
                    }
                }
                else
                {
                    // The current group name is filled in as the default answer.
                    DialogManager.ShowInputAsync(this, "PROJECTGROEP WIJZIGEN", "Geef een nieuwe projectgroepnaam op.", new MetroDialogSettings { DefaultText = MapSelectie.Header.ToString() }).ContinueWith(delegate (Task<string> Parameter)
                    {
                        // A cancelled or empty answer renames nothing.
                        if (!string.IsNullOrWhiteSpace(Parameter.Result))
                        {
                            // The lambda passed as the last argument shows the invalid-name
                            // message.
                            Dispatcher.Invoke(() => ProjectgroepHernoemen(ProjectPad, Parameter.Result, () => ShowMessage("PROJECTGROEP WIJZIGEN", "Ongeldige projectgroepnaam.").ConfigureAwait(false)));
                        }
                    }).ConfigureAwait(true);
                }
            }
            else
            {
                ShowMessage("PROJECT(GROEP) WIJZIGEN", "Selecteer een project(groep).").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Edits the name, description and project of the selected simulation in the simulation
        /// window, on a copy; the copy replaces the original once the folder has moved.
        /// </summary>
        private void SimulatieAanpassen(object sender, RoutedEventArgs e)
        {
            Simulatie Selectie = SimulatieTabel.SelectedItem as Simulatie;
            Project Project = ViewModel.Static.Instellingen.ProjectSelectie;

            if (Selectie != null && Project != null)
            {
                // The window gets the simulation's group, project and rekentool, and edits a
                // clone, so cancelling leaves the table unchanged.
                NieuwSimulatie Invoerscherm = new NieuwSimulatie(Project.Groep, Project, Selectie.Rekentool) { DataContext = DataContext, Owner = this, Simulatie = Selectie.Clone() as Simulatie };

                if (Invoerscherm.ShowDialog().Value)
                {
                    SluitSpecifiekeTabs();
                    // The original is removed from the old project. Invoerscherm.Project can be a
                    // different project when the simulation was moved.
                    Project.Simulaties.Remove(Selectie);
                    Invoerscherm.Project.Simulaties.Add(Invoerscherm.Simulatie);
                    // Sorted by Filter, then newest change first, both descending. Two simulations
                    // with the same Filter list the more recently changed one first.
                    Invoerscherm.Project.Simulaties = new ObservableCollection<Simulatie>(Invoerscherm.Project.Simulaties.OrderByDescending(Parameter => Parameter.Filter).ThenByDescending(Parameter => Parameter.DatumGewijzigd));
                }
            }
            else
            {
                ShowMessage("SIMULATIE AANPASSEN", "Kies een simulatie.").ConfigureAwait(false);
            }
        }
    }
}
