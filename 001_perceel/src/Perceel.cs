using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace perceel
{
    /// <summary>
    /// The engine's program class.
    /// </summary>
    public class Perceel
    {
        /// <summary>
        /// The start the program calls with { simulation folder, pipe name }. It runs every load that
        /// gegevens.xml switches on, and a system's discharges, and writes their results into the
        /// simulation folder before it returns. The pipe name is not used. An error is written to
        /// log_perceel.txt in the simulation folder and thrown again, so that the caller marks the
        /// run as failed.
        /// </summary>
        public static void Main(string[] args)
        {
            string sim_dir = Path.GetFullPath(args[0]).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            try
            {
                Utilities.Initialize();
                XmlDocument gegevens = new XmlDocument();
                gegevens.Load(sim_dir + "gegevens.xml");
                // The program keeps a simulation as <projects>/[<group>/]<project>/<tool>/<simulation>
                // and a system as <location>/<tool>/<system>: the projects folder is the nearest one
                // above that holds _reeksen, _buien or _verdampingen, a location two levels up. The
                // program folder, with default/, is the folder the running program was started from.
                string locatie_dir = Path.GetDirectoryName(Path.GetDirectoryName(sim_dir.TrimEnd(Path.DirectorySeparatorChar)));
                string projecten_dir = Path.GetDirectoryName(sim_dir.TrimEnd(Path.DirectorySeparatorChar));
                while (projecten_dir != null && !new[] { "_reeksen", "_buien", "_verdampingen" }.Any(map => Directory.Exists(Path.Combine(projecten_dir, map))))
                    projecten_dir = Path.GetDirectoryName(projecten_dir);
                string default_dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "default");
                Belastingen_rekenen(gegevens, sim_dir, projecten_dir ?? locatie_dir, locatie_dir, default_dir);
            }
            catch (Exception ex)
            {
                Utilities.Fwritelog(sim_dir + "log_perceel.txt", DateTime.Now.ToString("yyyy MM dd HH:mm") + " " + ex, false);
                throw;
            }
        }

        /// <summary>
        /// Runs the rain series (code r) when Neerslag_reeks_aan is set, from
        /// _reeksen/&lt;set&gt;/&lt;code&gt;.rNN in the projects folder, else from
        /// default/reeksen/&lt;set&gt;, and every active storm:
        /// regular ones from default/regulier.xml (code s_NN), extreme ones from
        /// default/extreem.xml (e_NN) and, when Bui_aangepast is set, custom ones from
        /// _buien/&lt;code&gt;.xml (a_&lt;code&gt;). A storm runs in steps of one minute for
        /// Max_duur minutes, or longer when the storm itself lasts longer, with an evaporation of
        /// Vdp_snelheid mm a day.
        /// </summary>
        private static void Belastingen_rekenen(XmlDocument gegevens, string sim_dir, string projecten_dir, string locatie_dir, string default_dir)
        {
            XmlElement reeks = (XmlElement)gegevens.SelectSingleNode("//gegevens/belasting/reeks");
            if (reeks != null && reeks.GetAttribute("Neerslag_reeks_aan") == "True")
            {
                string map = Path.Combine(projecten_dir, "_reeksen", reeks.GetAttribute("Neerslag_reeks_set"));
                // A series that the program ships sits in default/reeksen/<set> instead.
                if (!Directory.Exists(map) || Directory.GetFiles(map, reeks.GetAttribute("Neerslag_reeks") + ".r??").Length == 0)
                {
                    map = Path.Combine(default_dir, "reeksen", reeks.GetAttribute("Neerslag_reeks_set"));
                }
                string[] bestanden = Directory.GetFiles(map, reeks.GetAttribute("Neerslag_reeks") + ".r??");
                if (bestanden.Length == 0)
                {
                    throw new FileNotFoundException("Neerslagreeks " + reeks.GetAttribute("Neerslag_reeks") + " ontbreekt in " + map);
                }
                List<Bui> stappen = Utilities.F_h_reeks(bestanden[0], reeks.GetAttribute("Datum_begin"), reeks.GetAttribute("Datum_eind"), new List<Bui>(), out DateTime begin, out int delta_t, out int aant_stap);
                double[] pauze = { Utilities.Getal(reeks.GetAttribute("Overloop_pauze")), Utilities.Getal(reeks.GetAttribute("Neerslag_pauze")) };
                Belasting_rekenen(gegevens, sim_dir, default_dir, stappen, aant_stap, delta_t, begin, Verdamping_dag(reeks.GetAttribute("Vdp_reeks"), projecten_dir, default_dir), "r", pauze);
            }

            XmlElement buien = (XmlElement)gegevens.SelectSingleNode("//gegevens/belasting/buien");
            double[] vdp_dag = new double[13];
            for (int m = 1; m < 13; m++) vdp_dag[m] = Utilities.Getal(buien?.GetAttribute("Vdp_snelheid"));
            Lozingen_rekenen(gegevens, sim_dir, locatie_dir, default_dir, vdp_dag);
            if (buien == null) return;
            foreach (XmlElement bui in buien.SelectNodes("regulier/bui | extreem/bui | aangepast/bui"))
            {
                string soort = bui.ParentNode.Name;
                string code = bui.GetAttribute("code");
                if (bui.GetAttribute("actief") != "True" || (soort == "aangepast" && buien.GetAttribute("Bui_aangepast") != "True")) continue;
                List<Bui> stappen;
                int duur;
                string bestand;
                if (soort == "aangepast")
                {
                    stappen = Utilities.F_h_belasting(Path.Combine(projecten_dir, "_buien", code + ".xml"), null, new List<Bui>(), out duur);
                    bestand = "a_" + code;
                }
                else
                {
                    stappen = Utilities.F_h_belasting(Path.Combine(default_dir, soort + ".xml"), code, new List<Bui>(), out duur);
                    bestand = (soort == "regulier" ? "s_" : "e_") + Convert.ToInt32(code).ToString("D2");
                }
                int aant_stap = Math.Max(duur, (int)Utilities.Getal(buien.GetAttribute("Max_duur")));
                Belasting_rekenen(gegevens, sim_dir, default_dir, stappen, aant_stap, 1.0, new DateTime(2000, 1, 1), vdp_dag, bestand, null);
            }
        }

        /// <summary>
        /// A system of a test location, whose info.xml holds datum_begin ("yyyy MM dd HH:mm") and
        /// duur (minutes), runs the discharges of its location as load l_01 for duur minutes from
        /// datum_begin, with the storms' evaporation. The system folder sits in a tool folder of the
        /// location folder, which holds lozingen/&lt;code&gt;.xml as the program writes them: a
        /// "lozing" with its "datum" and "data" rows of "tijd" (minutes from datum) and cumulative
        /// "volume" (m3). The discharges dated from datum_begin to duur minutes later are taken;
        /// the rise of the volume between two rows is spread evenly over their minutes, in whole
        /// litres that add up to the rise. These steps, counted from datum_begin, are written to
        /// l_01.xml in the system folder and read back by F_h_lozing.
        /// </summary>
        private static void Lozingen_rekenen(XmlDocument gegevens, string sim_dir, string locatie_dir, string default_dir, double[] vdp_dag)
        {
            XmlDocument info = new XmlDocument();
            if (File.Exists(sim_dir + "info.xml")) info.Load(sim_dir + "info.xml");
            string datum_begin = info.SelectSingleNode("//simulatie/datum_begin")?.InnerText;
            if (string.IsNullOrEmpty(datum_begin)) return;
            DateTime begin = Datum(datum_begin);
            int duur = Convert.ToInt32(info.SelectSingleNode("//simulatie/duur").InnerText);
            string map = Path.Combine(locatie_dir, "lozingen");
            List<Bui> stappen = new List<Bui>();
            foreach (string fnm in Directory.Exists(map) ? Directory.GetFiles(map, "*.xml") : new string[0])
            {
                XmlDocument lozing = new XmlDocument();
                lozing.Load(fnm);
                DateTime datum = Datum(lozing.DocumentElement.GetAttribute("datum"));
                if (datum < begin || datum > begin.AddMinutes(duur)) continue;
                int van = (int)(datum - begin).TotalMinutes;
                XmlNodeList rijen = lozing.SelectNodes("//lozing/data");
                for (int r = 1; r < rijen.Count; r++)
                {
                    int t0 = Convert.ToInt32(((XmlElement)rijen[r - 1]).GetAttribute("tijd"));
                    int t1 = Convert.ToInt32(((XmlElement)rijen[r]).GetAttribute("tijd"));
                    double v0 = Utilities.Getal(((XmlElement)rijen[r - 1]).GetAttribute("volume"));
                    double v1 = Utilities.Getal(((XmlElement)rijen[r]).GetAttribute("volume"));
                    for (int m = t0; m < t1; m++)
                    {
                        stappen.Add(new Bui { Stap = van + m, Hoogte = Math.Round(1000.0 * (v0 + (v1 - v0) * (m + 1 - t0) / (t1 - t0))) - Math.Round(1000.0 * (v0 + (v1 - v0) * (m - t0) / (t1 - t0))) });
                    }
                }
            }
            stappen.Sort((a, b) => a.Stap.CompareTo(b.Stap));
            Utilities.F_h_lozing(sim_dir + "l_01.xml", stappen, false, false);
            stappen = Utilities.F_h_lozing(sim_dir + "l_01.xml", new List<Bui>(), true, false);
            Belasting_rekenen(gegevens, sim_dir, default_dir, stappen, duur, 1.0, begin, vdp_dag, "l_01", null);
        }

        /// <summary>
        /// A date as the program writes it, "yyyy MM dd HH:mm".
        /// </summary>
        private static DateTime Datum(string tekst)
        {
            return DateTime.ParseExact(tekst, "yyyy MM dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs one load on a fresh, empty system read from gegevens.xml and writes its results.
        /// When a facility has Dbt_rel, the usage table of the year of begin is written first
        /// (r_deb_led_ini.xml when missing, r_deb_led.xml or r_deb_led_s.xml) and paces its
        /// emptying 1. The rain series (code r) writes r_balans.xml, its relations and their
        /// volumes (cntr_rel_r00.xml, cntr_rel_vol_r00.xml) and its overflow and level events
        /// (r_ovl_sys.xml, r_niv_sys.xml), separated by pauze (Overloop_pauze, Neerslag_pauze in
        /// minutes). A storm writes g_balans_, g_hoogte_ and g_debiet_&lt;code&gt;.xml, the last
        /// two at its start and after each step, and its relations cntr_rel_&lt;code&gt;.xml. The
        /// discharges (l_01) write the same.
        /// Every load writes the height tables of the facilities.
        /// </summary>
        private static void Belasting_rekenen(XmlDocument gegevens, string sim_dir, string default_dir, List<Bui> stappen, int aant_stap, double delta_t, DateTime begin, double[] vdp_dag, string code, double[] pauze)
        {
            List<Voorziening> variant = Utilities.Fh_gegevens(gegevens, sim_dir, default_dir, new List<Voorziening>());
            List<Debiet_t> dbt_t_variant = null;
            if (variant.Exists(vz_s => vz_s.Dbt_rel != 0))
            {
                Utilities.Dagvdweek(begin.Year + "0101", out int dag_tel, out string dag, out int dag_nr);
                dbt_t_variant = Simulatie.Aanmaken_T_led(new List<Debiet_t>(), sim_dir, 1, DateTime.IsLeapYear(begin.Year), dag_nr);
            }
            double[,] uitstroom;
            List<Tabel_vz_vol_opp> tabellen = new List<Tabel_vz_vol_opp>();
            if (code == "r")
            {
                Vul_sys_act[] act = new Vul_sys_act[variant.Count];
                List<double>[] reeksen = new List<double>[variant.Count + 1];
                for (int i = 0; i < reeksen.Length; i++) reeksen[i] = new List<double>();
                for (int i = 0; i < act.Length; i++) act[i] = new Vul_sys_act();
                List<Neerslag> buien = new List<Neerslag>();
                List<Overstortingen> ovs_variant = new List<Overstortingen>();
                List<Vul_sys_geb> niv_variant = new List<Vul_sys_geb>();
                uitstroom = Simulatie.Rekenen(variant, stappen, aant_stap, delta_t, begin, vdp_dag, dbt_t_variant,
                    (stap, neerslag, uit) => Simulatie.Gebeurtenissen_stap(variant, stap, neerslag, uit, delta_t, begin, pauze, act, buien, ovs_variant, niv_variant, reeksen), tabellen);
                Utilities.Fh_balans(sim_dir + "r_balans.xml", variant, uitstroom);
                Utilities.Fh_relaties(sim_dir + "cntr_rel_r00.xml", variant);
                Utilities.Fh_relatie_vol(sim_dir + "cntr_rel_vol_r00.xml", variant, uitstroom);
                Utilities.Fh_overstortingen(sim_dir + "r_ovl_sys.xml", variant, ovs_variant, buien);
                Utilities.Fh_nivo(sim_dir + "r_niv_sys.xml", variant, niv_variant, begin, delta_t);
                Hoogte_relaties(sim_dir, variant, tabellen);
                return;
            }
            using (XmlWriter hoogte = Utilities.Fh_openen(sim_dir + "g_hoogte_" + code + ".xml", "Resultaat"))
            using (XmlWriter debiet = Utilities.Fh_openen(sim_dir + "g_debiet_" + code + ".xml", "Resultaat_debiet"))
            {
                double[,] vorig = new double[variant.Count, 6];
                Utilities.Fh_hoogte_stap(hoogte, variant, vorig, 0.0);
                Utilities.Fh_debiet_stap(debiet, variant, vorig, vorig, 0.0);
                uitstroom = Simulatie.Rekenen(variant, stappen, aant_stap, delta_t, begin, vdp_dag, dbt_t_variant, (stap, neerslag, uit) =>
                {
                    Utilities.Fh_hoogte_stap(hoogte, variant, uit, (stap + 1) * delta_t);
                    Utilities.Fh_debiet_stap(debiet, variant, uit, vorig, (stap + 1) * delta_t);
                }, tabellen, code == "l_01");
            }
            Utilities.Fh_balans(sim_dir + "g_balans_" + code + ".xml", variant, uitstroom);
            Utilities.Fh_relaties(sim_dir + "cntr_rel_" + code + ".xml", variant);
            Hoogte_relaties(sim_dir, variant, tabellen);
        }

        /// <summary>
        /// Writes the height table of each facility (cntr_hgt_&lt;E_nr, three digits&gt;.xml), which
        /// the program reads as its height relations.
        /// </summary>
        private static void Hoogte_relaties(string sim_dir, List<Voorziening> variant, List<Tabel_vz_vol_opp> tabellen)
        {
            for (int i = 0; i < variant.Count; i++)
            {
                if (tabellen[i] != null) Utilities.Fh_vol_opp(sim_dir + "cntr_hgt_" + variant[i].E_nr.ToString("D3") + ".xml", i, tabellen, variant[i], false, false);
            }
        }

        /// <summary>
        /// Evaporation in mm a day per month (indices 1..12), the month total times the factor over
        /// the days of the month. Without a code the standard table of Settings is used; with one,
        /// _verdampingen/&lt;code&gt;.xml in the projects folder, else default/verdamping/&lt;code&gt;.xml.
        /// </summary>
        private static double[] Verdamping_dag(string code, string projecten_dir, string default_dir)
        {
            Array.Copy(Settings.verd_mnd_std, Settings.verd_mnd, 13);
            if (code != "")
            {
                string fnm = Path.Combine(projecten_dir, "_verdampingen", code + ".xml");
                if (!File.Exists(fnm)) fnm = Path.Combine(default_dir, "verdamping", code + ".xml");
                List<Verdamping> vdp_variant = Utilities.F_h_verdamping(fnm, new List<Verdamping>(), true, false);
                for (int m = 0; m < 13 && m < vdp_variant.Count; m++) Settings.verd_mnd[m] = vdp_variant[m].Hoogte;
            }
            double[] vdp_dag = new double[13];
            for (int m = 1; m < 13; m++) vdp_dag[m] = Settings.verd_mnd[m] * Settings.verd_mnd[0] / Settings.dag_maand[m];
            return vdp_dag;
        }

        /// <summary>
        /// Replaces a "." or "," in invoer by sep, the separator that Convert.ToDouble expects.
        /// </summary>
        public static void Verv_puntkomma(string invoer, out string uitvoer, string sep)
        {
            uitvoer = invoer.Replace(".", sep).Replace(",", sep);
        }
    }
}
