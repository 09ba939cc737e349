using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace RalsaTec
{
    /// <summary>
    /// Logica voor MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Deletes the selected project, or, when the selected node matches no project path, the
        /// group of that name together with all its projects, each only after its dialog is
        /// confirmed.
        /// </summary>
        private void ProjectVerwijderen(object sender, RoutedEventArgs e)
        {
            // Als het item een project is...
            object SelectedItem = ProjectenBoom.SelectedItem;
            // Selection may be null or not a TreeViewItem; then only a message is shown.
            TreeViewItem MapSelectie = SelectedItem as TreeViewItem;
            if (MapSelectie != null)
            {
                // Bepaalt de parent van geselecteerde tree.
                // Als het project in de rootmap staat...
                var ProjectPad = string.Empty;
                // Empty for a root-level project; only used to build ProjectPad.
                var ProjectGroepPad = string.Empty;
                // A node directly under the tree is a root project; otherwise its parent is taken
                // to be a group node.
                if (MapSelectie.Parent.Equals(ProjectenBoom))
                {
                    // The tree header must equal the folder name for the path match below to find
                    // the project.
                    ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());
                }
                // Of het project is in een submap...
                else
                {
                    ProjectGroepPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (MapSelectie.Parent as TreeViewItem).Header.ToString());
                    ProjectPad = Path.Combine(ProjectGroepPad, MapSelectie.Header.ToString());
                }

                // Het project kan opgemaakt worden op basis van het padnaam.
                var Project = ViewModel.Static.Projecten
                    .Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();
                // No project at this path means the node is treated as a group.
                if (Project != null)
                {
                    // The dialog receives the project; only the in-memory collection and tree are
                    // updated here.
                    var VerwijderProjectWindow = new VerwijderProject(Project)
                    {
                        // Beschikbaar stellen voor popups.
                        DataContext = DataContext,
                        Owner = this
                    };
                    // Alleen verwijderen als het dialoogvenster bevestigd is.
                    if (VerwijderProjectWindow.ShowDialog().Value == true)
                    {
                        // Databinding van Datagrid koppelen aan null, omdat de klik zal een exception opgooien zonder de npc
                        // invokatie in het project te laten uitvoeren.
                        SimulatieTabel.ItemsSource = null;
                        // Deze specifieke tabs kunnen best gesloten worden als het project/groep wordt verwijderd.
                        SluitSpecifiekeTabs();

                        // Om de project te verwijderen, wordt het uit de observablecollection gehaald.
                        ViewModel.Static.Projecten.Remove(Project);
                        // Cleared so no UI state keeps pointing at the removed project.
                        ViewModel.Static.Instellingen.ProjectGeselecteerd = false;
                        // Daarnaast ressorteert zich ook het TreeView-boom uit.
                        if (MapSelectie.Parent.Equals(ProjectenBoom))
                        {
                            // The tree node is removed by hand since the tree is not bound to the
                            // collection.
                            ProjectenBoom.Items.Remove(MapSelectie);
                        }
                        // Of in een projectgroepboom.
                        else
                        {
                            (MapSelectie.Parent as TreeViewItem).Items.Remove(MapSelectie);
                        }
                    }
                }
                // Groep Verwijderen.
                else
                {
                    // Bepaalt de geselecteerde groep.
                    var GroepSelectie = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();

                    // GroepSelectie can be null if no group carries the header text.
                    var VerwijderGroepWindow = new VerwijderGroep(GroepSelectie)
                    {
                        // Beschikbaar stellen voor popups.
                        DataContext = DataContext,
                        Owner = this
                    };
                    // Alleen verwijderen als het dialoogvenster bevestigd is.
                    if (VerwijderGroepWindow.ShowDialog().Value == true)
                    {
                        // Databinding van Datagrid koppelen aan null, omdat de klik zal een exception opgooien zonder de npc
                        // invokatie in het project te laten uitvoeren.
                        SimulatieTabel.ItemsSource = null;
                        // Deze specifieke tabs kunnen best gesloten worden als het project/groep wordt verwijderd.
                        SluitSpecifiekeTabs();
                        // Om de groep te verwijderen, wordt het uit de observablecollection gehaald.
                        ViewModel.Static.Groepen.Remove(GroepSelectie);

                        // Alle projecten van de groep worden eveneens verwijderd.
                        var ProjectVerwijderConfirmatie = ViewModel.Static.Projecten
                            .Where(Parameter => Parameter.Groep.Equals(GroepSelectie)).ToList();
                        // The matching projects were copied to a list first, so removing from
                        // Projecten does not disturb the enumeration.
                        foreach (var GroepProject in ProjectVerwijderConfirmatie)
                        {
                            // Group projects are removed from the collection, while their tree
                            // nodes go away with the group node.
                            ViewModel.Static.Projecten.Remove(GroepProject);
                        }

                        // Same reset as for a single project.
                        ViewModel.Static.Instellingen.ProjectGeselecteerd = false;
                        // Daarnaast ressorteert zich ook het TreeView-boom uit.
                        ProjectenBoom.Items.Remove(MapSelectie);
                    }
                }
            }
            else
            {
                // Fire-and-forget; the handler does not wait for the message to close.
                ShowMessage("PROJECT(GROEP) VERWIJDEREN", "Kies een project(groep).", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }
    }
}
