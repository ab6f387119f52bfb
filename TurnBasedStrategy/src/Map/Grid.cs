/*
 * Holds the map's cells as a two-dimensional array indexed [x, y], converts between grid and world
 * coordinates at CellSize pixels per cell, and updates and draws every cell's ground and unit. The
 * public fields tie the map to its FieldScreen and to the menu, battle and planning systems. The
 * constructor sets only the screen, the cells and the size, so the other fields start null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.PC;
using TurnBasedStrategy.Screens;

namespace TurnBasedStrategy.Map
{
    /// <summary>
    /// The map: MapCellWidth x MapCellHeight cells of CellSize world pixels, with the systems
    /// that play on it.
    /// </summary>
    public class Grid
    {
        public FieldScreen screen;
        /// <summary>
        /// The unit menu currently open; the tests expect null once Cancel closes it.
        /// </summary>
        public UnitMenu activeUnitMenu;
        public BattleSystem battleSystem;
        public Planner gridPlanner;

        private Cell[,] cells;
        private float cellSize;

        public Grid(FieldScreen screen, Cell[,] cells, float cellSize)
        {
            this.screen = screen;
            this.cells = cells;
            this.cellSize = cellSize;
        }

        public Cell[,] Cells
        {
            get { return cells; }
        }

        public int MapCellWidth
        {
            get { return cells.GetLength(0); }
        }

        public int MapCellHeight
        {
            get { return cells.GetLength(1); }
        }

        public float CellSize
        {
            get { return cellSize; }
        }

        /// <summary>
        /// Bounds are compared on the float values before any cast, so 31.5 on a 32-wide map is
        /// valid, and GetCell then truncates it to 31.
        /// </summary>
        public bool IsCellValid(Vector2 position)
        {
            return position.X >= 0 && position.Y >= 0 && position.X < MapCellWidth && position.Y < MapCellHeight;
        }

        /// <summary>
        /// The cell at grid coordinates, or null outside the map.
        /// </summary>
        public Cell GetCell(Vector2 position)
        {
            if (!IsCellValid(position))
                return null;
            return cells[(int)position.X, (int)position.Y];
        }

        public Vector2 GridToWorld(Vector2 gridPosition)
        {
            // Gives the cell's top-left corner, so (13,3) at 120 pixels per cell becomes
            // (1560,360).
            return gridPosition * cellSize;
        }

        public Vector2 WorldToGrid(Vector2 worldPosition)
        {
            // Uses Floor rather than a cast so that negative positions map to negative cells: -10
            // at 120 gives -1, not 0, while 130 gives 1.
            return new Vector2((float)Math.Floor(worldPosition.X / cellSize), (float)Math.Floor(worldPosition.Y / cellSize));
        }

        public void HighlightCell(SpriteBatch spriteBatch, int x, int y, Color color)
        {
            Vector2 world = GridToWorld(new Vector2(x, y));
            // Fills the whole cell with the colour.
            SimpleGraphics.DrawRect(spriteBatch, new Rectangle((int)world.X, (int)world.Y, (int)cellSize, (int)cellSize), color);
        }

        public void Update(GameTime gameTime)
        {
            // Visits every cell, so each unit is updated once per call as long as it sits in
            // exactly one cell.
            foreach (Cell cell in cells)
            {
                if (cell.Unit != null)
                    cell.Unit.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the ground, each building in its owner's colour (neutral ones as they are), then
        /// the units, in the camera's world space.
        /// </summary>
        public void Draw(GameTime gameTime, CameraController camera, SpriteBatch spriteBatch, Player player)
        {
            // All ground is drawn in a first full pass, so no terrain covers a unit drawn in the
            // second pass.
            foreach (Cell cell in cells)
            {
                Color color = Color.White;
                // A building's owner tints the terrain texture of its cell.
                if (cell.Building != null && cell.Building.Team != null)
                    color = cell.Building.Team.TeamColor;
                spriteBatch.Draw(cell.TerrainData.Texture, GridToWorld(cell.Position), color);
            }
            foreach (Cell cell in cells)
            {
                if (cell.Unit != null)
                    cell.Unit.Draw(spriteBatch);
            }
        }
    }
}
