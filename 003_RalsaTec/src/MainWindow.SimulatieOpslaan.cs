/*
 * Saves the active simulation and checks renamed land-use groups. SimulatieOpslaan first scans the
 * bound TextBoxes of three surface panels for WPF validation errors. If there are none, it updates
 * the change date and coordinates in info.xml and rewrites gegevens.xml by walking the
 * ViewModel.Input collections section by section, so the element nesting depends on the order of
 * the Start/End calls. VoorzieningGroepOmschrijvingWijziging reacts to an edited group description
 * and undoes the edit when the result is empty or duplicates another group. Both methods read the
 * shared ViewModel.Static.Instellingen.ActieveSimulatie, and saving also depends on the
 * SimulatieGewijzigd flag.
 */
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Maps.MapControl.WPF.Design;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Threading;
using System.ComponentModel;
using IMAGING = System.Drawing.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Security.Cryptography;
using Microsoft.Maps.MapControl.WPF.Overlays;
using Microsoft.Maps.MapControl.WPF.Core;
using Microsoft.Win32;

namespace RalsaTec
{
    /// <summary>
    /// Hoofdvenster.
    /// </summary>
    public partial class MainWindow : INotifyPropertyChanged
    {
        /// <summary>
        /// Simulatie opslaan.
        /// </summary>
        public void SimulatieOpslaan(Object sender, RoutedEventArgs e)
        {
            // Nothing happens without unsaved changes and an active simulation: no file is touched
            // and no message is shown.
            if (SimulatieGewijzigd && ViewModel.Static.Instellingen.ActieveSimulatie != null)
            {
                #region - Controle grafiekinvoer op foutieve waarden

                // Holds the name of only one failing parameter, because the loop below stops at
                // the first error.
                string ParameterFoutOmschrijving = String.Empty;
                // Starts as true and turns false at the first TextBox whose binding reports a
                // validation error.
                bool GeenValidatieFouten = true;

                // Combineer alle TextBox elementen uit de drie panels
                var allTextBoxes = 
                    SnelkeuzeOppervlakken.Children.OfType<TextBox>()
                    .Concat(StandaardOppervlakken.Children.OfType<TextBox>())
                    .Concat(AangepasteOppervlakken.Children.OfType<TextBox>());

                // The panels are searched in the order snelkeuze, standaard, aangepast, so the
                // first error in that order is the one reported.
                foreach (var element in allTextBoxes)
                {
                    // Pak BindingExpression en onderliggend Parameter object
                    var BindingExpressie = element.GetBindingExpression(TextBox.TextProperty);
                    // A TextBox without a binding on Text has nothing to validate and is skipped.
                    if (BindingExpressie == null)
                    {
                        continue;
                    }
                    // The binding source need not be a Parameter; in that case the error message
                    // below shows empty parentheses.
                    var parameter = BindingExpressie.ResolvedSource as Parameter;

                    // Only errors that WPF validation has already flagged are caught here; text
                    // that passes validation but does not parse is handled later by the
                    // per-section rules.
                    if (BindingExpressie.HasValidationError)
                    {
                        GeenValidatieFouten = false;
                        // Takes the name of the offending Parameter, or an empty string when the
                        // source is not a Parameter, for the message shown in the else branch.
                        ParameterFoutOmschrijving = parameter != null ? parameter.Naam : String.Empty;
                        // Stops at the first error, so only one field is reported even if several
                        // are invalid.
                        break;
                    }
                }

                #endregion
                #region - Opslaan

                // Grafiekinvoer succesvol gecontrold op ongeldige invoer?
                if (GeenValidatieFouten == true)
                {
                    // Hulpvariabelen
                    double afvoerendOppervlak = 0;
                    // Scratch value shared by the numeric checks below; TryParse sets it to 0 when
                    // parsing fails, so unparseable text counts as zero.
                    double parameterGetal = 0;

                    // eenmalige opdracht, parameter "simulatie_gewijzigd" hier op false zetten
                    SimulatieGewijzigd = false;
                    // The flag is cleared and the change date is set before any file is written.
                    ViewModel.Static.Instellingen.ActieveSimulatie.DatumGewijzigd = DateTime.Now;

                    // De basis om bestanden op te slaan en op te halen
                    string PadGegevens = System.IO.Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "gegevens.xml");
                    // Both files sit in the simulation folder given by Pad; info.xml is only
                    // updated, while gegevens.xml is always rewritten in full.
                    string PadInfo = System.IO.Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "info.xml");

                    // Werk het infobestand bij
                    if (File.Exists(PadInfo))
                    {
                        // Only NullReferenceException is caught. Other load or save errors, such
                        // as malformed XML or file access, propagate.
                        try
                        {
                            XmlDocument info = new XmlDocument();
                            // If any of the three nodes below is missing, SelectSingleNode returns
                            // null and the assignment that uses it throws. Save is then never
                            // reached, so info.xml stays unchanged on disk.
                            info.Load(PadInfo);

                            // The XPath matches the first datum_wijzig at any depth below any
                            // simulatie element, in document order.
                            XmlNode nodeGewijzigd = info.SelectSingleNode("//simulatie//datum_wijzig");
                            XmlNode nodeBrG = info.SelectSingleNode("//simulatie//breedtegraad");
                            XmlNode nodeLeG = info.SelectSingleNode("//simulatie//lengtegraad");

                            // The fields are separated by spaces, and the ':' in the custom format
                            // is replaced by the current culture's time separator.
                            nodeGewijzigd.InnerText = DateTime.Now.ToString("yyyy MM dd HH:mm");
                            // Latitude and longitude are copied as the strings held on the
                            // simulation, without parsing.
                            nodeBrG.InnerText = ViewModel.Static.Instellingen.ActieveSimulatie.Breedtegraad;
                            nodeLeG.InnerText = ViewModel.Static.Instellingen.ActieveSimulatie.Lengtegraad;
                            // Writes the changed document back over the same file, and only after
                            // all three nodes have been set.
                            info.Save(PadInfo);
                        }
                        catch (NullReferenceException)
                        {
                        }
                    }

                    // De XML stream
                    using (XmlWriter xml = XmlWriter.Create(PadGegevens))
                    {
                        // Begin van het document
                        xml.WriteStartDocument();

                        // De header
                        xml.WriteStartElement("gegevens");

                        // The build and version numbers are written with the invariant culture, so
                        // the header text does not vary by machine locale.
                        xml.WriteAttributeString("build", ViewModel.Static.Instellingen.BuildNummer.ToString(CultureInfo.InvariantCulture));
                        xml.WriteAttributeString("versie", ViewModel.Static.Instellingen.VersieNummer.ToString(CultureInfo.InvariantCulture));

                        #region - Regulier: vlg. waarden opslaan: 'naam', 'soort', 'oppervlak'

                        // This element stays open until after the standaard and aangepast
                        // sections, so both end up nested inside it.
                        xml.WriteStartElement("afvoerend_oppervlak");

                        // Doorloop alle oppervlakken in het systeem
                        foreach (Oppervlak oppervlak in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Inloop.Equals(false)))
                        {
                            // Only surfaces with Inloop false are written here, each with its
                            // visible parameters as child elements named after parameter.Naam.
                            // That name must be a valid XML name or XmlWriter throws.
                            xml.WriteStartElement("oppervlak");
                            xml.WriteAttributeString("omschrijving", oppervlak.Omschrijving);

                            // Doorloop alle zichtbare, opties opslaan
                            foreach (Parameter parameter in oppervlak.Parameters.Where(Parameter => Parameter.Zichtbaar == true))
                            {
                                // Boolean
                                if (parameter.Bool != null)
                                {
                                    // Booleans are written as "True" or "False", as bool.ToString
                                    // gives them.
                                    xml.WriteElementString(parameter.Naam, parameter.Bool.Value.ToString());
                                    continue;
                                }

                                // Nummeriek
                                double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out parameterGetal);

                                // Als de waarde 0 is, hoeft deze niet opgeslagen te worden.
                                if (parameterGetal.Equals(0) == false)
                                {
                                    // The typed text is written, not the parsed number. Zero and
                                    // unparseable values are left out. Example: "2,5" parses as 25
                                    // under the invariant culture because the comma counts as a
                                    // thousands separator, so it is nonzero and saved as "2,5".
                                    xml.WriteElementString(parameter.Naam, parameter.Double);
                                }
                                continue;
                            }

                            // Closes the oppervlak element of one regular surface.
                            xml.WriteEndElement();
                            continue;
                        }

