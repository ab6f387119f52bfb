/*
 * Animates the selected unit along a planned path by elapsed time, then on arrival moves it from
 * the origin cell to the destination cell, returns the player to the ready state and opens a unit
 * menu that hides Attack or Capture when they do not apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;
using TurnBasedStrategy.Units;

namespace TurnBasedStrategy.PC
{
    /// <summary>
    /// The chosen unit walks its path; at the end it moves between the cells and the unit menu
    /// opens beside it with the actions that apply there.
    /// </summary>
    public class PlayerStateUnitMoving : PlayerState
    {
        private const float CellsPerSecond = 6f;

        private Cell origin;
        private Planner.Path path;
        private Unit unit;
        private TimeSpan elapsed;

        public PlayerStateUnitMoving(Player player, Cell origin, Planner.Path path) : base(player)
        {
            this.origin = origin;
            this.path = path;
            unit = origin.Unit;
            // Speed is in pixels per second: six cells' worth, so with a cell size of 32 the unit
            // covers 192 pixels each second.
            path.Speed = player.map.CellSize * CellsPerSecond;
        }

        public override void Update(GameTime gameTime)
        {
            elapsed += gameTime.ElapsedGameTime;
            if (!path.AtEnd(elapsed))
            {
                unit.Position = path.GetPos(elapsed);
                unit.Dir = Planner.ToUnitDirection(path.GetDirection(elapsed));
                return;
            }

            Grid grid = player.map;
            // On arrival the unit leaves the origin cell and occupies the cell at the path's last
            // position, snapped to that cell's position.
            Cell destination = grid.GetCell(path.Last().position);
            origin.Unit = null;
            destination.Unit = unit;
            unit.Position = destination.Position;
            player.state = new PlayerStateReady(player);

            List<string> excludedMoves = new List<string>();
            if (grid.gridPlanner.getUnitsInAttackRange(unit, grid, destination.Position).Count == 0)
                excludedMoves.Add("Attack");
            // Capture is offered only on a building held by another team.
            if (destination.Building == null || unit.Team.Equals(destination.Building.Team))
                excludedMoves.Add("Capture");

            grid.activeUnitMenu = new UnitMenu(unit, grid, origin, destination, player.Camera, player, excludedMoves.ToArray());
            grid.screen.ScreenManager.AddScreen(grid.activeUnitMenu, grid.screen.ControllingPlayer);
        }
    }
}
