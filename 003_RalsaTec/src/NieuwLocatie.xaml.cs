/*
 * A dialog collects a new location's name, description, group, tool, type and coordinate pairs in
 * Locatie, then creates a folder for it under the configured test directory. The constructor
 * prefills group and tool when given, WindowLoaded fills whatever is still empty from the view
 * model's first entries, and Aanmaken checks the name, writes info.xml and adds tool subfolders
 * before closing with DialogResult true. Every error is reported through ShowMessage, and the
 * window stays open. CoordinatenWissen empties all coordinates when its selection changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RalsaTec
{
    public partial class NieuwLocatie : MetroWindow
    {
        /// <summary>
        /// Holds the entered data; Pad is set only after the folder and info.xml were created, just
        /// before DialogResult becomes true.
        /// </summary>
        public Project Locatie { get; set; }

        public NieuwLocatie(Groep Groep, Rekentool Rekentool)
        {
            Locatie = new Project
            {
                Coordinaten = new ObservableCollection<Coordinaat>()
            };

            // Three empty coordinates give the form three rows, and Aanmaken writes one coordinaat
            // element for each entry in the collection.
            Locatie.Coordinaten.Add(new Coordinaat());
            Locatie.Coordinaten.Add(new Coordinaat());
            Locatie.Coordinaten.Add(new Coordinaat());

            if (Groep != null)
            {
                Locatie.Groep = Groep;
            }

            // Only a tool of the test locations is taken; the form offers no other.
            if (Rekentool != null && Rekentool.Proeven)
            {
                Locatie.Rekentool = Rekentool;
            }

            // The form's fields are bound to Locatie, so it is made before them.
            InitializeComponent();
        }

        private void Aanmaken(object sender, RoutedEventArgs e)
        {
            // ViewModel.Static supplies the settings, the location groups, the tools and the
            // blocked names used below.
            ViewModel ViewModel = (ViewModel) DataContext;

            // The name must be non-empty and hold no character that Path.GetInvalidFileNameChars
            // lists, since it becomes a folder name.
            if (!string.IsNullOrEmpty(Locatie.Naam) && Locatie.Naam.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                string Directory = string.Empty;
                string Root = string.Empty;
                // The group at index 0 puts the location straight under ProevenDirectory; any
                // other group adds a level, so group "A" and name "B" give ProevenDirectory\A\B.
                if (ViewModel.Static.LocatieGroepen.IndexOf(Locatie.Groep).Equals(0))
                {
                    Directory = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Locatie.Naam);
                }
                else
                {
                    Root = Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Locatie.Groep.Naam);
                    Directory = Path.Combine(Root, Locatie.Naam);
                }

                try
                {
                    // Only the last folder name is compared with ZwarteLijst; the name "NUL" and
                    // names containing '/' are also refused.
                    if (!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(Directory).Name) && !Locatie.Naam.Contains("/") && !Locatie.Naam.Equals("NUL"))
                    {
                        if (System.IO.Directory.Exists(Directory))
                        {
                            // The dialog is not awaited, so the handler returns at once;
                            // DialogResult stays unset and the user can pick another name.
                            ShowMessage("FOUT", "\"" + Locatie.Naam + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                        }
                        else
                        {
                            double Breedtegraad = 0;
                            double Lengtegraad = 0;

                            // CreateDirectory also creates the group folder when it does not exist
                            // yet.
                            System.IO.Directory.CreateDirectory(Directory);

                            string Bestand = Path.Combine(Directory, "info.xml");
                            using (XmlWriter Xml = XmlWriter.Create(Bestand))
                            {
                                Xml.WriteStartDocument();
                                Xml.WriteStartElement("locatie");

                                Xml.WriteElementString("omschrijving", Locatie.Omschrijving);

                                // Tool and type are stored as their index in the lists, not by
                                // name; IndexOf gives -1 for an item not found in its list.
                                Xml.WriteElementString("rekentool", ViewModel.Static.Rekentools.IndexOf(Locatie.Rekentool).ToString());
                                Xml.WriteElementString("type", Locatie.Rekentool.Typen.IndexOf(Locatie.Type).ToString());

                                Xml.WriteStartElement("coordinaten");
                                foreach (Coordinaat Coordinaat in Locatie.Coordinaten)
                                {
                                    Xml.WriteStartElement("coordinaat");
                                    // The text is written as typed only if it parses as a double
                                    // in the invariant culture; otherwise the attribute is empty,
                                    // so each coordinaat keeps both attributes. The parsed number
                                    // itself is not used.
                                    if (double.TryParse(Coordinaat.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Breedtegraad))
                                    {
                                        Xml.WriteAttributeString("breedtegraad", Coordinaat.Breedtegraad);
                                    }
                                    else
                                    {
                                        Xml.WriteAttributeString("breedtegraad", string.Empty);
                                    }

                                    if (double.TryParse(Coordinaat.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out Lengtegraad))
                                    {
                                        Xml.WriteAttributeString("lengtegraad", Coordinaat.Lengtegraad);
                                    }
                                    else
                                    {
                                        Xml.WriteAttributeString("lengtegraad", string.Empty);
                                    }
                                    Xml.WriteEndElement();
                                }
                                Xml.WriteEndElement();

                                // Both measurement times start as default(DateTime), which this
                                // format renders as "0001 01 01 00:00".
                                Xml.WriteElementString("meting_begin", default(DateTime).ToString("yyyy MM dd HH:mm"));
                                Xml.WriteElementString("meting_eind", default(DateTime).ToString("yyyy MM dd HH:mm"));
                                Xml.WriteEndElement();
                                Xml.WriteEndDocument();
                            }

                            // A subfolder named after its Code is made for every tool with Proeven
                            // set, whichever tool was chosen.
                            foreach (Rekentool Rekentool in ViewModel.Static.Rekentools.Where(Parameter => Parameter.Proeven))
                            {
                                string Pad = Path.Combine(Directory, Rekentool.Code);
                                System.IO.Directory.CreateDirectory(Pad);
                            }

                            Locatie.Pad = Directory;
                            // Setting DialogResult closes the window when it was opened with
                            // ShowDialog.
                            DialogResult = true;
                        }
                    }
                    else
                    {
                        ShowMessage("FOUT", "Ongeldige locatienaam.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                }
                catch (PathTooLongException)
                { 
                    ShowMessage("FOUT", "Locatienaam te lang.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                catch (Exception Fout) when (Fout is IOException || Fout is UnauthorizedAccessException)
                {
                    ShowMessage("FOUT", Fout.Message, MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
            else
            {
                ShowMessage("FOUT", "Ongeldige locatienaam", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without creating anything.
            DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            var metroWindow = this;
            // The accented color scheme is stored on the window's own dialog options, so it stays
            // in place for later dialogs.
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;

            return await DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;

            if (Locatie.Groep == null)
            {
                // The first group and the first tool are the defaults, so both lists must be
                // non-empty when the window loads.
                Locatie.Groep = ViewModel.Static.LocatieGroepen[0];
            }

            if (Locatie.Rekentool == null)
            {
                Locatie.Rekentool = ViewModel.Static.Rekentools[0];
            }

            // The form starts with the tool's first type, as Aanmaken writes the index of a type.
            Locatie.Type = Locatie.Rekentool.Typen[0];
        }

        private void CoordinatenWissen(object sender, SelectionChangedEventArgs e)
        {
            foreach (Coordinaat Coordinaat in Locatie.Coordinaten)
            {
                // Both texts are emptied, but the number of coordinate rows stays the same.
                Coordinaat.Breedtegraad = string.Empty;
                Coordinaat.Lengtegraad = string.Empty;
            }
        }
    }
}
