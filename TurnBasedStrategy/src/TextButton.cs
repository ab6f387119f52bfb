/*
 * A text label that works as a button: it is centred on a point, turns white while the mouse is
 * over it, and reports hover, press and release states by polling the mouse.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TurnBasedStrategy
{
    public class TextButton : GUIComponent
    {
        public string text;
        private SpriteFont font;
        public Vector2 position;
        private Rectangle rect;

        public bool mouseOver = false;

        public TextButton(string text, SpriteFont font, Vector2 position)
        {
            this.text = text;
            this.font = font;
            this.position = position;

            Vector2 size = font.MeasureString(text);
            // Centres the box on position; text measuring 100 by 30 at (400,300) gives the
            // rectangle (350,285,100,30). The box is fixed here, so later changes to text or
            // position do not move it.
            rect = new Rectangle((int)(position.X - size.X / 2), (int)(position.Y - size.Y / 2), (int)size.X, (int)size.Y);
        }

        public Rectangle getBoundingBox()
        {
            return rect;
        }

        public bool mouseOvered()
        {
            Rectangle box = getBoundingBox();

            // Stores the hover result, which mouseClicked, mouseReleased and render read later.
            mouseOver = box.Contains(Mouse.GetState().X, Mouse.GetState().Y);

            return mouseOver;
        }

        public bool mouseClicked()
        {
            if (mouseOver)
            {
                // Reports the current button state, so the result stays true on every frame the
                // button is held down while hovered.
                return Mouse.GetState().LeftButton == ButtonState.Pressed;
            }

            return false;
        }

        public bool mouseReleased()
        {
            if (mouseOver)
            {
                // True on every hovered frame while the button is up, not only on the frame it is
                // released.
                return Mouse.GetState().LeftButton == ButtonState.Released;
            }

            return false;
        }

        public void update(GameTime time)
        {
            
        }

        public void render(GameTime time, SpriteBatch spriteBatch)
        {
            // Grey by default, white while hovered; the text is drawn at the box's top-left
            // corner, which keeps it centred on position.
            Color fontColor = new Color(100, 100, 100);

            if (mouseOver)
            {
                fontColor = Color.White;
            }

            spriteBatch.DrawString(font, text, new Vector2(rect.Location.X, rect.Location.Y), fontColor);
        }

    }
}
