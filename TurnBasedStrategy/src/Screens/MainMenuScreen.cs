/*
 * Provides the title menu: a versus entry swaps every screen for a new VersusScreen through a
 * loading screen, and an exit entry ends the game. LoadingScreen.Load removes all current screens
 * and adds itself in their place. Once its Draw finds it is the only active screen, its next
 * Update removes it, adds the target screens and resets the game's elapsed time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization
        private Texture2D logo;

        /// <summary>
        /// ScreenManager is not assigned until AddScreen runs after construction, so the logo and a
        /// SpriteBatch come from the content manager and device passed in rather than from
        /// ScreenManager.
        /// </summary>
        public MainMenuScreen(ContentManager content, GraphicsDevice graphicsDevice)
            : base("")
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Versus Mode");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            // Exit reuses OnCancel, whose override ends the game.
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            logo = content.Load<Texture2D>(@"UI/UI_titlescreen");
            spriteBatch = new SpriteBatch(graphicsDevice);
        }

        #endregion

        #region Draw

        SpriteBatch spriteBatch;

        /// <summary>
        /// Draw the title screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The logo is drawn before base.Draw, so the menu entries appear over it.
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ComputeCameraUIView());
            this.spriteBatch.Draw(this.logo, new Vector2(0, 0), Color.White);
            this.spriteBatch.End();
            base.Draw(gameTime);

        }

        /// <summary>
        /// Scales the 1920×1080 layout to the current viewport; a 1280×720 viewport, for example,
        /// gives 0.667 on both axes, and z stays 1.
        /// </summary>
        private Matrix ComputeCameraUIView()
        {
            float x = (float)(ScreenManager.Game.GraphicsDevice.Viewport.Width / 1920d);
            float y = (float)(ScreenManager.Game.GraphicsDevice.Viewport.Height / 1080d);
            float z = 1f;

            return Matrix.CreateScale(x,y,z);
        }

        #endregion
        #region Menu Event Handlers
        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        private void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The VersusScreen is built before Load runs, while this menu is still registered; no
            // loading text is shown.
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new VersusScreen(ScreenManager));
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ScreenManager.Game.Exit();
        }
        #endregion
    }

    /// <summary>
    /// The loading screen comes up between screens.  It's pretty simple.
    /// </summary>
    class LoadingScreen : Screen
    {
        #region Initialization

        bool showLoading;
        bool otherScreensAreGone;
        Screen[] screensToLoad;

        private LoadingScreen(ScreenManager screenManager, bool showLoading,
                              Screen[] screensToLoad)
        {
            this.showLoading = showLoading;
            this.screensToLoad = screensToLoad;
        }

        /// <summary>
        /// Static method provides a simple way to transition between screens.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool showLoading,
                                PlayerIndex? controllingPlayer,
                                params Screen[] screensToLoad)
        {
            // GetScreens returns an array copy, so removing screens while looping over it doesn't
            // disturb the loop.
            foreach (Screen screen in screenManager.GetScreens())
            {
                screenManager.RemoveScreen(screen);
            }

            LoadingScreen loadingScreen = new LoadingScreen(screenManager, showLoading, screensToLoad);

            // Added after the removals, the loading screen becomes the only screen.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        #endregion

        #region Updating

        public override void Update(GameTime gameTime, bool otherScreenHasFocus)
        {
            base.Update(gameTime, otherScreenHasFocus);

            // The flag is set in Draw, so the targets are added only after the loading screen has
            // been drawn at least once.
            if (otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                foreach (Screen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        // Each target gets the loading screen's controlling player; null entries
                        // are skipped.
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Keeps the time spent loading from counting as one long frame on the next update.
                ScreenManager.Game.ResetElapsedTime();


            }
        }
        #endregion

        #region Drawing
        public override void Draw(GameTime gameTime)
        {
            // checks if we're running in the first time
            // checks length of the screen array
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                // Set only when this screen is active and alone; ScreenManager.Draw calls Draw
                // only for active screens.
                otherScreensAreGone = true;
            }

            // if we set this, writes to the font
            if (showLoading)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(@"Loading...");
                // Centers the text; a 200×40 string in a 1920×1080 viewport, for example, lands at
                // (860, 520).
                Vector2 textPosition = (viewportSize - textSize) / 2;

                Color color = Color.White;

                // Write the text
                spriteBatch.Begin();
                spriteBatch.DrawString(font, @"Loading...", textPosition, color);
                spriteBatch.End();

            }
        }
        #endregion
    }
}
