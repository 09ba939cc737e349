namespace RalsaTec
{
    /// <summary>
    /// The kinds of element in a floor-plan group: equipment, a placing between elements, and a
    /// helper of the control group.
    /// </summary>
    public enum VoorzieningTypes
    {
        Apparatuur,
        Plaatsing,
        Helper
    }
}