                        #endregion
                        #region - Standaard: alleen 'naam' en 'afv_opp' opslaan

                        // Surfaces with Inloop true are saved here with only their afv_opp value
                        // as a size attribute.
                        xml.WriteStartElement("standaard");

                        // Every surface here needs a parameter named afv_opp. Without one,
                        // FirstOrDefault yields null, reading Double throws, and nothing in this
                        // method catches it.
                        foreach (Oppervlak oppervlakStandaard in ViewModel.Input.Oppervlakken.Where(Parameter => Parameter.Inloop.Equals(true)))
                        {
                            // Pak de waarde van het afv_opp van dit te bekijken oppervlak
                            double.TryParse(oppervlakStandaard.Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out afvoerendOppervlak);

                            // Als het oppervlak 0m2 niet gelijk is, voeg deze dan toe
                            if (afvoerendOppervlak.Equals(0) == false)
                            {
                                // Only a nonzero size is saved. Parsing that fails also gives 0,
                                // so such surfaces are dropped from the file.
                                xml.WriteStartElement("oppervlak");
                                xml.WriteAttributeString("omschrijving", oppervlakStandaard.Omschrijving);
                                xml.WriteAttributeString("voorziening", oppervlakStandaard.Voorziening.ToString(CultureInfo.InvariantCulture));
                                // Unlike the regular surfaces, the parsed number is written back
                                // with the invariant culture, so "2,5" is saved as "25".
                                xml.WriteAttributeString("grootte", afvoerendOppervlak.ToString(CultureInfo.InvariantCulture));
                                xml.WriteEndElement();
                            }

                            continue;
                        }

