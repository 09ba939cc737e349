/*
 * Lets the user change the kind of a facility group on a floor-plan window, and also handles
 * selecting and deselecting groups, two sets of mutually exclusive toggles, themed MahApps dialogs
 * and the callbacks of a background Excel import. A kind change has three steps: build a
 * replacement group on the same cells, copy parameter values from each old facility to its
 * counterpart on the same cell, then remove the old group and redraw. The methods share state
 * through ViewModel.Input.Plattegrond (Selectie, Geselecteerd and the toggle flags). The import
 * callbacks share the VoortgangsDialoog progress dialog and the Excel COM fields (Werkboek,
 * ExcelApplicatie and the three sheets). The progress dialog must be open when the worker reports
 * progress and when it completes.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using excel = Microsoft.Office.Interop.Excel;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Swaps Groep for a group of the kind picked in WijzigVoorzieningGroepSoort. Nothing
        /// happens when ViewModel or Groep is null or the dialog is not confirmed.
        /// </summary>
        public void VoorzieningGroepSoortWijzigen(object sender, RoutedEventArgs e, VoorzieningGroep Groep)
        {
            if (ViewModel != null)
            {
                if (Groep != null)
                {
                    WijzigVoorzieningGroepSoort Dialoog = new WijzigVoorzieningGroepSoort(Groep)
                    {
                        DataContext = DataContext,
                        Owner = this
                    };
                    // ShowDialog returns a nullable bool, so both false and null count as
                    // cancelled.
                    if (Dialoog.ShowDialog() == true)
                    {
                        VoorzieningGroep NieuweRioleringGroep = Dialoog.VoorzieningGroep;

                        // This keeps the selection collection from before the change. Selectie is
                        // replaced near the end, and this reference is what lets
                        // PlattegrondGroepVullen redraw the cells of the previously selected
                        // groups.
                        ObservableCollection<VoorzieningGroep> VoorzieningGroepen = ViewModel.Input.Plattegrond.Selectie;

                        // New rectangle objects are created with only Niveau, Rij and Kolom
                        // copied, so the new group covers the same cells without sharing rectangle
                        // instances with Groep.
                        foreach (PlattegrondRechthoek PlattegrondRechthoek in Groep.Rechthoeken)
                        {
                            NieuweRioleringGroep.Rechthoeken.Add(new PlattegrondRechthoek()
                            {
                                Niveau = PlattegrondRechthoek.Niveau,
                                Rij = PlattegrondRechthoek.Rij,
                                Kolom = PlattegrondRechthoek.Kolom
                            });
                        }

                        // The matching below looks for facilities of NieuweRioleringGroep in
                        // ViewModel.Input.Voorzieningen, so it depends on this call having put
                        // them there.
                        MainWindow.Window.VoorzieningGroepToevoegen(NieuweRioleringGroep, Groep);

                        // Pairs each facility of the old group with the new group's facility on
                        // the same cell, and copies parameter values by Code. Old facilities with
                        // no counterpart are passed over.
                        foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Rechthoek.Groep.Equals(Groep)))
                        {
                            // A match needs the same Niveau, Rij and Kolom.
                            Voorziening NieuweVoorziening = ViewModel.Input.Voorzieningen.Where(NieuweVoorziening => NieuweVoorziening.Rechthoek.Groep.Equals(NieuweRioleringGroep) && NieuweVoorziening.Rechthoek.Niveau.Equals(Voorziening.Rechthoek.Niveau) && NieuweVoorziening.Rechthoek.Rij.Equals(Voorziening.Rechthoek.Rij) && NieuweVoorziening.Rechthoek.Kolom.Equals(Voorziening.Rechthoek.Kolom)).FirstOrDefault();
                            if (NieuweVoorziening != null)
                            {
                                // This is the new group's system part with the same Code as the
                                // counterpart's Onderdeel. It is null when the group has no such
                                // part.
                                SysteemOnderdeel SysteemOnderdeel = NieuweRioleringGroep.Groep.SysteemOnderdelen.Where(SysteemOnderdeel => SysteemOnderdeel.Code.Equals(NieuweVoorziening.Onderdeel.Code)).FirstOrDefault();
                                foreach (Parameter VoorzieningParameter in Voorziening.Parameters)
                                {
                                    // Variabel ends up as the Default flag of the parameter's
                                    // definition, or false when no definition is found.
                                    bool Variabel = false;
                                    SysteemOnderdeelParameter SysteemOnderdeelParameter = null;
                                    if (SysteemOnderdeel != null)
                                    {
                                        SysteemOnderdeelParameter = SysteemOnderdeel.SysteemOnderdeelParameters.Where(OnderdeelParameter => OnderdeelParameter.Code.Equals(VoorzieningParameter.Code)).FirstOrDefault();
                                    }
                                    // When the counterpart's own Onderdeel defines the code, that
                                    // definition replaces the one found on the group's system
                                    // part.
                                    if (NieuweVoorziening.Onderdeel.SysteemOnderdeelParameters.Where(OnderdeelParameter => OnderdeelParameter.Code.Equals(VoorzieningParameter.Code)).FirstOrDefault() != null)
                                    {
                                        SysteemOnderdeelParameter = NieuweVoorziening.Onderdeel.SysteemOnderdeelParameters.Where(OnderdeelParameter => OnderdeelParameter.Code.Equals(VoorzieningParameter.Code)).FirstOrDefault();
                                    }
                                    if (SysteemOnderdeelParameter != null)
                                    {
                                        Variabel = SysteemOnderdeelParameter.Default;
                                    }
                                    // Values flagged Default are copied only when the dialog's
                                    // Variant option is on. All other values are always candidates
                                    // for copying.
                                    if (!Variabel || Dialoog.Variant)
                                    {
                                        Parameter Parameter = NieuweVoorziening.Parameters.Where(Parameter => Parameter.Code.Equals(VoorzieningParameter.Code)).FirstOrDefault();
                                        // Hidden parameters and codes missing on the new facility
                                        // are skipped, so they keep the values they were created
                                        // with; the facility a visible destination bst_X points
                                        // to, its hidden X, goes along with it.
                                        if (Parameter != null && (Parameter.Zichtbaar || NieuweVoorziening.Parameters.Any(Bestemming => Bestemming.Zichtbaar && Bestemming.Naam.Equals("bst_" + Parameter.Naam))))
                                        {
                                            // All four typed slots are copied, so the value
                                            // carries over whichever slot the parameter uses.
                                            Parameter.String = VoorzieningParameter.String;
                                            Parameter.Bool = VoorzieningParameter.Bool;
                                            Parameter.Int = VoorzieningParameter.Int;
                                            Parameter.Double = VoorzieningParameter.Double;
                                        }
                                    }
                                }
                            }
                        }

                        // This applies only when both the old and the new group have group code A.
                        // Values are then passed between the old kind's pits and the new kind's
                        // pits on the ground cells (Niveau 0).
                        if (Groep.Groep.Code.Equals("A") && NieuweRioleringGroep.Groep.Code.Equals("A"))
                        {
                            // First and last facility on a ground cell for the old kind. If there
                            // is only one such facility, both variables refer to it.
                            Voorziening RegenPut1 = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(Groep.Soort) && Voorziening.Rechthoek.Niveau == 0).FirstOrDefault();
                            Voorziening RegenPut2 = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(Groep.Soort) && Voorziening.Rechthoek.Niveau == 0).LastOrDefault();

                            // Facilities are matched by Soort, so ground-cell facilities of any
                            // group of that kind count. The old group is still present here
                            // because it is removed only after this step.
                            Voorziening VuilwaterPut1 = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(NieuweRioleringGroep.Soort) && Voorziening.Rechthoek.Niveau == 0).FirstOrDefault();
                            Voorziening VuilwaterPut2 = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(NieuweRioleringGroep.Soort) && Voorziening.Rechthoek.Niveau == 0).LastOrDefault();

                            // This sets the new group's Peil, reached through its first ground
                            // facility, to the old group's Peil.
                            VuilwaterPut1.Groep.Peil = Groep.Peil;

                            // Moving from kind a, c or d to b, e or f: the first new facility's BO
                            // takes the last old facility's BV. For example, a to e copies the
                            // last old BV into the first new BO.
                            if ((Groep.Soort.Code.Equals("a") || Groep.Soort.Code.Equals("c") || Groep.Soort.Code.Equals("d")) && (NieuweRioleringGroep.Soort.Code.Equals("b") || NieuweRioleringGroep.Soort.Code.Equals("e") || NieuweRioleringGroep.Soort.Code.Equals("f")))
                            {
                                VuilwaterPut1.Parameters.Where(Parameter => Parameter.Code.Equals("BO")).FirstOrDefault().Double = RegenPut2.Parameters.Where(Parameter => Parameter.Code.Equals("BV")).FirstOrDefault().Double;
                            }
                            else if ((Groep.Soort.Code.Equals("b") || Groep.Soort.Code.Equals("e") || Groep.Soort.Code.Equals("f")) && (NieuweRioleringGroep.Soort.Code.Equals("a") || NieuweRioleringGroep.Soort.Code.Equals("c") || NieuweRioleringGroep.Soort.Code.Equals("d")))
                            {
                                VuilwaterPut2.Parameters.Where(Parameter => Parameter.Code.Equals("BV")).FirstOrDefault().Double = RegenPut1.Parameters.Where(Parameter => Parameter.Code.Equals("BO")).FirstOrDefault().Double;
                            }

                            // Entering kind b moves the old N into the new OV. Leaving kind b
                            // moves the old OV into the new N. A switch between two non-b kinds
                            // changes neither.
                            if (!Groep.Soort.Code.Equals("b") && NieuweRioleringGroep.Soort.Code.Equals("b"))
                            {
                                VuilwaterPut1.Parameters.Where(Parameter => Parameter.Code.Equals("OV")).FirstOrDefault().Int = RegenPut2.Parameters.Where(Parameter => Parameter.Code.Equals("N")).FirstOrDefault().Int;
                            }
                            else if (Groep.Soort.Code.Equals("b") && !NieuweRioleringGroep.Soort.Code.Equals("b"))
                            {
                                VuilwaterPut2.Parameters.Where(Parameter => Parameter.Code.Equals("N")).FirstOrDefault().Int = RegenPut1.Parameters.Where(Parameter => Parameter.Code.Equals("OV")).FirstOrDefault().Int;
                            }

                            // Moves between {c, e} and {d, f} set the last new facility's OB from
                            // an old NB. Going to d or f reads the last old facility, and going to
                            // c or e reads the first.
                            if ((Groep.Soort.Code.Equals("c") || Groep.Soort.Code.Equals("e")) && (NieuweRioleringGroep.Soort.Code.Equals("d") || NieuweRioleringGroep.Soort.Code.Equals("f")))
                            {
                                VuilwaterPut2.Parameters.Where(Parameter => Parameter.Code.Equals("OB")).FirstOrDefault().Int = RegenPut2.Parameters.Where(Parameter => Parameter.Code.Equals("NB")).FirstOrDefault().Int;
                            }
                            else if ((Groep.Soort.Code.Equals("d") || Groep.Soort.Code.Equals("f")) && (NieuweRioleringGroep.Soort.Code.Equals("c") || NieuweRioleringGroep.Soort.Code.Equals("e")))
                            {
                                VuilwaterPut2.Parameters.Where(Parameter => Parameter.Code.Equals("OB")).FirstOrDefault().Int = RegenPut1.Parameters.Where(Parameter => Parameter.Code.Equals("NB")).FirstOrDefault().Int;
                            }
                        }
                        else if (Groep.Groep.Code.Equals("S") && NieuweRioleringGroep.Groep.Code.Equals("S"))
                        {
                            // The old kind's first facility with Output supplies the values, and
                            // the new kind's first facility with Input receives them.
                            Voorziening PersleidingLeiding = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(Groep.Soort) && Voorziening.Output).FirstOrDefault();
                            Voorziening PersleidingPut = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(NieuweRioleringGroep.Soort) && Voorziening.Input).FirstOrDefault();

                            // c to a copies N and SP under the same codes.
                            if (Groep.Soort.Code.Equals("c") && NieuweRioleringGroep.Soort.Code.Equals("a"))
                            {
                                PersleidingPut.Parameters.Where(Parameter => Parameter.Code.Equals("N")).FirstOrDefault().Int = PersleidingLeiding.Parameters.Where(Parameter => Parameter.Code.Equals("N")).FirstOrDefault().Int;
                                PersleidingPut.Parameters.Where(Parameter => Parameter.Code.Equals("SP")).FirstOrDefault().Double = PersleidingLeiding.Parameters.Where(Parameter => Parameter.Code.Equals("SP")).FirstOrDefault().Double;
                            }
                            else if (Groep.Soort.Code.Equals("a") && NieuweRioleringGroep.Soort.Code.Equals("c"))
                            {
                                PersleidingPut.Parameters.Where(Parameter => Parameter.Code.Equals("NB")).FirstOrDefault().Int = PersleidingLeiding.Parameters.Where(Parameter => Parameter.Code.Equals("N")).FirstOrDefault().Int;
                                PersleidingPut.Parameters.Where(Parameter => Parameter.Code.Equals("SPB")).FirstOrDefault().Double = PersleidingLeiding.Parameters.Where(Parameter => Parameter.Code.Equals("SP")).FirstOrDefault().Double;
                            }
                        }
                        else if (NieuweRioleringGroep.Groep.Code.Equals("Z"))
                        {
                            Voorziening RegenPut = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(Groep.Soort) && Voorziening.Input).FirstOrDefault();
                            // VuilwaterPut is the new kind's first Input facility and
                            // VuilwaterLeiding its last Output facility. Both get the same GS.
                            Voorziening VuilwaterPut = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(NieuweRioleringGroep.Soort) && Voorziening.Input).FirstOrDefault();
                            Voorziening VuilwaterLeiding = ViewModel.Input.Voorzieningen.Where(Voorziening => Voorziening.Groep.Soort.Equals(NieuweRioleringGroep.Soort) && Voorziening.Output).LastOrDefault();

                            if (NieuweRioleringGroep.Soort.Code.Equals("a"))
                            {
                                // The Double slot holds text, so it is parsed with the invariant
                                // culture. A failed parse leaves 0.
                                Double.TryParse(VuilwaterPut.Parameters.Where(Parameter => Parameter.Code.Equals("BO")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double BO);
                                Double.TryParse(VuilwaterPut.Parameters.Where(Parameter => Parameter.Code.Equals("LLP")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double LLP);
                                // GS is (BO/1000)·(LLP/1000), written as invariant text. For
                                // example, BO 2000 and LLP 3000 give 2·3 = "6". If either value
                                // fails to parse, GS is "0".
                                VuilwaterPut.Parameters.Where(Parameter => Parameter.Code.Equals("GS")).FirstOrDefault().Double = (BO / 1000 * LLP / 1000).ToString(CultureInfo.InvariantCulture);
                                VuilwaterLeiding.Parameters.Where(Parameter => Parameter.Code.Equals("GS")).FirstOrDefault().Double = (BO / 1000 * LLP / 1000).ToString(CultureInfo.InvariantCulture);
                            }
                            else if (NieuweRioleringGroep.Soort.Code.Equals("b"))
                            {
                                // For kind b, GS is set to the fixed text "1000".
                                VuilwaterPut.Parameters.Where(Parameter => Parameter.Code.Equals("GS")).FirstOrDefault().Double = 1000.ToString(CultureInfo.InvariantCulture);
                                VuilwaterLeiding.Parameters.Where(Parameter => Parameter.Code.Equals("GS")).FirstOrDefault().Double = 1000.ToString(CultureInfo.InvariantCulture);
                            }
                        }

                        // The old group is removed only after every value has been read from its
                        // facilities.
                        VoorzieningGroepVerwijderen(Groep);

                        // The new group becomes the sole selection, so the multi-select state is
                        // cleared.
                        ViewModel.Input.Plattegrond.Geselecteerd = true;
                        ViewModel.Input.Plattegrond.MultiGeselecteerd = false;
                        ViewModel.Input.Plattegrond.Selectie = new ObservableCollection<VoorzieningGroep>
                        {
                            NieuweRioleringGroep
                        };
                        // Redrawing the old selection first and the new one second repaints both
                        // the cells that lost selection and the new group.
                        PlattegrondGroepVullen(VoorzieningGroepen);
                        PlattegrondGroepVullen(ViewModel.Input.Plattegrond.Selectie);

                        DoorsnedenLijnenTekenen(sender, e);

                        BestemmingenTekenen();

                        // IndexOf returns -1 if the group is not in VoorzieningGroepen, which
                        // leaves no item selected.
                        GegevensControlPlattegrond.SelectedIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(NieuweRioleringGroep);

                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        // The simulation is marked as changed and then saved, in that order.
                        MainWindow.Window.SimulatieWijziging(sender, e);
                        MainWindow.Window.SimulatieOpslaan(sender, e);
                    }
                }
            }
        }

        /// <summary>
        /// Selects every group, using a new collection so later changes to Selectie do not touch
        /// VoorzieningGroepen.
        /// </summary>
        private void PlattegrondSelecteren(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Input.Plattegrond.Selectie = new ObservableCollection<VoorzieningGroep>();
                foreach (VoorzieningGroep VoorzieningsGroep in ViewModel.Input.VoorzieningGroepen)
                {
                    ViewModel.Input.Plattegrond.Selectie.Add(VoorzieningsGroep);
                }
                ViewModel.Input.Plattegrond.Geselecteerd = true;
                PlattegrondGroepVullen(ViewModel.Input.Plattegrond.Selectie);
            }
        }
        /// <summary>
        /// Clears the selection and returns every selected cell to an editable, unselected, fully
        /// transparent state, then redraws all groups.
        /// </summary>
        private void PlattegrondDeselecteren(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Input.Plattegrond.Selectie = new ObservableCollection<VoorzieningGroep>();
                foreach (PlattegrondRechthoek PlattegrondRechthoek in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Selectie))
                {
                    PlattegrondRechthoek.Selectie = false;
                    PlattegrondRechthoek.AlleenLezen = false;
                    // #00FFFFFF has alpha 00, so the cell brush is fully transparent.
                    PlattegrondRechthoek.Kleur = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#00FFFFFF");
                }
                ViewModel.Input.Plattegrond.Geselecteerd = false;
                PlattegrondGroepVullen(ViewModel.Input.VoorzieningGroepen);
            }
        }

        /// <summary>
        /// Keeps the four destination toggles mutually exclusive by clearing the other three flags.
        /// The clicked toggle's own flag is left as it is.
        /// </summary>
        private void BestemmingenSelecteren(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                // This first check stands alone, but the sender can equal only one control, so at
                // most one branch applies.
                if (sender.Equals(Lediging))
                {
                    ViewModel.Input.Plattegrond.Afvoer = false;
                    ViewModel.Input.Plattegrond.Overstort = false;
                    ViewModel.Input.Plattegrond.Uitwisselen = false;
                }
                if (sender.Equals(Afvoer))
                {
                    ViewModel.Input.Plattegrond.Lediging = false;
                    ViewModel.Input.Plattegrond.Overstort = false;
                    ViewModel.Input.Plattegrond.Uitwisselen = false;
                }
                else if (sender.Equals(Overstort))
                {
                    ViewModel.Input.Plattegrond.Lediging = false;
                    ViewModel.Input.Plattegrond.Afvoer = false;
                    ViewModel.Input.Plattegrond.Uitwisselen = false;
                }
                else if (sender.Equals(Uitwisselen))
                {
                    ViewModel.Input.Plattegrond.Lediging = false;
                    ViewModel.Input.Plattegrond.Afvoer = false;
                    ViewModel.Input.Plattegrond.Overstort = false;
                }
            }
        }

        /// <summary>
        /// Keeps the four area filters mutually exclusive in the same way: the three filters not
        /// clicked are cleared.
        /// </summary>
        private void FiltersSelecteren(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                if (sender.Equals(Onbebouwd))
                {
                    ViewModel.Input.Plattegrond.Bebouwd = false;
                    ViewModel.Input.Plattegrond.Openbaar = false;
                    ViewModel.Input.Plattegrond.Particulier = false;
                }
                else if (sender.Equals(Bebouwd))
                {
                    ViewModel.Input.Plattegrond.Onbebouwd = false;
                    ViewModel.Input.Plattegrond.Openbaar = false;
                    ViewModel.Input.Plattegrond.Particulier = false;
                }
                else if (sender.Equals(Openbaar))
                {
                    ViewModel.Input.Plattegrond.Onbebouwd = false;
                    ViewModel.Input.Plattegrond.Bebouwd = false;
                    ViewModel.Input.Plattegrond.Particulier = false;
                }
                else if (sender.Equals(Particulier))
                {
                    ViewModel.Input.Plattegrond.Onbebouwd = false;
                    ViewModel.Input.Plattegrond.Bebouwd = false;
                    ViewModel.Input.Plattegrond.Openbaar = false;
                }
            }
        }

        /// <summary>
        /// Shows a themed message dialog over this window and returns the button the user chose.
        /// The Theme color scheme is stored on the window's MetroDialogOptions, so later dialogs
        /// keep it.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(metroWindow, title, message, dialogStyle, metroWindow.MetroDialogOptions);
        }

        /// <summary>
        /// Opens a themed progress dialog that the user cannot cancel, and returns its controller
        /// so the caller can report progress and close it.
        /// </summary>
        public async Task<MahApps.Metro.Controls.Dialogs.ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            MetroWindow metroWindow = this;
            metroWindow.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await MahApps.Metro.Controls.Dialogs.DialogManager.ShowProgressAsync(metroWindow, title, message, false, metroWindow.MetroDialogOptions);
        }

        /// <summary>
        /// Worker progress arrives as 0–100 and SetProgress expects 0–1. For example, 45 becomes
        /// 0.45. Reports that arrive while the dialog is closed are dropped.
        /// </summary>
        private void ImportThreadUpdate(object sender, ProgressChangedEventArgs e)
        {
            if (VoortgangsDialoog.IsOpen)
            {
                VoortgangsDialoog.SetProgress(e.ProgressPercentage / 100d);
            }
        }

        /// <summary>
        /// Runs when the import worker finishes. It closes and clears the progress dialog, resets
        /// Importeren, rebinds the window, then reports either success or failure.
        /// </summary>
        private async void ImportThreadCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            VoortgangsDialoog.SetProgress(0);
            await VoortgangsDialoog.CloseAsync();
            VoortgangsDialoog = null;
            Importeren = 0;
            // Setting DataContext to null before ViewModel makes every binding re-read its source.
            // Assigning the same object again would not do this.
            DataContext = null;
            DataContext = ViewModel;
            // On failure the sheet references are dropped and the workbook and Excel application
            // are closed and released.
            if (e.Error != null)
            {
                BovengrondsSheet = null;
                OndergrondsSheet = null;
                BestemmingenSheet = null;

                // Closing and quitting each have their own try, so a failure closing the workbook
                // still lets Excel quit. Errors are ignored so the user still sees the message.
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

                // Each collect-and-wait pass finalizes the COM wrappers that are no longer
                // referenced. The second pass catches objects freed by finalizers in the first, so
                // Excel can release its references.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                GC.Collect();
                GC.WaitForPendingFinalizers();
                await ShowMessage("IMPORTEREN", "Er is een fout opgetreden bij het importeren.", MessageDialogStyle.Affirmative);
            }
            else
            {
                // Success is reported only when the worker ended without an Error.
                await ShowMessage("IMPORTEREN", "Plattegrond geimporteerd vanuit Excel.", MessageDialogStyle.Affirmative);
            }
        }
    }
}
