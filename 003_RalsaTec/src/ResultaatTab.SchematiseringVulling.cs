/*
 * Draws water-fill shapes for one result onto a WPF Canvas, scaling the active calculation tool's
 * Schematisering shapes (points given as fractions of the canvas) to the canvas size. When
 * SchematiseringOverride is false (GLG6 region), each VoorzieningResultaat is matched to a
 * Voorziening and a shape, and a fill fraction for ResultaatInstellingen.Tijdstip becomes
 * rectangles and a numbered Label. It may also call BestemmingenTekenen. When it is true (Lizard
 * region), only the Voorziening "element" and its underlayer are drawn, with stored volumes turned
 * into levels through HoogteRelaties and drawn as polygons and dashed lines. Shapes are only added
 * to the canvas; none are removed here.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Shapes;
using ToolTip = System.Windows.Controls.ToolTip;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for ResultaatTab.xaml
    /// </summary>
    public partial class ResultaatTab : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Fills the shapes already laid out on ActieveCanvas for result ResultaatNummer at time
        /// step ViewModel.Input.ResultaatInstellingen.Tijdstip. It reads ViewModel state only and
        /// writes nothing back; its only effect is the children it appends to ActieveCanvas.
        /// Calling it twice on the same canvas adds a second set of shapes, because nothing here
        /// clears the canvas.
        /// </summary>
        private void SchematiseringVullingTekenen(System.Windows.Controls.Canvas ActieveCanvas)
        {
            // A NullReferenceException or ArgumentException ends the drawing silently, and shapes
            // added before that point stay on the canvas. Much of the code dereferences
            // FirstOrDefault() by parameter or result name, so an unknown name ends up here. An
            // index past the end of a list throws ArgumentOutOfRangeException, which derives from
            // ArgumentException. Any other exception type still leaves the method.
            try
            {
                // Before layout, ActualWidth and ActualHeight are 0. Every coordinate below is a
                // fraction times these sizes, so the method draws nothing until the canvas has a
                // real size and Schematisering is set.
                if (ViewModel.Static.Instellingen.ActieveRekentool.Schematisering != null && ActieveCanvas.ActualWidth > 0 && ActieveCanvas.ActualHeight > 0)
                {
                    Double CanvasHoogte = ActieveCanvas.ActualHeight;
                    Double CanvasBreedte = ActieveCanvas.ActualWidth;

                    // One brush is parsed from the hex colour and shared by every translucent
                    // fill. The 0.5 opacity is set on each shape, not on the brush, so shapes that
                    // use a schematisation colour (Kleur) keep full opacity.
                    System.Windows.Media.SolidColorBrush BrushKleur = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString("#558ED5");
                    Double DblKleurOpacity = 0.5;

                    System.Windows.Shapes.Rectangle Rectangle;
                    // DblSchaal stretches the vertical range of all shapes so that the highest
                    // point (smallest Y) reaches the top of the canvas. It is computed as 1 / (1 -
                    // smallest Y). It stays 0 if no point has Y below 1, and then every GLG6
                    // height and bottom offset becomes 0. The Lizard region does not use it.
                    Double DblSchaal = 0.0;
                    Double DblMinimum = 1.0;
                    // Scans every point of every shape and keeps the smallest Y. Example: smallest
                    // Y 0.2 gives DblSchaal = 1 / 0.8 = 1.25. With a canvas height of 400,
                    // SetBottom((1 - 0.2) * 400 * 1.25) = 400 puts that point at the top edge, and
                    // a point with Y 1 sits at the bottom edge.
                    foreach (SchematiseringOnderdeel SchematiseringOnderdeel in ViewModel.Static.Instellingen.ActieveRekentool.Schematisering)
                    {
                        foreach (System.Windows.Point Punt in SchematiseringOnderdeel.Punten)
                        {
                            if (Punt.Y < DblMinimum)
                            {
                                DblMinimum = Punt.Y;
                                DblSchaal = 1 / (1 - Punt.Y);
                            }
                        }
                    }

                    #region "GLG6"
                    // SchematiseringOverride chooses between the two drawing styles: false runs
                    // the rectangle-based GLG6 block, true runs the polygon-based Lizard block in
                    // the else branch further down.
                    if (!ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringOverride)
                    {
                        Double DblAfvoerend = 0;
                        Double DblAfvoerendOppervlakte = 0;
                        foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken)
                        {
                            ObservableCollection<Parameter> Parameters = Oppervlak.Parameters;
                            // Each surface must carry a parameter named "afv_opp". If it does not,
                            // FirstOrDefault() returns null and the property access throws, which
                            // ends the whole drawing through the outer catch. Only positive parsed
                            // values are added to the total.
                            Double.TryParse(Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblAfvoerend);
                            if (DblAfvoerend > 0)
                            {
                                DblAfvoerendOppervlakte += DblAfvoerend;
                            }
                        }
                        foreach (Oppervlak Oppervlak in ViewModel.Input.OppervlakkenAangepast)
                        {
                            ObservableCollection<Parameter> Parameters = Oppervlak.Parameters;
                            Double.TryParse(Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblAfvoerend);
                            if (DblAfvoerend > 0)
                            {
                                DblAfvoerendOppervlakte += DblAfvoerend;
                            }
                        }

                        // ResultatenCollectie is indexed directly by ResultaatNummer, so a number
                        // past its end throws and ends the drawing through the ArgumentException
                        // catch.
                        ObservableCollection<VoorzieningResultaat> VoorzieningResultaten = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
                        if (VoorzieningResultaten != null)
                        {
                            // For ResultaatNummer 0 the block is skipped, so that result gets no
                            // fill shapes.
                            if (ResultaatNummer > 0)
                            {
                                foreach (VoorzieningResultaat VoorzieningResultaat in VoorzieningResultaten)
                                {
                                    // Results are linked to their Voorziening by text:
                                    // Resultaten[2].String must equal the Voorziening's
                                    // Omschrijving. The first match wins if two Voorzieningen
                                    // share a description.
                                    Voorziening VoorzieningOnderdeel = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningResultaat.Resultaten[2].String)).FirstOrDefault();
                                    // Three conditions must hold: a Voorziening was found, a shape
                                    // with exactly the same Omschrijving exists in the
                                    // Schematisering, and the description is not "riool". Results
                                    // that fail any of them are skipped without a label.
                                    if (VoorzieningOnderdeel != null && ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving)).FirstOrDefault() != null && !VoorzieningOnderdeel.Omschrijving.Equals("riool"))
                                    {
                                        Double DblReferentieOppervlak = 0;
                                        Double DblBergingBak = 0;
                                        Double DblVochtBerging = 0;
                                        Double DblBergingWos = 0;
                                        Double DblMaaiveldNiveau = 0;
                                        Double DblBreedte = 0;
                                        Double DblHoogte = 0;
                                        Double DblDikte = 0;
                                        Double DblElementNiveau = 0;
                                        // DblBodem starts at 1 so that, without an "elm_por"
                                        // parameter, the volume formulas below divide by the plain
                                        // geometric volume. Every other value starts at 0, and the
                                        // fill shapes are drawn only when their fraction ends up
                                        // above 0.
                                        Double DblBodem = 1;
                                        Double DblMaximaal = 0;
                                        Double DblIndexAbsoluut = 0;
                                        Double DblIndexAbsoluutBuiten = 0;
                                        Double DblMaximaalAbsoluutBuiten = 0;

                                        if (VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null)
                                        {
                                            // Each optional parameter is read only when present.
                                            // Its Double text is parsed with NumberStyles.Any and
                                            // the invariant culture, so "." is the decimal
                                            // separator. A failed parse sets the out variable to 0
                                            // rather than keeping its start value; for DblBodem
                                            // that means 0 instead of 1.
                                            Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblReferentieOppervlak);
                                        }
                                        if (VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                        {
                                            Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBergingBak);
                                        }
                                        if (VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                        {
                                            Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblVochtBerging);
                                        }
                                        // The "type" parameter chooses the formula. Any value
                                        // other than "N" or "G" uses the reference-area formulas;
                                        // "N" and "G" use element dimensions in the else branch.
                                        // The "type" parameter must exist, or the lookup throws.
                                        String StrConstructie = VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("type")).FirstOrDefault().String;
                                        if (!StrConstructie.Equals("N") && !StrConstructie.Equals("G"))
                                        {
                                            if (VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBergingWos);
                                            }
                                            // Looks at every Voorziening whose Onderdeel allows
                                            // coupling. A coupled one whose "ovl" value equals
                                            // this Voorziening's position in Voorzieningen
                                            // supplies brg_wos and mvd_niv. These replace the own
                                            // brg_wos read just above. If several match, the last
                                            // one in list order wins.
                                            foreach (Voorziening OptioneleVoorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.KoppelingMogelijk))
                                            {
                                                // IndexOf compares this Voorziening's zero-based
                                                // position with the integer stored under "ovl". A
                                                // Voorziening that is not in the list gets -1 and so
                                                // matches no coupled entry.
                                                if ((ViewModel.Input.Voorzieningen.IndexOf(VoorzieningOnderdeel)).Equals(OptioneleVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value))
                                                {
                                                    Double.TryParse(OptioneleVoorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBergingWos);
                                                    Double.TryParse(OptioneleVoorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblMaaiveldNiveau);
                                                }
                                            }
                                            // Fill fraction = (Vrz.vcht + Vrz.brg_sys at Tijdstip)
                                            // / ((brg_bak + vocht_brg) / 1000 * ref_opp). Example:
                                            // brg_bak 20, vocht_brg 5 and ref_opp 100 give a
                                            // capacity of 25 / 1000 * 100 = 2.5. A sum of 1.25
                                            // then gives 0.5, so the main rectangle is drawn half
                                            // its full height.
                                            DblMaximaal = (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / ((DblBergingBak + DblVochtBerging) / 1000 * DblReferentieOppervlak);
                                            // Fraction for the separate "wos" shape = Vrz.brg_wos
                                            // / ((brg_wos + mvd_niv) / 1000 * ref_opp). Example:
                                            // brg_wos 30, mvd_niv 10 and ref_opp 100 give 4.0 as
                                            // divisor, and a stored 1.0 gives 0.25.
                                            DblIndexAbsoluutBuiten = VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double.Value / ((DblBergingWos + DblMaaiveldNiveau) / 1000 * DblReferentieOppervlak);
                                            DblMaximaalAbsoluutBuiten = VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value / ((DblBergingWos + DblMaaiveldNiveau) / 1000 * DblReferentieOppervlak);
                                        }
                                        else
                                        {
                                            // Looks up the Voorziening whose Omschrijving equals
                                            // this one's Onderdeel.TopLaag. If there is one, its
                                            // element dimensions describe the box; otherwise this
                                            // Voorziening's own dimensions are used.
                                            Voorziening VoorzieningOnderlaag = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Onderdeel.TopLaag)).FirstOrDefault();
                                            if (VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblElementNiveau);
                                            }
                                            if (VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBodem);
                                            }
                                            if (VoorzieningOnderlaag == null)
                                            {
                                                // All three of elm_len, elm_bre and elm_hoo must be
                                                // present. If any is missing, DblMaximaal stays 0
                                                // and no main rectangle is drawn for this result.
                                                // They are read into DblBreedte, DblHoogte and
                                                // DblDikte in that order.
                                                if (VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null && VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null && VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                {
                                                    Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBreedte);
                                                    Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblHoogte);
                                                    Double.TryParse(VoorzieningOnderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblDikte);

                                                    // Fraction = (vcht + brg_sys) / (len/1000 * bre/1000
                                                    // * hoo/1000 * elm_por). Example: 2000, 1000, 500
                                                    // and elm_por 0.9 give 2 * 1 * 0.5 * 0.9 = 0.9. A
                                                    // stored 0.45 then fills half.
                                                    DblMaximaal = (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / (DblBreedte / 1000 * DblHoogte / 1000 * DblDikte / 1000 * DblBodem);
                                                }
                                            }
                                            else
                                            {
                                                if (VoorzieningOnderlaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null && VoorzieningOnderlaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null && VoorzieningOnderlaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                {
                                                    Double.TryParse(VoorzieningOnderlaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBreedte);
                                                    Double.TryParse(VoorzieningOnderlaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblHoogte);
                                                    Double.TryParse(VoorzieningOnderlaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblDikte);
                                                    // The box is widened by elm_niv on both sides in
                                                    // length and width, but deepened by elm_niv only
                                                    // once. Example: 2000 x 1000 x 500 with elm_niv 100
                                                    // becomes 2200 x 1200 x 600.
                                                    DblBreedte += 2 * DblElementNiveau;
                                                    DblHoogte += 2 * DblElementNiveau;
                                                    DblDikte += DblElementNiveau;

                                                    // The threshold is the volume of the bottom layer
                                                    // (full footprint, elm_niv thick, times porosity).
                                                    // Example with the sizes above and elm_por 0.9: 2.2
                                                    // * 1.2 * 0.1 * 0.9 = 0.2376. The comparison uses
                                                    // Vrz.brg_sys alone, while the fractions below use
                                                    // vcht + brg_sys.
                                                    if (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value > DblBreedte / 1000 * DblHoogte / 1000 * DblElementNiveau / 1000 * DblBodem)
                                                    {
                                                        // Above the threshold the bottom layer counts as
                                                        // full (DblMaximaal 1). The rest fills the ring
                                                        // between the outer box and the inner element over
                                                        // height DblDikte - elm_niv. Example: (2.2 * 1.2 -
                                                        // 2.0 * 1.0) * 0.5 * 0.9 = 0.288. A surplus of 0.144
                                                        // then gives DblIndexAbsoluut 0.5 for the two side
                                                        // strips.
                                                        DblIndexAbsoluut = (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value - DblBreedte / 1000 * DblHoogte / 1000 * DblElementNiveau / 1000 * DblBodem) / ((DblBreedte / 1000 * DblHoogte / 1000 * ((DblDikte - DblElementNiveau) / 1000) - (DblBreedte - 2 * DblElementNiveau) / 1000 * (DblHoogte - 2 * DblElementNiveau) / 1000 * ((DblDikte - DblElementNiveau) / 1000)) * DblBodem);
                                                        DblMaximaal = 1;
                                                    }
                                                    else
                                                    {
                                                        // At or below the threshold, only the bottom layer
                                                        // is partly filled. The fraction is (vcht + brg_sys)
                                                        // divided by that layer's volume, so 0.1188 in the
                                                        // example gives 0.5.
                                                        DblMaximaal = (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / (DblBreedte / 1000 * DblHoogte / 1000 * DblElementNiveau / 1000 * DblBodem);
                                                    }
                                                }
                                                else
                                                {
                                                    // Without dimensions on the TopLaag Voorziening, the
                                                    // capacity is elm_niv / 1000 * ref_opp * elm_por.
                                                    // Example: elm_niv 100, ref_opp 50 and porosity 1
                                                    // give 5.0.
                                                    DblMaximaal = (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / (DblElementNiveau / 1000 * DblReferentieOppervlak * DblBodem);
                                                }
                                            }
                                        }
                                        // Keeps the main fill and the wos fill at no more than
                                        // their shape's height. A positive volume over a zero
                                        // capacity gives +Infinity and is cut to 1 here. 0 / 0
                                        // gives NaN, which fails every > test, so nothing is
                                        // drawn.
                                        if (DblMaximaal > 1)
                                        {
                                            DblMaximaal = 1;
                                        }
                                        if (DblIndexAbsoluutBuiten > 1)
                                        {
                                            DblIndexAbsoluutBuiten = 1;
                                        }

                                        // Start values sit at the opposite extremes of the 0..1
                                        // range, so the first point always replaces them in the
                                        // min/max scans. The names do not match what they end up
                                        // holding: DblOppervlakRechtsWaterdicht receives the
                                        // largest Y (the shape's lowest edge on screen), and
                                        // DblOppervlakLinksWaterdicht the smallest Y (its top
                                        // edge).
                                        Double DblOppervlakLinks = 1;
                                        Double DblOppervlakRechts = 0;
                                        Double DblWandLinks = 0;
                                        Double DblWandRechts = 0;
                                        Double DblOppervlakRechtsWaterdicht = 0;
                                        Double DblOppervlakLinksWaterdicht = 1;
                                        Double DblFrameBreedte = 0;
                                        Double DblGrondhoogte = 0;
                                        Double DblIndex = 0;

                                        // One pass over the shape's points finds its horizontal
                                        // extent (DblOppervlakLinks/Rechts), its vertical extent,
                                        // and the two inner wall positions.
                                        foreach (System.Windows.Point Punt in ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving)).FirstOrDefault().Punten)
                                        {
                                            // Wall detection depends on point order. The first
                                            // point only moves DblOppervlakLinks off its start
                                            // value 1. The second point's X becomes DblWandLinks.
                                            // The first later point with X greater than that
                                            // becomes DblWandRechts. Example: (0.1,0.2),
                                            // (0.2,0.2), (0.2,0.8), (0.8,0.8), ... gives walls at
                                            // 0.2 and 0.8. A second point with X 0 leaves
                                            // DblWandLinks at 0, so the next point is tried.
                                            if (DblWandRechts.Equals(0) && !DblOppervlakLinks.Equals(1) && !DblWandLinks.Equals(0) && Punt.X > DblWandLinks)
                                            {
                                                DblWandRechts = Punt.X;
                                            }
                                            if (DblWandLinks.Equals(0) && !DblOppervlakLinks.Equals(1))
                                            {
                                                DblWandLinks = Punt.X;
                                            }
                                            if (Punt.X < DblOppervlakLinks)
                                            {
                                                DblOppervlakLinks = Punt.X;
                                            }
                                            if (Punt.X > DblOppervlakRechts)
                                            {
                                                DblOppervlakRechts = Punt.X;
                                            }
                                            if (Punt.Y > DblOppervlakRechtsWaterdicht)
                                            {
                                                DblOppervlakRechtsWaterdicht = Punt.Y;
                                            }
                                            if (Punt.Y < DblOppervlakLinksWaterdicht)
                                            {
                                                DblOppervlakLinksWaterdicht = Punt.Y;
                                            }
                                        }

                                        Int32 IntAantalPunten = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving)).FirstOrDefault().Punten.Count;
                                        // Only shapes without exactly 5 points get a frame level:
                                        // the Y of the last point that is neither the top nor the
                                        // bottom. Example: Y values 0.2, 0.5 and 0.9 give
                                        // DblFrameBreedte 0.5. A 5-point shape keeps 0, and the
                                        // full height is then used.
                                        if (!IntAantalPunten.Equals(5))
                                        {
                                            foreach (System.Windows.Point Punt in ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving)).FirstOrDefault().Punten)
                                            {
                                                if (!Punt.Y.Equals(DblOppervlakRechtsWaterdicht) && !Punt.Y.Equals(DblOppervlakLinksWaterdicht))
                                                {
                                                    DblFrameBreedte = Punt.Y;
                                                }
                                            }
                                        }

                                        // Main fill: width is the shape's full extent times
                                        // CanvasBreedte. The height is the fraction of the band
                                        // from the bottom edge up to the frame level, or up to the
                                        // top edge when there is no frame.
                                        if (DblMaximaal > 0)
                                        {
                                            DblGrondhoogte = (DblOppervlakRechts - DblOppervlakLinks) * CanvasBreedte;
                                            DblIndex = 0;
                                            if (!DblFrameBreedte.Equals(0))
                                            {
                                                // Example: bottom Y 0.9, frame 0.5, height 400,
                                                // DblSchaal 1.25 and DblMaximaal 0.5 give 0.5 * 0.4
                                                // * 400 * 1.25 = 100 px.
                                                DblIndex = DblMaximaal * (DblOppervlakRechtsWaterdicht - DblFrameBreedte) * CanvasHoogte * DblSchaal;
                                            }
                                            else
                                            {
                                                DblIndex = DblMaximaal * (DblOppervlakRechtsWaterdicht - DblOppervlakLinksWaterdicht) * CanvasHoogte * DblSchaal;
                                            }
                                            Rectangle = new System.Windows.Shapes.Rectangle();
                                            Rectangle.Width = DblGrondhoogte;
                                            Rectangle.Height = DblIndex;
                                            Rectangle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            Rectangle.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                            Rectangle.Fill = BrushKleur;
                                            Rectangle.Opacity = DblKleurOpacity;
                                            Rectangle.SnapsToDevicePixels = false;
                                            System.Windows.Controls.Canvas.SetLeft(Rectangle, (DblOppervlakLinks) * CanvasBreedte);
                                            // Canvas.SetBottom measures from the canvas bottom. (1
                                            // - 0.9) * 400 * 1.25 = 50 puts the rectangle on the
                                            // shape's lower edge, and the fill grows upward from
                                            // there.
                                            System.Windows.Controls.Canvas.SetBottom(Rectangle, (1 - DblOppervlakRechtsWaterdicht) * CanvasHoogte * DblSchaal);
                                            ActieveCanvas.Children.Add(Rectangle);
                                        }
                                        // When the ring above the bottom layer has water, two
                                        // equal-height strips are drawn beside the inner element,
                                        // each starting at the frame level and rising toward the
                                        // shape's top.
                                        if (DblIndexAbsoluut > 0)
                                        {
                                            // Left strip: from the shape's left edge to
                                            // DblWandLinks. Height example: frame 0.5, top 0.2,
                                            // DblIndexAbsoluut 0.4 give 0.4 * 0.3 * 400 * 1.25 =
                                            // 60 px. Its bottom, (1 - 0.5) * 500 = 250, meets the
                                            // top of a full main rectangle.
                                            DblGrondhoogte = (DblWandLinks - DblOppervlakLinks) * CanvasBreedte;
                                            DblIndex = DblIndexAbsoluut * (DblFrameBreedte - DblOppervlakLinksWaterdicht) * CanvasHoogte * DblSchaal;
                                            Rectangle = new System.Windows.Shapes.Rectangle();
                                            Rectangle.Width = DblGrondhoogte;
                                            Rectangle.Height = DblIndex;
                                            Rectangle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            Rectangle.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                            Rectangle.Fill = BrushKleur;
                                            Rectangle.Opacity = DblKleurOpacity;
                                            Rectangle.SnapsToDevicePixels = false;
                                            System.Windows.Controls.Canvas.SetLeft(Rectangle, (DblOppervlakLinks) * CanvasBreedte);
                                            System.Windows.Controls.Canvas.SetBottom(Rectangle, (1 - DblFrameBreedte) * CanvasHoogte * DblSchaal);
                                            ActieveCanvas.Children.Add(Rectangle);
                                            // Right strip: from DblWandRechts to the right edge.
                                            // It reuses DblIndex from the left strip, so both
                                            // strips always have the same height.
                                            DblGrondhoogte = (DblOppervlakRechts - DblWandRechts) * CanvasBreedte;
                                            Rectangle = new System.Windows.Shapes.Rectangle();
                                            Rectangle.Width = DblGrondhoogte;
                                            Rectangle.Height = DblIndex;
                                            Rectangle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            Rectangle.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                            Rectangle.Fill = BrushKleur;
                                            Rectangle.Opacity = DblKleurOpacity;
                                            Rectangle.SnapsToDevicePixels = false;
                                            System.Windows.Controls.Canvas.SetLeft(Rectangle, (DblWandRechts) * CanvasBreedte);
                                            System.Windows.Controls.Canvas.SetBottom(Rectangle, (1 - DblFrameBreedte) * CanvasHoogte * DblSchaal);
                                            ActieveCanvas.Children.Add(Rectangle);
                                        }
                                        // Drawn only when a second shape named after the
                                        // Voorziening plus " wos" exists and its fraction is
                                        // positive. This shape is measured by itself, so the
                                        // bounds are reset first.
                                        if (DblIndexAbsoluutBuiten > 0 && ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving + " wos")).FirstOrDefault() != null && !VoorzieningOnderdeel.Omschrijving.Equals("riool"))
                                        {
                                            DblOppervlakLinks = 1;
                                            DblOppervlakRechts = 0;
                                            DblOppervlakRechtsWaterdicht = 0;
                                            DblOppervlakLinksWaterdicht = 1;
                                            foreach (System.Windows.Point Punt in ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving + " wos")).FirstOrDefault().Punten)
                                            {
                                                if (Punt.X < DblOppervlakLinks)
                                                {
                                                    DblOppervlakLinks = Punt.X;
                                                }
                                                if (Punt.X > DblOppervlakRechts)
                                                {
                                                    DblOppervlakRechts = Punt.X;
                                                }
                                                if (Punt.Y > DblOppervlakRechtsWaterdicht)
                                                {
                                                    DblOppervlakRechtsWaterdicht = Punt.Y;
                                                }
                                                if (Punt.Y < DblOppervlakLinksWaterdicht)
                                                {
                                                    DblOppervlakLinksWaterdicht = Punt.Y;
                                                }

                                            }
                                            DblGrondhoogte = (DblOppervlakRechts - DblOppervlakLinks) * CanvasBreedte;
                                            // Base height = DblIndexAbsoluutBuiten times the wos
                                            // shape's full height. Vrz.brg_lst then adds its own
                                            // fraction of the same height on top.
                                            DblIndex = DblIndexAbsoluutBuiten * (DblOppervlakRechtsWaterdicht - DblOppervlakLinksWaterdicht) * CanvasHoogte * DblSchaal;
                                            if (DblMaximaalAbsoluutBuiten > 0)
                                            {
                                                DblIndex += DblMaximaalAbsoluutBuiten * (DblOppervlakRechtsWaterdicht - DblOppervlakLinksWaterdicht) * CanvasHoogte * DblSchaal;
                                                // The sum of bottom offset and height may not pass
                                                // the canvas top. Example: height 400, DblSchaal
                                                // 1.25, bottom Y 0.9 gives a bottom offset of 50, so
                                                // the height is capped at 350.
                                                if (DblIndex + (1 - DblOppervlakRechtsWaterdicht) * CanvasHoogte * DblSchaal > CanvasHoogte)
                                                {
                                                    DblIndex = CanvasHoogte - (1 - DblOppervlakRechtsWaterdicht) * CanvasHoogte * DblSchaal;
                                                }
                                            }
                                            Rectangle = new System.Windows.Shapes.Rectangle();
                                            Rectangle.Width = DblGrondhoogte;
                                            Rectangle.Height = DblIndex;
                                            Rectangle.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            Rectangle.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                            Rectangle.Fill = BrushKleur;
                                            Rectangle.Opacity = DblKleurOpacity;
                                            Rectangle.SnapsToDevicePixels = false;
                                            System.Windows.Controls.Canvas.SetLeft(Rectangle, (DblOppervlakLinks) * CanvasBreedte);
                                            System.Windows.Controls.Canvas.SetBottom(Rectangle, (1 - DblOppervlakRechtsWaterdicht) * CanvasHoogte * DblSchaal);
                                            ActieveCanvas.Children.Add(Rectangle);
                                        }

                                        // Step 0 is skipped because each test compares with step
                                        // Tijdstip - 1, which does not exist there.
                                        if (ViewModel.Input.ResultaatInstellingen.Tijdstip > 0)
                                        {
                                            // If Vrz.ovl or Vrz.mvd rose since the previous step,
                                            // BestemmingenTekenen is called for the
                                            // SysteemOnderdeel with the same description, with
                                            // only the first flag set. A rise in both still gives
                                            // one call.
                                            if (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.ovl")).FirstOrDefault().Double.Value > VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.ovl")).FirstOrDefault().Double.Value
                                                || VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.mvd")).FirstOrDefault().Double.Value > VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.mvd")).FirstOrDefault().Double.Value)
                                            {
                                                BestemmingenTekenen(ActieveCanvas, ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving)).FirstOrDefault(), true, false, false);
                                            }

                                            // A rise in Vrz.led1 gives a separate call with only
                                            // the second flag set, so one step can lead to as many
                                            // as three calls.
                                            if (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led1")).FirstOrDefault().Double.Value > VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led1")).FirstOrDefault().Double.Value)
                                            {
                                                BestemmingenTekenen(ActieveCanvas, ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving)).FirstOrDefault(), false, true, false);
                                            }
                                            // A rise in Vrz.led2 gives the call with only the
                                            // third flag set. A value that stays the same or falls
                                            // gives no call.
                                            if (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led2")).FirstOrDefault().Double.Value > VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led2")).FirstOrDefault().Double.Value)
                                            {
                                                BestemmingenTekenen(ActieveCanvas, ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOnderdeel.Omschrijving)).FirstOrDefault(), false, false, true);
                                            }
                                        }

                                        // The label is placed over all shapes whose description
                                        // contains this Voorziening's Omschrijving, so the bounds
                                        // are reset to the opposite extremes again.
                                        DblOppervlakLinks = 1;
                                        DblOppervlakRechts = 0;
                                        DblOppervlakRechtsWaterdicht = 0;
                                        DblOppervlakLinksWaterdicht = 1;
                                        DblFrameBreedte = 0;
                                        int IntZIndex = 0;

                                        // Contains rather than Equals pulls in the " wos" shape
                                        // and any other shape whose description contains this
                                        // text. Bounds are not reset between shapes, so the label
                                        // covers their combined box.
                                        foreach (SchematiseringOnderdeel SchematiseringOnderdeel in ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Contains(VoorzieningOnderdeel.Omschrijving)))
                                        {
                                            foreach (System.Windows.Point Punt in SchematiseringOnderdeel.Punten)
                                            {
                                                if (Punt.X < DblOppervlakLinks)
                                                {
                                                    DblOppervlakLinks = Punt.X;
                                                }
                                                if (Punt.X > DblOppervlakRechts)
                                                {
                                                    DblOppervlakRechts = Punt.X;
                                                }
                                                if (Punt.Y > DblOppervlakRechtsWaterdicht)
                                                {
                                                    DblOppervlakRechtsWaterdicht = Punt.Y;
                                                }
                                                if (Punt.Y < DblOppervlakLinksWaterdicht)
                                                {
                                                    DblOppervlakLinksWaterdicht = Punt.Y;
                                                }
                                            }

                                            IntAantalPunten = SchematiseringOnderdeel.Punten.Count;
                                            if (!IntAantalPunten.Equals(5))
                                            {
                                                foreach (System.Windows.Point Punt in SchematiseringOnderdeel.Punten)
                                                {
                                                    // The frame level is worked out again for each
                                                    // matching shape against the extremes gathered so
                                                    // far. A later shape without exactly 5 points
                                                    // overwrites the value from an earlier one.
                                                    if (!Punt.Y.Equals(DblOppervlakRechtsWaterdicht) && !Punt.Y.Equals(DblOppervlakLinksWaterdicht))
                                                    {
                                                        DblFrameBreedte = Punt.Y;
                                                    }
                                                }
                                            }

                                            // The label takes the Index of the last matching shape
                                            // as its Z-index, so it stacks with that shape.
                                            IntZIndex = SchematiseringOnderdeel.Index;
                                        }

                                        DblGrondhoogte = (DblOppervlakRechts - DblOppervlakLinks) * CanvasBreedte;
                                        DblIndex = 0;
                                        // The label height stops at the frame level when one was
                                        // found, so the number is centred in the lower band, not
                                        // over the whole shape.
                                        if (!DblFrameBreedte.Equals(0))
                                        {
                                            DblIndex = (DblOppervlakRechtsWaterdicht - DblFrameBreedte) * CanvasHoogte * DblSchaal;
                                        }
                                        else
                                        {
                                            DblIndex = (DblOppervlakRechtsWaterdicht - DblOppervlakLinksWaterdicht) * CanvasHoogte * DblSchaal;
                                        }

                                        System.Windows.Controls.Label Label = new System.Windows.Controls.Label();
                                        Label.Content = VoorzieningResultaat.Resultaten[0].Int;
                                        Label.ToolTip = VoorzieningResultaat.Resultaten[2].String;
                                        Label.Width = DblGrondhoogte;
                                        Label.Height = DblIndex;
                                        Label.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                        Label.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                        Label.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                                        Label.VerticalContentAlignment = System.Windows.VerticalAlignment.Center;
                                        // Zero padding together with centred content keeps the
                                        // number in the middle even when the shape is only a few
                                        // pixels high.
                                        Label.Padding = new System.Windows.Thickness(0);
                                        System.Windows.Controls.Panel.SetZIndex(Label, IntZIndex);
                                        System.Windows.Controls.Canvas.SetLeft(Label, (DblOppervlakLinks) * CanvasBreedte);
                                        System.Windows.Controls.Canvas.SetBottom(Label, (1 - DblOppervlakRechtsWaterdicht) * CanvasHoogte * DblSchaal);
                                        ActieveCanvas.Children.Add(Label);
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region "Lizard"
                    else
                    {
                        // Same result lookup and the same skip for ResultaatNummer 0 as in the
                        // GLG6 block.
                        ObservableCollection<VoorzieningResultaat> Resultaten = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;
                        if (Resultaten != null)
                        {
                            if (ResultaatNummer > 0)
                            {
                                // Only the Voorziening named exactly "element" is drawn in this
                                // block. Without it, nothing is drawn.
                                Voorziening InfiltratieVoorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals("element")).FirstOrDefault();

                                if (InfiltratieVoorziening != null)
                                {
                                    Double DblMaaiveldHoog = 0;
                                    Double DblNiveauLaag = 0;
                                    Double DblOnderlaagLaag = 0;
                                    Double DblMaaiveldLinks = 0;
                                    Double DblBobLinks = 0;
                                    Double DblNiveauLinks = 0;
                                    Double DblOnderlaagLinks = 0;
                                    Double DblMaaiveldRechts = 0;
                                    Double DblBobRechts = 0;
                                    Double DblNiveauRechts = 0;
                                    Double DblOnderlaagRechts = 0;
                                    Double DblMaaiveld = 0;
                                    Double DblBob = 0;
                                    Double DblNiveau = 0;
                                    Double DblElementHoogte = 0;
                                    int IntPositie = 0;
                                    int IntVorm = 0;
                                    // Both porosities default to 1, so stored volumes are used as
                                    // they are when elm_por is missing.
                                    Double DblPorositeit = 1;
                                    Double DblOnderlaagPorositeit = 1;

                                    if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                    {
                                        Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblPorositeit);
                                    }
                                    if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault() != null)
                                    {
                                        // elm_vrm is read only when elm_pos exists. Without
                                        // elm_pos, both IntPositie and IntVorm stay 0 and
                                        // DblElementHoogte stays 0.
                                        IntPositie = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault().Int.Value;
                                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault() != null)
                                        {
                                            IntVorm = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value;
                                            // The element height comes from elm_hoo when the shape
                                            // code is 0. Otherwise it comes from elm_dia at
                                            // position 0, or from elm_len at any other position.
                                            if (IntVorm.Equals(0))
                                            {
                                                if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                {
                                                    Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblElementHoogte);
                                                }
                                            }
                                            else
                                            {
                                                if (IntPositie.Equals(0))
                                                {
                                                    if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault() != null)
                                                    {
                                                        Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblElementHoogte);
                                                    }
                                                }
                                                else
                                                {
                                                    if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                                    {
                                                        Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblElementHoogte);
                                                    }
                                                }
                                            }
                                        }

                                        // At position 0 the levels come from the wells pt1..ptN.
                                        // The highest surface and the lowest level are kept, and
                                        // the first and last wells give the left and right values.
                                        // With a single well, that well gives both the left and the
                                        // right values.
                                        if (IntPositie.Equals(0))
                                        {
                                            for (int i = 0; i < InfiltratieVoorziening.Onderdeel.Putten; i++)
                                            {
                                                Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1) + "_mvd")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblMaaiveld);
                                                Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1) + "_bob")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBob);
                                                Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1) + "_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblNiveau);
                                                // The i == 0 test makes the first well set both
                                                // extremes, so negative levels are handled without a
                                                // sentinel. Example: wells with mvd 1.2, 1.5 and 1.1
                                                // give DblMaaiveldHoog 1.5.
                                                if (DblMaaiveld > DblMaaiveldHoog || i.Equals(0))
                                                {
                                                    DblMaaiveldHoog = DblMaaiveld;
                                                }
                                                if (DblNiveau < DblNiveauLaag || i.Equals(0))
                                                {
                                                    DblNiveauLaag = DblNiveau;
                                                }
                                                if (i.Equals(0))
                                                {
                                                    DblMaaiveldLinks = DblMaaiveld;
                                                    DblBobLinks = DblBob;
                                                    DblNiveauLinks = DblNiveau;
                                                }
                                                if (i.Equals(InfiltratieVoorziening.Onderdeel.Putten - 1))
                                                {
                                                    DblMaaiveldRechts = DblMaaiveld;
                                                    DblBobRechts = DblBob;
                                                    DblNiveauRechts = DblNiveau;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Away from position 0 there is one surface level.
                                            // DblNiveauLinks and DblNiveauRechts stay 0 in this
                                            // branch, and the fence and outline shapes below still
                                            // use them.
                                            Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblMaaiveld);
                                            DblMaaiveldHoog = DblMaaiveld;
                                            if (IntVorm.Equals(0))
                                            {
                                                Double.TryParse(InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblBobLinks);
                                                DblNiveauLaag = DblBobLinks;
                                                DblBobRechts = DblBobLinks;
                                            }
                                            else
                                            {
                                                // Bottom = surface minus element height / 1000.
                                                // Example: mvd_niv 2.0 and height 800 give 1.2 for
                                                // the lowest level and for both bottoms.
                                                DblNiveauLaag = DblMaaiveld - DblElementHoogte / 1000;
                                                DblBobLinks = DblMaaiveld - DblElementHoogte / 1000;
                                                DblBobRechts = DblMaaiveld - DblElementHoogte / 1000;
                                            }
                                        }

                                        // The underlayer is the Voorziening whose
                                        // Onderdeel.TopLaag names "element". The first match is
                                        // used.
                                        Voorziening OnderLaag = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();
                                        if (OnderLaag != null)
                                        {
                                            if (OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblOnderlaagPorositeit);
                                            }

                                            if (IntPositie.Equals(0))
                                            {
                                                // The underlayer's well levels give its lowest level
                                                // and its first value. The right value is taken at
                                                // index InfiltratieVoorziening.Onderdeel.Putten - 1,
                                                // the element's well count, not the underlayer's.
                                                for (int i = 0; i < OnderLaag.Onderdeel.Putten; i++)
                                                {
                                                    Double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1) + "_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblNiveau);
                                                    if (DblNiveau < DblOnderlaagLaag || i.Equals(0))
                                                    {
                                                        DblOnderlaagLaag = DblNiveau;
                                                    }
                                                    if (i.Equals(0))
                                                    {
                                                        DblOnderlaagLinks = DblNiveau;
                                                    }
                                                    if (i.Equals(InfiltratieVoorziening.Onderdeel.Putten - 1))
                                                    {
                                                        DblOnderlaagRechts = DblNiveau;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Away from position 0, one bod_niv sets the lowest
                                                // underlayer level. DblOnderlaagLinks and
                                                // DblOnderlaagRechts stay 0.
                                                Double.TryParse(OnderLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out DblNiveau);
                                                DblOnderlaagLaag = DblNiveau;
                                            }
                                        }

                                        Boolean BlnLinks = true;
                                        Boolean BlnRechts = true;
                                        // pt1_aan and ptN_aan (N = the element's well count)
                                        // switch the left and right end pieces. Each defaults to
                                        // true when its parameter is missing.
                                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault() != null)
                                        {
                                            BlnLinks = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault().Bool.Value;
                                        }
                                        if (InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + InfiltratieVoorziening.Onderdeel.Putten + "_aan")).FirstOrDefault() != null)
                                        {
                                            BlnRechts = InfiltratieVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + InfiltratieVoorziening.Onderdeel.Putten + "_aan")).FirstOrDefault().Bool.Value;
                                        }

                                        // Converts the element height once here. From now on it is
                                        // subtracted directly from levels in PointsMaximaBelow.
                                        DblElementHoogte = DblElementHoogte / 1000;

                                        VoorzieningResultaat InfiltratieResultaat = Resultaten.Where(Parameter => Parameter.Resultaten[2].String.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();
                                        // OnderLaag.Omschrijving is read inside the lambda. If
                                        // there is no underlayer and there are results, this
                                        // throws and ends the drawing through the outer catch.
                                        VoorzieningResultaat OnderLaagResultaat = Resultaten.Where(Parameter => Parameter.Resultaten[2].String.Equals(OnderLaag.Omschrijving)).FirstOrDefault();
                                        Double Volume = 0;
                                        Double OpperPhreaticLevel = 0;
                                        Double DblFactor = 0;
                                        // Every level is mapped to a Y between the element shape's
                                        // first two points: y = (P0.Y + (DblMaaiveldHoog - level)
                                        // / BelowDifference * (P1.Y - P0.Y)) * height. Example:
                                        // surface 2.0, lowest underlayer level -1.0, P0.Y 0.3,
                                        // P1.Y 0.9, height 400: level 0.5 gives (0.3 + 1.5 / 3 *
                                        // 0.6) * 400 = 240.
                                        Double BelowDifference = DblMaaiveldHoog - DblOnderlaagLaag;
                                        Double BreedteDeel = 0;
                                        Double DblLinksDeel = 0;

                                        SchematiseringOnderdeel SchematiseringElement = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(InfiltratieVoorziening.Omschrijving)).FirstOrDefault();
                                        SchematiseringOnderdeel SchematiseringOnderlaag = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals(OnderLaag.Omschrijving)).FirstOrDefault();
                                        SchematiseringOnderdeel SchematiseringGrond = ViewModel.Static.Instellingen.ActieveRekentool.Schematisering.Where(Parameter => Parameter.Omschrijving.Equals("grond")).FirstOrDefault();

                                        if (SchematiseringElement != null)
                                        {
                                            // The fill spans from the element shape's point 0 to
                                            // point 2 horizontally.
                                            BreedteDeel = SchematiseringElement.Punten[2].X - SchematiseringElement.Punten[0].X;
                                            DblLinksDeel = SchematiseringElement.Punten[0].X;
                                            if (!BlnLinks)
                                            {
                                                // Each switched-off end piece takes 0.15 of the
                                                // canvas width off the fill. Example: 0.2 to 0.8
                                                // with both ends off gives a start of 0.35 and a
                                                // width of 0.3.
                                                BreedteDeel -= 0.15;
                                                DblLinksDeel += 0.15;
                                            }
                                            if (!BlnRechts)
                                            {
                                                BreedteDeel -= 0.15;
                                            }
                                        }

                                        if (InfiltratieResultaat != null)
                                        {
                                            // Stored volume divided by porosity gives the volume
                                            // that is looked up in HoogteRelaties.
                                            Volume = InfiltratieResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / DblPorositeit;
                                            // The bracket search treats HoogteRelaties as ordered
                                            // by ascending Volume. OnderRelatie is the last entry
                                            // at or below the volume, and BovenRelatie is the
                                            // first entry at or above it.
                                            HoogteRelatie OnderRelatie = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= Volume).LastOrDefault();
                                            HoogteRelatie BovenRelatie = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= Volume).FirstOrDefault();
                                            // When several entries share OnderRelatie's volume,
                                            // the earliest of them is used. The list is built at
                                            // once, so OnderRelatie being null (volume below the
                                            // first entry) throws here and ends the drawing.
                                            ObservableCollection<HoogteRelatie> Temp = new ObservableCollection<HoogteRelatie>(InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(OnderRelatie.Volume)));
                                            if (Temp.Count > 0)
                                            {
                                                OnderRelatie = Temp.FirstOrDefault();
                                            }
                                            // Above the last table volume no upper entry exists,
                                            // so the last entry is used as the upper one.
                                            if (BovenRelatie == null && Volume >= InfiltratieVoorziening.HoogteRelaties.LastOrDefault().Volume)
                                            {
                                                BovenRelatie = InfiltratieVoorziening.HoogteRelaties.LastOrDefault();
                                            }
                                            if (!BovenRelatie.Volume.Equals(OnderRelatie.Volume))
                                            {
                                                // Linear factor between the two entries. When both
                                                // have the same volume (exact hit or end of table),
                                                // the factor is 0 and the lower entry's height is
                                                // used.
                                                DblFactor = (Volume - OnderRelatie.Volume) / (BovenRelatie.Volume - OnderRelatie.Volume);
                                            }
                                            else
                                            {
                                                DblFactor = 0;
                                            }
                                            // Example: table (0, -1.0), (10, 0.0), (20, 0.5) and
                                            // volume 15 give factor 0.5 and level 0.25. With
                                            // volumes 0, 10, 10, 20, a volume of 10 takes the
                                            // second entry's height.
                                            OpperPhreaticLevel = OnderRelatie.HoogteNAP + (BovenRelatie.HoogteNAP - OnderRelatie.HoogteNAP) * DblFactor;

                                            // The same interpolation runs on the value stored
                                            // under Maxima for this step, which gives a second
                                            // level for the dashed line.
                                            Double MaximaVolume = InfiltratieResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Maxima.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / DblPorositeit;
                                            HoogteRelatie MaximaOnderRelatie = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= MaximaVolume).LastOrDefault();
                                            HoogteRelatie MaximaBovenRelatie = InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= MaximaVolume).FirstOrDefault();
                                            ObservableCollection<HoogteRelatie> MaximaTemp = new ObservableCollection<HoogteRelatie>(InfiltratieVoorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(MaximaOnderRelatie.Volume)));
                                            if (MaximaTemp.Count > 0)
                                            {
                                                MaximaOnderRelatie = MaximaTemp.FirstOrDefault();
                                            }
                                            if (MaximaBovenRelatie == null && MaximaVolume >= InfiltratieVoorziening.HoogteRelaties.LastOrDefault().Volume)
                                            {
                                                MaximaBovenRelatie = InfiltratieVoorziening.HoogteRelaties.LastOrDefault();
                                            }
                                            if (!MaximaBovenRelatie.Volume.Equals(MaximaOnderRelatie.Volume))
                                            {
                                                DblFactor = (MaximaVolume - MaximaOnderRelatie.Volume) / (MaximaBovenRelatie.Volume - MaximaOnderRelatie.Volume);
                                            }
                                            else
                                            {
                                                DblFactor = 0;
                                            }
                                            Double MaximaPhreaticLevel = MaximaOnderRelatie.HoogteNAP + (MaximaBovenRelatie.HoogteNAP - MaximaOnderRelatie.HoogteNAP) * DblFactor;

                                            // The dashed black line for the Maxima level is drawn
                                            // only when that level lies above DblNiveauLaag,
                                            // across the same width as the fill.
                                            if (MaximaPhreaticLevel - DblNiveauLaag > 0)
                                            {
                                                System.Windows.Shapes.Polyline Polyline = new System.Windows.Shapes.Polyline();
                                                Polyline.Points = new System.Windows.Media.PointCollection()
                                                {
                                                    new System.Windows.Point(DblLinksDeel * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - MaximaPhreaticLevel) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte),
                                                    new System.Windows.Point((DblLinksDeel + BreedteDeel) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - MaximaPhreaticLevel) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte)
                                                };
                                                Polyline.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                Polyline.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                Polyline.Stroke = System.Windows.Media.Brushes.Black;
                                                Polyline.StrokeThickness = 2;
                                                Polyline.StrokeDashArray.Add(4);
                                                Polyline.StrokeDashArray.Add(2);
                                                System.Windows.Media.RenderOptions.SetEdgeMode(Polyline, System.Windows.Media.EdgeMode.Aliased);
                                                // Z-index 97 puts the dashed line below the fills at
                                                // 98 where they overlap.
                                                System.Windows.Controls.Panel.SetZIndex(Polyline, 97);
                                                ActieveCanvas.Children.Add(Polyline);
                                            }
                                            System.Windows.Shapes.Polygon Polygon = new System.Windows.Shapes.Polygon();
                                            // A four-point polygon from DblNiveauLaag up to the
                                            // current level, across the possibly shortened width.
                                            // It uses the shared translucent brush at Z-index 98.
                                            Polygon.Points = new System.Windows.Media.PointCollection()
                                            {
                                                new System.Windows.Point(DblLinksDeel * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLaag) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte),
                                                new System.Windows.Point(DblLinksDeel * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - OpperPhreaticLevel) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte),
                                                new System.Windows.Point((DblLinksDeel + BreedteDeel) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - OpperPhreaticLevel) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte),
                                                new System.Windows.Point((DblLinksDeel + BreedteDeel) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLaag) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte)
                                            };
                                            Polygon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            Polygon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                            Polygon.Fill = BrushKleur;
                                            Polygon.Opacity = DblKleurOpacity;
                                            Polygon.SnapsToDevicePixels = false;
                                            System.Windows.Media.RenderOptions.SetEdgeMode(Polygon, System.Windows.Media.EdgeMode.Aliased);
                                            System.Windows.Controls.Panel.SetZIndex(Polygon, 98);
                                            ActieveCanvas.Children.Add(Polygon);

                                            System.Windows.Media.PointCollection PointsFence = new System.Windows.Media.PointCollection();
                                            Boolean PointsForm = true;
                                            // The end piece goes on the side with the higher
                                            // bottom: left when DblBobLinks is greater, otherwise
                                            // right (this includes equal bottoms). It is a
                                            // 0.15-wide block between that side's level and its
                                            // bottom. A switched-off side draws no end piece.
                                            if (DblBobLinks > DblBobRechts)
                                            {
                                                if (BlnLinks)
                                                {
                                                    PointsFence.Add(new System.Windows.Point(SchematiseringElement.Punten[0].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                    PointsFence.Add(new System.Windows.Point(SchematiseringElement.Punten[0].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                    PointsFence.Add(new System.Windows.Point((SchematiseringElement.Punten[0].X + 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                    PointsFence.Add(new System.Windows.Point((SchematiseringElement.Punten[0].X + 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                }
                                                else
                                                {
                                                    PointsForm = false;
                                                }
                                            }
                                            else
                                            {
                                                if (BlnRechts)
                                                {
                                                    PointsFence.Add(new System.Windows.Point((SchematiseringElement.Punten[2].X - 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                    PointsFence.Add(new System.Windows.Point((SchematiseringElement.Punten[2].X - 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                    PointsFence.Add(new System.Windows.Point(SchematiseringElement.Punten[2].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                    PointsFence.Add(new System.Windows.Point(SchematiseringElement.Punten[2].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                                }
                                                else
                                                {
                                                    PointsForm = false;
                                                }
                                            }
                                            if (PointsForm)
                                            {
                                                // The same points are drawn twice at Z-index 98:
                                                // first in the element's own colour, then the
                                                // translucent fill on top. Children with equal
                                                // Z-index are stacked in the order they are added.
                                                Polygon = new System.Windows.Shapes.Polygon();
                                                Polygon.Points = PointsFence;
                                                Polygon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                Polygon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                Polygon.Fill = SchematiseringElement.Kleur;
                                                Polygon.SnapsToDevicePixels = false;
                                                System.Windows.Media.RenderOptions.SetEdgeMode(Polygon, System.Windows.Media.EdgeMode.Aliased);
                                                System.Windows.Controls.Panel.SetZIndex(Polygon, 98);
                                                ActieveCanvas.Children.Add(Polygon);

                                                Polygon = new System.Windows.Shapes.Polygon();
                                                Polygon.Points = PointsFence;
                                                Polygon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                Polygon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                Polygon.Fill = BrushKleur;
                                                Polygon.Opacity = DblKleurOpacity;
                                                Polygon.SnapsToDevicePixels = false;
                                                System.Windows.Media.RenderOptions.SetEdgeMode(Polygon, System.Windows.Media.EdgeMode.Aliased);
                                                System.Windows.Controls.Panel.SetZIndex(Polygon, 98);
                                                ActieveCanvas.Children.Add(Polygon);
                                            }

                                            // Measured water levels are drawn at the simulation
                                            // start time plus Tijdstip minutes, for every
                                            // measuring point of the active project.
                                            DateTime DatumBegin = ViewModel.Static.Instellingen.ActieveSimulatie.DatumBegin;
                                            foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
                                            {
                                                // Voor is the last measurement at or before that
                                                // time, and Na the first at or after it. Outside the
                                                // measured range one of them is null and no line is
                                                // drawn.
                                                Meetwaarde Voor = Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum <= DatumBegin.AddMinutes(ViewModel.Input.ResultaatInstellingen.Tijdstip)).LastOrDefault();
                                                Meetwaarde Na = Meetpunt.Meetwaarden.Where(Parameter => Parameter.Datum >= DatumBegin.AddMinutes(ViewModel.Input.ResultaatInstellingen.Tijdstip)).FirstOrDefault();
                                                if (Na != null && Voor != null)
                                                {
                                                    Double DblTijd = 0;
                                                    if (!Na.Datum.Equals(Voor.Datum))
                                                    {
                                                        TimeSpan Difference = (DatumBegin.AddMinutes(ViewModel.Input.ResultaatInstellingen.Tijdstip) - Voor.Datum);
                                                        // Linear interpolation in time. Example: 0.2 at
                                                        // 10:00 and 0.5 at 10:30 give factor 1/3 at 10:10,
                                                        // so 0.3. Equal dates use factor 0.
                                                        DblTijd = Difference.TotalMinutes / (Na.Datum - Voor.Datum).TotalMinutes;
                                                    }
                                                    else
                                                    {
                                                        DblTijd = 0;
                                                    }
                                                    Double WaterstandNAP = Voor.WaterstandNAP + (Na.WaterstandNAP - Voor.WaterstandNAP) * DblTijd;
                                                    // Levels of 0 or below are not drawn.
                                                    if (WaterstandNAP > 0)
                                                    {
                                                        // The line colour is bound to the measuring point's
                                                        // Kleur through ColorBrushConverter, not copied, so
                                                        // the line follows that property instead of a fixed
                                                        // brush.
                                                        System.Windows.Data.Binding KleurBinding = new System.Windows.Data.Binding();
                                                        KleurBinding.Source = Meetpunt;
                                                        KleurBinding.Path = new System.Windows.PropertyPath("Kleur");
                                                        KleurBinding.ValidatesOnExceptions = true;
                                                        KleurBinding.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                                                        KleurBinding.Mode = System.Windows.Data.BindingMode.TwoWay;
                                                        KleurBinding.Converter = new ColorBrushConverter();

                                                        System.Windows.Shapes.Polyline Polyline = new System.Windows.Shapes.Polyline();
                                                        Polyline.Points = new System.Windows.Media.PointCollection()
                                                        {
                                                            new System.Windows.Point(DblLinksDeel * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - WaterstandNAP) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte),
                                                            new System.Windows.Point((DblLinksDeel + BreedteDeel) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - WaterstandNAP) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte)
                                                        };
                                                        Polyline.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                        Polyline.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                        Polyline.StrokeThickness = 1;
                                                        Polyline.StrokeDashArray.Add(4);
                                                        Polyline.StrokeDashArray.Add(4);
                                                        Polyline.SetBinding(System.Windows.Shapes.Shape.StrokeProperty, KleurBinding);
                                                        System.Windows.Controls.Panel.SetZIndex(Polyline, 98);
                                                        System.Windows.Media.RenderOptions.SetEdgeMode(Polyline, System.Windows.Media.EdgeMode.Aliased);
                                                        ActieveCanvas.Children.Add(Polyline);
                                                    }
                                                }
                                            }

                                            // PointsBelow outlines the lower parts under the end
                                            // pieces. PointsMaximaBelow outlines a block from each
                                            // bottom plus the element height up to that side's
                                            // surface level, with 0.15 insets.
                                            System.Windows.Media.PointCollection PointsBelow = new System.Windows.Media.PointCollection();
                                            System.Windows.Media.PointCollection PointsMaximaBelow = new System.Windows.Media.PointCollection();

                                            // Eight points: up the left edge from the lowest level
                                            // to the left level, across 0.15, down to the left
                                            // bottom, over to the right bottom, up to the right
                                            // level, out to the right edge, then down to the
                                            // lowest level.
                                            PointsBelow.Add(new System.Windows.Point(SchematiseringElement.Punten[0].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLaag) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsBelow.Add(new System.Windows.Point(SchematiseringElement.Punten[0].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[0].X + 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[0].X + 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[2].X - 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[2].X - 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsBelow.Add(new System.Windows.Point(SchematiseringElement.Punten[2].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsBelow.Add(new System.Windows.Point(SchematiseringElement.Punten[2].X * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblNiveauLaag) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));

                                            // Subtracting DblElementHoogte in the mapping places
                                            // that edge at bottom + element height. Example:
                                            // bottom 1.2 and height 0.8 put it at level 2.0.
                                            PointsMaximaBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[0].X + 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobLinks - DblElementHoogte) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsMaximaBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[0].X + 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblMaaiveldLinks) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsMaximaBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[2].X - 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblMaaiveldRechts) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            PointsMaximaBelow.Add(new System.Windows.Point((SchematiseringElement.Punten[2].X - 0.15) * CanvasBreedte, (SchematiseringElement.Punten[0].Y + (DblMaaiveldHoog - DblBobRechts - DblElementHoogte) / BelowDifference * (SchematiseringElement.Punten[1].Y - SchematiseringElement.Punten[0].Y)) * CanvasHoogte));
                                            // Both outlines are drawn only at position 0, in the
                                            // underlayer's colour. If there is no underlayer
                                            // shape, reading Kleur throws and ends the drawing.
                                            if (IntPositie.Equals(0))
                                            {
                                                Polygon = new System.Windows.Shapes.Polygon();
                                                Polygon.Points = PointsBelow;
                                                Polygon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                Polygon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                Polygon.Fill = SchematiseringOnderlaag.Kleur;
                                                Polygon.SnapsToDevicePixels = false;
                                                System.Windows.Controls.Panel.SetZIndex(Polygon, 98);
                                                System.Windows.Media.RenderOptions.SetEdgeMode(Polygon, System.Windows.Media.EdgeMode.Aliased);
                                                ActieveCanvas.Children.Add(Polygon);

                                                Polygon = new System.Windows.Shapes.Polygon();
                                                Polygon.Points = PointsMaximaBelow;
                                                Polygon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                Polygon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                Polygon.Fill = SchematiseringOnderlaag.Kleur;
                                                Polygon.SnapsToDevicePixels = false;
                                                System.Windows.Controls.Panel.SetZIndex(Polygon, 98);
                                                System.Windows.Media.RenderOptions.SetEdgeMode(Polygon, System.Windows.Media.EdgeMode.Aliased);
                                                ActieveCanvas.Children.Add(Polygon);
                                            }
                                        }

                                        // The underlayer is filled like the element but at Z-index
                                        // 99, which puts it above everything drawn at 98. It uses
                                        // its own porosity (DblOnderlaagPorositeit, default 1) and its
                                        // own height table.
                                        if (SchematiseringOnderlaag != null)
                                        {
                                            // The underlayer volume goes through the same bracket
                                            // lookup, with its own HoogteRelaties and porosity. A
                                            // volume below its first entry throws in the same way.
                                            if (OnderLaagResultaat != null)
                                            {
                                                Volume = OnderLaagResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / DblOnderlaagPorositeit;
                                                HoogteRelatie OnderRelatie = OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume <= Volume).LastOrDefault();
                                                HoogteRelatie BovenRelatie = OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume >= Volume).FirstOrDefault();
                                                ObservableCollection<HoogteRelatie> Temp = new ObservableCollection<HoogteRelatie>(OnderLaag.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(OnderRelatie.Volume)));
                                                if (Temp.Count > 0)
                                                {
                                                    OnderRelatie = Temp.FirstOrDefault();
                                                }
                                                if (BovenRelatie == null && Volume >= OnderLaag.HoogteRelaties.LastOrDefault().Volume)
                                                {
                                                    BovenRelatie = OnderLaag.HoogteRelaties.LastOrDefault();
                                                }
                                                if (!BovenRelatie.Volume.Equals(OnderRelatie.Volume))
                                                {
                                                    DblFactor = (Volume - OnderRelatie.Volume) / (BovenRelatie.Volume - OnderRelatie.Volume);
                                                }
                                                else
                                                {
                                                    DblFactor = 0;
                                                }
                                                OpperPhreaticLevel = OnderRelatie.HoogteNAP + (BovenRelatie.HoogteNAP - OnderRelatie.HoogteNAP) * DblFactor;

                                                // The underlayer fill uses the underlayer shape's
                                                // P0.Y and P1.Y but the element's DblMaaiveldHoog
                                                // and BelowDifference. A level equal to
                                                // DblOnderlaagLaag therefore maps to the underlayer
                                                // shape's P1.Y.
                                                System.Windows.Media.PointCollection PointsBelow = new System.Windows.Media.PointCollection();
                                                PointsBelow.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[0].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagLaag) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsBelow.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[0].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - OpperPhreaticLevel) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsBelow.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[2].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - OpperPhreaticLevel) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsBelow.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[2].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagLaag) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                System.Windows.Shapes.Polygon Polygon = new System.Windows.Shapes.Polygon();
                                                Polygon.Points = PointsBelow;
                                                Polygon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                Polygon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                Polygon.Fill = BrushKleur;
                                                Polygon.Opacity = DblKleurOpacity;
                                                Polygon.SnapsToDevicePixels = false;
                                                System.Windows.Media.RenderOptions.SetEdgeMode(Polygon, System.Windows.Media.EdgeMode.Aliased);
                                                System.Windows.Controls.Panel.SetZIndex(Polygon, 99);
                                                ActieveCanvas.Children.Add(Polygon);

                                                // Six points: up the left edge to DblOnderlaagLinks,
                                                // in by 0.225 of the width, across to the right
                                                // inset at DblOnderlaagRechts, out to the right
                                                // edge, then down to the lowest level.
                                                System.Windows.Media.PointCollection PointsFence = new System.Windows.Media.PointCollection();
                                                PointsFence.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[0].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagLaag) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsFence.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[0].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagLinks) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsFence.Add(new System.Windows.Point((SchematiseringOnderlaag.Punten[0].X + 0.225) * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagLinks) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsFence.Add(new System.Windows.Point((SchematiseringOnderlaag.Punten[2].X - 0.225) * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagRechts) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsFence.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[2].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagRechts) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                PointsFence.Add(new System.Windows.Point(SchematiseringOnderlaag.Punten[2].X * CanvasBreedte, (SchematiseringOnderlaag.Punten[0].Y + (DblMaaiveldHoog - DblOnderlaagLaag) / BelowDifference * (SchematiseringOnderlaag.Punten[1].Y - SchematiseringOnderlaag.Punten[0].Y)) * CanvasHoogte));
                                                // At position 0 this outline is filled with the
                                                // "grond" colour at Z-index 99, after the
                                                // translucent fill, so it covers the fill where they
                                                // overlap.
                                                if (IntPositie.Equals(0))
                                                {
                                                    Polygon = new System.Windows.Shapes.Polygon();
                                                    Polygon.Points = PointsFence;
                                                    Polygon.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                    Polygon.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                    Polygon.Fill = SchematiseringGrond.Kleur;
                                                    Polygon.SnapsToDevicePixels = false;
                                                    System.Windows.Controls.Panel.SetZIndex(Polygon, 99);
                                                    System.Windows.Media.RenderOptions.SetEdgeMode(Polygon, System.Windows.Media.EdgeMode.Aliased);
                                                    ActieveCanvas.Children.Add(Polygon);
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
            catch (NullReferenceException)
            {

            }
            catch (ArgumentException)
            {

            }
        }
    }
}
