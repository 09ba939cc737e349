/*
 * Handles a mouse press on the floor plan grid. It turns the pointer position into a row and
 * column on the visible level, then acts according to the mode. It either toggles a free cell to
 * start a new group, changes which VoorzieningGroepen are selected, or makes the clicked group's
 * Voorziening the destination of the parameter being edited. In destination mode it closes the
 * picker, redraws, and registers and saves the change. For a drl destination, ControleerPutNiveau
 * then recomputes mvd_niv_ref from the lowest mvd_niv among the Voorzieningen linked to it. Mode
 * flags such as BestemmingSelecteren, GroepAanmaken and GroepVerplaatsen are shared with the rest
 * of the class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for Plattegrond.xaml
    /// </summary>
    public partial class Plattegrond : INotifyPropertyChanged
    {
        /// <summary>
        /// Runs on a mouse press over either plan canvas. Nothing happens unless a
        /// PlattegrondRechthoek exists at the clicked level, row and column.
        /// </summary>
        private void PlattegrondSelectieStart(object sender, MouseButtonEventArgs e)
        {
            // The selected tab index picks the canvas: 0 uses PlattegrondCanvas and 1 uses
            // PlattegrondOndergrondsCanvas. The same index is matched against each rectangle's
            // Niveau.
            int Niveau = PlattegrondNiveauControl.SelectedIndex;
            Canvas Canvas = null;
            if (Niveau.Equals(0))
            {
                Canvas = PlattegrondCanvas;
            }
            else if (Niveau.Equals(1))
            {
                Canvas = PlattegrondOndergrondsCanvas;
            }
            MuisActief = true;
            // The full point is stored in both fields; only its Y is used for the row and only its
            // X for the column below.
            MuisLocatieX = e.GetPosition(Canvas);
            MuisLocatieY = e.GetPosition(Canvas);
            double breedte = Canvas.ActualWidth;
            double hoogte = Canvas.ActualHeight;
            // Scales the pointer position to grid cells. With a canvas 400 high and 20 rows, Y =
            // 130 gives floor(130 * 20 / 400) = floor(6.5) = row 6. The column comes the same way
            // from X, the width and AantalKolommen.
            int Rij = (int)Math.Floor((MuisLocatieY.Value.Y * (this.ViewModel.Input.Plattegrond.AantalRijen)) / hoogte);
            int Kolom = (int)Math.Floor((MuisLocatieX.Value.X * (this.ViewModel.Input.Plattegrond.AantalKolommen)) / breedte);
            if (ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Kolom)).FirstOrDefault() != null)
            {
                // In normal mode the click edits a cell or the group selection; with
                // BestemmingSelecteren set, the else branch below picks a destination instead.
                if (!BestemmingSelecteren)
                {
                    // Stores the inverse of the clicked cell's state, so a selected cell becomes
                    // unselected and the other way round.
                    PlattegrondSelectieNieuw = !ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Kolom)).FirstOrDefault().Selectie;
                    // A count of zero groups containing this cell means it is free. Free cells are
                    // toggled to build a new group; otherwise the click selects existing groups.
                    if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).Count().Equals(0))
                    {
                        // Selected cells on the other level are cleared and reset to the
                        // transparent unselected look before this level's cell is toggled.
                        foreach (PlattegrondRechthoek Rechthoek in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => !Parameter.Niveau.Equals(Niveau) && Parameter.Selectie))
                        {
                            Rechthoek.Selectie = false;
                            Rechthoek.AlleenLezen = false;
                            Rechthoek.Alpha = 1;
                            // #00FFFFFF has alpha 00 in ARGB, so this brush is fully transparent.
                            Rechthoek.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
                        }
                        GroepAanmaken = true;
                        PlattegrondRechthoek Rechthoek2 = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Kolom)).FirstOrDefault();
                        // A cell with AlleenLezen set is left untouched by this press. Once
                        // toggled here it is marked AlleenLezen, which the loop above resets for
                        // cleared cells.
                        if (!Rechthoek2.AlleenLezen)
                        {
                            Rechthoek2.Selectie = PlattegrondSelectieNieuw;
                            Rechthoek2.AlleenLezen = true;
                            // A selected cell gets Alpha 0 and the opaque #FFE5E5E5 fill; an
                            // unselected one returns to Alpha 1 and the transparent brush.
                            if (Rechthoek2.Selectie)
                            {
                                Rechthoek2.Alpha = 0;
                                Rechthoek2.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"); ;
                            }
                            else
                            {
                                Rechthoek2.Alpha = 1;
                                Rechthoek2.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
                            }
                        }

                    }
                    else
                    {
                        // Stays null when nothing should change, which happens when Ctrl is held
                        // over the only selected group. The last selected group therefore cannot
                        // be removed this way.
                        ObservableCollection<VoorzieningGroep> Selectie = null;

                        // Only the left Ctrl key switches to add-or-remove; without it the clicked
                        // group replaces the whole selection.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl))
                        {
                            if (!ViewModel.Input.Plattegrond.Selectie.Contains(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault()))
                            {
                                // Rebuilt by walking VoorzieningGroepen, so the new selection
                                // follows list order rather than click order. If groups 2 and 5
                                // are selected and group 3 is Ctrl-clicked, the result is 2, 3, 5.
                                Selectie = new ObservableCollection<VoorzieningGroep>();
                                foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen)
                                {
                                    if (ViewModel.Input.Plattegrond.Selectie.Contains(Groep) || Groep.Equals(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault()))
                                    {
                                        Selectie.Add(Groep);
                                    }
                                }
                            }
                            else
                            {
                                // Removal keeps the old selection's order. With a single selected
                                // group it is skipped and Selectie stays null.
                                if (ViewModel.Input.Plattegrond.Selectie.Count > 1)
                                {
                                    Selectie = new ObservableCollection<VoorzieningGroep>(ViewModel.Input.Plattegrond.Selectie);
                                    Selectie.Remove(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault());
                                }
                            }
                        }
                        else
                        {
                            Selectie = new ObservableCollection<VoorzieningGroep> { ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault() };
                        }
                        // Set on every click on a group, even when the selection ends up
                        // unchanged.
                        GroepVerplaatsen = true;

                        if (Selectie != null)
                        {

                            if (!Selectie.Equals(ViewModel.Input.Plattegrond.Selectie))
                            {
                                // The old collection is passed before the assignment below
                                // replaces it in the view model.
                                PlattegrondSelectieAanpassen(ViewModel.Input.Plattegrond.Selectie, Selectie);
                                ViewModel.Input.Plattegrond.Geselecteerd = true;
                                ViewModel.Input.Plattegrond.Selectie = Selectie;
                                // MultiGeselecteerd is only set true here; a single-group
                                // selection leaves its previous value.
                                if (Selectie.Count > 1)
                                {
                                    ViewModel.Input.Plattegrond.MultiGeselecteerd = true;
                                }
                                foreach (VoorzieningGroep Voorziening in Selectie)
                                {
                                    Voorziening.Alpha = 0;
                                }
                                // The details control shows the first selected group in list
                                // order, found by its index in VoorzieningGroepen.
                                GegevensControlPlattegrond.SelectedIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(Selectie[0]);
                            }

                            // When a tab after the first is open in WaterbalansControl, the
                            // ResultaatTab of its inner selected tab highlights the last selected
                            // group in its result table.
                            if (MainWindow.Window.WaterbalansControl.SelectedIndex > 0)
                            {
                                if (MainWindow.Window.WaterbalansControl.SelectedItem is TabItem TabItem)
                                {
                                    TabControl TabControl = TabItem.Content as TabControl;
                                    if (TabControl.SelectedItem is TabItem TabItem2)
                                    {
                                        (TabItem2.Content as ResultaatTab).VoorzieningGroepResultaatTabel.SelectedIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(Selectie.LastOrDefault());
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // In destination mode, the group covering this cell on the current level wins.
                    // If there is none, a group covering the same row and column on the other
                    // level is used.
                    VoorzieningGroep Groep = null;
                    if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault() != null)
                    {
                        Groep = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault();
                    }
                    else
                    {
                        if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => !SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault() != null)
                        {
                            Groep = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => !SubParameter.Niveau.Equals(Niveau) && SubParameter.Rij.Equals(Rij) && SubParameter.Kolom.Equals(Kolom)).Count() > 0).FirstOrDefault();
                        }
                    }
                    if (Groep != null)
                    {
                        // Only a group that owns a Voorziening can be a destination; the first
                        // Voorziening of that group in the list is taken.
                        if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Groep)).FirstOrDefault() != null)
                        {

                            // The code letter depends on the parameter name: names containing drl
                            // get K, all others get E.
                            if (BestemmingParameter.Naam.Contains("drl"))
                            {
                                BestemmingParameter.String = "K";
                            }
                            else
                            {
                                BestemmingParameter.String = "E";
                            }
                            // Saved before overwriting so the previous destination can be
                            // rechecked below; -1 means there was none.
                            int LaatsteBestemmingWaardeInt = BestemmingWaardeParameter.Int.Value;
                            BestemmingWaardeParameter.Int = ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Groep)).FirstOrDefault());
                            // The picker is closed and both the plan and the cross-sections redraw
                            // their destinations before dependent values are recomputed.
                            BestemmingKiezenWindow.Close();
                            BestemmingenTekenen();
                            MainWindow.Window.DoorsnedenBestemmingenTekenen();
                            // For a name containing ovl, OverloopLengteBerekenen runs for the
                            // Voorziening that owns BestemmingWaardeParameter.
                            if (BestemmingParameter.Naam.Contains("ovl"))
                            {
                                OverloopLengteBerekenen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(BestemmingWaardeParameter)).FirstOrDefault());
                            }
                            else if (BestemmingParameter.Naam.Contains("drl"))
                            {
                                // A drl change affects two Voorzieningen: the old destination
                                // loses this link and the new one gains it, so ControleerPutNiveau
                                // runs on both.
                                if (!LaatsteBestemmingWaardeInt.Equals(-1))
                                {
                                    ControleerPutNiveau(ViewModel.Input.Voorzieningen[LaatsteBestemmingWaardeInt]);
                                }
                                ControleerPutNiveau(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Groep)).FirstOrDefault());
                            }
                            // Every successful pick is registered and saved, then an open
                            // FoutControle window is brought to the front.
                            MainWindow.Window.SimulatieWijziging(sender, e);
                            MainWindow.Window.SimulatieOpslaan(sender, e);
                            if (MainWindow.Window.FoutControle != null)
                            {
                                MainWindow.Window.FoutControle.Activate();
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Sets a Voorziening's mvd_niv_ref from the Voorzieningen linked to it through drl or
        /// drl2. A Voorziening without an mvd_niv_ref parameter is left unchanged.
        /// </summary>
        private void ControleerPutNiveau(Voorziening Voorziening)
        {
            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault() != null)
            {
                bool doorlaat_aanwezig = false;
                double peil = 0;
                // Scans only level-0 Voorzieningen whose Onderdeel has DoorlaatMogelijk, whose
                // drl_aan is true and whose drl index points at this Voorziening.
                foreach (Voorziening Neerleg in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.DoorlaatMogelijk && Parameter.Groep.Groep.Niveau.Equals(0)))
                {
                    if (Neerleg.Parameters.Where(Parameter => Parameter.Naam.Equals("drl_aan")).FirstOrDefault().Bool.Value)
                    {
                        if (Neerleg.Parameters.Where(Parameter => Parameter.Naam.Equals("drl")).FirstOrDefault().Int.Value.Equals(ViewModel.Input.Voorzieningen.IndexOf(Voorziening)))
                        {
                            // A missing or unparsable mvd_niv counts as 0, since TryParse sets its
                            // out value to 0 on failure.
                            double peil_plaatselijk = 0;
                            if (Neerleg.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                            {
                                double.TryParse(Neerleg.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out peil_plaatselijk);
                            }
                            // The first match always sets peil and later ones only lower it, so
                            // peil ends as the minimum: sources at 1.2 and 0.8 give 0.8.
                            if (peil_plaatselijk < peil || !doorlaat_aanwezig)
                            {
                                peil = peil_plaatselijk;
                            }
                            doorlaat_aanwezig = true;
                        }
                    }
                }
                // With no incoming link, the Voorziening's own drl2 target supplies the level
                // instead, unless drl2 is absent or -1.
                if (!doorlaat_aanwezig)
                {
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault() != null)
                    {
                        if (!Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault().Int.Value.Equals(-1))
                        {
                            Voorziening Ontvangend = ViewModel.Input.Voorzieningen[Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault().Int.Value];
                            if (Ontvangend != null)
                            {
                                double peil_plaatselijk = 0;
                                if (Ontvangend.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                {
                                    double.TryParse(Ontvangend.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out peil_plaatselijk);
                                }
                                peil = peil_plaatselijk;
                                doorlaat_aanwezig = true;
                            }
                        }
                    }
                }

                // The level is written with the invariant culture, matching how mvd_niv is parsed.
                // With no link at all, the reference is cleared to an empty string.
                if (doorlaat_aanwezig)
                {
                    Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault().Double = peil.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault().Double = string.Empty;
                }
            }
        }
    }
}
