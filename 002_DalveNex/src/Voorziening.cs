/*
 * Holds one object's values as private fields, each exposed through a public property whose getter
 * returns the field and whose setter stores the given value unchanged. No constructor or method is
 * declared, so a new instance starts with every int and double at 0, every bool false and every
 * string null, and values change only through the setters. No property checks a range or touches
 * another field. Relations that the names suggest, such as I_bst against N_bst, Inf_min against
 * Inf_max, or a value against its _v or _vorig partner, therefore hold only if the calling code
 * sets both sides. Fields are declared in groups, including two blocks marked by their own
 * comments as stochast definitions and volloop values.
 */
using System;

namespace DalveNex
{
    public class Voorziening
    {

        /// <summary>
        /// Each bst_* string is declared beside an fct_* int, but the class links neither to the
        /// other, so setting one leaves its partner as it was.
        /// </summary>
        private string omschrijving;
        private int niveau;
        private string type;
        private string bst_ovl;
        private int fct_ovl;
        private string bst_wos;
        private int fct_wos;
        private string bst_led;
        private int fct_led;
        private string bst_led2;
        private int fct_led2;
        /// <summary>
        /// From here the fields are mostly doubles that start at 0.0; no setter rejects negative,
        /// NaN or infinite values.
        /// </summary>
        private double afv_opp;
        private double ref_opp;
        private double afs_c;
        private double afs_brg;
        private double inf_min;
        private double inf_max;
        private double inf_af;
        private double inf_her;
        private double dbt_led;
        private double dbt_led2;
        private double deb_aan;
        private double deb_uit;
        private double brg_wos;
        private double brg_mvd;
        private double brg_mvd_c;
        private double dr_mvd;
        private double dbt_wos;
        private double brg_bak;
        private double dbt_ovl;
        private double cap_brg;
        private double cap_q;
        /// <summary>
        /// Three int fields sit among the doubles; their properties store whole numbers as given,
        /// with no scaling.
        /// </summary>
        private int bgh_rel;
        private int dbh_rel;
        private int dbt_rel;
        /// <summary>
        /// elm_vrm is a string in a run of elm_* doubles and stays null until Elm_vrm is set.
        /// </summary>
        private string elm_vrm;
        private double elm_l;
        private double elm_b;
        private double elm_h;
        private double elm_talud;
        private double elm_por;
        private double elm_ref;
        private double elm_ovl;
        private double gvb_dikte;
        private double vdp_fct;
        private double ku_hor;
        private double ku_vrt;
        private double wos_niv;
        private double mvd_niv;
        private double inf_gvb;
        private double act_h;
        private double act_vol;
        private double vol_opp;
        private double vol_led;
        private double vol_led2;
        private double vol_ovl;
        private double vol_wos;
        private double vol_max;
        private double h_max;
        private double act_vol_vz;
        private double act_vol_gvb;
        private double por_inf;
        private double por_gvb;
        private double k_waarde;

        private int n_bst;                    // aantal
        private int i_bst;                   // index
        /// <summary>
        /// A separate int from i_bst; the class never copies one to the other or compares either
        /// with n_bst.
        /// </summary>
        private int i_bst_actief;

        /// <summary>
        /// Four int fields that are only read and written through their properties, with no bounds
        /// tied to n_bst.
        /// </summary>
        private int bst_nr_o;
        private int bst_nr_o2;
        private int bst_nr_a;
        private int bst_nr_a2;

        private int e_nr;
       
     
        /// <summary>
        /// From fm3 on, the totals (tot_in, tot_inl, tot_inf, tot_uit) change only when a caller
        /// sets them, because the class adds nothing to them itself.
        /// </summary>
        private double fm3;
        private double fm3_min;
        private int nsl_criterium;
        private double c_inf1;
        private double c_inf2;
        private double tot_in;
        private double nsl_opp;
        private double inf_brg;
        private double grs_brg;
        private double act_inf;
        private double act_inf_v;
        private double opp_brg;
        private double opp_brg_v;
        private double opp_afs;
        private double not_afs;
        private double not_afs_v;
        private double tot_inl;
        private double tot_inf;
        private double tot_uit;
        /// <summary>
        /// These twelve ints, neerslag through overloop_afw, all start at 0 and take any int value
        /// a caller gives.
        /// </summary>
        private int neerslag;
        private int afstroming;
        private int opp_infil;
        private int inloop;
        private int vulling;
        private int verdamp;
        private int infil;
        private int opp_doorlatend;
        private int bestemming;
        private int overloop;
        private int afvoer_afw;
        private int overloop_afw;
        /// <summary>
        /// Six doubles, none of them computed from the others, so bestemming_tot and rest_tot agree
        /// with the rest only if callers make them agree.
        /// </summary>
        private double atmosfeer;
        private double bodem;
        private double opp_water;
        private double rwzi;
        private double bestemming_tot;
        private double rest_tot;
        private int freq_os;
        private int i_op;
        /// <summary>
        /// top and top_vorig are separate fields; assigning TOP does not move the old value into
        /// top_vorig.
        /// </summary>
        private int top;
        private int top_vorig;
        private int os_per;
        private int koppeling;
        private int interactie;

        private int verdamper;
        private double h_mvd;
        private double h_mvd_v;
        /// <summary>
        /// Both flags start false on a new instance and only their setters change them.
        /// </summary>
        private bool mvd_uitwisseling;
        private bool mvd_uitwisseling_trend;

