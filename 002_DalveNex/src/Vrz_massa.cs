/*
 * Carries the substance definition of one facility as a plain record of private fields behind
 * get/set properties that have no logic of their own. The scalar fields hold the description, the
 * type and the pollutant count. The one-dimensional arrays hold per-pollutant settings and balance
 * slots, and the two-dimensional Stof_bron arrays hold the sources' settings. Setters keep the
 * array reference they are given, so this object shares its arrays with whoever fills or reads
 * them. Nothing here checks any length against Stof_aant or Stof_bron_aant.
 */
namespace DalveNex
{
    /// <summary>
    /// The substance definition of one facility: its pollutants, their processes and timing,
    /// their sources, and the mass balance slots per pollutant.
    /// </summary>
    public class Vrz_massa
    {
        private string omschrijving;
        private string type;
        private int stof_aant;
        /// <summary>
        /// Stof_aant is a plain count. No setter resizes the per-pollutant arrays or checks them
        /// against it, so a caller that changes the count must also supply arrays of matching
        /// length.
        /// </summary>
        private string[] stof_srt;
        private string[] stof_dim;
        /// <summary>
        /// The process settings are four parallel arrays. An index must mean the same pollutant in
        /// each of them, and only the code that fills them keeps that true.
        /// </summary>
        private int[] stof_proces;
        private double[] stof_proces_mean;
        private double[] stof_proces_c0;
        private int[] stof_proces_max;
        /// <summary>
        /// The four timing arrays are parallel and unchecked in the same way as the process arrays.
        /// </summary>
        private int[] stof_t_sz;
        private int[] stof_t_mnd;
        private int[] stof_t_wk;
        private int[] stof_t_dag;
        /// <summary>
        /// Stof_bron_aant holds a source count per pollutant. The two-dimensional source tables
        /// below are set independently of it, so their sizes are not tied to these counts.
        /// </summary>
        private int[] stof_bron_aant;
        /// <summary>
        /// The balance slots are separate arrays, often in pairs such as Stof_in and Stof_in_v.
        /// Resetting or summing one array leaves its partner unchanged.
        /// </summary>
        private double[] stof_in_opp;
        private double[] stof_in_v_opp;
        private double[] stof_brg_opp;
        private double[] stof_brg_v_opp;
        private double[] stof_in;
        private double[] stof_in_v;
        private double[] stof_brg;
        /// <summary>
        /// Stof_brg_conc is the only balance slot with no _opp or _v partner among the fields.
        /// </summary>
        private double[] stof_brg_conc;
        private double[] stof_brg_v;
        private double[] stof_omz;
        private double[] stof_omz_v;
        private double[] stof_uit;
        private double[] stof_uit_v;
        /// <summary>
        /// Each source table is its own rectangular array. All of them must share the dimensions
        /// their users index with, because nothing here enforces that.
        /// </summary>
        private string[,] stof_bron_omschrijving;
        private int[,] stof_bron_proces;
        private double[,] stof_bron_mean;
        private int[,] stof_bron_min;
        private int[,] stof_bron_max;
        private int[,] stof_bron_t_sz;
        private int[,] stof_bron_t_mnd;
        private int[,] stof_bron_t_wk;
        private int[,] stof_bron_t_dag;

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

