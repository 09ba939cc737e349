namespace RalsaTec
{
    /// <summary>
    /// Shows an element unless one of the bound booleans is false; HeaderVisibilityConverter holds
    /// that rule, and this is it under the name its callers use.
    /// </summary>
    public class MultiBoolVisibilityConverter : HeaderVisibilityConverter
    {
    }
}