        private int nr_ovl;
        private int nr_f_ovl;
        private double dbt_f_ovl;
        private double o_wand;
        private double om_wand;
        private double om_wand_gvb;
        private double o_bodem;
        private double o_bodem_gvb;
        private double in_bru;
        private double in_net;
        private double in_gvb_bru;
        private double in_gvb_net;

        /// <summary>
        /// Three doubles with the same stem, each with its own property; none is derived from h_gvb
        /// or from another b_gvb field.
        /// </summary>
        private double b_gvb_1;     
        private double b_gvb_2;
        private double b_gvb_3;
        private double h_gvb;
        private double h_vz;


        /// <summary>
        /// Definitie stochasten
        /// </summary>
        
        private int nsl_stap;            //  definitie stochast
        private int nsl_bui;               //  definitie stochast
        private int nsl_top;              //  definitie stochast
        private int nsl_droog;            //  definitie stochast
        private int nsl_buiduur;          //  definitie stochast
        private double nsl_bui_vol;        // definitie stochast
        private bool nsl_nieuw;            //  definitie stochast
        /// <summary>
        /// The only string in this block, null until set, while the int fields here start at 0 and
        /// nsl_nieuw starts false.
        /// </summary>
        private string nsl_bui_begin;      //  definitie stochast

        /// <summary>
        /// A bool that starts false; nothing in the class reads it.
        /// </summary>
        private bool stof_uitw;

        /// <summary>
        /// Volloop
        /// </summary>
        
        private int vul_stap;             //  volloop
        private int vul_frq;               //  volloop
        private int vul_top;              //  volloop
        private int vul_leeg;              // volloop
        private int vul_duur;              // volloop
        private bool vul_nieuw;            // volloop
        /// <summary>
        /// A string in the volloop block that stays null until Vul_begin is set.
        /// </summary>
        private string vul_begin;          // volloop
        private int vul_nr_ovs;            // volloop
        private int vul_nr_wos;            // volloop
        private int vul_lst_duur;          // volloop
        private int vul_wos_duur;          // volloop
        private int vul_50brg_duur;        // volloop
        /// <summary>
        /// The only double in the volloop block; Vul_max does not bound any of the other vul_
        /// values.
        /// </summary>
        private double vul_max;           // volloop


        /// <summary>
        /// Returns null until set; the setter keeps any string it is given, empty or null included.
        /// </summary>
        public string Omschrijving
        {
            get
            {
                return omschrijving;
            }

            set
            {
                omschrijving = value;
            }
        }

        /// <summary>
        /// An int with no range check, reading 0 on a new instance.
        /// </summary>
        public int Niveau
        {
            get
            {
                return niveau;
            }

            set
            {
                niveau = value;
            }
        }

        /// <summary>
        /// A plain string pass-through, null until set; its value changes the behaviour of no other
        /// property in this class.
        /// </summary>
        public string Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        /// <summary>
        /// String partner of Fct_ovl; setting either one leaves the other unchanged.
        /// </summary>
        public string Bst_ovl
        {
            get
            {
                return bst_ovl;
            }

            set
            {
                bst_ovl = value;
            }
        }

        /// <summary>
        /// Stored as given, negative values included, and 0 until set.
        /// </summary>
        public int Fct_ovl
        {
            get
            {
                return fct_ovl;
            }

            set
            {
                fct_ovl = value;
            }
        }

        /// <summary>
        /// Null until set, like the other bst strings.
        /// </summary>
        public string Bst_wos
        {
            get
            {
                return bst_wos;
            }

            set
            {
                bst_wos = value;
            }
        }

        /// <summary>
        /// An int pass-through that reads 0 by default; Bst_wos is not consulted.
        /// </summary>
        public int Fct_wos
        {
            get
            {
                return fct_wos;
            }

            set
            {
                fct_wos = value;
            }
        }


        /// <summary>
        /// Null until set and independent of Bst_led2.
        /// </summary>
        public string Bst_led
        {
            get
            {
                return bst_led;
            }

            set
            {
                bst_led = value;
            }
        }

        /// <summary>
        /// Stores the int unchanged; nothing here scales it or checks it against Dbt_led.
        /// </summary>
        public int Fct_led
        {
            get
            {
                return fct_led;
            }

            set
            {
                fct_led = value;
            }
        }


        /// <summary>
        /// A separate field from Bst_led; it is not filled from the first one.
        /// </summary>
        public string Bst_led2
        {
            get
            {
                return bst_led2;
            }

            set
            {
                bst_led2 = value;
            }
        }

        /// <summary>
        /// Defaults to 0 and is set on its own, apart from Fct_led.
        /// </summary>
        public int Fct_led2
        {
            get
            {
                return fct_led2;
            }

            set
            {
                fct_led2 = value;
            }
        }

        /// <summary>
        /// A double pass-through, 0.0 until set, with no check on its sign.
        /// </summary>
        public double Afv_opp
        {
            get
            {
                return afv_opp;
            }

            set
            {
                afv_opp = value;
            }
        }


        /// <summary>
        /// Not derived from Afv_opp or from any other field; callers set it directly.
        /// </summary>
        public double Ref_opp
        {
            get
            {
                return ref_opp;
            }

            set
            {
                ref_opp = value;
            }
        }

        /// <summary>
        /// Any double is accepted, values above 1 or below 0 included.
        /// </summary>
        public double Afs_c
        {
            get
            {
                return afs_c;
            }

            set
            {
                afs_c = value;
            }
        }

