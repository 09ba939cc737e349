/*
 * Holds the inputs, running state and tallies of one object as a flat set of private fields, read
 * and written through public properties whose getter returns one field and whose setter stores the
 * given value into that same field unchanged. No member computes, checks, clamps or converts
 * anything, and no accessor touches a field other than its own. The object therefore keeps no rule
 * between its values: sets may come in any order, and the last write to a property wins. With no
 * constructor, a new instance starts with every string null, every int and double 0 and every bool
 * false, so whatever reads an instance must first set each value it depends on. Being a class, an
 * instance is shared by reference, and a write through one holder is seen by all the others.
 */
using System;

namespace perceel
{
    /// <summary>
    /// A data holder that declares no base class, no constructor and no members other than fields
    /// and property accessors, so new Voorziening() is the only way to create one. Equals,
    /// GetHashCode and == keep their inherited reference behaviour. Two instances whose properties
    /// all hold the same values still compare unequal, and copying one means assigning every
    /// property one by one.
    /// </summary>
    public class Voorziening
    {
        //*******************
        // Attributen      
        //*******************

        // Algemeen
        private string omschrijving;
        /// <summary>
        /// Like omschrijving above it, groep is a string that stays null until Groep is set.
        /// Calling a string method such as Trim or Equals on the unset value throws
        /// NullReferenceException, while string.IsNullOrEmpty or a null-conditional read does not
        /// throw.
        /// </summary>
        private string groep;
        /// <summary>
        /// niveau is an int, so the property accepts any value from int.MinValue to int.MaxValue,
        /// negatives included. It reads 0 on a fresh instance, and a reader cannot tell that apart
        /// from an explicit 0.
        /// </summary>
        private int niveau;
        /// <summary>
        /// The matching property is named Type, the same simple name as System.Type brought in by
        /// the using directive. Inside this class the member wins name lookup, so code added here
        /// that needs the reflection type must write System.Type or typeof(...). Outside the class,
        /// instance.Type is just the stored string.
        /// </summary>
        private string type;
        /// <summary>
        /// bst_ovl opens a run of four string and int pairs (ovl, wos, led, led2) that follow the
        /// same bst_ and fct_ pattern. Each half of a pair is its own field with its own property,
        /// so assigning Bst_ovl leaves Fct_ovl at its old value, 0 on a fresh instance, and the
        /// reverse.
        /// </summary>
        private string bst_ovl;
        /// <summary>
        /// fct_ovl and the other fct_ fields are int, not double. C# refuses an implicit
        /// double-to-int conversion, so a fractional value needs an explicit cast before
        /// assignment, and that cast truncates: 2.7 becomes 2.
        /// </summary>
        private int fct_ovl;
        private string bst_wos;
        private int fct_wos;
        private string bst_led;
        private int fct_led;
        /// <summary>
        /// bst_led2 and fct_led2 repeat the led pair under a 2 suffix and share no storage with
        /// bst_led and fct_led. Code that handles both pairs must read and write both; copying
        /// Bst_led into Bst_led2 copies a string reference, and strings are immutable.
        /// </summary>
        private string bst_led2;
        private int fct_led2;

        // Input bestemming druk drainage
        private string bst_drl_1;
        /// <summary>
        /// bst_nr_drl_1 through bst_nr_drl_3 are ints, while bst_drl_1 and the later bst_drl_2 and
        /// bst_drl_3 are strings. The same numbered suffix thus sits on one string field and one
        /// int field, and the two are not linked: setting Bst_drl_1 never changes Bst_nr_drl_1.
        /// </summary>
        private int bst_nr_drl_1;
        private int bst_nr_drl_2;
        private int bst_nr_drl_3;
        /// <summary>
        /// The spelling differs between entries. This field and its property carry an underscore
        /// before the 1 (type_drl_1, Type_drl_1), while the second and third drop it (type_drl2,
        /// Type_drl2, type_drl3, Type_drl3). Code that builds member names by pattern, for example
        /// through reflection, must use these exact forms.
        /// </summary>
        private int type_drl_1;
        /// <summary>
        /// dbt_drl1 is exposed as Dbt_drl1, with no underscore before the 1, although the comment
        /// above that property reads Dbt_drl_1. The name in the property declaration is the real
        /// one, so callers and any name-based binding must use Dbt_drl1.
        /// </summary>
        private double dbt_drl1;

        //Drainage generiek
        private string bst_drl_2;
        private string bst_drl_3;
        private int type_drl2;      
        private int type_drl3;     
        /// <summary>
        /// dbt_drl2 and dbt_drl3 are doubles like dbt_drl1, and the three are independent values.
        /// No array or collection groups them, so code that handles the three in a loop must pick
        /// the property for each index itself.
        /// </summary>
        private double dbt_drl2;     
        private double dbt_drl3;

        //Drainage individueel
        private string drl_vrm;
        private string drl2_vrm;
        private string drl3_vrm;      
        /// <summary>
        /// drl_oppS through drl_Rs form the first of three parallel sets of doubles; the drl2_ and
        /// drl3_ fields further down repeat the same suffixes. A double accepts NaN, infinities and
        /// negative numbers without complaint. If a reader divides by one of these values, such as
        /// drl_breedte, a 0 yields infinity or NaN rather than an exception.
        /// </summary>
        private double drl_oppS; 
        private double drl_breedte;    
        private double drl_hoogte;
        /// <summary>
        /// drl_drempelh and drl_drempelh_c, like drl_drempelB and drl_drempelB_c below, are
        /// separate doubles, and the _c form is not derived from the plain form here. After
        /// Drl_drempelh = 0.3, Drl_drempelh_c still holds whatever was last assigned to it, 0 if
        /// never.
        /// </summary>
        private double drl_drempelh;   
        private double drl_drempelh_c;    
        private double drl_drempelB;    
        private double drl_drempelB_c;     
        private double drl_afvoerc;   
        /// <summary>
        /// drl_dx, drl_dy and drl_dz are three independent doubles that nothing keeps in step. The
        /// class records no unset flag, so a fresh instance's 0, 0, 0 looks to a reader exactly
        /// like three real values.
        /// </summary>
        private double drl_dx;     
        private double drl_dy;     
        private double drl_dz;    
        private double drl_Rs;     
        /// <summary>
        /// nr_drl, nr_drl2 and nr_drl3 are ints placed between the first and second sets of
        /// doubles. They are not tied to the sets around them or to each other.
        /// </summary>
        private int nr_drl;     
        private int nr_drl2;    
        private int nr_drl3;    
        /// <summary>
        /// The drl2_ and drl3_ doubles from here to drl3_Rs mirror the first set suffix for suffix.
        /// The declarations alternate the two prefixes (drl2_oppS, drl3_oppS, drl2_breedte,
        /// drl3_breedte and so on) until dx, dy and dz, which are grouped per prefix, and then Rs
        /// alternates again. The property list below follows the same order, so the third set's
        /// members sit between the second set's.
        /// </summary>
        private double drl2_oppS;     
        private double drl3_oppS;      
        private double drl2_breedte;
        private double drl3_breedte;     
        private double drl2_hoogte;     
        private double drl3_hoogte;
        private double drl2_drempelh;
        private double drl3_drempelh;
        private double drl2_drempelh_c;
        private double drl3_drempelh_c;
        private double drl2_drempelB;
        private double drl3_drempelB;
        private double drl2_drempelB_c;
        private double drl3_drempelB_c;
        /// <summary>
        /// drl2_afvoerc and drl3_afvoerc are stored exactly as set, with no lower or upper bound,
        /// so a value above 1 or below 0 is kept as given.
        /// </summary>
        private double drl2_afvoerc;
        private double drl3_afvoerc;
        private double drl2_dx;
        private double drl2_dy;
        private double drl2_dz;
        private double drl3_dx;
        private double drl3_dy;
        private double drl3_dz;
        /// <summary>
        /// drl2_Rs and drl3_Rs close the parallel sets. Together with drl_Rs they are three
        /// unrelated doubles, so assigning Drl_Rs carries nothing over to the second or third.
        /// </summary>
        private double drl2_Rs;
        private double drl3_Rs;
        /// <summary>
        /// nr_f_drl is a single int next to the per-set counts nr_drl, nr_drl2 and nr_drl3, and
        /// this class does not compute it from them. After Nr_drl = 2 and Nr_drl2 = 3, Nr_f_drl
        /// still reads its own last value.
        /// </summary>
        private int nr_f_drl;
        /// <summary>
        /// The five bools from drl_uitwisseling to drl3_uitwisseling start false on a fresh
        /// instance. A reader that treats true as the active case therefore sees all of them as
        /// inactive until each is set, and setting one leaves the other four as they were.
        /// </summary>
        private bool drl_uitwisseling;
        private bool drl_uit;
        private bool drl2_uit;
        private bool drl2_uitwisseling;
        private bool drl3_uitwisseling;
        
