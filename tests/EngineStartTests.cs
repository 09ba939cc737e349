using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

// The engine keeps its calendar in static Settings tables, and a leap-year usage table sets
// February to 29 days while it is built: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs perceel.Perceel.Main on simulation folders written into a temporary projects folder
    /// (projects/group/project/tool/simulation), as the WPF program leaves them.
    /// </summary>
    public class EngineStartTests : IDisposable
    {
        // A custom storm of 10 mm in 10 minutes, run for an hour without evaporation.
        private const string Bui = "<bui naam=\"test\"><belasting tijd=\"10\" neerslag=\"1000\" /></bui>";
        private const string Belasting = "<belasting><reeks Neerslag_reeks_aan=\"False\" /><buien Vdp_snelheid=\"0\" Max_duur=\"60\" Bui_aangepast=\"True\"><regulier /><extreem /><aangepast><bui code=\"test\" actief=\"True\" /></aangepast></buien></belasting>";

        private readonly string projecten = Path.Combine(Path.GetTempPath(), "perceel_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(projecten, true);
        }

        private string Simulatie(string oppervlakken, string voorzieningen, string bui = Bui, string belasting = Belasting)
        {
            string sim = Path.Combine(projecten, "groep", "project", "PRC", "simulatie");
            Directory.CreateDirectory(sim);
            Directory.CreateDirectory(Path.Combine(projecten, "_buien"));
            if (bui != null) File.WriteAllText(Path.Combine(projecten, "_buien", "test.xml"), bui);
            File.WriteAllText(Path.Combine(sim, "inloop.xml"), "<inloop><element afstroming=\"vlak\" oppervlak=\"tuin\"><opp_brg>0</opp_brg></element></inloop>");
            File.WriteAllText(Path.Combine(sim, "gegevens.xml"), "<gegevens><afvoerend_oppervlak>" + oppervlakken + "</afvoerend_oppervlak><voorzieningen>" + voorzieningen + "</voorzieningen>" + belasting + "</gegevens>");
            return sim;
        }

        private static XmlNodeList Balans(string sim)
        {
            perceel.Perceel.Main(new[] { sim, "" });
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(sim, "g_balans_a_test.xml"));
            return doc.SelectNodes("//Resultaat//Voorziening");
        }

        private static double Waarde(XmlNodeList nodes, int nr, string naam)
        {
            return double.Parse(nodes[nr - 1][naam].InnerText, CultureInfo.InvariantCulture);
        }

        // Facility 0 (tank) overflows into facility 2 (krat); facility 1 is inactive. The roof has no
        // facility (so belongs to every one), the street has no area, the garden drains into 2.
        private const string Oppervlakken = "<oppervlak omschrijving=\"dak\"><afv_opp>100</afv_opp></oppervlak><oppervlak omschrijving=\"straat\"><ref_opp>50</ref_opp></oppervlak><standaard /><aangepast><oppervlak omschrijving=\"tuin vlak\" voorziening=\"2\" grootte=\"20\" /></aangepast>";
        private const string Voorzieningen =
            "<voorziening omschrijving=\"ton\" actief=\"True\"><ref_opp>100</ref_opp><brg_bak>5</brg_bak><deb_led>3</deb_led><bst_led>R</bst_led><led>-1</led><bst_ovl>E</bst_ovl><ovl>2</ovl></voorziening>" +
            "<voorziening omschrijving=\"vijver\" actief=\"False\"><ref_opp>100</ref_opp><brg_bak>5</brg_bak></voorziening>" +
            "<voorziening omschrijving=\"krat\" actief=\"True\"><ref_opp>100</ref_opp><brg_bak>100</brg_bak><bst_ovl>O</bst_ovl><ovl>-1</ovl></voorziening>";

        [Fact]
        public void Main_schrijft_de_balans_van_een_bui()
        {
            // 10 mm on 100 m2 is 1 m3; the tank holds 5 mm over 100 m2 = 0.5 m3, the rest overflows.
            string sim = Simulatie("<oppervlak omschrijving=\"dak\"><afv_opp>100</afv_opp></oppervlak>",
                "<voorziening omschrijving=\"ton\" actief=\"True\"><ref_opp>100</ref_opp><brg_bak>5</brg_bak><bst_ovl>O</bst_ovl><ovl>-1</ovl><type>B</type></voorziening>");
            XmlNodeList nodes = Balans(sim);
            Assert.Equal(1.0, Waarde(nodes, 1, "Inl.nsl"), 4);
            Assert.Equal(1.0, Waarde(nodes, 2, "Vrz.in"), 4);
            Assert.Equal(0.5, Waarde(nodes, 2, "Vrz.brg_sys"), 4);
            Assert.Equal(0.5, Waarde(nodes, 2, "Vrz.ovl"), 4);
            Assert.Equal(0.0, Waarde(nodes, 2, "Bal.dif"), 4);
        }

        [Fact]
        public void Main_nummert_per_actieve_voorziening_eerst_haar_oppervlakken()
        {
            XmlNodeList nodes = Balans(Simulatie(Oppervlakken, Voorzieningen));
            Assert.Equal(new[] { "1 dak", "2 ton", "3 dak", "4 tuin vlak", "5 krat" },
                nodes.Cast<XmlElement>().Select(n => n.GetAttribute("nr") + " " + n["Omschrijving"].InnerText));
        }

        [Fact]
        public void Main_logt_en_werpt_bij_een_ontbrekende_bui()
        {
            string sim = Simulatie(Oppervlakken, Voorzieningen, bui: null);
            Assert.Throws<FileNotFoundException>(() => perceel.Perceel.Main(new[] { sim, "" }));
            Assert.Contains("test.xml", File.ReadAllText(Path.Combine(sim, "log_perceel.txt")));
            Assert.False(File.Exists(Path.Combine(sim, "g_balans_a_test.xml")));
        }

        private static XmlDocument Lees(string sim, string naam)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(sim, naam));
            return doc;
        }

        private static double Getal(XmlNode node, string naam)
        {
            return double.Parse(node.Attributes[naam].Value, CultureInfo.InvariantCulture);
        }

        // Runs a 15-minute series of 1 June 2023 (values in tenths of mm) without evaporation;
        // overflow events part after 60 quiet minutes, rain events after 30 dry minutes.
        private string Reeks(string voorzieningen, string waarden)
        {
            string sim = Simulatie("", voorzieningen, null, "<belasting><reeks Neerslag_reeks_aan=\"True\" Neerslag_reeks_set=\"test\" Neerslag_reeks=\"reeks\" Vdp_reeks=\"nul\" Overloop_pauze=\"60\" Neerslag_pauze=\"30\" /></belasting>");
            Directory.CreateDirectory(Path.Combine(projecten, "_reeksen", "test"));
            Directory.CreateDirectory(Path.Combine(projecten, "_verdampingen"));
            File.WriteAllText(Path.Combine(projecten, "_reeksen", "test", "reeks.r15"), "test*1*10*20230601*20230601\n" + waarden);
            File.WriteAllText(Path.Combine(projecten, "_verdampingen", "nul.xml"), "<Verdamping factor=\"0\" />");
            perceel.Perceel.Main(new[] { sim, "" });
            return sim;
        }

        // The same tank, now catching the rain on its own 100 m2.
        private const string Bak = "<voorziening omschrijving=\"ton\" actief=\"True\"><afv_opp>100</afv_opp><ref_opp>100</ref_opp><brg_bak>5</brg_bak>{0}<bst_ovl>O</bst_ovl><ovl>-1</ovl></voorziening>";

        [Fact]
        public void Main_scheidt_overstortingen_en_buien_met_de_pauzes()
        {
            // 10 mm at 01:00, 3 mm at 02:00 (45 dry minutes later) and 2 mm at 05:00.
            string sim = Reeks(string.Format(Bak, ""), "-4 100 -3 30 -11 20 -76");
            XmlNodeList ovs = Lees(sim, "r_ovl_sys.xml").SelectNodes("//Overstortingen//Overstort_[@Nr_vz=001]/*");
            // The overflows of 01:00 and 02:00 (0.5 + 0.3 m3) are one event, 05:00 is the next.
            Assert.Equal(new[] { 1.0, 2.0 }, ovs.Cast<XmlNode>().Select(n => Getal(n, "O_frq")));
            Assert.Equal(0.8, Getal(ovs[0], "O_vol"), 4);
            Assert.Equal("20230601 01:00", ovs[0].Attributes["O_dat"].Value + " " + ovs[0].Attributes["O_time"].Value);
            Assert.Equal(30.0, Getal(ovs[0], "O_dnt"));
            Assert.Equal(75.0, Getal(ovs[0], "O_dbr"));
            // The rain of 02:00 is a rain event of its own: the reference rain is 10 mm on 100 m2.
            Assert.Equal(1.0, Getal(ovs[0], "N_ref_vol"), 4);
            Assert.Equal(0.2, Getal(ovs[1], "O_vol"), 4);
            Assert.Equal("05:00", ovs[1].Attributes["O_time"].Value);
            // The tank was full before the 05:00 rain.
            Assert.Equal(0.5, Getal(ovs[1], "Vul_ref"), 4);
            Assert.Equal("1.0000", Lees(sim, "cntr_rel_vol_r00.xml").SelectSingleNode("//Resultaten//Relatie[@nr='1']/Rel_vol").InnerText);
        }

        [Fact]
        public void Main_schrijft_de_niveauoverschrijdingen_van_een_reeks()
        {
            // Overflow at most 20 mm/h over 100 m2 (0.5 m3 a step): 20 mm at 01:00 lifts the tank
            // to 1.5 m3 after that step and 1.0 m3 after the next, above its 0.5 m3.
            string sim = Reeks(string.Format(Bak, "<deb_ovl>20</deb_ovl>"), "-4 200 -91");
            XmlNode niv = Lees(sim, "r_niv_sys.xml").SelectSingleNode("//Nivo_overschrijdingen//Nivo_[@Nr_vrz=001]/*");
            Assert.Equal("1 20230601 01:00", niv.Attributes["N_frq"].Value + " " + niv.Attributes["N_dat"].Value + " " + niv.Attributes["N_time"].Value);
            Assert.Equal(30.0, Getal(niv, "N_dnt"));
            Assert.Equal(1.5, Getal(niv, "V_max"), 4);
            XmlNode ovs = Lees(sim, "r_ovl_sys.xml").SelectSingleNode("//Overstortingen//Overstort_[@Nr_vz=001]/*");
            Assert.Equal(1.5, Getal(ovs, "O_vol"), 4);
            Assert.Equal(30.0, Getal(ovs, "D_wos"));
        }

        [Fact]
        public void Main_rekent_met_de_reeks_en_verdamping_die_het_programma_meelevert()
        {
            // Series D260 of set DIG_15m and evaporation "standaard" ship in default/, beside the
            // engine, and not in the projects folder; the series holds 28.75 mm in 2000.
            string sim = Simulatie("", string.Format(Bak, ""), null, "<belasting><reeks Neerslag_reeks_aan=\"True\" Neerslag_reeks_set=\"DIG_15m\" Neerslag_reeks=\"D260\" Vdp_reeks=\"standaard\" Overloop_pauze=\"60\" Neerslag_pauze=\"30\" /></belasting>");
            perceel.Perceel.Main(new[] { sim, "" });
            Assert.Equal("2.8750", Lees(sim, "r_balans.xml").SelectSingleNode("//Resultaat//Voorziening[@nr='1']/Vrz.in").InnerText);
        }

        [Fact]
        public void Main_ledigt_met_Dbt_rel_volgens_het_verbruikspatroon()
        {
            // One hour from 1 June 2023 00:00, 10 mm in the first step: the hour's factor is 1 %
            // of the day times 110 % for June, so the tank empties 3 mm/h * 24 * 0.011 over 100 m2.
            string sim = Reeks(string.Format(Bak, "<deb_led>3</deb_led><dbt_rel>1</dbt_rel><bst_led>R</bst_led><led>-1</led>"), "100 -3");
            XmlDocument balans = Lees(sim, "r_balans.xml");
            Assert.Equal("0.0792", balans.SelectSingleNode("//Resultaat//Voorziening[@nr='1']/Vrz.led1").InnerText);
            Assert.Equal(365, Lees(sim, "r_deb_led.xml").SelectNodes("//Dbt_led_t/Dag").Count);
            Assert.True(File.Exists(Path.Combine(sim, "r_deb_led_ini.xml")));
        }

        [Fact]
        public void Main_voert_water_door_een_drain_en_schrijft_de_hoogtetabellen()
        {
            // Two boxes of 2 x 1 x 1 m on NAP 0 that take no water into the soil (shape 1); the
            // roof's 1 m3 fills the first to 0.5 m, whose 2 m2 of long wall above the empty second
            // one passes 1.44 m/d: at most 0.002 m3 a minute, less as the levels draw together.
            const string Put = "<voorziening omschrijving=\"{0}\" actief=\"True\"><elm_len>2</elm_len><elm_bre>1</elm_bre><elm_hoo>1000</elm_hoo><elm_vrm>1</elm_vrm><bod_niv>0</bod_niv><ku_hor>1440</ku_hor>{1}<bst_ovl>O</bst_ovl><ovl>-1</ovl></voorziening>";
            string sim = Simulatie("<oppervlak omschrijving=\"dak\" voorziening=\"0\"><afv_opp>100</afv_opp></oppervlak>",
                string.Format(Put, "put", "<bst_drl>E</bst_drl><drl>1</drl>") + string.Format(Put, "krat", ""));
            XmlNodeList nodes = Balans(sim);
            double drain = Waarde(nodes, 2, "Vrz.drl1");
            Assert.InRange(drain, 0.09, 0.12);
            Assert.Equal(drain, Waarde(nodes, 2, "Vrz.drl"), 4);
            Assert.Equal(drain, Waarde(nodes, 3, "Vrz.in"), 4);
            Assert.Equal(1.0 - drain, Waarde(nodes, 2, "Vrz.brg_sys"), 4);
            Assert.Equal(0.0, Waarde(nodes, 2, "Bal.dif"), 4);
            XmlNode relatie = Lees(sim, "cntr_rel_a_test.xml").SelectSingleNode("//Relaties//Gegevens_[@Rel_type='6']");
            Assert.Equal("2 3 99", relatie.Attributes["Rel_van"].Value + " " + relatie.Attributes["Rel_naar"].Value + " " + relatie.Attributes["Rel_drl"].Value);
            perceel.Tabel_vz_vol_opp tabel = perceel.Utilities.Fh_vol_opp(Path.Combine(sim, "cntr_hgt_003.xml"), 0, new System.Collections.Generic.List<perceel.Tabel_vz_vol_opp>(), new perceel.Voorziening(), true, false)[0];
            Assert.Equal(100, tabel.Aant_stap);
            Assert.Equal(2.0, tabel.Vol_max, 6);
            Assert.Equal(0.5, tabel.Hgt_stp_NAP[50], 6);
            Assert.Equal(2.0, tabel.Opp_h_stp[50], 6);
            Assert.Equal(2.0, tabel.Opp_v_stp[50], 6);
        }

        [Fact]
        public void Main_rekent_de_lozingen_in_het_venster_van_een_systeem()
        {
            // A location (location/lozingen) with a system (location/tool/system) open from 10:00
            // for 60 minutes: 1 m3 over 3 minutes at 10:30 and 2 m3 in the next 10. A discharge
            // dated 09:55 is outside the window, though it runs on into it. The tank holds 0.5 m3
            // and overflows the rest.
            string locatie = Path.Combine(projecten, "locatie");
            string sim = Path.Combine(locatie, "infiltratieproeven", "systeem");
            Directory.CreateDirectory(sim);
            Directory.CreateDirectory(Path.Combine(locatie, "lozingen"));
            File.WriteAllText(Path.Combine(locatie, "lozingen", "a.xml"), "<lozing datum=\"2023 06 01 10:30\"><data tijd=\"0\" volume=\"0\" /><data tijd=\"3\" volume=\"1\" /><data tijd=\"13\" volume=\"3\" /></lozing>");
            File.WriteAllText(Path.Combine(locatie, "lozingen", "b.xml"), "<lozing datum=\"2023 06 01 09:55\"><data tijd=\"0\" volume=\"0\" /><data tijd=\"10\" volume=\"5\" /></lozing>");
            File.WriteAllText(Path.Combine(sim, "info.xml"), "<simulatie><datum_begin>2023 06 01 10:00</datum_begin><duur>60</duur></simulatie>");
            File.WriteAllText(Path.Combine(sim, "gegevens.xml"), "<gegevens><voorzieningen>" + string.Format(Bak, "") + "</voorzieningen></gegevens>");
            perceel.Perceel.Main(new[] { sim, "" });
            XmlNode ton = Lees(sim, "g_balans_l_01.xml").SelectSingleNode("//Resultaat//Voorziening[@nr='1']");
            Assert.Equal("3.0000 2.5000", ton["Vrz.in"].InnerText + " " + ton["Vrz.ovl"].InnerText);
            Assert.Equal(61, Lees(sim, "g_hoogte_l_01.xml").SelectNodes("//Resultaat//Tijdstap").Count);
            Assert.Equal(2.5, Getal(Lees(sim, "g_debiet_l_01.xml").SelectSingleNode("//Tijdstap[last()]/Relatie_[@nr_rel='1']"), "dbt_vol"), 4);
            Assert.True(File.Exists(Path.Combine(sim, "cntr_rel_l_01.xml")));
        }
    }
}
