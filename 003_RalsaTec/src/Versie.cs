namespace RalsaTec
{
    /// <summary>
    /// De laatste versie volgens de accountdienst (api/version). Status 0 is een gewone update,
    /// elke andere waarde een belangrijke.
    /// </summary>
    public class Versie
    {
        public string Nummer { get; set; }
        public int Status { get; set; }
    }
}
