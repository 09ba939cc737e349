namespace RalsaTec
{
    /// <summary>
    /// Een e-mail die de accountdienst (api/mail) verstuurt, eventueel met een bijlage (de bytes
    /// van een bestand, zoals de gezipte simulatie bij een hulpvraag).
    /// </summary>
    public class Mail
    {
        public string Aan { get; set; }
        public string Onderwerp { get; set; }
        public string Bericht { get; set; }
        public byte[] Bijlage { get; set; }
    }
}
