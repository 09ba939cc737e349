namespace RalsaTec
{
    /// <summary>
    /// The outcome of a projects or trials folder check: Bool is true when the folder is
    /// rejected, and Map then names the path that failed.
    /// </summary>
    public class MapControle
    {
        public bool Bool { get; set; }
        public string Map { get; set; }
    }
}
