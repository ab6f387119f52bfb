using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TurnBasedStrategy.Map;

namespace TurnBasedStrategy
{
    /// <summary>
    /// The view onto the map. World and UI art are laid out for 1920x1080 and scaled to the
    /// viewport; the arrow keys pan over the map, which the view never leaves.
    /// </summary>
    public class CameraController
    {
        private const float PanSpeed = 600f; // world pixels per second

        private StrategyGame game;
        private Vector2 position;
        private Vector2 pan;

        public CameraController(StrategyGame game)
        {
            this.game = game;
        }

        public Rectangle Screen
        {
            get { return game.GraphicsDevice.Viewport.Bounds; }
        }

        /// <summary>
        /// Reads the arrow keys; the next Update moves the view.
        /// </summary>
        public void HandleInput()
        {
            KeyboardState keys = Keyboard.GetState();
            pan = Vector2.Zero;
            if (keys.IsKeyDown(Keys.Left)) pan.X -= 1;
            if (keys.IsKeyDown(Keys.Right)) pan.X += 1;
            if (keys.IsKeyDown(Keys.Up)) pan.Y -= 1;
            if (keys.IsKeyDown(Keys.Down)) pan.Y += 1;
        }

        /// <summary>
        /// Moves the view by the pan read last, once, and keeps it within the map.
        /// </summary>
        public void Update(GameTime gameTime, Grid grid)
        {
            position += pan * PanSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;
            pan = Vector2.Zero;

            Vector2 view = new Vector2(Screen.Width, Screen.Height) / ScaleVector();
            Vector2 map = new Vector2(grid.MapCellWidth, grid.MapCellHeight) * grid.CellSize;
            position = Vector2.Clamp(position, Vector2.Zero, Vector2.Max(Vector2.Zero, map - view));
        }

        /// <summary>
        /// Viewport size over the 1920x1080 the art is laid out for.
        /// </summary>
        public Vector2 ScaleVector()
        {
            return new Vector2(Screen.Width / 1920f, Screen.Height / 1080f);
        }

        public Matrix ComputeCameraViewTransform()
        {
            return Matrix.CreateTranslation(-position.X, -position.Y, 0) * ComputeCameraUIView();
        }

        public Matrix ComputeCameraUIView()
        {
            Vector2 scale = ScaleVector();
            return Matrix.CreateScale(scale.X, scale.Y, 1f);
        }

        public Vector2 ScreenToWorld(Vector2 screenPosition)
        {
            return Vector2.Transform(screenPosition, Matrix.Invert(ComputeCameraViewTransform()));
        }

        public Vector2 WorldToScreen(Vector2 worldPosition)
        {
            return Vector2.Transform(worldPosition, ComputeCameraViewTransform());
        }

        public Vector2 ScreenToWorldUI(Vector2 screenPosition)
        {
            return Vector2.Transform(screenPosition, Matrix.Invert(ComputeCameraUIView()));
        }
    }
}
