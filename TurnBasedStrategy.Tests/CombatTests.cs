/*
 * Drives combat through the real game screens and through BattleSystem directly. It checks the
 * battle screen's predicted numbers against what a fight does to health, and covers who may strike
 * back, double strikes, removal of dead units and the win check. Each test starts a fresh match
 * from the shared fixture and moves the Combat Droid from (18,3) near the footman at (13,3) with
 * GameFixture.Place. Several tests raise HitRate to 200, which clamps to 100. ChooseTarget and
 * ClickButton wrap the clicks that open and answer the BattleConfirmScreen, and private fields are
 * read through GameFixture.Private.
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
    /// <summary>
    /// xUnit shares one GameFixture across every class in the "Game" collection and runs them one
    /// after another, so each test starts its own match with StartMatch.
    /// </summary>
    [Collection("Game")]
    public class CombatTests
    {
        /// <summary>
        /// The shared game, screen manager and input helpers, passed in by xUnit through the
        /// constructor.
        /// </summary>
        GameFixture fixture;

        public CombatTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The footman walks from (13,3) to (11,3), beside the Combat Droid put at (10,3), and
        /// chooses Attack.
        /// </summary>
        BattleConfirmScreen ChooseTarget(FieldScreen field, out Unit footman, out Unit droid)
        {
            Grid grid = field.currentPlayer.map;
            footman = grid.Cells[13, 3].Unit;
            droid = grid.Cells[18, 3].Unit;
            // The droid at (10,3) sits one cell left of (11,3), so after the move it is the only
            // unit the Attack state may target.
            GameFixture.Place(grid, droid, 10, 3);
            fixture.ClickMenuRow(GameFixture.Move(field, 13, 3, 11, 3), "Attack");
            Assert.IsType<PlayerStateActiveUnitAttack>(field.currentPlayer.state);

            // The second call passes the left click in the other input slot; the confirm screen is
            // expected on top only after both calls over the droid's cell.
            GameFixture.ClickCell(field, 10, 3, GameFixture.LeftClick);
            GameFixture.ClickCell(field, 10, 3, default, GameFixture.LeftClick);
            return Assert.IsType<BattleConfirmScreen>(fixture.Screens.GetScreens().Last());
        }

        void ClickButton(BattleConfirmScreen confirm, int uiX, int uiY)
        {
            // Scales the given coordinates by two thirds with integer division, so (797,770)
            // becomes (531,513). It then lets the confirm screen read the press and parks the
            // pointer at (0,0) unpressed so no later input sees a held button.
            fixture.Pointer(uiX * 2 / 3, uiY * 2 / 3, left: true);
            confirm.HandleInput(GameFixture.Input());
            fixture.Pointer(0, 0);
        }

        [Fact]
        public void AttackMarksTheEnemiesInRangeAndARightClickPutsTheUnitBack()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit;
            GameFixture.Place(grid, grid.Cells[18, 3].Unit, 10, 3);
            fixture.ClickMenuRow(GameFixture.Move(field, 13, 3, 11, 3), "Attack");
            // Reads the Attack state's private targets list: only the droid beside (11,3) is
            // expected in range.
            Assert.Equal(new[] { grid.Cells[10, 3].Unit }, GameFixture.Private<System.Collections.Generic.List<Unit>>(field.currentPlayer.state, "targets"));

            // A right click in the Attack state undoes the whole move: the footman returns to
            // (13,3) in both its cell and its Position, and (11,3) is emptied.
            GameFixture.ClickCell(field, 10, 3, GameFixture.RightClick);
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);
            Assert.Same(footman, grid.Cells[13, 3].Unit);
            Assert.Null(grid.Cells[11, 3].Unit);
            Assert.Equal(new Vector2(13, 3), footman.Position);
        }

        [Fact]
        public void AttackOnThePredictionRunsTheNumbersItShowsAndTheDefenderStrikesBack()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            // A HitRate of 200 clamps to 100, so both the attack and the counter land.
            grid.Cells[13, 3].Unit.Stats.HitRate = grid.Cells[18, 3].Unit.Stats.HitRate = 200;
            BattleConfirmScreen confirm = ChooseTarget(field, out Unit footman, out Unit droid);
            // The predicted strength 5 matches the 8 - 3 that the damage test expects from this
            // footman against this droid.
            Assert.Equal("Attack Strength: 5", GameFixture.Private<string>(confirm, "atkHit"));
            Assert.Equal("Hit Rate: 100", GameFixture.Private<string>(confirm, "atkAccur"));

            // (797,770) presses the attack button. Both units start at 20 health and both end at
            // 15, so the droid took the predicted 5 and struck back for 5. The attacker then
            // stands by and the confirm screen is removed.
            ClickButton(confirm, 797, 770);
            Assert.Equal(15, droid.Health);
            Assert.Equal(15, footman.Health);
            Assert.True(footman.Standby);
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);
            Assert.DoesNotContain(confirm, fixture.Screens.GetScreens());
        }

        [Fact]
        public void CancelOnThePredictionPutsTheAttackerBack()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            BattleConfirmScreen confirm = ChooseTarget(field, out Unit footman, out Unit droid);

            // (1100,770) presses Cancel: no damage is dealt, the droid keeps its 20, and the
            // footman returns to (13,3).
            ClickButton(confirm, 1100, 770);
            Assert.Same(footman, grid.Cells[13, 3].Unit);
            Assert.Null(grid.Cells[11, 3].Unit);
            Assert.Equal(20, droid.Health);
            Assert.IsType<PlayerStateReady>(field.currentPlayer.state);
        }

        [Fact]
        public void WipingOutTheOtherSideFromTheThirdTurnOnEndsTheGameAndEnterGoesBackToTheTitle()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit, droid = grid.Cells[18, 3].Unit;
            // Every other enemy is removed from both its cell and the player's list, leaving the
            // droid as the other side's last unit.
            foreach (Unit unit in field.otherPlayer.Units.Where(u => u != droid).ToList())
            {
                grid.GetCell(unit.Position).Unit = null;
                field.otherPlayer.Units.Remove(unit);
            }
            GameFixture.Place(grid, droid, 13, 2);
            // Turn 3 is the first turn on which the win check may end the game; the victory theory
            // shows that turn 2 never does.
            grid.gridPlanner.TurnCounter = 3;
            footman.Stats.HitRate = 200;
            // At 1 health, any landed hit kills the droid.
            droid.Health = 1;

            footman.Attack(droid, grid.battleSystem, field.currentPlayer, field.otherPlayer, true);
            // The dead droid must be gone from its cell, with an end screen on top naming the
            // winner.
            Assert.Null(grid.Cells[13, 2].Unit);
            Screen end = fixture.Screens.GetScreens().Last();
            Assert.Equal("Player 1 wins!", GameFixture.Private<string>(end, "message"));

            // Enter on the end screen plus three frames must leave the title screen as the only
            // screen.
            end.HandleInput(GameFixture.Input(default, Keys.Enter));
            fixture.Frames(3);
            Assert.IsType<MainMenuScreen>(fixture.Screens.GetScreens().Single());
        }

        [Fact]
        public void DamageIsAttackLessDefenceAndTerrainNeverBelowZeroAndHitRateStaysWithinBounds()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            BattleSystem battle = grid.battleSystem;
            Unit footman = grid.Cells[13, 3].Unit, droid = grid.Cells[18, 3].Unit;
            Terrain plain = grid.Cells[13, 3].TerrainData, forest = grid.Cells[14, 4].TerrainData;
            // At (13,4) the droid is adjacent to the footman at (13,3).
            GameFixture.Place(grid, droid, 13, 4);

            // Adjacent damage is expected to be 8 - 3 on plain ground, and forest.Defense less
            // when the defender stands in forest.
            Assert.Equal(8 - 3, battle.getAttackDamage(plain, plain, footman, droid));
            Assert.Equal(8 - 3 - forest.Defense, battle.getAttackDamage(plain, forest, footman, droid));
            // Two cells away the expected damage becomes 8 - 2, and raising SpecialDefense to 50
            // drives it to 0 rather than below. At this distance the defender's SpecialDefense
            // therefore sets the damage.
            GameFixture.Place(grid, droid, 13, 5);
            Assert.Equal(8 - 2, battle.getAttackDamage(plain, plain, footman, droid));
            droid.Stats.SpecialDefense = 50;
            Assert.Equal(0, battle.getAttackDamage(plain, plain, footman, droid));

            // Hit rate is expected to be 90 less 5 less the defender terrain's evasion, clamped: a
            // HitRate of 500 gives 100 and a HitRate of 0 gives 0.
            Assert.Equal(90 - 5 - forest.Evasion, battle.getHitRate(plain, forest, footman, droid));
            footman.Stats.HitRate = 500;
            Assert.Equal(100, battle.getHitRate(plain, forest, footman, droid));
            footman.Stats.HitRate = 0;
            Assert.Equal(0, battle.getHitRate(plain, forest, footman, droid));
        }

        [Fact]
        public void ADefenderCounterattacksOnlyWithinItsRange()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit, droid = grid.Cells[18, 3].Unit, missiles = grid.Cells[18, 5].Unit;
            // Places the defender at (x,3) and reads whether a BattleConfirmScreen for the footman
            // predicts a counterattack. Both cell arguments are the footman's own cell (13,3).
            bool Counters(Unit defender, int x)
            {
                GameFixture.Place(grid, defender, x, 3);
                var confirm = new BattleConfirmScreen(footman, defender, grid, field.CameraController, grid.Cells[13, 3], grid.Cells[13, 3]);
                return GameFixture.Private<bool>(confirm, "counterattack");
            }

            // The droid strikes back from 1 cell away (x 14) but not from 2 (x 15). The unit from
            // (18,5) does the opposite: not at 1 (x 12) but at 2 (x 11).
            Assert.True(Counters(droid, 14));
            Assert.False(Counters(droid, 15));
            Assert.False(Counters(missiles, 12));
            Assert.True(Counters(missiles, 11));
        }

        [Fact]
        public void AnAgilityLeadOfFourStrikesTwice()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit, droid = grid.Cells[18, 3].Unit;
            GameFixture.Place(grid, droid, 14, 3);
            footman.Stats.HitRate = droid.Stats.HitRate = 200;
            Terrain plain = grid.Cells[13, 3].TerrainData;

            // With Agility 9 the footman strikes twice, so the droid loses between 2 * 5 and 2 * 7
            // of its 20. With the last argument false, the footman is expected to be untouched.
            footman.Stats.Agility = 9;
            grid.battleSystem.RunBattle(plain, plain, footman, droid, field.currentPlayer, field.otherPlayer, false);
            Assert.InRange(20 - droid.Health, 2 * 5, 2 * 7);
            Assert.Equal(20, footman.Health);

            // At Agility 1 the lead passes to the droid, and with the last argument true its two
            // counter strikes land on the footman.
            footman.Stats.Agility = 1;
            grid.battleSystem.RunBattle(plain, plain, footman, droid, field.currentPlayer, field.otherPlayer, true);
            Assert.InRange(20 - footman.Health, 2 * 5, 2 * 7);
        }

        [Fact]
        public void AUnitThatDiesLeavesItsCellAndPlayerAndNoWinnerIsNamedBeforeTheThirdTurn()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit, droid = grid.Cells[18, 3].Unit;
            GameFixture.Place(grid, droid, 14, 3);
            footman.Stats.HitRate = 200;
            droid.Health = 5;
            // Only the player's list is emptied here, while the other units keep their cells. The
            // win check still names no winner because TurnCounter is below 3.
            foreach (Unit unit in field.otherPlayer.Units.Where(u => u != droid).ToList())
                field.otherPlayer.Units.Remove(unit);

            // The footman's hits on a droid at 5 health are expected to kill it, taking it off its
            // cell and out of the player's list.
            footman.Attack(droid, grid.battleSystem, field.currentPlayer, field.otherPlayer, true);
            Assert.True(droid.IsDead());
            Assert.Null(grid.Cells[14, 3].Unit);
            Assert.Empty(field.otherPlayer.Units);
            Assert.Same(field, fixture.Screens.GetScreens().Last());
        }

        [Theory]
        [InlineData(0, 0, 0, "It's a draw!")]
        [InlineData(0, 3, 0, "Player 2 wins!")]
        [InlineData(3, 0, 0, "Player 1 wins!")]
        [InlineData(3, 3, 2, "Player 1 wins!")]
        [InlineData(3, 3, 1, null)]
        public void VictoryFollowsTheUnitsLeftAndTheHQsHeld(int currentUnits, int otherUnits, int currentHQs, string message)
        {
            FieldScreen field = fixture.StartMatch();
            Planner planner = field.currentPlayer.map.gridPlanner;
            // RemoveRange(n, 3 - n) keeps the first n of each side's three units, so 0 removes all
            // three.
            field.currentPlayer.Units.RemoveRange(currentUnits, 3 - currentUnits);
            field.otherPlayer.Units.RemoveRange(otherUnits, 3 - otherUnits);
            // The current player's HQs are replaced by exactly currentHQs new ones.
            field.currentPlayer.Buildings.RemoveAll(b => b.Name == "HQ");
            for (int i = 0; i < currentHQs; i++)
                field.currentPlayer.addBuilding(new Building("HQ", field.currentPlayer.Team));

            // On turn 2 no result is ever shown. On turn 3, no units on either side gives a draw
            // and a side alone with units wins. With 3 units each, 2 HQs for player 1 wins, while
            // 1 HQ leaves play going.
            planner.TurnCounter = 2;
            planner.CheckVictoryConditions();
            Assert.Same(field, fixture.Screens.GetScreens().Last());
            planner.TurnCounter = 3;
            planner.CheckVictoryConditions();
            Screen last = fixture.Screens.GetScreens().Last();
            // A null message stands for the field still being on top.
            Assert.Equal(message, last == field ? null : GameFixture.Private<string>(last, "message"));
        }
    }
}
