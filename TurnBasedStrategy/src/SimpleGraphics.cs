/*
 * Fills rectangles with a solid colour by stretching a shared 1x1 white texture, created on the
 * first call from the batch's graphics device; white tinted by color yields exactly that color.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TurnBasedStrategy
{
    /// <summary>
    /// Flat-coloured shapes drawn from one white pixel.
    /// </summary>
    public static class SimpleGraphics
    {
        private static Texture2D pixel;

        public static void DrawRect(SpriteBatch spriteBatch, Rectangle rect, Color color)
        {
            if (pixel == null)
            {
                pixel = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
                pixel.SetData(new[] { Color.White });
            }
            spriteBatch.Draw(pixel, rect, color);
        }
    }
}
