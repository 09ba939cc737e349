/*
 * Holds one table as a mutable record: scalar settings plus seven per-step double arrays, each
 * behind a property that stores and returns its private field unchanged. No member computes,
 * converts or checks anything. Any link between the step count, the array lengths and the maxima
 * exists only in the code that fills and reads this object. Until a setter runs, the numeric
 * fields read 0, while prs_s_opp and every array read null, so readers must handle both cases.
 */
namespace perceel
{
    public class Tabel_vz_vol_opp
    {
        /// <summary>
        /// aant_stap is a plain int with no range check, so zero or negative counts are accepted,
        /// and nothing here sizes the step arrays from it.
        /// </summary>
        private int aant_stap;
        private int v_stap;
        /// <summary>
        /// h_vorig is never updated by this class itself; whatever keeps it current between calls
        /// has to write it through H_vorig.
        /// </summary>
        private double h_vorig;
        private double hgt_max;
        private double vol_max;
        private double prs_ref;
        private double prs_exp;
        /// <summary>
        /// prs_s_opp is the only string field and starts as null rather than empty.
        /// </summary>
        private string prs_s_opp;
        private double prs_fct;
        private double opp_h_max;
        private double opp_h2_max;
        private double opp_v_max;
        /// <summary>
        /// ref_NAP is stored on its own; changing it does not shift any value in hgt_stp_NAP.
        /// </summary>
        private double ref_NAP;
        /// <summary>
        /// The seven step arrays, hgt_stp through opp_h2_stp, are independent references: the class
        /// neither allocates them nor requires their lengths to match one another or aant_stap, so
        /// an index valid in one may be out of range in another.
        /// </summary>
        private double[] hgt_stp;
        private double[] hgt_stp_NAP;
        private double[] vol_stp;
        private double[] prs_stp;
        private double[] opp_v_stp;
        private double[] opp_h_stp;
        private double[] opp_h2_stp;
        /// <summary>
        /// q_eff_max is a separate value and is not recomputed when any step array changes.
        /// </summary>
        private double q_eff_max;

        public int Aant_stap
        {
            get
            {
                return aant_stap;
            }

            set
            {
                aant_stap = value;
            }
        }

        public int V_stap
        {
            get
            {
                return v_stap;
            }

            set
            {
                v_stap = value;
            }
        }

        public double H_vorig
        {
            get
            {
                return h_vorig;
            }

            set
            {
                h_vorig = value;
            }
        }

        public double Hgt_max
        {
            get
            {
                return hgt_max;
            }

            set
            {
                hgt_max = value;
            }
        }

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

        public double Prs_ref
        {
            get
            {
                return prs_ref;
            }

            set
            {
                prs_ref = value;
            }
        }

        public double Prs_exp
        {
            get
            {
                return prs_exp;
            }

            set
            {
                prs_exp = value;
            }
        }

        public string Prs_s_opp
        {
            get
            {
                return prs_s_opp;
            }

            set
            {
                prs_s_opp = value;
            }
        }

        public double Prs_fct
        {
            get
            {
                return prs_fct;
            }

            set
            {
                prs_fct = value;
            }
        }

        public double Opp_h_max
        {
            get
            {
                return opp_h_max;
            }

            set
            {
                opp_h_max = value;
            }
        }

        public double Opp_h2_max
        {
            get
            {
                return opp_h2_max;
            }

            set
            {
                opp_h2_max = value;
            }
        }

        public double Opp_v_max
        {
            get
            {
                return opp_v_max;
            }

            set
            {
                opp_v_max = value;
            }
        }

        public double Ref_NAP
        {
            get
            {
                return ref_NAP;
            }

            set
            {
                ref_NAP = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so writing an element through it changes
        /// this table. The setter keeps the caller's array, so later edits by the caller show up
        /// here as well.
        /// </summary>
        public double[] Hgt_stp
        {
            get
            {
                return hgt_stp;
            }

            set
            {
                hgt_stp = value;
            }
        }

        /// <summary>
        /// Hgt_stp_NAP is not derived from Hgt_stp and Ref_NAP; setting either of those leaves this
        /// array as it was.
        /// </summary>
        public double[] Hgt_stp_NAP
        {
            get
            {
                return hgt_stp_NAP;
            }

            set
            {
                hgt_stp_NAP = value;
            }
        }

        public double[] Vol_stp
        {
            get
            {
                return vol_stp;
            }

            set
            {
                vol_stp = value;
            }
        }

        public double[] Prs_stp
        {
            get
            {
                return prs_stp;
            }

            set
            {
                prs_stp = value;
            }
        }

        public double[] Opp_v_stp
        {
            get
            {
                return opp_v_stp;
            }

            set
            {
                opp_v_stp = value;
            }
        }

        public double[] Opp_h_stp
        {
            get
            {
                return opp_h_stp;
            }

            set
            {
                opp_h_stp = value;
            }
        }

        public double[] Opp_h2_stp
        {
            get
            {
                return opp_h2_stp;
            }

            set
            {
                opp_h2_stp = value;
            }
        }

        /// <summary>
        /// Q_eff_max, like every property here, accepts any double, including NaN or negative
        /// values.
        /// </summary>
        public double Q_eff_max
        {
            get
            {
                return q_eff_max;
            }

            set
            {
                q_eff_max = value;
            }
        }
    }
}