        /// <summary>
        /// Kept as given and not recomputed from Afs_c or Cap_brg.
        /// </summary>
        public double Afs_brg
        {
            get
            {
                return afs_brg;
            }

            set
            {
                afs_brg = value;
            }
        }


        /// <summary>
        /// The class does not keep Inf_min at or below Inf_max; each setter stores its own value
        /// alone.
        /// </summary>
        public double Inf_min
        {
            get
            {
                return inf_min;
            }

            set
            {
                inf_min = value;
            }
        }



        /// <summary>
        /// Paired by name with Inf_min but never compared with it here.
        /// </summary>
        public double Inf_max
        {
            get
            {
                return inf_max;
            }

            set
            {
                inf_max = value;
            }
        }

        
        /// <summary>
        /// A plain double, 0.0 until a caller sets it.
        /// </summary>
        public double Inf_af
        {
            get
            {
                return inf_af;
            }

            set
            {
                inf_af = value;
            }
        }

        /// <summary>
        /// Stored independently of Inf_af; changing one leaves the other unchanged.
        /// </summary>
        public double Inf_her
        {
            get
            {
                return inf_her;
            }

            set
            {
                inf_her = value;
            }
        }


        /// <summary>
        /// A double read and written as is; Vol_led is not updated from it.
        /// </summary>
        public double Dbt_led
        {
            get
            {
                return dbt_led;
            }

            set
            {
                dbt_led = value;
            }
        }

        /// <summary>
        /// Set apart from Dbt_led, with no link between the two.
        /// </summary>
        public double Dbt_led2
        {
            get
            {
                return dbt_led2;
            }

            set
            {
                dbt_led2 = value;
            }
        }

        /// <summary>
        /// No check that Deb_aan and Deb_uit keep any order relative to each other.
        /// </summary>
        public double Deb_aan
        {
            get
            {
                return deb_aan;
            }

            set
            {
                deb_aan = value;
            }
        }

        /// <summary>
        /// Defaults to 0.0 and accepts any double.
        /// </summary>
        public double Deb_uit
        {
            get
            {
                return deb_uit;
            }

            set
            {
                deb_uit = value;
            }
        }

        /// <summary>
        /// A plain double, not tied to Wos_niv or Bst_wos by this class.
        /// </summary>
        public double Brg_wos
        {
            get
            {
                return brg_wos;
            }

            set
            {
                brg_wos = value;
            }
        }

        /// <summary>
        /// Separate from Brg_mvd_c; neither is computed from the other.
        /// </summary>
        public double Brg_mvd
        {
            get
            {
                return brg_mvd;
            }

            set
            {
                brg_mvd = value;
            }
        }

        /// <summary>
        /// Its own stored double, not derived from Brg_mvd.
        /// </summary>
        public double Brg_mvd_c
        {
            get
            {
                return brg_mvd_c;
            }

            set
            {
                brg_mvd_c = value;
            }
        }

        /// <summary>
        /// A double pass-through that reads 0.0 on a new instance.
        /// </summary>
        public double Dr_mvd
        {
            get
            {
                return dr_mvd;
            }

            set
            {
                dr_mvd = value;
            }
        }


        /// <summary>
        /// Stored as given and not kept in step with Dbt_ovl or Dbt_led.
        /// </summary>
        public double Dbt_wos
        {
            get
            {
                return dbt_wos;
            }

            set
            {
                dbt_wos = value;
            }
        }

        /// <summary>
        /// Any double is accepted, with no upper or lower bound.
        /// </summary>
        public double Brg_bak
        {
            get
            {
                return brg_bak;
            }

            set
            {
                brg_bak = value;
            }
        }


        /// <summary>
        /// Independent of Dbt_f_ovl, which has its own field.
        /// </summary>
        public double Dbt_ovl
        {
            get
            {
                return dbt_ovl;
            }

            set
            {
                dbt_ovl = value;
            }
        }

        /// <summary>
        /// A double that starts at 0.0 and is changed only by its setter.
        /// </summary>
        public double Cap_brg
        {
            get
            {
                return cap_brg;
            }

            set
            {
                cap_brg = value;
            }
        }

        /// <summary>
        /// Stored unchanged; Cap_brg does not feed into it.
        /// </summary>
        public double Cap_q
        {
            get
            {
                return cap_q;
            }

            set
            {
                cap_q = value;
            }
        }

        /// <summary>
        /// An int among double-valued neighbours, so fractional values cannot be held here.
        /// </summary>
        public int Bgh_rel
        {
            get
            {
                return bgh_rel;
            }

            set
            {
                bgh_rel = value;
            }
        }

        /// <summary>
        /// An int pass-through, 0 by default.
        /// </summary>
        public int Dbh_rel
        {
            get
            {
                return dbh_rel;
            }

            set
            {
                dbh_rel = value;
            }
        }

        /// <summary>
        /// Stored unchanged and not linked to the double Dbt_* properties.
        /// </summary>
        public int Dbt_rel
        {
            get
            {
                return dbt_rel;
            }

            set
            {
                dbt_rel = value;
            }
        }

        /// <summary>
        /// Null until set; the class does not use it to choose between Elm_l, Elm_b and Elm_h, so
        /// all three are stored whatever it holds.
        /// </summary>
        public string Elm_vrm
        {
            get
            {
                return elm_vrm;
            }

            set
            {
                elm_vrm = value;
            }
        }


