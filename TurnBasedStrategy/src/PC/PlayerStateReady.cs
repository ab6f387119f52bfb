using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;

namespace TurnBasedStrategy.PC
{
    /// <summary>
    /// Nothing chosen: a left click selects one of the player's ready units or opens one of its
    /// free factories; a right click shows any unit's stats.
    /// </summary>
    public class PlayerStateReady : PlayerState
    {
        public PlayerStateReady(Player player) : base(player) { }

        public override void HandleInput(InputState input, Grid grid)
        {
            Cell cell = player.Cursor.Cell;
            if (cell == null)
                return;

            if (input.IsNewRightClick() && cell.Unit != null)
            {
                grid.screen.ScreenManager.AddScreen(new UnitStatsScreen(cell.Unit, grid), grid.screen.ControllingPlayer);
            }
            else if (input.IsNewLeftClick())
            {
                if (cell.containsUnitOnTeam(player.Team) && !cell.Unit.Standby)
                {
                    player.state = new PlayerStateUnitSelected(player, cell);
                }
                else if (cell.Unit == null && cell.Building != null && cell.Building.Name == "Factory" && player.Team.Equals(cell.Building.Team))
                {
                    grid.screen.ScreenManager.AddScreen(new BuildingMenu(grid, player.Camera, player), grid.screen.ControllingPlayer);
                }
            }
        }
    }
}
