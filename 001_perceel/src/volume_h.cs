/*
 * Stores two doubles, F_volume and F_Vh, as a mutable pair. Nothing here orders or interpolates
 * such pairs, so code keeping a list of them must handle any lookup itself.
 */
namespace perceel
{
    public class Volume_h
    {
        private double f_volume;
        private double f_Vh;

        public double F_volume
        {
            get
            {
                return f_volume;
            }

            set
            {
                f_volume = value;
            }
        }

        public double F_Vh
        {
            get
            {
                return f_Vh;
            }

            set
            {
                f_Vh = value;
            }
        }
    }
}