        // Oppervlak voorziening - basis gegevens   
        private bool drl_hmax;     
        private double vrz_hmax;    
        /// <summary>
        /// vrz_volmax here, vrz_vol_max among the water-level fields and vol_max among the volume
        /// fields are three distinct doubles. After Vrz_volmax = 12.5 on a fresh instance,
        /// Vrz_vol_max and Vol_max both still read 0; code that expects them to agree must assign
        /// each one.
        /// </summary>
        private double vrz_volmax;     
        /// <summary>
        /// afv_opp and ref_opp are two doubles with no ratio or check between them, and either may
        /// be 0. A reader that divides one by the other must handle the 0 case itself, because
        /// double division then yields infinity or NaN instead of throwing.
        /// </summary>
        private double afv_opp;    
        private double ref_opp;
        /// <summary>
        /// afs_c is an unconstrained double; a value such as 1.5 or -0.2 is stored as given.
        /// </summary>
        private double afs_c;     

        /// <summary>
        /// afs_brg and afs_brg_m3 are stored side by side, but neither is computed from the other
        /// here. Setting Afs_brg to 4 does not update Afs_brg_m3, so code that keeps both must
        /// assign both, in either order.
        /// </summary>
        private double afs_brg;    
        private double afs_brg_m3;    
        /// <summary>
        /// afs_vocht, afs_vocht_c and vocht_brg follow the same plain-and-suffix pattern as the
        /// drempel fields: three doubles with no derivation between them.
        /// </summary>
        private double afs_vocht;     
        private double afs_vocht_c;      
        private double vocht_brg;
        /// <summary>
        /// inf_min and inf_max are separate doubles, and no ordering between them is enforced.
        /// Inf_min = 5 followed by Inf_max = 2 leaves both stored as given, so a reader that relies
        /// on the minimum not exceeding the maximum must check it. inf_af and inf_her beside them
        /// are likewise unconstrained.
        /// </summary>
        private double inf_min;     
        private double inf_max;
        private double inf_af;
        private double inf_her;
        /// <summary>
        /// dbt_led comes with two bools, dbt_led_max and dbt_led_onbegrensd, and nothing makes the
        /// flags exclusive or ties them to the double. Both flags can be true at once, and dbt_led
        /// keeps its number whatever the flags say, so the reader decides which one takes
        /// precedence.
        /// </summary>
        private double dbt_led;     
        private bool dbt_led_max;     
        private bool dbt_led_onbegrensd;      
        /// <summary>
        /// led1_aan and led1_uit, like deb_aan and deb_uit further on, are independent doubles. The
        /// class does not require one to be above the other, so a pair such as 0.2 and 0.5 is
        /// stored in whichever order it is given.
        /// </summary>
        private double led1_aan;    
        private double led1_uit;      
        /// <summary>
        /// dbt_led2, dbt_led2_max and dbt_led2_onbegrensd repeat the dbt_led pattern under a 2
        /// suffix and share none of its storage. Turning on Dbt_led_max leaves Dbt_led2_max false.
        /// </summary>
        private double dbt_led2;     
        private bool dbt_led2_max;     
        private bool dbt_led2_onbegrensd;      
        private double deb_aan;     
        private double deb_uit;      
        /// <summary>
        /// niv1_brg, niv2_brg and niv3_brg are three doubles with no ordering check among them, so
        /// values such as 3, 1, 2 are accepted as given. niv_dbt is an unrelated bool that defaults
        /// to false.
        /// </summary>
        private double niv1_brg;     
        private double niv2_brg;
        private double niv3_brg;     
        private bool niv_dbt;
        /// <summary>
        /// brg_wos, brg_mvd, brg_mvd_c and dr_mvd are doubles, and brg_mvd_c is not derived from
        /// brg_mvd here. mvd_niv and h_mvd further down are also separate fields, even though they
        /// share the mvd part of the name.
        /// </summary>
        private double brg_wos;     
        private double brg_mvd;       
        private double brg_mvd_c;
        private double dr_mvd;     
        /// <summary>
        /// ovl_wos is an int, although the fields around it are doubles. An operation with two int
        /// operands does integer arithmetic, so ovl_wos / 2 turns 5 into 2, while mixing it with a
        /// double such as dbt_wos promotes it to double.
        /// </summary>
        private int ovl_wos;     
        private double dbt_wos;     
        /// <summary>
        /// brg_bak and dbt_ovl are plain doubles. dbt_ovl is not connected to bst_ovl or fct_ovl at
        /// the top of the class, which are separate string and int fields.
        /// </summary>
        private double brg_bak;      
        private double dbt_ovl;
        /// <summary>
        /// ovl_hoogte and wos_hoogte are bools that hold only true or false, and setting either
        /// changes no other field.
        /// </summary>
        private bool ovl_hoogte;     
        private bool wos_hoogte;     
        /// <summary>
        /// cap_brg and cap_q are independent doubles; neither limits the other or any volume field.
        /// </summary>
        private double cap_brg;    
        private double cap_q;     
        /// <summary>
        /// bgh_rel, dbh_rel and dbt_rel are ints, so they cannot hold a fractional setting. An
        /// explicit cast from double truncates toward zero, so (int)-1.8 becomes -1.
        /// </summary>
        private int bgh_rel;     
        private int dbh_rel;
        private int dbt_rel;     
        /// <summary>
        /// vrz_opp_h, vrz_h0 and vrz_vol_t0 are doubles with no relation kept between them.
        /// vrz_vol_t0 is also distinct from act_vol_t0 among the water-level fields, so setting one
        /// does not initialise the other.
        /// </summary>
        private double vrz_opp_h;     
        private double vrz_h0;     
        private double vrz_vol_t0;     
        /// <summary>
        /// The four vrz_ bools from vrz_major to vrz_ref_niv default to false. vrz_ref_niv is a
        /// bool while ref_niv after it is a double, and turning Vrz_ref_niv on does not assign
        /// Ref_niv, which stays 0 until set.
        /// </summary>
        private bool vrz_major;     
        private bool vrz_waterstand;     
        private bool vrz_maaiveld;     
        private bool vrz_ref_niv;    
        private double ref_niv;      
        /// <summary>
        /// s_led1, s_led2 and s_ovl are strings, unrelated to the bst_led, bst_led2 and bst_ovl
        /// strings at the top. Each reads null until assigned, and assigning one leaves the others
        /// as they were.
        /// </summary>
        private string s_led1;
        private string s_led2;
        private string s_ovl;

        // Constructief (opbouw en maatvoering vz)
        private string elm_vrm;    
        private double elm_l;    
        private double elm_b;    
        private double elm_h;     
        private double elm_talud;    
        private double elm_por;
        private double elm_ref;    
        private double elm_ovl;
        /// <summary>
        /// gvb_dikte and vdp_fct are unconstrained doubles. ku_hor, ku_hor2 and ku_vrt, and then
        /// ku_x, ku_y and ku_z, form two further groups of doubles with no link between any member
        /// and another field.
        /// </summary>
        private double gvb_dikte;
        private double vdp_fct;
        private double ku_hor;    
        private double ku_hor2;    
        private double ku_vrt;    
        private double ku_x;    
        private double ku_y;    
        private double ku_z;    
        /// <summary>
        /// wos_niv and mvd_niv are separate from brg_wos, brg_mvd and h_mvd, and assigning Mvd_niv
        /// moves none of them. Code that derives one level from another must compute it and store
        /// the result itself.
        /// </summary>
        private double wos_niv;    
        private double mvd_niv;    
        /// <summary>
        /// inf_gvb is a double apart from inf_min, inf_max and in_gvb_bru, and none of these is
        /// computed from it here.
        /// </summary>
        private double inf_gvb;
        // Waterniveaus en bergingsberekeningen
        private double act_h;    
        private double act_h_ref;    
        /// <summary>
        /// act_vol and act_vol_t0 are independent, so writing Act_vol does not save the previous
        /// value into Act_vol_t0. To keep a starting value of, say, 7.2, a caller must read it from
        /// Act_vol into Act_vol_t0 before assigning the next value.
        /// </summary>
        private double act_vol;    
        private double act_vol_t0;    
        /// <summary>
        /// druk_opbouw, prs_vol_uitw_in and prs_vol_uitw_uit are bools that start false. The two
        /// prs_vol_uitw flags can both be true or both be false, because neither setter touches the
        /// other.
        /// </summary>
        private bool druk_opbouw;    
        private bool prs_vol_uitw_in;    
        private bool prs_vol_uitw_uit;     
        /// <summary>
        /// vrz_prs_t0 and act_prs pair up the same way as the volume fields, t0 beside act, and
        /// values are not copied automatically between them either.
        /// </summary>
        private double vrz_prs_t0;    
        private double act_prs;
        /// <summary>
        /// vrz_vol_max is read and written only through Vrz_vol_max, and a search for vrz_volmax
        /// will not find it. Renaming or removing either of these near-identical fields needs both
        /// spellings checked.
        /// </summary>
        private double vrz_vol_max; 

        // Bergingsvolume per laag
        private double vol_opp;    
        private double vol_led;    
        private double vol_led2;    
        private double vol_ovl;    
        private double vol_wos;
        private double vol_max;    
        /// <summary>
        /// h_max is a double, separate from vrz_hmax and from the bool drl_hmax, and it keeps its
        /// own value regardless of either.
        /// </summary>
        private double h_max;    
        /// <summary>
        /// act_vol_vz and act_vol_gvb are not added into act_vol. After Act_vol_vz = 3 and
        /// Act_vol_gvb = 1, Act_vol still reads its own last value, so a reader that expects a
        /// total of 4 must compute or assign it.
        /// </summary>
        private double act_vol_vz;    
        private double act_vol_gvb;    
        /// <summary>
        /// por_inf, por_gvb and k_waarde are unconstrained doubles, separate from elm_por. Zero,
        /// negative values and values above 1 are all stored unchanged.
        /// </summary>
        private double por_inf;    
        private double por_gvb;
        private double k_waarde;

