/*
 * Exports the overflow events of simulations to Excel and holds several UI event handlers and the
 * error-list helpers of the main window. The export takes the selected project, or each project of
 * the selected group, and writes one workbook per project. It runs as a BackgroundWorker.
 * GebeurtenissenExport does the work: it loads each simulation on the dispatcher thread and writes
 * it through ExporteerGebeurtenissen into its own sheet. GebeurtenissenExporterenUpdate shows
 * progress, and GebeurtenissenExporterenCompleet closes the dialog, releases Excel after a failure
 * and opens the export folder. The Excel application, workbook and sheet live in shared fields, so
 * the completion handler can release them when the worker throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Excel = Microsoft.Office.Interop.Excel;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        #region Event Handlers

        /// <summary>
        /// Worker body of the export. It exports each selected project that has simulations of an
        /// opened tool into gebeurtenissen.xlsx in that project's folder. Each simulation whose
        /// load or export throws is recorded in Mislukt, and the export goes on with the next one.
        /// A failed save is rethrown, so the worker ends with an error.
        /// </summary>
        private void GebeurtenissenExport(object sender, EventArgs e)
        {
            // Mislukt is cleared first so it lists only the failures of this run.
            Mislukt.Clear();
            Groep GroepSelectie = null;
            Project ProjectSelectie = null;
            ObservableCollection<Project> Projecten = new ObservableCollection<Project>();

            // Stays true until GebeurtenissenExporterenCompleet sets it back to false, whichever
            // way the worker ends.
            WijzigingOverride = true;
            // The tree view belongs to the UI thread, so the selection is read through a
            // synchronous Dispatcher.Invoke, and the locals it fills are ready when the call
            // returns. With nothing selected, Projecten stays empty and no workbook is made.
            Dispatcher.Invoke(new Action(() =>
            {
                if (ProjectenBoom.SelectedItem is TreeViewItem MapSelectie)
                {
                    string ProjectPad = string.Empty;
                    string map = string.Empty;
                    // A top-level node sits directly in the tree, so its path is
                    // ProjectenDirectory plus its header. A nested node sits under a group node,
                    // so the group's header goes in between, for example
                    // ProjectenDirectory\GroupA\Project1.
                    if (MapSelectie.Parent.Equals(ProjectenBoom))
                    {
                        ProjectPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, MapSelectie.Header.ToString());
                    }
                    else
                    {
                        map = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, (MapSelectie.Parent as TreeViewItem).Header.ToString());
                        ProjectPad = Path.Combine(map, MapSelectie.Header.ToString());
                    }
                    // The path is matched against the known projects. No match means the selection
                    // is a group node rather than a project.
                    ProjectSelectie = ViewModel.Static.Projecten.Where(Parameter => Parameter.Pad.Equals(ProjectPad)).FirstOrDefault();
                    // The folder of the selected project, or of the group that holds its projects.
                    (e as DoWorkEventArgs).Result = ProjectPad;

                    if (ProjectSelectie != null)
                    {
                        Projecten.Add(ProjectSelectie);
                    }
                    else
                    {
                        // The group is found by a name equal to the node header, and its whole
                        // project collection is exported.
                        GroepSelectie = ViewModel.Static.Groepen.Where(Parameter => Parameter.Naam.Equals(MapSelectie.Header.ToString())).FirstOrDefault();
                        Projecten = GroepSelectie.Projecten;
                    }
                }
            }));

            // The progress total counts the simulations exported below: those of an opened tool.
            TotaalSimulatieAantal = 0;
            foreach (Project Project in Projecten)
            {
                foreach (Simulatie Simulatie in Project.Simulaties.Where(Parameter => Parameter.Rekentool.Open))
                {
                    TotaalSimulatieAantal++;
                }
            }

            // A running count of simulations, not a percentage, and it is not reset per project,
            // so it lines up with TotaalSimulatieAantal. With 3 and 2 open simulations it reports
            // 0 to 4 against a total of 5.
            int BackgroundWorkerProcent = 0;
            // As SimulatieOpenen, only simulations of the tools the account opened are exported,
            // and a project without any is passed over.
            foreach (Project Project in Projecten.Where(Parameter => Parameter.Simulaties.Any(SubParameter => SubParameter.Rekentool.Open)))
            {
                // This filtered list fixes both the order of the sheets and the index used to find
                // each sheet again below.
                List<Simulatie> Simulaties = Project.Simulaties.Where(Parameter => Parameter.Rekentool.Open).ToList();
                string ExportPad = Path.Combine(Project.Pad, "gebeurtenissen.xlsx");

                // An earlier export in the project folder is deleted first. If the delete fails,
                // the error is swallowed and the export goes on.
                DirectoryInfo ProjectInformatie = new DirectoryInfo(Project.Pad);
                foreach (FileInfo bestand in ProjectInformatie.GetFiles())
                {
                    if (bestand.Name.Equals("gebeurtenissen.xlsx"))
                    {
                        try
                        {
                            File.Delete(bestand.FullName);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Each project gets its own hidden Excel instance with alerts off. It is held in
                // fields so the completion handler can close it if the worker throws.
                ExcelApplicatie = new Microsoft.Office.Interop.Excel.Application();
                ExcelApplicatie.Visible = false;
                ExcelApplicatie.DisplayAlerts = false;
                Werkboek = ExcelApplicatie.Workbooks.Add();

                foreach (Simulatie Simulatie in Simulaties)
                {
                    // Every simulation gets its own sheet, appended after the last one, so sheet
                    // order matches the order of Simulaties. Two simulations with the same
                    // name make Excel reject the second name and throw, which aborts the whole
                    // export.
                    Werkboek.Worksheets.Add(After: Werkboek.Sheets[Werkboek.Sheets.Count]).Name = Simulatie.Naam;
                }
                // The first sheet was there before the simulation sheets were appended. Deleting
                // it makes sheet n the n-th simulation, which the IndexOf + 1 lookup below relies
                // on.
                Werkboek.Worksheets[1].Delete();

                foreach (Simulatie Simulatie in Simulaties)
                {
                    // Worksheets is 1-based, so simulation i of the 0-based list is sheet i + 1;
                    // the third simulation is sheet 3.
                    Sheet = Werkboek.Worksheets[Simulaties.IndexOf(Simulatie) + 1] as Excel.Worksheet;
                    // The progress handler reads VoortgangSimulatie for the name in the dialog, so
                    // it is set before ReportProgress.
                    VoortgangSimulatie = Simulatie;
                    (sender as BackgroundWorker).ReportProgress(BackgroundWorkerProcent);
                    try
                    {
                        // The active tool, project and simulation are cleared before the next
                        // simulation is loaded into the input model.
                        ViewModel.Static.Instellingen.ActieveRekentool = null;
                        ViewModel.Static.Instellingen.ActieveProject = null;
                        ViewModel.Static.Instellingen.ActieveSimulatie = null;
                        // Clearing the input model builds controls, and reading the simulation and
                        // its results touches UI-bound state, so they run synchronously on the
                        // dispatcher thread while this worker waits.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SchoonInputModel();
                            SimulatieLezen(null, new DoWorkEventArgs(Simulatie));
                            ResultatenInlezen();
                        }));
                        // Collecting between simulations lets objects of the previous load be
                        // finalized before the export. WaitForPendingFinalizers blocks until
                        // finalizers have run.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        // Runs on the worker thread against the results loaded above. An exception
                        // here, like one while loading, only marks this simulation as failed.
                        ExporteerGebeurtenissen(Sheet);
                    }
                    catch
                    {
                        Mislukt.Add(Simulatie);
                    }
                    // The counter also advances for failed simulations, so progress still reaches
                    // the total.
                    BackgroundWorkerProcent++;
                }
                Sheet = null;
                try
                {
                    // An exception is rethrown, so the worker completes with Error set. The
                    // workbook and Excel fields are then still set for the completion handler to
                    // release.
                    Werkboek.SaveAs(ExportPad, AccessMode: Excel.XlSaveAsAccessMode.xlNoChange);
                    Werkboek.Close();
                    Marshal.ReleaseComObject(Werkboek);
                    Werkboek = null;
                }
                catch (Exception)
                {
                    throw;
                }
                try
                {
                    // Quitting and releasing the COM object ends the hidden Excel instance.
                    // Failures here are ignored because the workbook is already saved.
                    ExcelApplicatie.Quit();
                    Marshal.ReleaseComObject(ExcelApplicatie);
                    ExcelApplicatie = null;
                }
                catch (Exception)
                {
                }
                // Two collect-and-wait rounds let the finalizers of leftover COM wrappers run,
                // such as those behind the Cells writes, so they do not keep the Excel process
                // alive.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. For the third of five simulations
        /// the value is 2, giving (3/5) and a bar at 0.4.
        /// </summary>
        private void GebeurtenissenExporterenUpdate(object sender, ProgressChangedEventArgs e)
        {
            // The counter is 1-based for display. The progress fraction uses the 0-based count, so
            // the bar is at 0 for the first simulation.
            VoortgangsDialoog.SetMessage("Bezig met het exporteren.\n\nHuidige simulatie: " + VoortgangSimulatie.Naam + " (" + (e.ProgressPercentage + 1) + "/" + TotaalSimulatieAantal + ")");
            VoortgangsDialoog.SetProgress((double)e.ProgressPercentage / TotaalSimulatieAantal);
        }

        /// <summary>
        /// Runs on the UI thread after the worker ends, either normally or with an exception.
        /// </summary>
        private async void GebeurtenissenExporterenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            WijzigingOverride = false;
            await VoortgangsDialoog.CloseAsync();
            if (e.Error != null)
            {
                // An error means the worker threw before its own cleanup, so the workbook and
                // Excel instance may still be open. Each release is tried on its own, and failures
                // are ignored, including null fields when they were already released.
                Sheet = null;
                try
                {
                    Werkboek.Close();
                    Marshal.ReleaseComObject(Werkboek);
                    Werkboek = null;
                }
                catch (Exception)
                {
                }
                try
                {
                    ExcelApplicatie.Quit();
                    Marshal.ReleaseComObject(ExcelApplicatie);
                    ExcelApplicatie = null;
                }
                catch (Exception)
                {
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                await ShowMessage("GEBEURTENISSEN EXPORTEREN", "Er is een fout opgetreden bij het exporteren.", MessageDialogStyle.Affirmative);
            }
            else
            {
                // Failed simulations do not end the worker, so this message is also shown when
                // Mislukt is not empty.
                await ShowMessage("GEBEURTENISSEN EXPORTEREN", "Gebeurtenissen geëxporteerd naar Excel.", MessageDialogStyle.Affirmative);
                // Explorer opens on the folder that was exported to (the worker's result).
                Process.Start((string)e.Result);
            }
            // These resets run on both paths, after the message has been dismissed.
            SimulatieOverride = false;
            SluitSpecifiekeTabs();
            SimulatieActief = false;
        }

        /// <summary>
        /// Writes the overflow events of the selected facility to the sheet: a row of 20 column
        /// names, then one row per event from row 2 down. It uses the loaded results with
        /// BestandCode "r" and the facility at the active simulation tool's VoorzieningSelectie, so
        /// ActieveSimulatie must be set. If any of these is missing, or the index is not below the
        /// facility count, the sheet stays empty.
        /// </summary>
        private void ExporteerGebeurtenissen(Excel.Worksheet Sheet)
        {
            if (ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.BestandCode.Equals("r")).FirstOrDefault() != null)
            {
                Resultaten ResultatenR = ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.BestandCode.Equals("r")).FirstOrDefault();
                // Count must exceed the index: with 3 facilities, index 2 is the last one that
                // gets written.
                if (ResultatenR.Voorzieningen.Count > ViewModel.Static.Instellingen.ActieveSimulatie.Rekentool.VoorzieningSelectie)
                {
                    VoorzieningResultaat voorziening = ResultatenR.Voorzieningen[ViewModel.Static.Instellingen.ActieveSimulatie.Rekentool.VoorzieningSelectie];
                    if (voorziening != null)
                    {
                        if (voorziening.OverloopGebeurtenissen != null)
                        {
                            // Row and column numbers are 1-based Excel cell coordinates, and each
                            // Cells assignment is a separate COM call.
                            int row = 1;
                            Sheet.Cells[row, 1] = "O_frq";
                            Sheet.Cells[row, 2] = "O_dat";
                            Sheet.Cells[row, 3] = "O_time";
                            Sheet.Cells[row, 4] = "N_ref_M1dT";
                            Sheet.Cells[row, 5] = "N_ref_M2dT";
                            Sheet.Cells[row, 6] = "N_ref_M4dT";
                            Sheet.Cells[row, 7] = "N_ref_vol";
                            Sheet.Cells[row, 8] = "N_ref_dnt";
                            Sheet.Cells[row, 9] = "N_ref_dbr";
                            Sheet.Cells[row, 10] = "O_M1dT";
                            Sheet.Cells[row, 11] = "O_M2dT";
                            Sheet.Cells[row, 12] = "O_M4dT";
                            Sheet.Cells[row, 13] = "O_vol";
                            Sheet.Cells[row, 14] = "O_dnt";
                            Sheet.Cells[row, 15] = "O_dbr";
                            Sheet.Cells[row, 16] = "Vul_ref";
                            Sheet.Cells[row, 17] = "O_wos";
                            Sheet.Cells[row, 18] = "O_lst";
                            Sheet.Cells[row, 19] = "D_wos";
                            Sheet.Cells[row, 20] = "D_lst";
                            row++;
                            // The column order of each data row matches the header row, property
                            // by property.
                            foreach (Gebeurtenis gebeurtenis in voorziening.OverloopGebeurtenissen)
                            {
                                Sheet.Cells[row, 1] = gebeurtenis.O_frq;
                                Sheet.Cells[row, 2] = gebeurtenis.O_dat;
                                Sheet.Cells[row, 3] = gebeurtenis.O_time;
                                Sheet.Cells[row, 4] = gebeurtenis.N_ref_M1dT;
                                Sheet.Cells[row, 5] = gebeurtenis.N_ref_M2dT;
                                Sheet.Cells[row, 6] = gebeurtenis.N_ref_M4dT;
                                Sheet.Cells[row, 7] = gebeurtenis.N_ref_vol;
                                Sheet.Cells[row, 8] = gebeurtenis.N_ref_dnt;
                                Sheet.Cells[row, 9] = gebeurtenis.N_ref_dbr;
                                Sheet.Cells[row, 10] = gebeurtenis.O_M1dT;
                                Sheet.Cells[row, 11] = gebeurtenis.O_M2dT;
                                Sheet.Cells[row, 12] = gebeurtenis.O_M4dT;
                                Sheet.Cells[row, 13] = gebeurtenis.O_vol;
                                Sheet.Cells[row, 14] = gebeurtenis.O_dnt;
                                Sheet.Cells[row, 15] = gebeurtenis.O_dbr;
                                Sheet.Cells[row, 16] = gebeurtenis.Vul_ref;
                                Sheet.Cells[row, 17] = gebeurtenis.O_wos;
                                Sheet.Cells[row, 18] = gebeurtenis.O_lst;
                                Sheet.Cells[row, 19] = gebeurtenis.D_wos;
                                Sheet.Cells[row, 20] = gebeurtenis.D_lst;
                                row++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Redraws the measurement graph when a measuring point's visibility changes. The handler's
        /// own arguments are not passed on.
        /// </summary>
        private void MeetpuntZichtbaarAanpassen(object sender, RoutedEventArgs e)
        {
            EventArgs EventArgs = new EventArgs();
            MeetwaardenGrafiekTekenen(MeetwaardenCanvas, EventArgs);
        }

        /// <summary>
        /// SelectionChanged bubbles up from nested controls, so the item check keeps only changes
        /// made in this TabControl itself. When a tab other than the first is chosen, its nested
        /// TabControl is reset to its first tab. The cast assumes such tabs hold a TabControl.
        /// </summary>
        private void NeerslagReeksGroepSelecteren(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if ((sender as TabControl).Items.Contains(e.AddedItems[0] as TabItem))
                {
                    if ((sender as TabControl).SelectedIndex > 0)
                    {
                        TabItem ReeksTab = (sender as TabControl).SelectedItem as TabItem;
                        if (ReeksTab != null)
                        {
                            (ReeksTab.Content as TabControl).SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        private void ResultaatSelecteren(object sender, SelectionChangedEventArgs e)
        {
            // The negated chain of inequalities holds when the source is OverzichtTabel,
            // WaterbalansControl, ReguliereBuienTabControl, ExtremeBuienTabControl,
            // AangepasteBuienTabControl or LozingTabControl. Other bubbled selection changes are
            // ignored.
            if (!(!e.Source.Equals(OverzichtTabel) && !e.Source.Equals(WaterbalansControl) && !e.Source.Equals(ReguliereBuienTabControl) && !e.Source.Equals(ExtremeBuienTabControl) && !e.Source.Equals(AangepasteBuienTabControl)) || e.Source.Equals(LozingTabControl))
            {
                // Queued at ApplicationIdle, so the selected tabs are read after the selection
                // change and layout have finished.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Beyond the first tab, the nested tab's ResultaatTab supplies the result
                    // number and redraws its own graphs. On the first tab the number becomes -1
                    // and the overview graphs are redrawn.
                    if (WaterbalansControl.SelectedIndex > 0)
                    {
                        TabItem ResultaatTabGroup = WaterbalansControl.SelectedItem as TabItem;
                        if (ResultaatTabGroup != null)
                        {
                            TabControl ResultaatTabs = ResultaatTabGroup.Content as TabControl;
                            TabItem ResultaatTab = ResultaatTabs.SelectedItem as TabItem;
                            if (ResultaatTab != null)
                            {
                                ViewModel.Input.ResultaatInstellingen.ResultaatNummer = (ResultaatTab.Content as ResultaatTab).ResultaatNummer;
                                (ResultaatTab.Content as ResultaatTab).GrafiekenUpdaten(sender, new EventArgs());
                            }
                        }
                    }
                    else
                    {
                        ViewModel.Input.ResultaatInstellingen.ResultaatNummer = -1;
                        GrafiekenUpdaten(sender, e);
                    }
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Redraws a cross-section whenever its canvas is resized. Index 0 is used for north-south
        /// and 1 for east-west.
        /// </summary>
        private void NoordZuidDoorsnedeTekenen(object sender, SizeChangedEventArgs e)
        {
            DoorsnedeTekenen(0, NoordZuidCanvas);
        }

        private void OostWestDoorsnedeTekenen(object sender, SizeChangedEventArgs e)
        {
            DoorsnedeTekenen(1, OostWestCanvas);
        }

        /// <summary>
        /// Rebinds each overview column after the first to the sums at the current time step. It
        /// then marks the overview graphs and the graphs in open flyouts as stale and updates them.
        /// </summary>
        private void TijdstipAanpassen(object sender, EventArgs e)
        {
            // groupcounter picks the result index for each column: it starts at 14, counts up to
            // 19, then wraps to 0. So column 1 binds Resultaten[14], column 6 Resultaten[19] and
            // column 7 Resultaten[0]. i only skips column 0, which keeps its binding.
            int groupcounter = 14, i = 0;
            // The foreach casts each column, so every column of OverzichtTabel has to be a
            // DataGridTextColumn.
            foreach (DataGridTextColumn DataGridTextKolom in OverzichtTabel.Columns)
            {
                if (groupcounter > 19)
                    groupcounter = 0;
                if (i > 0)
                {
                    Binding Binding = new Binding();
                    // For time step 12 and group 14 the path is Som[12].Resultaten[14].Double,
                    // shown with two decimals.
                    Binding.Path = new PropertyPath("Som[" + ViewModel.Input.ResultaatInstellingen.Tijdstip + "].Resultaten[" + groupcounter + "].Double");
                    Binding.Mode = BindingMode.TwoWay;
                    Binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                    Binding.StringFormat = "{0:f2}";
                    DataGridTextKolom.Binding = Binding;
                    groupcounter++;
                }
                i++;
            }
            // Both overviews are marked stale, but only the one on the visible tab is redrawn now,
            // through GrafiekenUpdaten.
            AbsoluutOverzicht.UpToDate = false;
            ProcentueelOverzicht.UpToDate = false;
            if (WaterbalansControl.SelectedItem.Equals(WaterbalansOverzicht))
            {
                GrafiekenUpdaten(sender, e);
            }
            // Only open flyouts whose content is a Grid are handled, and the graph is taken as its
            // first child. Each graph type has one or two staleness flags, and all of them are
            // reset before Updaten is called.
            foreach (Flyout VensterFlyout in WindowFlyouts.Items)
            {
                if (VensterFlyout.IsOpen)
                {
                    if (VensterFlyout.Content is Grid)
                    {
                        if ((VensterFlyout.Content as Grid).Children[0] is SysteemGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as SysteemGrafiek).MaskerUpToDate[0] = false;
                            ((VensterFlyout.Content as Grid).Children[0] as SysteemGrafiek).MaskerUpToDate[1] = false;
                            ((VensterFlyout.Content as Grid).Children[0] as SysteemGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is GebiedenGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as GebiedenGrafiek).MaskerUpToDate[0] = false;
                            ((VensterFlyout.Content as Grid).Children[0] as GebiedenGrafiek).MaskerUpToDate[1] = false;
                            ((VensterFlyout.Content as Grid).Children[0] as GebiedenGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is OppervlakkenGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as OppervlakkenGrafiek).UpToDate = false;
                            ((VensterFlyout.Content as Grid).Children[0] as OppervlakkenGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is VoorzieningGroepenGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as VoorzieningGroepenGrafiek).UpToDate = false;
                            ((VensterFlyout.Content as Grid).Children[0] as VoorzieningGroepenGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is VoorzieningenGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as VoorzieningenGrafiek).UpToDate = false;
                            ((VensterFlyout.Content as Grid).Children[0] as VoorzieningenGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is VerloopGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as VerloopGrafiek).MaskerUpToDate = false;
                            ((VensterFlyout.Content as Grid).Children[0] as VerloopGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is CumulatiefVerloopGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as CumulatiefVerloopGrafiek).MaskerUpToDate[0] = false;
                            ((VensterFlyout.Content as Grid).Children[0] as CumulatiefVerloopGrafiek).MaskerUpToDate[1] = false;
                            ((VensterFlyout.Content as Grid).Children[0] as CumulatiefVerloopGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is WaterstandGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as WaterstandGrafiek).MaskerUpToDate = false;
                            ((VensterFlyout.Content as Grid).Children[0] as WaterstandGrafiek).Updaten();
                        }
                        else if ((VensterFlyout.Content as Grid).Children[0] is WatervraagGrafiek)
                        {
                            ((VensterFlyout.Content as Grid).Children[0] as WatervraagGrafiek).UpToDate = false;
                            ((VensterFlyout.Content as Grid).Children[0] as WatervraagGrafiek).Updaten();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each wheel event moves the time step by 5, clamped to the slider's range: at 98 with a
        /// maximum of 100, scrolling up gives 100. A Delta of 0 counts as scrolling down.
        /// </summary>
        private void TijdstipScroll(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            int TijdstipNagekeken = ViewModel.Input.ResultaatInstellingen.Tijdstip;
            if (e.Delta > 0)
            {
                TijdstipNagekeken += 5;
                if (TijdstipNagekeken > TijdstipSlider.Maximum)
                {
                    TijdstipNagekeken = (int)TijdstipSlider.Maximum;
                }
            }
            else
            {
                TijdstipNagekeken -= 5;
                if (TijdstipNagekeken < TijdstipSlider.Minimum)
                {
                    TijdstipNagekeken = (int)TijdstipSlider.Minimum;
                }
            }
            // Only the view-model value is written here. The slider and the column bindings are
            // not touched.
            ViewModel.Input.ResultaatInstellingen.Tijdstip = TijdstipNagekeken;
        }

        /// <summary>
        /// Redraws only the overview on the selected tab, absolute or percentage. Any other tab is
        /// left as it is.
        /// </summary>
        private void GrafiekenUpdaten(object sender, EventArgs e)
        {
            if (GrafiekenControl.SelectedItem is TabItem TabItem)
            {
                if (TabItem.Equals(AbsoluutTab))
                {
                    AbsoluutOverzicht.Tekenen();
                }
                else if (TabItem.Equals(ProcentueelTab))
                {
                    ProcentueelOverzicht.Tekenen();
                }
            }
        }

        /// <summary>
        /// Whatever the user picks, the grid's selection is set back to ActieveRekentool
        /// synchronously, so the table's selection follows the active tool rather than the click.
        /// </summary>
        private void KolommenTabelWijzigen(object sender, SelectionChangedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                (sender as DataGrid).SelectedItem = ViewModel.Static.Instellingen.ActieveRekentool;
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }
        #endregion

        #region Controlefuncties

        /// <summary>
        /// Returns true when FoutenControleren finds no errors. Otherwise it opens the error window
        /// non-modally, owned by this window and sharing its DataContext. It then returns false at
        /// once, so the caller stops before the user has read the list.
        /// </summary>
        private bool FoutControleUitvoeren()
        {
            ObservableCollection<Fout> FoutenCollectie = FoutenControleren();
            if (FoutenCollectie.Count > 0)
            {
                FoutControle = new FoutControle(FoutenCollectie) { DataContext = DataContext, Owner = this };
                FoutControle.Show();
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Records an error for a parameter in Fouten. A new entry gets the next FoutNummer and
        /// holds the message for FoutCode if one is given. If the parameter already has an entry, a
        /// code appends its message to the first such entry, and FoutType is not used. Without a
        /// code, a second entry with no messages is added for the same parameter.
        /// </summary>
        private void FoutToevoegen(Parameter FoutParameter, int FoutType, string FoutCode = null)
        {
            if (Fouten.Where(Parameter => Parameter.Parameter.Equals(FoutParameter)).FirstOrDefault() != null)
            {
                if (!string.IsNullOrWhiteSpace(FoutCode))
                {
                    // The message is looked up by its code in ViewModel.Static.Foutmeldingen.
                    // FirstOrDefault gives null when no message has that code.
                    Fouten.Where(Parameter => Parameter.Parameter.Equals(FoutParameter)).FirstOrDefault().Meldingen.Add(ViewModel.Static.Foutmeldingen.Where(Parameter => Parameter.Code.Equals(FoutCode)).FirstOrDefault());
                }
                else
                {
                    Fouten.Add(new Fout()
                    {
                        Nummer = FoutNummer,
                        Parameter = FoutParameter,
                        Type = FoutType,
                        Meldingen = new List<Foutmelding>()
                    });
                    // FoutNummer advances only when an entry is added, so the entry numbers stay
                    // consecutive.
                    FoutNummer++;
                }
            }
            else
            {
                List<Foutmelding> Meldingen = new List<Foutmelding>();
                if (!string.IsNullOrWhiteSpace(FoutCode))
                {
                    Meldingen.Add(ViewModel.Static.Foutmeldingen.Where(Parameter => Parameter.Code.Equals(FoutCode)).FirstOrDefault());
                }
                Fouten.Add(new Fout()
                {
                    Nummer = FoutNummer,
                    Parameter = FoutParameter,
                    Type = FoutType,
                    Meldingen = Meldingen
                });
                FoutNummer++;
            }
        }

        #endregion
    }
}
