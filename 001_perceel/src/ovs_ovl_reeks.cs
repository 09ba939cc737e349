/*
 * Holds one series record with three int codes, two strings, an int count and a two-dimensional
 * double array. All of these sit behind pass-through properties that neither validate nor derive
 * anything.
 */
namespace perceel
{
    public class Ovs_ovl_reeks
    {
        private int ovl_nr;
        private int ovl_top;
        private int ovl_frq;
        /// <summary>
        /// ovl_dat and ovl_time are separate strings with no parsing and start as null.
        /// </summary>
        private string ovl_dat;
        private string ovl_time;
        /// <summary>
        /// ovl_dgn is a plain int; nothing here requires it to match either dimension of
        /// ovl_rks_dag.
        /// </summary>
        private int ovl_dgn;

        /// <summary>
        /// ovl_rks_dag is a rectangular double[,] that starts as null. The class never allocates
        /// it, so callers must size both dimensions themselves and read them with GetLength.
        /// </summary>
        private double[,] ovl_rks_dag;

        public int Ovl_nr
        {
            get
            {
                return ovl_nr;
            }

            set
            {
                ovl_nr = value;
            }
        }

        public int Ovl_top
        {
            get
            {
                return ovl_top;
            }

            set
            {
                ovl_top = value;
            }
        }

        public int Ovl_frq
        {
            get
            {
                return ovl_frq;
            }

            set
            {
                ovl_frq = value;
            }
        }

        public string Ovl_dat
        {
            get
            {
                return ovl_dat;
            }

            set
            {
                ovl_dat = value;
            }
        }

        public string Ovl_time
        {
            get
            {
                return ovl_time;
            }

            set
            {
                ovl_time = value;
            }
        }

        public int Ovl_dgn
        {
            get
            {
                return ovl_dgn;
            }

            set
            {
                ovl_dgn = value;
            }
        }

        /// <summary>
        /// The getter returns the stored array itself, so writing an element through it changes
        /// this record.
        /// </summary>
        public double[,] Ovl_rks_dag
        {
            get
            {
                return ovl_rks_dag;
            }

            set
            {
                ovl_rks_dag = value;
            }
        }
    }
}