        // Cascaderende voorzieningen
        private int n_bst;
        private int i_bst;
        private int i_bst_actief;
        /// <summary>
        /// bst_nr_o, bst_nr_o2, bst_nr_a and bst_nr_a2 are four independent ints, distinct from
        /// bst_nr_drl_1 to bst_nr_drl_3. All default to 0, which a reader cannot tell apart from a
        /// deliberate 0.
        /// </summary>
        private int bst_nr_o;
        private int bst_nr_o2;
        private int bst_nr_a;
        private int bst_nr_a2;

        // Engine properties
        private int e_nr;
        private double fm3;
        private double fm3_min;
        private int nsl_criterium;

        // Infiltratie
        private double c_inf1;
        private double c_inf2;

        // Debieten
        private double tot_in;     
        private double nsl_opp;     
        private double inf_brg;     
        private double grs_brg;     
        private double act_inf;
        /// <summary>
        /// act_inf_v, like opp_brg_v and not_afs_v, is a field separate from the value without the
        /// _v suffix. Assigning Act_inf does not move the old value into Act_inf_v, so any
        /// before-and-after pairing depends on the writer assigning the _v field first.
        /// </summary>
        private double act_inf_v;
        private double opp_brg;     
        private double opp_brg_v;      
        private double opp_afs;     
        private double not_afs;     
        private double not_afs_v;     
        /// <summary>
        /// tot_inl, tot_inf and tot_uit are not computed from tot_in, act_inf or the other doubles
        /// above. No sum or balance between these figures holds by itself; any check that they add
        /// up falls to whoever reads them.
        /// </summary>
        private double tot_inl;     
        private double tot_inf;     
        private double tot_uit;

        // Rekenindex
        private int neerslag;     
        private int afstroming;     
        private int opp_infil;     
        private int inloop;     
        private int vulling;     
        private int verdamp;     
        private int infil;     
        private int opp_doorlatend;     
        private int reactie;     
        private int overloop;     
        /// <summary>
        /// led_time_switch is a double in the middle of a run of ints, so unlike its neighbours it
        /// can hold a fraction. Assigning an int to it widens implicitly, while moving its value
        /// into one of the int fields needs an explicit cast that truncates.
        /// </summary>
        private double led_time_switch;     
        /// <summary>
        /// led_reactie, led2_reactie and ovl_reactie are ints separate from reactie above them, so
        /// setting Reactie leaves these three unchanged.
        /// </summary>
        private int led_reactie;     
        private int led2_reactie;     
        private int ovl_reactie;     
        /// <summary>
        /// atmosfeer through rest_tot are doubles. bestemming_tot and rest_tot are not derived from
        /// the four before them, so their sum is whatever the writers made it.
        /// </summary>
        private double atmosfeer;     
        private double bodem;     
        private double opp_water;     
        private double rwzi;     
        private double bestemming_tot;     
        private double rest_tot;
        /// <summary>
        /// freq_os, i_op and os_per are independent ints with no relation enforced among them.
        /// </summary>
        private int freq_os;     
        private int i_op;     
        /// <summary>
        /// top and top_vorig are exposed as TOP and TOP_vorig, capitalised unlike the fields.
        /// Setting TOP does not shift the old top into top_vorig, so a caller that keeps the
        /// previous value must assign TOP_vorig = TOP before writing the new TOP; the other order
        /// loses it.
        /// </summary>
        private int top;     
        private int top_vorig;     
        private int os_per;     
        /// <summary>
        /// koppeling, interactie and verdamper are ints that default to 0. verdamper is a separate
        /// field from verdamp above it, despite the shared stem.
        /// </summary>
        private int koppeling;     
        private int interactie;     
        private int verdamper;
        /// <summary>
        /// h_mvd and h_mvd_v pair up like act_inf and act_inf_v, with no automatic copy between
        /// them. mvd_uitwisseling and mvd_uitwisseling_trend are two bools, and either can be true
        /// without the other.
        /// </summary>
        private double h_mvd;     
        private double h_mvd_v;     
        private bool mvd_uitwisseling;     
        private bool mvd_uitwisseling_trend;     
        /// <summary>
        /// nr_ovl and nr_f_ovl are ints and dbt_f_ovl is a double, all unrelated to dbt_ovl and
        /// fct_ovl. The class does not keep nr_f_ovl at or below nr_ovl.
        /// </summary>
        private int nr_ovl;     
        private int nr_f_ovl;     
        private double dbt_f_ovl;
        /// <summary>
        /// The class computes none of the doubles from o_wand to h_vz. om_wand_gvb is not derived
        /// from om_wand, o_bodem_gvb not from o_bodem and in_net not from in_bru, and h_gvb plus
        /// h_vz is compared with no other height. Each must be assigned by its writer.
        /// </summary>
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
        /// b_gvb_1, b_gvb_2 and b_gvb_3 are three separate doubles with an underscore before the
        /// digit, unlike the drl2 and drl3 prefixes. Nothing orders or sums them.
        /// </summary>
        private double b_gvb_1;     
        private double b_gvb_2;
        private double b_gvb_3;     
        private double h_gvb;     
        private double h_vz;
        /// <summary>
        /// nsl_stap, nsl_bui, nsl_top, nsl_droog and nsl_buiduur are ints that this class neither
        /// increments nor resets. nsl_bui_vol is a double, and nsl_nieuw is a bool that stays true
        /// once set until a writer sets it to false.
        /// </summary>
        private int nsl_stap;     
        private int nsl_bui;     
        private int nsl_top;     
        private int nsl_droog;     
        private int nsl_buiduur;     
        private double nsl_bui_vol;     
        private bool nsl_nieuw;     
        /// <summary>
        /// nsl_bui_begin is kept as a string, so the class does no parsing or validation of it. A
        /// reader that compares or orders these values must parse them itself, and it gets null on
        /// a fresh instance.
        /// </summary>
        private string nsl_bui_begin;     
        /// <summary>
        /// stof_uitw is a lone bool between the nsl_ and vul_ fields, tied by no code to either
        /// group, and it defaults to false.
        /// </summary>
        private bool stof_uitw;
        /// <summary>
        /// The ints from vul_stap to vul_50brg_duur behave like the nsl_ group: no counting, no
        /// reset and no bounds. Vul_duur, for instance, keeps its value when Vul_nieuw is set to
        /// true.
        /// </summary>
        private int vul_stap;     
        private int vul_frq;     
        private int vul_top;     
        private int vul_leeg;     
        private int vul_duur;     
        private bool vul_nieuw;     
        /// <summary>
        /// vul_begin, like nsl_bui_begin, is a string stored unparsed. vul_nieuw beside it is a
        /// separate bool, and setting it neither clears nor fills vul_begin.
        /// </summary>
        private string vul_begin;     
        private int vul_nr_ovs;     
        private int vul_nr_wos;     
        private int vul_lst_duur;     
        private int vul_wos_duur;     
        private int vul_50brg_duur;
        /// <summary>
        /// vul_max is the last field and a double, while the other vul_ values are ints, strings
        /// and a bool. A value written to it is not compared with vul_top or with any volume field.
        /// </summary>
        private double vul_max;

        //*******************
        // Properties 
        //*******************

        // Omschrijving       
        public string Omschrijving
        {
            // Omschrijving sets the pattern that every property below repeats: the getter returns
            // the backing field, and the setter stores value with no null check, trimming or
            // change notification. Assigning null or an empty string is accepted, and later reads
            // return exactly that.
            get
            {
                return this.omschrijving;
            }
            set
            {
                this.omschrijving = value;
            }
        }

        // Groep
        public string Groep
        {
            get
            {
                return this.groep;
            }
            set
            {
                this.groep = value;
            }
        }

        // Niveau
        public int Niveau
        {
            get
            {
                return this.niveau;
            }
            set
            {
                this.niveau = value;
            }
        }

        // Type      
        public string Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        // BST_OVL     
        public string Bst_ovl
        {
            get
            {
                return this.bst_ovl;
            }
            set
            {
                this.bst_ovl = value;
            }
        }

        // Fct_OVL
        public int Fct_ovl
        {
            // Fct_ovl exposes an int, and because the setter takes int, Fct_ovl = 1.5 is a compile
            // error rather than a silent rounding. Callers that read it into a double get an exact
            // whole number.
            get
            {
                return this.fct_ovl;
            }
            set
            {
                this.fct_ovl = value;
            }
        }

        // BST_WOS
        public string Bst_wos
        {
            get
            {
                return this.bst_wos;
            }
            set
            {
                this.bst_wos = value;
            }
        }

        // Fct_WOS
        public int Fct_wos
        {
            get
            {
                return this.fct_wos;
            }
            set
            {
                this.fct_wos = value;
            }
        }

