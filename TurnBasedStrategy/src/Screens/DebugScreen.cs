/*
 * Clears the graphics device to red before the base draw, so whatever the base screen draws lands
 * on top of the red fill, and removes itself from the screen manager when Enter is newly pressed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TurnBasedStrategy.Screens
{
    class DebugScreen : Screen
    {
        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.GraphicsDevice.Clear(Color.Red);
            base.Draw(gameTime);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            PlayerIndex player;
            if (input.IsNewKeyPress(Microsoft.Xna.Framework.Input.Keys.Enter, null, out player))
            {
                this.ScreenManager.RemoveScreen(this);
            }
        }
    }
}
