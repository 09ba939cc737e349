using MahApps.Metro.Controls;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace RalsaTec
{
    /// <summary>
    /// Logica voor MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Copies the selected simulation of the selected project into a sibling folder with a free
        /// " kopie" name, carrying over only the data files and log, and marks the copy as having
        /// no results.
        /// </summary>
        private void SimulatieKopieren(object sender, RoutedEventArgs e)
        {
            // Laat toe om te kijken welke project elke simulatie heeft.
            var ProjectSelectie = ProjectenBoom.SelectedItem as TreeViewItem;
            if (ProjectSelectie == null) return;

            // Met het mapnaam aan de variabelen gegeven, kunnen we de mappaden opstellen.
            var ProjectGroepPad = string.Empty;
            // ProjectGroepPad stays empty for a project in the root folder; only ProjectPad is
            // used for the lookup below.
            var ProjectPad = string.Empty;
            // Als project geen subproject is (dus het's in de rootfolder)...
            if (ProjectSelectie.Parent.Equals(ProjectenBoom))
            {
                // The path is rebuilt from the tree header text, so the header must equal the
                // folder name for the project lookup to match.
                ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, ProjectSelectie.Header.ToString());
            }
            // Of in een groep/submap...
            else
            {
                // A project under a group sits one level deeper: ProjectenDirectory, then the
                // group header, then the project header.
                ProjectGroepPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (ProjectSelectie.Parent as TreeViewItem).Header.ToString());
                ProjectPad = Path.Combine(ProjectGroepPad, ProjectSelectie.Header.ToString());
            }

            // Het project kan opgemaakt worden op basis van het padnaam.
            var Project = ViewModel.Static.Projecten
                .Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

            // Indien een simulatie geselecteerd is en de kopieer-knop geklikt is; as SimulatieOpenen,
            // only a simulation of a tool the account opened.
            if (SimulatieTabel.SelectedItem != null && (SimulatieTabel.SelectedItem as Simulatie).Rekentool.Open)
            {
                // Opmaken van de geselecteerde simulatie als type simulatie.
                var SimulatieSelectie = SimulatieTabel.SelectedItem as Simulatie;
                // Omdat we met twee gelijke simulaties moeten aanvangen, kan een kloon van de geselecteerde simulatie gebruikt worden.
                // Gevolgd door naamswijziging om geen naamconflicten te ondervinden.
                var SimulatieKopie = SimulatieSelectie.Clone() as Simulatie;
                // The suffix grows until the folder name is free, e.g. "A kopie" taken gives "A
                // kopie kopie".
                var NaamSuffix = " kopie";
                // The test is on the folder, so a name already used by another simulation but
                // without a folder on disk is not detected.
                while (Directory.Exists(Path.Combine(Directory.GetParent(SimulatieSelectie.Pad).FullName, SimulatieSelectie.Naam + NaamSuffix)))
                {
                    NaamSuffix += " kopie";
                }
                // The copy lives beside the original, in the same parent folder.
                var SimulatieDestinatie = Path.Combine(Directory.GetParent(SimulatieSelectie.Pad).FullName, SimulatieSelectie.Naam + NaamSuffix);
                SimulatieKopie.Naam = SimulatieSelectie.Naam + NaamSuffix;
                SimulatieKopie.Pad = SimulatieDestinatie;
                // Result flags are cleared because result files are not copied.
                SimulatieKopie.Resultaten = false;
                SimulatieKopie.ReeksResultaten = false;
                SimulatieKopie.BuienResultaten = false;
                SimulatieKopie.LozingResultaten = false;

                // Er wordt een simulatiemap opgemaakt.
                Directory.CreateDirectory(SimulatieDestinatie);

                // Kopieer de gegevensbestanden en het logboek van de simulatiemap.
                var SourceDirectory = new DirectoryInfo(SimulatieSelectie.Pad);
                // Only files directly in the simulation folder are looked at; subfolders and their
                // contents are not copied.
                foreach (FileInfo file in SourceDirectory.GetFiles())
                {
                    // Names are compared case-sensitively, so "Info.xml" would be skipped.
                    if (file.Name.Equals("gegevens.xml") || file.Name.Equals("info.xml") ||
                        file.Name.Equals("inloop.xml") || file.Name.Equals("logboek.txt"))
                    {
                        // Overwrite is allowed since the destination folder was only just created.
                        file.CopyTo(Path.Combine(SimulatieDestinatie, file.Name), true);
                    }
                }

                // INDIEN ER EEN INFO.XML IS.
                string SimulatieInfoPad = Path.Combine(SimulatieDestinatie, "info.xml");
                // Without info.xml the copy still gets added, with only the object-level flags
                // cleared.
                if(File.Exists(SimulatieInfoPad))
                {
                    // If any node is missing, its assignment throws before Save, so nothing in the
                    // copied info.xml is changed.
                    try
                    {
                        // Wijzigen van simulatieresultaten.
                        // Elke node opmaken.
                        var SimulatieXmlDoc = new XmlDocument();
                        SimulatieXmlDoc.Load(SimulatieInfoPad);
                        // The "//" axes match these elements at any depth below a simulatie
                        // element, taking the first match.
                        XmlNode DatumSimulatie = SimulatieXmlDoc.SelectSingleNode("//simulatie//datum_simulatie");
                        XmlNode Resultaten = SimulatieXmlDoc.SelectSingleNode("//simulatie//resultaten");
                        XmlNode ReeksResultaten = SimulatieXmlDoc.SelectSingleNode("//simulatie//reeks_resultaten");
                        XmlNode BuienResultaten = SimulatieXmlDoc.SelectSingleNode("//simulatie//buien_resultaten");
                        XmlNode LozingResultaten = SimulatieXmlDoc.SelectSingleNode("//simulatie//lozing_resultaten");
                        // De datum wordt leeggemaakt en de resultaten op false gezet.
                        DatumSimulatie.InnerText = null;
                        // Stored as "False", the text bool.ToString gives.
                        Resultaten.InnerText = false.ToString();
                        ReeksResultaten.InnerText = false.ToString();
                        BuienResultaten.InnerText = false.ToString();
                        LozingResultaten.InnerText = false.ToString();
                        // Opslaan
                        SimulatieXmlDoc.Save(SimulatieInfoPad);
                    }
                    // Ontbrekende nodes in info.xml worden genegeerd.
                    catch(NullReferenceException)
                    {
                    }
                }

                // Toevoegen aan observablecollection van het huidige project.
                Project.Simulaties.Add(SimulatieKopie);
                // Om een snelle sortering te garanderen, wordt een manuele nieuwe cache gemaakt van gesorteerde gegevens.
                // Dit is op basis van gefilterde en datumgewijzigde criteria.
                Project.Simulaties = new ObservableCollection<Simulatie>(Project.Simulaties
                    .OrderByDescending(Parameter => Parameter.Filter)
                    .ThenByDescending(Parameter => Parameter.DatumGewijzigd));
            }
        }
    }
}
