/*
 * Imports a floor plan from an Excel workbook on a background worker. The argument is the workbook
 * path, and the grid size comes from ViewModel.Input.Plattegrond. Cells of the "Bovengronds" and
 * "Ondergronds" sheets are collected into groups keyed by their description, and each cell becomes
 * a rectangle at level 0 or 1. Those groups then replace the existing ones on the UI thread. Only
 * after that are the "Bestemmingen" rows applied, setting drain and overflow parameters on the
 * facilities the groups now have. The Excel objects are held in members of the window for the run
 * and released at the end.
 */
using MahApps.Metro.Controls;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Markup;
#pragma warning disable 1591
namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Importeert een plattegrond.
        /// </summary>
        private void ImporteerPlattegrond(object sender, DoWorkEventArgs e)
        {
            // Groups found in either sheet collect here. A description shared by above-ground and
            // below-ground cells therefore yields a single group holding rectangles of both
            // levels.
            ObservableCollection<VoorzieningGroep> voorzieningGroepen = new ObservableCollection<VoorzieningGroep>();

            // Excel runs hidden with alerts off, so opening and closing the workbook raises no
            // dialogs for the user to answer.
            ExcelApplicatie = new Microsoft.Office.Interop.Excel.Application { Visible = false, DisplayAlerts = false };

            // e.Argument must be the workbook path, and all three named sheets must exist, or the
            // lookup fails before any cell is read.
            Werkboek = ExcelApplicatie.Workbooks.Open(e.Argument.ToString());
            BovengrondsSheet = (Worksheet)Werkboek.Sheets["Bovengronds"];
            OndergrondsSheet = (Worksheet)Werkboek.Sheets["Ondergronds"];
            BestemmingenSheet = (Worksheet)Werkboek.Sheets["Bestemmingen"];

            int voortgang = 0;

            // Grid cell (rij, kolom) maps to sheet cell (rij + 2, kolom + 2) in Excel's 1-based
            // numbering. Grid cell (0, 0) is therefore B2, and row 1 and column A are never read
            // as plan cells.
            for (int rij = 0; rij < ViewModel.Input.Plattegrond.AantalRijen; rij++)
            {
                for (int kolom = 0; kolom < ViewModel.Input.Plattegrond.AantalKolommen; kolom++)
                {
                    // voortgang counts the cells visited. At the end of each cell, the reported
                    // progress is voortgang divided by rows times columns, as a rounded
                    // percentage. With 4 rows and 5 columns, the 7th cell reports 7 / 20 * 100 =
                    // 35.
                    voortgang++;

                    // Both start null for each cell. A group or kind code not found in the active
                    // calculation tool leaves them null on the new group.
                    SysteemOnderdeelGroep systeemOnderdeelGroep = null;
                    SysteemOnderdeelSoort systeemOnderdeelSoort = null;

                    // Bovengrond.
                    if (BovengrondsSheet.Cells[rij + 2, kolom + 2].Value2 != null)
                    {
                        // The code needs at least two characters. The first is matched against
                        // group codes, and the second against the kind codes of that group.
                        string bovengrondsCode = BovengrondsSheet.Cells[rij + 2, kolom + 2].Value2.ToString();

                        string bovengrondsGroep = bovengrondsCode[0].ToString();
                        string bovengrondsSoort = bovengrondsCode[1].ToString();
                        // The description sits 37 columns to the right of the code cell in the
                        // same row. For example, kolom 0 reads column 39 (AM) next to the code in
                        // column 2 (B). An empty description cell reads as "".
                        string bovengrondsOmschrijving = Convert.ToString((object)BovengrondsSheet.Cells[rij + 2, kolom + 2 + 37].Value2);

                        // A group that already has this description only gains a rectangle. Its
                        // group and kind stay as set by the cell that created it, whatever this
                        // cell's code says.
                        if (voorzieningGroepen.Where(p => p.Omschrijving == bovengrondsOmschrijving).FirstOrDefault() != null)
                        {
                            VoorzieningGroep vg = voorzieningGroepen.Where(p => p.Omschrijving == bovengrondsOmschrijving).FirstOrDefault();

                            // Niveau 0 marks the above-ground layer; the below-ground pass uses 1
                            // for the same row and column.
                            PlattegrondRechthoek nieuwePlattegrondRechthoek = new PlattegrondRechthoek { Niveau = 0, Rij = rij, Kolom = kolom };
                            vg.Rechthoeken.Add(nieuwePlattegrondRechthoek);
                        }
                        else
                        {
                            // The group code is looked up in the active calculation tool, and the
                            // kind code only within the group found there.
                            if (ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Where(p => p.Code == bovengrondsGroep).FirstOrDefault() != null)
                            {
                                systeemOnderdeelGroep = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Where(p => p.Code == bovengrondsGroep).FirstOrDefault();

                                if (systeemOnderdeelGroep.SysteemOnderdeelSoorten.Where(p => p.Code == bovengrondsSoort).FirstOrDefault() != null)
                                {
                                    systeemOnderdeelSoort = systeemOnderdeelGroep.SysteemOnderdeelSoorten.Where(p => p.Code == bovengrondsSoort).FirstOrDefault();
                                }
                            }

                            // A new description starts a group with this cell as its first
                            // rectangle.
                            VoorzieningGroep nieuweVoorzieningGroep = new VoorzieningGroep
                            {
                                Omschrijving = bovengrondsOmschrijving,
                                Groep = systeemOnderdeelGroep,
                                Soort = systeemOnderdeelSoort
                            };

                            PlattegrondRechthoek nieuwePlattegrondRechthoek = new PlattegrondRechthoek { Niveau = 0, Rij = rij, Kolom = kolom };
                            nieuweVoorzieningGroep.Rechthoeken.Add(nieuwePlattegrondRechthoek);

                            voorzieningGroepen.Add(nieuweVoorzieningGroep);
                        }
                    }

                    // Ondergrond.
                    if (OndergrondsSheet.Cells[rij + 2, kolom + 2].Value2 != null)
                    {
                        // The below-ground sheet is read at the same cell position, with its
                        // description again 37 columns to the right.
                        string ondergrondsCode = OndergrondsSheet.Cells[rij + 2, kolom + 2].Value2.ToString();

                        string ondergrondsGroep = ondergrondsCode[0].ToString();
                        string ondergrondsSoort = ondergrondsCode[1].ToString();
                        string ondergrondsOmschrijving = Convert.ToString((object)OndergrondsSheet.Cells[rij + 2, kolom + 2 + 37].Value2);

                        // Matching by description also finds groups made from above-ground cells,
                        // which is how the two layers share a group.
                        if (voorzieningGroepen.Where(p => p.Omschrijving == ondergrondsOmschrijving).FirstOrDefault() != null)
                        {
                            VoorzieningGroep vg = voorzieningGroepen.Where(p => p.Omschrijving == ondergrondsOmschrijving).FirstOrDefault();

                            PlattegrondRechthoek nieuwePlattegrondRechthoek = new PlattegrondRechthoek { Niveau = 1, Rij = rij, Kolom = kolom };
                            vg.Rechthoeken.Add(nieuwePlattegrondRechthoek);
                        }
                        else
                        {
                            if (ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Where(p => p.Code == ondergrondsGroep).FirstOrDefault() != null)
                            {
                                systeemOnderdeelGroep = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdeelGroepen.Where(p => p.Code == ondergrondsGroep).FirstOrDefault();

                                if (systeemOnderdeelGroep.SysteemOnderdeelSoorten.Where(p => p.Code == ondergrondsSoort).FirstOrDefault() != null)
                                {
                                    systeemOnderdeelSoort = systeemOnderdeelGroep.SysteemOnderdeelSoorten.Where(p => p.Code == ondergrondsSoort).FirstOrDefault();
                                }
                            }

                            VoorzieningGroep nieuweVoorzieningGroep = new VoorzieningGroep
                            {
                                Omschrijving = ondergrondsOmschrijving,
                                Groep = systeemOnderdeelGroep,
                                Soort = systeemOnderdeelSoort
                            };

                            PlattegrondRechthoek nieuwePlattegrondRechthoek = new PlattegrondRechthoek { Niveau = 1, Rij = rij, Kolom = kolom };
                            nieuweVoorzieningGroep.Rechthoeken.Add(nieuwePlattegrondRechthoek);

                            voorzieningGroepen.Add(nieuweVoorzieningGroep);
                        }
                    }

                    (sender as BackgroundWorker).ReportProgress((int)Math.Round((((double)voortgang / ((double)ViewModel.Input.Plattegrond.AantalRijen * (double)ViewModel.Input.Plattegrond.AantalKolommen)) * 100), 0));
                }
            }

            // Invoke is synchronous. The drain and overflow passes below read
            // ViewModel.Input.VoorzieningGroepen and the groups' facilities, so they must run after
            // the groups have been replaced on the UI thread. The imported groups are added as a
            // drawn group is, so each gets its facilities and its data tab.
            Dispatcher.Invoke(new System.Action(() =>
            {
                // Existing groups are removed first. ToList takes a copy, so removing groups does
                // not change the collection being iterated.
                foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen.ToList())
                {
                    VoorzieningGroepVerwijderen(Groep);
                }
                foreach (VoorzieningGroep Groep in voorzieningGroepen)
                {
                    MainWindow.Window.VoorzieningGroepToevoegen(Groep, null);
                    // The area is computed for each group right after it has been added.
                    VoorzieningGroepOppervlakBerekenen(Groep);
                }

                // Earlier calculation results are cleared, since the groups they were made from
                // have been replaced.
                ViewModel.Berekeningen.Clear();

                // The three report tables are refreshed from the current settings once the new
                // groups are in place.
                ViewModel.Static.Instellingen.ActieveRekentool.RaportInkomendePerUurTabel.Update(ViewModel.Static.Instellingen);
                ViewModel.Static.Instellingen.ActieveRekentool.RaportInkomendePerUurMetLoostijdenTabel.Update(ViewModel.Static.Instellingen);
                ViewModel.Static.Instellingen.ActieveRekentool.RaportUitgaandeRCPCPerUurTabel.Update(ViewModel.Static.Instellingen);

                // Tram stations are cleared only when an active aid with code "METROSTATIONS"
                // exists.
                if (ViewModel.Input.Hulpmiddelen.Where(p => p.Actief && p.Code == "METROSTATIONS").FirstOrDefault() != null)
                {
                    ViewModel.Input.SneltramStations.Clear();
                }
            }));

            // Afvoer.
            for (int rij = 2; rij < BestemmingenSheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell).Row; rij++)
            {
                // rij runs from 2 up to one below the last used row, and row rij + 1 is read. Rows
                // 3 through the last used row are processed; with the last cell in row 10 that is
                // rows 3 to 10. Columns A and B hold the drain origin and destination
                // descriptions, and a row missing either is skipped for drains.
                if (BestemmingenSheet.Cells[rij + 1, 1].Value2 != null && BestemmingenSheet.Cells[rij + 1, 2].Value2 != null)
                {
                    string afvoerOorsprong = BestemmingenSheet.Cells[rij + 1, 1].Value2.ToString();
                    string afvoerBestemming = BestemmingenSheet.Cells[rij + 1, 2].Value2.ToString();

                    foreach (VoorzieningGroep oorsprongGroep in ViewModel.Input.VoorzieningGroepen.Where(p => p.Omschrijving == afvoerOorsprong))
                    {
                        // Only the first facility whose group has the origin description is set
                        // up. If there is none, the row has no effect for that group.
                        Voorziening oorsprongVoorziening = ViewModel.Input.Voorzieningen.Where(p => p.VoorzieningGroep.Omschrijving == oorsprongGroep.Omschrijving).FirstOrDefault();

                        if (oorsprongVoorziening != null)
                        {
                            // A destination of "R" needs no target group: the drain type becomes
                            // "R" and the group parameter -1.
                            if (afvoerBestemming.Equals("R"))
                            {
                                // Afvoermiddel.
                                Parameter afvoerType = null;
                                Parameter afvoerGroep = null;

                                // When LedigingVariabel is set it takes precedence, and the
                                // primary drain parameters are used. Otherwise, with
                                // ExtraLedigingVariabel, the second set is used, and "Kantel apart
                                // 2" is switched on with it. With neither, no drain is set.
                                if (oorsprongVoorziening.Onderdeel.LedigingVariabel)
                                {
                                    afvoerType = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoertype").FirstOrDefault();
                                    afvoerGroep = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoergroep").FirstOrDefault();
                                }
                                else if (oorsprongVoorziening.Onderdeel.ExtraLedigingVariabel)
                                {
                                    afvoerType = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoertype2").FirstOrDefault();
                                    afvoerGroep = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoergroep2").FirstOrDefault();
                                    // This line requires the facility to have a "Kantel apart 2"
                                    // parameter whenever the second drain set is used.
                                    oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Kantel apart 2").FirstOrDefault().Bool = true;
                                }

                                // Nothing is written unless both parameters were found, though
                                // "Kantel apart 2" may already have been switched on above.
                                if (afvoerType != null && afvoerGroep != null)
                                {
                                    afvoerType.String = "R";
                                    afvoerGroep.Int = -1;
                                }
                            }
                            else
                            {
                                // Any other destination is a description. Among groups with that
                                // description, the one with a rectangle nearest to any rectangle
                                // of the origin group is chosen.
                                VoorzieningGroep bestemming = null;

                                // Bepaal de bestemming die het dichtst bij ligt.
                                int afstand = 0;

                                foreach (VoorzieningGroep bestemmingGroep in ViewModel.Input.VoorzieningGroepen.Where(p => p.Omschrijving == afvoerBestemming))
                                {
                                    foreach (PlattegrondRechthoek oorsprongRechthoek in oorsprongGroep.Rechthoeken)
                                    {
                                        foreach (PlattegrondRechthoek bestemmingRechthoek in bestemmingGroep.Rechthoeken)
                                        {
                                            // Distance is rows apart plus columns apart, and level
                                            // is ignored. From an origin at (1, 1), a rectangle at
                                            // (4, 3) is 3 + 2 = 5 away and one at (2, 2) is 1 + 1
                                            // = 2 away, so the second wins.
                                            int rechthoekAfstand = Math.Abs(oorsprongRechthoek.Rij - bestemmingRechthoek.Rij) + Math.Abs(oorsprongRechthoek.Kolom - bestemmingRechthoek.Kolom);

                                            // An afstand of 0 stands for "no candidate yet", so
                                            // the first pair always sets it. Later pairs replace
                                            // it only when strictly closer, which means a tie
                                            // keeps the earlier group.
                                            if (afstand.Equals(0) || rechthoekAfstand < afstand)
                                            {
                                                afstand = rechthoekAfstand;
                                                bestemming = bestemmingGroep;
                                            }
                                        }
                                    }
                                }

                                // Afvoermiddel.
                                Parameter afvoerType = null;
                                Parameter afvoerIndex = null;

                                // The parameter set is chosen by the same rule as for "R": the
                                // primary set first, otherwise the second set, with "Kantel apart
                                // 2" switched on.
                                if (oorsprongVoorziening.Onderdeel.LedigingVariabel)
                                {
                                    afvoerType = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoertype").FirstOrDefault();
                                    afvoerIndex = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoerindex").FirstOrDefault();
                                }
                                else if (oorsprongVoorziening.Onderdeel.ExtraLedigingVariabel)
                                {
                                    afvoerType = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoertype2").FirstOrDefault();
                                    afvoerIndex = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Afvoerindex2").FirstOrDefault();
                                    oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Kantel apart 2").FirstOrDefault().Bool = true;
                                }

                                // No drain is written when no destination group was found, or when
                                // the facility lacks either parameter.
                                if (bestemming != null && afvoerType != null && afvoerIndex != null)
                                {
                                    afvoerType.String = "E";
                                    // The index is the position in ViewModel.Input.Voorzieningen
                                    // of the first facility of the chosen group. IndexOf gives -1
                                    // when no facility belongs to that group.
                                    afvoerIndex.Int = ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(p => p.VoorzieningGroep.Omschrijving == bestemming.Omschrijving).FirstOrDefault());
                                }
                            }
                        }
                    }
                }

                // Overloop.
                if (BestemmingenSheet.Cells[rij + 1, 4].Value2 != null && BestemmingenSheet.Cells[rij + 1, 5].Value2 != null)
                {
                    // Columns D and E hold the overflow origin and destination, read from the same
                    // row as the drain columns.
                    string overloopOorsprong = BestemmingenSheet.Cells[rij + 1, 4].Value2.ToString();
                    string overloopBestemming = BestemmingenSheet.Cells[rij + 1, 5].Value2.ToString();

                    foreach (VoorzieningGroep oorsprongGroep in ViewModel.Input.VoorzieningGroepen.Where(p => p.Omschrijving == overloopOorsprong))
                    {
                        Voorziening oorsprongVoorziening = ViewModel.Input.Voorzieningen.Where(p => p.VoorzieningGroep.Omschrijving == oorsprongGroep.Omschrijving).FirstOrDefault();

                        if (oorsprongVoorziening != null)
                        {
                            // A destination of "O" sets the overflow type to "O" and the index to
                            // -1. This branch requires the facility to have both "Bestemmingtype"
                            // and "Bestemmingindex".
                            if (overloopBestemming.Equals("O"))
                            {
                                Parameter bestemmingType = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Bestemmingtype").FirstOrDefault();
                                Parameter bestemmingIndex = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Bestemmingindex").FirstOrDefault();

                                bestemmingType.String = "O";
                                bestemmingIndex.Int = -1;
                            }
                            else
                            {
                                // The nearest destination group is chosen exactly as for drains.
                                VoorzieningGroep bestemming = null;

                                // Bepaal de bestemming die het dichtst bij ligt.
                                int afstand = 0;

                                foreach (VoorzieningGroep bestemmingGroep in ViewModel.Input.VoorzieningGroepen.Where(p => p.Omschrijving == overloopBestemming))
                                {
                                    foreach (PlattegrondRechthoek oorsprongRechthoek in oorsprongGroep.Rechthoeken)
                                    {
                                        foreach (PlattegrondRechthoek bestemmingRechthoek in bestemmingGroep.Rechthoeken)
                                        {
                                            int rechthoekAfstand = Math.Abs(oorsprongRechthoek.Rij - bestemmingRechthoek.Rij) + Math.Abs(oorsprongRechthoek.Kolom - bestemmingRechthoek.Kolom);

                                            if (afstand.Equals(0) || rechthoekAfstand < afstand)
                                            {
                                                afstand = rechthoekAfstand;
                                                bestemming = bestemmingGroep;
                                            }
                                        }
                                    }
                                }

                                // If no group has the destination description, the overflow
                                // parameters are left as they were.
                                if (bestemming != null)
                                {
                                    // Afvoermiddel.
                                    Parameter bestemmingType = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Bestemmingtype").FirstOrDefault();
                                    Parameter bestemmingIndex = oorsprongVoorziening.Parameters.Where(p => p.Omschrijving == "Bestemmingindex").FirstOrDefault();

                                    bestemmingType.String = "E";
                                    bestemmingIndex.Int = ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(p => p.VoorzieningGroep.Omschrijving == bestemming.Omschrijving).FirstOrDefault());

                                    // The overflow length is computed only after the destination
                                    // type and index have been set.
                                    OverloopLengteBerekenen(oorsprongVoorziening);
                                }
                            }
                        }
                    }
                }
            }

            // The sheet members are cleared before the workbook is released, so this window holds
            // no further references to them.
            BovengrondsSheet = null;
            OndergrondsSheet = null;
            BestemmingenSheet = null;

            // Closing and releasing the workbook are wrapped so that a failure here still lets
            // Excel be quit below. Any error is ignored.
            try
            {
                Werkboek.Close(null, null, null);
                Marshal.ReleaseComObject(Werkboek);
                Werkboek = null;
            }
            catch (Exception)
            {

            }

            try
            {
                // Quit ends the hidden Excel instance, and ReleaseComObject drops this process's
                // reference to it.
                ExcelApplicatie.Quit();
                Marshal.ReleaseComObject(ExcelApplicatie);
                ExcelApplicatie = null;
            }
            catch (Exception)
            {

            }

            // Collecting twice, with finalizers awaited in between, also frees COM wrappers that
            // only become unreachable after the first round of finalizers. This lets the Excel
            // process exit.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
