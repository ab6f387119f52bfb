using Microsoft.Xna.Framework;

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// Only active screens are updated with input and drawn by the ScreenManager.
    /// </summary>
    public enum ScreenState
    {
        Active,
    }

    /// <summary>
    /// A layer of the game, such as a menu or the field. The ScreenManager keeps a stack of them.
    /// </summary>
    public abstract class Screen
    {
        ScreenManager screenManager;
        PlayerIndex? controllingPlayer;
        ScreenState screenState = ScreenState.Active;

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            set { screenManager = value; }
        }

        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            set { controllingPlayer = value; }
        }

        public ScreenState ScreenState
        {
            get { return screenState; }
        }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus) { }

        public virtual void HandleInput(InputState input) { }

        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Takes this screen off the ScreenManager's stack.
        /// </summary>
        public void ExitScreen()
        {
            ScreenManager.RemoveScreen(this);
        }
    }
}
