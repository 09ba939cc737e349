namespace RalsaTec
{
    /// <summary>
    /// A fresh input state to read into: an empty InputModel, so nothing read under an earlier
    /// group path is kept.
    /// </summary>
    public class LezenState : InputModel
    {
    }
}
