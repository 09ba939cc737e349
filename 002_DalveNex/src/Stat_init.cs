using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DalveNex
{
    /// <summary>
    /// The statistics program's class.
    /// </summary>
    public class Stat_init
    {
        private static string[] maanden = { "", "jan", "feb", "maa", "apr", "mei", "jun", "jul", "aug", "sep", "okt", "nov", "dec" };

        /// <summary>
        /// Start, called like the engine with { simulation folder, pipe name }; the pipe name is
        /// not used. Runs Analyse_Stat on the folder's ECO concentration file (r_mcc_ECO.xml, else
        /// the first g_mcc_ECO_*.xml) with the exposure settings of its gegevens.xml, and returns
        /// once RT_s_ECO_zkt.xml, RT_s_ECO.xml and RT_s_ECO_dag.xml are written. Without a
        /// concentration file it writes nothing.
        /// </summary>
        public static void Main(string[] args)
        {
            string map = args[0] + Path.DirectorySeparatorChar;
            string fnm = map + "r_mcc_ECO.xml";
            if (!File.Exists(fnm))
            {
                string[] buien = Directory.GetFiles(map, "g_mcc_ECO_*.xml");
                if (buien.Length == 0) return;
                fnm = buien[0];
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(map + "gegevens.xml");
            XmlNode fontein = doc.SelectSingleNode("//gegevens/fontein");
            XmlNodeList grenzen = doc.SelectNodes("//gegevens/stoffen/stof[@stof='ECO']/grenswaarde");
            XmlNodeList acts = doc.SelectNodes("//gegevens/blootstellingen/blootstelling");

            // The fountain runs in months mnd_aan..mnd_uit (0 is January); without them, all year.
            bool[] fontein_switch = new bool[12];
            for (int m = 0; m < 12; m++) fontein_switch[m] = m >= Getal(fontein, "mnd_aan", 0) && m <= Getal(fontein, "mnd_uit", 11);

            // [0] is the number of thresholds (Analyse_Stat takes 6), then each threshold's
            // ZiektePercentage as a daily risk.
            int aant_grens = Math.Min(grenzen.Count, 6);
            double[] ziekte_grens = new double[aant_grens + 1];
            ziekte_grens[0] = aant_grens;
            for (int g = 0; g < aant_grens; g++) ziekte_grens[g + 1] = Getal(grenzen[g], "@ziektepercentage", 0) / 100;

            // Spray zone as the substance tab draws it: within elm_hoo times 3, 7 or 5 (led 0, 2,
            // other) the water is swallowed, beyond it inhaled, decaying from two factors less.
            double led = Getal(fontein, "led", 0);
            double eps_in = led == 0 ? 3 : (led == 2 ? 7 : 5);
            double elm_hoo = Getal(fontein, "elm_hoo", 0);

            double[,] grenswaarde = new double[10, 6];
            string[] act_omschrijving = new string[10];
            double[,] blootstelling = new double[10, 13];
            for (int act = 0; act < 10 && act < acts.Count; act++)
            {
                XmlNode b = acts[act];
                bool actief;
                if (!bool.TryParse(b.Attributes["actief"]?.Value, out actief) || !actief) continue;
                act_omschrijving[act] = (b.Attributes["omschrijving"] ?? b.Attributes["code"]).Value;
                // Exposures per year times each month's percentage, as the results tab counts them.
                blootstelling[act, 0] = Getal(b, "@aantal", 0);
                for (int m = 1; m < 13; m++) blootstelling[act, m] = Getal(b, "@" + maanden[m], 0) / 100;

                // A threshold is a dose (Waarde); the water taken in per exposure turns it into a
                // concentration, in the concentration file's unit.
                double afstand = Getal(b, "@afstand", 0);
                double opname = afstand < elm_hoo * eps_in ? Getal(b, "@inslikken", 0)
                    : 1.2E-10 * Getal(b, "@duur", 0) * 1E6 * Math.Exp(-0.05 * (afstand - elm_hoo * (eps_in - 2)));
                for (int g = 0; g < aant_grens; g++) grenswaarde[act, g] = Getal(grenzen[g], "@waarde", 0) / opname * 1E6;
            }

            // Inactive exposures keep no thresholds, so Analyse_Stat skips them; it does not read
            // limiet_blootstelling.
            new Stat_analysis().Analyse_Stat(fnm, map, grenswaarde, act_omschrijving, blootstelling, new double[10], fontein_switch, ziekte_grens);
        }

        /// <summary>
        /// The number at pad (an element or "@attribute") under node, as the WPF program writes
        /// it; standaard when node, pad or the number is missing.
        /// </summary>
        private static double Getal(XmlNode node, string pad, double standaard)
        {
            double waarde;
            XmlNode n = node?.SelectSingleNode(pad);
            return n != null && double.TryParse(n.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde) ? waarde : standaard;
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
