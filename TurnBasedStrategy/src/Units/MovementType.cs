namespace TurnBasedStrategy.Units
{
    /// <summary>
    /// How a unit crosses terrain. UnitData.MoveType holds the number of one of the first three;
    /// Attack is the reach of a strike, which crosses everything.
    /// </summary>
    public enum MovementType
    {
        Foot = 0,
        Mounted = 1,
        Treads = 2,
        Attack = 3
    }
}
