/*
 * Holds one wide numbered record as plain get/set properties over thirty-seven private fields:
 * ints, doubles and two strings. The fields fall into groups by name: identifiers and codes, a
 * string date and time, ints for netto and bruto duration, doubles with the same words, three
 * maxima, levels and durations. Then come several int references and three blocks of a double
 * volume with three maxima, one block each for the vr, na and t names. No property validates,
 * converts or derives anything, so every relation between the groups is kept, if at all, by the
 * code that fills the record.
 */
namespace perceel
{
    public class Overstortingen
    {
        private int ov_nr;
        private int ov_top;
        private int ov_frq;
        /// <summary>
        /// ov_dat and ov_time are two separate strings with no parsing; they start as null and are
        /// not combined or checked against each other.
        /// </summary>
        private string ov_dat;
        private string ov_time;
        /// <summary>
        /// ov_vak is a plain int with no range check.
        /// </summary>
        private int ov_vak;
        private double ov_vol;
        /// <summary>
        /// ov_duur_netto and ov_duur_bruto are ints, while the similarly named ovl_duur_netto and
        /// ovl_duur_bruto below are doubles. They are four unrelated fields, and setting one pair
        /// never updates the other.
        /// </summary>
        private int ov_duur_netto;
        private int ov_duur_bruto;
        private double ovl_duur_netto;
        private double ovl_duur_bruto;
        /// <summary>
        /// ov_max15, ov_max30 and ov_max60 are independent doubles; their order is not checked.
        /// </summary>
        private double ov_max15;
        private double ov_max30;
        private double ov_max60;
        /// <summary>
        /// ov_vul_max, ov_duur_wos, ov_duur_last and ov_vulling_ref are stored as given, with no
        /// link to the durations above.
        /// </summary>
        private double ov_vul_max;
        private double ov_duur_wos;
        private double ov_duur_last;
        private double ov_vulling_ref;
        /// <summary>
        /// nsl_nr and id_ovs_nr are plain ints; nothing here checks them for uniqueness or looks
        /// them up.
        /// </summary>
        private int nsl_nr;
        private int id_ovs_nr;
        private int ov_nsl_ref;
        /// <summary>
        /// ov_nsl_ref_corr is kept alongside ov_nsl_ref and is not computed from it; writing
        /// ov_nsl_ref leaves this value unchanged.
        /// </summary>
        private int ov_nsl_ref_corr;
        /// <summary>
        /// ov_nsl_vr, ov_nsl_na and ov_nsl_index are ints stored without bounds, so an index here
        /// may point outside whatever collection a caller uses it with.
        /// </summary>
        private int ov_nsl_vr;
        private int ov_nsl_na;
        private int ov_nsl_index;
        /// <summary>
        /// The vr block has one volume and three maxima. Like the na and t blocks below, it uses
        /// the same shape but separate fields, and no block is derived from another.
        /// </summary>
        private double vol_nsl_vr;
        private double voor_max15;
        private double voor_max30;
        private double voor_max60;
        /// <summary>
        /// The na block repeats the vr block's shape. Setting these fields does not touch the vr or
        /// t values.
        /// </summary>
        private double vol_nsl_na;
        private double na_max15;
        private double na_max30;
        private double na_max60;
        /// <summary>
        /// The t block's volume is not the sum of vol_nsl_vr and vol_nsl_na; it is only what the
        /// caller assigns.
        /// </summary>
        private double vol_nsl_t;
        private double nt_max15;
        private double nt_max30;
        private double nt_max60;

        public int Ov_nr
        {
            get
            {
                return ov_nr;
            }

            set
            {
                ov_nr = value;
            }
        }

        public int Ov_top
        {
            get
            {
                return ov_top;
            }

            set
            {
                ov_top = value;
            }
        }

        public int Ov_frq
        {
            get
            {
                return ov_frq;
            }

            set
            {
                ov_frq = value;
            }
        }

        /// <summary>
        /// Ov_dat accepts any string, including null, without a format check.
        /// </summary>
        public string Ov_dat
        {
            get
            {
                return ov_dat;
            }

            set
            {
                ov_dat = value;
            }
        }

        public string Ov_time
        {
            get
            {
                return ov_time;
            }

            set
            {
                ov_time = value;
            }
        }

        public int Ov_vak
        {
            get
            {
                return ov_vak;
            }

            set
            {
                ov_vak = value;
            }
        }

        public double Ov_vol
        {
            get
            {
                return ov_vol;
            }

            set
            {
                ov_vol = value;
            }
        }

        public int Ov_duur_netto
        {
            get
            {
                return ov_duur_netto;
            }

            set
            {
                ov_duur_netto = value;
            }
        }

