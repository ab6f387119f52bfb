/*
 * Holds a list of MenuEntry lines and moves a wrapping selection with Up and Down. Enter raises
 * the selected entry's Selected event, and Escape calls the overridable OnCancel, which by default
 * exits the screen. Subclasses add entries through MenuEntries, and Draw lists them below the
 * title with the current selection highlighted.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// One line of a menu; raises Selected when it is chosen.
    /// </summary>
    class MenuEntry
    {
        string text;

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public MenuEntry(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
        }

        public void OnSelectEntry(PlayerIndex playerIndex)
        {
            // With no handlers attached, selecting the entry does nothing.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }
    }

    /// <summary>
    /// A list of entries: Up and Down move the selection, Enter selects, Escape cancels.
    /// </summary>
    abstract class MenuScreen : Screen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;
        string menuTitle;

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
        }

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsNewKeyPress(Keys.Up, ControllingPlayer, out playerIndex))
            {
                // Adding Count before subtracting keeps the index non-negative, so Up wraps from
                // the top: with 3 entries, 0 becomes (0 + 3 - 1) % 3 = 2.
                selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
            }

            // Up and Down are checked independently, so pressing both in one frame leaves the
            // selection where it was.
            if (input.IsNewKeyPress(Keys.Down, ControllingPlayer, out playerIndex))
            {
                selectedEntry = (selectedEntry + 1) % menuEntries.Count;
            }

            if (input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex))
            {
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets an entry's Selected event cancel the menu.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Forwards to the virtual overload, so a subclass's cancel override still runs when
            // the cancel comes through an entry.
            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// Draws the title and the entries centred in the lower half of the screen, the selected
        /// one in yellow.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.BellMT;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // The title is centred on the screen's midpoint; each entry is then centred 1.5 line
            // spacings below the previous line by subtracting half its measured size.
            Vector2 position = new Vector2(viewport.Width / 2, viewport.Height / 2);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, menuTitle, position - font.MeasureString(menuTitle) / 2, Color.White);
            for (int i = 0; i < menuEntries.Count; i++)
            {
                position.Y += font.LineSpacing * 1.5f;
                Color color = i == selectedEntry ? Color.Yellow : Color.White;
                spriteBatch.DrawString(font, menuEntries[i].Text, position - font.MeasureString(menuEntries[i].Text) / 2, color);
            }
            spriteBatch.End();
        }
    }
}
