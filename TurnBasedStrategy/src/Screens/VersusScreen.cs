/*
 * Lets the player pick a map and start a match on it. LoadContent lists each map's three asset
 * names (base, buildings, units), loads them as textures and lays out one preview rectangle per
 * map. Because all three are built in the same order, mapContent, mapImages and mapButtons share
 * one index order. Draw shows each base texture scaled up with the map's name beneath it. On a
 * left press over a rectangle, Update opens a FieldScreen with that map's textures through the
 * LoadingScreen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TurnBasedStrategy.Screens
{
    /// <summary>
    /// Is called to show all available maps on our game.
    /// </summary>
    class VersusScreen : Screen
    {
        /// <summary>
        /// Each preview is drawn at this multiple of its base texture size; for example, a 30x20
        /// texture becomes a 120x80 button.
        /// </summary>
        public int mapImageScale = 4;
        public List<List<string>> mapContent;
        public List<List<Texture2D>> mapImages;
        public List<Rectangle> mapButtons;

        SpriteBatch spriteBatch;

        public VersusScreen(ScreenManager screenManager)
        {
            ScreenManager = screenManager;

            // The screen creates and keeps its own SpriteBatch on the game's graphics device.
            spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // Draw a Header
            spriteBatch.DrawString(ScreenManager.BellMT, "Select a Map!", new Vector2(20,20),Color.White);
            // j walks mapImages and mapContent in step with mapButtons, which LoadContent built in
            // the same order.
            int j = 0;
            foreach (Rectangle rect in mapButtons)
            {
                // Draw the map Previews
                spriteBatch.Draw(mapImages[j][0],rect,Color.White);
                // The name sits 5 pixels below the preview, since the base texture height times
                // mapImageScale equals the rectangle's height.
                spriteBatch.DrawString(ScreenManager.BellMT, mapContent[j][0], new Vector2(rect.Location.X, rect.Location.Y + mapImages[j][0].Height * mapImageScale + 5), Color.White);
                j++;
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus)
        {
            // Nothing is checked while another screen has focus, and base.Update is skipped as
            // well.
            if (otherScreenHasFocus)
            {
                return;
            }
            MouseState mouseState = Mouse.GetState();
            // The press state is tested on every frame it is held, and the first rectangle
            // containing the cursor wins.
            if (mouseState.LeftButton == ButtonState.Pressed)
            {
                int i = 0;
                foreach (Rectangle rect in mapButtons)
                {
                    if (rect.Contains(new Point(mouseState.X, mouseState.Y)))
                    {
                        // directly goes into our game
                        List<Texture2D> content = mapImages[i];
                        // Hands the full texture list to the new FieldScreen, whose LoadContent
                        // reads entries 0 to 2; the return skips base.Update for this frame.
                        LoadingScreen.Load(ScreenManager, true, null, new FieldScreen(Program.game, content));
                        return;
                    }
                    i++;
                }
            }
            base.Update(gameTime, otherScreenHasFocus);
        }

        public override void LoadContent()
        {
            //
            // Add all your maps here
            //
            mapContent = new List<List<string>>();
            // Each map lists its base image first, then buildings, then units, and FieldScreen
            // picks the textures by these positions.
            List<string> debugMap = new List<string>();
            debugMap.Add("debugMap");
            debugMap.Add("debugMapBuildings");
            debugMap.Add("debugMapUnits");
            List<string> helloMap = new List<string>();
            helloMap.Add("helloMap");
            helloMap.Add("helloMapBuildings");
            helloMap.Add("helloMapUnits");
            List<string> simpleMap = new List<string>();
            simpleMap.Add("simpleMap");
            simpleMap.Add("simpleBuildings");
            simpleMap.Add("simpleMapUnits");

            mapContent.Add(debugMap);
            mapContent.Add(helloMap);
            mapContent.Add(simpleMap);

            //
            // Load all images
            //
            mapImages = new List<List<Texture2D>>();
            foreach (List<string> assetNames in mapContent)
            {
                List<Texture2D> imageContent = new List<Texture2D>();
                foreach (string imageName in assetNames)
                {
                    imageContent.Add(ScreenManager.Game.Content.Load<Texture2D>(imageName));
                }
                mapImages.Add(imageContent);
            }

            //
            // Create all buttons.
            //
            mapButtons = new List<Rectangle>();

            // Buttons fill a row from left to right until the next one would pass x = 1920, then
            // wrap: xOffset drops to 10 and yOffset grows by the previous preview's scaled height
            // plus 15. With 120x80 scaled previews, rectangles land at x = 25, 160, 295 and so on,
            // 15 pixels apart.
            int yOffset = 80;
            int xOffset = 25;
            int width = 1920;
            int yDist = 10;

            foreach (List<Texture2D> images in mapImages)
            {
                if (xOffset + images[0].Width * mapImageScale > width)
                {
                    xOffset = 10;
                    yOffset += yDist + 15;
                }
                Rectangle rect = new Rectangle(xOffset, yOffset, images[0].Width * mapImageScale, images[0].Height * mapImageScale);
                xOffset += images[0].Width * mapImageScale + 15;
                // yDist holds only the most recent preview's height, which sets how far the next
                // row drops when a wrap happens.
                yDist = images[0].Height * mapImageScale;
                mapButtons.Add(rect);
            }

            base.LoadContent();
        }
    }
}
