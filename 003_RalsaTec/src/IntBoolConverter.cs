namespace RalsaTec
{
    /// <summary>
    /// Turns a whole number, such as the shape index in elm_vrm, into true when it is above 0. An
    /// integer is read the same way as a double, so this is DoubleBoolConverter under the name its
    /// callers use.
    /// </summary>
    public class IntBoolConverter : DoubleBoolConverter
    {
    }
}
