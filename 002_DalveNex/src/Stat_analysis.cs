/*
 * Reads per-site concentration series from one XML file and writes three XML result files to
 * result_dir. Each Vz_conc_ element is a site, and each of its children is a day carrying a day
 * number, a yyyyMMdd date and time values, 24 of which are used per day. The first site fixes the
 * day list, later sites are matched to it by position, and all sites are flattened into hourly and
 * daily-mean arrays. For every activity with positive thresholds, RT_s_ECO_zkt.xml gets monthly
 * day counts per threshold class and expected illness cases. RT_s_ECO.xml and RT_s_ECO_dag.xml
 * list runs above each threshold in the hourly and the daily series.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Globalization;


namespace DalveNex
{
    /// <summary>
    /// Holds only the sep field. All reading, analysis and writing happen inside Analyse_Stat with
    /// local variables, so nothing computed in one call carries over to the next.
    /// </summary>
    public class Stat_analysis
    {
        private string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        public Stat_analysis()
        {
        }
        /// <summary>
        /// Runs the whole pipeline in one call: load, flatten, classify, write three files.
        /// fontein_switch has 12 entries indexed by month minus one; a false month is zeroed in the
        /// class counts, the illness counts and the daily event scan. ziekte_grens[0] holds the
        /// highest class index that has its own probability, and ziekte_grens[1] onward hold the
        /// probability per threshold. grenswaarde needs 10 rows of 6 columns, act_omschrijving
        /// needs 10 entries and blootstelling needs 10 rows of 13 columns. result_dir is joined to
        /// file names by plain concatenation, so it must end with a path separator.
        /// </summary>
        public void Analyse_Stat(string fnm, string result_dir, double[,] grenswaarde, string[] act_omschrijving, double[,] blootstelling, double[] limiet_blootstelling, bool[] fontein_switch ,double[] ziekte_grens)
        {
          
            // fnm                  = filename afhvoeren resultaat stat_dermal
            // result_dir           = resultaat directory simulatie
            // grenswaarde          = grenswaarden (max 6) voor iedere activiteit
            // act_omschrijving     = omschrijving activiteiten 
            // blootstelling        = relatieve blootstelling op de activiteiten jan-dec (0=jr_tot, 1=jan, 2=feb, 3=mrt....12=dec)

            //Load data vanuit xml

            List<Concentratie_t> C_dag = new List<Concentratie_t>();
            // Event list shared by both event files. It is cleared at the start of each threshold,
            // so it only ever holds the events of one site, activity and threshold.
            List<Stat_geb> kans_geb = new List<Stat_geb>();
            int aant_grens = grenswaarde.Length;
            // j is never changed in the code shown, so it stays 0. The first site's values go into
            // row 0 through it, and every event gets it as Vz_nr.
            int j = 0;
            bool first_vz = true;
            string dum = "";
            string cnvert = "";
            // Site numbers in document order, taken from each Vz_conc_ element; position vz here
            // matches row vz in F_tijd and Dag_gem. There is room for 100 sites; a 101st element
            // throws IndexOutOfRangeException, which nothing catches.
            int[] vz_nr = new int[100];
            int vz_aant = 0;
            if (first_vz)
            {
                XmlDocument XMLdoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the input are not
                // fetched while loading.
                XMLdoc.XmlResolver = null;

                // A missing or malformed file makes Load throw. Nothing in this method catches it,
                // so no output file is touched in that case.
                XMLdoc.Load(fnm);
                //	get the root element
                XmlElement root = XMLdoc.DocumentElement;
                // Get atributes via XmlNode

                XmlNodeList nodes;
                XmlNode oNode;
                // Matches every Vz_conc_ element at any depth, in document order, and that order
                // fixes each site's index. nodes is used again below to walk each site's days.
                nodes = root.SelectNodes("//Vz_conc_");
                oNode = root.SelectSingleNode("//Vz_conc_");

                foreach (XmlNode node in nodes)
                {
                    XmlAttributeCollection attColl = node.Attributes;
                    int count = attColl.Count;
                    // Create an XmlAttribute for each attribute
                    XmlAttribute[] attAttr = new XmlAttribute[attColl.Count];
                    int index = 0;// Copy all attributes to the array
                    attColl.CopyTo(attAttr, index);
                    // The first attribute, whatever its name, is taken as the site number. A
                    // non-numeric value, or an element without attributes, throws here and is not
                    // caught.
                    vz_nr[vz_aant] = System.Convert.ToInt32(attAttr[index].Value);
                    vz_aant++;
                }



                // The first site defines the day list: each of its child nodes becomes one
                // Concentratie_t, and later sites are aligned to these by position. If no Vz_conc_
                // element exists, Item(0) returns null and the foreach below throws.
                oNode = nodes.Item(0);
                foreach (XmlNode xn in oNode)
                {
                    Concentratie_t conc = new Concentratie_t();

                    int index = 0;
                    // A failure anywhere in this block is swallowed. conc is then added with only
                    // the fields set before the failure, so its arrays may be null, and later
                    // loops that read it can throw.
                    try
                    {
                        XmlAttributeCollection attColl = xn.Attributes;
                        int count = attColl.Count;
                        // Create an XmlAttribute for each attribute
                        XmlAttribute[] attAttr = new XmlAttribute[count];
                        index = 0;// Copy all attributes to the array
                        attColl.CopyTo(attAttr, index);

                        // Rows are sized for all sites so that later sites can fill their own row.
                        // There are count - 2 columns because the first two attributes are the day
                        // number and the date.
                        conc.F_tijd = new double[vz_aant, count - 2];
                        conc.Dag_gem = new double[vz_aant];

                        // Attribute order is fixed: [0] is the day number and [1] is the date as
                        // yyyyMMdd. For example, "20150307" gives year 2015, month 3 and day 7;
                        // the date needs at least 8 characters.
                        conc.T_dag = System.Convert.ToInt32(attAttr[0].Value);
                        dum = System.Convert.ToString(attAttr[1].Value);
                        conc.Jr_nr = System.Convert.ToInt32(dum.Substring(0, 4));
                        conc.Mnd_nr = System.Convert.ToInt32(dum.Substring(4, 2));
                        conc.Dag_nr = System.Convert.ToInt32(dum.Substring(6, 2));

                        // Every attribute from index 2 on is one time value, stored in column i -
                        // 2.
                        for (int i = 2; i < count; i++)
                        {
                            dum = System.Convert.ToString(attAttr[i].Value);
                            Stat_init.Verv_puntkomma(dum, out cnvert, sep);
                            conc.F_tijd[j, i - 2] = System.Convert.ToDouble(cnvert);
                        }
                        conc.Dag_gem[j] = 0;
                        for (int i = 0; i < count - 2; i++)
                        {
                            conc.Dag_gem[j] = conc.Dag_gem[j] + conc.F_tijd[j, i];
                        }
                        // Daily mean over the value columns: with 26 attributes, the 24 values are
                        // summed and divided by 24.
                        if (count > 0) conc.Dag_gem[j] = conc.Dag_gem[j] / (count - 2);
                    }
                    catch { }

                    // Added outside the try, so the day list keeps one entry per child node; the
                    // positional matching for later sites relies on this.
                    C_dag.Add(conc);
                }

                int tel = C_dag.Count;
                // Fills the rows of sites 1 and up; site 0 was filled above.
                if (vz_aant > 0)
                {
                    //jaarlus
                    for (int jr = 1; jr < vz_aant; jr++)
                    {
                        // jr is a site index here. Site jr's day nodes are written, by position,
                        // into row jr of the matching C_dag entry, with their daily mean.
                        oNode = nodes.Item(jr);
                        // ii counts this site's day nodes and indexes C_dag, so site jr's n-th
                        // child is matched with the first site's n-th day.
                        int ii = 0;

                        //dag
                        foreach (XmlNode xn in oNode)
                        {
                            int index = 0;
                            try
                            {
                                XmlAttributeCollection attColl = xn.Attributes;
                                int count = attColl.Count;
                                // Create an XmlAttribute for each attribute
                                XmlAttribute[] attAttr = new XmlAttribute[count];
                                index = 0;// Copy all attributes to the array
                                attColl.CopyTo(attAttr, index);

                                // Day number of this site's node, compared with the first site's
                                // day at the same position.
                                int dag = System.Convert.ToInt32(attAttr[0].Value);
                                // A day number that differs from the first site's day at the same
                                // position stops reading this site. Its remaining days keep the
                                // zeros the arrays started with.
                                if (dag != C_dag[ii].T_dag) break;

                                for (int d = 2; d < count; d++)
                                {
                                    dum = System.Convert.ToString(attAttr[d].Value);
                                    Stat_init.Verv_puntkomma(dum, out cnvert, sep);
                                    C_dag[ii].F_tijd[jr, d - 2] = System.Convert.ToDouble(cnvert);
                                    // Dag_gem[jr] starts at 0 from array creation and gains value
                                    // / (count - 2) for each value. This gives the same mean as
                                    // summing first: 24 values of 2.0 add up to 24 × 2 / 24 = 2.0.
                                    C_dag[ii].Dag_gem[jr] += C_dag[ii].F_tijd[jr, d - 2] / (count - 2);
                                }
                            }
                            catch { }
                            // Also reached after a swallowed failure, so positions stay aligned
                            // with C_dag. A site with more day nodes than the first makes
                            // C_dag[ii] throw for the extra nodes; that is swallowed too.
                            ii++;
                        }
                    }
                }
            }
            //--------------------------------------------------einde laden
            // Analyse
          
                int tel_ = C_dag.Count;
                // Per-day lookups filled below, indexed by day position k: the date string, the
                // month 1-12 and a 1-based year counter.
                string[] date = new string[tel_];
                int[] date_month = new int[tel_];
                int[] jaar = new int[tel_];
                int k = 0;
                // Start index of the current day in the hourly arrays; it advances by 24 per day.
                int tot_tijd = 0;
                // prev_jaar starts at -1 so the first day always counts as a new year and jr_tel
                // becomes 1. Year counters therefore start at 1, and the per-year arrays below
                // leave row 0 either for totals or unfilled.
                int prev_jaar = -1;
                int jr_tel = 0;
                // Site × hour and site × day arrays, each with one spare row and column. The
                // hourly array assumes 24 values per day.
                double[,] tijd_blst_vz = new double[vz_aant + 1, (tel_ * 24) + 1];
                double[,] dag_blst_vz = new double[vz_aant + 1, tel_ + 1];
                // Maps a year counter to its calendar year. With 150 slots, counters up to 149
                // fit.
                int[] jrs = new int[150];


                foreach (Concentratie_t C in C_dag)
                {
                    // The format "00" pads to at least two digits and leaves longer numbers whole,
                    // so 2015, 3, 7 gives "20150307". This string becomes the event date in both
                    // event files.
                    date[k] = C.Jr_nr.ToString("00") + C.Mnd_nr.ToString("00") + C.Dag_nr.ToString("00");
                    date_month[k] = C.Mnd_nr;
                    jaar[k] = jr_tel;

                    // The counter rises whenever the calendar year differs from the previous
                    // day's, so days must be grouped by year. A year seen again after another year
                    // gets a new counter.
                    if (C.Jr_nr != prev_jaar)
                    {
                        jr_tel++;
                        prev_jaar = C.Jr_nr;
                    }
                    // Assigned after the possible increment, so the first day of a new year
                    // already carries the new counter; the assignment above is overwritten.
                    jaar[k] = jr_tel;

                    // Rewritten for every day of that year counter; each write stores the same
                    // calendar year.
                    jrs[jr_tel] = C.Jr_nr;

                    for (int vz = 0; vz < vz_aant; vz++)
                    {

                        // Copies the first 24 values of this day for each site. A day with fewer
                        // than 24 values, or whose arrays were never created, throws here and is
                        // not caught.
                        for (int i = 0; i < 24; i++)
                        {
                            tijd_blst_vz[vz, tot_tijd + i] = C.F_tijd[vz, i];
                        }

                        // Daily mean per site and day. This series feeds the class counts, the
                        // illness estimates and the daily event file.
                        dag_blst_vz[vz, k] = C.Dag_gem[vz];
                    }

                    tot_tijd = tot_tijd + 24;
                    k++;
                }
                // Undoes the last increments, so k becomes the index of the last day and tot_tijd
                // the first hour of that day. With 3 days the loop ends at k = 3 and tot_tijd =
                // 72, leaving k = 2 and tot_tijd = 48.
                tot_tijd = tot_tijd - 24;
                k = k - 1;

                int[] grens_aant;
                double[,] act_grens;
                // grens_aant[act] is the number of positive thresholds of activity act, and
                // act_grens[act, c] is threshold c. Column 0 is left at 0, so class 0 means below
                // the first threshold. Columns run from 0 to 5, so at most five positive
                // thresholds per row fit.
                grens_aant = new int[11];
                act_grens = new double[11,6];
                // Only the first 10 activities are read, in every section.
                for (int act = 0; act < 10; act++)
                {
                    grens_aant[act] = 0;

                    for (int i = 0; i < 6; i++)
                    {
                        // Zero and negative thresholds are dropped, and the rest are packed from
                        // column 1 in their original order. A row {5, 0, 10, 20, 0, 0} gives
                        // thresholds 5, 10 and 20 in columns 1-3, with grens_aant 3.
                        // Classification below assumes the thresholds ascend.
                        if (grenswaarde[act, i] > 0)
                        {
                            act_grens[act, grens_aant[act] + 1] = grenswaarde[act, i];
                            grens_aant[act]++;
                        }
                    }
                }

                //--------------------------
                string url = result_dir + "RT_s_ECO_zkt.xml";
                // The existing file is deleted first. File.Delete does not fail when the file is
                // absent, but it does fail when the directory is missing.
                File.Delete(url);
                // The stream is closed only after the writer has been flushed, once both sections
                // are written.
                FileStream fs = new FileStream(url, FileMode.Create);

                // Default writer settings, so the output is UTF-8 without indentation.
                XmlWriter w = XmlWriter.Create(fs);
                int maand;

                w.WriteStartDocument();
                // Root element holding two sections: day counts per class, then illness estimates.
                w.WriteStartElement("Resultaten");


                // Output verdeling concentraties
                // __________________________________________________________________________________________
                w.WriteStartElement("Verdeling_concentraties_vz");

                int d_jr;

                //Voorziening lus
                for (int vz = 0; vz < vz_aant; vz++)
                {
                    w.WriteStartElement("Voorziening_");
                    // Site number from the input, padded to three digits.
                    w.WriteAttributeString("Vrz", vz_nr[vz].ToString("000"));

                    //Activiteit lus
                    for (int act = 0; act < 10; act++)
                    {
                        // Activities whose thresholds are all non-positive produce no element in
                        // any section.
                        if (grens_aant[act] > 0)
                        {
                            int[,,] aant_grens_dag;
                            // Indexed by [year counter, month 1-12, class 0-10]. It is recreated
                            // for every activity, so counts never carry over.
                            aant_grens_dag = new int[150, 13, 11];

                            //dagteller
                            for (int dt = 0; dt <= k; dt++)
                            {
                                maand = date_month[dt];
                                d_jr = jaar[dt];
                                double actw = dag_blst_vz[vz, dt];
                                // Days in months switched off in fontein_switch count as zero
                                // concentration.
                                if(!(fontein_switch[maand-1]))  actw = 0;
                                int oms = 0;
                                int str = 0;
                                // Class of the day: 0 below the first threshold, grens_aant above
                                // the last one, otherwise the index of the highest threshold
                                // strictly below the value. With thresholds 5, 10 and 20: 3 gives
                                // 0, 5 gives 0, 10 gives 1, 12 gives 2, 20 gives 2 and 25 gives 3.
                                if (actw < act_grens[act, 1])
                                {
                                    oms = 0;
                                }
                                else
                                {
                                    if (actw > act_grens[act, grens_aant[act]])
                                    {
                                        oms = grens_aant[act];
                                        str = oms;
                                    }
                                    else
                                    {
                                        // Walks up from column 0, whose value is 0. It cannot run
                                        // past the last threshold, because values above it were
                                        // handled by the branch before.
                                        while (act_grens[act, str] < actw)
                                        {
                                            oms = str;
                                            str++;
                                        }
                                    }
                                }
                                // Switched-off months hold 0 in class 0 instead of a count. Their
                                // other classes stay 0, because every such day lands in class 0.
                                if (fontein_switch[maand - 1]) aant_grens_dag[d_jr, maand, oms]++;
                                else aant_grens_dag[d_jr, maand, oms] = 0;
                            }
                            double[,] sub_tot;
                            double[] sub_act;
                            sub_tot = new double[13, 11];
                            sub_act = new double[13];
                            // Sums each month and class over all year counters, for classes 0 to
                            // grens_aant[act].
                            for (int jr = 1; jr <= jr_tel; jr++)
                            {
                                for (int i = 1; i < 13; i++)
                                {
                                    for (int j_ = 0; j_ <= grens_aant[act]; j_++)
                                    {
                                        sub_tot[i, j_] = sub_tot[i, j_] + aant_grens_dag[jr, i, j_];
                                    }
                                }
                            }

                            // Per-month total over all classes, which is the number of days
                            // counted in that month across all years.
                            for (int i = 1; i < 13; i++)
                            {
                                for (int j_ = 0; j_ <= grens_aant[act]; j_++)
                                {
                                    sub_act[i] = sub_act[i] + sub_tot[i, j_];
                                }
                            }


                            // Element names carry the 1-based activity number, so activity index 0
                            // becomes Activiteit_01.
                            dum = "Activiteit_" + (act + 1).ToString("00");

                            w.WriteStartElement(dum);
                            w.WriteAttributeString("Oms", act_omschrijving[act]);

                            // One block per year counter, then one per class, with the twelve
                            // monthly counts as attributes.
                            for (d_jr = 1; d_jr <= jr_tel; d_jr++)
                            {
                                dum = "Cnc_jr_" + d_jr.ToString("00");

                                w.WriteStartElement(dum);
                                for (int grens = 0; grens <= grens_aant[act]; grens++)
                                {
                                    dum = "Cnc_gr_" + grens.ToString("00");

                                    w.WriteStartElement(dum);
                                    // All numbers are written with G6 and the invariant culture,
                                    // so the decimal separator in the output is '.' regardless of
                                    // sep.
                                    w.WriteAttributeString("jan", aant_grens_dag[d_jr, 1, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("feb", aant_grens_dag[d_jr, 2, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("maa", aant_grens_dag[d_jr, 3, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("apr", aant_grens_dag[d_jr, 4, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("mei", aant_grens_dag[d_jr, 5, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("jun", aant_grens_dag[d_jr, 6, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("jul", aant_grens_dag[d_jr, 7, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("aug", aant_grens_dag[d_jr, 8, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("sep", aant_grens_dag[d_jr, 9, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("okt", aant_grens_dag[d_jr, 10, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("nov", aant_grens_dag[d_jr, 11, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("dec", aant_grens_dag[d_jr, 12, grens].ToString("G6", CultureInfo.InvariantCulture));

                                    w.WriteEndElement();
                                }
                                w.WriteEndElement();
                            }

                            // All-years totals per class, taken from sub_tot.
                            for (int grens = 0; grens <= grens_aant[act]; grens++)
                            {
                                dum = "Cnc_gr_tot" + grens.ToString("00");

                                w.WriteStartElement(dum);
                                w.WriteAttributeString("jan", sub_tot[1, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("feb", sub_tot[2, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("maa", sub_tot[3, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("apr", sub_tot[4, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("mei", sub_tot[5, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("jun", sub_tot[6, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("jul", sub_tot[7, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("aug", sub_tot[8, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("sep", sub_tot[9, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("okt", sub_tot[10, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("nov", sub_tot[11, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("dec", sub_tot[12, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteEndElement();
                            }

                            // All-years, all-classes total per month, taken from sub_act.
                            dum = "Cnc_gr_totaal";

                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", sub_act[1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", sub_act[2].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", sub_act[3].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", sub_act[4].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", sub_act[5].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", sub_act[6].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", sub_act[7].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", sub_act[8].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", sub_act[9].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", sub_act[10].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", sub_act[11].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", sub_act[12].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();

                            w.WriteEndElement();
                        }
                    }
                    // Closes this site's Voorziening_ element. Start and end calls must stay
                    // paired, or later elements nest under the wrong parent.
                    w.WriteEndElement();
                }
                // Closes Verdeling_concentraties_vz.
                w.WriteEndElement();

                // Output verdeling ziektegevallen ECO
                // __________________________________________________________________________________________

                w.WriteStartElement("Ziektegevallen_vz");

                //Voorziening lus
                for (int vz = 0; vz < vz_aant; vz++)
                {
                    // Section two: per site and activity, estimated illness cases derived from a
                    // daily probability that depends on the day's concentration.
                    w.WriteStartElement("Voorziening_");
                    w.WriteAttributeString("Vrz", vz_nr[vz].ToString("000"));
                    //Blootstelling   
                    double[,] bl_act;

                    // activiteit lus
                    for (int act = 0; act < 10; act++)
                    {
                        // Monthly exposure, recreated per activity: [month, 0] for one year and
                        // [month, 1] for all years.
                        bl_act = new double[13, 2];
                        if (grens_aant[act] > 0)
                        {
                            double[,,] ziekt_aant;
                            double[,] ziek_n, ziek_bl;
                            double[] geval_tot;
                            // ziekt_aant [year, month, class] sums the daily probabilities times
                            // the exposure weights. ziek_n [year, month] holds the chance of at
                            // least one case in the month, times the same weights.
                            ziekt_aant = new double[150, 13, 11];
                            ziek_n = new double[150, 13];
                            // Month tracking for the day loop. dag is the number of days in the
                            // current month, maand_eind the position where the next month starts,
                            // dt_t the day within the month, and geval[1] the running product of
                            // daily no-illness chances.
                            int dag = 0;
                            int maand_eind = 0;
                            int dt_t = 0;
                            double[] geval = new double[2];
                            // Highest class with its own probability. Convert.ToInt32 rounds a
                            // fractional value to the nearest integer, with halves going to even.
                            // Classes at or above it all use ziekte_grens[grens_x].
                            int grens_x = Convert.ToInt32(ziekte_grens[0]);

                            //dag
                            for (int dt = 0; dt <= k; dt++)
                            {
                                maand = date_month[dt];
                                d_jr = jaar[dt];

                                // A new month starts at position maand_eind. The series must start
                                // on the first day of a month and run without gaps, since
                                // positions rather than dates decide where months end.
                                if (dt == 0 || dt > maand_eind - 1)
                                {
                                    // Settings.dag_maand[maand] is used as the month's day count
                                    // and is added to maand_eind to find where the next month
                                    // starts.
                                    dag = Settings.dag_maand[maand];
                                    maand_eind = maand_eind + Settings.dag_maand[maand];

                                    dt_t = 0;
                                    geval[1] = 0;

                                    // Leap February: if the day 28 positions after the month's
                                    // first day is still month 2, the month gets one extra day.
                                    // The check is only done when that position lies before k.
                                    if (maand == 2 && dt + 28 < k)
                                    {
                                        if (date_month[dt + 28] == 2)
                                        {
                                            maand_eind = maand_eind + 1;
                                            dag = dag + 1;
                                        }
                                    }
                                    // Shortens a month that is cut off by the end of the data, so
                                    // its last present day still triggers the month-end step. For
                                    // example, February starting at position 31 with k = 40 gives
                                    // maand_eind 59 and dag = 28 - (59 - 40) + 1 = 10, covering
                                    // days 31 to 40.
                                    if (maand_eind > k)
                                    {
                                        dag = dag - (maand_eind - k) + 1;
                                    }

                                }

                                // Day number within the month, 1 on the month's first day.
                                dt_t++;

                                //interpolatie
                                int oms = 0;
                                int str = 0;
                                // Same class rule as in section one, but applied to the daily mean
                                // without the fontein_switch zeroing.
                                if (dag_blst_vz[vz, dt] < act_grens[act,1])
                                {
                                    oms = 0;
                                }
                                else
                                {
                                    if (dag_blst_vz[vz, dt] > act_grens[act,grens_aant[act]])
                                    {
                                        oms = grens_aant[act];
                                        str = oms;
                                    }
                                    else
                                    {
                                        while (act_grens[act,str] < dag_blst_vz[vz, dt])
                                        {
                                            oms = str;
                                            str++;
                                        }
                                    }
                                }
                                // Daily probability, where ziekte_grens[c] belongs to threshold c.
                                // Class 0 uses ziekte_grens[1], classes from grens_x up use
                                // ziekte_grens[grens_x], and others interpolate linearly between
                                // thresholds oms and oms + 1. With thresholds 5, 10, 20 and
                                // ziekte_grens {3, 0.01, 0.02, 0.05}: 3 gives 0.01, 7 gives 0.01 +
                                // 0.01 × 2/5 = 0.014, 12 gives 0.026 and 25 gives 0.05.
                                double grenswrd_ziekt = 0;
                                if (oms == 0) grenswrd_ziekt = ziekte_grens[1];
                                else
                                {
                                    if (oms >= grens_x) grenswrd_ziekt = ziekte_grens[grens_x];
                                    else
                                    {
                                        double Ta = dag_blst_vz[vz, dt];
                                        double Ttrp = act_grens[act,oms];
                                        double T1trp = act_grens[act,oms + 1];
                                        double Z = ziekte_grens[oms];
                                        double Z1 = ziekte_grens[oms + 1];
                                        grenswrd_ziekt = Z + ((Z1 - Z) * (Ta - Ttrp)) / (T1trp - Ttrp);
                                    }
                                }


                                // geval[1] becomes the chance of no illness on every day of the
                                // month so far. The first day sets it to 1 - p, and each further
                                // day multiplies it by 1 - p. For p = 0.01 over 30 days it ends
                                // near 0.740.
                                geval[0] = geval[1];
                                if (dt_t == 1)
                                {
                                    geval[1] = 1 - grenswrd_ziekt;
                                }
                                else
                                {
                                    geval[1] = (1 - grenswrd_ziekt) * geval[0];
                                }

                                // Expected cases per class: daily probability × the activity's
                                // year weight blootstelling[act, 0] × its month weight.
                                // Switched-off months are reset to 0 each day.
                                if (fontein_switch[maand - 1]) ziekt_aant[d_jr, maand, oms] = ziekt_aant[d_jr, maand, oms] + grenswrd_ziekt * blootstelling[act, 0] * blootstelling[act, maand];
                                else ziekt_aant[d_jr, maand, oms] = 0;

                                // On the month's last present day, the chance of at least one case
                                // in the month is stored, times the same weights. With p = 0.01
                                // over 30 days this is 1 - 0.740 = 0.260, against 0.30 from
                                // summing the daily values in ziekt_aant.
                                if (dt_t == dag)
                                {

                                    if (fontein_switch[maand - 1])
                                    {
                                        ziek_n[d_jr, maand] = (1 - geval[1]) * blootstelling[act, 0] * blootstelling[act, maand];
                                    }
                                    else
                                    {
                                        ziek_n[d_jr, maand] = 0;
                                    }
                                }
                            }

                            for (int i = 1; i < 13; i++)
                            {

                                // Exposure days per month: year weight × month weight × days in
                                // the month. Column 1 multiplies this by the number of year
                                // counters.
                                bl_act[i, 0] = blootstelling[act, 0] * blootstelling[act, i] * Settings.dag_maand[i];
                                bl_act[i, 1] = jr_tel * bl_act[i, 0];
                            }
                            double[,] sub_tot;
                            double[] sub_act;
                            sub_tot = new double[13, 11];
                            sub_act = new double[13];
                            geval_tot = new double[13];

                            // sommeer per jaar
                            for (int jr = 1; jr <= jr_tel; jr++)
                            {
                                for (int i = 1; i < 13; i++)
                                {
                                    // Classes 0 to grens_x are summed here and written in this
                                    // section.
                                    for (int j_ = 0; j_ <= grens_x; j_++)
                                    {
                                        sub_tot[i, j_] = sub_tot[i, j_] + ziekt_aant[jr, i, j_];
                                    }
                                    // sub_act sums the per-month at-least-one-case values over all
                                    // years.
                                    sub_act[i] = sub_act[i] + ziek_n[jr, i];
                                }
                            }
                            // einde sommeren

                            for (int i = 1; i < 13; i++)
                            {
                                // geval_tot holds the expected cases per month over all years and
                                // classes.
                                for (int j_ = 0; j_ <= grens_x; j_++)
                                {
                                    geval_tot[i] = geval_tot[i] + sub_tot[i, j_];
                                }
                            }

                            dum = "Activiteit_" + (act + 1).ToString("00");

                            w.WriteStartElement(dum);
                            w.WriteAttributeString("Oms", act_omschrijving[act]);

                            dum = "Blootstelling_maand";

                            // Exposure for one year, taken from bl_act column 0.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", bl_act[1, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", bl_act[2, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", bl_act[3, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", bl_act[4, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", bl_act[5, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", bl_act[6, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", bl_act[7, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", bl_act[8, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", bl_act[9, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", bl_act[10, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", bl_act[11, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", bl_act[12, 0].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();


                            double[] basis_zkt;
                            double[] basis_zkt_;
                            double[,] basis_tot;
                            double[,] basis_totalt;

                            basis_zkt = new double[13];
                            basis_zkt_ = new double[13];
                            basis_tot = new double[150, 13];
                            basis_totalt = new double[150, 13];

                            for (int i = 1; i < 13; i++)
                            {
                                // Baseline cases per month if every day had the class-0
                                // probability ziekte_grens[1]: p × weights × days. For example,
                                // 0.01 × 1 × 1 × 31 = 0.31 for a 31-day month with both weights at
                                // 1.
                                basis_zkt[i] = ziekte_grens[1] * blootstelling[act, 0] * blootstelling[act, i] * Settings.dag_maand[i];
                            }

                            for (int jr = 1; jr <= jr_tel; jr++)
                            {
                                for (int i = 1; i < 13; i++)
                                {
                                    double bl_x = 0;
                                    double dag_xx = Settings.dag_maand[i];
                                    bool is_ = false;
                                    // Leap years are taken as calendar years divisible by 4. In
                                    // those years February gets one more baseline day in both
                                    // totals.
                                    if (jrs[jr] % 4 == 0) is_ = true;
                                    if (i == 2 & is_) { bl_x = ziekte_grens[1] * blootstelling[act, 0] * blootstelling[act, i] * 1; dag_xx++; }

                                    // Baseline chance of at least one case in the month, times the
                                    // weights. With p = 0.01 and 31 days this is 1 - 0.99^31 ≈
                                    // 0.268.
                                    basis_totalt[jr, i] = (1 - Math.Pow((1 - ziekte_grens[1]), dag_xx)) * blootstelling[act, 0] * blootstelling[act, i];
                                    // Row 0 accumulates the all-years total, because year rows
                                    // start at 1.
                                    basis_totalt[0, i] = basis_totalt[0, i] + basis_totalt[jr, i];

                                    // Summed baseline: the monthly value plus the extra leap day
                                    // when it applies.
                                    basis_tot[jr, i] = basis_zkt[i] + bl_x;
                                    basis_tot[0, i] = basis_tot[0, i] + basis_tot[jr, i];
                                }
                            }

                            dum = "Basis_ziektegevallen_maand";

                            // Baseline for one ordinary year, without the leap adjustment.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", basis_zkt[1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", basis_zkt[2].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", basis_zkt[3].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", basis_zkt[4].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", basis_zkt[5].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", basis_zkt[6].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", basis_zkt[7].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", basis_zkt[8].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", basis_zkt[9].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", basis_zkt[10].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", basis_zkt[11].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", basis_zkt[12].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();

                            dum = "Basis_ziektegevallen_maand_alt";

                            // The _alt baseline is written from the first year counter's row only.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", basis_totalt[1, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", basis_totalt[1, 2].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", basis_totalt[1, 3].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", basis_totalt[1, 4].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", basis_totalt[1, 5].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", basis_totalt[1, 6].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", basis_totalt[1, 7].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", basis_totalt[1, 8].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", basis_totalt[1, 9].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", basis_totalt[1, 10].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", basis_totalt[1, 11].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", basis_totalt[1, 12].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();

                            for (int jr = 1; jr <= jr_tel; jr++)
                            {
                                // Per year: expected cases per class, then the at-least-one-case
                                // values as Zkt_jr_alt inside the same year element.
                                dum = "Zkt_jr_" + jr.ToString("00");

                                w.WriteStartElement(dum);
                                for (int grens = 0; grens <= grens_x; grens++)
                                {
                                    dum = "Zkt_gr_" + grens.ToString("00");

                                    w.WriteStartElement(dum);
                                    w.WriteAttributeString("jan", ziekt_aant[jr, 1, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("feb", ziekt_aant[jr, 2, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("maa", ziekt_aant[jr, 3, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("apr", ziekt_aant[jr, 4, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("mei", ziekt_aant[jr, 5, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("jun", ziekt_aant[jr, 6, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("jul", ziekt_aant[jr, 7, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("aug", ziekt_aant[jr, 8, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("sep", ziekt_aant[jr, 9, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("okt", ziekt_aant[jr, 10, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("nov", ziekt_aant[jr, 11, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("dec", ziekt_aant[jr, 12, grens].ToString("G6", CultureInfo.InvariantCulture));
                                    w.WriteEndElement();
                                }

                                dum = "Zkt_jr_alt";

                                w.WriteStartElement(dum);
                                w.WriteAttributeString("jan", ziek_n[jr, 1].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("feb", ziek_n[jr, 2].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("maa", ziek_n[jr, 3].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("apr", ziek_n[jr, 4].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("mei", ziek_n[jr, 5].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("jun", ziek_n[jr, 6].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("jul", ziek_n[jr, 7].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("aug", ziek_n[jr, 8].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("sep", ziek_n[jr, 9].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("okt", ziek_n[jr, 10].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("nov", ziek_n[jr, 11].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("dec", ziek_n[jr, 12].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteEndElement();
                                // Closes Zkt_jr_YY after both its class rows and Zkt_jr_alt.
                                w.WriteEndElement();
                            }

                            dum = "Blootstelling_maand_tot";

                            // Exposure over all years, taken from bl_act column 1.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", bl_act[1, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", bl_act[2, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", bl_act[3, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", bl_act[4, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", bl_act[5, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", bl_act[6, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", bl_act[7, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", bl_act[8, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", bl_act[9, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", bl_act[10, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", bl_act[11, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", bl_act[12, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();


                            // All-years expected cases per class.
                            for (int grens = 0; grens <= grens_x; grens++)
                            {
                                dum = "Zkt_tot_gr_" + grens.ToString("00");
                                w.WriteStartElement(dum);
                                w.WriteAttributeString("jan", sub_tot[1, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("feb", sub_tot[2, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("maa", sub_tot[3, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("apr", sub_tot[4, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("mei", sub_tot[5, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("jun", sub_tot[6, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("jul", sub_tot[7, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("aug", sub_tot[8, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("sep", sub_tot[9, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("okt", sub_tot[10, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("nov", sub_tot[11, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteAttributeString("dec", sub_tot[12, grens].ToString("G6", CultureInfo.InvariantCulture));
                                w.WriteEndElement();
                            }

                            dum =  "Basis_ziektegevallen_tot";

                            // Summed baseline over all years, leap days included.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", basis_tot[0, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", basis_tot[0, 2].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", basis_tot[0, 3].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", basis_tot[0, 4].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", basis_tot[0, 5].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", basis_tot[0, 6].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", basis_tot[0, 7].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", basis_tot[0, 8].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", basis_tot[0, 9].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", basis_tot[0, 10].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", basis_tot[0, 11].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", basis_tot[0, 12].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();

                            dum = "Basis_ziektegevallen_tot_alt";

                            // Summed _alt baseline over all years.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", basis_totalt[0, 1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", basis_totalt[0, 2].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", basis_totalt[0, 3].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", basis_totalt[0, 4].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", basis_totalt[0, 5].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", basis_totalt[0, 6].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", basis_totalt[0, 7].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", basis_totalt[0, 8].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", basis_totalt[0, 9].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", basis_totalt[0, 10].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", basis_totalt[0, 11].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", basis_totalt[0, 12].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();

                            dum = "Zkt_totaal";

                            // Expected cases per month over all years and classes.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", geval_tot[1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", geval_tot[2].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", geval_tot[3].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", geval_tot[4].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", geval_tot[5].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", geval_tot[6].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", geval_tot[7].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", geval_tot[8].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", geval_tot[9].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", geval_tot[10].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", geval_tot[11].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", geval_tot[12].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();

                            dum = "Zkt_totaal_alt";

                            // At-least-one-case values per month, summed over all years.
                            w.WriteStartElement(dum);
                            w.WriteAttributeString("jan", sub_act[1].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("feb", sub_act[2].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("maa", sub_act[3].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("apr", sub_act[4].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("mei", sub_act[5].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jun", sub_act[6].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("jul", sub_act[7].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("aug", sub_act[8].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("sep", sub_act[9].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("okt", sub_act[10].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("nov", sub_act[11].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteAttributeString("dec", sub_act[12].ToString("G6", CultureInfo.InvariantCulture));
                            w.WriteEndElement();
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement();
                }
                // Closes Ziektegevallen_vz; the next end call closes Resultaten.
                w.WriteEndElement();
                //---   
                w.WriteEndElement();

                w.WriteEndDocument();
                // Flush must come before fs.Close, or buffered output may never reach the file.
                w.Flush();

                fs.Close();

                // Gebeurtenissen__________________________________________________________________________

                url = result_dir + "RT_s_ECO.xml";
                // Events on the hourly series go to RT_s_ECO.xml, after any earlier copy is
                // deleted.
                File.Delete(url);
                FileStream fs1 = new FileStream(url, FileMode.Create);

                XmlWriter w1 = XmlWriter.Create(fs1);

                w1.WriteStartDocument();

                w1.WriteStartElement("Gebeurtenissen_vz");

                // Voorziening lus
                for (int vz = 0; vz < vz_aant; vz++)
                {
                    w1.WriteStartElement("Grenswaarden_vrz_");
                    w1.WriteAttributeString("Nr_vz", vz_nr[vz].ToString("000"));
                    // aant_x_50 is the number of below-threshold steps, counted since an event
                    // started, that lets the next above-threshold step close it and open a new
                    // event. At 1, any single step at or below the threshold ends an event, so
                    // each event is one unbroken run above it.
                    int aant_x_50 = 1;
                    int geb_aant = 0;
                    // dag_indx maps an hour to its day position for the event date. bkst_vz is
                    // this site's hourly series, copied out of tijd_blst_vz.
                    int[] dag_indx = new int[tot_tijd + 10];
                    bool geebd = false;
                    int dagtot = 0;
                    double[] bkst_vz = new double[tot_tijd + 10];
                    int ln = 0;
                    int a = 0;
                    int b = 0;
                    int dg = 0;
                    int normd_ = 0;
                    int prev_date = -1;
                    for (int i = 0; i < tot_tijd; i++)
                    {
                        bkst_vz[i] = tijd_blst_vz[vz, i];
                        // Every 24th hour starts a new day, so hour 30 maps to day 1.
                        if (i % 24 == 0)
                        {
                            prev_date++;
                        }
                        dag_indx[i] = prev_date;
                    }

                    // activiteit lus
                    for (int act = 0; act < 10; act++)
                    {
                        // Same activity filter and thresholds as in the first file.
                        if (grens_aant[act] > 0)
                        {
                            dum =  "Activiteit_" + (act + 1).ToString("00");

                            w1.WriteStartElement(dum);
                            w1.WriteAttributeString("A_o", act_omschrijving[act]);

                            // grens lus
                            for (int trp = 0; trp <= grens_aant[act]; trp++)
                            {
                                dum = "Grenswaarden_activiteit_" + (act + 1).ToString("00");
                                w1.WriteStartElement(dum);
                                w1.WriteAttributeString("G_", trp.ToString("00"));
                                // Threshold value, written with G6 and the invariant culture.
                                w1.WriteAttributeString("Gw_", act_grens[act,trp].ToString("G6", CultureInfo.InvariantCulture));
                                // All event state is reset per threshold, so an event never spans
                                // two thresholds.
                                kans_geb.Clear();
                                dg = 0;
                                a = 0;
                                geebd = false;
                                normd_ = 0;
                                ln = 0;
                                dagtot = 0;
                                bool first = true;
                                // Xs holds the values of the running event; -99 marks a
                                // below-threshold step kept inside an event.
                                double[] Xs = new double[tot_tijd + 10];
                                for (int i = 0; i < tot_tijd; i++)
                                {
                                    b = 0;
                                    // Strictly above: a value equal to the threshold counts as
                                    // below.
                                    if (bkst_vz[i] > act_grens[act, trp]) b = 1;

                                    if (b > 0)
                                    {
                                        // Closes the running event once a has reached aant_x_50
                                        // and the event is still open. For the very first event
                                        // kans_geb is empty, so only geebd is set and the start
                                        // branch follows.
                                        if (a >= aant_x_50 && !geebd)
                                        {
                                            double m = 0;
                                            double m1 = 0;
                                            double m2 = 0;
                                            double som = 0;
                                            double som2 = 0;
                                            int wag = 0;
                                            if (dagtot > 0)
                                            {
                                                // wag counts the -99 markers at the end of Xs, which
                                                // are the trailing below steps; they are taken off
                                                // the gross duration.
                                                for (int i2 = dagtot; Xs[i2] == -99; i2--)
                                                {
                                                    wag++;
                                                }
                                                // The remaining markers become 0 so that they add
                                                // nothing to the maxima below.
                                                for (int i2 = 0; i2 < dagtot; i2++)
                                                {
                                                    if (Xs[i2] == -99)
                                                    {
                                                        Xs[i2] = 0;
                                                    }
                                                }
                                            }
                                            // m is the highest single value of the event.
                                            for (int i3 = 0; i3 <= dagtot; i3++)
                                            {
                                                if (Xs[i3] > m) m = Xs[i3];
                                            }

                                            // m1 is the highest sum of two neighbouring entries,
                                            // halved on storage into a two-step mean. When dagtot
                                            // is 1 or less, m is used instead.
                                            if (dagtot > 1)
                                            {
                                                for (int i3 = 0; i3 <= dagtot; i3++)
                                                {
                                                    som2 = Xs[i3] + Xs[i3 + 1];
                                                    if (som2 > m1) m1 = som2;
                                                }
                                            }
                                            else
                                            {
                                                m1 = m;
                                            }

                                            // m2 is the highest sum of four neighbouring entries,
                                            // quartered on storage into a four-step mean. When
                                            // dagtot is 3 or less, m1 is used instead.
                                            if (dagtot > 3)
                                            {
                                                for (int i3 = 0; i3 <= dagtot - 2; i3++)
                                                {
                                                    som = Xs[i3] + Xs[i3 + 1] + Xs[i3 + 2] + Xs[i3 + 3];
                                                    if (som > m2) m2 = som;
                                                }
                                            }
                                            else
                                            {
                                                m2 = m1;
                                            }

                                            // The results go to the last event opened, kans_geb[dg
                                            // - 1]. dg equals the list's count because both grow
                                            // together.
                                            if (kans_geb.Count > 0)
                                            {
                                                kans_geb[dg - 1].Geb_max[0] = m;
                                                kans_geb[dg - 1].Geb_max[1] = m1 / 2;
                                                kans_geb[dg - 1].Geb_max[2] = m2 / 4;
                                                kans_geb[dg - 1].Geb_duur_bruto = normd_ - wag;
                                                kans_geb[dg - 1].Geb_duur_netto = ln;
                                            }
                                            geebd = true;
                                        }
                                        // Opens a new event on the first above step of the series
                                        // or right after a close. With threshold 10 and hourly
                                        // values 8, 12, 15, 9, 11: hour 1 opens event 1 with G_top
                                        // 1, and hour 4 closes it with max 15, a two-step mean of
                                        // (12 + 15)/2 = 13.5 and net and gross durations of 2.
                                        // Hour 4 then opens event 2 with G_top 1.
                                        if (geebd || first)
                                        {
                                            for (int i3 = 0; i3 <= dagtot; i3++)
                                            {
                                                Xs[i3] = 0;
                                            }
                                            // dagtot restarts at 1, so the event's first value
                                            // lands in Xs[2].
                                            dagtot = 1;

                                            Stat_geb geb = new Stat_geb();
                                            geb.Geb_max = new double[10];
                                            dg++;

                                            geb.Vz_nr = j;
                                            // G_top is a, the number of below-threshold steps
                                            // counted since the previous event started, or since
                                            // the series began for the first event.
                                            geb.Geb_Top = a;
                                            geb.Geb_nr = dg;
                                            geb.Geb_datum = date[dag_indx[i]];
                                            double d, h;
                                            // Hour of day: i / 24 is already integer division, so
                                            // hour 30 gives d = 1 and h = 6.
                                            d = i / 24;
                                            d = Math.Floor(d);
                                            h = i - (d * 24);
                                            geb.Geb_Time = Convert.ToInt32(h);

                                            // Counters restart for the new event.
                                            a = 0;
                                            ln = 0;
                                            normd_ = 0;
                                            geebd = false;
                                            first = false;

                                            kans_geb.Add(geb);
                                        }
                                        // ln counts the steps above the threshold (net duration);
                                        // normd_ counts all steps inside the event, including
                                        // markers (gross duration).
                                        ln++;
                                        normd_++;
                                        dagtot++;
                                        Xs[dagtot] = bkst_vz[i];
                                    }
                                    else
                                    {
                                         // Below or equal: extends the gap count.
                                         a++;
                                        // While fewer than aant_x_50 below steps have passed since
                                        // an event began, the step stays inside the event as a -99
                                        // marker, counted in the gross duration only.
                                        if (dg > 0 && a < aant_x_50)
                                        {
                                            normd_++;
                                            dagtot++;
                                            Xs[dagtot] = -99;
                                        }
                                    }
                                }
                                // Closes the last event after the series ends. Here the gross
                                // duration is normd_, without removing trailing markers.
                                if (dagtot > 0)
                                {
                                    double m = 0;
                                    double m1 = 0;
                                    double m2 = 0;
                                    double som = 0;
                                    double som2 = 0;

                                    for (int i = 0; i <= dagtot; i++)
                                    {
                                        if (Xs[i] > m) m = Xs[i];
                                    }

                                    if (dagtot > 1)
                                    {
                                        for (int i = 0; i <= dagtot; i++)
                                        {
                                            som2 = Xs[i] + Xs[i + 1];
                                            if (som2 > m1) m1 = som2;
                                        }
                                    }
                                    else
                                    {
                                        m1 = m;
                                    }

                                    if (dagtot > 3)
                                    {
                                        for (int i = 0; i <= dagtot - 2; i++)
                                        {

                                            som = Xs[i] + Xs[i + 1] + Xs[i + 2] + Xs[i + 3];
                                            if (som > m2) m2 = som;
                                        }
                                    }
                                    else
                                    {
                                        m2 = m1;
                                    }
                                    if (kans_geb.Count > 0)
                                    {
                                        kans_geb[dg - 1].Geb_max[0] = m;
                                        kans_geb[dg - 1].Geb_max[1] = m1 / 2;
                                        kans_geb[dg - 1].Geb_max[2] = m2 / 4;
                                        kans_geb[dg - 1].Geb_duur_bruto = normd_;
                                        kans_geb[dg - 1].Geb_duur_netto = ln;
                                    }
                                }

                                // Writes this threshold's events in the order found.
                                foreach (Stat_geb g in kans_geb)
                                {
                                    w1.WriteStartElement("Gebeurtenis_grenswaarde");
                                    // Numbers are zero-padded to fixed widths: 5 digits for the
                                    // event number and gap, 6 for the durations. Larger values
                                    // print in full.
                                    w1.WriteAttributeString("G_frq", g.Geb_nr.ToString("00000"));
                                    w1.WriteAttributeString("G_top", g.Geb_Top.ToString("00000"));
                                    w1.WriteAttributeString("G_dat", g.Geb_datum);
                                    w1.WriteAttributeString("G_time", g.Geb_Time.ToString("00"));
                                    w1.WriteAttributeString("G_dbr", g.Geb_duur_bruto.ToString("000000"));
                                    w1.WriteAttributeString("G_dnt", g.Geb_duur_netto.ToString("000000"));
                                    w1.WriteAttributeString("G_M1dT", g.Geb_max[0].ToString("G6", CultureInfo.InvariantCulture));
                                    w1.WriteAttributeString("G_M2dT", g.Geb_max[1].ToString("G6", CultureInfo.InvariantCulture));
                                    w1.WriteAttributeString("G_M4dT", g.Geb_max[2].ToString("G6", CultureInfo.InvariantCulture));
                                    w1.WriteEndElement();
                                }

                                // Closes Grenswaarden_activiteit_NN for this threshold.
                                w1.WriteEndElement();
                            }
                            w1.WriteEndElement();
                        }
                    }
                    w1.WriteEndElement();
                }
                w1.WriteEndElement();
                w1.WriteEndDocument();

                // Flushes before the stream is closed, as for the first file.
                w1.Flush();

                fs1.Close();

                //---

                url = result_dir + "RT_s_ECO_dag.xml";
                // Events on the daily means go to RT_s_ECO_dag.xml, found by the same rules as the
                // hourly events, with one day as one step.
                File.Delete(url);
                FileStream fs2 = new FileStream(url, FileMode.Create);

                XmlWriter w2 = XmlWriter.Create(fs2);

                w2.WriteStartDocument();

                w2.WriteStartElement("Gebeurtenissen_vz_dag");

                // Voorziening lus
                for (int vz = 0; vz < vz_aant; vz++)
                {
                    w2.WriteStartElement("Grenswaarden_vrz_");
                    w2.WriteAttributeString("Nr_vz", vz_nr[vz].ToString("000"));
                    int aant_x_50 = 1;
                    int geb_aant = 0;
                    int[] dag_indx = new int[tot_tijd + 10];
                    bool geebd = false;
                    int dagtot = 0;
                    double[] bkst_vz = new double[tot_tijd + 10];
                    int ln = 0;
                    int a = 0;
                    int b = 0;
                    int dg = 0;
                    int normd_ = 0;
                    int prev_date = -1;

                    // Copies all days 0 to k; the day index is the position itself.
                    for (int i = 0; i <= k; i++)
                    {
                        bkst_vz[i] = dag_blst_vz[vz, i];
                        dag_indx[i] = i;
                    }

                    // activiteit lus
                    for (int act = 0; act < 10; act++)
                    {
                        if (grens_aant[act] > 0)
                        {
                            dum = "Activiteit_" + (act + 1).ToString("00");

                            w2.WriteStartElement(dum);
                            w2.WriteAttributeString("A_o", act_omschrijving[act]);

                            // grens lus
                            for (int trp = 0; trp <= grens_aant[act]; trp++)
                            {
                                dum = "Grenswaarden_activiteit_" + (act + 1).ToString("00");
                                w2.WriteStartElement(dum);
                                w2.WriteAttributeString("G_", trp.ToString("00"));
                                w2.WriteAttributeString("Gw_", act_grens[act,trp].ToString("G6", CultureInfo.InvariantCulture));
                                kans_geb.Clear();
                                dg = 0;
                                a = 0;
                                geebd = false;
                                normd_ = 0;
                                ln = 0;
                                dagtot = 0;
                                bool first = true;
                                // Sized for the number of days plus spare room.
                                double[] Xs = new double[k + 10];
                                for (int i = 0; i <= k; i++)
                                {
                                    b = 0;
                                    maand = date_month[i];
                                    int fntn = 0;
                                    // Days in a switched-off month count as 0 for the threshold
                                    // test, so they are never above a threshold of 0 or more.
                                    if (fontein_switch[maand - 1]) fntn = 1;
                                    double d = bkst_vz[i] * fntn;
                                    if (d > act_grens[act, trp]) b = 1;

                                    if (b > 0)
                                    {
                                        // Closing statistics as in the hourly scan, on daily
                                        // means: m1 / 2 is the highest two-day mean and m2 / 4 the
                                        // highest four-day mean.
                                        if (a >= aant_x_50 && !geebd)
                                        {
                                            double m = 0;
                                            double m1 = 0;
                                            double m2 = 0;
                                            double som = 0;
                                            double som2 = 0;
                                            int wag = 0;
                                            if (dagtot > 0)
                                            {
                                                for (int i2 = dagtot; Xs[i2] == -99; i2--)
                                                {
                                                    wag++;
                                                }
                                                for (int i2 = 0; i2 < dagtot; i2++)
                                                {
                                                    if (Xs[i2] == -99)
                                                    {
                                                        Xs[i2] = 0;
                                                    }
                                                }
                                            }
                                            for (int i3 = 0; i3 <= dagtot; i3++)
                                            {
                                                if (Xs[i3] > m) m = Xs[i3];
                                            }

                                            if (dagtot > 1)
                                            {
                                                for (int i3 = 0; i3 <= dagtot; i3++)
                                                {
                                                    som2 = Xs[i3] + Xs[i3 + 1];
                                                    if (som2 > m1) m1 = som2;
                                                }
                                            }
                                            else
                                            {
                                                m1 = m;
                                            }

                                            if (dagtot > 3)
                                            {
                                                for (int i3 = 0; i3 <= dagtot - 2; i3++)
                                                {
                                                    som = Xs[i3] + Xs[i3 + 1] + Xs[i3 + 2] + Xs[i3 + 3];
                                                    if (som > m2) m2 = som;
                                                }
                                            }
                                            else
                                            {
                                                m2 = m1;
                                            }



                                            if (kans_geb.Count > 0)
                                            {
                                                kans_geb[dg - 1].Geb_max[0] = m;
                                                kans_geb[dg - 1].Geb_max[1] = m1 / 2;
                                                kans_geb[dg - 1].Geb_max[2] = m2 / 4;
                                                kans_geb[dg - 1].Geb_duur_bruto = normd_ - wag;
                                                kans_geb[dg - 1].Geb_duur_netto = ln;
                                            }
                                            geebd = true;
                                        }
                                        if (geebd || first)
                                        {
                                            for (int i3 = 0; i3 <= dagtot; i3++)
                                            {
                                                Xs[i3] = 0;
                                            }
                                            dagtot = 1;

                                            Stat_geb geb = new Stat_geb();
                                            geb.Geb_max = new double[10];
                                            dg++;

                                            geb.Vz_nr = j;
                                            geb.Geb_Top = a;
                                            geb.Geb_nr = dg;
                                            geb.Geb_datum = date[dag_indx[i]];
                                            // G_time holds the day position, written with at least
                                            // two digits.
                                            geb.Geb_Time = i;

                                            a = 0;
                                            ln = 0;
                                            normd_ = 0;
                                            geebd = false;
                                            first = false;

                                            kans_geb.Add(geb);
                                        }
                                        ln++;
                                        normd_++;
                                        dagtot++;
                                        Xs[dagtot] = bkst_vz[i];
                                    }
                                    else
                                    {
                                        a++;
                                        if (dg > 0 && a < aant_x_50)
                                        {
                                            normd_++;
                                            dagtot++;
                                            Xs[dagtot] = -99;
                                        }
                                    }
                                }
                                // Closes the last event after the final day.
                                if (dagtot > 0)
                                {
                                    double m = 0;
                                    double m1 = 0;
                                    double m2 = 0;
                                    double som = 0;
                                    double som2 = 0;

                                    for (int i = 0; i <= dagtot; i++)
                                    {
                                        if (Xs[i] > m) m = Xs[i];
                                    }

                                    if (dagtot > 1)
                                    {
                                        for (int i = 0; i <= dagtot; i++)
                                        {
                                            som2 = Xs[i] + Xs[i + 1];
                                            if (som2 > m1) m1 = som2;
                                        }
                                    }
                                    else
                                    {
                                        m1 = m;
                                    }

                                    if (dagtot > 3)
                                    {
                                        for (int i = 0; i <= dagtot - 2; i++)
                                        {

                                            som = Xs[i] + Xs[i + 1] + Xs[i + 2] + Xs[i + 3];
                                            if (som > m2) m2 = som;
                                        }
                                    }
                                    else
                                    {
                                        m2 = m1;
                                    }
                                    if (kans_geb.Count > 0)
                                    {
                                        kans_geb[dg - 1].Geb_max[0] = m;
                                        kans_geb[dg - 1].Geb_max[1] = m1 / 2;
                                        kans_geb[dg - 1].Geb_max[2] = m2 / 4;
                                        kans_geb[dg - 1].Geb_duur_bruto = normd_;
                                        kans_geb[dg - 1].Geb_duur_netto = ln;
                                    }
                                }

                                // Same attributes as in the hourly file, but durations and G_top
                                // are counted in days.
                                foreach (Stat_geb g in kans_geb)
                                {
                                    w2.WriteStartElement("Gebeurtenis_grenswaarde");
                                    w2.WriteAttributeString("G_frq", g.Geb_nr.ToString("00000"));
                                    w2.WriteAttributeString("G_top", g.Geb_Top.ToString("00000"));
                                    w2.WriteAttributeString("G_dat", g.Geb_datum);
                                    w2.WriteAttributeString("G_time", g.Geb_Time.ToString("00"));
                                    w2.WriteAttributeString("G_dbr", g.Geb_duur_bruto.ToString("000000"));
                                    w2.WriteAttributeString("G_dnt", g.Geb_duur_netto.ToString("000000"));
                                    w2.WriteAttributeString("G_M1dT", g.Geb_max[0].ToString("G6", CultureInfo.InvariantCulture));
                                    w2.WriteAttributeString("G_M2dT", g.Geb_max[1].ToString("G6", CultureInfo.InvariantCulture));
                                    w2.WriteAttributeString("G_M4dT", g.Geb_max[2].ToString("G6", CultureInfo.InvariantCulture));
                                    w2.WriteEndElement();
                                }

                                w2.WriteEndElement();
                            }
                            w2.WriteEndElement();
                        }
                    }
                    w2.WriteEndElement();
                }
                w2.WriteEndElement();
                w2.WriteEndDocument();

                // Flushes the writer into the stream before it is closed.
                w2.Flush();

                fs2.Close();
             
        }
    }
}
