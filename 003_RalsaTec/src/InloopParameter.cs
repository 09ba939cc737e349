namespace RalsaTec
{
    /// <summary>
    /// A parameter of a runoff surface type (Inloop). It is a Parameter with the same members; the
    /// own name only marks where it belongs.
    /// </summary>
    public class InloopParameter : Parameter
    {
    }
}
