namespace RalsaTec
{
    /// <summary>
    /// De gebruiker zoals de accountdienst hem kent. De applicatie stuurt het e-mailadres, de
    /// hardware-ID (PID) en de versie; de dienst geeft het account terug: ID, account- en
    /// downloadniveau, of de voorwaarden zijn geaccepteerd (TOS 1) en of het account inactief is
    /// (Inactief 1). Een waarde die de dienst niet geeft blijft null (of 0).
    /// </summary>
    public class Gebruiker
    {
        public int? ID { get; set; }
        public string Email { get; set; }
        public string PID { get; set; }
        /// <summary>
        /// Door de dienst gegeven waarde die bij een locatiewijziging ongewijzigd wordt teruggestuurd.
        /// </summary>
        public string IV { get; set; }
        public int? AccountNiveau { get; set; }
        public int? DownloadNiveau { get; set; }
        public string VersieHuidig { get; set; }
        public bool? VersieNieuw { get; set; }
        public int Build { get; set; }
        public int TOS { get; set; }
        /// <summary>
        /// 1 als de gebruiker bij het accepteren van de voorwaarden voor de mailing heeft gekozen.
        /// </summary>
        public int Mailing { get; set; }
        public int Inactief { get; set; }
        public int AantalSimulaties { get; set; }
        public int AantalBekeken { get; set; }
    }
}
