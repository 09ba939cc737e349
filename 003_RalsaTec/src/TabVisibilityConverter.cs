namespace RalsaTec
{
    /// <summary>
    /// Shows a tab while its bound flag (e.g. an event's Actief) is true and collapses it
    /// otherwise; BoolVisibilityConverter holds that rule, and this is it under the name its
    /// callers use.
    /// </summary>
    public class TabVisibilityConverter : BoolVisibilityConverter
    {
    }
}
