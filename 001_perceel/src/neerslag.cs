/*
 * Holds one numbered record of mixed scalars and one double array: an id, a type code, a string,
 * an int, a double total, two int durations, three double maxima and the array. Every property
 * stores and returns its field as given, and none is derived from another. Numbers default to 0,
 * while dat_bui and vul_bui_0 default to null until set.
 */
namespace perceel
{
    public class Neerslag
    {
        private int bui_nr;
        /// <summary>
        /// bui_top is an int code with no allowed range enforced here.
        /// </summary>
        private int bui_top;
        private string dat_bui;
        private int vak_bui;
        /// <summary>
        /// vol_bui is not computed from vul_bui_0; the class keeps both only as they are assigned.
        /// </summary>
        private double vol_bui;
        /// <summary>
        /// bui_duur_netto and bui_duur_bruto are separate ints, and nothing here requires one to be
        /// no larger than the other.
        /// </summary>
        private int bui_duur_netto;
        private int bui_duur_bruto;
        /// <summary>
        /// The three maxima, max_bui_15, max_bui_30 and max_bui_60, are independent doubles; no
        /// ordering between them is checked or kept.
        /// </summary>
        private double max_bui_15;
        private double max_bui_30;
        private double max_bui_60;
        private double[] vul_bui_0;

        public int Bui_nr
        {
            get
            {
                return bui_nr;
            }

            set
            {
                bui_nr = value;
            }
        }

        public int Bui_top
        {
            get
            {
                return bui_top;
            }

            set
            {
                bui_top = value;
            }
        }

        public string Dat_bui
        {
            get
            {
                return dat_bui;
            }

            set
            {
                dat_bui = value;
            }
        }

        public int Vak_bui
        {
            get
            {
                return vak_bui;
            }

            set
            {
                vak_bui = value;
            }
        }

        public double Vol_bui
        {
            get
            {
                return vol_bui;
            }

            set
            {
                vol_bui = value;
            }
        }

        public int Bui_duur_netto
        {
            get
            {
                return bui_duur_netto;
            }

            set
            {
                bui_duur_netto = value;
            }
        }

        public int Bui_duur_bruto
        {
            get
            {
                return bui_duur_bruto;
            }

            set
            {
                bui_duur_bruto = value;
            }
        }

        public double Max_bui_15
        {
            get
            {
                return max_bui_15;
            }

            set
            {
                max_bui_15 = value;
            }
        }

        public double Max_bui_30
        {
            get
            {
                return max_bui_30;
            }

            set
            {
                max_bui_30 = value;
            }
        }

        public double Max_bui_60
        {
            get
            {
                return max_bui_60;
            }

            set
            {
                max_bui_60 = value;
            }
        }

        /// <summary>
        /// Vul_bui_0 passes its array reference through unchanged, so the caller and this record
        /// share the same elements.
        /// </summary>
        public double[] Vul_bui_0
        {
            get
            {
                return vul_bui_0;
            }

            set
            {
                vul_bui_0 = value;
            }
        }
    }
}
