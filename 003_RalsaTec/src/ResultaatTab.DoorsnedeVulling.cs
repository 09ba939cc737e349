/*
 * Draws how full each water storage measure is as semi-transparent rectangles on a cross-section
 * canvas of the plan grid, cut along the selected column (As 0) or row (any other As).
 * DoorsnedeVullingTekenen first removes the rectangles an earlier call left behind, then scans
 * every group once to fix a vertical scale that all cross-sections share. Next it reads the result
 * at ResultaatInstellingen.Tijdstip from entry ResultaatNummer of ResultatenCollectie and turns it
 * into fill fractions for each group that crosses the cut. It then draws those fractions cell by
 * cell in a roof, surface or underground band, whose heights come from the relative axis settings.
 * Last, it hands over to MainWindow.Window.DoorsnedeBestemmingenTekenen for the destinations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Data;
using System.Windows.Shapes;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Microsoft.Maps.MapControl.WPF;
using System.Collections.ObjectModel;
using System.Windows.Media.Effects;
using MahApps.Metro.Controls;
using System.Management;
using System.Windows.Markup;
using System.Net.Http.Headers;
using System.Net.Http;

namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for ResultaatTab.xaml
    /// </summary>
    public partial class ResultaatTab : UserControl, INotifyPropertyChanged, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// As 0 cuts through a column and any other value cuts through a row. The selections are
        /// 1-based, because rectangles are matched against Selectie - 1. A null canvas skips all
        /// drawing, but the call to DoorsnedeBestemmingenTekenen at the end still runs whenever
        /// results exist.
        /// </summary>
        public void DoorsnedeVullingTekenen(int As, Canvas ActieveCanvas)
        {
            int DoorsnedenSelectie = 0;
            ObservableCollection<VoorzieningGroep> DoorsnedenCollectie;
            if (As.Equals(0))
            {
                DoorsnedenSelectie = ViewModel.Input.Plattegrond.KolomSelectie;
                // Keeps only the groups that have at least one plan rectangle in the selected
                // column. For example, KolomSelectie 3 matches rectangles with Kolom 2. The same
                // filter is repeated per group further down to find that group's cells.
                DoorsnedenCollectie = new ObservableCollection<VoorzieningGroep>(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Kolom.Equals(DoorsnedenSelectie - 1)).Count() > 0));
            }
            else
            {
                DoorsnedenSelectie = ViewModel.Input.Plattegrond.RijSelectie;
                // Same filter for a row cut, matched on Rij. A RijSelectie of 0 looks for row -1,
                // so in that case the collection comes out empty.
                DoorsnedenCollectie = new ObservableCollection<VoorzieningGroep>(ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Rechthoeken.Where(SubParameter => SubParameter.Rij.Equals(DoorsnedenSelectie - 1)).Count() > 0));
            }
            // The three weights become fractions of their sum, so the bands fill the whole height
            // together. For example, weights 1, 2 and 1 give 0.25, 0.5 and 0.25. The cast makes
            // this a floating-point division, and the sum has to be nonzero to give a finite
            // fraction.
            double DakAsRelatief = (double)ViewModel.Static.GrafiekInstellingen.DakAsRelatief / (ViewModel.Static.GrafiekInstellingen.DakAsRelatief + ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief + ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief);
            double MaaiveldAsRelatief = (double)ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief / (ViewModel.Static.GrafiekInstellingen.DakAsRelatief + ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief + ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief);
            double OndergrondAsRelatief = (double)ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief / (ViewModel.Static.GrafiekInstellingen.DakAsRelatief + ViewModel.Static.GrafiekInstellingen.MaaiveldAsRelatief + ViewModel.Static.GrafiekInstellingen.OndergrondAsRelatief);

            if (ActieveCanvas != null)
            {
                // logo kleur
                SolidColorBrush kleur = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5");

                //bestemming opacity
                double TransparantieBestemmingen = 0.5;

                // Removal is collected into a separate list first, because changing Children while
                // a foreach walks over it throws an InvalidOperationException.
                List<UIElement> removecollection = new List<UIElement>();

                foreach (UIElement UIElem in ActieveCanvas.Children)
                {
                    // A Rectangle whose opacity equals TransparantieBestemmingen exactly is
                    // treated as earlier output of this method and removed. Any other rectangle
                    // with that opacity on the same canvas goes too, while lines, text and other
                    // shapes stay.
                    if (UIElem.GetType().Equals(typeof(Rectangle)))
                    {
                        if ((UIElem as Rectangle).Opacity.Equals(TransparantieBestemmingen))
                        {
                            removecollection.Add(UIElem);
                        }
                    }
                }

                foreach (UIElement UIElem in removecollection)
                {
                    ActieveCanvas.Children.Remove(UIElem);
                }

                // First pass over every group, not only those in the cross-section, so that all
                // cross-sections share one vertical scale. HoogsteGrens keeps the largest roof
                // storage (vocht_brg plus brg_bak), starting from a floor of 5 so that small roofs
                // do not fill the whole roof band. LaagsteGrens keeps the lowest surface level in
                // metres, and HoogsteSOB keeps the highest overflow level in millimetres.
                double HoogsteGrens = 5;
                double LaagsteGrens = 0;
                double HoogsteSOB = 0;
                // Makes the first group with a level set LaagsteGrens outright. Otherwise a
                // starting value of 0 would hide every level above 0.
                bool eersteObject = false;

                // Every group is scanned here, including groups outside the cut and groups without
                // results, so the scale does not change when the user picks another row or column.
                foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen)
                {
                    // hit becomes true when the group gets a level, either from its Peil text or
                    // from a visible mvd_niv. DakBerging, SOB and StartNiveau are reset for each
                    // group, but within the group they carry over from measure to measure.
                    bool hit = false;
                    double DakBerging = 0;
                    double SOB = 0;
                    double StartNiveau = 0;
                    // Groep.Groep.Peil is a flag that switches the level on, while Groep.Peil
                    // holds the text. The text is parsed with the invariant culture, so "1.25"
                    // gives 1.25 and then 1250 after scaling. When parsing fails, TryParse leaves
                    // 0.
                    if (Groep.Groep.Peil && !string.IsNullOrWhiteSpace(Groep.Peil))
                    {
                        double.TryParse(Groep.Peil, NumberStyles.Any, CultureInfo.InvariantCulture, out StartNiveau);
                        StartNiveau *= 1000;
                        hit = true;
                    }
                    foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Groep)))
                    {
                        // For level-0 groups, a visible mvd_niv overwrites the level taken from
                        // Peil. When several measures in the group have one, the last one in
                        // Voorzieningen wins.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null && Groep.Groep.Niveau.Equals(0))
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Zichtbaar)
                            {
                                double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out StartNiveau);
                                StartNiveau *= 1000;
                                hit = true;
                            }
                        }
                        // brg_wos is scaled into the same millimetre units as StartNiveau, so the
                        // clamp below can compare the two directly.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                        {
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out SOB);
                            SOB *= 1000;
                        }
                        // Keeps the overflow level at or above the start level, so the highest SOB
                        // is never lower than the level it rises from.
                        if (SOB < StartNiveau)
                        {
                            SOB = StartNiveau;
                        }
                        // When lst_aan exists and is false, SOB is raised by 100 units. When there
                        // is no lst_aan, the same raise happens for measures whose part allows
                        // coupling (KoppelingMogelijk). The drawing pass uses the same rule for
                        // the VullingsPercentageBehoud layer.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault() != null)
                        {
                            if (!Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value)
                            {
                                SOB += 100;
                            }
                        }
                        else if (Voorziening.Onderdeel.KoppelingMogelijk)
                        {
                            SOB += 100;
                        }
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                        {
                            double VoorzieningVermogen;
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningVermogen);
                            // Roof storage adds up in DakBerging and sets the height of the roof band.
                            // Storage in other groups lowers StartNiveau instead, which pushes the
                            // lowest level of the surface band down.
                            if (Groep.Groep.Omschrijving.Equals("dak"))
                            {
                                // dak positief
                                DakBerging = DakBerging + VoorzieningVermogen;
                            }
                            else
                            {
                                // maaiveld negatief
                                StartNiveau = StartNiveau - VoorzieningVermogen;
                            }
                        }
                        // Unlike vocht_brg, brg_bak only counts when it is visible (Zichtbaar).
                        // The value itself is then read from the first brg_bak whether or not it
                        // is visible.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak") && Parameter.Zichtbaar).FirstOrDefault() != null)
                        {
                            double VoorzieningVermogen;
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningVermogen);
                            if (Groep.Groep.Omschrijving.Equals("dak"))
                            {
                                // dak positief
                                DakBerging = DakBerging + VoorzieningVermogen;
                            }
                            else
                            {
                                // maaiveld negatief
                                StartNiveau = StartNiveau - VoorzieningVermogen;
                            }
                        }
                        // For level-0 groups, a quarter of elm_niv is subtracted from StartNiveau.
                        // For example, elm_niv 400 lowers it by 100. The ground band later uses
                        // the same quarter when it sizes the soil improvement layer.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                        {
                            double VoorzieningMaaiveldBerging;
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningMaaiveldBerging);
                            if (Groep.Groep.Niveau.Equals(0))
                            {
                                StartNiveau = StartNiveau - (VoorzieningMaaiveldBerging / 4);
                            }
                        }
                        // elm_hoo lowers the level by a quarter of its value, but only when it is
                        // visible and only for level-0 groups. The surface water layer is scaled
                        // with the same quarter further down.
                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo") && Parameter.Zichtbaar).FirstOrDefault() != null)
                        {
                            double VoorzieningMaaiveldBerging;
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningMaaiveldBerging);
                            if (Groep.Groep.Niveau.Equals(0))
                            {
                                StartNiveau = StartNiveau - (VoorzieningMaaiveldBerging / 4);
                            }
                        }
                    }
                    // DakBerging is compared without the hit check, so roof groups still widen the roof
                    // scale even when they have no level.
                    if (DakBerging > HoogsteGrens)
                    {
                        HoogsteGrens = DakBerging;
                    }
                    if (hit)
                    {
                        // HoogsteSOB only takes groups with a level into account, so a group with
                        // no level cannot stretch the surface scale with an SOB it never got from
                        // a level.
                        if (SOB > HoogsteSOB)
                        {
                            HoogsteSOB = SOB;
                        }
                        // Only groups with a level (hit) take part in the surface range. StartNiveau
                        // is back in metres here, for example 250 mm becomes 0.25.
                        if (StartNiveau / 1000 < LaagsteGrens || !eersteObject)
                        {
                            LaagsteGrens = StartNiveau / 1000;
                            eersteObject = true;
                        }
                    }
                }
                // After this line HoogsteSOB is the span in millimetres from the lowest level to
                // the highest overflow level. For example, LaagsteGrens -0.3 m and a highest SOB
                // of 500 give 800. Every ground-band height below is this span's share of the
                // surface band.
                HoogsteSOB = (HoogsteSOB - (LaagsteGrens * 1000));

                double ActualWidth = ActieveCanvas.ActualWidth;
                // Four pixels are kept free at the bottom. The roof layers add 4 to their bottom
                // offset to match.
                double ActualHeight = ActieveCanvas.ActualHeight - 4;

                // Before layout a canvas can report zero size. In that case nothing is drawn, but
                // the old fill rectangles have already been removed.
                if (ActualWidth > 0 && ActualHeight > 0)
                {
                    // als op dit tijdstip er uberhaupt resultaten zijn
                    if (ResultaatNummer < ViewModel.Input.ResultatenCollectie.Count)
                    {
                        // Each VoorzieningResultaat in this collection holds one measure's time
                        // series. Each is found by its description strings, not by reference.
                        ObservableCollection<VoorzieningResultaat> CollectieVoorzieningen = ViewModel.Input.ResultatenCollectie[ResultaatNummer].Voorzieningen;

                        if (CollectieVoorzieningen != null)
                        {
                            // als het niet het eerste tijdstip is, dat tonen (eerste tijdstip kan namelijk meerdere dagen gaan tonen)
                            if (ResultaatNummer > 0)
                            {
                                // Only the groups that cross the cut are drawn. The scale values
                                // found above are shared by all of them.
                                foreach (VoorzieningGroep VoorzieningGroep in DoorsnedenCollectie)
                                {
                                    // The main measure is the first one in the group that is
                                    // neither soil improvement nor able to carry a green roof. Its
                                    // parameters set the water layer. The substrate and soil
                                    // improvement layers are looked up separately below.
                                    Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && !Parameter.Onderdeel.Grondverbetering && !Parameter.Onderdeel.GroenDakMogelijk).FirstOrDefault();
                                    double VoorzieningsOppervlakgte = 0;
                                    double VoorzieningsPeil = 0;
                                    double VullingsPercentageBerging = 0;
                                    double VoorzieningsSob = 0;
                                    double VullingsgraadDak = 0;
                                    // VoorzieningsPeil stays in metres, while
                                    // VoorzieningsOppervlakgte is the same level in millimetres.
                                    // The later formulas switch between the two on purpose.
                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                    {
                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningsPeil);
                                        VoorzieningsOppervlakgte = VoorzieningsPeil * 1000;
                                    }
                                    // This is the share of DoorsnedeAs that the level takes up,
                                    // capped at 1. For example, a level of 0.5 m with DoorsnedeAs
                                    // 2000 gives 0.25. It then caps VullingsgraadDak so that the
                                    // two never add up to more than 1.
                                    double PixelsMeter = (VoorzieningsOppervlakgte / ViewModel.Input.Plattegrond.DoorsnedeAs);
                                    if (PixelsMeter > 1)
                                    {
                                        PixelsMeter = 1;
                                    }
                                    // A result row matches when its Resultaten[2] text is the
                                    // measure's description and its Resultaten[1] text is the
                                    // group's description. Renaming either one on its own breaks
                                    // this link.
                                    VoorzieningResultaat VoorzieningResultaat = CollectieVoorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(Voorziening.Omschrijving) && Parameter.Resultaten[1].String.Equals(VoorzieningGroep.Omschrijving)).FirstOrDefault();
                                    double watHoogte = 0;
                                    double VullingsPercentageSubstraat = 0;
                                    double VullingsPercentageWos = 0;
                                    double VullingsPercentageBak = 0;
                                    double VullingsPercentageBehoud = 0;
                                    double VoorzieningsBreedte = 0;
                                    if (VoorzieningResultaat != null)
                                    {
                                        // als er uberhaupt resultaten zijn
                                        if (ViewModel.Input.ResultaatInstellingen.Tijdstip < VoorzieningResultaat.TijdVerloop.Count)
                                        {
                                            // Measures with a height relation turn their stored
                                            // volume into a water height through the
                                            // HoogteRelaties table, rather than dividing by a
                                            // fixed capacity.
                                            if (Voorziening.Onderdeel.HoogteRelatie)
                                            {
                                                // wateroppervlak voor vullingsgraad
                                                double Porositeit = 1;
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Porositeit);
                                                }
                                                // The stored water volume Vrz.brg_sys is divided by
                                                // the porosity to get the gross volume that the
                                                // table is indexed by. For example, 2 with porosity
                                                // 0.4 gives 5. Without elm_por the porosity stays 1.
                                                double VoorzieningVolume = VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / Porositeit;
                                                double Fractie = 0;
                                                double VoorzieningTotaleHoogte = 0;

                                                // In this branch the width comes from afv_opp. It is
                                                // used later as the area in the substrate, soil
                                                // improvement, bak and behoud fractions.
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningsBreedte);
                                                }
                                                // The total height is chosen in this order: elm_hoo;
                                                // for group code S with soort code a, drl2_drempel_h
                                                // minus bod_niv times 1000; otherwise the last table
                                                // height times 1000; and 1000 as the last fallback.
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningTotaleHoogte);
                                                }
                                                else
                                                {
                                                    // horizontale doorlaat
                                                    if (Voorziening.Groep.Groep.Code.Equals("S") && Voorziening.Groep.Soort.Code.Equals("a"))
                                                    {
                                                        double drl2_drempel_h;
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2_drempel_h")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out drl2_drempel_h);
                                                        // bodemniveau
                                                        double bod_niv;
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out bod_niv);
                                                        VoorzieningTotaleHoogte = (drl2_drempel_h - bod_niv) * 1000;
                                                    }
                                                    else if (Voorziening.HoogteRelaties.Count > 0)
                                                    {
                                                        VoorzieningTotaleHoogte = Voorziening.HoogteRelaties.LastOrDefault().Hoogte * 1000;
                                                    }
                                                    else
                                                    {
                                                        VoorzieningTotaleHoogte = 1000;
                                                    }
                                                }

                                                // The lower bound is the last table row with a
                                                // volume at or below the target, and the upper bound
                                                // is the first row at or above it. Both searches
                                                // expect the table to be sorted by rising volume.
                                                HoogteRelatie ondergrens = Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume <= VoorzieningVolume).LastOrDefault();
                                                HoogteRelatie bovengrens = Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume >= VoorzieningVolume).FirstOrDefault();

                                                // When several rows share the lower bound's volume,
                                                // the first of them is used, so a flat step in the
                                                // table takes its first listed height.
                                                ObservableCollection<HoogteRelatie> gelijkhrl = new ObservableCollection<HoogteRelatie>(Voorziening.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(ondergrens.Volume)));
                                                if (gelijkhrl.Count > 0)
                                                {
                                                    ondergrens = gelijkhrl.FirstOrDefault();
                                                }
                                                // A volume beyond the last row has no upper bound.
                                                // The last row is used instead, so the water height
                                                // stops at the table's top.
                                                if (bovengrens == null && VoorzieningVolume >= Voorziening.HoogteRelaties.LastOrDefault().Volume)
                                                {
                                                    bovengrens = Voorziening.HoogteRelaties.LastOrDefault();
                                                }

                                                // interpoleren
                                                if (!bovengrens.Volume.Equals(ondergrens.Volume))
                                                {
                                                    // Linear interpolation between the two rows. For
                                                    // example, rows (10, 0.2) and (30, 0.6) with a
                                                    // volume of 20 give Fractie 0.5 and a height of 0.4.
                                                    // When both rows have the same volume, the lower
                                                    // height is used as it is.
                                                    Fractie = (VoorzieningVolume - ondergrens.Volume) / (bovengrens.Volume - ondergrens.Volume);
                                                }
                                                else
                                                {
                                                    Fractie = 0;
                                                }
                                                double watVolume = ondergrens.Hoogte + (bovengrens.Hoogte - ondergrens.Hoogte) * Fractie;

                                                // watVolume is a height despite its name. It is
                                                // converted to millimetres and divided by the total
                                                // height: 0.4 against 1000 gives a fill fraction of
                                                // 0.4.
                                                watHoogte = (watVolume * 1000) / VoorzieningTotaleHoogte;
                                            }
                                            // geen HRL, oppervlak en berging staan los van elkaar
                                            else
                                            {
                                                double VoorzieningVermogen = 0;
                                                double VochtBerging = 0;
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningsBreedte);
                                                }
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningVermogen);
                                                }
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                {
                                                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VochtBerging);
                                                }
                                                // Fraction = (Vrz.vcht + Vrz.brg_sys) / ((brg_bak +
                                                // vocht_brg) / 1000 × ref_opp). For example, brg_bak
                                                // 30, vocht_brg 20 and ref_opp 100 give a capacity
                                                // of 5, so contents of 2.5 fill half.
                                                watHoogte = (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / (((VoorzieningVermogen + VochtBerging) / 1000) * VoorzieningsBreedte);
                                            }
                                            // Any result above the capacity is clipped, so the
                                            // water rectangle never grows past its band.
                                            if (watHoogte > 1)
                                            {
                                                // grenzen van voorziening overschreden; staat te ver open oid
                                                watHoogte = 1;
                                            }

                                            if (VoorzieningGroep.Groep.Omschrijving.Contains("dak"))
                                            {
                                                // vulling (laag) groendak
                                                if (VoorzieningGroep.Soort.SysteemOnderdelen[0].Toevoegen)
                                                {
                                                    // The substrate is taken from the measure that
                                                    // allows a green roof, or else from the first
                                                    // measure of the group. The drawing pass repeats
                                                    // this lookup so that it sizes the same measure.
                                                    Voorziening Substraat = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.GroenDakMogelijk).FirstOrDefault();
                                                    if (Substraat == null)
                                                    {
                                                        Substraat = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).FirstOrDefault();
                                                    }
                                                    VoorzieningResultaat VoorzieningResultaat2 = CollectieVoorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(Substraat.Omschrijving) && Parameter.Resultaten[1].String.Equals(VoorzieningGroep.Omschrijving)).FirstOrDefault();
                                                    if (VoorzieningResultaat2 != null)
                                                    {
                                                        double VoorzieningTotaleHoogte2 = 0;
                                                        if (Substraat.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(Substraat.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningTotaleHoogte2);
                                                        }
                                                        // Substrate fill = Vrz.vcht / (vocht_brg / 1000 ×
                                                        // width). The width comes from the main measure, so
                                                        // the substrate and the water layer share one area.
                                                        VullingsPercentageSubstraat = VoorzieningResultaat2.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value / ((VoorzieningTotaleHoogte2 / 1000) * VoorzieningsBreedte);
                                                        if (VullingsPercentageSubstraat > 1)
                                                        {
                                                            VullingsPercentageSubstraat = 1;
                                                        }
                                                    }
                                                }
                                                // The roof test above uses Contains("dak"), but the
                                                // drawing uses Equals("dak"). A group whose
                                                // description only contains "dak" is therefore
                                                // cleared here yet drawn in another band. Without
                                                // the second system part the roof water layer has
                                                // zero height.
                                                if (!VoorzieningGroep.Soort.SysteemOnderdelen[1].Toevoegen)
                                                {
                                                    watHoogte = 0;
                                                }
                                            }
                                            // The soil improvement fill goes into
                                            // VullingsPercentageWos. That value sets the layer
                                            // drawn under the surface and underground water.
                                            if (Voorziening.Onderdeel.GrondverbeteringMogelijk)
                                            {
                                                Voorziening Grondverbetering = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.Grondverbetering).FirstOrDefault();
                                                VoorzieningResultaat VoorzieningResultaat2 = CollectieVoorzieningen.Where(Parameter => Parameter.Resultaten[2].String.Equals(Grondverbetering.Omschrijving) && Parameter.Resultaten[1].String.Equals(VoorzieningGroep.Omschrijving)).FirstOrDefault();
                                                if (VoorzieningResultaat2 != null)
                                                {
                                                    if (Grondverbetering.Onderdeel.HoogteRelatie)
                                                    {
                                                        // wateroppervlak voor vullingsgraad
                                                        double ElementNiveau = 0;
                                                        double Porositeit = 1;
                                                        if (Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ElementNiveau);
                                                        }
                                                        if (Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Porositeit);
                                                        }
                                                        // As above, the stored volume divided by porosity
                                                        // indexes the soil improvement measure's own height
                                                        // table. The total height, though, is read from the
                                                        // main measure's elm_hoo.
                                                        double VoorzieningVolume2 = VoorzieningResultaat2.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / Porositeit;
                                                        double Fractie2 = 0;
                                                        double VoorzieningTotaleHoogte = 0;

                                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningTotaleHoogte);
                                                        }

                                                        HoogteRelatie ondergrens = Grondverbetering.HoogteRelaties.Where(Parameter => Parameter.Volume <= VoorzieningVolume2).LastOrDefault();
                                                        HoogteRelatie bovengrens = Grondverbetering.HoogteRelaties.Where(Parameter => Parameter.Volume >= VoorzieningVolume2).FirstOrDefault();
                                                        ObservableCollection<HoogteRelatie> gelijkhrl = new ObservableCollection<HoogteRelatie>(Grondverbetering.HoogteRelaties.Where(Parameter => Parameter.Volume.Equals(ondergrens.Volume)));
                                                        if (gelijkhrl.Count > 0)
                                                        {
                                                            ondergrens = gelijkhrl.FirstOrDefault();
                                                        }
                                                        // bij te veel volume, dus helemaal vol
                                                        if (bovengrens == null && VoorzieningVolume2 >= Grondverbetering.HoogteRelaties.LastOrDefault().Volume)
                                                        {
                                                            bovengrens = Grondverbetering.HoogteRelaties.LastOrDefault();
                                                        }
                                                        // interpoleren
                                                        if (!bovengrens.Volume.Equals(ondergrens.Volume))
                                                        {
                                                            Fractie2 = (VoorzieningVolume2 - ondergrens.Volume) / (bovengrens.Volume - ondergrens.Volume);
                                                        }
                                                        else
                                                        {
                                                            Fractie2 = 0;
                                                        }

                                                        double watVolume = ondergrens.Hoogte + (bovengrens.Hoogte - ondergrens.Hoogte) * Fractie2;

                                                        // The interpolated height in millimetres is divided
                                                        // by elm_niv plus elm_hoo, so the fraction covers
                                                        // the soil improvement depth and the element height
                                                        // together.
                                                        VullingsPercentageWos = (watVolume * 1000) / (ElementNiveau + VoorzieningTotaleHoogte);
                                                    }
                                                    // geen HRL, maaiveldberging en oppervlak staan los van elkaar
                                                    else
                                                    {
                                                        double ElementNiveau = 0;
                                                        double Porositeit = 1;
                                                        if (Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out ElementNiveau);
                                                        }
                                                        if (Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Porositeit);
                                                        }
                                                        // Without a table, fill = Vrz.brg_sys / (elm_niv /
                                                        // 1000 × width × porosity), which is the pore volume
                                                        // of the improved soil layer.
                                                        VullingsPercentageWos = VoorzieningResultaat2.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / ((ElementNiveau / 1000) * VoorzieningsBreedte * Porositeit);
                                                    }
                                                    if (VullingsPercentageWos > 1)
                                                    {
                                                        // grenzen van voorziening overschreden; staat te ver open oid
                                                        VullingsPercentageWos = 1;
                                                    }
                                                }
                                            }
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VoorzieningsSob);
                                                // Clamping to the level keeps the storage depth from
                                                // going negative. For example, brg_wos 0.35 with a
                                                // level of 0.2 gives 150 below.
                                                if (VoorzieningsSob < VoorzieningsPeil)
                                                {
                                                    VoorzieningsSob = VoorzieningsPeil;
                                                }
                                                VullingsPercentageBerging = (VoorzieningsSob - VoorzieningsPeil) * 1000;
                                                VullingsgraadDak = VullingsPercentageBerging / ViewModel.Input.Plattegrond.DoorsnedeAs;
                                                // The roof fill depth and the level share together
                                                // cannot go beyond the full axis.
                                                if (VullingsgraadDak > 1 - PixelsMeter)
                                                {
                                                    VullingsgraadDak = 1 - PixelsMeter;
                                                }
                                                // The bak fraction is only set when the result is
                                                // positive. Otherwise it stays 0 and its layer is
                                                // drawn with zero height.
                                                if (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double.Value > 0)
                                                {
                                                    VullingsPercentageBak = VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double.Value / ((VullingsPercentageBerging / 1000) * VoorzieningsBreedte);
                                                    if (VullingsPercentageBak > 1)
                                                    {
                                                        VullingsPercentageBak = 1;
                                                    }
                                                }

                                                // This is the depth in millimetres from this
                                                // measure's overflow level up to the top of the
                                                // shared scale, LaagsteGrens + HoogsteSOB / 1000.
                                                // For example, -0.3 + 0.8 = 0.5 m, so an SOB of 0.35
                                                // leaves 150.
                                                double watHoogte2 = (LaagsteGrens + HoogsteSOB / 1000 - VoorzieningsSob) * 1000;

                                                // Same switch as in the scale pass: lst_aan false,
                                                // or no lst_aan with coupling allowed, fills the
                                                // behoud layer from Vrz.brg_lst over the remaining
                                                // depth times the width.
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault() != null)
                                                {
                                                    if (!Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value)
                                                    {
                                                        if (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value > 0)
                                                        {
                                                            VullingsPercentageBehoud = VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value / ((watHoogte2 / 1000) * VoorzieningsBreedte);
                                                            if (VullingsPercentageBehoud > 1)
                                                            {
                                                                VullingsPercentageBehoud = 1;
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (Voorziening.Onderdeel.KoppelingMogelijk)
                                                {
                                                    if (VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value > 0)
                                                    {
                                                        VullingsPercentageBehoud = VoorzieningResultaat.TijdVerloop[ViewModel.Input.ResultaatInstellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value / ((watHoogte2 / 1000) * VoorzieningsBreedte);
                                                        if (VullingsPercentageBehoud > 1)
                                                        {
                                                            VullingsPercentageBehoud = 1;
                                                        }
                                                    }
                                                }
                                            }
                                            // aanpassen aan de doorsnede grootte
                                            int EersteVak = 0;
                                            int LaatsteVak = 0;
                                            int AantalVakken = 0;
                                            ObservableCollection<PlattegrondRechthoek> DoorsnedeRechthoeken;

                                            // EersteVak starts at the cell count and LaatsteVak at
                                            // 0, so the loop brings them to the group's first and
                                            // last cell along the cut. A column cut runs down the
                                            // rows, which is why AantalVakken is AantalRijen here.
                                            if (As.Equals(0))
                                            {
                                                EersteVak = ViewModel.Input.Plattegrond.AantalRijen;
                                                DoorsnedeRechthoeken = new ObservableCollection<PlattegrondRechthoek>(VoorzieningGroep.Rechthoeken.Where(Parameter => Parameter.Kolom.Equals(DoorsnedenSelectie - 1)));
                                                foreach (PlattegrondRechthoek Rechthoek in DoorsnedeRechthoeken)
                                                {
                                                    if (Rechthoek.Rij > LaatsteVak)
                                                    {
                                                        LaatsteVak = Rechthoek.Rij;
                                                    }
                                                    if (Rechthoek.Rij < EersteVak)
                                                    {
                                                        EersteVak = Rechthoek.Rij;
                                                    }
                                                }
                                                AantalVakken = ViewModel.Input.Plattegrond.AantalRijen;
                                            }
                                            else
                                            {
                                                EersteVak = ViewModel.Input.Plattegrond.AantalKolommen;
                                                // For a row cut the cells run along the columns, so
                                                // the range is taken from Kolom and AantalVakken is
                                                // AantalKolommen.
                                                DoorsnedeRechthoeken = new ObservableCollection<PlattegrondRechthoek>(VoorzieningGroep.Rechthoeken.Where(Parameter => Parameter.Rij.Equals(DoorsnedenSelectie - 1)));
                                                foreach (PlattegrondRechthoek Rechthoek in DoorsnedeRechthoeken)
                                                {
                                                    if (Rechthoek.Kolom > LaatsteVak)
                                                    {
                                                        LaatsteVak = Rechthoek.Kolom;
                                                    }
                                                    if (Rechthoek.Kolom < EersteVak)
                                                    {
                                                        EersteVak = Rechthoek.Kolom;
                                                    }
                                                }
                                                AantalVakken = ViewModel.Input.Plattegrond.AantalKolommen;
                                            }

                                            // Each cell gets its own rectangles at x = Positie /
                                            // AantalVakken × width. For example, 10 cells on 500
                                            // px put cell 3 at 150 with a width of 50.
                                            foreach (PlattegrondRechthoek Rechthoek in DoorsnedeRechthoeken)
                                            {
                                                double Positie = 0;
                                                if (As.Equals(0))
                                                {
                                                    Positie = Rechthoek.Rij;
                                                }
                                                else
                                                {
                                                    Positie = Rechthoek.Kolom;
                                                }

                                                double SobMeterScala = 0;
                                                double WaterMeterScala = 0;
                                                double SubstraatMeterScala = 0;

                                                // For roof
                                                if (VoorzieningGroep.Groep.Omschrijving.Equals("dak"))
                                                {
                                                    // The roof band sits on top of the underground and
                                                    // surface bands, so its base is their combined
                                                    // height.
                                                    SobMeterScala = (OndergrondAsRelatief + MaaiveldAsRelatief) * ActualHeight;
                                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                                    {
                                                        double vocht_brg;
                                                        double brg_bak;
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out vocht_brg);
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out brg_bak);
                                                        // The roof water layer is the total storage divided
                                                        // by HoogsteGrens. For example, 50 against 100 with
                                                        // DakAsRelatief 0.25 on 400 px gives 0.5 × 100 = 50
                                                        // px.
                                                        double PixelPerParameterBergingTotaal = (vocht_brg + brg_bak) / HoogsteGrens;
                                                        WaterMeterScala = PixelPerParameterBergingTotaal * DakAsRelatief * ActualHeight;
                                                    }
                                                    // Vulling
                                                    if (VoorzieningGroep.Soort.SysteemOnderdelen[0].Toevoegen)
                                                    {
                                                        Voorziening Substraat = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.GroenDakMogelijk).FirstOrDefault();
                                                        if (Substraat == null)
                                                        {
                                                            Substraat = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).FirstOrDefault();
                                                        }
                                                        double VakOverHeidLeegte = 0;
                                                        Rectangle Substraatlaag;

                                                        //berging vulling
                                                        if (Substraat.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                        {
                                                            double vocht_brg;
                                                            double.TryParse(Substraat.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out vocht_brg);
                                                            double PixelPerParameterBergingTotaal = (vocht_brg) / HoogsteGrens;
                                                            // VakOverHeidLeegte is the full pixel height of the
                                                            // substrate, on the same roof scale as the water
                                                            // layer, before the fill fraction is applied.
                                                            VakOverHeidLeegte = PixelPerParameterBergingTotaal * DakAsRelatief * ActualHeight;
                                                        }

                                                        Substraatlaag = new Rectangle()
                                                        {
                                                            ToolTip = VoorzieningGroep.Omschrijving,
                                                            Width = ActualWidth / AantalVakken,
                                                            Height = VullingsPercentageSubstraat * VakOverHeidLeegte,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = kleur,
                                                            Opacity = TransparantieBestemmingen
                                                        };
                                                        // When the water part is included, the substrate is
                                                        // stacked above the full water height. Otherwise it
                                                        // rests directly on the roof band's base.
                                                        if (VoorzieningGroep.Soort.SysteemOnderdelen[1].Toevoegen)
                                                        {
                                                            Canvas.SetBottom(Substraatlaag, SobMeterScala + WaterMeterScala + 4);
                                                        }
                                                        else
                                                        {
                                                            Canvas.SetBottom(Substraatlaag, SobMeterScala + 4);
                                                        }
                                                        Canvas.SetLeft(Substraatlaag, ((Positie / AantalVakken) * ActualWidth));
                                                        RenderOptions.SetEdgeMode(Substraatlaag, EdgeMode.Aliased);
                                                        ActieveCanvas.Children.Add(Substraatlaag);
                                                    }
                                                }
                                                // For ground
                                                else if (VoorzieningGroep.Groep.Niveau.Equals(0))
                                                {
                                                    // The surface base = the underground band plus the
                                                    // level's share of the span, within the surface band
                                                    // minus 10 px. For example: 100 + (0.2 + 0.3) × 1000
                                                    // / 800 × 190 = 218.75.
                                                    SobMeterScala = OndergrondAsRelatief * ActualHeight + ((VoorzieningsPeil - LaagsteGrens) * 1000) / HoogsteSOB * (MaaiveldAsRelatief * ActualHeight - 10);

                                                    // A surface water layer comes from a quarter of
                                                    // elm_hoo when it is present, or else from vocht_brg
                                                    // plus brg_bak. Both are scaled by HoogsteSOB in the
                                                    // same way as the level.
                                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                    {
                                                        double elm_hoo;
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out elm_hoo);
                                                        // The quarter scale of elm_hoo matches the "/ 4"
                                                        // used in the first pass.
                                                        double PixelPerParameterBergingTotaal = (elm_hoo / 4) / HoogsteSOB;
                                                        WaterMeterScala = PixelPerParameterBergingTotaal * (MaaiveldAsRelatief * ActualHeight - 10);
                                                    }
                                                    else if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                                    {
                                                        double vocht_brg;
                                                        double brg_bak;
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out vocht_brg);
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out brg_bak);
                                                        double PixelPerParameterBergingTotaal = (vocht_brg + brg_bak) / HoogsteSOB;
                                                        WaterMeterScala = PixelPerParameterBergingTotaal * (MaaiveldAsRelatief * ActualHeight - 10);
                                                    }
                                                    // This test looks at the first measure of the group,
                                                    // not at the main measure picked above, so both must
                                                    // allow soil improvement for the two lookups to
                                                    // match.
                                                    if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).FirstOrDefault().Onderdeel.GrondverbeteringMogelijk)
                                                    {
                                                        Voorziening Grondverbetering = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.Grondverbetering).FirstOrDefault();
                                                        Rectangle Voorzieninglaag;
                                                        if (Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                                        {
                                                            double elm_niv;
                                                            double.TryParse(Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out elm_niv);
                                                            double PixelPerParameterBergingTotaal = (elm_niv / 4) / HoogsteSOB;
                                                            SubstraatMeterScala = PixelPerParameterBergingTotaal * (MaaiveldAsRelatief * ActualHeight - 10);
                                                        }

                                                        Voorzieninglaag = new Rectangle()
                                                        {
                                                            ToolTip = VoorzieningGroep.Omschrijving,
                                                            Width = ActualWidth / AantalVakken,
                                                            Height = VullingsPercentageWos * SubstraatMeterScala,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = kleur,
                                                            Opacity = TransparantieBestemmingen
                                                        };
                                                        // The soil improvement layer hangs below the water
                                                        // layer, which itself ends at the level. The extra 2
                                                        // + 10 px matches the offset the surface water layer
                                                        // uses.
                                                        Canvas.SetBottom(Voorzieninglaag, SobMeterScala - WaterMeterScala - SubstraatMeterScala + 2 + 10);
                                                        Canvas.SetLeft(Voorzieninglaag, ((Positie / AantalVakken) * ActualWidth));
                                                        RenderOptions.SetEdgeMode(Voorzieninglaag, EdgeMode.Aliased);
                                                        ActieveCanvas.Children.Add(Voorzieninglaag);
                                                    }
                                                }
                                                // For under the ground
                                                else
                                                {
                                                    // The underground band loses 30 px for margins and
                                                    // never becomes negative. The water and soil
                                                    // improvement layers split what is left.
                                                    WaterMeterScala = OndergrondAsRelatief * ActualHeight - 30;
                                                    if (WaterMeterScala < 0)
                                                    {
                                                        WaterMeterScala = 0;
                                                    }
                                                    SobMeterScala = 0;
                                                    if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).FirstOrDefault().Onderdeel.GrondverbeteringMogelijk)
                                                    {
                                                        Voorziening Grondverbetering = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep) && Parameter.Onderdeel.Grondverbetering).FirstOrDefault();
                                                        Rectangle Voorzieninglaag;
                                                        // Height
                                                        if (Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                                        {
                                                            double elm_niv;
                                                            double.TryParse(Grondverbetering.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out elm_niv);
                                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                            {
                                                                // the height
                                                                double elm_hoo;
                                                                double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out elm_hoo);
                                                                // The soil improvement gets its share elm_niv / 4 of
                                                                // (elm_hoo + elm_niv / 4). For example, elm_niv 400
                                                                // and elm_hoo 300 give 100 / 400, a quarter of the
                                                                // band.
                                                                SubstraatMeterScala = elm_niv / 4 / (elm_hoo + elm_niv / 4) * (OndergrondAsRelatief * ActualHeight - 30);
                                                            }
                                                        }
                                                        // Minimale hoogte van de grondverbetering
                                                        if (SubstraatMeterScala < 1.0 / 3 / AantalVakken * ActualWidth)
                                                        {
                                                            // The layer is never shorter than a third of a
                                                            // cell's width, so a thin improvement stays visible
                                                            // at small sizes.
                                                            SubstraatMeterScala = 1.0 / 3 / AantalVakken * ActualWidth;
                                                        }
                                                        Voorzieninglaag = new Rectangle()
                                                        {
                                                            ToolTip = VoorzieningGroep.Omschrijving,
                                                            Width = ActualWidth / AantalVakken,
                                                            Height = VullingsPercentageWos * SubstraatMeterScala,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = kleur,
                                                            Opacity = TransparantieBestemmingen
                                                        };
                                                        Canvas.SetBottom(Voorzieninglaag, 20);
                                                        Canvas.SetLeft(Voorzieninglaag, ((Positie / AantalVakken) * ActualWidth));
                                                        RenderOptions.SetEdgeMode(Voorzieninglaag, EdgeMode.Aliased);
                                                        ActieveCanvas.Children.Add(Voorzieninglaag);
                                                        // The water band shrinks and its base moves up by
                                                        // the soil improvement height, so the water is drawn
                                                        // directly on top of that layer.
                                                        WaterMeterScala = WaterMeterScala - SubstraatMeterScala;
                                                        SobMeterScala = SobMeterScala + SubstraatMeterScala;
                                                    }
                                                }

                                                if (WaterMeterScala < 0)
                                                {
                                                    WaterMeterScala = 0;
                                                }
                                                // De waterlaag
                                                Rectangle RelevantePixels;
                                                // The water rectangle's height is the fill fraction
                                                // times the band height found above. Its width and
                                                // left position depend on the case below.
                                                RelevantePixels = new Rectangle()
                                                {
                                                    ToolTip = VoorzieningGroep.Omschrijving,
                                                    //Alleen de relevante hoogte selecteren
                                                    Height = watHoogte * WaterMeterScala,
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Top,
                                                    Fill = kleur,
                                                    Opacity = TransparantieBestemmingen
                                                };
                                                // Als het in de kolom is.
                                                if (VoorzieningGroep.Groep.Niveau.Equals(1) && ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(VoorzieningGroep)).FirstOrDefault().Onderdeel.GrondverbeteringMogelijk)
                                                {
                                                    // Level-1 groups with soil improvement trim a third
                                                    // of a cell at each end of their run. With
                                                    // PixelPerMeter 1/3, laag is 0 and hoog is 1. A
                                                    // first cell is 2/3 wide and shifted right by 1/3. A
                                                    // single-cell run is 1/3 wide. A last cell is 2/3
                                                    // wide and starts at the cell's left edge.
                                                    double OverLap = (Positie - EersteVak);
                                                    double PixelPerMeter = 1.0 / 3;
                                                    int laag = (int)Math.Floor(PixelPerMeter);
                                                    int hoog = (int)Math.Ceiling(PixelPerMeter);

                                                    // With laag 0 the cell is hidden only when OverLap
                                                    // is negative or greater than LaatsteVak, so cells
                                                    // inside the run never hit this case.
                                                    if (OverLap < laag || OverLap > LaatsteVak - laag)
                                                    {
                                                        // Verberg
                                                        RelevantePixels.Width = 0;
                                                    }
                                                    else if (OverLap < hoog)
                                                    {
                                                        //Linker
                                                        RelevantePixels.Width = (1 - (PixelPerMeter - laag)) * (ActualWidth / AantalVakken);
                                                        Canvas.SetLeft(RelevantePixels, (Positie + (PixelPerMeter - laag)) / AantalVakken * ActualWidth);
                                                        if (OverLap > LaatsteVak - EersteVak - hoog)
                                                        {
                                                            // Tegelijkertijd links en rechts
                                                            RelevantePixels.Width = (1 - 2 * (PixelPerMeter - laag)) * (ActualWidth / AantalVakken);
                                                        }
                                                    }
                                                    else if (OverLap > LaatsteVak - EersteVak - hoog)
                                                    {
                                                        //Rechter
                                                        RelevantePixels.Width = (1 - (PixelPerMeter - laag)) * (ActualWidth / AantalVakken);
                                                        Canvas.SetLeft(RelevantePixels, (Positie) / AantalVakken * ActualWidth);
                                                    }
                                                    else
                                                    {
                                                        //Midden
                                                        RelevantePixels.Width = (ActualWidth / AantalVakken);
                                                        Canvas.SetLeft(RelevantePixels, (Positie) / AantalVakken * ActualWidth);
                                                    }
                                                }
                                                else
                                                {
                                                    RelevantePixels.Width = (ActualWidth / AantalVakken);
                                                    Canvas.SetLeft(RelevantePixels, ((Positie) / AantalVakken) * ActualWidth);
                                                }
                                                // For roof
                                                if (VoorzieningGroep.Groep.Omschrijving.Equals("dak"))
                                                {
                                                    // Roof water starts at the roof base plus the 4 px
                                                    // bottom margin.
                                                    Canvas.SetBottom(RelevantePixels, SobMeterScala + 4);
                                                }
                                                // For ground
                                                else if (VoorzieningGroep.Groep.Niveau.Equals(0))
                                                {
                                                    // Surface water ends at the level and reaches down
                                                    // by its own height, with the same 12 px offset as
                                                    // the soil improvement layer.
                                                    Canvas.SetBottom(RelevantePixels, SobMeterScala - WaterMeterScala + 2 + 10);
                                                }
                                                // For under the ground
                                                else
                                                {
                                                    // Underground water starts 20 px up, plus the soil
                                                    // improvement height when there is one, because
                                                    // SobMeterScala has been raised by that amount.
                                                    Canvas.SetBottom(RelevantePixels, SobMeterScala + 20);
                                                }
                                                RenderOptions.SetEdgeMode(RelevantePixels, EdgeMode.Aliased);
                                                ActieveCanvas.Children.Add(RelevantePixels);

                                                // berging for ground
                                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null)
                                                {
                                                    double PixelPerMeter = 0;
                                                    double wos_brg;
                                                    double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out wos_brg);
                                                    if (wos_brg < VoorzieningsPeil)
                                                    {
                                                        wos_brg = VoorzieningsPeil;
                                                    }
                                                    // The storage depth in millimetres above the level,
                                                    // clamped to zero and scaled on the ground band. Any
                                                    // group with brg_wos gets this layer, roof groups
                                                    // included.
                                                    PixelPerMeter = (wos_brg - VoorzieningsPeil) * 1000;
                                                    double PixelPerParameterBergingTotaal = PixelPerMeter / HoogsteSOB;
                                                    double WosBrgScala = PixelPerParameterBergingTotaal * (MaaiveldAsRelatief * ActualHeight - 10);
                                                    Rectangle Substraat = new Rectangle()
                                                    {
                                                        ToolTip = VoorzieningGroep.Omschrijving,
                                                        Height = VullingsPercentageBak * WosBrgScala,
                                                        Width = ActualWidth / AantalVakken,
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top,
                                                        Fill = kleur,
                                                        Opacity = TransparantieBestemmingen
                                                    };
                                                    // The bak layer rests on SobMeterScala with the 12
                                                    // px ground offset. The behoud layer below is
                                                    // stacked on top of its full height, not on its
                                                    // filled height.
                                                    Canvas.SetBottom(Substraat, SobMeterScala + 2 + 10);
                                                    Canvas.SetLeft(Substraat, ((Positie) / AantalVakken) * ActualWidth);
                                                    RenderOptions.SetEdgeMode(Substraat, EdgeMode.Aliased);
                                                    ActieveCanvas.Children.Add(Substraat);

                                                    bool lst_aan = false;
                                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault() != null)
                                                    {
                                                        // lst_aan here is true when the parameter is false,
                                                        // which is the same switch the scale pass and the
                                                        // behoud fraction use.
                                                        lst_aan = !Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value;
                                                    }
                                                    else if (Voorziening.Onderdeel.KoppelingMogelijk)
                                                    {
                                                        lst_aan = true;
                                                    }
                                                    if (lst_aan)
                                                    {
                                                        // The remaining depth from brg_wos up to the top of
                                                        // the scale, as a share of HoogsteSOB. It is the
                                                        // same depth that VullingsPercentageBehoud was taken
                                                        // against.
                                                        double buizeVerliesTotaal = ((LaagsteGrens + HoogsteSOB / 1000 - wos_brg) * 1000) / HoogsteSOB;
                                                        double PixelPerParameterBergingTotaalLater = buizeVerliesTotaal * (MaaiveldAsRelatief * ActualHeight - 10);
                                                        Rectangle lat = new Rectangle()
                                                        {
                                                            ToolTip = VoorzieningGroep.Omschrijving,
                                                            Height = VullingsPercentageBehoud * PixelPerParameterBergingTotaalLater,
                                                            Width = ActualWidth / AantalVakken,
                                                            HorizontalAlignment = HorizontalAlignment.Left,
                                                            VerticalAlignment = VerticalAlignment.Top,
                                                            Fill = kleur,
                                                            Opacity = TransparantieBestemmingen
                                                        };
                                                        Canvas.SetBottom(lat, SobMeterScala + WosBrgScala + 2 + 10);
                                                        Canvas.SetLeft(lat, ((Positie) / AantalVakken) * ActualWidth);
                                                        RenderOptions.SetEdgeMode(lat, EdgeMode.Aliased);
                                                        ActieveCanvas.Children.Add(lat);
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
            }
            // Destinations are drawn whenever a result entry exists for ResultaatNummer, even when
            // the canvas is null, has no size, or is at the first result.
            if (ViewModel.Input.ResultatenCollectie.Count > ResultaatNummer)
            {
                // bestemmingen in de doorsnede tekenen
                MainWindow.Window.DoorsnedeBestemmingenTekenen(As, ActieveCanvas, ViewModel.Input.ResultatenCollectie[ResultaatNummer]);
            }
        }
    }
}
