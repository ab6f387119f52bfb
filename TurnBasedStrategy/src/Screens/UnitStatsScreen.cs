/*
 * Shows a full-screen sheet for one unit: its portrait, its name and description, and two columns
 * of stats, placed in 1920×1080 UI coordinates through the game screen's camera. Textures and the
 * font are taken from the ScreenManager in LoadContent. Enter or Escape remove the screen at once,
 * and a held left mouse button calls ExitScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using TurnBasedStrategy.Units;
using TurnBasedStrategy.Map;

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// URS
    /// </summary>
    class UnitStatsScreen : Screen
    {
        #region Initialization

        SpriteBatch spriteBatch;
        SpriteFont font;

        Grid map;
        Unit unit;
        Texture2D portrait;

        /// <summary>
        /// Constructor.
        /// </summary>
        public UnitStatsScreen(Unit unit, Grid map)
        {
            this.unit = unit;
            this.map = map;
        }
        #endregion


        #region Content
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            spriteBatch = this.ScreenManager.SpriteBatch;
            font = this.ScreenManager.BellMT;
            base.LoadContent();

            // unit.Name must be a key in SharedTextures, such as a name from the portrait list, or
            // the indexer throws KeyNotFoundException. AddScreen sets ScreenManager before calling
            // LoadContent, which is what makes this lookup possible.
            portrait = ScreenManager.SharedTextures[unit.Name];
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Lets the game screen draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Start drawing
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, map.screen.CameraController.ComputeCameraUIView());


            // The portrait goes down first and the f_unitscreen frame is layered over it, scaled
            // by 1.125 from (100, 0).
            spriteBatch.Draw(portrait, new Vector2(100, 0), null, Color.White, 0, Vector2.Zero, 1.125f, SpriteEffects.None, 0);
            // Draw background
            this.spriteBatch.Draw(this.ScreenManager.SharedTextures["f_unitscreen"], Vector2.Zero, Color.White);

            // draw description
            spriteBatch.DrawString(font,
            unit.Name + "\n\n" + unit.Description,
            new Vector2(1195, 380),
            Color.White, 0, Vector2.Zero, 1.4f, SpriteEffects.None, 1);

            
            // draw stats
            // part 1
            spriteBatch.DrawString(font, unit.toStringPart1(),
                new Vector2(170, 810),
                Color.White, 0, Vector2.Zero, 1.1f, 
                SpriteEffects.None, 1);


            // part 2
            spriteBatch.DrawString(font, unit.toStringPart2(),
                new Vector2(540, 810),
                Color.White, 0, Vector2.Zero, 1.1f,
                SpriteEffects.None, 1);

            // done drawing
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Handle user input
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Retrieve current keypresses
            if (input.IsNewKeyPress(Keys.Enter, null, out PlayerIndex playerIndex) ||
                input.IsNewKeyPress(Keys.Escape, null, out playerIndex))
            {
                // Enter or Escape removes the screen directly; null accepts the key from any
                // player.
                this.ScreenManager.RemoveScreen(this);
            }

            // The left button is read as its current state, not as a new press, so any frame with
            // it held down calls ExitScreen.
            MouseState ms = Mouse.GetState();
            if (ms.LeftButton == ButtonState.Pressed)
                ExitScreen();
        }

        #endregion



    }
}
