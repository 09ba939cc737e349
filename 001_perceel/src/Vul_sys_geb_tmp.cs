/*
 * Holds a short mutable record whose first five properties have the same names and types as the
 * first five of Vul_sys_geb. It adds two single ints in place of that class's array and other
 * fields. The two classes are separate types with no conversion between them, so moving data
 * across means copying each property by hand.
 */
namespace perceel
{
    public class Vul_sys_geb_tmp
    {
        private int vz_nr;
        private int vul_top;
        private int vul_frq;
        private string vul_dat;
        /// <summary>
        /// vul_vak is stored whatever vul_top holds; no check here limits it to the case named
        /// beside it.
        /// </summary>
        private int vul_vak;  //alleen voor type = updating_hoogte
        /// <summary>
        /// Unlike Vul_sys_geb, where Vul_ovs_nr is an int array, this record keeps a single int per
        /// field.
        /// </summary>
        private int vul_ovs_nr_v;
        private int vul_wos_nr_v;

        public int Vz_nr
        {
            get
            {
                return vz_nr;
            }

            set
            {
                vz_nr = value;
            }
        }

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

        public string Vul_dat
        {
            get
            {
                return vul_dat;
            }

            set
            {
                vul_dat = value;
            }
        }

        public int Vul_vak
        {
            get
            {
                return vul_vak;
            }

            set
            {
                vul_vak = value;
            }
        }

        public int Vul_ovs_nr_v
        {
            get
            {
                return vul_ovs_nr_v;
            }

            set
            {
                vul_ovs_nr_v = value;
            }
        }

        public int Vul_wos_nr_v
        {
            get
            {
                return vul_wos_nr_v;
            }

            set
            {
                vul_wos_nr_v = value;
            }
        }
    }
}
