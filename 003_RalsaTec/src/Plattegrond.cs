/*
 * Handles key presses for the floor-plan window when no text box has keyboard focus. Ctrl+P takes
 * a screenshot, the arrow keys pass a one-cell row or column step to the group move routine, and
 * left Ctrl+V pastes copies of the selected groups. A paste shifts every selected group by one
 * offset, so that the top-left of the selection lands on the first selected grid cell. If any
 * shifted cell is occupied or off the grid, nothing is pasted. Copies are built in two passes over
 * a snapshot of the old selection: the first creates groups and copies plain parameters, and the
 * second remaps link parameters once every copy exists. The copies are then renamed, begin
 * parameters are synced, and the plan and any running simulation are refreshed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Runtime.Serialization.Json;
using System.Collections.ObjectModel;
using System.Management;
using Gif.Components;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using Path = System.IO.Path;

namespace RalsaTec
{
    public partial class Plattegrond : MahApps.Metro.Controls.MetroWindow, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Dispatches on the pressed key. The paste branch reads and rewrites the view model's
        /// groups, equipment and selection, then redraws the plan.
        /// </summary>
        private void Hotkeys(object sender, KeyEventArgs e)
        {

            // While a TextBox has focus it keeps every key, so the arrows and Ctrl+V edit text
            // there instead of moving or pasting groups.
            if (System.Windows.Input.Keyboard.FocusedElement as TextBox == null)
            {
                // Either Ctrl key works for this shortcut. After the screenshot, control falls
                // through, but P matches none of the later branches, so nothing else runs.
                if (e.Key.Equals(System.Windows.Input.Key.P) && (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(Key.RightCtrl)))
                {
                    this.ScreenshotMaken(this, new RoutedEventArgs());
                }
                // Level 0 maps to the above-ground canvas and level 1 to the underground one. Any
                // other index leaves Canvas null, which disables the moves and the paste below,
                // because the canvas is only used as this gate.
                int Niveau = this.PlattegrondNiveauControl.SelectedIndex;
                Canvas Canvas = null;
                if (Niveau.Equals(0))
                {
                    Canvas = this.PlattegrondCanvas;
                }
                else if (Niveau.Equals(1))
                {
                    Canvas = this.PlattegrondOndergrondsCanvas;
                }
                if(Canvas != null)
                {
					// The arguments are a row step, a column step and a point. Up and Down change
					// the row, Left and Right change the column, and Up and Left pass -1.
					if (e.Key.Equals(System.Windows.Input.Key.Left))
                    {
                        // Naar links
                        this.PlattegrondGroepenVerplaatsen(0, -1, new System.Windows.Point(0, 0));
                    }
                    else if (e.Key.Equals(System.Windows.Input.Key.Right))
                    {
                        // Naar rechts
                        this.PlattegrondGroepenVerplaatsen(0, 1, new System.Windows.Point(0, 0));
                    }
                    else if (e.Key.Equals(System.Windows.Input.Key.Up))
                    {
                        // Omhoog
                        this.PlattegrondGroepenVerplaatsen(-1, 0, new System.Windows.Point(0, 0));
                    }
                    else if (e.Key.Equals(System.Windows.Input.Key.Down))
                    {
                        // Omlaag
                        this.PlattegrondGroepenVerplaatsen(1, 0, new System.Windows.Point(0, 0));
                    }
                    else if (e.Key.Equals(System.Windows.Input.Key.V) && System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        // Plakken van kopie
                        if (ViewModel.Input.Plattegrond.Geselecteerd)
                        {
                            // A paste needs at least one selected grid cell, which becomes the
                            // paste target. Only the left Ctrl key is checked for this shortcut.
                            if (ViewModel.Input.Plattegrond.Rechthoeken.Where(n => n.Geselecteerd).Count() > 0)
                            {
                                // The origin starts at the grid size, which is above any valid
                                // index, so the first group's minima always replace it. For
                                // example, groups covering rows 3–5 and 4–6 give a row origin of
                                // 3.
                                int RijOorsprong = ViewModel.Input.Plattegrond.AantalRijen;
                                int KolomOorsprong = ViewModel.Input.Plattegrond.AantalKolommen;
                                foreach (VoorzieningGroep Selectie in ViewModel.Input.Plattegrond.Selectie)
								{
									// The row and column origins are the minima over all
									// groups, each on its own. The column minimum counts only
									// cells on the active level.
									if(Selectie.Rechthoeken.Min(n => n.Rij) <= RijOorsprong)
									{
										RijOorsprong = Selectie.Rechthoeken.Min(n => n.Rij);
									}
									if(Selectie.Rechthoeken.Where(n => n.Niveau == Niveau).Min(n => n.Kolom) <= KolomOorsprong)
									{
										KolomOorsprong = Selectie.Rechthoeken.Where(n => n.Niveau == Niveau).Min(n => n.Kolom);
									}
								}
                                // The first selected cell in the plan's cell list is where the
                                // origin lands. Because the count above is positive,
                                // FirstOrDefault is not null here.
                                int PlakRij = ViewModel.Input.Plattegrond.Rechthoeken.Where(n => n.Geselecteerd).FirstOrDefault().Rij;
                                int PlakKolom = ViewModel.Input.Plattegrond.Rechthoeken.Where(n => n.Geselecteerd).FirstOrDefault().Kolom;
                                // PlakkenMogelijk starts true and is cleared as soon as any shifted cell
                                // falls on an occupied cell or outside the grid. In either case
                                // nothing is pasted at all.
                                bool PlakkenMogelijk = true;
                                // Worked example: an origin of (3, 2) and a target of (10, 7) give
                                // a shift of 7 rows and 5 columns, so a cell at (4, 3) is copied
                                // to (11, 8).
                                int RijVerplaatsing = PlakRij - RijOorsprong;
                                int KolomVerplaatsing = PlakKolom - KolomOorsprong;
                                foreach (VoorzieningGroep Selectie in ViewModel.Input.Plattegrond.Selectie)
                                {
                                    foreach (PlattegrondRechthoek Rechthoek in Selectie.Rechthoeken)
                                    {
										// Counts the groups that already own a cell at the shifted
										// position on the same level. The originals are counted
										// too, so a paste that overlaps the selection itself is
										// refused, for example shifting a two-row group down by
										// one row.
										int AantalBezet = ViewModel.Input.VoorzieningGroepen.Where(n => n.Rechthoeken.Where(m => m.Niveau == Rechthoek.Niveau && m.Rij == Rechthoek.Rij + RijVerplaatsing && m.Kolom == Rechthoek.Kolom + KolomVerplaatsing).Count() > 0).Count();
										if (!AantalBezet.Equals(0))
                                        {
                                            PlakkenMogelijk = false;
                                        }
                                        // Shifted rows must lie in 0..AantalRijen-1 and columns in
                                        // 0..AantalKolommen-1. With a 20-row grid, a cell at row
                                        // 18 shifted by 3 lands on row 21 and blocks the whole
                                        // paste.
                                        if (Rechthoek.Rij + RijVerplaatsing < 0 || Rechthoek.Rij + RijVerplaatsing >= ViewModel.Input.Plattegrond.AantalRijen)
										{
											PlakkenMogelijk = false;
										}
										if (Rechthoek.Kolom + KolomVerplaatsing < 0 || Rechthoek.Kolom + KolomVerplaatsing >= ViewModel.Input.Plattegrond.AantalKolommen)
										{
											PlakkenMogelijk = false;
										}
                                    }
                                }
                                // Nothing has been changed up to this point, so a refused paste
                                // leaves the plan untouched.
                                if (PlakkenMogelijk)
                                {
                                    ObservableCollection<VoorzieningGroep> NieuweVoorzieningGroepen = new ObservableCollection<VoorzieningGroep>();
                                    // The old selection is snapshotted before it is cleared. Both
                                    // later passes and the redraw iterate this copy while Selectie
                                    // is refilled with the new groups.
                                    ObservableCollection<VoorzieningGroep> SelectieOud = new ObservableCollection<VoorzieningGroep>(this.ViewModel.Input.Plattegrond.Selectie);
                                    this.ViewModel.Input.Plattegrond.Selectie.Clear();
                                    foreach (VoorzieningGroep SelectieOudElement in SelectieOud)
                                    {
                                        // The copy keeps the group, kind, variant and
                                        // transparency, and gets a ' kopie' suffix that the second
                                        // pass uses to find it by name. The final name is set only
                                        // after that pass.
                                        VoorzieningGroep NieuweVoorzieningGroep = new VoorzieningGroep()
                                        {
                                            Omschrijving = SelectieOudElement.Omschrijving + " kopie",
                                            Groep = SelectieOudElement.Groep,
                                            Soort = SelectieOudElement.Soort,
                                            Variant = SelectieOudElement.Variant,
                                            Alpha = SelectieOudElement.Alpha,
                                        };
                                        foreach (PlattegrondRechthoek Rechthoek in SelectieOudElement.Rechthoeken)
                                        {
                                            NieuweVoorzieningGroep.Rechthoeken.Add(new PlattegrondRechthoek()
                                            {
                                                Niveau = Rechthoek.Niveau,
                                                Rij = Rechthoek.Rij + RijVerplaatsing,
                                                Kolom = Rechthoek.Kolom + KolomVerplaatsing,
                                            });
                                        }
                                        NieuweVoorzieningGroepen.Add(NieuweVoorzieningGroep);
                                        // The new group is registered before its equipment is
                                        // looked up below. The lookup expects that group's
                                        // equipment to be in Voorzieningen after this call, and it
                                        // skips any equipment type that has no match.
                                        MainWindow.Window.VoorzieningGroepToevoegen(NieuweVoorzieningGroep, null);
                                        foreach (Voorziening Voorziening in this.ViewModel.Input.Voorzieningen.Where(x => x.Groep.Equals(SelectieOudElement)))
                                        {
                                            // For each piece of equipment in the original group,
                                            // the new group's equipment of the same VoorzieningType receives
                                            // its settings.
                                            Voorziening NieuweVoorziening = this.ViewModel.Input.Voorzieningen.Where(n => n.Groep.Equals(NieuweVoorzieningGroep) && n.VoorzieningType == Voorziening.VoorzieningType).FirstOrDefault();
                                            if (NieuweVoorziening != null)
                                            {
                                                foreach (Parameter Para in Voorziening.Parameters)
                                                {
                                                    // Link parameters hold indexes into Voorzieningen
                                                    // and are left for the second pass, because their
                                                    // targets may be copies that do not exist yet. The
                                                    // other parameters are copied by kind: Bool if set,
                                                    // else Int if set, else String for names containing
                                                    // 'bst', else Double.
                                                    if (!Para.Naam.Equals("led") && !Para.Naam.Equals("led2") && !Para.Naam.Equals("drl") && !Para.Naam.Equals("drl2") && !Para.Naam.Equals("ovl") && !Para.Naam.Equals("wos"))
                                                    {
                                                        if (Para.Bool != null)
                                                        {
                                                            // Boolean parameter
                                                            NieuweVoorziening.Parameters.Where(n => n.Naam == Para.Naam).FirstOrDefault().Bool = Para.Bool;
                                                        }
                                                        else if (Para.Int != null)
                                                        {
                                                            // Integer parameter
                                                            NieuweVoorziening.Parameters.Where(n => n.Naam == Para.Naam).FirstOrDefault().Int = Para.Int;
                                                        }
                                                        else if (Para.Naam.Contains("bst"))
                                                        {
                                                            // String parameter
                                                            NieuweVoorziening.Parameters.Where(n => n.Naam == Para.Naam).FirstOrDefault().String = Para.String;
                                                        }
                                                        else
                                                        {
                                                            // Double parameter
                                                            NieuweVoorziening.Parameters.Where(n => n.Naam == Para.Naam).FirstOrDefault().Double = Para.Double;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        this.ViewModel.Input.Plattegrond.Geselecteerd = true;
                                        this.ViewModel.Input.Plattegrond.Selectie.Add(NieuweVoorzieningGroep);
                                        // After each addition, Selectie is rebuilt in the order of
                                        // VoorzieningGroepen, so Selectie[0] ends up as the copy
                                        // listed earliest. Assigning a new collection replaces the
                                        // object rather than reordering it in place.
                                        this.ViewModel.Input.Plattegrond.Selectie = new ObservableCollection<VoorzieningGroep>(this.ViewModel.Input.Plattegrond.Selectie.OrderBy(n => this.ViewModel.Input.VoorzieningGroepen.IndexOf(n)));
                                    }
                                    // The second pass runs only after every copy exists, so that
                                    // links between copied groups can be resolved.
                                    foreach (VoorzieningGroep SelectieOudElement in SelectieOud)
                                    {
                                        // Copies still carry the ' kopie' suffix here, which is
                                        // why renaming waits until after this loop. If two groups
                                        // share a description, the first match is taken.
                                        VoorzieningGroep NieuweVoorzieningGroep = this.ViewModel.Input.VoorzieningGroepen.Where(n => n.Omschrijving.Equals(SelectieOudElement.Omschrijving + " kopie")).FirstOrDefault();
                                        foreach (Voorziening Voorziening in this.ViewModel.Input.Voorzieningen.Where(x => x.Groep.Equals(SelectieOudElement)))
                                        {
                                            Voorziening NieuweVoorziening = this.ViewModel.Input.Voorzieningen.Where(n => n.Groep.Equals(NieuweVoorzieningGroep) && n.VoorzieningType == Voorziening.VoorzieningType).FirstOrDefault();
                                            if (NieuweVoorziening != null)
                                            {
                                                foreach (Parameter Para in Voorziening.Parameters)
                                                {
                                                    if (Para.Naam.Equals("led") || Para.Naam.Equals("led2") || Para.Naam.Equals("drl") || Para.Naam.Equals("drl2") || Para.Naam.Equals("ovl") || Para.Naam.Equals("wos"))
                                                    {
                                                        // A link that points at the equipment itself is
                                                        // re-pointed to the copy's own index, so a self-link
                                                        // stays a self-link.
                                                        if (Para.Int.Value == this.ViewModel.Input.Voorzieningen.IndexOf(Voorziening))
                                                        {
                                                            NieuweVoorziening.Parameters.Where(n => n.Naam.Equals(Para.Naam)).FirstOrDefault().Int = this.ViewModel.Input.Voorzieningen.IndexOf(NieuweVoorziening);
                                                        }
                                                        else if (Para.Int.Value == -1)
                                                        {
                                                            // An unset link (-1) is kept as it is. The matching
                                                            // 'bst_' string is set to 'R' for led and led2, and
                                                            // to 'O' for the other link names.
                                                            NieuweVoorziening.Parameters.Where(n => n.Naam.Equals(Para.Naam)).FirstOrDefault().Int = Para.Int;
                                                            if (Para.Naam.Equals("led") || Para.Naam.Equals("led2"))
                                                            {
                                                                NieuweVoorziening.Parameters.Where(n => n.Naam.Equals("bst_" + Para.Naam)).FirstOrDefault().String = "R";
                                                            }
                                                            else
                                                            {
                                                                NieuweVoorziening.Parameters.Where(n => n.Naam.Equals("bst_" + Para.Naam)).FirstOrDefault().String = "O";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Any other link is followed to its target. A target
                                                            // in a copied group is re-pointed to the equipment of
                                                            // the same type in that group's copy; any other
                                                            // target keeps its index.
                                                            Voorziening Bestemming = this.ViewModel.Input.Voorzieningen[Para.Int.Value];
                                                            // Example: if A links to B and both groups were
                                                            // copied, A's copy links to B's copy. If only A was
                                                            // copied, the copy still links to the original B.
                                                            if (SelectieOud.Contains(Bestemming.Groep))
                                                            {
                                                                VoorzieningGroep BestemmingGroep = this.ViewModel.Input.VoorzieningGroepen.Where(n => n.Omschrijving.Equals(Bestemming.Groep.Omschrijving + " kopie")).FirstOrDefault();
                                                                NieuweVoorziening.Parameters.Where(n => n.Naam == Para.Naam).FirstOrDefault().Int = this.ViewModel.Input.Voorzieningen.IndexOf(this.ViewModel.Input.Voorzieningen.Where(n => n.Groep.Equals(BestemmingGroep) && n.VoorzieningType == Bestemming.VoorzieningType).FirstOrDefault());
                                                            }
                                                            else
                                                            {
                                                                NieuweVoorziening.Parameters.Where(n => n.Naam == Para.Naam).FirstOrDefault().Int = Para.Int;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Final naming. The ' kopie' suffix is removed, and the
                                    // description is split on dots to see whether it already ends
                                    // in a number.
                                    foreach (VoorzieningGroep NieuweVoorzieningGroep in NieuweVoorzieningGroepen)
                                    {
                                        string ElementOmschrijving = String.Empty;
                                        string[] Onderdelen = NieuweVoorzieningGroep.Omschrijving.Replace(" kopie", string.Empty).Split('.');
                                        int ElementNummer;
                                        // Example: 'Kruising.3' gives the prefix 'Kruising.' and
                                        // the number 3. Because the original still holds that
                                        // name, the search moves on to 'Kruising.4' or the next
                                        // free number.
                                        if (Int32.TryParse(Onderdelen.LastOrDefault(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ElementNummer))
                                        {
                                            string OudeOmschrijving = string.Empty;
                                            for (int i = 0; i < Onderdelen.Length - 1; i++)
                                            {
                                                OudeOmschrijving += Onderdelen[i] + ".";
                                            }
                                            // The check runs against all groups, including copies
                                            // already renamed in this loop, which the second pass
                                            // found in VoorzieningGroepen. So copies of
                                            // 'Kruising.3' and 'Kruising.5' take different
                                            // numbers: 4, then 6.
                                            while (this.ViewModel.Input.VoorzieningGroepen.Where(n => n.Omschrijving.Equals(OudeOmschrijving + ElementNummer.ToString())).FirstOrDefault() != null)
                                            {
                                                ElementNummer += 1;
                                            }
                                            ElementOmschrijving = OudeOmschrijving + ElementNummer.ToString();
                                        }
                                        else
                                        {
                                            // Without a numeric tail, a dotted number is appended
                                            // starting at 2. 'Lamp' becomes 'Lamp.2', or 'Lamp.3'
                                            // if 'Lamp.2' is taken.
                                            int KopieNummer = 2;
                                            while (this.ViewModel.Input.VoorzieningGroepen.Where(n => n.Omschrijving.Equals(NieuweVoorzieningGroep.Omschrijving.Replace(" kopie", string.Empty) + "." + KopieNummer.ToString())).FirstOrDefault() != null)
                                            {
                                                KopieNummer += 1;
                                            }
                                            ElementOmschrijving = NieuweVoorzieningGroep.Omschrijving.Replace(" kopie", string.Empty) + "." + KopieNummer.ToString();
                                        }
                                        NieuweVoorzieningGroep.Omschrijving = ElementOmschrijving;
                                    }
                                    // This runs over all equipment, not just the copies. For each
                                    // of the six prefixes handled here, the eebeg-style Int is
                                    // overwritten from the matching varbeg-style parameter.
                                    foreach (Voorziening Elementen in ViewModel.Input.Voorzieningen)
									{
										if(Elementen.Parameters.Where(n => n.Naam.Equals("varbeg")).FirstOrDefault() != null)
										{
											Elementen.Parameters.Where(n => n.Naam.Equals("eebeg")).FirstOrDefault().Int = Elementen.Parameters.Where(n => n.Naam.Equals("varbeg")).FirstOrDefault().Int;
										}
										if (Elementen.Parameters.Where(n => n.Naam.Equals("ondvarbeg")).FirstOrDefault() != null)
										{
											Elementen.Parameters.Where(n => n.Naam.Equals("ondeebeg")).FirstOrDefault().Int = Elementen.Parameters.Where(n => n.Naam.Equals("ondvarbeg")).FirstOrDefault().Int;
										}
										if (Elementen.Parameters.Where(n => n.Naam.Equals("stopvarbeg")).FirstOrDefault() != null)
										{
											Elementen.Parameters.Where(n => n.Naam.Equals("stopeebeg")).FirstOrDefault().Int = Elementen.Parameters.Where(n => n.Naam.Equals("stopvarbeg")).FirstOrDefault().Int;
										}
										if (Elementen.Parameters.Where(n => n.Naam.Equals("zoovarbeg")).FirstOrDefault() != null)
										{
											Elementen.Parameters.Where(n => n.Naam.Equals("zooeebeg")).FirstOrDefault().Int = Elementen.Parameters.Where(n => n.Naam.Equals("zoovarbeg")).FirstOrDefault().Int;
										}
										if (Elementen.Parameters.Where(n => n.Naam.Equals("ov1varbeg")).FirstOrDefault() != null)
										{
											Elementen.Parameters.Where(n => n.Naam.Equals("ov1eebeg")).FirstOrDefault().Int = Elementen.Parameters.Where(n => n.Naam.Equals("ov1varbeg")).FirstOrDefault().Int;
										}
										if (Elementen.Parameters.Where(n => n.Naam.Equals("ov2varbeg")).FirstOrDefault() != null)
										{
											Elementen.Parameters.Where(n => n.Naam.Equals("ov2eebeg")).FirstOrDefault().Int = Elementen.Parameters.Where(n => n.Naam.Equals("ov2varbeg")).FirstOrDefault().Int;
										}
									}
									// The multi-select flag is only raised here and is never
									// cleared.
									if (this.ViewModel.Input.Plattegrond.Selectie.Count > 1)
                                    {
                                        this.ViewModel.Input.Plattegrond.MultiGeselecteerd = true;
                                    }
                                    // Called for the previous selection and then for the new one,
                                    // before the section lines and destinations are drawn.
                                    PlattegrondGroepVullen(SelectieOud);
                                    PlattegrondGroepVullen(this.ViewModel.Input.Plattegrond.Selectie);
                                    this.DoorsnedenLijnenTekenen(sender, e);
                                    this.BestemmingenTekenen();
                                    // Selects, in the data list, the copy that sorts first in
                                    // VoorzieningGroepen, as ordered above.
                                    this.GegevensControlPlattegrond.SelectedIndex = this.ViewModel.Input.VoorzieningGroepen.IndexOf(this.ViewModel.Input.Plattegrond.Selectie[0]);
                                    // With a simulation running, the change is passed on and then
                                    // saved, in that order.
                                    if (MainWindow.Window.SimulatieActief)
                                    {
                                        MainWindow.Window.SimulatieWijziging(sender, e);
                                        MainWindow.Window.SimulatieOpslaan(sender, e);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