                        // Closes standaard; afvoerend_oppervlak is still open.
                        xml.WriteEndElement();

                        #endregion
                        #region - Aangepast: alleen 'naam' en 'afv_opp' opslaan

                        xml.WriteStartElement("aangepast");

                        // All custom surfaces are included here, with no Inloop filter. Each needs
                        // an afv_opp parameter, as in the standaard loop.
                        foreach (Oppervlak oppervlakAangepast in ViewModel.Input.OppervlakkenAangepast)
                        {
                            // Pak de waarde van het afv_opp van dit te bekijken oppervlak
                            double.TryParse(oppervlakAangepast.Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out afvoerendOppervlak);

                            // Als het oppervlak 0m2 niet gelijk is, voeg deze dan toe
                            if (afvoerendOppervlak.Equals(0) == false)
                            {
                                xml.WriteStartElement("oppervlak");
                                xml.WriteAttributeString("omschrijving", oppervlakAangepast.Omschrijving);
                                xml.WriteAttributeString("voorziening", oppervlakAangepast.Voorziening.ToString(CultureInfo.InvariantCulture));
                                xml.WriteAttributeString("grootte", afvoerendOppervlak.ToString(CultureInfo.InvariantCulture));
                                xml.WriteEndElement();
                            }

                            continue;
                        }

                        // Closes aangepast. The next call closes afvoerend_oppervlak, opened at
                        // the start of the surface sections.
                        xml.WriteEndElement();
                        xml.WriteEndElement();

                        #endregion
                        #region - Voorzieningen doorloop en verwerk