        /// <summary>
        /// A double with no sign check, 0.0 until set.
        /// </summary>
        public double Elm_l
        {
            get
            {
                return elm_l;
            }

            set
            {
                elm_l = value;
            }
        }

        /// <summary>
        /// Stored independently of Elm_l.
        /// </summary>
        public double Elm_b
        {
            get
            {
                return elm_b;
            }

            set
            {
                elm_b = value;
            }
        }


        /// <summary>
        /// A plain double; H_max is not derived from it here.
        /// </summary>
        public double Elm_h
        {
            get
            {
                return elm_h;
            }

            set
            {
                elm_h = value;
            }
        }

        /// <summary>
        /// Accepts any double, zero and negative included.
        /// </summary>
        public double Elm_talud
        {
            get
            {
                return elm_talud;
            }

            set
            {
                elm_talud = value;
            }
        }

        /// <summary>
        /// Not constrained to 0..1 by this class.
        /// </summary>
        public double Elm_por
        {
            get
            {
                return elm_por;
            }

            set
            {
                elm_por = value;
            }
        }

        /// <summary>
        /// A double pass-through, 0.0 on a new instance.
        /// </summary>
        public double Elm_ref
        {
            get
            {
                return elm_ref;
            }

            set
            {
                elm_ref = value;
            }
        }

        /// <summary>
        /// Kept as given; Vol_ovl is not computed from it.
        /// </summary>
        public double Elm_ovl
        {
            get
            {
                return elm_ovl;
            }

            set
            {
                elm_ovl = value;
            }

        }

        /// <summary>
        /// A double stored unchanged, with no link to H_gvb.
        /// </summary>
        public double Gvb_dikte
        {
            get
            {
                return gvb_dikte;
            }

            set
            {
                gvb_dikte = value;
            }
        }

        /// <summary>
        /// Any double is accepted, including zero.
        /// </summary>
        public double Vdp_fct
        {
            get
            {
                return vdp_fct;
            }

            set
            {
                vdp_fct = value;
            }
        }

        /// <summary>
        /// Independent of Ku_vrt; each holds its own value.
        /// </summary>
        public double Ku_hor
        {
            get
            {
                return ku_hor;
            }

            set
            {
                ku_hor = value;
            }
        }

        /// <summary>
        /// A double pass-through, 0.0 until set.
        /// </summary>
        public double Ku_vrt
        {
            get
            {
                return ku_vrt;
            }

            set
            {
                ku_vrt = value;
            }
        }

        /// <summary>
        /// Stored as given and not compared with Mvd_niv or Act_h.
        /// </summary>
        public double Wos_niv
        {
            get
            {
                return wos_niv;
            }

            set
            {
                wos_niv = value;
            }
        }

        /// <summary>
        /// A plain double that defaults to 0.0.
        /// </summary>
        public double Mvd_niv
        {
            get
            {
                return mvd_niv;
            }

            set
            {
                mvd_niv = value;
            }
        }

        /// <summary>
        /// Not derived from In_gvb_bru or In_gvb_net.
        /// </summary>
        public double Inf_gvb
        {
            get
            {
                return inf_gvb;
            }

            set
            {
                inf_gvb = value;
            }

        }

        /// <summary>
        /// Not limited by H_max or Elm_h; the setter accepts any double.
        /// </summary>
        public double Act_h
        {
            get
            {
                return act_h;
            }

            set
            {
                act_h = value;
            }

        }

        /// <summary>
        /// Stored, not computed from Act_h or the elm_* dimensions.
        /// </summary>
        public double Act_vol
        {
            get
            {
                return act_vol;
            }

            set
            {
                act_vol = value;
            }

        }

        /// <summary>
        /// A double pass-through, 0.0 until set.
        /// </summary>
        public double Vol_opp
        {
            get
            {
                return vol_opp;
            }

            set
            {
                vol_opp = value;
            }
        }

        /// <summary>
        /// Independent of Vol_led2 and Dbt_led.
        /// </summary>
        public double Vol_led
        {
            get
            {
                return vol_led;
            }

            set
            {
                vol_led = value;
            }
        }

        /// <summary>
        /// Its own field, separate from Vol_led.
        /// </summary>
        public double Vol_led2
        {
            get
            {
                return vol_led2;
            }

            set
            {
                vol_led2 = value;
            }
        }

        /// <summary>
        /// Stored as given; Elm_ovl does not feed it.
        /// </summary>
        public double Vol_ovl
        {
            get
            {
                return vol_ovl;
            }

            set
            {
                vol_ovl = value;
            }
        }

        /// <summary>
        /// A plain double with no bound.
        /// </summary>
        public double Vol_wos
        {
            get
            {
                return vol_wos;
            }

            set
            {
                vol_wos = value;
            }
        }

        /// <summary>
        /// Not derived from the other vol_ values, and it does not cap Act_vol.
        /// </summary>
        public double Vol_max
        {
            get
            {
                return vol_max;
            }

            set
            {
                vol_max = value;
            }
        }

        /// <summary>
        /// Does not limit Act_h; both are plain stored doubles.
        /// </summary>
        public double H_max
        {
            get
            {
                return h_max;
            }

            set
            {
                h_max = value;
            }
        }

        /// <summary>
        /// Act_vol is not kept equal to the sum of this value and Act_vol_gvb by this class.
        /// </summary>
        public double Act_vol_vz
        {
            get
            {
                return act_vol_vz;
            }

            set
            {
                act_vol_vz = value;
            }
        }

