/*
 * Holds an int Nr_rel and three double arrays as a mutable record with pass-through properties. No
 * member fills, sizes or combines the arrays.
 */
namespace perceel
{
    public class Debiet_t_ini
    {
        private int nr_rel;
        /// <summary>
        /// The three arrays are independent references that start as null. Their lengths are
        /// neither fixed nor compared here, and each getter returns the stored array itself, so
        /// element writes by callers change this object.
        /// </summary>
        private double[] f_uur;
        private double[] f_dag;
        private double[] f_mnd;

        public int Nr_rel
        {
            get
            {
                return nr_rel;
            }

            set
            {
                nr_rel = value;
            }
        }

        public double[] F_uur
        {
            get
            {
                return f_uur;
            }

            set
            {
                f_uur = value;
            }
        }

        public double[] F_dag
        {
            get
            {
                return f_dag;
            }

            set
            {
                f_dag = value;
            }
        }

        public double[] F_mnd
        {
            get
            {
                return f_mnd;
            }

            set
            {
                f_mnd = value;
            }
        }
    }
}
