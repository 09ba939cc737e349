/*
 * Drives two parts of the main window: showing a selected discharge (Lozing) in its tab and chart,
 * and switching or renaming project groups. Lozing reads the selected discharge's calculated rows
 * and copies a one-day window of them into the tab's Transfer list. It then sets the chart window
 * and a total in LozingUitvoer; for consecutive discharges it only totals what Transfer already
 * holds. The group handlers split the backslash-separated SelectieString, build paths under
 * WorkingDirectory\Projecten, write a new Instellingen through InstellingenSchrijven and then make
 * it ViewModel.Static.Instellingen. Renaming stores the old and new names in the MapSelectie and
 * NewMapSelectie fields, which RenameProjectGroupByIndex also reads.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System;
using RalsaTec.Properties;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow
    {
        #region LOZING
        /// <summary>
        /// Fills the active discharge tab and sets the chart window and the total in LozingUitvoer.
        /// LozingInname records which case ran: 0 for the Overstort values, 1 for the Rwzi values,
        /// 4 for consecutive mode.
        /// </summary>
        void Lozing()
        {
            // The discharge is looked up by the index selected in LozingenGroep, so that index
            // must be valid in ViewModel.Input.Lozingen.
            if (!ActieveGroep.LozingenOpvolgend)
            {
                Lozing Lozing = ViewModel.Input.Lozingen[ActieveGroep.LozingenGroep.SelectedIndex];
                LozingTab LozingControl = ActieveGroep.LozingGroep.SelectedContent as LozingTab;
                // Nothing is shown when the tab's calculation has no rows; the filters below read
                // Lozing.Berekening, not the tab's.
                if (LozingControl.Berekening.LozingDataBerekening.Count == 0) return;

                DateTime LozingBegin = Lozing.Datum;
                // Window length in minutes, 1440 being one day. Only the filter and the chart end
                // use it; the chart duration comes from the active simulation.
                int LozingDuur = 1440;

                // Both unit labels start as flow, and each branch then switches one of them to
                // volume.
                this.ViewModel.Input.LozingDebietUitvoerString = "Debiet [m³/s]";
                this.ViewModel.Input.LozingDebietInvoerString = "Debiet [m³/s]";
                // Inname 0 takes the Overstort column; any other value takes the Rwzi column.
                if (Lozing.Inname == 0)
                {
                    this.ViewModel.Input.LozingDebietUitvoerString = "Hoeveelheid [m³]";

                    // Because LozingBegin equals Lozing.Datum, this keeps rows whose Tijd lies
                    // from 0 to 1440 minutes inclusive, e.g. Tijd 1440 is kept and 1441 dropped.
                    IEnumerable<LozingData> LozingDataFiltered = Lozing.Berekening.LozingDataBerekening.
                        Where(LozingDataEntry => Lozing.Datum.AddMinutes((double)LozingDataEntry.Tijd) >= LozingBegin && Lozing.Datum.AddMinutes((double)LozingDataEntry.Tijd) <= LozingBegin.AddMinutes((double)LozingDuur));
                    // Taken before the loop adds rows, so it tells whether the tab's Transfer list
                    // started empty.
                    bool NieuweLozing = (LozingControl.DatabaseLozingData.Transfer.Count == 0);
                    LozingInname = 0;
                    List<Debit> LozingsDebiet = new List<Debit>();
                    // Delta holds LozingBegin's tick count as a span; adding it to a row's Datum
                    // moves that value forward by that many ticks.
                    TimeSpan Delta = new TimeSpan(LozingBegin.Ticks);
                    foreach (LozingData LozingDataEntry in LozingDataFiltered)
                    {
                        DateTime Datum = new DateTime((LozingDataEntry.Datum + Delta).Ticks);
                        LozingsEntry LozingsEntries = new LozingsEntry() { Id = LozingDataEntry.Id, Minuut = LozingDataEntry.Tijd, Datum = Datum, Debiet = LozingDataEntry.Overstort };
                        LozingControl.DatabaseLozingData.Transfer.Add(LozingsEntries);
                        LozingsDebiet.Add(new Debit() { Waarde = LozingDataEntry.Overstort, Datum = Datum, Id = LozingDataEntry.Id });
                    }
                    // For a freshly filled list the first and last rows are dropped, e.g. 1441
                    // rows become 1439; rows appended to a list that was already filled all stay.
                    // LozingsDebiet keeps every row for the sum.
                    if (NieuweLozing && LozingControl.DatabaseLozingData.Transfer.Count >= 2)
                    {
                        LozingControl.DatabaseLozingData.Transfer.RemoveAt(0);
                        LozingControl.DatabaseLozingData.Transfer.RemoveAt((LozingControl.DatabaseLozingData.Transfer.Count - 1));
                    }
                    // The chart's duration comes from the active simulation, while its begin and
                    // end span the 1440-minute window.
                    ActieveGroep.LozingGroep.LozingChartDuur = this.ViewModel.Static.Instellingen.ActieveSimulatie.Duur;
                    ActieveGroep.LozingGroep.LozingChartBegin = LozingBegin;
                    ActieveGroep.LozingGroep.LozingChartEind = LozingBegin.AddMinutes((double)LozingDuur);

                    // Summing the m³/s values and multiplying by 60 counts each row as one minute,
                    // giving m³ to match the label: three rows of 0.5 give 1.5 × 60 = 90.
                    LozingUitvoer = LozingsDebiet.Sum(Parameter => Parameter.Waarde) * 60.0;
                }
                else
                {
                    // Here the input label becomes volume while the output label stays flow, the
                    // reverse of the Inname 0 case.
                    this.ViewModel.Input.LozingDebietInvoerString = "Hoeveelheid [m³]";                    

                    IEnumerable<LozingData> LozingDataFiltered = Lozing.Berekening.LozingDataBerekening.
                        Where(LozingDataEntry => Lozing.Datum.AddMinutes((double)LozingDataEntry.Tijd) >= LozingBegin && Lozing.Datum.AddMinutes((double)LozingDataEntry.Tijd) <= LozingBegin.AddMinutes((double)LozingDuur));
                    bool NieuweLozing = (LozingControl.DatabaseLozingData.Transfer.Count == 0);
                    LozingInname = 1;
                    List<Debit> LozingsDebiet = new List<Debit>();
                    TimeSpan Delta = new TimeSpan(LozingBegin.Ticks);
                    foreach (LozingData LozingDataEntry in LozingDataFiltered)
                    {
                        DateTime Datum = new DateTime((LozingDataEntry.Datum + Delta).Ticks);
                        // Same steps as the Inname 0 branch, with Rwzi values in place of
                        // Overstort.
                        LozingsEntry LozingsEntries = new LozingsEntry() { Id = LozingDataEntry.Id, Minuut = LozingDataEntry.Tijd, Datum = Datum, Debiet = LozingDataEntry.Rwzi };
                        LozingControl.DatabaseLozingData.Transfer.Add(LozingsEntries);
                        LozingsDebiet.Add(new Debit() { Waarde = LozingDataEntry.Rwzi, Datum = Datum, Id = LozingDataEntry.Id });
                    }
                    if (NieuweLozing && LozingControl.DatabaseLozingData.Transfer.Count >= 2)
                    {
                        LozingControl.DatabaseLozingData.Transfer.RemoveAt(0);
                        LozingControl.DatabaseLozingData.Transfer.RemoveAt((LozingControl.DatabaseLozingData.Transfer.Count - 1));
                    }
                    ActieveGroep.LozingGroep.LozingChartDuur = this.ViewModel.Static.Instellingen.ActieveSimulatie.Duur;
                    ActieveGroep.LozingGroep.LozingChartBegin = LozingBegin;
                    ActieveGroep.LozingGroep.LozingChartEind = LozingBegin.AddMinutes((double)LozingDuur);

                    LozingUitvoer = LozingsDebiet.Sum(Parameter => Parameter.Waarde) * 60.0;
                }
            }
            else
            {
                // Consecutive mode reads no calculation rows; it totals whatever Transfer already
                // holds.
                LozingTab LozingControl = ActieveGroep.LozingGroep.SelectedContent as LozingTab;

                LozingInname = 4;
                this.ViewModel.Input.LozingDebietUitvoerString = "Hoeveelheid [m³]";
                this.ViewModel.Input.LozingDebietInvoerString = "Hoeveelheid [m³]";

                IEnumerable<LozingsEntry> LozingDataFiltered = LozingControl.DatabaseLozingData.Transfer;
                bool NieuweLozing = (LozingControl.DatabaseLozingData.Transfer.Count == 0);

                ActieveGroep.LozingGroep.LozingChartDuur = ViewModel.Static.Instellingen.ActieveSimulatie.Duur;
                ActieveGroep.LozingGroep.LozingChartBegin = ViewModel.Input.Lozingen[ActieveGroep.LozingenGroep.SelectedIndex].Datum;
                // Unlike the single case, the chart end here is the begin plus the simulation's
                // Duur rather than 1440 minutes.
                ActieveGroep.LozingGroep.LozingChartEind = ViewModel.Input.Lozingen[ActieveGroep.LozingenGroep.SelectedIndex].Datum.AddMinutes((double)ViewModel.Static.Instellingen.ActieveSimulatie.Duur);

                // The Debiet values are summed as they are, with no ×60 step; both labels read
                // volume here.
                double LozingsHoeveelheid = LozingDataFiltered.Sum(Parameter => Parameter.Debiet);
                LozingUitvoer = LozingsHoeveelheid;
            }
            // Redraws the chart so the new window and data appear.
            ActieveGroep.LozingGroep.LozingChart.Invalidate();


            // Wijzig naar advanced page
            ActieveGroep.HydraulischeBelastingen.SelectedIndex = 1;
            // Only when the discharge file tab is the selected one is its inner tab also moved to
            // the second page.
            if (ActieveGroep.FileTabControl.SelectedItem == ActieveGroep.LozingTabItem)
            {
                LozingTab LozingControl = ActieveGroep.LozingGroep.SelectedContent as LozingTab;
                LozingControl.Lozing_Tap.SelectedIndex = 1;
            }
        }
        #endregion

        #region GROEP WIJZIGEN
        /// <summary>
        /// Opens the database picked in the project tree. Segment 1 of SelectieString gives the
        /// group and segment 2 the database, e.g. 'x\Project: Noord\Database: R1' gives group
        /// 'Noord' and WorkingDirectory\Projecten\Noord\Data\R1.db, each name passed through
        /// CleanInput.
        /// </summary>
        private void ProjectDatabaseItemClick(object sender, RoutedEventArgs e)
        {
            // Ga naar het geselecteerde project
            string[] SelectionParameters = SelectieString.Split('\\');

            string MapSelectie = SelectionParameters[1].Replace("Project: ", "");
            string ProjectPad = WorkingDirectory + @"\Projecten\" + CleanInput(MapSelectie) + @"\Data\" + CleanInput(SelectionParameters[2].Replace("Database: ", "")) + ".db";

            // Picks the REGENTOOL simulation whose P0 setting equals the name of the database at
            // the selected group, project and database indices. If the resulting index is out of
            // range, ActieveSimulatie is left null.
            int ActieveSimulatieIndex = ViewModel.Input.Simulaties.IndexOf(ViewModel.Input.Simulaties.Where(Parameter => Parameter.Rekentool.Naam == "REGENTOOL"
                                                                            && Parameter.RekentoolInstellingen["P0"].Waarde == ViewModel.Input.Groepen[SelectedGroupIndex].Projecten[SelectedProjectIndex].Databases[SelectedDatabaseIndex].Naam).FirstOrDefault());

            // The group path points at set.sqlite in the group's Data folder. The group is found
            // by its Naam and the project by a Pad equal to ProjectPad.
            Instellingen Instellingen = new Instellingen
            {
                ActieveSimulatie = (ActieveSimulatieIndex >= 0 && ActieveSimulatieIndex < ViewModel.Input.Simulaties.Count) ? ViewModel.Input.Simulaties[ActieveSimulatieIndex] : null,
                ActieveStad = new Stad
                {
                    ActieveGroepPad = WorkingDirectory + @"\Projecten\" + CleanInput(MapSelectie) + @"\Data\" + "set.sqlite".ToLower(),
                    ActiveProjectPad = ProjectPad,
                    ActieveGroepIndex = ViewModel.Input.Groepen.Indexof(Parameter => Parameter.Naam.Equals(MapSelectie)),
                    ActieveProjectIndex = ViewModel.Input.Groepen[ViewModel.Input.Groepen.Indexof(Parameter => Parameter.Naam.Equals(MapSelectie))].Projecten.Indexof(Parameter => Parameter.Pad.Equals(ProjectPad)),
                    ActieveDatabaseIndex = SelectedDatabaseIndex
                }
            };
            // The settings are written out first and then made the live settings, before
            // ActivateProgram is called with the window title.
            InstellingenSchrijven(Instellingen);
            ViewModel.Static.Instellingen = Instellingen;

            ActivateProgram(this.Title);
        }

        /// <summary>
        /// Same steps as ProjectDatabaseItemClick, except that it takes the first simulation with a
        /// REGENTOOL tool, whatever its P0 value.
        /// </summary>
        private void ProjectNaamItemClick(object sender, RoutedEventArgs e)
        {
            // Ga naar het geselecteerde project
            string[] SelectionParameters = SelectieString.Split('\\');

            string MapSelectie = SelectionParameters[1].Replace("Project: ", "");
            string ProjectPad = WorkingDirectory + @"\Projecten\" + CleanInput(MapSelectie) + @"\Data\" + CleanInput(SelectionParameters[2].Replace("Database: ", "")) + ".db";

            int ActieveSimulatieIndex = ViewModel.Input.Simulaties.IndexOf(ViewModel.Input.Simulaties.Where(Parameter => Parameter.Rekentool.Naam == "REGENTOOL").FirstOrDefault());

            Instellingen Instellingen = new Instellingen
            {
                ActieveSimulatie = (ActieveSimulatieIndex >= 0 && ActieveSimulatieIndex < ViewModel.Input.Simulaties.Count) ? ViewModel.Input.Simulaties[ActieveSimulatieIndex] : null,
                ActieveStad = new Stad
                {
                    ActieveGroepPad = WorkingDirectory + @"\Projecten\" + CleanInput(MapSelectie) + @"\Data\" + "set.sqlite".ToLower(),
                    ActiveProjectPad = ProjectPad,
                    ActieveGroepIndex = ViewModel.Input.Groepen.Indexof(Parameter => Parameter.Naam.Equals(MapSelectie)),
                    ActieveProjectIndex = ViewModel.Input.Groepen[ViewModel.Input.Groepen.Indexof(Parameter => Parameter.Naam.Equals(MapSelectie))].Projecten.Indexof(Parameter => Parameter.Pad.Equals(ProjectPad)),
                    ActieveDatabaseIndex = SelectedDatabaseIndex
                }
            };
            InstellingenSchrijven(Instellingen);
            ViewModel.Static.Instellingen = Instellingen;

            ActivateProgram(this.Title);
        }

        /// <summary>
        /// Adding a group is left entirely to AddGroup.
        /// </summary>
        private void CreateNewProjectGroup(object sender, RoutedEventArgs e)
        {
            AddGroup();
        }

        /// <summary>
        /// Takes the raw second segment of SelectieString as the old name; no 'Project: ' prefix is
        /// removed here. It asks for a new name and stops on cancel, which returns null, or on an
        /// empty entry.
        /// </summary>
        private async void RenameSelectedProjectGroup(object sender, RoutedEventArgs e)
        {
            // Laat de user een unique naam opgeven voor het project
            MapSelectie = SelectieString.Split(new char[] { '\\' })[1];
            NewMapSelectie = await this.ShowInputAsync("GROEP AANPASSEN", "Voer een nieuwe naam in voor de projectgroep.");
            if (NewMapSelectie == null || NewMapSelectie == "") return;
            RenameProjectGroup();
        }

        /// <summary>
        /// Finishes a rename: finds the group by the old name in MapSelectie and the project by
        /// ProjectPad, then hands both names to ProcessRenameProjectGroup. When Success is true, it
        /// updates the settings behind a progress dialog that is closed at the end.
        /// </summary>
        private async void RenameProjectGroupByIndex(string ProjectPad, bool Success)
        {
            SelectedGroupIndex = ViewModel.Input.Groepen.Indexof(Parameter => Parameter.Naam.Equals(MapSelectie));
            SelectedProjectIndex = ViewModel.Input.Groepen[SelectedGroupIndex].Projecten.Indexof(Parameter => Parameter.Pad.Equals(ProjectPad));

            ProcessRenameProjectGroup(SelectedGroupIndex, ViewModel.Input.Groepen[SelectedGroupIndex].Naam, NewMapSelectie);

            // Maak niewe instellingen
            if (Success)
            {
                // The dialog controller is kept in ProjectSettings.Input so it can be closed after
                // the settings and state are reset.
                this.ViewModel.ProjectSettings.Input = await this.ShowProgressAsync("INSTELLINGEN AANPASSEN", "De database is geselecteerd. De instellingen worden aangepast aan de nieuwe database, een moment geduld.");

                // With an active REGENTOOL simulation, the existing Instellingen member is edited
                // in place rather than replaced, and nothing is written through
                // InstellingenSchrijven.
                if (ViewModel.Static.Instellingen.ActieveSimulatie != null && ViewModel.Static.Instellingen.ActieveSimulatie.Rekentool.Naam == "REGENTOOL")
                {
                    Instellingen.ActieveStad.ActieveProjectIndex = SelectedProjectIndex;
                    Instellingen.ActieveStad.ActieveDatabaseIndex = 0;
                    // The old group folder is the third segment from the end of the active group
                    // path: 'C:\W\Projecten\Oud\Data\set.sqlite' splits into six parts and index 3
                    // is 'Oud'. Replace swaps every occurrence of that text in the path for the
                    // group's current Naam.
                    Instellingen.ActieveStad.ActiveProjectPad = Instellingen.ActieveStad.ActiveProjectPad.Replace(ViewModel.Static.Instellingen.ActieveStad.ActieveGroepPad.Split('\\')[ViewModel.Static.Instellingen.ActieveStad.ActieveGroepPad.Split('\\').Length - 3], ViewModel.Input.Groepen[SelectedGroupIndex].Naam);
                    Instellingen.ActieveStad.ActieveGroepPad = Instellingen.ActieveStad.ActieveGroepPad.Replace(ViewModel.Static.Instellingen.ActieveStad.ActieveGroepPad.Split('\\')[ViewModel.Static.Instellingen.ActieveStad.ActieveGroepPad.Split('\\').Length - 3], ViewModel.Input.Groepen[SelectedGroupIndex].Naam);
                    Instellingen.ActieveStad.ActieveDatabaseIndex = 0;
                    Instellingen.ActieveSimulatie.RekentoolInstellingen["P0"].Waarde = ViewModel.Static.Instellingen.ActieveStad.ActiveProjectPad;
                }
                else
                {
                    // Reaching this branch means the REGENTOOL test failed, so the same test below
                    // gives null. The new paths put the cleaned NewMapSelectie in place of the old
                    // group folder segment, and the database index restarts at 0.
                    Instellingen Instellingen = new Instellingen
                    {
                        ActieveSimulatie = (ViewModel.Static.Instellingen.ActieveSimulatie != null && ViewModel.Static.Instellingen.ActieveSimulatie.Rekentool.Naam == "REGENTOOL") ? ViewModel.Static.Instellingen.ActieveSimulatie : null,
                        ActieveStad = new Stad
                        {
                            ActieveGroepPad = WorkingDirectory + @"\Projecten\" + CleanInput(NewMapSelectie) + @"\Data" + @"\" + "set.sqlite".ToLower(),
                            ActiveProjectPad = ProjectPad.Replace(ViewModel.Static.Instellingen.ActieveStad.ActieveGroepPad.Split('\\')[ViewModel.Static.Instellingen.ActieveStad.ActieveGroepPad.Split('\\').Length - 3], CleanInput(NewMapSelectie)),
                            ActieveGroepIndex = SelectedGroupIndex,
                            ActieveProjectIndex = SelectedProjectIndex,
                            ActieveDatabaseIndex = 0
                        }
                    };
                    InstellingenSchrijven(Instellingen);
                    ViewModel.Static.Instellingen = Instellingen;
                }

                // Input and Output are replaced with fresh LezenState objects before the progress
                // dialog closes.
                this.ViewModel.Input = new LezenState();
                this.ViewModel.Output = new LezenState();

                await this.ViewModel.ProjectSettings.Input.CloseAsync();
            }
        }
        #endregion
    }
}
