/*
 * Plays a match through simulated clicks and direct state updates. It checks unit selection,
 * walking a path, the unit menu's choices, the stats screen, ending a turn, and the Planner's
 * search over terrain costs and other units. The player's state moves from Ready to UnitSelected
 * to UnitMoving and back, and the tests assert its type at each step. The search tests build
 * one-row maps with fixture.Row so that each reachable x can be read off directly.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.PC;
using TurnBasedStrategy.Screens;
using TurnBasedStrategy.Units;
using Xunit;

namespace TurnBasedStrategy.Tests
{
    [Collection("Game")]
    public class PlayTests
    {
        GameFixture fixture;

        public PlayTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ASelectedUnitWalksItsPathToTheClickedCellAndTheUnitMenuOpens()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit;

            // Selecting the footman, then giving a click with no button followed by a left click
            // on (11,3), starts the walk.
            GameFixture.ClickCell(field, 13, 3, GameFixture.LeftClick);
            Assert.IsType<PlayerStateUnitSelected>(field.currentPlayer.state);
            GameFixture.ClickCell(field, 11, 3, default);
            GameFixture.ClickCell(field, 11, 3, GameFixture.LeftClick);
            PlayerState walk = Assert.IsType<PlayerStateUnitMoving>(field.currentPlayer.state);

            // A quarter second in, the unit faces left and is partway along, between x 11.1 and
            // 11.9. It is still registered in its starting cell, because the cell changes only on
            // arrival.
            walk.Update(new GameTime(default, TimeSpan.FromSeconds(0.25)));
            Assert.Equal(Direction.Left, footman.Dir);
            Assert.InRange(footman.Position.X, 11.1f, 11.9f);
            Assert.Same(footman, grid.Cells[13, 3].Unit);

            // Another second finishes the path: the unit sits in cell (11,3) at exact Position
            // (11,3), the unit menu is open, and the state is Ready again.
            walk.Update(new GameTime(default, TimeSpan.FromSeconds(1)));
            Assert.Same(footman, grid.Cells[11, 3].Unit);
            Assert.Null(grid.Cells[13, 3].Unit);
            Assert.Equal(new Vector2(11, 3), footman.Position);
            Assert.Contains(grid.activeUnitMenu, fixture.Screens.GetScreens());
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);
        }

        [Fact]
        public void AClickOutsideTheAreaOrARightClickDropsTheSelectionAndEnemiesOrUnitsOnStandbyCannotBeSelected()
        {
            FieldScreen field = fixture.StartMatch();
            // A click on (30,9), outside the footman's movement area, drops the selection.
            GameFixture.ClickCell(field, 13, 3, GameFixture.LeftClick);
            GameFixture.ClickCell(field, 30, 9, GameFixture.LeftClick);
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);

            GameFixture.ClickCell(field, 13, 3, GameFixture.LeftClick);
            // A right click while a unit is selected also drops the selection.
            GameFixture.ClickCell(field, 12, 3, GameFixture.RightClick);
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);

            // Neither the enemy at (18,3) nor a unit that has waited can be selected.
            GameFixture.ClickCell(field, 18, 3, GameFixture.LeftClick);
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);
            field.currentPlayer.map.Cells[13, 3].Unit.Wait();
            GameFixture.ClickCell(field, 13, 3, GameFixture.LeftClick);
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);
        }

        [Fact]
        public void TheUnitMenuListsWhatAppliesAndWaitOrCancelEndTheMove()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit;

            // With nothing nearby the menu offers only Wait and Cancel. Cancel returns the unit to
            // (13,3), clears Grid.activeUnitMenu and removes the menu screen.
            UnitMenu menu = GameFixture.Move(field, 13, 3, 11, 3);
            Assert.Equal(new[] { "Wait", "Cancel" }, GameFixture.MenuRows(menu).Keys);
            fixture.ClickMenuRow(menu, "Cancel");
            Assert.Same(footman, grid.Cells[13, 3].Unit);
            Assert.Null(grid.Cells[11, 3].Unit);
            Assert.Equal(new Vector2(13, 3), footman.Position);
            Assert.Null(grid.activeUnitMenu);
            Assert.DoesNotContain(menu, fixture.Screens.GetScreens());

            // An enemy adjacent to the destination adds Attack as the first row. Wait leaves the
            // unit at (11,3) on standby.
            GameFixture.Place(grid, grid.Cells[18, 3].Unit, 10, 3);
            menu = GameFixture.Move(field, 13, 3, 11, 3);
            Assert.Equal(new[] { "Attack", "Wait", "Cancel" }, GameFixture.MenuRows(menu).Keys);
            fixture.ClickMenuRow(menu, "Wait");
            Assert.True(footman.Standby);
            Assert.Same(footman, grid.Cells[11, 3].Unit);

            // Standby is cleared by hand so that the same unit can move again.
            footman.Standby = false;
            GameFixture.Place(grid, footman, 15, 2);
            // Ending on the neutral city at (15,1) adds Capture.
            menu = GameFixture.Move(field, 15, 2, 15, 1);
            Assert.Equal(new[] { "Capture", "Wait", "Cancel" }, GameFixture.MenuRows(menu).Keys);
            fixture.ClickMenuRow(menu, "Cancel");

            GameFixture.Place(grid, footman, 12, 3);
            // Ending on (12,4) offers no Capture.
            menu = GameFixture.Move(field, 12, 3, 12, 4);
            Assert.Equal(new[] { "Wait", "Cancel" }, GameFixture.MenuRows(menu).Keys);
        }

        [Fact]
        public void ARightClickOnAnyUnitShowsItsStatsUntilEscape()
        {
            FieldScreen field = fixture.StartMatch();
            // A right click shows stats for an enemy too, and Escape removes the stats screen.
            GameFixture.ClickCell(field, 18, 3, GameFixture.RightClick);
            Screen stats = Assert.IsType<UnitStatsScreen>(fixture.Screens.GetScreens().Last());

            stats.HandleInput(GameFixture.Input(default, Keys.Escape));
            Assert.Same(field, fixture.Screens.GetScreens().Last());
        }

        [Fact]
        public void OneClickOnEndTurnPassesOneTurnAndClearsStandby()
        {
            FieldScreen field = fixture.StartMatch();
            Player first = field.currentPlayer;
            first.Units[0].Wait();

            // The pointer is held at (1200,20) through two field updates and then released;
            // exactly one turn must pass.
            fixture.Pointer(1200, 20, left: true);
            field.Update(new GameTime(), false);
            field.Update(new GameTime(), false);
            fixture.Pointer(0, 0);

            // The players have swapped, the counter reads 1, and the label names Player 2.
            Assert.Same(first, field.otherPlayer);
            Assert.Equal(1, first.map.gridPlanner.TurnCounter);
            Assert.Same(field.currentPlayer.Team, first.map.gridPlanner.CurrentTeam);
            Assert.Equal("Player 2's Turn", field.turnLabel.text);
            // Ending the turn cleared the waited unit's standby.
            Assert.False(first.Units[0].Standby);
        }

        [Fact]
        public void TheSearchPaysEachTerrainsCostAndStopsWhereTheUnitCannotCross()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = fixture.Row(field, "..f.m..w..");
            Planner planner = grid.gridPlanner;

            // Runs the search from (0,0) with the given range and movement type, and returns the
            // reachable x values in ascending order.
            float[] Reach(int range, MovementType type) =>
                planner.GetAvailableMoves(grid, range, 0, 0, type).Select(node => node.position.X).OrderBy(x => x).ToArray();

            // Foot stops at x 2 with range 3 and at x 6 with range 9, Treads stop at x 3, and
            // Attack reaches the whole row. Each movement type therefore pays its own cost per
            // terrain, and some cells are closed to it.
            Assert.Equal(new float[] { 0, 1, 2 }, Reach(3, MovementType.Foot));
            Assert.Equal(new float[] { 0, 1, 2, 3, 4, 5, 6 }, Reach(9, MovementType.Foot));
            Assert.Equal(new float[] { 0, 1, 2, 3 }, Reach(9, MovementType.Treads));
            Assert.Equal(new float[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, Reach(9, MovementType.Attack));
        }

        [Fact]
        public void TheSearchPassesThroughTheCurrentSidesUnitsButNotOntoThemAndEnemiesBlock()
        {
            FieldScreen field = fixture.StartMatch();
            // The Footman and Archer share side 1, and the Combat Droid is on side 2.
            Grid grid = fixture.Row(field, "........", (0, "Footman", 1), (1, "Archer", 1), (4, "Combat Droid", 2));

            var moves = grid.gridPlanner.GetMovementArea(grid.Cells[0, 0], grid);

            // The unit's own cell counts as a move. The friendly Archer's cell can be passed to
            // reach x 3 but not ended on. The enemy at x 4 cannot be entered, blocks x 5 behind
            // it, and is an attack target instead.
            Assert.True(moves.CanMove(grid.Cells[0, 0]));
            Assert.False(moves.CanMove(grid.Cells[1, 0]));
            Assert.True(moves.CanMove(grid.Cells[3, 0]));
            Assert.False(moves.CanMove(grid.Cells[4, 0]));
            Assert.False(moves.CanMove(grid.Cells[5, 0]));
            Assert.True(moves.CanAttack(grid.Cells[4, 0]));
            Grid map = field.currentPlayer.map;
            // The private attacks list for the footman on the full map must hold each position
            // only once.
            var attacks = GameFixture.Private<Planner.Area>(map.gridPlanner.GetMovementArea(map.Cells[13, 3], map), "attacks");
            Assert.Equal(attacks.Select(node => node.position).Distinct().Count(), attacks.Count);
            // The path to x 3 has four nodes on a one-row map, so it includes the start cell.
            Assert.Equal(4, moves.GetPath(grid.Cells[3, 0]).Count);
        }
    }
}
