/*
 * Holds three int counters and one double array as a mutable record with pass-through properties.
 * It has the same fields as Debiet_t_s, but the two are distinct types, so one cannot be assigned
 * to the other without copying each property.
 */
namespace perceel
{
    public class Debiet_t
    {
        private int n_dag;
        private int n_dag_mnd;
        private int n_dag_nr;
        /// <summary>
        /// f_tijd starts as null. Its length is not tied to n_dag or any other counter, and the
        /// property shares the array reference with callers instead of copying it.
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
