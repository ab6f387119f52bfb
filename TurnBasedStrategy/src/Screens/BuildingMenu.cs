/*
 * Shows a purchase menu over the map for the current player's team. The player can buy a unit,
 * which is placed on the cursor's cell, or close the menu without buying. The constructor fills in
 * the team's unit names and prices and builds one hit rectangle per entry. Update maps the mouse
 * into UI coordinates, tracks hover and clicks, and spends money before the menu removes itself
 * from the ScreenManager. Draw renders the portrait, names, prices, info text and money, and one
 * index j links each rectangle, drawn row and action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

using TurnBasedStrategy.Units;
using TurnBasedStrategy.PC;
using TurnBasedStrategy.Map;

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// The building menu comes up over the top of the game,
    /// letting the player buy units or cancel.
    /// </summary>
    class BuildingMenu : Screen
    {
        #region Initialization
        
        private Vector2 descPos = new Vector2(185, 650);
        /// <summary>
        /// Chooses stats (true) or description (false) for the info text. Hovering statsRegion sets
        /// it true and hovering descRegion sets it false, and the choice lasts until the other
        /// region is hovered; the regions don't overlap, so check order in Update doesn't matter.
        /// </summary>
        private bool showStats = true;
        private Rectangle statsRegion = new Rectangle(250, 555, 90, 45);
        private Rectangle descRegion = new Rectangle(415, 555, 90, 45);
        Player player;
        /// <summary>
        /// Height and width of every menu row; each entry's hit rectangle and text line step down
        /// by TILE_HEIGHT.
        /// </summary>
        private const int TILE_HEIGHT = 75;
        private const int TILE_WIDTH = 600;
        private TimeSpan period;
        private TimeSpan elapsedTime;
        private int menuWidth;
        private int menuHeight;
        private int drawHeight;
        private Rectangle drawRect;
        private Vector2 drawOrigin;
        /// <summary>
        /// Last row hovered, outlined in blue by Draw; it stays on that row after the mouse leaves
        /// and is an empty rectangle until the first hover.
        /// </summary>
        Rectangle selectedRegion;
        SpriteBatch spriteBatch;
        SpriteFont font;
        /// <summary>
        /// One hit rectangle per entry of actions at the same index, so a hit on rectangle j means
        /// actions[j].
        /// </summary>
        List<Rectangle> menuRegions;
        CameraController cameraController;
        List<string> actions;
        Grid grid;
        Texture2D activePortrait;
        String activeDescription;
        String activeStats;
        /// <summary>
        /// Display prices as text, keyed by unit name; Cancel has no entry.
        /// </summary>
        Dictionary<String, String> costs;
        /// <summary>
        /// Mouse state from the previous Update, so a click counts only on the frame the left
        /// button goes down.
        /// </summary>
        MouseState prevState;
        bool acceptInput;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BuildingMenu(Grid grid, CameraController camera, Player player)
        {
            // init must run first because constructMenuRegions reads actions, drawOrigin and
            // menuHeight and appends to menuRegions, all set up in init.
            init(grid, camera, player);
            constructMenuRegions();
        }


        /// <summary>
        /// Initialization
        /// </summary>
        void init(Grid grid, CameraController camera, Player player)
        {
            menuWidth = TILE_WIDTH;
            menuHeight = TILE_HEIGHT;
            actions = new List<String>();
            costs = new Dictionary<String, String>();
            // The roster is picked by team name; a team with any other name gets only the Cancel
            // entry.
            if (player.Team.TeamName == "Player 1")
            {
                actions.Add("Footman"); actions.Add("Mage"); actions.Add("Archer");
                actions.Add("Knight");

                costs.Add("Footman", "1000");
                costs.Add("Mage", "5000");
                costs.Add("Archer", "4000");
                costs.Add("Knight", "6000");
            }
            else if (player.Team.TeamName == "Player 2")
            {
                actions.Add("Combat Droid");
                actions.Add("Laser Cannon");
                actions.Add("Missiles");
                actions.Add("Armored-Mech");

                costs.Add("Combat Droid", "1000");
                costs.Add("Laser Cannon", "5000");
                costs.Add("Missiles", "4000");
                costs.Add("Armored-Mech", "6000");
            }

            // Cancel is appended after the four unit entries, so for both teams it sits at index
            // 4, which Draw relies on to skip its price.
            actions.Add("Cancel");
            this.grid = grid;
            this.player = player;
            this.cameraController = camera;
            this.drawOrigin = new Vector2(1060, 400);
            // For example, five entries × 75 = 375, giving drawRect from (1060, 400) to (1660,
            // 775).
            this.drawHeight = (actions.Count) * menuHeight;
            this.drawRect = new Rectangle((int)drawOrigin.X, (int)drawOrigin.Y, menuWidth, drawHeight);
            menuRegions = new List<Rectangle>();
            // Seeding with the current mouse state keeps a button already held when the menu opens
            // from counting as a new click on the first Update.
            this.prevState = Mouse.GetState();
            
        }

        private void constructMenuRegions()
        {
            // construct rectangles
            for (int i = 0; i < actions.Count; i++)
            {
                
                // Row i spans y = 455 + 75·i to 530 + 75·i, so row 0 covers 455–530 and Cancel (i
                // = 4) covers 755–830; Draw puts each label 20 pixels below its row's top.
                Rectangle rect = new Rectangle((int)drawOrigin.X, (int)drawOrigin.Y + i * menuHeight + 55, menuWidth, menuHeight);
                menuRegions.Add(rect);
            }
        }

        #endregion


        #region Content
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // Get spritebatch from screenmanager
            spriteBatch = ScreenManager.SpriteBatch;
            font = ScreenManager.BellMT;
            base.LoadContent();


        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the game.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus)
        {
            MouseState currState = Mouse.GetState();
            // Maps the mouse through the camera's UI transform so it can be compared with the
            // fixed rectangles, which are in UI coordinates.
            Vector2 mousePos = cameraController.ScreenToWorldUI(new Vector2(currState.X, currState.Y));
            // Index into actions matching the current rectangle; it advances for every rectangle,
            // hit or not.
            int j = 0;

            if (descRegion.Contains((int)mousePos.X, (int)mousePos.Y))
            {
                showStats = false;
            }
            if (statsRegion.Contains((int)mousePos.X, (int)mousePos.Y))
            {
                showStats = true;
            }

            foreach (Rectangle rect in menuRegions)
            {

                
                
                
                if (rect.Contains((int)mousePos.X, (int)mousePos.Y))
                {
                    // highlight the rectangle
                    selectedRegion = rect;

                    // Refreshes the portrait, description and stats on every frame the mouse is
                    // over this row.
                    selectUnitInfo(j);
                    

                    // Counts only a new press (down now, up on the last Update), so holding the
                    // button buys once.
                    if (currState.LeftButton == ButtonState.Pressed && prevState.LeftButton != ButtonState.Pressed)
                    {
                        // Each case checks and deducts the same price shown in costs, and the two
                        // are written separately, so a price change must be made in both. With too
                        // little money nothing happens and the menu stays open.
                        switch (actions[j])
                        {
                            case "Footman":
                                // Example: with 1500 money, Footman leaves 500, while Knight at
                                // 6000 is refused.
                                if (player.money >= 1000)
                                {
                                    player.money -= 1000;

                                    addUnit("Footman");
                                    removeMenu();
                                }
                                break;

                            case "Combat Droid":

                                if (player.money >= 1000)
                                {
                                    player.money -= 1000;

                                    addUnit("Combat Droid");
                                    removeMenu();
                                }
                                break;


                            case "Knight":

                                if (player.money >= 6000)
                                {
                                    player.money -= 6000;

                                    addUnit("Knight");
                                    removeMenu();
                                }
                                break;

                            case "Armored-Mech":

                                if (player.money >= 6000)
                                {
                                    player.money -= 6000;

                                    addUnit("Armored-Mech");
                                    removeMenu();
                                }
                                break;

                            case "Mage":

                                if (player.money >= 5000)
                                {
                                    player.money -= 5000;

                                    addUnit("Mage");
                                    removeMenu();
                                }
                                break;

                            case "Laser Cannon":

                                if (player.money >= 5000)
                                {
                                    player.money -= 5000;

                                    addUnit("Laser Cannon");
                                    removeMenu();
                                }
                                break;

                            case "Archer":

                                if (player.money >= 4000)
                                {
                                    player.money -= 4000;

                                    addUnit("Archer");
                                    removeMenu();
                                }
                                break;

                            case "Missiles":

                                if (player.money >= 4000)
                                {
                                    player.money -= 4000;

                                    addUnit("Missiles");
                                    removeMenu();
                                }
                                break;

                            case "Cancel":
                                removeMenu();
                                break;

                            default:
                                Console.Out.WriteLine("Undefined action");
                                break;
                        }
                    }
                }
                j++;
            }
            prevState = currState;
            
            base.Update(gameTime, otherScreenHasFocus);
        }

        /// <summary>
        /// Creates the named unit for the current player's team through the unit factory and places
        /// it at the cursor's grid position. It links the cursor's cell to the unit, calls Wait on
        /// it, then adds it to the player. The caller has already deducted the price.
        /// </summary>
        public void addUnit(String name)
        {
            Unit unit = grid.screen.mapLoader.unitFactory.CreateUnit(player.map, name, grid.screen.currentPlayer.Team);
            unit.Position = player.map.WorldToGrid(player.Cursor.Position);
            player.Cursor.Cell.Unit = unit;

            unit.Wait();
            player.AddUnitImmediate(unit);

        }

        /// <summary>
        /// Lets the game screen draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // start drawing
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, cameraController.ComputeCameraUIView());


            // draw portrait first below the menu
            if (activePortrait != null)
            {
                spriteBatch.Draw(activePortrait, new Vector2(100, 0), null, Color.White, 0, Vector2.Zero, 1.125f, SpriteEffects.None, 0);
            }
            // draw menu
            drawBackground();

            // Outline of the row last hovered in Update; before any hover this is an empty
            // rectangle.
            SimpleGraphics.DrawRect(spriteBatch, selectedRegion, Color.Blue);

            int j = 0;
            foreach (var action in actions)
            {
                spriteBatch.DrawString(font, 
                    action,
                    new Vector2(drawOrigin.X + 20, 
                        drawOrigin.Y + j * menuHeight + TILE_HEIGHT),
                    Color.White, 
                    0,
                    Vector2.Zero, 
                    1.4f, 
                    SpriteEffects.None, 
                    1);
                // Index 4 is Cancel, which has no costs key, so looking it up would throw
                // KeyNotFoundException. j only advances in the else branch, which is fine because
                // Cancel is last.
                if (j == 4)
                {
                    //skip over Cancel option
                }
                else
                {
                    spriteBatch.DrawString(font,
                        costs[action],
                        new Vector2(drawOrigin.X + 500,
                            drawOrigin.Y + j * menuHeight + TILE_HEIGHT),
                        Color.White,
                        0,
                        Vector2.Zero,
                        1.4f,
                        SpriteEffects.None,
                        1);

                    // After Cancel is hovered both strings are empty, so nothing visible is drawn
                    // here.
                    if (showStats && activeStats != null)
                    {
                        spriteBatch.DrawString(font, activeStats, descPos, Color.White);
                    }
                    else if (activeDescription != null)
                    {
                        spriteBatch.DrawString(font, activeDescription,
                        descPos, Color.White);
                    }

                    j++;
                }
            }
            //player money
            spriteBatch.DrawString(font,
            string.Format("{0:d}", player.money),
            new Vector2(1500, 50),
            Color.White, 0, Vector2.Zero, 2, SpriteEffects.None, 1);

            // end drawing
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Looks up the portrait, description and stats for actions[index]. SharedTextures has no
        /// "Cancel" key, so hovering Cancel makes the dictionary throw, and the catch clears the
        /// portrait to null and both texts to empty. Any other failure in these lookups is handled
        /// the same way.
        /// </summary>
        private void selectUnitInfo(int index)
        {
            try
            {
                this.activePortrait = ScreenManager.SharedTextures[actions[index]];
                this.activeDescription = grid.screen.mapLoader.unitFactory.getDescription(actions[index]);
                this.activeStats = grid.screen.mapLoader.unitFactory.getStats(actions[index]);
            }
            catch
            {
                this.activePortrait = null;
                this.activeDescription = "";
                this.activeStats = "";
            }
        }
        private void drawBackground()
        {
            // draws the texture
            spriteBatch.Draw(this.ScreenManager.SharedTextures["f_buildscreen"], Vector2.Zero, Color.White);
        }

        /// <summary>
        /// RemoveScreen unloads this screen's content once the manager is initialized and takes it
        /// out of both the screen list and the pending update list.
        /// </summary>
        private void removeMenu()
        {
            this.ScreenManager.RemoveScreen(this);
        }
        #endregion

        /// <summary>
        /// Handle user input
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Clicks are read from Mouse directly in Update, so only the base handling runs here.
            base.HandleInput(input);
        }
    }
}
