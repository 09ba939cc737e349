/*
 * Draws a cross-section sketch onto a WPF canvas from the active tool's list of schematic parts.
 * Each part becomes a filled polygon or a line, and its visibility is bound back to that part's
 * Zichtbaar flag. Parts whose matching provision has Actief false are skipped. Normally the stored
 * fractional points are stretched so the topmost point touches the top edge. When the tool sets
 * SchematiseringOverride, a matched part's outline is rebuilt from levels read out of a
 * provision's named parameters, and those levels sit in locals shared across the whole loop.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using System.Windows.Shapes;
using MahApps.Metro.Controls;
using System.Globalization;
using System.Windows.Data;

namespace RalsaTec
{
    public partial class ResultaatTab : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Works as an event handler and reads neither sender nor e, so any event that should
        /// redraw the sketch can call it. Every call rebuilds all shapes from scratch. Nothing is
        /// kept between calls except what lives in the view model.
        /// </summary>
        private void SchematiseringTekenen(object sender, EventArgs e)
        {
            Canvas canvas = SchematiseringCanvas;
            // Clearing first removes every shape from the previous call, including the extra
            // overflow and excavation shapes. Without it, each redraw would stack a new copy on
            // top of the old ones.
            canvas.Children.Clear();
            // Layout rounding snaps positions to whole device pixels. Together with the aliased
            // edge mode set on each shape below, it keeps thin strokes and fills sharp.
            canvas.UseLayoutRounding = true;
            // When there is no active tool, or the tool has no Schematisering, nothing more
            // happens. The canvas has already been cleared, so the result is a blank canvas.
            Rekentool m_ActieveRekentool = ViewModel.Static.Instellingen.ActieveRekentool;

            // Every stored point is a fraction of these two sizes. WPF reports ActualWidth and
            // ActualHeight as 0 until the canvas has been laid out, so a call before that puts
            // every point at the origin.
            double canvasWidth = canvas.ActualWidth;
            double canvasHeight = canvas.ActualHeight;
            // The vertical stretch for stored points. The search below lowers minYpunt to the
            // smallest Y under 1 and sets the factor to 1 / (1 - that Y). If no stored point has a
            // Y below 1, the factor stays 0 and every stretched point gets Y 0.
            double yScaleFactor = 0;
            double minYpunt = 1;
            if (m_ActieveRekentool != null)
            {
                if (m_ActieveRekentool.Schematisering != null)
                {
                    // These levels are declared outside the part loop and are never reset per
                    // part. Each override part overwrites the ones its branch reaches. A part
                    // whose branch skips a value keeps the previous part's value, and the special
                    // ground outline near the end reads whatever earlier parts left here.
                    double AanvangspeilHoogste = 0;
                    double minimaalPeil = 0;
                    double peilVerschil = 0;
                    double AanvangspeilMvdLinks = 0;
                    double AanvangspeilMvdRechts = 0;
                    foreach (SchematiseringOnderdeel schematiseringOnderdeel in m_ActieveRekentool.Schematisering)
                    {
                        // Scans every stored point of every part, including parts that will be
                        // skipped later, for the smallest Y. Example: a smallest Y of 0.2 gives a
                        // factor of 1 / 0.8 = 1.25, so the stretch maps Y 0.2 to 0 and Y 1 to the
                        // full height. A negative smallest Y such as -0.5 gives 1 / 1.5, which
                        // shrinks the sketch to fit.
                        foreach (Point punt in schematiseringOnderdeel.Punten)
                        {
                            if(punt.Y < minYpunt)
                            {
                                minYpunt = punt.Y;
                                // The factor is recomputed each time a lower Y is found, so after
                                // the scan it belongs to the final minimum.
                                yScaleFactor = 1 / (1 - punt.Y);
                            }
                        }
                    }

                    foreach (SchematiseringOnderdeel schematiseringOnderdeel in m_ActieveRekentool.Schematisering)
                    {
                        // A part is drawn unless a provision with the same description exists and
                        // has Actief false. A part with no matching provision is always drawn, and
                        // only the first match by description counts.
                        bool Tekenen = true;
                        if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(schematiseringOnderdeel.Omschrijving)).FirstOrDefault() != null)
                        {
                            if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(schematiseringOnderdeel.Omschrijving)).FirstOrDefault().Actief == false)
                            {
                                Tekenen = false;
                            }
                        }
                        if (Tekenen)
                        {
                            // Each part gets a fresh point list. Whichever branch fills it, the
                            // list becomes the Points of the shape added at the end of the loop
                            // body.
                            PointCollection punten = new PointCollection();

                            // A system part with the same description decides the path. With a
                            // match, the part is drawn from its stored points or rebuilt from
                            // parameter levels. Without a match, it goes to the final branch,
                            // which handles the ground outline and plain stretched points.
                            SysteemOnderdeel systeemOnderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(schematiseringOnderdeel.Omschrijving)).FirstOrDefault();
                            if (systeemOnderdeel != null)
                            {
                                // With the override off, a matched part is drawn from its stored
                                // points alone and no parameter is read.
                                if (ViewModel.Static.Instellingen.ActieveRekentool.SchematiseringOverride == false)
                                {
                                    foreach (Point punt in schematiseringOnderdeel.Punten)
                                    {
                                        // Y becomes (Y - minYpunt) * yScaleFactor * canvasHeight
                                        // and X becomes X * canvasWidth. Example with minYpunt
                                        // 0.2, factor 1.25 and a canvas 400 high: a stored Y of
                                        // 0.6 gives 0.4 * 1.25 * 400 = 200, the middle of the
                                        // canvas.
                                        punten.Add(new Point { X = punt.X * canvasWidth, Y = punt.Y * canvasHeight * yScaleFactor - minYpunt * yScaleFactor * canvasHeight });
                                    }
                                }
                                else
                                {
                                    double schematiseringPuntMaxY = 1;
                                    double schematiseringPuntMinY = 0;
                                    foreach (Point schematiseringOnderdeelPunt in schematiseringOnderdeel.Punten)
                                    {
                                        if (schematiseringOnderdeelPunt.Y < schematiseringPuntMaxY)
                                        {
                                            schematiseringPuntMaxY = schematiseringOnderdeelPunt.Y;
                                        }
                                        if (schematiseringOnderdeelPunt.Y > schematiseringPuntMinY)
                                        {
                                            schematiseringPuntMinY = schematiseringOnderdeelPunt.Y;
                                        }
                                    }

                                    // The left and right values hold the first and last well of a
                                    // provision, or one shared value when the provision has a
                                    // single level. They start at 0. Double.TryParse also writes 0
                                    // when a text does not parse, so an unparsable level behaves
                                    // as 0.
                                    double topLaagMaterialenTabelMaaiveldLinks = 0;
                                    double topLaagMaterialenTabelBodemniveauLinks = 0;
                                    double topLaagMaterialenTabelMaaiveldRechts = 0;
                                    double topLaagMaterialenTabelBodemniveauRechts = 0;
                                    double infiltratieLaagMaterialenTabelMvdNiv = 0;
                                    double infiltratieLaagMaterialenTabelMaaiveld = 0;
                                    double infiltratieLaagMaterialenTabelBodemniveau = 0;

                                    double infiltratieLaagMaterialenTabelHoogte = 0;

                                    // Element type 0 is the per-well case: the pt1, pt2 and
                                    // following parameters are looped up to Putten. Any other
                                    // value reads single mvd_niv and bod_niv values instead. The
                                    // type stays 0 when no elm_pos parameter is found, so such a
                                    // provision takes the per-well path wherever that path is
                                    // reached.
                                    int infiltratieLaagMaterialenTabelElementType = 0;
                                    int infiltratieLaagMaterialenTabelIsVrm = 0;

                                    // Everything else on the override path depends on a provision
                                    // matching this part's description. If there is none, punten
                                    // stays empty, and an empty shape that draws nothing is still
                                    // added with its binding.
                                    Voorziening materialenTabelTopLaagObject = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(systeemOnderdeel.Omschrijving)).FirstOrDefault();
                                    if (materialenTabelTopLaagObject != null)
                                    {
                                        // When the provision's Onderdeel has Grondverbetering set,
                                        // the mvd levels and the element type come from the
                                        // provision named by its TopLaag. The bottom levels still
                                        // come from this provision's own wells or its bod_niv.
                                        if (materialenTabelTopLaagObject.Onderdeel.Grondverbetering)
                                        {
                                            // TopLaag is matched against provision descriptions.
                                            // If no provision carries that description, no level
                                            // is read and the shared levels keep the values
                                            // earlier parts left.
                                            Voorziening materialenTabelInfiltratiesLaag = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(materialenTabelTopLaagObject.Onderdeel.TopLaag)).FirstOrDefault();
                                            if (materialenTabelInfiltratiesLaag != null)
                                            {
                                                if(materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault() != null)
                                                {
                                                    // Type, vrm flag and element size are read from the
                                                    // TopLaag provision, and only when it has an elm_pos
                                                    // parameter. Without one, the type stays 0 and the
                                                    // bottom-level loop further down still runs in its
                                                    // per-well form.
                                                    infiltratieLaagMaterialenTabelElementType = materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault().Int.Value;
                                                    if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                                    {
                                                        // Walks the wells in order. The first well always
                                                        // sets the highest level, because of the i.Equals(0)
                                                        // test, so the starting 0 never wins against levels
                                                        // that are all below 0. The first well gives the
                                                        // left level and the last well gives the right
                                                        // level. With only one well, that well gives both.
                                                        for (int i = 0; i < materialenTabelInfiltratiesLaag.Onderdeel.Putten; i++)
                                                        {
                                                            // Unlike elm_pos, the per-well parameters are not
                                                            // checked for presence. Every pt{n}_mvd from pt1 up
                                                            // to this provision's Putten count must exist.
                                                            // Parsing uses the invariant culture, so a decimal
                                                            // point is expected. With Putten 0 the loop does not
                                                            // run, and all three levels keep their earlier
                                                            // values.
                                                            Double.TryParse(materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_mvd")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelMvdNiv);
                                                            if (infiltratieLaagMaterialenTabelMvdNiv > AanvangspeilHoogste || i.Equals(0))
                                                            {
                                                                AanvangspeilHoogste = infiltratieLaagMaterialenTabelMvdNiv;
                                                            }
                                                            if (i.Equals(0))
                                                            {
                                                                AanvangspeilMvdLinks = infiltratieLaagMaterialenTabelMvdNiv;
                                                            }
                                                            if (i.Equals(materialenTabelInfiltratiesLaag.Onderdeel.Putten - 1))
                                                            {
                                                                AanvangspeilMvdRechts = infiltratieLaagMaterialenTabelMvdNiv;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With a non-zero type, one mvd_niv value stands for
                                                        // the highest, left and right level alike, so the
                                                        // outline's top edge comes out flat.
                                                        Double.TryParse(materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelMvdNiv);
                                                        AanvangspeilHoogste = infiltratieLaagMaterialenTabelMvdNiv;
                                                        AanvangspeilMvdLinks = infiltratieLaagMaterialenTabelMvdNiv;
                                                        AanvangspeilMvdRechts = infiltratieLaagMaterialenTabelMvdNiv;
                                                    }
                                                    if (materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault() != null)
                                                    {
                                                        // The element size is chosen by vrm flag and type.
                                                        // Vrm 0 takes elm_hoo; otherwise type 0 takes
                                                        // elm_dia and any other type takes elm_len. Each is
                                                        // read only when present, and the chosen raw value
                                                        // is divided by 1000 further down. When nothing
                                                        // applies, the size stays 0.
                                                        infiltratieLaagMaterialenTabelIsVrm = materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value;
                                                        if (infiltratieLaagMaterialenTabelIsVrm.Equals(0))
                                                        {
                                                            if (materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                            {
                                                                Double.TryParse(materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelHoogte);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                                            {
                                                                if (materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault() != null)
                                                                {
                                                                    Double.TryParse(materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelHoogte);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                                                {
                                                                    Double.TryParse(materialenTabelInfiltratiesLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelHoogte);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // This block uses the type found above, or 0 when
                                                // elm_pos was missing. The lowest pt{n}_niv becomes
                                                // minimaalPeil; the first well always sets it, so
                                                // the starting 0 cannot win. The first and last
                                                // wells give the left and right bottom levels.
                                                // Example: bottom levels 4.2, 3.9 and 4.0 give a
                                                // minimum of 3.9, a left bottom of 4.2 and a right
                                                // bottom of 4.0.
                                                if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                                {
                                                    for (int i = 0; i < materialenTabelTopLaagObject.Onderdeel.Putten; i++)
                                                    {
                                                        // Each pt{n}_niv must exist up to this provision's
                                                        // own Putten count, which may differ from the
                                                        // TopLaag provision's count used for the mvd levels.
                                                        Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelBodemniveau);
                                                        if (infiltratieLaagMaterialenTabelBodemniveau < minimaalPeil || i.Equals(0))
                                                        {
                                                            minimaalPeil = infiltratieLaagMaterialenTabelBodemniveau;
                                                        }
                                                        if (i.Equals(0))
                                                        {
                                                            topLaagMaterialenTabelBodemniveauLinks = infiltratieLaagMaterialenTabelBodemniveau;
                                                        }
                                                        if (i.Equals(materialenTabelTopLaagObject.Onderdeel.Putten - 1))
                                                        {
                                                            topLaagMaterialenTabelBodemniveauRechts = infiltratieLaagMaterialenTabelBodemniveau;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A non-zero type uses the single bod_niv value for
                                                    // the minimum and for both bottom corners.
                                                    Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelBodemniveau);
                                                    minimaalPeil = infiltratieLaagMaterialenTabelBodemniveau;
                                                    topLaagMaterialenTabelBodemniveauLinks = infiltratieLaagMaterialenTabelBodemniveau;
                                                    topLaagMaterialenTabelBodemniveauRechts = infiltratieLaagMaterialenTabelBodemniveau;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Without Grondverbetering, the provision's own
                                            // parameters supply everything, but only when it has
                                            // elm_pos. Without elm_pos, no level is read here, the
                                            // shared levels keep their earlier values, and no
                                            // overflow line is drawn.
                                            if (materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault() != null)
                                            {
                                                // The type, vrm flag and element size now come from
                                                // the provision itself, using the same choice of
                                                // elm_hoo, elm_dia or elm_len as the
                                                // Grondverbetering branch.
                                                infiltratieLaagMaterialenTabelElementType = materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_pos")).FirstOrDefault().Int.Value;
                                                if (materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault() != null)
                                                {
                                                    infiltratieLaagMaterialenTabelIsVrm = materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value;
                                                    if (infiltratieLaagMaterialenTabelIsVrm.Equals(0))
                                                    {
                                                        if (materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                        {
                                                            Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelHoogte);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                                        {
                                                            if (materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault() != null)
                                                            {
                                                                Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_dia")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelHoogte);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() != null)
                                                            {
                                                                Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelHoogte);
                                                            }
                                                        }
                                                    }
                                                }
                                                if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                                {
                                                    for (int i = 0; i < materialenTabelTopLaagObject.Onderdeel.Putten; i++)
                                                    {
                                                        // Each well supplies three values. pt{n}_mvd feeds
                                                        // the highest, left and right levels, pt{n}_bob
                                                        // feeds the Maaiveld values, and pt{n}_niv feeds the
                                                        // bottom values. All three parameters must exist for
                                                        // every well up to Putten. Middle wells change only
                                                        // AanvangspeilHoogste; the outline reads just the
                                                        // first and last wells.
                                                        Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_mvd")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelMvdNiv);
                                                        Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_bob")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelMaaiveld);
                                                        Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelBodemniveau);
                                                        if (infiltratieLaagMaterialenTabelMvdNiv > AanvangspeilHoogste || i.Equals(0))
                                                        {
                                                            AanvangspeilHoogste = infiltratieLaagMaterialenTabelMvdNiv;
                                                        }
                                                        if (i.Equals(0))
                                                        {
                                                            AanvangspeilMvdLinks = infiltratieLaagMaterialenTabelMvdNiv;
                                                            topLaagMaterialenTabelMaaiveldLinks = infiltratieLaagMaterialenTabelMaaiveld;
                                                            topLaagMaterialenTabelBodemniveauLinks = infiltratieLaagMaterialenTabelBodemniveau;
                                                        }
                                                        if (i.Equals(materialenTabelTopLaagObject.Onderdeel.Putten - 1))
                                                        {
                                                            AanvangspeilMvdRechts = infiltratieLaagMaterialenTabelMvdNiv;
                                                            topLaagMaterialenTabelMaaiveldRechts = infiltratieLaagMaterialenTabelMaaiveld;
                                                            topLaagMaterialenTabelBodemniveauRechts = infiltratieLaagMaterialenTabelBodemniveau;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // With a non-zero type, only AanvangspeilHoogste is
                                                    // set. The left and right mvd levels are not
                                                    // touched, and the outline for this case reads only
                                                    // the Maaiveld values and the element size.
                                                    Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelMvdNiv);
                                                    AanvangspeilHoogste = infiltratieLaagMaterialenTabelMvdNiv;
                                                    if (infiltratieLaagMaterialenTabelIsVrm.Equals(0))
                                                    {
                                                        // With vrm 0, the bod_niv value is stored as the
                                                        // Maaiveld level on both sides.
                                                        Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out topLaagMaterialenTabelMaaiveldLinks);
                                                        topLaagMaterialenTabelMaaiveldRechts = topLaagMaterialenTabelMaaiveldLinks;
                                                    }
                                                    else
                                                    {
                                                        // For other vrm values, the Maaiveld level is
                                                        // mvd_niv minus the raw element size divided by
                                                        // 1000. This division happens here because the
                                                        // shared division comes later. Example: mvd_niv 10
                                                        // and elm_dia 600 give 10 - 0.6 = 9.4.
                                                        topLaagMaterialenTabelMaaiveldLinks = infiltratieLaagMaterialenTabelMvdNiv - infiltratieLaagMaterialenTabelHoogte / 1000;
                                                        topLaagMaterialenTabelMaaiveldRechts = infiltratieLaagMaterialenTabelMvdNiv - infiltratieLaagMaterialenTabelHoogte / 1000;
                                                    }
                                                }
                                                // This lookup runs the other way. It finds a
                                                // provision whose TopLaag names this one, then takes
                                                // minimaalPeil from that provision's bottom levels.
                                                // If no provision names this one, minimaalPeil keeps
                                                // its previous value, which is 0 for the first such
                                                // part.
                                                Voorziening materialenTabelTopLaag = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(materialenTabelTopLaagObject.Omschrijving)).FirstOrDefault();
                                                if (materialenTabelTopLaag != null)
                                                {
                                                    if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                                    {
                                                        for (int i = 0; i < materialenTabelTopLaag.Onderdeel.Putten; i++)
                                                        {
                                                            // Only the minimum comes from that other provision.
                                                            // The left and right bottom corners stay as read
                                                            // from this provision's own wells.
                                                            Double.TryParse(materialenTabelTopLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + (i + 1).ToString() + "_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelBodemniveau);
                                                            if (infiltratieLaagMaterialenTabelBodemniveau < minimaalPeil || i.Equals(0))
                                                            {
                                                                minimaalPeil = infiltratieLaagMaterialenTabelBodemniveau;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Double.TryParse(materialenTabelTopLaag.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out infiltratieLaagMaterialenTabelBodemniveau);
                                                        minimaalPeil = infiltratieLaagMaterialenTabelBodemniveau;
                                                    }
                                                }
                                                // Every level-to-screen mapping divides by this span
                                                // between the highest and lowest level. It is needed
                                                // here because the overflow lines below use it.
                                                peilVerschil = AanvangspeilHoogste - minimaalPeil;

                                                // The overflow line is drawn only when ovl_niv holds
                                                // non-blank text, and the parameter itself must
                                                // exist. The level maps as (P0.Y + (highest - level)
                                                // / span * (P1.Y - P0.Y)) * canvasHeight, so the
                                                // highest level sits at the first stored point and
                                                // minimaalPeil at the second. Example: P0.Y 0.2,
                                                // P1.Y 0.8, highest 10, lowest 7 and overflow 9 give
                                                // 0.2 + (1 / 3) * 0.6 = 0.4 of the height. This
                                                // mapping does not use yScaleFactor.
                                                if (!String.IsNullOrWhiteSpace(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl_niv")).FirstOrDefault().Double))
                                                {
                                                    Double.TryParse(materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double Overlaat);
                                                    // A red dashed segment 0.15 of the canvas width long
                                                    // marks the overflow level at the left end of the
                                                    // part. Z-index 97 keeps it below the excavation
                                                    // shapes at 98 and 99. It gets no visibility
                                                    // binding, so hiding the part leaves it on screen.
                                                    Polyline OverlaatHorizontaal = new Polyline();
                                                    OverlaatHorizontaal.Points = new PointCollection()
                                                    {
                                                        new Point()
                                                        {
                                                            X = schematiseringOnderdeel.Punten[0].X * canvasWidth,
                                                            Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - Overlaat) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight
                                                        },
                                                        new Point()
                                                        {
                                                            X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth,
                                                            Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - Overlaat) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight
                                                        }
                                                    };
                                                    OverlaatHorizontaal.HorizontalAlignment = HorizontalAlignment.Left;
                                                    OverlaatHorizontaal.VerticalAlignment = VerticalAlignment.Top;
                                                    OverlaatHorizontaal.Stroke = Brushes.Red;
                                                    OverlaatHorizontaal.StrokeThickness = 2;
                                                    OverlaatHorizontaal.StrokeDashArray.Add(4);
                                                    OverlaatHorizontaal.StrokeDashArray.Add(2);
                                                    RenderOptions.SetEdgeMode(OverlaatHorizontaal, EdgeMode.Aliased);
                                                    Panel.SetZIndex(OverlaatHorizontaal, 97);
                                                    canvas.Children.Add(OverlaatHorizontaal);
                                                    // The right segment mirrors the left one and ends at
                                                    // the X of the third stored point.
                                                    Polyline OverlaatRechtsHorizontaal = new Polyline();
                                                    OverlaatRechtsHorizontaal.Points = new PointCollection()
                                                    {
                                                        new Point()
                                                        {
                                                            X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth,
                                                            Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - Overlaat) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight
                                                        },
                                                        new Point() {
                                                            X = schematiseringOnderdeel.Punten[2].X * canvasWidth,
                                                            Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - Overlaat) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight
                                                        }
                                                    };
                                                    OverlaatRechtsHorizontaal.HorizontalAlignment = HorizontalAlignment.Left;
                                                    OverlaatRechtsHorizontaal.VerticalAlignment = VerticalAlignment.Top;
                                                    OverlaatRechtsHorizontaal.Stroke = Brushes.Red;
                                                    OverlaatRechtsHorizontaal.StrokeThickness = 2;
                                                    OverlaatRechtsHorizontaal.StrokeDashArray.Add(4);
                                                    OverlaatRechtsHorizontaal.StrokeDashArray.Add(2);
                                                    RenderOptions.SetEdgeMode(OverlaatRechtsHorizontaal, EdgeMode.Aliased);
                                                    Panel.SetZIndex(OverlaatRechtsHorizontaal, 97);
                                                    canvas.Children.Add(OverlaatRechtsHorizontaal);
                                                }
                                            }
                                        }
                                        // Both flags default to true and are read only for
                                        // provisions without Grondverbetering. They come from
                                        // pt1_aan and from pt{Putten}_aan, so with Putten 1 both
                                        // read the same parameter. A false flag adds the
                                        // excavation shapes at that end further down, but only for
                                        // element type 0.
                                        bool pt1_aan = true;
                                        bool ptN_aan = true;
                                        if (!materialenTabelTopLaagObject.Onderdeel.Grondverbetering)
                                        {
                                            if (materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault() != null)
                                            {
                                                pt1_aan = materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault().Bool.Value;
                                            }
                                            // The last well's flag name is built from the Putten
                                            // count. With Putten 0 it becomes pt0_aan, and ptN_aan
                                            // stays true unless such a parameter exists.
                                            if (materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + materialenTabelTopLaagObject.Onderdeel.Putten.ToString() + "_aan")).FirstOrDefault() != null)
                                            {
                                                ptN_aan = materialenTabelTopLaagObject.Parameters.Where(Parameter => Parameter.Naam.Equals("pt" + materialenTabelTopLaagObject.Onderdeel.Putten.ToString() + "_aan")).FirstOrDefault().Bool.Value;
                                            }
                                        }

                                        // The Grondverbetering branch never reaches the earlier
                                        // assignment, so the span is computed again here. A span
                                        // of 0 makes mapped Y values infinite or NaN in double
                                        // arithmetic rather than throwing.
                                        peilVerschil = AanvangspeilHoogste - minimaalPeil;
                                        // The element size is divided by 1000 once, here, so the
                                        // outline and excavation points below subtract it straight
                                        // from levels. Example: elm_hoo 300 becomes 0.3.
                                        infiltratieLaagMaterialenTabelHoogte = infiltratieLaagMaterialenTabelHoogte / 1000;

                                        // The outline is one point list walked in order, so the
                                        // three cases must keep this sequence. For
                                        // Grondverbetering: down the left end from mvd to bottom,
                                        // in by 0.225 of the width, across the bottom to 0.225
                                        // from the right end, out and up the right end, then back
                                        // along the mvd levels. The outline closes at the left mvd
                                        // point, nine points in all.
                                        if (systeemOnderdeel.Grondverbetering || infiltratieLaagMaterialenTabelElementType.Equals(0))
                                        {
                                            // Every outline point maps a level as the overflow
                                            // line does. X is the first or third stored point's X,
                                            // or offset from it by 0.15 or 0.225 of the width.
                                            // Stored points 0, 1 and 2 are read by index, so a
                                            // part on this path needs at least three.
                                            punten.Add(new Point { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            punten.Add(new Point { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                        }
                                        if (systeemOnderdeel.Grondverbetering)
                                        {
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.225) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[2].X - 0.225) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                        }
                                        else
                                        {
                                            // Without Grondverbetering and with type 0, each end
                                            // becomes a column 0.15 wide that reaches the bottom
                                            // level. Between the columns lies a band running from
                                            // the Maaiveld level up by the element size, giving
                                            // thirteen points. With any other type, only that band
                                            // is drawn: its lower edge, then its upper edge, then
                                            // back to its lower left corner, five points in all.
                                            if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                            {
                                                punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            }
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                            {
                                                punten.Add(new Point { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            }
                                        }

                                        if (systeemOnderdeel.Grondverbetering || infiltratieLaagMaterialenTabelElementType.Equals(0))
                                        {
                                            punten.Add(new Point { X = schematiseringOnderdeel.Punten[2].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            punten.Add(new Point { X = schematiseringOnderdeel.Punten[2].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                        }
                                        if (systeemOnderdeel.Grondverbetering)
                                        {
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[2].X - 0.225) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.225) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                        }
                                        else
                                        {
                                            if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                            {
                                                punten.Add(new Point { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            }
                                            // Subtracting the element size from (highest -
                                            // Maaiveld) lifts the point by that size, so this
                                            // point and the next form the band's upper edge.
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldRechts - infiltratieLaagMaterialenTabelHoogte) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldLinks - infiltratieLaagMaterialenTabelHoogte) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            // The closing point depends on the type. Type 0
                                            // returns to the left mvd level at the column's inner
                                            // edge, ahead of the final point at the part's left
                                            // end. Other types close the band at its lower left
                                            // corner.
                                            if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                            {
                                                punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            }
                                            else
                                            {
                                                punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                            }
                                        }
                                         
                                        // The first point is repeated so a Lijn part, drawn as an
                                        // open Polyline, also shows the closing edge. A Polygon
                                        // closes itself either way.
                                        if (systeemOnderdeel.Grondverbetering || infiltratieLaagMaterialenTabelElementType.Equals(0))
                                        {
                                            punten.Add(new Point { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight });
                                        }

                                        // For a flag that is false at an end, and only with type
                                        // 0, two extra shapes mark that end. The first is a black
                                        // vertical stroke at the column's inner edge across the
                                        // element band, at z 99. Neither extra shape follows the
                                        // part's visibility binding.
                                        if (infiltratieLaagMaterialenTabelElementType.Equals(0))
                                        {
                                            if (!pt1_aan)
                                            {
                                                Polyline lineOntgraving = new Polyline();
                                                lineOntgraving.Points = new PointCollection()
                                                {
                                                    new Point(){ X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight },
                                                    new Point() { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldLinks - infiltratieLaagMaterialenTabelHoogte) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight }
                                                };
                                                lineOntgraving.HorizontalAlignment = HorizontalAlignment.Left;
                                                lineOntgraving.VerticalAlignment = VerticalAlignment.Top;
                                                lineOntgraving.Stroke = Brushes.Black;
                                                lineOntgraving.StrokeThickness = 3;
                                                RenderOptions.SetEdgeMode(lineOntgraving, EdgeMode.Aliased);
                                                Panel.SetZIndex(lineOntgraving, 99);
                                                canvas.Children.Add(lineOntgraving);

                                                // The second shape fills the end column
                                                // half-transparent with DoorsnedeKleuren.Cunet, at z
                                                // 98 below the stroke. It runs from the highest
                                                // level, P0.Y times the height, down to the bottom
                                                // level on that side.
                                                Polygon patternOntgraving = new Polygon();
                                                patternOntgraving.Points = new PointCollection()
                                                {
                                                    new Point() { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = schematiseringOnderdeel.Punten[0].Y * canvasHeight },
                                                    new Point() { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight },
                                                    new Point() { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight },
                                                    new Point() { X = (schematiseringOnderdeel.Punten[0].X + 0.15) * canvasWidth, Y = schematiseringOnderdeel.Punten[0].Y * canvasHeight },
                                                    new Point() { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = schematiseringOnderdeel.Punten[0].Y * canvasHeight }
                                                };
                                                patternOntgraving.HorizontalAlignment = HorizontalAlignment.Left;
                                                patternOntgraving.VerticalAlignment = VerticalAlignment.Top;
                                                patternOntgraving.Fill = ViewModel.Static.DoorsnedeKleuren.Cunet;
                                                patternOntgraving.Opacity = 0.5;
                                                RenderOptions.SetEdgeMode(patternOntgraving, EdgeMode.Aliased);
                                                Panel.SetZIndex(patternOntgraving, 98);
                                                canvas.Children.Add(patternOntgraving);
                                            }
                                            // The right end mirrors the left, using the third
                                            // stored point's X and the right Maaiveld and bottom
                                            // levels.
                                            if (!ptN_aan)
                                            {
                                                Polyline lineOntgraving = new Polyline();
                                                lineOntgraving.Points = new PointCollection()
                                                {
                                                    new Point() { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight },
                                                    new Point() { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelMaaiveldRechts - infiltratieLaagMaterialenTabelHoogte) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight }
                                                };
                                                lineOntgraving.HorizontalAlignment = HorizontalAlignment.Left;
                                                lineOntgraving.VerticalAlignment = VerticalAlignment.Top;
                                                lineOntgraving.Stroke = Brushes.Black;
                                                lineOntgraving.StrokeThickness = 3;
                                                RenderOptions.SetEdgeMode(lineOntgraving, EdgeMode.Aliased);
                                                Panel.SetZIndex(lineOntgraving, 99);
                                                canvas.Children.Add(lineOntgraving);
                                                Polygon ontgraving = new Polygon();
                                                ontgraving.Points = new PointCollection()
                                                {
                                                    new Point() { X = schematiseringOnderdeel.Punten[2].X * canvasWidth, Y = schematiseringOnderdeel.Punten[0].Y * canvasHeight },
                                                    new Point() { X = schematiseringOnderdeel.Punten[2].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight },
                                                    new Point() { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - topLaagMaterialenTabelBodemniveauRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y)) * canvasHeight },
                                                    new Point() { X = (schematiseringOnderdeel.Punten[2].X - 0.15) * canvasWidth, Y = schematiseringOnderdeel.Punten[0].Y * canvasHeight },
                                                    new Point() { X = schematiseringOnderdeel.Punten[2].X * canvasWidth, Y =  schematiseringOnderdeel.Punten[0].Y * canvasHeight }
                                                };
                                                ontgraving.HorizontalAlignment = HorizontalAlignment.Left;
                                                ontgraving.VerticalAlignment = VerticalAlignment.Top;
                                                ontgraving.Fill = ViewModel.Static.DoorsnedeKleuren.Cunet;
                                                ontgraving.Opacity = 0.5;
                                                RenderOptions.SetEdgeMode(ontgraving, EdgeMode.Aliased);
                                                Panel.SetZIndex(ontgraving, 98);
                                                canvas.Children.Add(ontgraving);
                                            }
                                        }

                                    }
                                }
                            }
                                else
                                {
                                    // Parts with no matching system part come here. The part named
                                    // "grond" in the tool coded "infiltratieproeven" follows the
                                    // levels that earlier parts left in the shared locals, so it
                                    // must come after them in Schematisering. If no earlier part
                                    // set them, the span is 0 and the mapped points are NaN.
                                    if (schematiseringOnderdeel.Omschrijving.Equals("grond") && m_ActieveRekentool.Code.Equals("infiltratieproeven"))
                                    {
                                        // The ground outline starts 0.1 of the canvas height above
                                        // the mapped left mvd level. It runs through the second
                                        // and third stored points exactly as stored, neither
                                        // stretched nor shifted, then back along the right and
                                        // left mvd levels. Two points stand 0.3 of the width in
                                        // from each end.
                                        punten.Add(new Point { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + (((AanvangspeilHoogste - AanvangspeilMvdLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y) - 0.1)) * canvasHeight });
                                        punten.Add(new Point { X = schematiseringOnderdeel.Punten[1].X * canvasWidth, Y = schematiseringOnderdeel.Punten[1].Y * canvasHeight });
                                        punten.Add(new Point { X = schematiseringOnderdeel.Punten[2].X * canvasWidth, Y = schematiseringOnderdeel.Punten[2].Y * canvasHeight });
                                        punten.Add(new Point { X = schematiseringOnderdeel.Punten[2].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y - 0.1)) * canvasHeight });
                                        punten.Add(new Point { X = (schematiseringOnderdeel.Punten[2].X - 0.3) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdRechts) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y - 0.1)) * canvasHeight });
                                        punten.Add(new Point { X = (schematiseringOnderdeel.Punten[0].X + 0.3) * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y - 0.1)) * canvasHeight });
                                        punten.Add(new Point { X = schematiseringOnderdeel.Punten[0].X * canvasWidth, Y = (schematiseringOnderdeel.Punten[0].Y + ((AanvangspeilHoogste - AanvangspeilMvdLinks) / peilVerschil) * (schematiseringOnderdeel.Punten[1].Y - schematiseringOnderdeel.Punten[0].Y - 0.1)) * canvasHeight });
                                    }
                                    else
                                    {
                                        // Every other unmatched part uses the same stretch as the
                                        // path without override.
                                        foreach (Point punt in schematiseringOnderdeel.Punten)
                                        {
                                            punten.Add(new Point { X = punt.X * canvasWidth, Y = punt.Y * canvasHeight * yScaleFactor - minYpunt * yScaleFactor * canvasHeight });
                                        }
                                    }
                                }

                                // Visibility is bound two-way, by path, to this part's Zichtbaar
                                // entry on ViewModel.Static. The index comes from IndexOf, so a
                                // part listed twice binds both of its shapes to its first
                                // position. Only the main shape gets this binding.
                                Binding TekenenBinden = new Binding()
                                {
                                    Source = ViewModel.Static,
                                    Path = new PropertyPath("Instellingen.ActieveRekentool.Schematisering[" + m_ActieveRekentool.Schematisering.IndexOf(schematiseringOnderdeel) + "].Zichtbaar"),
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay
                                };

                                // A Lijn part becomes an open Polyline stroked in Kleur, three
                                // units thick. Any other part becomes a Polygon filled with Kleur
                                // and has no stroke.
                                if (schematiseringOnderdeel.Lijn)
                                {
                                    Polyline lijn = new Polyline()
                                    {
                                        Points = punten,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Stroke = schematiseringOnderdeel.Kleur,
                                        StrokeThickness = 3
                                    };
                                    // The part's own Index is its z-index. This places it among
                                    // the fixed layers 97 to 99 used by the overflow and
                                    // excavation shapes.
                                    Panel.SetZIndex(lijn, schematiseringOnderdeel.Index);
                                    RenderOptions.SetEdgeMode(lijn, EdgeMode.Aliased);
                                    lijn.SetBinding(UIElement.VisibilityProperty, TekenenBinden);
                                    canvas.Children.Add(lijn);
                                }
                                else
                                {
                                    // The Polygon needs no repeated first point, because WPF joins
                                    // its last point back to its first when filling.
                                    Polygon polygon = new Polygon()
                                    {
                                        Points = punten,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Fill = schematiseringOnderdeel.Kleur
                                    };
                                    Panel.SetZIndex(polygon, schematiseringOnderdeel.Index);
                                    RenderOptions.SetEdgeMode(polygon, EdgeMode.Aliased);
                                    polygon.SetBinding(UIElement.VisibilityProperty, TekenenBinden);
                                    canvas.Children.Add(polygon);
                                }
                            }
                        }
                }
            }
        }
    }
}
