/*
 * Holds three int counters and one double array as a mutable record. It has the same fields as
 * Debiet_t, but it is a separate type with no conversion between the two.
 */
namespace perceel
{
    public class Debiet_t_s
    {
        private int n_dag;
        private int n_dag_mnd;
        private int n_dag_nr;
        /// <summary>
        /// f_tijd starts as null and its length is not checked against any counter. The property
        /// passes the array reference straight through, so caller edits are shared.
        /// </summary>
        private double[] f_tijd;

        public int N_dag
        {
            get
            {
                return n_dag;
            }

            set
            {
                n_dag = value;
            }
        }

        public int N_dag_mnd
        {
            get
            {
                return n_dag_mnd;
            }

            set
            {
                n_dag_mnd = value;
            }
        }

        public int N_dag_nr
        {
            get
            {
                return n_dag_nr;
            }

            set
            {
                n_dag_nr = value;
            }
        }

        public double[] F_tijd
        {
            get
            {
                return f_tijd;
            }

            set
            {
                f_tijd = value;
            }
        }
    }
}
