/*
 * Snaps a cursor sprite to the grid cell under the mouse and tracks which cell it came from. Each
 * Update converts the pointer from screen to world to grid and back, so the sprite sits on a
 * cell's world position. Only when the cell changes does it record the prior cell, estimate the
 * neighbour the pointer entered from, and recheck whether the pointer is inside the camera's
 * screen rectangle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Units;

namespace TurnBasedStrategy.PC
{
    public class Cursor
    {
        public Vector2 Position
        {
            get { return cursorSprite.Position; }
            set { cursorSprite.Position = value; }
        }
        private Grid grid;
        private CameraController camera;
        private Sprite cursorSprite;
        private Vector2 mousePrevious;
        private Cell cell, previousCell;
        private bool isOnScreen;
        private Cell guessAdjacentPreviousCell;
        private bool visible = true;

        public Cursor(Grid grid, ContentManager contentManager, CameraController camera)
        {
            cursorSprite = new Sprite(contentManager.Load<Texture2D>("UI/cursor"), 6, 6, Vector2.Zero, 0f, 1f, 1f);
            this.grid = grid;
            this.camera = camera;
        }

        public void Update(GameTime time)
        {
            MouseState ms = Mouse.GetState();
            Vector2 screenMouse = new Vector2(ms.X, ms.Y);
            Position = grid.GridToWorld(grid.WorldToGrid(camera.ScreenToWorld(screenMouse)));
            // Cell is recomputed from the newly snapped Position, so this compares the stored cell
            // with the one under the pointer now.
            if (cell != Cell)
            {
                previousCell = cell;
                cell = Cell;
                Vector2 dir = screenMouse - mousePrevious;
                // The mouse delta is reduced to its dominant axis, and a tie keeps only the
                // vertical part. A delta of (3, 3) becomes (0, 3), then (0, 1) after normalizing.
                if (Math.Abs(dir.X) - Math.Abs(dir.Y) > 0)
                {
                    dir.Y = 0;
                }
                else if (Math.Abs(dir.X) - Math.Abs(dir.Y) < 0)
                {
                    dir.X = 0;
                }
                else
                {
                    dir.X = 0;
                }
                if (dir != Vector2.Zero)
                    dir.Normalize();
                // One cell against the motion, so a move to the right guesses the cell to the
                // left. With no mouse motion (the view panned under a still pointer) it is the
                // cell just left.
                guessAdjacentPreviousCell = dir == Vector2.Zero ? previousCell : grid.GetCell(grid.WorldToGrid(Position) - dir);

                isOnScreen = camera.Screen.Contains(ms.X, ms.Y);
            }
            // This is stored every frame, so the delta above covers only the last frame's motion,
            // not the whole time spent in the previous cell.
            mousePrevious = screenMouse;
            cursorSprite.Update(time);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (visible)
                cursorSprite.Draw(spriteBatch);
        }

        public void Show() { visible = true; }

        public void Hide() { visible = false; }

        public Cell Cell { get { return grid.GetCell(grid.WorldToGrid(Position)); } }
        public Unit Unit { get { return Cell.Unit; } }
        public Building Building { get { return Cell.Building; } }
        public bool IsOnScreen() { return isOnScreen; }

        /// <summary>
        /// Returns the guessed neighbour, not the previousCell field.
        /// </summary>
        public Cell PreviousCell { get { return guessAdjacentPreviousCell; } }
    }
}