        public int Ov_duur_bruto
        {
            get
            {
                return ov_duur_bruto;
            }

            set
            {
                ov_duur_bruto = value;
            }
        }

        /// <summary>
        /// Ovl_duur_netto is a double and distinct from the int Ov_duur_netto; both must be set if
        /// both are read.
        /// </summary>
        public double Ovl_duur_netto
        {
            get
            {
                return ovl_duur_netto;
            }

            set
            {
                ovl_duur_netto = value;
            }
        }

        public double Ovl_duur_bruto
        {
            get
            {
                return ovl_duur_bruto;
            }

            set
            {
                ovl_duur_bruto = value;
            }
        }

        public double Ov_max15
        {
            get
            {
                return ov_max15;
            }

            set
            {
                ov_max15 = value;
            }
        }

        public double Ov_max30
        {
            get
            {
                return ov_max30;
            }

            set
            {
                ov_max30 = value;
            }
        }

        public double Ov_max60
        {
            get
            {
                return ov_max60;
            }

            set
            {
                ov_max60 = value;
            }
        }

        public double Ov_vul_max
        {
            get
            {
                return ov_vul_max;
            }

            set
            {
                ov_vul_max = value;
            }
        }

        public double Ov_duur_wos
        {
            get
            {
                return ov_duur_wos;
            }

            set
            {
                ov_duur_wos = value;
            }
        }

        public double Ov_duur_last
        {
            get
            {
                return ov_duur_last;
            }

            set
            {
                ov_duur_last = value;
            }
        }

        public double Ov_vulling_ref
        {
            get
            {
                return ov_vulling_ref;
            }

            set
            {
                ov_vulling_ref = value;
            }
        }

        public int Nsl_nr
        {
            get
            {
                return nsl_nr;
            }

            set
            {
                nsl_nr = value;
            }
        }

        public int Id_ovs_nr
        {
            get
            {
                return id_ovs_nr;
            }

            set
            {
                id_ovs_nr = value;
            }
        }

        public int Ov_nsl_ref
        {
            get
            {
                return ov_nsl_ref;
            }

            set
            {
                ov_nsl_ref = value;
            }
        }

        /// <summary>
        /// Ov_nsl_ref_corr is written only through this setter; no other member of this class
        /// changes it.
        /// </summary>
        public int Ov_nsl_ref_corr
        {
            get
            {
                return ov_nsl_ref_corr;
            }

            set
            {
                ov_nsl_ref_corr = value;
            }
        }

        public int Ov_nsl_vr
        {
            get
            {
                return ov_nsl_vr;
            }

            set
            {
                ov_nsl_vr = value;
            }
        }

        public int Ov_nsl_na
        {
            get
            {
                return ov_nsl_na;
            }

            set
            {
                ov_nsl_na = value;
            }
        }

        public int Ov_nsl_index
        {
            get
            {
                return ov_nsl_index;
            }

            set
            {
                ov_nsl_index = value;
            }
        }

        public double Vol_nsl_vr
        {
            get
            {
                return vol_nsl_vr;
            }

            set
            {
                vol_nsl_vr = value;
            }
        }

        public double Voor_max15
        {
            get
            {
                return voor_max15;
            }

            set
            {
                voor_max15 = value;
            }
        }

        public double Voor_max30
        {
            get
            {
                return voor_max30;
            }

            set
            {
                voor_max30 = value;
            }
        }

        public double Voor_max60
        {
            get
            {
                return voor_max60;
            }

            set
            {
                voor_max60 = value;
            }
        }

        public double Vol_nsl_na
        {
            get
            {
                return vol_nsl_na;
            }

            set
            {
                vol_nsl_na = value;
            }
        }

        public double Na_max15
        {
            get
            {
                return na_max15;
            }

            set
            {
                na_max15 = value;
            }
        }

        public double Na_max30
        {
            get
            {
                return na_max30;
            }

            set
            {
                na_max30 = value;
            }
        }

        public double Na_max60
        {
            get
            {
                return na_max60;
            }

            set
            {
                na_max60 = value;
            }
        }

        /// <summary>
        /// Vol_nsl_t returns whatever was last assigned, not a value computed from the other
        /// volumes.
        /// </summary>
        public double Vol_nsl_t
        {
            get
            {
                return vol_nsl_t;
            }

            set
            {
                vol_nsl_t = value;
            }
        }

        public double Nt_max15
        {
            get
            {
                return nt_max15;
            }

            set
            {
                nt_max15 = value;
            }
        }

        public double Nt_max30
        {
            get
            {
                return nt_max30;
            }

            set
            {
                nt_max30 = value;
            }
        }

        public double Nt_max60
        {
            get
            {
                return nt_max60;
            }

            set
            {
                nt_max60 = value;
            }
        }
    }
}
