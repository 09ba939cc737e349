/*
 * Reads one set of water-management result values from an XML node and adds them into several
 * running tallies held in a Resultaten object. The values belong to either a facility or one
 * surface of a facility. For a facility they go into the facility's own results, its group's
 * results, the overall sum, and either the private or the public sum. The method handles two
 * cases: whole-run totals, where Tijdstip is -1 and values come from child elements, and single
 * time steps, where values come from attributes and running maxima are kept per step. Values are
 * added to whatever the targets already hold. Several result names are redirected, split or kept
 * out of the sums depending on the facility's parameters and its Onderdeel flags.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.IconPacks;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using NGif;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Xml;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Tijdstip -1 selects the totals; any other value is used both as an index into the
        /// TijdVerloop lists and as the minute count in the overlast tooltip. ResultaatType 1 books
        /// facility results and needs a Voorziening. ResultaatType 0 books surface results, and
        /// only for names containing "Inl". Any other combination leaves every tally unchanged.
        /// OppervlakIndex is only read when Voorziening is null.
        /// </summary>
        private void VoorzieningResultaatInlezen(Resultaten Resultaat, XmlNode VoorzieningNode, Voorziening Voorziening, int Tijdstip, int ResultaatType, int VoorzieningIndex, int OppervlakIndex)
        {
            // These locals point at lists inside Resultaat, so every write through them changes
            // Resultaat directly. Whichever ones stay null belong to a case that was not taken:
            // maxima only exist for time steps, group lists only exist when there is a group, and
            // surface lists only exist when no Voorziening is given.
            ObservableCollection<ResultaatParameter> ResultaatParameters = null;
            ObservableCollection<ResultaatParameter> MaximaParameters = null;
            ObservableCollection<ResultaatParameter> OppervlakResultaatParameters = null;
            ObservableCollection<ResultaatParameter> OppervlakMaximaParameters = null;
            ObservableCollection<ResultaatParameter> VoorzieningGroepResultaatParameters = null;
            ObservableCollection<ResultaatParameter> VoorzieningGroepMaximaParameters = null;
            // Maximum tracking is switched on only in the time-step branches, because the Maxima
            // lists are only assigned there; for totals every maximum comparison is skipped.
            bool ControleerMaxima = false;
            // Where the flag is used, true sends values to ParticulierSom and false sends them to
            // OpenbaarSom.
            bool ParticuliereVoorziening = true;
            // Local to one call, so the street-flooding sum for a facility starts at 0 on every
            // call and only combines the Vrz.brg_wos and Vrz.brg_lst values read in this call.
            double WateroverlastWaarde = 0;
            // Stays -1 when the facility has no group, and is then never used as an index, because
            // every group access is guarded by a Groep null check.
            int VoorzieningGroepIndex = -1;

            if (Voorziening != null)
            {
                // The group's position in ViewModel.Input.VoorzieningGroepen is reused as the
                // index into Resultaat.VoorzieningGroepen, so both lists must keep their groups in
                // the same order.
                VoorzieningGroepIndex = ViewModel.Input.VoorzieningGroepen.IndexOf(Voorziening.Groep);
                // Totals: only the plain Resultaten lists are targeted, and no maxima exist for
                // this case.
                if (Tijdstip.Equals(-1))
                {
                    ResultaatParameters = Resultaat.Voorzieningen[VoorzieningIndex].Resultaten;
                    if (Voorziening.Groep != null)
                    {
                        VoorzieningGroepResultaatParameters = Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].Resultaten;
                    }
                }
                else
                {
                    // Time step: both the step's results and its maxima are targeted, for the
                    // facility and, if present, for its group.
                    ResultaatParameters = Resultaat.Voorzieningen[VoorzieningIndex].TijdVerloop[Tijdstip].Resultaten;
                    MaximaParameters = Resultaat.Voorzieningen[VoorzieningIndex].TijdVerloop[Tijdstip].Maxima;
                    if (Voorziening.Groep != null)
                    {
                        VoorzieningGroepResultaatParameters = Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].TijdVerloop[Tijdstip].Resultaten;
                        VoorzieningGroepMaximaParameters = Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].TijdVerloop[Tijdstip].Maxima;
                    }
                    ControleerMaxima = true;
                    // From step 1 on, each maximum of this step is first overwritten with the
                    // previous step's maximum, which turns it into a running maximum over all
                    // steps so far. Example: if the step 4 maximum was 3.2, step 5 starts at 3.2
                    // and only changes if a value booked in this call goes higher. Step Tijdstip-1
                    // must therefore already be filled, so steps have to be read in ascending
                    // order.
                    if (Tijdstip > 0)
                    {
                        foreach (ResultaatParameter ResultaatParameter in ViewModel.Input.TijdVerloopResultaat)
                        {
                            // Each name in TijdVerloopResultaat must exist, with a value, in the
                            // maxima of both this step and the previous step; the lookup
                            // dereferences the first match directly.
                            MaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double = Resultaat.Voorzieningen[VoorzieningIndex].TijdVerloop[Tijdstip - 1].Maxima.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value;
                            if (Voorziening.Groep != null)
                            {
                                VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double = Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].TijdVerloop[Tijdstip - 1].Maxima.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value;
                            }
                        }
                    }
                }

                // The private or public choice is made once per call. The group's Particulier flag
                // decides when there is a group. Otherwise an "open" parameter set to true makes
                // the facility public. With neither present, the default of true (private)
                // remains.
                if (Voorziening.Groep != null)
                {
                    ParticuliereVoorziening = Voorziening.Groep.Particulier;
                }
                else
                {
                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("open")).FirstOrDefault() != null)
                    {
                        ParticuliereVoorziening = !Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("open")).FirstOrDefault().Bool.Value;
                    }
                }
            }
            else
            {
                // Surface path without a facility: ParticuliereVoorziening keeps its default of
                // true here, so every sum booked from this path lands in ParticulierSom.
                if (Tijdstip.Equals(-1))
                {
                    ResultaatParameters = Resultaat.Voorzieningen[VoorzieningIndex].Resultaten;
                    // The surface is taken from the facility at VoorzieningIndex, so the surface
                    // results and the facility results of the same node are filled side by side.
                    OppervlakResultaatParameters = Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken[OppervlakIndex].Resultaten;
                }
                else
                {
                    ResultaatParameters = Resultaat.Voorzieningen[VoorzieningIndex].TijdVerloop[Tijdstip].Resultaten;
                    MaximaParameters = Resultaat.Voorzieningen[VoorzieningIndex].TijdVerloop[Tijdstip].Maxima;
                    OppervlakResultaatParameters = Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken[OppervlakIndex].TijdVerloop[Tijdstip].Resultaten;
                    OppervlakMaximaParameters = Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken[OppervlakIndex].TijdVerloop[Tijdstip].Maxima;
                    ControleerMaxima = true;
                    // Only the surface maxima are carried over from the previous step here, for
                    // the names listed in OppervlakResultaat; the same ascending step order
                    // applies.
                    if (Tijdstip > 0)
                    {
                        foreach (ResultaatParameter ResultaatParameter in ViewModel.Input.OppervlakResultaat)
                        {
                            OppervlakMaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double = Resultaat.Voorzieningen[VoorzieningIndex].Oppervlakken[OppervlakIndex].TijdVerloop[Tijdstip - 1].Maxima.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value;
                        }
                    }
                }
            }

            // Each configured result name is read from the node once and then booked by the rules
            // below; names that are not in the node still pass through with a value of 0.
            foreach (ResultaatParameter ResultaatParameter in ViewModel.Input.TijdVerloopResultaat)
            {
                // Starts at 0 for every name, and TryParse also writes 0 when parsing fails, so an
                // absent or unreadable value is booked as 0 rather than skipped.
                double Waarde = 0;
                // Totals come from a child element whose name is the result name (the first one
                // with that name); time steps come from an attribute of the same name. Parsing
                // uses NumberStyles.Any with the invariant culture, so "1.5" reads as 1.5 and
                // "1,500" reads as 1500.
                if (Tijdstip.Equals(-1))
                {
                    if (VoorzieningNode[ResultaatParameter.Naam] != null)
                    {
                        double.TryParse(VoorzieningNode[ResultaatParameter.Naam].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                    }
                }
                else
                {
                    if (VoorzieningNode.Attributes[ResultaatParameter.Naam] != null)
                    {
                        double.TryParse(VoorzieningNode.Attributes[ResultaatParameter.Naam].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                    }
                }

                // Facility booking. The "type" parameter is looked up for every name, so each
                // facility in this branch needs one.
                if (ResultaatType.Equals(1) && Voorziening != null) //Voorziening resultaat
                {
                    string BodemstelselType = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("type")).FirstOrDefault().String;
                    // When the facility has an "ovl_niv" parameter and its Onderdeel has
                    // HoogteRelatie, the brg_wos value is folded into Vrz.brg_sys in the facility
                    // results and in the sums. This bypasses everything else in the branch: it is
                    // not booked under its own name or for the group, and it does not count toward
                    // the overlast tallies. When BodemstelselType is "P", a Vrz.brg_sys value is
                    // dropped entirely, including the moisture split further down.
                    if (ResultaatParameter.Naam.Equals("Vrz.brg_wos") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl_niv")).FirstOrDefault() != null && Voorziening.Onderdeel.HoogteRelatie) //wos is volledig in de bodemberging opgeslagen
                    {
                        // The fold-in changes only the facility's own brg_sys entry; the group's
                        // brg_sys entry is not touched on this path.
                        ResultaatParameter WosParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                        WosParameter.Double = WosParameter.Double + Waarde;
                        // The maximum is compared right after the addition so that the fold-in is
                        // reflected in this step's brg_sys peak.
                        if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value > MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value)
                        {
                            MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double;
                        }
                        // Each sum is taken from the last entry of Som, ParticulierSom and
                        // OpenbaarSom, so the caller decides which aggregate is active by what it
                        // has appended last.
                        WosParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                        WosParameter.Double = WosParameter.Double + Waarde;
                        // True routes to ParticulierSom.
                        if (ParticuliereVoorziening)
                        {
                            WosParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                            WosParameter.Double = WosParameter.Double + Waarde;
                        }
                        else
                        {
                            WosParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                            WosParameter.Double = WosParameter.Double + Waarde;
                        }
                    }
                    else if (ResultaatParameter.Naam.Equals("Vrz.brg_sys") && BodemstelselType.Equals("P"))
                    {
                        //Nettoberging is niet van belang bij infiltratieputten omdat die onder het maaiveld worden aangelegd en het water direct infiltreert, dus Wos is niet van belang
                    }
                    else
                    {
                        // Every name that reaches this branch is first added under its own name to
                        // the facility results, whatever the total rules below decide.
                        // ControleerTotalen only governs whether it also reaches Som and the
                        // private or public sum.
                        ResultaatParameter DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                        DoelParameter.Double = DoelParameter.Double + Waarde;
                        // Starts as true, and the independent checks below can only switch it off;
                        // a name is never re-enabled once excluded.
                        bool ControleerTotalen = true;
                        //De parameters hieronder worden niet op totaalniveau geadministreerd
                        if (ResultaatParameter.Naam.Equals("Vrz.in")) { ControleerTotalen = false; } //Bij aanleg als bodembreuk is de inhoud hetzelfde als de nettoberging en dit wordt daarom niet op totaalniveau administreerd om dubbeltellen te voorkomen
                        // Vrz.led is always kept out of the sums here; its sum entry is fed only
                        // from Vrz.led1 and Vrz.led2 further down.
                        if (ResultaatParameter.Naam.Equals("Vrz.led")) { ControleerTotalen = false; } //Dit is vervallen
                        // Vrz.led1 stays in the sums only if a "bst_led" parameter exists, is
                        // active and has the text "R", and "led_aan" is true or absent. Example:
                        // bst_led "R" and active, but led_aan false, means the value stays in the
                        // facility results only.
                        if (ResultaatParameter.Naam.Equals("Vrz.led1")) //Dit is vervallen en wordt vervangen door ledigingspomp
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led")).FirstOrDefault() != null)
                            {
                                // Treating an absent on/off flag as on means only an explicit
                                // false disables this outlet.
                                bool Led1Bool = true;
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led_aan")).FirstOrDefault() != null)
                                {
                                    Led1Bool = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led_aan")).FirstOrDefault().Bool.Value;
                                }
                                //Bodempassieve bergingselementen mogen niet geleegd worden
                                if (!(Led1Bool && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led")).FirstOrDefault().String.Equals("R") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led")).FirstOrDefault().Actief))
                                {
                                    ControleerTotalen = false;
                                }
                            }
                            else
                            {
                                ControleerTotalen = false;
                            }
                        }
                        // The same rule as Vrz.led1, using the second set of parameters,
                        // "bst_led2" and "led2_aan".
                        if (ResultaatParameter.Naam.Equals("Vrz.led2")) //Dit is vervallen en wordt vervangen door ledigingspomp
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led2")).FirstOrDefault() != null)
                            {
                                bool Led2Bool = true;
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2_aan")).FirstOrDefault() != null)
                                {
                                    Led2Bool = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2_aan")).FirstOrDefault().Bool.Value;
                                }
                                //Bodempassieve bergingselementen mogen niet geleegd worden
                                if (!(Led2Bool && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led2")).FirstOrDefault().String.Equals("R") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_led2")).FirstOrDefault().Actief))
                                {
                                    ControleerTotalen = false;
                                }
                            }
                            else
                            {
                                ControleerTotalen = false;
                            }
                        }
                        // Vrz.drl is always kept out of the sums; its sum entry is built from the
                        // relation volumes of drl1 to drl3 below.
                        if (ResultaatParameter.Naam.Equals("Vrz.drl"))
                        {
                            ControleerTotalen = false; //Dit is een samengetelde parameter van alle afvoeren waarbij dit een actieve parameter is en wordt daarom niet op totaalniveau geadministreerd
                        }
                        // The drl outlets follow the led pattern, but require the text "O" instead
                        // of "R", and use the flags drl_aan, drl2_aan and drl3_aan.
                        if (ResultaatParameter.Naam.Equals("Vrz.drl1"))
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl")).FirstOrDefault() != null)
                            {
                                bool Drl1Bool = true;
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl_aan")).FirstOrDefault() != null)
                                {
                                    Drl1Bool = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl_aan")).FirstOrDefault().Bool.Value;
                                }
                                if (!(Drl1Bool && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl")).FirstOrDefault().String.Equals("O") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl")).FirstOrDefault().Actief))
                                {
                                    ControleerTotalen = false;
                                }
                            }
                            else
                            {
                                ControleerTotalen = false;
                            }
                        }
                        if (ResultaatParameter.Naam.Equals("Vrz.drl2"))
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl2")).FirstOrDefault() != null)
                            {
                                bool Drl2Bool = true;
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2_aan")).FirstOrDefault() != null)
                                {
                                    Drl2Bool = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2_aan")).FirstOrDefault().Bool.Value;
                                }
                                if (!(Drl2Bool && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl2")).FirstOrDefault().String.Equals("O") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl2")).FirstOrDefault().Actief))
                                {
                                    ControleerTotalen = false;
                                }
                            }
                            else
                            {
                                ControleerTotalen = false;
                            }
                        }
                        if (ResultaatParameter.Naam.Equals("Vrz.drl3"))
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl3")).FirstOrDefault() != null)
                            {
                                bool Drl3Bool = true;
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl3_aan")).FirstOrDefault() != null)
                                {
                                    Drl3Bool = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl3_aan")).FirstOrDefault().Bool.Value;
                                }
                                if (!(Drl3Bool && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl3")).FirstOrDefault().String.Equals("O") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_drl3")).FirstOrDefault().Actief))
                                {
                                    ControleerTotalen = false;
                                }
                            }
                            else
                            {
                                ControleerTotalen = false;
                            }
                        }
                        // The overflow stays in the sums only when "bst_ovl" exists with the text
                        // "O"; unlike the other outlets, no on/off flag and no Actief check apply.
                        if (ResultaatParameter.Naam.Equals("Vrz.ovl")) //Overloop is niet van belang bij passieve voorzieningen
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_ovl")).FirstOrDefault() != null)
                            {
                                if (!(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_ovl")).FirstOrDefault().String.Equals("O")))
                                {
                                    ControleerTotalen = false;
                                }
                            }
                            else
                            {
                                ControleerTotalen = false;
                            }
                        }
                        // Vrz.wos is governed by "bst_wos" with the text "O" and Actief, and its
                        // on/off flag is the parameter named "lst_aan".
                        if (ResultaatParameter.Naam.Equals("Vrz.wos"))
                        {
                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_wos")).FirstOrDefault() != null)
                            {
                                bool WosBool = true;
                                if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault() != null)
                                {
                                    WosBool = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("lst_aan")).FirstOrDefault().Bool.Value;
                                }
                                if (!(WosBool && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_wos")).FirstOrDefault().String.Equals("O") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_wos")).FirstOrDefault().Actief))
                                {
                                    ControleerTotalen = false;
                                }
                            }
                            else
                            {
                                ControleerTotalen = false;
                            }
                        }
                        // Vrz.mvd and the three Inl names below never reach the sums under their
                        // own names; Inl.vdp and Inl.vcht reach them instead through Vrz.vdp,
                        // Vrz.vcht and Vrz.in further down.
                        if (ResultaatParameter.Naam.Equals("Vrz.mvd")) //Dit is vervallen
                        {
                            ControleerTotalen = false;
                        }
                        if (ResultaatParameter.Naam.Equals("Inl.vdp"))
                        {
                            ControleerTotalen = false;
                        }
                        if (ResultaatParameter.Naam.Equals("Inl.vcht"))
                        {
                            ControleerTotalen = false;
                        }
                        // Inl.ovl is left out of the sums and, unlike the other two Inl names, is
                        // not redirected in this branch.
                        if (ResultaatParameter.Naam.Equals("Inl.ovl"))
                        {
                            ControleerTotalen = false;
                        }
                        // Names still enabled are added to the overall sum and to exactly one of
                        // the private or public sums.
                        if (ControleerTotalen)
                        {
                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            if (ParticuliereVoorziening)
                            {
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                            else
                            {
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                            // Because Vrz.led itself is excluded above, these two outlets are its
                            // only source in the sums. Example: led1 4 and led2 1, both passing
                            // their rules, add 5 to Vrz.led.
                            if (ResultaatParameter.Naam.Equals("Vrz.led1") || ResultaatParameter.Naam.Equals("Vrz.led2"))
                            {
                                DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                if (ParticuliereVoorziening)
                                {
                                    DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault();
                                    DoelParameter.Double = DoelParameter.Double + Waarde;
                                }
                                else
                                {
                                    DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault();
                                    DoelParameter.Double = DoelParameter.Double + Waarde;
                                }
                            }
                            if (ResultaatParameter.Naam.Equals("Vrz.drl1") || ResultaatParameter.Naam.Equals("Vrz.drl2") || ResultaatParameter.Naam.Equals("Vrz.drl3"))
                            {
                                int AfvoerType;
                                // The outlet number is the last character of the name plus 5, so
                                // drl1 selects relation type 6, drl2 type 7 and drl3 type 8.
                                int.TryParse(ResultaatParameter.Naam[ResultaatParameter.Naam.Length - 1].ToString(), out AfvoerType);
                                AfvoerType = AfvoerType + 5;
                                double Dbt_vol = Waarde;
                                // The relation is matched on its Van equalling the Int of the
                                // first entry in the facility results, on Naar being zero or
                                // below, and on the outlet's type; the first match is used.
                                RelatieResultaat Relatie = Resultaat.Relaties.Where(Parameter => Parameter.Van.Equals(ResultaatParameters[0].Int) && Parameter.Naar <= 0 && Parameter.Type.Equals(AfvoerType)).FirstOrDefault();
                                // Dbt_vol starts as the facility value, but both branches replace
                                // it with the relation's "Dbt_vol". So the Vrz.drl sum is built
                                // from relation volumes, while Vrz.drl1 to drl3 themselves were
                                // summed with the facility values. For totals, the first
                                // TijdVerloop entry of the relation is read.
                                if (!Tijdstip.Equals(-1))
                                {
                                    Dbt_vol = Relatie.TijdVerloop[Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                }
                                else
                                {
                                    Dbt_vol = Relatie.TijdVerloop.FirstOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double.Value;
                                }

                                DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Dbt_vol;
                                if (ParticuliereVoorziening)
                                {
                                    DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault();
                                    DoelParameter.Double = DoelParameter.Double + Dbt_vol;
                                }
                                else
                                {
                                    DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault();
                                    DoelParameter.Double = DoelParameter.Double + Dbt_vol;
                                }
                            }
                        }
                        // Moisture split of the system storage, done only when both "ref_opp" and
                        // "vocht_brg" parameters exist; type "P" facilities never get here,
                        // because their brg_sys value is dropped above.
                        if (ResultaatParameter.Naam.Equals("Vrz.brg_sys") && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault() != null && Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                        {
                            double RefOpp;
                            // These parameter values are text read with the invariant culture;
                            // unreadable text gives 0, which makes BergingVocht 0 and leaves the
                            // storage unchanged.
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out RefOpp);
                            double VochtBrg;
                            double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VochtBrg);
                            // Example: ref_opp 250 and vocht_brg 20 give 250 * 20 / 1000 = 5. If
                            // Waarde is only 3.5, the cap below lowers it to 3.5, so this call
                            // moves all of its brg_sys value to vcht.
                            double BergingVocht = RefOpp * VochtBrg / 1000;
                            if (Waarde < BergingVocht) { BergingVocht = Waarde; } //Berekening vochtberging kan niet groter zijn als de gemiddelde bergingsdiepte
                            DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + BergingVocht;
                            // Vrz.brg_sys already received the full Waarde above, so this
                            // subtraction leaves Waarde minus BergingVocht. The brg_sys maximum is
                            // checked further down, after this, so it reflects the net value.
                            DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double - BergingVocht;
                            // Only the vcht maximum is checked here; the brg_sys maximum is
                            // handled by the general check after all adjustments.
                            if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double > MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value)
                            {
                                MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double;
                            }
                            // The group's brg_sys is lowered here, before the general group
                            // booking below adds Waarde, so the group ends with the same net split
                            // as the facility.
                            if (Voorziening.Groep != null)
                            {
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + BergingVocht;
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double - BergingVocht;
                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double;
                                }
                            }

                            // brg_sys was already added to the sums above, since it is never
                            // excluded, so these lines give the sums the same net split of Waarde
                            // minus BergingVocht and BergingVocht.
                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + BergingVocht;
                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double - BergingVocht;
                            if (ParticuliereVoorziening)
                            {
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + BergingVocht;
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double - BergingVocht;
                            }
                            else
                            {
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + BergingVocht;
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double - BergingVocht;
                            }
                        }
                        // The Inl.nsl value is added to Vrz.in in the sums only; the facility and
                        // group Vrz.in entries are not touched here. Because Inl.nsl is not
                        // excluded, it also stays in the sums under its own name.
                        if (ResultaatParameter.Naam.Equals("Inl.nsl"))
                        {
                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            if (ParticuliereVoorziening)
                            {
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                            else
                            {
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                        }
                        // Inl.vdp is booked three times in the facility results: under its own
                        // name above, and under Vrz.vdp and Vrz.in here. Example: Waarde 2 adds 2
                        // to each of the three. In the sums it appears only as Vrz.vdp and Vrz.in.
                        if (ResultaatParameter.Naam.Equals("Inl.vdp"))
                        {
                            DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            // Maxima for the redirected names have to be checked here, because the
                            // general maximum check below only covers the name being read.
                            if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double.Value > MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double.Value)
                            {
                                MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double;
                            }
                            if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value > MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value)
                            {
                                MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double;
                            }
                            // The group gets the same Vrz.vdp and Vrz.in additions; the Inl.vdp
                            // name itself also reaches the group through the general group booking
                            // below.
                            if (Voorziening.Groep != null)
                            {
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Double;
                                }
                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double;
                                }
                            }

                            // Sum bookings for the redirected Inl.vdp value, matching the facility
                            // and group additions above.
                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            if (ParticuliereVoorziening)
                            {
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                            else
                            {
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                        }

                        // Inl.vcht is handled exactly like Inl.vdp, with Vrz.vcht taking the place
                        // of Vrz.vdp.
                        if (ResultaatParameter.Naam.Equals("Inl.vcht"))
                        {
                            DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value > MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value)
                            {
                                MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double;
                            }
                            if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value > MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value)
                            {
                                MaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double;
                            }
                            if (Voorziening.Groep != null)
                            {
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double;
                                }
                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double;
                                }
                            }

                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                            if (ParticuliereVoorziening)
                            {
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                            else
                            {
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                            }
                        }
                        // Running maximum for the name being read, taken after every adjustment
                        // above, including the moisture subtraction from brg_sys.
                        if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value > MaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value)
                        {
                            MaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double;
                        }

                        //Administratie bui-overlast (wateroverlast op straat + overlast)
                        if (ResultaatParameter.Naam.Equals("Vrz.brg_wos") || ResultaatParameter.Naam.Equals("Vrz.brg_lst"))
                        {
                            // The comparison runs after each of the two names, so with brg_wos 1.5
                            // read before brg_lst 0.7, the maximum is tested against 1.5 and then
                            // against 2.2. Only time steps update the maximum and its tooltip;
                            // totals just accumulate the local sum.
                            WateroverlastWaarde = WateroverlastWaarde + Waarde;
                            // MaximumOverlast lives on the facility result, so it keeps the
                            // highest combined value across all steps read so far; the recorded
                            // step is the first one that reached it.
                            if (!Tijdstip.Equals(-1) && WateroverlastWaarde > Resultaat.Voorzieningen[VoorzieningIndex].MaximumOverlast)
                            {
                                Resultaat.Voorzieningen[VoorzieningIndex].MaximumOverlast = WateroverlastWaarde;
                                Resultaat.Voorzieningen[VoorzieningIndex].MaximumOverlastTijdstip = Tijdstip;
                                Resultaat.Voorzieningen[VoorzieningIndex].ToolTip = "maximum water op straat + overlast na " + Tijdstip.ToString(CultureInfo.InvariantCulture) + " minuten";
                            }
                        }

                        // Group booking, only done for facilities that belong to a group; Vrz.led
                        // and Vrz.drl are left out of the last branch because the group builds
                        // them from their parts.
                        if (Voorziening.Groep != null)
                        {
                            //Het variabel deel van de overloop is als wateroverlast: dus afwijken van standaard opstelling naar opstelling met naast bui- ook overlast berging
                            if (ResultaatParameter.Naam.Equals("Vrz.ovl") && !Voorziening.Onderdeel.OverloopVariabel && Voorziening.Onderdeel.GroenDakMogelijk)
                            {
                                // When the overflow is not variable and a green roof is possible,
                                // the group books the overflow by lowering Vrz.in instead of under
                                // Vrz.ovl. Example: group Vrz.in 10 and overflow 2 leave 8.
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double - Waarde;
                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double;
                                }
                            }
                            //Het variabel deel van de lediging is als ongecontroleerde lediging: dus afwijken van standaard opstelling naar opstelling met minder lediging
                            else if (ResultaatParameter.Naam.Equals("Vrz.led1") && !Voorziening.Onderdeel.LedigingVariabel && Voorziening.Onderdeel.GrondverbeteringMogelijk || ResultaatParameter.Naam.Equals("Vrz.led2") && !Voorziening.Onderdeel.ExtraLedigingVariabel)
                            {
                                // Because && binds tighter than ||, this branch covers led1 when
                                // the emptying is not variable and soil improvement is possible,
                                // and covers led2 whenever its extra emptying is not variable. In
                                // either case the group lowers Vrz.in and does not add to Vrz.led.
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double - Waarde;

                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.in")).FirstOrDefault().Double;
                                }
                            }
                            else if (!ResultaatParameter.Naam.Equals("Vrz.led") && !ResultaatParameter.Naam.Equals("Vrz.drl"))
                            {
                                // This group booking does not depend on ControleerTotalen, so
                                // outlets that were kept out of the sums still reach the group
                                // under their own names.
                                DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                                DoelParameter.Double = DoelParameter.Double + Waarde;
                                if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value)
                                {
                                    VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double;
                                }
                                // The led parts accumulate into the group's Vrz.led, because the
                                // group never books Vrz.led directly.
                                if (ResultaatParameter.Naam.Equals("Vrz.led1") || ResultaatParameter.Naam.Equals("Vrz.led2"))
                                {
                                    DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault();
                                    DoelParameter.Double = DoelParameter.Double + Waarde;
                                    if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault().Double.Value)
                                    {
                                        VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault().Double;
                                    }
                                }
                                // Unlike the sums, the group's Vrz.drl is built from the facility
                                // values of drl1 to drl3, not from relation volumes.
                                if (ResultaatParameter.Naam.Equals("Vrz.drl1") || ResultaatParameter.Naam.Equals("Vrz.drl2") || ResultaatParameter.Naam.Equals("Vrz.drl3"))
                                {
                                    DoelParameter = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault();
                                    DoelParameter.Double = DoelParameter.Double + Waarde;
                                    if (ControleerMaxima && VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault().Double.Value > VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault().Double.Value)
                                    {
                                        VoorzieningGroepMaximaParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault().Double = VoorzieningGroepResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.drl")).FirstOrDefault().Double;
                                    }
                                }
                            }

                            //Administratie bui-overlast (wateroverlast op straat + overlast)
                            if (ResultaatParameter.Naam.Equals("Vrz.brg_wos") || ResultaatParameter.Naam.Equals("Vrz.brg_lst"))
                            {
                                // The group's Overlast is stored on the group result rather than
                                // in a local, so it accumulates across every call for every
                                // facility in the group. This method never resets it, and the
                                // recorded maximum follows that accumulated value.
                                Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].Overlast = Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].Overlast + Waarde;
                                if (!Tijdstip.Equals(-1) && Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].Overlast > Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].MaximumOverlast)
                                {
                                    Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].MaximumOverlast = Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].Overlast;
                                    Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].MaximumOverlastTijdstip = Tijdstip;
                                    Resultaat.VoorzieningGroepen[VoorzieningGroepIndex].ToolTip = "maximum water op straat + overlast na " + Tijdstip.ToString(CultureInfo.InvariantCulture) + " minuten";
                                }
                            }
                        }
                    }
                }
                else if (ResultaatType.Equals(0) && ResultaatParameter.Naam.Contains("Inl")) //Constructie resultaat
                {
                    // Surface booking: the name, which contains "Inl" anywhere in it, is added to
                    // the surface results and its surface maximum. This path expects the surface
                    // lists that are only assigned when Voorziening is null.
                    ResultaatParameter DoelParameter = OppervlakResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                    DoelParameter.Double = DoelParameter.Double + Waarde;
                    if (ControleerMaxima && OppervlakResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value > OppervlakMaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value)
                    {
                        OppervlakMaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double = OppervlakResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double;
                    }
                    // Inl.ovl stays at surface level only; every other Inl name is also rolled
                    // into the facility results, its maximum and the sums, and no group booking
                    // happens for surfaces.
                    if (!ResultaatParameter.Naam.Equals("Inl.ovl"))
                    {
                        DoelParameter = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                        DoelParameter.Double = DoelParameter.Double + Waarde;
                        if (ControleerMaxima && ResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value > MaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double.Value)
                        {
                            MaximaParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double = ResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Double;
                        }

                        // With no Voorziening, ParticuliereVoorziening is still true here, so
                        // these additions go to Som and ParticulierSom.
                        DoelParameter = Resultaat.Som.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                        DoelParameter.Double = DoelParameter.Double + Waarde;
                        if (ParticuliereVoorziening)
                        {
                            DoelParameter = Resultaat.ParticulierSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                        }
                        else
                        {
                            DoelParameter = Resultaat.OpenbaarSom.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                            DoelParameter.Double = DoelParameter.Double + Waarde;
                        }
                    }
                }
            }
        }
    }
}
