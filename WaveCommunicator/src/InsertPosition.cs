namespace Wave_API_Communicator
{
    /// <summary>
    /// Where AddLayout places a new device: First is the top left corner, Last the bottom right.
    /// </summary>
    public enum InsertPosition
    {
        First,
        Last
    }
}
