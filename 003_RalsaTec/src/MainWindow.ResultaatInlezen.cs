/*
 * Reads the XML output files of a finished simulation from the active simulation folder into the
 * result objects in ViewModel.Input.ResultatenCollectie, then refreshes the result tabs. It first
 * numbers each active Voorziening and its qualifying surfaces the way the output files number
 * them, keeping GebiedenList and two lookup maps that turn a file's nr attribute back into list
 * positions. For each result it then reads balance, time-series, flow, overflow, water-level and
 * substance files in a fixed order, because later steps index into collections built by earlier
 * ones. Read errors are caught per result, and a final UI block rebinds the overview table and
 * marks every chart stale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace RalsaTec
{
    public partial class MainWindow
    {
        /// <summary>
        /// Results are processed in collection order. A result's position picks its tooltip text
        /// and its BestandCode picks which file names are looked for. The result's lists are
        /// cleared at the start of its pass, so its values come from the files read in that pass.
        /// Tab, grid and tooltip-panel changes are wrapped in Dispatcher.Invoke so they run on the
        /// UI thread, while the file reading happens outside those blocks.
        /// </summary>
        private void ResultatenInlezen()
        {
            // Called before ViewModel.Input.Relaties is read further down, where each relation
            // result copies Nummer, Van, Naar and Type from that list.
            RelatiesInlezen();

            // The three lists are parallel by position: 0 holds the regular collection and its tab
            // controls, 1 the extreme ones and 2 the custom ones. BuiParameters.IndexOf(Buien)
            // below uses this to find the tab controls that belong to a collection.
            var BuiParameters = new List<System.Collections.ObjectModel.ObservableCollection<BuiParameter>>() { ViewModel.Input.ReguliereBuien, ViewModel.Input.ExtremeBuien, ViewModel.Input.AangepasteBuien };
            var BuienTabControl = new List<TabControl>() { ReguliereBuienTabControl, ExtremeBuienTabControl , AangepasteBuienTabControl };
            var StoffenBuienTabControl = new List<TabControl>() { StoffenReguliereBuienTabControl, StoffenExtremeBuienTabControl, StoffenAangepasteBuienTabControl };

            Dispatcher.Invoke(() =>
            {
                foreach (var Buien in BuiParameters) // Kijkt naar welke buien actief zijn zodat de resultaten opgetoont kunnen worden in de correcte tabs
                {
                    // Gevonden lets only the first active regime move the selection. For example,
                    // if regimes 0, 1 and 2 have Actief false, true and true, both tab controls
                    // end on index 1. If no regime is active, SelectedIndex is left as it was.
                    bool Gevonden = false;

                    foreach (var Regime in Buien)
                    {
                        if (Regime.Actief)
                        {
                            if (Gevonden == false)
                            {
                                BuienTabControl[(BuiParameters.IndexOf(Buien))].SelectedIndex = Buien.IndexOf(Regime);
                                StoffenBuienTabControl[(BuiParameters.IndexOf(Buien))].SelectedIndex = Buien.IndexOf(Regime);
                            }

                            Gevonden = true;
                        }
                    }
                }

                // When the first series parameter's flag is set, the substance tab control is
                // moved to its first tab. Value is read directly from the nullable Bool.
                if (ViewModel.Input.ReeksParameters[0].Bool.Value) StoffenControl.SelectedIndex = 0;
            });

            // The numbering gives each counted surface the next number, followed by the
            // Voorziening it belongs to. Example: an active Voorziening A with two counted
            // surfaces gets numbers 1 and 2 for the surfaces and 3 for itself, and a following B
            // without surfaces gets 4. GebiedenList becomes [3, 4], OppervlakIndexList {1:0, 2:1}
            // and VoorzieningIndexList {1:0, 2:0}. The file parsing below relies on this matching
            // the numbering in the output files.
            List<int> GebiedenList = new List<int>();
            Dictionary<int, int> VoorzieningIndexList = new Dictionary<int, int>();
            Dictionary<int, int> OppervlakIndexList = new Dictionary<int, int>();
            // VoorzieningCounter is the position of the current active Voorziening, which later
            // matches its position in Resultaat.Voorzieningen. OppervlakcounterTOT is the running
            // number shared by surfaces and Voorzieningen. OppervlakcounterACT counts surfaces
            // only and decides the column visibility further down.
            int VoorzieningCounter = 0, OppervlakcounterTOT = 0, OppervlakcounterACT = 0;

            foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief))
            {
                int OppervlakInVoorzieningCounter = 0;

                // When the Onderdeel does not allow surfaces, only the Voorziening's own number is
                // issued, in the else branch.
                if (Voorziening.Onderdeel.OppervlakkenMogelijk)
                {
                    // A surface's Voorziening field holds a position in the full Voorzieningen
                    // list, including inactive entries, so the match uses IndexOf on that list.
                    // Surfaces with -1 pass the filter for every active Voorziening, so they are
                    // numbered again under each one.
                    foreach (var Oppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Voorziening.Equals(ViewModel.Input.Voorzieningen.IndexOf(Voorziening)) || Parameter.Voorziening.Equals(-1)))
                    {
                        // The afv_opp value is parsed with the invariant culture. An empty or
                        // unparsable text leaves FristOpp at 0, which excludes the surface unless
                        // the coupling rule below applies.
                        double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double FristOpp);

                        // Because && binds tighter than ||, a surface counts when its afv_opp is
                        // above zero, or when the tool has OppervlakKoppeling set and its
                        // Omschrijving equals "dak " followed by this Voorziening's typ_opp
                        // string.
                        if (FristOpp > 0 || ViewModel.Static.Instellingen.ActieveRekentool.OppervlakKoppeling && Oppervlak.Omschrijving.Equals("dak " + Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("typ_opp")).FirstOrDefault().String))
                        {
                            OppervlakcounterTOT++;
                            OppervlakcounterACT++;

                            // Both maps are keyed by the running number. Dictionary.Add throws on
                            // a repeated key, but OppervlakcounterTOT only grows, so each key is
                            // new.
                            OppervlakIndexList.Add(OppervlakcounterTOT, OppervlakInVoorzieningCounter);
                            VoorzieningIndexList.Add(OppervlakcounterTOT, VoorzieningCounter);

                            OppervlakInVoorzieningCounter++;
                        }
                    }

                    // Custom surfaces are counted after the regular ones of the same Voorziening
                    // and continue OppervlakInVoorzieningCounter. They qualify only by a positive
                    // afv_opp, with no coupling rule.
                    foreach (var Oppervlak in ViewModel.Input.OppervlakkenAangepast.Where(Parameter => Parameter.Voorziening.Equals(ViewModel.Input.Voorzieningen.IndexOf(Voorziening)) || Parameter.Voorziening.Equals(-1)))
                    {
                        double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double FristOpp);

                        if (FristOpp > 0)
                        {
                            OppervlakcounterTOT++;
                            OppervlakcounterACT++;

                            OppervlakIndexList.Add(OppervlakcounterTOT, OppervlakInVoorzieningCounter);
                            VoorzieningIndexList.Add(OppervlakcounterTOT, VoorzieningCounter);

                            OppervlakInVoorzieningCounter++;
                        }
                    }

                    // The Voorziening takes the number after its last surface. In the example
                    // above, surfaces 1 and 2 are followed by 3 for the Voorziening.
                    OppervlakcounterTOT++;
                }
                else
                {
                    // A Voorziening whose Onderdeel allows no surfaces just takes the next number.
                    OppervlakcounterTOT++;
                }

                // GebiedenList gets one entry per active Voorziening, in loop order. IndexOf on it
                // therefore returns the position in Resultaat.Voorzieningen.
                GebiedenList.Add(OppervlakcounterTOT);
                VoorzieningCounter++;
            }
            
            int CountActViz = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief).Count();

            // Without active Voorzieningen, the whole area is numbered as one unit. Only surfaces
            // with Voorziening -1 are considered, and VoorzieningCounter is still 0, so the maps
            // point at the single placeholder entry the balance step creates. The coupling test
            // here reads typ_opp from the first entry of the full Voorzieningen list, and that
            // read happens only when afv_opp is not positive and coupling is on.
            if (CountActViz.Equals(0))
            {
                int OppervlakInVoorzieningCounter = 0;

                foreach (var Oppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Voorziening.Equals(-1)))
                {
                    double.TryParse(Oppervlak .Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double FristOpp);

                    if (FristOpp > 0 || ViewModel.Static.Instellingen.ActieveRekentool.OppervlakKoppeling && Oppervlak.Omschrijving.Equals("dak " + ViewModel.Input.Voorzieningen[0].Parameters.Where(Parameter => Parameter.Naam.Equals("typ_opp")).FirstOrDefault().String))
                    {
                        OppervlakcounterTOT++;
                        OppervlakcounterACT++;

                        OppervlakIndexList.Add(OppervlakcounterTOT, OppervlakInVoorzieningCounter);
                        VoorzieningIndexList.Add(OppervlakcounterTOT, VoorzieningCounter);

                        OppervlakInVoorzieningCounter++;
                    }
                }

                foreach (var Oppervlak in ViewModel.Input.OppervlakkenAangepast.Where(Parameter => Parameter.Voorziening.Equals(-1)))
                {
                    double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double FristOpp);

                    if (FristOpp > 0)
                    {
                        OppervlakcounterTOT++;
                        OppervlakcounterACT++;

                        OppervlakIndexList.Add(OppervlakcounterTOT, OppervlakInVoorzieningCounter);
                        VoorzieningIndexList.Add(OppervlakcounterTOT, VoorzieningCounter);

                        OppervlakInVoorzieningCounter++;
                    }
                }

                // The area itself takes the number after its surfaces, and that number becomes the
                // single GebiedenList entry.
                OppervlakcounterTOT++;

                GebiedenList.Add(OppervlakcounterTOT);
            }

            // Column visibility changes only when at least one surface was counted; otherwise the
            // earlier settings stay. With no active Voorziening, the surface-runoff column is
            // shown and the three Voorziening columns are hidden. With active Voorzieningen, it is
            // the other way round.
            if (!OppervlakcounterACT.Equals(0))
            {
                CountActViz = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief).Count();

                if (CountActViz.Equals(0))
                {
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.OppervlakAfgestroomd = Visibility.Visible;
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.VoorzieningGeledigd = Visibility.Collapsed;
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.VoorzieningGeborgen = Visibility.Collapsed;
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.VoorzieningOvergelopen = Visibility.Collapsed;
                }
                else
                {
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.OppervlakAfgestroomd = Visibility.Collapsed;
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.VoorzieningGeledigd = Visibility.Visible;
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.VoorzieningGeborgen = Visibility.Visible;
                    ViewModel.Static.Instellingen.ActieveRekentool.OverzichtKolommen.VoorzieningOvergelopen = Visibility.Visible;
                }
            }

            // One XmlDocument is reused for every file. Each Load replaces the previous content,
            // so each branch reads only the file it just loaded. BestandPadOVL and BestandPadNIV
            // are set again for every result in both branches of the file-name choice, so values
            // do not carry over between results.
            XmlDocument XmlDocument = new XmlDocument();
            XmlNodeList Node = null;
            string BestandPadOVL = string.Empty, BestandPadNIV = string.Empty, BestandPadMCC = string.Empty, BestandPadZKT = string.Empty, BestandPadBLT = string.Empty, BestandPad = string.Empty;

            foreach (var Resultaat in ViewModel.Input.ResultatenCollectie)
            {
                List<string> BestandenLijstResultaten = new List<string>();

                // The fraction is the result's position divided by the number of results, reported
                // before that result is read. For the third of ten results this is 2 / 10 = 0.2.
                // The cast to double keeps the division from being done in integers and rounding
                // down to 0.
                if (OpenenVoortgangsDialoog != null)
                {
                    OpenenVoortgangsDialoog.SetMessage("Bezig met het inlezen van de resultaten.");
                    OpenenVoortgangsDialoog.SetProgress((double)ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) / ViewModel.Input.ResultatenCollectie.Count);
                }

                if (VoortgangsDialoog != null)
                {
                    VoortgangsDialoog.SetMessage("Bezig met het inlezen van de resultaten.");
                    VoortgangsDialoog.SetProgress((double)ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) / ViewModel.Input.ResultatenCollectie.Count);
                }

                // Tooltip text depends on position. Position 0 takes the series code, if it is not
                // blank. The next block of positions maps to BuienRegulier, then BuienExtreem,
                // then BuienAangepast. With 3 regular and 2 extreme showers, position 2 uses
                // BuienRegulier[1], position 4 uses BuienExtreem[0] and position 6 uses
                // BuienAangepast[0].
                if (ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat).Equals(0))
                {
                    if (!string.IsNullOrWhiteSpace(ViewModel.Input.ReeksParameters[2].Reeks.Code))
                    {
                        Resultaat.ToolTip = ViewModel.Input.ReeksParameters[2].Reeks.Code;
                    }
                }
                else if (ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) >= 1 && ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) <= ViewModel.Static.BuienRegulier.Count)
                {
                    // The text is the shower's Omschrijving followed by the NeerslagCum of the
                    // last BuiTabel row and the NatteTijd, in the form "description (X mm in Y
                    // min)".
                    Resultaat.ToolTip = ViewModel.Static.BuienRegulier[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - 1].Omschrijving + " (" + ViewModel.Static.BuienRegulier[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - 1].BuiTabel.LastOrDefault().NeerslagCum + " mm in " + ViewModel.Static.BuienRegulier[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - 1].NatteTijd + " min)";
                }
                else if (ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) >= (ViewModel.Static.BuienRegulier.Count + 1) && ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) <= (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count))
                {
                    Resultaat.ToolTip = ViewModel.Static.BuienExtreem[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - (ViewModel.Static.BuienRegulier.Count + 1)].Omschrijving + " (" + ViewModel.Static.BuienExtreem[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - (ViewModel.Static.BuienRegulier.Count + 1)].BuiTabel.LastOrDefault().NeerslagCum + " mm in " + ViewModel.Static.BuienExtreem[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - (ViewModel.Static.BuienRegulier.Count + 1)].NatteTijd + " min)";
                }
                else if (ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) >= (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + 1) && ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) <= (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + ViewModel.Static.BuienAangepast.Count))
                {
                    // A custom shower whose BuiTabel is empty gets no tooltip, because
                    // LastOrDefault returns null there.
                    if (ViewModel.Static.BuienAangepast[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + 1)].BuiTabel.LastOrDefault() != null)
                    {
                        Resultaat.ToolTip = ViewModel.Static.BuienAangepast[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + 1)].Omschrijving + " (" + ViewModel.Static.BuienAangepast[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + 1)].BuiTabel.LastOrDefault().NeerslagCum + " mm in " + ViewModel.Static.BuienAangepast[ViewModel.Input.ResultatenCollectie.IndexOf(Resultaat) - (ViewModel.Static.BuienRegulier.Count + ViewModel.Static.BuienExtreem.Count + 1)].NatteTijd + " min)";
                    }
                }

                // BestandCode "r" reads the rel_vol and balans files, plus the overflow and
                // water-level files handled after this loop. Other codes read debiet, balans and
                // hoogte files and clear both extra paths. The list order matters: relation files
                // come first, and balans is read before hoogte because the hoogte branch copies
                // fields from the entries that balans creates.
                if (Resultaat.BestandCode.Equals("r"))
                {
                    BestandenLijstResultaten.Add("cntr_rel_vol_" + Resultaat.BestandCode + "00.xml");
                    BestandenLijstResultaten.Add(Resultaat.BestandCode + "_balans.xml");
                    BestandPadOVL = Resultaat.BestandCode + "_ovl_sys.xml";
                    BestandPadNIV = Resultaat.BestandCode + "_niv_sys.xml";
                }
                else
                {
                    BestandenLijstResultaten.Add("g_debiet_" + Resultaat.BestandCode + ".xml");
                    BestandenLijstResultaten.Add("g_balans_" + Resultaat.BestandCode + ".xml");
                    BestandenLijstResultaten.Add("g_hoogte_" + Resultaat.BestandCode + ".xml");
                    BestandPadOVL = String.Empty;
                    BestandPadNIV = String.Empty;
                }

                // Errors are caught per result. The catch clauses follow the file reading, so a
                // failing result keeps whatever was read before the error, and the loop moves on
                // to the next result. A missing file is ignored. A NullReferenceException, a
                // KeyNotFoundException and any other exception each show their own message on the
                // UI thread, and the returned task is not awaited.
                try
                {
                    // Resetting here keeps a second call from adding to entries of an earlier one.
                    // If neither a balans nor a hoogte file exists, Som stays null and the final
                    // filter leaves the result out of the overview table.
                    Resultaat.Voorzieningen.Clear();
                    Resultaat.VoorzieningGroepen.Clear();
                    Resultaat.Relaties.Clear();
                    Resultaat.Som = null;
                    Resultaat.OpenbaarSom = null;
                    Resultaat.ParticulierSom = null;

                    foreach (var Bestand in BestandenLijstResultaten)
                    {
                        // Each name from the list is combined with the active simulation folder. A
                        // name whose file does not exist is skipped without error.
                        BestandPadMCC = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, Bestand);

                        if (File.Exists(BestandPadMCC))
                        {
                            // New Som, OpenbaarSom and ParticulierSom lists are made for every
                            // file that is not a relation file, which means both balans and
                            // hoogte. For non-"r" codes, the hoogte file is read after balans and
                            // replaces the balans entry. Som then ends with one entry per time
                            // step.
                            if (!Bestand.Contains("debiet") && !Bestand.Contains("rel_vol"))
                            {
                                Resultaat.Som = new System.Collections.ObjectModel.ObservableCollection<Resultaat>();
                                Resultaat.OpenbaarSom = new System.Collections.ObjectModel.ObservableCollection<Resultaat>();
                                Resultaat.ParticulierSom = new System.Collections.ObjectModel.ObservableCollection<Resultaat>();
                            }
                            
                            XmlDocument.Load(BestandPadMCC);
                            
                            if (Bestand.Contains("balans"))
                            {
                                // The balance file gives one summary row per sum list. Each row is
                                // filled with zero-valued parameters named after the
                                // TijdVerloopResultaat template.
                                Resultaat.Som.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });
                                Resultaat.OpenbaarSom.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });
                                Resultaat.ParticulierSom.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });

                                foreach (var ResultaatParameter in ViewModel.Input.TijdVerloopResultaat)
                                {
                                    Resultaat.Som.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                    Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                    Resultaat.ParticulierSom.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                }

                                // A row is created for every input group, in input order. Because
                                // of this, ViewModel.Input.VoorzieningGroepen.IndexOf(group) later
                                // addresses the matching entry in Resultaat.VoorzieningGroepen.
                                // The "#" field is the 1-based position, so the first group shows
                                // 1. The template must contain "#", "Omschrijving" and "Pos", or
                                // the FirstOrDefault calls return null.
                                foreach (var VoorzieningGroep in ViewModel.Input.VoorzieningGroepen)
                                {
                                    Resultaat.VoorzieningGroepen.Add(new VoorzieningResultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });

                                    foreach (var VoorzieningResultaat in ViewModel.Input.VoorzieningResultaat)
                                    {
                                        Resultaat.VoorzieningGroepen.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = VoorzieningResultaat.Naam, Double = 0 });
                                    }

                                    Resultaat.VoorzieningGroepen.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int = ViewModel.Input.VoorzieningGroepen.IndexOf(VoorzieningGroep) + 1;
                                    Resultaat.VoorzieningGroepen.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String = VoorzieningGroep.Omschrijving;
                                    Resultaat.VoorzieningGroepen.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Pos")).FirstOrDefault().Int = VoorzieningGroep.Groep.Niveau;
                                }

                                // With no active Voorziening, one placeholder row stands for the
                                // whole area and sits at index 0. This matches the single
                                // GebiedenList entry and the VoorzieningCounter of 0 stored in the
                                // maps.
                                if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief).Count().Equals(0))
                                {
                                    Resultaat.Voorzieningen.Add(new VoorzieningResultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });

                                    foreach (var VoorzieningResultaat in ViewModel.Input.VoorzieningResultaat)
                                    {
                                        Resultaat.Voorzieningen.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = VoorzieningResultaat.Naam, Double = 0 });
                                    }
                                }
                                else
                                {
                                    // Rows are added in the same order as the numbering loop, so
                                    // row position equals GebiedenList position.
                                    foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief))
                                    {
                                        Resultaat.Voorzieningen.Add(new VoorzieningResultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });

                                        foreach (var VoorzieningResultaat in ViewModel.Input.VoorzieningResultaat)
                                        {
                                            Resultaat.Voorzieningen.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = VoorzieningResultaat.Naam, Double = 0 });
                                        }
                                    }
                                }

                                // The selection covers Voorziening elements at any depth under any
                                // Resultaat element, in document order.
                                Node = XmlDocument.SelectNodes("//Resultaat//Voorziening");

                                foreach (XmlNode VoorzieningNode in Node)
                                {
                                    // An nr that cannot be parsed becomes 0. No number in
                                    // GebiedenList or the maps is 0, since numbering starts at 1.
                                    int.TryParse(VoorzieningNode.Attributes["nr"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int VoorzieningNummer);
                                    
                                    string VoorzieningOmschrijving = VoorzieningNode["Omschrijving"].InnerText;

                                    // The file's description is renamed to match the Omschrijving
                                    // used in the input, so the lookup below can find the
                                    // Voorziening. These two renames apply when the tool's Type
                                    // equals 1.
                                    if (VoorzieningOmschrijving.Equals("infiltratie krat") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(1)) { VoorzieningOmschrijving = "voorziening element"; }
                                    if (VoorzieningOmschrijving.Equals("infiltratie cunet") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(1)) { VoorzieningOmschrijving = "voorziening cunet"; }
                                    // The onverhard rule runs before the verhard rule, because
                                    // "onverhard oppervlak" also contains "verhard oppervlak". For
                                    // example, "onverhard oppervlak gras" becomes "gras". Run the
                                    // other way round, it would become "ongras".
                                    if (VoorzieningOmschrijving.Contains("onverhard oppervlak") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik)) { VoorzieningOmschrijving = VoorzieningOmschrijving.Replace("onverhard oppervlak ",""); }
                                    if (VoorzieningOmschrijving.Contains("verhard oppervlak") && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik)) { VoorzieningOmschrijving = VoorzieningOmschrijving.Replace("verhard oppervlak ",""); }

                                    // These rules run after the Type renames, so with Proeven set,
                                    // "infiltratie krat" goes through "voorziening element" to
                                    // "element".
                                    if (VoorzieningOmschrijving.Equals("voorziening element") && ViewModel.Static.Instellingen.ActieveRekentool.Proeven) { VoorzieningOmschrijving = "element";  }
                                    if (VoorzieningOmschrijving.Equals("voorziening cunet") && ViewModel.Static.Instellingen.ActieveRekentool.Proeven) { VoorzieningOmschrijving = "cunet"; }

                                    Voorziening Voorziening = null;

                                    // OppervlakCounter is 1 for a Voorziening or area node and 0
                                    // for a surface node. VoorzieningIndex and OppervlakIndex stay
                                    // -1 unless set below. All three are passed on to
                                    // VoorzieningResultaatInlezen.
                                    int OppervlakCounter = 1;

                                    int VoorzieningIndex = -1, OppervlakIndex = -1;

                                    // A number found in GebiedenList marks a Voorziening or area
                                    // node. Any other number is treated as a surface.
                                    if (GebiedenList.Contains(VoorzieningNummer))
                                    {
                                        if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                        {
                                            // For Grondgebruik, the group is found by the node's
                                            // Groep child text. The Voorziening is then looked up
                                            // by both description and group, so equal descriptions
                                            // in different groups stay apart. If no group matches,
                                            // Voorziening stays null.
                                            VoorzieningGroep VoorzieningGroep = ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningNode["Groep"].InnerText)).FirstOrDefault();

                                            if (VoorzieningGroep != null)
                                            {
                                                // For group code "D", a description containing
                                                // "voorziening" is renamed to "element". For group
                                                // code "S", any description is renamed to "element".
                                                if (VoorzieningOmschrijving.Contains("voorziening") && VoorzieningGroep.Groep.Code.Equals("D"))
                                                {
                                                    VoorzieningOmschrijving = "element";
                                                }
                                                else if (VoorzieningGroep.Groep.Code.Equals("S"))
                                                {
                                                    VoorzieningOmschrijving = "element";
                                                }
                                                Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOmschrijving) && Parameter.Groep.Equals(VoorzieningGroep)).FirstOrDefault();
                                            }
                                        }
                                        else
                                        {
                                            // Outside Grondgebruik the first Voorziening with the
                                            // same description is used, so two Voorzieningen
                                            // sharing a description both resolve to the first.
                                            Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningOmschrijving)).FirstOrDefault();
                                        }

                                        VoorzieningIndex = GebiedenList.IndexOf(VoorzieningNummer);

                                        // The template gave every parameter a Double of 0. For the
                                        // identity fields this Double is cleared, so only the Int
                                        // or String set next holds the value.
                                        Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Double = null;
                                        Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int = VoorzieningNummer;
                                        Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().Double = null;
                                        Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String = VoorzieningOmschrijving;
                                        Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Groep")).FirstOrDefault().Double = null;
                                        // When the Voorziening has no group, the Groep and Pos
                                        // fields keep the values from the template.
                                        if (Voorziening.Groep != null)
                                        {
                                            Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Groep")).FirstOrDefault().String = Voorziening.Groep.Omschrijving;
                                            Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Pos")).FirstOrDefault().Int = Voorziening.Groep.Groep.Niveau;
                                        }
                                        Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Kenmerken")).FirstOrDefault().Double = null;
                                        Resultaat.Voorzieningen[VoorzieningIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Kenmerken")).FirstOrDefault().String = VoorzieningKenmerkenAanmaken(Voorziening);
                                    }
                                    else
                                    {
                                        OppervlakCounter = 0;
                                        // Surface numbers are mapped back to their Voorziening row
                                        // and to their position within it. A number missing from a
                                        // map gives the default pair, whose Value is 0.
                                        VoorzieningIndex = VoorzieningIndexList.Where(Parameter => Parameter.Key.Equals(VoorzieningNummer)).FirstOrDefault().Value;
                                        OppervlakIndex = OppervlakIndexList.Where(Parameter => Parameter.Key.Equals(VoorzieningNummer)).FirstOrDefault().Value;

                                        // The new surface row is appended and then addressed by
                                        // OppervlakIndex. This works only if the file lists a
                                        // Voorziening's surfaces in the same order as the
                                        // numbering loop counted them.
                                        Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });

                                        foreach (var OppervlakResultaat in ViewModel.Input.OppervlakResultaat)
                                        {
                                            Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken[OppervlakIndex].Resultaten.Add(new ResultaatParameter { Naam = OppervlakResultaat.Naam, Double = 0 });
                                        }

                                        Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken[OppervlakIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int = VoorzieningNummer;
                                        Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken[OppervlakIndex].Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String = VoorzieningOmschrijving;
                                    }

                                    // -1 goes in the time-step slot, where the time-series branch
                                    // passes a step number.
                                    VoorzieningResultaatInlezen(Resultaat, VoorzieningNode, Voorziening, -1, OppervlakCounter, VoorzieningIndex, OppervlakIndex);
                                }
                            }
                            else if (Bestand.Contains("hoogte"))
                            {
                                // The hoogte file holds one Tijdstap element per step. For each
                                // step, a fresh time-series entry is added to every group,
                                // Voorziening and surface before the step's values are read.
                                Node = XmlDocument.SelectNodes("//Resultaat//Tijdstap");

                                foreach (XmlNode TijdstapNode in Node)
                                {
                                    foreach (var VoorzieningGroep in Resultaat.VoorzieningGroepen)
                                    {
                                        // Overlast is set back to 0 at every step.
                                        VoorzieningGroep.Overlast = 0;
                                        // The identity fields (#, Groep, Omschrijving, Kenmerken)
                                        // are copied from the summary rows built from the balans
                                        // file. They are copied into both the step values and the
                                        // maxima, followed by zeroed template parameters.
                                        VoorzieningGroep.TijdVerloop.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>(), Maxima = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "#", Int = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "Groep", String = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("Groep")).FirstOrDefault().String });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "Omschrijving", String = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "Kenmerken", String = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("Kenmerken")).FirstOrDefault().String });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "#", Int = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "Groep", String = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("Groep")).FirstOrDefault().String });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "Omschrijving", String = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String });
                                        VoorzieningGroep.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "Kenmerken", String = VoorzieningGroep.Resultaten.Where(Parameter => Parameter.Naam.Equals("Kenmerken")).FirstOrDefault().String });

                                        foreach (var ResultaatParameter in ViewModel.Input.TijdVerloopResultaat)
                                        {
                                            VoorzieningGroep.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                            VoorzieningGroep.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                        }
                                    }

                                    foreach (var Voorziening in Resultaat.Voorzieningen)
                                    {
                                        Voorziening.TijdVerloop.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>(), Maxima = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });
                                        Voorziening.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "#", Int = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int });
                                        Voorziening.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "Groep", String = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("Groep")).FirstOrDefault().String });
                                        Voorziening.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "Omschrijving", String = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String });
                                        Voorziening.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter() { Naam = "Kenmerken", String = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("Kenmerken")).FirstOrDefault().String });
                                        Voorziening.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "#", Int = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int });
                                        Voorziening.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "Groep", String = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("Groep")).FirstOrDefault().String });
                                        Voorziening.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "Omschrijving", String = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String });
                                        Voorziening.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter() { Naam = "Kenmerken", String = Voorziening.Resultaten.Where(Parameter => Parameter.Naam.Equals("Kenmerken")).FirstOrDefault().String });

                                        foreach (var ResultaatParameter in ViewModel.Input.TijdVerloopResultaat)
                                        {
                                            Voorziening.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                            Voorziening.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                        }

                                        // Surface entries copy only "#" and "Omschrijving" from
                                        // the surface's summary row. These two names must
                                        // therefore be in the OppervlakResultaat template.
                                        foreach (var Oppervlak in Voorziening.Oppervlakken)
                                        {
                                            Oppervlak.TijdVerloop.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>(), Maxima = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });

                                            foreach (var OppervlakResultaat in ViewModel.Input.OppervlakResultaat)
                                            {
                                                Oppervlak.TijdVerloop.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = OppervlakResultaat.Naam, Double = 0 });
                                                Oppervlak.TijdVerloop.LastOrDefault().Maxima.Add(new ResultaatParameter { Naam = OppervlakResultaat.Naam, Double = 0 });
                                            }

                                            Oppervlak.TijdVerloop.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int = Oppervlak.Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int;
                                            Oppervlak.TijdVerloop.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String = Oppervlak.Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String;
                                            Oppervlak.TijdVerloop.LastOrDefault().Maxima.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int = Oppervlak.Resultaten.Where(Parameter => Parameter.Naam.Equals("#")).FirstOrDefault().Int;
                                            Oppervlak.TijdVerloop.LastOrDefault().Maxima.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String = Oppervlak.Resultaten.Where(Parameter => Parameter.Naam.Equals("Omschrijving")).FirstOrDefault().String;
                                        }
                                    }

                                    // One sum row per time step. Because the lists were recreated
                                    // when this file was loaded, Som[n] belongs to step n.
                                    Resultaat.Som.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });
                                    Resultaat.OpenbaarSom.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });
                                    Resultaat.ParticulierSom.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() });

                                    foreach (var ResultaatParameter in ViewModel.Input.TijdVerloopResultaat)
                                    {
                                        Resultaat.Som.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                        Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                        Resultaat.ParticulierSom.LastOrDefault().Resultaten.Add(new ResultaatParameter { Naam = ResultaatParameter.Naam, Double = 0 });
                                    }

                                    // The step value comes from the element's first attribute and
                                    // is passed on divided by 60 in integer arithmetic. For
                                    // example, 150 gives 2 and 59 gives 0.
                                    int.TryParse(TijdstapNode.Attributes[0].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int Tijdstap);

                                    foreach (XmlNode VoorzieningNode in TijdstapNode.ChildNodes)
                                    {
                                        int.TryParse(VoorzieningNode.Attributes["nr"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int VoorzieningNummer);

                                        Voorziening Voorziening = null;

                                        int OppervlakCounter = 1, VoorzieningIndex = -1, OppervlakIndex = -1;

                                        if (GebiedenList.Contains(VoorzieningNummer))
                                        {
                                            VoorzieningIndex = GebiedenList.IndexOf(VoorzieningNummer);

                                            if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief).Count() > 0)
                                            {
                                                // The Voorziening is taken by position among the
                                                // active Voorzieningen, which matches
                                                // VoorzieningIndex because GebiedenList was built in
                                                // that order. A new collection is built for every
                                                // node to allow that indexing.
                                                Voorziening = new System.Collections.ObjectModel.ObservableCollection<Voorziening>(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief))[VoorzieningIndex];
                                            }
                                            else
                                            {
                                                // With no active Voorziening, the first entry of the
                                                // full list stands for the area. It is null when the
                                                // list is empty.
                                                Voorziening = ViewModel.Input.Voorzieningen.FirstOrDefault();
                                            }
                                        }
                                        else
                                        {
                                            OppervlakCounter = 0;
                                            VoorzieningIndex = VoorzieningIndexList.Where(Parameter => Parameter.Key.Equals(VoorzieningNummer)).FirstOrDefault().Value;
                                            OppervlakIndex = OppervlakIndexList.Where(Parameter => Parameter.Key.Equals(VoorzieningNummer)).FirstOrDefault().Value;
                                        }

                                        VoorzieningResultaatInlezen(Resultaat, VoorzieningNode, Voorziening, (Tijdstap / 60), OppervlakCounter, VoorzieningIndex, OppervlakIndex);
                                    }
                                }
                            }
                            else if (Bestand.Contains("rel_vol"))
                            {
                                // One relation result is created per input relation, copying its
                                // identity. Resultaat.Relaties was cleared at the start of this
                                // result.
                                foreach (var Relatie in ViewModel.Input.Relaties)
                                {
                                    RelatieResultaat RelatieResultaat = new RelatieResultaat { Nummer = Relatie.Nummer, Van = Relatie.Van , Naar = Relatie.Naar, Type = Relatie.Type };

                                    Resultaat.Relaties.Add(RelatieResultaat);
                                }

                                foreach (var Relatie in Resultaat.Relaties)
                                {
                                    // Each relation is found by its nr attribute. One TijdVerloop
                                    // entry is stored per relation, holding "Dbt_act" and
                                    // "Dbt_vol", both parsed from the text of the Rel_vol child
                                    // element.
                                    XmlNode XmlNode = XmlDocument.SelectSingleNode("//Resultaten//Relatie[@nr='" + Relatie.Nummer + "']");

                                    double.TryParse(XmlNode["Rel_vol"].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double Afvoer);
                                    double.TryParse(XmlNode["Rel_vol"].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out double Volume);

                                    Relatie.TijdVerloop.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() { new ResultaatParameter() { Naam = "Dbt_act", Double = Afvoer }, new ResultaatParameter() { Naam = "Dbt_vol", Double = Volume } } } );
                                }
                            }
                            else if (Bestand.Contains("debiet"))
                            {
                                foreach (var Relatie in ViewModel.Input.Relaties)
                                {
                                    RelatieResultaat RelatieResultaat = new RelatieResultaat { Nummer = Relatie.Nummer, Van = Relatie.Van, Naar = Relatie.Naar, Type = Relatie.Type };

                                    Resultaat.Relaties.Add(RelatieResultaat);
                                }

                                // The debiet file holds one Tijdstap element per step, with one
                                // Relatie_ child per relation. Every relation gets one TijdVerloop
                                // entry per step, read from the dbt_act and dbt_vol attributes.
                                Node = XmlDocument.SelectNodes("//Resultaat_debiet//Tijdstap");
                                
                                foreach (XmlNode TijdstapNode in Node)
                                {
                                    foreach (var Relatie in Resultaat.Relaties)
                                    {
                                        XmlNode XmlNode = TijdstapNode.SelectSingleNode("Relatie_[@nr_rel='" + Relatie.Nummer + "']");

                                        double.TryParse(XmlNode.Attributes["dbt_act"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Afvoer);
                                        double.TryParse(XmlNode.Attributes["dbt_vol"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Volume);

                                        Relatie.TijdVerloop.Add(new Resultaat { Resultaten = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter>() { new ResultaatParameter() { Naam = "Dbt_act", Double = Afvoer }, new ResultaatParameter() { Naam = "Dbt_vol", Double = Volume } } });
                                    }
                                }
                            }
                        }
                    }

                    // For Code "n", the first sum row is appended again once per counted unit of
                    // BuiParameters[1]. With 3, the loop runs for i = 1, 2, 3, and Som ends with
                    // four references to the same object. With 2.5 it runs twice, and an
                    // unparsable value adds nothing.
                    if (Resultaat.Code.Equals("n"))
                    {
                        if (Resultaat.Som != null)
                        {
                            double.TryParse(ViewModel.Input.BuiParameters[1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double BerekeningsDuur);

                            for (int i = 1; i <= BerekeningsDuur; i++)
                            {
                                Resultaat.Som.Add(Resultaat.Som[0]);
                                Resultaat.OpenbaarSom.Add(Resultaat.OpenbaarSom[0]);
                                Resultaat.ParticulierSom.Add(Resultaat.ParticulierSom[0]);
                            }
                        }
                    }

                    // BestandPadOVL is set only for BestandCode "r", so overflow events are read
                    // only for those results.
                    if (!string.IsNullOrWhiteSpace(BestandPadOVL))
                    {
                        BestandPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, BestandPadOVL);

                        if (File.Exists(BestandPad))
                        {
                            XmlDocument.Load(BestandPad);

                            // GroepOverlast adds up overflow counts per group by group position,
                            // for the group tooltips.
                            int[] GroepOverlast = new int[Resultaat.VoorzieningGroepen.Count];
                            int ActieveVoorzieningCounter = 0;

                            // Active Voorzieningen are visited in the same order as the numbering
                            // loop. This lets ActieveVoorzieningCounter address GebiedenList and
                            // Resultaat.Voorzieningen at the same position.
                            foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief))
                            {
                                double Oppervlak = 0, VullingsGraad = 0, BemalingsNiveau = 0, BergingBovenBak = 0, BergingWaterOpStraat = 0;

                                // Each value stays 0 when its parameter is absent or cannot be
                                // parsed.
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Oppervlak); }
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VullingsGraad); }
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingBovenBak); }
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingWaterOpStraat); }
                                
                                // For Grondgebruik, when both brg_wos and mvd_niv exist, brg_wos
                                // is replaced by their difference times 1000. For example, 1.25
                                // and 1.10 give 150.
                                if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                {
                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                    {
                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BemalingsNiveau);
                                        BergingWaterOpStraat = (BergingWaterOpStraat - BemalingsNiveau) * 1000;
                                    }
                                }
                                else
                                {
                                    // Outside Grondgebruik, a Voorziening whose "ovl" parameter
                                    // points at this Voorziening's position in the full list
                                    // supplies brg_wos and mvd_niv. If several point here, the
                                    // last one wins. Every Voorziening whose Onderdeel has
                                    // KoppelingMogelijk must carry an "ovl" parameter with an Int
                                    // value.
                                    foreach (var StuwVoorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.KoppelingMogelijk))
                                    {
                                        if (ViewModel.Input.Voorzieningen.IndexOf(Voorziening).Equals(StuwVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value))
                                        {
                                            double.TryParse(StuwVoorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingWaterOpStraat);
                                            double.TryParse(StuwVoorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BemalingsNiveau);
                                        }
                                    }
                                }

                                // When elm_hoo exists, it overrides the brg_bak value read above.
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingBovenBak); }

                                // The number is written with three digits, so 7 becomes "007".
                                // Left unquoted in XPath it is a number, so the attribute is
                                // compared numerically.
                                XmlNode Node2 = XmlDocument.SelectSingleNode("//Overstortingen//Overstort_[@Nr_vz=" + GebiedenList[ActieveVoorzieningCounter].ToString("D3") + "]");

                                double NodeOverstort = 0;
                                double NodeOverstortMax = 0;

                                if (Node2 != null)
                                {
                                    foreach (XmlNode SubNode in Node2.ChildNodes)
                                    {
                                        // An event is kept only when its O_frq is strictly above
                                        // the highest O_frq kept so far. The sequence 1, 2, 2, 3
                                        // keeps three events and skips the second 2. A value of 0,
                                        // or one that cannot be parsed, is never kept, since the
                                        // running maximum starts at 0.
                                        double.TryParse(SubNode.Attributes["O_frq"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out NodeOverstort);

                                        if (NodeOverstort > NodeOverstortMax)
                                        {
                                            Gebeurtenis Gebeurtenis = null;
                                            Dictionary<string, double> Dictionary = new Dictionary<string, double>();

                                            // Values are collected under the template names for
                                            // the attributes that exist. The constructor then
                                            // reads 17 names by position. A missing attribute
                                            // leaves its key out, and the lookup raises
                                            // KeyNotFoundException, which leads to the no-events
                                            // message.
                                            foreach (var OverstortenResultaat in ViewModel.Input.GebeurtenissenResultaat)
                                            {
                                                XmlAttribute Attribute = SubNode.Attributes[OverstortenResultaat.Naam];

                                                if (Attribute != null)
                                                {
                                                    double.TryParse(Attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Value);

                                                    Dictionary[OverstortenResultaat.Naam] = Value;
                                                }
                                            }

                                            Gebeurtenis = new Gebeurtenis(Dictionary[ViewModel.Input.GebeurtenissenResultaat[0].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[1].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[2].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[3].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[4].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[5].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[6].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[7].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[8].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[9].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[10].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[11].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[12].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[13].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[14].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[15].Naam],
                                                                          Dictionary[ViewModel.Input.GebeurtenissenResultaat[16].Naam]) { O_time = SubNode.Attributes["O_time"].Value };
                                            
                                            XmlAttribute XmlAttribuut = SubNode.Attributes["V_max"];

                                            if (XmlAttribuut != null)
                                            {
                                                double.TryParse(XmlAttribuut.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double V_max);

                                                // O_vul scales V_max by Oppervlak / 1000.
                                                Gebeurtenis.O_vul = V_max / 1000 * Oppervlak;

                                                // V_max / Oppervlak * 1000 is compared with the fill
                                                // level plus the storage above the element. With
                                                // Oppervlak 100 and V_max 5, that gives 50, against,
                                                // for example, 10 + 20 = 30. Only when it is higher
                                                // is the excess split into street water and the
                                                // remainder.
                                                if ((V_max / Oppervlak) * 1000 > (VullingsGraad + BergingBovenBak))
                                                {
                                                    double BergingWaterOpStraatInclusiefMaaiveld = 0;

                                                    if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                                    {
                                                        // For Grondgebruik, a Voorziening with mvd_niv uses
                                                        // BergingWaterOpStraat, already converted above when
                                                        // brg_wos also exists. Without mvd_niv,
                                                        // BemalingsNiveau is still 0 here, so the value is
                                                        // brg_wos * 1000.
                                                        BergingWaterOpStraatInclusiefMaaiveld = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null ? BergingWaterOpStraat : (BergingWaterOpStraat - BemalingsNiveau) * 1000;
                                                    }
                                                    else
                                                    {
                                                        // Outside Grondgebruik, the storage is brg_wos plus
                                                        // mvd_niv, which may come from the coupled
                                                        // Voorziening.
                                                        BergingWaterOpStraatInclusiefMaaiveld = BergingWaterOpStraat + BemalingsNiveau;
                                                    }

                                                    // Continuing the example with storage 15: the excess
                                                    // of 20 is above 15, so O_wos = 15 / 1000 * 100 =
                                                    // 1.5 and O_lst = 5 - 65 / 1000 * 100 = -1.5. If the
                                                    // storage were 25, O_wos would be 5 - 3 = 2 and
                                                    // O_lst 0.
                                                    if ((((V_max / Oppervlak) * 1000) - VullingsGraad - BergingBovenBak) > BergingWaterOpStraatInclusiefMaaiveld)
                                                    {
                                                        Gebeurtenis.O_wos = (BergingWaterOpStraatInclusiefMaaiveld / 1000) * Oppervlak;
                                                        Gebeurtenis.O_lst = V_max - (((VullingsGraad + BergingBovenBak + BergingWaterOpStraatInclusiefMaaiveld) / 1000) * Oppervlak);
                                                    }
                                                    else
                                                    {
                                                        Gebeurtenis.O_wos = V_max - (((VullingsGraad + BergingBovenBak) / 1000) * Oppervlak);
                                                        Gebeurtenis.O_lst = 0;
                                                    }
                                                }
                                                else
                                                {
                                                    Gebeurtenis.O_wos = 0;
                                                    Gebeurtenis.O_lst = 0;
                                                }
                                            }

                                            // The event is stored on the Voorziening row and, when
                                            // the Voorziening has a group, on the group row too.
                                            // Group rows match input group positions because they
                                            // were created in that order.
                                            Resultaat.Voorzieningen[ActieveVoorzieningCounter].OverloopGebeurtenissen.Add(Gebeurtenis);

                                            if (Voorziening.Groep != null)
                                            {
                                                Resultaat.VoorzieningGroepen[ViewModel.Input.VoorzieningGroepen.IndexOf(Voorziening.Groep)].OverloopGebeurtenissen.Add(Gebeurtenis);
                                            }

                                            NodeOverstortMax = NodeOverstort;
                                        }
                                    }
                                }

                                // The tooltip shows how many events were kept for this
                                // Voorziening.
                                Resultaat.Voorzieningen[ActieveVoorzieningCounter].ToolTip = "overloop frequentie: " + Resultaat.Voorzieningen[ActieveVoorzieningCounter].OverloopGebeurtenissen.Count;

                                if (Voorziening.Groep != null)
                                {
                                    GroepOverlast[ViewModel.Input.VoorzieningGroepen.IndexOf(Voorziening.Groep)] += Resultaat.Voorzieningen[ActieveVoorzieningCounter].OverloopGebeurtenissen.Count;
                                }

                                ActieveVoorzieningCounter++;
                            }

                            for (int i = 0; i < Resultaat.VoorzieningGroepen.Count; i++)
                            {
                                // Every group gets a tooltip with the total from GroepOverlast. A
                                // group with no events shows 0.
                                Resultaat.VoorzieningGroepen[i].ToolTip = "overloop frequentie: " + GroepOverlast[i];
                            }
                        }
                    }

                    // Water-level events follow the same steps as the overflow block above. The
                    // differences are the Nivo_ elements matched on Nr_vrz, the N_frq threshold
                    // and four constructor values. Events go into WaterOpStraatGebeurtenissen and
                    // no tooltips are set.
                    if (!string.IsNullOrWhiteSpace(BestandPadNIV))
                    {
                        BestandPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, BestandPadNIV);

                        if (File.Exists(BestandPad))
                        {
                            XmlDocument.Load(BestandPad);

                            int[] GroepNiveau = new int[Resultaat.VoorzieningGroepen.Count];
                            int ActieveVoorzieningCounter = 0;

                            foreach (var Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Actief))
                            {
                                double Oppervlak = 0, VullingsGraad = 0, BemalingsNiveau = 0, BergingBovenBak = 0, BergingWaterOpStraat = 0;

                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Oppervlak); }
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VullingsGraad); }
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingBovenBak); }
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingWaterOpStraat); }
                                
                                if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                {
                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                    {
                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BemalingsNiveau);
                                        BergingWaterOpStraat = (BergingWaterOpStraat - BemalingsNiveau) * 1000;
                                    }
                                }
                                else
                                {
                                    foreach (var StuwVoorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.KoppelingMogelijk))
                                    {
                                        if (ViewModel.Input.Voorzieningen.IndexOf(Voorziening).Equals(StuwVoorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value))
                                        {
                                            double.TryParse(StuwVoorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("brg_wos")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingWaterOpStraat);
                                            double.TryParse(StuwVoorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BemalingsNiveau);
                                        }
                                    }
                                }

                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null) { double.TryParse(Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingBovenBak); }

                                // Same three-digit numeric matching as for overflows, but on the
                                // Nr_vrz attribute.
                                XmlNode Node2 = XmlDocument.SelectSingleNode("//Nivo_overschrijdingen//Nivo_[@Nr_vrz=" + GebiedenList[ActieveVoorzieningCounter].ToString("D3") + "]");

                                double NodeNiveau = 0;
                                double NodeNiveauMax = 0;

                                if (Node2 != null)
                                {
                                    foreach (XmlNode SubNode in Node2.ChildNodes)
                                    {
                                        // As above, only a strictly rising N_frq adds an event.
                                        double.TryParse(SubNode.Attributes["N_frq"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out NodeNiveau);

                                        if (NodeNiveau > NodeNiveauMax)
                                        {
                                            OpStraatGebeurtenis Gebeurtenis = null;
                                            Dictionary<string, double> Dictionary = new Dictionary<string, double>();

                                            foreach (var OverstortenResultaat in ViewModel.Input.WaterOpStraatGebeurtenissenResultaat)
                                            {
                                                XmlAttribute Attribute = SubNode.Attributes[OverstortenResultaat.Naam];

                                                if (Attribute != null)
                                                {
                                                    double.TryParse(Attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Value);

                                                    Dictionary[OverstortenResultaat.Naam] = Value;
                                                }
                                            }
                                            
                                            // Four named values are read by position. A missing
                                            // attribute raises KeyNotFoundException, as with
                                            // overflow events.
                                            Gebeurtenis = new OpStraatGebeurtenis(Dictionary[ViewModel.Input.WaterOpStraatGebeurtenissenResultaat[0].Naam],
                                                                                  Dictionary[ViewModel.Input.WaterOpStraatGebeurtenissenResultaat[1].Naam],
                                                                                  Dictionary[ViewModel.Input.WaterOpStraatGebeurtenissenResultaat[2].Naam],
                                                                                  Dictionary[ViewModel.Input.WaterOpStraatGebeurtenissenResultaat[3].Naam]) { N_time = SubNode.Attributes["N_time"].Value };

                                            XmlAttribute XmlAttribuut = SubNode.Attributes["V_max"];

                                            if (XmlAttribuut != null)
                                            {
                                                double.TryParse(XmlAttribuut.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double V_max);

                                                Gebeurtenis.N_vul = V_max / 1000 * Oppervlak;

                                                if ((V_max / Oppervlak) * 1000 > (VullingsGraad + BergingBovenBak))
                                                {
                                                    double BergingWaterOpStraatInclusiefMaaiveld = 0;

                                                    if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                                    {
                                                        BergingWaterOpStraatInclusiefMaaiveld = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null ? BergingWaterOpStraat : (BergingWaterOpStraat - BemalingsNiveau) * 1000;
                                                    }
                                                    else
                                                    {
                                                        BergingWaterOpStraatInclusiefMaaiveld = BergingWaterOpStraat + BemalingsNiveau;
                                                    }

                                                    if ((((V_max / Oppervlak) * 1000) - VullingsGraad - BergingBovenBak) > BergingWaterOpStraatInclusiefMaaiveld)
                                                    {
                                                        Gebeurtenis.N_wos = (BergingWaterOpStraatInclusiefMaaiveld / 1000) * Oppervlak;
                                                        Gebeurtenis.N_lst = V_max - (((VullingsGraad + BergingBovenBak + BergingWaterOpStraatInclusiefMaaiveld) / 1000) * Oppervlak);
                                                    }
                                                    else
                                                    {
                                                        Gebeurtenis.N_wos = V_max - (((VullingsGraad + BergingBovenBak) / 1000) * Oppervlak);
                                                        Gebeurtenis.N_lst = 0;
                                                    }
                                                }
                                                else
                                                {
                                                    Gebeurtenis.N_wos = 0;
                                                    Gebeurtenis.N_lst = 0;
                                                }
                                            }

                                            Resultaat.Voorzieningen[ActieveVoorzieningCounter].WaterOpStraatGebeurtenissen.Add(Gebeurtenis);

                                            if (Voorziening.Groep != null)
                                            {
                                                Resultaat.VoorzieningGroepen[ViewModel.Input.VoorzieningGroepen.IndexOf(Voorziening.Groep)].WaterOpStraatGebeurtenissen.Add(Gebeurtenis);
                                            }

                                            NodeNiveauMax = NodeNiveau;
                                        }
                                    }
                                }

                                ActieveVoorzieningCounter++;
                            }
                        }
                    }

                    // For BestandCode "r", three file names are built per substance. For other
                    // codes, only the concentration file is named and the other two are empty.
                    // Path.Combine with an empty name returns the folder itself, and File.Exists
                    // on a folder returns false, so those steps are skipped.
                    foreach (var Stof in ViewModel.Input.Stoffen)
                    {
                        if (Resultaat.BestandCode.Equals("r"))
                        {
                            BestandPadMCC = Resultaat.BestandCode + "_mcc_" + Stof.StofParameters[0].String + ".xml";
                            BestandPadZKT = "RT_s_" + Stof.Code + "_dag.xml";
                            BestandPadBLT = "RT_s_" + Stof.Code + "_zkt.xml";
                        }
                        else
                        {
                            BestandPadMCC = "g_mcc_" + Stof.StofParameters[0].String + "_" + Resultaat.BestandCode + ".xml";
                            BestandPadZKT = string.Empty;
                            BestandPadBLT = string.Empty;
                        }

                        int Count = 0;

                        double MaximaleConcentratie = 0;

                        BestandPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, BestandPadMCC);

                        if (File.Exists(BestandPad))
                        {
                            StofResultaat StofResultaat = new StofResultaat();

                            XmlDocument.Load(BestandPad);

                            // Concentrations are read for GebiedenList position 1 and stored on
                            // Resultaat.Voorzieningen[1]. That position must exist in both lists.
                            int VoorzieningIndex = 1;
                            XmlNode VoorzieningNode = XmlDocument.SelectSingleNode("//Concentraties//Vz_conc_[@Nr_vz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]");
                            
                            if (VoorzieningNode != null)
                            {
                                foreach (XmlNode TijdstapNode in VoorzieningNode.ChildNodes)
                                {
                                    System.Collections.ObjectModel.ObservableCollection<ResultaatParameter> Verloop = new System.Collections.ObjectModel.ObservableCollection<ResultaatParameter> { };

                                    foreach (var VerloopResultaat in ViewModel.Input.ConcentratieVerloopResultaat)
                                    {
                                        XmlAttribute Attribute = TijdstapNode.Attributes[VerloopResultaat.Naam];

                                        if (Attribute != null)
                                        {
                                            // Attributes listed in ConcentratieVerloopResultaat
                                            // are stored as integers under their own names.
                                            int.TryParse(Attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Count);

                                            Verloop.Add(new ResultaatParameter() { Naam = VerloopResultaat.Naam, Int = Count });
                                        }
                                    }

                                    // Hour columns C_t00 to C_t23 are read when present, divided
                                    // by 1,000,000 and multiplied by 100. For example, 2,500,000
                                    // becomes 250.
                                    for (int i = 0; i < 24; i++)
                                    {
                                        XmlAttribute Attribute = TijdstapNode.Attributes["C_t" + i.ToString("D2")];

                                        if (Attribute != null)
                                        {
                                            double.TryParse(Attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out MaximaleConcentratie);

                                            Verloop.Add(new ResultaatParameter() { Naam = "C_t" + i.ToString("D2"), Double = MaximaleConcentratie / 1000000 * 100 });
                                        }
                                    }

                                    StofResultaat.ConcentratieVerloop.Add(new Resultaat() { Resultaten = Verloop });
                                }
                            }
                            // The substance result is added even when no matching element is
                            // found. StofResultaten positions then follow ViewModel.Input.Stoffen
                            // positions, as long as each substance's concentration file exists.
                            // The later steps rely on this through Stoffen.IndexOf(Stof).
                            Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten.Add(StofResultaat);
                        }

                        BestandPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, BestandPadZKT);

                        if (File.Exists(BestandPad))
                        {
                            int VoorzieningIndex = 1;

                            // One exposure result per input Blootstelling is added through the
                            // Dispatcher, in input order. BlootstellingResultaten position
                            // therefore equals Blootstellingen position.
                            foreach (var Blootstelling in ViewModel.Input.Blootstellingen)
                            {
                                Dispatcher.Invoke(() =>
                                {
                                    BlootstellingResultaat BlootstellingResultaat = new BlootstellingResultaat() { Omschrijving = Blootstelling.Omschrijving };

                                    Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].BlootstellingResultaten.Add(BlootstellingResultaat);
                                });
                            }

                            StofResultaat StofResultaat = new StofResultaat();

                            XmlDocument.Load(BestandPad);

                            XmlNode VoorzieningNode = XmlDocument.SelectSingleNode("//Gebeurtenissen_vz_dag//Grenswaarden_vrz_[@Nr_vz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]");

                            if (VoorzieningNode != null)
                            {
                                foreach (XmlNode BlootstellingNode in VoorzieningNode.ChildNodes)
                                {
                                    // An exposure element is matched to an exposure result by its
                                    // first attribute against Omschrijving. Elements without a
                                    // match are skipped.
                                    if (Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].BlootstellingResultaten.Where(Parameter => Parameter.Omschrijving.Equals(BlootstellingNode.Attributes[0].Value)).FirstOrDefault() != null)
                                    {
                                        foreach (XmlNode GrenswaardeNode in BlootstellingNode.ChildNodes)
                                        {
                                            GrenswaardeResultaat GrenswaardeResultaat = new GrenswaardeResultaat();

                                            foreach (XmlNode GebeurtenisNode in GrenswaardeNode.ChildNodes)
                                            {
                                                var Dictionary = new Dictionary<string, double>();

                                                foreach (var StofGebeurtenissenResultaat in ViewModel.Input.StofGebeurtenissenResultaat)
                                                {
                                                    XmlAttribute Attribute = GebeurtenisNode.Attributes[StofGebeurtenissenResultaat.Naam];

                                                    if (Attribute != null)
                                                    {
                                                        double.TryParse(Attribute.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Value);

                                                        // Attributes whose template name contains "dT" are
                                                        // divided by 100,000,000. For example, 250,000,000
                                                        // becomes 2.5.
                                                        if (StofGebeurtenissenResultaat.Naam.Contains("dT")) Value = Value / 100000000;

                                                        Dictionary[StofGebeurtenissenResultaat.Naam] = Value;
                                                    }
                                                }

                                                // Seven named values are read by position. G_num
                                                // repeats the first one, and G_time is the G_time
                                                // attribute followed by ":00".
                                                StofGebeurtenis StofGebeurtenis = new StofGebeurtenis(Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[0].Naam],
                                                                                                      Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[1].Naam],
                                                                                                      Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[2].Naam],
                                                                                                      Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[3].Naam],
                                                                                                      Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[4].Naam],
                                                                                                      Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[5].Naam],
                                                                                                      Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[6].Naam]) { G_num = Dictionary[ViewModel.Input.StofGebeurtenissenResultaat[0].Naam], G_time = GebeurtenisNode.Attributes["G_time"].Value + ":00" };

                                                GrenswaardeResultaat.StofGebeurtenissen.Add(StofGebeurtenis);
                                            }

                                            Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].BlootstellingResultaten.Where(Parameter => Parameter.Omschrijving.Equals(BlootstellingNode.Attributes[0].Value)).FirstOrDefault().GrenswaardeResultaten.Add(GrenswaardeResultaat);
                                        }
                                    }
                                }
                            }
                        }

                        BestandPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, BestandPadBLT);

                        if (File.Exists(BestandPad))
                        {
                            int VoorzieningIndex = 1;

                            // The period is the number of concentration time steps divided by
                            // 365.25. For example, 1461 steps give 4. Anything below 1 is raised
                            // to 1, so the divisions below never use a value under 1.
                            double BerekeningPeriode = Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].ConcentratieVerloop.Count / 365.25;

                            if (BerekeningPeriode < 1)
                            {
                                BerekeningPeriode = 1;
                            }

                            XmlDocument.Load(BestandPad);

                            // ReferentieRisico and the factor 450 scale the risk values below.
                            // AantalMaanden is declared outside the local function, so it counts
                            // qualifying months across all active exposures of this substance and
                            // is then used as the divisor for each exposure's averages.
                            double ReferentieRisico = 25;
                            int AantalMaanden = 0;

                            // This local function shares Resultaat, Stof, VoorzieningIndex,
                            // BerekeningPeriode and the loaded document with the code around it.
                            // It runs once, at the end of this block.
                            void GebruikerMaand()
                            {
                                foreach (var BlootstellingResultaat in Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].BlootstellingResultaten)
                                {
                                    double Ziektegevallen = 0, ZiektegevallenMaand = 0, ZiektegevallenSom = 0, ZiektegevallenMaandSom = 0;

                                    int Index = Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].BlootstellingResultaten.IndexOf(BlootstellingResultaat);
                                    // Actief is copied from the input exposure at the same
                                    // position. Inactive exposures get no monthly lists, so the
                                    // second loop skips their risk and factor calculations.
                                    BlootstellingResultaat.Actief = ViewModel.Input.Blootstellingen[Index].Actief;

                                    if (BlootstellingResultaat.Actief)
                                    {
                                        // The last three limit columns are chosen by the
                                        // substance's Grenswaarden count. With 3 limits, the
                                        // suffixes are 01, 02 and 03. Activiteit_ uses the 1-based
                                        // exposure position, so position 0 reads Activiteit_01.
                                        XmlNode NodeGrens1 = XmlDocument.SelectSingleNode("//Resultaten//Verdeling_concentraties_vz//Voorziening_[@Vrz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]//Activiteit_" + (Index + 1).ToString("D2") + "//Cnc_gr_tot" + (Stof.Grenswaarden.Count - 2).ToString("D2"));
                                        XmlNode NodeGrens2 = XmlDocument.SelectSingleNode("//Resultaten//Verdeling_concentraties_vz//Voorziening_[@Vrz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]//Activiteit_" + (Index + 1).ToString("D2") + "//Cnc_gr_tot" + (Stof.Grenswaarden.Count - 1).ToString("D2"));
                                        XmlNode NodeGrens3 = XmlDocument.SelectSingleNode("//Resultaten//Verdeling_concentraties_vz//Voorziening_[@Vrz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]//Activiteit_" + (Index + 1).ToString("D2") + "//Cnc_gr_tot" + (Stof.Grenswaarden.Count).ToString("D2"));
                                        XmlNode NodeZiektegevallen = XmlDocument.SelectSingleNode("//Resultaten//Ziektegevallen_vz//Voorziening_[@Vrz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]//Activiteit_" + (Index + 1).ToString("D2") + "//Zkt_totaal_alt");
                                        XmlNode NodeBasis = XmlDocument.SelectSingleNode("//Resultaten//Ziektegevallen_vz//Voorziening_[@Vrz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]//Activiteit_" + (Index + 1).ToString("D2") + "//Basis_ziektegevallen_tot_alt");

                                        double AantalDagenTotaal = 0, DagenGrens1 = 0, DagenGrens2 = 0, DagenGrens3 = 0;

                                        if ((NodeZiektegevallen != null) && (NodeBasis != null))
                                        {
                                            foreach (var Maand in ViewModel.Input.MaandenLijst)
                                            {
                                                // Each month's attribute is named by the first three
                                                // characters of the month name in MaandenLijst.
                                                // NodeGrens1 to NodeGrens3 are read here without a
                                                // null check.
                                                double.TryParse(NodeZiektegevallen.Attributes[Maand.Naam.Substring(0, 3)].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Ziektegevallen);
                                                double.TryParse(NodeBasis.Attributes[Maand.Naam.Substring(0, 3)].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out ZiektegevallenMaand);
                                                double.TryParse(NodeGrens1.Attributes[Maand.Naam.Substring(0, 3)].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out DagenGrens1);
                                                double.TryParse(NodeGrens2.Attributes[Maand.Naam.Substring(0, 3)].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out DagenGrens2);
                                                double.TryParse(NodeGrens3.Attributes[Maand.Naam.Substring(0, 3)].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out DagenGrens3);

                                                // A month counts only when its total cases are
                                                // positive. Example with period 2: total 6 and base
                                                // 4 give Ziektegevallen 2, Extra 1 and Relatief 1.5.
                                                // A month with no cases adds null to all three
                                                // lists, which keeps the lists aligned by month.
                                                if (Ziektegevallen > 0)
                                                {
                                                    AantalMaanden++;
                                                    AantalDagenTotaal += DagenGrens1;
                                                    AantalDagenTotaal += DagenGrens2;
                                                    AantalDagenTotaal += DagenGrens3;

                                                    BlootstellingResultaat.Ziektegevallen.Add(ZiektegevallenMaand / BerekeningPeriode);
                                                }
                                                else
                                                {
                                                    BlootstellingResultaat.Ziektegevallen.Add(null);
                                                }

                                                if ((Ziektegevallen - ZiektegevallenMaand) > 0)
                                                {
                                                    BlootstellingResultaat.ZiektegevallenExtra.Add((Ziektegevallen - ZiektegevallenMaand) / BerekeningPeriode);
                                                }
                                                else
                                                {
                                                    BlootstellingResultaat.ZiektegevallenExtra.Add(null);
                                                }
                                                if (ZiektegevallenMaand > 0 && (Ziektegevallen - ZiektegevallenMaand) > 0)
                                                {
                                                    BlootstellingResultaat.ZiektegevallenRelatief.Add(Ziektegevallen / ZiektegevallenMaand);
                                                }
                                                else
                                                {
                                                    BlootstellingResultaat.ZiektegevallenRelatief.Add(null);
                                                }

                                                if (Ziektegevallen > 0)
                                                {
                                                    ZiektegevallenSom += Ziektegevallen;
                                                    ZiektegevallenMaandSom += ZiektegevallenMaand;
                                                }
                                            }
                                            // After the monthly entries, one summary entry is
                                            // appended to each list from the sums over qualifying
                                            // months. With twelve months this is index 12, which
                                            // the risk calculation reads.
                                            if (ZiektegevallenSom > 0)
                                            {
                                                BlootstellingResultaat.Ziektegevallen.Add(ZiektegevallenMaandSom / BerekeningPeriode);
                                            }
                                            else
                                            {
                                                BlootstellingResultaat.Ziektegevallen.Add(null);
                                            }
                                            if ((ZiektegevallenSom - ZiektegevallenMaandSom) > 0)
                                            {
                                                BlootstellingResultaat.ZiektegevallenExtra.Add((ZiektegevallenSom - ZiektegevallenMaandSom) / BerekeningPeriode);
                                            }
                                            else
                                            {
                                                BlootstellingResultaat.ZiektegevallenExtra.Add(null);
                                            }
                                            if (ZiektegevallenMaandSom > 0 && (ZiektegevallenSom - ZiektegevallenMaandSom) > 0)
                                            {
                                                BlootstellingResultaat.ZiektegevallenRelatief.Add(ZiektegevallenSom / ZiektegevallenMaandSom);
                                            }
                                            else
                                            {
                                                BlootstellingResultaat.ZiektegevallenRelatief.Add(null);
                                            }
                                        }

                                        int.TryParse(ViewModel.Input.Blootstellingen[Index].Afstand, NumberStyles.Any, CultureInfo.InvariantCulture, out int Afstand);
                                        int.TryParse(ViewModel.Input.Blootstellingen[Index].Aantal, NumberStyles.Any, CultureInfo.InvariantCulture, out int Aantal);

                                        BlootstellingResultaat.Afstand = Afstand;
                                        BlootstellingResultaat.Aantal = Aantal;
                                        // Dagen is the total of the three limit-column days in
                                        // qualifying months, divided by the period.
                                        BlootstellingResultaat.Dagen = AantalDagenTotaal / BerekeningPeriode;

                                        foreach (var GrenswaardeRes in BlootstellingResultaat.GrenswaardeResultaten)
                                        {
                                            int GroepIndex = BlootstellingResultaat.GrenswaardeResultaten.IndexOf(GrenswaardeRes);
                                            // Each limit result reads the column whose suffix is
                                            // its own 0-based position, so the first reads
                                            // Cnc_gr_tot00.
                                            XmlNode NodeCore = XmlDocument.SelectSingleNode("//Resultaten//Verdeling_concentraties_vz//Voorziening_[@Vrz=" + GebiedenList[VoorzieningIndex].ToString("D3") + "]//Activiteit_" + (Index + 1).ToString("D2") + "//Cnc_gr_tot" + GroepIndex.ToString("D2"));

                                            double Core = 0, MaandDagen = 0, MaandAantal = 0;
                                                
                                            foreach (var Maand in ViewModel.Input.MaandenLijst)
                                            {
                                                double.TryParse(NodeCore.Attributes[Maand.Naam.Substring(0, 3)].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Core);
                                                MaandDagen += Core;
                                                // Exposures add up the days times the count times
                                                // the month's percentage. For example, 3 days × 200
                                                // × 50% adds 300.
                                                MaandAantal += (Core * Aantal * ViewModel.Input.Blootstellingen[Index].Percentages[ViewModel.Input.MaandenLijst.IndexOf(Maand)] / 100);
                                            }

                                            GrenswaardeRes.AantalDagen = MaandDagen;
                                            GrenswaardeRes.AantalBlootstellingen = MaandAantal;
                                        }
                                    }
                                }

                                foreach (var BlootstellingResultaat in Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].BlootstellingResultaten)
                                {
                                    double Aantal;

                                    int Index = Resultaat.Voorzieningen[VoorzieningIndex].StofResultaten[ViewModel.Input.Stoffen.IndexOf(Stof)].BlootstellingResultaten.IndexOf(BlootstellingResultaat);

                                    Blootstelling Blootstelling = ViewModel.Input.Blootstellingen[Index];

                                    double.TryParse(Blootstelling.Aantal, NumberStyles.Any, CultureInfo.InvariantCulture, out Aantal);

                                    // Relative risk uses the summary entry at index 12. For
                                    // example, a ratio of 1.5 gives 1.5 / 25 × 450 = 27, and
                                    // Normaal is 1 / 25 × 450 = 18.
                                    if (BlootstellingResultaat.ZiektegevallenRelatief.Count > 0)
                                    {
                                        if (BlootstellingResultaat.ZiektegevallenRelatief[12] != null)
                                        {
                                            BlootstellingResultaat.RelatiefRisico = (BlootstellingResultaat.ZiektegevallenRelatief[12].Value / ReferentieRisico) * 450;
                                            BlootstellingResultaat.Normaal = (1 / ReferentieRisico) * 450;
                                        }
                                    }

                                    // With p0 and p2 as the first and third limits'
                                    // ZiektePercentage divided by 100, this is (1 − (1 − p0)^30 ×
                                    // (1 − p2)) / (1 − (1 − p0)^31). When p0 equals p2, the ratio
                                    // is 1 and the scaled norm is 18, the same as Normaal.
                                    double ZwemwaterNormMax = (1 - (Math.Pow(1 - (Stof.Grenswaarden[0].ZiektePercentage / 100), 30) * (1 - (Stof.Grenswaarden[2].ZiektePercentage / 100))) / (1 - (Math.Pow(1 - (Stof.Grenswaarden[0].ZiektePercentage / 100), 31))));
                                        
                                    // Zwemwaternorm takes the smaller of the scaled norm and
                                    // RelatiefRisico. For example, 18 against 27 gives 18.
                                    if ((ZwemwaterNormMax / ReferentieRisico) * 450 < BlootstellingResultaat.RelatiefRisico)
                                    {
                                        BlootstellingResultaat.Zwemwaternorm = (ZwemwaterNormMax / ReferentieRisico) * 450;
                                    }
                                    else
                                    {
                                        BlootstellingResultaat.Zwemwaternorm = BlootstellingResultaat.RelatiefRisico;
                                    }

                                    if (BlootstellingResultaat.ZiektegevallenExtra.Count > 0)
                                    {
                                        double ZiektegevallenGemiddeld = 0, PercentageGemiddeld = 0;

                                        foreach (var Maand in ViewModel.Input.MaandenLijst)
                                        {
                                            if (BlootstellingResultaat.ZiektegevallenExtra[(ViewModel.Input.MaandenLijst.IndexOf(Maand))] != null)
                                            {
                                                ZiektegevallenGemiddeld += BlootstellingResultaat.ZiektegevallenExtra[(ViewModel.Input.MaandenLijst.IndexOf(Maand))].Value;
                                                PercentageGemiddeld += Blootstelling.Percentages[(ViewModel.Input.MaandenLijst.IndexOf(Maand))];
                                            }
                                        }

                                        // Both sums are divided by AantalMaanden, the count shared
                                        // across all active exposures.
                                        ZiektegevallenGemiddeld = ZiektegevallenGemiddeld / AantalMaanden;
                                        PercentageGemiddeld = PercentageGemiddeld / AantalMaanden;

                                        Dispatcher.Invoke(() =>
                                        {
                                            // The factor is the average of extra cases divided by
                                            // the average number of exposures, times 250. For
                                            // example, 2 / (200 × 50 / 100) × 250 = 5. The tooltip
                                            // shows the rounded parts 2 and 100 and the unscaled
                                            // ratio 0.02.
                                            BlootstellingResultaat.Ziektefactor = ZiektegevallenGemiddeld / (Aantal * PercentageGemiddeld / 100) * 250;
                                            StackPanel ToolTip = new StackPanel() { Orientation = Orientation.Vertical };
                                            ToolTip.Children.Add(new TextBlock { FontWeight = FontWeights.SemiBold, Text = Blootstelling.Omschrijving });
                                            ToolTip.Children.Add(new TextBlock { Text = "extra ziektegevallen: " + Math.Round(ZiektegevallenGemiddeld, 0, MidpointRounding.AwayFromZero).ToString() });
                                            ToolTip.Children.Add(new TextBlock { Text = "aantal blootstellingen: " + Math.Round(Aantal * PercentageGemiddeld / 100, 0, MidpointRounding.AwayFromZero).ToString() });
                                            ToolTip.Children.Add(new TextBlock { Text = "ziektefactor: " + Math.Round(ZiektegevallenGemiddeld / (Aantal * PercentageGemiddeld / 100), 2, MidpointRounding.AwayFromZero).ToString() });

                                            BlootstellingResultaat.ZiektefactorTooltip = ToolTip;
                                        });
                                    }
                                }
                            }

                            GebruikerMaand();
                        }
                    }
                }
                catch (FileNotFoundException) { }
                catch (NullReferenceException) { Dispatcher.Invoke(() => { ShowMessage("RESULTATEN INLEZEN", "Oud resultaten bestand, resultaten mogelijk incompleet.\n\nVoer de simulatie opnieuw uit om de resultaten aan te vullen.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false); }); }
                catch (KeyNotFoundException) { Dispatcher.Invoke(() => { ShowMessage("RESULTATEN INLEZEN", "Oud resultaten bestand, geen neerslagreeks gebeurtenissen beschikbaar.\n\nVoer de simulatie opnieuw uit om de resultaten aan te vullen.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false); }); }
                catch (Exception) { Dispatcher.Invoke(() => { ShowMessage("RESULTATEN INLEZEN", "Resultaten bestand is ongeldig.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative).ConfigureAwait(false); }); }
            }

            Dispatcher.Invoke(() =>
            {
                // Only results that have Som are listed. ItemsSource gets a deferred LINQ query,
                // which is evaluated when the grid enumerates it.
                OverzichtTabel.ItemsSource = ViewModel.Input.ResultatenCollectie.Where(Parameter => Parameter.Som != null);
                
                Waterbalans.IsEnabled = true;
                WaterbalansControl.SelectedItem = WaterbalansOverzicht;

                if (ViewModel.Static.Instellingen.ActieveRekentool.Stoffen)
                {
                    Stoffenbalans.IsEnabled = true;
                }

                // TijdstipAanpassen is run after the grid and the tab states are set.
                TijdstipAanpassen(this, new EventArgs());

                foreach (TabItem BodyItem in WaterbalansControl.Items)
                {
                    if (BodyItem.Content is TabControl BodyTab)
                    {
                        foreach (TabItem Tab in BodyTab.Items)
                        {
                            // The as cast is followed directly by member access, so every tab
                            // nested inside the Waterbalans tab controls must hold a ResultaatTab.
                            var Content = Tab.Content as ResultaatTab;

                            // Every chart flag, including both halves of the two-part flags, is
                            // set to false, so each chart is treated as out of date after the new
                            // results are loaded.
                            Content.SysteemGrafiek.UpToDate[0] = false;
                            Content.SysteemGrafiek.UpToDate[1] = false;
                            Content.GebiedenGrafiek.UpToDate[0] = false;
                            Content.GebiedenGrafiek.UpToDate[1] = false;
                            Content.OppervlakkenGrafiek.UpToDate = false;
                            Content.VoorzieningenGrafiek.UpToDate = false;
                            Content.VoorzieningGroepenGrafiek.UpToDate = false;
                            Content.VoorzieningenSubGrafiek.UpToDate = false;
                            Content.CumulatiefVerloopGrafiek.UpToDate[0] = false;
                            Content.CumulatiefVerloopGrafiek.UpToDate[1] = false;
                            Content.VerloopGrafiek.UpToDate = false;
                            Content.WaterstandGrafiek.UpToDate = false;
                            Content.WatervraagGrafiek.UpToDate = false;
                        }
                    }
                }
            });
        }
    }
}
