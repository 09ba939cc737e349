/*
 * Checks the user's input for errors and warnings before it is used, and returns them as a
 * collection of Fout entries. The first pass walks every VoorzieningGroep tab and, for each
 * visible, enabled and data-bound TextBox, reads the bound Parameter and runs value-range and
 * cross-field rules (F001–F015, F020, W001, W003). The second pass, still inside each group,
 * checks the destination links (led, led2, drl, drl2, ovl, wos) of each Voorziening in that group
 * and reports at most one code per link (F016–F019, F021, F022, W002). A final check after all
 * groups looks at the first BodemParameter. Every hit goes through FoutToevoegen, called either
 * with a code or without one to mark a related parameter as well.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using MahApps.Metro.Controls;


namespace RalsaTec
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds Fouten and resets FoutNummer before the checks, so each call starts from an
        /// empty result; the same collection that is filled here is the one returned at the end.
        /// </summary>
        public ObservableCollection<Fout> FoutenControleren()
        {
            FoutNummer = 0;
            // A new collection is created on every call, so a caller holding the collection from
            // an earlier run does not see it change.
            Fouten = new ObservableCollection<Fout>();
            // Shared by all rules in the first pass and reused at the end for the BodemParameters
            // check; it is reassigned before each use.
            double value;

            // The tab index is taken from the group's position in VoorzieningGroepen, so the tab
            // order of GegevensControlPlattegrond must match that list one to one.
            foreach (VoorzieningGroep Groep in ViewModel.Input.VoorzieningGroepen)
            {
                // nu eerst alle VoorzieningGroepen ophalen, dit was anders, alleen de setting pagina controleren
                // hierdoor kon het gebeuren dat een aanwezige ledigingsput niet gecontroleerd werd, en dus niet in het model kwam
                TabItem item = Plattegrond.GegevensControlPlattegrond.Items[ViewModel.Input.VoorzieningGroepen.IndexOf(Groep)] as TabItem;

                // Assumes each tab holds a ScrollViewer whose content is a Grid; only TextBox
                // children of that Grid are checked, and other controls are skipped.
                foreach (UIElement element in ((item.Content as ScrollViewer).Content as Grid).Children)
                {
                    TextBox TextBox = element as TextBox;
                    if (TextBox != null)
                    {
                        // The row is looked up so that fields in rows collapsed to height 0 are
                        // ignored together with disabled fields; only what the user can actually
                        // see and edit is validated.
                        RowDefinition row = ((item.Content as ScrollViewer).Content as Grid).RowDefinitions[Grid.GetRow(TextBox)];

                        if (TextBox.IsEnabled && row.Height.Value > 0)
                        {
                            // TextBoxes without a Text binding have no Parameter behind them and
                            // are skipped entirely.
                            if (TextBox.GetBindingExpression(TextBox.TextProperty) != null)
                            {
                                // ResolvedSource is the object the binding reads from; only
                                // bindings whose source is a Parameter take part in the checks.
                                Parameter FoutParameter = TextBox.GetBindingExpression(TextBox.TextProperty).ResolvedSource as Parameter;
                                if (FoutParameter != null)
                                {
                                    // TryParse sets value to 0 when the text is empty, null or
                                    // unparsable, so the rules below treat a blank field as 0 (for
                                    // example, a blank afv_opp also triggers F003). Invariant
                                    // culture means "." is the decimal separator whatever the
                                    // user's locale is.
                                    double.TryParse(FoutParameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out value);

                                    //F001 Een veld bevat een getal, maar dat klopt niet met het validatieformat
                                    if (TextBox.GetBindingExpression(TextBox.TextProperty).HasValidationError)
                                    {
                                        // HasValidationError reflects the WPF validation rules on
                                        // the binding, so this catches text the binding itself
                                        // rejected, independent of the parse above.
                                        FoutToevoegen(FoutParameter, 1, "F001");
                                    }
                                    // =================================================================================================
                                    //F002 Een veld bevat geen getal. Elk veld moet ingevuld zijn met een getal.
                                    if (string.IsNullOrWhiteSpace(FoutParameter.Double) && !FoutParameter.Optioneel)
                                    {
                                        // Optional parameters may stay blank; every other bound
                                        // field must hold text.
                                        FoutToevoegen(FoutParameter, 1, "F002");
                                    }
                                    // =================================================================================================
                                    //F003 Een oppervlak <=0 ingevoerd //======
                                    if ((FoutParameter.Naam.Equals("afv_opp") || 
                                        FoutParameter.Naam.Equals("ref_opp") || 
                                        FoutParameter.Naam.Equals("elm_por") || 
                                        FoutParameter.Naam.Equals("elm_ovl")) && 
                                        value <= 0.0)
                                    {
                                        // Area-type fields must be strictly positive: 0 is
                                        // rejected here, while the F004 fields below allow 0.
                                        FoutToevoegen(FoutParameter, 1, "F003");
                                    }
                                    // =================================================================================================
                                    //F004 Een negatief getal ingevoerd (net als F003) //==========
                                    if ((FoutParameter.Naam.Equals("brg_bak") || 
                                        FoutParameter.Naam.Equals("ref_brg") ||
                                        FoutParameter.Naam.Equals("deb_led") ||
                                        FoutParameter.Naam.Equals("deb_led2") ||
                                        FoutParameter.Naam.Equals("deb_drl") ||
                                        FoutParameter.Naam.Equals("deb_drl2") ||
                                        FoutParameter.Naam.Equals("deb_ovl") ||
                                        FoutParameter.Naam.Equals("elm_tal") ||
                                        FoutParameter.Naam.Equals("elm_tal2")) && 
                                        value < 0.0)
                                    {
                                        // These fields allow 0 but not negative values; for
                                        // example -0.5 for deb_led gives F004 and 0 does not.
                                        FoutToevoegen(FoutParameter, 1, "F004");
                                    }
                                    // =================================================================================================
                                    //W001 Grote lozingsdebieten
                                    if (FoutParameter.Naam.Equals("put_opp") && value > 10)
                                    {
                                        // Level 0 is used for the W codes and level 1 for the F
                                        // codes throughout this method.
                                        FoutToevoegen(FoutParameter, 0, "W001");
                                    }
                                    // =================================================================================================
                                    //W003 Grote drl_hoogte
                                    if (FoutParameter.Naam.Equals("drl_hoogte") && value > 500)
                                    {
                                        // Like W001 this only warns; the field is not rejected.
                                        FoutToevoegen(FoutParameter, 0, "W003");
                                    }

                                    // The owning Voorziening is the first one whose Parameters
                                    // contain this Parameter. The blocks below repeat this same
                                    // query inline, so any change to how the owner is found has to
                                    // be made in each of them.
                                    Voorziening voorziening = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault();
                                    // =================================================================================================
                                    //F005 Het maaiveld inlaatniveau en het referentie maaiveld zijn beide niet ingevuld
                                    if (FoutParameter.Naam.Equals("mvd_niv"))
                                    {
                                        // F005 only applies when mvd_niv itself is blank and the
                                        // group code is "S"; it then also needs mvd_niv_ref on the
                                        // same Voorziening to be blank.
                                        if (string.IsNullOrWhiteSpace(FoutParameter.Double))
                                        {
                                            if (Groep.Groep.Code.Equals("S"))
                                            {
                                                // Both levels missing gives F005; if either one is
                                                // filled in, nothing is reported.
                                                if (string.IsNullOrWhiteSpace(voorziening.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault().Double))
                                                {
                                                    FoutToevoegen(FoutParameter, 1, "F005");
                                                }
                                            }
                                        }
                                    }
                                    // =================================================================================================
                                    //F007 Het verharding inlaatniveau is kleiner dan het maaiveld inlaatniveau
                                    if (FoutParameter.Naam.Equals("brg_wos"))
                                    {
                                        // F007 is only checked when the owner of brg_wos also has
                                        // an mvd_niv parameter.
                                        if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                        {
                                            // A blank mvd_niv parses to 0, so in that case only a
                                            // negative brg_wos triggers F007.
                                            double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double mvd_niv);
                                            // Example: mvd_niv 2.00 and brg_wos 1.80 gives 1.80 <
                                            // 2.00, so both fields are reported.
                                            if (value < mvd_niv)
                                            {
                                                // mvd_niv is marked without a code and the code is
                                                // attached to brg_wos, so both fields are flagged
                                                // but only one message code is added.
                                                FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault(), 1);
                                                FoutToevoegen(FoutParameter, 1, "F007");
                                            }
                                        }
                                    }
                                    // =================================================================================================
                                    //F009 Het bodem_inlaatniveau is hoger dan het maaiveld_inlaatniveau
                                    if (FoutParameter.Naam.Equals("bod_niv"))
                                    {
                                        // F009 needs an mvd_niv parameter on the owner; the
                                        // reference level then comes from mvd_niv when it is
                                        // filled in, otherwise from mvd_niv_ref, otherwise 0.
                                        if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                        {
                                            // Starts at 0, so when neither level has a value, any
                                            // bod_niv of 0 or higher is reported.
                                            double mvd_niv_ref = 0;
                                            if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault() != null)
                                            {
                                                // Loaded first as the fallback; the mvd_niv value
                                                // below overwrites it when mvd_niv is not blank.
                                                double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault()?.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out mvd_niv_ref);
                                            }
                                            if (!string.IsNullOrWhiteSpace(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double))
                                            {
                                                // Example: mvd_niv "2.10" and mvd_niv_ref "1.90"
                                                // gives a reference of 2.10; with mvd_niv blank it
                                                // stays 1.90.
                                                double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out mvd_niv_ref);
                                            }
                                            // Equal counts as an error: bod_niv 2.10 against a
                                            // reference of 2.10 gives F009.
                                            if (value >= mvd_niv_ref)
                                            {
                                                // As with F007, mvd_niv is marked without a code and
                                                // the code goes on the field that was checked.
                                                FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault(), 1);
                                                // Adds the F009 code to bod_niv itself.
                                                FoutToevoegen(FoutParameter, 1, "F009");
                                            }
                                        }
                                    }
                                    // =================================================================================================
                                    //F011 Het drempel_hoogte drl1 is groter dan maaiveld_hoogte drl1/ of put_inlaatniveau
                                    //F013 Het bodem_niv drl1 is kleiner dan put_inlaatniveau
                                    //F014 Het restanttoevoerperiode_hoogte drl1 is kleiner dan bodem_niv drl
                                    //F015 Zonder bodem_niv: de drempel_hoogte is kleiner dan maaiveld - vochtdikte - bakdikte
                                    if (FoutParameter.Naam.Equals("drl_drempel_h") || 
                                        FoutParameter.Naam.Equals("drl2_drempel_h"))
                                    {
                                        // With a bod_niv parameter present, F011, F013 and F014
                                        // are checked; otherwise F015 is checked below, but only
                                        // if mvd_niv exists.
                                        if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault() != null)
                                        {
                                            // The upper limit for F011 is built in order: 0, then
                                            // mvd_niv_ref, then mvd_niv when it exists and is not
                                            // blank, or put_niv only when there is no mvd_niv
                                            // parameter at all.
                                            double mvd_niv_ref = 0;
                                            if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault() != null)
                                            {
                                                // No null-conditional is needed here because the
                                                // enclosing if has just confirmed the parameter
                                                // exists.
                                                double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv_ref")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out mvd_niv_ref);
                                            }

                                            // Looked up once so the fallback choice below can test
                                            // for existence and blankness separately.
                                            Parameter Parameter_mvd_niv = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault();
                                            // put_niv is only consulted when the Voorziening has
                                            // no mvd_niv parameter.
                                            Parameter Parameter_put_niv = ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("put_niv")).FirstOrDefault();

                                            // pak eerst het maaiveld niveau 
                                            if (Parameter_mvd_niv != null)
                                            {
                                                // An mvd_niv that exists but is blank keeps the
                                                // mvd_niv_ref value (or 0) and does not fall back to
                                                // put_niv.
                                                if (!string.IsNullOrWhiteSpace(Parameter_mvd_niv.Double))
                                                {
                                                  // Example: mvd_niv_ref "1.50" and mvd_niv "1.70"
                                                  // gives a limit of 1.70.
                                                  double.TryParse(Parameter_mvd_niv.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out mvd_niv_ref);
                                                }
                                            }
                                            else if (Parameter_put_niv != null)
                                            {
                                                // Reached only when the mvd_niv parameter is absent;
                                                // a blank put_niv leaves the earlier value in place.
                                                if (!string.IsNullOrWhiteSpace(Parameter_put_niv.Double))
                                                {
                                                    // Example: no mvd_niv, mvd_niv_ref "1.50" and
                                                    // put_niv "1.60" gives a limit of 1.60.
                                                    double.TryParse(Parameter_put_niv.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out mvd_niv_ref);
                                                }
                                            }

                                            // bod_niv is parsed here for F013 and F014; blank
                                            // gives 0.
                                            double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double bod_niv);

                                            //F011 
                                            if (value > mvd_niv_ref)
                                            {
                                                // F011 fires for both thresholds. mvd_niv is marked
                                                // even when the limit actually came from put_niv or
                                                // mvd_niv_ref, and FoutToevoegen receives whatever
                                                // this lookup returns.
                                                FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault(), 1);
                                                // Example: a limit of 1.70 and drl_drempel_h 1.75
                                                // gives F011.
                                                FoutToevoegen(FoutParameter, 1, "F011");
                                            }
                                            //F013
                                            if (value < bod_niv && FoutParameter.Naam.Equals("drl_drempel_h"))
                                            {
                                                // Here the threshold field is marked without a code
                                                // and the code goes on bod_niv, the reverse of the
                                                // F011 order.
                                                FoutToevoegen(FoutParameter, 1);
                                                // F013 uses a strict comparison: drl_drempel_h equal
                                                // to bod_niv is accepted.
                                                FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault(), 1, "F013");
                                            }
                                            //F014
                                            if (value <= bod_niv && FoutParameter.Naam.Equals("drl2_drempel_h"))
                                            {
                                                // F014 applies only to drl2_drempel_h and also
                                                // rejects equality: value 1.00 with bod_niv 1.00
                                                // gives F014, while the same numbers for
                                                // drl_drempel_h give no F013.
                                                FoutToevoegen(FoutParameter, 1);
                                                // The F014 code is attached to bod_niv, as with
                                                // F013.
                                                FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault(), 1, "F014");
                                            }
                                        }
                                        //F015
                                        else if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                        {
                                            // Without bod_niv, the lower limit is mvd_niv minus
                                            // vocht_brg and brg_bak, both divided by 1000 so they
                                            // are taken in a unit a thousand times smaller than
                                            // mvd_niv.
                                            double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double mvd_niv);
                                            // vocht_brg is only subtracted when the Voorziening
                                            // has that parameter; a blank value subtracts 0.
                                            if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double vocht_brg);
                                                // Example: mvd_niv 2.50 and vocht_brg 200 gives 2.50
                                                // - 0.20 = 2.30.
                                                mvd_niv -= vocht_brg/(1000);
                                            }
                                            // brg_bak is handled the same way, as an optional
                                            // second deduction.
                                            if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                            {
                                                double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double brg_bak);
                                                // Continuing the example: brg_bak 300 gives 2.30 -
                                                // 0.30 = 2.00.
                                                mvd_niv -= brg_bak/(1000);
                                            }
                                            // With a limit of 2.00, a threshold of 1.90 gives F015
                                            // and 2.00 does not.
                                            if (value < mvd_niv)
                                            {
                                                // All fields that make up the limit are marked so
                                                // the user sees each of them; the code is attached
                                                // only to the threshold field.
                                                FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault(), 1);
                                                // Only the deductions the Voorziening actually has
                                                // are marked.
                                                if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault()  != null)
                                                {
                                                    // Marks vocht_brg without a code.
                                                    FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault(), 1);
                                                }
                                                // Marks brg_bak without a code.
                                                if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                                {
                                                    // Marks brg_bak without a code, as done for
                                                    // vocht_brg above.
                                                    FoutToevoegen(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault(), 1);
                                                }
                                                // The F015 code goes on the threshold field, after
                                                // the fields that make up the limit have been
                                                // marked.
                                                FoutToevoegen(FoutParameter, 1, "F015");
                                            }
                                        }
                                    }
                                    // =================================================================================================
                                    //F020 Een oppervlak <=0 bij alleen optionele velden
                                    if (FoutParameter.Naam.Equals("ku_vrt"))
                                    {
                                        // ku_vrt is optional; a blank value is skipped here even
                                        // though it would parse to 0.
                                        if (!string.IsNullOrWhiteSpace(FoutParameter.Double))
                                        {
                                            // Only an explicit 0 counts; Equals on the double
                                            // compares the parsed value with 0.
                                            if (value.Equals(0))
                                            {
                                                // F020 also needs the Voorziening to have an elm_niv
                                                // parameter; without one, ku_vrt = 0 is accepted.
                                                if (ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault() != null)
                                                {
                                                    // A blank or unparsable elm_niv parses to 0 and
                                                    // therefore counts as zero too.
                                                    double.TryParse(ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Parameters.Contains(FoutParameter)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("elm_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double elm_niv);
                                                    // Both ku_vrt and elm_niv being 0 gives F020; a
                                                    // nonzero value in either one clears it.
                                                    if (elm_niv.Equals(0))
                                                    {
                                                        // The code is attached to ku_vrt only.
                                                        FoutToevoegen(FoutParameter, 1, "F020");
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

                //F016
                //F017
                //F018
                //F019
                foreach (Voorziening Huidige in ViewModel.Input.Voorzieningen.Where(Parameter => Parameter.Groep.Equals(Groep)))
                {
                    // The link parameters to check, by name; each holds a destination index into
                    // Voorzieningen, or -1 for none.
                    List<string> Bestemmingen = new List<string>() { "led", "led2", "drl", "drl2", "ovl", "wos" };
                    // Matched to Bestemmingen by position to build the name of the switch that
                    // turns a link on: "ovl" (index 4) uses "wos_aan" and "wos" (index 5) uses
                    // "lst_aan". The two lists must stay the same length and order.
                    List<string> BestemmingenActief = new List<string>() { "led", "led2", "drl", "drl2", "wos", "lst" };

                    // Each link is checked on its own and reports at most one code, at the end of
                    // this loop body.
                    foreach (string Bestemming in Bestemmingen)
                    {
                        // Fout, Level and FoutCode are reset for each link. The checks below run
                        // in order and a later match replaces FoutCode, but Level is changed only
                        // by the W002 branch.
                        bool Fout = false;
                        int Level = 1;
                        string FoutCode = string.Empty;

                        // Links the Voorziening does not have are skipped.
                        if (Huidige.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault() != null)
                        {
                            // Without a matching _aan parameter, the link counts as switched on.
                            bool Actief = true;
                            if (Huidige.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingenActief[Bestemmingen.IndexOf(Bestemming)] + "_aan")).FirstOrDefault() != null)
                            {
                                // Bool is read with .Value, so an _aan parameter is expected to
                                // hold a value whenever it exists.
                                Actief = Huidige.Parameters.Where(Parameter => Parameter.Naam.Equals(BestemmingenActief[Bestemmingen.IndexOf(Bestemming)] + "_aan")).FirstOrDefault().Bool.Value;
                            }
                            if (Actief)
                            {
                                // The destination index into ViewModel.Input.Voorzieningen.
                                int Int = Huidige.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault().Int.Value;
                                // -1 means no destination is chosen, and none of the destination
                                // checks run.
                                if (!Int.Equals(-1))
                                {
                                    // IsBestemmingSelfReferenced
                                    if (ViewModel.Input.Voorzieningen[Int].Groep.Equals(Huidige.Groep))
                                    {
                                        // A destination in the same group as the current
                                        // Voorziening is an error for group code "T" and only a
                                        // warning otherwise.
                                        Fout = true;

                                        // Group code "T" makes the same-group case an error.
                                        if (Huidige.Groep.Groep.Code.Equals("T"))
                                        {
                                            // Level stays 1 for F022.
                                            FoutCode = "F022";
                                        }
                                        else
                                        {
                                            // Level 0 is set here and kept even if a later check
                                            // replaces the code.
                                            Level = 0;
                                            // W002 is the warning code for a same-group
                                            // destination outside group "T".
                                            FoutCode = "W002";
                                        }
                                    }

                                    // IsBestemmingVlverv
                                    if (ViewModel.Input.Voorzieningen[Int].Groep.Groep.Code.Equals("A") && !Huidige.Groep.Groep.Code.Equals("A"))
                                    {
                                        // A destination with group code "A" is only allowed from a
                                        // Voorziening that is itself in group "A".
                                        Fout = true;
                                        // Replaces any code set by the same-group check above.
                                        FoutCode = "F016";
                                    }

                                    // IsBestemmingValidOvlTot
                                    if (Bestemming.Equals("ovl") && 
                                        Huidige.Groep.Groep.Code.Equals("S") &&
                                        Huidige.Groep.Soort.Code.Equals("b"))
                                    {
                                        // For "ovl" from group code "S" and soort code "b", the
                                        // destination must have an ovl or a brg_wos parameter.
                                        if (ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() == null &&
                                            ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() == null)
                                        {
                                            // Marks the link as faulty.
                                            Fout = true;
                                            // Replaces any earlier code for this link.
                                            FoutCode = "F017";
                                        }
                                    }
                                    // IsBestemmingValidLedTot
                                    else if (Bestemming.Equals("led") || Bestemming.Equals("led2"))
                                    {
                                        // This branch applies when the destination has no brg_wos
                                        // parameter; destinations with brg_wos and an ovl
                                        // parameter go to the F018 branch below.
                                        if (ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("brg_wos")).FirstOrDefault() == null)
                                        {
                                            // hier moet je kijken of dit de eerste onderliggende voorziening is
                                            int aantal = 0;
                                            // Counts, across all Voorzieningen including the
                                            // current one, how many active led or led2 links point
                                            // at the same destination.
                                            foreach (Voorziening V in ViewModel.Input.Voorzieningen)
                                            {
                                                // Voorzieningen without a led parameter add nothing
                                                // here.
                                                if (V.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() != null)
                                                {
                                                    // A missing led_aan means the led link counts as
                                                    // active.
                                                    bool LedAan = true;
                                                    // Only looks up the switch when it exists.
                                                    if (V.Parameters.Where(Parameter => Parameter.Naam.Equals("led_aan")).FirstOrDefault() != null)
                                                    {
                                                        // Read as in the main loop: the switch is expected
                                                        // to hold a value when present.
                                                        LedAan = V.Parameters.Where(Parameter => Parameter.Naam.Equals("led_aan")).FirstOrDefault().Bool.Value;
                                                    }
                                                    // Example: if Voorzieningen 1 and 4 both have an
                                                    // active led pointing at 3, the count reaches 2.
                                                    if (Int.Equals(V.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value) && LedAan)
                                                    {
                                                        // Counts this active led link pointing at the
                                                        // destination.
                                                        aantal++;
                                                    }
                                                }

                                                // led2 is counted the same way, so one Voorziening
                                                // whose led and led2 both point at the destination
                                                // counts twice.
                                                if (V.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault() != null)
                                                {
                                                    // A missing led2_aan means the led2 link counts as
                                                    // active.
                                                    bool Led2Aan = true;
                                                    // Only looks up the led2 switch when it exists.
                                                    if (V.Parameters.Where(Parameter => Parameter.Naam.Equals("led2_aan")).FirstOrDefault() != null)
                                                    {
                                                        // Read as for led_aan above.
                                                        Led2Aan = V.Parameters.Where(Parameter => Parameter.Naam.Equals("led2_aan")).FirstOrDefault().Bool.Value;
                                                    }
                                                    // Same destination test as for led.
                                                    if (Int.Equals(V.Parameters.Where(Parameter => Parameter.Naam.Equals("led2")).FirstOrDefault().Int.Value) && Led2Aan)
                                                    {
                                                        // Counts this active led2 link.
                                                        aantal++;
                                                    }
                                                }
                                            }

                                            // One incoming link is allowed; two or more give F021
                                            // on each link that is checked while the count is
                                            // above one.
                                            if (aantal > 1)
                                            {
                                                // dan kan je deze voorziening niet meer toekennen aan de "bron"
                                                Fout = true;
                                                // Replaces any earlier code for this link.
                                                FoutCode = "F021";
                                            }
                                        }
                                        else if (ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                                        {
                                            // als de huidige voorziening NIET de onderliggende voorziening is

                                            if (!Int.Equals(ViewModel.Input.Voorzieningen.IndexOf(Huidige)))
                                            {
                                                // Applies only when the destination is not the
                                                // current Voorziening itself and the destination has
                                                // an ovl link.
                                                bool WosAan = true;
                                                // The destination's wos_aan switch decides whether
                                                // its ovl link is taken into account; a missing
                                                // switch counts as on.
                                                if (ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("wos_aan")).FirstOrDefault() != null)
                                                {
                                                    // Read with .Value, so the switch is expected to
                                                    // hold a value when present.
                                                    WosAan = ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("wos_aan")).FirstOrDefault().Bool.Value;
                                                }
                                                // With the destination's switch off, no F018 is
                                                // reported.
                                                if (WosAan)
                                                {
                                                    // terwijl bodemverbetering wel actief is
                                                    if (!ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Equals(-1))
                                                    {
                                                        // If the destination's ovl link points back to the
                                                        // current Voorziening, the two form a loop and F018
                                                        // is reported.
                                                        if (ViewModel.Input.Voorzieningen[ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value].Equals(Huidige))
                                                        {
                                                            // Marks the link as faulty.
                                                            Fout = true;
                                                            // Replaces any earlier code for this link.
                                                            FoutCode = "F018";
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // IsBestemmingValidDrlTot
                                    else if (Bestemming.Equals("drl") || Bestemming.Equals("drl2"))
                                    {
                                        // A drl or drl2 destination must have at least one of
                                        // mvd_niv and bod_niv; only one of them is enough.
                                        if (ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() == null && 
                                            ViewModel.Input.Voorzieningen[Int].Parameters.Where(Parameter => Parameter.Naam.Equals("bod_niv")).FirstOrDefault() == null)
                                        {
                                            // Marks the link as faulty.
                                            Fout = true;
                                            // Replaces any earlier code for this link.
                                            FoutCode = "F019";
                                        }
                                    }
                                }
                            }
                        }

                        // At most one report per link, carrying the last code that matched.
                        if (Fout)
                        {
                            // The code is attached to the link parameter itself, not to the
                            // destination.
                            FoutToevoegen(Huidige.Parameters.Where(Parameter => Parameter.Naam.Equals(Bestemming)).FirstOrDefault(), Level, FoutCode);
                        }
                    }
                }
            }

            // Runs once after all groups: the first BodemParameter must not be 0, and a blank or
            // unparsable value also counts as 0.
            double.TryParse(ViewModel.Input.BodemParameters[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
            // Exactly 0 is the only value rejected here; negative values pass.
            if (value.Equals(0))
            {
                // The code is attached to BodemParameters[0] itself.
                FoutToevoegen(ViewModel.Input.BodemParameters[0], 1, "F020");
            }

            // Returns the collection created at the start of this call.
            return Fouten;
        }
    }
}
