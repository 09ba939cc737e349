/*
 * Loads a selected simulation into the main window from a background worker. It finds the project
 * or location that owns the simulation, makes its calculation tool active, and reads gegevens.xml
 * from the simulation folder into the shared ViewModel.Input collections section by section.
 * Window controls and several observable collections are changed through Dispatcher.Invoke, while
 * most parameter values are written directly from the worker thread. Each file section has its own
 * NullReferenceException catch, so a damaged file still loads in part. Afterwards the stored
 * results are either read or removed, and the tab and column bindings for the tool type are set.
 */
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml;
using Microsoft.Maps.MapControl.WPF.Core;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RalsaTec.Properties;
using System.ComponentModel.Design;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        #region SimulatieLezen
        /// <summary>
        /// Methode voor het inlezen van een geselecteerde simulatie.
        /// </summary>
        void SimulatieLezen(object sender, DoWorkEventArgs e)
        {
            // DoWorkEventArgs.Argument carries the value passed to RunWorkerAsync. Only a
            // Simulatie is handled; any other value returns without touching the window or the
            // view model.
            object Argument = e.Argument;

            if (Argument is Simulatie SimulatieSelectie)
            {
                // Both the rows and their definitions are removed from the customised-surface grid
                // on the UI thread. This happens first, so nothing from a previously opened
                // simulation is left in the grid when OppervlakkenAangepastLaden runs further
                // down.
                Dispatcher.Invoke(new Action(() =>
                {
                    AangepasteOppervlakken.RowDefinitions.Clear();
                    AangepasteOppervlakken.Children.Clear();
                }));

                // These scratch values are shared by all the loops below. A missing XML attribute
                // throws before TryParse can assign, so the previous node's value stays in the
                // variable. An attribute that is present but does not parse sets the variable to 0
                // or false instead.
                string OppervlakOmschrijving = string.Empty;
                string OppervlakGrootte = string.Empty;
                // -1 means the surface has no facility number. It is set back to -1 only when a
                // nested surface lacks its voorziening attribute.
                int OppervlakVoorziening = -1;
                double PercentageGrootte = 0;
                double OppervlakGrootteDouble = 0;
                int ResultaatInt = 0;
                double VerhardAangepast = 0;
                DateTime ResultaatDateTime = new DateTime();
                bool ResultaatBool = false;
                bool Actief = false;
                // TypeBuien and TypeBuienParameters are matched by index. The rain-event loop
                // reads the element named by TypeBuien[i], in lower case, into
                // TypeBuienParameters[i]; for example, index 1 reads //buien//extreem//bui into
                // ExtremeBuien.
                string[] TypeBuien = { "Regulier", "Extreem", "Aangepast" };
                ObservableCollection<BuiParameter>[] TypeBuienParameters = { ViewModel.Input.ReguliereBuien, ViewModel.Input.ExtremeBuien, ViewModel.Input.AangepasteBuien };
                Project Project = null;

                // A tool marked Proeven keeps its simulations under the locations; any other tool
                // keeps them under the projects. The first owner whose Simulaties contains the
                // selection is used. When none is found, ActieveProject keeps the previously
                // active project, and the results check below reads discharges and measuring
                // points from it.
                if (SimulatieSelectie.Rekentool.Proeven)
                {
                    Project = ViewModel.Static.Locaties.Where(Parameter => Parameter.Simulaties.Contains(SimulatieSelectie)).FirstOrDefault();
                }
                else
                {
                    Project = ViewModel.Static.Projecten.Where(Parameter => Parameter.Simulaties.Contains(SimulatieSelectie)).FirstOrDefault();
                }

                //Actieve rekentool instellen.
                ViewModel.Static.Instellingen.ActieveRekentool = SimulatieSelectie.Rekentool;

                //Huidig project instellen.
                if (Project != null)
                {
                    ViewModel.Static.Instellingen.ActieveProject = Project;
                }

                //Plattegrond initialiseren.
                if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                {
                    // WPF objects belong to the thread that creates them, so the floor-plan window
                    // for a land-use tool is built on the UI thread. It takes the main window's
                    // DataContext and is not kept on top of other windows.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        Plattegrond = new Plattegrond(this)
                        {
                            DataContext = DataContext,
                            Bovengronds = ViewModel.Static.Instellingen.ActieveRekentool.Bovengronds,
                            // The underground level is offered only when the tool has a group for it.
                            Ondergronds = ViewModel.Static.Instellingen.ActieveRekentool.Ondergronds && ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Any(Parameter => Parameter.Niveau.Equals(1)),
                            Topmost = false,
                        };
                    }));
                }

                // Tools with Stoffen switch on the Bool of the first series parameter. For any
                // other tool, a detail page left on tab 3 or 4 is moved back to tab 0, and any
                // other selected tab stays.
                if (ViewModel.Static.Instellingen.ActieveRekentool.Stoffen)
                {
                    ViewModel.Input.ReeksParameters[0].Bool = true;
                }
                else
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (SimulatieDetailPaginaTab.SelectedIndex.Equals(3) || SimulatieDetailPaginaTab.SelectedIndex.Equals(4))
                        {
                            SimulatieDetailPaginaTab.SelectedIndex = 0;
                        }
                    }));
                }

                // VoorzieningSelectie starts off for every opened simulation, and MultiVoorziening
                // is copied from the tool. ActieveSimulatie is set before anything reads
                // ActieveSimulatie.Pad, which is used below to find inloop.xml and gegevens.xml.
                ViewModel.Static.Instellingen.VoorzieningSelectie = false;
                ViewModel.Static.Instellingen.MultiVoorziening = ViewModel.Static.Instellingen.ActieveRekentool.MultiVoorziening;
                ViewModel.Static.Instellingen.ActieveSimulatie = SimulatieSelectie;

                //Eerste tabblad instellen bij opening simulatie.
                Dispatcher.Invoke(new Action(() =>
                {
                    // When the tool hides the schematic and the detail page has no selection (-1)
                    // or shows tab 0, tab 1 is chosen; a selection on any other tab is kept. The
                    // customised-inflow control is enabled for every tool.
                    if (ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringZichtbaar.Equals(Visibility.Collapsed) && (SimulatieDetailPaginaTab.SelectedIndex.Equals(-1) || SimulatieDetailPaginaTab.SelectedIndex.Equals(0)))
                    {
                        SimulatieDetailPaginaTab.SelectedIndex = 1;
                    }

                    InloopAangepast.IsEnabled = true;
                }));

                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // inloop.xml is optional. A FileNotFoundException only skips reading into
                        // InloopAangepast, and OppervlakkenAangepastLaden still runs in the same
                        // UI call. The customised surfaces read from gegevens.xml later take their
                        // percentages from InloopAangepast, so this step has to come first.
                        InloopInlezen(System.IO.Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "inloop.xml"), ViewModel.Input.InloopAangepast, false);
                    }
                    catch (FileNotFoundException) { }

                    OppervlakkenAangepastLaden(false);
                }));

                OverzichtSelectieLaden();

                try
                {
                    //Inlezen gegevens vanuit het XML bestand.
                    string GegevensBestand = System.IO.Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "gegevens.xml");

                    // Without gegevens.xml, the else branch at the end only adds a default
                    // facility and the default precipitation series. With the file, each section
                    // below reads one part of it.
                    if (File.Exists(GegevensBestand))
                    {
                        XmlDocument Document = new XmlDocument();
                        Document.Load(GegevensBestand);

                        // Facilities, land uses and areas share this single try. A
                        // NullReferenceException anywhere in them stops the remaining nodes of all
                        // three. The sections after it (exposures, pollutants, soil, fountain,
                        // surfaces, series, rain events, floor plan) each have their own try and
                        // still run.
                        try
                        {
                            //Build en versie van de rekentuin instellen.
                            XmlNode gegevens = Document.SelectSingleNode("//gegevens");
                            // SimulatieOud and its message start cleared for each load. The
                            // simulation counts as old when the versie attribute is missing or its
                            // value is below 0.55. An unparsable version becomes 0, so it also
                            // counts as old.
                            SimulatieOud = false;
                            SimulatieOudBericht = string.Empty;
                            // Build and Versie stay 0 when their attributes are absent, and the
                            // land-use code conversion treats 0 as the lowest build. For example,
                            // a file with versie 0.56 and no build attribute goes through all
                            // three build steps.
                            int Build = 0;
                            double Versie = 0;

                            try
                            {
                                // A missing build attribute throws on .Value before parsing. The
                                // empty catch leaves Build at 0 and, unlike a missing versie, does
                                // not mark the simulation as old.
                                int.TryParse(gegevens.Attributes["build"].Value, out Build);
                            }
                            catch (NullReferenceException)
                            {
                            }

                            try
                            {
                                // The invariant culture makes the dot the decimal separator
                                // whatever the system locale, so "0.56" is read as 0.56. Under a
                                // culture that uses the dot as a thousands separator, it could
                                // instead come out as 56.
                                double.TryParse(gegevens.Attributes["versie"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Versie);
                            }
                            catch (NullReferenceException)
                            {
                                SimulatieOud = true;
                            }

                            if (Versie < 0.55)
                            {
                                SimulatieOud = true;
                            }

                            //XML: voorzieningen
                            XmlNodeList Voorzieningen = Document.SelectNodes("//gegevens//voorzieningen//voorziening");
                            // Both facility loops share these two values. A node without actief or
                            // afkoppelpercentage takes the value left by the node before it, and
                            // the first such node gets true and 0.
                            bool VoorzieningActief = true;
                            double AfkoppelPercentage = 0;

                            //XML: gemaaktkeuzes
                            if (!ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    //Multi enkel voorzieningen laden.
                                    if (ViewModel.Static.Instellingen.ActieveRekentool.MultiVoorziening)
                                    {
                                        // The facility part is the first system part flagged
                                        // Voorziening, or null when the tool has none. Each
                                        // facility created from the file refers to this same part
                                        // object.
                                        var VoorzieningOnderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Voorziening).FirstOrDefault();

                                        //Meerdere voorzieningen toevoegen vanuit het project bestand.
                                        foreach (XmlNode VoorzieningNode in Voorzieningen)
                                        {
                                            // The same parsing rule applies per node: unparsable
                                            // actief gives false, unparsable afkoppelpercentage
                                            // gives 0, and a missing attribute keeps the previous
                                            // node's value.
                                            try
                                            {
                                                bool.TryParse(VoorzieningNode.Attributes["actief"].Value, out VoorzieningActief);
                                            }
                                            catch (NullReferenceException)
                                            {
                                            }

                                            try
                                            {
                                                double.TryParse(VoorzieningNode.Attributes["afkoppelpercentage"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out AfkoppelPercentage);
                                            }
                                            catch (NullReferenceException)
                                            {
                                            }

                                            // omschrijving is required. A node without it throws
                                            // inside the UI call, which ends the whole facility,
                                            // land-use and area section. Facilities are appended
                                            // to whatever Voorzieningen already holds; the list is
                                            // not cleared here.
                                            ViewModel.Input.Voorzieningen.Add(new Voorziening()
                                            {
                                                Omschrijving = VoorzieningNode.Attributes["omschrijving"].Value,
                                                Groep = null,
                                                Actief = VoorzieningActief,
                                                AfkoppelPercentage = AfkoppelPercentage,
                                                Onderdeel = VoorzieningOnderdeel,
                                            });
                                        }

                                        //Standaard voorziening toevoegen.
                                        if (ViewModel.Input.Voorzieningen.Count.Equals(0))
                                        {
                                            // When neither the file nor earlier loading produced a
                                            // facility, one named "voorziening" is added, so a
                                            // multi-facility tool leaves this step with at least
                                            // one facility.
                                            ViewModel.Input.Voorzieningen.Add(new Voorziening()
                                            {
                                                Omschrijving = "voorziening",
                                                Groep = null,
                                                Onderdeel = VoorzieningOnderdeel,
                                            });
                                        }
                                    }

                                    //Systeemonderdelen laden
                                    SysteemOnderdelenLaden();
                                }));
                            }
                            else
                            {
                                //XML: grondgebruiken
                                XmlNodeList Grondgebruiken = Document.SelectNodes("/gegevens/grondgebruiken/grondgebruik");
                                // These are declared outside the loop. A land use whose group or
                                // kind code is not found in the tool keeps the group and kind
                                // resolved for the land use before it, and the first land use
                                // keeps null.
                                SysteemOnderdeelGroep DirectAfvoerGroep = null;
                                SysteemOnderdeelSoort DirectAfvoerSoort = null;

                                foreach (XmlNode Grondgebruik in Grondgebruiken)
                                {
                                    // omschrijving, groep and soort are required. A missing one
                                    // throws, and the section's catch then stops all remaining
                                    // land uses, the areas and the facility copy loop.
                                    string GrondgebruikOmschrijving = Grondgebruik.Attributes["omschrijving"].Value;
                                    string GrondgebruikGroep = Grondgebruik.Attributes["groep"].Value;
                                    string GrondgebruikSoort = Grondgebruik.Attributes["soort"].Value;

                                    // Land-use codes from files below version 0.57 are converted
                                    // in steps chosen by build number. The steps run one after
                                    // another on the same variables, so a code can move more than
                                    // once. For example, build 0, group A, kind "e" becomes "f" in
                                    // the first step and "d" in the third.
                                    if (Versie < 0.57)
                                    {
                                        if (Build < 1)
                                        {
                                            // Inside one switch each old code is mapped only once.
                                            // In group A, "a" becomes "c" and does not then turn
                                            // into "b" through the case for "c".
                                            switch (GrondgebruikGroep)
                                            {
                                                case "A":
                                                    switch (GrondgebruikSoort)
                                                    {
                                                        case "a":
                                                            GrondgebruikSoort = "c";
                                                            break;
                                                        case "b":
                                                            GrondgebruikSoort = "e";
                                                            break;
                                                        case "c":
                                                            GrondgebruikSoort = "b";
                                                            break;
                                                        case "e":
                                                            GrondgebruikSoort = "f";
                                                            break;
                                                    }
                                                    break;
                                                case "B":
                                                    switch (GrondgebruikSoort)
                                                    {
                                                        case "c":
                                                            GrondgebruikSoort = "b";
                                                            break;
                                                        case "d":
                                                            GrondgebruikSoort = "c";
                                                            break;
                                                    }
                                                    break;
                                            }
                                        }

                                        // Below build 2, every kind in group S becomes "c", and
                                        // groups Q and R are merged into S as kinds "b" and "a". A
                                        // former Q or R land use is therefore looked up under
                                        // group S.
                                        if (Build < 2)
                                        {
                                            switch (GrondgebruikGroep)
                                            {
                                                case "S":
                                                    GrondgebruikSoort = "c";
                                                    break;
                                                case "Q":
                                                    GrondgebruikGroep = "S";
                                                    GrondgebruikSoort = "b";
                                                    break;
                                                case "R":
                                                    GrondgebruikGroep = "S";
                                                    GrondgebruikSoort = "a";
                                                    break;
                                            }
                                        }

                                        // Here the checks are separate ifs that run in sequence.
                                        // In group A, "d" becomes "c", and "e" or "f" becomes "d".
                                        // In groups C and E, "b" is tested before "c", so "c" ends
                                        // at "b" and not at "a".
                                        if (Build < 3)
                                        {
                                            switch (GrondgebruikGroep)
                                            {
                                                case "A":
                                                    if (GrondgebruikSoort.Equals("d"))
                                                    {
                                                        GrondgebruikSoort = "c";
                                                    }

                                                    if (GrondgebruikSoort.Equals("e"))
                                                    {
                                                        GrondgebruikSoort = "d";
                                                    }
                                                    else if (GrondgebruikSoort.Equals("f"))
                                                    {
                                                        GrondgebruikSoort = "d";
                                                    }
                                                    break;
                                                case "B":
                                                    if (GrondgebruikSoort.Equals("c"))
                                                    {
                                                        GrondgebruikSoort = "b";
                                                    }
                                                    break;
                                                case "C":
                                                    if (GrondgebruikSoort.Equals("b"))
                                                    {
                                                        GrondgebruikSoort = "a";
                                                    }

                                                    if (GrondgebruikSoort.Equals("c"))
                                                    {
                                                        GrondgebruikSoort = "b";
                                                    }
                                                    break;
                                                case "D":
                                                    if (GrondgebruikSoort.Equals("b"))
                                                    {
                                                        GrondgebruikSoort = "a";
                                                    }
                                                    break;
                                                case "E":
                                                    if (GrondgebruikSoort.Equals("b"))
                                                    {
                                                        GrondgebruikSoort = "a";
                                                    }

                                                    if (GrondgebruikSoort.Equals("c"))
                                                    {
                                                        GrondgebruikSoort = "b";
                                                    }
                                                    break;
                                            }
                                        }
                                    }

                                    // Both flags start false for each land use. They are parsed in
                                    // one try, so when bebouwd is missing, particulier is not read
                                    // either and stays false.
                                    bool Bebouwd = false;
                                    bool Particulier = false;

                                    try
                                    {
                                        bool.TryParse(Grondgebruik.Attributes["bebouwd"].Value, out Bebouwd);
                                        bool.TryParse(Grondgebruik.Attributes["particulier"].Value, out Particulier);
                                    }
                                    catch (NullReferenceException)
                                    {
                                    }

                                    // The group is looked up by code in the active tool and, when
                                    // found, the kind by code within that group. Each query runs
                                    // twice: once to test for a match and once to take it.
                                    if (ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Where(Parameter => Parameter.Code.Equals(GrondgebruikGroep)).FirstOrDefault() != null)
                                    {
                                        DirectAfvoerGroep = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Where(Parameter => Parameter.Code.Equals(GrondgebruikGroep)).FirstOrDefault();

                                        if (DirectAfvoerGroep.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(GrondgebruikSoort)).FirstOrDefault() != null)
                                        {
                                            DirectAfvoerSoort = DirectAfvoerGroep.SysteemOnderdeelSoorten.Where(Parameter => Parameter.Code.Equals(GrondgebruikSoort)).FirstOrDefault();
                                        }
                                    }

                                    // Each land use becomes one VoorzieningGroep holding its
                                    // description, flags, resolved group and kind. Its cells are
                                    // added to Rechthoeken below before it is handed to the UI.
                                    VoorzieningGroep VoorzieningGroep = new VoorzieningGroep()
                                    {
                                        Omschrijving = GrondgebruikOmschrijving,
                                        Bebouwd = Bebouwd,
                                        Particulier = Particulier,
                                        Groep = DirectAfvoerGroep,
                                        Soort = DirectAfvoerSoort,
                                    };

                                    try
                                    {
                                        // peil is copied only when the attribute exists, is not
                                        // blank and the resolved group allows a level. It is
                                        // parsed and written back in invariant form, so "1.50" is
                                        // stored as "1.5" and "abc" as "0". Without a resolved
                                        // group, the NullReferenceException is ignored and no
                                        // level is set.
                                        if (Grondgebruik.Attributes["peil"] != null)
                                        {
                                            if (DirectAfvoerGroep.Peil && !string.IsNullOrWhiteSpace(Grondgebruik.Attributes["peil"].Value))
                                            {
                                                double.TryParse(Grondgebruik.Attributes["peil"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Peil);
                                                VoorzieningGroep.Peil = Peil.ToString(CultureInfo.InvariantCulture);
                                            }
                                        }
                                    }
                                    catch (NullReferenceException)
                                    {
                                    }

                                    //XML: rechthoeken
                                    XmlNode GrondgebruikRechthoeken = Grondgebruik.FirstChild;
                                    // The first child of a land use holds its floor-plan cells,
                                    // and each cell's niveau, rij and kolom become one
                                    // PlattegrondRechthoek. A cell missing one of these attributes
                                    // throws and ends the section, while a value that does not
                                    // parse gives 0.
                                    int Niveau = 0;
                                    int Rij = 0;
                                    int Kolom = 0;

                                    foreach (XmlNode GrondgebruikRechthoek in GrondgebruikRechthoeken.ChildNodes)
                                    {
                                        int.TryParse(GrondgebruikRechthoek.Attributes["niveau"].Value, out Niveau);
                                        int.TryParse(GrondgebruikRechthoek.Attributes["rij"].Value, out Rij);
                                        int.TryParse(GrondgebruikRechthoek.Attributes["kolom"].Value, out Kolom);

                                        PlattegrondRechthoek Rechthoek = new PlattegrondRechthoek()
                                        {
                                            Niveau = Niveau,
                                            Rij = Rij,
                                            Kolom= Kolom,
                                        };
                                        VoorzieningGroep.Rechthoeken.Add(Rechthoek);
                                    }

                                    // Land uses are handed to VoorzieningGroepToevoegen one at a
                                    // time on the UI thread. The area loop below looks up groups
                                    // in VoorzieningGroepen by description only after every land
                                    // use has been handed over.
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        VoorzieningGroepToevoegen(VoorzieningGroep, null);
                                    }));
                                }

                                //XML: gebieden.
                                XmlNodeList Gebieden = Document.SelectNodes("//gegevens//gebieden//gebied");

                                foreach (XmlNode GebiedNode in Gebieden)
                                {
                                    // Each area needs a code. grafiek is true when the attribute
                                    // is absent, and false when it is present but not "true" in
                                    // any letter case, because a failed parse sets false.
                                    string GebiedCode = GebiedNode.Attributes["code"].Value;
                                    bool Grafiek = true;

                                    if (GebiedNode.Attributes["grafiek"] != null)
                                    {
                                        bool.TryParse(GebiedNode.Attributes["grafiek"].Value, out Grafiek);
                                    }

                                    //XML: gebieden.
                                    ObservableCollection<VoorzieningGroep> Groepen = new ObservableCollection<VoorzieningGroep>();
                                    // The first child of an area lists its land uses by
                                    // description. Descriptions not found in VoorzieningGroepen
                                    // are skipped. A found group is added as the existing object,
                                    // so the area and the list share the same instance.
                                    XmlNode GebiedGroepen = GebiedNode.FirstChild;

                                    foreach (XmlNode VoorzieningGroep in GebiedGroepen.ChildNodes)
                                    {
                                        //Controleren of een gevonden voorzieninggroep aanwezig is in een gebied.
                                        if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningGroep.Attributes["omschrijving"].Value)).FirstOrDefault() != null)
                                        {
                                            //Toevoegen van de voorzieninggroep aan het gebied.
                                            Groepen.Add(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningGroep.Attributes["omschrijving"].Value)).FirstOrDefault());
                                        }
                                    }

                                    // Areas are added on the UI thread as they are read. Once all
                                    // are in, Gebieden is assigned a new collection ordered by
                                    // code, so codes B, A, C end up as A, B, C.
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        ViewModel.Input.Gebieden.Add(new Gebied()
                                        {
                                            Code = GebiedCode,
                                            Grafiek = Grafiek,
                                            Groepen = Groepen,
                                        });
                                    }));
                                }

                                //Sorteren van de gebieden.
                                ViewModel.Input.Gebieden = new ObservableCollection<Gebied>(ViewModel.Input.Gebieden.OrderBy(Parameter => Parameter.Code));
                            }

                            // For every tool type, each facility node is matched to an existing
                            // facility, which then takes the node's active state, decoupling
                            // percentage and parameters. The description is rewritten first, and
                            // the lookup uses the rewritten name.
                            foreach (XmlNode VoorzieningNode in Voorzieningen)
                            {
                                string VoorzieningOmschrijving = VoorzieningNode.Attributes["omschrijving"].Value;

                                // For tool type 1, "infiltratie krat" and "infiltratie cunet" are
                                // renamed. If the tool is also marked Proeven, the checks further
                                // down shorten them again, so "infiltratie krat" becomes
                                // "voorziening element" and then "element".
                                if (VoorzieningOmschrijving.Equals("infiltratie krat") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(1))
                                {
                                    VoorzieningOmschrijving = "voorziening element";
                                }

                                if (VoorzieningOmschrijving.Equals("infiltratie cunet") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(1))
                                {
                                    VoorzieningOmschrijving = "voorziening cunet";
                                }

                                // For land-use tools, the prefix and its trailing space are
                                // removed. The unpaved check comes first, so "onverhard oppervlak
                                // x" becomes "x" and the paved check then has nothing to replace.
                                // "verhard oppervlak x" is handled by the second check alone.
                                if (VoorzieningOmschrijving.Contains("onverhard oppervlak") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                {
                                    VoorzieningOmschrijving = VoorzieningOmschrijving.Replace("onverhard oppervlak ", "");
                                }

                                if (VoorzieningOmschrijving.Contains("verhard oppervlak") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                {
                                    VoorzieningOmschrijving = VoorzieningOmschrijving.Replace("verhard oppervlak ", "");
                                }

                                //Als naam in lijst niet voorkomt vervangen.
                                if (VoorzieningOmschrijving.Equals("voorziening element") && ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
                                {
                                    VoorzieningOmschrijving = "element";
                                }

                                if (VoorzieningOmschrijving.Equals("voorziening cunet") && ViewModel.Static.Instellingen.ActieveRekentool.Proeven)
                                {
                                    VoorzieningOmschrijving = "cunet";
                                }

                                // The group is read only for land-use tools. For any other tool it
                                // stays empty, which selects the lookup by description alone
                                // below.
                                string VoorzieningGroep = string.Empty;

                                if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                {
                                    try
                                    {
                                        VoorzieningGroep = VoorzieningNode.Attributes["groep"].Value;
                                    }
                                    catch (NullReferenceException)
                                    {
                                    }
                                }

                                try
                                {
                                    // actief is read again because this loop is a separate pass
                                    // over the nodes. The variable is still shared, so a node
                                    // without actief takes the state of the node before it.
                                    bool.TryParse(VoorzieningNode.Attributes["actief"].Value, out VoorzieningActief);
                                }
                                catch (NullReferenceException)
                                {
                                }

                                if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                {
                                    // For land-use tools, the facility name becomes "element" when
                                    // its group resolves to code S, or to code D and the name
                                    // contains "voorziening". The null-conditional chain makes an
                                    // unknown group, or one without a resolved Groep, match
                                    // neither case.
                                    if (VoorzieningOmschrijving.Contains("voorziening") && ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningGroep)).FirstOrDefault()?.Groep?.Code == "D")
                                    {
                                        VoorzieningOmschrijving = "element";
                                    }
                                    else if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningGroep)).FirstOrDefault()?.Groep?.Code == "S")
                                    {
                                        VoorzieningOmschrijving = "element";
                                    }
                                }

                                int VoorzieningIndex = -1;

                                // With a group name, a facility must match both its own
                                // description and its group's description. Without one, the first
                                // facility with that description is taken. When nothing matches,
                                // the index is -1 and the node is skipped.
                                if (!string.IsNullOrWhiteSpace(VoorzieningGroep))
                                {
                                    VoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOmschrijving) && Parameter.Groep.Omschrijving.Equals(VoorzieningGroep)).FirstOrDefault());
                                }
                                else
                                {
                                    VoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOmschrijving)).FirstOrDefault());
                                }

                                if (!VoorzieningIndex.Equals(-1))
                                {
                                    // The active state and decoupling percentage are written both
                                    // to the facility and to its numeric row in
                                    // VoorzieningGegevens at the same index. That row must contain
                                    // an afkoppelpercentage entry; otherwise the lookup yields
                                    // null and the section's catch ends all remaining nodes.
                                    ViewModel.Input.Voorzieningen[VoorzieningIndex].Actief = VoorzieningActief;

                                    try
                                    {
                                        double.TryParse(VoorzieningNode.Attributes["afkoppelpercentage"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out AfkoppelPercentage);
                                    }
                                    catch (NullReferenceException)
                                    {
                                    }

                                    ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals("afkoppelpercentage")).FirstOrDefault().Double = AfkoppelPercentage;
                                    ViewModel.Input.Voorzieningen[VoorzieningIndex].AfkoppelPercentage = AfkoppelPercentage;

                                    // Each child element is one parameter, named by its element
                                    // name, with its inner text as the value. Each parameter has
                                    // its own try, so a failing parameter is skipped and the next
                                    // one is still read.
                                    foreach (XmlNode VoorzieningParameter in VoorzieningNode.ChildNodes)
                                    {
                                        try
                                        {
                                            // Parameter names the facility knows take the branch
                                            // below. Names it does not have go to the else branch,
                                            // where only deb_aan and deb_led2 are carried over
                                            // into other parameters.
                                            if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault() != null)
                                            {
                                                // For files below build 2 in a land-use tool,
                                                // brg_bak on a facility in group S, kind b, sets
                                                // bod_niv to mvd_niv minus brg_bak divided by 1000.
                                                // For example, mvd_niv "0.5" and brg_bak "200" give
                                                // bod_niv "0.3". The brg_bak value then still goes
                                                // through the checks below.
                                                if (VoorzieningParameter.Name.Equals("brg_bak") && Build < 2 && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                                {
                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Groep.Groep.Code.Equals("S") && ViewModel.Input.Voorzieningen[VoorzieningIndex].Groep.Soort.Code.Equals("b"))
                                                    {
                                                        double.TryParse(VoorzieningParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out VerhardAangepast);
                                                        double.TryParse(ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double ResultaatHoogte);
                                                        ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double = (ResultaatHoogte - (VerhardAangepast / 1000)).ToString(CultureInfo.InvariantCulture);
                                                    }
                                                }

                                                //Controle of opslaan ingeschakeld is.
                                                if (VoorzieningParameter.Name.Equals("brg_bak") && !ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().Opslaan)
                                                {
                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                    {
                                                        ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double = VoorzieningParameter.InnerText;

                                                        if (ViewModel.Input.GegevensVoorziening.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(VoorzieningParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
                                                            ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double = Waarde;
                                                        }
                                                    }
                                                }

                                                // A deb_led2 without Opslaan is moved into deb_led
                                                // in the same way. The else belongs to this check
                                                // alone, so a brg_bak handled above also reaches the
                                                // general branch, where its false Opslaan flag stops
                                                // it.
                                                if (VoorzieningParameter.Name.Equals("deb_led2") && !ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().Opslaan)
                                                {
                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault() != null)
                                                    {
                                                        ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = VoorzieningParameter.InnerText;

                                                        if (ViewModel.Input.GegevensVoorziening.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(VoorzieningParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
                                                            ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = Waarde;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // This general branch handles stored parameters. A
                                                    // name that is a facility data column gets its
                                                    // parsed number in the numeric row. The text is then
                                                    // tried as a boolean, and otherwise stored as an
                                                    // integer, as text or as raw text, depending on its
                                                    // name.
                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().Opslaan)
                                                    {
                                                        if (ViewModel.Input.GegevensVoorziening.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(VoorzieningParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
                                                            ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().Double = Waarde;
                                                        }

                                                        // Text that bool.TryParse accepts, such as "True" or
                                                        // "false", is stored only as Bool and skips all
                                                        // integer and text handling.
                                                        if (bool.TryParse(VoorzieningParameter.InnerText, out ResultaatBool))
                                                        {
                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().Bool = ResultaatBool;
                                                        }
                                                        else
                                                        {
                                                            // ResultaatInt is shared and is set here for every
                                                            // non-boolean value. Integers such as "-1" or "3"
                                                            // are read as written, while "0.5" or any other text
                                                            // gives 0.
                                                            int.TryParse(VoorzieningParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out ResultaatInt);

                                                            // Names in this list are stored as Int. Any name
                                                            // containing "vrm" also counts, so elm_vrm is
                                                            // handled here.
                                                            if (VoorzieningParameter.Name.Equals("led") || VoorzieningParameter.Name.Equals("led2") || VoorzieningParameter.Name.Equals("ovl") || VoorzieningParameter.Name.Equals("drl") || VoorzieningParameter.Name.Equals("drl2") || VoorzieningParameter.Name.Equals("wos") || VoorzieningParameter.Name.Contains("vrm") || VoorzieningParameter.Name.Equals("elm_pos") || VoorzieningParameter.Name.Equals("fou_aan") || VoorzieningParameter.Name.Equals("dbt_hgt_led") || VoorzieningParameter.Name.Equals("dbt_hgt_led2") || VoorzieningParameter.Name.Equals("dbt_hgt_ovl"))
                                                            {
                                                                // elm_pos on a facility that allows soil improvement
                                                                // sets the shapes of its cunet, which is the
                                                                // facility whose part has a TopLaag equal to this
                                                                // facility's description. A value of 0 activates
                                                                // only "trapezium", 1 activates only "rond", and
                                                                // other values change nothing. The shapes belong to
                                                                // the active tool's system part, not to the
                                                                // facility.
                                                                if (VoorzieningParameter.Name.Equals("elm_pos"))
                                                                {
                                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Onderdeel.GrondverbeteringMogelijk)
                                                                    {
                                                                        Voorziening Cunet = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(ViewModel.Input.Voorzieningen[VoorzieningIndex].Omschrijving)).FirstOrDefault();

                                                                        if (Cunet != null)
                                                                        {
                                                                            SysteemOnderdeel CunetOnderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Cunet.Omschrijving)).FirstOrDefault();

                                                                            if (ResultaatInt.Equals(0))
                                                                            {
                                                                                CunetOnderdeel.Vormen.Where(Parameter => Parameter.Naam.Equals("rond")).FirstOrDefault().Actief = false;
                                                                                CunetOnderdeel.Vormen.Where(Parameter => Parameter.Naam.Equals("trapezium")).FirstOrDefault().Actief = true;
                                                                            }
                                                                            else if (ResultaatInt.Equals(1))
                                                                            {
                                                                                CunetOnderdeel.Vormen.Where(Parameter => Parameter.Naam.Equals("rond")).FirstOrDefault().Actief = true;
                                                                                CunetOnderdeel.Vormen.Where(Parameter => Parameter.Naam.Equals("trapezium")).FirstOrDefault().Actief = false;
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                                // elm_vrm on a facility with Grondverbetering is
                                                                // checked against the shapes of the system part with
                                                                // the same description. An index pointing at an
                                                                // inactive shape becomes 0, so a stored 2 with
                                                                // Vormen[2] inactive is loaded as 0.
                                                                if (VoorzieningParameter.Name.Equals("elm_vrm"))
                                                                {
                                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Onderdeel.Grondverbetering)
                                                                    {
                                                                        if (ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen != null)
                                                                        {
                                                                            var FouteVorm = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.Input.Voorzieningen[VoorzieningIndex].Omschrijving)).FirstOrDefault();

                                                                            if (FouteVorm != null)
                                                                            {
                                                                                if (!FouteVorm.Vormen[ResultaatInt].Actief)
                                                                                {
                                                                                    ResultaatInt = 0;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                                // A value of -1 on a connection parameter sets the
                                                                // matching bst_ parameter, when the facility has
                                                                // one: "R" for led and led2, and "O" for drl, drl2,
                                                                // ovl and wos. The -1 itself is still stored below.
                                                                if (ResultaatInt.Equals(-1))
                                                                {
                                                                    if (VoorzieningParameter.Name.Equals("led"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led")).FirstOrDefault().String = "R";
                                                                        }
                                                                    }

                                                                    if (VoorzieningParameter.Name.Equals("led2"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led2")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led2")).FirstOrDefault().String = "R";
                                                                        }
                                                                    }

                                                                    if (VoorzieningParameter.Name.Equals("drl"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl")).FirstOrDefault().String = "O";
                                                                        }
                                                                    }

                                                                    if (VoorzieningParameter.Name.Equals("drl2"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl2")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl2")).FirstOrDefault().String = "O";
                                                                        }
                                                                    }

                                                                    if (VoorzieningParameter.Name.Equals("ovl"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_ovl")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_ovl")).FirstOrDefault().String = "O";
                                                                        }
                                                                    }

                                                                    if (VoorzieningParameter.Name.Equals("wos"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_wos")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_wos")).FirstOrDefault().String = "O";
                                                                        }
                                                                    }
                                                                }
                                                                else if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik) && ViewModel.Input.Voorzieningen[VoorzieningIndex].Groep.Groep.Code.Equals("S"))
                                                                {
                                                                    if (VoorzieningParameter.Name.Equals("led"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led")).FirstOrDefault().String = "E";
                                                                        }
                                                                    }

                                                                    if (VoorzieningParameter.Name.Equals("drl2"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl2")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl2")).FirstOrDefault().String = "K";
                                                                        }
                                                                    }

                                                                    if (VoorzieningParameter.Name.Equals("ovl"))
                                                                    {
                                                                        if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_ovl")).FirstOrDefault() != null)
                                                                        {
                                                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("bst_ovl")).FirstOrDefault().String = "E";
                                                                        }
                                                                    }
                                                                }

                                                                //Waarden 2 en 4 omwisselen bij oude simulaties.
                                                                if ((VoorzieningParameter.Name.Equals("led") || VoorzieningParameter.Name.Equals("ovl")) && SimulatieOud)
                                                                {
                                                                    int Bestemming = ResultaatInt;

                                                                    if (ResultaatInt.Equals(2))
                                                                    {
                                                                        Bestemming = 4;
                                                                    }

                                                                    if (ResultaatInt.Equals(4))
                                                                    {
                                                                        Bestemming = 2;
                                                                    }

                                                                    ResultaatInt = Bestemming;
                                                                }

                                                                ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().Int = ResultaatInt;
                                                            }
                                                            else if (VoorzieningParameter.Name.Equals("typ_opp") || VoorzieningParameter.Name.Equals("type") || VoorzieningParameter.Name.Contains("num") || VoorzieningParameter.Name.Contains("bst"))
                                                            {
                                                                ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().String = VoorzieningParameter.InnerText;
                                                            }
                                                            else
                                                            {
                                                                ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals(VoorzieningParameter.Name)).FirstOrDefault().Double = VoorzieningParameter.InnerText;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // deb_aan is a name the facility does not have. For
                                                // the tool with code "perceel", it sets the notice
                                                // header and text shown on opening, leaving
                                                // SimulatieOud unchanged. For every tool, its value
                                                // goes into vocht_brg, as brg_bak does above.
                                                if (VoorzieningParameter.Name.Equals("deb_aan"))
                                                {
                                                    if (ViewModel.Static.Instellingen.ActieveRekentool.Code.Equals("perceel"))
                                                    {
                                                        SimulatieOudHeader = "SIMULATIE OPENEN";
                                                        SimulatieOudBericht = "De perceeltegel is gewijzigd op de volgende punten." + Environment.NewLine + "\t- Onderscheid gemaakt in vochtberging en oppervlakteberging" + Environment.NewLine + "\t- Water op straat koppeling staat standaard aan (niet meer schakelbaar)" + Environment.NewLine + "\t- Afvoer mogelijk van terras naar infiltratievoorziening en riool." + Environment.NewLine + Environment.NewLine + "Voor bestaande en nieuwe simulaties betekent dit een aanpassingen in de gegevensstructuur. In de nieuwe resultaten is de vochtberging zichtbaar als een aparte variabele. Om dat resultaat zichtbaar te krijgen dient u de perceelsimulaties opnieuw uit te voeren. Dan kan voor alle simulaties in een project in één run." + Environment.NewLine + Environment.NewLine + "Om gebruik te maken van de nieuwe afvoermogelijkheden van het terras stelt u dat gegeven in en voert u de simulatie ook opnieuw uit.";
                                                    }

                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                    {
                                                        ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double = VoorzieningParameter.InnerText;

                                                        if (ViewModel.Input.GegevensVoorziening.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(VoorzieningParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
                                                            ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double = Waarde;
                                                        }
                                                    }
                                                }

                                                // A deb_led2 the facility does not have is carried
                                                // over into deb_led and, when deb_led is a data
                                                // column, into the numeric row.
                                                if (VoorzieningParameter.Name.Equals("deb_led2"))
                                                {
                                                    if (ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault() != null)
                                                    {
                                                        ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = VoorzieningParameter.InnerText;

                                                        if (ViewModel.Input.GegevensVoorziening.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(VoorzieningParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
                                                            ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = Waarde;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (NullReferenceException)
                                        {
                                        }
                                    }
                                }

                                // For tool type 1, an inactive facility sets Errors to false on
                                // the system part with the same description, and an active
                                // facility leaves Errors as it is. Without such a part, the lookup
                                // yields null and the section's catch stops the remaining nodes.
                                if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(1))
                                {
                                    //Voorziening ingeschakeld: True of False (Omschrijving)
                                    if (!VoorzieningActief)
                                    {
                                        ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOmschrijving)).FirstOrDefault().Errors = VoorzieningActief;
                                    }
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        //XML: Blootstellingen
                        try
                        {
                            // Exposures are matched by code against Blootstellingen. Codes not in
                            // the list give index -1 and are skipped, so the file can update
                            // exposures but never add them.
                            XmlNodeList Blootstellingen = Document.SelectNodes("//gegevens//blootstellingen//blootstelling");

                            foreach (XmlNode Blootstelling in Blootstellingen)
                            {
                                try
                                {
                                    int BlootstellingIndex = ViewModel.Input.Blootstellingen.IndexOf(ViewModel.Input.Blootstellingen.Where(Parameter => Parameter.Code.Equals(Blootstelling.Attributes["code"].Value)).FirstOrDefault());

                                    if (!BlootstellingIndex.Equals(-1))
                                    {
                                        // When actief is missing, the exception also skips the
                                        // assignment in the same try. The exposure therefore keeps
                                        // its current state rather than taking the previous node's
                                        // value.
                                        try
                                        {
                                            bool.TryParse(Blootstelling.Attributes["actief"].Value, out Actief);
                                            ViewModel.Input.Blootstellingen[BlootstellingIndex].Actief = Actief;
                                        }
                                        catch (NullReferenceException)
                                        {
                                        }

                                        // afstand and aantal are required and stored as text. If
                                        // aantal is missing but afstand is present, afstand stays
                                        // written, because the catch only stops this one exposure.
                                        ViewModel.Input.Blootstellingen[BlootstellingIndex].Afstand = Blootstelling.Attributes["afstand"].Value;
                                        ViewModel.Input.Blootstellingen[BlootstellingIndex].Aantal = Blootstelling.Attributes["aantal"].Value;
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        //XML: Verontreinigingen
                        try
                        {
                            // Pollutants follow the same pattern: they are matched by code, only
                            // their aantal text is taken, and an unknown code or a missing
                            // attribute skips just that node.
                            XmlNodeList Verontreinigingen = Document.SelectNodes("//gegevens//verontreinigingen//verontreiniging");

                            foreach (XmlNode Verontreiniging in Verontreinigingen)
                            {
                                try
                                {
                                    int VerontreinigingIndex = ViewModel.Input.Verontreinigingen.IndexOf(ViewModel.Input.Verontreinigingen.Where(Parameter => Parameter.Code.Equals(Verontreiniging.Attributes["code"].Value)).FirstOrDefault());

                                    if (!VerontreinigingIndex.Equals(-1))
                                    {
                                        ViewModel.Input.Verontreinigingen[VerontreinigingIndex].Aantal = Verontreiniging.Attributes["aantal"].Value;
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        //XML: bodem
                        try
                        {
                            // Each attribute of bodem whose name matches a soil parameter is
                            // copied as text into that parameter's Double; other attribute names
                            // are ignored. Without a bodem element, the loop throws on Attributes
                            // and the whole soil section is skipped.
                            XmlNode GegevensBodem = Document.SelectSingleNode("//gegevens//bodem");

                            foreach (XmlAttribute Parameter in GegevensBodem.Attributes)
                            {
                                try
                                {
                                    if (ViewModel.Input.BodemParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault() != null)
                                    {
                                        ViewModel.Input.BodemParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Double = Parameter.Value;
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        //XML: fonteinparameters
                        try
                        {
                            // MinimaleMaanden and MinimaleSeizoenen are shared by all fountain
                            // children, so the month rules below compare against values set
                            // earlier in the same loop.
                            XmlNode GegevensFontein = Document.SelectSingleNode("//gegevens//fontein");
                            int MinimaleMaanden = 0;
                            bool MinimaleSeizoenen = false;

                            foreach (XmlNode FonteinParameter in GegevensFontein.ChildNodes)
                            {
                                try
                                {
                                    // led and every name containing "mnd" are read as integers; a
                                    // value that does not parse gives 0.
                                    if (FonteinParameter.Name.Equals("led") || FonteinParameter.Name.Contains("mnd"))
                                    {
                                        int.TryParse(FonteinParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out MinimaleMaanden);

                                        // mnd_aan also sets the months: entries 0 to n-1 of
                                        // MaandenLijst become inactive and entries n to 11 active.
                                        // For example, mnd_aan 3 turns off the first three months
                                        // and turns on the other nine. An index past the end of
                                        // MaandenLijst throws ArgumentOutOfRangeException, which
                                        // is caught below, and the parameter itself is then not
                                        // stored.
                                        if (FonteinParameter.Name.Equals("mnd_aan"))
                                        {
                                            //Zetten op false.
                                            for (int ParameterIndex = 0; ParameterIndex < MinimaleMaanden; ParameterIndex++)
                                            {
                                                ViewModel.Input.MaandenLijst[ParameterIndex].Actief = false;
                                            }

                                            //Zetten op true.
                                            for (int ParameterIndex = MinimaleMaanden; ParameterIndex < 12; ParameterIndex++)
                                            {
                                                ViewModel.Input.MaandenLijst[ParameterIndex].Actief = true;
                                            }
                                        }

                                        // mnd_uit is raised to the current mnd_aan when it is
                                        // lower, so mnd_aan 4 and mnd_uit 2 store mnd_uit 4. The
                                        // comparison uses mnd_aan as currently set, so it sees the
                                        // file's value only when mnd_aan comes earlier in the
                                        // file.
                                        if (FonteinParameter.Name.Equals("mnd_uit"))
                                        {
                                            if (ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_aan")).FirstOrDefault() != null)
                                            {
                                                if (MinimaleMaanden < ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_aan")).FirstOrDefault().Int.Value)
                                                {
                                                    MinimaleMaanden = ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_aan")).FirstOrDefault().Int.Value;
                                                }
                                            }
                                        }

                                        //Gemeenschappelijke instelling
                                        ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals(FonteinParameter.Name)).FirstOrDefault().Int = MinimaleMaanden;
                                    }
                                    else if (FonteinParameter.Name.Equals("szn_aan"))
                                    {
                                        // szn_aan is read as a boolean, and unparsable text gives
                                        // false. Every other fountain child is stored as raw text.
                                        // A name without a matching fountain parameter throws, and
                                        // only that child is skipped.
                                        bool.TryParse(FonteinParameter.InnerText, out MinimaleSeizoenen);
                                        ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals(FonteinParameter.Name)).FirstOrDefault().Bool = MinimaleSeizoenen;
                                    }
                                    else
                                    {
                                        ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals(FonteinParameter.Name)).FirstOrDefault().Double = FonteinParameter.InnerText;
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        //XML: afvoerendeoppervlakken
                        try
                        {
                            // The // path also finds oppervlak elements inside nested containers
                            // of afvoerend_oppervlak. The parent's name chooses among three forms:
                            // direct children, children of aangepast, and children of any other
                            // container.
                            XmlNodeList Oppervlakken = Document.SelectNodes("//gegevens//afvoerend_oppervlak//oppervlak");

                            foreach (XmlNode OppervlakNode in Oppervlakken)
                            {
                                try
                                {
                                    ObservableCollection<ResultaatParameter> OppervlakGegevens = new ObservableCollection<ResultaatParameter>();

                                    // A direct child updates the existing surface with the same
                                    // description. Every child element is written as text into the
                                    // surface parameter of that name, and afv_opp is also written
                                    // into ref_opp. An unknown description or parameter name skips
                                    // the rest of that surface.
                                    if (OppervlakNode.ParentNode.Name.Equals("afvoerend_oppervlak"))
                                    {
                                        OppervlakOmschrijving = OppervlakNode.Attributes["omschrijving"].Value;
                                        OppervlakGegevens.Add(new ResultaatParameter() { Naam = "omschrijving", String = OppervlakOmschrijving });
                                        Oppervlak Oppervlak = ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving)).FirstOrDefault();
                                        double VerhardOppervlakken = 0;

                                        foreach (XmlElement OppervlakParameter in OppervlakNode.ChildNodes)
                                        {
                                            Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals(OppervlakParameter.Name)).FirstOrDefault().Double = OppervlakParameter.InnerText;

                                            if (OppervlakParameter.Name.Equals("afv_opp"))
                                            {
                                                Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OppervlakParameter.InnerText;
                                            }
                                        }

                                        foreach (Parameter OppervlakParameter in Oppervlak.Parameters)
                                        {
                                            // The data row is built from the surface's parameters
                                            // that are also surface data columns. Each carries its
                                            // text in String when that is not blank, and otherwise
                                            // its Double parsed as a number, so "12.5" gives 12.5
                                            // and a blank gives 0.
                                            double.TryParse(OppervlakParameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VerhardOppervlakken);

                                            if (ViewModel.Input.GegevensOppervlak.Where(Parameter => Parameter.Naam.Equals(OppervlakParameter.Naam)).FirstOrDefault() != null)
                                            {
                                                if (!string.IsNullOrWhiteSpace(OppervlakParameter.String))
                                                {
                                                    OppervlakGegevens.Add(new ResultaatParameter() { Naam = OppervlakParameter.Naam, String = OppervlakParameter.String });
                                                }
                                                else
                                                {
                                                    OppervlakGegevens.Add(new ResultaatParameter() { Naam = OppervlakParameter.Naam, Double = VerhardOppervlakken });
                                                }
                                            }
                                        }

                                        ViewModel.Input.OppervlakGegevens.Add(new GegevensCollectie()
                                        {
                                            Gegevens = OppervlakGegevens,
                                        });
                                    }
                                    else
                                    {
                                        // The other two forms carry the description and size as
                                        // attributes, and both are required. A missing voorziening
                                        // number means -1, which must then match a surface's
                                        // Voorziening for the size to be stored.
                                        OppervlakOmschrijving = OppervlakNode.Attributes["omschrijving"].Value;
                                        OppervlakGrootte = OppervlakNode.Attributes["grootte"].Value;

                                        try
                                        {
                                            int.TryParse(OppervlakNode.Attributes["voorziening"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakVoorziening);
                                        }
                                        catch (NullReferenceException)
                                        {
                                            OppervlakVoorziening = -1;
                                        }

                                        // The data row starts with the description and the size as
                                        // afv_opp; grootte "40" gives 40, and text that does not
                                        // parse gives 0.
                                        double.TryParse(OppervlakGrootte, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakGrootteDouble);

                                        OppervlakGegevens.Add(new ResultaatParameter() { Naam = "omschrijving", String = OppervlakOmschrijving });
                                        OppervlakGegevens.Add(new ResultaatParameter() { Naam = "afv_opp", Double = OppervlakGrootteDouble });

                                        if (!OppervlakNode.ParentNode.Name.Equals("aangepast"))
                                        {
                                            // Surfaces outside aangepast take their data-column
                                            // percentages from the standard inflow entry with the
                                            // same description. The size goes into afv_opp and
                                            // ref_opp of the surface matching both description and
                                            // facility number, and the row is added on the UI
                                            // thread.
                                            foreach (InloopParameter InloopParameter in ViewModel.Static.InloopStandaard.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving)).FirstOrDefault().Parameters)
                                            {
                                                if (ViewModel.Input.GegevensOppervlak.Where(Parameter => Parameter.Naam.Equals(InloopParameter.Naam)).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(InloopParameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out PercentageGrootte);
                                                    OppervlakGegevens.Add(new ResultaatParameter() { Naam = InloopParameter.Naam, Double = PercentageGrootte });
                                                }
                                            }

                                            ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving) && Parameter.Voorziening.Equals(OppervlakVoorziening)).FirstOrDefault().Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double = OppervlakGrootte;
                                            ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving) && Parameter.Voorziening.Equals(OppervlakVoorziening)).FirstOrDefault().Parameters.Where(SubParameter => SubParameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OppervlakGrootte;
                                            Dispatcher.Invoke(new Action(() =>
                                            {
                                                ViewModel.Input.OppervlakGegevens.Add(new GegevensCollectie()
                                                {
                                                    Gegevens = OppervlakGegevens,
                                                });
                                            }));
                                        }
                                        else
                                        {
                                            // Customised surfaces are taken only when their size
                                            // is above 0, so "0" or unparsable text skips them
                                            // entirely. Their percentages come from
                                            // InloopAangepast, filled from inloop.xml earlier, and
                                            // the size goes to the customised surface with that
                                            // description.
                                            if (OppervlakGrootteDouble > 0)
                                            {
                                                foreach (InloopParameter InloopParameter in ViewModel.Input.InloopAangepast.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving)).FirstOrDefault().Parameters)
                                                {
                                                    if (ViewModel.Input.GegevensOppervlak.Where(Parameter => Parameter.Naam.Equals(InloopParameter.Naam)).FirstOrDefault() != null)
                                                    {
                                                        double.TryParse(InloopParameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out PercentageGrootte);
                                                        OppervlakGegevens.Add(new ResultaatParameter() { Naam = InloopParameter.Naam, Double = PercentageGrootte });
                                                    }
                                                }

                                                ViewModel.Input.OppervlakkenAangepast.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving)).FirstOrDefault().Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double = OppervlakGrootte;
                                                ViewModel.Input.OppervlakkenAangepast.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving)).FirstOrDefault().Parameters.Where(SubParameter => SubParameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = OppervlakGrootte;
                                                Dispatcher.Invoke(new Action(() =>
                                                {
                                                    ViewModel.Input.OppervlakGegevens.Add(new GegevensCollectie()
                                                    {
                                                        Gegevens = OppervlakGegevens,
                                                    });
                                                }));
                                            }
                                        }
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        //XML: belastingparameters
                        try
                        {
                            // Each attribute of belasting/reeks is classified by its value first
                            // and by its name second. Text that DateTime.TryParse accepts under
                            // the current culture becomes DateTime, a boolean becomes Bool, and
                            // only then do the names below decide.
                            XmlNode GegevensBelasting = Document.SelectSingleNode("//gegevens//belasting//reeks");

                            foreach (XmlAttribute Parameter in GegevensBelasting.Attributes)
                            {
                                try
                                {
                                    if (DateTime.TryParse(Parameter.Value, out ResultaatDateTime))
                                    {
                                        // The value goes to the series parameter with the
                                        // attribute's name. A name without such a parameter
                                        // throws, and only this attribute is skipped.
                                        ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().DateTime = ResultaatDateTime;
                                    }
                                    else if (bool.TryParse(Parameter.Value, out ResultaatBool))
                                    {
                                        ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Bool = ResultaatBool;
                                    }
                                    else if (Parameter.Name.Equals("Overloop_pauze") || Parameter.Name.Equals("Neerslag_pauze"))
                                    {
                                        // The two pause parameters are stored as raw text,
                                        // whatever the value looks like.
                                        ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Double = Parameter.Value;
                                    }
                                    else if (Parameter.Name.Equals("Neerslag_reeks_set"))
                                    {
                                        // The set is stored only when its code exists in
                                        // NeerslagReeksenSets; an unknown code leaves the set as
                                        // it was.
                                        if (ViewModel.Static.NeerslagReeksenSets.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault() != null)
                                        {
                                            ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Set = ViewModel.Static.NeerslagReeksenSets.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault();
                                        }
                                    }
                                    else if (Parameter.Name.Equals("Neerslag_reeks"))
                                    {
                                        // With a set already chosen, the series is looked up in
                                        // it, and an unknown code falls back to the set's first
                                        // series. Without a set, every set is searched, and the
                                        // last one containing the code wins and also becomes the
                                        // set. The outcome therefore depends on whether
                                        // Neerslag_reeks_set comes earlier among the attributes.
                                        if (ViewModel.Input.ReeksParameters[1].Set != null)
                                        {
                                            if (ViewModel.Input.ReeksParameters[1].Set.NeerslagReeksen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault() != null)
                                            {
                                                ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Reeks = ViewModel.Input.ReeksParameters[1].Set.NeerslagReeksen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault();
                                            }
                                            else
                                            {
                                                ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Reeks = ViewModel.Input.ReeksParameters[1].Set.NeerslagReeksen[0];
                                            }
                                        }
                                        else
                                        {
                                            foreach (NeerslagReeksenSet NeerslagReeksenSet in ViewModel.Static.NeerslagReeksenSets)
                                            {
                                                if (NeerslagReeksenSet.NeerslagReeksen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault() != null)
                                                {
                                                    ViewModel.Input.ReeksParameters[1].Set = NeerslagReeksenSet;
                                                    ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Reeks = NeerslagReeksenSet.NeerslagReeksen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault();
                                                }
                                            }
                                        }
                                    }
                                    else if (Parameter.Name.Equals("Vdp_reeks"))
                                    {
                                        // An evaporation code not found in Verdampingen leaves the
                                        // current choice; the defaults below fill it when it is
                                        // still empty.
                                        if (ViewModel.Static.Verdampingen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault() != null)
                                        {
                                            ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Verdamping = ViewModel.Static.Verdampingen.Where(SubParameter => SubParameter.Code.Equals(Parameter.Value)).FirstOrDefault();
                                        }
                                    }
                                    else
                                    {
                                        // Any other attribute is stored as text under its name. A
                                        // name without a series parameter throws, and only that
                                        // attribute is skipped.
                                        ViewModel.Input.ReeksParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().String = Parameter.Value;
                                    }

                                    //Updaten waardes reeks en verdamping.
                                    if (ViewModel.Input.ReeksParameters[1].Set == null)
                                    {
                                        // The defaults are reapplied after every attribute, inside
                                        // its try. With no set, the set becomes "DIG_15m" with
                                        // series "D260". With no series, the set's first series is
                                        // used. With no evaporation, the first known one is used.
                                        // A reeks element without attributes never reaches these
                                        // defaults.
                                        ViewModel.Input.ReeksParameters[1].Set = ViewModel.Static.NeerslagReeksenSets.Where(Parameters => Parameters.Code.Equals("DIG_15m")).FirstOrDefault();
                                        ViewModel.Input.ReeksParameters[2].Reeks = ViewModel.Static.NeerslagReeksenSets.Where(Parameters => Parameters.Code.Equals("DIG_15m")).FirstOrDefault().NeerslagReeksen.Where(SubParameter => SubParameter.Code.Equals("D260")).FirstOrDefault();
                                    }

                                    if (ViewModel.Input.ReeksParameters[2].Reeks == null)
                                    {
                                        ViewModel.Input.ReeksParameters[2].Reeks = ViewModel.Input.ReeksParameters[1].Set.NeerslagReeksen.FirstOrDefault();
                                    }

                                    if (ViewModel.Input.ReeksParameters[5].Verdamping == null)
                                    {
                                        ViewModel.Input.ReeksParameters[5].Verdamping = ViewModel.Static.Verdampingen.FirstOrDefault();
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        // This runs once per rain-event kind, in TypeBuien order. Only events
                        // already in the matching collection are updated, found by code. An actief
                        // that does not parse gives false, and a node without code or actief is
                        // skipped.
                        for (int TypeTeller = 0; TypeTeller < 3; TypeTeller++)
                        {
                            //XML: buienparameters actief
                            try
                            {
                                XmlNodeList Buien = Document.SelectNodes("//gegevens//belasting//buien//" + TypeBuien[TypeTeller].ToLower() + "//bui");

                                foreach (XmlNode Bui in Buien)
                                {
                                    try
                                    {
                                        if (TypeBuienParameters[TypeTeller].Where(Parameters => Parameters.Code.Equals(Bui.Attributes["code"].Value)).FirstOrDefault() != null)
                                        {
                                            bool.TryParse(Bui.Attributes["actief"].Value, out ResultaatBool);
                                            TypeBuienParameters[TypeTeller].Where(Parameters => Parameters.Code.Equals(Bui.Attributes["code"].Value)).FirstOrDefault().Actief = ResultaatBool;
                                        }
                                    }
                                    catch (NullReferenceException)
                                    {
                                    }
                                }
                            }
                            catch (NullReferenceException) { }
                        }

                        //XML: buienparameters categorie
                        try
                        {
                            XmlNode BuienCategorie = Document.SelectSingleNode("//gegevens//belasting//buien");

                            foreach (XmlAttribute Parameter in BuienCategorie.Attributes)
                            {
                                try
                                {
                                    // An attribute of buien whose value is a boolean sets Bool on
                                    // the rain parameter of that name; any other value goes into
                                    // its Double as raw text. A name without a rain parameter is
                                    // skipped.
                                    if (bool.TryParse(Parameter.Value, out ResultaatBool))
                                    {
                                        ViewModel.Input.BuiParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Bool = ResultaatBool;
                                    }
                                    else
                                    {
                                        ViewModel.Input.BuiParameters.Where(Parameters => Parameters.Naam.Equals(Parameter.Name)).FirstOrDefault().Double = Parameter.Value;
                                    }
                                }
                                catch (NullReferenceException)
                                {
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }

                        //XML: plattegrond
                        if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                        {
                            try
                            {
                                XmlNode Plattegrond = Document.SelectSingleNode("//gegevens//plattegrond");

                                // All five attributes are required; a missing one throws before
                                // anything is stored, leaving the floor plan as it was. A blank
                                // rasterlengte stores null rather than 0, while other unparsable
                                // values give 0.
                                double.TryParse(Plattegrond.Attributes["rasterlengte"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double RasterLengte);
                                int.TryParse(Plattegrond.Attributes["rijen"].Value, out int Rijen);
                                int.TryParse(Plattegrond.Attributes["kolommen"].Value, out int Kolommen);
                                int.TryParse(Plattegrond.Attributes["rijselectie"].Value, out int RijSelectie);
                                int.TryParse(Plattegrond.Attributes["kolomselectie"].Value, out int KolomSelectie);

                                if (!string.IsNullOrWhiteSpace(Plattegrond.Attributes["rasterlengte"].Value))
                                {
                                    ViewModel.Input.Plattegrond.RasterLengte = RasterLengte;
                                }
                                else
                                {
                                    ViewModel.Input.Plattegrond.RasterLengte = null;
                                }

                                ViewModel.Input.Plattegrond.AantalRijen = Rijen;
                                ViewModel.Input.Plattegrond.AantalKolommen = Kolommen;
                                ViewModel.Input.Plattegrond.RijSelectie = RijSelectie;
                                ViewModel.Input.Plattegrond.KolomSelectie = KolomSelectie;
                            }
                            catch (NullReferenceException)
                            {
                            }
                        }
                    }
                    else
                    {
                        // Without a data file, a tool with a facility part still gets one facility
                        // and its system-part screens: a generic one for a multi-facility tool, else
                        // one named after its part, as SysteemOnderdelenLaden names it.
                        if (ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen != null)
                        {
                            SysteemOnderdeel VoorzieningOnderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Voorziening).FirstOrDefault();

                            if (VoorzieningOnderdeel != null)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    if (ViewModel.Input.Voorzieningen.Count.Equals(0))
                                    {
                                        ViewModel.Input.Voorzieningen.Add(new Voorziening()
                                        {
                                            Omschrijving = ViewModel.Static.Instellingen.ActieveRekentool.MultiVoorziening ? "voorziening" : VoorzieningOnderdeel.Omschrijving,
                                            Groep = null,
                                            Onderdeel = VoorzieningOnderdeel,
                                        });
                                    }

                                    //Systeemonderdelen laden
                                    SysteemOnderdelenLaden();
                                }));
                            }
                        }

                        // When no set is chosen, the precipitation set defaults to "DIG_15m" with
                        // series "D260", the same default the series section applies when a file
                        // exists.
                        if (ViewModel.Input.ReeksParameters[1].Set == null)
                        {
                            ViewModel.Input.ReeksParameters[1].Set = ViewModel.Static.NeerslagReeksenSets.Where(Parameters => Parameters.Code.Equals("DIG_15m")).FirstOrDefault();
                            ViewModel.Input.ReeksParameters[2].Reeks = ViewModel.Static.NeerslagReeksenSets.Where(Parameters => Parameters.Code.Equals("DIG_15m")).FirstOrDefault().NeerslagReeksen.Where(SubParameter => SubParameter.Code.Equals("D260")).FirstOrDefault();
                        }
                    }
                }
                catch (FileNotFoundException) { }
                catch (XmlException)
                {
                    SimulatieFout = true;
                    SimulatieFoutBericht = "Gegevens bestand is ongeldig.";
                }

                //Activeren van de juiste tabbladen in het detail scherm.
                Dispatcher.Invoke(new Action(() =>
                {
                    //Tabblad van het afvoerend oppervlak kiezen op basis van de ingevulde oppervlakken.
                    if (SimulatieSelectie.Rekentool.Type.Equals(0))
                    {
                        // For tool type 0, the surface tab starts at 0. It moves to 1 when a
                        // standard surface with a first parameter above 0 is not a quick choice
                        // (Snelkeuze), and to 2 when a customised surface has a first parameter
                        // above 0. The second loop runs last, so 2 wins over 1.
                        AfvoerendOppervlak.SelectedIndex = 0;

                        for (int ScreenOppervlak = 0; ScreenOppervlak < ViewModel.Input.Oppervlakken.Count; ScreenOppervlak++)
                        {
                            double.TryParse(ViewModel.Input.Oppervlakken[ScreenOppervlak].Parameters[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double ResultaatDouble);

                            if (ResultaatDouble > 0)
                            {
                                if (!ViewModel.Input.Oppervlakken[ScreenOppervlak].Snelkeuze)
                                {
                                    AfvoerendOppervlak.SelectedIndex = 1;
                                }
                            }
                        }

                        for (int ScreenOppervlak = 0; ScreenOppervlak < ViewModel.Input.OppervlakkenAangepast.Count; ScreenOppervlak++)
                        {
                            double.TryParse(ViewModel.Input.OppervlakkenAangepast[ScreenOppervlak].Parameters[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double ResultaatDouble);

                            if (ResultaatDouble > 0)
                            {
                                AfvoerendOppervlak.SelectedIndex = 2;
                            }
                        }
                    }

                    //Simulatie exporteren inschakelen bij openen simulatie.
                    Exporteer.IsEnabled = true;
                    Animatie.IsEnabled = true;
                    // Export and animation are enabled for every opened simulation, while both
                    // balance views start disabled.
                    Waterbalans.IsEnabled = false;
                    Stoffenbalans.IsEnabled = false;
                }));

                // NeerslagReeksDatumLaden runs only after the series parameters have been read
                // from the file or given their defaults.
                NeerslagReeksDatumLaden();

                Dispatcher.Invoke(new Action(() =>
                {
                    // Only tools with Locatie update their location, on the UI thread.
                    if (ViewModel.Static.Instellingen.ActieveRekentool.Locatie)
                    {
                        LocatieUpdaten();
                    }
                }));

                // With SimulatieOverride set, everything below is skipped. Results are neither
                // read nor removed, the simulation tabs and column bindings stay as they were, and
                // the view counters do not change.
                if (!SimulatieOverride)
                {
                    if (ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten)
                    {
                        // ControleBuien decides between reading and removing results. The other
                        // three flags only record which check failed, for the message.
                        bool ControleBuien = true;
                        bool ControleBuiParameters = true;
                        bool ControleLozingen = true;
                        bool ControleMetingen = true;
                        ObservableCollection<BuiParameter>[] ControleBuienParameters = { ViewModel.Input.ReguliereBuien, ViewModel.Input.ExtremeBuien, ViewModel.Input.AangepasteBuien };

                        //Lees de resultaten uit als de simulatieveranderingen niet hebben plaatsgevonden na het laatste opslaan van de simulatie.
                        if (ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie != null)
                        {
                            foreach (ObservableCollection<BuiParameter> BuienParameters in ControleBuienParameters)
                            {
                                foreach (BuiParameter TypeBuiParameter in BuienParameters)
                                {
                                    if (TypeBuiParameter.Actief)
                                    {
                                        if (TypeBuiParameter.Bui.DatumGewijzigd > ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie.Value)
                                        {
                                            ControleBuien = false;
                                            ControleBuiParameters = false;
                                        }
                                    }
                                }
                            }

                            foreach (Lozing ProjectLozing in ViewModel.Static.Instellingen.ActieveProject.Lozingen)
                            {
                                if (ProjectLozing.DatumGewijzigd > ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie.Value)
                                {
                                    ControleBuien = false;
                                    ControleLozingen = false;
                                }
                            }

                            foreach (Meetpunt ProjectMeetpunt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
                            {
                                if (ProjectMeetpunt.DatumGewijzigd > ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie.Value)
                                {
                                    ControleBuien = false;
                                    ControleMetingen = false;
                                }
                            }
                        }

                        // Height relations are read before the results. The results' time point
                        // then comes from the second rain parameter's text: "12" or "12.0" gives
                        // 12, while "1.5" does not parse as an integer and gives 0.
                        if (ControleBuien)
                        {
                            //XML: gegevens -> hoogterelaties inlezen.
                            HoogteRelatiesInlezen();

                            //Resultaten uit het bestand lezen.
                            ResultatenInlezen();

                            //Juiste result instellen uit de grafieken.
                            int.TryParse(ViewModel.Input.BuiParameters[1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out int ParameterInt);
                            ViewModel.Input.ResultaatInstellingen.Tijdstip = ParameterInt;
                        }
                        else
                        {
                            //Resultaten verwijderen.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                // Results are removed on the UI thread, and only one message is
                                // set. Rain events take priority over discharges, and discharges
                                // over measuring points, so a changed rain event and a changed
                                // discharge report the rain event.
                                ResultatenVerwijderen(ViewModel.Static.Instellingen.ActieveSimulatie);
                            }));

                            if (!ControleBuiParameters)
                            {
                                SimulatieOud = true;
                                SimulatieOudHeader = "SIMULATIE OPENEN";
                                SimulatieOudBericht = "Oude bui gegevens, resultaten zijn verwijderd.";
                            }
                            else if (!ControleLozingen)
                            {
                                SimulatieOud = true;
                                SimulatieOudHeader = "SIMULATIE OPENEN";
                                SimulatieOudBericht = "Oude lozing gegevens, resultaten zijn verwijderd.";
                            }
                            else if (!ControleMetingen)
                            {
                                SimulatieOud = true;
                                SimulatieOudHeader = "SIMULATIE OPENEN";
                                SimulatieOudBericht = "Oude meting gegevens, resultaten zijn verwijderd.";
                            }
                        }
                    }

                    Dispatcher.Invoke(new Action(() =>
                    {
                        //Aantal buien zetten.
                        AangepasteBuienAantal.Content = " (" + ViewModel.Input.AangepasteBuien.Where(Parameter => Parameter.Actief).Count().ToString() + ")";
                        AangepasteBuienAantalDetail.Content = " (" + ViewModel.Input.AangepasteBuien.Where(Parameter => Parameter.Actief).Count().ToString() + ")";
                        AangepasteBuienAantalPlattegrond.Content = " (" + ViewModel.Input.AangepasteBuien.Where(Parameter => Parameter.Actief).Count().ToString() + ")";
                        Simulatie.IsEnabled = false;
                        Simulatie.Visibility = Visibility.Collapsed;
                        SimulatieDetail.IsEnabled = false;
                        SimulatieDetail.Visibility = Visibility.Collapsed;
                        SimulatiePlattegrond.IsEnabled = false;
                        SimulatiePlattegrond.Visibility = Visibility.Collapsed;

                        switch (ViewModel.Static.Instellingen.ActieveRekentool.Type)
                        {
                            case 0:
                                Simulatie.IsEnabled = true;
                                Simulatie.Visibility = Visibility.Visible;

                                //Voorzieningen Binding
                                Binding VoorzieningenTabelN;
                                int TabelIndex = 3;
                                // VoorzieningKolommenOpbouwen rebuilds the columns first. From
                                // column 2 on, each column's visibility is bound. The last column
                                // binds to AfkoppelenMogelijk of the system part named
                                // "voorziening", and the others bind to Zichtbaar of that part's
                                // parameters from index 3, so column 2 binds parameter 3 and
                                // column 3 binds parameter 4. Columns 0 and 1 get a binding built
                                // but never applied.
                                VoorzieningKolommenOpbouwen();

                                foreach (DataGridColumn Kolom in VoorzieningenTabel.Columns)
                                {
                                    if (VoorzieningenTabel.Columns.IndexOf(Kolom).Equals(VoorzieningenTabel.Columns.Count - 1))
                                    {
                                        VoorzieningenTabelN = new Binding
                                        {
                                            Source = ViewModel.Static,
                                            Path = new PropertyPath("Instellingen.ActieveRekentool.SysteemOnderdelen[" + ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.IndexOf(ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals("voorziening")).FirstOrDefault()).ToString() + "].AfkoppelenMogelijk"),
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new BoolVisibilityConverter(),
                                        };
                                    }
                                    else
                                    {
                                        VoorzieningenTabelN = new Binding
                                        {
                                            Source = ViewModel.Static,
                                            Path = new PropertyPath("Instellingen.ActieveRekentool.SysteemOnderdelen[" + ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.IndexOf(ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals("voorziening")).FirstOrDefault()).ToString() + "].SysteemOnderdeelParameters[" + TabelIndex.ToString() + "].Zichtbaar"),
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay,
                                            Converter = new BoolVisibilityConverter(),
                                        };
                                    }

                                    if (VoorzieningenTabel.Columns.IndexOf(Kolom) > 1)
                                    {
                                        BindingOperations.SetBinding(Kolom, DataGridColumn.VisibilityProperty, VoorzieningenTabelN);
                                        TabelIndex++;
                                    }
                                }

                                break;
                            case 1:
                                SimulatieDetail.IsEnabled = true;
                                SimulatieDetail.Visibility = Visibility.Visible;

                                //Foutmeldingen controleren en rij en letter aanpassen.
                                foreach (SysteemOnderdeel SysteemOnderdeel in ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen)
                                {
                                    // Tool type 1 checks the errors of each system part of the
                                    // tool, then draws the schematic and runs the switch and scale
                                    // handlers, in that order.
                                    SysteemOnderdeelFouten(OverzichtGrid, new RoutedEventArgs(), SysteemOnderdeel);
                                }

                                //Schematiseringen tekenen.
                                SchematiseringTekenen(SchematiseringCanvas, new EventArgs());
                                SchematiseringSchakelen(sender, new RoutedEventArgs());
                                SchematiseringSchalen(sender, new RoutedEventArgs());
                                break;
                            case 2:
                                SimulatiePlattegrond.IsEnabled = true;
                                SimulatiePlattegrond.Visibility = Visibility.Visible;

                                // Tool type 2 appends one cell to Rechthoeken for each combination
                                // of level 0 or 1, row and column, so 3 rows and 4 columns add 24
                                // cells.
                                for (int Niveau = 0; Niveau < 2; Niveau++)
                                {
                                    for (int Rij = 0; Rij < ViewModel.Input.Plattegrond.AantalRijen; Rij++)
                                    {
                                        for (int Kolom = 0; Kolom < ViewModel.Input.Plattegrond.AantalKolommen; Kolom++)
                                        {
                                            ViewModel.Input.Plattegrond.Rechthoeken.Add(new PlattegrondRechthoek()
                                            {
                                                Niveau = Niveau,
                                                Rij = Rij,
                                                Kolom = Kolom,
                                            });
                                        }
                                    }
                                }

                                break;
                        }

                        //Kolommen resultaten instellen.
                        int KolomCounter = 0;

                        // Each overview column after the first that has a header is bound, in
                        // column order, to the OverzichtKolommen property named by the next entry
                        // of Volgorde. Columns without a header use no entry, so Volgorde needs
                        // one entry for every headed column.
                        foreach (DataGridTextColumn Kolom in OverzichtTabel.Columns)
                        {
                            if (OverzichtTabel.Columns.IndexOf(Kolom) > 0 && Kolom.Header != null)
                            {
                                Binding ActiefBinding = new Binding()
                                {
                                    Source = ViewModel.Static,
                                    Path = new PropertyPath("Instellingen.ActieveRekentool.OverzichtKolommen." + ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.Volgorde[KolomCounter]),
                                    ValidatesOnExceptions = true,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay,
                                };

                                Dispatcher.Invoke(new Action(() =>
                                {
                                    // This already runs on the UI thread, where Dispatcher.Invoke
                                    // executes the delegate at once, so each binding is in place
                                    // before KolomCounter moves on.
                                    BindingOperations.SetBinding(Kolom, DataGridColumn.VisibilityProperty, ActiefBinding);
                                }));

                                KolomCounter++;
                            }
                        }

                        OverzichtKolommenTabel.SelectedItem = ViewModel.Static.Instellingen.ActieveRekentool;
                        ResultaatKolommenTabel.SelectedItem = ViewModel.Static.Instellingen.ActieveRekentool;
                    }));

                    //Aantal keren gewerkt met rekentuin opslaan.
                    AantalSimulaties.Bekeken += 1;
                    Settings.Default.AantalBekeken += 1;
                    Settings.Default.Save();
                }
            }
        }
        #endregion SimulatieLezen
    }
}
