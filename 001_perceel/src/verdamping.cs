/*
 * Pairs a string Maand with a double Hoogte as a mutable record. The string is neither parsed nor
 * checked, so any text or null is accepted.
 */
namespace perceel
{
    public class Verdamping
    {
        private string maand;
        private double hoogte;

        public string Maand
        {
            get
            {
                return maand;
            }

            set
            {
                maand = value;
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
