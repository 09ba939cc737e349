/*
 * Keeps the simulation input model in step with whatever control the user just edited. A single
 * event handler first refreshes the surface-count tab headers and, for rainfall-series code
 * controls, the series dates. It then passes through gates: input present, an active simulation,
 * no override flag and a loaded control. After that it branches on the sender's type:
 * ToggleSwitch, TextBox, SplitButton or DatePicker. Each branch reads the bound source, copies or
 * derives dependent parameter values, and calls the matching recalculation or redraw routine.
 * Whenever the gates pass, the handler finishes by discarding the active simulation's results and
 * marking the simulation as changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Xml.Serialization;
using MahApps.Metro;
using MahApps.Metro.Actions;
using MahApps.Metro.Controls;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using Xceed.Wpf.Toolkit.PropertyGrid.Converters;

namespace RalsaTec
{
    public partial class MainWindow
    {
		//EVENTS
        public void SimulatieWijziging(object sender, EventArgs e)
        {
            // Nothing below runs without loaded input. That covers the tab headers as well, so the
            // counts keep their old values until an input exists.
            if (ViewModel.Input != null)
            {
                // The tab control is captured here, before the loops below reuse the same name for
                // their loop variables. Its three tabs are relabelled with the counts computed
                // next.
                TabControl TabControl = AfvoerendOppervlak;
                // Waarde is scratch storage for TryParse and is reused by many branches below. A
                // failed parse sets it to 0, so text that cannot be parsed always behaves like a
                // zero value.
                double Waarde;
                int SnelkeuzeLengte = 0;
                int StandaardLengte = 0;
                int GebruikersLengte = 0;
                // Counts quick-pick surfaces whose drained area afv_opp parses to a positive
                // number. A surface with an area of 0, a negative area or unparsable text is not
                // counted. Each surface is expected to carry an afv_opp parameter, because the
                // lookup result is used without a null check.
                foreach (Oppervlak AfvoerendOppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Snelkeuze == true))
                {
                    double.TryParse(AfvoerendOppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                    if (Waarde > 0)
                    {
                        SnelkeuzeLengte++;
                    }
                }
                // Counts every standard surface with a positive area, with no filter on Snelkeuze.
                // Quick-pick surfaces that have an area are therefore counted here as well as in
                // the first count.
                foreach (Oppervlak AfvoerendOppervlak in ViewModel.Input.Oppervlakken)
                {
                    double.TryParse(AfvoerendOppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                    if (Waarde > 0)
                    {
                        StandaardLengte++;
                    }
                }
                // Counts the user-added surfaces in OppervlakkenAangepast with a positive area,
                // using the same parse rule as the two counts above.
                foreach (Oppervlak AddedAfvoerendOppervlak in ViewModel.Input.OppervlakkenAangepast)
                {
                    double.TryParse(AddedAfvoerendOppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                    if (Waarde > 0)
                    {
                        GebruikersLengte++;
                    }
                }
                // Headers and counts are paired by position. For example, two quick-pick surfaces
                // with an area make the first tab read "SNELKEUZE (2)". The tab control must hold
                // at most three items, because Teller indexes these three-element arrays.
                string[] Koppen = { "SNELKEUZE", "STANDAARD", "AANGEPAST" };
                int[] Lengtes = {SnelkeuzeLengte, StandaardLengte, GebruikersLengte};
                int Teller = 0;
                foreach (TabItem Tabblad in TabControl.Items)
                {
                    Tabblad.Header = Koppen[Teller] + " (" + Lengtes[Teller] + ")";
                    Teller++;
                }

                // This runs before the loaded and active-simulation gates. Changing the series
                // code on any of the three views therefore reloads the series dates even when no
                // simulation is active.
                if (sender.Equals(NeerslagReeksCode) ||
                    sender.Equals(NeerslagReeksCodeDetail) ||
                    sender.Equals(NeerslagReeksCodePlattegrond))
                {
                    NeerslagReeksDatumLaden();
                }


                // Senders that are not controls count as loaded. A control that is not loaded yet
                // stops the rest of the handler, so values pushed into controls while they are
                // being built do not mark the simulation as changed.
                bool Geladen = true;
                if (sender is Control)
                {
                    Geladen = (sender as Control).IsLoaded;
                }

                // WijzigingOverride lets other code suppress change handling while it sets values
                // itself. With the override set, results are kept and SimulatieGewijzigd is left
                // untouched.
                if (ViewModel.Static.Instellingen.ActieveSimulatie != null && WijzigingOverride == false && Geladen)
                {
                    // Changes are only handled for a running simulation that has a path. Every
                    // branch below, and the reset of results at the end, depends on this check.
                    if (SimulatieActief && ViewModel.Static.Instellingen.ActieveSimulatie.Pad != null)
                    {
                        //DOELWIT WIJZIGINGEN
                        if (sender.Equals(NeerslagReeksSet) ||
                           sender.Equals(NeerslagReeksSetDetail) ||
                           sender.Equals(NeerslagReeksSetPlattegrond))
                        {
                            // Choosing a series set on any of the three views makes the first
                            // series of that set the selected series in ReeksParameters[2]. An
                            // empty set leaves the previous selection in place. ReeksParameters
                            // must hold at least three entries.
                            if (ViewModel.Input.ReeksParameters[1].Set != null)
                            {
                                if (ViewModel.Input.ReeksParameters[1].Set.NeerslagReeksen.Count > 0)
                                {
                                    ViewModel.Input.ReeksParameters[2].Reeks = ViewModel.Input.ReeksParameters[1].Set.NeerslagReeksen[0];
                                }
                            }
                        }
                        //SIMULATIE WIJZIGINGEN
                        if (sender is ToggleSwitch)
                        {
                            // The toggle is expected to have a binding on IsChecked; the
                            // expression is used without a null check. Its resolved source decides
                            // the path: a Parameter goes through the parameter path, anything else
                            // is tried as a Voorziening.
                            BindingExpression Binding = ((ToggleSwitch)sender).GetBindingExpression(ToggleSwitch.IsCheckedProperty);
                            if (Binding.ResolvedSource is Parameter)
                            {
                                Parameter InputParameter = Binding.ResolvedSource as Parameter;
                                double InputWaarde = 0;
                                string Naam = Binding.ResolvedSourcePropertyName;
                                // The owning Voorziening is found by reference: the one whose
                                // Parameters list contains this exact Parameter object. A
                                // parameter that belongs to no Voorziening skips this whole block.
                                Voorziening onderdeel = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                                if (onderdeel != null)
                                {
                                    // VoorzieningGegevens runs parallel to Voorzieningen and is
                                    // indexed by the same position. The parameter's text in Double
                                    // is parsed and written as a number into the matching Gegevens
                                    // entry with the same name. That entry is updated only when
                                    // one with that name exists.
                                    if (ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals(InputParameter.Naam)).FirstOrDefault() != null)
                                    {
                                        double.TryParse(InputParameter.Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out InputWaarde);
                                        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals(InputParameter.Naam)).FirstOrDefault().Double = InputWaarde;
                                    }
                                    // Switching any of these enable flags in a land-use
                                    // (Grondgebruik) calculation tool changes where water can go.
                                    // The floor plan destinations and the cross-section
                                    // destinations are therefore redrawn. Other tool types skip
                                    // the redraw.
                                    if ((
                                      InputParameter.Naam.Equals("wos_aan") ||
                                      InputParameter.Naam.Equals("led_aan") ||
                                      InputParameter.Naam.Equals("led2_aan") ||
                                      InputParameter.Naam.Equals("drl_aan") ||
                                      InputParameter.Naam.Equals("drl2_aan") ||
                                      InputParameter.Naam.Equals("drl_klep_aan") ||
                                      InputParameter.Naam.Equals("drl2_klep_aan") ||
                                      InputParameter.Naam.Equals("lst_aan")) && ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                    {
                                        Plattegrond.BestemmingenTekenen();
                                        DoorsnedenBestemmingenTekenen();
                                    }
                                }
                            }
                            else
                            {
                                // A toggle bound straight to a Voorziening switches the whole
                                // facility on or off.
                                Voorziening Voorziening = Binding.ResolvedSource as Voorziening;
                                if (Voorziening != null)
                                {
                                    if (ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen != null)
                                    {
                                        SysteemOnderdeel Onderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.Omschrijving)).FirstOrDefault();
                                        // A facility with ground improvement has a second
                                        // Voorziening below it. That Voorziening's component names
                                        // this facility as its TopLaag. It is switched along with
                                        // this facility, and the component error check runs for
                                        // its system component. The lower Voorziening is expected
                                        // to exist, because it is used without a null check.
                                        if (Voorziening.Onderdeel.GrondverbeteringMogelijk)
                                        {
                                            //Met Cunet
                                            Voorziening VoorzieningCunet = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(Voorziening.Omschrijving)).FirstOrDefault();
                                            SysteemOnderdeel OnderdeelCunet = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningCunet.Omschrijving)).FirstOrDefault();
                                            VoorzieningCunet.Actief = Voorziening.Actief;
                                            SysteemOnderdeelFouten(OverzichtGrid, new RoutedEventArgs(), OnderdeelCunet);
                                        }
                                    }
                                }
                            }
                        }
                        if (sender is TextBox)
                        {
                            // The text box is expected to have a binding on Text, since the
                            // expression is used without a null check. Only edits bound to a
                            // Parameter or a VoorzieningGroep are handled.
                            BindingExpression Binding = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty);
                            if (Binding.ResolvedSource is Parameter)
                            {
                                Parameter InputParameter = Binding.ResolvedSource as Parameter;
                                Voorziening onderdeel = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                                if (onderdeel != null)
                                {
                                    // InputWaarde stays 0 until a block below reuses it. The sewer
                                    // total relies on it starting at 0. The edited value itself is
                                    // parsed into Waarde, which the following blocks read.
                                    double InputWaarde = 0;
                                    double.TryParse(InputParameter.Double, NumberStyles.Any,
                                        CultureInfo.InvariantCulture, out Waarde);
                                    // The typed value is mirrored as a number into the parallel
                                    // Gegevens entry with the same name, so the numeric data
                                    // follows the text in the Parameters list.
                                    if (ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals(InputParameter.Naam)).FirstOrDefault() != null)
                                    {
                                        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals(InputParameter.Naam)).FirstOrDefault().Double = Waarde;
                                    }
                                    //AANGEPASTE WAARDE
                                    if (InputParameter.Naam.Equals("afv_opp")) //AFVOEREND OPPERVLAK
                                    {
                                        // A component with a fixed area keeps its reference area
                                        // ref_opp. Otherwise the new drained area becomes ref_opp
                                        // in both stores: as a number in Gegevens and as the
                                        // unchanged input text in Parameters.
                                        if (!onderdeel.Onderdeel.VastOppervlak)
                                        {
                                            ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = Waarde;
                                            ViewModel.Input.Voorzieningen[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = InputParameter.Double;
                                            //Aanpassen afhankelijke parameters van gekoppelde voorzieningen
                                            foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(onderdeel.Omschrijving)))
                                            {
                                                bool VoorzieningAftrekken = true;
                                                if (Voorziening.Groep != null)
                                                {
                                                    if (!Voorziening.Groep.Equals(onderdeel.Groep))
                                                    {
                                                        VoorzieningAftrekken = false; //Hiermee worden de mogelijkheden gerubriceerd aangezien bijvoorbeeld een dak geen cunet heeft, wat wel gekoppeld zou worden.
                                                    }
                                                }
                                                if (VoorzieningAftrekken)
                                                {
                                                    ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = Waarde;
                                                    Voorziening.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = InputParameter.Double;

                                                    //BIJ LEDENOPPERVLAK MOET DEBIET WORDEN AANGEPAST
                                                    if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("cap_led")).FirstOrDefault() != null)
                                                    {
                                                        // The outlet capacity is read into its own
                                                        // variable, so Waarde keeps the drained area.
                                                        // Example: cap_led 2 over ref_opp 500 gives deb_led
                                                        // 2 / 500 * 1000 = 4. A zero area yields infinity in
                                                        // this path, because it has no guard.
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("cap_led")).FirstOrDefault().Double, NumberStyles.Any,
                                                            CultureInfo.InvariantCulture, out double Capaciteit);
                                                        // Oppervlak is read back from the ref_opp text
                                                        // written just above, so it equals the newly entered
                                                        // drained area. Both stores receive the same
                                                        // quotient.
                                                        double Oppervlak;
                                                        double.TryParse(Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                                            CultureInfo.InvariantCulture, out Oppervlak);
                                                        ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(Voorziening)].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = Capaciteit / Oppervlak * 1000;
                                                        Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (Capaciteit / Oppervlak * 1000).ToString(CultureInfo.InvariantCulture);
                                                    }
                                                }
                                            }
                                        }
                                        // In tools other than land use, a Voorziening named
                                        // exactly "riool" that has no fixed area gets as its
                                        // reference area the sum of the drained areas of all
                                        // facilities. This runs after every afv_opp edit, whether
                                        // or not the edited facility has a fixed area.
                                        Voorziening riool = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Omschrijving.Equals("riool")).FirstOrDefault();
                                        if (riool != null && !ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                                        {
                                            if (!riool.Onderdeel.VastOppervlak)
                                            {

                                                // The names are matched with a case-sensitive
                                                // Contains on "dak" or "straat". A roof with area
                                                // 300 and a street with area 200 give the sewer a
                                                // ref_opp of 0 + 300 + 200 = 500. Unlike the surface
                                                // totals further down, negative or unparsable areas
                                                // are added in as they are, the latter as 0.
                                                foreach (Voorziening Oppervlakken in ViewModel.Input.Voorzieningen.Where(Parameter => (Parameter.Omschrijving.Contains("dak") || Parameter.Omschrijving.Contains("straat"))))
                                                {
                                                    if (Oppervlakken.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                                                    {
                                                        double OppervlakWaarde;
                                                        double.TryParse(Oppervlakken.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                                            CultureInfo.InvariantCulture, out OppervlakWaarde);
                                                        InputWaarde = InputWaarde + OppervlakWaarde;

                                                    }
                                                }
                                                ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(riool)].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = InputWaarde;
                                                riool.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = InputWaarde.ToString(CultureInfo.InvariantCulture);

                                            }
                                        }
                                    }
                                    // A water level below 10 is raised to 10 by rewriting the
                                    // parameter text. Waarde still holds the typed value
                                    // afterwards, so the tunnel recalculation below runs in the
                                    // same call.
                                    if (InputParameter.Naam.Equals("niv_wos"))
                                    {
                                        if (Waarde < 10)
                                        {
                                            InputParameter.Double = 10.ToString();
                                        }
                                    }
                                    // For components without a height relation, each dimension
                                    // input of this list reruns the tunnel dimension calculation
                                    // for the edited facility.
                                    if ((InputParameter.Naam.Equals("elm_len") ||
                                        InputParameter.Naam.Equals("elm_bre") ||
                                        InputParameter.Naam.Equals("afl_len") ||
                                        InputParameter.Naam.Equals("afr_len") ||
                                        InputParameter.Naam.Equals("afl_tal") ||
                                        InputParameter.Naam.Equals("afr_tal") ||
                                        InputParameter.Naam.Equals("ove_len") ||
                                        InputParameter.Naam.Equals("ext_opp") ||
                                        InputParameter.Naam.Equals("niv_wos")) && onderdeel.Onderdeel.HoogteRelatie == false)
                                    {
                                        TunnelDimensiesBerekenen(onderdeel);
                                    }
                                    // The ground-level and bottom-level inputs rerun the pit
                                    // dimension calculation, again only for components without a
                                    // height relation.
                                    if ((InputParameter.Naam.Equals("mvd_niv") ||
                                        InputParameter.Naam.Equals("bod_niv")) && onderdeel.Onderdeel.HoogteRelatie == false)
                                    {
                                        PutDimensiesBerekenen(onderdeel);
                                    }
                                    // Components with a height relation take this path instead.
                                    // Shape, size, count, level, area and capacity edits rerun the
                                    // dimension calculation of the matching shape type.
                                    if ((InputParameter.Naam.Equals("afv_opp") ||
                                        InputParameter.Naam.Equals("elm_len") ||
                                        InputParameter.Naam.Equals("elm_bre") ||
                                        InputParameter.Naam.Equals("elm_len2") ||
                                        InputParameter.Naam.Equals("elm_bre2") ||
                                        InputParameter.Naam.Equals("elm_tal") ||
                                        InputParameter.Naam.Equals("elm_tal2") ||
                                        InputParameter.Naam.Equals("elm_vrm") ||
                                        InputParameter.Naam.Equals("mvd_niv") ||
                                        InputParameter.Naam.Equals("bod_niv") ||
                                        InputParameter.Naam.Equals("cap_led")) && onderdeel.Onderdeel.HoogteRelatie == true)
                                    {
                                        // Here deb_led is set only in Parameters, using afv_opp as
                                        // the area. For example, cap_led 3 with afv_opp 600 gives
                                        // 3 / 600 * 1000 = 5. The cap_led block further down also
                                        // runs for this edit, rewrites deb_led from ref_opp and
                                        // writes the number into Gegevens too.
                                        if (InputParameter.Naam.Equals("cap_led"))
                                        {
                                            double.TryParse(onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Double Opp);
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (Waarde / Opp * 1000).ToString(CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                            // The three calculators are tried in order, and ||
                                            // stops at the first that returns true. Each one
                                            // decides from the facility whether it applies, and
                                            // the result itself is ignored.
                                            if (VijverDimensiesBerekenen(onderdeel) ||
                                               WadiDimensiesBerekenen(onderdeel) ||
                                               KratDimensiesBerekenen(onderdeel))
                                            {
                                            }
                                        }
                                    }
                                    // Bucket volume per reference area gives brg_bak in both
                                    // stores. For example, inh_bak 10 over ref_opp 400 gives 10 /
                                    // 400 * 1000 = 25. A ref_opp of 0, a negative ref_opp or
                                    // unparsable text sets brg_bak to 0 rather than dividing.
                                    if (InputParameter.Naam.Equals("inh_bak")) //EMMERVOLUME / INHOUD BAK
                                    {
                                        double.TryParse(onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("inh_bak")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out Waarde);
                                        double.TryParse(onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out InputWaarde);
                                        if (InputWaarde > 0)
                                        {
                                            ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = Waarde / InputWaarde * 1000;
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = (Waarde / InputWaarde * 1000).ToString(CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                            ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = 0;
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = 0.ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                    // Water demand wat_vra becomes a discharge deb_led per
                                    // reference area and hour. For example, 4800 gives 4800 / 1000
                                    // = 4.8, then / 100 (ref_opp) = 0.048, then * 1000 = 48, then
                                    // / 24 = 2. A reference area that is not positive gives 0.
                                    if (InputParameter.Naam.Equals("wat_vra"))
                                    {
                                        double.TryParse(onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out Waarde);
                                        double.TryParse(onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out InputWaarde);
                                        if (InputWaarde > 0)
                                        {
                                            ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = Waarde / 1000 / InputWaarde * 1000 / 24;
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (Waarde / 1000 / InputWaarde * 1000 / 24).ToString(CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                            ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = 0;
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = 0.ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                    // Outlet capacity over reference area gives deb_led in both
                                    // stores. For example, cap_led 1.5 over ref_opp 300 gives 1.5
                                    // / 300 * 1000 = 5. Here a reference area that is not positive
                                    // gives 0, and this result replaces the height-relation value
                                    // written above.
                                    if (InputParameter.Naam.Equals("cap_led"))
                                    {
                                        double.TryParse(onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("cap_led")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out Waarde);
                                        double.TryParse(onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                            CultureInfo.InvariantCulture, out InputWaarde);
                                        if (InputWaarde > 0)
                                        {
                                            ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = Waarde / InputWaarde * 1000;
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = (Waarde / InputWaarde * 1000).ToString(CultureInfo.InvariantCulture);
                                        }
                                        else
                                        {
                                            ViewModel.Input.VoorzieningGegevens[ViewModel.Input.Voorzieningen.IndexOf(onderdeel)].Gegevens.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = 0;
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("deb_led")).FirstOrDefault().Double = 0.ToString(CultureInfo.InvariantCulture);
                                        }
                                    }

                                    // The cross-section drawings of the land-use tool depend on
                                    // levels and storage values, so these edits redraw them.
                                    if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik)) //INFILTRATIE REKENTOOL
                                    {
                                        if (InputParameter.Naam.Equals("mvd_niv") ||
                                            InputParameter.Naam.Equals("bod_niv") ||
                                            InputParameter.Naam.Equals("vocht_brg") ||
                                            InputParameter.Naam.Equals("brg_bak") ||
                                            InputParameter.Naam.Equals("brg_wos"))
                                        {
                                            DoorsnedenTekenen(sender, e);
                                        }
                                        // Element height and element level only affect the drawing
                                        // for facilities whose group sits on level 0. The facility
                                        // must have a group, since Groep.Groep is read without a
                                        // null check.
                                        if (onderdeel.Groep.Groep.Niveau.Equals(0))
                                        {
                                            if (InputParameter.Naam.Equals("elm_hoo") ||
                                                InputParameter.Naam.Equals("elm_niv")
                                                )
                                            {
                                                DoorsnedenTekenen(sender, e);
                                            }
                                        }
                                        if (InputParameter.Naam.Equals("drl_drempel_h") ||
                                            InputParameter.Naam.Equals("drl2_drempel_h"))
                                        {
                                            DoorsnedenBestemmingenTekenen();
                                        }
                                    }
                                    // A change to any discharge value redraws the schematic, which
                                    // presumably shows these discharges.
                                    if (InputParameter.Naam.Equals("deb_led") || InputParameter.Naam.Equals("deb_led2") || InputParameter.Naam.Equals("deb_ovl"))
                                    {
                                        SchematiseringTekenen(sender, e);
                                    }
                                    // A porosity of 0 is replaced with 0.05. Unparsable text also
                                    // parses to 0, so it is replaced as well.
                                    if (InputParameter.Naam.Equals("elm_por"))
                                    {
                                        if (Waarde.Equals(0))
                                        {
                                            InputParameter.Double = 0.05.ToString(CultureInfo.InvariantCulture);
                                          
                                        }
                                    }

                                    // The second drain's threshold height follows the moisture
                                    // storage, divided by 1000. For example, vocht_brg 250 gives
                                    // drl2_drempel_h 0.25. Facilities without that threshold
                                    // parameter are left alone.
                                    if (InputParameter.Naam.Equals("vocht_brg"))
                                    {
                                        if (onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2_drempel_h")).FirstOrDefault() != null)
                                        {
                                            onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2_drempel_h")).FirstOrDefault().Double = (Waarde / 1000).ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                    // The reference storage is copied directly into brg_bak in
                                    // Parameters only; Gegevens is not written here.
                                    if (InputParameter.Naam.Equals("ref_brg"))
                                    {
                                        onderdeel.Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double = Waarde.ToString(CultureInfo.InvariantCulture);
                                    }
                                }
                                else
                                {
                                    // Both coordinates are read again from FonteinParameters
                                    // whichever one changed, so the simulation always stores a
                                    // matching pair. Text that cannot be parsed is stored as "0".
                                    if (InputParameter.Naam.Equals("coo_lat") || InputParameter.Naam.Equals("coo_lng"))  //LOCATIE
                                    {
                                        double Lat;
                                        double.TryParse(ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("coo_lat")).FirstOrDefault().Double, NumberStyles.Any,
                                        CultureInfo.InvariantCulture, out Lat);
                                        double Lon;
                                        double.TryParse(ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("coo_lng")).FirstOrDefault().Double, NumberStyles.Any,
                                        CultureInfo.InvariantCulture, out Lon);
                                        ViewModel.Static.Instellingen.ActieveSimulatie.Breedtegraad = Lat.ToString(CultureInfo.InvariantCulture);
                                        ViewModel.Static.Instellingen.ActieveSimulatie.Lengtegraad = Lon.ToString(CultureInfo.InvariantCulture);
                                        LocatieUpdaten();
                                    }
                                    else if (InputParameter.Naam.Equals("afv_opp")) //AFVOEREND OPPERVLAK ZONDER VOORZIENING
                                    {
                                        // A drained area that belongs to no Voorziening belongs to
                                        // a surface. That surface's Voorziening field is the index
                                        // of the facility it drains to, and -1 means it drains to
                                        // none. Standard surfaces are searched first, then
                                        // user-added ones.
                                        bool OppervlakGevonden = false;
                                        int VoorzieningIndex = -1;
                                        Oppervlak AfvoerendOppervlak = ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                                        if (AfvoerendOppervlak != null)
                                        {
                                            OppervlakGevonden = true;
                                            VoorzieningIndex = AfvoerendOppervlak.Voorziening;
                                        }
                                        else
                                        {
                                            Oppervlak AddedAfvoerendOppervlak = ViewModel.Input.OppervlakkenAangepast.Where(Parameter => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                                            if (AddedAfvoerendOppervlak != null)
                                            {
                                                OppervlakGevonden = true;
                                                VoorzieningIndex = AddedAfvoerendOppervlak.Voorziening;
                                            }
                                        }
                                        // The facility's reference area is rebuilt from scratch.
                                        // It is the sum of all positive areas, in both surface
                                        // lists, that point to the same facility index. For
                                        // example, standard areas 120 and 80 plus a user area of
                                        // 50 give ref_opp 250. Zero, negative and unparsable areas
                                        // are skipped.
                                        if (OppervlakGevonden && !VoorzieningIndex.Equals(-1))
                                        {
                                            double Totaal = 0;
                                            foreach (Oppervlak Oppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Voorziening.Equals(VoorzieningIndex)))
                                            {
                                                double.TryParse(Oppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                                    CultureInfo.InvariantCulture, out Waarde);
                                                if (Waarde > 0)
                                                {
                                                    Totaal = Totaal + Waarde;
                                                }
                                            }
                                            foreach (Oppervlak AddedOppervlak in ViewModel.Input.OppervlakkenAangepast.Where(Parameter => Parameter.Voorziening.Equals(VoorzieningIndex)))
                                            {
                                                double.TryParse(AddedOppervlak.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any,
                                                    CultureInfo.InvariantCulture, out Waarde);
                                                if (Waarde > 0)
                                                {
                                                    Totaal = Totaal + Waarde;
                                                }
                                            }
                                            // VoorzieningIndex is used directly as a position in
                                            // both VoorzieningGegevens and Voorzieningen, so it
                                            // must be a valid index into both.
                                            ViewModel.Input.VoorzieningGegevens[VoorzieningIndex].Gegevens.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = Totaal;
                                            ViewModel.Input.Voorzieningen[VoorzieningIndex].Parameters.Where(Parameter => Parameter.Naam.Equals("ref_opp")).FirstOrDefault().Double = Totaal.ToString(CultureInfo.InvariantCulture);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //GROEP
                                VoorzieningGroep Groep = Binding.ResolvedSource as VoorzieningGroep;
                                if (Groep != null)
                                {
                                    // On a name change, every floor plan cell that matches one of
                                    // the group's rectangles on Niveau, Rij and Kolom gets the new
                                    // name as its tooltip. Group rectangles with no matching cell
                                    // are skipped.
                                    if (Binding.ResolvedSourcePropertyName.Equals("Omschrijving"))
                                    {
                                        foreach (PlattegrondRechthoek Rechthoek in Groep.Rechthoeken)
                                        {
                                            if (ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => (Parameter.Niveau.Equals(Rechthoek.Niveau) && Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom))).FirstOrDefault() != null)
                                            {
                                                ViewModel.Input.Plattegrond.Rechthoeken.Where(Parameter => (Parameter.Niveau.Equals(Rechthoek.Niveau) && Parameter.Rij.Equals(Rechthoek.Rij) && Parameter.Kolom.Equals(Rechthoek.Kolom))).FirstOrDefault().Tooltip = Groep.Omschrijving;
                                            }
                                        }
                                        // Each of these selector parameters has its Int written
                                        // back with its own value. The value does not change, so
                                        // any effect comes from the Int setter.
                                        foreach (Voorziening Voorziening in ViewModel.Input.Voorzieningen)
                                        {
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() != null)
                                            {
                                                Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int;
                                            }
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault() != null)
                                            {
                                                Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault().Int = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault().Int;
                                            }
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl")).FirstOrDefault() != null)
                                            {
                                                Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl")).FirstOrDefault().Int = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl")).FirstOrDefault().Int;
                                            }
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault() != null)
                                            {
                                                Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault().Int = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("drl2")).FirstOrDefault().Int;
                                            }
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                                            {
                                                Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                                            }
                                            if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault() != null)
                                            {
                                                Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault().Int = Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("wos")).FirstOrDefault().Int;
                                            }
                                        }
                                        // Each area's group list is replaced by a new collection
                                        // sorted by position in the master VoorzieningGroepen
                                        // list. A group that is missing from that list gets index
                                        // -1 and sorts first; OrderBy keeps ties in their existing
                                        // order.
                                        foreach (Gebied Gebied in ViewModel.Input.Gebieden)
                                        {
                                            Gebied.Groepen = new ObservableCollection<VoorzieningGroep>(Gebied.Groepen.OrderBy(ViewModel.Input.VoorzieningGroepen.IndexOf));
                                        }
                                    }
                                    else if (Binding.ResolvedSourcePropertyName.Equals("Peil"))
                                    {
                                        // A change of the group's level (Peil) only needs the
                                        // cross-sections redrawn.
                                        DoorsnedenTekenen(sender, e);
                                    }
                                }
                            }
                        }

                        if (sender is SplitButton)
                        {
                            // A split button without a SelectedIndex binding is ignored, because
                            // this expression is null-checked, unlike the other branches.
                            BindingExpression Binding = ((SplitButton)sender).GetBindingExpression(Selector.SelectedIndexProperty);
                            if (Binding != null)
                            {
                                if (Binding.ResolvedSource is Parameter)
                                {

                                    Parameter InputParameter = Binding.ResolvedSource as Parameter;
                                    Voorziening Voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                                    if (Voorziening != null)
                                    {
                                        // The position choice decides which shapes the lower
                                        // layer's component allows. Index 0 enables only trapezium
                                        // and, where pt1_aan exists, switches it on. Index 1
                                        // enables only round. Any other index leaves both shapes
                                        // as they are.
                                        if (InputParameter.Naam.Equals("elm_pos")) //DOORSNEDE / CUNET POSITIE
                                        {
                                            if (Voorziening.Onderdeel.GrondverbeteringMogelijk)
                                            {
                                                Voorziening Cunet = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(Voorziening.Omschrijving)).FirstOrDefault();
                                                if (Cunet != null)
                                                {
                                                    SysteemOnderdeel OnderdeelCunet = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Cunet.Omschrijving)).FirstOrDefault();
                                                    if (InputParameter.Int.Value.Equals(0))
                                                    {
                                                        OnderdeelCunet.Vormen.Where(Parameter => Parameter.Naam.Equals("rond")).FirstOrDefault().Actief = false;
                                                        OnderdeelCunet.Vormen.Where(Parameter => Parameter.Naam.Equals("trapezium")).FirstOrDefault().Actief = true;
                                                        if (Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault() != null)
                                                        {
                                                            Voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("pt1_aan")).FirstOrDefault().Bool = true;
                                                        }
                                                    }
                                                    else if (InputParameter.Int.Value.Equals(1))
                                                    {
                                                        OnderdeelCunet.Vormen.Where(Parameter => Parameter.Naam.Equals("rond")).FirstOrDefault().Actief = true;
                                                        OnderdeelCunet.Vormen.Where(Parameter => Parameter.Naam.Equals("trapezium")).FirstOrDefault().Actief = false;
                                                    }
                                                    // The lower layer's current shape elm_vrm is an
                                                    // index into the component's Vormen list. If the
                                                    // shape at that index has just been disabled, the
                                                    // choice falls back to index 0.
                                                    if (OnderdeelCunet.Vormen[Cunet.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int.Value].Actief == false)
                                                    {
                                                        Cunet.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_vrm")).FirstOrDefault().Int = 0;
                                                    }
                                                }
                                            }                                          
                                        }
                                        // After a position or shape change, the lower layer's
                                        // component errors are checked again. The dimension
                                        // calculators then run for the facility itself, whether or
                                        // not it has ground improvement.
                                        if (InputParameter.Naam.Equals("elm_pos") || InputParameter.Naam.Equals("elm_vrm"))
                                        {
                                            if (ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen != null)
                                            {
                                                SysteemOnderdeel Onderdeel = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(Voorziening.Omschrijving)).FirstOrDefault();
                                                if (Voorziening.Onderdeel.GrondverbeteringMogelijk)
                                                {
                                                    //Met Cunet
                                                    Voorziening VoorzieningCunet = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Onderdeel.TopLaag.Equals(Voorziening.Omschrijving)).FirstOrDefault();
                                                    if (VoorzieningCunet != null)
                                                    {
                                                        SysteemOnderdeel OnderdeelCunet = ViewModel.Static.Instellingen.ActieveRekentool.SysteemOnderdelen.Where(Parameter => Parameter.Omschrijving.Equals(VoorzieningCunet.Omschrijving)).FirstOrDefault();
                                                        SysteemOnderdeelFouten(OverzichtGrid, new RoutedEventArgs(), OnderdeelCunet);
                                                    }
                                                }
                                            }
                                            if (VijverDimensiesBerekenen(Voorziening) ||
                                                    WadiDimensiesBerekenen(Voorziening) ||
                                                    KratDimensiesBerekenen(Voorziening))
                                            {
                                            }
                                        }
                                    }
                                    // This is not limited to parameters that belong to a facility.
                                    // The first n months become inactive and the rest active. For
                                    // example, 3 makes indices 0 to 2 inactive and 3 to 11 active.
                                    // The value must lie between 0 and 12, and MaandenLijst must
                                    // hold twelve entries.
                                    if (InputParameter.Naam.Equals("mnd_aan")) //AANTAL MAANDEN CONTROLEREN
                                    {
                                        for (int i = 0; i < InputParameter.Int.Value; i++)
                                        {
                                            ViewModel.Input.MaandenLijst[i].Actief = false;
                                        }
                                        for (int i = InputParameter.Int.Value; i < 12; i++)
                                        {
                                            ViewModel.Input.MaandenLijst[i].Actief = true;
                                        }
                                        //AANTAL MAANDEN UIT NAAR ONDER WAARDE
                                        if (ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_uit")).FirstOrDefault() != null)
                                        {
                                            // mnd_uit is raised to at least mnd_aan and is never
                                            // lowered. For example, mnd_aan 5 with mnd_uit 3 sets
                                            // mnd_uit to 5.
                                            if (ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_uit")).FirstOrDefault().Int.Value < InputParameter.Int.Value)
                                            {
                                                ViewModel.Input.FonteinParameters.Where(Parameter => Parameter.Naam.Equals("mnd_uit")).FirstOrDefault().Int = InputParameter.Int;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (sender is DatePicker)
                        {
                            BindingExpression Binding = ((DatePicker)sender).GetBindingExpression(DatePicker.SelectedDateProperty);
                            Parameter InputParameter = Binding.ResolvedSource as Parameter;
                            if (InputParameter != null)
                            {
                                // A cleared date is filled again from the selected series in
                                // ReeksParameters[2]. A name containing "begin" takes the start
                                // date, and otherwise one containing "eind" takes the end date.
                                // Without a selected series the date stays empty.
                                if (InputParameter.DateTime.HasValue == false)
                                {
                                    NeerslagReeks Reeks = ViewModel.Input.ReeksParameters[2].Reeks;
                                    if (Reeks != null)
                                    {
                                        if (InputParameter.Naam.Contains("begin"))
                                        {
                                            InputParameter.DateTime = Reeks.StartDatum;
                                        }
                                        else if (InputParameter.Naam.Contains("eind"))
                                        {
                                            InputParameter.DateTime = Reeks.EindDatum;
                                        }
                                    }
                                }
                            }
                        }
                        // Every change that passes the gates ends here, whatever the sender type.
                        // The stored results of the active simulation no longer match the input,
                        // so they are removed, and the simulation is flagged as changed.
                        ResultatenVerwijderen(ViewModel.Static.Instellingen.ActieveSimulatie);
                        SimulatieGewijzigd = true;
                    }
                }
            }
        }
    }
}
