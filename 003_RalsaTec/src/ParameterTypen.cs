namespace RalsaTec
{
    /// <summary>
    /// The kind of input control of a Parameter on the floor plan.
    /// </summary>
    public enum ParameterTypen
    {
        None,
        ComboBox,
        Switch,
        ToggleSwitch
    }
}
