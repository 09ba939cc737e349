/*
 * Static helpers for a simulation that routes rain from surfaces through facilities. They cover
 * date arithmetic on yyyyMMdd strings, appending lines to text files, and reading or writing XML
 * tables. In the table methods a lezen flag picks the direction, and reading appends to the list
 * passed in and returns that same list. Fh_gegevens builds the central list: the surfaces of each
 * facility come just before it, and every entry is numbered E_nr from 1. That list index is also
 * the row of the uitstroom array read by the balance and relation writers. Relaties fixes the
 * order of relations, and each of the three relation writers calls it, so relation numbers agree
 * across files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace perceel
{
    public class Utilities
    {
        /// <summary>
        /// Returns a new Settings each call; the calendar tables used below are read through the
        /// Settings type itself, so they do not depend on this instance.
        /// </summary>
        public static Settings Initialize()
        {
            return new Settings();

        }



        /// <summary>
        /// Counts the days from the start of 1900 to the date in dat (yyyyMMdd) into dag_tel, with
        /// a year, month or day that does not parse counting as 0. Example: the first day of the
        /// year after 1900 gives 365 + 1 = 366 from the year loop and nothing more; the first of
        /// March in 1900 gives 31 + 28 from DaysInMonth plus 1 - 1, so 59.
        /// </summary>
        public static void Aant_dgn_datum(string dat, out int dag_tel)
        {
            int jjjj = 0;
            int mm = 0;
            int dd = 0;
            int j;
            dag_tel = 0;
            bool is_getal;
            string getal = "";
            is_getal = false;
            // The three fields sit at fixed positions, so Substring throws when dat is shorter
            // than eight characters.
            getal = dat.Substring(0, 4);
            is_getal = int.TryParse(getal, out j);
            if (is_getal) jjjj = j;
            is_getal = false;
            getal = dat.Substring(4, 2);
            is_getal = int.TryParse(getal, out j);
            if (is_getal) mm = j;
            is_getal = false;
            getal = dat.Substring(6, 2);
            is_getal = int.TryParse(getal, out j);
            if (is_getal) dd = j;

            // One step per whole year since 1900, with an extra day for every year whose offset i
            // is a multiple of 4, 1900 itself included: a date in 1905 has had two extra days, at
            // offsets 0 and 4.
            for (int i = 0; i < jjjj - 1900; i++)
            {
                dag_tel = dag_tel + 365;
                if ((i) % 4 == 0)
                {
                    dag_tel++;
                }
            }
            // Months before mm use the month lengths of year jjjj; DateTime.DaysInMonth throws for
            // year 0, which a year that failed to parse gives as soon as mm is past January.
            for (int i = 1; i < mm; i++)
            {
                dag_tel = dag_tel + DateTime.DaysInMonth(jjjj, i);
            }
            // Subtracting 1 makes the first of a month add nothing, so the count starts at 0.
            dag_tel = dag_tel + dd - 1;

        }

        /// <summary>
        /// Finds the day of the week of dat (yyyyMMdd, years 19xx or 20xx only) as an index 0..6 in
        /// dag_nr, with its name from Settings.naam_dag in dag, and the day of the year from 1 in
        /// dag_tel. It starts from a reference year and its day in Settings, steps forward one day
        /// per year (two after a year divisible by 4), adds the month's start offset and then the
        /// days of the month, all modulo 7. On a bad century, year or month, or when no reference
        /// year fits, it returns with dag_tel 0, dag "" and dag_nr -1.
        /// </summary>
        public static void Dagvdweek(string dat, out int dag_tel, out string dag, out int dag_nr)
        {
            string getal = "";
            bool is_getal = false;
            int toev_jj = 0;
            int j, jaar_bijzonder, dag_bijzonder, j_mnd = 0, j_dag = 0;
            int j_bs;
            int toev_mnd_dag;
            int volg_dag_maand, jaartal;
            dag_tel = 0;
            dag = "";
            dag_nr = -1;
            // Only the leading digits "19" and "20" are accepted; any other century returns before
            // anything else is parsed.
            if (dat.Substring(0, 2) == "19") toev_jj = 1900;
            if (dat.Substring(0, 2) == "20") toev_jj = 2000;
            if (toev_jj == 0) return;
            getal = dat.Substring(2, 2);
            is_getal = int.TryParse(getal, out j);
            if (is_getal) j_bs = j; else return;
            if (is_getal)
            {
                is_getal = false;
                getal = dat.Substring(4, 2);
                is_getal = int.TryParse(getal, out j);
                if (is_getal) j_mnd = j;
                if (is_getal)
                {
                    is_getal = false;
                    getal = dat.Substring(6, 2);
                    is_getal = int.TryParse(getal, out j);
                    // A day that does not parse stays 0; the weekday walk then treats it as day 1,
                    // and it adds nothing to dag_tel.
                    if (is_getal) j_dag = j;

                }
                else return;
            }
            else return; //aanroep is mislukt

            jaartal = toev_jj + j_bs;
            Boolean gevonden = false;

            int dag_volgens_jaar;
            int dag_datum = -1;
            //jaartal waar begekend wordt, bevindt zich in Settings.naam_dag_jaartal
            for (int i = 1; i < 21; i++)
            {
                // Picks the entry just before the first of entries 1..20 whose year lies beyond
                // jaartal, so the table must run in rising order: if naam_dag_jaartal[4] is the
                // first past jaartal, dag_datum is 3. A jaartal below entry 1 uses entry 0.
                if (Settings.naam_dag_jaartal[i] > jaartal && !gevonden)
                {
                    gevonden = true;
                    dag_datum = i - 1;
                    
                }

            }
            // When none of entries 1..20 is past jaartal, the method returns with its initial
            // outputs.
            if (!gevonden)
                return;
            jaar_bijzonder = Settings.naam_dag_jaartal[dag_datum];
            dag_bijzonder = Settings.naam_dag_jaar[dag_datum];


            // Only forward stepping exists: a jaartal before the reference year, which entry 0
            // allows, keeps the reference year's day unchanged.
            if (jaartal > jaar_bijzonder) //afstand tot gevonden jaartal
            {

                jaar_bijzonder++;
                while (!(jaar_bijzonder > jaartal))
                {

                    // Each year passed moves the day by one, as 365 days are 52 weeks plus one,
                    // and by one more when the year before it is divisible by 4. Example from a
                    // reference year R divisible by 4 with day d to R + 2: R + 1 gives d + 2, then
                    // R + 2 gives d + 3.
                    if ((jaar_bijzonder - 1) % 4 == 0)
                    {
                        dag_bijzonder++;
                        // Wrapping at exactly 7 keeps the day in 0..6, provided the table's day
                        // starts in that range.
                        if (dag_bijzonder == 7) dag_bijzonder = 0;
                    }
                    dag_bijzonder++;
                    if (dag_bijzonder == 7) dag_bijzonder = 0;
                    jaar_bijzonder++;
                }
            }


            bool schrikkel = false;

            int dag_evt;

            // Any jaartal divisible by 4 counts as a leap year here; it picks the
            // begin_dag_maand_s offsets and the extra day in dag_tel.
            if (jaartal % 4 == 0) schrikkel = true;
            if (schrikkel)
            {

                // begin_dag_maand_s and begin_dag_maand are indexed from 0 for January, unlike
                // dag_maand; a month "00" gives index -1 and throws. A single subtraction of 7
                // keeps the result in 0..6 only when the offsets lie in 0..6 too.
                dag_evt = dag_bijzonder + Settings.begin_dag_maand_s[j_mnd - 1];
                if (!(dag_evt < 7))
                    dag_evt = dag_evt - 7;

            }
            else
            {
                dag_evt = dag_bijzonder + Settings.begin_dag_maand[j_mnd - 1];
                if (!(dag_evt < 7))
                    dag_evt = dag_evt -7;

            }

            toev_mnd_dag = dag_evt;

            int i2 = 2;

            if (j_dag == 1) volg_dag_maand = dag_evt;
            else
            {
                // Walks j_dag - 1 days forward modulo 7: with dag_evt 3 and day 10, the nine steps
                // end at (3 + 9) mod 7 = 5. Days 0 and 1 skip the walk and keep dag_evt.
                while (i2 <= j_dag)
                {
                    toev_mnd_dag++;
                    if (toev_mnd_dag == 7) toev_mnd_dag = 0;
                    i2++;
                }
            }

            dag_volgens_jaar = toev_mnd_dag;
            dag_nr = dag_volgens_jaar;
            // naam_dag is indexed by the same 0..6 value that is returned in dag_nr.
            dag = Settings.naam_dag[dag_nr];

            // Settings.dag_maand is indexed 1..12. From March on, a leap year adds its leap day.
            for (int i = 1; i < j_mnd; i++)
            {
                dag_tel = dag_tel + Settings.dag_maand[i];
            }
            if (schrikkel && j_mnd > 2) dag_tel++;
            // Example: 15 March of a year divisible by 4 gives dag_maand[1] + dag_maand[2] + 1 +
            // 15.
            dag_tel = dag_tel + j_dag; //vanaf 1
        }

        /// <summary>
        /// Writes into dag the date one day after dat, both as yyyyMMdd; int.Parse throws on a part
        /// that is not a number. The month length comes from Settings.dag_maand, with February set
        /// to 29 in years divisible by 4. So in such a year, 28 February goes to the 29th and the
        /// 29th goes to 1 March.
        /// </summary>
        public static void Datum_plusdag(string dat, out string dag)
        {
            int jaar_plus = int.Parse(dat.Substring(0, 4));
            int maand_plus = int.Parse(dat.Substring(4, 2));
            int dag_plus = int.Parse(dat.Substring(6, 2));
            int aant_plus = Settings.dag_maand[maand_plus];
            if ((jaar_plus % 4) == 0)
            {
                if (maand_plus == 2)
                {
                    aant_plus = 29;
                }
            }
            dag_plus++;
            int max_plus = dag_plus;

            // Only a single day is added, so an overflow always lands on day 1 of the next month;
            // month 13 then rolls over to January of the next year.
            if (max_plus > aant_plus)
            {
                maand_plus++;
                max_plus = 01;
            }
            if (maand_plus == 13)
            {
                maand_plus = 1;
                jaar_plus++;
            }
            // Zero padding keeps the fixed-width yyyyMMdd layout that the parsers above expect.
            dag = jaar_plus.ToString("0000") + maand_plus.ToString("00") + max_plus.ToString("00");


        }


        /// <summary>
        /// Appends message as one line to fnm, creating the file first when it does not exist. The
        /// writer is closed after each line, so every call opens the file anew.
        /// </summary>
        public static void Fwritelog(string fnm, string message, bool succes) //alleen logbestand is al aanwezig
        {

                
                // succes is a value parameter, so these assignments change only the local copy; a
                // failure reaches the caller as an exception from File or StreamWriter.
                succes = false;

                if (File.Exists(fnm))
                {
                // append text to end of file
                    StreamWriter Sw = File.AppendText(fnm);
                    Sw.WriteLine(message);
                    Sw.Close();
                    succes = true;
                }
                else
                {
                // create the file - we need to write the file to have the file fnm as in the parameter
                    StreamWriter Sw = File.CreateText(fnm);
                    Sw.WriteLine(message);
                    Sw.Close();
                    succes = true;
                }
            





        }


        /// <summary>
        /// Same append-or-create line writing as Fwritelog; only the file name passed in differs.
        /// </summary>
        public static void Fwrite_ovs(string fnm, string message, bool succes) //alleen ovs is al aanwezig
        {

            succes = false;

            if (File.Exists(fnm))
            {
                // append text to end of file
                StreamWriter Sw = File.AppendText(fnm);
                Sw.WriteLine(message);
                Sw.Close();
                succes = true;
            }
            else
            {
                // create the file
                StreamWriter Sw = File.CreateText(fnm);
                Sw.WriteLine(message);
                Sw.Close();
                succes = true;
            }
        }

        /// <summary>
        /// Appends or creates in the same way as Fwritelog, for the file named by fnm.
        /// </summary>
        public static void Fwrite_nsl(string fnm, string message, bool succes) //alleen controle is al aanwezig
        {

            succes = false;

            if (File.Exists(fnm))
            {
                // append text to end of file
                StreamWriter Sw = File.AppendText(fnm);
                Sw.WriteLine(message);
                Sw.Close();
                succes = true;
            }
            else
            {
                // create the file
                StreamWriter Sw = File.CreateText(fnm);
                Sw.WriteLine(message);
                Sw.Close();
                succes = true;
            }

        }

        /// <summary>
        /// One more copy of the append-or-create writing of Fwritelog, for the file named by fnm.
        /// </summary>
        public static void Fwrite_controle(string fnm, string message, bool succes) //alleen controle is al aanwezig
        {

            succes = false;

            if (File.Exists(fnm))
            {
                // append text to end of file
                StreamWriter Sw = File.AppendText(fnm);
                Sw.WriteLine(message);
                Sw.Close();
                succes = true;
            }
            else
            {
                // create the file
                StreamWriter Sw = File.CreateText(fnm);
                Sw.WriteLine(message);
                Sw.Close();
                succes = true;
            }

        }

        /// <summary>
        /// Reads or writes a list of Bui as XML. With lezen it appends one Bui per Stap element of
        /// fnm to bui_variant; otherwise it overwrites fnm with bui_variant. Either way the same
        /// list object is returned, and values that are missing or do not parse become 0.
        /// </summary>
        public static List<Bui> F_h_bui(string fnm, List<Bui> bui_variant, bool lezen, bool succes)
        {
            string xx = "";
            string xy = "";
            succes = false;
            if (lezen)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);
                XmlElement root = xDoc.DocumentElement;
                // "//Bui/Stap" matches only Stap elements directly under Bui, which are the outer
                // step elements the writer below produces, not the inner Stap child that holds the
                // step number.
                XmlNodeList nodes = root.SelectNodes("//Bui/Stap");
                foreach (XmlNode node in nodes)
                {
                    Bui bui_h = new Bui();

                    // Each field has its own try, so a bad Hoogte does not lose the Stap; the step
                    // is still added when both fall back to 0.
                    try { bui_h.Stap = Convert.ToInt32(node.SelectSingleNode("Stap").InnerText); } catch { bui_h.Stap = 0; }
                    try {
                            xx = node.SelectSingleNode("Hoogte").InnerText;
                            perceel.Perceel.Verv_puntkomma(xx, out xy, Settings.sep);
                            bui_h.Hoogte = Convert.ToDouble(xy);
                        } 
                    catch { bui_h.Hoogte = 0.0; }
                    bui_variant.Add(bui_h);
                }
                succes = true;
            }
            else
            {

                // FileMode.Create empties an existing file first; the nr attribute counts the
                // elements from 0 and is not read back.
                FileStream fs = new FileStream(fnm, FileMode.Create);
                XmlWriter w = XmlWriter.Create(fs);
                w.WriteStartDocument();
                w.WriteStartElement("Bui");
                int i = 0;
                foreach (Bui bui_h in bui_variant)
                {
                    w.WriteStartElement("Stap");
                    w.WriteAttributeString("nr", Convert.ToString(i));
                    w.WriteElementString("Stap", bui_h.Stap.ToString("000000"));
                    // The custom format "000000" has no decimal part, so a height is written
                    // rounded to a whole number with six digits: 2.7 becomes "000003" and reads
                    // back as 3.
                    w.WriteElementString("Hoogte", bui_h.Hoogte.ToString("000000"));
                    w.WriteEndElement();
                    i++;
                }

                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                fs.Close();
                succes = true;

            }
            // The returned list is bui_variant itself, grown by the read or left as it was by the
            // write.
            return bui_variant;

        }


        /// <summary>
        /// Works as F_h_bui does, but for a Lozing document whose step value sits in a Volume
        /// element that is kept in the Hoogte field of Bui.
        /// </summary>
        public static List<Bui> F_h_lozing(string fnm, List<Bui> bui_variant, bool lezen, bool succes)
        {
            string xx = "";
            string xy = "";
            succes = false;
            if (lezen)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);
                XmlElement root = xDoc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("//Lozing/Stap");
                foreach (XmlNode node in nodes)
                {
                    Bui bui_h = new Bui();

                    try { bui_h.Stap = Convert.ToInt32(node.SelectSingleNode("Stap").InnerText); } catch { bui_h.Stap = 0; }
                    try
                    {
                        xx = node.SelectSingleNode("Volume").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, Settings.sep);
                        bui_h.Hoogte = Convert.ToDouble(xy);
                    }
                    catch { bui_h.Hoogte = 0.0; }
                    bui_variant.Add(bui_h);
                }
                succes = true;
            }
            else
            {

                FileStream fs = new FileStream(fnm, FileMode.Create);
                XmlWriter w = XmlWriter.Create(fs);
                w.WriteStartDocument();
                w.WriteStartElement("Lozing");
                int i = 0;
                foreach (Bui bui_h in bui_variant)
                {
                    w.WriteStartElement("Stap");
                    w.WriteAttributeString("nr", Convert.ToString(i));
                    w.WriteElementString("Stap", bui_h.Stap.ToString("000000"));
                    // Volume uses the same whole-number "000000" format, so it is written rounded
                    // as well.
                    w.WriteElementString("Volume", bui_h.Hoogte.ToString("000000"));
                    w.WriteEndElement();
                    i++;
                }

                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                fs.Close();
                succes = true;

            }
            return bui_variant;

        }
        /// <summary>
        /// Reads or writes the monthly Verdamping table. Reading appends first a Verdamping named
        /// "factor" holding the root's factor attribute, then one entry per Maand element. Writing
        /// overwrites fnm from Settings (verd_mnd[0] as factor, naam_maand and verd_mnd_std for
        /// months 1 to 12) and then appends 13 entries, indices 0 to 12, from naam_maand and
        /// verd_mnd_std.
        /// </summary>
        public static List<Verdamping> F_h_verdamping(string fnm, List<Verdamping> vdp_variant, bool lezen, bool succes)
        {
            succes = false;
            if (lezen)
            {
                string hoogte;
                string getal;
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);
                XmlElement root = xDoc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("//Verdamping/Maand");
                string factor = "";
                factor = root.GetAttribute("factor");
                Verdamping fac = new Verdamping();
                fac.Maand = "factor";
                fac.Hoogte = Convert.ToDouble(factor);
                vdp_variant.Add(fac);
                foreach (XmlNode node in nodes)
                {
                    Verdamping vdp_h = new Verdamping();

                    // Months keep their file order, so with a twelve-month file month n sits at
                    // list position n, after the factor entry at 0.
                    try { vdp_h.Maand = Convert.ToString(node.SelectSingleNode("Maand").InnerText); } catch { vdp_h.Maand = "0"; }

                    try
                    {
                        hoogte = node.SelectSingleNode("Hoogte").InnerText;
                        perceel.Perceel.Verv_puntkomma(hoogte, out getal, Settings.sep);
                        vdp_h.Hoogte = Convert.ToDouble(getal);
                    }
                    catch { vdp_h.Hoogte = 0.0; }
                    vdp_variant.Add(vdp_h);
                }
                succes = true;
            }
            else
            {

                FileStream fs = new FileStream(fnm, FileMode.Create);
                XmlWriter w = XmlWriter.Create(fs);
                w.WriteStartDocument();
                w.WriteStartElement("Verdamping");
                // factor is written with "000", a whole number of at least three digits; month
                // heights use "000000" and are rounded the same way.
                w.WriteAttributeString("factor", Settings.verd_mnd[0].ToString("000"));
                string maand;
                // Months 1 to 12 are written; entry 0 of naam_maand and verd_mnd_std does not go
                // into the file.
                for (int i = 1; i < 13; i++)
                {
                    maand = Settings.naam_maand[i];
                    w.WriteStartElement("Maand");
                    w.WriteElementString("Maand", maand);
                    w.WriteElementString("Hoogte", Settings.verd_mnd_std[i].ToString("000000"));
                    w.WriteEndElement();
                }

                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                fs.Close();
                succes = true;


                // The appended list runs from index 0, and its entry 0 comes from naam_maand[0]
                // and verd_mnd_std[0].
                for (int i = 0; i < 13; i++)
                {
                    Verdamping vdp_h = new Verdamping();
                    vdp_h.Maand = Settings.naam_maand[i];
                    vdp_h.Hoogte = Settings.verd_mnd_std[i];
                    vdp_variant.Add(vdp_h);
                }
            }
            return vdp_variant;

        }


        /// <summary>
        /// Reads or writes a table of F_hoogte and F_debiet pairs under Debiet_h/Stap, kept as
        /// F_hoogte and F_Qh, with missing or unparsable values read as 0.0. Writing uses six
        /// decimals in the invariant culture; reading hands the text to Perceel.Verv_puntkomma with
        /// the current culture's separator before parsing.
        /// </summary>
        public static List<Debiet_h> Fh_debiet_h(string fnm, List<Debiet_h> debiet_h_variant, bool lezen, bool succes)
        {
            string xx, xy;
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            succes = false;
            if (lezen)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);

                XmlElement root = xDoc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("//Debiet_h/Stap");
                foreach (XmlNode node in nodes)
                {
                    Debiet_h debiet_h = new Debiet_h();
                    try
                    {
                        xx = node.SelectSingleNode("F_hoogte").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        debiet_h.F_hoogte = Convert.ToDouble(xy);
                    }
                    catch { debiet_h.F_hoogte = 0.0; }
                    try
                    {
                        xx = node.SelectSingleNode("F_debiet").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        debiet_h.F_Qh = Convert.ToDouble(xy);
                    }
                    catch { debiet_h.F_Qh = 0.0; }
                    debiet_h_variant.Add(debiet_h);
                }
                succes = true;
            }
            else
            {

                FileStream fs = new FileStream(fnm, FileMode.Create);
                XmlWriter w = XmlWriter.Create(fs);
                w.WriteStartDocument();
                w.WriteStartElement("Debiet_h");
                int i = 0;
                foreach (Debiet_h debiet_h in debiet_h_variant)
                {
                    w.WriteStartElement("Stap");
                    w.WriteAttributeString("nr", Convert.ToString(i));
                    // Six fixed decimals, invariant: 1.5 is written as "1.500000".
                    w.WriteElementString("F_hoogte", debiet_h.F_hoogte.ToString("f6", System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteElementString("F_debiet", debiet_h.F_Qh.ToString("f6", System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteEndElement();
                    i++;
                }

                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                fs.Close();
                succes = true;
            }
            return debiet_h_variant;

        }




        /// <summary>
        /// Reads or writes a volume table with its maxima. Reading sets vz_s.H_max and vz_s.Vol_max
        /// from the Maxima element and appends one Volume_h per Volume_h/Stap. Writing stores
        /// Vol_max divided by vz_s.Fm3 and reading multiplies by Fm3 again, so with Fm3 2 a Vol_max
        /// of 50 is written as 25.000000 and read back as 50.
        /// </summary>
        public static List<Volume_h> Fh_volume(string fnm,  List<Volume_h> volume_h_variant, Voorziening vz_s, bool lezen, bool succes)
        {
            string xx,xy;
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            double vol_max = 0.0;
            double h_max = 0.0;
            succes = false;
            if (lezen)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);

                XmlElement root = xDoc.DocumentElement;
                // The Maxima values are parsed without a try, so a missing or bad Vol_max or H_max
                // ends the read with an exception. With several Maxima elements the last wins;
                // with none, both stay 0.0.
                XmlNodeList nodes = root.SelectNodes("//Maxima");

                foreach (XmlNode node in nodes)
                {
                    xx = node.SelectSingleNode("Vol_max").InnerText;
                    perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                    vol_max = Convert.ToDouble(xy);

                    xx = node.SelectSingleNode("H_max").InnerText;
                    perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                    h_max = Convert.ToDouble(xy);
                }

                // vz_s is changed in place, so the caller's Voorziening carries the new maxima.
                vz_s.H_max = h_max;
                vz_s.Vol_max = vol_max * vz_s.Fm3;

                XmlNodeList nodes2 = root.SelectNodes("//Volume_h/Stap");
                foreach (XmlNode node in nodes2)
                {
                    Volume_h volume_h = new Volume_h();
                    try
                    {
                        
                        xx = node.SelectSingleNode("F_volume").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        volume_h.F_volume = Convert.ToDouble(xy);
                    }
                    catch { volume_h.F_volume = 0.0; }
                    try
                    {
                        xx = node.SelectSingleNode("F_hoogte").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        volume_h.F_Vh = Convert.ToDouble(xy);
                    }
                    catch { volume_h.F_Vh = 0.0; }
                    volume_h_variant.Add(volume_h);
                }
                succes = true;
            }
            else
            {

                FileStream fs = new FileStream(fnm, FileMode.Create);
                XmlWriter w = XmlWriter.Create(fs);
                w.WriteStartDocument();
                w.WriteStartElement("Volume_hoogte_relatie");
                // Fm3 must not be 0 here, or the written maximum is not a finite number.
                vol_max = vz_s.Vol_max / vz_s.Fm3;
                h_max = vz_s.H_max;
                w.WriteStartElement("Maxima");
                w.WriteElementString("Vol_max", vol_max.ToString("f6", (System.Globalization.CultureInfo.InvariantCulture)));
                w.WriteElementString("H_max", h_max.ToString("f6", (System.Globalization.CultureInfo.InvariantCulture)));
                w.WriteEndElement();
                w.WriteStartElement("Volume_h");
                int i = 0;
                foreach (Volume_h volume_h in volume_h_variant)
                {
                    w.WriteStartElement("Stap");
                    w.WriteAttributeString("nr", Convert.ToString(i));
                    w.WriteElementString("F_volume", volume_h.F_volume.ToString("f6", System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteElementString("F_hoogte", volume_h.F_Vh.ToString("f6", System.Globalization.CultureInfo.InvariantCulture));
                    w.WriteEndElement();
                    i++;
                }

                // The two ends close Volume_h and then the root, Volume_hoogte_relatie.
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                fs.Close();
                succes = true;
            }
            return volume_h_variant;

        }

        /// <summary>
        /// Reads or writes a height table. Reading appends one Tabel_vz_vol_opp built from the whole
        /// file, and vrz_nr is not used; writing writes table vrz_nr of the list with the
        /// description of vz_s, invariant with six decimals.
        /// </summary>
        public static List<Tabel_vz_vol_opp> Fh_vol_opp(string fnm, int vrz_nr, List<Tabel_vz_vol_opp> h_vol_opp_tabel, Voorziening vz_s, bool lezen, bool succes)
        {
            string xx, xy;
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            int xx_aant;
            succes = false;
            if (lezen)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);

                XmlElement root = xDoc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("//Maxima");

                Tabel_vz_vol_opp inhoud_tabel = new Tabel_vz_vol_opp();

                // Fields missing from Maxima get -1.0, except Ref_p0 and Ref_p_exp, which get 1.0,
                // and Ref_s_opp, which gets "p". With no Maxima element, the table keeps whatever
                // a new Tabel_vz_vol_opp holds.
                foreach (XmlNode node in nodes)
                {
                    try
                    {
                        xx = node.SelectSingleNode("H_max").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Hgt_max = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Hgt_max = -1.0; }
                    try
                    {
                        xx = node.SelectSingleNode("Vol_max").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Vol_max = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Vol_max = -1.0; }


                    try
                    {
                        xx = node.SelectSingleNode("Ref_p0").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Prs_ref = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Prs_ref = 1.0; }


                    try
                    {
                        xx = node.SelectSingleNode("Ref_p_exp").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Prs_exp = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Prs_exp = 1.0; }


                    try
                    {
                        inhoud_tabel.Prs_s_opp = Convert.ToString(node.SelectSingleNode("Ref_s_opp").InnerText);
                    }
                    catch { inhoud_tabel.Prs_s_opp = "p"; }


                    try
                    {
                        xx = node.SelectSingleNode("Opp_hor_max").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Opp_h_max = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Opp_h_max = -1.0; }
                    try
                    {
                        xx = node.SelectSingleNode("Opp_hor2_max").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Opp_h2_max = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Opp_h2_max = -1.0; }
                    try
                    {
                        xx = node.SelectSingleNode("Opp_vrt_max").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Opp_v_max = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Opp_v_max = -1.0; }
                }
                //lees tabel
                XmlNodeList nodes2 = root.SelectNodes("//Volume_h/Stap");
                // All seven arrays get one slot per Stap element, so their length is the row count
                // and Aant_stap below is the last index.
                xx_aant = nodes2.Count;

                inhoud_tabel.Hgt_stp_NAP = new double[xx_aant];
                inhoud_tabel.Hgt_stp = new double[xx_aant];
                inhoud_tabel.Vol_stp = new double[xx_aant];
                inhoud_tabel.Prs_stp = new double[xx_aant];
                inhoud_tabel.Opp_v_stp = new double[xx_aant];
                inhoud_tabel.Opp_h_stp = new double[xx_aant];
                inhoud_tabel.Opp_h2_stp = new double[xx_aant];
                int ii = -1;

                foreach (XmlNode node in nodes2)
                {
                    ii++;
                    try
                    {
                        xx = node.SelectSingleNode("F_hoogte_NAP").InnerText;
                        Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Hgt_stp_NAP[ii] = Convert.ToDouble(xy);
                        // Ref_NAP is the F_hoogte_NAP of the first row. A row whose NAP height
                        // fails sets Ref_NAP to -999.0 for the first row and -99.0 for any later
                        // one, replacing a value read before, and leaves its array slot at 0.
                        if (ii == 0) inhoud_tabel.Ref_NAP = inhoud_tabel.Hgt_stp_NAP[0];
                    }
                    catch
                    {
                        if (ii == 0) { inhoud_tabel.Ref_NAP = -999.0; } else { inhoud_tabel.Ref_NAP = -99.0; }
                    }

                    try
                    {
                        xx = node.SelectSingleNode("F_hoogte").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Hgt_stp[ii] = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Hgt_stp[ii] = 0.0; }

                    try
                    {
                        xx = node.SelectSingleNode("F_volume").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Vol_stp[ii] = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Vol_stp[ii] = 0.0; }

                    // A missing F_druk reads as 1.0, unlike the other columns, which read as 0.0.
                    try
                    {
                        xx = node.SelectSingleNode("F_druk").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Prs_stp[ii] = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Prs_stp[ii] = 1.0; }

                    try
                    {
                        xx = node.SelectSingleNode("F_oppervlak_hor").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Opp_h_stp[ii] = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Opp_h_stp[ii] = 0.0; }
                    try
                    {
                        xx = node.SelectSingleNode("F_oppervlak_hor2").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Opp_h2_stp[ii] = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Opp_h2_stp[ii] = 0.0; }
                    try
                    {
                        xx = node.SelectSingleNode("F_oppervlak_vrt").InnerText;
                        perceel.Perceel.Verv_puntkomma(xx, out xy, sep);
                        inhoud_tabel.Opp_v_stp[ii] = Convert.ToDouble(xy);
                    }
                    catch { inhoud_tabel.Opp_v_stp[ii] = 0.0; }
                }
                // With no rows Aant_stap is -1, and the writer below then writes an empty
                // Volume_h.
                inhoud_tabel.Aant_stap = xx_aant - 1;
                h_vol_opp_tabel.Add(inhoud_tabel);

                succes = true;
            }
            else
            {
                // Writing needs vrz_nr to be a valid index of h_vol_opp_tabel and every column
                // array to hold at least Aant_stap + 1 values; vz_s supplies only the description.
                Tabel_vz_vol_opp tabel = h_vol_opp_tabel[vrz_nr];
                System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
                // The name arrays pair with the value arrays by position, so an element added to
                // one must be added to the other at the same place. The reader finds elements by
                // name, so their order in the file does not matter to it.
                string[] maxima = { "H_max", "Vol_max", "Ref_p0", "Ref_p_exp", "Opp_hor_max", "Opp_hor2_max", "Opp_vrt_max" };
                double[] maxima_w = { tabel.Hgt_max, tabel.Vol_max, tabel.Prs_ref, tabel.Prs_exp, tabel.Opp_h_max, tabel.Opp_h2_max, tabel.Opp_v_max };
                string[] kolommen = { "F_hoogte_NAP", "F_hoogte", "F_volume", "F_druk", "F_oppervlak_hor", "F_oppervlak_hor2", "F_oppervlak_vrt" };
                double[][] kolommen_w = { tabel.Hgt_stp_NAP, tabel.Hgt_stp, tabel.Vol_stp, tabel.Prs_stp, tabel.Opp_h_stp, tabel.Opp_h2_stp, tabel.Opp_v_stp };
                // The using block disposes the writer, which flushes and closes the file even when
                // an exception is thrown.
                using (XmlWriter w = XmlWriter.Create(fnm, new XmlWriterSettings { Indent = true }))
                {
                    w.WriteStartDocument();
                    w.WriteStartElement("Volume_hoogte_relatie");
                    w.WriteElementString("Omschrijving", vz_s.Omschrijving);
                    w.WriteStartElement("Maxima");
                    for (int j = 0; j < maxima.Length; j++) w.WriteElementString(maxima[j], maxima_w[j].ToString("f6", inv));
                    w.WriteElementString("Ref_s_opp", tabel.Prs_s_opp);
                    w.WriteEndElement();
                    w.WriteStartElement("Volume_h");
                    // Rows 0 to Aant_stap inclusive are written, the same range the reader fills.
                    for (int i = 0; i <= tabel.Aant_stap; i++)
                    {
                        w.WriteStartElement("Stap");
                        w.WriteAttributeString("nr", i.ToString());
                        for (int j = 0; j < kolommen.Length; j++) w.WriteElementString(kolommen[j], kolommen_w[j][i].ToString("f6", inv));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                    w.WriteEndDocument();
                }
                succes = true;
            }
            return h_vol_opp_tabel;
        }



        /// <summary>
        /// Reads or writes per-day tables under Dbt_led_t/Dag, with the day numbers and the values
        /// all held as attributes of the Dag element.
        /// </summary>
        public static List<Debiet_t> Fh_dbt_t(string fnm, List<Debiet_t> dbt_t_variant, bool lezen, bool succes)
        {
            string xx, xy;
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            succes = false;
            if (lezen)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);

                XmlElement root = xDoc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("//Dbt_led_t/Dag");
                foreach (XmlNode node in nodes)
                {
                    Debiet_t dbt_t = new Debiet_t();
                    try
                    {
                        // Attributes are taken by position, not by name. The first three are nr,
                        // dag_mnd and dag_wk, in the order the writer below emits them, and all
                        // the rest go to F_tijd. A written Dag has 27 attributes, so F_tijd gets
                        // 24 values.
                        XmlAttributeCollection attributelijst = node.Attributes;

                        int aant_att = attributelijst.Count;
                        XmlAttribute[] results = new XmlAttribute[aant_att];
                        // Use the CopyTo method to copy the attributes 
                        // into an array.
                        int j = 0;
                        
                        attributelijst.CopyTo(results, j);
                        // With fewer than three attributes the array size is negative and throws.
                        // Any exception in this block leaves dbt_t partly filled, and it is still
                        // added below.
                        dbt_t.F_tijd = new double[aant_att - 3];

                        dbt_t.N_dag_nr = Convert.ToInt32(results[0].Value);
                        dbt_t.N_dag_mnd = Convert.ToInt32(results[1].Value);
                        dbt_t.N_dag = Convert.ToInt32(results[2].Value);
                        for (int i = 3; i < aant_att; i++)
                        {
                            xx = Convert.ToString(results[i].Value);
                            Perceel.Verv_puntkomma(xx, out xy, sep);
                            dbt_t.F_tijd[i-3] = Convert.ToDouble(xy);
                        }
                    }
                    catch
                    {
                    }

                    dbt_t_variant.Add(dbt_t);
                }
                succes = true;
            }
            else
            {

                FileStream fs = new FileStream(fnm, FileMode.Create);
                XmlWriter w = XmlWriter.Create(fs);
                w.WriteStartDocument();
                w.WriteStartElement("Dbt_led_t");
                foreach (Debiet_t dbt_t in dbt_t_variant)
                {
                    w.WriteStartElement("Dag");
                    w.WriteAttributeString("nr", Convert.ToString(dbt_t.N_dag_nr));
                    w.WriteAttributeString("dag_mnd", Convert.ToString(dbt_t.N_dag_mnd));
                    w.WriteAttributeString("dag_wk", Convert.ToString(dbt_t.N_dag));

                    // The writer needs F_tijd to hold at least 24 values; the names F_t_00 to
                    // F_t_23 are not looked at by the reader.
                    for (int i = 0; i < 24; i++)
                    {
                        xx = "F_t_" + i.ToString("00");
                        // Values are written with two decimals in the invariant culture, so a
                        // read-back keeps only that precision.
                        w.WriteAttributeString(xx, dbt_t.F_tijd[i].ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                fs.Close();
                succes = true;
            }
            return dbt_t_variant;

        }

        /// <summary>
        /// Reads or writes Debiet_t_ini cycles, each with three attribute sets: hour values
        /// (Debiet_dag into F_uur), day values (Debiet_week into F_dag) and month values
        /// (Debiet_maand into F_mnd). The writer emits 24, 7 and 12 of them.
        /// </summary>
        public static List<Debiet_t_ini> Fh_ini_deb_led(string fnm, List<Debiet_t_ini> ini_deb_variant, bool lezen, bool succes)
        {
            string xx, xy;
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            succes = false;
            if (lezen)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(fnm);

                XmlElement root = xDoc.DocumentElement;
                XmlNodeList nodes = root.SelectNodes("//Debiet_cycli/cyclus");
                foreach (XmlNode node in nodes)
                {
                    Debiet_t_ini dbt_v = new Debiet_t_ini();
                    int ij = 0;
                    try
                    {
                        // The array is sized to the number of attributes found, not to 24, and
                        // values are taken by position. A missing Debiet_dag element throws inside
                        // the try and leaves F_uur as the new object has it.
                        int j = Convert.ToInt16(node.SelectSingleNode("Debiet_dag").Attributes.Count);
                        dbt_v.F_uur = new double[j];
                        XmlAttributeCollection attributelijst = node.SelectSingleNode("Debiet_dag").Attributes;
                        XmlAttribute[] results1 = new XmlAttribute[j];
                        
                        ij = 0;
                        attributelijst.CopyTo(results1, ij);
                        ij = 0;

                        // ij runs along with the loop from 0, so the n-th attribute goes to
                        // F_uur[n].
                        foreach (XmlAttribute i in results1)
                        {
                            xx = Convert.ToString(results1[ij].Value);
                            Perceel.Verv_puntkomma(xx, out xy, sep);
                            dbt_v.F_uur[ij] = Convert.ToDouble(xy);
                            ij++;
                        }
                        succes = true;
                    }
                    catch
                    {
                        succes = false;
                    }

                    try
                    {
                       
                        // Each of the three sets has its own try, so one missing set does not stop
                        // the others; the cycle is added in every case.
                        int j = Convert.ToInt16(node.SelectSingleNode("Debiet_week").Attributes.Count);
                        dbt_v.F_dag = new double[j];
                        XmlAttributeCollection attributelijst = node.SelectSingleNode("Debiet_week").Attributes;
                        XmlAttribute[] results1 = new XmlAttribute[j];

                        ij = 0;
                        attributelijst.CopyTo(results1, ij);
                        
                        ij = 0;
                        foreach (XmlAttribute i in results1)
                        {
                            xx = Convert.ToString(results1[ij].Value);
                            Perceel.Verv_puntkomma(xx, out xy, sep);
                            dbt_v.F_dag[ij] = Convert.ToDouble(xy);
                            ij++;
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        int j = Convert.ToInt16(node.SelectSingleNode("Debiet_maand").Attributes.Count);
                        dbt_v.F_mnd = new double[j];
                        XmlAttributeCollection attributelijst = node.SelectSingleNode("Debiet_maand").Attributes;
                        XmlAttribute[] results1 = new XmlAttribute[j];

                        ij = 0;
                        attributelijst.CopyTo(results1, ij);
                        
                        ij = 0;
                        foreach (XmlAttribute i in results1)
                        {
                            xx = Convert.ToString(results1[ij].Value);
                            Perceel.Verv_puntkomma(xx, out xy, sep);
                            dbt_v.F_mnd[ij] = Convert.ToDouble(xy);
                            ij++;
                        }
                    }
                    catch
                    {
                    }

                    ini_deb_variant.Add(dbt_v);
                }
            }
            else
            {

                FileStream fs = new FileStream(fnm, FileMode.Create);
                XmlWriter w = XmlWriter.Create(fs);
                w.WriteStartDocument();
                w.WriteStartElement("Debiet_cycli");
                foreach (Debiet_t_ini dbt_v in ini_deb_variant)
                {
                    w.WriteStartElement("cyclus");
                    // The jaar_ attribute is written as "standaard" for every cycle, and the
                    // reader does not look at it.
                    xx = "standaard";
                    w.WriteAttributeString("jaar_", xx);
                    w.WriteStartElement("Debiet_dag");

                    // The writer needs at least 24, 7 and 12 values in F_uur, F_dag and F_mnd;
                    // each value is written with two decimals, invariant.
                    for (int i = 0; i < 24; i++)
                    {
                        xx = "Uur_" + i.ToString("00");
                        w.WriteAttributeString(xx, dbt_v.F_uur[i].ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    w.WriteEndElement();
                    w.WriteStartElement("Debiet_week");
                    for (int i = 0; i < 7; i++)
                    {
                        xx = "Dag_" + i.ToString("00");
                        w.WriteAttributeString(xx, dbt_v.F_dag[i].ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    w.WriteEndElement();

                    w.WriteStartElement("Debiet_maand");
                    for (int i = 0; i < 12; i++)
                    {
                        xx = "Mnd_" + i.ToString("00");
                        w.WriteAttributeString(xx, dbt_v.F_mnd[i].ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
                    }
                    w.WriteEndElement();

                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndDocument();
                w.Flush();
                fs.Close();
            }
            return ini_deb_variant;
        }

        /// <summary>
        /// Reads a number as the program writes it ("." or ","); an empty text gives 0.
        /// </summary>
        public static double Getal(string tekst)
        {
            // Null gives 0.0 as well; the separator handed to Perceel.Verv_puntkomma is
            // Settings.sep.
            if (string.IsNullOrEmpty(tekst)) return 0.0;
            Perceel.Verv_puntkomma(tekst, out string xy, Settings.sep);
            return Convert.ToDouble(xy);
        }

        /// <summary>
        /// Program parameter names whose Voorziening property has another name. Every other name
        /// is the property's name with a small first letter (afv_opp is Afv_opp). led, led2, ovl
        /// and the drains drl, drl2 and drl3 hold the destination's position in the program's list
        /// of facilities; bod_niv is the bottom level above NAP.
        /// </summary>
        private static readonly Dictionary<string, string> param_namen = new Dictionary<string, string>
        {
            { "deb_led", "Dbt_led" }, { "deb_led2", "Dbt_led2" }, { "deb_ovl", "Dbt_ovl" },
            { "elm_len", "Elm_l" }, { "elm_bre", "Elm_b" }, { "elm_hoo", "Elm_h" }, { "elm_tal", "Elm_talud" },
            { "afs_fct", "Afs_c" }, { "opp_brg", "Afs_brg" }, { "inf_he", "Inf_her" },
            { "led", "Bst_nr_a" }, { "led2", "Bst_nr_a2" }, { "ovl", "Bst_nr_o" },
            { "bst_drl", "Bst_drl_1" }, { "bst_drl2", "Bst_drl_2" }, { "bst_drl3", "Bst_drl_3" },
            { "drl", "Bst_nr_drl_1" }, { "drl2", "Bst_nr_drl_2" }, { "drl3", "Bst_nr_drl_3" }, { "bod_niv", "Ref_niv" }
        };

        /// <summary>
        /// Copies the child elements of node (one per parameter) onto the matching properties of
        /// vz_s. Names without a property, and empty or unparsable values, are left out.
        /// </summary>
        public static void Fh_parameters(XmlNode node, Voorziening vz_s)
        {
            // ChildNodes also holds text and comment nodes; their names (#text, #comment) match no
            // property, so they are skipped below.
            foreach (XmlNode par in node.ChildNodes)
            {
                // Names in param_namen map directly; any other name gets a capital first letter.
                // So afv_opp looks for Afv_opp, while deb_led goes through the map to Dbt_led.
                if (!param_namen.TryGetValue(par.Name, out string naam)) naam = char.ToUpper(par.Name[0]) + par.Name.Substring(1);
                // GetProperty finds public properties only, matched case-sensitively; a field of
                // that name does not count.
                System.Reflection.PropertyInfo prop = typeof(Voorziening).GetProperty(naam);
                // An empty value leaves the property as it was, so defaults set before the call
                // survive.
                if (prop == null || par.InnerText == "") continue;
                try
                {
                    object waarde = par.InnerText;
                    if (prop.PropertyType == typeof(double)) waarde = Getal(par.InnerText);
                    // An int drops the decimals of the number: "3.9" gives 3 and "-3.9" gives -3.
                    if (prop.PropertyType == typeof(int)) waarde = (int)Getal(par.InnerText);
                    // Convert.ToBoolean takes "True" or "False" in any letter case; other text
                    // throws, and the catch skips the parameter.
                    if (prop.PropertyType == typeof(bool)) waarde = Convert.ToBoolean(par.InnerText);
                    // Any other property type receives the raw text; a string property accepts it,
                    // and for other types SetValue throws and the parameter is skipped.
                    prop.SetValue(vz_s, waarde, null);
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads the surfaces and facilities of gegevens.xml into variant, numbered (E_nr, from 1)
        /// as the program numbers its result nodes: per active facility its surfaces with an area,
        /// first the regular and standard ones, then the adjusted ones, and then the facility. A
        /// surface belongs to the facility at position "voorziening" in the program's list, or to
        /// every facility when that is -1 or missing; with no active facility the -1 surfaces are
        /// numbered alone and run off out of the system. Destinations become list indices.
        /// </summary>
        public static List<Voorziening> Fh_gegevens(XmlDocument gegevens, string sim_dir, string default_dir, List<Voorziening> variant)
        {
            // The union selects regular, standard and adjusted surfaces in one list;
            // Oppervlakken_toevoegen tells them apart by the name of each node's parent.
            XmlNodeList opp_nodes = gegevens.SelectNodes("//gegevens/afvoerend_oppervlak/oppervlak | //gegevens/afvoerend_oppervlak/standaard/oppervlak | //gegevens/afvoerend_oppervlak/aangepast/oppervlak");
            XmlNodeList vrz_nodes = gegevens.SelectNodes("//gegevens/voorzieningen/voorziening");
            // positie maps a facility's position in the file (from 0, the numbering used by the
            // destination parameters) to its index in variant, or to -1 for an inactive facility.
            int[] positie = new int[vrz_nodes.Count];
            for (int i = 0; i < vrz_nodes.Count; i++)
            {
                XmlElement node = (XmlElement)vrz_nodes[i];
                positie[i] = -1;
                // Only the exact text "True" makes a facility active.
                if (node.GetAttribute("actief") != "True") continue;
                // The surfaces are added first so that variant.Count right after them is the index
                // this facility gets a few lines below. Oppervlakken_toevoegen relies on that for
                // the surfaces' outlet, so nothing may be added to variant between the two calls.
                Oppervlakken_toevoegen(opp_nodes, i, sim_dir, default_dir, variant);
                Voorziening vz_s = new Voorziening { Omschrijving = node.GetAttribute("omschrijving") };
                // Without the attribute Groep is not set here; Fh_balans writes Groep only when it
                // is not null.
                if (node.HasAttribute("groep")) vz_s.Groep = node.GetAttribute("groep");
                Fh_parameters(node, vz_s);
                // Example: facility 0 with one surface and facility 1 with none give the list
                // surface, facility 0, facility 1, and positie {1, 2}.
                positie[i] = variant.Count;
                variant.Add(vz_s);
            }
            // With no active facility, only the surfaces marked -1 or without a voorziening are
            // added, and their runoff leaves the system; surfaces tied to a facility number are
            // not added.
            if (variant.Count == 0)
            {
                Oppervlakken_toevoegen(opp_nodes, -1, sim_dir, default_dir, variant);
            }
            // Destinations are resolved in a second pass because a facility may send water to one
            // that comes later in the file and had no list index yet. With the list above, Bst_led
            // "E" with led 1 on facility 0 becomes Bst_nr_a 2.
            for (int i = 0; i < vrz_nodes.Count; i++)
            {
                if (positie[i] < 0) continue;
                Voorziening vz_s = variant[positie[i]];
                string bst = vz_s.Bst_led;
                // Doel may set the code to null for an outlet to the facility itself, so the code
                // goes by ref through a local and is written back; a property cannot be passed by
                // ref directly.
                vz_s.Bst_nr_a = Doel(ref bst, vz_s.Bst_nr_a, i, positie);
                vz_s.Bst_led = bst;
                bst = vz_s.Bst_led2;
                vz_s.Bst_nr_a2 = Doel(ref bst, vz_s.Bst_nr_a2, i, positie);
                vz_s.Bst_led2 = bst;
                bst = vz_s.Bst_ovl;
                vz_s.Bst_nr_o = Doel(ref bst, vz_s.Bst_nr_o, i, positie);
                vz_s.Bst_ovl = bst;
                bst = vz_s.Bst_drl_1;
                vz_s.Bst_nr_drl_1 = Doel(ref bst, vz_s.Bst_nr_drl_1, i, positie);
                vz_s.Bst_drl_1 = bst;
                bst = vz_s.Bst_drl_2;
                vz_s.Bst_nr_drl_2 = Doel(ref bst, vz_s.Bst_nr_drl_2, i, positie);
                vz_s.Bst_drl_2 = bst;
                bst = vz_s.Bst_drl_3;
                vz_s.Bst_nr_drl_3 = Doel(ref bst, vz_s.Bst_nr_drl_3, i, positie);
                vz_s.Bst_drl_3 = bst;
            }
            // E_nr numbers the whole list from 1, surfaces included: list index i is result number
            // i + 1.
            for (int i = 0; i < variant.Count; i++)
            {
                variant[i].E_nr = i + 1;
            }
            return variant;
        }

        /// <summary>
        /// A destination "E" or "K" with the program's facility position nr gives that facility's
        /// list index, or -1 when it is not active; its own position means no outlet, and clears
        /// bst. Any other code ("R", "O") leaves the system: -1.
        /// </summary>
        private static int Doel(ref string bst, int nr, int eigen, int[] positie)
        {
            // Only "E" and "K" lead to another facility; with any other code, null included, nr is
            // ignored.
            if (bst != "E" && bst != "K") return -1;
            // eigen is the facility's own file position, so an outlet to itself clears the code;
            // for the two emptyings, Relaties then writes no relation.
            if (nr == eigen)
            {
                bst = null;
                return -1;
            }
            // A position outside the file's facilities gives -1, and so does an inactive one,
            // through positie.
            return nr >= 0 && nr < positie.Length ? positie[nr] : -1;
        }

        /// <summary>
        /// Adds the surfaces with an area that belong to facility position vrz (or to every
        /// facility) and sends their runoff to the next list entry, the facility; with vrz -1 it
        /// goes out of the system. Regular surfaces carry their own parameters; standard ones take
        /// them from default/inloop.xml and adjusted ones from inloop.xml in the simulation
        /// folder, the element whose "oppervlak afstroming" equals the description.
        /// </summary>
        private static void Oppervlakken_toevoegen(XmlNodeList opp_nodes, int vrz, string sim_dir, string default_dir, List<Voorziening> variant)
        {
            // eerste marks where this call's surfaces start, so the loop at the end touches only
            // them.
            int eerste = variant.Count;
            foreach (XmlElement node in opp_nodes)
            {
                // A voorziening attribute, when present, must be a whole number; other text throws
                // FormatException out through Fh_gegevens.
                int opp_vrz = node.HasAttribute("voorziening") ? Convert.ToInt32(node.GetAttribute("voorziening")) : -1;
                // A surface joins when its number is vrz or -1, so a -1 surface gets its own copy
                // before every active facility: with two active facilities it appears twice in the
                // list.
                if (opp_vrz != vrz && opp_vrz != -1) continue;
                // Afstroming 1 marks a list entry as a surface; Balans_waarden, Relaties and the
                // result writers treat any other value as a facility. Bst_ovl "O" sends the runoff
                // out of the system and "E" sends it to a facility.
                Voorziening opp = new Voorziening { Omschrijving = node.GetAttribute("omschrijving"), Afstroming = 1, Bst_ovl = vrz < 0 ? "O" : "E" };
                // The parent element decides where the parameters come from: afvoerend_oppervlak
                // for regular surfaces, standaard or aangepast for the others.
                string soort = node.ParentNode.Name;
                if (soort == "afvoerend_oppervlak")
                {
                    Fh_parameters(node, opp);
                }
                else
                {
                    // The standard file is joined with Path.Combine but the adjusted one by plain
                    // concatenation, so sim_dir must end with a directory separator: "sim/" gives
                    // "sim/inloop.xml".
                    string fnm = soort == "standaard" ? Path.Combine(default_dir, "inloop.xml") : sim_dir + "inloop.xml";
                    XmlDocument xDoc = new XmlDocument();
                    // The inloop file is loaded once for each standard or adjusted surface.
                    xDoc.Load(fnm);
                    XmlElement inloop = null;
                    foreach (XmlElement element in xDoc.SelectNodes("//inloop/element"))
                    {
                        // The element's oppervlak and afstroming attributes joined by one space
                        // must equal the surface description exactly, so oppervlak "A" with
                        // afstroming "B" matches "A B". When several match, the last one wins.
                        if (element.GetAttribute("oppervlak") + " " + element.GetAttribute("afstroming") == opp.Omschrijving) inloop = element;
                    }
                    if (inloop == null) throw new InvalidDataException("Oppervlak " + opp.Omschrijving + " ontbreekt in " + fnm);
                    Fh_parameters(inloop, opp);
                    // The area comes from the surface's grootte attribute after the parameters are
                    // set, so an area in the inloop element does not override it; a missing
                    // grootte gives 0 and the surface is then skipped.
                    opp.Afv_opp = Getal(node.GetAttribute("grootte"));
                    opp.Ref_opp = opp.Afv_opp;
                }
                // Surfaces with no positive area, regular ones included, never enter the list.
                if (opp.Afv_opp > 0.0) variant.Add(opp);
            }
            for (int i = eerste; i < variant.Count; i++)
            {
                // variant.Count after the loop is the index the caller gives the facility it adds
                // next, so every surface of this call points at that facility; with vrz -1 the
                // index is -1.
                variant[i].Bst_nr_o = vrz < 0 ? -1 : variant.Count;
            }
        }

        /// <summary>
        /// Reads one storm as the program keeps it: a "bui" element with "belasting" rows whose
        /// "tijd" is the end of the row in minutes and "neerslag" its rain in hundredths of a mm.
        /// With a code, the storm is the "buien/bui" whose "code" has that number (regulier.xml,
        /// extreem.xml); without, the file's only "bui" (a custom storm). The rain of a row is
        /// spread evenly over its minutes and added as one Bui per wet minute (Stap from 0,
        /// Hoogte in mm); duur is the storm's last time.
        /// </summary>
        public static List<Bui> F_h_belasting(string fnm, string code, List<Bui> bui_variant, out int duur)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(fnm);
            // Without a code, the first bui element anywhere in the document is taken.
            XmlNode bui = code == null ? xDoc.SelectSingleNode("//bui") : null;
            if (code != null)
            {
                foreach (XmlElement node in xDoc.SelectNodes("//buien/bui"))
                {
                    // Codes compare as numbers, so "07" matches "7". The last matching bui wins,
                    // and a code that is not a whole number throws.
                    if (Convert.ToInt32(node.GetAttribute("code")) == Convert.ToInt32(code)) bui = node;
                }
            }
            if (bui == null) throw new InvalidDataException("Bui " + code + " ontbreekt in " + fnm);
            // duur starts at 0 and becomes the largest tijd seen, which is also the storm length
            // returned.
            duur = 0;
            foreach (XmlElement rij in bui.SelectNodes("belasting"))
            {
                // Rows are handled in file order; tijd must be a whole number of minutes, and a
                // missing neerslag counts as 0.
                int tijd = Convert.ToInt32(rij.GetAttribute("tijd"));
                double hoogte = Getal(rij.GetAttribute("neerslag")) / 100.0;
                // A row whose time does not pass the previous one adds its rain to the last minute.
                int van = tijd > duur ? duur : Math.Max(duur - 1, 0);
                // Example: rows (tijd 5, neerslag 100) and (tijd 10, neerslag 250) give Stap 0 to
                // 4 with 0.2 mm each and Stap 5 to 9 with 0.5 mm each. A third row (tijd 10,
                // neerslag 50) then adds one more Bui at Stap 9 with 0.5 mm, next to the one
                // already there.
                int aant = Math.Max(tijd - duur, 1);
                // A dry row adds no Bui but still moves duur on, so the next row starts after the
                // dry minutes.
                for (int m = 0; m < aant && hoogte > 0.0; m++)
                {
                    bui_variant.Add(new Bui { Stap = van + m, Hoogte = hoogte / aant });
                }
                duur = Math.Max(tijd, duur);
            }
            return bui_variant;
        }

        /// <summary>
        /// Reads a rain series file (.r05, .r10, .r15 or .r60: the step in minutes). The header's
        /// fields split on "*" hold the divisor of the values (field 2) and the start date
        /// yyyyMMdd (end of field 3); the rest is values split on white space: a positive value
        /// is the rain of one step, 0 a dry step and -n that many dry steps. Only the steps from
        /// datum_begin to datum_eind ("yyyy MM dd", both days included, when given) are kept:
        /// one Bui per wet step, Stap counted from begin, Hoogte in mm.
        /// </summary>
        public static List<Bui> F_h_reeks(string fnm, string datum_begin, string datum_eind, List<Bui> bui_variant, out DateTime begin, out int delta_t, out int aant_stap)
        {
            // The extension's digits after ".r" give the step, so ".r15" gives 15; an extension of
            // another form throws.
            delta_t = Convert.ToInt32(Path.GetExtension(fnm).Substring(2));
            string kop;
            string romp;
            using (StreamReader sr = new StreamReader(fnm))
            {
                kop = sr.ReadLine();
                romp = sr.ReadToEnd();
            }
            // Spaces are removed before splitting and empty fields dropped, so field numbers count
            // only non-empty fields.
            string[] velden = kop.Replace(" ", "").Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
            double factor = Getal(velden[2]);
            // The last eight characters of field 3 are the start date; fields 2 and 3 must exist.
            DateTime start = DateTime.ParseExact(velden[3].Substring(velden[3].Length - 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            int eerste = 0;
            int laatste = int.MaxValue;
            if (DateTime.TryParseExact(datum_begin, "yyyy MM dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime datum))
            {
                // eerste is the step at the begin date: minutes since the series start divided by
                // delta_t, cut to a whole step and never below 0. A begin one day after the start
                // with delta_t 15 gives 1440 / 15 = 96.
                eerste = Math.Max(0, (int)((datum - start).TotalMinutes / delta_t));
            }
            if (DateTime.TryParseExact(datum_eind, "yyyy MM dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out datum))
            {
                // laatste is the first step after the end day, so the whole end day is kept. An
                // end one day after the start with delta_t 15 gives 2880 / 15 = 192, which with
                // the begin above keeps steps 96 to 191. Without a date that parses, the series
                // runs to its end.
                laatste = (int)((datum.AddDays(1) - start).TotalMinutes / delta_t);
            }
            int stap = 0;
            // Splitting on null separators splits on any white space, so line breaks and runs of
            // spaces between values do not matter.
            foreach (string woord in romp.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                double waarde = Getal(woord);
                // A value of -4 moves four steps on without adding rain; a fractional negative is
                // cut to whole steps.
                if (waarde < 0.0)
                {
                    stap += (int)-waarde;
                    continue;
                }
                // Stap is relative to eerste, and Hoogte is the value divided by the header's
                // divisor: a value of 25 with divisor 100 gives 0.25. A 0 just moves one step on.
                if (waarde > 0.0 && stap >= eerste && stap < laatste) bui_variant.Add(new Bui { Stap = stap - eerste, Hoogte = waarde / factor });
                stap++;
            }
            // aant_stap counts the window's steps up to the series' end: 300 steps with eerste 96
            // and laatste 192 give 96. An end before the start, or a begin after the end, gives 0.
            aant_stap = Math.Max(Math.Min(stap, laatste) - eerste, 0);
            // begin is the clock time of step 0 of the returned list.
            begin = start.AddMinutes((double)eerste * delta_t);
            return bui_variant;
        }

        /// <summary>
        /// Writes the water balance (m3) as the program reads it: Resultaat/Voorziening @nr with
        /// Omschrijving, Groep when set, the Inl. values of a surface or the Vrz. values of a
        /// facility, and Bal.dif, what came in less all that is accounted for.
        /// </summary>
        public static void Fh_balans(string fnm, List<Voorziening> variant, double[,] uitstroom)
        {
            // FileMode.Create replaces an earlier result file.
            FileStream fs = new FileStream(fnm, FileMode.Create);
            XmlWriter w = XmlWriter.Create(fs, new XmlWriterSettings { Indent = true });
            w.WriteStartDocument();
            w.WriteStartElement("Resultaat");
            for (int i = 0; i < variant.Count; i++)
            {
                Voorziening vz_s = variant[i];
                // Row i of uitstroom belongs to list entry i, so uitstroom needs at least as many
                // rows as variant, and six columns for facilities.
                Balans_waarden(vz_s, uitstroom, i, out string[] namen, out double[] waarden);
                w.WriteStartElement("Voorziening");
                w.WriteAttributeString("nr", vz_s.E_nr.ToString());
                w.WriteElementString("Omschrijving", vz_s.Omschrijving);
                if (vz_s.Groep != null) w.WriteElementString("Groep", vz_s.Groep);
                for (int j = 0; j < namen.Length; j++)
                {
                    // Every value goes through Tekst, so it has four decimals in the invariant
                    // culture.
                    w.WriteElementString(namen[j], Tekst(waarden[j]));
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteEndDocument();
            w.Flush();
            fs.Close();
        }

        /// <summary>
        /// The balance names and values (m3) of list entry i so far: the Inl. values of a surface
        /// or the Vrz. values of a facility, and last Bal.dif, what came in less all that is
        /// accounted for.
        /// </summary>
        private static void Balans_waarden(Voorziening vz_s, double[,] uitstroom, int i, out string[] namen, out double[] waarden)
        {
            // fm3 turns a value in mm over the area into m3: 2 mm over 500 m2 gives 500 / 1000 * 2
            // = 1 m3.
            double fm3 = vz_s.Afv_opp / 1000.0;
            if (vz_s.Afstroming == 1)
            {
                namen = new string[] { "Inl.nsl", "Inl.vcht", "Inl.vdp", "Inl.inf", "Inl.brg", "Inl.ovl", "Bal.dif" };
                // Inl.brg adds Opp_brg and Not_afs before converting. Inl.ovl sums Bestemming_tot,
                // Rwzi, Opp_water and Rest_tot as they are, without fm3.
                waarden = new double[] { vz_s.Tot_in, vz_s.Afs_vocht * fm3, vz_s.Atmosfeer, vz_s.Bodem, (vz_s.Opp_brg + vz_s.Not_afs) * fm3, vz_s.Bestemming_tot + vz_s.Rwzi + vz_s.Opp_water + vz_s.Rest_tot, 0.0 };
            }
            else
            {
                namen = new string[] { "Vrz.in", "Vrz.vcht", "Vrz.vdp", "Vrz.inf", "Vrz.led1", "Vrz.led2", "Vrz.drl1", "Vrz.drl2", "Vrz.drl3", "Vrz.brg_sys", "Vrz.ovl", "Bal.dif", "Vrz.drl" };
                // uitstroom columns 0 and 1 are emptying 1 and 2, column 2 is the overflow, and
                // columns 3 to 5 are drains 1 to 3; Vrz.brg_sys is the facility's Act_vol.
                // Vrz.drl, the sum of the drains, comes after Bal.dif, so it is not subtracted a
                // second time.
                waarden = new double[] { vz_s.Tot_in, vz_s.Afs_vocht * fm3, vz_s.Atmosfeer, vz_s.Bodem, uitstroom[i, 0], uitstroom[i, 1], uitstroom[i, 3], uitstroom[i, 4], uitstroom[i, 5], vz_s.Act_vol, uitstroom[i, 2], 0.0, uitstroom[i, 3] + uitstroom[i, 4] + uitstroom[i, 5] };
            }
            // Bal.dif is the first value less every value between it and Bal.dif. A facility with
            // in 10, vcht 1, vdp 0.5, led1 3, brg_sys 4, ovl 1 and the rest 0 gives 0.5.
            int dif = Array.IndexOf(namen, "Bal.dif");
            waarden[dif] = waarden[0];
            for (int j = 1; j < dif; j++)
            {
                waarden[dif] -= waarden[j];
            }
        }

        /// <summary>
        /// A number as the program reads result files: invariant, four decimals.
        /// </summary>
        private static string Tekst(double waarde)
        {
            // For example, 1.23456 gives "1.2346" and 2 gives "2.0000", whatever the current
            // culture.
            return waarde.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Opens a result file that is written step by step, with its root element. Disposing the
        /// writer closes the root and the file.
        /// </summary>
        public static XmlWriter Fh_openen(string fnm, string wortel)
        {
            // Indentation puts each element on its own line; the caller writes the steps and must
            // dispose of the writer.
            XmlWriter w = XmlWriter.Create(fnm, new XmlWriterSettings { Indent = true });
            w.WriteStartDocument();
            w.WriteStartElement(wortel);
            return w;
        }

        /// <summary>
        /// Writes the state after minuten minutes of a storm as the program reads it from
        /// g_hoogte_&lt;code&gt;.xml: a Tijdstap whose first attribute is the time in seconds (the
        /// program divides it by 60 for the minute), with per list entry a Voorziening @nr whose
        /// attributes hold the balance values (m3) so far.
        /// </summary>
        public static void Fh_hoogte_stap(XmlWriter w, List<Voorziening> variant, double[,] uitstroom, double minuten)
        {
            w.WriteStartElement("Tijdstap");
            // Minutes become whole seconds, rounded by Convert.ToInt64 (halves to even), so 2.5
            // minutes gives 150.
            w.WriteAttributeString("tijd", Convert.ToInt64(minuten * 60.0).ToString());
            for (int i = 0; i < variant.Count; i++)
            {
                // The values are the running totals from Balans_waarden at this moment, with the
                // same names and order as Fh_balans; here they are attributes rather than
                // elements.
                Balans_waarden(variant[i], uitstroom, i, out string[] namen, out double[] waarden);
                w.WriteStartElement("Voorziening");
                w.WriteAttributeString("nr", variant[i].E_nr.ToString());
                for (int j = 0; j < namen.Length; j++)
                {
                    w.WriteAttributeString(namen[j], Tekst(waarden[j]));
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// The relations of a run: per facility its emptying 1 and 2 when they have a destination,
        /// its overflow and its drains to another facility, as { list index, column of uitstroom }.
        /// Their number is the position from 1, their type the column plus 1 (1 emptying 1, 2
        /// emptying 2, 3 overflow), for drains 1 to 3 the types 6 to 8.
        /// </summary>
        private static List<int[]> Relaties(List<Voorziening> variant)
        {
            List<int[]> relaties = new List<int[]>();
            for (int i = 0; i < variant.Count; i++)
            {
                // Surfaces have no relations.
                if (variant[i].Afstroming == 1) continue;
                // An emptying counts only with a destination code, and Doel set that code to null
                // for an outlet to the facility itself. A code such as "R" keeps the relation,
                // with no facility at its end.
                if (variant[i].Bst_led != null) relaties.Add(new int[] { i, 0 });
                if (variant[i].Bst_led2 != null) relaties.Add(new int[] { i, 1 });
                // The overflow is a relation for every facility, even when it leaves the system.
                relaties.Add(new int[] { i, 2 });
                // A drain counts only when it reaches an active facility. Example: a facility with
                // Bst_led "E", no Bst_led2 and drain 1 to a facility gives { i, 0 }, { i, 2 }, {
                // i, 3 }, numbered on in list order.
                if ((variant[i].Bst_drl_1 == "E" || variant[i].Bst_drl_1 == "K") && variant[i].Bst_nr_drl_1 >= 0) relaties.Add(new int[] { i, 3 });
                if ((variant[i].Bst_drl_2 == "E" || variant[i].Bst_drl_2 == "K") && variant[i].Bst_nr_drl_2 >= 0) relaties.Add(new int[] { i, 4 });
                if ((variant[i].Bst_drl_3 == "E" || variant[i].Bst_drl_3 == "K") && variant[i].Bst_nr_drl_3 >= 0) relaties.Add(new int[] { i, 5 });
            }
            return relaties;
        }

        /// <summary>
        /// Writes the flow over each relation after minuten minutes, as the program reads it from
        /// g_debiet_&lt;code&gt;.xml: a Tijdstap with per relation a Relatie_ @nr_rel, @dbt_act the
        /// volume (m3) of the last step and @dbt_vol the volume so far. vorig holds the outflow
        /// of the previous call and is updated.
        /// </summary>
        public static void Fh_debiet_stap(XmlWriter w, List<Voorziening> variant, double[,] uitstroom, double[,] vorig, double minuten)
        {
            w.WriteStartElement("Tijdstap");
            w.WriteAttributeString("tijd", Convert.ToInt64(minuten * 60.0).ToString());
            // The relations are rebuilt on each call from variant, so their numbers match
            // Fh_relaties as long as the destinations in variant do not change between calls.
            List<int[]> relaties = Relaties(variant);
            for (int r = 0; r < relaties.Count; r++)
            {
                int i = relaties[r][0];
                int k = relaties[r][1];
                w.WriteStartElement("Relatie_");
                w.WriteAttributeString("nr_rel", (r + 1).ToString());
                // dbt_act is the growth since the previous call, so 2.0 then 2.75 gives 0.75.
                // vorig must start at 0, as a new array does, so that the first step reports the
                // whole volume.
                w.WriteAttributeString("dbt_act", Tekst(uitstroom[i, k] - vorig[i, k]));
                w.WriteAttributeString("dbt_vol", Tekst(uitstroom[i, k]));
                w.WriteEndElement();
                // Updating vorig after writing keeps the next call's difference right.
                vorig[i, k] = uitstroom[i, k];
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Writes the relations (cntr_rel_*.xml) as the program reads them: Relaties/Gegevens_
        /// with @Rel_nr, @Rel_van and @Rel_naar (result numbers E_nr; -1 out of the system),
        /// @Rel_type, and @Rel_interactie 99, which the program takes as a relation the engine
        /// reports, and @Rel_drl 99 for a drain, else 0.
        /// </summary>
        public static void Fh_relaties(string fnm, List<Voorziening> variant)
        {
            using (XmlWriter w = Fh_openen(fnm, "Relaties"))
            {
                List<int[]> relaties = Relaties(variant);
                for (int r = 0; r < relaties.Count; r++)
                {
                    Voorziening vz_s = variant[relaties[r][0]];
                    // doel is ordered like the uitstroom columns, so the relation's column picks
                    // its destination.
                    int[] doel = { vz_s.Bst_nr_a, vz_s.Bst_nr_a2, vz_s.Bst_nr_o, vz_s.Bst_nr_drl_1, vz_s.Bst_nr_drl_2, vz_s.Bst_nr_drl_3 };
                    int kolom = relaties[r][1];
                    int naar = doel[kolom];
                    w.WriteStartElement("Gegevens_");
                    w.WriteAttributeString("Rel_nr", (r + 1).ToString());
                    w.WriteAttributeString("Rel_van", vz_s.E_nr.ToString());
                    // Destinations are list indices set by Doel or Oppervlakken_toevoegen; the
                    // file holds their E_nr, or -1 for out of the system.
                    w.WriteAttributeString("Rel_naar", (naar >= 0 ? variant[naar].E_nr : -1).ToString());
                    // Columns 0 to 2 give types 1 to 3, and columns 3 to 5 give types 6 to 8:
                    // drain 2, in column 4, is type 7.
                    w.WriteAttributeString("Rel_type", (kolom < 3 ? kolom + 1 : kolom + 3).ToString());
                    w.WriteAttributeString("Rel_interactie", "99");
                    w.WriteAttributeString("Rel_drl", kolom < 3 ? "0" : "99");
                    w.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the volume (m3) over each relation of a rain series (cntr_rel_vol_r00.xml):
        /// Resultaten/Relatie @nr with Rel_vol.
        /// </summary>
        public static void Fh_relatie_vol(string fnm, List<Voorziening> variant, double[,] uitstroom)
        {
            using (XmlWriter w = Fh_openen(fnm, "Resultaten"))
            {
                List<int[]> relaties = Relaties(variant);
                for (int r = 0; r < relaties.Count; r++)
                {
                    w.WriteStartElement("Relatie");
                    w.WriteAttributeString("nr", (r + 1).ToString());
                    // The volume is that relation's uitstroom cell at the time of the call,
                    // numbered in the same order as Fh_relaties.
                    w.WriteElementString("Rel_vol", Tekst(uitstroom[relaties[r][0], relaties[r][1]]));
                    w.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the overflow events of a rain series (r_ovl_sys.xml) as the program reads them:
        /// per facility an Overstortingen/Overstort_ @Nr_vz (its E_nr, three digits) with one
        /// element per event, in the order of O_frq, whose attributes hold O_frq (the event's
        /// number), O_vol and the peaks O_M15, O_M30, O_M60 (m3), the reference rain N_ref_vol
        /// and its peaks N_ref_M1dT, N_ref_M2dT, N_ref_M4dT (m3 over Ref_opp), O_dat (yyyyMMdd),
        /// the durations O_dnt, O_dbr, N_ref_Dnt, N_ref_Dbr, D_wos, D_last (minutes), Vul_ref
        /// (m3 at the start of the reference rain), O_time (HH:mm) and V_max (largest fill, m3).
        /// </summary>
        public static void Fh_overstortingen(string fnm, List<Voorziening> variant, List<Overstortingen> ovs_variant, List<Neerslag> buien)
        {
            using (XmlWriter w = Fh_openen(fnm, "Overstortingen"))
            {
                foreach (Voorziening vz_s in variant)
                {
                    if (vz_s.Afstroming == 1) continue;
                    // The reference rain is converted over Ref_opp rather than Afv_opp.
                    double fm3 = vz_s.Ref_opp / 1000.0;
                    w.WriteStartElement("Overstort_");
                    w.WriteAttributeString("Nr_vz", vz_s.E_nr.ToString("D3"));
                    // Events belong to a facility when their Ov_nr equals its E_nr, and they keep
                    // the order they have in ovs_variant.
                    foreach (Overstortingen ovs in ovs_variant.FindAll(o => o.Ov_nr == vz_s.E_nr))
                    {
                        // Ov_nsl_ref counts the buien from 1. A value of 0 or less gives a new
                        // Neerslag, so the reference values are its defaults, and a value past the
                        // list's end throws.
                        Neerslag bui = ovs.Ov_nsl_ref > 0 ? buien[ovs.Ov_nsl_ref - 1] : new Neerslag();
                        w.WriteStartElement("Overstorting");
                        w.WriteAttributeString("O_frq", ovs.Ov_frq.ToString());
                        w.WriteAttributeString("O_vol", Tekst(ovs.Ov_vol));
                        w.WriteAttributeString("O_M15", Tekst(ovs.Ov_max15));
                        w.WriteAttributeString("O_M30", Tekst(ovs.Ov_max30));
                        w.WriteAttributeString("O_M60", Tekst(ovs.Ov_max60));
                        w.WriteAttributeString("N_ref_vol", Tekst(bui.Vol_bui * fm3));
                        w.WriteAttributeString("N_ref_M1dT", Tekst(bui.Max_bui_15 * fm3));
                        w.WriteAttributeString("N_ref_M2dT", Tekst(bui.Max_bui_30 * fm3));
                        w.WriteAttributeString("N_ref_M4dT", Tekst(bui.Max_bui_60 * fm3));
                        w.WriteAttributeString("O_dat", ovs.Ov_dat);
                        w.WriteAttributeString("O_dnt", ovs.Ov_duur_netto.ToString());
                        w.WriteAttributeString("O_dbr", ovs.Ov_duur_bruto.ToString());
                        w.WriteAttributeString("N_ref_Dnt", bui.Bui_duur_netto.ToString());
                        w.WriteAttributeString("N_ref_Dbr", bui.Bui_duur_bruto.ToString());
                        w.WriteAttributeString("Vul_ref", Tekst(ovs.Ov_vulling_ref));
                        w.WriteAttributeString("D_wos", Tekst(ovs.Ov_duur_wos));
                        w.WriteAttributeString("D_last", Tekst(ovs.Ov_duur_last));
                        w.WriteAttributeString("O_time", ovs.Ov_time);
                        w.WriteAttributeString("V_max", Tekst(ovs.Ov_vul_max));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the level events of a rain series (r_niv_sys.xml) as the program reads them:
        /// per facility a Nivo_overschrijdingen/Nivo_ @Nr_vrz (its E_nr, three digits) with one
        /// element per event, in the order of N_frq, whose attributes hold N_frq (the event's
        /// number), N_dat (yyyyMMdd), the durations N_dnt and N_dbr (minutes), N_time (HH:mm,
        /// from the first step after begin) and V_max (largest fill, m3).
        /// </summary>
        public static void Fh_nivo(string fnm, List<Voorziening> variant, List<Vul_sys_geb> niv_variant, DateTime begin, double delta_t)
        {
            using (XmlWriter w = Fh_openen(fnm, "Nivo_overschrijdingen"))
            {
                foreach (Voorziening vz_s in variant)
                {
                    if (vz_s.Afstroming == 1) continue;
                    w.WriteStartElement("Nivo_");
                    w.WriteAttributeString("Nr_vrz", vz_s.E_nr.ToString("D3"));
                    foreach (Vul_sys_geb niv in niv_variant.FindAll(n => n.Vz_nr == vz_s.E_nr))
                    {
                        w.WriteStartElement("Overschrijding");
                        w.WriteAttributeString("N_frq", niv.Vul_frq.ToString());
                        w.WriteAttributeString("N_dat", niv.Vul_dat);
                        w.WriteAttributeString("N_dnt", niv.Vul_duur_netto.ToString());
                        w.WriteAttributeString("N_dbr", niv.Vul_duur_bruto.ToString());
                        // N_time is begin plus Vul_vak steps of delta_t minutes, clock part only:
                        // Vul_vak 10 with delta_t 15 is 150 minutes after begin, which is "02:30"
                        // when begin is at midnight.
                        w.WriteAttributeString("N_time", begin.AddMinutes(niv.Vul_vak * delta_t).ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
                        w.WriteAttributeString("V_max", Tekst(niv.Vul_max));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
            }
        }
    }
}