        /// <summary>
        /// Set on its own, apart from Act_vol_vz.
        /// </summary>
        public double Act_vol_gvb
        {
            get
            {
                return act_vol_gvb;
            }

            set
            {
                act_vol_gvb = value;
            }
        }

        /// <summary>
        /// A double pass-through, not restricted to 0..1.
        /// </summary>
        public double Por_inf
        {
            get
            {
                return por_inf;
            }

            set
            {
                por_inf = value;
            }
        }

        /// <summary>
        /// Independent of Por_inf and Elm_por.
        /// </summary>
        public double Por_gvb
        {
            get
            {
                return por_gvb;
            }

            set
            {
                por_gvb = value;
            }
        }

        /// <summary>
        /// Stored unchanged, 0.0 by default.
        /// </summary>
        public double K_waarde
        {
            get
            {
                return k_waarde;
            }

            set
            {
                k_waarde = value;
            }
        }

        /// <summary>
        /// An int count with no lower bound; negative values are stored as given.
        /// </summary>
        public int N_bst
        {
            get
            {
                return n_bst;
            }

            set
            {
                n_bst = value;
            }
        }

        /// <summary>
        /// Not checked against N_bst, so any int, out of range included, is kept.
        /// </summary>
        public int I_bst
        {
            get
            {
                return i_bst;
            }

            set
            {
                i_bst = value;
            }
        }

        /// <summary>
        /// Independent of I_bst; changing one leaves the other as it was.
        /// </summary>
        public int I_bst_actief
        {
            get
            {
                return i_bst_actief;
            }

            set
            {
                i_bst_actief = value;
            }
        }

        /// <summary>
        /// An int pass-through, 0 by default.
        /// </summary>
        public int Bst_nr_o
        {
            get
            {
                return bst_nr_o;
            }

            set
            {
                bst_nr_o = value;
            }
        }

        /// <summary>
        /// Its own field, set apart from Bst_nr_o.
        /// </summary>
        public int Bst_nr_o2
        {
            get
            {
                return bst_nr_o2;
            }

            set
            {
                bst_nr_o2 = value;
            }
        }

        /// <summary>
        /// Stored unchanged and not checked against N_bst.
        /// </summary>
        public int Bst_nr_a
        {
            get
            {
                return bst_nr_a;
            }

            set
            {
                bst_nr_a = value;
            }
        }

        /// <summary>
        /// Independent of Bst_nr_a.
        /// </summary>
        public int Bst_nr_a2
        {
            get
            {
                return bst_nr_a2;
            }

            set
            {
                bst_nr_a2 = value;
            }
        }

        /// <summary>
        /// An int that reads 0 until set.
        /// </summary>
        public int E_nr
        {
            get
            {
                return e_nr;
            }

            set
            {
                e_nr = value;
            }
        }

        /// <summary>
        /// The parentheses around the returned field change nothing; the getter is a plain read
        /// like the others.
        /// </summary>
        public double Fm3
        {
            get
            {
                return (fm3);
            }

            set
            {
                fm3 = value;
            }
        }

        /// <summary>
        /// Not kept at or below Fm3; each is set alone.
        /// </summary>
        public double Fm3_min
        {
            get
            {
                return (fm3_min);
            }

            set
            {
                fm3_min = value;
            }
        }

        /// <summary>
        /// An int pass-through whose getter returns the field in parentheses, with no effect.
        /// </summary>
        public int Nsl_criterium
        {
            get
            {
                return (nsl_criterium);
            }

            set
            {
                nsl_criterium = value;
            }
        }



        /// <summary>
        /// A double stored as given, separate from C_inf2.
        /// </summary>
        public double C_inf1
        {
            get
            {
                return c_inf1;
            }

            set
            {
                c_inf1 = value;
            }
        }

        /// <summary>
        /// Independent of C_inf1.
        /// </summary>
        public double C_inf2
        {
            get
            {
                return c_inf2;
            }

            set
            {
                c_inf2 = value;
            }
        }

        /// <summary>
        /// Only its setter changes it; the class adds nothing to it.
        /// </summary>
        public double Tot_in
        {
            get
            {
                return tot_in;
            }

            set
            {
                tot_in = value;
            }
        }



        /// <summary>
        /// A plain double, 0.0 until set.
        /// </summary>
        public double Nsl_opp
        {
            get
            {
                return nsl_opp;
            }

            set
            {
                nsl_opp = value;
            }
        }

        /// <summary>
        /// Stored unchanged and not derived from Grs_brg.
        /// </summary>
        public double Inf_brg
        {
            get
            {
                return inf_brg;
            }

            set
            {
                inf_brg = value;
            }
        }

        /// <summary>
        /// Accepts any double.
        /// </summary>
        public double Grs_brg
        {
            get
            {
                return grs_brg;
            }

            set
            {
                grs_brg = value;
            }
        }

        /// <summary>
        /// Act_inf_v is not copied from this value; a caller that keeps the two in step must set
        /// both.
        /// </summary>
        public double Act_inf
        {
            get
            {
                return act_inf;
            }

            set
            {
                act_inf = value;
            }
        }

        /// <summary>
        /// Changes only through its own setter.
        /// </summary>
        public double Act_inf_v
        {
            get
            {
                return act_inf_v;
            }

            set
            {
                act_inf_v = value;
            }
        }


        /// <summary>
        /// Independent of Opp_brg_v.
        /// </summary>
        public double Opp_brg
        {
            get
            {
                return opp_brg;
            }

            set
            {
                opp_brg = value;
            }
        }