                        // Each facility gets its own element with its own attributes and the
                        // parameters marked Opslaan as child elements.
                        xml.WriteStartElement("voorzieningen");

                        foreach (Voorziening voorziening in ViewModel.Input.Voorzieningen)
                        {
                            xml.WriteStartElement("voorziening");
                            xml.WriteAttributeString("omschrijving", voorziening.Omschrijving);
                            // The groep attribute is left out when the facility has no group, and
                            // the group is saved by its description alone.
                            if (voorziening.Groep != null)
                            {
                                xml.WriteAttributeString("groep", voorziening.Groep.Omschrijving);
                            }
                            // Stored as "True" or "False", like the other booleans in this file.
                            xml.WriteAttributeString("actief", voorziening.Actief.ToString());
                            // The disconnection percentage uses the invariant culture, so the
                            // decimal separator is always a dot.
                            xml.WriteAttributeString("afkoppelpercentage", voorziening.AfkoppelPercentage.ToString(CultureInfo.InvariantCulture));

                            // Doorloop alle parameters
                            foreach (Parameter parameter in voorziening.Parameters.Where(Parameter => Parameter.Opslaan.Equals(true)))
                            {
                                // Is de parameter een boolean? Opslaan als Element
                                if (parameter.Bool != null)
                                {
                                    // The checks run in a fixed order: Bool, then Int, then a
                                    // parseable Double, then the text rules. A parameter is saved
                                    // by the first kind that is set.
                                    xml.WriteElementString(parameter.Naam, parameter.Bool.Value.ToString());
                                    continue;
                                }
                                else if (parameter.Int != null)
                                {
                                    // Int values go through the parameterless ToString, which is
                                    // not pinned to the invariant culture.
                                    xml.WriteElementString(parameter.Naam, parameter.Int.Value.ToString());
                                }

                                // Haal het getal uit de parameter
                                else if (Double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out afvoerendOppervlak))
                                {
                                    // afvoerendOppervlak is only scratch space here. Unlike the
                                    // surface sections, a value of 0 is still saved, and a null
                                    // Double fails TryParse and falls through to the text rules.
                                    xml.WriteElementString(parameter.Naam, parameter.Double);
                                }
                                else
                                {
                                    // Text is kept only for "typ_opp", "type", names containing
                                    // "num" and the destination kinds ("bst_...": E, K, R or O,
                                    // which the engine reads). Every other unparseable value is
                                    // saved as an empty element, so the element name stays but its
                                    // value is lost.
                                    if (parameter.Naam.Equals("typ_opp") || parameter.Naam.Equals("type") || parameter.Naam.Contains("num") || parameter.Naam.Contains("bst"))
                                    {
                                        xml.WriteElementString(parameter.Naam, parameter.String);
                                    }
                                    else
                                    {
                                        xml.WriteElementString(parameter.Naam, String.Empty);
                                    }
                                }
                            }

                            xml.WriteEndElement();
                            continue;
                        }

                        xml.WriteEndElement();

                        #endregion
                        #region - Grondgebruik

