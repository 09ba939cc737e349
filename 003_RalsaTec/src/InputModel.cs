/*
 * InputModel holds the program's input and output-layout state as a set of public, observable
 * collections plus three settings objects. It has no methods of its own: the constructor builds
 * every collection, so a new instance starts with no null properties. Most domain collections
 * start empty. The parameter lists, result-column lists and dropdown option lists are filled with
 * fixed, ordered entries. ObservableCollection raises CollectionChanged when items are added or
 * removed, so anything listening sees later edits, but replacing a whole property through its
 * public setter raises no such event for the old collection's listeners.
 */
using System;
using System.Collections.ObjectModel;

namespace RalsaTec
{
    /// <summary>
    /// Every property has a public setter, so callers can swap in another collection (or null)
    /// after construction, and the defaults seeded below are lost for that property.
    /// </summary>
    public class InputModel
    {
        /// <summary>
        /// The constructor assigns all properties in one pass; the order of the entries inside each
        /// seeded list is the order consumers will see when they enumerate or index them.
        /// </summary>
        public InputModel()
        {
            // Both Inloop collections start empty and are separate instances, so adding to one
            // never changes the other.
            InloopAangepast = new ObservableCollection<Inloop>();
            InloopLijst = new ObservableCollection<Inloop>();
            // Only DoorsnedeAs is set here (to 500); every other member of PlattegrondInstellingen
            // keeps whatever its own constructor or field defaults give it.
            Plattegrond = new PlattegrondInstellingen() { DoorsnedeAs = 500 };
            ResultaatInstellingen = new ResultaatInstellingen();
            StoffenInstellingen = new StoffenInstellingen();

            // These domain collections all start empty; the Aangepast variant is a distinct
            // instance from Oppervlakken, not a view of it.
            Oppervlakken = new ObservableCollection<Oppervlak>();
            OppervlakkenAangepast = new ObservableCollection<Oppervlak>();
            Gebieden = new ObservableCollection<Gebied>();
            VoorzieningGroepen = new ObservableCollection<VoorzieningGroep>();
            Voorzieningen = new ObservableCollection<Voorziening>();
            Relaties = new ObservableCollection<Relatie>();
            FonteinParameters = new ObservableCollection<Parameter>();
            Stoffen = new ObservableCollection<Stof>();
            Blootstellingen = new ObservableCollection<Blootstelling>();
            Verontreinigingen = new ObservableCollection<Verontreiniging>();
            Hulpmiddelen = new ObservableCollection<Hulpmiddel>();
            SneltramStations = new ObservableCollection<string>();

            // The Double member is assigned a string literal, so the numeric defaults here are
            // stored as text "0" and must be parsed wherever a number is needed.
            BodemParameters = new ObservableCollection<Parameter>
            {
                new Parameter() {Naam="Doorlatendheid_verticaal", Double="0"},
                new Parameter() {Naam="Doorlatendheid_horizontaal", Double="0"},
            };
            // Nine named entries. Only some get a default: the two flags get Bool=false, and the
            // two pause entries get the texts "1440" and "300". The others keep Parameter's own
            // defaults. Code that reads these entries by position rather than by Naam depends on
            // this exact order.
            ReeksParameters = new ObservableCollection<Parameter>
            {
                new Parameter() { Naam = "Neerslag_reeks_aan" ,Bool=false  },
                new Parameter() { Naam = "Neerslag_reeks_set" },
                new Parameter() { Naam = "Neerslag_reeks"  },
                new Parameter() { Naam = "Datum_begin"  },
                new Parameter() { Naam = "Datum_eind"  },
                new Parameter() { Naam = "Vdp_reeks"}  ,
                new Parameter() { Naam = "Overloop_pauze" , Double="1440" },
                new Parameter() { Naam = "Neerslag_pauze" , Double="300" },
                new Parameter() { Naam = "Neerslag_reeks_set_aan" , Bool=false},

            };
            // Three entries; only Bui_aangepast gets an explicit default (false), the other two
            // rely on Parameter's defaults.
            BuiParameters = new ObservableCollection<Parameter>
            {
                new Parameter() { Naam = "Vdp_snelheid"  },
                new Parameter() { Naam = "Max_duur"  },
                new Parameter() { Naam = "Bui_aangepast", Bool=false},
            };
            // The three BuiParameter lists start empty and independent of BuiParameters above,
            // which holds a different element type.
            ReguliereBuien = new ObservableCollection<BuiParameter>();
            ExtremeBuien = new ObservableCollection<BuiParameter>();
            AangepasteBuien = new ObservableCollection<BuiParameter>();

            // Eight column names. The six Inl.* names recur in VoorzieningResultaat and
            // TijdVerloopResultaat, but each list creates its own ResultaatParameter objects, so
            // changing an entry in one list does not touch the same-named entry in another.
            OppervlakResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="#"},
                new ResultaatParameter(){Naam="Omschrijving"},
                new ResultaatParameter(){Naam="Inl.nsl"},
                new ResultaatParameter(){Naam="Inl.vcht"},
                new ResultaatParameter(){Naam="Inl.vdp"},
                new ResultaatParameter(){Naam="Inl.inf"},
                new ResultaatParameter(){Naam="Inl.brg"},
                new ResultaatParameter(){Naam="Inl.ovl"}
            };

