/*
 * Simulates water in a chain of surfaces and storage facilities on a fixed time step, keeping
 * per-object totals and events. Rekenen converts each Voorziening through Inrichten and
 * Hoogte_tabel. For every step it then sums that step's rain and calls Tijdstap on each object in
 * list order. Tijdstap chains the physical routines: moisture store and evaporation, surface
 * infiltration (Opp_infiltratie) and runoff (Afstroming), infiltration out of a facility
 * (Elm_infil_buis), drains between facilities (Niveau, then Drl_h_tabel), emptying (Ledigen
 * through Afvoer) and overflow (Overloop). The routines share state only through the Voorziening
 * objects, the Elm_vol_vz rows and the tables in vol_opp_variant, all indexed by list position.
 * Gebeurtenissen_stap turns the step, rain and cumulative outflow that na_stap receives into
 * events, while Aanmaken_T_led builds the daily hour factors that Rekenen reads as dbt_t_variant.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace perceel
{
    /// <summary>
    /// All members are static and the class keeps no state of its own; Aanmaken_T_led does change
    /// Settings.dag_maand for the length of a call.
    /// </summary>
    public class Simulatie
    {
        /// <summary>
        /// Updates a surface's infiltration capacity Act_inf (per hour) for a step of delta_t
        /// minutes and returns the depth infiltrated. While water stands (Opp_brg above 0), the
        /// capacity decays toward Inf_min by C_inf1 and the step infiltrates the mean of the old
        /// and new capacity. When dry, it recovers toward Inf_max by C_inf2 and nothing
        /// infiltrates. Inf_max 0 leaves Act_inf untouched and returns 0.
        /// </summary>
        public static void Opp_infiltratie(Voorziening vz_s, double delta_t, out double infiltratie)
        {
            infiltratie = 0.0;

            if (vz_s.Inf_max != 0.0)
            {
                if (vz_s.Opp_brg > 0.0)
                {
                    vz_s.Act_inf_v = vz_s.Act_inf;
                    // Example: Inf_min 0.5, old Act_inf 2.0 and C_inf1 0.9 give 0.5 + 1.5 * 0.9 =
                    // 1.85.
                    vz_s.Act_inf = vz_s.Inf_min + (vz_s.Act_inf_v - vz_s.Inf_min) * vz_s.C_inf1;
                    // Trapezoid over the step: with the numbers above and delta_t 6 minutes, (2.0
                    // + 1.85) / 2 * 6 / 60 = 0.1925; Tijdstap caps this at the water standing.
                    infiltratie = (vz_s.Act_inf_v + vz_s.Act_inf) / 2.0 * delta_t / 60.0;
                }
                else
                {
                    // Each dry step shrinks the gap to Inf_max by C_inf2: Inf_max 3, Act_inf 1.85
                    // and C_inf2 0.8 give 3 - 1.15 * 0.8 = 2.08.
                    vz_s.Act_inf = vz_s.Inf_max - (vz_s.Inf_max - vz_s.Act_inf) * vz_s.C_inf2;
                    // The gap shrinks geometrically and would not close on its own, so within 0.01
                    // of Inf_max the capacity is set to it.
                    if (Math.Abs(vz_s.Act_inf - vz_s.Inf_max) < 0.01)
                    {
                        vz_s.Act_inf = vz_s.Inf_max;
                    }
                    infiltratie = 0.0;
                }
            }
        }

        /// <summary>
        /// Turns surface water above the depression storage Afs_brg into runoff. The excess is cut
        /// from Opp_brg and added to Opp_afs. With Afs_c above 0, a fraction of the excess plus the
        /// water still in transit (Not_afs) leaves this step and the rest stays in Not_afs;
        /// otherwise the whole excess leaves at once.
        /// </summary>
        public static void Afstroming(Voorziening vz_s, out double afstroming)
        {
            afstroming = 0.0;
            double overschot = 0.0;
            // The previous in-transit amount must be saved before Not_afs is overwritten below.
            vz_s.Not_afs_v = vz_s.Not_afs;
            if (vz_s.Opp_brg > vz_s.Afs_brg)
            {
                overschot = vz_s.Opp_brg - vz_s.Afs_brg;
                vz_s.Opp_brg = vz_s.Afs_brg;
            }
            else
            {
                overschot = 0.0;
            }
            vz_s.Opp_afs += overschot;
            if (vz_s.Afs_c > 0.0)
            {
                // Example: Opp_brg 3, Afs_brg 2, previous Not_afs 0.5 and Afs_c 0.4 give excess 1,
                // runoff (1 + 0.5) * 0.4 = 0.6 and a new Not_afs of 0.5 + 1 - 0.6 = 0.9.
                afstroming = (overschot + vz_s.Not_afs_v) * vz_s.Afs_c;
                vz_s.Not_afs = vz_s.Not_afs_v + (overschot - afstroming);
                // The store empties only geometrically, so remainders below 1e-6 are cleared to 0.
                if (vz_s.Not_afs < 0.000001)
                {
                    vz_s.Not_afs = 0.0;
                }
            }
            else
            {
                afstroming = overschot;
            }
        }

        /// <summary>
        /// Computes the volume iQ_eff that leaves facility vz_s through walls and bottom in a step
        /// of delta_t (in the time unit of the conductivities). It removes that volume from Act_vol
        /// and reports the heights used: h_1 in the facility and h_2 in a coupled element. Infil 1
        /// or 9 follow the shape Elm_vrm, -10 uses only the bottom, and -9 treats vz_s itself as
        /// the coupled element. Shapes other than "9" read heights from the 101 percent rows of
        /// Elm_vol_vz or Elm_vol_gvb; shape "9" uses vol_opp_variant[ivz]. Any other Infil leaves
        /// Act_vol unchanged and iQ_eff 0.
        /// </summary>
        public static void Elm_infil_buis(Voorziening vz_s, List<Voorziening> Variant, int ivz, List<Tabel_vz_vol_opp> vol_opp_variant, double[,] Elm_vol_vz, double[,] Elm_vol_gvb, double delta_t, out double iQ_eff, out double h_1, out double h_2)
        {
            int idx = 0;
            double opp_bodem = 0.0;
            iQ_eff = 0.0;
            double h_eff = 0.0;
            double h_stap = 0.0;
            h_1 = 0.0;
            h_2 = 0.0;
            double h_vz_NAP = 0.0;
            double h_gvb = 0.0;
            double q_inf = 0.0;
            // A positive Koppeling names a partner by its 1-based list position; the partner must
            // point back with the negative of this element's 1-based position and have Infil -9.
            int ind_gvl = Variant[ivz].Koppeling - 1;
            bool gekoppeld = false;
            // Example: for ivz 2 with Koppeling 5, entry 4 counts as coupled when its Koppeling is
            // -3 and its Infil is -9.
            if (ind_gvl >= 0 && Variant[ind_gvl].Koppeling * -1 - 1 == ivz && Variant[ind_gvl].Infil == -9)
            {
                gekoppeld = true;
            }

            double opp_tabel = 0.0; double opp_gvb = 0.0; double opp_h = 0.0; double opp_hk = 0.0;
            double opp_v = 0.0; double pf_tab = 0.0;
            double pf_fct = 0.0; double opp_h_steps = 0.0; double opp_h2_step = 0.0; double opp_v_stp = 0.0;

            if (gekoppeld)
            {
                // h_gvb is how far the partner's level Act_h_ref lies above the partner's Ref_niv
                // + Gvb_dikte, clamped at 0.
                h_2 = Variant[ind_gvl].Act_h_ref;
                double h_gvb_ref = Variant[ind_gvl].Ref_niv + Variant[ind_gvl].Gvb_dikte;
                h_gvb = h_2 - h_gvb_ref;
                if (h_gvb <= 0.0) h_gvb = 0.0;
                gekoppeld = true;
                if (vz_s.Elm_vrm == "9")
                {
                    Tabel_vz_vol_opp tabel_vz_vol_opp = vol_opp_variant[ivz];
                    int stap = 0;
                    bool max_bereikt = false;
                    // At or above Hgt_max the last row is used whole; otherwise stap becomes the
                    // first row whose height is at least h_gvb.
                    if (h_gvb >= tabel_vz_vol_opp.Hgt_max)
                    {
                        stap = tabel_vz_vol_opp.Aant_stap;
                        max_bereikt = true;
                    }
                    else
                    {
                        // Needs Hgt_stp to rise and to reach h_gvb within the table, which holds
                        // when Hgt_max is the last row's height.
                        while (tabel_vz_vol_opp.Hgt_stp[stap] < h_gvb)
                        {
                            stap++;
                        }
                    }

                    if (max_bereikt)
                    {
                        opp_h_steps = tabel_vz_vol_opp.Opp_h_stp[stap];
                        opp_h2_step = tabel_vz_vol_opp.Opp_h2_stp[stap];
                        opp_v_stp = tabel_vz_vol_opp.Opp_v_stp[stap];
                        opp_gvb = opp_v_stp + opp_h2_step + opp_h_steps;
                    }
                    // Interpolates between rows stap - 1 and stap the wall area, second wall area,
                    // bottom area and pressure, summing the areas in opp_gvb. Example: rows at
                    // 0.20 and 0.25 with Opp_h 4 and 5 give 4.4 at h_gvb 0.22.
                    if (stap > 0 && !max_bereikt)
                    {
                        double h_lo = tabel_vz_vol_opp.Hgt_stp[stap - 1];
                        double h_hi = tabel_vz_vol_opp.Hgt_stp[stap];
                        double o_lo = tabel_vz_vol_opp.Opp_h_stp[stap - 1];
                        double o_hi = tabel_vz_vol_opp.Opp_h_stp[stap];
                        opp_h_steps = o_lo + (o_hi - o_lo) / (h_hi - h_lo) * (h_gvb - h_lo);
                        double p_lo = tabel_vz_vol_opp.Prs_stp[stap - 1];
                        double p_hi = tabel_vz_vol_opp.Prs_stp[stap];
                        pf_fct = p_lo + (p_hi - p_lo) / (h_hi - h_lo) * (h_gvb - h_lo);
                        o_lo = tabel_vz_vol_opp.Opp_h2_stp[stap - 1];
                        o_hi = tabel_vz_vol_opp.Opp_h2_stp[stap];
                        opp_h2_step = o_lo + (o_hi - o_lo) / (h_hi - h_lo) * (h_gvb - h_lo);
                        opp_gvb = opp_gvb + opp_h2_step + opp_h_steps;
                        o_lo = tabel_vz_vol_opp.Opp_v_stp[stap - 1];
                        o_hi = tabel_vz_vol_opp.Opp_v_stp[stap];
                        opp_v_stp = o_lo + (o_hi - o_lo) / (h_hi - h_lo) * (h_gvb - h_lo);
                        opp_gvb += opp_v_stp;
                    }
                    else if (stap == 0 && h_gvb > 0.0)
                    {
                        // Reached only when row 0 already lies at or above h_gvb; the areas of row
                        // 1 are then scaled by h_gvb / Hgt_stp[1].
                        opp_gvb = h_gvb / tabel_vz_vol_opp.Hgt_stp[1] * (tabel_vz_vol_opp.Opp_h_stp[1] + tabel_vz_vol_opp.Opp_h2_stp[1] + tabel_vz_vol_opp.Opp_v_stp[1]);
                    }
                    else
                    {
                        // Also taken when the table top was reached (with Aant_stap above 0), so
                        // pf_fct is 0 there while the areas keep the last row.
                        pf_fct = 0.0;
                    }
                }
            }

            if (vz_s.Infil != -9.0)
            {
                // Act_vol_vz holds the volume at the start of this step's infiltration.
                vz_s.Act_vol_vz = vz_s.Act_vol;
                if (vz_s.Elm_vrm == "9")
                {
                    Tabel_vz_vol_opp tabel_vz_vol_opp2 = vol_opp_variant[ivz];
                    int V_stap = 0;
                    h_1 = vz_s.Act_h;
                    // h_1 is the facility's water height from its volume; the areas below it and
                    // the pressure pf_tab feed shape "9" below, and the row index is stored on the
                    // table.
                    Tab_comp(tabel_vz_vol_opp2, vz_s.Act_vol, out h_1, out h_vz_NAP, out opp_h, out opp_hk, out opp_v, out pf_tab, out V_stap);
                    tabel_vz_vol_opp2.V_stap = V_stap;
                }
                else
                {
                    // vol_max is the smaller of In_net and the top row of Elm_vol_vz; above it the
                    // facility counts as full and h_1 is Elm_h.
                    double vol_max = vz_s.In_net;
                    if (vz_s.In_net > Elm_vol_vz[ivz, 100])
                    {
                        vol_max = Elm_vol_vz[ivz, 100];
                    }
                    if (vz_s.Act_vol <= vol_max)
                    {
                        // idx becomes the first row from 1 whose volume reaches Act_vol, and h_1
                        // adds the filled fraction of that 1% slice. Example: Elm_h 0.5, rows of
                        // 0.01 m3 and Act_vol 0.255 give idx 26 and h_1 = 25 * 0.005 + 0.005 * 0.5
                        // = 0.1275.
                        idx = 1;
                        while (Elm_vol_vz[ivz, idx] < vz_s.Act_vol)
                        {
                            idx++;
                        }
                        if (idx > 0)
                        {
                            h_1 = (idx - 1) * 0.01 * vz_s.Elm_h;
                            h_1 += 0.01 * vz_s.Elm_h * (vz_s.Act_vol - Elm_vol_vz[ivz, idx - 1]) / (Elm_vol_vz[ivz, idx] - Elm_vol_vz[ivz, idx - 1]);
                        }
                        else
                        {
                            h_1 = 0.0;
                            vz_s.Act_vol_vz = 0.0;
                        }
                    }
                    else
                    {
                        h_1 = vz_s.Elm_h;
                    }
                }
            }

            // With a partner only the height above the partner's water, h_1 - h_gvb, drives the
            // outflow; below it h_eff is 0.
            h_eff = h_1;
            if (gekoppeld)
            {
                if (h_1 >= h_gvb)
                {
                    h_eff = h_1 - h_gvb;
                }
                else
                {
                    h_eff = 0.0;
                }
            }
            // h_stap is one percent of the facility height, the slice used to count wetted wall.
            h_stap = 0.01 * vz_s.Elm_h;
            q_inf = 0.0;
            iQ_eff = 0.0;
            double n_stap = 0.0;
            double ratio = 0.0;
            double dvol = 0.0;
            double fractie = 0.0;
            double q_tot = 0.0;
            double q_wand = 0.0;
            // Infil 1 is what Inrichten sets; shapes missing from the switch leave iQ_eff 0 but
            // still pass the caps below.
            if (vz_s.Infil == 1.0 || vz_s.Infil == 9.0)
            {
                switch (vz_s.Elm_vrm)
                {
                    // Box shape: a first estimate lowers the level by dvol (volume over porous
                    // bottom), and the mid-step height h_mid, rounded down to whole 1% slices,
                    // sets the wetted wall. The bottom adds O_bodem * Ku_vrt whatever the height,
                    // and without a partner h_2 is 0, so fractie is 1.
                    case "0":
                        {
                            opp_bodem = vz_s.O_bodem;
                            q_inf = h_eff * vz_s.Ku_hor * vz_s.Om_wand;
                            q_inf += h_eff * opp_bodem * vz_s.Ku_vrt;
                            iQ_eff = q_inf * delta_t;
                            dvol = iQ_eff / (vz_s.Elm_por * vz_s.O_bodem);
                            double h_mid = h_1 - dvol / 2.0;
                            ratio = h_mid / h_stap;
                            n_stap = Math.Floor(ratio);
                            fractie = h_mid != 0.0 ? (h_mid - h_2) / h_mid : 0.0;
                            // Example: Elm_h 0.5 (slices of 0.005) and h_mid 0.1271 give 25
                            // slices, so with fractie 1, Ku_hor 0.1 and Om_wand 4 the wall term is
                            // 25 * 0.005 * 0.1 * 4 = 0.05 per time unit.
                            q_wand = n_stap * fractie * h_stap * vz_s.Ku_hor * vz_s.Om_wand;
                            q_tot = q_wand * delta_t;
                            q_tot += opp_bodem * vz_s.Ku_vrt * delta_t;
                            iQ_eff = q_tot;
                            break;
                        }
                    // Gives the same result as shape "0", grouping the terms before multiplying by
                    // delta_t.
                    case "2":
                        {
                            opp_bodem = vz_s.O_bodem;
                            q_inf = h_eff * vz_s.Ku_hor * vz_s.Om_wand;
                            q_inf += h_eff * opp_bodem * vz_s.Ku_vrt;
                            iQ_eff = q_inf * delta_t;
                            dvol = iQ_eff / (vz_s.Elm_por * vz_s.O_bodem);
                            double h_mid = h_1 - dvol / 2.0;
                            ratio = h_mid / h_stap;
                            n_stap = Math.Floor(ratio);
                            fractie = h_mid != 0.0 ? (h_mid - h_2) / h_mid : 0.0;
                            q_wand = n_stap * fractie * h_stap * vz_s.Ku_hor * vz_s.Om_wand;
                            q_tot = (q_wand + opp_bodem * vz_s.Ku_vrt) * delta_t;
                            iQ_eff = q_tot;
                            break;
                        }
                    // Sums the wall over whole 1% slices below h_1, each with perimeter 4 * sqrt(h
                    // * (Elm_h - h)) + 2 * Elm_l: twice the width at height h of a circle of
                    // diameter Elm_h, plus both lengths. h_1 times the mean perimeter gives the
                    // wetted wall. Below one slice, aant is 0 and only the bottom term remains.
                    case "3":
                        {
                            opp_bodem = vz_s.O_bodem;
                            ratio = h_1 / h_stap;
                            fractie = h_1 != 0.0 ? (h_1 - h_2) / h_1 : 0.0;
                            n_stap = Math.Floor(ratio);
                            int aant = Convert.ToInt32(n_stap);
                            for (int i = 1; i <= aant; i++)
                            {
                                double h_i = i * h_stap;
                                if (h_i < vz_s.Elm_h / 2.0)
                                {
                                    double omtrek = 4.0 * Math.Sqrt(h_i * (vz_s.Elm_h - h_i)) + 2.0 * vz_s.Elm_l;
                                    q_wand += h_1 * 1.0 / aant * omtrek * vz_s.Ku_hor * fractie;
                                }
                                else
                                {
                                    double omtrek = 4.0 * Math.Sqrt(h_i * (vz_s.Elm_h - h_i)) + 2.0 * vz_s.Elm_l;
                                    q_wand += h_1 * 1.0 / aant * omtrek * vz_s.Ku_hor * fractie;
                                }
                            }
                            // Here the bottom term is scaled by fractie as well, unlike shapes "0"
                            // and "2".
                            q_tot = (q_wand + fractie * opp_bodem * vz_s.Ku_vrt) * delta_t;
                            iQ_eff = q_tot;
                            break;
                        }
                    // Like "3", but each slice's perimeter is 2 * (Elm_b + 2h / Elm_talud) + 2 *
                    // Elm_l; Elm_talud 0 or less leaves the wall term 0. Example: Elm_b 1,
                    // Elm_talud 2 and h 0.5 widen the bottom to 1.5.
                    case "4":
                        {
                            opp_bodem = vz_s.O_bodem;
                            ratio = h_1 / h_stap;
                            fractie = h_1 != 0.0 ? (h_1 - h_2) / h_1 : 0.0;
                            n_stap = Math.Floor(ratio);
                            int aant = Convert.ToInt32(n_stap);
                            for (int j = 1; j <= aant; j++)
                            {
                                double h_j = j * h_stap;
                                if (vz_s.Elm_talud > 0.0)
                                {
                                    double omtrek = 2.0 * (vz_s.Elm_b + 2.0 * (h_j / vz_s.Elm_talud)) + 2.0 * vz_s.Elm_l;
                                    q_wand += h_1 * 1.0 / aant * omtrek * vz_s.Ku_hor * fractie;
                                }
                            }
                            q_tot = (q_wand + fractie * opp_bodem * vz_s.Ku_vrt) * delta_t;
                            iQ_eff = q_tot;
                            break;
                        }
                    // Table shape: the three faces leave by their own conductivities, all scaled
                    // by the pressure factor prs_fct.
                    case "9":
                        {
                            double opp_verschil = 0.0;
                            // "p" compares the table area below h_1 with the area below the
                            // partner's height, "t" uses the table area alone; any other value
                            // leaves opp_verschil 0 and prs_fct 1.
                            if (vol_opp_variant[ivz].Prs_s_opp == "p")
                            {
                                opp_tabel = opp_v + opp_hk + opp_h;
                                opp_gvb = opp_v_stp + opp_h2_step + opp_h_steps;
                                opp_verschil = opp_tabel - opp_gvb;
                            }
                            else if (vol_opp_variant[ivz].Prs_s_opp == "t")
                            {
                                opp_tabel = opp_v + opp_hk + opp_h;
                                opp_verschil = opp_tabel;
                            }
                            double prs_verh = 0.0;
                            double prs_fct = 1.0;
                            if (opp_verschil > 0.0)
                            {
                                // The pressure difference per area is made relative to Prs_ref and
                                // raised to Prs_exp; a Prs_ref of 0 sets the ratio to 1. Example:
                                // ratio 4 with Prs_exp 0.5 gives 2, and a result below 1 becomes
                                // 1, so the factor can only raise the flow.
                                prs_verh = (pf_tab - pf_fct) / opp_verschil;
                                if (vol_opp_variant[ivz].Prs_ref == 0.0)
                                {
                                    prs_verh = 1.0;
                                }
                                else
                                {
                                    prs_verh /= vol_opp_variant[ivz].Prs_ref;
                                }
                                if (prs_verh < 0.0)
                                {
                                    prs_verh = 0.0;
                                }
                                prs_fct = Math.Pow(prs_verh, vol_opp_variant[ivz].Prs_exp);
                                if (prs_fct < 1.0) prs_fct = 1.0;
                            }
                            else
                            {
                                prs_fct = 1.0;
                            }
                            iQ_eff = 0.0;
                            // The factor used is kept on the table.
                            vol_opp_variant[ivz].Prs_fct = prs_fct;
                            // Only the area of each face between the partner's height and h_1
                            // conducts; negative differences are cut to 0.
                            double d_opp_h = opp_h - opp_h_steps;
                            double d_opp_hk = opp_hk - opp_h2_step;
                            double d_opp_v = opp_v - opp_v_stp;
                            if (d_opp_h < 0.0) d_opp_h = 0.0;
                            if (d_opp_hk < 0.0) d_opp_hk = 0.0;
                            if (d_opp_v < 0.0) d_opp_v = 0.0;
                            q_inf = prs_fct * vz_s.Ku_hor * d_opp_h;
                            q_inf += prs_fct * vz_s.Ku_hor2 * d_opp_hk;
                            q_inf += prs_fct * vz_s.Ku_vrt * d_opp_v;
                            iQ_eff = q_inf * delta_t;
                            // No head above the partner means no outflow, whatever the areas.
                            if (h_eff == 0.0) iQ_eff = 0.0;
                            break;
                        }
                }

                // Outflow into a partner is capped at the partner's free room, In_net - Act_vol.
                int ind_kop = Variant[ivz].Koppeling - 1;
                if (ind_kop >= 0 && iQ_eff >= Variant[ind_kop].In_net - Variant[ind_kop].Act_vol)
                {
                    iQ_eff = Variant[ind_kop].In_net - Variant[ind_kop].Act_vol;
                }
                // Outflow is capped at the stored volume, so the facility ends empty at most.
                double rest_vol = vz_s.Act_vol - iQ_eff;
                if (rest_vol < 0.0)
                {
                    iQ_eff = vz_s.Act_vol;
                    rest_vol = 0.0;
                }
                vz_s.Act_vol = rest_vol;
                vz_s.Act_vol_vz = vz_s.Act_vol;
            }
            else if (vz_s.Infil == -10.0)
            {
                // Bottom-only outflow h_eff * O_bodem * Ku_vrt * delta_t, with the same cap at the
                // stored volume.
                iQ_eff = h_eff * vz_s.O_bodem * vz_s.Ku_vrt * delta_t;
                double rest_vol = vz_s.Act_vol - iQ_eff;
                if (rest_vol < 0.0)
                {
                    iQ_eff = vz_s.Act_vol;
                    rest_vol = 0.0;
                }
                vz_s.Act_vol = rest_vol;
                vz_s.Act_vol_vz = vz_s.Act_vol;
            }
            else if (vz_s.Infil == -9.0)
            {
                // vz_s is the receiving element here: its own water height becomes h_2, from
                // Elm_vol_gvb for shapes other than "9" and from the table for "9"; h_1 stays 0 on
                // this path.
                h_2 = 0.0;
                if (vz_s.Act_vol <= vz_s.In_net)
                {
                    vz_s.Act_vol_vz = vz_s.Act_vol;
                    vz_s.Act_vol_gvb = vz_s.Act_vol;
                    if (vz_s.Elm_vrm != "9")
                    {
                        idx = 1;
                        bool einde = false;
                        // When the search reaches row 100 the volume is taken as the top row's, so
                        // h_2 becomes Elm_h.
                        while (Elm_vol_gvb[ivz, idx] < vz_s.Act_vol_gvb && !einde)
                        {
                            idx++;
                            if (idx == 100)
                            {
                                einde = true;
                            }
                        }
                        if (einde)
                        {
                            vz_s.Act_vol_gvb = Elm_vol_gvb[ivz, 100];
                            idx = 100;
                        }
                        if (idx > 0)
                        {
                            h_2 = (idx - 1) * 0.01 * vz_s.Elm_h;
                            h_2 += 0.01 * vz_s.Elm_h * (vz_s.Act_vol_gvb - Elm_vol_gvb[ivz, idx - 1]) / (Elm_vol_gvb[ivz, idx] - Elm_vol_gvb[ivz, idx - 1]);
                        }
                        else
                        {
                            h_2 = 0.0;
                            vz_s.Act_vol_vz = 0.0;
                            vz_s.Act_vol_gvb = 0.0;
                        }
                    }
                }
                else
                {
                    // Above In_net only the volumes are capped, and h_2 keeps 0 for shapes other
                    // than "9".
                    vz_s.Act_vol_vz = vz_s.In_net;
                    vz_s.Act_vol_gvb = vz_s.In_net;
                }
                // Shapes "2", "4" and any others leave iQ_eff 0 on this path.
                switch (vz_s.Elm_vrm)
                {
                    // Walls use Om_wand_gvb and the bottom O_bodem_gvb, but dvol divides by
                    // O_bodem; the wall term uses the mid-step height without slices, and the
                    // bottom term does not depend on height.
                    case "0":
                        opp_bodem = vz_s.O_bodem;
                        opp_bodem = vz_s.O_bodem_gvb;
                        q_inf = h_2 * vz_s.Ku_hor * vz_s.Om_wand_gvb;
                        q_inf += h_2 * opp_bodem * vz_s.Ku_vrt;
                        iQ_eff = q_inf * delta_t;
                        dvol = iQ_eff / (vz_s.Elm_por * vz_s.O_bodem);
                        double h_mid = h_2 - dvol / 2.0;
                        fractie = 1.0;
                        q_wand = h_mid * fractie * vz_s.Ku_hor * vz_s.Om_wand_gvb;
                        iQ_eff = (q_wand + opp_bodem * vz_s.Ku_vrt) * delta_t;
                        break;
                    // Sloped walls summed over whole 1% slices below h_2, each perimeter 2 * (2h /
                    // Elm_talud + Elm_b + Elm_l); with Elm_talud 0 or less nothing leaves.
                    case "1":
                        {
                            opp_bodem = vz_s.O_bodem_gvb;
                            if (vz_s.Elm_talud > 0.0)
                            {
                                ratio = h_2 / h_stap;
                                fractie = 1.0;
                                n_stap = Math.Floor(ratio);
                                int aant = Convert.ToInt32(n_stap);
                                for (int k = 1; k <= aant; k++)
                                {
                                    double h_k = k * h_stap;
                                    double omtrek = 2.0 * (2.0 * h_k / vz_s.Elm_talud + vz_s.Elm_b + vz_s.Elm_l);
                                    q_wand += h_2 * 1.0 / aant * omtrek * vz_s.Ku_hor * fractie;
                                }
                                iQ_eff = (q_wand + fractie * opp_bodem * vz_s.Ku_vrt) * delta_t;
                            }
                            break;
                        }
                    // Wall term h_2 * Ku_hor * Om_wand_gvb plus a bottom term O_bodem_gvb * Ku_vrt
                    // that ignores height.
                    case "3":
                        opp_bodem = vz_s.O_bodem;
                        opp_bodem = vz_s.O_bodem_gvb;
                        q_inf = h_2 * vz_s.Ku_hor * vz_s.Om_wand_gvb;
                        q_inf += opp_bodem * vz_s.Ku_vrt;
                        iQ_eff = q_inf * delta_t;
                        break;
                    // Tab_comp gives h_2 and the areas below it from the volume; each face leaves
                    // by its conductivity, without a pressure factor.
                    case "9":
                        {
                            Tabel_vz_vol_opp tabel_vz_vol_opp3 = vol_opp_variant[ivz];
                            int V_stap3 = 0;
                            double a_h_gvb;
                            double a_hk_gvb;
                            double a_v_gvb;
                            Tab_comp(tabel_vz_vol_opp3, vz_s.Act_vol, out h_2, out h_vz_NAP, out a_h_gvb, out a_hk_gvb, out a_v_gvb, out pf_fct, out V_stap3);
                            tabel_vz_vol_opp3.V_stap = V_stap3;
                            q_inf = vz_s.Ku_hor * a_h_gvb;
                            q_inf += vz_s.Ku_hor2 * a_hk_gvb;
                            q_inf += vz_s.Ku_vrt * a_v_gvb;
                            iQ_eff = q_inf * delta_t;
                            break;
                        }
                }
                // Capped at the stored volume; an emptied element also gets H_vz and Act_h reset
                // to 0.
                double rest_vol = vz_s.Act_vol - iQ_eff;
                if (rest_vol < 0.0)
                {
                    iQ_eff = vz_s.Act_vol;
                    rest_vol = 0.0;
                    vz_s.H_vz = 0.0;
                    vz_s.Act_h = 0.0;
                }
                vz_s.Act_vol = rest_vol;
                vz_s.Act_vol_vz = vz_s.Act_vol;
                vz_s.Act_vol_gvb = vz_s.Act_vol;
            }
        }

        /// <summary>
        /// Moves water by drain from ivz_van to ivz_naar, or back when back is true, by the
        /// difference of their levels Act_h_ref, both read in the table of ivz_van. Each face's
        /// conductivity times its area between the two levels, times delta_t, gives the flow. It is
        /// capped at the receiver's free room and the sender's volume. Only the sender's Act_vol is
        /// lowered, so the caller must add iQ_eff to the receiver. h_1 and h_2 stay 0.
        /// </summary>
        public static void Drl_h_tabel(List<Voorziening> Variant, int ind_gvl, int ivz_van, int ivz_naar, bool back, List<Tabel_vz_vol_opp> vol_opp_variant, double delta_t, out double iQ_eff, out double h_1, out double h_2)
        {
            iQ_eff = 0.0;
            double dh = 0.0;
            h_1 = 0.0;
            h_2 = 0.0;
            double q_drl = 0.0;
            double opp_van = 0.0;
            double opp_naar = 0.0;
            double a_h_van = 0.0;
            double a_hk_van = 0.0;
            double a_v_van = 0.0;
            double a_h_naar = 0.0;
            double a_hk_naar = 0.0;
            double a_v_naar = 0.0;
            double pf_van = 0.0;
            double pf_naar = 0.0;
            Tabel_vz_vol_opp tabel_vz_vol_opp = vol_opp_variant[ivz_van];
            int stap_van = 0;
            double h_van = Variant[ivz_van].Act_h_ref;
            // Both lookups use the sender's table: a level below its bottom gives zero areas, one
            // at or above its top the last row.
            Tab_comp_hgt(tabel_vz_vol_opp, h_van, out a_h_van, out a_hk_van, out a_v_van, out pf_van, out stap_van);
            // h_1 is still 0 here, so H_vz of the sender is set to 0; the same holds for the
            // receiver below.
            Variant[ivz_van].H_vz = h_1;
            opp_van = a_h_van + a_hk_van + a_v_van;
            int stap_naar = 0;
            double h_naar = Variant[ivz_naar].Act_h_ref;
            Tab_comp_hgt(tabel_vz_vol_opp, h_naar, out a_h_naar, out a_hk_naar, out a_v_naar, out pf_naar, out stap_naar);
            Variant[ivz_naar].H_vz = h_2;
            opp_naar = a_h_naar + a_hk_naar + a_v_naar;
            dh = 0.0;
            bool heen = false;
            bool terug = false;
            // With back false water moves only when the sender stands higher, with back true only
            // when the receiver does; otherwise dh stays 0 and the flow ends at 0.
            if (back)
            {
                if (h_naar > h_van)
                {
                    terug = true;
                    dh = h_naar - h_van;
                }
            }
            else if (h_van > h_naar)
            {
                heen = true;
                dh = h_van - h_naar;
            }
            q_drl = 0.0;
            iQ_eff = 0.0;
            double opp_verschil = 0.0;
            if (heen)
            {
                if (vol_opp_variant[ivz_van].Prs_s_opp == "p")
                {
                    opp_verschil = opp_van - opp_naar;
                }
                else if (vol_opp_variant[ivz_van].Prs_s_opp == "t")
                {
                    opp_verschil = opp_van;
                }
            }
            if (terug)
            {
                if (vol_opp_variant[ivz_van].Prs_s_opp == "p")
                {
                    opp_verschil = opp_naar - opp_van;
                }
                else if (vol_opp_variant[ivz_van].Prs_s_opp == "t")
                {
                    opp_verschil = opp_naar;
                }
            }
            double prs_verh = 0.0;
            double prs_fct = 1.0;
            // Same pressure rule as shape "9" in Elm_infil_buis, signed by direction; with
            // Hoogte_tabel rows, two levels inside the table have equal pressure and give prs_fct
            // 1.
            if (opp_verschil > 0.0)
            {
                prs_verh = (pf_van - pf_naar) / opp_verschil;
                if (terug)
                {
                    prs_verh = (pf_naar - pf_van) / opp_verschil;
                }
                if (vol_opp_variant[ivz_van].Prs_ref == 0.0)
                {
                    prs_verh = 1.0;
                }
                else
                {
                    prs_verh /= vol_opp_variant[ivz_van].Prs_ref;
                }
                if (prs_verh < 0.0)
                {
                    prs_verh = 0.0;
                }
                prs_fct = Math.Pow(prs_verh, vol_opp_variant[ivz_van].Prs_exp);
                if (prs_fct < 1.0) prs_fct = 1.0;
            }
            else
            {
                prs_fct = 1.0;
            }
            iQ_eff = 0.0;
            vol_opp_variant[ivz_van].Prs_fct = prs_fct;
            double d_opp_h = 0.0;
            double d_opp_hk = 0.0;
            double d_opp_v = 0.0;
            // Example: Elm_l 10 and levels 0.6 and 0.2 m above the sender's bottom give long walls
            // 2 * 10 * 0.6 - 2 * 10 * 0.2 = 8 m2. A Hoogte_tabel bottom has the same area on every
            // row, so it conducts only when the lower level lies below the table.
            d_opp_h = a_h_van - a_h_naar;
            d_opp_hk = a_hk_van - a_hk_naar;
            d_opp_v = a_v_van - a_v_naar;
            if (terug)
            {
                d_opp_h = a_h_naar - a_h_van;
                d_opp_hk = a_hk_naar - a_hk_van;
                d_opp_v = a_v_naar - a_v_van;
            }
            if (d_opp_h < 0.0) d_opp_h = 0.0;
            if (d_opp_hk < 0.0) d_opp_hk = 0.0;
            if (d_opp_v < 0.0) d_opp_v = 0.0;
            q_drl = prs_fct * Variant[ivz_van].Ku_hor * d_opp_h;
            q_drl += Variant[ivz_van].Ku_hor2 * d_opp_hk;
            q_drl += prs_fct * Variant[ivz_van].Ku_vrt * d_opp_v;
            iQ_eff = q_drl * delta_t;
            // No level difference, no flow.
            if (dh <= 0.0) iQ_eff = 0.0;
            double ruimte = 0.0;
            // Forward flow is capped at the receiver's free room, then taken from the sender.
            // Example: flow 0.3, room 0.2 and sender volume 0.1 move 0.1 m3 and empty the sender.
            if (heen)
            {
                ruimte = Variant[ivz_naar].In_net - Variant[ivz_naar].Act_vol;
                if (iQ_eff >= ruimte)
                {
                    iQ_eff = ruimte;
                }
                if (iQ_eff < Variant[ivz_van].Act_vol)
                {
                    Variant[ivz_van].Act_vol -= iQ_eff;
                }
                else
                {
                    iQ_eff = Variant[ivz_van].Act_vol;
                    Variant[ivz_van].Act_vol = 0.0;
                }
            }
            // The backward case mirrors this with the roles swapped.
            if (terug)
            {
                ruimte = Variant[ivz_van].In_net - Variant[ivz_van].Act_vol;
                if (iQ_eff >= ruimte)
                {
                    iQ_eff = ruimte;
                }
                if (iQ_eff < Variant[ivz_naar].Act_vol)
                {
                    Variant[ivz_naar].Act_vol -= iQ_eff;
                }
                else
                {
                    iQ_eff = Variant[ivz_naar].Act_vol;
                    Variant[ivz_naar].Act_vol = 0.0;
                }
            }
        }

        /// <summary>
        /// Splits a drain's flow out of ivz_van into three directions by Darcy's law: delta_t times
        /// face area times Ku_x, Ku_y or Ku_z times the potential difference over that drain's
        /// distance in x, y or z. Potentials are level Act_h_ref plus Act_prs; areas come from the
        /// sender's table at its own level. No volumes change, and a distance of 0 or less, or
        /// nummer_drl outside 1 to 3, gives 0 in that direction.
        /// </summary>
        public static void Drl_xyz_tabel(List<Voorziening> Variant, int nummer_drl, int ivz_van, int ivz_naar, bool back, List<Tabel_vz_vol_opp> vol_opp_variant, double delta_t, out double iQ_x, out double iQ_y, out double iQ_z)
        {
            iQ_x = 0.0;
            iQ_y = 0.0;
            iQ_z = 0.0;
            double dh = 0.0;
            double pot_naar = 0.0;
            double a_h = 0.0;
            double a_hk = 0.0;
            double a_v = 0.0;
            double pot_van = 0.0;
            Tabel_vz_vol_opp tabel_vz_vol_opp = vol_opp_variant[ivz_van];
            int opp_hst_nr = 0;
            double h_van = Variant[ivz_van].Act_h_ref;
            double h_naar = Variant[ivz_naar].Act_h_ref;
            Tab_comp_hgt(tabel_vz_vol_opp, h_van, out a_h, out a_hk, out a_v, out pot_van, out opp_hst_nr);
            dh = 0.0;
            // The pressure from Tab_comp_hgt is overwritten by the potential; the lookup serves
            // only for the areas.
            pot_van = h_van + Variant[ivz_van].Act_prs;
            pot_naar = h_naar + Variant[ivz_naar].Act_prs;
            if (back)
            {
                if (pot_naar > pot_van)
                {
                    dh = pot_naar - pot_van;
                }
            }
            else if (pot_van > pot_naar)
            {
                dh = pot_van - pot_naar;
            }
            if (dh > 0.0)
            {
                switch (nummer_drl)
                {
                    case 1:
                        // Example: delta_t 0.01, a_h 8, Ku_x 0.5, dh 0.2 and Drl_dx 2 give 0.01 *
                        // 8 * 0.5 * 0.1 = 0.004.
                        if (Variant[ivz_van].Drl_dx > 0.0) iQ_x = delta_t * a_h * Variant[ivz_van].Ku_x * (dh / Variant[ivz_van].Drl_dx);
                        if (Variant[ivz_van].Drl_dy > 0.0) iQ_y = delta_t * a_hk * Variant[ivz_van].Ku_y * (dh / Variant[ivz_van].Drl_dy);
                        if (Variant[ivz_van].Drl_dz > 0.0) iQ_z = delta_t * a_v * Variant[ivz_van].Ku_z * (dh / Variant[ivz_van].Drl_dz);
                        break;
                    case 2:
                        if (Variant[ivz_van].Drl2_dx > 0.0) iQ_x = delta_t * a_h * Variant[ivz_van].Ku_x * (dh / Variant[ivz_van].Drl2_dx);
                        if (Variant[ivz_van].Drl2_dy > 0.0) iQ_y = delta_t * a_hk * Variant[ivz_van].Ku_y * (dh / Variant[ivz_van].Drl2_dy);
                        if (Variant[ivz_van].Drl2_dz > 0.0) iQ_z = delta_t * a_v * Variant[ivz_van].Ku_z * (dh / Variant[ivz_van].Drl2_dz);
                        break;
                    case 3:
                        if (Variant[ivz_van].Drl3_dx > 0.0) iQ_x = delta_t * a_h * Variant[ivz_van].Ku_x * (dh / Variant[ivz_van].Drl3_dx);
                        if (Variant[ivz_van].Drl3_dy > 0.0) iQ_y = delta_t * a_hk * Variant[ivz_van].Ku_y * (dh / Variant[ivz_van].Drl3_dy);
                        if (Variant[ivz_van].Drl3_dz > 0.0) iQ_z = delta_t * a_v * Variant[ivz_van].Ku_z * (dh / Variant[ivz_van].Drl3_dz);
                        break;
                }
            }
        }

        /// <summary>
        /// Empties a facility at Cap_q per time unit of delta_t down to Cap_brg, never below it,
        /// and only when sturing is true and Act_vol exceeds Cap_brg.
        /// </summary>
        public static void Afvoer(Voorziening vz_s, double delta_t, bool sturing, out double s_afvoer, out int s_freq)
        {
            s_afvoer = 0.0;
            s_freq = 0;
            if (vz_s.Act_vol > 0.0 && sturing && vz_s.Act_vol > vz_s.Cap_brg)
            {
                // Example: Cap_q 0.0033 m3/min and delta_t 5 remove 0.0167 m3; with only 0.01
                // above Cap_brg, 0.01 leaves and Act_vol ends at Cap_brg.
                s_afvoer = vz_s.Cap_q * delta_t;
                if (s_afvoer < vz_s.Act_vol - vz_s.Cap_brg)
                {
                    vz_s.Act_vol = vz_s.Act_vol - s_afvoer;
                }
                else
                {
                    s_afvoer = vz_s.Act_vol - vz_s.Cap_brg;
                    vz_s.Act_vol = vz_s.Cap_brg;
                }
                // s_freq is 1 even when Cap_q is 0 and nothing left.
                s_freq = 1;
            }
        }

        /// <summary>
        /// Volume-to-height lookup: the first row whose Vol_stp reaches vol_vz is interpolated with
        /// the row before it for height and wall area, and stap is the lower row. At or above
        /// Vol_max the last row is returned. A volume at or below Vol_stp[0] leaves all outputs 0
        /// and h_vz_NAP equal to Ref_NAP.
        /// </summary>
        private static void Tab_hoogte(Tabel_vz_vol_opp opp_variant, int indx, double vol_vz, out double h_vz, out double h_vz_NAP, out double a_h, out int stap)
        {
            int idx = 0;
            stap = 0;
            h_vz = 0.0;
            h_vz_NAP = 0.0;
            a_h = 0.0;
            if (vol_vz >= opp_variant.Vol_max)
            {
                stap = opp_variant.Aant_stap;
                h_vz = opp_variant.Hgt_stp[stap];
                a_h = opp_variant.Opp_h_stp[stap];
            }
            else
            {
                // Needs Vol_stp to rise with its last row at Vol_max, or the search would run past
                // the table.
                while (opp_variant.Vol_stp[idx] < vol_vz)
                {
                    idx++;
                }
            }
            if (idx > 0 && idx <= opp_variant.Aant_stap)
            {
                double h_lo = opp_variant.Hgt_stp[idx - 1];
                double h_hi = opp_variant.Hgt_stp[idx];
                double v_lo = opp_variant.Vol_stp[idx - 1];
                double v_hi = opp_variant.Vol_stp[idx];
                double ah_lo = opp_variant.Opp_h_stp[idx - 1];
                double ah_hi = opp_variant.Opp_h_stp[idx];
                h_vz = h_lo + (h_hi - h_lo) / (v_hi - v_lo) * (vol_vz - v_lo);
                a_h = ah_lo + (ah_hi - ah_lo) / (v_hi - v_lo) * (vol_vz - v_lo);
                stap = idx - 1;
            }
            h_vz_NAP = h_vz + opp_variant.Ref_NAP;
        }

        /// <summary>
        /// Same lookup as Tab_hoogte, also interpolating the second wall, bottom and pressure.
        /// Example: with rows every 0.01 m3 and 0.005 m, 0.255 m3 lies halfway between rows 25 and
        /// 26, giving h_vz 0.1275 and stap 25.
        /// </summary>
        private static void Tab_comp(Tabel_vz_vol_opp opp_variant, double vol_vz, out double h_vz, out double h_vz_NAP, out double a_h, out double a_hk, out double a_v, out double pf, out int stap)
        {
            int idx = 0;
            stap = 0;
            h_vz = 0.0;
            h_vz_NAP = 0.0;
            a_h = 0.0;
            a_hk = 0.0;
            a_v = 0.0;
            pf = 0.0;
            if (vol_vz >= opp_variant.Vol_max)
            {
                stap = opp_variant.Aant_stap;
                h_vz = opp_variant.Hgt_stp[stap];
                a_h = opp_variant.Opp_h_stp[stap];
                a_hk = opp_variant.Opp_h2_stp[stap];
                a_v = opp_variant.Opp_v_stp[stap];
            }
            else
            {
                while (opp_variant.Vol_stp[idx] < vol_vz)
                {
                    idx++;
                }
            }
            if (idx > 0 && idx <= opp_variant.Aant_stap)
            {
                double h_lo = opp_variant.Hgt_stp[idx - 1];
                double h_hi = opp_variant.Hgt_stp[idx];
                double v_lo = opp_variant.Vol_stp[idx - 1];
                double v_hi = opp_variant.Vol_stp[idx];
                double ah_lo = opp_variant.Opp_h_stp[idx - 1];
                double ah_hi = opp_variant.Opp_h_stp[idx];
                double ahk_lo = opp_variant.Opp_h2_stp[idx - 1];
                double ahk_hi = opp_variant.Opp_h2_stp[idx];
                double av_lo = opp_variant.Opp_v_stp[idx - 1];
                double av_hi = opp_variant.Opp_v_stp[idx];
                double pf_lo = opp_variant.Prs_stp[idx - 1];
                double pf_hi = opp_variant.Prs_stp[idx];
                h_vz = h_lo + (h_hi - h_lo) / (v_hi - v_lo) * (vol_vz - v_lo);
                a_h = ah_lo + (ah_hi - ah_lo) / (v_hi - v_lo) * (vol_vz - v_lo);
                a_hk = ahk_lo + (ahk_hi - ahk_lo) / (v_hi - v_lo) * (vol_vz - v_lo);
                a_v = av_lo + (av_hi - av_lo) / (v_hi - v_lo) * (vol_vz - v_lo);
                pf = pf_lo + (pf_hi - pf_lo) / (v_hi - v_lo) * (vol_vz - v_lo);
                stap = idx - 1;
            }
            h_vz_NAP = h_vz + opp_variant.Ref_NAP;
        }

        /// <summary>
        /// Level-to-area lookup: h_vz_NAP is placed between the rows of Hgt_stp_NAP, and the areas
        /// and pressure are interpolated. At or above the last row that row's areas are used with
        /// pf 0; a level below row 0 leaves every output 0.
        /// </summary>
        private static void Tab_comp_hgt(Tabel_vz_vol_opp opp_variant, double h_vz_NAP, out double a_h, out double a_hk, out double a_v, out double pf, out int stap)
        {
            int idx = 0;
            stap = 0;
            a_h = 0.0;
            a_hk = 0.0;
            a_v = 0.0;
            pf = 0.0;
            if (h_vz_NAP >= opp_variant.Hgt_stp_NAP[opp_variant.Aant_stap])
            {
                stap = opp_variant.Aant_stap;
                a_h = opp_variant.Opp_h_stp[stap];
                a_hk = opp_variant.Opp_h2_stp[stap];
                a_v = opp_variant.Opp_v_stp[stap];
            }
            else
            {
                // The test uses <=, so a level exactly on a row is interpolated from that row
                // upward and still returns its values.
                while (opp_variant.Hgt_stp_NAP[idx] <= h_vz_NAP)
                {
                    idx++;
                }
            }
            if (idx > 0 && idx <= opp_variant.Aant_stap)
            {
                double h_lo = opp_variant.Hgt_stp_NAP[idx - 1];
                double h_hi = opp_variant.Hgt_stp_NAP[idx];
                double ah_lo = opp_variant.Opp_h_stp[idx - 1];
                double ah_hi = opp_variant.Opp_h_stp[idx];
                double ahk_lo = opp_variant.Opp_h2_stp[idx - 1];
                double ahk_hi = opp_variant.Opp_h2_stp[idx];
                double av_lo = opp_variant.Opp_v_stp[idx - 1];
                double av_hi = opp_variant.Opp_v_stp[idx];
                double pf_lo = opp_variant.Prs_stp[idx - 1];
                double pf_hi = opp_variant.Prs_stp[idx];
                a_h = ah_lo + (ah_hi - ah_lo) / (h_hi - h_lo) * (h_vz_NAP - h_lo);
                a_hk = ahk_lo + (ahk_hi - ahk_lo) / (h_hi - h_lo) * (h_vz_NAP - h_lo);
                a_v = av_lo + (av_hi - av_lo) / (h_hi - h_lo) * (h_vz_NAP - h_lo);
                pf = pf_lo + (pf_hi - pf_lo) / (h_hi - h_lo) * (h_vz_NAP - h_lo);
                stap = idx - 1;
            }
        }

        /// <summary>
        /// Overflow above Cap_brg when sturing is true: the excess leaves this step, limited to
        /// Cap_q per time unit when Cap_q is 0 or more and unlimited when negative. s_freq_os is 1
        /// when anything left.
        /// </summary>
        public static void Overloop(Voorziening vz_s, double delta_t, bool sturing, out double s_overstort, out int s_freq_os)
        {
            double overschot = 0.0;
            s_overstort = 0.0;
            s_freq_os = 0;
            overschot = vz_s.Act_vol - vz_s.Cap_brg;
            if (overschot < 0.0) overschot = 0.0;
            if (overschot > 0.0 && sturing)
            {
                if (vz_s.Cap_q >= 0.0)
                {
                    // Example: Cap_q 0.1 m3/min and delta_t 5 allow 0.5 m3; an excess of 0.3
                    // leaves whole, one of 0.8 leaves 0.5 and keeps 0.3.
                    s_overstort = vz_s.Cap_q * delta_t;
                    if (s_overstort > overschot)
                    {
                        s_overstort = overschot;
                    }
                }
                else
                {
                    s_overstort = overschot;
                }
                // s_overstort is already at most the excess, so both branches leave Act_vol at or
                // above Cap_brg.
                if (s_overstort < vz_s.Act_vol - vz_s.Cap_brg)
                {
                    vz_s.Act_vol = vz_s.Act_vol - s_overstort;
                }
                else
                {
                    s_overstort = vz_s.Act_vol - vz_s.Cap_brg;
                    vz_s.Act_vol = vz_s.Cap_brg;
                }
                if (s_overstort > 0.0) s_freq_os = 1;
            }
        }

        /// <summary>
        /// Builds the usage table: one Debiet_t per day with 24 hour factors, each the hour factor
        /// times the month factor read for r_deb_led_ini.xml under result_dir. Without that file,
        /// defaults from the Settings percentages go to Fh_ini_deb_led with flag false; otherwise
        /// an empty list goes with flag true, and list[0] must exist afterward when status is 1.
        /// Status 1 computes the year and passes it to Fh_dbt_t with flag false, status 2 passes an
        /// emptied list with flag true, and other values return the list as given.
        /// </summary>
        public static List<Debiet_t> Aanmaken_T_led(List<Debiet_t> dbt_t_variant, string result_dir, int status, bool schrik, int begin_dag)
        {
            List<Debiet_t_ini> list = new List<Debiet_t_ini>();
            string text = result_dir + "r_deb_led_ini.xml";
            bool flag_cnvrt;
            bool flag_fd = false;
            int aant_dagen;
            if (!File.Exists(text))
            {
                list.Clear();
                Debiet_t_ini item = new Debiet_t_ini
                {
                    F_uur = new double[24]
                };
                item.F_uur.Initialize();
                for (int i = 0; i < 24; i++)
                {
                    // Settings hold percentages, so 4.5 becomes a factor of 0.045.
                    item.F_uur[i] = Convert.ToDouble(Settings.verbruik_dag_std[i]) / 100.0;
                }
                item.F_dag = new double[7];
                item.F_dag.Initialize();
                for (int j = 0; j < 7; j++)
                {
                    item.F_dag[j] = Convert.ToDouble(Settings.verbruik_week_std[j]) / 100.0;
                }
                item.F_mnd = new double[12];
                item.F_mnd.Initialize();
                for (int k = 0; k < 12; k++)
                {
                    item.F_mnd[k] = Convert.ToDouble(Settings.verbruik_maand_std[k]) / 100.0;
                }
                list.Add(item);
                flag_cnvrt = false;
                Utilities.Fh_ini_deb_led(text, list, flag_cnvrt, flag_fd);
            }
            else
            {
                flag_cnvrt = true;
                Utilities.Fh_ini_deb_led(text, list, flag_cnvrt, flag_fd);
            }
            // The loop runs from 1 to aant_dagen - 1: 365 days, or 366 with schrik, which also
            // selects its own file and a 29-day February.
            aant_dagen = 366;
            text = result_dir + "r_deb_led.xml";
            if (schrik)
            {
                aant_dagen = 367;
                Settings.dag_maand[2] = 29;
                text = result_dir + "r_deb_led_s.xml";
            }
            if (status == 1)
            {
                int maand = 0;
                int dag_mnd = 0;
                // dag_week is raised before use and wraps at 7, so day 1 gets begin_dag, or 0 when
                // begin_dag is 7.
                int dag_week = begin_dag - 1;
                dbt_t_variant.Clear();
                for (int l = 1; l < aant_dagen; l++)
                {
                    Debiet_t item2 = new Debiet_t
                    {
                        F_tijd = new double[24]
                    };
                    dag_mnd++;
                    dag_week++;
                    // dag_maand is read from index 1, with February at 2; on day 1 maand moves
                    // from 0 to 1 only if dag_maand[0] is below 1, which F_mnd[maand - 1] needs.
                    // Example: 31 days at index 1 make day 32 open month 2.
                    if (dag_mnd > Settings.dag_maand[maand])
                    {
                        maand++;
                        dag_mnd = 1;
                    }
                    if (dag_week == 7)
                    {
                        dag_week = 0;
                    }
                    item2.N_dag_nr = l;
                    item2.N_dag = dag_week;
                    item2.N_dag_mnd = dag_mnd;
                    for (int m = 0; m < 24; m++)
                    {
                        // Example: hour factor 0.06 and month factor 1.1 give 0.066.
                        item2.F_tijd[m] = list[0].F_uur[m] * list[0].F_mnd[maand - 1];
                    }
                    dbt_t_variant.Add(item2);
                }
                flag_cnvrt = false;
                Utilities.Fh_dbt_t(text, dbt_t_variant, flag_cnvrt, flag_fd);
            }
            if (status == 2)
            {
                dbt_t_variant.Clear();
                flag_cnvrt = true;
                Utilities.Fh_dbt_t(text, dbt_t_variant, flag_cnvrt, flag_fd);
            }
            // Puts February back to 28 days for later readers of Settings.
            if (schrik)
            {
                Settings.dag_maand[2] = 28;
            }
            return dbt_t_variant;
        }

        /// <summary>
        /// Steps the system through aant_stap steps of delta_t minutes from begin. bui_variant
        /// holds the wet steps in ascending order (Stap from 0, Hoogte in mm); vdp_dag the
        /// evaporation in mm a day per month (indices 1..12). Each step handles the Voorziening
        /// objects in list order, so a surface before its facility. Returns per object the volumes
        /// (m3) that left through emptying 1, emptying 2 and the overflow; all other totals are
        /// kept on the objects themselves. With a usage table (dbt_t_variant, one Debiet_t a day
        /// of the year) emptying 1 of a facility with Dbt_rel runs at Dbt_led times 24 times the
        /// factor of the hour, so that a day empties Dbt_led * 24 times the month factor.
        /// na_stap, when given, is called after each step with the step, its rain (mm) and the
        /// outflow so far. Columns 3 to 5 of the outflow are drains 1 to 3. vol_opp_variant, when
        /// given, receives per list entry the height table of a facility (null for a surface).
        /// With lozing, bui_variant holds discharged litres instead of rain, and each step's
        /// volume enters the first facility, where the surfaces before it send their runoff.
        /// </summary>
        public static double[,] Rekenen(List<Voorziening> Variant, List<Bui> bui_variant, int aant_stap, double delta_t, DateTime begin, double[] vdp_dag, List<Debiet_t> dbt_t_variant = null, Action<int, double, double[,]> na_stap = null, List<Tabel_vz_vol_opp> vol_opp_variant = null, bool lozing = false)
        {
            // Columns 0 to 2 are emptying 1, emptying 2 and overflow; all columns are running
            // totals in m3, never reset during the run.
            double[,] uitstroom = new double[Variant.Count, 6];
            // One row of 101 volumes per list entry, the volume at 0% to 100% of the height.
            double[,] Elm_vol_vz = new double[Variant.Count, 101];
            if (vol_opp_variant == null) vol_opp_variant = new List<Tabel_vz_vol_opp>();
            // Inrichten converts units on the objects in place, so they must enter with program
            // values; a second run on the same objects converts them again. Hoogte_tabel reads the
            // row Inrichten has just filled, and a given vol_opp_variant must be empty, as entries
            // are appended and read by position.
            for (int ivz = 0; ivz < Variant.Count; ivz++)
            {
                Inrichten(Variant[ivz], ivz, Elm_vol_vz, delta_t);
                vol_opp_variant.Add(Variant[ivz].Afstroming == 1 ? null : Hoogte_tabel(Variant[ivz], ivz, Elm_vol_vz));
            }
            int ib = 0;
            // The first entry that is not a surface receives the discharge; with lozing the list
            // must hold one, as -1 indexes nothing.
            int lozing_nr = lozing ? Variant.FindIndex(vz_s => vz_s.Afstroming != 1) : -1;
            for (int stap = 0; stap < aant_stap; stap++)
            {
                double neerslag = 0.0;
                // Every entry with Stap up to this step is summed, so several entries for one step
                // add up and a step without one has neerslag 0.
                while (ib < bui_variant.Count && bui_variant[ib].Stap <= stap)
                {
                    neerslag += bui_variant[ib].Hoogte;
                    ib++;
                }
                if (lozing)
                {
                    // Litres become m3.
                    Variant[lozing_nr].Act_vol += neerslag / 1000.0;
                    Variant[lozing_nr].Tot_in += neerslag / 1000.0;
                    // Zeroing neerslag keeps the discharge off the surfaces; na_stap then receives
                    // 0 rain.
                    neerslag = 0.0;
                }
                DateTime tijd = begin.AddMinutes(stap * delta_t);
                // vdp_dag is indexed by calendar month 1 to 12, so it needs 13 entries. Example:
                // 2.88 mm/d with delta_t 5 gives 0.01 mm per step.
                double verdamping = vdp_dag[tijd.Month] * delta_t / 1440.0;
                // A day past the table's end uses its last day. Example: hour factor 0.05 gives
                // led_fct 1.2.
                double led_fct = dbt_t_variant == null ? 1.0 : 24.0 * dbt_t_variant[Math.Min(tijd.DayOfYear, dbt_t_variant.Count) - 1].F_tijd[tijd.Hour];
                for (int ivz = 0; ivz < Variant.Count; ivz++)
                {
                    // Each object's outflow reaches its receiver at once, so a receiver later in
                    // the list handles it this step and one earlier only in the next step.
                    Tijdstap(Variant, ivz, vol_opp_variant, Elm_vol_vz, neerslag, verdamping, delta_t, uitstroom, led_fct);
                }
                na_stap?.Invoke(stap, neerslag, uitstroom);
            }
            return uitstroom;
        }

        /// <summary>
        /// Turns the program's values into the units the step routines use and sets the
        /// calculation flags; a surface is marked by Afstroming 1. A surface keeps mm: its runoff
        /// factor (1/min) and infiltration decay and recovery (1/h) become factors per step. A
        /// facility is a box of Elm_l by Elm_b (m)
        /// and Elm_h (mm in the program, m here) with porosity Elm_por or, without these, a layer
        /// of Brg_bak mm over Ref_opp; Elm_vol_vz holds its volume at each percent of its height.
        /// Its conductivities go from mm/d to m/d, and it infiltrates when one is set and its
        /// shape is 0, 2, 3 or 4.
        /// </summary>
        private static void Inrichten(Voorziening vz_s, int ivz, double[,] Elm_vol_vz, double delta_t)
        {
            if (vz_s.Afstroming == 1)
            {
                vz_s.Neerslag = 1;
                vz_s.Verdamp = 1;
                vz_s.Opp_infil = 1;
                // Runoff per minute becomes the fraction leaving per step: Afs_c 0.1 with delta_t
                // 5 gives 1 - e^-0.5 = 0.39.
                vz_s.Afs_c = 1.0 - Math.Exp(-vz_s.Afs_c * delta_t);
                // Hourly rates become per-step factors: Inf_af 1 with delta_t 6 gives e^-0.1 =
                // 0.905.
                vz_s.C_inf1 = Math.Exp(-vz_s.Inf_af * delta_t / 60.0);
                vz_s.C_inf2 = Math.Exp(-vz_s.Inf_her * delta_t / 60.0);
                // A surface starts at full infiltration capacity.
                vz_s.Act_inf = vz_s.Inf_max;
                return;
            }
            // Every facility stores and overflows.
            vz_s.Vulling = 1;
            vz_s.Overloop = 1;
            if (vz_s.Elm_l > 0.0 && vz_s.Elm_b > 0.0 && vz_s.Elm_h > 0.0)
            {
                // Only in this branch is Elm_h taken as mm. Example: Elm_l 2, Elm_b 1 and Elm_h
                // 500 give Elm_h 0.5, O_bodem 2 and Om_wand 6.
                vz_s.Elm_h /= 1000.0;
                vz_s.O_bodem = vz_s.Elm_l * vz_s.Elm_b;
                vz_s.Om_wand = 2.0 * (vz_s.Elm_l + vz_s.Elm_b);
            }
            else
            {
                // Om_wand is left as it came, so such a layer gets walls in Hoogte_tabel only if
                // it came with one above 0.
                vz_s.Elm_h = vz_s.Brg_bak / 1000.0;
                vz_s.O_bodem = vz_s.Ref_opp;
                vz_s.Elm_por = 1.0;
            }
            // A porosity of 0 or less counts as 1, all open space.
            if (vz_s.Elm_por <= 0.0) vz_s.Elm_por = 1.0;
            vz_s.In_bru = vz_s.O_bodem * vz_s.Elm_h;
            // With the example above and Elm_por 0.4: In_bru 1 m3 and In_net 0.4 m3, so row 25 of
            // Elm_vol_vz holds 0.1.
            vz_s.In_net = vz_s.In_bru * vz_s.Elm_por;
            for (int k = 0; k <= 100; k++)
            {
                Elm_vol_vz[ivz, k] = vz_s.In_net * k / 100.0;
            }
            // mm/d to m/d, matching the day steps Tijdstap passes to Elm_infil_buis and
            // Drl_h_tabel.
            vz_s.Ku_vrt /= 1000.0;
            vz_s.Ku_hor /= 1000.0;
            if (vz_s.Elm_vrm == null) vz_s.Elm_vrm = "0";
            // Infiltration needs a conductivity, a volume above 0 and shape "0", "2", "3" or "4";
            // every other shape keeps its Infil as it came.
            if ((vz_s.Ku_vrt > 0.0 || vz_s.Ku_hor > 0.0) && vz_s.In_net > 0.0 && Array.IndexOf(new string[] { "0", "2", "3", "4" }, vz_s.Elm_vrm) >= 0)
            {
                vz_s.Infil = 1;
            }
            // A facility with its own catchment Afv_opp takes rain and evaporation directly.
            if (vz_s.Afv_opp > 0.0)
            {
                vz_s.Neerslag = 1;
                vz_s.Verdamp = 1;
            }
        }

        /// <summary>
        /// The height table of a facility at each percent of its height Elm_h (m): the volume of
        /// Elm_vol_vz, the level above NAP from its bottom Ref_niv, the long walls (2 Elm_l h) and
        /// short walls (2 Elm_b h) through which water leaves sideways and the bottom O_bodem
        /// through which it leaves downward; a layer without dimensions has only its bottom. A
        /// pressure of 1 on every row keeps a drain's pressure factor at 1.
        /// </summary>
        private static Tabel_vz_vol_opp Hoogte_tabel(Voorziening vz_s, int ivz, double[,] Elm_vol_vz)
        {
            Tabel_vz_vol_opp tabel = new Tabel_vz_vol_opp
            {
                Aant_stap = 100, Hgt_max = vz_s.Elm_h, Vol_max = vz_s.In_net, Prs_ref = 1.0, Prs_exp = 1.0, Prs_s_opp = "p", Ref_NAP = vz_s.Ref_niv,
                Hgt_stp = new double[101], Hgt_stp_NAP = new double[101], Vol_stp = new double[101], Prs_stp = new double[101],
                Opp_h_stp = new double[101], Opp_h2_stp = new double[101], Opp_v_stp = new double[101]
            };
            // Without a perimeter above 0 the wall areas are 0 on every row.
            bool wanden = vz_s.Om_wand > 0.0;
            for (int k = 0; k <= 100; k++)
            {
                double h = vz_s.Elm_h * k / 100.0;
                tabel.Hgt_stp[k] = h;
                tabel.Hgt_stp_NAP[k] = vz_s.Ref_niv + h;
                tabel.Vol_stp[k] = Elm_vol_vz[ivz, k];
                tabel.Prs_stp[k] = 1.0;
                // Example: Elm_l 2, Elm_b 1 and Elm_h 0.5 give at row 50 (h 0.25) long walls of
                // 1.0 m2 and short walls of 0.5 m2.
                tabel.Opp_h_stp[k] = wanden ? 2.0 * vz_s.Elm_l * h : 0.0;
                tabel.Opp_h2_stp[k] = wanden ? 2.0 * vz_s.Elm_b * h : 0.0;
                // The bottom area is the same on every row, so between two levels inside the table
                // it cancels out in Drl_h_tabel.
                tabel.Opp_v_stp[k] = vz_s.O_bodem;
            }
            tabel.Opp_h_max = tabel.Opp_h_stp[100];
            tabel.Opp_h2_max = tabel.Opp_h2_stp[100];
            tabel.Opp_v_max = vz_s.O_bodem;
            return tabel;
        }

        /// <summary>
        /// One step of one object. Rain first fills the moisture store (Vocht_brg mm) and then
        /// stands on a surface (Opp_brg, mm) or enters a facility (Act_vol, m3); evaporation takes
        /// standing water before moisture. A surface then infiltrates and runs off to its
        /// destination; a facility infiltrates, empties (Dbt_led, Dbt_led2 in mm/h over Ref_opp)
        /// and overflows above In_net (at most Dbt_ovl mm/h when set). Totals in m3: Tot_in,
        /// Atmosfeer, Bodem and, per destination, Bestemming_tot, Rwzi, Opp_water and Rest_tot.
        /// led_fct scales emptying 1 of a facility with Dbt_rel.
        /// </summary>
        private static void Tijdstap(List<Voorziening> Variant, int ivz, List<Tabel_vz_vol_opp> vol_opp_variant, double[,] Elm_vol_vz, double neerslag, double verdamping, double delta_t, double[,] uitstroom, double led_fct)
        {
            Voorziening vz_s = Variant[ivz];
            // fm3 turns mm over Afv_opp m2 into m3: 10 mm on 200 m2 is 2 m3.
            double fm3 = vz_s.Afv_opp / 1000.0;
            bool voorziening = vz_s.Afstroming != 1;
            if (vz_s.Neerslag == 1)
            {
                vz_s.Tot_in += neerslag * fm3;
                // Example: Vocht_brg 2, Afs_vocht 1.5 and 4 mm of rain fill the store by 0.5 and
                // pass 3.5 mm on.
                double vocht = Math.Min(neerslag, vz_s.Vocht_brg - vz_s.Afs_vocht);
                if (vocht < 0.0) vocht = 0.0;
                vz_s.Afs_vocht += vocht;
                if (voorziening) vz_s.Act_vol += (neerslag - vocht) * fm3; else vz_s.Opp_brg += neerslag - vocht;
            }
            if (vz_s.Verdamp == 1)
            {
                double vdp = verdamping * vz_s.Vdp_fct;
                // A facility's volume is turned back into mm for the comparison; Inrichten sets
                // Verdamp on a facility only with Afv_opp above 0, so fm3 is positive here. Demand
                // left after water and moisture is dropped.
                double vdp_water = Math.Min(vdp, voorziening ? vz_s.Act_vol / fm3 : vz_s.Opp_brg);
                if (voorziening) vz_s.Act_vol -= vdp_water * fm3; else vz_s.Opp_brg -= vdp_water;
                double vdp_vocht = Math.Min(vdp - vdp_water, vz_s.Afs_vocht);
                vz_s.Afs_vocht -= vdp_vocht;
                vz_s.Atmosfeer += (vdp_water + vdp_vocht) * fm3;
            }
            if (vz_s.Opp_infil == 1)
            {
                // This step's rain is already added, so a wet step counts as wet for the decay in
                // Opp_infiltratie.
                Opp_infiltratie(vz_s, delta_t, out double infiltratie);
                // Infiltration cannot take more than the water standing.
                infiltratie = Math.Min(infiltratie, vz_s.Opp_brg);
                vz_s.Opp_brg -= infiltratie;
                vz_s.Bodem += infiltratie * fm3;
            }
            if (vz_s.Afstroming == 1)
            {
                Afstroming(vz_s, out double afstroming);
                // Runoff depth becomes m3 and goes to the overflow destination Bst_ovl or
                // Bst_nr_o.
                Bestemming(Variant, vz_s, vz_s.Bst_ovl, vz_s.Bst_nr_o, afstroming * fm3);
            }
            // Elm_infil_buis works in days, with conductivities in m/d. An empty facility is
            // skipped, as the routine divides by its water height.
            if (vz_s.Infil == 1 && vz_s.Act_vol > 0.0)
            {
                Elm_infil_buis(vz_s, Variant, ivz, vol_opp_variant, Elm_vol_vz, Elm_vol_vz, delta_t / 1440.0, out double infiltratie, out double h_1, out double h_2);
                vz_s.Bodem += infiltratie;
            }
            // A drain to another facility ("E", "K") passes water by the two levels in this
            // facility's height table while the receiver has room; conductivities are in m/d.
            string[] drl_bst = { vz_s.Bst_drl_1, vz_s.Bst_drl_2, vz_s.Bst_drl_3 };
            int[] drl_nr = { vz_s.Bst_nr_drl_1, vz_s.Bst_nr_drl_2, vz_s.Bst_nr_drl_3 };
            for (int n = 0; voorziening && n < 3; n++)
            {
                // A receiver already at In_net takes nothing, so its level is not even computed.
                if ((drl_bst[n] != "E" && drl_bst[n] != "K") || drl_nr[n] < 0 || Variant[drl_nr[n]].Act_vol >= Variant[drl_nr[n]].In_net) continue;
                // Both levels must be current before Drl_h_tabel compares them.
                Niveau(Variant, ivz, vol_opp_variant);
                Niveau(Variant, drl_nr[n], vol_opp_variant);
                // Drl_h_tabel lowers only the sender; Bestemming below adds the same volume to the
                // receiver and its Tot_in.
                Drl_h_tabel(Variant, 0, ivz, drl_nr[n], false, vol_opp_variant, delta_t / 1440.0, out double drain, out _, out _);
                uitstroom[ivz, 3 + n] += drain;
                Bestemming(Variant, vz_s, drl_bst[n], drl_nr[n], drain);
            }
            if (vz_s.Vulling == 1)
            {
                // Emptying 1 adds to column 0 and emptying 2 to column 1; each is skipped when its
                // destination string is null.
                Ledigen(Variant, ivz, vz_s.Bst_led, vz_s.Bst_nr_a, vz_s.Dbt_rel != 0 ? vz_s.Dbt_led * led_fct : vz_s.Dbt_led, delta_t, uitstroom, 0);
                Ledigen(Variant, ivz, vz_s.Bst_led2, vz_s.Bst_nr_a2, vz_s.Dbt_led2, delta_t, uitstroom, 1);
            }
            if (vz_s.Overloop == 1)
            {
                // Overflow starts at In_net; Dbt_ovl mm/h over Ref_opp becomes m3/min, -1 meaning
                // unlimited. Example: 60 mm/h on 100 m2 allows 0.1 m3/min.
                vz_s.Cap_brg = vz_s.In_net;
                vz_s.Cap_q = vz_s.Dbt_ovl > 0.0 ? vz_s.Dbt_ovl / 1000.0 * vz_s.Ref_opp / 60.0 : -1.0;
                Overloop(vz_s, delta_t, true, out double overstort, out int freq_os);
                uitstroom[ivz, 2] += overstort;
                Bestemming(Variant, vz_s, vz_s.Bst_ovl, vz_s.Bst_nr_o, overstort);
            }
        }

        /// <summary>
        /// Sets Act_h_ref of facility ivz, its level above NAP, from its volume and height table.
        /// </summary>
        private static void Niveau(List<Voorziening> Variant, int ivz, List<Tabel_vz_vol_opp> vol_opp_variant)
        {
            // An empty facility matches no row in Tab_comp, so its level is Ref_NAP, the table's
            // bottom.
            Tab_comp(vol_opp_variant[ivz], Variant[ivz].Act_vol, out _, out double h_vz_NAP, out _, out _, out _, out _, out _);
            Variant[ivz].Act_h_ref = h_vz_NAP;
        }

        /// <summary>
        /// Empties facility ivz at dbt mm/h over its Ref_opp to destination bst (none when null)
        /// and adds the volume to column kolom of uitstroom.
        /// </summary>
        private static void Ledigen(List<Voorziening> Variant, int ivz, string bst, int bst_nr, double dbt, double delta_t, double[,] uitstroom, int kolom)
        {
            if (bst == null) return;
            Voorziening vz_s = Variant[ivz];
            // Cap_brg 0 lets Afvoer empty the facility completely.
            vz_s.Cap_brg = 0.0;
            // Example: 2 mm/h on 100 m2 gives 0.0033 m3/min, 0.0167 m3 in a 5-minute step.
            vz_s.Cap_q = dbt / 1000.0 * vz_s.Ref_opp / 60.0;
            Afvoer(vz_s, delta_t, true, out double afvoer, out int freq);
            uitstroom[ivz, kolom] += afvoer;
            Bestemming(Variant, vz_s, bst, bst_nr, afvoer);
        }

        /// <summary>
        /// Hands a volume (m3) on: into facility bst_nr of the list when that is 0 or more,
        /// otherwise out of the system, to the sewer ("R"), to surface water ("O") or elsewhere.
        /// </summary>
        private static void Bestemming(List<Voorziening> Variant, Voorziening vz_s, string bst, int bst_nr, double volume)
        {
            // A list position wins over the code; the receiver counts the volume in Tot_in and the
            // sender in Bestemming_tot, so the water stays in the system.
            if (bst_nr >= 0)
            {
                Variant[bst_nr].Act_vol += volume;
                Variant[bst_nr].Tot_in += volume;
                vz_s.Bestemming_tot += volume;
            }
            else if (bst == "R")
            {
                vz_s.Rwzi += volume;
            }
            else if (bst == "O")
            {
                vz_s.Opp_water += volume;
            }
            else
            {
                vz_s.Rest_tot += volume;
            }
        }


        /// <summary>
        /// Keeps the events of a rain series after step stap (rain neerslag mm, outflow so far
        /// uitstroom). act holds per list entry the fill (Vul_brg) and the overflow so far
        /// (Vul_opp, m3) after the previous step. A wet step opens a rain event (Neerslag), unless
        /// the dry time since the last wet step is shorter than pauze[1] (Neerslag_pauze,
        /// minutes); an overflowing step of a facility opens an overflow event (Overstortingen)
        /// unless the time since its last overflowing step is shorter than pauze[0]
        /// (Overloop_pauze), and a step that ends above the facility's top (Act_vol above In_net)
        /// opens a level event (Vul_sys_geb) by the same rule. Events are numbered per facility
        /// from 1 and refer to the last rain event begun at or before their first step, whose
        /// fill at its start is Vul_ref. Durations are minutes: net the steps that count, gross
        /// first to last; D_wos counts the steps above the top, D_last those above the top plus
        /// Brg_wos mm over Ref_opp. reeksen holds the steps of the open events, [0] the rain and
        /// [1 + index] the overflow of each list entry, for the peaks: the largest rain in 1, 2
        /// and 4 steps and the largest overflow in 15, 30 and 60 minutes.
        /// </summary>
        public static void Gebeurtenissen_stap(List<Voorziening> Variant, int stap, double neerslag, double[,] uitstroom, double delta_t, DateTime begin, double[] pauze, Vul_sys_act[] act, List<Neerslag> buien, List<Overstortingen> ovs_variant, List<Vul_sys_geb> niv_variant, List<double>[] reeksen)
        {
            // The date key yyyyMMdd is built from the step's start time, the same in every
            // culture.
            DateTime tijd = begin.AddMinutes(stap * delta_t);
            string datum = tijd.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            // Only the latest rain event can be extended.
            Neerslag bui = buien.Count > 0 ? buien[buien.Count - 1] : null;
            if (neerslag > 0.0)
            {
                // Nieuw measures the dry time after the event's last wet step; rain within
                // pauze[1] minutes continues it, and the dry steps count in its gross duration.
                if (bui == null || Nieuw(bui.Vak_bui, bui.Bui_duur_bruto, stap, delta_t, pauze[1]))
                {
                    bui = new Neerslag { Bui_nr = buien.Count + 1, Dat_bui = datum, Vak_bui = stap, Vul_bui_0 = new double[Variant.Count] };
                    // act still holds the fills after the previous step, so Vul_bui_0 is the fill
                    // just before the rain began.
                    for (int i = 0; i < Variant.Count; i++) bui.Vul_bui_0[i] = act[i].Vul_brg;
                    buien.Add(bui);
                    reeksen[0].Clear();
                }
                // Positions count from the event's first step, with dry steps between filled by 0.
                Reeks_stap(reeksen[0], stap - bui.Vak_bui, neerslag);
                bui.Vol_bui += neerslag;
                bui.Bui_duur_netto += (int)delta_t;
                bui.Bui_duur_bruto = (stap - bui.Vak_bui + 1) * (int)delta_t;
                // The windows are 1, 2 and 4 steps whatever delta_t is, so they span 15, 30 and 60
                // minutes only with 15-minute steps.
                bui.Max_bui_15 = Math.Max(bui.Max_bui_15, Venster(reeksen[0], 1));
                bui.Max_bui_30 = Math.Max(bui.Max_bui_30, Venster(reeksen[0], 2));
                bui.Max_bui_60 = Math.Max(bui.Max_bui_60, Venster(reeksen[0], 4));
            }
            for (int i = 0; i < Variant.Count; i++)
            {
                Voorziening vz_s = Variant[i];
                // Column 2 is a running total, so this step's overflow is its rise since the
                // previous call; act is updated for every entry, surfaces included, before they
                // are skipped.
                double overstort = uitstroom[i, 2] - act[i].Vul_opp;
                act[i].Vul_opp = uitstroom[i, 2];
                act[i].Vul_brg = vz_s.Act_vol;
                if (vz_s.Afstroming == 1) continue;
                bool boven = vz_s.Act_vol > vz_s.In_net;
                // Example: In_net 10, Brg_wos 5 mm and Ref_opp 200 m2 put this second threshold at
                // 11 m3.
                bool last = vz_s.Act_vol > vz_s.In_net + vz_s.Brg_wos / 1000.0 * vz_s.Ref_opp;
                if (overstort > 0.0)
                {
                    // Events are looked up by E_nr, so entries sharing an E_nr share their events.
                    Overstortingen ovs = ovs_variant.FindLast(o => o.Ov_nr == vz_s.E_nr);
                    if (ovs == null || Nieuw(ovs.Ov_vak, ovs.Ov_duur_bruto, stap, delta_t, pauze[0]))
                    {
                        // Ov_frq counts this E_nr's events from 1; Ov_nsl_ref is the latest rain
                        // event's number (0 when none began), and the reference fill comes from
                        // that event's start or, without one, from the previous step.
                        ovs = new Overstortingen { Ov_nr = vz_s.E_nr, Ov_frq = ovs == null ? 1 : ovs.Ov_frq + 1, Ov_dat = datum, Ov_time = tijd.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture), Ov_vak = stap, Ov_nsl_ref = buien.Count, Ov_vulling_ref = bui == null ? act[i].Vul_brg : bui.Vul_bui_0[i] };
                        ovs_variant.Add(ovs);
                        reeksen[1 + i].Clear();
                    }
                    Reeks_stap(reeksen[1 + i], stap - ovs.Ov_vak, overstort);
                    ovs.Ov_vol += overstort;
                    ovs.Ov_duur_netto += (int)delta_t;
                    ovs.Ov_duur_bruto = (stap - ovs.Ov_vak + 1) * (int)delta_t;
                    // Windows in steps: delta_t 5 gives 3, 6 and 12; delta_t 20 gives 1, 1 and 3,
                    // never fewer than one.
                    ovs.Ov_max15 = Math.Max(ovs.Ov_max15, Venster(reeksen[1 + i], Math.Max(1, (int)(15.0 / delta_t))));
                    ovs.Ov_max30 = Math.Max(ovs.Ov_max30, Venster(reeksen[1 + i], Math.Max(1, (int)(30.0 / delta_t))));
                    ovs.Ov_max60 = Math.Max(ovs.Ov_max60, Venster(reeksen[1 + i], Math.Max(1, (int)(60.0 / delta_t))));
                    ovs.Ov_vul_max = Math.Max(ovs.Ov_vul_max, vz_s.Act_vol);
                    // These two durations count only overflowing steps.
                    if (boven) ovs.Ov_duur_wos += delta_t;
                    if (last) ovs.Ov_duur_last += delta_t;
                }
                if (boven)
                {
                    Vul_sys_geb niv = niv_variant.FindLast(n => n.Vz_nr == vz_s.E_nr);
                    // Level events use the overflow pause pauze[0].
                    if (niv == null || Nieuw(niv.Vul_vak, niv.Vul_duur_bruto, stap, delta_t, pauze[0]))
                    {
                        niv = new Vul_sys_geb { Vz_nr = vz_s.E_nr, Vul_frq = niv == null ? 1 : niv.Vul_frq + 1, Vul_dat = datum, Vul_vak = stap, Vul_nsl_nr = buien.Count };
                        niv_variant.Add(niv);
                    }
                    niv.Vul_duur_netto += (int)delta_t;
                    niv.Vul_duur_bruto = (stap - niv.Vul_vak + 1) * (int)delta_t;
                    // Vul_wos_duur grows with every counted step, as each is above the top here.
                    niv.Vul_wos_duur += (int)delta_t;
                    if (last) niv.Vul_lst_duur += (int)delta_t;
                    niv.Vul_max = Math.Max(niv.Vul_max, vz_s.Act_vol);
                }
            }
        }

        /// <summary>
        /// True when an event that began at step vak and lasted duur_bruto minutes has been
        /// quiet for at least pauze minutes before step stap, and for at least one step.
        /// </summary>
        private static bool Nieuw(int vak, int duur_bruto, int stap, double delta_t, double pauze)
        {
            // Example: an event from step 10 lasting 15 minutes at delta_t 5 ended after step 12;
            // at step 20 the quiet time is 50 - 15 = 35, new with a pause of 30. At step 13 it is
            // 0, so the next step continues the event even with pauze 0.
            double stil = (stap - vak) * delta_t - duur_bruto;
            return stil > 0.0 && stil >= pauze;
        }

        /// <summary>
        /// Sets the value of the step at position positie of an event, the steps between the last
        /// one and it counting 0.
        /// </summary>
        private static void Reeks_stap(List<double> reeks, int positie, double waarde)
        {
            while (reeks.Count < positie) reeks.Add(0.0);
            // Example: [2, 1] with positie 4 becomes [2, 1, 0, 0, waarde]; a positie below Count
            // appends at the end all the same.
            reeks.Add(waarde);
        }

        /// <summary>
        /// The sum of the last n values of reeks.
        /// </summary>
        private static double Venster(List<double> reeks, int n)
        {
            double som = 0.0;
            // With fewer than n values, all of them are summed.
            for (int k = Math.Max(0, reeks.Count - n); k < reeks.Count; k++) som += reeks[k];
            return som;
        }
    }

}
