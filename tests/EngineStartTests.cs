using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs perceel.Perceel.Main on simulation folders written into a temporary projects folder
    /// (projects/project/simulation), as the WPF program leaves them.
    /// </summary>
    public class EngineStartTests
    {
        // A custom storm of 10 mm in 10 minutes, run for an hour without evaporation.
        private const string Bui = "<bui naam=\"test\"><belasting tijd=\"10\" neerslag=\"1000\" /></bui>";
        private const string Belasting = "<belasting><reeks Neerslag_reeks_aan=\"False\" /><buien Vdp_snelheid=\"0\" Max_duur=\"60\" Bui_aangepast=\"True\"><regulier /><extreem /><aangepast><bui code=\"test\" actief=\"True\" /></aangepast></buien></belasting>";

        private static string Simulatie(string oppervlakken, string voorzieningen, string bui = Bui)
        {
            string projecten = Path.Combine(Path.GetTempPath(), "perceel_" + Guid.NewGuid().ToString("N"));
            string sim = Path.Combine(projecten, "project", "simulatie");
            Directory.CreateDirectory(sim);
            Directory.CreateDirectory(Path.Combine(projecten, "_buien"));
            if (bui != null) File.WriteAllText(Path.Combine(projecten, "_buien", "test.xml"), bui);
            File.WriteAllText(Path.Combine(sim, "inloop.xml"), "<inloop><element afstroming=\"vlak\" oppervlak=\"tuin\"><opp_brg>0</opp_brg></element></inloop>");
            File.WriteAllText(Path.Combine(sim, "gegevens.xml"), "<gegevens><afvoerend_oppervlak>" + oppervlakken + "</afvoerend_oppervlak><voorzieningen>" + voorzieningen + "</voorzieningen>" + Belasting + "</gegevens>");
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
                "<voorziening omschrijving=\"ton\" actief=\"True\"><ref_opp>100</ref_opp><brg_bak>5</brg_bak><bst_ovl>O</bst_ovl><ovl>-1</ovl></voorziening>");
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
        public void Main_geeft_uitstroom_door_aan_haar_bestemming()
        {
            XmlNodeList nodes = Balans(Simulatie(Oppervlakken, Voorzieningen));
            // The tank empties 3 mm/h over 100 m2 for an hour (0.3 m3) out of the system.
            Assert.Equal(0.3, Waarde(nodes, 2, "Vrz.led1"), 4);
            // The krat takes the tank's overflow and the runoff of its own roof and garden.
            double in_krat = Waarde(nodes, 2, "Vrz.ovl") + Waarde(nodes, 3, "Inl.ovl") + Waarde(nodes, 4, "Inl.ovl");
            Assert.True(Waarde(nodes, 2, "Vrz.ovl") > 0.0);
            Assert.Equal(in_krat, Waarde(nodes, 5, "Vrz.in"), 4);
        }

        [Fact]
        public void Main_logt_en_werpt_bij_een_ontbrekende_bui()
        {
            string sim = Simulatie(Oppervlakken, Voorzieningen, bui: null);
            Assert.Throws<FileNotFoundException>(() => perceel.Perceel.Main(new[] { sim, "" }));
            Assert.Contains("test.xml", File.ReadAllText(Path.Combine(sim, "log_perceel.txt")));
            Assert.False(File.Exists(Path.Combine(sim, "g_balans_a_test.xml")));
        }
    }
}
