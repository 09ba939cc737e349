/*
 * Holds three doubles and three int codes as a mutable record with pass-through properties. No
 * value is checked against the ranges noted beside the fields.
 */
namespace perceel
{
    public class Vul_sys_act
    {
        private double vul_nsl;    //m3/dag	RunVeldInstallatie ValueGiven
        private double vul_opp;    //mm/dag	Neerslag Time Series
        /// <summary>
        /// vul_brg is a double, so values other than 0 and 1 are stored as given, and code testing
        /// it as an indicator compares a double.
        /// </summary>
        private double vul_brg;    // 	0 or 1	Bergingsindicator 
        /// <summary>
        /// The setter accepts any int, so codes outside the listed set are kept unchanged. The same
        /// holds for vul_ovs_frq and vul_wos_frq.
        /// </summary>
        private int vul_nsl_frq; //0,1,2,3	Frequentie indicator neerslag; 0=uurtotaalwaarde, 1=best.intern dag
        private int vul_ovs_frq; //0,1,2,3
        private int vul_wos_frq; //0,1,2,3

        public double Vul_nsl
        {
            get
            {
                return vul_nsl;
            }

            set
            {
                vul_nsl = value;
            }
        }

        public double Vul_opp
        {
            get
            {
                return vul_opp;
            }

            set
            {
                vul_opp = value;
            }
        }

        /// <summary>
        /// Vul_brg performs no rounding or clamping on the value it stores.
        /// </summary>
        public double Vul_brg
        {
            get
            {
                return vul_brg;
            }

            set
            {
                vul_brg = value;
            }
        }

        public int Vul_nsl_frq
        {
            get
            {
                return vul_nsl_frq;
            }

            set
            {
                vul_nsl_frq = value;
            }
        }

        public int Vul_ovs_frq
        {
            get
            {
                return vul_ovs_frq;
            }

            set
            {
                vul_ovs_frq = value;
            }
        }

        public int Vul_wos_frq
        {
            get
            {
                return vul_wos_frq;
            }

            set
            {
                vul_wos_frq = value;
            }
        }
    }
}