        // BST_LED
        public string Bst_led
        {
            get
            {
                return this.bst_led;
            }
            set
            {
                this.bst_led = value;
            }
        }

        // Fct_LED
        public int Fct_led
        {
            get
            {
                return this.fct_led;
            }
            set
            {
                this.fct_led = value;
            }
        }


        // BST_LED2
        public string Bst_led2
        {
            get
            {
                return this.bst_led2;
            }
            set
            {
                this.bst_led2 = value;
            }
        }

        // Fct_LED2
        public int Fct_led2
        {
            get
            {
                return this.fct_led2;
            }
            set
            {
                this.fct_led2 = value;
            }
        }

        // BST_drl_1       
        public string Bst_drl_1
        {
            get
            {
                return this.bst_drl_1;
            }
            set
            {
                this.bst_drl_1 = value;
            }
        }

        // Bst_nr_drl_1
        public int Bst_nr_drl_1
        {
            get
            {
                return this.bst_nr_drl_1;
            }
            set
            {
                this.bst_nr_drl_1 = value;
            }
        }

        // Bst_nr_drl_2
        public int Bst_nr_drl_2
        {
            get
            {
                return this.bst_nr_drl_2;
            }
            set
            {
                this.bst_nr_drl_2 = value;
            }
        }

        // Bst_nr_drl_3
        public int Bst_nr_drl_3
        {
            get
            {
                return this.bst_nr_drl_3;
            }
            set
            {
                this.bst_nr_drl_3 = value;
            }
        }

        // Type_drl_1    
        public int Type_drl_1
        {
            get
            {
                return this.type_drl_1;
            }
            set
            {
                this.type_drl_1 = value;
            }
        }

        // Dbt_drl_1
        public double Dbt_drl1
        {
            get
            {
                return this.dbt_drl1;
            }
            set
            {
                this.dbt_drl1 = value;
            }
        }

        // Bst_drl_2       
        public string Bst_drl_2
        {
            get
            {
                return this.bst_drl_2;
            }
            set
            {
                this.bst_drl_2 = value;
            }
        }

        // Bst_drl_3      
        public string Bst_drl_3
        {
            get
            {
                return this.bst_drl_3;
            }
            set
            {
                this.bst_drl_3 = value;
            }
        }

        // Type_drl_2
        public int Type_drl2
        {
            get
            {
                return this.type_drl2;
            }
            set
            {
                this.type_drl2 = value;
            }
        }

        // Type_drl_3
        public int Type_drl3
        {
            get
            {
                return this.type_drl3;
            }
            set
            {
                this.type_drl3 = value;
            }
        }

        // Dbt_drl2
        public double Dbt_drl2
        {
            get
            {
                return this.dbt_drl2;
            }
            set
            {
                this.dbt_drl2 = value;
            }
        }

        // Dbt_drl3
        public double Dbt_drl3
        {
            get
            {
                return this.dbt_drl3;
            }
            set
            {
                this.dbt_drl3 = value;
            }
        }

        // Drl_vrm 
        public string Drl_vrm
        {
            get
            {
                return this.drl_vrm;
            }
            set
            {
                this.drl_vrm = value;
            }
        }

        // Drl2_vrm      
        public string Drl2_vrm
        {
            get
            {
                return this.drl2_vrm;
            }
            set
            {
                this.drl2_vrm = value;
            }
        }

        // Drl3_vrm
        public string Drl3_vrm
       {
            get
            {
                return this.drl3_vrm;
            }
            set
            {
                this.drl3_vrm = value;
            }
        }

        // Drl_oppS    
        public double Drl_oppS
        {
            get
            {
                return this.drl_oppS;
            }
            set
            {
                this.drl_oppS = value;
            }
        }

        // Drl_breedte
        public double Drl_breedte
        {
            get
            {
                return this.drl_breedte;
            }
            set
            {
                this.drl_breedte = value;
            }
        }

        // Drl_hoogte
        public double Drl_hoogte
        {
            get
            {
                return this.drl_hoogte;
            }
            set
            {
                this.drl_hoogte = value;
            }
        }

        // Drl_drempelh
        public double Drl_drempelh
        {
            get
            {
                return this.drl_drempelh;
            }
            set
            {
                this.drl_drempelh = value;
            }
        }

        // Drl_drempelh_c
        public double Drl_drempelh_c
        {
            get
            {
                return this.drl_drempelh_c;
            }
            set
            {
                this.drl_drempelh_c = value;
            }
        }

        // Drl_drempelB
        public double Drl_drempelB
        {
            get
            {
                return this.drl_drempelB;
            }
            set
            {
                this.drl_drempelB = value;
            }
        }

        // Drl_drempelB_c
        public double Drl_drempelB_c
        {
            get
            {
                return this.drl_drempelB_c;
            }
            set
            {
                this.drl_drempelB_c = value;
            }
        }

        // Drl_afvoerc
        public double Drl_afvoerc
        {
            get
            {
                return this.drl_afvoerc;
            }
            set
            {
                this.drl_afvoerc = value;
            }
        }

        // Drl_dx
        public double Drl_dx
        {
            get
            {
                return this.drl_dx;
            }
            set
            {
                this.drl_dx = value;
            }
        }

        // Drl_dy
        public double Drl_dy
        {
            get
            {
                return this.drl_dy;
            }
            set
            {
                this.drl_dy = value;
            }
        }

        // Drl_dz
        public double Drl_dz
        {
            get
            {
                return this.drl_dz;
            }
            set
            {
                this.drl_dz = value;
            }
        }

        // Drl_Rs
        public double Drl_Rs
        {
            get
            {
                return this.drl_Rs;
            }
            set
            {
                this.drl_Rs = value;
            }
        }

        // Nr_drl
        public int Nr_drl
        {
            get
            {
                return this.nr_drl;
            }
            set
            {
                this.nr_drl = value;
            }
        }

        // Nr_drl2
        public int Nr_drl2
        {
            get
            {
                return this.nr_drl2;
            }
            set
            {
                this.nr_drl2 = value;
            }
        }

        // Nr_drl3
        public int Nr_drl3
        {
            get
            {
                return this.nr_drl3;
            }
            set
            {
                this.nr_drl3 = value;
            }
        }

        // Drl2_oppS 
        public double Drl2_oppS
        {
            get
            {
                return this.drl2_oppS;
            }
            set
            {
                this.drl2_oppS = value;
            }
        }

        // Drl3_oppS  
        public double Drl3_oppS
        {
            get
            {
                return this.drl3_oppS;
            }
            set
            {
                this.drl3_oppS = value;
            }
        }

        // Drl2_breedte
        public double Drl2_breedte
        {
            get
            {
                return this.drl2_breedte;
            }
            set
            {
                this.drl2_breedte = value;
            }
        }

        // Drl3_breedte
        public double Drl3_breedte
        {
            get
            {
                return this.drl3_breedte;
            }
            set
            {
                this.drl3_breedte = value;
            }
        }

        // Drl2_hoogte
        public double Drl2_hoogte
        {
            get
            {
                return this.drl2_hoogte;
            }
            set
            {
                this.drl2_hoogte = value;
            }
        }

        // Drl3_hoogte
        public double Drl3_hoogte
        {
            get
            {
                return this.drl3_hoogte;
            }
            set
            {
                this.drl3_hoogte = value;
            }
        }

        // Drl2_drempelh
        public double Drl2_drempelh
        {
            get
            {
                return this.drl2_drempelh;
            }
            set
            {
                this.drl2_drempelh = value;
            }
        }

        // Drl3_drempelh
        public double Drl3_drempelh
        {
            get
            {
                return this.drl3_drempelh;
            }
            set
            {
                this.drl3_drempelh = value;
            }
        }

        // Drl2_drempelh_c
        public double Drl2_drempelh_c
        {
            get
            {
                return this.drl2_drempelh_c;
            }
            set
            {
                this.drl2_drempelh_c = value;
            }
        }
        // Drl3_drempelh_c
        public double Drl3_drempelh_c
        {
            get
            {
                return this.drl3_drempelh_c;
            }
            set
            {
                this.drl3_drempelh_c = value;
            }
        }

        // Drl2_drempelB   
        public double Drl2_drempelB
        {
            get
            {
                return this.drl2_drempelB;
            }
            set
            {
                this.drl2_drempelB = value;
            }
        }

        // Drl3_drempelB
        public double Drl3_drempelB
        {
            get
            {
                return this.drl3_drempelB;
            }
            set
            {
                this.drl3_drempelB = value;
            }
        }

        // Drl2_drempelB_c
        public double Drl2_drempelB_c
        {
            get
            {
                return this.drl2_drempelB_c;
            }
            set
            {
                this.drl2_drempelB_c = value;
            }
        }

        // Drl3_drempelB_c
        public double Drl3_drempelB_c
        {
            get
            {
                return this.drl3_drempelB_c;
            }
            set
            {
                this.drl3_drempelB_c = value;
            }
        }

        // Drl2_afvoerc
        public double Drl2_afvoerc
        {
            get
            {
                return this.drl2_afvoerc;
            }
            set
            {
                this.drl2_afvoerc = value;
            }
        }