                        // The grondgebruiken, gebieden and plattegrond sections are written only
                        // for the land-use tool type, and all three sit inside this if.
                        if (ViewModel.Static.Instellingen.ActieveRekentool.Type.Equals(RalsaTec.Rekentool.Soort.Grondgebruik))
                        {
                            xml.WriteStartElement("grondgebruiken");

                            // Each land-use group is saved with its attributes and the grid
                            // rectangles it covers.
                            foreach (VoorzieningGroep groep in ViewModel.Input.VoorzieningGroepen)
                            {
                                xml.WriteStartElement("grondgebruik");
                                xml.WriteAttributeString("omschrijving", groep.Omschrijving);

                                // The peil attribute is considered only when the group's Groep
                                // type allows a level.
                                if (groep.Groep.Peil)
                                {
                                    // Alleen een leeg peil of een geldig getal opslaan
                                    double peilGetal;
                                    // A blank level or a parseable number is written as typed.
                                    // Other text leaves the attribute out entirely. Example:
                                    // "12.5" is kept, "abc" is omitted.
                                    if (String.IsNullOrWhiteSpace(groep.Peil) || Double.TryParse(groep.Peil, NumberStyles.Any, CultureInfo.InvariantCulture, out peilGetal))
                                    {
                                        xml.WriteAttributeString("peil", groep.Peil);
                                    }
                                }

                                xml.WriteAttributeString("bebouwd", groep.Bebouwd.ToString());
                                xml.WriteAttributeString("particulier", groep.Particulier.ToString());

                                // The group type and kind are saved by their Code values, not by
                                // description.
                                xml.WriteAttributeString("groep", groep.Groep.Code);
                                xml.WriteAttributeString("soort", groep.Soort.Code);

                                // Lists the grid cells of the group, one per rectangle, by level,
                                // row and column.
                                xml.WriteStartElement("rechthoeken");

                                foreach (PlattegrondRechthoek rechthoek in groep.Rechthoeken)
                                {
                                    xml.WriteStartElement("rechthoek");
                                    // Level, row and column use the parameterless ToString,
                                    // without a culture.
                                    xml.WriteAttributeString("niveau", rechthoek.Niveau.ToString());
                                    xml.WriteAttributeString("rij", rechthoek.Rij.ToString());
                                    xml.WriteAttributeString("kolom", rechthoek.Kolom.ToString());
                                    xml.WriteEndElement();
                                }

                                xml.WriteEndElement();
                                xml.WriteEndElement();
                            }

                            xml.WriteEndElement();

                            #endregion
                            #region - Gebieden

                            // Areas refer to their land-use groups by description alone, so that
                            // description is the only link between a gebied and the grondgebruik
                            // entries in the file.
                            xml.WriteStartElement("gebieden");

                            foreach (Gebied gebied in ViewModel.Input.Gebieden)
                            {
                                xml.WriteStartElement("gebied");
                                xml.WriteAttributeString("code", gebied.Code);
                                // The grafiek value is written with the parameterless ToString.
                                xml.WriteAttributeString("grafiek", gebied.Grafiek.ToString());

                                xml.WriteStartElement("grondgebruiken");

                                foreach (VoorzieningGroep groep in gebied.Groepen)
                                {
                                    // Only the description is written here; the full group data is
                                    // in the grondgebruiken section above.
                                    xml.WriteStartElement("grondgebruik");
                                    xml.WriteAttributeString("omschrijving", groep.Omschrijving);
                                    xml.WriteEndElement();
                                }

                                xml.WriteEndElement();
                                xml.WriteEndElement();
                            }

                            xml.WriteEndElement();

                            #endregion
                            #region - Plattegrond

                            xml.WriteStartElement("plattegrond");

                            // An unset grid length is saved as an empty attribute rather than
                            // being left out.
                            if (ViewModel.Input.Plattegrond.RasterLengte.HasValue)
                            {
                                xml.WriteAttributeString("rasterlengte", ViewModel.Input.Plattegrond.RasterLengte.Value.ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                xml.WriteAttributeString("rasterlengte", String.Empty);
                            }
                            // Rows, columns and the row and column selections use the
                            // parameterless ToString.
                            xml.WriteAttributeString("rijen", ViewModel.Input.Plattegrond.AantalRijen.ToString());
                            xml.WriteAttributeString("kolommen", ViewModel.Input.Plattegrond.AantalKolommen.ToString());
                            xml.WriteAttributeString("rijselectie", ViewModel.Input.Plattegrond.RijSelectie.ToString());
                            xml.WriteAttributeString("kolomselectie", ViewModel.Input.Plattegrond.KolomSelectie.ToString());

                            xml.WriteEndElement();
                        }

                        #endregion
                        #region - Fonteinen

                        // The fountain parameters are checked in the order Int, Bool, parseable
                        // Double. Any other text is saved as an empty element, so its value is
                        // lost.
                        xml.WriteStartElement("fontein");

                        foreach (Parameter parameter in ViewModel.Input.FonteinParameters)
                        {
                            if (parameter.Int != null)
                            {
                                // Int values here use the invariant culture, unlike the facility
                                // section above.
                                xml.WriteElementString(parameter.Naam, parameter.Int.Value.ToString(CultureInfo.InvariantCulture));
                                continue;
                            }
                            else if (parameter.Bool != null)
                            {
                                xml.WriteElementString(parameter.Naam, parameter.Bool.Value.ToString());
                                continue;
                            }

                            // Haal het getal uit de parameter
                            else if (Double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out parameterGetal))
                            {
                                // The typed text is kept as it is, including a value of 0.
                                xml.WriteElementString(parameter.Naam, parameter.Double);
                            }
                            else
                            {
                                // Keeps the element name but drops the unparseable text.
                                xml.WriteElementString(parameter.Naam, String.Empty);
                            }
                        }

