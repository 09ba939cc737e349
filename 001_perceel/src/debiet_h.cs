/*
 * Stores two doubles, F_hoogte and F_Qh, as a mutable pair. Nothing here orders, interpolates or
 * checks them, so code holding many of these must do any sorting and lookup itself.
 */
namespace perceel
{
    public class Debiet_h
    {
        private double f_hoogte;
        private double f_Qh;

        public double F_hoogte
        {
            get
            {
                return f_hoogte;
            }

            set
            {
                f_hoogte = value;
            }
        }

        public double F_Qh
        {
            get
            {
                return f_Qh;
            }

            set
            {
                f_Qh = value;
            }
        }
    }
}
