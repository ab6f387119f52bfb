/*
 * Plays a looping strip animation. Update advances the current frame by accumulated game time
 * unless paused, and Draw cuts that frame's column out of the texture and draws it at Position
 * with the sprite's tint, rotation, scale and layer depth. Pause and Play only stop and resume
 * frame advancing; drawing continues either way.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TurnBasedStrategy
{
    /// <summary>
    /// An animation whose frames stand side by side in one texture, played in a loop.
    /// </summary>
    public class Sprite
    {
        private Texture2D texture;
        private int frameCount;
        private int frameWidth;
        private float secondsPerFrame;
        private float rotation;
        private float scale;
        private float depth;
        private int frame;
        private float frameTime;
        private bool paused;

        public Vector2 Position;

        public Sprite(Texture2D texture, int frameCount, int framesPerSecond, Vector2 position, float rotation, float scale, float depth)
            : this(texture, frameCount, framesPerSecond, frameCount)
        {
            Position = position;
            this.rotation = rotation;
            this.scale = scale;
            this.depth = depth;
        }

        /// <summary>
        /// The texture holds columns frames of equal width, of which the first frameCount play.
        /// </summary>
        public Sprite(Texture2D texture, int frameCount, int framesPerSecond, int columns)
        {
            this.texture = texture;
            this.frameCount = Math.Max(1, frameCount);
            // Frame width is the texture width divided by the column count, so 256 pixels and 4
            // columns give 64; Math.Max keeps a zero column count or frame count from reaching the
            // divisions.
            frameWidth = texture.Width / Math.Max(1, columns);
            secondsPerFrame = 1f / framesPerSecond;
            scale = 1f;
        }

        /// <summary>
        /// A still picture: the whole texture at position.
        /// </summary>
        public Sprite(Texture2D texture, Vector2 position)
            : this(texture, 1, 1, 1)
        {
            Position = position;
        }

        public int Width
        {
            get { return (int)(frameWidth * scale); }
        }

        public void Update(GameTime gameTime)
        {
            if (paused)
                return;
            // The loop can advance several frames in one update: at 10 frames per second, 0.25 s
            // accumulated steps two frames and keeps 0.05 s for the next update.
            frameTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            while (frameTime >= secondsPerFrame)
            {
                frameTime -= secondsPerFrame;
                frame = (frame + 1) % frameCount;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, Color.White);
        }

        public void Draw(SpriteBatch spriteBatch, Color color)
        {
            Rectangle source = new Rectangle(frame * frameWidth, 0, frameWidth, texture.Height);
            // The origin is Vector2.Zero, so Position is the frame's top-left corner and rotation
            // turns about that corner.
            spriteBatch.Draw(texture, Position, source, color, rotation, Vector2.Zero, scale, SpriteEffects.None, depth);
        }

        public void Pause()
        {
            paused = true;
        }

        public void Play()
        {
            paused = false;
        }
    }
}