        public int Stof_aant
        {
            get
            {
                return stof_aant;
            }

            set
            {
                stof_aant = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, not a copy. A write such as Stof_srt[i] = x
        /// through this property changes this facility directly.
        /// </summary>
        public string[] Stof_srt
        {
            get
            {
                return stof_srt;
            }

            set
            {
                stof_srt = value;
            }
        }

        public string[] Stof_dim
        {
            get
            {
                return stof_dim;
            }

            set
            {
                stof_dim = value;
            }
        }

        public int[] Stof_proces
        {
            get
            {
                return stof_proces;
            }

            set
            {
                stof_proces = value;
            }
        }

        public double[] Stof_proces_mean
        {
            get
            {
                return stof_proces_mean;
            }

            set
            {
                stof_proces_mean = value;
            }
        }

        public double[] Stof_proces_c0
        {
            get
            {
                return stof_proces_c0;
            }

            set
            {
                stof_proces_c0 = value;
            }
        }

        public int[] Stof_proces_max
        {
            get
            {
                return stof_proces_max;
            }

            set
            {
                stof_proces_max = value;
            }
        }

        public int[] Stof_t_sz
        {
            get
            {
                return stof_t_sz;
            }

            set
            {
                stof_t_sz = value;
            }
        }

        public int[] Stof_t_mnd
        {
            get
            {
                return stof_t_mnd;
            }

            set
            {
                stof_t_mnd = value;
            }
        }

        public int[] Stof_t_wk
        {
            get
            {
                return stof_t_wk;
            }

            set
            {
                stof_t_wk = value;
            }
        }

        public int[] Stof_t_dag
        {
            get
            {
                return stof_t_dag;
            }

            set
            {
                stof_t_dag = value;
            }
        }

        public int[] Stof_bron_aant
        {
            get
            {
                return stof_bron_aant;
            }

            set
            {
                stof_bron_aant = value;
            }
        }

        public double[] Stof_in_opp
        {
            get
            {
                return stof_in_opp;
            }

            set
            {
                stof_in_opp = value;
            }
        }

        public double[] Stof_in_v_opp
        {
            get
            {
                return stof_in_v_opp;
            }

            set
            {
                stof_in_v_opp = value;
            }
        }

        public double[] Stof_brg_opp
        {
            get
            {
                return stof_brg_opp;
            }

            set
            {
                stof_brg_opp = value;
            }
        }

        public double[] Stof_brg_v_opp
        {
            get
            {
                return stof_brg_v_opp;
            }

            set
            {
                stof_brg_v_opp = value;
            }
        }

        /// <summary>
        /// Stof_in and the other balance properties expose the live array. A caller that
        /// accumulates into it across steps must reset it itself, because this class never clears
        /// anything.
        /// </summary>
        public double[] Stof_in
        {
            get
            {
                return stof_in;
            }

            set
            {
                stof_in = value;
            }
        }

        public double[] Stof_in_v
        {
            get
            {
                return stof_in_v;
            }

            set
            {
                stof_in_v = value;
            }
        }

        public double[] Stof_brg
        {
            get
            {
                return stof_brg;
            }

            set
            {
                stof_brg = value;
            }
        }

        public double[] Stof_brg_conc
        {
            get
            {
                return stof_brg_conc;
            }

            set
            {
                stof_brg_conc = value;
            }
        }

        public double[] Stof_brg_v
        {
            get
            {
                return stof_brg_v;
            }

            set
            {
                stof_brg_v = value;
            }
        }

        public double[] Stof_omz
        {
            get
            {
                return stof_omz;
            }

            set
            {
                stof_omz = value;
            }
        }

        public double[] Stof_omz_v
        {
            get
            {
                return stof_omz_v;
            }

            set
            {
                stof_omz_v = value;
            }
        }

        public double[] Stof_uit
        {
            get
            {
                return stof_uit;
            }

            set
            {
                stof_uit = value;
            }
        }

        public double[] Stof_uit_v
        {
            get
            {
                return stof_uit_v;
            }

            set
            {
                stof_uit_v = value;
            }
        }

        /// <summary>
        /// Assigning a new table replaces only the reference. Any code that kept the old table goes
        /// on using the old one.
        /// </summary>
        public string[,] Stof_bron_omschrijving
        {
            get
            {
                return stof_bron_omschrijving;
            }

            set
            {
                stof_bron_omschrijving = value;
            }
        }

        public int[,] Stof_bron_proces
        {
            get
            {
                return stof_bron_proces;
            }

            set
            {
                stof_bron_proces = value;
            }
        }

        public double[,] Stof_bron_mean
        {
            get
            {
                return stof_bron_mean;
            }

            set
            {
                stof_bron_mean = value;
            }
        }

        public int[,] Stof_bron_min
        {
            get
            {
                return stof_bron_min;
            }

            set
            {
                stof_bron_min = value;
            }
        }

        public int[,] Stof_bron_max
        {
            get
            {
                return stof_bron_max;
            }

            set
            {
                stof_bron_max = value;
            }
        }

        public int[,] Stof_bron_t_sz
        {
            get
            {
                return stof_bron_t_sz;
            }

            set
            {
                stof_bron_t_sz = value;
            }
        }

        public int[,] Stof_bron_t_mnd
        {
            get
            {
                return stof_bron_t_mnd;
            }

            set
            {
                stof_bron_t_mnd = value;
            }
        }

        public int[,] Stof_bron_t_wk
        {
            get
            {
                return stof_bron_t_wk;
            }

            set
            {
                stof_bron_t_wk = value;
            }
        }

        /// <summary>
        /// Like every property here, this one accepts null. Array fields start as null until they
        /// are set, so code that reads a table must handle a facility whose table was never
        /// assigned.
        /// </summary>
        public int[,] Stof_bron_t_dag
        {
            get
            {
                return stof_bron_t_dag;
            }

            set
            {
                stof_bron_t_dag = value;
            }
        }
    }
}
