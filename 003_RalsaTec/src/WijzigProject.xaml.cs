/*
 * A WPF dialog that renames a project's folder and rewrites its info.xml from the edited Project
 * it holds. On confirm, Wijzigen checks the name and builds the target path from the project
 * directory setting, the group and the name. It rejects blacklisted or already existing names,
 * then moves the folder in two steps and writes plaats, straat and omschrijving to the folder.
 * Only on full success does it update Project.Pad and set DialogResult to true; every failure is
 * reported through ShowMessage and leaves the window open.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

namespace RalsaTec
{
    public partial class WijzigProject : MetroWindow
    {
        public Project Project { get; set; } // Het project.

        /// <summary>
        /// Stores the received Project; Wijzigen later reads its Naam, Groep, Pad and text fields
        /// and writes the new Pad back into it.
        /// </summary>
        public WijzigProject(Project ProjectKopie)
        {
            InitializeComponent();
            Project = ProjectKopie;
        }

        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            ViewModel vm = (ViewModel)DataContext;

            if (!string.IsNullOrEmpty(Project.Naam) && Project.Naam.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                string pad = string.Empty;
                string padGroep = string.Empty;
                bool doorgaan = true;

                // The group at index 0 places the project directly under ProjectenDirectory; any
                // other group adds a subfolder, e.g. "C:\P", group "G", name "N" gives "C:\P\G\N".
                if (vm.Static.Groepen.IndexOf(Project.Groep).Equals(0))
                {
                    pad = Path.Combine(vm.Static.Instellingen.ProjectenDirectory, Project.Naam);
                }
                else
                {
                    padGroep = Path.Combine(vm.Static.Instellingen.ProjectenDirectory, Project.Groep.Naam);
                    pad = Path.Combine(padGroep, Project.Naam);
                }
                try
                {
                    // The blacklist is checked against the last path segment, which is the project
                    // name.
                    if(!vm.Static.ZwarteLijst.Contains(new DirectoryInfo(pad).Name) && !Project.Naam.Contains("/"))
                    {
                        if (Directory.Exists(pad) && !Project.Pad.Equals(pad, StringComparison.InvariantCultureIgnoreCase))                                          // De naam is gewijzigd.
                        {
                            ShowMessage("FOUT", "\"" + Project.Naam + "\" bestaat al.", MessageDialogStyle.Affirmative);
                        }
                        else
                        {
                            try
                            {
                                // When the name is unchanged or differs only in letter case, pad
                                // names the same folder as Project.Pad, so the folder is first
                                // moved aside to a "_temp" name and then to pad.
                                Directory.Move(Project.Pad, Project.Pad + "_temp");
                                Directory.Move(Project.Pad + "_temp", pad);
                            }
                            catch (IOException)
                            {
                                // If the first move succeeded and the second failed, the folder is
                                // moved back from the "_temp" name.
                                if (Directory.Exists(Project.Pad + "_temp") && !Directory.Exists(Project.Pad))
                                {
                                    Directory.Move(Project.Pad + "_temp", Project.Pad);
                                }
                                ShowMessage("FOUT", "Sluit alle bestanden en mappen.", MessageDialogStyle.Affirmative);
                                // Skips writing info.xml and updating Pad so the Project keeps its
                                // old path.
                                doorgaan = false;
                            }
                            if (doorgaan)
                            {      
                                string info = Path.Combine(pad, "info.xml");
                                // Overwrites any existing info.xml; the name and group are kept
                                // only in the folder path, not in this file.
                                using (XmlWriter writer = XmlWriter.Create(info))
                                {
                                    writer.WriteStartDocument();
                                    writer.WriteStartElement("project");
                                    writer.WriteElementString("plaats", Project.Plaats);
                                    writer.WriteElementString("straat", Project.Straat);
                                    writer.WriteElementString("omschrijving", Project.Omschrijving);
                                    writer.WriteEndElement();
                                    writer.WriteEndDocument();
                                }
                                // Set after the move and write, so the caller sees the new path
                                // only when DialogResult is true.
                                Project.Pad = pad;
                                DialogResult = true;
                            }
                        }
                    }
                    else
                    {
                        ShowMessage("FOUT", "Ongeldige projectnaam.", MessageDialogStyle.Affirmative);;
                    }
                }
                catch (PathTooLongException)
                {
                    ShowMessage("FOUT", "Projectnaam te lang.", MessageDialogStyle.Affirmative);             
                }
            }
            else
            {
                ShowMessage("FOUT", "Ongeldige projectnaam", MessageDialogStyle.Affirmative);               
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        // Toon een bericht.
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            // Changes the window's shared dialog options, so the accented scheme applies to every
            // message shown from this window.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;

            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
