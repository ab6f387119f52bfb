/*
 * Defines a polling interface for on-screen widgets and a text label that implements it. The label
 * is drawn centred on a fixed point and answers hover and button queries by reading the current
 * mouse state directly. A caller must ask about hover before asking about clicks, because the
 * click checks reuse the stored hover result.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TurnBasedStrategy
{
    public interface GUIComponent
    {
        void update(GameTime time);

        void render(GameTime time, SpriteBatch spriteBatch);

        bool mouseOvered();

        bool mouseClicked();

        bool mouseReleased();
    }
}

namespace TurnBasedStrategy
{
    public class TextLabel : GUIComponent
    {
        public string text;
        private Rectangle rect;
        private SpriteFont font;
        public Vector2 position;

        public bool mouseOver = false;

        public TextLabel(string text, SpriteFont font, Vector2 position)
        {
            this.text = text;
            this.font = font;
            this.position = position;
            Vector2 dimensions = font.MeasureString(text);
            // The box is centred on position. Text measuring 120 by 30 at (400, 300) gives a box
            // from (340, 285) that is 120 wide and 30 tall, with the float-to-int casts
            // truncating.
            rect = new Rectangle((int) (position.X - dimensions.X / 2), (int) (position.Y - dimensions.Y / 2),
                (int) dimensions.X, (int) dimensions.Y);
        }

        public Rectangle getBoundingBox()
        {
            return rect;
        }

        public bool mouseOvered()
        {
            Rectangle bounds = getBoundingBox();
            // The result is cached in mouseOver, which mouseClicked and mouseReleased read instead
            // of testing the bounds again.
            mouseOver = bounds.Contains(Mouse.GetState().X, Mouse.GetState().Y);
            return mouseOver;
        }

        public bool mouseClicked() {
            if (mouseOver) {
                return Mouse.GetState().LeftButton == ButtonState.Pressed;
            }
            return false;
        }

        public bool mouseReleased() {
            if (mouseOver) {
                // Reports that the button is up at this moment while hovered, not the change from
                // pressed to released.
                return Mouse.GetState().LeftButton == ButtonState.Released;
            }
            return false;
        }

        public void update(GameTime time)
        {
        }

        public void render(GameTime time, SpriteBatch spriteBatch)
        {
            Color color = Color.White;
            // Drawing from the box's top-left corner is what centres the text on position.
            spriteBatch.DrawString(font, text, new Vector2(rect.Location.X, rect.Location.Y), color);
        }

        public void updateText(String s)
        {
            // rect is remeasured, so the hit box and draw origin stay centred on position.
            this.text = s;
            Vector2 dimensions = font.MeasureString(text);
            rect = new Rectangle((int) (position.X - dimensions.X / 2), (int) (position.Y - dimensions.Y / 2),
                (int) dimensions.X, (int) dimensions.Y);
        }
    }
}
