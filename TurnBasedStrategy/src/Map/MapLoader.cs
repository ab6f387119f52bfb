using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.PC;
using TurnBasedStrategy.Screens;
using TurnBasedStrategy.Units;
using XMLData;

namespace TurnBasedStrategy.Map
{
    /// <summary>
    /// Builds a Grid from three images of the same size, one pixel a cell.
    /// Legend:
    /// - terrain image: the colour names the ground (TerrainLegend).
    /// - buildings image: the red channel names the building (BuildingLegend, 0: none), the green
    ///   channel its owner (1: the first team, 2: the second, anything else: neutral).
    /// - units image: the red channel names the unit (UnitLegend, 0: none), the green channel its
    ///   side (1 or 2).
    /// </summary>
    public class MapLoader
    {
        public static readonly Dictionary<Color, string> TerrainLegend = new Dictionary<Color, string>
        {
            { new Color(190, 200, 120), "Plain" },
            { new Color(30, 90, 40), "Forest" },
            { new Color(130, 110, 90), "Mountain" },
            { new Color(60, 170, 230), "Water" },
        };

        public static readonly Dictionary<byte, string> BuildingLegend = new Dictionary<byte, string>
        {
            { 250, "HQ" },
            { 200, "Factory" },
            { 150, "City" },
        };

        public static readonly Dictionary<byte, string> UnitLegend = new Dictionary<byte, string>
        {
            { 10, "Footman" },
            { 20, "Mage" },
            { 30, "Archer" },
            { 40, "Knight" },
            { 50, "Combat Droid" },
            { 60, "Laser Cannon" },
            { 70, "Missiles" },
            { 80, "Armored-Mech" },
        };

        public UnitFactory unitFactory;

        private Dictionary<string, Terrain> terrains;

        public MapLoader(ContentManager content)
        {
            unitFactory = new UnitFactory(content, "UnitSpecs");
            terrains = content.Load<BuildingData[]>("BuildingSpecs")
                .ToDictionary(data => data.Name, data => new Terrain(data, content.Load<Texture2D>(data.Texture)));
        }

        /// <summary>
        /// Reads the three images into a new Grid with its battle system and planner; each unit
        /// joins the player of its side on the screen.
        /// </summary>
        public Grid LoadMap(FieldScreen screen, Texture2D map, Texture2D units, Texture2D buildings, float cellSize, Team teamOne, Team teamTwo)
        {
            int width = map.Width, height = map.Height;
            Color[] ground = Pixels(map), unitPixels = Pixels(units), buildingPixels = Pixels(buildings);
            Dictionary<byte, Team> owners = new Dictionary<byte, Team> { { 1, teamOne }, { 2, teamTwo } };

            Cell[,] cells = new Cell[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color pixel = buildingPixels[y * width + x];
                    Terrain terrain = terrains[TerrainLegend[ground[y * width + x]]];
                    Building building = null;
                    if (pixel.R != 0)
                    {
                        Team owner;
                        owners.TryGetValue(pixel.G, out owner);
                        building = new Building(BuildingLegend[pixel.R], owner);
                        terrain = terrains[building.Name];
                    }
                    cells[x, y] = new Cell(new Vector2(x, y), terrain, building);
                }
            }

            Grid grid = new Grid(screen, cells, cellSize);
            grid.battleSystem = new BattleSystem(grid);
            grid.gridPlanner = new Planner(screen.ScreenManager, screen.CameraController, screen, grid.battleSystem);

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color pixel = unitPixels[y * width + x];
                    if (pixel.R == 0)
                        continue;
                    Unit unit = unitFactory.CreateUnit(grid, UnitLegend[pixel.R], owners[pixel.G]);
                    unit.Position = new Vector2(x, y);
                    cells[x, y].Unit = unit;
                    Player player = screen.currentPlayer.Team.Equals(unit.Team) ? screen.currentPlayer : screen.otherPlayer;
                    player.AddUnitImmediate(unit);
                }
            }
            return grid;
        }

        private static Color[] Pixels(Texture2D texture)
        {
            Color[] pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);
            return pixels;
        }
    }
}
