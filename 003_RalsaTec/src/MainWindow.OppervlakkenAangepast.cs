/*
 * Reads, rebuilds and saves data for several tabs of the main window. BuiInlezen and
 * BuiOverschrijven turn an XML node of timed rows into a Bui whose table holds per-row values, a
 * running sum and a wet-time total. BuiInlezen appends that Bui to a given collection, and
 * BuiOverschrijven replaces the matching entry of ViewModel.Static.BuienAangepast. InloopInlezen
 * and OppervlakkenAangepastOpslaan read and write the same inloop.xml layout.
 * OppervlakkenAangepastLaden turns ViewModel.Input.InloopAangepast into grid rows whose bindings
 * address ViewModel.Input.OppervlakkenAangepast by index, so the list and the rows share one
 * order. The remaining handlers react to tile clicks, menu tab changes and a click that starts
 * SimulatieRekenenStarten, reading and setting ViewModel.Static.Instellingen.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml;

namespace RalsaTec
{
    public partial class MainWindow : MetroWindow, INotifyPropertyChanged
    {
        #region Verdamping

        /// <summary>
        /// Rebuilds the Verdampingen list and its tabs from disk. It clears the static list,
        /// removes every tab except VerdampingToevoegen and VerdampingenOverzicht, then reads the
        /// standard folder before the project folder. Any exception is shown in a dialog that is
        /// not awaited, so the method returns straight away.
        /// </summary>
        private void VerdampingenInlezen()
        {
            try
            {
                ViewModel.Static.Verdampingen.Clear();

                // Walks backwards so that removing a tab never shifts an index the loop has yet to
                // visit; walking forward would skip the tab after each removed one.
                for (int i = VerdampingControl.Items.Count - 1; i >= 0; i--)
                {
                    TabItem VerdampingTab = VerdampingControl.Items[i] as TabItem;

                    if (!VerdampingTab.Equals(VerdampingToevoegen) && !VerdampingTab.Equals(VerdampingenOverzicht))
                    {
                        VerdampingControl.Items.Remove(VerdampingTab);
                    }
                }

                // Forces a full collection and blocks until pending finalizers have run. This
                // happens after the removed tabs have left the control and before new data is
                // read.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                // The standard set is optional: when DefaultDirectory has no verdamping folder,
                // only project entries are read.
                if (Directory.Exists(Path.Combine(ViewModel.Static.Instellingen.DefaultDirectory, "verdamping")))
                {
                    VerdampingInlezen(Path.Combine(ViewModel.Static.Instellingen.DefaultDirectory, "verdamping"), "Standaard", true);
                }

                // Project-specific entries live in _verdampingen under ProjectenDirectory. They
                // are read after the standard set, with the label Aangepast and false instead of
                // true.
                string VerdampingPad = Path.Combine(ViewModel.Static.Instellingen.ProjectenDirectory, "_verdampingen");

                if (Directory.Exists(VerdampingPad))
                {
                    VerdampingInlezen(VerdampingPad, "Aangepast", false);
                }

                // Selects the first overview row only when nothing is selected and at least one
                // entry was loaded; an existing selection is left alone.
                if (VerdampingenOverzichtTabel.SelectedIndex.Equals(-1))
                {
                    if (ViewModel.Static.Verdampingen.Count > 0)
                    {
                        VerdampingenOverzichtTabel.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.InnerException is concatenated as an object, so a null inner exception adds
                // nothing after the blank lines.
                ShowMessage("VERDAMPING INLEZEN", ex.Message + "\n\n" + ex.InnerException, MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Parses one XML node into a Bui and appends it to BuienCollectie. For any Type other than
        /// the exact lower-case "aangepast", the code attribute gives the number and the name is
        /// the first letter of Type plus two digits: a Type starting with "R" and code "7" gives
        /// Naam "R07" and Code "07". For "aangepast", the number is the collection count plus one
        /// and Code is BuiPad's file name without extension.
        /// </summary>
        private void BuiInlezen(string BuiPad, XmlNode Bui, ObservableCollection<Bui> BuienCollectie, string Type)
        {
            ObservableCollection<BuiData> BuiTabel = new ObservableCollection<BuiData>();
            int Nummer = 0;
            int Versie = 0;
            string Code = string.Empty;
            int Neerslag = 0;
            double NeerslagCum = 0;
            int TijdTotaal = 0;
            int Tijd2 = 0;
            int NatteTijd = 0;
            bool AlleenLezen = false;
            string Naam = string.Empty;
            string Omschrijving = string.Empty;
            string Plaats = string.Empty;
            DateTime Datum = new DateTime();
            DateTime DatumGewijzigd = new DateTime();
            string Lat = string.Empty;
            string Lng = string.Empty;
            string Toelichting = string.Empty;

            if (!Type.Equals("aangepast"))
            {
                // These header attributes are read directly, so a missing one throws out of the
                // method to the caller.
                Int32.TryParse(Bui.Attributes["code"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Nummer);
                Naam = Type.Substring(0, 1) + Nummer.ToString("D2");
                Code = Nummer.ToString("D2");
                Omschrijving = Bui.Attributes["omschrijving"].Value;
            }
            else
            {
                // Nummer follows insertion order; the third aangepast entry added to an empty
                // collection gets 3.
                Nummer = BuienCollectie.Count + 1;
                Naam = Bui.Attributes["naam"].Value;
                Code = Path.GetFileNameWithoutExtension(BuiPad);
                Plaats = Bui.Attributes["plaats"].Value;
                // A datum that fails to parse leaves Datum at DateTime.MinValue. Whether Datum is
                // stored at all is decided later from the raw attribute text.
                DateTime.TryParse(Bui.Attributes["datum"].Value, out Datum);
                Lat = Bui.Attributes["lat"].Value;
                Lng = Bui.Attributes["lng"].Value;
                Toelichting = Bui.Attributes["toelichting"].Value;
                Int32.TryParse(Bui.Attributes["versie"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Versie);
            }

            // datum_gewijzigd is optional. A missing attribute makes the indexer return null, the
            // .Value access throws, and DatumGewijzigd keeps its default value.
            try { DateTime.TryParse(Bui.Attributes["datum_gewijzigd"].Value, out DatumGewijzigd); }
            catch (NullReferenceException) { }

            int i = 0;

            try
            {
                // Each child node is one row, and times are cumulative, so a row's duration is its
                // time minus the previous row's. A child without tijd or neerslag, or a
                // non-element child whose Attributes is null, throws; the catch below then ends
                // the loop and keeps the rows read so far.
                foreach (XmlNode OppervlakNode in Bui)
                {
                    // Only the first row is marked AlleenLezen.
                    if (i.Equals(0)) { AlleenLezen = true; }
                    else { AlleenLezen = false; }

                    Int32.TryParse(OppervlakNode.Attributes["tijd"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out TijdTotaal);
                    Int32.TryParse(OppervlakNode.Attributes["neerslag"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Neerslag);
                    // Start value for a row. Every branch below replaces it except when the row's
                    // time does not exceed the previous one, where Neerslag / 3.6 * 10 stays.
                    // Example: previous time 10, time 15 and Neerslag 150 give 150 / 100 / 5 * 60
                    // / 3.6 * 10 = 50.
                    double NeerslagLSHa = (double)Neerslag / 3.6 * 10;

                    // Tijd2 holds the previous row's time, and 0 means first row, so the whole
                    // TijdTotaal counts as its duration. A previous row at time 0 is treated the
                    // same way.
                    if (Tijd2 > 0)
                    {
                        if (TijdTotaal - Tijd2 > 0)
                        {
                            NeerslagLSHa = (double)Neerslag / 100 / (TijdTotaal - Tijd2) * 60 / 3.6 * 10;
                            // NatteTijd adds the duration of each row with Neerslag above zero.
                            // Example: times 5, 10, 15 with Neerslag 100, 0, 50 give 5 + 0 + 5 =
                            // 10.
                            if (Neerslag > 0) { NatteTijd += TijdTotaal - Tijd2; }
                        }
                    }
                    else
                    {
                        if (TijdTotaal > 0) { NeerslagLSHa = (double)Neerslag / 100 / TijdTotaal * 60 / 3.6 * 10; }
                        else { NeerslagLSHa = 0; }
                        if (Neerslag > 0) { NatteTijd += TijdTotaal; }
                    }

                    // NeerslagCum is the running sum of Neerslag / 100. For 100, 0, 50 the rows
                    // carry 1, 1 and 1.5, and the last value becomes the Bui's Neerslag.
                    NeerslagCum += (double)Neerslag / 100;

                    BuiTabel.Add(new BuiData
                    {
                        Tijd = TijdTotaal,
                        Neerslag = Neerslag,
                        NeerslagLSHa = NeerslagLSHa,
                        NeerslagCum = NeerslagCum,
                        AlleenLezen = AlleenLezen
                    });

                    Tijd2 = TijdTotaal;
                    i++;
                }
            }
            catch (NullReferenceException) { }

            // Non-aangepast entries get Lat and Lng fixed at "0" and no Plaats, Datum, Toelichting
            // or Versie.
            if (!Type.Equals("aangepast"))
            {
                BuienCollectie.Add(new Bui
                {
                    Nummer = Nummer,
                    Naam = Naam,
                    Code = Code,
                    DatumGewijzigd = DatumGewijzigd,
                    Omschrijving = Omschrijving,
                    Lat = "0",
                    Lng = "0",
                    BuiTabel = BuiTabel,
                    Neerslag = NeerslagCum,
                    NatteTijd = NatteTijd
                });
            }
            else
            {
                // A blank datum attribute stores Datum as null instead of the MinValue left by the
                // failed parse; otherwise the parsed date is stored.
                if (String.IsNullOrWhiteSpace(Bui.Attributes["datum"].Value))
                {
                    BuienCollectie.Add(new Bui
                    {
                        Nummer = Nummer,
                        Naam = Naam,
                        Code = Code,
                        DatumGewijzigd = DatumGewijzigd,
                        Plaats = Plaats,
                        Datum = null,
                        Lat = Lat,
                        Lng = Lng,
                        Toelichting = Toelichting,
                        BuiTabel = BuiTabel,
                        Neerslag = NeerslagCum,
                        NatteTijd = NatteTijd,
                        Versie = Versie
                    });
                }
                else
                {
                    BuienCollectie.Add(new Bui
                    {
                        Nummer = Nummer,
                        Naam = Naam,
                        Code = Code,
                        DatumGewijzigd = DatumGewijzigd,
                        Plaats = Plaats,
                        Datum = Datum,
                        Lat = Lat,
                        Lng = Lng,
                        Toelichting = Toelichting,
                        BuiTabel = BuiTabel,
                        Neerslag = NeerslagCum,
                        NatteTijd = NatteTijd,
                        Versie = Versie
                    });
                }
            }
        }

        /// <summary>
        /// Rebuilds the BuienAangepast entry whose Code equals BuiCode from a new XML node and puts
        /// it in the same slot, so its position and Nummer are kept. It expects such an entry to
        /// exist. The new Code comes from BuiPad's file name and can differ from BuiCode. Header
        /// attributes are read directly, so a missing one throws, and no row gets AlleenLezen set.
        /// </summary>
        private void BuiOverschrijven(string BuiPad, XmlNode Bui, string BuiCode)
        {
            ObservableCollection<BuiData> BuiTabel = new ObservableCollection<BuiData>();
            // Nummer is taken from the existing entry, so the replacement keeps its number.
            int Nummer = ViewModel.Static.BuienAangepast.Where(Parameter => Parameter.Code.Equals(BuiCode)).FirstOrDefault().Nummer;

            int Versie = 0;
            Int32.TryParse(Bui.Attributes["versie"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Versie);
            string Code = Path.GetFileNameWithoutExtension(BuiPad);
            int Neerslag = 0;
            double NeerslagCum = 0;
            int Tijd2 = 0;
            int NatteTijd = 0;

            int TijdTotaal = 0;

            string Naam = Bui.Attributes["naam"].Value;
            string Plaats = Bui.Attributes["plaats"].Value;
            DateTime Datum = new DateTime();
            DateTime DatumGewijzigd = new DateTime();
            string Lat = Bui.Attributes["lat"].Value;
            string Lng = Bui.Attributes["lng"].Value;
            string Toelichting = Bui.Attributes["toelichting"].Value;

            DateTime.TryParse(Bui.Attributes["datum"].Value, out Datum);

            try { DateTime.TryParse(Bui.Attributes["datum_gewijzigd"].Value, out DatumGewijzigd); }
            catch (NullReferenceException) { }

            try
            {
                // Same row calculation as in BuiInlezen: duration from the difference with the
                // previous time, then intensity, wet time and running sum.
                foreach (XmlNode OppervlakNode in Bui)
                {
                    Int32.TryParse(OppervlakNode.Attributes["tijd"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out TijdTotaal);
                    Int32.TryParse(OppervlakNode.Attributes["neerslag"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Neerslag);
                    double NeerslagLSHa = (double)Neerslag / 3.6 * 10;

                    if (Tijd2 > 0)
                    {
                        if (TijdTotaal - Tijd2 > 0)
                        {
                            NeerslagLSHa = (double)Neerslag / 100 / (TijdTotaal - Tijd2) * 60 / 3.6 * 10;
                            if (Neerslag > 0) { NatteTijd += TijdTotaal - Tijd2; }
                        }
                    }
                    else
                    {
                        if (TijdTotaal > 0) { NeerslagLSHa = (double)Neerslag / 100 / TijdTotaal * 60 / 3.6 * 10; }
                        else { NeerslagLSHa = 0; }
                        if (Neerslag > 0) { NatteTijd += TijdTotaal; }
                    }

                    NeerslagCum += (double)Neerslag / 100;

                    BuiTabel.Add(new BuiData
                    {
                        Tijd = TijdTotaal,
                        Neerslag = Neerslag,
                        NeerslagLSHa = NeerslagLSHa,
                        NeerslagCum = NeerslagCum
                    });

                    Tijd2 = TijdTotaal;
                }
            }
            catch (NullReferenceException) { }

            // Finds the slot again by BuiCode. Assigning through the indexer makes the
            // ObservableCollection raise a single Replace change instead of a remove and an add.
            int IndexBui = ViewModel.Static.BuienAangepast.IndexOf(ViewModel.Static.BuienAangepast.Where(Parameter => Parameter.Code.Equals(BuiCode)).FirstOrDefault());

            // A blank datum stores null; otherwise the parsed date is stored, as in BuiInlezen.
            if (String.IsNullOrWhiteSpace(Bui.Attributes["datum"].Value))
            {
                ViewModel.Static.BuienAangepast[IndexBui] = new Bui
                {
                    Nummer = Nummer,
                    Naam = Naam,
                    Code = Code,
                    DatumGewijzigd = DatumGewijzigd,
                    Plaats = Plaats,
                    Datum = null,
                    Lat = Lat,
                    Lng = Lng,
                    Toelichting = Toelichting,
                    BuiTabel = BuiTabel,
                    Neerslag = NeerslagCum,
                    NatteTijd = NatteTijd,
                    Versie = Versie
                };
            }
            else
            {
                ViewModel.Static.BuienAangepast[IndexBui] = new Bui
                {
                    Nummer = Nummer,
                    Naam = Naam,
                    Code = Code,
                    DatumGewijzigd = DatumGewijzigd,
                    Plaats = Plaats,
                    Datum = Datum,
                    Lat = Lat,
                    Lng = Lng,
                    Toelichting = Toelichting,
                    BuiTabel = BuiTabel,
                    Neerslag = NeerslagCum,
                    NatteTijd = NatteTijd,
                    Versie = Versie
                };
            }
        }

        #endregion Verdamping

        #region Oppervlakken Aangepast

        /// <summary>
        /// Reads an inloop XML file into InloopCollectie. Without Importeren, the collection is
        /// cleared and every element is added in file order. With Importeren, elements merge into
        /// the existing contents, skipping any whose Omschrijving is already there, and each is
        /// flagged ImporterenMogelijk when ViewModel.Input.InloopAangepast has no entry with that
        /// Omschrijving. A missing file changes nothing, not even the clear.
        /// </summary>
        private void InloopInlezen(string InloopPad, ObservableCollection<Inloop> InloopCollectie, bool Importeren)
        {
            try
            {
                if (File.Exists(InloopPad))
                {
                    Inloop InloopElement;
                    string OppervlakType = string.Empty;
                    double Invoer = 0;
                    if (!Importeren) { InloopCollectie.Clear(); }

                    try
                    {
                        // A malformed file raises XmlException, which gets its own fixed message;
                        // other failures reach the outer catch with the exception text.
                        XmlDocument XMLDoc = new XmlDocument();
                        XMLDoc.Load(InloopPad);

                        // Matches element nodes anywhere below an inloop node, in document order.
                        XmlNodeList XMLNodeListElementen = XMLDoc.SelectNodes("//inloop//element");

                        foreach (XmlNode Element in XMLNodeListElementen)
                        {
                            string Omschrijving = Element.Attributes["oppervlak"].Value + " " + Element.Attributes["afstroming"].Value;
                            // Only the first element of a run with the same oppervlak gets
                            // TypeOppervlak: oppervlak X, X, Y gives X, blank, Y.
                            // OppervlakkenAangepastOpslaan reverses this by filling blanks from
                            // the previous element.
                            if (OppervlakType.Equals(Element.Attributes["oppervlak"].Value)) 
                            {
                                InloopElement = new Inloop { TypeAfstroming = Element.Attributes["afstroming"].Value, Omschrijving = Omschrijving };
                            }
                            else
                            {
                                InloopElement = new Inloop { TypeOppervlak = Element.Attributes["oppervlak"].Value, TypeAfstroming = Element.Attributes["afstroming"].Value, Omschrijving = Omschrijving };
                            }

                            // Parameters are looked up by name in the set the new Inloop already
                            // carries, and none are added here. A name absent from that set makes
                            // FirstOrDefault return null, and the throw ends up in the outer
                            // catch's dialog.
                            InloopElement.Parameters.Where(Parameter => Parameter.Naam.Equals("omschrijving")).FirstOrDefault().String = Omschrijving;

                            foreach (XmlNode InloopParameter in Element)
                            {
                                // Only child values that parse as a number are taken, and the text
                                // itself is stored rather than the parsed value; Invoer serves
                                // only as the parse target.
                                if (Double.TryParse(InloopParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Invoer))
                                {
                                    InloopElement.Parameters.Where(Parameter => Parameter.Naam.Equals(InloopParameter.Name)).FirstOrDefault().Double = InloopParameter.InnerText;
                                }
                            }

                            // bst_ovl is set to E for every element read, whatever the file holds.
                            InloopElement.Parameters.Where(Parameter => Parameter.Naam.Equals("bst_ovl")).FirstOrDefault().String = "E";

                            if (Importeren)
                            {
                                // ImporterenMogelijk is checked against the current custom list,
                                // while the add check compares with InloopCollectie. When
                                // importing, a file that repeats an Omschrijving therefore
                                // contributes only its first element.
                                if (ViewModel.Input.InloopAangepast.Where(Parameter => Parameter.Omschrijving.Equals(InloopElement.Omschrijving)).Count().Equals(0)) { InloopElement.ImporterenMogelijk = true; }
                                if (InloopCollectie.Where(Parameter => Parameter.Omschrijving.Equals(InloopElement.Omschrijving)).Count().Equals(0)) { InloopCollectie.Add(InloopElement); }
                            }
                            else { InloopCollectie.Add(InloopElement); }

                            // Remembered for the next element's run check.
                            OppervlakType = Element.Attributes["oppervlak"].Value;
                        }
                    }
                    catch(XmlException) { ShowMessage("INLOOP INLEZEN", "Inloop bestand is ongeldig.", MessageDialogStyle.Affirmative).ConfigureAwait(false); }
                }
            }
            catch (Exception ex)
            {
                ShowMessage("INLOOP INLEZEN", ex.Message + "\n\n" + ex.InnerException, MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Writes ViewModel.Input.InloopAangepast to inloop.xml in the active simulation folder,
        /// replacing any existing file, in the layout InloopInlezen reads. Entries with a blank
        /// TypeOppervlak inherit the previous entry's value. As a side effect, each entry's
        /// Omschrijving is rewritten in the model as type, a space, then TypeAfstroming.
        /// </summary>
        private void OppervlakkenAangepastOpslaan()
        {
            string ElementPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "inloop.xml");
            // Only these parameter names are written, in the order they occur in each entry's
            // Parameters. omschrijving and bst_ovl are left out; InloopInlezen rebuilds
            // omschrijving from the attributes and sets bst_ovl itself.
            string[] LijstInloop = new string[] { "afs_fct", "vocht_brg", "opp_brg", "inf_max", "inf_min", "inf_af", "inf_he", "vdp_fct" };
            string OppervlakType = string.Empty;
            string OppervlakType2 = string.Empty;

            // Disposing the writer at the end of the using block flushes and closes the file.
            using (XmlWriter writer = XmlWriter.Create(ElementPad))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("inloop");

                foreach (Inloop InloopVerhardOfVegetatie in ViewModel.Input.InloopAangepast)
                {
                    OppervlakType = InloopVerhardOfVegetatie.TypeOppervlak;
                    // OppervlakType2 carries the last type used, so a blank first entry writes an
                    // empty oppervlak.
                    if (String.IsNullOrWhiteSpace(OppervlakType)) { OppervlakType = OppervlakType2; }
                    InloopVerhardOfVegetatie.Omschrijving = OppervlakType + " " + InloopVerhardOfVegetatie.TypeAfstroming;

                    writer.WriteStartElement("element");
                    writer.WriteAttributeString("afstroming", InloopVerhardOfVegetatie.TypeAfstroming);
                    writer.WriteAttributeString("oppervlak", OppervlakType);
                    foreach (InloopParameter Parameter in InloopVerhardOfVegetatie.Parameters)
                    {
                        if (LijstInloop.Contains(Parameter.Naam))
                        {
                            // Parameter.Double is written unchanged as the element text.
                            writer.WriteElementString(Parameter.Naam, Parameter.Double);
                        }
                    }
                    writer.WriteEndElement();

                    OppervlakType2 = OppervlakType;
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Rebuilds the custom-surface grid with one Oppervlak and one grid row per
        /// ViewModel.Input.InloopAangepast entry. Each row holds a background border, a name label,
        /// an area text box and a unit label, all driven by that Oppervlak's first parameter. With
        /// Vernieuwen it also reads saved areas from gegevens.xml and then saves the simulation.
        /// WijzigingOverride is true while this runs and is reset at the end.
        /// </summary>
        private void OppervlakkenAangepastLaden(bool Vernieuwen)
        {
            WijzigingOverride = true;
            AangepasteOppervlakken.RowDefinitions.Clear();
            AangepasteOppervlakken.Children.Clear();

            // Cleared together with the grid so that list index i and grid row i match; the
            // bindings below put that index in their paths.
            ViewModel.Input.OppervlakkenAangepast.Clear();
            foreach (Inloop InloopVerhardOfVegetatie in ViewModel.Input.InloopAangepast)
            {
                // Parameters[0] is afv_opp, the area the row edits, and ref_opp is at index 1. The
                // Omschrijving copied from the Inloop's Parameters[0].String is what the
                // Vernieuwen pass later matches on.
                ViewModel.Input.OppervlakkenAangepast.Add(new Oppervlak
                {
                    Omschrijving = InloopVerhardOfVegetatie.Parameters[0].String,
                    Inloop = true,
                    Parameters = new ObservableCollection<Parameter>
                        {
                            new Parameter{ Naam = "afv_opp" },
                            new Parameter{ Naam = "ref_opp" }
                        }
                });

                // Index of the Oppervlak just added, used both as the grid row and in the binding
                // paths.
                int i = ViewModel.Input.OppervlakkenAangepast.Count - 1;

                RowDefinition rd = new RowDefinition
                {
                    Height = new GridLength(40)
                };

                AangepasteOppervlakken.RowDefinitions.Add(rd);

                // Bound to the same area value through DoubleBoolConverter; the triggers below
                // compare the converted result with true.
                Binding InloopBinding = new Binding
                {
                    Source = ViewModel.Input,
                    Path = new PropertyPath("OppervlakkenAangepast[" + i.ToString() + "].Parameters[0].Double"),
                    ValidatesOnExceptions = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay,
                    Converter = new DoubleBoolConverter()
                };

                // When the converted value is true, the background switches from the default set
                // in InloopStyle to the trigger colour.
                DataTrigger dtInloop = new DataTrigger
                {
                    Binding = InloopBinding,
                    Value = true,
                    Setters =
                        {
                            new Setter(Border.BackgroundProperty,(SolidColorBrush)new BrushConverter().ConvertFrom("#CC4F81BD"))
                        }
                };

                // A new Style is made for each row because each trigger binds to its own row
                // index.
                Style InloopStyle = new Style { TargetType = typeof(Border) };
                InloopStyle.Setters.Add(new Setter { Property = Border.BackgroundProperty, Value = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5") });
                InloopStyle.Triggers.Add(dtInloop);

                Border BorderInloop = new Border
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Height = 35,
                    Style = InloopStyle
                };

                // The same binding drives the label colour: white when true, black otherwise.
                DataTrigger dtOppervlak = new DataTrigger
                {
                    Binding = InloopBinding,
                    Value = true,
                    Setters =
                        {
                            new Setter(Label.ForegroundProperty, Brushes.White)
                        }
                };

                Style LabelStyle = new Style { TargetType = typeof(Label) };
                LabelStyle.Setters.Add(new Setter { Property = Label.ForegroundProperty, Value = Brushes.Black });
                LabelStyle.Triggers.Add(dtOppervlak);

                Label LabelOppervlakNaam = new Label
                {
                    Content = InloopVerhardOfVegetatie.Omschrijving,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5, 0, 0, 0),
                    Style = LabelStyle
                };

                // Separate binding for the text box, without a converter. It is validated by
                // DoubleValidation and written back on every keystroke.
                Binding OppervlakBinding = new Binding
                {
                    Source = ViewModel.Input,
                    Path = new PropertyPath("OppervlakkenAangepast[" + i.ToString() + "].Parameters[0].Double"),
                    ValidatesOnExceptions = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay
                };

                OppervlakBinding.ValidationRules.Add(new DoubleValidation());

                TextBox InloopTextBox = new TextBox
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Width = 60,
                    Height = 25,
                    Margin = new Thickness(0, 0, 30, 0)
                };

                InloopTextBox.SetBinding(TextBox.TextProperty, OppervlakBinding);
                // Each text change calls SimulatieWijziging.
                InloopTextBox.TextChanged += SimulatieWijziging;

                Label LabelOppervlakM3 = new Label
                {
                    Content = "m²",
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 0),
                    Style = LabelStyle
                };

                // All four elements share row i. They are added in this order, so the border
                // renders underneath the labels and the text box.
                Grid.SetRow(BorderInloop, i);
                Grid.SetRow(LabelOppervlakNaam, i);
                Grid.SetRow(InloopTextBox, i);
                Grid.SetRow(LabelOppervlakM3, i);

                AangepasteOppervlakken.Children.Add(BorderInloop);
                AangepasteOppervlakken.Children.Add(LabelOppervlakNaam);
                AangepasteOppervlakken.Children.Add(InloopTextBox);
                AangepasteOppervlakken.Children.Add(LabelOppervlakM3);
            }

            // Loads saved areas from gegevens.xml; only oppervlak nodes whose direct parent is
            // named aangepast are used.
            if (Vernieuwen)
            {
                try
                {
                    string ModelPad = Path.Combine(ViewModel.Static.Instellingen.ActieveSimulatie.Pad, "gegevens.xml");
                    if (File.Exists(ModelPad))
                    {
                        XmlDocument XMLDoc = new XmlDocument();
                        XMLDoc.Load(ModelPad);

                        try
                        {
                            // The // steps match oppervlak nodes at any depth below
                            // afvoerend_oppervlak; the ParentNode check below narrows them.
                            XmlNodeList XMLNodeListOppervlakken = XMLDoc.SelectNodes("//gegevens//afvoerend_oppervlak//oppervlak");
                            int i = 0;

                            foreach (XmlNode Oppervlak in XMLNodeListOppervlakken)
                            {
                                // Each node runs in its own try, so a node without omschrijving or
                                // grootte, or whose omschrijving matches no entry, is skipped
                                // without stopping the rest.
                                try
                                {
                                    string OppervlakOmschrijving = Oppervlak.Attributes["omschrijving"].Value;
                                    string OppervlakGrootteString = Oppervlak.Attributes["grootte"].Value;
                                    double Invoer = 0;
                                    double OppervlakGrootte = 0;
                                    // A grootte that fails to parse becomes 0, and the node is
                                    // then passed over by the size check.
                                    Double.TryParse(OppervlakGrootteString, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakGrootte);

                                    ObservableCollection<ResultaatParameter> GegevensParameters = new ObservableCollection<ResultaatParameter>();
                                    GegevensParameters.Add(new ResultaatParameter { Naam = "omschrijving", String = OppervlakOmschrijving });
                                    GegevensParameters.Add(new ResultaatParameter { Naam = "afv_opp", Double = OppervlakGrootte });

                                    if (Oppervlak.ParentNode.Name.Equals("aangepast"))
                                    {
                                        // Only areas above zero are loaded. A grootte of "0" or
                                        // "abc" leaves the row's text box as it was and adds no
                                        // OppervlakGegevens entry.
                                        if (OppervlakGrootte > 0)
                                        {
                                            // Copies the matching Inloop's parameters whose names
                                            // also occur in ViewModel.Input.GegevensOppervlak,
                                            // parsed as invariant-culture numbers, with 0 when
                                            // parsing fails.
                                            foreach (InloopParameter InloopParameter in ViewModel.Input.InloopAangepast.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving)).FirstOrDefault().Parameters)
                                            {
                                                if (ViewModel.Input.GegevensOppervlak.Where(Parameter => Parameter.Naam.Equals(InloopParameter.Naam)).FirstOrDefault() != null)
                                                {
                                                    Double.TryParse(InloopParameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Invoer);
                                                    GegevensParameters.Add(new ResultaatParameter { Naam = InloopParameter.Naam, Double = Invoer });
                                                }
                                            }

                                            // The original grootte text, not the parsed number,
                                            // goes into the row's afv_opp value that the text box
                                            // is bound to.
                                            ViewModel.Input.OppervlakkenAangepast.Where(Parameter => Parameter.Omschrijving.Equals(OppervlakOmschrijving)).FirstOrDefault().Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double = OppervlakGrootteString;

                                            // One entry is appended to OppervlakGegevens per
                                            // loaded surface.
                                            ViewModel.Input.OppervlakGegevens.Add(new GegevensCollectie { Gegevens = GegevensParameters });
                                        }
                                        i++;
                                    }
                                }
                                catch (NullReferenceException) { }
                                catch (ArgumentOutOfRangeException) { }
                            }
                        }
                        catch (NullReferenceException) { }

                    }
                }
                catch (NullReferenceException) { }

                // Runs whenever Vernieuwen is true, also when gegevens.xml is absent.
                SimulatieOpslaan(this, new RoutedEventArgs());
            }
            // Reset only after loading and saving are done.
            WijzigingOverride = false;

        }

        /// <summary>
        /// Tile click handler. It makes the Rekentool whose Naam equals the tile Title the active
        /// one, shows its Tegel image, then filters projects and creates a simulation. Without a
        /// valid projects folder it opens flyout 0 and asks for one instead.
        /// </summary>
        private void RekentoolSelecteren(object sender, RoutedEventArgs e)
        {
            if (ProjectenDirectoryControleren())
            {
                Tile Rekentool = (Tile)sender;

                ViewModel.Static.Instellingen.ActieveRekentool = ViewModel.Static.Rekentools.Where(Parameter => Parameter.Naam.Equals(Rekentool.Title)).FirstOrDefault();

                try
                {
                    ModelType.Visibility = Visibility.Visible;
                    // An IOException while setting the image source hides the image instead of
                    // failing the click.
                    ModelType.Source = ViewModel.Static.Instellingen.ActieveRekentool.Tegel;
                }
                catch (IOException)
                {
                    ModelType.Visibility = Visibility.Hidden;
                }

                // Both run after ActieveRekentool is set, and both receive the same sender and
                // event args.
                ProjectenFilteren();
                SimulatieAanmaken(sender, e);
            }
            else
            {
                ToggleFlyout(0);
                ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Reacts to selection changes that reach the window. LaatstActief is updated for every one
        /// of them, but only a change from the Menu tab control leads to further action.
        /// </summary>
        private void MenuItemChanged(object sender, SelectionChangedEventArgs e)
        {
            LaatstActief = DateTime.Now;
            // SelectionChanged is a routed event, so lists and combo boxes inside tabs also arrive
            // here. Comparing the runtime type exactly with TabControl filters them out, and
            // subclasses of TabControl as well.
            Type Source = e.Source.GetType();

            if (Source.Equals(typeof(TabControl)))
            {
                TabControl tabControl = (TabControl)e.Source;
                if (tabControl.Equals(Menu))
                {
                    TabItem Item = (TabItem)tabControl.SelectedItem;

                    // NeerslagReeksen opens on its first tab each time it is selected.
                    if (Item.Equals(NeerslagReeksen))
                    {
                        NeerslagReeksenControl.SelectedIndex = 0;
                    }
                    else if (Item.Equals(Verdampingen))
                    {
                        // Moves from index 0 or no selection to index 1; any other selected tab is
                        // kept.
                        if (VerdampingControl.SelectedIndex.Equals(-1) || VerdampingControl.SelectedIndex.Equals(0))
                        {
                            VerdampingControl.SelectedIndex = 1;
                        }
                    }
                    else if (Item.Equals(Waterbalans) || Item.Equals(Stoffenbalans))
                    {
                        // The flags start true. Any source changed after the simulation's date
                        // clears Simulatie and that source's own flag.
                        bool Simulatie = true;
                        bool Bui = true;
                        bool Lozing = true;
                        bool Meting = true;

                        ObservableCollection<BuiParameter>[] Buien =
                        {
                            ViewModel.Input.ReguliereBuien,
                            ViewModel.Input.ExtremeBuien,
                            ViewModel.Input.AangepasteBuien
                        };

                        // Without a DatumSimulatie value nothing is checked and the results stay.
                        if (ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie.HasValue)
                        {
                            foreach (ObservableCollection<BuiParameter> BuiTypeCollectie in Buien)
                            {
                                foreach (BuiParameter BuiParameter in BuiTypeCollectie)
                                {
                                    // Only active buien are compared, across all three
                                    // collections.
                                    if (BuiParameter.Actief)
                                    {
                                        // Only strictly later changes count; one at exactly the
                                        // simulation time is treated as current.
                                        if (BuiParameter.Bui.DatumGewijzigd > ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie.Value)
                                        {
                                            Simulatie = false;
                                            Bui = false;
                                        }
                                    }
                                }
                            }

                            foreach (Lozing LozingItem in ViewModel.Static.Instellingen.ActieveProject.Lozingen)
                            {
                                if (LozingItem.DatumGewijzigd > ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie.Value)
                                {
                                    Simulatie = false;
                                    Lozing = false;
                                }
                            }

                            foreach (Meetpunt Meetpunt in ViewModel.Static.Instellingen.ActieveProject.Meetpunten)
                            {
                                if (Meetpunt.DatumGewijzigd > ViewModel.Static.Instellingen.ActieveSimulatie.DatumSimulatie.Value)
                                {
                                    Simulatie = false;
                                    Meting = false;
                                }
                            }
                        }

                        if (!Simulatie)
                        {
                            // Stale results are removed, then the menu moves to the simulation tab
                            // that fits the active tool's Type. For a Type other than 0, 1 or 2,
                            // the selection stays on the balance tab.
                            ResultatenVerwijderen(ViewModel.Static.Instellingen.ActieveSimulatie);

                            switch (ViewModel.Static.Instellingen.ActieveRekentool.Type)
                            {
                                case 0:
                                    // this.Simulatie names the field because the local bool
                                    // Simulatie hides it here. Setting SelectedItem raises this
                                    // handler again for the new tab.
                                    Menu.SelectedItem = this.Simulatie;
                                    break;
                                case 1:
                                    Menu.SelectedItem = SimulatieDetail;
                                    break;
                                case 2:
                                    Menu.SelectedItem = SimulatiePlattegrond;
                                    break;
                            }

                            // Only one message is shown, checked in the order bui, lozing, meting;
                            // stale buien and lozingen together report only the buien.
                            if (!Bui)
                            {
                                ShowMessage("SIMULATIE OPENEN", "Oude bui gegevens, resultaten zijn verwijderd.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                            }
                            else if (!Lozing)
                            {
                                ShowMessage("SIMULATIE OPENEN", "Oude lozing gegevens, resultaten zijn verwijderd.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                            }
                            else if (!Meting)
                            {
                                ShowMessage("SIMULATIE OPENEN", "Oude meting gegevens, resultaten zijn verwijderd.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                            }
                        }
                    }

                    // Runs for every Menu selection. With more than two tabs and no selection or
                    // index 0, AangepastBuiControl moves to index 2; index 1 is kept.
                    if (AangepastBuiControl.Items.Count > 2 && (AangepastBuiControl.SelectedIndex.Equals(-1) || AangepastBuiControl.SelectedIndex.Equals(0)))
                    {
                        AangepastBuiControl.SelectedIndex = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Click handler that ignores sender and e and passes false to SimulatieRekenenStarten,
        /// which decides what the flag does.
        /// </summary>
        private void SimulatieRekenen(object sender, RoutedEventArgs e)
        {
            SimulatieRekenenStarten(false);
        }
        #endregion Oppervlakken Aangepast
    }
}
