/*
 * Checks the per-step routines of Simulatie directly on Voorziening objects built in code,
 * asserting both their out values and the fields they leave changed. Lineair and Tabel build the
 * volume and height tables that the box and drain routines take as arguments.
 */
using System.Collections.Generic;
using perceel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The per-step routines of Simulatie on hand-built facilities.
    /// </summary>
    public class StapTests
    {
        [Fact]
        public void Opp_infiltratie_daalt_bij_water_en_herstelt_droog()
        {
            // The asserted 46 equals Inf_min + C_inf1 × (Act_inf − Inf_min) = 10 + 0.9 × 40. The
            // infiltration of 48 lies halfway between the rates 50 and 46.
            Voorziening nat = new Voorziening { Inf_max = 60, Inf_min = 10, Act_inf = 50, C_inf1 = 0.9, Opp_brg = 1 };
            Simulatie.Opp_infiltratie(nat, 60, out double infiltratie);
            Assert.Equal(46, nat.Act_inf, 9);
            Assert.Equal(48, infiltratie, 9);

            // With no stored water, the rate recovers toward Inf_max. It stops at 60 rather than
            // passing it, and nothing infiltrates.
            Voorziening droog = new Voorziening { Inf_max = 60, Act_inf = 59.995, C_inf2 = 0.5 };
            Simulatie.Opp_infiltratie(droog, 60, out infiltratie);
            Assert.Equal(60, droog.Act_inf);
            Assert.Equal(0, infiltratie);

            // Inf_max of 0 turns infiltration off: the rate is left as it was.
            Voorziening uit = new Voorziening { Inf_max = 0, Act_inf = 50, Opp_brg = 1 };
            Simulatie.Opp_infiltratie(uit, 60, out infiltratie);
            Assert.Equal(0, infiltratie);
            Assert.Equal(50, uit.Act_inf);
        }

        [Fact]
        public void Afstroming_vertraagt_het_overschot_met_Afs_c()
        {
            // The 4 above Afs_brg plus the 2 still waiting in Not_afs make 6. A quarter of that,
            // 1.5, runs off and 4.5 waits for the next step. Storage is cut back to Afs_brg.
            Voorziening opp = new Voorziening { Opp_brg = 10, Afs_brg = 6, Afs_c = 0.25, Not_afs = 2 };
            Simulatie.Afstroming(opp, out double afstroming);
            Assert.Equal(1.5, afstroming, 9);
            Assert.Equal(4.5, opp.Not_afs, 9);
            Assert.Equal(6, opp.Opp_brg);
            Assert.Equal(4, opp.Opp_afs);

            // Without Afs_c the whole excess of 4 runs off in one step.
            Voorziening direct = new Voorziening { Opp_brg = 10, Afs_brg = 6 };
            Simulatie.Afstroming(direct, out afstroming);
            Assert.Equal(4, afstroming);
        }

        /// <summary>
        /// Builds one row of 101 volumes rising evenly from 0 to vol_max, so step k holds k percent
        /// of the volume.
        /// </summary>
        private static double[,] Lineair(double vol_max)
        {
            double[,] tabel = new double[1, 101];
            for (int k = 0; k <= 100; k++) tabel[0, k] = vol_max * k / 100.0;
            return tabel;
        }

        [Fact]
        public void Elm_infil_buis_laat_via_de_bodem_weglopen_naar_hoogte()
        {
            // A box half full (50 of In_net 100, Elm_h 1) gives h_1 = 0.5. The 0.1 lost through
            // the bottom comes off Act_vol.
            Voorziening vz = new Voorziening { Infil = -10, Elm_vrm = "0", Elm_h = 1, In_net = 100, Act_vol = 50, O_bodem = 2, Ku_vrt = 0.1 };
            List<Voorziening> variant = new List<Voorziening> { vz };
            Simulatie.Elm_infil_buis(vz, variant, 0, new List<Tabel_vz_vol_opp>(), Lineair(100), new double[1, 101], 1, out double iQ_eff, out double h_1, out double h_2);
            Assert.Equal(0.5, h_1, 9);
            Assert.Equal(0.1, iQ_eff, 9);
            Assert.Equal(49.9, vz.Act_vol, 9);
        }

        [Fact]
        public void Elm_infil_buis_verliest_nooit_meer_dan_de_inhoud()
        {
            // The loss through the bottom is capped at the 1 held, leaving the box at exactly 0.
            Voorziening vz = new Voorziening { Infil = 1, Elm_vrm = "0", Elm_h = 1, In_net = 2, Act_vol = 1, O_bodem = 10, Ku_vrt = 0.15, Elm_por = 1 };
            List<Voorziening> variant = new List<Voorziening> { vz };
            Simulatie.Elm_infil_buis(vz, variant, 0, new List<Tabel_vz_vol_opp>(), Lineair(2), new double[1, 101], 1, out double iQ_eff, out _, out _);
            Assert.Equal(1, iQ_eff);
            Assert.Equal(0, vz.Act_vol);

            // An empty box loses nothing.
            Voorziening leeg = new Voorziening { Infil = 1, Elm_vrm = "0", Elm_h = 1, In_net = 2, O_bodem = 10, Ku_vrt = 0.15, Elm_por = 1 };
            Simulatie.Elm_infil_buis(leeg, new List<Voorziening> { leeg }, 0, new List<Tabel_vz_vol_opp>(), Lineair(2), new double[1, 101], 1, out iQ_eff, out _, out _);
            Assert.Equal(0, iQ_eff);
            Assert.Equal(0, leeg.Act_vol);
        }

        /// <summary>
        /// One step from height 0 to 2 with a horizontal area of 10 at the top. Every side and
        /// pressure area is zero.
        /// </summary>
        private static Tabel_vz_vol_opp Tabel()
        {
            return new Tabel_vz_vol_opp
            {
                Aant_stap = 1,
                Hgt_stp_NAP = new double[] { 0, 2 },
                Opp_h_stp = new double[] { 0, 10 },
                Opp_h2_stp = new double[] { 0, 0 },
                Opp_v_stp = new double[] { 0, 0 },
                Prs_stp = new double[] { 0, 0 },
                Prs_s_opp = "p",
                Prs_ref = 1,
                Prs_exp = 1
            };
        }

        [Fact]
        public void Drl_h_tabel_stroomt_van_hoog_naar_laag()
        {
            // Water passes from the higher reference level, 1, to the lower, 0.5. The 1.0 that
            // passes leaves the sender at 4.
            Voorziening van = new Voorziening { Act_h_ref = 1, Ku_hor = 0.2, Act_vol = 5, In_net = 10 };
            Voorziening naar = new Voorziening { Act_h_ref = 0.5, In_net = 10 };
            List<Voorziening> variant = new List<Voorziening> { van, naar };
            List<Tabel_vz_vol_opp> tabellen = new List<Tabel_vz_vol_opp> { Tabel(), Tabel() };

            Simulatie.Drl_h_tabel(variant, 0, 0, 1, false, tabellen, 2, out double iQ_eff, out _, out _);
            Assert.Equal(1.0, iQ_eff, 9);
            Assert.Equal(4.0, van.Act_vol, 9);

            // Passing true stops the flow entirely.
            Simulatie.Drl_h_tabel(variant, 0, 0, 1, true, tabellen, 2, out iQ_eff, out _, out _);
            Assert.Equal(0, iQ_eff);

            // Setting Prs_ref to 0 on the sender's table leaves the asserted flow unchanged.
            tabellen[0].Prs_ref = 0;
            Simulatie.Drl_h_tabel(variant, 0, 0, 1, false, tabellen, 2, out iQ_eff, out _, out _);
            Assert.Equal(1.0, iQ_eff, 9);
        }

        [Fact]
        public void Drl_h_tabel_wordt_begrensd_door_de_ruimte_bij_de_ontvanger()
        {
            Voorziening van = new Voorziening { Act_h_ref = 1, Ku_hor = 0.2, Act_vol = 5, In_net = 10 };
            // The receiver has only 10 − 9.75 = 0.25 of room left, so the flow is cut to that.
            Voorziening naar = new Voorziening { Act_h_ref = 0.5, In_net = 10, Act_vol = 9.75 };
            List<Voorziening> variant = new List<Voorziening> { van, naar };
            List<Tabel_vz_vol_opp> tabellen = new List<Tabel_vz_vol_opp> { Tabel(), Tabel() };
            Simulatie.Drl_h_tabel(variant, 0, 0, 1, false, tabellen, 2, out double iQ_eff, out _, out _);
            Assert.Equal(0.25, iQ_eff, 9);
        }

        [Fact]
        public void Afvoer_ledigt_tot_Cap_brg_met_Cap_q()
        {
            // With Cap_q 1 and a step of 3, 3 is drained and counted as one event.
            Voorziening vz = new Voorziening { Act_vol = 10, Cap_brg = 2, Cap_q = 1 };
            Simulatie.Afvoer(vz, 3, true, out double s_afvoer, out int s_freq);
            Assert.Equal(3, s_afvoer);
            Assert.Equal(7, vz.Act_vol);
            Assert.Equal(1, s_freq);

            // A step of 30 could drain 30, but only the 5 above Cap_brg 2 goes.
            Simulatie.Afvoer(vz, 30, true, out s_afvoer, out _);
            Assert.Equal(5, s_afvoer);
            Assert.Equal(2, vz.Act_vol);

            // When the flag is false nothing drains and no event is counted.
            Simulatie.Afvoer(vz, 3, false, out s_afvoer, out s_freq);
            Assert.Equal(0, s_afvoer);
            Assert.Equal(0, s_freq);
        }

        [Fact]
        public void Overloop_zonder_Cap_q_stort_het_hele_overschot()
        {
            // A negative Cap_q places no limit on the rate: all 4 above Cap_brg overflows at once.
            Voorziening vz = new Voorziening { Act_vol = 10, Cap_brg = 6, Cap_q = -1 };
            Simulatie.Overloop(vz, 2, true, out double s_overstort, out int s_freq_os);
            Assert.Equal(4, s_overstort);
            Assert.Equal(6, vz.Act_vol);
            Assert.Equal(1, s_freq_os);

            // With Cap_q 1 over a step of 2, only 2 overflows and 8 stays stored.
            Voorziening beperkt = new Voorziening { Act_vol = 10, Cap_brg = 6, Cap_q = 1 };
            Simulatie.Overloop(beperkt, 2, true, out s_overstort, out _);
            Assert.Equal(2, s_overstort);
            Assert.Equal(8, beperkt.Act_vol);
        }
    }
}
