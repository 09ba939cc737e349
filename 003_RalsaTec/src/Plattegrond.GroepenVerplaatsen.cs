/*
 * Turns mouse movement over the floor-plan grid into cell positions. Depending on shared state, it
 * either marks free cells inside a dragged rectangle, shifts the selected groups by whole cells,
 * or highlights the group under the pointer. The drag state lives in fields shared across
 * handlers: MuisActief, the anchor points MuisLocatieX and MuisLocatieY, the mode flags
 * GroepAanmaken and GroepVerplaatsen, and PlattegrondSelectieNieuw. A move must first pass
 * collision and boundary checks; it then clears the groups' old cells with PlattegrondGroepLegen,
 * shifts their coordinates, repaints them with PlattegrondGroepVullen, redraws other views and
 * recomputes overflow lengths. PlattegrondSelectieForceerEind resets all drag state and the hover
 * highlight.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace RalsaTec
{
    #region Plattegrond
    public partial class Plattegrond
    {
        /// <summary>
        /// Mouse-move handler that maps the pointer to a row and column on the canvas of the chosen
        /// level, then dispatches on the drag state: rectangle marking when GroepAanmaken is set,
        /// moving when GroepVerplaatsen is set, and hover highlighting when MuisActief is false.
        /// </summary>
        private void PlattegrondSelectieWijzigen(object sender, MouseEventArgs e)
        {
            //Muislocatie
            int Niveau = PlattegrondNiveauControl.SelectedIndex;

            Canvas PlattegrondGeselecteerdCanvas = null;
            if (Niveau.Equals(0))
            {
                PlattegrondGeselecteerdCanvas = PlattegrondCanvas;
            }
            else if (Niveau.Equals(1))
            {
                PlattegrondGeselecteerdCanvas = PlattegrondOndergrondsCanvas;
            }

            Point MuisLocatie = e.GetPosition(PlattegrondGeselecteerdCanvas);
            double gecanvasWidth = PlattegrondGeselecteerdCanvas.ActualWidth;
            double gecanvasHeight = PlattegrondGeselecteerdCanvas.ActualHeight;
            // The cell index is the pointer position scaled to the grid and floored; e.g. Y = 130
            // on a 400-pixel-high canvas with 20 rows gives 130 * 20 / 400 = 6.5, so row 6.
            int Rij = (int)Math.Floor((MuisLocatie.Y * ViewModel.Input.Plattegrond.AantalRijen) / gecanvasHeight);
            int Kolom = (int)Math.Floor((MuisLocatie.X * ViewModel.Input.Plattegrond.AantalKolommen) / gecanvasWidth);

            // MuisActief means a drag with a stored anchor is in progress; the anchors are read
            // with .Value below, so they have to be set whenever this flag is true.
            if (MuisActief)
            {
                // The anchor is kept as two separate points so that a move can advance the
                // vertical and horizontal anchors independently; both use the same scaling as the
                // current position.
                int OudeMuisLocatieRij = (int)Math.Floor((MuisLocatieY.Value.Y * ViewModel.Input.Plattegrond.AantalRijen) / gecanvasHeight);
                int OudeMuisLocatieKolom = (int)Math.Floor((MuisLocatieX.Value.X * ViewModel.Input.Plattegrond.AantalKolommen) / gecanvasWidth);

                if (GroepAanmaken) //Voeg de gemarkeerde rechthoeken toe aan geselecteerde groep
                {
                    // Normalise the anchor cell and the current cell into an inclusive rectangle
                    // whatever direction the drag went; e.g. anchor row 5, column 2 and pointer
                    // row 3, column 4 give rows 3..5 and columns 2..4.
                    int RijMin = 0;
                    int RijMax = 0;
                    int KolomMin = 0;
                    int KolomMax = 0;

                    if (Rij > OudeMuisLocatieRij)
                    {
                        RijMin = OudeMuisLocatieRij;
                        RijMax = Rij;
                    }
                    else
                    {
                        RijMin = Rij;
                        RijMax = OudeMuisLocatieRij;
                    }

                    if (Kolom > OudeMuisLocatieKolom)
                    {
                        KolomMin = OudeMuisLocatieKolom;
                        KolomMax = Kolom;
                    }
                    else
                    {
                        KolomMin = Kolom;
                        KolomMax = OudeMuisLocatieKolom;
                    }

                    foreach (PlattegrondRechthoek Rechthoek in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                        Parameter.Niveau.Equals(Niveau)))
                    {
                        // Cells already covered by any group are skipped entirely, so marking only
                        // ever affects free cells.
                        if (ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Any(subParameter =>
                            subParameter.Niveau.Equals(Rechthoek.Niveau) && subParameter.Rij.Equals(Rechthoek.Rij) && subParameter.Kolom.Equals(Rechthoek.Kolom))).Count().Equals(0))
                        {//Alleen rechthoeken waar nog geen voorziening ligt
                            //Alleen binnenin het geselecteerde vlak
                            if (Rechthoek.Rij >= RijMin && Rechthoek.Rij <= RijMax &&
                                Rechthoek.Kolom >= KolomMin && Rechthoek.Kolom <= KolomMax)
                            {
                                // AlleenLezen serves as the marker for cells toggled during this
                                // drag: a cell inside the rectangle is changed at most once, and
                                // only cells carrying the marker are reverted when the rectangle
                                // shrinks away from them.
                                if (!Rechthoek.AlleenLezen && Rechthoek.Selectie != PlattegrondSelectieNieuw)
                                {
                                    Rechthoek.Selectie = PlattegrondSelectieNieuw;
                                    Rechthoek.AlleenLezen = true;
                                    // Marked cells get alpha 0 and the light grey brush, unmarked
                                    // cells alpha 1 and the transparent brush; the revert branch
                                    // below uses the same pair.
                                    if (Rechthoek.Selectie)
                                    {
                                        Rechthoek.Alpha = 0;
                                        Rechthoek.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5");
                                    }
                                    else
                                    {
                                        Rechthoek.Alpha = 1;
                                        Rechthoek.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
                                    }
                                }
                            }
                            else
                            {//Buiten het geselecteerde vlak
                                if (Rechthoek.AlleenLezen)
                                {
                                    // Only cells whose Selectie differed from
                                    // PlattegrondSelectieNieuw were marked, so setting the
                                    // opposite value restores the state they had before the drag.
                                    Rechthoek.Selectie = !PlattegrondSelectieNieuw;
                                    Rechthoek.AlleenLezen = false;
                                    if (Rechthoek.Selectie)
                                    {
                                        Rechthoek.Alpha = 0;
                                        Rechthoek.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5");
                                    }
                                    else
                                    {
                                        Rechthoek.Alpha = 1;
                                        Rechthoek.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
                                    }
                                }
                            }
                        }
                    }
                }
                else if (GroepVerplaatsen) //Verplaats alle rechthoeken van alle geselecteerde groepen
                {
                    // Displacement is measured in whole cells from the anchor, not from the
                    // previous mouse event; the anchor only advances after a successful move, so
                    // while a move is blocked the offset keeps growing.
                    int RijVerplaatsing = (Rij - OudeMuisLocatieRij);
                    int KolomVerplaatsing = (Kolom - OudeMuisLocatieKolom);
                    PlattegrondGroepenVerplaatsen(RijVerplaatsing,KolomVerplaatsing,MuisLocatie);
                }
            }
            else
            {
                // Hover takes the first group that has a rectangle at this level, row and column.
                VoorzieningGroep HoverVoorziening = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Any(subParameter =>
                              subParameter.Niveau.Equals(Niveau) && subParameter.Rij.Equals(Rij) && subParameter.Kolom.Equals(Kolom)))
                              .FirstOrDefault();
                if (HoverVoorziening != null)
                {
                    PlattegrondHoverAanpassen(ViewModel.Input.Plattegrond.Hover, HoverVoorziening);
                    ViewModel.Input.Plattegrond.Hover = HoverVoorziening;
                }
                else
                {//Wanneer Hover groep niet bestaat
                    // Reset only while a non-empty hover is shown, so moving across free cells
                    // does not repeat the reset on every event.
                    if (ViewModel.Input.Plattegrond.Hover.Rechthoeken.Count > 0)
                    {
                        PlattegrondHoverAanpassen(ViewModel.Input.Plattegrond.Hover, new VoorzieningGroep());
                        ViewModel.Input.Plattegrond.Hover = new VoorzieningGroep();
                    }
                }
            }
        }

        /// <summary>
        /// Moves every group in the plan's Selectie by the given row and column offsets, but only
        /// when all their rectangles pass the checks below; on success it moves the drag anchors to
        /// MuisLocatieNieuw and redraws the affected views.
        /// </summary>
        private void PlattegrondGroepenVerplaatsen(int RijVerplaatsing, int KolomVerplaatsing, Point? MuisLocatieNieuw)
        {
            int Niveau = PlattegrondNiveauControl.SelectedIndex;

            Canvas PlattegrondGeselecteerdCanvas = null;
            if (Niveau.Equals(0))
            {
                PlattegrondGeselecteerdCanvas = PlattegrondCanvas;
            }
            else if (Niveau.Equals(1))
            {
                PlattegrondGeselecteerdCanvas = PlattegrondOndergrondsCanvas;
            }

            //Maak de nieuwe locatie tijdelijk vrij
            ObservableCollection<VoorzieningGroep> TempGroep = new ObservableCollection<VoorzieningGroep>(ViewModel.Input.VoorzieningGroepen);
            // The selected groups are removed from the copy so their own current cells do not
            // count as obstacles; e.g. moving a two-row group down one row lands partly on one of
            // its own cells.
            foreach (VoorzieningGroep SelectieGroep in ViewModel.Input.Plattegrond.Selectie)
            {//Temp groep zonder de Selectiegroep
                TempGroep.Remove(SelectieGroep);
            }
            bool GroepVerplaatsVerticaal = true;
            bool GroepVerplaatsHorizontaal = true;
            bool GroepVerplaats = true;
            // Each axis is tested separately with the other coordinate unchanged. A target cell is
            // blocked when another group occupies it, when a plan rectangle there has Selectie
            // set, or when its row falls outside 0..AantalRijen-1.
            if (!RijVerplaatsing.Equals(0))
            {//Ga alleen verticaal controleren als er een verticale beweging plaatsvindt
                foreach (VoorzieningGroep SelectieGroep in ViewModel.Input.Plattegrond.Selectie)
                {
                    foreach (PlattegrondRechthoek Rechthoek in SelectieGroep.Rechthoeken)
                    {
                        // Er mag geen enkel voorziening in de nieuwe locatie aanwezig zijn (behalve de selectie zelf)
                        if (!TempGroep.Where(Parameter => Parameter.Rechthoeken.Where(subParameter =>
                                subParameter.Niveau.Equals(Niveau) && subParameter.Rij.Equals(Rechthoek.Rij + RijVerplaatsing) && subParameter.Kolom.Equals(Rechthoek.Kolom)).Count() > 0).Count().Equals(0))
                        {
                            GroepVerplaatsVerticaal = false;
                        }
                        else if (!ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                                Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rechthoek.Rij + RijVerplaatsing) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Selectie).Count().Equals(0))
                        {//Ook geen restrictieve rechthoek aanwezig zijn
                            GroepVerplaatsVerticaal = false;
                        }
                        else if (Rechthoek.Rij + RijVerplaatsing < 0 || Rechthoek.Rij + RijVerplaatsing >= ViewModel.Input.Plattegrond.AantalRijen)
                        {//Blijf in de grenzen
                            GroepVerplaatsVerticaal = false;
                        }
                    }
                    // A single blocked rectangle in any selected group cancels the whole move for
                    // all selected groups.
                    if (!GroepVerplaatsVerticaal)
                    {//Als één van de rechthoeken niet verplaatst kan worden, kan geen van de rechthoeken verplaatst worden.
                        GroepVerplaats = false;
                    }
                }
            }
            
            // The horizontal test mirrors the vertical one, at the same row and column +
            // KolomVerplaatsing, with bounds 0..AantalKolommen-1.
            if (!KolomVerplaatsing.Equals(0))
            {//Ga alleen horizontaal controleren als er een horizontale beweging plaatsvindt
                foreach (VoorzieningGroep SelectieGroep in ViewModel.Input.Plattegrond.Selectie)
                {
                    foreach (PlattegrondRechthoek Rechthoek in SelectieGroep.Rechthoeken)
                    {
                        // Er mag geen enkel voorziening in de nieuwe locatie aanwezig zijn (behalve de selectie zelf)
                        if (!TempGroep.Where(Parameter => Parameter.Rechthoeken.Where(subParameter =>
                                subParameter.Niveau.Equals(Niveau) && subParameter.Rij.Equals(Rechthoek.Rij) && subParameter.Kolom.Equals(Rechthoek.Kolom + KolomVerplaatsing)).Count() > 0).Count().Equals(0))
                        {
                            GroepVerplaatsHorizontaal = false;
                        }
                        else if (!ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                                Parameter.Niveau.Equals(Niveau) && Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom + KolomVerplaatsing) && Parameter.Selectie).Count().Equals(0))
                        {//Ook geen restrictieve rechthoek aanwezig zijn
                            GroepVerplaatsHorizontaal = false;
                        }
                        else if (Rechthoek.Kolom + KolomVerplaatsing < 0 || Rechthoek.Kolom + KolomVerplaatsing >= ViewModel.Input.Plattegrond.AantalKolommen)
                        {//Blijf in de grenzen
                            GroepVerplaatsHorizontaal = false;
                        }
                    }
                    if (!GroepVerplaatsHorizontaal)
                    {//Als één van de rechthoeken niet verplaatst kan worden, kan geen van de rechthoeken verplaatst worden.
                        GroepVerplaats = false;
                    }
                }
            }
            

            // With no offset on either axis there is nothing to move, so clearing, repainting and
            // recalculation are skipped.
            if (RijVerplaatsing.Equals(0) && KolomVerplaatsing.Equals(0)) {//Verplaatste groepen hebben verplaatst zich niet. Niks doen.
                GroepVerplaats = false;
            }

            // Order matters: the old cells are cleared while the rectangles still hold their old
            // coordinates, because PlattegrondGroepLegen finds plan cells by those coordinates;
            // clearing after the shift would wipe the new cells and leave the old ones coloured.
            if (GroepVerplaats)
            {//Groepen een nieuwe locatie geven en het oude deel weghalen
                //Maak de oude locatie leeg
                PlattegrondGroepLegen(ViewModel.Input.Plattegrond.Selectie);

                //Geef groepen een nieuwe locatie
                foreach (VoorzieningGroep SelectieGroep in ViewModel.Input.Plattegrond.Selectie)
                {
                    // Only the groups' own rectangles are shifted; the plan cells stay where they
                    // are and are recoloured afterwards.
                    foreach (PlattegrondRechthoek Rechthoek in SelectieGroep.Rechthoeken)
                    {
                        if (GroepVerplaatsVerticaal)
                        {
                            Rechthoek.Rij += RijVerplaatsing;
                        }
                        if (GroepVerplaatsHorizontaal)
                        {
                            Rechthoek.Kolom += KolomVerplaatsing;
                        }
                    }
                }
                //Maak nieuwe locatie zichtbaar
                if (GroepVerplaatsVerticaal)
                {
                    // Moving the anchors to the current pointer makes the next displacement
                    // relative to the position just reached.
                    MuisLocatieY = MuisLocatieNieuw;
                }
                if (GroepVerplaatsHorizontaal)
                {
                    MuisLocatieX = MuisLocatieNieuw;
                }

                // Repaint at the new coordinates before the main window's cross-sections and the
                // destinations are redrawn from the updated state.
                PlattegrondGroepVullen(ViewModel.Input.Plattegrond.Selectie);
                
                MainWindow.Window.DoorsnedenTekenen(this, new EventArgs());

                BestemmingenTekenen();

                //Overloop opnieuw berekenen
                foreach (VoorzieningGroep Selectie in ViewModel.Input.Plattegrond.Selectie){
                    // Overflow lengths are recomputed for every Voorziening whose "ovl" parameter
                    // holds the index, in ViewModel.Input.Voorzieningen, of the Voorziening
                    // belonging to the moved group, and afterwards for that Voorziening itself;
                    // e.g. if it sits at index 4, each Voorziening with ovl = 4 is recomputed.
                    foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen)
                    {
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                        {
                            int? VerwijzingNaarVoorziening = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                            // An int? equals a boxed int only when it has a value equal to it, so
                            // an ovl parameter without an Int never matches.
                            if (VerwijzingNaarVoorziening.Equals(ViewModel.Input.Voorzieningen.IndexOf(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Selectie)).FirstOrDefault())))
                            {
                                OverloopLengteBerekenen(Voorziening);
                            }
                        }
                    }
                    OverloopLengteBerekenen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Selectie)).FirstOrDefault());
                }
                
            }
        }
        
        /// <summary>
        /// Moves the hover highlight from HoverOud to HoverNieuw: the old group's alpha drops to 0
        /// and its plan cells follow, while the new group gets alpha 0.25 unless it is in the
        /// selection, and its plan cells take that alpha. An empty group on either side means
        /// nothing is highlighted on that side.
        /// </summary>
        private void PlattegrondHoverAanpassen(VoorzieningGroep HoverOud, VoorzieningGroep HoverNieuw)
        {
            if (!HoverOud.Equals(HoverNieuw))
            {
                if (HoverOud.Rechthoeken.Count > 0)
                {//Controleer of oude hover leeg is
                    HoverOud.Alpha = 0;
                    //Kleuren van de oude hover integraliteit aanpassen
                    foreach (PlattegrondRechthoek SelectieRechthoek in HoverOud.Rechthoeken)
                    {
                        // The level comes from the group's first rectangle, so all rectangles of a
                        // group are looked up on that one level; the lookup expects a plan cell to
                        // exist at each position.
                        PlattegrondRechthoek DraggedRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                         Parameter.Niveau.Equals(HoverOud.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                        DraggedRechthoek.Alpha = HoverOud.Alpha;
                    }
                }
                if (HoverNieuw.Rechthoeken.Count > 0)
                {//Controleer of nieuwe hover leeg is
                    // A selected group keeps its current alpha, so hovering does not override the
                    // look it got from the selection.
                    if (!ViewModel.Input.Plattegrond.Selectie.Contains(HoverNieuw))
                    {//Controleer of de nieuwe hover geselecteerd is
                        HoverNieuw.Alpha = 0.25;
                    }
                    //Kleuren van nieuwe hover integraliteit aanpassen
                    foreach (PlattegrondRechthoek SelectieRechthoek in HoverNieuw.Rechthoeken)
                    {
                        PlattegrondRechthoek DraggedRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                         Parameter.Niveau.Equals(HoverNieuw.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                        DraggedRechthoek.Alpha = HoverNieuw.Alpha;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the plan cells under each group's rectangles to the empty look: transparent fill,
        /// no tooltip, alpha 1, unmarked and unlocked, no border. It also removes the hatching from
        /// the matching cell on another level, and must run while the rectangles still carry their
        /// current coordinates.
        /// </summary>
        private void PlattegrondGroepLegen(ObservableCollection<VoorzieningGroep> SelectieGroep)
        {
            foreach (VoorzieningGroep Selectie in SelectieGroep)
            {
                //Kleuren van geselecteerde groep verwijderen
                foreach (PlattegrondRechthoek SelectieRechthoek in Selectie.Rechthoeken)
                {
                    PlattegrondRechthoek DraggedRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                     Parameter.Niveau.Equals(Selectie.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                    DraggedRechthoek.Kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
                    DraggedRechthoek.Tooltip = null;
                    DraggedRechthoek.ZIndex = 2;
                    DraggedRechthoek.Alpha = 1;
                    DraggedRechthoek.Selectie = false;
                    DraggedRechthoek.AlleenLezen = false;

                    // The counterpart is the first plan cell at the same row and column whose
                    // level differs from the group's level.
                    PlattegrondRechthoek DraggedSelectieRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                     !Parameter.Niveau.Equals(Selectie.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                    SelectieRechthoek.Rand = new Thickness(0);
                    DraggedRechthoek.Rand = new Thickness(0);
                    DraggedRechthoek.RandKleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF727272");
                    DraggedSelectieRechthoek.Arcering = false;
                    DraggedSelectieRechthoek.ArceringRand = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Paints the plan cells under each group's rectangles with the group's Soort colour,
        /// Omschrijving tooltip and alpha, and draws an outline along the group's outer edge only;
        /// the cell at the same position on another level gets hatching with the same outline.
        /// </summary>
        private void PlattegrondGroepVullen(ObservableCollection<VoorzieningGroep> SelectieGroep)
        {
            foreach (VoorzieningGroep Selectie in SelectieGroep)
            {
                //Kleuren van geselecteerde gebouwintegraliteit aanpassen
                foreach (PlattegrondRechthoek SelectieRechthoek in Selectie.Rechthoeken)
                {
                    PlattegrondRechthoek DraggedRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                     Parameter.Niveau.Equals(Selectie.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();
                    if (DraggedRechthoek != null)
                    {
                        // Groups in the selection get a 3-unit black outline, all others a 1-unit
                        // grey one.
                        double RandDikte = 1;
                        if (ViewModel.Input.Plattegrond.Selectie.Contains(Selectie))
                        {
                            RandDikte = 3;
                            DraggedRechthoek.RandKleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF000000");
                        }
                        else
                        {
                            DraggedRechthoek.RandKleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF727272");
                        }
                        DraggedRechthoek.Kleur = Selectie.Soort.Kleur;
                        DraggedRechthoek.Tooltip = Selectie.Omschrijving;
                        DraggedRechthoek.ZIndex = 2;
                        DraggedRechthoek.Alpha = Selectie.Alpha;
                        DraggedRechthoek.Selectie = false;
                        DraggedRechthoek.AlleenLezen = false;

                        PlattegrondRechthoek DraggedSelectieRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                         !Parameter.Niveau.Equals(Selectie.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).FirstOrDefault();

                        // A side gets a border when the cell lies on the grid edge, or when the
                        // first group covering the neighbouring cell is not this group, so inner
                        // edges stay unbordered; e.g. for a group on cells (2,3) and (2,4) with
                        // free surroundings, (2,3) gets top, bottom and left borders but no right
                        // one.
                        Thickness Rand = new Thickness(0);

                        if (SelectieRechthoek.Rij.Equals(0) || Selectie != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter =>
                             Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij - 1) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).Count() > 0).FirstOrDefault())
                        {
                            Rand.Top = RandDikte;
                        }

                        if (SelectieRechthoek.Rij.Equals(ViewModel.Input.Plattegrond.AantalRijen - 1) || Selectie != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter =>
                             Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij + 1) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom)).Count() > 0).FirstOrDefault())
                        {
                            Rand.Bottom = RandDikte;
                        }

                        if (SelectieRechthoek.Kolom.Equals(0) || Selectie != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter =>
                             Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom - 1)).Count() > 0).FirstOrDefault())
                        {
                            Rand.Left = RandDikte;
                        }

                        if (SelectieRechthoek.Kolom.Equals(ViewModel.Input.Plattegrond.AantalKolommen - 1) || Selectie != ViewModel.Input.VoorzieningGroepen.Where(SubParameter => SubParameter.Rechthoeken.Where(Parameter =>
                             Parameter.Niveau.Equals(SelectieRechthoek.Niveau) && Parameter.Rij.Equals(SelectieRechthoek.Rij) && Parameter.Kolom.Equals(SelectieRechthoek.Kolom + 1)).Count() > 0).FirstOrDefault())
                        {
                            Rand.Right = RandDikte;
                        }

                        // The same thickness goes to the group rectangle, the plan cell and the
                        // counterpart's hatching border, so all three show one outline.
                        SelectieRechthoek.Rand = Rand;
                        DraggedRechthoek.Rand = Rand;
                        DraggedSelectieRechthoek.Arcering = true;
                        DraggedSelectieRechthoek.ArceringRand = Rand;
                        DraggedSelectieRechthoek.ZIndex = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Ends any drag: clears the active flag, both anchors and both mode flags, unlocks the
        /// cells marked as touched, and removes the hover highlight. Cells marked while drawing a
        /// rectangle keep their Selectie value; only the lock is lifted.
        /// </summary>
        private void PlattegrondSelectieForceerEind(object sender, MouseEventArgs e)
        {
            int Niveau = PlattegrondNiveauControl.SelectedIndex;

            MuisActief = false;
            MuisLocatieX = null;
            MuisLocatieY = null;
            GroepAanmaken = false;
            GroepVerplaatsen = false;
            // Only cells on the current level are unlocked, matching the level on which rectangle
            // marking works.
            foreach (PlattegrondRechthoek Rechthoek in ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter =>
                        Parameter.Niveau.Equals(Niveau) && Parameter.AlleenLezen))
            {
                Rechthoek.AlleenLezen = false;
            }

            //Hover
            PlattegrondHoverAanpassen(ViewModel.Input.Plattegrond.Hover, new VoorzieningGroep());
            // The hover is replaced by a new empty group, so the next hover comparison starts with
            // nothing highlighted.
            ViewModel.Input.Plattegrond.Hover = new VoorzieningGroep();
        }
    }
    #endregion
}
