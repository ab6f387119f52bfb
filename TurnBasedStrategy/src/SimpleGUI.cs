/*
 * Holds a list of GUI components and forwards update and render calls to each one in insertion
 * order. Its mouse queries ask every component and return the hit.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TurnBasedStrategy
{
    public class SimpleGUI
    {
        public List<GUIComponent> components;
        public SpriteFont font;

        public SimpleGUI(SpriteFont font)
        {
            this.font = font;

            components = new List<GUIComponent>();
        }

        public void addComponent(GUIComponent componenet)
        {
            components.Add(componenet);
        }

        public void update(GameTime time)
        {
            foreach (GUIComponent componenet in components)
            {
                componenet.update(time);
            }
        }

        /// <summary>
        /// One Begin/End pair wraps all components, so each component's render draws into an
        /// already open batch and must not call Begin itself.
        /// </summary>
        public void render(GameTime time, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            foreach (GUIComponent componenet in components)
            {
                componenet.render(time, spriteBatch);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Checks every component without stopping early, so when several overlap, the one added
        /// last wins; returns null when none is hovered.
        /// </summary>
        public GUIComponent mouseOver()
        {
            GUIComponent result = null;
            foreach (GUIComponent componenet in components)
            {
                if (componenet.mouseOvered())
                {
                    result = componenet;
                } 
            }
            return result;
        }

        /// <summary>
        /// TextButton.mouseClicked relies on the hover flag set by mouseOvered, so mouseOver()
        /// should run first in the same frame; the last match wins, and the result is null if there
        /// is none.
        /// </summary>
        public GUIComponent mouseClicked()
        {
            GUIComponent result = null;
            foreach (GUIComponent componenet in components)
            {
                if (componenet.mouseClicked())
                {
                    result = componenet;
                }
            }
            return result;
        }

        /// <summary>
        /// Same scan as mouseClicked: the last match wins, and the result is null when nothing
        /// matches.
        /// </summary>
        public GUIComponent mouseReleased()
        {
            GUIComponent result = null;
            foreach (GUIComponent componenet in components)
            {
                if (componenet.mouseReleased())
                {
                    result = componenet;
                }
            }
            return result;
        }
    }
}