        /// <summary>
        /// Not updated when Opp_brg changes.
        /// </summary>
        public double Opp_brg_v
        {
            get
            {
                return opp_brg_v;
            }

            set
            {
                opp_brg_v = value;
            }
        }

        /// <summary>
        /// A double pass-through, 0.0 by default.
        /// </summary>
        public double Opp_afs
        {
            get
            {
                return opp_afs;
            }

            set
            {
                opp_afs = value;
            }
        }

        /// <summary>
        /// Separate from Not_afs_v; the setter leaves that field alone.
        /// </summary>
        public double Not_afs
        {
            get
            {
                return not_afs;
            }

            set
            {
                not_afs = value;
            }
        }

        /// <summary>
        /// Set on its own, apart from Not_afs.
        /// </summary>
        public double Not_afs_v
        {
            get
            {
                return not_afs_v;
            }

            set
            {
                not_afs_v = value;
            }
        }

        /// <summary>
        /// Only a caller changes it; no method here adds to it.
        /// </summary>
        public double Tot_inl
        {
            get
            {
                return tot_inl;
            }

            set
            {
                tot_inl = value;
            }
        }

        /// <summary>
        /// Stored as given and independent of Tot_inl.
        /// </summary>
        public double Tot_inf
        {
            get
            {
                return tot_inf;
            }

            set
            {
                tot_inf = value;
            }
        }

        /// <summary>
        /// A plain double, 0.0 until set.
        /// </summary>
        public double Tot_uit
        {
            get
            {
                return tot_uit;
            }

            set
            {
                tot_uit = value;
            }
        }

        /// <summary>
        /// An int with no range check.
        /// </summary>
        public int Neerslag
        {
            get
            {
                return neerslag;
            }

            set
            {
                neerslag = value;
            }
        }

        /// <summary>
        /// Stored unchanged, 0 by default.
        /// </summary>
        public int Afstroming
        {
            get
            {
                return afstroming;
            }

            set
            {
                afstroming = value;
            }
        }

        /// <summary>
        /// An int pass-through.
        /// </summary>
        public int Opp_infil
        {
            get
            {
                return opp_infil;
            }

            set
            {
                opp_infil = value;
            }
        }

        /// <summary>
        /// Accepts any int, negative included.
        /// </summary>
        public int Inloop
        {
            get
            {
                return inloop;
            }

            set
            {
                inloop = value;
            }
        }

        /// <summary>
        /// Not tied to Act_vol or Vul_* values.
        /// </summary>
        public int Vulling
        {
            get
            {
                return vulling;
            }

            set
            {
                vulling = value;
            }
        }

        /// <summary>
        /// An int that reads 0 until set.
        /// </summary>
        public int Verdamp
        {
            get
            {
                return verdamp;
            }

            set
            {
                verdamp = value;
            }
        }

