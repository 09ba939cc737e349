/*
 * Holds the result record for one numbered item as plain get/set properties over private fields: a
 * number, two coded ints, a string, several int durations, a double maximum, two ints and an int
 * array. Nothing is validated or derived, and no property reacts to another being set. The numeric
 * fields start at 0, and vul_dat and vul_ovs_nr start as null until assigned.
 */
namespace perceel
{
    public class Vul_sys_geb
    {
        private int vz_nr;
        /// <summary>
        /// The setter takes any int, so the codes listed beside this field are not enforced here
        /// and an unlisted value is stored as is.
        /// </summary>
        private int vul_top; //0,1,2,3,4,5,7
        private int vul_frq; //type,bui_frq,ovs_frq,wos_frq
        /// <summary>
        /// vul_dat is kept as a string with no parsing or format check, so any text, including
        /// null, is accepted.
        /// </summary>
        private string vul_dat;
        private int vul_vak;
        /// <summary>
        /// The four int durations below are unrelated fields: netto is not checked against bruto,
        /// and none is computed from the others.
        /// </summary>
        private int vul_duur_netto;
        private int vul_duur_bruto;
        private int vul_lst_duur;
        private int vul_wos_duur;
        private int vul_50brg_duur;
        private double vul_max;
        private int vul_nsl_nr;      //interne debiet Q, uitstromend
        /// <summary>
        /// Setting vul_nsl_nr does not move its old value into vul_nsl_nr_v. If both should hold
        /// successive values, the caller must copy the old one across before overwriting it.
        /// </summary>
        private int vul_nsl_nr_v;    //interne debiet Q, uitstromend, vorige frequentie
        /// <summary>
        /// vul_ovs_nr is null until assigned, and its length is not tied to any other field here.
        /// </summary>
        private int[] vul_ovs_nr;    //overstortnr's looping over n overstorten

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

        public int Vul_duur_netto
        {
            get
            {
                return vul_duur_netto;
            }

            set
            {
                vul_duur_netto = value;
            }
        }

        public int Vul_duur_bruto
        {
            get
            {
                return vul_duur_bruto;
            }

            set
            {
                vul_duur_bruto = value;
            }
        }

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

        public int Vul_nsl_nr
        {
            get
            {
                return vul_nsl_nr;
            }

            set
            {
                vul_nsl_nr = value;
            }
        }

        public int Vul_nsl_nr_v
        {
            get
            {
                return vul_nsl_nr_v;
            }

            set
            {
                vul_nsl_nr_v = value;
            }
        }

        /// <summary>
        /// The getter and setter pass the array reference through, so the caller and this object
        /// share the same elements, not a copy.
        /// </summary>
        public int[] Vul_ovs_nr
        {
            get
            {
                return vul_ovs_nr;
            }

            set
            {
                vul_ovs_nr = value;
            }
        }
    }
}
