/*
 * Shows a popup listing a unit's available actions beside it on screen and carries out the one the
 * player clicks. init copies the unit's action list, appends Cancel, sizes and places the menu
 * from the camera scale and the unit's screen position, and hides the player's cursor.
 * constructMenuRegions then builds one hit rectangle per entry, in the same order. Update polls
 * the mouse every frame and tracks the hovered entry, which Draw highlights in yellow. On a left
 * press it applies the action to the unit, the cells or the player state, and removeMenu closes
 * the screen and shows the cursor again.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Units;
using TurnBasedStrategy.PC;

namespace TurnBasedStrategy.Screens
{
    public class UnitMenu : Screen
    {
        private float scale;

        private int menuWidth;
        private int menuHeight;

        private int drawHeight;
        private Rectangle drawRect;
        private Vector2 drawOrigin;

        private int selectedItem;
        private Rectangle selectedRegion;

        private Unit unit;
        private Vector2 unitCoord;
        private Grid grid;

        private SpriteBatch spriteBatch;
        private SpriteFont font;

        /// <summary>
        /// Entries shown in the menu, in display order; index i here matches rectangle i in
        /// menuRegions.
        /// </summary>
        private List<String> allowedMoves;
        private List<Rectangle> menuRegions;

        private CameraController cameraController;
        private Cell currentCell;
        /// <summary>
        /// Cell the unit stood on before this move; Cancel puts the unit back here, and other
        /// actions reset a capture on its building if the unit has moved away.
        /// </summary>
        private Cell originCell;
        /// <summary>
        /// Index of the hovered entry; it starts at 0, so the first entry is drawn highlighted
        /// until the mouse hovers over another.
        /// </summary>
        private int selectedIndex;

        private Player player;
        public UnitMenu(Unit unit, Grid grid, Cell originCell, Cell currentCell, CameraController camera, Player player)
        {
            init(unit, grid, originCell, currentCell, camera, player);
            constructMenuRegions();
        }

        /// <summary>
        /// Removes each listed move before the hit regions are built, so every region still lines
        /// up with a remaining entry; List.Remove drops only the first match and ignores names that
        /// are not present.
        /// </summary>
        public UnitMenu(Unit unit, Grid grid, Cell originCell, Cell currentCell, CameraController camera, Player player, string[] excludedMoves)
        {
            init(unit, grid, originCell, currentCell, camera, player);
            
            foreach (string move in excludedMoves)
            {
                allowedMoves.Remove(move);
            }

            constructMenuRegions();
        }

        private void init(Unit unit, Grid grid, Cell originCell, Cell currentCell, CameraController camera, Player player)
        {
            // Base size per entry is 242 by 42 pixels, scaled by the camera; at scale 1.5 each
            // entry is 363 by 63.
            menuWidth = (int)(242 * camera.ScaleVector().X);
            menuHeight = (int)(42 * camera.ScaleVector().Y);
            scale = camera.ScaleVector().X;

            this.unit = unit;
            // Copied into a new list so that exclusions and the appended Cancel never change the
            // unit's own list.
            this.allowedMoves = new List<String>(unit.allowedMoves);
            allowedMoves.Add("Cancel");

            this.grid = grid;
            this.unitCoord = grid.GridToWorld(unit.Position);
            this.player = player;

            this.cameraController = camera;

            this.originCell = originCell;
            this.currentCell = currentCell;

            Vector2 offset = new Vector2(120, -30);

            // Flips the menu to the left of the unit when it would run past the right edge; for
            // example, with a screen 1280 wide, a unit at screen X 1000 and a width of 242, 1000 +
            // 242 + 120 = 1362 > 1280, so offset.X becomes -342.
            if (camera.WorldToScreen(unitCoord).X + menuWidth + offset.X > cameraController.Screen.Width)
            {
                offset.X = -(menuWidth) - 100;
            }
            else
            {
                offset.X = 120;
            }

            // Raises the menu when it is close to the bottom edge, and lowers it when the unit
            // sits within 20 pixels of the top; otherwise the default offset of -30 is kept.
            if (camera.WorldToScreen(unitCoord).Y + menuHeight + offset.Y + 150 > cameraController.Screen.Height)
            {
                offset.Y = -100;
            }
            else if (camera.WorldToScreen(unitCoord).Y - 20 < 0)
            {
                offset.Y = 10;
            }else offset.Y = -30;

            drawOrigin = camera.WorldToScreen(new Vector2(unitCoord.X + offset.X, unitCoord.Y + offset.Y));
            drawHeight = allowedMoves.Count * menuHeight;
            drawRect = new Rectangle((int)drawOrigin.X, (int)drawOrigin.Y, menuWidth, drawHeight);

            menuRegions = new List<Rectangle>();

            // Hidden while the menu is open; removeMenu shows the cursor again.
            player.Cursor.Hide();
        }

        public override void LoadContent()
        {
            spriteBatch = ScreenManager.SpriteBatch;
            font = ScreenManager.BellMT;

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus)
        {
            // Reads the mouse directly rather than through the InputState passed to HandleInput.
            MouseState mouseState = Mouse.GetState();
            Vector2 mousePosition = new Vector2(mouseState.X, mouseState.Y);

            int itemIndex = 0;
            foreach (Rectangle region in menuRegions)
            {
                if (region.Contains((int)mousePosition.X, (int)mousePosition.Y))
                {
                    selectedRegion = region;
                    selectedIndex = itemIndex;
                    if (mouseState.LeftButton == ButtonState.Pressed)
                    {
                        // itemIndex selects the entry because the regions were built in the same
                        // order as allowedMoves.
                        switch(allowedMoves[itemIndex])
                        {
                            case "Attack":
                                // Gives control to the attack state, passing the cell under the
                                // unit's current position and its origin cell.
                                player.state = new PlayerStateActiveUnitAttack(player, grid.GetCell(grid.WorldToGrid(unitCoord)), originCell);
                                if (currentCell != originCell && originCell.Building != null) originCell.Building.ResetCapture();
                                break;
                            case "Wait":
                                unit.Wait();
                                if (currentCell != originCell && originCell.Building != null) originCell.Building.ResetCapture();
                                break;
                            case "Capture":
                                // Captures the building on the unit's current cell, then ends the
                                // unit's turn with Wait.
                                unit.Capture(grid.GetCell(grid.WorldToGrid(unitCoord)).Building, player);
                                unit.Wait();
                                if (currentCell != originCell && originCell.Building != null) originCell.Building.ResetCapture();
                                break;
                            case "Cancel":
                                // Undoes the move by putting the unit back on its origin cell and
                                // clearing the cell it moved to; if the unit did not move, nothing
                                // changes.
                                if (originCell != currentCell)
                                {
                                    originCell.Unit = unit;
                                    currentCell.Unit = null;
                                    unit.Position = originCell.Position;
                                }
                                break;
                            default:
                                // Any other name taken from unit.allowedMoves falls through to
                                // this branch; the menu still closes afterwards.
                                Console.Out.WriteLine("Undefined action");
                                break;
                        }
                        removeMenu();
                    }
                }
                itemIndex++;
            }

            base.Update(gameTime, otherScreenHasFocus);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            drawBackground();  

            Color fontColor;
            int index = 0;

            foreach (string item in allowedMoves)
            {
                if (index == selectedIndex)
                {
                    fontColor = Color.Yellow;
                }
                else
                {
                    fontColor = Color.White;
                }
                // The text sits 45 pixels right and 50 down (scaled) from the origin, the same 50
                // offset that constructMenuRegions uses, so the click areas line up with the drawn
                // entries.
                spriteBatch.DrawString(font, item, new Vector2(drawOrigin.X + 45*scale, drawOrigin.Y + (index * menuHeight + 50 * scale)), fontColor, 0, Vector2.Zero, scale, 0, 0);
                index += 1;
            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        void drawBackground()
        {
            //Header
            spriteBatch.Draw(ScreenManager.SharedTextures["f_unit_context_top"], drawOrigin, null, Color.White, 0, Vector2.Zero, scale, 0, 0);

            // Draws the header, then one middle tile for every entry after the first, then the
            // footer; with three entries, tiles go at rows 1 and 2 and the footer at row 3.
            for (int i = 1; i < allowedMoves.Count; i++)
            {
                spriteBatch.Draw(ScreenManager.SharedTextures["f_unit_context_tile"], new Vector2(drawOrigin.X, drawOrigin.Y + i * menuHeight + 47 * scale), null, Color.White, 0, Vector2.Zero, scale, 0, 0);
            }

            spriteBatch.Draw(ScreenManager.SharedTextures["f_unit_context_bot"], new Vector2(drawOrigin.X, drawOrigin.Y + allowedMoves.Count * menuHeight + 47 * scale), null, Color.White, 0, Vector2.Zero, scale, 0, 0);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }

        void removeMenu()
        {
            // Clears the grid's reference to this menu, removes the screen, and restores the
            // cursor hidden in init.
            grid.activeUnitMenu = null;
            ScreenManager.RemoveScreen(this);
            player.Cursor.Show();
        }

        void constructMenuRegions()
        {
            for (int i = 0; i < allowedMoves.Count; i++)
            {
                // Entries are stacked menuHeight apart, starting 50 scaled pixels below the
                // origin; at scale 1 with the origin at (300,200), entry 0 starts at y 250 and
                // entry 1 at y 292.
                Rectangle region = new Rectangle((int)drawOrigin.X, (int)drawOrigin.Y + i * menuHeight + (int)(50 * scale), menuWidth, menuHeight);
                menuRegions.Add(region);
            }
            
        }

    }
}