        // Drl3_afvoerc
        public double Drl3_afvoerc
        {
            get
            {
                return this.drl3_afvoerc;
            }
            set
            {
                this.drl3_afvoerc = value;
            }
        }

        // Drl2_dx
        public double Drl2_dx
        {
            get
            {
                return this.drl2_dx;
            }
            set
            {
                this.drl2_dx = value;
            }
        }

        // Drl2_dy
        public double Drl2_dy
        {
            get
            {
                return this.drl2_dy;
            }
            set
            {
                this.drl2_dy = value;
            }
        }

        // Drl2_dz
        public double Drl2_dz
        {
            get
            {
                return this.drl2_dz;
            }
            set
            {
                this.drl2_dz = value;
            }
        }

        // Drl3_dx
        public double Drl3_dx
        {
            get
            {
                return this.drl3_dx;
            }
            set
            {
                this.drl3_dx = value;
            }
        }

        // Drl3_dy
        public double Drl3_dy
        {
            get
            {
                return this.drl3_dy;
            }
            set
            {
                this.drl3_dy = value;
            }
        }

        // Drl3_dz
        public double Drl3_dz
        {
            get
            {
                return this.drl3_dz;
            }
            set
            {
                this.drl3_dz = value;
            }
        }

        // Drl2_Rs
        public double Drl2_Rs
        {
            get
            {
                return this.drl2_Rs;
            }
            set
            {
                this.drl2_Rs = value;
            }
        }

        // Drl3_Rs
        public double Drl3_Rs
        {
            get
            {
                return this.drl3_Rs;
            }
            set
            {
                this.drl3_Rs = value;
            }
        }

        // Nr_f_drl
        public int Nr_f_drl
        {
            get
            {
                return this.nr_f_drl;
            }
            set
            {
                this.nr_f_drl = value;
            }
        }

        // Drl_uitwisseling   
        public bool Drl_uitwisseling
        {
            get
            {
                return this.drl_uitwisseling;
            }
            set
            {
                this.drl_uitwisseling = value;
            }
        }

        // Drl_uit  
        public bool Drl_uit
        {
            get
            {
                return this.drl_uit;
            }
            set
            {
                this.drl_uit = value;
            }
        }

        // Drl2_uit   
        public bool Drl2_uit
        {
            get
            {
                return this.drl2_uit;
            }
            set
            {
                this.drl2_uit = value;
            }
        }

        // Drl2_uitwisseling
        public bool Drl2_uitwisseling
        {
            get
            {
                return this.drl2_uitwisseling;
            }
            set
            {
                this.drl2_uitwisseling = value;
            }
        }

        // Drl3_uitwisseling
        public bool Drl3_uitwisseling
        {
            get
            {
                return this.drl3_uitwisseling;
            }
            set
            {
                this.drl3_uitwisseling = value;
            }
        }

        // Drl_hmax    
        public bool Drl_hmax
        {
            // Drl_hmax returns a bool, so using it in arithmetic or comparing it numerically with
            // Vrz_hmax does not compile; the near-identical name does not make it an alias.
            get
            {
                return this.drl_hmax;
            }
            set
            {
                this.drl_hmax = value;
            }
        }

        // Vrz_hmax
        public double Vrz_hmax
        {
            get
            {
                return this.vrz_hmax;
            }
            set
            {
                this.vrz_hmax = value;
            }
        }

        // Vrz_volmax
        public double Vrz_volmax
        {
            get
            {
                return this.vrz_volmax;
            }
            set
            {
                this.vrz_volmax = value;
            }
        }

        // Afv_opp
        public double Afv_opp
        {
            get
            {
                return this.afv_opp;
            }
            set
            {
                this.afv_opp = value;
            }
        }

        // Ref_opp
        public double Ref_opp
        {
            get
            {
                return this.ref_opp;
            }
            set
            {
                this.ref_opp = value;
            }
        }

        // Afs_c    
        public double Afs_c
        {
            get
            {
                return this.afs_c;
            }
            set
            {
                this.afs_c = value;
            }
        }

        // Afs_brg   
        public double Afs_brg
        {
            get
            {
                return this.afs_brg;
            }
            set
            {
                this.afs_brg = value;
            }
        }

        // Afs_brg_m3  
        public double Afs_brg_m3
        {
            get
            {
                return this.afs_brg_m3;
            }
            set
            {
                this.afs_brg_m3 = value;
            }
        }

        // Afs_vocht  
        public double Afs_vocht
        {
            get
            {
                return this.afs_vocht;
            }
            set
            {
                this.afs_vocht = value;
            }
        }

        // Afs_vocht_c    
        public double Afs_vocht_c
        {
            get
            {
                return this.afs_vocht_c;
            }
            set
            {
                this.afs_vocht_c = value;
            }
        }

        // Vocht_brg
        public double Vocht_brg
        {
            get
            {
                return this.vocht_brg;
            }
            set
            {
                this.vocht_brg = value;
            }
        }

        // Inf_min   
        public double Inf_min
        {
            get
            {
                return this.inf_min;
            }
            set
            {
                this.inf_min = value;
            }
        }

        // Inf_max
        public double Inf_max
        {
            get
            {
                return this.inf_max;
            }
            set
            {
                this.inf_max = value;
            }
        }

        // Inf_af
        public double Inf_af
        {
            get
            {
                return this.inf_af;
            }
            set
            {
                this.inf_af = value;
            }
        }

        // Inf_her
        public double Inf_her
        {
            get
            {
                return this.inf_her;
            }
            set
            {
                this.inf_her = value;
            }
        }

        // Dbt_led    
        public double Dbt_led
        {
            get
            {
                return this.dbt_led;
            }
            set
            {
                this.dbt_led = value;
            }
        }

        // Dbt_led_max    
        public bool Dbt_led_max
        {
            get
            {
                return this.dbt_led_max;
            }
            set
            {
                this.dbt_led_max = value;
            }
        }

        // Dbt_led_onbegrensd    
        public bool Dbt_led_onbegrensd
        {
            get
            {
                return this.dbt_led_onbegrensd;
            }
            set
            {
                this.dbt_led_onbegrensd = value;
            }
        }

        // Led1_aan    
        public double Led1_aan
        {
            get
            {
                return this.led1_aan;
            }
            set
            {
                this.led1_aan = value;
            }
        }

        // Led1_uit    
        public double Led1_uit
        {
            get
            {
                return this.led1_uit;
            }
            set
            {
                this.led1_uit = value;
            }
        }

        // Dbt_led2  
        public double Dbt_led2
        {
            get
            {
                return this.dbt_led2;
            }
            set
            {
                this.dbt_led2 = value;
            }
        }

        // Dbt_led2_max    
        public bool Dbt_led2_max
        {
            get
            {
                return this.dbt_led2_max;
            }
            set
            {
                this.dbt_led2_max = value;
            }
        }

        // Dbt_led2_onbegrensd    
        public bool Dbt_led2_onbegrensd
        {
            get
            {
                return this.dbt_led2_onbegrensd;
            }
            set
            {
                this.dbt_led2_onbegrensd = value;
            }
        }

        // Deb_aan  
        public double Deb_aan
        {
            get
            {
                return this.deb_aan;
            }
            set
            {
                this.deb_aan = value;
            }
        }

        // Deb_uit 
        public double Deb_uit
        {
            get
            {
                return this.deb_uit;
            }
            set
            {
                this.deb_uit = value;
            }
        }

        // Niv1_brg   
        public double Niv1_brg
        {
            get
            {
                return this.niv1_brg;
            }
            set
            {
                this.niv1_brg = value;
            }
        }

        // Niv2_brg      
        public double Niv2_brg
        {
            get
            {
                return this.niv2_brg;
            }
            set
            {
                this.niv2_brg = value;
            }
        }

        // Niv3_brg      
        public double Niv3_brg
        {
            get
            {
                return this.niv3_brg;
            }
            set
            {
                this.niv3_brg = value;
            }
        }

        // Niv_dbt  
        public bool Niv_dbt
        {
            get
            {
                return this.niv_dbt;
            }
            set
            {
                this.niv_dbt = value;
            }
        }

        // Brg_wos 
        public double Brg_wos
        {
            get
            {
                return this.brg_wos;
            }
            set
            {
                this.brg_wos = value;
            }
        }

        // Brg_mvd 
        public double Brg_mvd
        {
            get
            {
                return this.brg_mvd;
            }
            set
            {
                this.brg_mvd = value;
            }
        }

        // Brg_mvd_c 
        public double Brg_mvd_c
        {
            get
            {
                return this.brg_mvd_c;
            }
            set
            {
                this.brg_mvd_c = value;
            }
        }

        // Dr_mvd 
        public double Dr_mvd
        {
            get
            {
                return this.dr_mvd;
            }
            set
            {
                this.dr_mvd = value;
            }
        }

        // Ovl_wos 
        public int Ovl_wos
        {
            get
            {
                return this.ovl_wos;
            }
            set
            {
                this.ovl_wos = value;
            }
        }

        // Dbt_wos 
        public double Dbt_wos
        {
            get
            {
                return this.dbt_wos;
            }
            set
            {
                this.dbt_wos = value;
            }
        }

        // Brg_bak   
        public double Brg_bak
        {
            get
            {
                return this.brg_bak;
            }
            set
            {
                this.brg_bak = value;
            }
        }

