/*
 * Holds one day of hourly concentrations as a plain record: each property reads and writes its own
 * private field with no checks, so a caller may set T_dag, the date parts, F_tijd and Dag_gem in
 * any order, and nothing keeps them consistent with each other.
 */
namespace DalveNex
{
    /// <summary>
    /// One day of hourly concentrations: day number, date parts, F_tijd[site, hour] and the
    /// daily mean per site.
    /// </summary>
    public class Concentratie_t
    {
        private int t_dag;
        private int jr_nr;
        private int mnd_nr;
        private int dag_nr;
        /// <summary>
        /// The arrays are stored by reference, and their getters return that same array. Writing
        /// into F_tijd or Dag_gem therefore changes this day's values. Nothing checks that the
        /// sites in F_tijd match the length of Dag_gem.
        /// </summary>
        private double[,] f_tijd;
        private double[] dag_gem;

        public int T_dag
        {
            get
            {
                return t_dag;
            }

            set
            {
                t_dag = value;
            }
        }

        public int Jr_nr
        {
            get
            {
                return jr_nr;
            }

            set
            {
                jr_nr = value;
            }
        }

        public int Mnd_nr
        {
            get
            {
                return mnd_nr;
            }

            set
            {
                mnd_nr = value;
            }
        }

        public int Dag_nr
        {
            get
            {
                return dag_nr;
            }

            set
            {
                dag_nr = value;
            }
        }

        public double[,] F_tijd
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

        public double[] Dag_gem
        {
            get
            {
                return dag_gem;
            }

            set
            {
                dag_gem = value;
            }
        }
    }
}
