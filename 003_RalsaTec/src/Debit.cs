using System;

namespace RalsaTec
{
    /// <summary>
    /// A flow value (m³/s) at a date, by the id of the step it came from.
    /// </summary>
    public class Debit
    {
        public int Id { get; set; }
        public DateTime Datum { get; set; }
        public double Waarde { get; set; }
    }
}
