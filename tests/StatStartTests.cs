/*
 * Checks the statistics engine, DalveNex.Stat_init.Main and Stat_analysis.Analyse_Stat, against
 * hourly concentration files built by hand. Map writes a new temporary folder holding one
 * concentration file. Each test then runs the engine on that folder and reads back the RT_s_* XML
 * files it writes, using XPath to check class counts per month, disease risks and exceedance
 * events. The Main tests first place gegevens.xml beside the file to give the activities and the
 * substance's thresholds. The Analyse_Stat tests pass thresholds and month switches directly as
 * arrays.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own folder through Map, so no two tests share files.
    /// </summary>
    public class StatStartTests
    {
        /// <summary>
        /// A fresh folder with a concentration file: per site, per day, 24 hourly values; days run
        /// from the given first date on.
        /// </summary>
        private static string Map(string naam, int jaar, int maand, params double[][][] sites)
        {
            // The GUID in the name gives every call a folder of its own.
            string map = Path.Combine(Path.GetTempPath(), "stat_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            StringBuilder xml = new StringBuilder("<Concentraties>");
            for (int vz = 0; vz < sites.Length; vz++)
            {
                xml.Append("<Vz_conc_ Nr_vz=\"" + (vz + 1).ToString("000") + "\">");
                for (int dag = 0; dag < sites[vz].Length; dag++)
                {
                    // Each date is the first of the month plus the day index, so a list longer
                    // than the month runs on into the next: 32 days from January give 1 January to
                    // 1 February.
                    xml.Append("<Dag Nr_dag=\"" + (dag + 1) + "\" Datum=\"" + new DateTime(jaar, maand, 1).AddDays(dag).ToString("yyyyMMdd") + "\"");
                    // Values are written with the invariant culture so decimals keep a dot
                    // whatever the locale; every day array needs at least 24 values.
                    for (int u = 0; u < 24; u++) xml.Append(" C_t" + u.ToString("00") + "=\"" + sites[vz][dag][u].ToString(CultureInfo.InvariantCulture) + "\"");
                    xml.Append("/>");
                }
                xml.Append("</Vz_conc_>");
            }
            File.WriteAllText(Path.Combine(map, naam), xml.Append("</Concentraties>").ToString());
            return map;
        }

        private static double[] Uren(double waarde) => Enumerable.Repeat(waarde, 24).ToArray();

        /// <summary>
        /// Returns the Value of the first node the XPath finds; the paths here end in attributes,
        /// whose Value is their text, and a path that finds nothing throws.
        /// </summary>
        private static string Waarde(string bestand, string pad) => Lees(bestand).SelectSingleNode(pad).Value;

        private static XmlDocument Lees(string bestand)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(bestand);
            return doc;
        }

        /// <summary>
        /// One active activity, spelen, with 100 exposures and 50 in January, and one inactive one;
        /// ECO has thresholds 1 at 1 % and 10 at 5 %.
        /// </summary>
        private const string Gegevens = @"<gegevens>
  <fontein><led>0</led><elm_hoo>1</elm_hoo></fontein>
  <blootstellingen>
    <blootstelling code=""spl"" actief=""True"" afstand=""0"" aantal=""100"" omschrijving=""spelen"" inslikken=""10"" jan=""50"" />
    <blootstelling code=""wnd"" actief=""False"" afstand=""0"" aantal=""100"" />
  </blootstellingen>
  <stoffen><stof stof=""ECO""><grenswaarde waarde=""1"" ziektepercentage=""1"" /><grenswaarde waarde=""10"" ziektepercentage=""5"" /></stof></stoffen>
</gegevens>";

        [Fact]
        public void Main_telt_daggemiddelden_per_site_in_klassen_van_dosis_gedeeld_door_opname()
        {
            // Doses 1 and 10 over 10 ml swallowed give thresholds 1E5 and 1E6 per m3.
            string map = Map("r_mcc_ECO.xml", 2023, 1,
                new[] { Uren(5E4), Uren(5E4), Uren(5E4) },
                new[] { Uren(5E5), Uren(2E6), Uren(5E4) });
            File.WriteAllText(Path.Combine(map, "gegevens.xml"), Gegevens);

            DalveNex.Stat_init.Main(new[] { map, "" });

            string zkt = Path.Combine(map, "RT_s_ECO_zkt.xml");
            string vz2 = "//Verdeling_concentraties_vz/Voorziening_[@Vrz='002']/Activiteit_01/";
            // Site 1 stays below 1E5 on all three days, so class 00 counts 3.
            Assert.Equal("3", Waarde(zkt, "//Verdeling_concentraties_vz/Voorziening_[@Vrz='001']/Activiteit_01/Cnc_gr_tot00/@jan"));
            Assert.Equal("1", Waarde(zkt, vz2 + "Cnc_gr_tot01/@jan"));
            Assert.Equal("1", Waarde(zkt, vz2 + "Cnc_gr_tot02/@jan"));
            Assert.Equal("spelen", Waarde(zkt, vz2 + "@Oms"));
            // The inactive wnd activity gets no Activiteit_02.
            Assert.Null(Lees(zkt).SelectSingleNode("//Activiteit_02"));
            // Daily risks 0.0278 (interpolated), 0.05 and 0.01, compounded, times 100 exposures at 50 %.
            double zkt_jan = double.Parse(Waarde(zkt, "//Ziektegevallen_vz/Voorziening_[@Vrz='002']/Activiteit_01/Zkt_jr_01/Zkt_jr_alt/@jan"), CultureInfo.InvariantCulture);
            // Traced: 5E5 lies 4/9 of the way from 1E5 to 1E6, so 0.01 + 0.04 × 4/9 ≈ 0.0278; 1 −
            // 0.9722 × 0.95 × 0.99 ≈ 0.0856, and times 50 that is about 4.28.
            Assert.Equal((1 - (1 - 0.01 - 0.04 * 4E5 / 9E5) * 0.95 * 0.99) * 50, zkt_jan, 1E-4);
            // Site 2 exceeds 1E5 on its first two days: one daily event.
            XmlNodeList geb = Lees(Path.Combine(map, "RT_s_ECO_dag.xml")).SelectNodes("//Grenswaarden_vrz_[@Nr_vz='002']/Activiteit_01/Grenswaarden_activiteit_01[@G_='01']/Gebeurtenis_grenswaarde");
            Assert.Single(geb);
            Assert.Equal("20230101", geb[0].Attributes["G_dat"].Value);
            // The two exceeding days give a length of 2, padded to six digits.
            Assert.Equal("000002", geb[0].Attributes["G_dnt"].Value);
            Assert.True(File.Exists(Path.Combine(map, "RT_s_ECO.xml")));
        }

        [Fact]
        public void Main_zonder_concentratiebestand_schrijft_niets()
        {
            string map = Map("r_mcc_ANDERS.xml", 2023, 1, new[] { Uren(5E5) });
            File.WriteAllText(Path.Combine(map, "gegevens.xml"), Gegevens);

            DalveNex.Stat_init.Main(new[] { map, "" });

            // The file name carries ANDERS rather than ECO, the substance in gegevens.xml, so no
            // RT_s_ file may appear.
            Assert.Empty(Directory.GetFiles(map, "RT_s_*"));
        }

        [Fact]
        public void Klasse_gelijk_aan_grens_blijft_eronder_boven_de_hoogste_is_de_top_en_uitgeschakelde_maanden_tellen_niet()
        {
            // 5, 7, 10, 12 and 25 on 1 to 5 January, 0 for the rest of it, then 25 on 1 February.
            double[][] dagen = new[] { Uren(5), Uren(7), Uren(10), Uren(12), Uren(25) }.Concat(Enumerable.Repeat(Uren(0), 26)).Concat(new[] { Uren(25) }).ToArray();
            string map = Map("c.xml", 2023, 1, dagen);
            // Only the first row gets thresholds, 5, 10 and 20; all other entries stay 0.
            double[,] grens = new double[10, 6];
            grens[0, 0] = 5; grens[0, 1] = 10; grens[0, 2] = 20;
            bool[] fontein = Enumerable.Repeat(true, 12).ToArray();
            // Index 1, February, is switched off.
            fontein[1] = false;

            // The output folder goes in with a trailing separator; the last array starts with 3,
            // matching the three thresholds set, followed by three values.
            new DalveNex.Stat_analysis().Analyse_Stat(Path.Combine(map, "c.xml"), map + Path.DirectorySeparatorChar, grens, new string[10], new double[10, 13], new double[10], fontein, new[] { 3, 0.01, 0.02, 0.03 });

            string zkt = Path.Combine(map, "RT_s_ECO_zkt.xml");
            string act = "//Verdeling_concentraties_vz/Voorziening_[@Vrz='001']/Activiteit_01/";
            // The 26 zeros and 5, which equals the first threshold, give 27 in class 00; 7 and 10
            // give 2 in class 01; 12 falls in class 02; 25, above 20, falls in the top class 03.
            Assert.Equal(new[] { "27", "2", "1", "1" }, Enumerable.Range(0, 4).Select(k => Waarde(zkt, act + "Cnc_gr_tot0" + k + "/@jan")));
            // The 25 of 1 February lies in the switched-off month, so neither class 03 nor the
            // total counts it.
            Assert.Equal("0", Waarde(zkt, act + "Cnc_gr_tot03/@feb"));
            Assert.Equal("0", Waarde(zkt, act + "Cnc_gr_totaal/@feb"));
        }

        [Fact]
        public void Uurgebeurtenis_is_een_onafgebroken_reeks_overschrijdingen_met_eigen_pieken_per_site()
        {
            double[] dag1 = new double[24];
            // Site 2 exceeds 10 in hours 0 to 2 and again in hours 5 and 6, with zeros in hours 3
            // and 4 between them.
            dag1[0] = dag1[1] = dag1[2] = 50;
            dag1[5] = dag1[6] = 20;
            string map = Map("c.xml", 2023, 1,
                new[] { Uren(0), Uren(0) },
                new[] { dag1, Uren(0) },
                new[] { Uren(0), Uren(20) });
            double[,] grens = new double[10, 6];
            grens[0, 0] = 10;

            new DalveNex.Stat_analysis().Analyse_Stat(Path.Combine(map, "c.xml"), map + Path.DirectorySeparatorChar, grens, new string[10], new double[10, 13], new double[10], Enumerable.Repeat(true, 12).ToArray(), new[] { 1, 0.01 });

            XmlDocument uur = Lees(Path.Combine(map, "RT_s_ECO.xml"));
            string pad = "//Grenswaarden_vrz_[@Nr_vz='{0}']/Activiteit_01/Grenswaarden_activiteit_01[@G_='01']/Gebeurtenis_grenswaarde";
            // Site 1 never passes the threshold, so it has no event element.
            Assert.Empty(uur.SelectNodes(string.Format(pad, "001")).Cast<XmlNode>());
            XmlNode[] geb = uur.SelectNodes(string.Format(pad, "002")).Cast<XmlNode>().ToArray();
            Assert.Equal(2, geb.Length);
            // Three hours above the threshold last three hours, net and gross.
            Assert.Equal(new[] { "00", "000003", "000003", "50", "50" }, new[] { "G_time", "G_dnt", "G_dbr", "G_M1dT", "G_M2dT" }.Select(a => geb[0].Attributes[a].Value));
            // The second event starts after two quiet hours, and its peaks hold only its own hours.
            Assert.Equal(new[] { "05", "00002", "20", "20" }, new[] { "G_time", "G_top", "G_M1dT", "G_M2dT" }.Select(a => geb[1].Attributes[a].Value));
            // A daily mean above the threshold on the last day is an event too.
            XmlNode dag = Lees(Path.Combine(map, "RT_s_ECO_dag.xml")).SelectSingleNode(string.Format(pad, "003"));
            // Site 3 exceeds only on 2 January, the last day in the file, so an event still
            // running at the end is written too.
            Assert.Equal("20230102", dag.Attributes["G_dat"].Value);
        }
    }
}
