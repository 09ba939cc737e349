/*
 * Dialog that renames or regroups a location's folder and rewrites its info.xml. Wijzigen checks
 * the name, builds the target path under ProevenDirectory, and refuses names on ZwarteLijst or
 * targets taken by another folder. It then moves the folder in two steps through a "_temp" name,
 * writes the location's data into the moved folder and only then updates Locatie.Pad and closes
 * with a true result. Each failure shows a message through ShowMessage and leaves the window open
 * so the user can correct the input.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Xml;
using Microsoft.Win32;
using System.IO.Compression;
using NGif;
using RalsaTec;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using Xceed.Wpf.Toolkit;
using System.Windows.Media.Animation;
using System.Globalization;

namespace RalsaTec
{
    public partial class WijzigLocatie : MetroWindow
    {
        /// <summary>
        /// The Project being edited: Wijzigen reads its name, group, tool, type and coordinates
        /// and, on success, replaces its Pad.
        /// </summary>
        public Project Locatie { get; set; }

        public WijzigLocatie(Project LocatieKopie)
        {
            // The form's fields are bound to Locatie, so it is set before them.
            Locatie = LocatieKopie;
            InitializeComponent();
        }

        private void Wijzigen(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = (ViewModel)DataContext;

            // The name must be non-empty and free of characters Windows forbids in file names; for
            // example "A:B" is rejected here because of the colon.
            if (!string.IsNullOrEmpty(Locatie.Naam) && Locatie.Naam.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0)
            {
                string Directory = string.Empty;

                string GroepDirectory = string.Empty;

                bool Succes = true;

                // A group at index 0 of LocatieGroepen places the location straight in
                // ProevenDirectory; any other group adds a folder level, e.g. root "C:\Proeven",
                // group "Noord", name "Loc1" gives "C:\Proeven\Noord\Loc1".
                if (ViewModel.Static.LocatieGroepen.IndexOf(Locatie.Groep).Equals(0))
                {
                    Directory = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Locatie.Naam);
                }
                else
                {
                    GroepDirectory = System.IO.Path.Combine(ViewModel.Static.Instellingen.ProevenDirectory, Locatie.Groep.Naam);
                    Directory = System.IO.Path.Combine(GroepDirectory, Locatie.Naam);
                }

                try
                {
                    // The last segment of the target path is the location name, which is compared
                    // against ZwarteLijst; building the DirectoryInfo can throw the
                    // PathTooLongException caught below.
                    if (!ViewModel.Static.ZwarteLijst.Contains(new DirectoryInfo(Directory).Name) && !Locatie.Naam.Contains("/"))
                    {
                        // An existing folder counts as a conflict only when it is not the
                        // location's current folder; the case-insensitive comparison lets a rename
                        // from "loc1" to "Loc1" pass.
                        if (System.IO.Directory.Exists(Directory) && !Locatie.Pad.Equals(Directory, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ShowMessage("FOUT", "\"" + Locatie.Naam + "\" bestaat al.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                        }
                        else
                        {
                            try
                            {
                                // Moving through a "_temp" name first means the final move always
                                // has a source and target that differ, which lets a change of only
                                // letter case go through.
                                System.IO.Directory.Move(Locatie.Pad, Locatie.Pad + "_temp");
                                System.IO.Directory.Move(Locatie.Pad + "_temp", Directory);
                            }
                            catch (IOException)
                            {
                                // If the first move succeeded and the second failed, the folder is
                                // moved back from the "_temp" name.
                                if (System.IO.Directory.Exists(Locatie.Pad + "_temp") && !System.IO.Directory.Exists(Locatie.Pad))
                                {
                                    System.IO.Directory.Move(Locatie.Pad + "_temp", Locatie.Pad);
                                }
                                ShowMessage("FOUT", "Sluit alle bestanden en mappen.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                                Succes = false;
                            }

                            if (Succes)
                            {
                                double LattitudeDouble = 0;
                                double LongitudeDouble = 0;

                                string XmlLocatie = System.IO.Path.Combine(Directory, "info.xml");

                                // XmlWriter.Create overwrites any info.xml in the target folder,
                                // producing a locatie element with omschrijving, rekentool, type
                                // and a coordinaten list.
                                using (XmlWriter writer = XmlWriter.Create(XmlLocatie))
                                {
                                    writer.WriteStartDocument();

                                    writer.WriteStartElement("locatie");

                                    writer.WriteElementString("omschrijving", Locatie.Omschrijving);
                                    // The tool and type are stored as list positions, not names,
                                    // so reading them back depends on the same list order; IndexOf
                                    // gives -1 for an item not in the list.
                                    writer.WriteElementString("rekentool", ViewModel.Static.Rekentools.IndexOf(Locatie.Rekentool).ToString());
                                    writer.WriteElementString("type", Locatie.Rekentool.Typen.IndexOf(Locatie.Type).ToString());

                                    writer.WriteStartElement("coordinaten");
                                    foreach (Coordinaat Coordinaat in Locatie.Coordinaten)
                                    {
                                        writer.WriteStartElement("coordinaat");

                                        // A coordinate text is written unchanged when it parses as
                                        // an invariant-culture number and as an empty attribute
                                        // otherwise; for example "abc" becomes breedtegraad="".
                                        if (double.TryParse(Coordinaat.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out LattitudeDouble))
                                        {
                                            writer.WriteAttributeString("breedtegraad", Coordinaat.Breedtegraad);
                                        }
                                        else
                                        {
                                            writer.WriteAttributeString("breedtegraad", string.Empty);
                                        }

                                        if (double.TryParse(Coordinaat.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out LongitudeDouble))
                                        {
                                            writer.WriteAttributeString("lengtegraad", Coordinaat.Lengtegraad);
                                        }
                                        else
                                        {
                                            writer.WriteAttributeString("lengtegraad", string.Empty);
                                        }

                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();

                                    writer.WriteEndElement();

                                    writer.WriteEndDocument();
                                }

                                // Pad changes only after the move and the file write have both
                                // succeeded, so it points at the folder that now holds the data.
                                Locatie.Pad = Directory;

                                DialogResult = true;
                            }
                        }
                    }
                    else
                    {
                        ShowMessage("FOUT", "Ongeldige locatienaam.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                }
                catch (PathTooLongException)
                {
                    // Raised when the combined path exceeds the system's length limit.
                    ShowMessage("FOUT", "Locatienaam te lang.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
            else
            {
                ShowMessage("FOUT", "Ongeldige locatienaam", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Same helper as in the delete dialog: sets the accented scheme on this window's dialog
        /// options and awaits the message dialog.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await metroWindow.ShowMessageAsync(title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }
    }
}
