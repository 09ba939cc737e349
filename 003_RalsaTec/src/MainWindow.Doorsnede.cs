/*
 * Draws a vertical cross-section of the floor plan on a canvas. The cut runs along the selected
 * column (As 0) or the selected row (any other As), and the canvas height is split into a roof
 * band on top (AsDak), a middle band (AsMaaiveld) and a bottom band (AsOndergrond).
 * DoorsnedeTekenen first scans every facility group to find the roof scale, the lowest level and
 * the highest water level. It then clears the canvas and draws, for each group on the section, a
 * stack of rectangles per plan strip, plus dashed lines for roof and level-0 groups where a
 * neighbouring strip belongs to another group. It keeps each group's main rectangles in the
 * group's DoorsnedePunt for that canvas. DoorsnedeBestemmingenTekenen, called at the end, reads
 * those rectangles to draw arrows between groups and tags its own elements so that a later call
 * can remove them.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// As 0 cuts along column KolomSelectie and lays the rows side by side as strips; any other
        /// value cuts along row RijSelectie with the columns as strips. Both selections are 1-based
        /// while Kolom and Rij are 0-based, hence the - 1 in the filters below. With a canvas, its
        /// children are cleared and everything is drawn again, so a repeated call does not stack
        /// drawings.
        /// </summary>
        public void DoorsnedeTekenen(Int32 As, Canvas ActieveCanvas)
        {

            Int32 DoorsnedenSelectie = 0;
            ObservableCollection<VoorzieningGroep> VoorzieningGroepen;
            ObservableCollection<PlattegrondRechthoek> MaaiveldRechthoeken;

            // Number of equal-width strips the canvas width is divided into; each plan row or
            // column gets CanvasW / AantalStrips pixels, and strip n starts at n / AantalStrips ×
            // CanvasW.
            Double AantalStrips = 0d;

            // The three relative band heights become fractions of the drawing height that add up
            // to 1: Dak 1, Maaiveld 2 and Ondergrond 1 give 0.25, 0.5 and 0.25, so on a 400 px
            // drawing height the bands are 100, 200 and 100 px tall, roof band on top and bottom
            // band at the canvas bottom.
            Double AsDak = (Double)ViewModel.Static.GrafiekInstellingen.DakAsRelatief / (ViewModel.Static.GrafiekInstellingen.DakAsRelatief + ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief + ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief);
            Double AsMaaiveld = (Double)ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief / (ViewModel.Static.GrafiekInstellingen.DakAsRelatief + ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief + ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief);
            Double AsOndergrond = (Double)ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief / (ViewModel.Static.GrafiekInstellingen.DakAsRelatief + ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief + ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief);

            if (As.Equals(0))
            {

                DoorsnedenSelectie = ViewModel.Input.Plattegrond.KolomSelectie;

                // Only groups with at least one rectangle, at any level, in the selected column
                // are drawn. The scale pass further down still looks at every group, so the
                // vertical scale stays the same when another column is selected.
                VoorzieningGroepen = new ObservableCollection<VoorzieningGroep>(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Kolom.Equals(DoorsnedenSelectie - 1)).Count() > 0));
                // Level-0 plan rectangles in the selected column; the drawing loop replaces this
                // collection per group before reading it.
                MaaiveldRechthoeken = new ObservableCollection<PlattegrondRechthoek>(ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(0) && Parameter.Kolom.Equals(DoorsnedenSelectie - 1)));

                // Cutting along a column puts each row in its own strip across the width.
                AantalStrips = ViewModel.Input.Plattegrond.AantalRijen;

            }
            else
            {

                // Cutting along a row puts each column in its own strip across the width.
                DoorsnedenSelectie = ViewModel.Input.Plattegrond.RijSelectie;

                VoorzieningGroepen = new ObservableCollection<VoorzieningGroep>(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Rij.Equals(DoorsnedenSelectie - 1)).Count() > 0));
                MaaiveldRechthoeken = new ObservableCollection<PlattegrondRechthoek>(ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Niveau.Equals(0) && Parameter.Rij.Equals(DoorsnedenSelectie - 1)));

                AantalStrips = ViewModel.Input.Plattegrond.AantalKolommen;

            }

            // De doorsnede voor het geselecteerde canvas wordt samengesteld en getekend.
            if (ActieveCanvas != null)
            {

                // Scale values for the drawing. HoogsteDak is the largest stacked roof storage and
                // starts at 5, so roof heights below are divided by at least 5. LaagsteMv holds
                // the parsed level as is, while HoogsteMv and MaxWaterstand hold parsed levels
                // times 1000 and end up relative to the lowest level.
                Double HoogsteDak = 5d;
                Double HoogsteMv = 0d;
                Double LaagsteMv = 0d;

                Double MaxWaterstand = 0d;
                // False until the first counted group, so that the first level found sets
                // LaagsteMv whatever its sign instead of being compared with the starting 0.
                Boolean LaagsteMvGevonden = false;

                Double CanvasW;
                Double CanvasH;

                // Scale pass over all groups. Per group it works out a low level (StripLaagsteMv,
                // lowered by the group's storage depths), a top water level (StripHoogsteWos) and,
                // for roofs, the stacked roof storage (StripHoogsteMv).
                foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen)
                {

                    // Only groups with a Peil or a visible level-0 mvd_niv count towards
                    // MaxWaterstand and LaagsteMv; any group can still raise HoogsteDak.
                    Boolean VoorzieningInGroepGevonden = false;

                    Double StripHoogsteMv = 0d;
                    Double StripHoogsteWos = 0d;
                    Double StripLaagsteMv = 0d;

                    // Groep.Groep.Peil is the switch on the group's kind and Groep.Peil the
                    // group's own text; both are needed. An unparsable text leaves StripLaagsteMv
                    // at 0, because TryParse sets its out value to 0 on failure, and the group
                    // still counts as found.
                    if (Groep.Groep.Peil && !String.IsNullOrWhiteSpace(Groep.Peil))
                    {
                        Double.TryParse(Groep.Peil, NumberStyles.Any, CultureInfo.InvariantCulture, out StripLaagsteMv);
                        StripLaagsteMv *= 1000d;
                        VoorzieningInGroepGevonden = true;
                    }

                    // Every facility of the group adjusts the same per-group values, so a later
                    // facility's mvd_niv or brg_wos overwrites an earlier one's, while the storage
                    // depths further down add up.
                    foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Groep)))
                    {

                        // Hoogste MV = mvd_niv
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null && Groep.Groep.Niveau.Equals(0))
                        {
                            // A visible mvd_niv on a level-0 group replaces the Peil start value.
                            // HoogsteMv takes it too, so across all groups the last such value
                            // wins, not the largest.
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Zichtbaar)
                            {
                                Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out StripLaagsteMv);
                                StripLaagsteMv *= 1000d;
                                HoogsteMv = StripLaagsteMv;
                                VoorzieningInGroepGevonden = true;
                            }
                        }

                        // Hoogste WOS = brg_wos
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                        {
                            // brg_wos is scaled by 1000 like the levels; without it, the value
                            // from an earlier facility of the group, or 0, stays.
                            Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out StripHoogsteWos);
                            StripHoogsteWos *= 1000d;
                        }

                        // The water level is not drawn below the low level: brg_wos 0.1 (100)
                        // against a low level of 300 becomes 300.
                        if (StripHoogsteWos < StripLaagsteMv)
                        {
                            StripHoogsteWos = StripLaagsteMv;
                        }

                        // Hoogste Dak = brg_wos + bergend deel relevante bovenconstructie (bovenzijde (groen)dak tot aan de waterdoorlatende laag/substraat) + ruimte t.b.v. bandvoorzieningen
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault() != null)
                        {
                            // With emptying switched off (lst_aan false), or with no lst_aan on a
                            // facility that can be coupled, 100 is added to the top water level.
                            // That can lift the top of the range above brg_wos, the gap the red
                            // band drawn later under the same rule fills.
                            if (!Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value)
                            {
                                StripHoogsteWos += 100;
                            }
                        }
                        else if (Voorziening.Onderdeel.KoppelingMogelijk)
                        {
                            StripHoogsteWos += 100;
                        }
                        // Roof groups stack vocht_brg and brg_bak upwards into StripHoogsteMv,
                        // which later sets HoogsteDak; other groups push their low level down by
                        // the same depths. For example, vocht_brg 20 and brg_bak 30 on a roof give
                        // a stack of 50.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                        {
                            Double Param;
                            Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param);
                            if (Groep.Groep.Omschrijving.Equals("dak"))
                            {
                                StripHoogsteMv += Param;
                            }
                            else
                            {
                                StripLaagsteMv -= Param;
                            }
                        }
                        // Here brg_bak counts only when visible; the roof and level-0 heights
                        // further down read it whatever its visibility.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak") && Parameter.Zichtbaar).FirstOrDefault() != null)
                        {
                            Double Param;
                            Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param);
                            if (Groep.Groep.Omschrijving.Equals("dak"))
                            {
                                StripHoogsteMv += Param;
                            }
                            else
                            {
                                StripLaagsteMv -= Param;
                            }
                        }
                        // elm_niv lowers a level-0 group's low level by a quarter of its value,
                        // the same quarter the drawing uses for the soil improvement layer:
                        // elm_niv 400 lowers it by 100.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                        {
                            Double Param;
                            Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param);
                            if (Groep.Groep.Niveau.Equals(0))
                            {
                                StripLaagsteMv -= Param / 4d;
                            }
                        }
                        // elm_hoo counts only when visible here and, like elm_niv, only a quarter
                        // of it on level-0 groups.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo") && Parameter.Zichtbaar).FirstOrDefault() != null)
                        {
                            Double Param;
                            Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param);
                            if (Groep.Groep.Niveau.Equals(0))
                            {
                                StripLaagsteMv -= Param / 4d;
                            }
                        }

                    }

                    // Hoogste Dak
                    if (StripHoogsteMv > HoogsteDak)
                    {
                        // HoogsteDak only grows, so the tallest roof stack sets the scale of the
                        // roof band for every roof.
                        HoogsteDak = StripHoogsteMv;
                    }

                    if (VoorzieningInGroepGevonden)
                    {
                        // MaxWaterstand is the highest top water level over the counted groups,
                        // still as an absolute value × 1000 at this point.
                        if (StripHoogsteWos > MaxWaterstand)
                        {
                            MaxWaterstand = StripHoogsteWos;
                        }
                        // LaagsteMv is the lowest low level over the counted groups, divided by
                        // 1000 again: strips at 300 and -500 give -0.5.
                        if (StripLaagsteMv / 1000d < LaagsteMv || !LaagsteMvGevonden)
                        {
                            LaagsteMv = StripLaagsteMv / 1000d;
                            LaagsteMvGevonden = true;
                        }
                    }

                }

                // Both are shifted so that the lowest level becomes 0: with LaagsteMv -0.5, a
                // highest water level of 300 becomes 800. From here MaxWaterstand is the height
                // range of the middle band; it is 0 when no group was counted or the highest water
                // level equals the lowest level, which the drawing handles as a separate case.
                MaxWaterstand -= LaagsteMv * 1000d;
                HoogsteMv -= LaagsteMv * 1000d;

                // De hoogte en breedte van het canvas worden bepaald.
                CanvasW = ActieveCanvas.ActualWidth;
                // 4 px are kept back from the drawing height; the dashed-line arithmetic adds them
                // again to turn bottom offsets into top coordinates. The children are cleared even
                // when the canvas has no size yet, so such a canvas shows nothing until a later
                // call.
                CanvasH = ActieveCanvas.ActualHeight - 4;

                // De rechthoeken worden gewist.
                ActieveCanvas.Children.Clear();

                // Canvas niet (nog) volledig geladen => return
                if (CanvasW > 0 && CanvasH > 0)
                {

                    // De horizontale lijn op maaiveld (met dikte 0,02) wordt getekend.
                    Rectangle Hoog = new Rectangle { Height = 2d, Width = CanvasW, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Fill = Brushes.Black };
                    Canvas.SetLeft(Hoog, 0d);
                    // The line's bottom edge lies at the top of the middle band: with bands of
                    // 100, 200 and 100 px it sits 302 px above the canvas bottom. Roof rectangles
                    // stand on it and the grey roof rectangle hangs just below it.
                    Canvas.SetBottom(Hoog, AsOndergrond * CanvasH + 2 + AsMaaiveld * CanvasH);
                    ActieveCanvas.Children.Add(Hoog);

                    // De bodem wordt getekend.
                    Rectangle DakRect = new Rectangle { Width = CanvasW, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Fill = ViewModel.Static.DoorsnedeKleuren.Bodem };
                    // The soil rectangle runs from the canvas bottom up to the drawn ground
                    // surface and sits behind all other elements through z-index -1.
                    Canvas.SetLeft(DakRect, 0d);
                    Canvas.SetBottom(DakRect, 0);
                    Panel.SetZIndex(DakRect, -1);
                    RenderOptions.SetEdgeMode(DakRect, EdgeMode.Aliased);
                    // Without a height range the ground surface is put halfway up the middle band.
                    // Otherwise it is lowered from the top of that band by the share of the range
                    // lying above HoogsteMv, over the band less 20 px: range 800, HoogsteMv 600
                    // and a 200 px band give 302 - 200/800 × 180 = 257 px.
                    if (MaxWaterstand.Equals(0))
                    {
                        DakRect.Height = (AsOndergrond + 0.5 * AsMaaiveld) * CanvasH + 2;
                    }
                    else
                    {
                        DakRect.Height = (AsOndergrond + AsMaaiveld) * CanvasH + 2 - ((MaxWaterstand - HoogsteMv) / MaxWaterstand) * (AsMaaiveld * CanvasH - 20);
                    }
                    ActieveCanvas.Children.Add(DakRect);

                    // De doorsnede wordt na instellen variabelen eerst uitgetekend o.b.v. de voorzieningen => oudste bovenop
                    foreach (VoorzieningGroep VoorzieningGroep in VoorzieningGroepen)
                    {

                        // Meest bepalende voorziening uit groep:
                        Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && !Parameter.Onderdeel.Grondverbetering && !Parameter.Onderdeel.GroenDakMogelijk).FirstOrDefault();

                        // Kleur voorziening
                        SolidColorBrush Kleur = VoorzieningGroep.Soort.Kleur;

                        // De minimum- en maximumrij worden bepaald.
                        Int32 MinStrip = 0;
                        // MinStrip starts at the strip count and MaxStrip at 0, so after the scan
                        // below they are the first and last strip the group covers on this
                        // section. The facility picked above as most decisive, the first that is
                        // neither soil improvement nor green-roof capable, sets the heights of
                        // every strip of the group.
                        Int32 MaxStrip = 0;

                        // Each group keeps one DoorsnedePunt per canvas. Its rectangle list is
                        // replaced by an empty one on every redraw and then gets the main
                        // rectangle of each strip, which DoorsnedeBestemmingenTekenen uses as
                        // arrow ends.
                        if (VoorzieningGroep.Punten.Where(Parameter => Parameter.Canvas.Equals(ActieveCanvas)).FirstOrDefault() == null)
                        {
                            VoorzieningGroep.Punten.Add(new DoorsnedePunt { Canvas = ActieveCanvas });
                        }
                        VoorzieningGroep.Punten.Where(Parameter => Parameter.Canvas.Equals(ActieveCanvas)).FirstOrDefault().Rechthoeken = new ObservableCollection<Rectangle>();

                        if (As.Equals(0))
                        {
                            MinStrip = ViewModel.Input.Plattegrond.AantalRijen;
                            // MaaiveldRechthoeken now holds all of this group's rectangles in the
                            // selected column, whatever their level; each is drawn as one strip.
                            MaaiveldRechthoeken = new ObservableCollection<PlattegrondRechthoek>(VoorzieningGroep.Rechthoeken.Where(Parameter => Parameter.Kolom.Equals(DoorsnedenSelectie - 1)));
                            foreach (PlattegrondRechthoek Rechthoek in MaaiveldRechthoeken)
                            {
                                if (Rechthoek.Rij > MaxStrip)
                                {
                                    MaxStrip = Rechthoek.Rij;
                                }
                                if (Rechthoek.Rij < MinStrip)
                                {
                                    MinStrip = Rechthoek.Rij;
                                }
                            }
                        }
                        else
                        {
                            MinStrip = ViewModel.Input.Plattegrond.AantalKolommen;
                            // Same scan along the selected row, with columns as strip positions.
                            MaaiveldRechthoeken = new ObservableCollection<PlattegrondRechthoek>(VoorzieningGroep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(DoorsnedenSelectie - 1)));
                            foreach (PlattegrondRechthoek Rechthoek in MaaiveldRechthoeken)
                            {
                                if (Rechthoek.Kolom > MaxStrip)
                                {
                                    MaxStrip = Rechthoek.Kolom;
                                }
                                if (Rechthoek.Kolom < MinStrip)
                                {
                                    MinStrip = Rechthoek.Kolom;
                                }
                            }
                        }

                        // Iedere rechthoek in de voorzieningen wordt getekend.
                        foreach (PlattegrondRechthoek Rechthoek in MaaiveldRechthoeken)
                        {
                            // De naastgelegen rechthoeken worden bepaald.
                            PlattegrondRechthoek VorigeRechthoek = null;
                            PlattegrondRechthoek VolgendeRechthoek = null;
                            if (As.Equals(0))
                            {
                                // Neighbours are the plan cells one strip before and after on the
                                // same level, searched in the whole plan, not only in this group.
                                VorigeRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij - 1) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault();
                                VolgendeRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij + 1) && Parameter.Kolom.Equals(Rechthoek.Kolom) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault();
                            }
                            else
                            {
                                VorigeRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom - 1) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault();
                                VolgendeRechthoek = ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom + 1) && Parameter.Niveau.Equals(Rechthoek.Niveau)).FirstOrDefault();
                            }

                            // Van de naastgelegen rechthoeken worden de bijbehorende voorzieningen bepaald.
                            VoorzieningGroep VorigeVoorzieningGroep = null;
                            VoorzieningGroep VolgendeVoorzieningGroep = null;
                            if (VorigeRechthoek != null)
                            {
                                // A neighbour cell's group is the first group holding a rectangle
                                // at that row, column and level, or null when none does; dashed
                                // boundaries are drawn further down only when that group differs
                                // from the current one.
                                VorigeVoorzieningGroep = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Rij.Equals(VorigeRechthoek.Rij) && SubParameter.Kolom.Equals(VorigeRechthoek.Kolom) && SubParameter.Niveau.Equals(VorigeRechthoek.Niveau)).Count() > 0).FirstOrDefault();
                            }
                            if (VolgendeRechthoek != null)
                            {
                                VolgendeVoorzieningGroep = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Rij.Equals(VolgendeRechthoek.Rij) && SubParameter.Kolom.Equals(VolgendeRechthoek.Kolom) && SubParameter.Niveau.Equals(VolgendeRechthoek.Niveau)).Count() > 0).FirstOrDefault();
                            }

                            // De positie van de strip wordt bepaald.
                            Double Strip = 0d;
                            if (As.Equals(0))
                            {
                                // Strip is the 0-based position along the section: strip 3 of 10
                                // on a 600 px canvas starts at 180 px.
                                Strip = Rechthoek.Rij;
                            }
                            else
                            {
                                Strip = Rechthoek.Kolom;
                            }

                            // Minimum waterstand (Nominaal Peil of WOS).
                            Double Waterstand = 0d;
                            // Waterstand stays in parsed units, without the factor 1000, and is 0
                            // without mvd_niv or when its text does not parse.
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                            {
                                Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Waterstand);
                            }

                            // De hoogte en breedte worden bepaald.
                            Double BerghoogteMaaiveld = 0d; // Dit is de verhoging van de berging, dus bijvoorbeeld een trottoir
                            // The values below are pixels: BerghoogteBovengronds is the height of
                            // the strip's main rectangle, BerghoogteOndergrondsNet that of the
                            // extra roof rectangle, BerghoogteOndergronds that of the grey
                            // rectangle under a roof, and GrondverbetHoogte that of the soil
                            // improvement layer.
                            Double BerghoogteBovengronds = 0d;
                            Double BerghoogteOndergrondsNet = 0;
                            Double BerghoogteOndergronds = 0d;
                            Double GrondverbetHoogte = 0d;

                            // Without SysteemOnderdelen on the group's kind both parts of a roof
                            // are drawn.
                            Boolean Systeem = true;
                            Boolean Systeem2 = true;

                            Rectangle Rect;

                            if (VoorzieningGroep.Groep.Omschrijving.Equals("dak"))
                            {
                                // A roof is drawn in the top band, from the top of the middle band
                                // upwards.
                                BerghoogteMaaiveld = ((AsOndergrond + AsMaaiveld) * CanvasH);

                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                {
                                    Double Param1;
                                    Double Param2;
                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param1);
                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param2);
                                    // Roof storage is scaled against HoogsteDak so that the
                                    // tallest roof fills the roof band: vocht_brg 20 and brg_bak
                                    // 30 with HoogsteDak 100 and a 100 px band give 50 px. Without
                                    // both parameters the main roof rectangle keeps height 0.
                                    Double TotaalOppervlak = (Param1 + Param2) / HoogsteDak;
                                    BerghoogteBovengronds = TotaalOppervlak * AsDak * CanvasH;
                                }

                                if (VoorzieningGroep.Soort.SysteemOnderdelen != null)
                                {
                                    // Part 0 decides whether the extra rectangle is drawn and part
                                    // 1 whether the main roof rectangle is put on the canvas; both
                                    // indices are read whenever the list is set.
                                    Systeem = VoorzieningGroep.Soort.SysteemOnderdelen[0].Toevoegen;
                                    Systeem2 = VoorzieningGroep.Soort.SysteemOnderdelen[1].Toevoegen;
                                }

                                if (Systeem)
                                {
                                    // The extra rectangle takes its depth from the group's
                                    // green-roof capable facility, or from its first facility when
                                    // there is none.
                                    Voorziening VvdMvWater = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.GroenDakMogelijk).FirstOrDefault();
                                    if (VvdMvWater == null)
                                    {
                                        VvdMvWater = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).FirstOrDefault();
                                    }

                                    if (VvdMvWater.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                    {
                                        Double Param3;
                                        Double.TryParse(VvdMvWater.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param3);
                                        // Scaled like the roof storage but with vocht_brg alone:
                                        // 20 with HoogsteDak 100 on a 100 px band gives 20 px.
                                        // Without vocht_brg the extra rectangle has height 0.
                                        Double TotaalOppervlakVvdMvWater = Param3 / HoogsteDak;
                                        BerghoogteOndergrondsNet = TotaalOppervlakVvdMvWater * AsDak * CanvasH;
                                    }

                                    // De eerste rechthoek wordt getekend.
                                    Rect = new Rectangle
                                    {
                                        ToolTip = VoorzieningGroep.Omschrijving,
                                        Width = CanvasW / AantalStrips,
                                        Height = BerghoogteOndergrondsNet,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Fill = VoorzieningGroep.Groep.SysteemOnderdelen[0].Kleur
                                    };
                                    // When the main roof rectangle is shown, the extra one stands
                                    // on top of it; otherwise it takes the main rectangle's place
                                    // on the ground line.
                                    if (Systeem2)
                                    {
                                        // Bij dak is de oppervlakte bepalend voor de stijging van het waterpeil.
                                        Canvas.SetBottom(Rect, BerghoogteMaaiveld + BerghoogteBovengronds + 4);
                                    }
                                    else
                                    {
                                        Canvas.SetBottom(Rect, BerghoogteMaaiveld + 4);
                                    }
                                    Canvas.SetLeft(Rect, Strip / AantalStrips * CanvasW);
                                    RenderOptions.SetEdgeMode(Rect, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(Rect);
                                }

                                // De tweede rechthoek wordt getekend.
                                if (MaxWaterstand.Equals(0))
                                {
                                    // Under a roof a grey rectangle hangs down from the ground
                                    // line: half the middle band without a height range, otherwise
                                    // the depth from the top of the range down to the group's
                                    // Peil.
                                    BerghoogteOndergronds = AsMaaiveld * 0.5 * CanvasH;
                                }
                                else
                                {
                                    if (!String.IsNullOrWhiteSpace(VoorzieningGroep.Peil))
                                    {
                                        Double Peil;
                                        Double.TryParse(VoorzieningGroep.Peil, NumberStyles.Any, CultureInfo.InvariantCulture, out Peil);
                                        Peil *= 1000d;
                                        // MaxWaterstand + LaagsteMv × 1000 undoes the earlier
                                        // shift and gives the top of the range; subtracting the
                                        // Peil × 1000 leaves the depth below it, scaled over the
                                        // band less 10 px. With range 800 and LaagsteMv -0.5 the
                                        // top is 300, and Peil 0.1 gives (300 - 100)/800 × 190 =
                                        // 47.5 px.
                                        BerghoogteOndergronds = ((MaxWaterstand + LaagsteMv * 1000d - Peil) / MaxWaterstand) * (AsMaaiveld * CanvasH - 10);
                                    }
                                    else
                                    {
                                        // Without a Peil a fixed depth of 100 is used: range 800
                                        // on a 200 px band gives 23.75 px.
                                        BerghoogteOndergronds = (100d / MaxWaterstand) * (AsMaaiveld * CanvasH - 10);
                                    }
                                }
                                Rectangle Rect2 = new Rectangle
                                {
                                    ToolTip = VoorzieningGroep.Omschrijving,
                                    Width = CanvasW / AantalStrips,
                                    Height = BerghoogteOndergronds,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    Fill = new BrushConverter().ConvertFrom("#C0C0C0") as SolidColorBrush
                                };
                                // Placed by its top rather than its bottom, so the grey rectangle
                                // grows downwards from just below the 2 px ground line.
                                Canvas.SetTop(Rect2, AsDak * CanvasH + 2);
                                Canvas.SetLeft(Rect2, Strip / AantalStrips * CanvasW);
                                RenderOptions.SetEdgeMode(Rect2, EdgeMode.Aliased);
                                ActieveCanvas.Children.Add(Rect2);
                            }
                            else if (VoorzieningGroep.Groep.Niveau.Equals(0)) // Niveau 0 = onder MV
                            {
                                // Level-0 groups hang from their water line. Without a range it
                                // sits halfway up the middle band; otherwise it is the bottom band
                                // height plus the water level's share of the range over the band
                                // less 10 px: Waterstand 0.2, LaagsteMv -0.5 and range 800 give
                                // 100 + 700/800 × 190 = 266.25 px.
                                BerghoogteMaaiveld = MaxWaterstand.Equals(0) ? (AsOndergrond + 0.5 * AsMaaiveld) * CanvasH : AsOndergrond * CanvasH + (Waterstand - LaagsteMv) * 1000d / MaxWaterstand * (AsMaaiveld * CanvasH - 10);
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                {
                                    Double OppervlakRelatiefHoogte;
                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakRelatiefHoogte);
                                    // A quarter of elm_hoo over the range, read whatever its
                                    // visibility: elm_hoo 400 with range 800 on a 200 px band
                                    // gives 100/800 × 190 = 23.75 px.
                                    Double RelatieveBerging = MaxWaterstand.Equals(0) ? 0d : OppervlakRelatiefHoogte / 4d / MaxWaterstand;

                                    BerghoogteBovengronds = RelatieveBerging * (AsMaaiveld * CanvasH - 10);
                                }
                                else if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                {
                                    Double OppervlakRelatiefWat;
                                    Double OppervlakRelatiefBac;
                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakRelatiefWat);
                                    Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakRelatiefBac);
                                    // Without elm_hoo, vocht_brg plus brg_bak over the range set
                                    // the height; without either the main rectangle has height 0.
                                    Double RelatieveBerging = MaxWaterstand.Equals(0) ? 0d : (OppervlakRelatiefWat + OppervlakRelatiefBac) / MaxWaterstand;

                                    BerghoogteBovengronds = RelatieveBerging * (AsMaaiveld * CanvasH - 10);
                                }

                                // The group's first facility decides whether a soil improvement
                                // layer is drawn; the layer's depth comes from the group's
                                // Grondverbetering facility.
                                if (ViewModel.Input.Voorzieningen.FirstOrDefault(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).Onderdeel.GrondverbeteringMogelijk)
                                {
                                    Voorziening VvdGndv = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.Grondverbetering).FirstOrDefault();

                                    // Cunet
                                    if (VvdGndv.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                    {
                                        Double OppervlakRelatiefElm;
                                        Double.TryParse(VvdGndv.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakRelatiefElm);
                                        // A quarter of elm_niv over the range, like elm_hoo above;
                                        // without elm_niv the layer is 0 px high but still added
                                        // to the canvas.
                                        Double RelatieveBerging = MaxWaterstand.Equals(0) ? 0d : (OppervlakRelatiefElm / 4d) / MaxWaterstand;

                                        GrondverbetHoogte = RelatieveBerging * (AsMaaiveld * CanvasH - 10);
                                    }
                                    Rectangle VoorzGrondverbet = new Rectangle
                                    {
                                        ToolTip = VoorzieningGroep.Omschrijving,
                                        Width = CanvasW / AantalStrips,
                                        Height = GrondverbetHoogte,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Fill = ViewModel.Static.DoorsnedeKleuren.Cunet
                                    };
                                    // The layer sits directly below the main rectangle, whose
                                    // bottom offset is BerghoogteMaaiveld - BerghoogteBovengronds
                                    // + 12.
                                    Canvas.SetBottom(VoorzGrondverbet, BerghoogteMaaiveld - BerghoogteBovengronds - GrondverbetHoogte + 2 + 10);
                                    Canvas.SetLeft(VoorzGrondverbet, Strip / AantalStrips * CanvasW);
                                    RenderOptions.SetEdgeMode(VoorzGrondverbet, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(VoorzGrondverbet);

                                }
                            }
                            else // Niveau 1 = boven MV
                            {
                                // Other levels fill the bottom band less 30 px, starting 20 px
                                // above the canvas bottom; a bottom band under 30 px gives height
                                // 0.
                                BerghoogteBovengronds = AsOndergrond * CanvasH - 30;
                                if (BerghoogteBovengronds < 0)
                                {
                                    BerghoogteBovengronds = 0;
                                }

                                BerghoogteMaaiveld = 0;

                                // Same rule as for level 0: the group's first facility decides,
                                // the Grondverbetering facility gives the depth.
                                if (ViewModel.Input.Voorzieningen.FirstOrDefault(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).Onderdeel.GrondverbeteringMogelijk)
                                {
                                    Voorziening VvdGndv = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.Grondverbetering).FirstOrDefault();

                                    // Cunet
                                    if (VvdGndv.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                    {
                                        Double OppervlakRelatiefElm;
                                        Double.TryParse(VvdGndv.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakRelatiefElm);
                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                        {
                                            Double Param;
                                            Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Param);
                                            // The layer's share is a quarter of elm_niv against
                                            // that quarter plus the main facility's elm_hoo:
                                            // elm_niv 400 and elm_hoo 300 give 100/400 of a 70 px
                                            // band, 17.5 px. Without both the thickness stays 0
                                            // before the minimum below.
                                            GrondverbetHoogte = (OppervlakRelatiefElm / 4d / (Param + OppervlakRelatiefElm / 4d)) * (AsOndergrond * CanvasH - 30);
                                        }
                                    }
                                    // The bottom layer is made at least as thick as the one-third
                                    // strip side walls left by the width rules below: 600 px over
                                    // 10 strips gives a minimum of 20 px, so 17.5 becomes 20.
                                    if (GrondverbetHoogte < (1 / 3d) / AantalStrips * CanvasW)
                                    {
                                        GrondverbetHoogte = (1 / 3d) / AantalStrips * CanvasW;
                                    }

                                    // The soil improvement rectangle takes the full band height;
                                    // the main rectangle is then shortened and raised by the layer
                                    // thickness, so it covers the upper part and the layer shows
                                    // below it and, where the width is narrowed, at its sides.
                                    Rectangle VoorzGrondverbet = new Rectangle
                                    {
                                        ToolTip = VoorzieningGroep.Omschrijving,
                                        Width = CanvasW / AantalStrips,
                                        Height = BerghoogteBovengronds,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Fill = ViewModel.Static.DoorsnedeKleuren.Cunet
                                    };
                                    Canvas.SetBottom(VoorzGrondverbet, 20);
                                    Canvas.SetLeft(VoorzGrondverbet, Strip / AantalStrips * CanvasW);
                                    RenderOptions.SetEdgeMode(VoorzGrondverbet, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(VoorzGrondverbet);
                                    BerghoogteBovengronds -= GrondverbetHoogte;
                                    BerghoogteMaaiveld += GrondverbetHoogte;
                                }
                            }
                            // WPF does not accept a negative Height, so a negative main height is
                            // set to 0.
                            if (BerghoogteBovengronds < 0)
                            {
                                BerghoogteBovengronds = 0;
                            }



                            // De bijbehorende rechthoek wordt getekend.
                            Rect = new Rectangle
                            {
                                ToolTip = VoorzieningGroep.Omschrijving,
                                Height = BerghoogteBovengronds,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top,
                                Fill = Kleur
                            };

                            // For these groups with a soil improvement layer, a third of a strip
                            // of the layer is left showing at both outer ends of the group's run
                            // of strips.
                            if (VoorzieningGroep.Groep.Niveau.Equals(1))
                            {
                                if (ViewModel.Input.Voorzieningen.FirstOrDefault(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).Onderdeel.GrondverbeteringMogelijk)
                                {
                                    // VoorzieningBreedte is the strip's 0-based place within the
                                    // run: 0 for the first strip, MaxStrip - MinStrip for the
                                    // last.
                                    Double VoorzieningBreedte = Strip - MinStrip;
                                    Double VoorzieningDiktePunten = 1 / 3d;
                                    // With a thickness of 1/3, Afr is 0 and Opr is 1, so the first
                                    // test hits only places outside 0 to MaxStrip, and the next
                                    // two pick the first and the last strip of the run.
                                    Int32 Afr = (Int32)Math.Floor(VoorzieningDiktePunten);
                                    Int32 Opr = (Int32)Math.Ceiling(VoorzieningDiktePunten);
                                    if (VoorzieningBreedte < Afr || VoorzieningBreedte > MaxStrip - Afr)
                                    {
                                        Rect.Width = 0d;
                                    }
                                    else if (VoorzieningBreedte < Opr)
                                    {
                                        // First strip: two thirds wide, moved right by a third;
                                        // strip 2 of 10 on 600 px starts at 140 px and is 40 px
                                        // wide.
                                        Rect.Width = (1d - (VoorzieningDiktePunten - Afr)) * (CanvasW / AantalStrips);
                                        Canvas.SetLeft(Rect, (Strip + (VoorzieningDiktePunten - Afr)) / AantalStrips * CanvasW);
                                        if (VoorzieningBreedte > MaxStrip - MinStrip - Opr)
                                        {
                                            // A one-strip run is both first and last and keeps
                                            // only the middle third, 20 px wide at the shifted
                                            // left edge.
                                            Rect.Width = (1d - (2d * (VoorzieningDiktePunten - Afr))) * (CanvasW / AantalStrips);
                                        }
                                    }
                                    else if (VoorzieningBreedte > MaxStrip - MinStrip - Opr)
                                    {
                                        // Last strip: two thirds wide from the strip's own left
                                        // edge.
                                        Rect.Width = (1d - (VoorzieningDiktePunten - Afr)) * (CanvasW / AantalStrips);
                                        Canvas.SetLeft(Rect, Strip / AantalStrips * CanvasW);
                                    }

                                    else
                                    {
                                        Rect.Width = CanvasW / AantalStrips;
                                        Canvas.SetLeft(Rect, Strip / AantalStrips * CanvasW);
                                    }
                                }
                                else
                                {
                                    Rect.Width = CanvasW / AantalStrips;
                                    Canvas.SetLeft(Rect, Strip / AantalStrips * CanvasW);
                                }
                            }

                            else
                            {
                                Rect.Width = CanvasW / AantalStrips;
                                Canvas.SetLeft(Rect, Strip / AantalStrips * CanvasW);
                            }

                            if (VoorzieningGroep.Groep.Omschrijving.Equals("dak"))
                            {
                                // Roof rectangles stand directly on top of the 2 px ground line.
                                Canvas.SetBottom(Rect, BerghoogteMaaiveld + 4);

                                // De stippellijnen worden getekend.
                                if (VorigeVoorzieningGroep != null && !VorigeVoorzieningGroep.Equals(VoorzieningGroep))
                                {
                                    // At a change of group, a dashed line on the strip's left edge
                                    // runs up from the roof base through the roof rectangles, and
                                    // another down from just below the ground line through the
                                    // grey rectangle; Line coordinates count from the canvas top.
                                    Line VoorGrondverbet = new Line { StrokeThickness = 1, Stroke = Brushes.Black, X1 = Strip / AantalStrips * CanvasW, X2 = Strip / AantalStrips * CanvasW, Y1 = AsDak * CanvasH - 2, Y2 = AsDak * CanvasH - BerghoogteBovengronds - BerghoogteOndergrondsNet, StrokeDashArray = { 2, 2 } };
                                    // Z-index 99 keeps dashed lines above the rectangles and below
                                    // the arrows (100) of DoorsnedeBestemmingenTekenen.
                                    Panel.SetZIndex(VoorGrondverbet, 99);
                                    RenderOptions.SetEdgeMode(VoorGrondverbet, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(VoorGrondverbet);
                                    Line VoorBergOnderg = new Line { StrokeThickness = 1, Stroke = Brushes.Black, X1 = Strip / AantalStrips * CanvasW, X2 = Strip / AantalStrips * CanvasW, Y1 = AsDak * CanvasH + 4, Y2 = AsDak * CanvasH + 2 + BerghoogteOndergronds, StrokeDashArray = { 2, 2 } };
                                    Panel.SetZIndex(VoorBergOnderg, 99);
                                    RenderOptions.SetEdgeMode(VoorBergOnderg, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(VoorBergOnderg);
                                }
                                if (VolgendeVoorzieningGroep != null && !VolgendeVoorzieningGroep.Equals(VoorzieningGroep))
                                {
                                    // The same pair of lines on the right edge, (Strip + 1) strip
                                    // widths from the left, when the next strip belongs to another
                                    // group.
                                    Line NaGrondverbet = new Line { StrokeThickness = 1, Stroke = Brushes.Black, X1 = (Strip + 1) / AantalStrips * CanvasW, X2 = (Strip + 1) / AantalStrips * CanvasW, Y1 = AsDak * CanvasH - 2, Y2 = AsDak * CanvasH - BerghoogteBovengronds - BerghoogteOndergrondsNet, StrokeDashArray = { 2, 2 } };
                                    Panel.SetZIndex(NaGrondverbet, 99);
                                    RenderOptions.SetEdgeMode(NaGrondverbet, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(NaGrondverbet);
                                    Line NaBergOnderg = new Line { StrokeThickness = 1, Stroke = Brushes.Black, X1 = (Strip + 1) / AantalStrips * CanvasW, X2 = (Strip + 1) / AantalStrips * CanvasW, Y1 = AsDak * CanvasH + 4, Y2 = AsDak * CanvasH + 2 + BerghoogteOndergronds, StrokeDashArray = { 2, 2 } };
                                    Panel.SetZIndex(NaBergOnderg, 99);
                                    RenderOptions.SetEdgeMode(NaBergOnderg, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(NaBergOnderg);
                                }
                            }
                            else if (VoorzieningGroep.Groep.Niveau.Equals(0))
                            {
                                // The level-0 rectangle's top lies 12 px above the water line
                                // offset, so it hangs down from there by its height.
                                Canvas.SetBottom(Rect, BerghoogteMaaiveld - BerghoogteBovengronds + 2 + 10);

                                // De stippellijnen worden getekend.
                                if (VorigeVoorzieningGroep != null && !VorigeVoorzieningGroep.Equals(VoorzieningGroep))
                                {
                                    // The line runs from just below the ground line down to the
                                    // bottom of the soil improvement layer, or of the main
                                    // rectangle when GrondverbetHoogte is 0; CanvasH + 4 is the
                                    // full canvas height, so subtracting a bottom offset gives a Y
                                    // from the top.
                                    Line Voor = new Line { StrokeThickness = 1, Stroke = Brushes.Black, X1 = Strip / AantalStrips * CanvasW, X2 = Strip / AantalStrips * CanvasW, Y1 = AsDak * CanvasH + 4, Y2 = CanvasH + 4 - (BerghoogteMaaiveld - BerghoogteBovengronds - GrondverbetHoogte + 2 + 10), StrokeDashArray = { 2, 2 } };
                                    Panel.SetZIndex(Voor, 99);
                                    RenderOptions.SetEdgeMode(Voor, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(Voor);
                                }
                                if (VolgendeVoorzieningGroep != null && !VolgendeVoorzieningGroep.Equals(VoorzieningGroep))
                                {
                                    Line Na = new Line { StrokeThickness = 1, Stroke = Brushes.Black, X1 = (Strip + 1) / AantalStrips * CanvasW, X2 = (Strip + 1) / AantalStrips * CanvasW, Y1 = AsDak * CanvasH + 4, Y2 = CanvasH + 4 - (BerghoogteMaaiveld - BerghoogteBovengronds - GrondverbetHoogte + 2 + 10), StrokeDashArray = { 2, 2 } };
                                    Panel.SetZIndex(Na, 99);
                                    RenderOptions.SetEdgeMode(Na, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(Na);
                                }
                            }
                            else
                            {
                                // Other levels stand 20 px above the canvas bottom, on top of any
                                // soil improvement layer, since BerghoogteMaaiveld was raised by
                                // its thickness.
                                Canvas.SetBottom(Rect, BerghoogteMaaiveld + 20);
                            }
                            // The main rectangle goes into the DoorsnedePunt even when it is not
                            // put on the canvas, as for a roof whose part 1 is off;
                            // DoorsnedeBestemmingenTekenen reads only its position and size.
                            RenderOptions.SetEdgeMode(Rect, EdgeMode.Aliased);

                            // De rechthoek wordt aan het doorsnedepunt van dit canvas toegevoegd.
                            VoorzieningGroep.Punten.Where(Parameter => Parameter.Canvas.Equals(ActieveCanvas)).FirstOrDefault().Rechthoeken.Add(Rect);

                            if (VoorzieningGroep.Groep.Omschrijving.Equals("dak"))
                            {
                                // A roof's main rectangle is shown only when part 1 of its kind is
                                // on.
                                if (Systeem2)
                                {
                                    ActieveCanvas.Children.Add(Rect);
                                }
                            }
                            else
                            {
                                ActieveCanvas.Children.Add(Rect);
                            }
                            // A facility with brg_wos gets a band from its water line up to
                            // brg_wos, scaled like the water line.
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                            {
                                Double WaterstandVerschil = 0;
                                Double Wos;
                                Double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Wos);
                                // brg_wos below mvd_niv is raised to it, so the band is never
                                // negative: Wos 0.5, Waterstand 0.2 and range 800 on a 200 px band
                                // give 300/800 × 190 = 71.25 px.
                                if (Wos < Waterstand)
                                {
                                    Wos = Waterstand;
                                }
                                WaterstandVerschil = (Wos - Waterstand) * 1000d;
                                Double RelatieverVerschil = MaxWaterstand.Equals(0) ? 0d : WaterstandVerschil / MaxWaterstand;
                                Double WaterstandVerschilHoogte = RelatieverVerschil * (AsMaaiveld * CanvasH - 10);

                                SolidColorBrush Kleur3 = new BrushConverter().ConvertFrom("#FF60A917") as SolidColorBrush;
                                Double Temp3 = 0.5;
                                // Each colour channel moves halfway toward 255 while alpha is
                                // kept: a channel of 100 becomes 177.5, truncated to 177 by the
                                // byte cast.
                                Double R3 = (255 - Kleur3.Color.R) * Temp3 + Kleur3.Color.R;
                                Double G3 = (255 - Kleur3.Color.G) * Temp3 + Kleur3.Color.G;
                                Double B3 = (255 - Kleur3.Color.B) * Temp3 + Kleur3.Color.B;

                                Color C3 = Color.FromArgb(Kleur3.Color.A, (Byte)R3, (Byte)G3, (Byte)B3);

                                Rectangle RectWos = new Rectangle
                                {
                                    ToolTip = VoorzieningGroep.Omschrijving,
                                    Height = WaterstandVerschilHoogte,
                                    Width = CanvasW / AantalStrips,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Top,
                                    Fill = new SolidColorBrush(C3)
                                };
                                // The band starts at the water line offset + 12, where a level-0
                                // rectangle's top lies.
                                Canvas.SetBottom(RectWos, BerghoogteMaaiveld + 2 + 10);
                                Canvas.SetLeft(RectWos, Strip / AantalStrips * CanvasW);
                                RenderOptions.SetEdgeMode(RectWos, EdgeMode.Aliased);
                                ActieveCanvas.Children.Add(RectWos);

                                // Lozen
                                Boolean LozenAan = false;
                                // Same rule as the + 100 in the scale pass: emptying off, or no
                                // lst_aan on a facility that can be coupled.
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault() != null)
                                {
                                    LozenAan = !Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value;
                                }
                                else if (Voorziening.Onderdeel.KoppelingMogelijk)
                                {
                                    LozenAan = true;
                                }

                                if (LozenAan)
                                {
                                    // LaagsteMv + MaxWaterstand / 1000 is the top of the range in
                                    // parsed units, so WosDwa is the gap from brg_wos up to that
                                    // top, × 1000: top 0.3 and Wos 0.1 give 200, 200/800 × 190 =
                                    // 47.5 px.
                                    Double WosDwa = (LaagsteMv + MaxWaterstand / 1000d - Wos) * 1000d;
                                    Double RelatieverVerschilDwa = MaxWaterstand.Equals(0) ? 0d : WosDwa / MaxWaterstand;
                                    Double WosDwaHoogte = RelatieverVerschilDwa * (AsMaaiveld * CanvasH - 10);

                                    SolidColorBrush Kleur4 = Brushes.Red;
                                    // Pure red (255, 0, 0) moved three quarters toward white gives
                                    // 255, 191, 191 after truncation.
                                    R3 = (255 - Kleur4.Color.R) * 0.75 + Kleur4.Color.R;
                                    G3 = (255 - Kleur4.Color.G) * 0.75 + Kleur4.Color.G;
                                    B3 = (255 - Kleur4.Color.B) * 0.75 + Kleur4.Color.B;

                                    C3 = Color.FromArgb(Kleur4.Color.A, (Byte)R3, (Byte)G3, (Byte)B3);

                                    Rectangle RectWosHoogte = new Rectangle
                                    {
                                        ToolTip = VoorzieningGroep.Omschrijving,
                                        Height = WosDwaHoogte,
                                        Width = CanvasW / AantalStrips,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Fill = new SolidColorBrush(C3)
                                    };
                                    // Stacked directly on top of the brg_wos band, filling up to
                                    // the top of the range.
                                    Canvas.SetBottom(RectWosHoogte, BerghoogteMaaiveld + WaterstandVerschilHoogte + 2 + 10);
                                    Canvas.SetLeft(RectWosHoogte, Strip / AantalStrips * CanvasW);
                                    RenderOptions.SetEdgeMode(RectWosHoogte, EdgeMode.Aliased);
                                    ActieveCanvas.Children.Add(RectWosHoogte);
                                }
                            }
                        }
                    }
                }
            }

            // De bestemmingen worden uitgetekend.
            DoorsnedeBestemmingenTekenen(As, ActieveCanvas, null);
        }

        /// <summary>
        /// Draws on a cross-section canvas an arrow from each facility group to the group its
        /// emptying, drain or overflow goes to (led, led2, drl, drl2, ovl), when both groups lie
        /// on the section: from the nearest rectangles that DoorsnedeTekenen kept in the groups'
        /// DoorsnedePunt for this canvas. A destination of -1 or of the own group draws nothing,
        /// nor does one whose "_aan" switch is off. With a result, the tooltip also gives the
        /// volume that went that way up to the chosen time step. Arrows from an earlier call are
        /// removed first.
        /// </summary>
        public void DoorsnedeBestemmingenTekenen(Int32 As, Canvas ActieveCanvas, Resultaten Resultaat)
        {
            // Nothing to draw on; this also ends DoorsnedeTekenen's final call when it got no
            // canvas.
            if (ActieveCanvas == null)
            {
                return;
            }

            // Earlier arrows are found by their Tag; ToList copies them first, because Children
            // cannot change while it is being enumerated.
            foreach (FrameworkElement Element in ActieveCanvas.Children.OfType<FrameworkElement>().Where(Parameter => DoorsnedeBestemming.Equals(Parameter.Tag)).ToList())
            {
                ActieveCanvas.Children.Remove(Element);
            }

            // Bestemmingen and Kleuren are matched by index, so led2 and drl2 take the chart
            // colours of led and drl.
            string[] Bestemmingen = new string[] { "led", "led2", "drl", "drl2", "ovl" };
            // The colours follow the balance chart, as on the floor plan.
            string[] Kleuren = new string[] { "led", "led", "drl", "drl", "ovl" };
            // Only active facilities draw arrows, and a facility's place in this list is used as
            // its index into Resultaat.Voorzieningen.
            ObservableCollection<Voorziening> ActieveVoorzieningen = new ObservableCollection<Voorziening>(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief));

            foreach (Voorziening Voorziening in ActieveVoorzieningen.Where(Parameter => Parameter.Groep != null))
            {
                // Facilities of one group share that group's rectangles; a group without a
                // DoorsnedePunt for this canvas is skipped.
                DoorsnedePunt Oorsprong = Voorziening.Groep.Punten.Where(Parameter => Parameter.Canvas.Equals(ActieveCanvas)).FirstOrDefault();
                if (Oorsprong == null)
                {
                    continue;
                }

                for (int Index = 0; Index < Bestemmingen.Length; Index++)
                {
                    Parameter Bestemming = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index])).FirstOrDefault();
                    Parameter Aan = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemmingen[Index] + "_aan")).FirstOrDefault();
                    // The destination value is an index into all facilities, active or not, and
                    // must be set and in range. A missing _aan switch, or one whose Bool is null,
                    // counts as on.
                    if (Bestemming == null || !Bestemming.Int.HasValue || Bestemming.Int.Value < 0 || Bestemming.Int.Value >= ViewModel.Input.Voorzieningen.Count || (Aan != null && Aan.Bool == false))
                    {
                        continue;
                    }

                    Voorziening Doel = ViewModel.Input.Voorzieningen[Bestemming.Int.Value];
                    DoorsnedePunt DoelPunt = Doel.Groep?.Punten.Where(Parameter => Parameter.Canvas.Equals(ActieveCanvas)).FirstOrDefault();
                    // No arrow to a destination without a group, without a DoorsnedePunt on this
                    // canvas, or in the same group.
                    if (DoelPunt == null || Doel.Groep.Equals(Voorziening.Groep))
                    {
                        continue;
                    }

                    // The pair of rectangles whose centres lie closest together along the
                    // section. Rectangles are placed by Left and Bottom.
                    Point? Van = null;
                    Point? Naar = null;
                    // Every pair of rectangles is compared; the first usable pair is kept until a
                    // pair with a strictly smaller horizontal gap turns up, so on ties the earlier
                    // pair wins.
                    foreach (Rectangle RechthoekVan in Oorsprong.Rechthoeken)
                    {
                        foreach (Rectangle RechthoekNaar in DoelPunt.Rechthoeken)
                        {
                            // Centres are turned from Left and Bottom into coordinates from the
                            // canvas top: ActualHeight 404, Bottom 100 and Height 50 give a centre
                            // Y of 279.
                            Point PuntVan = new Point(Canvas.GetLeft(RechthoekVan) + RechthoekVan.Width / 2, ActieveCanvas.ActualHeight - Canvas.GetBottom(RechthoekVan) - RechthoekVan.Height / 2);
                            Point PuntNaar = new Point(Canvas.GetLeft(RechthoekNaar) + RechthoekNaar.Width / 2, ActieveCanvas.ActualHeight - Canvas.GetBottom(RechthoekNaar) - RechthoekNaar.Height / 2);
                            // A NaN coordinate, such as from a Left or Bottom that was never set,
                            // rules the pair out.
                            if (!Double.IsNaN(PuntVan.X + PuntVan.Y + PuntNaar.X + PuntNaar.Y) && (Van == null || Math.Abs(PuntNaar.X - PuntVan.X) < Math.Abs(Naar.Value.X - Van.Value.X)))
                            {
                                Van = PuntVan;
                                Naar = PuntNaar;
                            }
                        }
                    }
                    // No usable pair, no arrow.
                    if (Van == null)
                    {
                        continue;
                    }

                    // Across to above or below the destination, then straight into it, so the last
                    // segment is upright and BestemmingPijlTekenen can put its head on it.
                    PointCollection Punten = new PointCollection() { Van.Value, new Point(Naar.Value.X, Van.Value.Y) };
                    // Both centres at the same height give two points and a straight horizontal
                    // arrow; otherwise from (50, 279) to (230, 120) the path is (50, 279), (230,
                    // 279), (230, 120).
                    if (!Naar.Value.Y.Equals(Van.Value.Y))
                    {
                        Punten.Add(Naar.Value);
                    }

                    string ToolTip = Voorziening.Omschrijving + " naar " + Doel.Omschrijving;
                    // Volumes appear only when a result is passed; DoorsnedeTekenen passes none,
                    // so its arrows carry just the two names.
                    int ResultaatIndex = ActieveVoorzieningen.IndexOf(Voorziening);
                    if (Resultaat != null && ResultaatIndex < Resultaat.Voorzieningen.Count && Resultaat.Voorzieningen[ResultaatIndex].TijdVerloop.Count > 0)
                    {
                        // The chosen time step is clamped to the steps available: step 30 with 24
                        // steps reads step 23, a negative step reads step 0.
                        int Tijdstip = Math.Max(0, Math.Min(ViewModel.Input.ResultaatInstellingen.Tijdstip, Resultaat.Voorzieningen[ResultaatIndex].TijdVerloop.Count - 1));
                        // The result parameter is found by name, "Vrz." plus the destination key,
                        // such as Vrz.led2.
                        ResultaatParameter Volume = Resultaat.Voorzieningen[ResultaatIndex].TijdVerloop[Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz." + Bestemmingen[Index])).FirstOrDefault();
                        if (Volume != null && Volume.Double.HasValue)
                        {
                            // Format 0.## keeps at most two decimals with a dot: 12.5 shows as
                            // 12.5 and 3.456 as 3.46.
                            ToolTip += ": " + Volume.Double.Value.ToString("0.##", CultureInfo.InvariantCulture);
                        }
                    }

                    // Colour by balance chart parameter name, black when the chart has no such
                    // parameter.
                    Brush Kleur = ViewModel.Static.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz." + Kleuren[Index])).FirstOrDefault()?.Kleur ?? Brushes.Black;
                    Polyline Lijn = new Polyline()
                    {
                        Points = Punten,
                        Stroke = Kleur,
                        StrokeThickness = 1,
                        ToolTip = ToolTip,
                        Tag = DoorsnedeBestemming
                    };
                    // Z-index 100 puts arrows above the dashed boundaries (99) and all rectangles.
                    Panel.SetZIndex(Lijn, 100);
                    RenderOptions.SetEdgeMode(Lijn, EdgeMode.Aliased);
                    ActieveCanvas.Children.Add(Lijn);

                    // The arrowhead is the element BestemmingPijlTekenen adds last.
                    BestemmingPijlTekenen(ActieveCanvas, Kleur, Punten, true);
                    // Tagging it like the line lets the next call remove it too; it also takes the
                    // line's tooltip and z-index.
                    FrameworkElement Pijl = ActieveCanvas.Children[ActieveCanvas.Children.Count - 1] as FrameworkElement;
                    Pijl.Tag = DoorsnedeBestemming;
                    Pijl.ToolTip = ToolTip;
                    Panel.SetZIndex(Pijl, 100);
                }
            }
        }

        /// <summary>
        /// Marks the lines and arrowheads of DoorsnedeBestemmingenTekenen on a canvas.
        /// </summary>
        private const string DoorsnedeBestemming = "bestemming";
    }
}
