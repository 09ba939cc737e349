/*
 * Pairs an int Stap with a double Hoogte as a mutable record. Neither setter checks its value, so
 * negative, repeated or out-of-order steps are stored as given.
 */
namespace perceel
{
    public class Bui
    {
        private int stap;
        private double hoogte;

        public int Stap
        {
            get
            {
                return stap;
            }

            set
            {
                stap = value;
            }
        }

        public double Hoogte
        {
            get
            {
                return hoogte;
            }

            set
            {
                hoogte = value;
            }
        }
    }
}
