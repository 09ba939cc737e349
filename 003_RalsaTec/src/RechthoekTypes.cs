namespace RalsaTec
{
    /// <summary>
    /// What a floor-plan cell shows: equipment, a placing, or the screen of the control group.
    /// </summary>
    public enum RechthoekTypes
    {
        Apparatuur,
        Plaatsing,
        Beeldscherm
    }
}
