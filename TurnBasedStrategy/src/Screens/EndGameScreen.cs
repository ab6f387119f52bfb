using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.PC;

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// Says how the match ended; Enter or a click goes back to the title screen.
    /// </summary>
    class EndGameScreen : Screen
    {
        private CameraController cameraController;
        private string message;

        /// <summary>
        /// The player whose turn it is wins unless it has no units left: then the other player
        /// wins, or, when neither has any, it is a draw.
        /// </summary>
        public EndGameScreen(Grid map, CameraController cameraController, Player player)
        {
            this.cameraController = cameraController;
            Player other = player == map.screen.currentPlayer ? map.screen.otherPlayer : map.screen.currentPlayer;
            if (player.Units.Count == 0 && other.Units.Count == 0)
                message = "It's a draw!";
            else if (player.Units.Count == 0)
                message = other.Team.TeamName + " wins!";
            else
                message = player.Team.TeamName + " wins!";
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex) || input.IsNewLeftClick())
            {
                LoadingScreen.Load(ScreenManager, false, null, new MainMenuScreen(ScreenManager.Game.Content, ScreenManager.GraphicsDevice));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.BellMT;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, cameraController.ComputeCameraUIView());
            SimpleGraphics.DrawRect(spriteBatch, new Rectangle(0, 0, 1920, 1080), new Color(0, 0, 0, 200));
            spriteBatch.DrawString(font, message, new Vector2(960, 540) - font.MeasureString(message), Color.White, 0, Vector2.Zero, 2f, SpriteEffects.None, 1);
            spriteBatch.End();
        }
    }
}
