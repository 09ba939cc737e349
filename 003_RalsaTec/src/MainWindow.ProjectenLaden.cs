/*
 * Walks the configured projects folder on disk to rebuild the in-memory projects, groups and
 * simulations, the project tree and the map view, reading an info.xml at each level.
 * ProjectenLaden decides for each top-level folder whether it is a project or a group of projects.
 * It is a project when it has a subfolder named after a tool code whose Proeven flag is false;
 * otherwise it is a group. ProjectenLaden calls SimulatiesLaden for every project it adds, and
 * SimulatiesLaden finds that project again in the shared ViewModel.Static collections to attach
 * its sorted simulations. Along the way some folders are renamed and some info.xml files are
 * extended on disk. SelecteerProjectenDirectory checks a chosen folder with
 * ControleerProjectenDirectory before storing it and starting the reload, and
 * StandaardBuienInlezen fills two storm lists and their tabs from XML files in the defaults
 * folder.
 */
namespace RalsaTec {
    using System.Linq;

    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow, System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Rebuilds everything from scratch on each call, because the tree, the map layer and both
        /// collections are cleared first. Any exception during the walk is reported in a dialog and
        /// ends the walk, so projects and tree items added before the failure stay in place.
        /// </summary>
        private void ProjectenLaden() {
            try {
                this.ProjectenScherm.Header = "locatie simulaties";
                this.SimulatieLaag.Children.Clear();
                this.ProjectenBoom.Items.Clear();
                // The map is recentred on fixed coordinates at zoom level 7 on every reload, which
                // discards the current view.
                this.SimulatieKaart.Center = new Microsoft.Maps.MapControl.WPF.Location() { Latitude = 52.3167, Longitude = 5.55 };
                this.SimulatieKaart.ZoomLevel = 7;
                // Cleared before the folder check, so when the check fails (the else branch),
                // Groepen and Projecten stay empty rather than keeping the previous folder's
                // contents.
                this.ViewModel.Static.Groepen.Clear();
                this.ViewModel.Static.Projecten.Clear();
                if (this.ProjectenDirectoryControleren()) {
                    string[] ProjectenDirectories = System.IO.Directory.GetDirectories(this.ViewModel.Static.Instellingen.ProjectenDirectory);

                    // The table and the project selection are emptied so that neither refers to
                    // the previous load until a project is chosen again.
                    this.SimulatieTabel.ItemsSource = null;

                    this.ViewModel.Static.Instellingen.ProjectSelectie = null;
                    this.ViewModel.Static.Instellingen.ProjectGeselecteerd = false;

                    Defaults.IsEnabled = false;

                    /* standaard groep is geen groep toewijzen/projecten zonder groep koppelen */
                    this.ViewModel.Static.Groepen.Add(new Groep { Naam = "<geen>" });

                    // Each top-level folder becomes either one project (ProjectMap true) or one
                    // group whose own subfolders are projects. Projects found directly at this
                    // level join Groepen[0], which must be the "<geen>" entry added just above.
                    // Folders whose name is in ZwarteLijst are skipped entirely and get no tree
                    // item.
                    foreach (string MapPad in ProjectenDirectories) {
                        bool ProjectMap = false;

                        if (!this.ViewModel.Static.ZwarteLijst.Contains(new System.IO.DirectoryInfo(MapPad).Name)) {
                            string[] SubMapDirectories = System.IO.Directory.GetDirectories(MapPad);

                            // One matching subfolder is enough to make the top-level folder a
                            // project. Legacy tool folder names are renamed in place first, so
                            // that the code test sees the current name.
                            foreach (string ProjectPad in SubMapDirectories) {
                                string RekentoolCode = new System.IO.DirectoryInfo(ProjectPad).Name;

                                // Example: MapPad\afvbrgovl is moved to MapPad\c2200 and tested as
                                // "c2200". If MoveTo throws an IOException, for instance because
                                // c2200 already exists, the reassignment after it never runs, so
                                // the old name "afvbrgovl" is what gets tested.
                                try {
                                    if (RekentoolCode.Equals("afvbrgovl")) {
                                        new System.IO.DirectoryInfo(ProjectPad).MoveTo(System.IO.Path.Combine(MapPad, "c2200"));

                                        RekentoolCode = "c2200";
                                    }

                                    if (RekentoolCode.Equals("tunnel")) {
                                        new System.IO.DirectoryInfo(ProjectPad).MoveTo(System.IO.Path.Combine(MapPad, "tunnelbak"));

                                        RekentoolCode = "tunnelbak";
                                    }
                                } catch (System.IO.IOException) { }

                                // With no tool whose Code matches and whose Proeven is false, this
                                // subfolder does not count. A folder whose only tool subfolders
                                // belong to Proeven tools therefore falls into the group branch.
                                if (this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Code.Equals(RekentoolCode) && !Parameter.Proeven).Count() > 0) {
                                    ProjectMap = true;
                                }
                            }

                            if (ProjectMap) {
                                // Plaats, straat and omschrijving come from the project's own
                                // info.xml. Each missing element leaves its value at string.Empty,
                                // because SelectSingleNode returns null and the resulting
                                // NullReferenceException on InnerText is swallowed. A malformed
                                // file makes Load throw, which ends the whole walk through the
                                // outer catch.
                                string InfoDocumentPad = System.IO.Path.Combine(MapPad, "info.xml");

                                string Plaatsnaam = string.Empty;
                                string Straatnaam = string.Empty;
                                string ProjectOmschrijving = string.Empty;

                                if (System.IO.File.Exists(InfoDocumentPad)) {
                                    System.Xml.XmlDocument InfoDocument = new System.Xml.XmlDocument();

                                    InfoDocument.Load(InfoDocumentPad);

                                    try {
                                        Plaatsnaam = InfoDocument.SelectSingleNode("//project//plaats").InnerText;
                                    } catch (System.NullReferenceException) { }

                                    try {
                                        Straatnaam = InfoDocument.SelectSingleNode("//project//straat").InnerText;
                                    } catch (System.NullReferenceException) { }

                                    try {
                                        ProjectOmschrijving = InfoDocument.SelectSingleNode("//project//omschrijving").InnerText;
                                    } catch (System.NullReferenceException) { }
                                }

                                System.Windows.Controls.TreeViewItem ParentTreeViewItem = new System.Windows.Controls.TreeViewItem { Header = new System.IO.DirectoryInfo(MapPad).Name };

                                // A tooltip is set only for a description with visible characters;
                                // an empty or whitespace-only description leaves it unset.
                                if (!string.IsNullOrWhiteSpace(ProjectOmschrijving)) {
                                    ParentTreeViewItem.ToolTip = ProjectOmschrijving;
                                }

                                this.ProjectenBoom.Items.Add(ParentTreeViewItem);

                                Project Project = new Project {
                                    Naam = new System.IO.DirectoryInfo(MapPad).Name,
                                    Pad = MapPad,
                                    Groep = this.ViewModel.Static.Groepen[0],
                                    Plaats = Plaatsnaam,
                                    Straat = Straatnaam,
                                    Omschrijving = ProjectOmschrijving
                                };

                                // The project must be in Projecten before SimulatiesLaden runs.
                                // That method attaches simulations only to a project it finds in
                                // Projecten or Locaties, and otherwise discards them.
                                this.ViewModel.Static.Projecten.Add(Project);
                                this.ViewModel.Static.Groepen[0].Projecten.Add(Project);

                                this.SimulatiesLaden(Project);

                                // The project node is SemiBold when at least one of its
                                // simulations uses the active tool, and Normal otherwise or when
                                // no tool is active. The project is looked up again by Pad to read
                                // the Simulaties that SimulatiesLaden has just assigned. Example:
                                // two simulations under c2200 with that tool active give Count 2
                                // and a SemiBold node.
                                if (this.ViewModel.Static.Instellingen.ActieveRekentool != null) {
                                    Project ResultatenProject = this.ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(MapPad)).FirstOrDefault();

                                    if (ResultatenProject != null) {
                                        int Count = ResultatenProject.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(this.ViewModel.Static.Instellingen.ActieveRekentool)).Count();

                                        if (Count > 0) {
                                            ParentTreeViewItem.FontWeight = System.Windows.FontWeights.SemiBold;
                                        } else {
                                            ParentTreeViewItem.FontWeight = System.Windows.FontWeights.Normal;
                                        }
                                    }
                                } else {
                                    ParentTreeViewItem.FontWeight = System.Windows.FontWeights.Normal;
                                }
                            } else {
                                // In the group branch the folder itself becomes a Groep and a
                                // parent tree node. Each of its subfolders becomes a project, with
                                // no tool-code test and no ZwarteLijst check on the subfolder
                                // names.
                                Groep Groep = new Groep {
                                    Naam = new System.IO.DirectoryInfo(MapPad).Name
                                };

                                System.Windows.Controls.TreeViewItem ParentTreeViewItem = new System.Windows.Controls.TreeViewItem { Header = new System.IO.DirectoryInfo(MapPad).Name };

                                string[] SubSubMapDirectories = System.IO.Directory.GetDirectories(MapPad);

                                foreach (string ProjectPad in SubSubMapDirectories) {
                                    // Tool folders two levels down get the same legacy renames as
                                    // in the project branch. Here the loop only renames, because
                                    // every subfolder has already been taken as a project.
                                    // SubMapDirectories is reused as a scratch variable.
                                    SubMapDirectories = System.IO.Directory.GetDirectories(ProjectPad);

                                    foreach (string SubProjectPad in SubMapDirectories) {
                                        string RekentoolCode = new System.IO.DirectoryInfo(SubProjectPad).Name;

                                        try {
                                            if (RekentoolCode.Equals("afvbrgovl")) {
                                                new System.IO.DirectoryInfo(SubProjectPad).MoveTo(System.IO.Path.Combine(ProjectPad, "c2200"));

                                                RekentoolCode = "c2200";
                                            }

                                            if (RekentoolCode.Equals("tunnel")) {
                                                new System.IO.DirectoryInfo(SubProjectPad).MoveTo(System.IO.Path.Combine(ProjectPad, "tunnelbak"));

                                                RekentoolCode = "tunnelbak";
                                            }
                                        } catch (System.IO.IOException) { }
                                    }

                                    // Reads info.xml the same way as for a top-level project, but
                                    // from the project subfolder inside the group.
                                    string InfoDocumentPad = System.IO.Path.Combine(ProjectPad, "info.xml");

                                    string Plaatsnaam = string.Empty;
                                    string Straatnaam = string.Empty;
                                    string ProjectOmschrijving = string.Empty;

                                    if (System.IO.File.Exists(InfoDocumentPad)) {
                                        System.Xml.XmlDocument InfoDocument = new System.Xml.XmlDocument();

                                        InfoDocument.Load(InfoDocumentPad);

                                        try {
                                            Plaatsnaam = InfoDocument.SelectSingleNode("//project//plaats").InnerText;
                                        } catch (System.NullReferenceException) { }

                                        try {
                                            Straatnaam = InfoDocument.SelectSingleNode("//project//straat").InnerText;
                                        } catch (System.NullReferenceException) { }

                                        try {
                                            ProjectOmschrijving = InfoDocument.SelectSingleNode("//project//omschrijving").InnerText;
                                        } catch (System.NullReferenceException) { }
                                    }

                                    System.Windows.Controls.TreeViewItem ChildTreeViewItem = new System.Windows.Controls.TreeViewItem { Header = new System.IO.DirectoryInfo(ProjectPad).Name };

                                    if (!string.IsNullOrWhiteSpace(ProjectOmschrijving)) {
                                        ChildTreeViewItem.ToolTip = ProjectOmschrijving;
                                    }

                                    // Groep must be set before SimulatiesLaden, which copies
                                    // Project.Groep.Naam into each simulation.
                                    Project Project = new Project {
                                        Naam = new System.IO.DirectoryInfo(ProjectPad).Name,
                                        Pad = ProjectPad,
                                        Groep = Groep,
                                        Plaats = Plaatsnaam,
                                        Straat = Straatnaam,
                                        Omschrijving = ProjectOmschrijving
                                    };

                                    // Added to Projecten before SimulatiesLaden for the same
                                    // reason as in the project branch. The Groep also gets the
                                    // project, so it appears both in the flat list and under its
                                    // group.
                                    this.ViewModel.Static.Projecten.Add(Project);
                                    Groep.Projecten.Add(Project);

                                    this.SimulatiesLaden(Project);

                                    if (this.ViewModel.Static.Instellingen.ActieveRekentool != null) {
                                        Project ResultatenProject = this.ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();

                                        if (ResultatenProject != null) {
                                            int Count = ResultatenProject.Simulaties.Where(Parameter => Parameter.Rekentool.Equals(this.ViewModel.Static.Instellingen.ActieveRekentool)).Count();

                                            // The group node turns SemiBold as soon as any child
                                            // project has a simulation for the active tool, and no
                                            // later child resets it. Example: child A with 0
                                            // matches and child B with 2 matches give A Normal, B
                                            // SemiBold and the group SemiBold.
                                            if (Count > 0) {
                                                ParentTreeViewItem.FontWeight = System.Windows.FontWeights.SemiBold;

                                                ChildTreeViewItem.FontWeight = System.Windows.FontWeights.SemiBold;
                                            } else {
                                                ChildTreeViewItem.FontWeight = System.Windows.FontWeights.Normal;
                                            }
                                        }
                                    } else {
                                        ParentTreeViewItem.FontWeight = System.Windows.FontWeights.Normal;

                                        ChildTreeViewItem.FontWeight = System.Windows.FontWeights.Normal;
                                    }

                                    ParentTreeViewItem.Items.Add(ChildTreeViewItem);
                                }

                                // The group and its tree node are added only after all children
                                // are built, so the node enters ProjectenBoom complete. A group
                                // folder without subfolders still appears, with no children.
                                this.ViewModel.Static.Groepen.Add(Groep);

                                this.ProjectenBoom.Items.Add(ParentTreeViewItem);
                            }
                        }
                    }
                } else {
                    // This branch runs when ProjectenDirectoryControleren returns false. The
                    // message task is not awaited, so the method returns without waiting for the
                    // dialog.
                    this.ToggleFlyout(0);

                    this.ShowMessage("PROJECTENMAP", "Projectenmap niet gevonden.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            } catch (System.Exception Exception) {
                // Any other exception ends the walk and is shown with its message and inner
                // exception text. This includes Load failing on a malformed info.xml and directory
                // listing errors.
                this.ShowMessage("FOUT", Exception.Message + "\n\n" + Exception.InnerException, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Each subfolder of each tool-named folder in Project.Pad is one simulation, except
        /// "_metingen". Folders that cannot be listed for lack of access yield no simulations
        /// rather than an error. Each simulation's info.xml is read and, where some elements are
        /// missing, extended and saved back.
        /// </summary>
        private void SimulatiesLaden(Project Project) {
            System.Collections.ObjectModel.ObservableCollection<Simulatie> Simulaties = new System.Collections.ObjectModel.ObservableCollection<Simulatie>();

            string[] RekentoolDirectories = null;

            try {
                RekentoolDirectories = System.IO.Directory.GetDirectories(Project.Pad);
            } catch (System.UnauthorizedAccessException) { }

            foreach (string Rekentool in RekentoolDirectories ?? new string[0]) {
                // Only subfolders whose name equals a Rekentools code, compared case-sensitively,
                // count as tool folders; other folders in the project are ignored. Unlike the
                // project test in ProjectenLaden, tools with Proeven true are included here.
                if (this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Code.Equals(new System.IO.DirectoryInfo(Rekentool).Name)).FirstOrDefault() != null) {
                    string[] SimulatieDirectories = null;

                    try {
                        SimulatieDirectories = System.IO.Directory.GetDirectories(Rekentool);
                    } catch (System.UnauthorizedAccessException) { }

                    foreach (string SimulatiePad in SimulatieDirectories ?? new string[0]) {
                        // Example: project\c2200\run1 and project\c2200\_metingen yield one
                        // simulation, run1.
                        if (!new System.IO.DirectoryInfo(SimulatiePad).Name.Equals("_metingen")) {
                            bool Filter = false;
                            System.Windows.FontWeight Dikte = System.Windows.FontWeights.Normal;

                            // Filter and SemiBold mark simulations of the active tool, and Filter
                            // drives the sort at the end so that those simulations come first.
                            if (this.ViewModel.Static.Instellingen.ActieveRekentool != null) {
                                if (new System.IO.DirectoryInfo(Rekentool).Name.Equals(this.ViewModel.Static.Instellingen.ActieveRekentool.Code)) {
                                    Filter = true;
                                    Dikte = System.Windows.FontWeights.SemiBold;
                                }
                            }

                            Simulatie Simulatie = new Simulatie {
                                Naam = new System.IO.DirectoryInfo(SimulatiePad).Name,
                                Groep = Project.Groep.Naam,
                                Project = Project.Naam,
                                Pad = SimulatiePad,
                                Rekentool = this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Code.Equals(new System.IO.DirectoryInfo(Rekentool).Name)).FirstOrDefault(),
                                Filter = Filter,
                                FontWeight = Dikte
                            };

                            string InfoDocumentPad = System.IO.Path.Combine(SimulatiePad, "info.xml");

                            // Without an info.xml, the simulation keeps only the folder-derived
                            // fields and default values for everything else.
                            if (System.IO.File.Exists(InfoDocumentPad)) {
                                System.Xml.XmlDocument InfoDocument = new System.Xml.XmlDocument();

                                InfoDocument.Load(InfoDocumentPad);

                                // Bool is reused for several flags. bool.TryParse sets it to false
                                // when parsing fails, and each later flag is assigned only after
                                // TryParse has run, so no value carries over from one flag to the
                                // next.
                                bool Bool = false;
                                System.DateTime Datum1 = new System.DateTime();
                                System.DateTime Datum2 = new System.DateTime();
                                System.DateTime Datum3 = new System.DateTime();
                                System.DateTime Datum4 = new System.DateTime();
                                int Integer = 0;

                                try {
                                    Simulatie.Omschrijving = InfoDocument.SelectSingleNode("//simulatie//omschrijving").InnerText;
                                } catch (System.NullReferenceException) { }

                                // A missing breedtegraad element is created empty and the file is
                                // saved at once, so later loads find it; the property keeps its
                                // default. Creating the node requires a simulatie element in the
                                // document.
                                try {
                                    Simulatie.Breedtegraad = InfoDocument.SelectSingleNode("//simulatie//breedtegraad").InnerText;
                                } catch (System.NullReferenceException) {
                                    System.Xml.XmlNode NieuweNode = InfoDocument.CreateNode(System.Xml.XmlNodeType.Element, "breedtegraad", string.Empty);

                                    InfoDocument.SelectSingleNode("//simulatie").AppendChild(NieuweNode);

                                    InfoDocument.Save(InfoDocumentPad);
                                }

                                try {
                                    Simulatie.Lengtegraad = InfoDocument.SelectSingleNode("//simulatie//lengtegraad").InnerText;
                                } catch (System.NullReferenceException) {
                                    System.Xml.XmlNode NieuweNode = InfoDocument.CreateNode(System.Xml.XmlNodeType.Element, "lengtegraad", string.Empty);

                                    InfoDocument.SelectSingleNode("//simulatie").AppendChild(NieuweNode);

                                    InfoDocument.Save(InfoDocumentPad);
                                }

                                try {
                                    bool.TryParse(InfoDocument.SelectSingleNode("//simulatie//resultaten").InnerText, out Bool);
                                } catch (System.NullReferenceException) { }

                                Simulatie.Resultaten = Bool;

                                // When reeks_resultaten is missing, its value depends on whether
                                // r_balans.xml exists in the simulation folder. It is stored in
                                // the new element as "True" or "False" from bool.ToString, which
                                // bool.TryParse reads back on the next load because it ignores
                                // case.
                                try {
                                    bool.TryParse(InfoDocument.SelectSingleNode("//simulatie//reeks_resultaten").InnerText, out Bool);

                                    Simulatie.ReeksResultaten = Bool;
                                } catch (System.NullReferenceException) {
                                    System.Xml.XmlNode ReeksResultatenNode = InfoDocument.CreateNode(System.Xml.XmlNodeType.Element, "reeks_resultaten", null);
                                    
                                    if (System.IO.File.Exists(System.IO.Path.Combine(SimulatiePad, "r_balans.xml"))) {
                                        ReeksResultatenNode.InnerText = true.ToString();

                                        Simulatie.ReeksResultaten = true;
                                    } else {
                                        ReeksResultatenNode.InnerText = false.ToString();

                                        Simulatie.ReeksResultaten = false;
                                    }

                                    InfoDocument.SelectSingleNode("//simulatie").AppendChild(ReeksResultatenNode);

                                    InfoDocument.Save(InfoDocumentPad);
                                }

                                try {
                                    bool.TryParse(InfoDocument.SelectSingleNode("//simulatie//buien_resultaten").InnerText, out Bool);

                                    Simulatie.BuienResultaten = Bool;
                                } catch (System.NullReferenceException) {
                                    System.Xml.XmlNode BuienResultatenNode = InfoDocument.CreateNode(System.Xml.XmlNodeType.Element, "buien_resultaten", null);

                                    // buien_resultaten is derived as true when at least one file
                                    // matches s_*, e_* or a_*. Directory.GetFiles with these
                                    // patterns scans only the simulation folder itself, not its
                                    // subfolders. Example: a folder holding only e_1.xml gives
                                    // True.
                                    if (System.IO.Directory.GetFiles(SimulatiePad, "s_*").Length != 0 || System.IO.Directory.GetFiles(SimulatiePad, "e_*").Length != 0 || System.IO.Directory.GetFiles(SimulatiePad, "a_*").Length != 0) {
                                        BuienResultatenNode.InnerText = true.ToString();

                                        Simulatie.BuienResultaten = true;
                                    } else {
                                        BuienResultatenNode.InnerText = false.ToString();

                                        Simulatie.BuienResultaten = false;
                                    }

                                    InfoDocument.SelectSingleNode("//simulatie").AppendChild(BuienResultatenNode);

                                    InfoDocument.Save(InfoDocumentPad);
                                }

                                try {
                                    bool.TryParse(InfoDocument.SelectSingleNode("//simulatie//lozing_resultaten").InnerText, out Bool);

                                    Simulatie.LozingResultaten = Bool;
                                } catch (System.NullReferenceException) {
                                    System.Xml.XmlNode LozingResultatenNode = InfoDocument.CreateNode(System.Xml.XmlNodeType.Element, "lozing_resultaten", null);

                                    // lozing_resultaten is derived the same way, from files
                                    // matching l_*.
                                    if (System.IO.Directory.GetFiles(SimulatiePad, "l_*").Length != 0) {
                                        LozingResultatenNode.InnerText = true.ToString();

                                        Simulatie.LozingResultaten = true;
                                    } else {
                                        LozingResultatenNode.InnerText = false.ToString();

                                        Simulatie.LozingResultaten = false;
                                    }

                                    InfoDocument.SelectSingleNode("//simulatie").AppendChild(LozingResultatenNode);

                                    InfoDocument.Save(InfoDocumentPad);
                                }

                                // A missing or unparsable date leaves DatumAangemaakt or
                                // DatumGewijzigd at default(DateTime), which is also what
                                // DateTime.TryParse produces on failure. Both dates are assigned
                                // either way.
                                try {
                                    System.DateTime.TryParse(InfoDocument.SelectSingleNode("//simulatie//datum_aanmaak").InnerText, out Datum1);
                                } catch (System.NullReferenceException) { }

                                Simulatie.DatumAangemaakt = Datum1;

                                try {
                                    System.DateTime.TryParse(InfoDocument.SelectSingleNode("//simulatie//datum_wijzig").InnerText, out Datum2);
                                } catch (System.NullReferenceException) { }

                                Simulatie.DatumGewijzigd = Datum2;

                                try {
                                    System.DateTime.TryParse(InfoDocument.SelectSingleNode("//simulatie//datum_simulatie").InnerText, out Datum3);

                                    // datum_simulatie is copied only when it parses to a
                                    // non-default value, so an empty element written on an earlier
                                    // load leaves DatumSimulatie untouched. A missing element is
                                    // added empty, unlike reeks_resultaten, which gets a derived
                                    // value.
                                    if (!Datum3.Equals(new System.DateTime())) {
                                        Simulatie.DatumSimulatie = Datum3;
                                    }
                                } catch (System.NullReferenceException) {
                                    System.Xml.XmlNode NieuweNode = InfoDocument.CreateNode(System.Xml.XmlNodeType.Element, "datum_simulatie", null);

                                    InfoDocument.SelectSingleNode("//simulatie").AppendChild(NieuweNode);

                                    InfoDocument.Save(InfoDocumentPad);
                                }

                                // Simulatie.Rekentool is not null here because the folder passed
                                // the tool-code test above. Start date and duration are read only
                                // for tools whose Proeven is true.
                                if (Simulatie.Rekentool.Proeven) {
                                    try {
                                        System.DateTime.TryParse(InfoDocument.SelectSingleNode("//simulatie//datum_begin").InnerText, out Datum4);

                                        Simulatie.DatumBegin = Datum4;
                                    } catch (System.NullReferenceException) { }

                                    try {
                                        int.TryParse(InfoDocument.SelectSingleNode("//simulatie//duur").InnerText, out Integer);

                                        // Only a positive duration is stored, as an
                                        // invariant-culture string. "0", negative or unparsable
                                        // values leave Duur unset; example: "45" gives Duur "45".
                                        if (Integer > 0) {
                                            Simulatie.Duur = Integer.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                    } catch (System.NullReferenceException) { }
                                }
                            }

                            Simulaties.Add(Simulatie);
                        }
                    }
                }
            }

            // The result replaces the Simulaties of the project found by Pad in Projecten, or
            // failing that in Locaties. Ordering puts active-tool simulations first, since true
            // sorts above false when descending, and then the most recently changed. Example: A
            // (active, older), B (other, newest) and C (active, newer) sort as C, A, B.
            if (this.ViewModel.Static.Projecten.Contains(Project)) {
                this.ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(Project.Pad)).FirstOrDefault().Simulaties = new System.Collections.ObjectModel.ObservableCollection<Simulatie>(
                    Simulaties.OrderByDescending(Parameter => Parameter.Filter)
                              .ThenByDescending(Parameter => Parameter.DatumGewijzigd)
                );
            } else if (this.ViewModel.Static.Locaties.Contains(Project)) {
                this.ViewModel.Static.Locaties.Where(Parameter => Parameter.Pad.Equals(Project.Pad)).FirstOrDefault().Simulaties = new System.Collections.ObjectModel.ObservableCollection<Simulatie>(
                    Simulaties.OrderByDescending(Parameter => Parameter.Filter)
                              .ThenByDescending(Parameter => Parameter.DatumGewijzigd)
                );
            }
        }

        /// <summary>
        /// Returns Bool true, with Map set to the offending path, when Pad does not look like a
        /// projects folder. If the folder holds RalsaTec.exe, it is rejected outright. As a side
        /// effect, it renames infiltreren to infiltratieproeven and groendak to groenblauwdak one
        /// and two levels down.
        /// </summary>
        private MapControle ControleerProjectenDirectory(string Pad) {
            // Waarde.Bool starts false. Each failing check below sets it to true and overwrites
            // Map, so when several paths fail, the last one visited is reported.
            MapControle Waarde = new MapControle {
                Bool = false,
            };

            if (System.IO.File.Exists(System.IO.Path.Combine(Pad, "RalsaTec.exe"))) {
                Waarde.Bool = true;
                Waarde.Map = Pad;
            } else {
                string[] MapDirectories = System.IO.Directory.GetDirectories(Pad);

                foreach (string MapPad in MapDirectories) {
                    if (!this.ViewModel.Static.ZwarteLijst.Contains(new System.IO.DirectoryInfo(MapPad).Name)) {
                        // Renames happen during the check itself, even when the folder ends up
                        // rejected. Directory.Move throws if the target already exists, which ends
                        // the check and reaches the caller's catch.
                        if (System.IO.Directory.Exists(System.IO.Path.Combine(MapPad, "infiltreren"))) {
                            System.IO.Directory.Move(System.IO.Path.Combine(MapPad, "infiltreren"), System.IO.Path.Combine(MapPad, "infiltratieproeven"));
                        }

                        if (System.IO.Directory.Exists(System.IO.Path.Combine(MapPad, "groendak"))) {
                            System.IO.Directory.Move(System.IO.Path.Combine(MapPad, "groendak"), System.IO.Path.Combine(MapPad, "groenblauwdak"));
                        }

                        string[] SubMapDirectories = System.IO.Directory.GetDirectories(MapPad);

                        foreach (string SubMapPad in SubMapDirectories) {
                            if (!this.ViewModel.Static.ZwarteLijst.Contains(new System.IO.DirectoryInfo(SubMapPad).Name)) {
                                // A second-level folder that is neither blacklisted nor a tool
                                // code is treated as a project inside a group. If it has no
                                // subfolders but holds files, it is flagged, while an empty one
                                // passes. Otherwise it gets the legacy renames, and every
                                // subfolder of it that is not a tool code is flagged. Example:
                                // Pad\G\P\c2200 passes when c2200 is a code, while Pad\G\P\notes
                                // is flagged.
                                if (this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Code.Equals(new System.IO.DirectoryInfo(SubMapPad).Name)).FirstOrDefault() == null) {
                                    if (System.IO.Directory.GetDirectories(SubMapPad).Length.Equals(0)) {
                                        if (System.IO.Directory.GetFiles(SubMapPad).Length != 0) {
                                            Waarde.Bool = true;
                                            Waarde.Map = SubMapPad;
                                        }
                                    } else {
                                        if (System.IO.Directory.Exists(System.IO.Path.Combine(SubMapPad, "infiltreren"))) {
                                            System.IO.Directory.Move(System.IO.Path.Combine(SubMapPad, "infiltreren"), System.IO.Path.Combine(SubMapPad, "infiltratieproeven"));
                                        }

                                        if (System.IO.Directory.Exists(System.IO.Path.Combine(SubMapPad, "groendak"))) {
                                            System.IO.Directory.Move(System.IO.Path.Combine(SubMapPad, "groendak"), System.IO.Path.Combine(SubMapPad, "groenblauwdak"));
                                        }

                                        string[] SubSubMapDirectories = System.IO.Directory.GetDirectories(SubMapPad);

                                        foreach (string SubSubMapPad in SubSubMapDirectories) {
                                            if (this.ViewModel.Static.Rekentools.Where(Parameter => Parameter.Code.Equals(new System.IO.DirectoryInfo(SubSubMapPad).Name)).FirstOrDefault() == null) {
                                                Waarde.Bool = true;
                                                Waarde.Map = SubSubMapPad;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Waarde;
        }

        /// <summary>
        /// Checks a folder against a different layout, with the same result convention as
        /// ControleerProjectenDirectory and the same immediate rejection when RalsaTec.exe is
        /// present, but without renames. Below each top-level folder not in ZwarteLijst, a
        /// second-level folder not named fotos, infiltratieproeven, lozingen or meetpunten may only
        /// contain subfolders with those four names or a ZwarteLijst name. Its only files may be
        /// info.xml and logboek.txt.
        /// </summary>
        private MapControle ControleerProevenDirectory(string Pad) {
            MapControle Waarde = new MapControle {
                Bool = false
            };

            if (System.IO.File.Exists(System.IO.Path.Combine(Pad, "RalsaTec.exe"))) {
                Waarde.Bool = true;
                Waarde.Map = Pad;
            } else {
                string[] MapDirectories = System.IO.Directory.GetDirectories(Pad);

                foreach (string MapPad in MapDirectories) {
                    if (!this.ViewModel.Static.ZwarteLijst.Contains(new System.IO.DirectoryInfo(MapPad).Name)) {
                        string[] SubMapDirectories = System.IO.Directory.GetDirectories(MapPad);

                        foreach (string SubMapPad in SubMapDirectories) {
                            if (!this.ViewModel.Static.ZwarteLijst.Contains(new System.IO.DirectoryInfo(SubMapPad).Name)) {
                                if (!new System.IO.DirectoryInfo(SubMapPad).Name.Equals("fotos") && !new System.IO.DirectoryInfo(SubMapPad).Name.Equals("infiltratieproeven") && !new System.IO.DirectoryInfo(SubMapPad).Name.Equals("lozingen") && !new System.IO.DirectoryInfo(SubMapPad).Name.Equals("meetpunten")) {
                                    string[] SubSubMapDirectories = System.IO.Directory.GetDirectories(SubMapPad);

                                    foreach (string SubSubMapPad in SubSubMapDirectories) {
                                        if (!this.ViewModel.Static.ZwarteLijst.Contains(new System.IO.DirectoryInfo(SubSubMapPad).Name)) {
                                            // Example: Pad\A\B\fotos passes, while Pad\A\B\extra
                                            // is flagged, with Map set to that path.
                                            if (!new System.IO.DirectoryInfo(SubSubMapPad).Name.Equals("fotos") && !new System.IO.DirectoryInfo(SubSubMapPad).Name.Equals("infiltratieproeven") && !new System.IO.DirectoryInfo(SubSubMapPad).Name.Equals("lozingen") && !new System.IO.DirectoryInfo(SubSubMapPad).Name.Equals("meetpunten")) {
                                                Waarde.Bool = true;
                                                Waarde.Map = SubSubMapPad;
                                            }
                                        }
                                    }

                                    string[] FilesCollection = System.IO.Directory.GetFiles(SubMapPad);

                                    foreach (string FilePath in FilesCollection) {
                                        // File names are compared exactly, so Info.xml or any
                                        // other file, such as data.csv, flags the folder.
                                        if (!new System.IO.FileInfo(FilePath).Name.Equals("info.xml") && !new System.IO.FileInfo(FilePath).Name.Equals("logboek.txt")) {
                                            Waarde.Bool = true;
                                            Waarde.Map = SubMapPad;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Waarde;
        }

        /// <summary>
        /// Handles a UI event: lets the user pick a folder, checks it, and only on success stores
        /// it, reloads the projects, migrates legacy folders under it and reloads the dependent
        /// data. A rejected folder shows the failing path and leaves the settings unchanged.
        /// </summary>
        private void SelecteerProjectenDirectory(object sender, System.Windows.RoutedEventArgs e) {
            try {
                System.Windows.Forms.FolderBrowserDialog Dialoog = new System.Windows.Forms.FolderBrowserDialog();

                if (Dialoog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK)) {
                    MapControle Waarde = this.ControleerProjectenDirectory(Dialoog.SelectedPath);

                    if (!Waarde.Bool) {
                        // The setting is written before ProjectenLaden and saved after it.
                        // ProjectenLaden reports its own errors instead of throwing, so the new
                        // folder is persisted even when loading it fails.
                        global::RalsaTec.Properties.Settings.Default["ProjectenDirectory"] = Dialoog.SelectedPath;

                        this.ViewModel.Static.Instellingen.ProjectenDirectory = Dialoog.SelectedPath;

                        this.ProjectenLaden();

                        global::RalsaTec.Properties.Settings.Default.Save();

                        // Migrates the legacy layout: _instellingen becomes _defaults,
                        // _defaults\verdamping moves up to _verdampingen, and _defaults\buien.xml
                        // is deleted. A move throws when its target already exists, which jumps to
                        // the catch and skips every later reload step. These steps run after
                        // ProjectenLaden, so that load still sees the folder as it was before
                        // migration.
                        string UpdateOudDirectoryPad = System.IO.Path.Combine(this.ViewModel.Static.Instellingen.ProjectenDirectory, "_instellingen");
                        string UpdateNieuwDirectoryPad = System.IO.Path.Combine(this.ViewModel.Static.Instellingen.ProjectenDirectory, "_defaults");
                        string UpdateVerdampingPad = System.IO.Path.Combine(this.ViewModel.Static.Instellingen.ProjectenDirectory, "_verdampingen");

                        if (System.IO.Directory.Exists(UpdateOudDirectoryPad)) {
                            System.IO.Directory.Move(UpdateOudDirectoryPad, UpdateNieuwDirectoryPad);
                        }

                        if (System.IO.Directory.Exists(System.IO.Path.Combine(UpdateNieuwDirectoryPad, "verdamping"))) {
                            System.IO.Directory.Move(System.IO.Path.Combine(UpdateNieuwDirectoryPad, "verdamping"), UpdateVerdampingPad);
                        }

                        if (System.IO.File.Exists(System.IO.Path.Combine(UpdateNieuwDirectoryPad, "buien.xml"))) {
                            System.IO.File.Delete(System.IO.Path.Combine(UpdateNieuwDirectoryPad, "buien.xml"));
                        }

                        // Each reload step below runs only if the earlier ones did not throw. A
                        // failure shows the FOUT message and leaves the remaining data unloaded.
                        this.OpenAlgemeenTabs();

                        this.SluitSpecifiekeTabs();

                        this.NeerslagReeksenInlezen();

                        this.VerdampingenInlezen();

                        this.AangepasteBuienInlezen();

                        this.OnlineNeerslagReeksenUpdaten();

                        this.OnlineBuienUpdaten();

                        this.KleurenschemasInlezen();

                        // The stored scheme code is reselected only if KleurenschemasInlezen
                        // produced a scheme with that code; otherwise no scheme is selected here.
                        if (this.ViewModel.Static.Kleurenschemas.Where(Parameter => Parameter.Code.Equals(global::RalsaTec.Properties.Settings.Default.KleurenschemaCode)).FirstOrDefault() != null) {
                            this.KleurenschemaSelecteren(this.ViewModel.Static.Kleurenschemas.Where(Parameter => Parameter.Code.Equals(global::RalsaTec.Properties.Settings.Default.KleurenschemaCode)).FirstOrDefault());
                        }

                        this.PlattegrondOnderdelenInlezen();
                    } else {
                        // The message includes Waarde.Map, the last path that failed the check.
                        this.ShowMessage("PROJECTENMAP", "Ongeldige projectenmap, mapstructuur komt niet overeen met een geldige projectenmap." + System.Environment.NewLine + System.Environment.NewLine + Waarde.Map, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false);
                    }
                }
            } catch (System.Exception Exception) {
                this.ShowMessage("FOUT", Exception.Message + "\n\n" + Exception.InnerException, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The four arrays are parallel, so index 0 ties regulier.xml to BuienRegulier,
        /// RegulierBuiControl and type "Regulier", and index 1 ties extreem.xml to the extreme set.
        /// Both files are read from DefaultDirectory.
        /// </summary>
        private void StandaardBuienInlezen() {
            string[] BuiBestanden = new string[] { "regulier", "extreem" };
            System.Collections.ObjectModel.ObservableCollection<Bui>[] BuienComponenten = new System.Collections.ObjectModel.ObservableCollection<Bui>[] { this.ViewModel.Static.BuienRegulier, this.ViewModel.Static.BuienExtreem };
            System.Windows.Controls.TabControl[] BuiControls = { this.RegulierBuiControl, this.ExtreemBuiControl };
            string[] BuiTypen = { "Regulier", "Extreem" };

            for (int i = 0; i < BuienComponenten.Count(); i++) {
                string DocumentPad = System.IO.Path.Combine(this.ViewModel.Static.Instellingen.DefaultDirectory, BuiBestanden[i] + ".xml");

                try {
                    // A missing file skips that storm type silently. Only FileNotFoundException is
                    // caught, so a malformed XML file propagates to the caller.
                    if (System.IO.File.Exists(DocumentPad)) {
                        System.Xml.XmlDocument BuienDocument = new System.Xml.XmlDocument();

                        BuienDocument.Load(DocumentPad);

                        // Every bui element below a buien element is passed to BuiInlezen together
                        // with its file path, the target collection and the file's base name.
                        System.Xml.XmlNodeList Nodes = BuienDocument.SelectNodes("//buien//bui");

                        foreach (System.Xml.XmlNode Node in Nodes) {
                            this.BuiInlezen(DocumentPad, Node, BuienComponenten[i], BuiBestanden[i]);
                        }

                        // A read-only storm tab per storm, in list order, as SelecteerReguliereBui and
                        // SelecteerExtremeBui open them; the custom storms get theirs in AangepasteBuienInlezen.
                        foreach (Bui Bui in BuienComponenten[i]) {
                            BuiControls[i].Items.Add(new System.Windows.Controls.TabItem { Header = Bui.Naam.ToUpper(), Content = new BuiTab { BuiNummer = Bui.Nummer, BuiType = BuiTypen[i], AlleenLezen = true } });
                        }
                    }
                } catch (System.IO.FileNotFoundException Exception) {
                    this.ShowMessage("BUIEN INLEZEN", Exception.Message + "\n\n" + Exception.InnerException, MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
        }
    }
}
