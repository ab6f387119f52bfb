/*
 * Runs a two-player match on one map: the constructor takes the map's textures, and LoadContent
 * builds the map, both players, a shared cursor and the turn GUI. LoadContent must therefore run
 * before Update, Draw or HandleInput touch CurrentMap. Each frame, Update advances the map,
 * camera, active player and GUI, while HandleInput passes input to the camera and then to the
 * active player only. Clicking the End Turn label calls EndTurn, which swaps currentPlayer and
 * otherPlayer, points the grid planner at the new team, relabels the turn and clears Standby on
 * every unit. Both players share one CameraController, one Grid and one Cursor.
 */
using TurnBasedStrategy.Map;
using TurnBasedStrategy.PC;
using TurnBasedStrategy.Units;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using System;

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// Uses cameracontroller and player to guide the strategy game aswell as interacting with the maploader and cursor
    /// </summary>
    public class FieldScreen : Screen
    {
        public MapLoader mapLoader;
        public ContentManager content;

        CameraController cameraController;
        SpriteBatch spriteBatch;

        Player player1;
        Player player2;

        /// <summary>
        /// currentPlayer is the side taking its turn, and otherPlayer is the remaining one of
        /// player1 and player2; EndTurn swaps them.
        /// </summary>
        public Player currentPlayer;
        public Player otherPlayer;

        SimpleGUI gui;
        public TextLabel turnLabel;
        private TextLabel endTurnLabel;
        SpriteFont debugFont;
        Grid CurrentMap;
        /// <summary>
        /// Map textures handed in by the constructor; LoadContent reads indexes 0, 1 and 2, so the
        /// list needs at least three entries.
        /// </summary>
        List<Texture2D> mapContent;

        // Not necessarily needed yet, used for dynamic load of prefabs.
        UnitFactory unitFactory;

        /// <summary>
        /// Set on each Update from otherScreenHasFocus and read by Draw to skip the player, battle
        /// and GUI layers while another screen is on top.
        /// </summary>
        private bool covered = false;
        /// <summary>
        /// True when the previous GUI update found the End Turn label clicked; UpdateGUI uses it so
        /// a turn ends only on the first such frame.
        /// </summary>
        private bool endTurnHeld = false;

        public CameraController CameraController
        {
            get
            {
                return cameraController;
            }
            set
            {
                cameraController = value;
            }
        }

        public SimpleGUI GUI
        {
            get
            {
                return gui;
            }
            set
            {
                gui = value;
            }
        }

        public SpriteFont DebugFont
        {
            get
            {
                return debugFont;
            }
        }

        public Player CurrentPlayer
        {
            get
            {
                return currentPlayer;
            }
        }

        public FieldScreen(StrategyGame game, List<Texture2D> mapContent)
        {
            CameraController = new CameraController(game);

            this.mapContent = mapContent;
        }

        #region Content

        /// <summary>
        /// Loads map, gui and players.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            // Reuses a ContentManager that was set from outside, and only creates one rooted at
            // "Content" when none was given.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            mapLoader = new MapLoader(content);

            spriteBatch = ScreenManager.SpriteBatch;


            Team playerOne = new Team("Player 1", Color.LawnGreen);
            Team playerTwo = new Team("Player 2", Color.Blue);
            player1 = new Player(this, playerOne, cameraController, 1);
            player2 = new Player(this, playerTwo, cameraController, 2);
            currentPlayer = player1;
            otherPlayer = player2;

            // With the list built by VersusScreen in the order base, buildings, units, this passes
            // the base image, then the units image, then the buildings image, along with both
            // teams.
            CurrentMap = mapLoader.LoadMap(this, mapContent[0], mapContent[2], mapContent[1], 120f, playerOne, playerTwo);
            // The grid planner starts on player1's team to match currentPlayer, and EndTurn keeps
            // the two in step afterwards.
            CurrentMap.gridPlanner.CurrentTeam = currentPlayer.Team;
            player1.map = CurrentMap;
            player2.map = CurrentMap;

            // A single Cursor object is given to both players, so whatever state it holds carries
            // over when the turn passes.
            Cursor cursor = new Cursor(CurrentMap, content, cameraController);
            player1.Cursor = cursor;
            player2.Cursor = cursor;

            // Must follow map loading and player creation, since it reads CurrentMap cells and
            // each player's Team.
            gatherBuildings();

            // Called after gatherBuildings, so each player's building list is already filled when
            // money is added.
            player1.addMoney();
            player2.addMoney();

            debugFont = ScreenManager.Font;

            //GUI INIT
            GUI = new SimpleGUI(debugFont);
            turnLabel = new TextLabel(currentPlayer.Team.TeamName + "'s Turn", debugFont, new Vector2(80, 20));
            // Placed 80 pixels from the viewport's right edge, using the width read once here.
            endTurnLabel = new TextLabel("End Turn", debugFont, new Vector2(ScreenManager.GraphicsDevice.Viewport.Width - 80, 20));
            GUI.addComponent(turnLabel);
            GUI.addComponent(endTurnLabel);
        }

        /// <summary>
        /// Gather all Buildings on the Map that BELONG to a player.
        /// </summary>
        private void gatherBuildings()
        {
            // Scans every cell; a building with no team, or with a team matching neither player,
            // is left unassigned.
            for (int tmpx = 0; tmpx < CurrentMap.MapCellWidth; tmpx++)
            {
                for (int tmpy = 0; tmpy < CurrentMap.MapCellHeight; tmpy++)
                {
                    Building tmpBuild = CurrentMap.Cells[tmpx, tmpy].Building;

                    if (tmpBuild != null)
                    {
                        if (tmpBuild.Team != null && tmpBuild.Team.Equals(player1.Team))
                        {
                            player1.addBuilding(tmpBuild);
                        }
                        else if (tmpBuild.Team != null && tmpBuild.Team.Equals(player2.Team))
                        {
                            player2.addBuilding(tmpBuild);
                        }
                    }
                }
            }
        }

        #endregion

        public override void Update(GameTime gameTime, bool otherScreenHasFocus)
        {
            // Exit the game when Back is pressed.
            covered = otherScreenHasFocus;
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                ScreenManager.Game.Exit();

            // While another screen has focus, the map, camera, player and GUI freeze, but
            // base.Update still runs either way.
            if (!otherScreenHasFocus)
            {
                CurrentMap.Update(gameTime);
                this.CameraController.Update(gameTime, CurrentMap);
                
                // Only the side whose turn it is gets updated.
                currentPlayer.Update(gameTime);

                UpdateGUI(gameTime);
            }

            base.Update(gameTime, otherScreenHasFocus);
        }

        public void UpdateGUI(GameTime gameTime)
        {
            gui.update(gameTime);
            gui.mouseOver();
            GUIComponent clicked = GUI.mouseClicked();
            // One press ends one turn, however long the button is held.
            if (clicked == endTurnLabel && !endTurnHeld)
                EndTurn(currentPlayer);
            // If the End Turn label is reported clicked on three frames in a row, EndTurn runs on
            // the first only, because endTurnHeld is true for the next two; any frame returning
            // something else clears the flag.
            endTurnHeld = clicked == endTurnLabel;
        }

        public override void Draw(GameTime gameTime)
        {
            // The camera is advanced here as well as in Update, so it also moves on frames where
            // Update skipped it because another screen had focus.
            this.CameraController.Update(gameTime, CurrentMap);
            // This batch uses the camera transform, so the map and the current player's overlay
            // are drawn in world space.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, CameraController.ComputeCameraViewTransform());
            CurrentMap.Draw(gameTime, cameraController, spriteBatch, currentPlayer);
            if (!covered)
            {
                //Only Draw when its one of our views.
                currentPlayer.Draw(spriteBatch);
                // The batch is restarted without a transform so the battle display is drawn in
                // screen coordinates, unaffected by camera movement.
                spriteBatch.End();
                spriteBatch.Begin();
                CurrentMap.battleSystem.Draw(spriteBatch, gameTime);
                spriteBatch.End();

                // The GUI is rendered last, on top of the map and the battle display.
                gui.render(gameTime, spriteBatch);
            }
            else
                spriteBatch.End();
            base.Draw(gameTime);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            //Is performed first so input can be true.
            this.CameraController.HandleInput();
            // The current player handles input on the map.
            currentPlayer.updateInput(input, CurrentMap);
        }

        /// <summary>
        /// End the turn of a player, enabling the other player to play. Also is called in the end at the AI.
        /// </summary>
        public void EndTurn(Player player)
        {
            // Reset MovementRange etc.
            CurrentMap.gridPlanner.TurnCounter += 1;
            // EndTurn runs on currentPlayer before the switch, while the side that plays next is
            // chosen from the player argument rather than from currentPlayer.
            currentPlayer.EndTurn();

            //check for the current player so the next player gets enabled. Else the normal player turns begins.
            if (player == player1)
            {
                currentPlayer = player2;
                otherPlayer = player1;
            }
            else
            {
                currentPlayer = player1;
                otherPlayer = player2;
            }
            // Keeps the grid planner's team in step with the new currentPlayer.
            CurrentMap.gridPlanner.CurrentTeam = currentPlayer.Team;
            turnLabel.updateText(currentPlayer.Team.TeamName + "'s Turn");

            // Clears Standby on every unit on the map, of both teams; a null cell from GetCell is
            // skipped.
            for (int xm = 0; xm < CurrentMap.MapCellWidth; xm++)
            {
                for (int ym = 0; ym < CurrentMap.MapCellHeight; ym++)
                {
                    Cell cell = CurrentMap.GetCell(new Vector2(xm, ym));
                    if (cell != null && cell.Unit != null)
                        cell.Unit.Standby = false;
                }
            }
        }
    }
}
