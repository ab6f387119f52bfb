namespace TurnBasedStrategy.Units
{
    /// <summary>
    /// The way a unit faces; each has its own sprite.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }
}