                        xml.WriteEndElement();

                        #endregion
                        #region - Blootstellingen doorloop

                        // Each exposure is saved as one empty element; Afstand and Aantal are
                        // written as stored strings, not as parsed numbers.
                        xml.WriteStartElement("blootstellingen");

                        foreach (Blootstelling blootstelling in ViewModel.Input.Blootstellingen)
                        {
                            xml.WriteStartElement("blootstelling");
                            xml.WriteAttributeString("code", blootstelling.Code);
                            xml.WriteAttributeString("actief", blootstelling.Actief.ToString());
                            xml.WriteAttributeString("afstand", blootstelling.Afstand);
                            xml.WriteAttributeString("aantal", blootstelling.Aantal);
                            xml.WriteEndElement();
                        }

                        xml.WriteEndElement();

                        #endregion
                        #region - Verontreinigingen doorloop

                        // Each pollution is saved by code and count, with the count taken as
                        // stored text.
                        xml.WriteStartElement("verontreinigingen");

                        foreach (Verontreiniging verontreiniging in ViewModel.Input.Verontreinigingen)
                        {
                            xml.WriteStartElement("verontreiniging");
                            xml.WriteAttributeString("code", verontreiniging.Code);
                            xml.WriteAttributeString("aantal", verontreiniging.Aantal);
                            xml.WriteEndElement();
                        }

                        xml.WriteEndElement();

                        #endregion
                        #region - Bodemparameters

                        // Soil parameters become attributes of a single bodem element, named after
                        // parameter.Naam and holding the raw Double text with no parsing.
                        xml.WriteStartElement("bodem");

                        foreach (Parameter parameter in ViewModel.Input.BodemParameters)
                        {
                            xml.WriteAttributeString(parameter.Naam, parameter.Double);
                        }

                        xml.WriteEndElement();

                        #endregion
                        #region - Belastingparameter

                        // belasting holds the reeks element and the buien element with its
                        // subsections, and is closed only after the aangepast storms.
                        xml.WriteStartElement("belasting");

                        // Series parameters are written as attributes of reeks. The type is chosen
                        // in a fixed order: date, bool, the two pause names, Set code, Reeks code,
                        // Verdamping code, and otherwise String.
                        xml.WriteStartElement("reeks");

