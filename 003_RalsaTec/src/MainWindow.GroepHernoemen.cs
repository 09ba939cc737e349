/*
 * Renames project groups and location groups by moving their folders, works out which projects the
 * project tree selection covers, and reads simulations. Both rename methods build the new path
 * under their configured directory and reject a name on ZwarteLijst or one whose folder already
 * exists. They then move the directory and, if the move succeeds, close specific tabs, reload the
 * list and clear the selection flag. LocatiegroepNaamOntvangen receives the entered name and
 * passes it to LocatiegroepHernoemen on the dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class MainWindow
    {
        /// <summary>
        /// OngeldigeNaam is supplied by the caller and is run on the dispatcher when the target
        /// folder name is on the black list.
        /// </summary>
        private void ProjectgroepHernoemen(string ProjectPad, string Naam, Action OngeldigeNaam)
        {
            // Success turns false only when the move throws an IOException, and it then skips the
            // refresh so tabs and selection stay as they were.
            bool Success = true;
            try
            {
                string NieuwPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, Naam);
                // Only the last segment of the new path is checked, so a Naam of "A\B" is tested
                // as "B".
                if (!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(NieuwPad).Name))
                {
                    if (!Directory.Exists(NieuwPad))
                    {
                        try
                        {
                            // An IOException here, for example when a file inside the folder is in
                            // use, is reported as a request to close files.
                            Directory.Move(ProjectPad, NieuwPad);
                        }
                        catch (IOException)
                        {
                            ShowMessage("FOUT", "Sluit alle bestanden en mappen.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                            Success = false;
                        }
                        if (Success)
                        {
                            // The table is unbound, tabs are closed and projects are reloaded
                            // after the folder has moved; the selection flag is reset because the
                            // old selection pointed at the old path.
                            SimulatieTabel.ItemsSource = null;
                            SluitSpecifiekeTabs();
                            ProjectenLaden();
                            ViewModel.Static.Instellingen.ProjectGeselecteerd = false;
                        }
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() => ShowMessage("PROJECTGROEP WIJZIGEN", string.Concat("Projectgroep '", Naam, "' bestaat al."), MessageDialogStyle.Affirmative).ConfigureAwait(false)));
                    }
                }
                else
                {
                    Dispatcher.Invoke(OngeldigeNaam);
                }
            }
            catch (PathTooLongException)
            {
                ShowMessage("PROJECTGROEP WIJZIGEN", "Projectgroepnaam te lang.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Parameter is the task holding the entered name; reading Result waits for it, and a blank
        /// or whitespace name does nothing.
        /// </summary>
        private void LocatiegroepNaamOntvangen(Task<string> Parameter, string LocatiePad)
        {
            if (!string.IsNullOrWhiteSpace(Parameter.Result))
            {
                Dispatcher.Invoke(new Action(() => LocatiegroepHernoemen(LocatiePad, Parameter.Result)));
            }
        }

        /// <summary>
        /// Follows ProjectgroepHernoemen under ProevenDirectory, but shows its own invalid-name
        /// message and leaves SimulatieTabel bound.
        /// </summary>
        private void LocatiegroepHernoemen(string LocatiePad, string Naam)
        {
            bool Success = true;
            try
            {
                string NieuwPad = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Naam);
                if (!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(NieuwPad).Name))
                {
                    if (!Directory.Exists(NieuwPad))
                    {
                        try
                        {
                            Directory.Move(LocatiePad, NieuwPad);
                        }
                        catch (IOException)
                        {
                            ShowMessage("FOUT", "Sluit alle bestanden en mappen.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                            Success = false;
                        }
                        if (Success)
                        {
                            SluitSpecifiekeTabs();
                            ProevenLaden();
                            ViewModel.Static.Instellingen.LocatieGeselecteerd = false;
                        }
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() => ShowMessage("LOCATIEGROEP WIJZIGEN", string.Concat("Locatiegroep '", Naam, "' bestaat al."), MessageDialogStyle.Affirmative).ConfigureAwait(false)));
                    }
                }
                else
                {
                    Dispatcher.Invoke(new Action(() => ShowMessage("LOCATIEGROEP WIJZIGEN", "Ongeldige locatiegroepnaam.", MessageDialogStyle.Affirmative).ConfigureAwait(false)));
                }
            }
            catch (PathTooLongException)
            {
                ShowMessage("LOCATIEGROEP WIJZIGEN", "Locatiegroepnaam te lang.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Results come back through the ref parameters. A top-level node maps to directory plus
        /// header, while a child such as "P1" under "G" maps to ProjectenDirectory\G\P1.
        /// </summary>
        private void GeselecteerdeProjectenBepalen(ref Project ProjectSelectie, ref ObservableCollection<Project> Projecten, ref Groep GroepSelectie)
        {
            TreeViewItem MapSelectie = ProjectenBoom.SelectedItem as TreeViewItem;
            if (MapSelectie != null)
            {
                string ProjectPad = string.Empty;
                string GroepPad = string.Empty;
                if (MapSelectie.Parent.Equals(ProjectenBoom))
                {
                    ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());
                }
                else
                {
                    GroepPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (MapSelectie.Parent as TreeViewItem).Header.ToString());
                    ProjectPad = Path.Combine(GroepPad, MapSelectie.Header.ToString());
                }
                // The match needs exactly equal path strings, so differences in case or separators
                // give null.
                ProjectSelectie = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();
                if (ProjectSelectie != null)
                {
                    // A single matched project is added to the caller's collection.
                    Projecten.Add(ProjectSelectie);
                }
                else
                {
                    // This runs only when no project has that path. A group is found by its header
                    // name, and Projecten then becomes the group's own collection, not a copy.
                    GroepSelectie = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();
                    if (GroepSelectie != null)
                    {
                        Projecten = GroepSelectie.Projecten;
                    }
                }
            }
        }

        private void SimulatieInlezen(Simulatie Simulatie)
        {
            // Calls the DoWork-style handler directly on the current thread, with a null sender
            // and the simulation as the argument.
            SimulatieLezen(null, new DoWorkEventArgs(Simulatie));
        }

        private void SimulatieEnResultatenInlezen(Simulatie Simulatie)
        {
            SimulatieLezen(null, new DoWorkEventArgs(Simulatie));
            // Results are read only after SimulatieLezen has returned.
            ResultatenInlezen();
        }
    }
}
