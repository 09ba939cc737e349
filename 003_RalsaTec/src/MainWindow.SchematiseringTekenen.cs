/*
 * Redraws the schematic cross-section canvas from the active calculation tool. It clears the
 * canvas, turns each schematic part into a filled polygon or a polyline, and then draws the red
 * indicator lines and arrows of the system parts. Part coordinates are fractions multiplied by the
 * canvas's current width and height. When the tool's override flag is set, parts linked to a
 * system part are rebuilt from level parameters of matching input items, with each level mapped to
 * a y between the part's first two points. Level extremes and the completeness flag live outside
 * the part loop, so the order of the parts affects later parts and the final prompt label.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Serialization;
using MahApps.Metro.Controls;
using Path = System.IO.Path;

namespace RalsaTec {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged {
        #region Schematisering
        /// <summary>
        /// Every call rebuilds the whole drawing from the current view model, so it can be wired to
        /// any event that should trigger a redraw. It reads ActualWidth and ActualHeight, so it
        /// must run after layout has sized the canvas. While either is zero, every scaled point
        /// collapses onto the left or top edge.
        /// </summary>
        private void SchematiseringTekenen(Object sender, EventArgs e)
        {
            Canvas SchematiseringCanvas = this.SchematiseringCanvas;

            // Dropping all previous children first keeps repeated redraws from stacking copies of
            // the same shapes. It also removes the bindings that were attached to the old shapes.
            SchematiseringCanvas.Children.Clear();

            // Layout rounding snaps positions to whole device pixels. Together with the aliased
            // edge mode set on each shape below, this keeps the thin dashed and 3-pixel lines
            // crisp instead of blurred across two pixels.
            SchematiseringCanvas.UseLayoutRounding = true;

            // With no active tool, neither drawing phase runs and the canvas stays empty after the
            // clear above.
            Rekentool ActieveRekentool = ViewModel.Static.Instellingen.ActieveRekentool;

            // These sizes turn every stored fraction into pixels. For example, a stored point
            // (0.25, 0.5) on an 800 by 400 canvas becomes (200, 200).
            Double Breedte = SchematiseringCanvas.ActualWidth;
            Double Hoogte = SchematiseringCanvas.ActualHeight;

            if (ActieveRekentool != null) {
                if (ActieveRekentool.Schematisering != null) {
                    // These accumulators are declared outside the part loop and are not reset per
                    // part. A part without a linked system part, such as the special ground
                    // outline below, reads whatever levels earlier parts left here. Reordering the
                    // tool's schematic list therefore changes what later parts draw.
                    // MaxInvoerNiveau likewise carries over when an override part has no
                    // lower-layer item to set it.
                    Double MaxMvdNiveau = 0;
                    Double MaxInvoerNiveau = 0;

                    // This is the divisor of every level-to-y mapping: the vertical distance in
                    // level units that spans the part's first two points. It is assigned again
                    // once the levels of an override part have been gathered, and the mapping
                    // calls that follow use that latest value.
                    Double MvdNiveauBinnenBuitenTalud = 0;

                    Double MaxMvdNiveauBinnenBuitenTalud = 0;
                    Double MinMvdNiveau = 0;

                    // The flag starts true and is only ever set to false during this call: any
                    // required level parameter that is blank clears it. It gates the extra pump
                    // and marker shapes and, after the loop, the prompt label. Because it is
                    // cumulative, a blank value in an early part also suppresses the extras of
                    // every later part.
                    Boolean Invulling = true;

                    foreach (SchematiseringOnderdeel SchematiseringOnderdeel in ActieveRekentool.Schematisering)
                    {
                        // A part is skipped only when an input item with exactly the same
                        // description exists and is marked inactive. A part with no matching item
                        // is drawn. The string Equals used here is ordinal and case-sensitive, so
                        // descriptions must match character for character.
                        Boolean SchematiseringActief = true;

                        if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SchematiseringOnderdeel.Omschrijving)).FirstOrDefault() != null)
                        {
                            if (!ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SchematiseringOnderdeel.Omschrijving)).FirstOrDefault().Actief)
                            {
                                SchematiseringActief = false;
                            }
                        }

                        if (SchematiseringActief)
                        {
                            // A fresh point list per part. The outline shape built from it later
                            // also receives the same collection, and so does the red
                            // height-relation overlay, so both trace exactly the same outline.
                            PointCollection Punten = new PointCollection();

                            // The first system part whose description matches links this schematic
                            // part to level parameters. When none matches, the stored points are
                            // used as they are, or the special ground outline is built in the
                            // branch further down.
                            SysteemOnderdeel SysteemOnderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(SchematiseringOnderdeel.Omschrijving)).FirstOrDefault();

                            if (SysteemOnderdeel != null)
                            {
                                // Without the override flag the stored fractions are scaled
                                // directly. Linked parts then draw the fixed shape from the tool
                                // definition, and no level parameters are read.
                                if (!ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringOverride)
                                {
                                    foreach (Point Punt in SchematiseringOnderdeel.Punten)
                                    {
                                        Punten.Add(new Point(Punt.X * Breedte, Punt.Y * Hoogte));
                                    }
                                }
                                else
                                {
                                    // These per-part values restart at zero for every part. Any
                                    // parameter that is absent leaves its value at 0, and the
                                    // outline below still uses that 0 as a level. ElementPositie
                                    // staying 0 selects the per-well paths further down, the same
                                    // as an explicit elm_pos of 0.
                                    Double MvdNiveau = 0;
                                    Double BobNiveau = 0;
                                    Double InvoerNiveau = 0;
                                    Double MaxBobNiveau = 0;
                                    Double MaxInvoerNiveauBinnenBuitenTalud = 0;
                                    Double MinBobNiveau = 0;
                                    Double MinInvoerNiveau = 0;
                                    Double BoorBreedte = 0;

                                    Int32 ElementPositie = 0;
                                    Int32 ElementVorm = 0;

                                    // The input item carrying this part's parameters is found by
                                    // the same description. When it is absent, no override points
                                    // are added. The outline shape is then created with an empty
                                    // point list and shows nothing.
                                    Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault();

                                    if (Voorziening != null) {
                                        // For a Grondverbetering item, ground levels and element
                                        // settings come from a second item, Grond. Grond is the
                                        // item whose description equals this item's TopLaag. The
                                        // input levels still come from this item itself.
                                        if (Voorziening.Onderdeel.Grondverbetering) {
                                            Voorziening Grond = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.Onderdeel.TopLaag)).FirstOrDefault();

                                            if (Grond != null) {
                                                // elm_pos chooses between per-well values (0) and
                                                // single values (any other number). When elm_pos is
                                                // missing, ElementPositie keeps 0 for the per-well
                                                // path taken after this block, but no ground levels
                                                // are read at all.
                                                if (Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault() != null) {
                                                    ElementPositie = Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault().Int.Value;

                                                    if (ElementPositie.Equals(0))
                                                    {
                                                        // Parameter names are built from the one-based well
                                                        // number, so Putten 3 reads pt1_mvd, pt2_mvd and
                                                        // pt3_mvd. If Putten is 0 the loop does not run, and
                                                        // the ground extremes keep their earlier values.
                                                        for (Int32 i = 0; i < Grond.Onderdeel.Putten; i += 1)
                                                        {
                                                            // A blank value only clears the completeness flag.
                                                            // Parsing still runs on the next line and yields 0,
                                                            // so the outline is drawn with that 0 level.
                                                            if (String.IsNullOrWhiteSpace(Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_mvd")).FirstOrDefault().Double))
                                                            {
                                                                Invulling = false;
                                                            }

                                                            // With NumberStyles.Any and the invariant culture, a
                                                            // period is the decimal separator. When TryParse
                                                            // fails it writes 0 into MvdNiveau, so text such as
                                                            // a comma decimal that is not blank still becomes
                                                            // level 0 without clearing the completeness flag.
                                                            Double.TryParse(Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_mvd")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MvdNiveau);

                                                            // The i == 0 test seeds the maximum with the first
                                                            // well. Without it, ground levels that are all
                                                            // negative would leave the maximum at its starting
                                                            // 0. For example, wells at -1.2 and -0.8 correctly
                                                            // give a maximum of -0.8.
                                                            if (MvdNiveau > MaxMvdNiveau || i.Equals(0))
                                                            {
                                                                MaxMvdNiveau = MvdNiveau;
                                                            }

                                                            // The first well sets the left edge of the section
                                                            // and the last well sets the right edge. With a
                                                            // single well that well sets both edges.
                                                            if (i.Equals(0))
                                                            {
                                                                MaxMvdNiveauBinnenBuitenTalud = MvdNiveau;
                                                            }
                                                            if (i.Equals(Grond.Onderdeel.Putten - 1))
                                                            {
                                                                MinMvdNiveau = MvdNiveau;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With a single position, one ground value stands
                                                        // for both sides. Highest, left-side and right-side
                                                        // ground all become mvd_niv, so the ground edge of
                                                        // the outline is level.
                                                        if (String.IsNullOrWhiteSpace(Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double))
                                                        {
                                                            Invulling = false;
                                                        }

                                                        Double.TryParse(Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MvdNiveau);

                                                        MaxMvdNiveau = MvdNiveau;
                                                        MaxMvdNiveauBinnenBuitenTalud = MvdNiveau;
                                                        MinMvdNiveau = MvdNiveau;
                                                    }

                                                    // BoorBreedte comes from a different parameter
                                                    // depending on the form and position. elm_vrm 0
                                                    // reads elm_hoo. A nonzero elm_vrm reads elm_dia
                                                    // when elm_pos is 0 and elm_len otherwise. It stays
                                                    // 0 when elm_vrm or the chosen parameter is missing.
                                                    if (Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault() != null)
                                                    {
                                                        ElementVorm = Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value;

                                                        if (ElementVorm.Equals(0))
                                                        {
                                                            if (Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                            {
                                                                Double.TryParse(Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BoorBreedte);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (ElementPositie.Equals(0))
                                                            {
                                                                if (Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault() != null)
                                                                {
                                                                    Double.TryParse(Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BoorBreedte);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                                                {
                                                                    Double.TryParse(Grond.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BoorBreedte);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                // The input levels are read from this item's own
                                                // wells (pt1_niv, pt2_niv and so on), not from
                                                // Grond. The loop count is this item's Putten, which
                                                // can differ from Grond's well count.
                                                if (ElementPositie.Equals(0))
                                                {
                                                    for (Int32 i = 0; i < Voorziening.Onderdeel.Putten; i += 1)
                                                    {
                                                        if (String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double))
                                                        {
                                                            Invulling = false;
                                                        }

                                                        Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InvoerNiveau);

                                                        // The comparison is less-than, so MaxInvoerNiveau
                                                        // ends up as the lowest input level despite its
                                                        // name. That lowest level becomes the bottom of the
                                                        // vertical range. For example, input levels 7.4 and
                                                        // 7.1 leave 7.1.
                                                        if (InvoerNiveau < MaxInvoerNiveau || i.Equals(0))
                                                        {
                                                            MaxInvoerNiveau = InvoerNiveau;
                                                        }

                                                        // The first well gives the left-side input level and
                                                        // the last well gives the right-side one. With a
                                                        // single well both sides take the same value.
                                                        if (i.Equals(0))
                                                        {
                                                            MaxInvoerNiveauBinnenBuitenTalud = InvoerNiveau;
                                                        }
                                                        if (i.Equals(Voorziening.Onderdeel.Putten - 1))
                                                        {
                                                            MinInvoerNiveau = InvoerNiveau;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // With a single position, bod_niv fills the lowest
                                                    // input level and both side input levels. The input
                                                    // edge of the outline is then level.
                                                    if (String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double))
                                                    {
                                                        Invulling = false;
                                                    }

                                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InvoerNiveau);

                                                    MaxInvoerNiveau = InvoerNiveau;
                                                    MaxInvoerNiveauBinnenBuitenTalud = InvoerNiveau;
                                                    MinInvoerNiveau = InvoerNiveau;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For an ordinary item, nothing below runs unless
                                            // elm_pos exists. Without it, all per-part levels stay
                                            // 0, the shared ones keep their earlier values, and no
                                            // overflow lines are drawn.
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault() != null)
                                            {
                                                ElementPositie = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault().Int.Value;

                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault() != null)
                                                {
                                                    ElementVorm = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value;

                                                    // BoorBreedte follows the same choice as for a
                                                    // Grondverbetering item, but here it reads from this
                                                    // item itself. elm_hoo is read for form 0, elm_dia
                                                    // for per-well position and elm_len otherwise.
                                                    if (ElementVorm.Equals(0))
                                                    {
                                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                        {
                                                            Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BoorBreedte);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (ElementPositie.Equals(0))
                                                        {
                                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault() != null)
                                                            {
                                                                Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BoorBreedte);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                                            {
                                                                Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BoorBreedte);
                                                            }
                                                        }
                                                    }
                                                }

                                                if (ElementPositie.Equals(0))
                                                {
                                                    // Each well needs three values: ground (_mvd), bob
                                                    // (_bob) and input (_niv). A blank in any of them
                                                    // clears the completeness flag. All three are still
                                                    // parsed, and a blank becomes 0.
                                                    for (Int32 i = 0; i < Voorziening.Onderdeel.Putten; i += 1)
                                                    {
                                                        if (String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_mvd")).FirstOrDefault().Double) || String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_bob")).FirstOrDefault().Double) || String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double))
                                                        {
                                                            Invulling = false;
                                                        }

                                                        Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_mvd")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MvdNiveau);
                                                        Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_bob")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BobNiveau);
                                                        Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InvoerNiveau);

                                                        // The same first-well seeding as in the
                                                        // Grondverbetering path keeps the maximum correct
                                                        // when all ground levels are negative.
                                                        if (MvdNiveau > MaxMvdNiveau || i.Equals(0))
                                                        {
                                                            MaxMvdNiveau = MvdNiveau;
                                                        }

                                                        // The first well sets all three left-side levels
                                                        // (ground, bob and input) and the last well sets the
                                                        // right-side ones. The bottom band of the outline
                                                        // can therefore slope from the first well to the
                                                        // last.
                                                        if (i.Equals(0))
                                                        {
                                                            MaxMvdNiveauBinnenBuitenTalud = MvdNiveau;
                                                            MaxBobNiveau = BobNiveau;
                                                            MaxInvoerNiveauBinnenBuitenTalud = InvoerNiveau;
                                                        }
                                                        if (i.Equals(Voorziening.Onderdeel.Putten - 1))
                                                        {
                                                            MinMvdNiveau = MvdNiveau;
                                                            MinBobNiveau = BobNiveau;
                                                            MinInvoerNiveau = InvoerNiveau;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // In the single-position path only the highest
                                                    // ground level is set. The left and right ground
                                                    // values are read only by the per-well drawing
                                                    // paths, so they are not needed here. MvdNiveau also
                                                    // keeps this value for placing position-0 markers
                                                    // later.
                                                    if (String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double))
                                                    {
                                                        Invulling = false;
                                                    }

                                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MvdNiveau);
                                                    MaxMvdNiveau = MvdNiveau;

                                                    // Form 0 takes the bob level from bod_niv on both
                                                    // sides. Any other form derives it from the ground
                                                    // level minus BoorBreedte divided by 1000. For
                                                    // example, ground 2.0 with BoorBreedte 600 gives a
                                                    // bob level of 1.4. This runs before BoorBreedte
                                                    // itself is divided by 1000 further down, so the
                                                    // value is not divided twice.
                                                    if (ElementVorm.Equals(0))
                                                    {
                                                        if (String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double))
                                                        {
                                                            Invulling = false;
                                                        }

                                                        Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaxBobNiveau);

                                                        MinBobNiveau = MaxBobNiveau;
                                                    }
                                                    else
                                                    {
                                                        MaxBobNiveau = MvdNiveau - (BoorBreedte / 1000);
                                                        MinBobNiveau = MvdNiveau - (BoorBreedte / 1000);
                                                    }
                                                }

                                                // This is the reverse of the TopLaag link: the first
                                                // item whose TopLaag names this item. Its input
                                                // levels set the bottom of the vertical range.
                                                // Without such an item, MaxInvoerNiveau keeps
                                                // whatever an earlier part left in it.
                                                Voorziening Grondvoorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(Voorziening.Omschrijving)).FirstOrDefault();

                                                if (Grondvoorziening != null) {
                                                    if (ElementPositie.Equals(0))
                                                    {
                                                        for (Int32 i = 0; i < Grondvoorziening.Onderdeel.Putten; i += 1)
                                                        {
                                                            if (String.IsNullOrWhiteSpace(Grondvoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double))
                                                            {
                                                                Invulling = false;
                                                            }

                                                            Double.TryParse(Grondvoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InvoerNiveau);

                                                            // The i == 0 test makes the first well overwrite any
                                                            // carried-over value. After that the loop keeps the
                                                            // lowest input level of the lower-layer item.
                                                            if (InvoerNiveau < MaxInvoerNiveau || i.Equals(0))
                                                            {
                                                                MaxInvoerNiveau = InvoerNiveau;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With a single position, the lower-layer item's
                                                        // bod_niv alone sets the bottom of the range.
                                                        if (String.IsNullOrWhiteSpace(Grondvoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double))
                                                        {
                                                            Invulling = false;
                                                        }

                                                        Double.TryParse(Grondvoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out InvoerNiveau);

                                                        MaxInvoerNiveau = InvoerNiveau;
                                                    }
                                                }

                                                // The overflow level is optional. When ovl_niv is
                                                // blank, no red dashed lines are drawn for this
                                                // part.
                                                if (!String.IsNullOrWhiteSpace(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl_niv")).FirstOrDefault().Double))
                                                {
                                                    Double OverstortMaximumWaterpeil;

                                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OverstortMaximumWaterpeil);

                                                    // StrokeDashArray values are multiples of the stroke
                                                    // thickness, so with thickness 2 the dashes are 8
                                                    // pixels drawn and 4 pixels skipped. Z-index 97
                                                    // keeps these lines under the fills at 98 and the
                                                    // markers at 99.
                                                    Polyline MaximaleWaterLinksPolyline = new Polyline
                                                    {
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        Stroke = Brushes.Red,
                                                        StrokeThickness = 2,
                                                        StrokeDashArray = { 4, 2 }
                                                    };

                                                    Polyline MaximaleWaterLinksPolylineInside = MaximaleWaterLinksPolyline;

                                                    PointCollection MaximaleWaterLinksPolylinePoints = new PointCollection();

                                                    // The level is mapped to a canvas y by interpolating
                                                    // between Punten[0].Y (the highest ground level) and
                                                    // Punten[1].Y (the bottom of the range): y = (P0.Y +
                                                    // (MaxMvd - level) / range * (P1.Y - P0.Y)) *
                                                    // Hoogte. The range is set here from the levels
                                                    // gathered for this element.
                                                    MvdNiveauBinnenBuitenTalud = MaxMvdNiveau - MaxInvoerNiveau;
                                                    // Example: highest ground 10, lowest input 7, so the
                                                    // range is 3. An overflow level of 8.5 gives (10 -
                                                    // 8.5) / 3 = 0.5. With P0.Y 0.2 and P1.Y 0.8, y =
                                                    // (0.2 + 0.5 × 0.6) × Hoogte = 0.5 × Hoogte. The
                                                    // segment runs from the left edge to 0.15 of the
                                                    // canvas width further in.
                                                    MaximaleWaterLinksPolylinePoints.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - OverstortMaximumWaterpeil) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    MaximaleWaterLinksPolylinePoints.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - OverstortMaximumWaterpeil) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    MaximaleWaterLinksPolylineInside.Points = MaximaleWaterLinksPolylinePoints;

                                                    RenderOptions.SetEdgeMode(MaximaleWaterLinksPolylineInside, EdgeMode.Aliased);

                                                    Panel.SetZIndex(MaximaleWaterLinksPolylineInside, 97);

                                                    SchematiseringCanvas.Children.Add(MaximaleWaterLinksPolylineInside);

                                                    Polyline MaximaleWaterRechtsPolyline = new Polyline
                                                    {
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        Stroke = Brushes.Red,
                                                        StrokeThickness = 2,
                                                        StrokeDashArray = { 4, 2 }
                                                    };

                                                    Polyline MaximaleWaterRechtsPolylineInside = MaximaleWaterRechtsPolyline;

                                                    PointCollection MaximaleWaterRechtsPolylinePoints = new PointCollection();

                                                    // The right-hand segment mirrors the left one. It
                                                    // starts at the third stored point's x and runs 0.15
                                                    // of the width back toward the middle, at the same
                                                    // overflow height.
                                                    MaximaleWaterRechtsPolylinePoints.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - OverstortMaximumWaterpeil) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    MaximaleWaterRechtsPolylinePoints.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - OverstortMaximumWaterpeil) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    MaximaleWaterRechtsPolylineInside.Points = MaximaleWaterRechtsPolylinePoints;

                                                    RenderOptions.SetEdgeMode(MaximaleWaterRechtsPolylineInside, EdgeMode.Aliased);

                                                    Panel.SetZIndex(MaximaleWaterRechtsPolylineInside, 97);

                                                    SchematiseringCanvas.Children.Add(MaximaleWaterRechtsPolylineInside);
                                                }
                                            }
                                        }

                                        // Both flags default to true, meaning no extra fill is
                                        // drawn, and they are only read for ordinary items.
                                        // pt1_aan belongs to the first well and pt{Putten}_aan to
                                        // the last. With one well both flags come from pt1_aan.
                                        Boolean Pomp1AanUit = true;
                                        Boolean PompAanUit = true;

                                        if (!Voorziening.Onderdeel.Grondverbetering) {
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault() != null)
                                            {
                                                Pomp1AanUit = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault().Bool.Value;
                                            }

                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + Voorziening.Onderdeel.Putten.ToString() + "_aan")).FirstOrDefault() != null)
                                            {
                                                PompAanUit = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + Voorziening.Onderdeel.Putten.ToString() + "_aan")).FirstOrDefault().Bool.Value;
                                            }
                                        }

                                        // The range is recomputed after all levels are known:
                                        // highest ground minus the lowest input level gathered for
                                        // this part. With ground 10 and lowest input 7, every
                                        // level maps to a fraction of 3 units, so level 10 lands
                                        // on P0.Y and level 7 on P1.Y.
                                        MvdNiveauBinnenBuitenTalud = MaxMvdNiveau - MaxInvoerNiveau;

                                        // From here on BoorBreedte is used as a level offset in
                                        // the same units as the levels. 250 becomes 0.25, which
                                        // raises the upper edge of the bob band by 0.25 level
                                        // units.
                                        BoorBreedte = BoorBreedte / 1000;

                                        // The outline is appended as one continuous path. In the
                                        // per-well paths, and for Grondverbetering, it starts on
                                        // the left edge at the first well's ground level and drops
                                        // to that well's input level.
                                        if (SysteemOnderdeel.Grondverbetering || ElementPositie.Equals(0))
                                        {
                                            Punten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            Punten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxInvoerNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                        }

                                        // For Grondverbetering the bottom edge runs from 0.225 of
                                        // the width inside the left edge, at the first well's
                                        // input level, to 0.225 inside the right edge, at the last
                                        // well's input level. The result is a band between ground
                                        // and input level across the section.
                                        if (SysteemOnderdeel.Grondverbetering)
                                        {
                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.225) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxInvoerNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.225) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinInvoerNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                        }
                                        else
                                        {
                                            // For ordinary items the path follows the wells and
                                            // the bottom band. In the per-well path it steps in
                                            // 0.15 of the width at the first well's input level,
                                            // drops to the first bob level, crosses to the last
                                            // bob level and rises to the last well's input level.
                                            // With a single position only the bob crossing is
                                            // added.
                                            if (ElementPositie.Equals(0))
                                            {
                                                Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxInvoerNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            }

                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxBobNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinBobNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                            if (ElementPositie.Equals(0))
                                            {
                                                Punten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinInvoerNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            }
                                        }

                                        // The per-well and Grondverbetering paths then reach the
                                        // right edge at the last well's input level and climb to
                                        // its ground level.
                                        if (SysteemOnderdeel.Grondverbetering || ElementPositie.Equals(0))
                                        {
                                            Punten.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinInvoerNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            Punten.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                        }

                                        // For Grondverbetering the return runs along ground level,
                                        // from 0.225 inside the right edge back to 0.225 inside
                                        // the left edge.
                                        if (SysteemOnderdeel.Grondverbetering)
                                        {
                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.225) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.225) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                        }
                                        else
                                        {
                                            // The ordinary return traces the top of the bob band,
                                            // at bob level plus BoorBreedte on each side, so the
                                            // band is BoorBreedte thick. In the per-well path it
                                            // then climbs to the first well's ground level. With a
                                            // single position it closes back onto the first bob
                                            // point, which makes a four-sided band.
                                            if (ElementPositie.Equals(0))
                                            {
                                                Punten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            }

                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinBobNiveau - BoorBreedte) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxBobNiveau - BoorBreedte) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                            if (ElementPositie.Equals(0))
                                            {
                                                Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            }
                                            else
                                            {
                                                Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxBobNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                            }
                                        }

                                        // The final left-edge point repeats the starting point. A
                                        // Polygon closes itself, but when a part is drawn as a
                                        // Polyline this explicit point is what closes the outline.
                                        if (SysteemOnderdeel.Grondverbetering || ElementPositie.Equals(0))
                                        {
                                            Punten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                        }

                                        // The pump fills and measurement markers are added only
                                        // for ordinary items, and only while every required value
                                        // read so far has been filled. Parts later in the list
                                        // have not yet been checked at this point.
                                        if (!SysteemOnderdeel.Grondverbetering && Invulling)
                                        {
                                            if (ElementPositie.Equals(0))
                                            {
                                                // When the first well's flag is false, two extra
                                                // shapes are drawn. A black 3-pixel stroke marks the
                                                // bob band at that well, from bob level up to bob
                                                // level plus BoorBreedte. A half-transparent fill
                                                // covers the left strip between ground and input
                                                // level. Z-index 99 keeps the stroke above the fill
                                                // at 98.
                                                if (!Pomp1AanUit)
                                                {
                                                    Polyline BiotoopGrond = new Polyline();

                                                    PointCollection BiotoopGrondPunten = new PointCollection();

                                                    BiotoopGrondPunten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxBobNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    BiotoopGrondPunten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxBobNiveau - BoorBreedte) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    BiotoopGrond.Points = BiotoopGrondPunten;
                                                    BiotoopGrond.HorizontalAlignment = HorizontalAlignment.Left;
                                                    BiotoopGrond.VerticalAlignment = VerticalAlignment.Top;
                                                    BiotoopGrond.Stroke = Brushes.Black;
                                                    BiotoopGrond.StrokeThickness = 3;

                                                    RenderOptions.SetEdgeMode(BiotoopGrond, EdgeMode.Aliased);

                                                    Panel.SetZIndex(BiotoopGrond, 99);

                                                    SchematiseringCanvas.Children.Add(BiotoopGrond);

                                                    Polygon BiotoopWater = new Polygon();

                                                    PointCollection BiotoopWaterPunten = new PointCollection();

                                                    // The strip runs from the left edge to 0.15 of the
                                                    // width further in, between the first well's ground
                                                    // level and its input level. The fifth point repeats
                                                    // the first, matching the closed outlines above.
                                                    BiotoopWaterPunten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    BiotoopWaterPunten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxInvoerNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    BiotoopWaterPunten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxInvoerNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    BiotoopWaterPunten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    BiotoopWaterPunten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    BiotoopWater.Points = BiotoopWaterPunten;
                                                    BiotoopWater.HorizontalAlignment = HorizontalAlignment.Left;
                                                    BiotoopWater.VerticalAlignment = VerticalAlignment.Top;
                                                    BiotoopWater.Fill = ViewModel.Static.DoorsnedeKleuren.Cunet;
                                                    BiotoopWater.Opacity = 0.5;

                                                    RenderOptions.SetEdgeMode(BiotoopWater, EdgeMode.Aliased);

                                                    Panel.SetZIndex(BiotoopWater, 98);

                                                    SchematiseringCanvas.Children.Add(BiotoopWater);
                                                }

                                                // This mirrors the first-well shapes for the last
                                                // well's flag. It uses the right-side bob, ground
                                                // and input levels, and the strip 0.15 of the width
                                                // inside the right edge.
                                                if (!PompAanUit)
                                                {
                                                    Polyline ZuiggatGrond = new Polyline();

                                                    PointCollection ZuiggatGrondPunten = new PointCollection();

                                                    ZuiggatGrondPunten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinBobNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    ZuiggatGrondPunten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinBobNiveau - BoorBreedte) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    ZuiggatGrond.Points = ZuiggatGrondPunten;
                                                    ZuiggatGrond.HorizontalAlignment = HorizontalAlignment.Left;
                                                    ZuiggatGrond.VerticalAlignment = VerticalAlignment.Top;
                                                    ZuiggatGrond.Stroke = Brushes.Black;
                                                    ZuiggatGrond.StrokeThickness = 3;

                                                    RenderOptions.SetEdgeMode(ZuiggatGrond, EdgeMode.Aliased);

                                                    Panel.SetZIndex(ZuiggatGrond, 99);

                                                    SchematiseringCanvas.Children.Add(ZuiggatGrond);

                                                    Polygon ZuiggatWater = new Polygon();

                                                    PointCollection ZuiggatWaterPunten = new PointCollection();

                                                    ZuiggatWaterPunten.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    ZuiggatWaterPunten.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinInvoerNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    ZuiggatWaterPunten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinInvoerNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    ZuiggatWaterPunten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.15) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    ZuiggatWaterPunten.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));

                                                    ZuiggatWater.Points = ZuiggatWaterPunten;
                                                    ZuiggatWater.HorizontalAlignment = HorizontalAlignment.Left;
                                                    ZuiggatWater.VerticalAlignment = VerticalAlignment.Top;
                                                    ZuiggatWater.Fill = ViewModel.Static.DoorsnedeKleuren.Cunet;
                                                    ZuiggatWater.Opacity = 0.5;

                                                    RenderOptions.SetEdgeMode(ZuiggatWater, EdgeMode.Aliased);

                                                    Panel.SetZIndex(ZuiggatWater, 98);

                                                    SchematiseringCanvas.Children.Add(ZuiggatWater);
                                                }

                                                // These x offsets, as fractions of the width, spread
                                                // markers that share a side. Each marker drawn moves
                                                // the next one 0.03 further in, so a third marker on
                                                // the left sits at 0.09 from the left edge.
                                                Double DebietMeetpuntPositionOne = 0.03;
                                                Double DebietMeetpuntPositionTwo = 0.03;

                                                // The per-well path draws only markers with position
                                                // 1, near the left well, or 2, near the right well.
                                                // Markers with position 0 are drawn only in the
                                                // single-position path, so the switch below never
                                                // sees another value.
                                                foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten.Where(Parameter => Parameter.Positie.Equals(1) || Parameter.Positie.Equals(2)))
                                                {
                                                    Double DefaultX = 0;
                                                    Double DefaultY = 0;
                                                    Double DefaultZ = 0;

                                                    // DefaultY is the y of the ground level on the
                                                    // marker's side and DefaultZ is the y of the input
                                                    // level on that side. Both are mapped with the same
                                                    // range as the outline.
                                                    switch (Meetpunt.Positie)
                                                    {
                                                        case 1:
                                                        {
                                                            DefaultX = (SchematiseringOnderdeel.Punten[0].X + DebietMeetpuntPositionOne) * Breedte;
                                                            DefaultY = (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte;
                                                            DefaultZ = (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxInvoerNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte;
                                                            break;
                                                        }
                                                        case 2:
                                                        {
                                                            DefaultX = (SchematiseringOnderdeel.Punten[2].X - DebietMeetpuntPositionTwo) * Breedte;
                                                            DefaultY = (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte;
                                                            DefaultZ = (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinInvoerNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte;
                                                            break;
                                                        }
                                                    }

                                                    // The dashed line runs from the ground level down to
                                                    // 15 pixels above the input level, which is exactly
                                                    // where the marker rectangle begins. With thickness
                                                    // 1, the dash array gives 4-pixel dashes and 4-pixel
                                                    // gaps.
                                                    Polyline MeetpuntLinePolyline = new Polyline
                                                    {
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        Stroke = new SolidColorBrush(Meetpunt.Kleur),
                                                        StrokeThickness = 1,
                                                        StrokeDashArray = { 4, 4 }
                                                    };

                                                    Polyline MeetpuntLinePolylineInside = MeetpuntLinePolyline;

                                                    PointCollection MeetpuntLinePolylinePoints = new PointCollection();

                                                    MeetpuntLinePolylinePoints.Add(new Point(DefaultX, DefaultY));

                                                    MeetpuntLinePolylinePoints.Add(new Point(DefaultX, DefaultZ - 15));

                                                    MeetpuntLinePolylineInside.Points = MeetpuntLinePolylinePoints;

                                                    // The tooltip shows the marker's code, followed by
                                                    // its description in parentheses when the
                                                    // description is not blank. The same rule is used
                                                    // for every marker shape.
                                                    if (!String.IsNullOrWhiteSpace(Meetpunt.Omschrijving))
                                                    {
                                                        MeetpuntLinePolylineInside.ToolTip = Meetpunt.Code + " (" + Meetpunt.Omschrijving + ")";
                                                    }
                                                    else
                                                    {
                                                        MeetpuntLinePolylineInside.ToolTip = Meetpunt.Code;
                                                    }

                                                    RenderOptions.SetEdgeMode(MeetpuntLinePolylineInside, EdgeMode.Aliased);

                                                    Panel.SetZIndex(MeetpuntLinePolylineInside, 99);

                                                    SchematiseringCanvas.Children.Add(MeetpuntLinePolylineInside);

                                                    // The 10 by 15 rectangle is placed 5 pixels left of
                                                    // the line, so it is centred on it. Its top is 15
                                                    // pixels above the input level, so its bottom edge
                                                    // sits on that level.
                                                    Rectangle MeetpuntPositie = new Rectangle
                                                    {
                                                        Height = 15,
                                                        Width = 10,
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        Fill = new SolidColorBrush(Meetpunt.Kleur)
                                                    };

                                                    Rectangle MeetpuntPositieInside = MeetpuntPositie;

                                                    if (!String.IsNullOrWhiteSpace(Meetpunt.Omschrijving))
                                                    {
                                                        MeetpuntPositieInside.ToolTip = Meetpunt.Code + " (" + Meetpunt.Omschrijving + ")";
                                                    }
                                                    else
                                                    {
                                                        MeetpuntPositieInside.ToolTip = Meetpunt.Code;
                                                    }

                                                    RenderOptions.SetEdgeMode(MeetpuntPositieInside, EdgeMode.Aliased);

                                                    Canvas.SetLeft(MeetpuntPositieInside, DefaultX - 5);
                                                    Canvas.SetTop(MeetpuntPositieInside, DefaultZ - 15);

                                                    Panel.SetZIndex(MeetpuntPositieInside, 99);

                                                    SchematiseringCanvas.Children.Add(MeetpuntPositieInside);

                                                    // Only the side that was just used advances, so
                                                    // markers on the left and on the right are spaced
                                                    // independently of each other.
                                                    switch (Meetpunt.Positie)
                                                    {
                                                        case 1:
                                                        {
                                                            DebietMeetpuntPositionOne = DebietMeetpuntPositionOne + 0.03;
                                                            break;
                                                        }
                                                        case 2:
                                                        {
                                                            DebietMeetpuntPositionTwo = DebietMeetpuntPositionTwo + 0.03;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // In the single-position path, position-0 markers
                                                // line up from the left edge in steps of 0.03 of the
                                                // width. Each line starts at the ground level from
                                                // mvd_niv and stops 15 pixels above the bob level,
                                                // where its rectangle sits.
                                                Double DebietMeetpuntPositionThree = 0.03;

                                                foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten.Where(Parameter => Parameter.Positie.Equals(0)))
                                                {
                                                    Polyline MeetpuntLinePolyline = new Polyline();

                                                    PointCollection MeetpuntLinePolylinePoints = new PointCollection();

                                                    MeetpuntLinePolylinePoints.Add(new Point((SchematiseringOnderdeel.Punten[0].X + DebietMeetpuntPositionThree) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte));
                                                    // The 15-pixel lift is subtracted after scaling, so
                                                    // it stays 15 pixels whatever the canvas height.
                                                    MeetpuntLinePolylinePoints.Add(new Point((SchematiseringOnderdeel.Punten[0].X + DebietMeetpuntPositionThree) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxBobNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte - 15));

                                                    MeetpuntLinePolyline.Points = MeetpuntLinePolylinePoints;
                                                    MeetpuntLinePolyline.HorizontalAlignment = HorizontalAlignment.Left;
                                                    MeetpuntLinePolyline.VerticalAlignment = VerticalAlignment.Top;
                                                    MeetpuntLinePolyline.Stroke = new SolidColorBrush(Meetpunt.Kleur);
                                                    MeetpuntLinePolyline.StrokeThickness = 1;
                                                    // Adding 4 twice gives the same 4-on, 4-off pattern
                                                    // that the per-well markers set through their
                                                    // initializer.
                                                    MeetpuntLinePolyline.StrokeDashArray.Add(4);
                                                    MeetpuntLinePolyline.StrokeDashArray.Add(4);

                                                    if (!String.IsNullOrWhiteSpace(Meetpunt.Omschrijving))
                                                    {
                                                        MeetpuntLinePolyline.ToolTip = Meetpunt.Code + " (" + Meetpunt.Omschrijving + ")";
                                                    }
                                                    else
                                                    {
                                                        MeetpuntLinePolyline.ToolTip = Meetpunt.Code;
                                                    }

                                                    RenderOptions.SetEdgeMode(MeetpuntLinePolyline, EdgeMode.Aliased);

                                                    Panel.SetZIndex(MeetpuntLinePolyline, 99);

                                                    SchematiseringCanvas.Children.Add(MeetpuntLinePolyline);

                                                    Rectangle MeetpuntPositie = new Rectangle
                                                    {
                                                        Height = 15,
                                                        Width = 10,
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        Fill = new SolidColorBrush(Meetpunt.Kleur)
                                                    };

                                                    if (!String.IsNullOrWhiteSpace(Meetpunt.Omschrijving))
                                                    {
                                                        MeetpuntPositie.ToolTip = Meetpunt.Code + " (" + Meetpunt.Omschrijving + ")";
                                                    }
                                                    else
                                                    {
                                                        MeetpuntPositie.ToolTip = Meetpunt.Code;
                                                    }

                                                    RenderOptions.SetEdgeMode(MeetpuntPositie, EdgeMode.Aliased);

                                                    // The left edge is shifted 5 pixels to centre the
                                                    // 10-pixel rectangle on its line. The top is 15
                                                    // pixels above the bob level.
                                                    Canvas.SetLeft(MeetpuntPositie, (SchematiseringOnderdeel.Punten[0].X + DebietMeetpuntPositionThree) * Breedte - 5);
                                                    Canvas.SetTop(MeetpuntPositie, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxBobNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y)) * Hoogte - 15);

                                                    Panel.SetZIndex(MeetpuntPositie, 99);

                                                    SchematiseringCanvas.Children.Add(MeetpuntPositie);

                                                    DebietMeetpuntPositionThree = DebietMeetpuntPositionThree + 0.03;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A ground part with no linked system part gets a shape built from
                                // the levels that earlier parts left in the shared variables, but
                                // only for the infiltratieproeven tool. Its shape therefore
                                // depends on a linked part coming before it in the tool's list.
                                if (SchematiseringOnderdeel.Omschrijving.Equals("grond") && ActieveRekentool.Code.Equals("infiltratieproeven"))
                                {
                                    // The first point lifts the left ground height by 0.1 of the
                                    // canvas height, because 0.1 is subtracted from the scaled
                                    // fraction. The stored second and third points supply the
                                    // lower corners unchanged.
                                    Punten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + (((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y) - 0.1)) * Hoogte));
                                    Punten.Add(new Point(SchematiseringOnderdeel.Punten[1].X * Breedte, SchematiseringOnderdeel.Punten[1].Y * Hoogte));
                                    Punten.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, SchematiseringOnderdeel.Punten[2].Y * Hoogte));
                                    // Here 0.1 is subtracted from the span P1.Y - P0.Y itself.
                                    // With P0.Y 0.2, P1.Y 0.8 and a fraction of 0.5, this form
                                    // gives 0.45 × Hoogte, while the first point's form gives 0.4
                                    // × Hoogte. The top edge steps in 0.3 of the width from each
                                    // side.
                                    Punten.Add(new Point(SchematiseringOnderdeel.Punten[2].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y - 0.1)) * Hoogte));
                                    Punten.Add(new Point((SchematiseringOnderdeel.Punten[2].X - 0.3) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MinMvdNiveau) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y - 0.1)) * Hoogte));
                                    Punten.Add(new Point((SchematiseringOnderdeel.Punten[0].X + 0.3) * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y - 0.1)) * Hoogte));
                                    Punten.Add(new Point(SchematiseringOnderdeel.Punten[0].X * Breedte, (SchematiseringOnderdeel.Punten[0].Y + ((MaxMvdNiveau - MaxMvdNiveauBinnenBuitenTalud) / MvdNiveauBinnenBuitenTalud) * (SchematiseringOnderdeel.Punten[1].Y - SchematiseringOnderdeel.Punten[0].Y - 0.1)) * Hoogte));
                                }
                                else {
                                    // Every other part without a linked system part uses its
                                    // stored fractions scaled to the canvas.
                                    foreach (Point Punt in SchematiseringOnderdeel.Punten) {
                                        Punten.Add(new Point(Punt.X * Breedte, Punt.Y * Hoogte));
                                    }
                                }
                            }

                            // The property path addresses the part by its position in the tool's
                            // list, taken from IndexOf, which returns the first equal element.
                            // Visibility is bound to that part's Zichtbaar, so it follows the
                            // source value rather than being fixed when the shape is drawn.
                            Binding VisibilityBinding = new Binding {
                                Source = ViewModel.Static,
                                Path = new PropertyPath("Instellingen.ActieveRekentool.Schematisering[" + ActieveRekentool.Schematisering.IndexOf(SchematiseringOnderdeel) + "].Zichtbaar"),
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay
                            };

                            // Both system-part bindings address the linked part by position. When
                            // there is no linked part, IndexOf returns -1 and the path contains
                            // [-1]. These two bindings are attached only in the height-relation
                            // overlay, which is created only when a linked part exists.
                            Binding ElementVisibilityBinding = new Binding {
                                Source = ViewModel.Static,
                                Path = new PropertyPath("Instellingen.ActieveRekentool.SysteemOnderdelen[" + ActieveRekentool.SysteemOnderdelen.IndexOf(SysteemOnderdeel) + "].Indicatoren[" + "0" + "].Zichtbaar"),
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay
                            };

                            Binding MPVisibilityBinding = new Binding {
                                Source = ViewModel.Static,
                                Path = new PropertyPath("Instellingen.ActieveRekentool.SysteemOnderdelen[" + ActieveRekentool.SysteemOnderdelen.IndexOf(SysteemOnderdeel) + "].IndicatorZichtbaar"),
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay
                            };

                            // Line parts become a 3-pixel polyline stroked with the part's brush
                            // and keep the default z-index. Area parts become filled polygons
                            // stacked by the part's own Index. The red overlays at 97 to 99 sit
                            // above any part whose Index is lower.
                            if (SchematiseringOnderdeel.Lijn) {
                                Polyline SchematiseringOnderdelen = new Polyline
                                {
                                    Points = Punten,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    Stroke = SchematiseringOnderdeel.Kleur,
                                    StrokeThickness = 3
                                };

                                RenderOptions.SetEdgeMode(SchematiseringOnderdelen, EdgeMode.Aliased);

                                SchematiseringOnderdelen.SetBinding(VisibilityProperty, VisibilityBinding);
                                SchematiseringCanvas.Children.Add(SchematiseringOnderdelen);
                            }
                            else {
                                Polygon SchematiseringOnderdelen = new Polygon
                                {
                                    Points = Punten,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    Fill = SchematiseringOnderdeel.Kleur
                                };

                                // The part's Index controls the stacking between area parts, so a
                                // larger Index paints over overlapping parts with a smaller one.
                                Panel.SetZIndex(SchematiseringOnderdelen, SchematiseringOnderdeel.Index);

                                RenderOptions.SetEdgeMode(SchematiseringOnderdelen, EdgeMode.Aliased);

                                SchematiseringOnderdelen.SetBinding(VisibilityProperty, VisibilityBinding);

                                SchematiseringCanvas.Children.Add(SchematiseringOnderdelen);
                            }

                            if (SysteemOnderdeel != null) {
                                // For height-relation system parts, a red 3-pixel overlay traces
                                // this same outline, with the tooltip and edge mode of its first
                                // indicator. The later system-part loop skips these parts, so each
                                // is drawn by only one of the two phases.
                                if (SysteemOnderdeel.HoogteRelatie) {
                                    Polyline MaximaalstopgezetWaterniveauShowToggle = new Polyline
                                    {
                                        ToolTip = SysteemOnderdeel.Indicatoren[0].Omschrijving,
                                        Points = Punten,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Stroke = Brushes.Red,
                                        StrokeThickness = 3
                                    };

                                    Polyline MaximaalstopgezetWaterniveauShowToggleInside = MaximaalstopgezetWaterniveauShowToggle;

                                    RenderOptions.SetEdgeMode(MaximaalstopgezetWaterniveauShowToggleInside, SysteemOnderdeel.Indicatoren[0].Aliased);

                                    Panel.SetZIndex(MaximaalstopgezetWaterniveauShowToggleInside, 99);

                                    // The overlay is shown according to two inputs combined by
                                    // MultiVisibilityConverter: the system part's
                                    // IndicatorZichtbaar and its first indicator's Zichtbaar. They
                                    // are added in that order, which is the order the converter
                                    // receives them.
                                    MultiBinding MaximaalstopgezetWaterniveauVisibilityBinding = new MultiBinding {
                                        Converter = new MultiVisibilityConverter(),
                                        ValidatesOnExceptions = true,
                                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                        Mode = BindingMode.TwoWay
                                    };

                                    MaximaalstopgezetWaterniveauVisibilityBinding.Bindings.Add(MPVisibilityBinding);
                                    MaximaalstopgezetWaterniveauVisibilityBinding.Bindings.Add(ElementVisibilityBinding);

                                    MaximaalstopgezetWaterniveauShowToggleInside.SetBinding(VisibilityProperty, MaximaalstopgezetWaterniveauVisibilityBinding);

                                    SchematiseringCanvas.Children.Add(MaximaalstopgezetWaterniveauShowToggleInside);
                                }
                            }
                        }
                    }

                    // The prompt label is added once, after all parts, when any required value was
                    // blank. It is sized to the whole canvas and centres its italic text in it.
                    if (!Invulling)
                    {
                        Label UitleggingLabel = new Label {
                            Content = "vul alle gegevens in voor een schematisering",
                            Height = Hoogte,
                            Width = Breedte,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            FontStyle = FontStyles.Italic
                        };

                        SchematiseringCanvas.Children.Add(UitleggingLabel);
                    }
                }

                // The second phase runs whenever the active tool exists, even without schematic
                // parts. It draws system parts that do not have a height relation.
                if (ActieveRekentool.SysteemOnderdelen != null) {
                    foreach (SysteemOnderdeel SysteemOnderdeel in ActieveRekentool.SysteemOnderdelen) {
                        if (!SysteemOnderdeel.HoogteRelatie) {
                            Boolean Actief = true;

                            // A system part is skipped under the same rule as a schematic part:
                            // only when an input item with the same description exists and is
                            // inactive.
                            if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault() != null)
                            {
                                if (!ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(SysteemOnderdeel.Omschrijving)).FirstOrDefault().Actief)
                                {
                                    Actief = false;
                                }
                            }

                            if (Actief)
                            {
                                // BestemmingenTekenen receives the canvas and the system part
                                // before the part's indicator lines are added.
                                BestemmingenTekenen(SchematiseringCanvas, SysteemOnderdeel);

                                if (SysteemOnderdeel.Indicatoren != null) {
                                    foreach (SchematiseringIndicator Indicator in SysteemOnderdeel.Indicatoren) {
                                        // Each indicator's visibility depends on the system part's
                                        // IndicatorZichtbaar and on its own Zichtbaar. Both are
                                        // addressed by list position through IndexOf.
                                        Binding IndicatieVisibilityBinding = new Binding {
                                            Source = ViewModel.Static,
                                            Path = new PropertyPath("Instellingen.ActieveRekentool.SysteemOnderdelen[" + ActieveRekentool.SysteemOnderdelen.IndexOf(SysteemOnderdeel) + "].Indicatoren[" + SysteemOnderdeel.Indicatoren.IndexOf(Indicator) + "].Zichtbaar"),
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        };

                                        Binding MPVisibilityBinding = new Binding {
                                            Source = ViewModel.Static,
                                            Path = new PropertyPath("Instellingen.ActieveRekentool.SysteemOnderdelen[" + ActieveRekentool.SysteemOnderdelen.IndexOf(SysteemOnderdeel) + "].IndicatorZichtbaar"),
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        };

                                        // Indicator points are stored fractions, scaled the same
                                        // way as the schematic parts. The arrow code below reads
                                        // the last two of these scaled points.
                                        PointCollection Punten = new PointCollection();

                                        foreach (Point Punt in Indicator.Punten)
                                        {
                                            Punten.Add(new Point(Punt.X * Breedte, Punt.Y * Hoogte));
                                        }

                                        Polyline IndicatorPolyline = new Polyline
                                        {
                                            ToolTip = Indicator.Omschrijving,
                                            Points = Punten,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Top,
                                            Stroke = Brushes.Red,
                                            StrokeThickness = 3
                                        };

                                        Polyline IndicatorPolylineInside = IndicatorPolyline;

                                        RenderOptions.SetEdgeMode(IndicatorPolylineInside, Indicator.Aliased);

                                        // One MultiBinding instance is attached to both the
                                        // indicator line and its arrowhead, so the two always show
                                        // and hide together.
                                        MultiBinding IndicatorVisibilityBinding = new MultiBinding {
                                            Converter = new MultiVisibilityConverter(),
                                            ValidatesOnExceptions = true,
                                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                            Mode = BindingMode.TwoWay
                                        };

                                        IndicatorVisibilityBinding.Bindings.Add(MPVisibilityBinding);
                                        IndicatorVisibilityBinding.Bindings.Add(IndicatieVisibilityBinding);

                                        IndicatorPolylineInside.SetBinding(VisibilityProperty, IndicatorVisibilityBinding);

                                        SchematiseringCanvas.Children.Add(IndicatorPolylineInside);

                                        // The arrowhead follows the direction of the last segment,
                                        // from the second-to-last point to the last point. This
                                        // needs at least two points.
                                        if (Indicator.Pijl) {
                                            Double XOne = Punten.LastOrDefault().X;

                                            Double YOne = Punten.LastOrDefault().Y;

                                            Double XTwo = Punten[Punten.Count - 2].X;

                                            Double YTwo = Punten[Punten.Count - 2].Y;

                                            Double Richting = 0;

                                            // The arrowhead stays empty when the last segment is
                                            // neither vertical nor horizontal. The polygon is
                                            // still added, but has no points and draws nothing.
                                            PointCollection PijlBasisPunten = new PointCollection();

                                            // For a vertical last segment, Richting is 1 when the
                                            // end point is lower on screen. For example, from
                                            // (100, 50) to (100, 120) the base runs from (90, 120)
                                            // to (110, 120) and the tip is at (100, 135), 15
                                            // pixels past the end. The fourth point repeats the
                                            // first to close the triangle.
                                            if (XOne.Equals(XTwo))
                                            {
                                                if (YOne > YTwo)
                                                {
                                                    Richting = 1;
                                                }
                                                else
                                                {
                                                    Richting = -1;
                                                }

                                                PijlBasisPunten.Add(new Point(XOne - 10, YOne));
                                                PijlBasisPunten.Add(new Point(XOne + 10, YOne));
                                                PijlBasisPunten.Add(new Point(XOne, YOne + Richting * 15));
                                                PijlBasisPunten.Add(new Point(XOne - 10, YOne));
                                            }
                                            else if (YOne.Equals(YTwo))
                                            {
                                                if (XOne > XTwo)
                                                {
                                                    Richting = 1;
                                                }
                                                else
                                                {
                                                    Richting = -1;
                                                }

                                                PijlBasisPunten.Add(new Point(XOne, YOne - 10));
                                                PijlBasisPunten.Add(new Point(XOne, YOne + 10));
                                                PijlBasisPunten.Add(new Point(XOne + Richting * 15, YOne));
                                                PijlBasisPunten.Add(new Point(XOne, YOne - 10));
                                            }

                                            Polygon IndicatorPijlPolygon = new Polygon
                                            {
                                                ToolTip = Indicator.Omschrijving,
                                                Points = PijlBasisPunten,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                Fill = Brushes.Red
                                            };

                                            Polygon IndicatorPijlPolygonInsde = IndicatorPijlPolygon;

                                            RenderOptions.SetEdgeMode(IndicatorPijlPolygonInsde, Indicator.Aliased);

                                            // The arrowhead reuses the line's visibility binding,
                                            // so its visibility follows the same two inputs as the
                                            // line.
                                            IndicatorPijlPolygonInsde.SetBinding(VisibilityProperty, IndicatorVisibilityBinding);

                                            SchematiseringCanvas.Children.Add(IndicatorPijlPolygonInsde) ;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
