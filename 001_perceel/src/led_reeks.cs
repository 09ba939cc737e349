/*
 * Holds one series record with an int number, a string, a bool and an int array. Its shape matches
 * H_reeks except that the array holds ints, and no member converts between the two types.
 */
namespace perceel
{
    public class Led_reeks
    {
        private int led_nr;
        private string led_dat;
        private bool led_dag;
        /// <summary>
        /// led_rks_dag starts as null, has no fixed length and is shared by reference with whoever
        /// sets or reads it.
        /// </summary>
        private int[] led_rks_dag;

        public int Led_nr
        {
            get
            {
                return led_nr;
            }

            set
            {
                led_nr = value;
            }
        }

        public string Led_dat
        {
            get
            {
                return led_dat;
            }

            set
            {
                led_dat = value;
            }
        }

        public bool Led_dag
        {
            get
            {
                return led_dag;
            }

            set
            {
                led_dag = value;
            }
        }

        public int[] Led_rks_dag
        {
            get
            {
                return led_rks_dag;
            }

            set
            {
                led_rks_dag = value;
            }
        }
    }
}
