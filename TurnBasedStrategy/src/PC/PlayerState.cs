using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;

namespace TurnBasedStrategy.PC
{
    /// <summary>
    /// What a player is doing; it takes the player's input and draws what goes with it.
    /// </summary>
    public abstract class PlayerState
    {
        protected Player player;

        protected PlayerState(Player player)
        {
            this.player = player;
        }

        public virtual void HandleInput(InputState input, Grid grid) { }

        public virtual void Update(GameTime gameTime) { }

        public virtual void Draw(SpriteBatch spriteBatch) { }
    }
}