        // Dbt_ovl  
        public double Dbt_ovl
        {
            get
            {
                return this.dbt_ovl;
            }
            set
            {
                this.dbt_ovl = value;
            }
        }

        // Ovl_hoogte   
        public bool Ovl_hoogte
        {
            get
            {
                return this.ovl_hoogte;
            }
            set
            {
                this.ovl_hoogte = value;
            }
        }

        // Wos_hoogte   
        public bool Wos_hoogte
        {
            get
            {
                return this.wos_hoogte;
            }
            set
            {
                this.wos_hoogte = value;
            }
        }

        // Cap_brg   
        public double Cap_brg
        {
            get
            {
                return this.cap_brg;
            }
            set
            {
                this.cap_brg = value;
            }
        }

        // Cap_q   
        public double Cap_q
        {
            get
            {
                return this.cap_q;
            }
            set
            {
                this.cap_q = value;
            }
        }

        // Bgh_rel 
        public int Bgh_rel
        {
            get
            {
                return this.bgh_rel;
            }
            set
            {
                this.bgh_rel = value;
            }
        }

        // Dbh_rel  
        public int Dbh_rel
        {
            get
            {
                return this.dbh_rel;
            }
            set
            {
                this.dbh_rel = value;
            }
        }

        // Dbt_rel
        public int Dbt_rel
        {
            get
            {
                return this.dbt_rel;
            }
            set
            {
                this.dbt_rel = value;
            }
        }

        // Vrz_opp_h 
        public double Vrz_opp_h
        {
            get
            {
                return this.vrz_opp_h;
            }
            set
            {
                this.vrz_opp_h = value;
            }
        }

        // Vrz_h0  
        public double Vrz_h0
        {
            get
            {
                return this.vrz_h0;
            }
            set
            {
                this.vrz_h0 = value;
            }
        }

        // Vrz_vol_t0   
        public double Vrz_vol_t0
        {
            get
            {
                return this.vrz_vol_t0;
            }
            set
            {
                this.vrz_vol_t0 = value;
            }
        }

        // Vrz_major   
        public bool Vrz_major
        {
            get
            {
                return this.vrz_major;
            }
            set
            {
                this.vrz_major = value;
            }
        }

        // Vrz_waterstand  
        public bool Vrz_waterstand
        {
            get
            {
                return this.vrz_waterstand;
            }
            set
            {
                this.vrz_waterstand = value;
            }
        }

        // Vrz_maaiveld   
        public bool Vrz_maaiveld
        {
            get
            {
                return this.vrz_maaiveld;
            }
            set
            {
                this.vrz_maaiveld = value;
            }
        }

        // Vrz_ref_niv   
        public bool Vrz_ref_niv
        {
            get
            {
                return this.vrz_ref_niv;
            }
            set
            {
                this.vrz_ref_niv = value;
            }
        }

        // Ref_niv   
        public double Ref_niv
        {
            get
            {
                return this.ref_niv;
            }
            set
            {
                this.ref_niv = value;
            }
        }

        // S_led1   
        public string S_led1
        {
            get
            {
                return this.s_led1;
            }
            set
            {
                this.s_led1 = value;
            }
        }

        // S_led2   
        public string S_led2
        {
            get
            {
                return this.s_led2;
            }
            set
            {
                this.s_led2 = value;
            }
        }

        // S_ovl   
        public string S_ovl
        {
            get
            {
                return this.s_ovl;
            }
            set
            {
                this.s_ovl = value;
            }
        }

        // Elm_vrm   
        public string Elm_vrm
        {
            get
            {
                return this.elm_vrm;
            }
            set
            {
                this.elm_vrm = value;
            }
        }

        // Elm_l   
        public double Elm_l
        {
            get
            {
                return this.elm_l;
            }
            set
            {
                this.elm_l = value;
            }
        }

        // Elm_b  
        public double Elm_b
        {
            get
            {
                return this.elm_b;
            }
            set
            {
                this.elm_b = value;
            }
        }

        // Elm_h  
        public double Elm_h
        {
            get
            {
                return this.elm_h;
            }
            set
            {
                this.elm_h = value;
            }
        }

        // Elm_talud   
        public double Elm_talud
        {
            get
            {
                return this.elm_talud;
            }
            set
            {
                this.elm_talud = value;
            }
        }

        // Elm_por  
        public double Elm_por
        {
            get
            {
                return this.elm_por;
            }
            set
            {
                this.elm_por = value;
            }
        }

        // Elm_ref   
        public double Elm_ref
        {
            get
            {
                return this.elm_ref;
            }
            set
            {
                this.elm_ref = value;
            }
        }

        // Elm_ovl   
        public double Elm_ovl
        {
            get
            {
                return this.elm_ovl;
            }
            set
            {
                this.elm_ovl = value;
            }
        }

        // Gvb_dikte   
        public double Gvb_dikte
        {
            get
            {
                return this.gvb_dikte;
            }
            set
            {
                this.gvb_dikte = value;
            }
        }

        // Vdp_fct   
        public double Vdp_fct
        {
            get
            {
                return this.vdp_fct;
            }
            set
            {
                this.vdp_fct = value;
            }
        }

        // Ku_hor   
        public double Ku_hor
        {
            get
            {
                return this.ku_hor;
            }
            set
            {
                this.ku_hor = value;
            }
        }

        // Ku_hor2   
        public double Ku_hor2
        {
            get
            {
                return this.ku_hor2;
            }
            set
            {
                this.ku_hor2 = value;
            }
        }

        // Ku_vrt   
        public double Ku_vrt
        {
            get
            {
                return this.ku_vrt;
            }
            set
            {
                this.ku_vrt = value;
            }
        }

        // Ku_x   
        public double Ku_x
        {
            get
            {
                return this.ku_x;
            }
            set
            {
                this.ku_x = value;
            }
        }

        // Ku_y   
        public double Ku_y
        {
            get
            {
                return this.ku_y;
            }
            set
            {
                this.ku_y = value;
            }
        }

        // Ku_z   
        public double Ku_z
        {
            get
            {
                return this.ku_z;
            }
            set
            {
                this.ku_z = value;
            }
        }

        // Wos_niv   
        public double Wos_niv
        {
            get
            {
                return this.wos_niv;
            }
            set
            {
                this.wos_niv = value;
            }
        }

        // Mvd_niv   
        public double Mvd_niv
        {
            get
            {
                return this.mvd_niv;
            }
            set
            {
                this.mvd_niv = value;
            }
        }

        // Inf_gvb   
        public double Inf_gvb
        {
            get
            {
                return this.inf_gvb;
            }
            set
            {
                this.inf_gvb = value;
            }
        }

        // Act_h   
        public double Act_h
        {
            get
            {
                return this.act_h;
            }
            set
            {
                this.act_h = value;
            }
        }

        // Act_h_ref   
        public double Act_h_ref
        {
            get
            {
                return this.act_h_ref;
            }
            set
            {
                this.act_h_ref = value;
            }
        }

        // Act_vol   
        public double Act_vol
        {
            get
            {
                return this.act_vol;
            }
            set
            {
                this.act_vol = value;
            }
        }

        // Act_vol_t0   
        public double Act_vol_t0
        {
            get
            {
                return this.act_vol_t0;
            }
            set
            {
                this.act_vol_t0 = value;
            }
        }

        // Druk_opbouw   
        public bool Druk_opbouw
        {
            get
            {
                return this.druk_opbouw;
            }
            set
            {
                this.druk_opbouw = value;
            }
        }

        // Prs_vol_uitw_in   
        public bool Prs_vol_uitw_in
        {
            get
            {
                return this.prs_vol_uitw_in;
            }
            set
            {
                this.prs_vol_uitw_in = value;
            }
        }

        // Prs_vol_uitw_uit   
        public bool Prs_vol_uitw_uit
        {
            get
            {
                return this.prs_vol_uitw_uit;
            }
            set
            {
                this.prs_vol_uitw_uit = value;
            }
        }

        // Vrz_prs_t0   
        public double Vrz_prs_t0
        {
            get
            {
                return this.vrz_prs_t0;
            }
            set
            {
                this.vrz_prs_t0 = value;
            }
        }

        // Act_prs   
        public double Act_prs
        {
            get
            {
                return this.act_prs;
            }
            set
            {
                this.act_prs = value;
            }
        }

        // Vrz_vol_max   
        public double Vrz_vol_max
        {
            get
            {
                return this.vrz_vol_max;
            }
            set
            {
                this.vrz_vol_max = value;
            }
        }

        // Vol_opp   
        public double Vol_opp
        {
            get
            {
                return this.vol_opp;
            }
            set
            {
                this.vol_opp = value;
            }
        }

        // Vol_led   
        public double Vol_led
        {
            get
            {
                return this.vol_led;
            }
            set
            {
                this.vol_led = value;
            }
        }

        // Vol_led2   
        public double Vol_led2
        {
            get
            {
                return this.vol_led2;
            }
            set
            {
                this.vol_led2 = value;
            }
        }

        // Vol_ovl   
        public double Vol_ovl
        {
            get
            {
                return this.vol_ovl;
            }
            set
            {
                this.vol_ovl = value;
            }
        }

