/*
 * Holds one series record: an int number, a string, a bool and a double array, all behind plain
 * get/set properties with no checks.
 */
namespace perceel
{
    public class H_reeks
    {
        private int vrz_nr;
        private string h_dat;
        /// <summary>
        /// h_dag is a bool stored apart from the array; setting it neither resizes nor fills
        /// h_rks_dag.
        /// </summary>
        private bool h_dag;
        /// <summary>
        /// h_rks_dag starts as null, and its getter returns the same array it holds, so callers
        /// writing elements change this record.
        /// </summary>
        private double[] h_rks_dag;

        public int Vrz_nr
        {
            get
            {
                return vrz_nr;
            }

            set
            {
                vrz_nr = value;
            }
        }

        public string H_dat
        {
            get
            {
                return h_dat;
            }

            set
            {
                h_dat = value;
            }
        }

        public bool H_dag
        {
            get
            {
                return h_dag;
            }

            set
            {
                h_dag = value;
            }
        }

        public double[] H_rks_dag
        {
            get
            {
                return h_rks_dag;
            }

            set
            {
                h_rks_dag = value;
            }
        }
    }
}
