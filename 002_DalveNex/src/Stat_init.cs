namespace DalveNex
{
    /// <summary>
    /// The statistics program's class.
    /// </summary>
    public class Stat_init
    {
        /// <summary>
        /// Replaces a "." or "," in invoer by sep, the separator that Convert.ToDouble expects.
        /// </summary>
        public static void Verv_puntkomma(string invoer, out string uitvoer, string sep)
        {
            uitvoer = invoer.Replace(".", sep).Replace(",", sep);
        }
    }
}