                        foreach (Parameter parameter in ViewModel.Input.ReeksParameters)
                        {
                            // Datum opslaan
                            if (parameter.DateTime != null)
                            {
                                // Dates are stored as year, month and day separated by spaces,
                                // without a time.
                                xml.WriteAttributeString(parameter.Naam, parameter.DateTime.Value.ToString("yyyy MM dd"));
                                continue;
                            }

                            // Stel ook een boolean op
                            else if (parameter.Bool != null)
                            {
                                xml.WriteAttributeString(parameter.Naam, parameter.Bool.Value.ToString());
                                continue;
                            }
                            else if (parameter.Naam.Equals("Overloop_pauze") || parameter.Naam.Equals("Neerslag_pauze"))
                            {
                                // The two pause parameters are written as raw Double text before
                                // the Set, Reeks and Verdamping checks are reached.
                                xml.WriteAttributeString(parameter.Naam, parameter.Double);
                                continue;
                            }

                            // Kijk of het parameter van het type set/reeks/verdamping is
                            else if (parameter.Set != null)
                            {
                                // Set, series and evaporation choices are saved by their Code, not
                                // by description.
                                xml.WriteAttributeString(parameter.Naam, parameter.Set.Code);
                                continue;
                            }
                            else if (parameter.Reeks != null)
                            {
                                xml.WriteAttributeString(parameter.Naam, parameter.Reeks.Code);
                                continue;
                            }
                            else if (parameter.Verdamping != null)
                            {
                                xml.WriteAttributeString(parameter.Naam, parameter.Verdamping.Code);
                                continue;
                            }
                            else
                            {
                                // Falls back to the String value when no other type applies.
                                xml.WriteAttributeString(parameter.Naam, parameter.String);
                            }
                        }

                        // Closes reeks; belasting stays open for the buien element.
                        xml.WriteEndElement();

                        #region - Buiparameters

                        // The storm parameters are written as attributes before any child element
                        // is started, because XmlWriter does not allow attributes after child
                        // content has begun.
                        xml.WriteStartElement("buien");

                        foreach (Parameter buiparameter in ViewModel.Input.BuiParameters)
                        {
                            // Stel ook een boolean op
                            if (buiparameter.Bool != null)
                            {
                                // Booleans are written as "True" or "False"; every other storm
                                // parameter gets its raw Double text.
                                xml.WriteAttributeString(buiparameter.Naam, buiparameter.Bool.Value.ToString());
                            }
                            else
                            {
                                xml.WriteAttributeString(buiparameter.Naam, buiparameter.Double);
                            }
                        }

                        // Only active storms are saved, so actief is always "True" in the file,
                        // and a storm that is absent was inactive.
                        xml.WriteStartElement("regulier");

                        foreach (BuiParameter bui in ViewModel.Input.ReguliereBuien)
                        {
                            // Opslaan als "ja"
                            if (bui.Actief)
                            {
                                xml.WriteStartElement("bui");
                                // The storm is identified by its Code, written with ToString.
                                xml.WriteAttributeString("code", bui.Code.ToString());
                                xml.WriteAttributeString("actief", bui.Actief.ToString());
                                xml.WriteEndElement();
                            }
                        }

                        xml.WriteEndElement();

                        // Extreme storms follow the same rule: only active ones are written.
                        xml.WriteStartElement("extreem");

                        foreach (BuiParameter bui in ViewModel.Input.ExtremeBuien)
                        {
                            // Opslaan als "ja"
                            if (bui.Actief)
                            {
                                xml.WriteStartElement("bui");
                                xml.WriteAttributeString("code", bui.Code.ToString());
                                xml.WriteAttributeString("actief", bui.Actief.ToString());
                                xml.WriteEndElement();
                            }
                        }

                        xml.WriteEndElement();

                        // Custom storms are filtered the same way, inside buien.
                        xml.WriteStartElement("aangepast");

                        foreach (BuiParameter bui in ViewModel.Input.AangepasteBuien)
                        {
                            // Opslaan als "ja"
                            if (bui.Actief)
                            {
                                xml.WriteStartElement("bui");
                                xml.WriteAttributeString("code", bui.Code.ToString());
                                xml.WriteAttributeString("actief", bui.Actief.ToString());
                                xml.WriteEndElement();
                            }
                        }

                        // Closes the aangepast storms; the next two calls close buien and then
                        // belasting.
                        xml.WriteEndElement();
                        xml.WriteEndElement();
                        // The root gegevens element is not closed explicitly. WriteEndDocument
                        // closes every element still open.
                        xml.WriteEndElement();

