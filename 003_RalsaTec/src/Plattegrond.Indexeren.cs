/*
 * Supports a floor-plan window that works on the shared ViewModel.Input model. It derives an
 * overflow length from how the grid cells of two voorziening groups line up, tints the plan's
 * rectangles by storage fill at a chosen time step, and moves voorziening groups one place up or
 * down. The mouse wheel writes the time step to ResultaatInstellingen.Tijdstip, and the fill
 * drawing reads it back from there to pick a result step. The up and down handlers ask for
 * confirmation when results exist and gather the neighbor group's voorziening indices. They then
 * hand over to Indexeren, which moves voorzieningen, groups and tabs and rewrites the stored index
 * parameters and surface links that point into Voorzieningen.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Rectangle = System.Windows.Shapes.Rectangle;
using System.ComponentModel;
using System.Data;
using System.Drawing.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

namespace RalsaTec
{
    public partial class Plattegrond : MetroWindow, INotifyPropertyChanged
    {
        #region OMLOOPLENGTE
        /// <summary>
        /// Computes an overflow length for Oorsprong and stores it as text in its elm_ovl
        /// parameter. It looks at the edged cells of Oorsprong's group and counts each edged side
        /// whose straight scan along the same row or column and level meets a cell of the group of
        /// the voorziening named by ovl. The count is then multiplied by RasterLengte and by 1000.
        /// Nothing is written unless every guard below passes, so an earlier elm_ovl value then
        /// stays in place.
        /// </summary>
        private void OverloopLengteBerekenen(Voorziening Oorsprong)
        {
            // RasterLengte is nullable; a missing or non-positive grid length leaves elm_ovl
            // untouched, since the result is a multiple of it.
            if (ViewModel.Input.Plattegrond.RasterLengte != null && ViewModel.Input.Plattegrond.RasterLengte > 0)
            {
                // Only voorzieningen that carry an elm_ovl parameter get a result, because that
                // parameter is where the length is stored.
                if (Oorsprong.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_ovl")).FirstOrDefault() != null)
                {
                    // The length is computed only while the wos_aan switch is on.
                    if (Oorsprong.Parameters.Where(Parameter => Parameter.Naam.Equals("wos_aan")).FirstOrDefault().Bool.Value)
                    {
                        // An ovl value of -1 means no begin voorziening is linked; any other value
                        // is used directly as a position in ViewModel.Input.Voorzieningen.
                        if (Oorsprong.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value != -1)
                        {
                            // Zoek beginvoorziening
                            Voorziening BeginVoorziening = ViewModel.Input.Voorzieningen[Oorsprong.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value];

                            // Controleer of begin- en eindvoorziening niet gelijk zijn
                            if (!Oorsprong.Equals(BeginVoorziening))
                            {
                                // Counts sides, not distances: each edged side that reaches the
                                // begin group adds exactly one grid length. Example: one rectangle
                                // whose left and top edges both meet the begin group, plus one
                                // whose right-edge scan runs off the grid without a hit, give 2;
                                // with RasterLengte 0.5 the stored value is 2 * 0.5 * 1000 =
                                // "1000".
                                int AantalRasters = 0;

                                // Loop door rechthoeken naar binnen in plattegrond van groep voorziening met beginvoorziening
                                foreach (var Rechthoek in Oorsprong.Groep.Rechthoeken.Where(Parameter => !Parameter.Rand.Equals(new Thickness(0, 0, 0, 0))))
                                {
                                    // Bepaal aantal rasters via links
                                    if (Rechthoek.Rand.Left > 0)
                                    {
                                        // Initialiseer index
                                        int Index = -1;

                                        // Loop tot index is gevonden
                                        for (int Kolom = Rechthoek.Kolom; Kolom >= 0; Kolom--)
                                        {
                                            // Controle of voorziening is gevonden met actuele index
                                            if (BeginVoorziening.Groep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                            {
                                                // Voorziening is gevonden, dus onderbreek lus
                                                Index = Kolom;
                                                // The scan starts at the rectangle's own column and
                                                // runs left down to column 0 inclusive, so a
                                                // begin-group cell in that same cell already counts;
                                                // the first hit ends the search.
                                                break;
                                            }
                                        }

                                        // Controle of voorziening was gevonden
                                        if (!Index.Equals(-1))
                                        {
                                            // Only rectangles with a non-zero Rand are visited,
                                            // and only sides with a positive thickness are
                                            // scanned, so sides without an edge never add to the
                                            // count.
                                            AantalRasters++;
                                        }
                                    }

                                    // Bepaal aantal rasters via rechts
                                    if (Rechthoek.Rand.Right > 0)
                                    {
                                        // Initialiseer index
                                        int Index = -1;

                                        // Loop tot index is gevonden
                                        for (int Kolom = Rechthoek.Kolom; Kolom < ViewModel.Input.Plattegrond.AantalKolommen; Kolom++)
                                        {
                                            // Controle of voorziening is gevonden met actuele index
                                            if (BeginVoorziening.Groep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                            {
                                                // Voorziening is gevonden, dus onderbreek lus
                                                Index = Kolom;
                                                // The rightward scan stops before AantalKolommen,
                                                // the plan's column count, so it never looks past
                                                // the last column.
                                                break;
                                            }
                                        }

                                        // Controle of voorziening was gevonden
                                        if (!Index.Equals(-1))
                                        {
                                            AantalRasters++;
                                        }
                                    }

                                    // Bepaal aantal rasters via boven
                                    if (Rechthoek.Rand.Top > 0)
                                    {
                                        // Initialiseer index
                                        int Index = -1;

                                        // Loop tot index is gevonden
                                        for (int Rij = Rechthoek.Rij; Rij >= 0; Rij--)
                                        {
                                            // Controle of voorziening is gevonden met actuele index
                                            if (BeginVoorziening.Groep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                            {
                                                // Voorziening is gevonden, dus onderbreek lus
                                                Index = Rij;
                                                // The upward scan walks rows from the rectangle's
                                                // own row down to 0, with column and level held
                                                // fixed.
                                                break;
                                            }
                                        }

                                        // Controle of voorziening was gevonden
                                        if (!Index.Equals(-1))
                                        {
                                            AantalRasters++;
                                        }
                                    }

                                    // Bepaal aantal rasters via onder
                                    if (Rechthoek.Rand.Bottom > 0)
                                    {
                                        // Initialiseer index
                                        int Index = -1;

                                        // Loop tot index is gevonden
                                        for (int Rij = Rechthoek.Rij; Rij < ViewModel.Input.Plattegrond.AantalRijen; Rij++)
                                        {
                                            // Controle of voorziening is gevonden met actuele index
                                            if (BeginVoorziening.Groep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault() != null)
                                            {
                                                // Voorziening is gevonden, dus onderbreek lus
                                                Index = Rij;
                                                // The downward scan is bounded by AantalRijen in the
                                                // same way the rightward one is bounded by the
                                                // column count.
                                                break;
                                            }
                                        }

                                        // Controle of voorziening was gevonden
                                        if (!Index.Equals(-1))
                                        {
                                            // After all four sides, AantalRasters holds the side
                                            // hits summed over every edged rectangle. It is
                                            // converted with the invariant culture, so the stored
                                            // text uses a dot as decimal separator, matching the
                                            // invariant-culture parsing of parameter strings in
                                            // PlattegrondVullingTekenen.
                                            AantalRasters++;
                                        }
                                    }
                                }

                                // Bereken omlooplengte
                                Oorsprong.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_ovl")).FirstOrDefault().Double = Convert.ToString((AantalRasters * ViewModel.Input.Plattegrond.RasterLengte.Value) * 1000, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles a change of the time slider's value. The drawing reads
        /// ResultaatInstellingen.Tijdstip, not the event's new value.
        /// </summary>
        private void TijdstipAanpassen(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null checks on ViewModel and its plan come before Berging is read. The fill is
            // redrawn only in Berging mode while the window is active.
            if (ViewModel != null)
            {
                if (ViewModel.Input.Plattegrond != null)
                {
                    if (ViewModel.Input.Plattegrond.Berging && IsActive)
                    {
                        PlattegrondVullingTekenen();
                    }
                }
            }
        }

        /// <summary>
        /// Colors each group's rectangles on the main plan by how full its storage is at the
        /// selected time step. Each result of the chosen result set is paired with an active
        /// voorziening by position, and storage figures are read from the result at Tijdstip. One
        /// of these figures is chosen to give a fill degree, and the chart color for that figure is
        /// blended toward white by that degree.
        /// </summary>
        private void PlattegrondVullingTekenen()
        {
            int ResultaatNummer = ViewModel.Input.ResultaatInstellingen.ResultaatNummer;
            int Tijdstip = ViewModel.Input.ResultaatInstellingen.Tijdstip;

            // A result number of zero or less draws nothing and leaves the current colors as they
            // are.
            if (ResultaatNummer > 0)
            {
                // Bijbehorend resultatenbestand ophalen
                ObservableCollection<VoorzieningResultaat> VoorzieningResultaten = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;

                // Elk resultaat doorlopen
                foreach (VoorzieningResultaat VoorzieningResultaat in VoorzieningResultaten)
                {
                    // Gerelateerde voorziening ophalen
                    ObservableCollection<Voorziening> Voorzieningen = new ObservableCollection<Voorziening>(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief));
                    // Pairing is by position: the n-th result belongs to the n-th voorziening
                    // whose Actief flag is set, in Voorzieningen order, so both lists must keep
                    // the same order and length. The active list is rebuilt on every pass of the
                    // loop.
                    Voorziening MatchedVoorziening = Voorzieningen[VoorzieningResultaten.IndexOf(VoorzieningResultaat)];

                    // Gerelateerde voorzieningsgroep ophalen
                    VoorzieningGroep Groep = MatchedVoorziening.Groep;

                    // Enkel tonen indien het geen grondverbetering betreft
                    if (!MatchedVoorziening.Onderdeel.Grondverbetering)
                    {
                        // All five inputs start at 0. TryParse also writes 0 when the text does
                        // not parse, and a missing optional parameter leaves its default.
                        double PlattegrondOppervlakte = 0;
                        double RefAfvoerOppervlakte = 0;
                        double BermOpslagVerkeer = 0;
                        double BermInname = 0;
                        double VochtInBerm = 0;

                        // Berekende plattegrond oppervlakte ophalen
                        if (MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                        {
                            // afv_opp is preferred as the plan area; when it is absent, ref_opp is
                            // read instead.
                            Double.TryParse(MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out PlattegrondOppervlakte);
                        }
                        else
                        {
                            Double.TryParse(MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out PlattegrondOppervlakte);
                        }

                        // Referentie afvoeroppervlakte ophalen
                        if (MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                        {
                            Double.TryParse(MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out RefAfvoerOppervlakte);
                        }

                        // Vochtindringing berging ophalen
                        if (MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                        {
                            Double.TryParse(MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VochtInBerm);
                        }

                        // Berging wadi ophalen
                        if (MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                        {
                            Double.TryParse(MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BermOpslagVerkeer);

                            // Controle of randen aan elkaar zitten indien het een extra voorziening betreft
                            if (MatchedVoorziening.Onderdeel.KoppelingMogelijk && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(Rekentool.Soort.Grondgebruik))
                            {
                                Double MaximaleVullingsdiepte = 0;
                                Double.TryParse(MatchedVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaximaleVullingsdiepte);

                                // For voorzieningen that allow coupling under the Grondgebruik
                                // tool, the usable height is brg_wos minus the maximum fill depth
                                // mvd_niv, both used as stored. Every other case divides brg_wos
                                // by 1000, so brg_wos 300 gives 0.3.
                                BermInname = (BermOpslagVerkeer - MaximaleVullingsdiepte);
                            }
                            else
                            {
                                BermInname = (BermOpslagVerkeer / 1000);
                            }
                        }

                        // Te tonen resultaattijdstip bepalen
                        Resultaat VoorzieningResultaatTijdVerloop = VoorzieningResultaat.TijdVerloop[Tijdstip];

                        // Som van vochtbergingscapaciteit en systeemberging ophalen
                        double BrgSysVrz = 0;
                        // The time step was taken from TijdVerloop by direct indexing with
                        // Tijdstip, so the slider range has to lie inside the result's time steps.
                        // The system figure adds Vrz.vcht and Vrz.brg_sys for that step.
                        BrgSysVrz = VoorzieningResultaatTijdVerloop.Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningResultaatTijdVerloop.Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value;

                        // Wadiberging ophalen
                        double BrgWosVrz = 0;
                        BrgWosVrz = VoorzieningResultaatTijdVerloop.Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double.Value;

                        // Berging totaal ophalen
                        double BrgLstVrz = 0;
                        BrgLstVrz = VoorzieningResultaatTijdVerloop.Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value;

                        // Vullingsgraad en kleur bepalen
                        SolidColorBrush VullingColorBase = null;
                        double VullingsgraadBerekening = 0;

                        // The figures are tried in a fixed order: brg_lst when it is positive,
                        // else brg_wos when it is positive, else the system storage. The first
                        // match sets both the base color and the degree.
                        if (BrgLstVrz > 0d)
                        {
                            VullingColorBase = ViewModel.Static.OverzichtGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Kleur;
                            // The degree is storage divided by area and by BermInname, capped at
                            // 1. Example: brg_lst 30, area 100 and BermInname 0.6 give 0.5.
                            VullingsgraadBerekening = BrgLstVrz / PlattegrondOppervlakte / BermInname;

                            if (VullingsgraadBerekening > 1)
                            {
                                VullingsgraadBerekening = 1;
                            }

                            // Maps the degree onto 0.25..1, so any positive storage shows at least
                            // a quarter of the color; the 0.5 above becomes 0.625.
                            VullingsgraadBerekening = (VullingsgraadBerekening * 0.75) + 0.25;
                        }
                        else if (BrgWosVrz > 0d)
                        {
                            VullingColorBase = ViewModel.Static.OverzichtGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Kleur;
                            VullingsgraadBerekening = BrgWosVrz / PlattegrondOppervlakte / BermInname;
                            // Uses the same mapping onto 0.25 and up as the brg_lst case, applied
                            // to the uncapped ratio.
                            VullingsgraadBerekening = (VullingsgraadBerekening * 0.75) + 0.25;
                        }
                        else
                        {
                            VullingColorBase = ViewModel.Static.OverzichtGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Kleur;
                            // The system storage uses its own scale: storage over area, times
                            // 1000, divided by the sum of brg_bak and vocht_brg, with no 0.25
                            // floor. Example: BrgSys 2, area 100, brg_bak 30 and vocht_brg 10 give
                            // 2 / 100 * 1000 / 40 = 0.5.
                            VullingsgraadBerekening = BrgSysVrz / PlattegrondOppervlakte * 1000 / (RefAfvoerOppervlakte + VochtInBerm);
                        }

                        // Each channel is blended linearly between white and the base color:
                        // degree 0 gives 255 and degree 1 gives the base value. Example: base R 0
                        // at degree 0.625 gives 255 * 0.375 = 95.625, which the byte cast below
                        // truncates to 95.
                        double R = ((255 - VullingColorBase.Color.R) * (1 - VullingsgraadBerekening)) + VullingColorBase.Color.R;
                        double G = ((255 - VullingColorBase.Color.G) * (1 - VullingsgraadBerekening)) + VullingColorBase.Color.G;
                        double B = ((255 - VullingColorBase.Color.B) * (1 - VullingsgraadBerekening)) + VullingColorBase.Color.B;

                        // Alpha is taken unchanged from the chart color, and only RGB is blended.
                        // The result is then applied to the main-plan rectangle at each group
                        // cell's row and column, on the level of the group's first rectangle.
                        System.Windows.Media.Color VullingColor = System.Windows.Media.Color.FromArgb(VullingColorBase.Color.A, (byte)R, (byte)G, (byte)B);

                        // Alle bijbehorende rechthoeken ophalen met groepsnaam en aantal kolommen en rijen
                        foreach (PlattegrondRechthoek GroepRechthoek in Groep.Rechthoeken)
                        {
                            // Rechthoek binnen hoofdplattegrond vinden
                            PlattegrondRechthoek PlattegrondRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(Groep.Rechthoeken[0].Niveau) && Parameter.Rij.Equals(GroepRechthoek.Rij) && Parameter.Kolom.Equals(GroepRechthoek.Kolom)).FirstOrDefault();

                            // Kleur in plattegrond aanpassen
                            PlattegrondRechthoek.Kleur = new SolidColorBrush(VullingColor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the mouse wheel over the time control. Each event moves Tijdstip by 5 steps,
        /// clamped to the slider's Minimum and Maximum, and a Delta of 0 counts as a step down.
        /// Example: Tijdstip 98 with Maximum 100, scrolled up, gives 100, not 103.
        /// </summary>
        private void TijdstipScroll(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            int Tijdstip = ViewModel.Input.ResultaatInstellingen.Tijdstip;

            // Verhoog
            if (e.Delta > 0)
            {
                Tijdstip = Tijdstip + 5;
                if (Tijdstip > TijdstipSlider.Maximum)
                {
                    Tijdstip = (int)TijdstipSlider.Maximum;
                }
            }
            else // Verlaag
            {
                Tijdstip = Tijdstip - 5;
                if (Tijdstip < TijdstipSlider.Minimum)
                {
                    Tijdstip = (int)TijdstipSlider.Minimum;
                }
            }
            ViewModel.Input.ResultaatInstellingen.Tijdstip = Tijdstip;
        }

        /// <summary>
        /// Chooses between the two colorings: the storage fill when Berging is on and the window is
        /// active, otherwise the plain coloring of all groups via PlattegrondGroepVullen.
        /// </summary>
        private void PlattegrondVullingAangepast(object sender, EventArgs e)
        {
            if (ViewModel.Input.Plattegrond.Berging && IsActive)
            {
                PlattegrondVullingTekenen();
            }
            else
            {
                PlattegrondGroepVullen(ViewModel.Input.VoorzieningGroepen);
            }
        }

        /// <summary>
        /// Swaps the selected group with its neighbor at SecundaireVoorzieningGroepIndex (Factor -1
        /// for the group above, +1 for the one below). It keeps everything that refers to positions
        /// consistent: both groups' voorzieningen, the group list, the tabs, the tab selection,
        /// stored index parameters and surface links. SecundaireVoorzieningen must hold the
        /// neighbor's indices from before any move. The arithmetic assumes each group's
        /// voorzieningen form one contiguous run, with the two runs side by side.
        /// </summary>
        private void Indexeren(int SecundaireVoorzieningGroepIndex, List<int> SecundaireVoorzieningen, int Factor)
        {
            VoorzieningGroep PrimaireVoorzieningGroep = VoorzieningGroepenTabel.SelectedItem as VoorzieningGroep;

            // Without a selected group nothing changes. IndexOmlaag can still call this with no
            // selection, because IndexOf then gives -1 and the neighbor index becomes 0.
            if (PrimaireVoorzieningGroep != null)
            {
                int PrimaireVoorzieningGroepIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(PrimaireVoorzieningGroep);
                ObservableCollection<Voorziening> PrimaireVoorzieningen = new ObservableCollection<Voorziening>(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(PrimaireVoorzieningGroep)));
                List<int> PrimaireVoorzieningIndices = new List<int>();

                // Voorzieningen are moved one by one, in their order. PrimaireVoorzieningIndices
                // collects each one's index from before the move, which the remapping below
                // compares against.
                foreach (Voorziening PrimaireVoorziening in PrimaireVoorzieningen)
                {
                    int PrimaireVoorzieningIndex = ViewModel.Input.Voorzieningen.IndexOf(PrimaireVoorziening);

                    if (Factor > 0)
                    {
                        // Moving down, the current first primary always sits at the start of the
                        // run, so its current index plus its place in PrimaireVoorzieningen
                        // rebuilds its original index. Each is moved to the far end of the
                        // combined run, which keeps their order. Example: [p1, p2, s] with P=2 and
                        // S=1: p1 moves from 0 to 2, giving [p2, s, p1], and is recorded as 0; p2
                        // moves from 0 to 2, giving [s, p1, p2], and is recorded as 0+1=1.
                        PrimaireVoorzieningIndices.Add(PrimaireVoorzieningIndex + PrimaireVoorzieningen.IndexOf(PrimaireVoorziening));
                        ViewModel.Input.Voorzieningen.Move(PrimaireVoorzieningIndex, PrimaireVoorzieningIndex + (PrimaireVoorzieningen.Count - 1) + (SecundaireVoorzieningen.Count * Factor));
                    }
                    else
                    {
                        // Moving up, each primary moves S places forward and lands just after the
                        // one moved before it, so its current index is still its original one.
                        // Example: [s, p1, p2] with S=1: p1 moves from 1 to 0, then p2 moves from
                        // 2 to 1, giving [p1, p2, s].
                        PrimaireVoorzieningIndices.Add(PrimaireVoorzieningIndex);
                        ViewModel.Input.Voorzieningen.Move(PrimaireVoorzieningIndex, PrimaireVoorzieningIndex + SecundaireVoorzieningen.Count * Factor);
                    }
                }

                // The group list and the tabs are moved in the same way, so tab position i keeps
                // matching group i.
                ViewModel.Input.VoorzieningGroepen.Move(PrimaireVoorzieningGroepIndex, SecundaireVoorzieningGroepIndex);
                TabItem PrimaireVoorzieningGroepItem = GegevensControlPlattegrond.Items[PrimaireVoorzieningGroepIndex] as TabItem;
                // Selected is read before the tab is removed, since removing the selected tab can
                // change SelectedIndex.
                int Selected = GegevensControlPlattegrond.SelectedIndex;
                GegevensControlPlattegrond.Items.RemoveAt(PrimaireVoorzieningGroepIndex);
                GegevensControlPlattegrond.Items.Insert(SecundaireVoorzieningGroepIndex, PrimaireVoorzieningGroepItem);

                // A selected moved tab follows its group, and a selected neighbor tab shifts one
                // place the other way. Because the move is by one position, the ranges in the two
                // checks below hold only the neighbor's index.
                if (Selected.Equals(PrimaireVoorzieningGroepIndex))
                {
                    GegevensControlPlattegrond.SelectedIndex = SecundaireVoorzieningGroepIndex;
                }
                else if (PrimaireVoorzieningGroepIndex > SecundaireVoorzieningGroepIndex &&
                    GegevensControlPlattegrond.SelectedIndex < PrimaireVoorzieningGroepIndex &&
                    !(GegevensControlPlattegrond.SelectedIndex < SecundaireVoorzieningGroepIndex))
                {
                    GegevensControlPlattegrond.SelectedIndex += 1;
                }
                else if (PrimaireVoorzieningGroepIndex < SecundaireVoorzieningGroepIndex
                    && GegevensControlPlattegrond.SelectedIndex > PrimaireVoorzieningGroepIndex
                    && !(GegevensControlPlattegrond.SelectedIndex > SecundaireVoorzieningGroepIndex))
                {
                    GegevensControlPlattegrond.SelectedIndex -= 1;
                }

                // Indices in overige onderdelen ook wijzigen.
                List<string> IndexParameters = new List<string>()
                    {
                            "led",
                            "led2",
                            "ovl",
                            "wos",
                            "drl",
                            "drl2",
                    };


                // Pas idices van bestemmingen aan
                foreach (string Bestemming in IndexParameters)
                {
                    // These parameters hold positions in Voorzieningen, as ovl does in
                    // OverloopLengteBerekenen. An old primary index shifts by S*Factor and an old
                    // neighbor index by -P*Factor. Example moving up with S=1 and P=2: indices 1
                    // and 2 become 0 and 1, and index 0 becomes 2. A value of -1 matches neither
                    // list and stays -1.
                    foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Where(SubParameter => SubParameter.Naam.Equals(Bestemming)).FirstOrDefault() != null))
                    {
                        int IndexVoorbij = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault().Int.Value;

                        // Each value is compared against the indices from before the move, so the
                        // order in which voorzieningen are visited here does not affect the
                        // result.
                        if (PrimaireVoorzieningIndices.Contains(IndexVoorbij))
                        {
                            IndexVoorbij = IndexVoorbij + (SecundaireVoorzieningen.Count * Factor);
                            Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault().Int = IndexVoorbij;
                        }
                        else if (SecundaireVoorzieningen.Contains(IndexVoorbij))
                        {
                            IndexVoorbij = IndexVoorbij - (PrimaireVoorzieningIndices.Count * Factor);
                            Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault().Int = IndexVoorbij;
                        }
                    }
                }

                // Pas indices van oppervlakken aan
                foreach (var SomOppervlak in ViewModel.Input.Oppervlakken)
                {
                    // Surface entries store a voorziening index in Voorziening and are remapped
                    // with the same rule as the parameters above.
                    if (PrimaireVoorzieningIndices.Contains(SomOppervlak.Voorziening))
                    {
                        SomOppervlak.Voorziening = SomOppervlak.Voorziening + (SecundaireVoorzieningen.Count * Factor);
                    }
                    else if (SecundaireVoorzieningen.Contains(SomOppervlak.Voorziening))
                    {
                        SomOppervlak.Voorziening = SomOppervlak.Voorziening - (PrimaireVoorzieningIndices.Count * Factor);
                    }
                }

                // Redraw Grid, vooral voor ConstructieVelden!
                MainWindow.Window.SimulatieWijziging(this, new EventArgs());
                // Both main-window calls run only after all indices are updated, so they see the
                // new order.
                MainWindow.Window.SimulatieOpslaan(this, new RoutedEventArgs());

                // Order alle groepen binnen alle gebieden.
                foreach (Gebied Gebied in ViewModel.Input.Gebieden)
                {
                    // Each area's group list is replaced by a new collection sorted on the groups'
                    // new positions in VoorzieningGroepen. A group not found there gets -1 and
                    // sorts first.
                    Gebied.Groepen = new ObservableCollection<VoorzieningGroep>(Gebied.Groepen.OrderBy(ViewModel.Input.VoorzieningGroepen.IndexOf));
                }

                // Relaties opnieuw genereren
                RelatieTabelAanmaken();
            }
        }

        /// <summary>
        /// Moves the selected group one place up. Nothing happens when IndexerenOverride is set,
        /// when the user declines, or when the group is already first, because the neighbor index
        /// would then be -1. With no selection IndexOf gives -1, the neighbor index becomes -2, and
        /// nothing happens either.
        /// </summary>
        private async void IndexOmhoog(object sender, RoutedEventArgs e)
        {
            if (!IndexerenOverride)
            {
                bool Doorgaan = false;
                // When the active simulation has results, the user must confirm first; otherwise
                // the move goes ahead directly.
                if (ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten)
                {
                    // The flag is set inside the ContinueWith callback. Awaiting that
                    // continuation, not just the dialog, makes sure Doorgaan is final before it is
                    // tested.
                    await ShowMessage("INDEXERING WIJZIGEN", "U staat op het punt resultaten te verwijderen." + Environment.NewLine + Environment.NewLine + "Wilt u doorgaan?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith(Parameter =>
                    {
                        if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                        {
                            Doorgaan = true;
                        }
                    });
                }
                else
                {
                    Doorgaan = true;
                }

                if (Doorgaan)
                {
                    // Factor
                    int Factor = -1;

                    // Primaire voorzieningengroep
                    VoorzieningGroep PrimaireVoorzieningGroep = VoorzieningGroepenTabel.SelectedItem as VoorzieningGroep;
                    int PrimaireVoorzieningGroepIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(PrimaireVoorzieningGroep);

                    // Secundaire voorzieningengroep
                    int SecundaireVoorzieningGroepIndex = PrimaireVoorzieningGroepIndex + Factor;
                    // Neighbor indices are gathered before Indexeren moves anything, because its
                    // remapping compares against these old positions.
                    List<int> SecundaireVoorzieningen = new List<int>();

                    if (SecundaireVoorzieningGroepIndex >= 0)
                    {
                        VoorzieningGroep SecundaireVoorzieningGroep = ViewModel.Input.VoorzieningGroepen[SecundaireVoorzieningGroepIndex];

                        // Voorzieningenlijst ombouwen
                        foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(SubParameter => SubParameter.Groep.Equals(SecundaireVoorzieningGroep)))
                        {
                            // Index ophalen
                            SecundaireVoorzieningen.Add(ViewModel.Input.Voorzieningen.IndexOf(Voorziening));
                        }

                        // Indexeren
                        Indexeren(SecundaireVoorzieningGroepIndex, SecundaireVoorzieningen, Factor);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selected group one place down, with the same confirmation as IndexOmhoog. The
        /// last group has no lower neighbor, since index Count is out of range, so it stays where
        /// it is.
        /// </summary>
        private async void IndexOmlaag(object sender, RoutedEventArgs e)
        {
            bool Doorgaan = false;
            if (ViewModel.Static.Instellingen.ActieveSimulatie.Resultaten)
            {
                await ShowMessage("INDEXERING WIJZIGEN", "U staat op het punt resultaten te verwijderen." + Environment.NewLine + Environment.NewLine + "Wilt u doorgaan?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith(Parameter =>
                {
                    if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                    {
                        Doorgaan = true;
                    }
                });
            }
            else
            {
                Doorgaan = true;
            }

            if (Doorgaan)
            {
                // Factor
                int Factor = 1;

                // Primaire voorzieningengroep
                VoorzieningGroep PrimaireVoorzieningGroep = VoorzieningGroepenTabel.SelectedItem as VoorzieningGroep;
                int PrimaireVoorzieningGroepIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(PrimaireVoorzieningGroep);

                // Secundaire voorzieningengroep
                int SecundaireVoorzieningGroepIndex = PrimaireVoorzieningGroepIndex + Factor;
                List<int> SecundaireVoorzieningen = new List<int>();

                // With no selection the neighbor index is 0, so group 0's indices are collected,
                // but Indexeren then returns without changes because SelectedItem is null.
                if (SecundaireVoorzieningGroepIndex < ViewModel.Input.VoorzieningGroepen.Count)
                {
                    VoorzieningGroep SecundaireVoorzieningGroep = ViewModel.Input.VoorzieningGroepen[SecundaireVoorzieningGroepIndex];

                    // Voorzieningenlijst ombouwen
                    foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(SubParameter => SubParameter.Groep.Equals(SecundaireVoorzieningGroep)))
                    {
                        // Index ophalen
                        SecundaireVoorzieningen.Add(ViewModel.Input.Voorzieningen.IndexOf(Voorziening));
                    }

                    // Indexeren
                    Indexeren(SecundaireVoorzieningGroepIndex, SecundaireVoorzieningen, Factor);
                }
            }
        }
    }
}
