/*
 * Checks that MapLoader builds a Grid both from a named map and from small colour images, and that
 * the pointer and arrow keys move the cursor and camera across it. The debugMap tests assert known
 * cells and each side's buildings and units. The legend test builds three 3x1 textures in code and
 * passes them straight to LoadMap.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;
using TurnBasedStrategy.Units;
using Xunit;

namespace TurnBasedStrategy.Tests
{
    [Collection("Game")]
    public class MapTests
    {
        GameFixture fixture;

        public MapTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TheChosenMapLoadsItsTerrainBuildingsAndUnitsForBothPlayers()
        {
            FieldScreen field = fixture.StartMatch("debugMap");
            Grid grid = field.currentPlayer.map;

            // debugMap is 32 by 10 cells; Cells is indexed [x, y].
            Assert.Equal(new[] { 32, 10 }, new[] { grid.MapCellWidth, grid.MapCellHeight });
            Assert.Equal(TerrainType.Water, grid.Cells[15, 4].TerrainData.Type);
            Assert.Equal(TerrainType.Forest, grid.Cells[14, 4].TerrainData.Type);
            Assert.Equal("HQ", grid.Cells[12, 4].Building.Name);
            Assert.Equal("Footman", grid.Cells[13, 3].Unit.Name);

            // Names are sorted in descending order, so the order compared is HQ then Factory.
            Assert.Equal(new[] { "HQ", "Factory" }, field.currentPlayer.Buildings.Select(b => b.Name).OrderByDescending(n => n));
            Assert.Equal(2, field.otherPlayer.Buildings.Count);
            // The city at (15,1) starts with no owner.
            Assert.Null(grid.Cells[15, 1].Building.Team);
            Assert.Equal(new[] { "Footman", "Archer", "Knight" }.OrderBy(n => n), field.currentPlayer.Units.Select(u => u.Name).OrderBy(n => n));
            Assert.All(field.otherPlayer.Units, unit => Assert.Equal("Player 2", unit.Team.TeamName));
            // Every enemy unit must be registered in the cell at its Position.
            Assert.All(field.otherPlayer.Units, unit => Assert.Same(unit, grid.GetCell(unit.Position).Unit));
        }

        [Fact]
        public void TheCursorSnapsToTheCellUnderThePointerAndTheArrowKeysPanWithinTheMap()
        {
            FieldScreen field = fixture.StartMatch("debugMap");
            Grid grid = field.currentPlayer.map;
            Unit footman = grid.Cells[13, 3].Unit;

            // Screen point (1050,250) is over the footman at (13,3); (5,5) is not.
            fixture.Pointer(1050, 250);
            Assert.True(footman.IsMouseOverUnit(field.CameraController));
            fixture.Pointer(5, 5);
            Assert.False(footman.IsMouseOverUnit(field.CameraController));

            // After one player update with the pointer at (130,90), the cursor is expected at
            // world (120,120), the corner of cell (1,1) at 120 pixels per cell.
            fixture.Pointer(130, 90);
            field.currentPlayer.Update(new GameTime());
            Assert.Equal(new Vector2(120, 120), field.currentPlayer.Cursor.Position);

            void Pan(string keys, double seconds)
            {
                // Holds the keys down through Xdotool while the camera reads its input, releases
                // them, then lets Update apply a pan over the given seconds.
                fixture.Xdotool("keydown " + keys);
                field.CameraController.HandleInput();
                fixture.Xdotool("keyup " + keys);
                field.CameraController.Update(new GameTime(default, System.TimeSpan.FromSeconds(seconds)), grid);
            }
            // One second of Right moves the screen origin to world (600,0), while the cursor's
            // previous cell is still (1,1).
            Pan("Right", 1);
            Assert.Equal(new Vector2(600, 0), Vector2.Round(field.CameraController.ScreenToWorld(Vector2.Zero)));
            field.currentPlayer.Update(new GameTime());
            Assert.Same(grid.Cells[1, 1], field.currentPlayer.Cursor.PreviousCell);
            // A long diagonal pan stops at the map's far corner: 32 * 120 - 1920 = 1920 and 10 *
            // 120 - 1080 = 120.
            Pan("Right Down", 100);
            Assert.Equal(new Vector2(32 * 120 - 1920, 10 * 120 - 1080), Vector2.Round(field.CameraController.ScreenToWorld(Vector2.Zero)));
        }

        /// <summary>
        /// A 3x1 map: ground by colour, buildings and units by red channel, owners by green.
        /// </summary>
        [Fact]
        public void TheLegendReadsGroundKindsOwnersAndSides()
        {
            FieldScreen field = fixture.StartMatch("debugMap");
            var device = fixture.Game.GraphicsDevice;
            Texture2D Image(params Color[] pixels)
            {
                var texture = new Texture2D(device, 3, 1);
                texture.SetData(pixels);
                return texture;
            }
            // Legend colours are looked up by terrain name rather than written out.
            Color plain = MapLoader.TerrainLegend.First(kv => kv.Value == "Plain").Key;
            Color water = MapLoader.TerrainLegend.First(kv => kv.Value == "Water").Key;
            Team one = field.currentPlayer.Team, two = field.otherPlayer.Team;
            int unitsBefore = field.otherPlayer.Units.Count;

            // The arguments are the ground, building and unit images, a cell size of 120, and the
            // teams of players one and two.
            Grid grid = field.mapLoader.LoadMap(field,
                Image(plain, water, plain),
                Image(new Color(50, 2, 0), Color.Black, new Color(10, 1, 0)),
                Image(new Color(250, 1, 0), Color.Black, new Color(150, 0, 0)),
                120f, one, two);

            // The building pixel turns the ground at (0,0) into Building terrain even though the
            // ground image is plain there. The black middle pixels give no building and no unit.
            Assert.Equal(TerrainType.Building, grid.Cells[0, 0].TerrainData.Type);
            Assert.Equal(TerrainType.Water, grid.Cells[1, 0].TerrainData.Type);
            Assert.Same(one, grid.Cells[0, 0].Building.Team);
            Assert.Equal("HQ", grid.Cells[0, 0].Building.Name);
            Assert.Null(grid.Cells[1, 0].Building);
            // The pixel (10,1,0) gives a neutral building, while (50,2,0) gave player one's HQ.
            Assert.Null(grid.Cells[2, 0].Building.Team);
            Assert.Equal("Combat Droid", grid.Cells[0, 0].Unit.Name);
            // The unit pixels (250,1,0) and (150,0,0) give a Combat Droid for player two and a
            // unit for player one.
            Assert.Same(two, grid.Cells[0, 0].Unit.Team);
            Assert.Null(grid.Cells[1, 0].Unit);
            Assert.Same(one, grid.Cells[2, 0].Unit.Team);
            Assert.Contains(grid.Cells[0, 0].Unit, field.otherPlayer.Units);
            // Only the new enemy unit joins the other player's list, which grows by exactly one.
            Assert.Equal(unitsBefore + 1, field.otherPlayer.Units.Count);
        }
    }
}
