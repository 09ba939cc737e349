namespace RalsaTec
{
    /// <summary>
    /// A group of photos of a test location (Project.FotoGroepen). Nothing reads a member of it
    /// yet, so it holds none.
    /// </summary>
    public class FotoGroep
    {
    }
}
