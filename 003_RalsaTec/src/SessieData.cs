using System.Collections.Generic;

namespace RalsaTec
{
    /// <summary>
    /// Wat bij het afsluiten naar de sessiedienst gaat: de gebruiker met zijn tellers en het
    /// logboek van de sessies sinds de vorige upload.
    /// </summary>
    public class SessieData
    {
        public Gebruiker Gebruiker { get; set; }
        public List<Sessie> SessieLog { get; set; }
    }
}
