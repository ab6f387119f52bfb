/*
 * Checks the money and ownership rules on a fresh match. It covers capture taking more than one
 * action, per-building income paid when a player ends its turn, buying a unit from a factory's
 * BuildingMenu, and how capture progress depends on health and can be reset. UI flows are driven
 * with real clicks through the shared fixture; otherwise Capture and EndTurn are called directly.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.PC;
using TurnBasedStrategy.Screens;
using TurnBasedStrategy.Units;
using Xunit;

namespace TurnBasedStrategy.Tests
{
    [Collection("Game")]
    public class EconomyTests
    {
        GameFixture fixture;

        public EconomyTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void CaptureOverTwoTurnsHandsTheCityToTheCapturersPlayer()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Player first = field.currentPlayer;
            Building city = grid.Cells[15, 1].Building;
            // The footman is placed next to the neutral city at (15,1) so that a single move
            // reaches it.
            GameFixture.Place(grid, grid.Cells[13, 3].Unit, 15, 2);

            fixture.ClickMenuRow(GameFixture.Move(field, 15, 2, 15, 1), "Capture");
            // One Capture leaves the city neutral. Ending both players' turns returns control to
            // the first player for the second Capture.
            Assert.Null(city.Team);
            field.EndTurn(first);
            field.EndTurn(field.currentPlayer);
            // Moving onto its own cell lets the unit act in place. The second Capture hands over
            // the city, adds it to the player's buildings and puts the unit on standby.
            fixture.ClickMenuRow(GameFixture.Move(field, 15, 1, 15, 1), "Capture");

            Assert.Same(first.Team, city.Team);
            Assert.Contains(city, first.Buildings);
            Assert.True(grid.Cells[15, 1].Unit.Standby);
        }

        [Fact]
        public void EachTurnThePlayerEarnsASumForEveryBuildingItOwns()
        {
            FieldScreen field = fixture.StartMatch();
            Player first = field.currentPlayer, second = field.otherPlayer;
            // Each player starts with money for two buildings.
            Assert.Equal(2 * Player.IncomePerBuilding, first.money);

            first.addBuilding(field.currentPlayer.map.Cells[15, 1].Building);
            // Ending the first turn with three buildings pays that player 3 more (2 + 3 = 5) and
            // leaves the other untouched. The second player then earns 2 for its two buildings (2
            // + 2 = 4).
            field.EndTurn(first);
            Assert.Equal(5 * Player.IncomePerBuilding, first.money);
            Assert.Equal(2 * Player.IncomePerBuilding, second.money);
            field.EndTurn(second);
            Assert.Equal(4 * Player.IncomePerBuilding, second.money);
        }

        [Fact]
        public void AClickOnAFreeFactoryOpensTheMenuWhereARowBuysThatUnitWhenTheMoneyCoversIt()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Player first = field.currentPlayer;
            Screen OpenFactory()
            {
                GameFixture.ClickCell(field, 12, 7, GameFixture.LeftClick);
                return Assert.IsType<BuildingMenu>(fixture.Screens.GetScreens().Last());
            }
            void ClickRow(Screen menu, int row, bool press)
            {
                // The row's point is (1300, 492 + 75 * row) scaled by two thirds, so row 3 becomes
                // (866, 478). One update runs with the given press state, then another runs with
                // the pointer at (0,0) unpressed.
                fixture.Pointer(1300 * 2 / 3, (492 + 75 * row) * 2 / 3, press);
                menu.Update(new GameTime(), false);
                fixture.Pointer(0, 0);
                menu.Update(new GameTime(), false);
            }

            Screen menu = OpenFactory();
            // Hovering row 3 without a press shows the Knight portrait and buys nothing.
            ClickRow(menu, 3, false);
            Assert.Same(fixture.Screens.SharedTextures["Knight"], GameFixture.Private<Texture2D>(menu, "activePortrait"));
            // A press on row 0 buys a Footman onto the factory cell, owned and on standby. It
            // leaves 1000 money and closes the menu.
            ClickRow(menu, 0, true);

            Unit bought = grid.Cells[12, 7].Unit;
            Assert.Equal("Footman", bought.Name);
            Assert.Same(first.Team, bought.Team);
            Assert.True(bought.Standby);
            Assert.Contains(bought, first.Units);
            Assert.Equal(1000, first.money);
            Assert.DoesNotContain(menu, fixture.Screens.GetScreens());

            // The Footman is moved off so that the factory cell is free and can be opened again.
            GameFixture.Place(grid, bought, 11, 7);
            menu = OpenFactory();
            // Row 3 with 1000 money buys nothing: the cell stays empty, and the player keeps 1000
            // and four units. Row 4 closes the menu.
            ClickRow(menu, 3, true);
            Assert.Null(grid.Cells[12, 7].Unit);
            Assert.Equal(1000, first.money);
            Assert.Equal(4, first.Units.Count);
            ClickRow(menu, 4, true);
            Assert.DoesNotContain(menu, fixture.Screens.GetScreens());

            // After a full round the bought unit's standby is cleared, so a click on it selects
            // it.
            field.EndTurn(first);
            field.EndTurn(field.currentPlayer);
            GameFixture.ClickCell(field, 11, 7, GameFixture.LeftClick);
            Assert.IsType<PlayerStateUnitSelected>(first.state);
        }

        [Fact]
        public void CapturePointsFollowHealthARetreatStartsThemOverAndTheBuildingChangesLists()
        {
            FieldScreen field = fixture.StartMatch();
            Grid grid = field.currentPlayer.map;
            Player first = field.currentPlayer, second = field.otherPlayer;
            Building factory = grid.Cells[19, 7].Building;
            Unit footman = grid.Cells[13, 3].Unit;
            // At 10 health, three Capture calls leave the factory with its owner. ResetCapture
            // discards that progress, so after three more calls the owner holds, and only the
            // fourth of the new run flips it.
            footman.Health = 10;

            for (int i = 0; i < 3; i++)
                footman.Capture(factory, first);
            factory.ResetCapture();
            for (int i = 0; i < 3; i++)
                footman.Capture(factory, first);
            Assert.Same(second.Team, factory.Team);
            footman.Capture(factory, first);

            // The building moves from the old owner's list to the new owner's list.
            Assert.Same(first.Team, factory.Team);
            Assert.Contains(factory, first.Buildings);
            Assert.DoesNotContain(factory, second.Buildings);
        }
    }
}
