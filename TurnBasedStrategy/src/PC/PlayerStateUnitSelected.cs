using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;

namespace TurnBasedStrategy.PC
{
    /// <summary>
    /// A unit is chosen: its movement area is shown, and the arrow path follows the cursor over
    /// it. A click on a reachable cell sends the unit there; any other click drops it.
    /// </summary>
    public class PlayerStateUnitSelected : PlayerState
    {
        private Cell cell;
        private Planner.MovementArea area;
        private Planner.Path path;
        private Cell pathEnd;

        public PlayerStateUnitSelected(Player player, Cell cell) : base(player)
        {
            this.cell = cell;
            area = player.map.gridPlanner.GetMovementArea(cell, player.map);
        }

        public override void HandleInput(InputState input, Grid grid)
        {
            Cell target = player.Cursor.Cell;
            if (target != pathEnd)
            {
                pathEnd = target;
                path = null;
                if (area.CanMove(target))
                {
                    path = area.GetPath(target);
                    path.Renderer = grid.gridPlanner.arrowRenderer;
                }
            }

            if (input.IsNewRightClick())
                player.state = new PlayerStateReady(player);
            else if (input.IsNewLeftClick() && path != null)
                player.state = new PlayerStateUnitMoving(player, cell, path);
            else if (input.IsNewLeftClick())
                player.state = new PlayerStateReady(player);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            area.Draw(spriteBatch);
            if (path != null)
                path.Draw(spriteBatch);
        }
    }
}