        // Vol_wos   
        public double Vol_wos
        {
            get
            {
                return this.vol_wos;
            }
            set
            {
                this.vol_wos = value;
            }
        }

        // Vol_max   
        public double Vol_max
        {
            get
            {
                return this.vol_max;
            }
            set
            {
                this.vol_max = value;
            }
        }

        // H_max   
        public double H_max
        {
            get
            {
                return this.h_max;
            }
            set
            {
                this.h_max = value;
            }
        }

        // Act_vol_vz   
        public double Act_vol_vz
        {
            get
            {
                return this.act_vol_vz;
            }
            set
            {
                this.act_vol_vz = value;
            }
        }

        // Act_vol_gvb   
        public double Act_vol_gvb
        {
            get
            {
                return this.act_vol_gvb;
            }
            set
            {
                this.act_vol_gvb = value;
            }
        }

        // Por_inf   
        public double Por_inf
        {
            get
            {
                return this.por_inf;
            }
            set
            {
                this.por_inf = value;
            }
        }

        // Por_gvb   
        public double Por_gvb
        {
            get
            {
                return this.por_gvb;
            }
            set
            {
                this.por_gvb = value;
            }
        }

        // K_waarde   
        public double K_waarde
        {
            get
            {
                return this.k_waarde;
            }
            set
            {
                this.k_waarde = value;
            }
        }

        // N_bst   
        public int N_bst
        {
            get
            {
                return this.n_bst;
            }
            set
            {
                this.n_bst = value;
            }
        }

        // I_bst   
        public int I_bst
        {
            get
            {
                return this.i_bst;
            }
            set
            {
                this.i_bst = value;
            }
        }

        // I_bst_actief   
        public int I_bst_actief
        {
            get
            {
                return this.i_bst_actief;
            }
            set
            {
                this.i_bst_actief = value;
            }
        }

        // Bst_nr_o   
        public int Bst_nr_o
        {
            get
            {
                return this.bst_nr_o;
            }
            set
            {
                this.bst_nr_o = value;
            }
        }

        // Bst_nr_o2  
        public int Bst_nr_o2
        {
            get
            {
                return this.bst_nr_o2;
            }
            set
            {
                this.bst_nr_o2 = value;
            }
        }

        // Bst_nr_a   
        public int Bst_nr_a
        {
            get
            {
                return this.bst_nr_a;
            }
            set
            {
                this.bst_nr_a = value;
            }
        }

        // Bst_nr_a2  
        public int Bst_nr_a2
        {
            get
            {
                return this.bst_nr_a2;
            }
            set
            {
                this.bst_nr_a2 = value;
            }
        }

        // E_nr    
        public int E_nr
        {
            get
            {
                return this.e_nr;
            }
            set
            {
                this.e_nr = value;
            }
        }

        // Fm3   
        public double Fm3
        {
            get
            {
                return this.fm3;
            }
            set
            {
                this.fm3 = value;
            }
        }

        // Fm3_min   
        public double Fm3_min
        {
            get
            {
                return this.fm3_min;
            }
            set
            {
                this.fm3_min = value;
            }
        }

        // Nsl_criterium   
        public int Nsl_criterium
        {
            get
            {
                return this.nsl_criterium;
            }
            set
            {
                this.nsl_criterium = value;
            }
        }

        // C_inf1   
        public double C_inf1
        {
            get
            {
                return this.c_inf1;
            }
            set
            {
                this.c_inf1 = value;
            }
        }

        // C_inf2   
        public double C_inf2
        {
            get
            {
                return this.c_inf2;
            }
            set
            {
                this.c_inf2 = value;
            }
        }

        // Tot_in   
        public double Tot_in
        {
            get
            {
                return this.tot_in;
            }
            set
            {
                this.tot_in = value;
            }
        }

        // Nsl_opp  
        public double Nsl_opp
        {
            get
            {
                return this.nsl_opp;
            }
            set
            {
                this.nsl_opp = value;
            }
        }

        // Inf_brg  
        public double Inf_brg
        {
            get
            {
                return this.inf_brg;
            }
            set
            {
                this.inf_brg = value;
            }
        }

        // Grs_brg  
        public double Grs_brg
        {
            get
            {
                return this.grs_brg;
            }
            set
            {
                this.grs_brg = value;
            }
        }

        // Act_inf   
        public double Act_inf
        {
            get
            {
                return this.act_inf;
            }
            set
            {
                this.act_inf = value;
            }
        }

        // Act_inf_v   
        public double Act_inf_v
        {
            get
            {
                return this.act_inf_v;
            }
            set
            {
                this.act_inf_v = value;
            }
        }

        // Opp_brg  
        public double Opp_brg
        {
            get
            {
                return this.opp_brg;
            }
            set
            {
                this.opp_brg = value;
            }
        }

        // Opp_brg_v   
        public double Opp_brg_v
        {
            get
            {
                return this.opp_brg_v;
            }
            set
            {
                this.opp_brg_v = value;
            }
        }

        // Opp_afs   
        public double Opp_afs
        {
            get
            {
                return this.opp_afs;
            }
            set
            {
                this.opp_afs = value;
            }
        }

        // Not_afs   
        public double Not_afs
        {
            get
            {
                return this.not_afs;
            }
            set
            {
                this.not_afs = value;
            }
        }

        // Not_afs_v  
        public double Not_afs_v
        {
            get
            {
                return this.not_afs_v;
            }
            set
            {
                this.not_afs_v = value;
            }
        }

        // Tot_inl   
        public double Tot_inl
        {
            get
            {
                return this.tot_inl;
            }
            set
            {
                this.tot_inl = value;
            }
        }

        // Tot_inf   
        public double Tot_inf
        {
            get
            {
                return this.tot_inf;
            }
            set
            {
                this.tot_inf = value;
            }
        }

        // Tot_uit   
        public double Tot_uit
        {
            get
            {
                return this.tot_uit;
            }
            set
            {
                this.tot_uit = value;
            }
        }

        // Neerslag   
        public int Neerslag
        {
            get
            {
                return this.neerslag;
            }
            set
            {
                this.neerslag = value;
            }
        }

        // Afstroming   
        public int Afstroming
        {
            get
            {
                return this.afstroming;
            }
            set
            {
                this.afstroming = value;
            }
        }

        // Opp_infil   
        public int Opp_infil
        {
            get
            {
                return this.opp_infil;
            }
            set
            {
                this.opp_infil = value;
            }
        }

        // Inloop  
        public int Inloop
        {
            get
            {
                return this.inloop;
            }
            set
            {
                this.inloop = value;
            }
        }

        // Vulling   
        public int Vulling
        {
            get
            {
                return this.vulling;
            }
            set
            {
                this.vulling = value;
            }
        }

        // Verdamp   
        public int Verdamp
        {
            get
            {
                return this.verdamp;
            }
            set
            {
                this.verdamp = value;
            }
        }

        // Infil   
        public int Infil
        {
            get
            {
                return this.infil;
            }
            set
            {
                this.infil = value;
            }
        }

        // Opp_doorlatend  
        public int Opp_doorlatend
        {
            get
            {
                return this.opp_doorlatend;
            }
            set
            {
                this.opp_doorlatend = value;
            }
        }

        // Reactie   
        public int Reactie
        {
            get
            {
                return this.reactie;
            }
            set
            {
                this.reactie = value;
            }
        }

        // Overloop   
        public int Overloop
        {
            get
            {
                return this.overloop;
            }
            set
            {
                this.overloop = value;
            }
        }

        // Led_time_switch   
        public double Led_time_switch
        {
            get
            {
                return this.led_time_switch;
            }
            set
            {
                this.led_time_switch = value;
            }
        }

        // Led_reactie   
        public int Led_reactie
        {
            get
            {
                return this.led_reactie;
            }
            set
            {
                this.led_reactie = value;
            }
        }

        // Led2_reactie   
        public int Led2_reactie
        {
            get
            {
                return this.led2_reactie;
            }
            set
            {
                this.led2_reactie = value;
            }
        }

        // Ovl_reactie   
        public int Ovl_reactie
        {
            get
            {
                return this.ovl_reactie;
            }
            set
            {
                this.ovl_reactie = value;
            }
        }

        // Atmosfeer   
        public double Atmosfeer
        {
            get
            {
                return this.atmosfeer;
            }
            set
            {
                this.atmosfeer = value;
            }
        }

        // Bodem   
        public double Bodem
        {
            get
            {
                return this.bodem;
            }
            set
            {
                this.bodem = value;
            }
        }

        // Opp_water  
        public double Opp_water
        {
            get
            {
                return this.opp_water;
            }
            set
            {
                this.opp_water = value;
            }
        }

        // Rwzi  
        public double Rwzi
        {
            get
            {
                return this.rwzi;
            }
            set
            {
                this.rwzi = value;
            }
        }

        // Bestemming_tot   
        public double Bestemming_tot
        {
            get
            {
                return this.bestemming_tot;
            }
            set
            {
                this.bestemming_tot = value;
            }
        }

        // Rest_tot   
        public double Rest_tot
        {
            get
            {
                return this.rest_tot;
            }
            set
            {
                this.rest_tot = value;
            }
        }

