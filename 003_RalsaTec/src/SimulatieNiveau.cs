namespace RalsaTec
{
    /// <summary>
    /// The levels of the floor plan as PlattegrondRechthoek.Niveau numbers them: 0 is drawn on
    /// PlattegrondCanvas, 1 on PlattegrondOndergrondsCanvas.
    /// </summary>
    public enum SimulatieNiveau
    {
        Begane_grond = 0,
        Ondergrond = 1
    }
}
