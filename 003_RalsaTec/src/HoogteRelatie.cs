/*
 * One row of height-dependent quantities as plain doubles, with no change notification and no
 * relation between the values enforced.
 */
namespace RalsaTec
{
    public class HoogteRelatie
    {
        public double HoogteNAP { get; set; }
        public double Hoogte { get; set; }
        public double Volume { get; set; }
        public double WandOppervlak { get; set; }
        public double KopOppervlak { get; set; }
        public double BodemOppervlak { get; set; }
        public double Druk { get; set; }
    }
}
