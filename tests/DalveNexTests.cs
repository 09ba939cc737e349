using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using DalveNex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The substance reader and the concentration statistics of DalveNex on small files.
    /// </summary>
    public class DalveNexTests : IDisposable
    {
        private readonly string map = Path.Combine(Path.GetTempPath(), "dalvenex_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public DalveNexTests()
        {
            Directory.CreateDirectory(map);
        }

        public void Dispose()
        {
            Directory.Delete(map, true);
        }

        [Fact]
        public void Fh_vrz_massa_leest_stoffen_en_bronnen_met_standaarden()
        {
            File.WriteAllText(map + "massa.xml",
                "<Voorzieningen><Voorziening><omschrijving>vijver</omschrijving><stof_aant>1</stof_aant>" +
                "<stof_srt><stof>E. coli</stof><prc_mean>0,5</prc_mean><bron_aant>1</bron_aant>" +
                "<bron><omschrijving>eenden</omschrijving><mean>2.5</mean><max>9</max></bron></stof_srt>" +
                "</Voorziening></Voorzieningen>");
            List<Vrz_massa> lijst = Fh_massa.Fh_vrz_massa(map + "massa.xml", new List<Vrz_massa>(), 2, true, false);
            Vrz_massa vz = Assert.Single(lijst);
            Assert.Equal("vijver", vz.Omschrijving);
            Assert.Equal("", vz.Type);
            Assert.Equal("E. coli", vz.Stof_srt[0]);
            Assert.Equal("nnb", vz.Stof_dim[0]);
            Assert.Equal(0.5, vz.Stof_proces_mean[0]);
            Assert.Equal(-1, vz.Stof_proces[0]);
            Assert.Equal("eenden", vz.Stof_bron_omschrijving[0, 0]);
            Assert.Equal(2.5, vz.Stof_bron_mean[0, 0]);
            Assert.Equal(1, vz.Stof_bron_min[0, 0]);
            Assert.Equal(9, vz.Stof_bron_max[0, 0]);
            Assert.Equal(-1, vz.Stof_bron_t_sz[0, 0]);
        }

        /// <summary>
        /// Writes one site with a constant concentration per day: the given values for the days of
        /// January 2014.
        /// </summary>
        private string Concentraties(double[] dagwaarden)
        {
            StringBuilder xml = new StringBuilder("<Concentraties><Vz_conc_ Nr_vz=\"1\">");
            for (int d = 0; d < dagwaarden.Length; d++)
            {
                xml.Append("<Dag Nr_dag=\"" + (d + 1) + "\" Datum=\"201401" + (d + 1).ToString("00") + "\"");
                for (int u = 0; u < 24; u++) xml.Append(" C_t" + u.ToString("00") + "=\"" + dagwaarden[d].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\"");
                xml.Append("/>");
            }
            xml.Append("</Vz_conc_></Concentraties>");
            File.WriteAllText(map + "r_mcc_ECO.xml", xml.ToString());
            return map + "r_mcc_ECO.xml";
        }

        [Fact]
        public void Analyse_Stat_telt_dagen_per_drempelklasse()
        {
            double[] dagen = new double[31];
            for (int d = 0; d < 31; d++) dagen[d] = d < 10 ? 1 : (d < 25 ? 12 : 30);
            string fnm = Concentraties(dagen);

            double[,] grenswaarde = new double[10, 6];
            grenswaarde[0, 0] = 5;
            grenswaarde[0, 1] = 10;
            grenswaarde[0, 2] = 20;
            string[] act_omschrijving = new string[10];
            act_omschrijving[0] = "spelen";
            double[,] blootstelling = new double[10, 13];
            for (int i = 0; i < 13; i++) blootstelling[0, i] = 1;
            bool[] fontein = new bool[12];
            for (int i = 0; i < 12; i++) fontein[i] = true;
            double[] ziekte_grens = { 3, 0.001, 0.01, 0.1 };

            new Stat_analysis().Analyse_Stat(fnm, map, grenswaarde, act_omschrijving, blootstelling, new double[10], fontein, ziekte_grens);

            Assert.True(File.Exists(map + "RT_s_ECO.xml"));
            Assert.True(File.Exists(map + "RT_s_ECO_dag.xml"));
            XmlDocument doc = new XmlDocument();
            doc.Load(map + "RT_s_ECO_zkt.xml");
            XmlNode jaar = doc.SelectSingleNode("//Verdeling_concentraties_vz/Voorziening_[@Vrz='001']/Activiteit_01/Cnc_jr_01");
            Assert.Equal("spelen", jaar.ParentNode.Attributes["Oms"].Value);
            Assert.Equal("10", jaar.SelectSingleNode("Cnc_gr_00").Attributes["jan"].Value);
            Assert.Equal("0", jaar.SelectSingleNode("Cnc_gr_01").Attributes["jan"].Value);
            Assert.Equal("15", jaar.SelectSingleNode("Cnc_gr_02").Attributes["jan"].Value);
            Assert.Equal("6", jaar.SelectSingleNode("Cnc_gr_03").Attributes["jan"].Value);
        }
    }
}
