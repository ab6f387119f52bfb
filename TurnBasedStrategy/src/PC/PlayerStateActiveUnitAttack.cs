using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;
using TurnBasedStrategy.Units;

namespace TurnBasedStrategy.PC
{
    /// <summary>
    /// Choosing what to attack: the enemies in range are marked, and a click on one opens the
    /// battle prediction. A right click puts the unit back where it started.
    /// </summary>
    public class PlayerStateActiveUnitAttack : PlayerState
    {
        private Cell unitCell;
        private Cell originCell;
        private List<Unit> targets;
        private bool clickStarted;

        public PlayerStateActiveUnitAttack(Player player, Cell unitCell, Cell originCell) : base(player)
        {
            this.unitCell = unitCell;
            this.originCell = originCell;
            targets = player.map.gridPlanner.getUnitsInAttackRange(unitCell.Unit, player.map, unitCell.Position);
        }

        public override void HandleInput(InputState input, Grid grid)
        {
            Unit unit = unitCell.Unit;
            Cell target = player.Cursor.Cell;
            if (input.IsNewRightClick())
            {
                if (originCell != unitCell)
                {
                    originCell.Unit = unit;
                    unitCell.Unit = null;
                    unit.Position = originCell.Position;
                }
                player.state = new PlayerStateReady(player);
            }
            else if (input.IsNewLeftClick())
            {
                clickStarted = true;
            }
            // On the release of a click made here, so that the button is up when the prediction
            // screen takes the input.
            else if (clickStarted && input.IsNewLeftRelease() && target != null && targets.Contains(target.Unit))
            {
                grid.screen.ScreenManager.AddScreen(new BattleConfirmScreen(unit, target.Unit, grid, player.Camera, originCell, unitCell), grid.screen.ControllingPlayer);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            foreach (Unit target in targets)
                player.map.HighlightCell(spriteBatch, (int)target.Position.X, (int)target.Position.Y, new Color(255, 50, 50, 100));
        }
    }
}
