/*
 * Creates a new project folder on disk from the values entered in the dialog. The project's group
 * comes from the constructor or, if none was given, from the first entry of the view model's group
 * list when the window loads. Aanmaken builds the target path under the projects directory, writes
 * info.xml, and creates one subfolder per calculation tool not marked Proeven. On success it
 * stores the path in Project.Pad and closes with DialogResult true. Otherwise it shows a message
 * and leaves the window open.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;

namespace RalsaTec
{
    public partial class NieuwProject : MetroWindow
    {
        /// <summary>
        /// Bound by the form. After a true DialogResult the caller can read Pad from it.
        /// </summary>
        public Project Project { get; set; }
        public NieuwProject(Groep Groep)
        {
            InitializeComponent();
            this.Project = new Project();

            // A null group is left for WindowLoaded to fill in.
            if (Groep != null)
                this.Project.Groep = Groep;
        }
        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)this.DataContext;

            // The name must be non-empty and contain no character that is invalid in a file name.
            if (!string.IsNullOrEmpty(this.Project.Naam) && this.Project.Naam.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                string NieuwProject = string.Empty;
                string NieuweGroep = string.Empty;

                // The group at index 0 places projects directly in ProjectenDirectory. Any other
                // group adds a folder: group "A" and name "B" give ProjectenDirectory\A\B.
                if(ViewModel.Static.Groepen.IndexOf(this.Project.Groep).Equals(0))
                {
                    NieuwProject = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, this.Project.Naam);
                }
                else
                {
                    // The group folder is not created separately, because CreateDirectory below
                    // also creates missing parent folders.
                    NieuweGroep = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, this.Project.Groep.Naam);
                    NieuwProject = Path.Combine(NieuweGroep, this.Project.Naam);
                }

                try
                {
                    DirectoryInfo DirectoryInfo = new DirectoryInfo(NieuwProject);
                    // DirectoryInfo.Name is the last path segment, which is what is looked up in
                    // ZwarteLijst.
                    if (!(ViewModel.Static.ZwarteLijst.Contains(DirectoryInfo.Name) && !this.Project.Naam.Contains("/")) || this.Project.Naam.Equals("NUL"))
                    {
                        // An existing folder is never overwritten.
                        if (Directory.Exists(NieuwProject))
                        {
                            this.ShowMessage("FOUT", "\"" + this.Project.Naam + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                        }
                        else
                        {
                            Directory.CreateDirectory(NieuwProject);

                            // This local is named Path, so System.IO.Path must be written in full
                            // from here on.
                            string Path = System.IO.Path.Combine(NieuwProject, "info.xml");
                            // The using block disposes the writer, which flushes info.xml before
                            // the tool folders are made.
                            using (XmlWriter Writer = XmlWriter.Create(Path))
                            {
                                Writer.WriteStartDocument();
                                Writer.WriteStartElement("project");
                                Writer.WriteElementString("plaats", this.Project.Plaats);
                                Writer.WriteElementString("straat", this.Project.Straat);
                                Writer.WriteElementString("omschrijving", this.Project.Omschrijving);
                                Writer.WriteEndElement();
                                Writer.WriteEndDocument();
                            }

                            // Each tool's Code becomes a subfolder name in the project.
                            foreach (Rekentool Parameter in ViewModel.Static.Rekentools.Where(Parameter => !Parameter.Proeven))
                            {
                                string Tool = System.IO.Path.Combine(NieuwProject, Parameter.Code);
                                Directory.CreateDirectory(Tool);
                            }

                            // Pad is set only after every folder and file has been created.
                            this.Project.Pad = NieuwProject;
                            this.DialogResult = true;
                        }
                    }
                    else
                    {
                        this.ShowMessage("FOUT", "Ongeldige projectnaam.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                }
                catch (PathTooLongException)
                {
                    // PathTooLongException is itself an IOException, so it must stay above the
                    // filtered catch to get its own message.
                    this.ShowMessage("FOUT", "Projectnaam te lang.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                catch (Exception Fout) when (Fout is IOException || Fout is UnauthorizedAccessException)
                {
                    // Any other I/O or permission failure shows the system's own message text.
                    this.ShowMessage("FOUT", Fout.Message, MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
            else { this.ShowMessage("FOUT", "Ongeldige projectnaam", MessageDialogStyle.Affirmative).ConfigureAwait(false); }
        }
        private void Annuleren(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        public async System.Threading.Tasks.Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            // Uses the Accented colour scheme here, unlike the surface dialog.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)this.DataContext;

            if (this.Project.Groep != null) { }
            else
            {
                // Falls back to the first group, which places the project directly in
                // ProjectenDirectory.
                this.Project.Groep = ViewModel.Static.Groepen[0];
            }
        }
    }
}