            // Twenty-nine entries: four leading labels (#, Groep, Omschrijving, Kenmerken),
            // seventeen Vrz.* names, the six Inl.* names, then Bal.dif and Pos.
            VoorzieningResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="#"},
                new ResultaatParameter(){Naam="Groep"},
                new ResultaatParameter(){Naam="Omschrijving"},
                new ResultaatParameter(){Naam="Kenmerken"},
                new ResultaatParameter(){Naam="Vrz.in"},
                new ResultaatParameter(){Naam="Vrz.vcht"},
                new ResultaatParameter(){Naam="Vrz.vdp"},
                new ResultaatParameter(){Naam="Vrz.inf"},
                new ResultaatParameter(){Naam="Vrz.led"},
                new ResultaatParameter(){Naam="Vrz.led1"},
                new ResultaatParameter(){Naam="Vrz.led2"},
                new ResultaatParameter(){Naam="Vrz.brg_sys"},
                new ResultaatParameter(){Naam="Vrz.ovl"},
                new ResultaatParameter(){Naam="Vrz.mvd"},
                new ResultaatParameter(){Naam="Vrz.drl"},
                new ResultaatParameter(){Naam="Vrz.drl1"},
                new ResultaatParameter(){Naam="Vrz.drl2"},
                new ResultaatParameter(){Naam="Vrz.drl3"},
                new ResultaatParameter(){Naam="Vrz.brg_wos"},
                new ResultaatParameter(){Naam="Vrz.brg_lst"},
                new ResultaatParameter(){Naam="Vrz.wos"},
                new ResultaatParameter(){Naam="Inl.nsl"},
                new ResultaatParameter(){Naam="Inl.vcht"},
                new ResultaatParameter(){Naam="Inl.vdp"},
                new ResultaatParameter(){Naam="Inl.inf"},
                new ResultaatParameter(){Naam="Inl.brg"},
                new ResultaatParameter(){Naam="Inl.ovl"},
                new ResultaatParameter(){Naam="Bal.dif"},
                new ResultaatParameter(){Naam="Pos"}
            };

            // Twenty-four entries. It is VoorzieningResultaat without the four leading labels and
            // without the trailing Pos: 17 Vrz.* + 6 Inl.* + Bal.dif. The relative order of the
            // shared names is the same as in that list.
            TijdVerloopResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="Vrz.in"},
                new ResultaatParameter(){Naam="Vrz.vcht"},
                new ResultaatParameter(){Naam="Vrz.vdp"},
                new ResultaatParameter(){Naam="Vrz.inf"},
                new ResultaatParameter(){Naam="Vrz.led"},
                new ResultaatParameter(){Naam="Vrz.led1"},
                new ResultaatParameter(){Naam="Vrz.led2"},
                new ResultaatParameter(){Naam="Vrz.brg_sys"},
                new ResultaatParameter(){Naam="Vrz.ovl"},
                new ResultaatParameter(){Naam="Vrz.mvd"},
                new ResultaatParameter(){Naam="Vrz.drl"},
                new ResultaatParameter(){Naam="Vrz.drl1"},
                new ResultaatParameter(){Naam="Vrz.drl2"},
                new ResultaatParameter(){Naam="Vrz.drl3"},
                new ResultaatParameter(){Naam="Vrz.brg_wos"},
                new ResultaatParameter(){Naam="Vrz.brg_lst"},
                new ResultaatParameter(){Naam="Vrz.wos"},
                new ResultaatParameter(){Naam="Inl.nsl"},
                new ResultaatParameter(){Naam="Inl.vcht"},
                new ResultaatParameter(){Naam="Inl.vdp"},
                new ResultaatParameter(){Naam="Inl.inf"},
                new ResultaatParameter(){Naam="Inl.brg"},
                new ResultaatParameter(){Naam="Inl.ovl"},
                new ResultaatParameter(){Naam="Bal.dif"}
            };

            // Only two entries are seeded here. Any further entries have to be added to this
            // collection after construction.
            ConcentratieVerloopResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="Nr_dag"},
                new ResultaatParameter(){Naam="Datum"}
            };

            // Seventeen entries, grouped by prefix in this order: O_* volume and M-values, N_ref_*
            // values, O_* date and duration names, N_ref_* durations, then Vul_ref, D_wos and
            // D_last.
            GebeurtenissenResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="O_frq"},
	        	new ResultaatParameter(){Naam="O_vol"},
                new ResultaatParameter(){Naam="O_M15"},
                new ResultaatParameter(){Naam="O_M30"},
                new ResultaatParameter(){Naam="O_M60"},
                new ResultaatParameter(){Naam="N_ref_vol"},
                new ResultaatParameter(){Naam="N_ref_M1dT"},
                new ResultaatParameter(){Naam="N_ref_M2dT"},
                new ResultaatParameter(){Naam="N_ref_M4dT"},
                new ResultaatParameter(){Naam="O_dat"},
                new ResultaatParameter(){Naam="O_dnt"},
                new ResultaatParameter(){Naam="O_dbr"},
                new ResultaatParameter(){Naam="N_ref_Dnt"},
                new ResultaatParameter(){Naam="N_ref_Dbr"},
                new ResultaatParameter(){Naam="Vul_ref"},
                new ResultaatParameter(){Naam="D_wos"},
                new ResultaatParameter(){Naam="D_last"}
            };

            // Four entries sharing the N_ prefix; N_frq, N_dat, N_dnt and N_dbr do not appear in
            // GebeurtenissenResultaat, whose N_ entries all start with N_ref_.
            WaterOpStraatGebeurtenissenResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="N_frq"},
                new ResultaatParameter(){Naam="N_dat"},
                new ResultaatParameter(){Naam="N_dnt"},
                new ResultaatParameter(){Naam="N_dbr"},
            };

            // Seven G_* entries following the same frq, M1dT/M2dT/M4dT, dat, dnt, dbr pattern used
            // by the N_ref_ and O_ names above.
            StofGebeurtenissenResultaat = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="G_frq"},
                new ResultaatParameter(){Naam="G_M1dT"},
                new ResultaatParameter(){Naam="G_M2dT"},
                new ResultaatParameter(){Naam="G_M4dT"},
                new ResultaatParameter(){Naam="G_dat"},
                new ResultaatParameter(){Naam="G_dnt"},
                new ResultaatParameter(){Naam="G_dbr"},
            };

            // Starts with exactly one Resultaten entry, with Code "n" and BestandCode "r"; an
            // empty collection is never the initial state.
            ResultatenCollectie = new ObservableCollection<Resultaten>()
            {
                new Resultaten() {Code = "n", BestandCode = "r"},
            };

            // Five entries. afv_opp, vocht_brg and vdp_fct also appear in GegevensVoorziening as
            // separate objects.
            GegevensOppervlak = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="afv_opp"},
                new ResultaatParameter(){Naam="afs_fct"},
                new ResultaatParameter(){Naam="vocht_brg"},
                new ResultaatParameter(){Naam="opp_brg"},
                new ResultaatParameter(){Naam="vdp_fct"},
            };

            // Twenty-one entries, ordered from area and discharge names (afv_opp … deb_wos,
            // vdp_fct) through the elm_* and ku_* names to mvd_niv, elm_ovl and brg_wos.
            GegevensVoorziening = new ObservableCollection<ResultaatParameter>()
            {
                new ResultaatParameter(){Naam="afv_opp"},
                new ResultaatParameter(){Naam="ref_opp"},
                new ResultaatParameter(){Naam="vocht_brg"},
                new ResultaatParameter(){Naam="brg_bak"},
                new ResultaatParameter(){Naam="deb_led"},
                new ResultaatParameter(){Naam="deb_led2"},
                new ResultaatParameter(){Naam="deb_ovl"},
                new ResultaatParameter(){Naam="deb_wos"},
                new ResultaatParameter(){Naam="vdp_fct"},
                new ResultaatParameter(){Naam="elm_vrm"},
                new ResultaatParameter(){Naam="elm_len"},
                new ResultaatParameter(){Naam="elm_bre"},
                new ResultaatParameter(){Naam="elm_hoo"},
                new ResultaatParameter(){Naam="elm_niv"},
                new ResultaatParameter(){Naam="elm_tal"},
                new ResultaatParameter(){Naam="elm_por"},
                new ResultaatParameter(){Naam="ku_hor"},
                new ResultaatParameter(){Naam="ku_vrt"},
                new ResultaatParameter(){Naam="mvd_niv"},
                new ResultaatParameter(){Naam="elm_ovl"},
                new ResultaatParameter(){Naam="brg_wos"},
            };

            // Starts empty. Its element type, GegevensCollectie, differs from the
            // ResultaatParameter name lists above.
            OppervlakGegevens = new ObservableCollection<GegevensCollectie>();

            VoorzieningGegevens = new ObservableCollection<GegevensCollectie>();

            // The option lists from here to DakenLijst are plain strings. Matching a selection
            // against them must use the exact text, including spaces, parentheses and symbols such
            // as "< 10" and "zeker (enkele)".
            PositieLijst = new ObservableCollection<string>() { "horizontaal", "verticaal" };

            FoutieveAansluitingenLijst = new ObservableCollection<string>() { "geen", "misschien", "zeker (enkele)", "zeker (veel)" };

            DebietLijst = new ObservableCollection<string>() { "< 10", "10-30", "> 30" };

            DakenLijst = new ObservableCollection<string>() { "hellend", "vlak", "uitgestrekt" };

            // Twelve month names in calendar order, so index 0 is januari and index 11 is
            // december. Turning an index into a month number therefore needs +1.
            MaandenLijst = new ObservableCollection<DropdownItem>()
                {
                    new DropdownItem() {Naam = "januari"},
                    new DropdownItem() {Naam = "februari"},
                    new DropdownItem() {Naam = "maart"},
                    new DropdownItem() {Naam = "april"},
                    new DropdownItem() {Naam = "mei"},
                    new DropdownItem() {Naam = "juni"},
                    new DropdownItem() {Naam = "juli"},
                    new DropdownItem() {Naam = "augustus"},
                    new DropdownItem() {Naam = "september"},
                    new DropdownItem() {Naam = "oktober"},
                    new DropdownItem() {Naam = "november"},
                    new DropdownItem() {Naam = "december"}
                };

            UrenLijst = new ObservableCollection<DropdownItem>();
            // The loop runs for i = 0..23, giving 24 entries whose index equals the hour value.
            for (int i = 0; i < 24; i++)
            {
                // The "D2" format left-pads to two digits: i = 7 gives "07", i = 23 gives "23".
                // Every Naam is therefore exactly two characters and sorts correctly as text.
                UrenLijst.Add(new DropdownItem() { Naam = i.ToString("D2") });
            }

            MinutenLijst = new ObservableCollection<DropdownItem>();
            // The loop runs for i = 0..59, giving 60 entries from "00" to "59". As with UrenLijst,
            // an entry's index equals the minute it shows.
            for (int i = 0; i < 60; i++)
            {
                MinutenLijst.Add(new DropdownItem() { Naam = i.ToString("D2") });
            }
        }

        public ObservableCollection<Inloop> InloopAangepast { get; set; }

        public ObservableCollection<Inloop> InloopLijst { get; set; }

        /// <summary>
        /// Holds the instance created with DoorsnedeAs = 500 unless a caller replaces it.
        /// </summary>
        public PlattegrondInstellingen Plattegrond { get; set; }

        public ResultaatInstellingen ResultaatInstellingen { get; set; }

        public StoffenInstellingen StoffenInstellingen { get; set; }

        public ObservableCollection<Oppervlak> Oppervlakken { get; set; }

        public ObservableCollection<Oppervlak> OppervlakkenAangepast { get; set; }

        public ObservableCollection<Gebied> Gebieden { get; set; }

        public ObservableCollection<VoorzieningGroep> VoorzieningGroepen { get; set; }

        public ObservableCollection<Voorziening> Voorzieningen { get; set; }

        public ObservableCollection<Relatie> Relaties { get; set; }

        public ObservableCollection<Parameter> FonteinParameters { get; set; }

        public ObservableCollection<Stof> Stoffen { get; set; }

        public ObservableCollection<Blootstelling> Blootstellingen { get; set; }

        public ObservableCollection<Verontreiniging> Verontreinigingen { get; set; }

        public ObservableCollection<Hulpmiddel> Hulpmiddelen { get; set; }

        /// <summary>
        /// Unlike the other string lists, this one starts empty and has no seeded options.
        /// </summary>
        public ObservableCollection<string> SneltramStations { get; set; }

        public ObservableCollection<Parameter> BodemParameters { get; set; }

        /// <summary>
        /// The nine seeded entries live only in the instance built by the constructor; assigning a
        /// new collection here drops them.
        /// </summary>
        public ObservableCollection<Parameter> ReeksParameters { get; set; }

        public ObservableCollection<Parameter> BuiParameters { get; set; }

        public ObservableCollection<BuiParameter> ReguliereBuien { get; set; }

        public ObservableCollection<BuiParameter> ExtremeBuien { get; set; }

        public ObservableCollection<BuiParameter> AangepasteBuien { get; set; }

        public ObservableCollection<ResultaatParameter> OppervlakResultaat { get; set; }

        public ObservableCollection<ResultaatParameter> VoorzieningResultaat { get; set; }

        public ObservableCollection<ResultaatParameter> TijdVerloopResultaat { get; set; }

        public ObservableCollection<ResultaatParameter> ConcentratieVerloopResultaat { get; set; }

        public ObservableCollection<ResultaatParameter> GebeurtenissenResultaat { get; set; }

        public ObservableCollection<ResultaatParameter> WaterOpStraatGebeurtenissenResultaat { get; set; }

        public ObservableCollection<ResultaatParameter> StofGebeurtenissenResultaat { get; set; }

        /// <summary>
        /// After construction this always contains the single "n"/"r" entry, unless the collection
        /// is replaced or edited.
        /// </summary>
        public ObservableCollection<Resultaten> ResultatenCollectie { get; set; }

        public ObservableCollection<ResultaatParameter> GegevensOppervlak { get; set; }

        public ObservableCollection<ResultaatParameter> GegevensVoorziening { get; set; }

        /// <summary>
        /// Empty at start, as is VoorzieningGegevens. Neither is linked to the GegevensOppervlak or
        /// GegevensVoorziening name lists.
        /// </summary>
        public ObservableCollection<GegevensCollectie> OppervlakGegevens { get; set; }

        public ObservableCollection<GegevensCollectie> VoorzieningGegevens { get; set; }

        public ObservableCollection<string> PositieLijst { get; set; }

        public ObservableCollection<string> FoutieveAansluitingenLijst { get; set; }

        public ObservableCollection<string> DebietLijst { get; set; }

        public ObservableCollection<string> DakenLijst { get; set; }

        public ObservableCollection<DropdownItem> MaandenLijst { get; set; }

        /// <summary>
        /// The 24 padded hour strings are created once in the constructor; a replacement collection
        /// has to supply its own entries.
        /// </summary>
        public ObservableCollection<DropdownItem> UrenLijst { get; set; }

        /// <summary>
        /// The 60 padded minute strings are created once in the constructor; a replacement
        /// collection has to supply its own entries.
        /// </summary>
        public ObservableCollection<DropdownItem> MinutenLijst { get; set; }

    }
}
