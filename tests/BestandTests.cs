/*
 * Each test writes a small file into its own temporary folder, passes it to the reader or writer
 * under test, and checks what comes back. xUnit makes a new instance of the class for every test,
 * so the constructor creates a fresh folder each time and Dispose removes it afterwards. Several
 * tests go in two steps: they write with one flag, then read the same file back with the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using perceel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The readers and writers of perceel.Utilities, the usage table and the log writer, on
    /// small files in a temporary folder.
    /// </summary>
    public class BestandTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format has no hyphens and keeps concurrent instances apart. The trailing
        /// separator lets file names be joined with a plain "+".
        /// </summary>
        private readonly string map = Path.Combine(Path.GetTempPath(), "perceel_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public BestandTests()
        {
            Directory.CreateDirectory(map);
        }

        public void Dispose()
        {
            // The delete is recursive, so files that the code under test wrote into the folder go
            // too.
            Directory.Delete(map, true);
        }

        /// <summary>
        /// Returns the full path, which is what the readers take.
        /// </summary>
        private string Schrijf(string naam, string xml)
        {
            File.WriteAllText(map + naam, xml);
            return map + naam;
        }

        [Fact]
        public void F_h_lozing_schrijft_en_leest_afgerond_terug()
        {
            string fnm = map + "lozing.xml";
            Utilities.F_h_lozing(fnm, new List<Bui> { new Bui { Stap = 3, Hoogte = 12.6 } }, false, false);
            // The value 12.6 is written and then read back; the test expects the height rounded to
            // 13.
            List<Bui> lozing = Utilities.F_h_lozing(fnm, new List<Bui>(), true, false);
            Assert.Equal(3, lozing[0].Stap);
            Assert.Equal(13, lozing[0].Hoogte);
        }

        [Fact]
        public void F_h_verdamping_zet_de_factor_vooraan()
        {
            // The test expects the factor attribute to become the first entry, named "factor",
            // with the months after it.
            string fnm = Schrijf("vdp.xml", "<Verdamping factor=\"0.8\"><Maand><Maand>januari</Maand><Hoogte>6.5</Hoogte></Maand></Verdamping>");
            List<Verdamping> vdp = Utilities.F_h_verdamping(fnm, new List<Verdamping>(), true, false);
            Assert.Equal("factor", vdp[0].Maand);
            Assert.Equal(0.8, vdp[0].Hoogte);
            Assert.Equal("januari", vdp[1].Maand);
            Assert.Equal(6.5, vdp[1].Hoogte);
        }

        [Fact]
        public void Fh_vol_opp_leest_de_tabel_met_standaarden()
        {
            string fnm = Schrijf("vol_opp.xml",
                "<T><Maxima><H_max>2</H_max><Vol_max>20</Vol_max></Maxima><Volume_h>" +
                "<Stap><F_hoogte_NAP>-1.5</F_hoogte_NAP><F_hoogte>0</F_hoogte><F_volume>0</F_volume></Stap>" +
                "<Stap><F_hoogte_NAP>0.5</F_hoogte_NAP><F_hoogte>2</F_hoogte><F_volume>20</F_volume><F_oppervlak_hor>10</F_oppervlak_hor></Stap>" +
                "</Volume_h></T>");
            // There are two Stap elements, but the test expects Aant_stap 1, because the first one
            // sits at the reference level -1.5. Maxima gives no area, so the test expects -1.0 for
            // Opp_h_max.
            List<Tabel_vz_vol_opp> tabellen = Utilities.Fh_vol_opp(fnm, 1, new List<Tabel_vz_vol_opp>(), new Voorziening(), true, false);
            Tabel_vz_vol_opp tabel = tabellen[0];
            Assert.Equal(1, tabel.Aant_stap);
            Assert.Equal(-1.5, tabel.Ref_NAP);
            Assert.Equal(20, tabel.Vol_max);
            Assert.Equal(-1.0, tabel.Opp_h_max);
            Assert.Equal("p", tabel.Prs_s_opp);
            Assert.Equal(1.0, tabel.Prs_ref);
            Assert.Equal(1.0, tabel.Prs_stp[1]);
            Assert.Equal(10, tabel.Opp_h_stp[1]);
        }

        [Fact]
        public void Aanmaken_T_led_leest_het_geschreven_jaar_terug()
        {
            Simulatie.Aanmaken_T_led(new List<Debiet_t>(), map, 1, false, 1);
            List<Debiet_t> gelezen = Simulatie.Aanmaken_T_led(new List<Debiet_t>(), map, 2, false, 1);
            Assert.Equal(365, gelezen.Count);
            // The second argument is 1 when writing the year and 2 when reading it back. F_tijd is
            // compared to 9 decimals.
            Assert.Equal(0.08, gelezen[0].F_tijd[7], 9);
        }

        [Fact]
        public void Aanmaken_T_led_schrikkeljaar_heeft_366_dagen_en_herstelt_februari()
        {
            List<Debiet_t> jaar = Simulatie.Aanmaken_T_led(new List<Debiet_t>(), map, 1, true, 1);
            Assert.Equal(366, jaar.Count);
            // Index 59 is 29 February: 31 days of January plus 28 of February puts the 60th day at
            // index 59.
            Assert.Equal(29, jaar[59].N_dag_mnd);
            Assert.True(File.Exists(map + "r_deb_led_s.xml"));
            // The shared static month table must be back at 28 afterwards, or later tests would
            // see a leap February.
            Assert.Equal(28, Settings.dag_maand[2]);
        }

        [Fact]
        public void Aanmaken_T_led_gebruikt_een_bestaand_profiel()
        {
            string uren = "", dagen = "", maanden = "";
            for (int i = 0; i < 24; i++) uren += " Uur_" + i + "=\"0.5\"";
            for (int i = 0; i < 7; i++) dagen += " Dag_" + i + "=\"1\"";
            for (int i = 0; i < 12; i++) maanden += " Mnd_" + i + "=\"" + (i + 1) + "\"";
            Schrijf("r_deb_led_ini.xml", "<Debiet_cycli><cyclus><Debiet_dag" + uren + "/><Debiet_week" + dagen + "/><Debiet_maand" + maanden + "/></cyclus></Debiet_cycli>");
            List<Debiet_t> jaar = Simulatie.Aanmaken_T_led(new List<Debiet_t>(), map, 1, false, 1);
            Assert.Equal(0.5, jaar[0].F_tijd[0], 9);
            // The expected values are the hour, day and month factors multiplied: 0.5 × 1 × 1 =
            // 0.5 on 1 January, and 0.5 × 1 × 12 = 6.0 in the last hour of December.
            Assert.Equal(6.0, jaar[364].F_tijd[23], 9);
        }

        [Fact]
        public void Fwritelog_maakt_aan_en_voegt_toe()
        {
            string fnm = map + "log.txt";
            // The first call creates the file and the second appends to it.
            Utilities.Fwritelog(fnm, "een", false);
            Utilities.Fwritelog(fnm, "twee", false);
            Assert.Equal(new[] { "een", "twee" }, File.ReadAllLines(fnm));
        }
    }
}
