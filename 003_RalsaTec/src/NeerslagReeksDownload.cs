namespace RalsaTec
{
    /// <summary>
    /// One rain series that was downloaded, as the download is reported to the API: the account
    /// that downloaded it (AID), the series code and its version.
    /// </summary>
    public class NeerslagReeksDownload
    {
        public int AID { get; set; }
        public string Code { get; set; }
        public int Versie { get; set; }
    }
}
