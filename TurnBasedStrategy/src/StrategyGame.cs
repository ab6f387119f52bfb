using Microsoft.Xna.Framework;
using TurnBasedStrategy.Screens;

namespace TurnBasedStrategy
{
    /// <summary>
    /// The game: a 1280x720 window whose screens are run by the ScreenManager, starting with the
    /// title screen.
    /// </summary>
    public class StrategyGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public StrategyGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The graphics device exists now, which the title screen needs.
            screenManager.AddScreen(new MainMenuScreen(Content, GraphicsDevice), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