                        #endregion

                        #endregion

                        // Het einde van het document
                        xml.WriteEndDocument();
                    }
                }
                else
                {
                    // Shows the name of the first invalid field and does not wait for the dialog.
                    // SimulatieGewijzigd stays true, so a later save tries again.
                    ShowMessage("SIMULATIE OPSLAAN", "Vul de gegevens correct in. \n(" + ParameterFoutOmschrijving + ")", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                #endregion
            }
        }

        #region - Wijziging van voorziening/oppervlakkengroep omschrijving

        /// <summary>
        /// Responds to an edit of a group description and keeps descriptions non-empty and unique
        /// by undoing the TextBox edit. This matters because areas in gegevens.xml refer to groups
        /// by description.
        /// </summary>
        public void VoorzieningGroepOmschrijvingWijziging(Object sender, EventArgs e)
        {
            if (ViewModel.Input != null)
            {
                // Checks are skipped while WijzigingOverride is set or no simulation is active.
                if (ViewModel.Static.Instellingen.ActieveSimulatie != null && WijzigingOverride == false)
                {
                    // A simulation that is not active or has no folder path is not checked either.
                    if (SimulatieActief && ViewModel.Static.Instellingen.ActieveSimulatie.Pad != null)
                    {
                        // Controleer eerst of het really wel de Omschrijving textbox is.
                        TextBox veld = sender as TextBox;

                        // Non-TextBox senders are ignored.
                        if (veld != null)
                        {
                            // Opzoeken welke databinding er gebruikt wordt
                            var bindingExpression = veld.GetBindingExpression(TextBox.TextProperty);
                            // The sender must have a binding on Text; without one,
                            // GetBindingExpression returns null and this line throws.
                            var bronObject = bindingExpression.ResolvedSource;

                            // Wijziging vanuit de VoorzieningGroepen? Dan kun je controleren of er niet dubbele namen zijn
                            var Groep = bronObject as VoorzieningGroep;
                            // Only edits whose bound source is a VoorzieningGroep are checked;
                            // other sources pass through unchanged.
                            if (Groep != null)
                            {
                                // Read before any undo, so it holds the value now in the group,
                                // which is the description the user just entered.
                                string OmschrijvingOud = Groep.Omschrijving;

                                // Check voor databinding Omschrijving
                                if (bindingExpression.ResolvedSourcePropertyName.Equals("Omschrijving"))
                                {
                                    bool Wijzig = false;
                                    string Omschrijving = String.Empty;

                                    // Controle Leeg
                                    if (String.IsNullOrWhiteSpace(Groep.Omschrijving))
                                    {
                                        // Reverts the last TextBox edit. The message then reads
                                        // Groep.Omschrijving, so it shows the value the source
                                        // holds after the undo.
                                        veld.Undo();
                                        Wijzig = true;
                                        Omschrijving = "Ongeldige omschrijving.\n\nOmschrijving aangepast naar \"" + Groep.Omschrijving + "\"";
                                    }

                                    // Controle Dubbel
                                    while (veld.CanUndo && ViewModel.Input.VoorzieningGroepen.Where(Parameter => Parameter.Omschrijving.Equals(Groep.Omschrijving)).Count() > 1)
                                    {
                                        veld.Undo();
                                        Wijzig = true;
                                        // When both checks fire, this message replaces the one
                                        // about an empty description.
                                        Omschrijving = "Onderdeel \"" + OmschrijvingOud + "\" bestaat al.\n\nOmschrijving aangepast naar \"" + Groep.Omschrijving + "\"";
                                    }

                                    // Toon bericht voor beide controles
                                    if (Wijzig)
                                    {
                                        // One dialog covers both checks and shows the last message
                                        // set. It is not awaited.
                                        Plattegrond.ShowMessage("GEGEVENS WIJZIGEN", Omschrijving, MessageDialogStyle.Affirmative).ConfigureAwait(false);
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