        /// <summary>
        /// Independent of Opp_infil.
        /// </summary>
        public int Infil
        {
            get
            {
                return infil;
            }

            set
            {
                infil = value;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        public int Opp_doorlatend
        {
            get
            {
                return opp_doorlatend;
            }

            set
            {
                opp_doorlatend = value;
            }
        }

        /// <summary>
        /// An int, separate from the double Bestemming_tot.
        /// </summary>
        public int Bestemming
        {
            get
            {
                return bestemming;
            }

            set
            {
                bestemming = value;
            }
        }

        /// <summary>
        /// Not linked to Nr_ovl or Vol_ovl.
        /// </summary>
        public int Overloop
        {
            get
            {
                return overloop;
            }

            set
            {
                overloop = value;
            }
        }

        /// <summary>
        /// An int pass-through, 0 by default.
        /// </summary>
        public int Afvoer_afw
        {
            get
            {
                return afvoer_afw;
            }

            set
            {
                afvoer_afw = value;
            }
        }

        /// <summary>
        /// Independent of Afvoer_afw.
        /// </summary>
        public int Overloop_afw
        {
            get
            {
                return overloop_afw;
            }

            set
            {
                overloop_afw = value;
            }
        }

        /// <summary>
        /// A double stored unchanged.
        /// </summary>
        public double Atmosfeer
        {
            get
            {
                return atmosfeer;
            }

            set
            {
                atmosfeer = value;
            }
        }

        /// <summary>
        /// Accepts any double.
        /// </summary>
        public double Bodem
        {
            get
            {
                return bodem;
            }

            set
            {
                bodem = value;
            }
        }

        /// <summary>
        /// A plain double, 0.0 until set.
        /// </summary>
        public double Opp_water
        {
            get
            {
                return opp_water;
            }

            set
            {
                opp_water = value;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        public double Rwzi
        {
            get
            {
                return rwzi;
            }

            set
            {
                rwzi = value;
            }
        }

        /// <summary>
        /// Not summed from other fields by this class.
        /// </summary>
        public double Bestemming_tot
        {
            get
            {
                return bestemming_tot;
            }

            set
            {
                bestemming_tot = value;
            }
        }

        /// <summary>
        /// Set directly by callers; nothing here computes it.
        /// </summary>
        public double Rest_tot
        {
            get
            {
                return rest_tot;
            }

            set
            {
                rest_tot = value;
            }
        }

        /// <summary>
        /// An int with no check for zero or negative values.
        /// </summary>
        public int Freq_os
        {
            get
            {
                return freq_os;
            }

            set
            {
                freq_os = value;
            }
        }

        /// <summary>
        /// Stored unchanged, 0 by default.
        /// </summary>
        public int I_op
        {
            get
            {
                return i_op;
            }

            set
            {
                i_op = value;
            }
        }

        /// <summary>
        /// Assigning here leaves TOP_vorig as it was.
        /// </summary>
        public int TOP
        {
            get
            {
                return top;
            }

            set
            {
                top = value;
            }
        }

        /// <summary>
        /// Changes only through its own setter, not when TOP is set.
        /// </summary>
        public int TOP_vorig
        {
            get
            {
                return top_vorig;
            }

            set
            {
                top_vorig = value;
            }
        }

        /// <summary>
        /// An int pass-through.
        /// </summary>
        public int Os_per
        {
            get
            {
                return os_per;
            }

            set
            {
                os_per = value;
            }
        }

        /// <summary>
        /// Accepts any int value.
        /// </summary>
        public int Koppeling
        {
            get
            {
                return koppeling;
            }

            set
            {
                koppeling = value;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        public int Interactie
        {
            get
            {
                return interactie;
            }

            set
            {
                interactie = value;
            }
        }

        /// <summary>
        /// An int, separate from the Verdamp property.
        /// </summary>
        public int Verdamper
        {
            get
            {
                return verdamper;
            }
            set
            {
                verdamper = value;
            }
        }

        /// <summary>
        /// H_mvd_v is not updated from this value.
        /// </summary>
        public double H_mvd
        {
            get
            {
                return h_mvd;
            }

            set
            {
                h_mvd = value;
            }
        }

        /// <summary>
        /// Set on its own, apart from H_mvd.
        /// </summary>
        public double H_mvd_v
        {
            get
            {
                return h_mvd_v;
            }

            set
            {
                h_mvd_v = value;
            }
        }

        /// <summary>
        /// Starts false and changes only through this setter.
        /// </summary>
        public bool Mvd_uitwisseling
        {
            get
            {
                return mvd_uitwisseling;
            }

            set
            {
                mvd_uitwisseling = value;
            }
        }

        /// <summary>
        /// Independent of Mvd_uitwisseling.
        /// </summary>
        public bool Mvd_uitwisseling_trend
        {
            get
            {
                return mvd_uitwisseling_trend;
            }

            set
            {
                mvd_uitwisseling_trend = value;
            }
        }

        /// <summary>
        /// An int pass-through, 0 by default.
        /// </summary>
        public int Nr_ovl
        {
            get
            {
                return nr_ovl;
            }

            set
            {
                nr_ovl = value;
            }
        }

        /// <summary>
        /// Separate from Nr_ovl.
        /// </summary>
        public int Nr_f_ovl
        {
            get
            {
                return nr_f_ovl;
            }

            set
            {
                nr_f_ovl = value;
            }
        }

        /// <summary>
        /// A double stored unchanged.
        /// </summary>
        public double Dbt_f_ovl
        {
            get
            {
                return dbt_f_ovl;
            }

            set
            {
                dbt_f_ovl = value;
            }
        }


        /// <summary>
        /// Not computed from the elm_* dimensions.
        /// </summary>
        public double O_wand
        {
            get
            {
                return o_wand;
            }

            set
            {
                o_wand = value;
            }
        }

        /// <summary>
        /// Independent of Om_wand_gvb.
        /// </summary>
        public double Om_wand
        {
            get
            {
                return om_wand;
            }

            set
            {
                om_wand = value;
            }
        }

        /// <summary>
        /// Set on its own.
        /// </summary>
        public double Om_wand_gvb
        {
            get
            {
                return om_wand_gvb;
            }

            set
            {
                om_wand_gvb = value;
            }
        }

        /// <summary>
        /// A plain double, 0.0 until set.
        /// </summary>
        public double O_bodem
        {
            get
            {
                return o_bodem;
            }

            set
            {
                o_bodem = value;
            }
        }

        /// <summary>
        /// Separate from O_bodem.
        /// </summary>
        public double O_bodem_gvb
        {
            get
            {
                return o_bodem_gvb;
            }

            set
            {
                o_bodem_gvb = value;
            }
        }

        /// <summary>
        /// Not checked against In_net.
        /// </summary>
        public double In_bru
        {
            get
            {
                return in_bru;
            }

            set
            {
                in_bru = value;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        public double In_net
        {
            get
            {
                return in_net;
            }

            set
            {
                in_net = value;
            }
        }

        /// <summary>
        /// Independent of In_bru.
        /// </summary>
        public double In_gvb_bru
        {
            get
            {
                return in_gvb_bru;
            }

            set
            {
                in_gvb_bru = value;
            }
        }

        /// <summary>
        /// A double pass-through.
        /// </summary>
        public double In_gvb_net
        {
            get
            {
                return in_gvb_net;
            }

            set
            {
                in_gvb_net = value;
            }
        }


        /// <summary>
        /// Its own field, not derived from H_gvb.
        /// </summary>
        public double B_gvb_1
        {
            get
            {
                return b_gvb_1;
            }

            set
            {
                b_gvb_1 = value;
            }
        }

        /// <summary>
        /// Stored unchanged.
        /// </summary>
        public double B_gvb_2
        {
            get
            {
                return b_gvb_2;
            }

            set
            {
                b_gvb_2 = value;
            }
        }

        /// <summary>
        /// Independent of B_gvb_1 and B_gvb_2.
        /// </summary>
        public double B_gvb_3
        {
            get
            {
                return b_gvb_3;
            }

            set
            {
                b_gvb_3 = value;
            }
        }

        /// <summary>
        /// A plain double, 0.0 until set.
        /// </summary>
        public double H_gvb
        {
            get
            {
                return h_gvb;
            }

            set
            {
                h_gvb = value;
            }
        }

        /// <summary>
        /// Not derived from Act_h or Elm_h.
        /// </summary>
        public double H_vz
        {
            get
            {
                return h_vz;
            }

            set
            {
                h_vz = value;
            }
        }

        /// <summary>
        /// An int in the stochast block, 0 by default.
        /// </summary>
        public int Nsl_stap
        {
            get
            {
                return nsl_stap;
            }

            set
            {
                nsl_stap = value;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        public int Nsl_bui
        {
            get
            {
                return nsl_bui;
            }

            set
            {
                nsl_bui = value;
            }
        }

        /// <summary>
        /// Not linked to TOP or Vul_top.
        /// </summary>
        public int Nsl_top
        {
            get
            {
                return nsl_top;
            }

            set
            {
                nsl_top = value;
            }
        }

        /// <summary>
        /// Accepts any int.
        /// </summary>
        public int Nsl_droog
        {
            get
            {
                return nsl_droog;
            }

            set
            {
                nsl_droog = value;
            }
        }

        /// <summary>
        /// An int with no check that it is positive.
        /// </summary>
        public int Nsl_buiduur
        {
            get
            {
                return nsl_buiduur;
            }

            set
            {
                nsl_buiduur = value;
            }
        }

        /// <summary>
        /// The only double in the stochast properties.
        /// </summary>
        public double Nsl_bui_vol
        {
            get
            {
                return nsl_bui_vol;
            }

            set
            {
                nsl_bui_vol = value;
            }
        }

        /// <summary>
        /// Starts false and flips only through its setter.
        /// </summary>
        public bool Nsl_nieuw
        {
            get
            {
                return nsl_nieuw;
            }

            set
            {
                nsl_nieuw = value;
            }
        }

        /// <summary>
        /// Null until set; the string is not parsed here.
        /// </summary>
        public string Nsl_bui_begin
        {
            get
            {
                return nsl_bui_begin;
            }

            set
            {
                nsl_bui_begin = value;
            }
        }

        /// <summary>
        /// A bool pass-through, false by default.
        /// </summary>
        public bool Stof_uitw
        {
            get
            {
                return stof_uitw;
            }

            set
            {
                stof_uitw = value;
            }
        }

        /// <summary>
        /// An int in the volloop block.
        /// </summary>
        public int Vul_stap
        {
            get
            {
                return vul_stap;
            }

            set
            {
                vul_stap = value;
            }
        }

        /// <summary>
        /// Stored unchanged.
        /// </summary>
        public int Vul_frq
        {
            get
            {
                return vul_frq;
            }

            set
            {
                vul_frq = value;
            }
        }

        /// <summary>
        /// Independent of Nsl_top.
        /// </summary>
        public int Vul_top
        {
            get
            {
                return vul_top;
            }

            set
            {
                vul_top = value;
            }
        }

        /// <summary>
        /// Accepts any int.
        /// </summary>
        public int Vul_leeg
        {
            get
            {
                return vul_leeg;
            }

            set
            {
                vul_leeg = value;
            }
        }

        /// <summary>
        /// Not checked against Vul_lst_duur or Vul_wos_duur.
        /// </summary>
        public int Vul_duur
        {
            get
            {
                return vul_duur;
            }

            set
            {
                vul_duur = value;
            }
        }

        /// <summary>
        /// Starts false on a new instance.
        /// </summary>
        public bool Vul_nieuw
        {
            get
            {
                return vul_nieuw;
            }

            set
            {
                vul_nieuw = value;
            }
        }

        /// <summary>
        /// Null until set; it is not parsed.
        /// </summary>
        public string Vul_begin
        {
            get
            {
                return vul_begin;
            }

            set
            {
                vul_begin = value;
            }
        }

        /// <summary>
        /// An int pass-through.
        /// </summary>
        public int Vul_nr_ovs
        {
            get
            {
                return vul_nr_ovs;
            }

            set
            {
                vul_nr_ovs = value;
            }
        }

        /// <summary>
        /// Stored as given.
        /// </summary>
        public int Vul_nr_wos
        {
            get
            {
                return vul_nr_wos;
            }

            set
            {
                vul_nr_wos = value;
            }
        }

        /// <summary>
        /// Independent of Vul_duur.
        /// </summary>
        public int Vul_lst_duur
        {
            get
            {
                return vul_lst_duur;
            }

            set
            {
                vul_lst_duur = value;
            }
        }

        /// <summary>
        /// An int, 0 until set.
        /// </summary>
        public int Vul_wos_duur
        {
            get
            {
                return vul_wos_duur;
            }

            set
            {
                vul_wos_duur = value;
            }
        }

        /// <summary>
        /// Stored unchanged.
        /// </summary>
        public int Vul_50brg_duur
        {
            get
            {
                return vul_50brg_duur;
            }

            set
            {
                vul_50brg_duur = value;
            }
        }

        /// <summary>
        /// A double pass-through with no bound.
        /// </summary>
        public double Vul_max
        {
            get
            {
                return vul_max;
            }

            set
            {
                vul_max = value;
            }
        }

    }
}