        // Freq_os   
        public int Freq_os
        {
            get
            {
                return this.freq_os;
            }
            set
            {
                this.freq_os = value;
            }
        }

        // I_op   
        public int I_op
        {
            get
            {
                return this.i_op;
            }
            set
            {
                this.i_op = value;
            }
        }

        // TOP   
        public int TOP
        {
            // C# is case-sensitive, so the field top and the property TOP are different members.
            // Code outside the class reaches the value only through TOP, while code inside may use
            // either, since the setter adds no extra logic.
            get
            {
                return this.top;
            }
            set
            {
                this.top = value;
            }
        }

        // TOP_vorig   
        public int TOP_vorig
        {
            get
            {
                return this.top_vorig;
            }
            set
            {
                this.top_vorig = value;
            }
        }

        // Os_per  
        public int Os_per
        {
            get
            {
                return this.os_per;
            }
            set
            {
                this.os_per = value;
            }
        }

        // Koppeling   
        public int Koppeling
        {
            get
            {
                return this.koppeling;
            }
            set
            {
                this.koppeling = value;
            }
        }

        // Interactie   
        public int Interactie
        {
            get
            {
                return this.interactie;
            }
            set
            {
                this.interactie = value;
            }
        }

        // Verdamper   
        public int Verdamper
        {
            get
            {
                return this.verdamper;
            }
            set
            {
                this.verdamper = value;
            }
        }

        // H_mvd  
        public double H_mvd
        {
            get
            {
                return this.h_mvd;
            }
            set
            {
                this.h_mvd = value;
            }
        }

        // H_mvd_v  
        public double H_mvd_v
        {
            get
            {
                return this.h_mvd_v;
            }
            set
            {
                this.h_mvd_v = value;
            }
        }

        // Mvd_uitwisseling   
        public bool Mvd_uitwisseling
        {
            get
            {
                return this.mvd_uitwisseling;
            }
            set
            {
                this.mvd_uitwisseling = value;
            }
        }

        // Mvd_uitwisseling_trend   
        public bool Mvd_uitwisseling_trend
        {
            get
            {
                return this.mvd_uitwisseling_trend;
            }
            set
            {
                this.mvd_uitwisseling_trend = value;
            }
        }

        // Nr_ovl   
        public int Nr_ovl
        {
            get
            {
                return this.nr_ovl;
            }
            set
            {
                this.nr_ovl = value;
            }
        }

        // Nr_f_ovl   
        public int Nr_f_ovl
        {
            get
            {
                return this.nr_f_ovl;
            }
            set
            {
                this.nr_f_ovl = value;
            }
        }

        // Dbt_f_ovl   
        public double Dbt_f_ovl
        {
            get
            {
                return this.dbt_f_ovl;
            }
            set
            {
                this.dbt_f_ovl = value;
            }
        }

        // O_wand
        public double O_wand
        {
            get
            {
                return this.o_wand;
            }
            set
            {
                this.o_wand = value;
            }
        }

        // Om_wand
        public double Om_wand
        {
            get
            {
                return this.om_wand;
            }
            set
            {
                this.om_wand = value;
            }
        }

        // Om_wand_gvb
        public double Om_wand_gvb
        {
            get
            {
                return this.om_wand_gvb;
            }
            set
            {
                this.om_wand_gvb = value;
            }
        }

        // O_bodem
        public double O_bodem
        {
            get
            {
                return this.o_bodem;
            }
            set
            {
                this.o_bodem = value;
            }
        }

        // O_bodem_gvb
        public double O_bodem_gvb
        {
            get
            {
                return this.o_bodem_gvb;
            }
            set
            {
                this.o_bodem_gvb = value;
            }
        }

        // In_bru
        public double In_bru
        {
            get
            {
                return this.in_bru;
            }
            set
            {
                this.in_bru = value;
            }
        }

        // In_net
        public double In_net
        {
            get
            {
                return this.in_net;
            }
            set
            {
                this.in_net = value;
            }
        }

        // In_gvb_bru
        public double In_gvb_bru
        {
            get
            {
                return this.in_gvb_bru;
            }
            set
            {
                this.in_gvb_bru = value;
            }
        }

        // In_gvb_net
        public double In_gvb_net
        {
            get
            {
                return this.in_gvb_net;
            }
            set
            {
                this.in_gvb_net = value;
            }
        }

        // B_gvb_1
        public double B_gvb_1
        {
            get
            {
                return this.b_gvb_1;
            }
            set
            {
                this.b_gvb_1 = value;
            }
        }

        // B_gvb_2
        public double B_gvb_2
        {
            get
            {
                return this.b_gvb_2;
            }
            set
            {
                this.b_gvb_2 = value;
            }
        }

        // B_gvb_3
        public double B_gvb_3
        {
            get
            {
                return this.b_gvb_3;
            }
            set
            {
                this.b_gvb_3 = value;
            }
        }

        // H_gvb
        public double H_gvb
        {
            get
            {
                return this.h_gvb;
            }
            set
            {
                this.h_gvb = value;
            }
        }

        // H_vz
        public double H_vz
        {
            get
            {
                return this.h_vz;
            }
            set
            {
                this.h_vz = value;
            }
        }

        // Nsl_stap
        public int Nsl_stap
        {
            get
            {
                return this.nsl_stap;
            }
            set
            {
                this.nsl_stap = value;
            }
        }

        // Nsl_bui
        public int Nsl_bui
        {
            get
            {
                return this.nsl_bui;
            }
            set
            {
                this.nsl_bui = value;
            }
        }

        // Nsl_top
        public int Nsl_top
        {
            get
            {
                return this.nsl_top;
            }
            set
            {
                this.nsl_top = value;
            }
        }

        // Nsl_droog
        public int Nsl_droog
        {
            get
            {
                return this.nsl_droog;
            }
            set
            {
                this.nsl_droog = value;
            }
        }

        // Nsl_buiduur
        public int Nsl_buiduur
        {
            get
            {
                return this.nsl_buiduur;
            }
            set
            {
                this.nsl_buiduur = value;
            }
        }

        // Nsl_bui_vol
        public double Nsl_bui_vol
        {
            get
            {
                return this.nsl_bui_vol;
            }
            set
            {
                this.nsl_bui_vol = value;
            }
        }

        // Nsl_nieuw
        public bool Nsl_nieuw
        {
            get
            {
                return this.nsl_nieuw;
            }
            set
            {
                this.nsl_nieuw = value;
            }
        }

        // Nsl_bui_begin
        public string Nsl_bui_begin
        {
            get
            {
                return this.nsl_bui_begin;
            }
            set
            {
                this.nsl_bui_begin = value;
            }
        }

        // Stof_uitw
        public bool Stof_uitw
        {
            get
            {
                return this.stof_uitw;
            }
            set
            {
                this.stof_uitw = value;
            }
        }

        // Vul_stap
        public int Vul_stap
        {
            get
            {
                return this.vul_stap;
            }
            set
            {
                this.vul_stap = value;
            }
        }

        // Vul_frq
        public int Vul_frq
        {
            get
            {
                return this.vul_frq;
            }
            set
            {
                this.vul_frq = value;
            }
        }

        // Vul_top
        public int Vul_top
        {
            get
            {
                return this.vul_top;
            }
            set
            {
                this.vul_top = value;
            }
        }

        // Vul_leeg
        public int Vul_leeg
        {
            get
            {
                return this.vul_leeg;
            }
            set
            {
                this.vul_leeg = value;
            }
        }

        // Vul_duur
        public int Vul_duur
        {
            get
            {
                return this.vul_duur;
            }
            set
            {
                this.vul_duur = value;
            }
        }

        // Vul_nieuw
        public bool Vul_nieuw
        {
            get
            {
                return this.vul_nieuw;
            }
            set
            {
                this.vul_nieuw = value;
            }
        }

        // Vul_begin
        public string Vul_begin
        {
            get
            {
                return this.vul_begin;
            }
            set
            {
                this.vul_begin = value;
            }
        }

        // Vul_nr_ovs
        public int Vul_nr_ovs
        {
            get
            {
                return this.vul_nr_ovs;
            }
            set
            {
                this.vul_nr_ovs = value;
            }
        }

        // Vul_nr_wos
        public int Vul_nr_wos
        {
            get
            {
                return this.vul_nr_wos;
            }
            set
            {
                this.vul_nr_wos = value;
            }
        }

        // Vul_lst_duur
        public int Vul_lst_duur
        {
            get
            {
                return this.vul_lst_duur;
            }
            set
            {
                this.vul_lst_duur = value;
            }
        }

        // Vul_wos_duur
        public int Vul_wos_duur
        {
            get
            {
                return this.vul_wos_duur;
            }
            set
            {
                this.vul_wos_duur = value;
            }
        }

        // Vul_50brg_duur
        public int Vul_50brg_duur
        {
            get
            {
                return this.vul_50brg_duur;
            }
            set
            {
                this.vul_50brg_duur = value;
            }
        }

        // Vul_max
        public double Vul_max
        {
            // Vul_max is the last accessor, and like all before it, a read returns the last value
            // written, or 0 if none. It recomputes nothing from the vul_ ints.
            get
            {
                return this.vul_max;
            }
            set
            {
                this.vul_max = value;
            }
        }
    }
}
