using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TurnBasedStrategy;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;
using Xunit;

namespace TurnBasedStrategy.Tests
{
    /// <summary>
    /// The one running game that every test shares. Tests drive the real X pointer with xdotool,
    /// so Xvfb's screen must be the window's size (1280x720), which puts the window at 0,0.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public StrategyGame Game;

        public GameFixture()
        {
            Program.game = Game = new StrategyGame();
            Game.RunOneFrame();
        }

        public ScreenManager Screens
        {
            get { return Game.ScreenManager; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Moves the pointer to a window position and sets its buttons.
        /// </summary>
        public void Pointer(int x, int y, bool left = false, bool right = false)
        {
            Process.Start("xdotool", $"mousemove --sync {x} {y} {(left ? "mousedown" : "mouseup")} 1 {(right ? "mousedown" : "mouseup")} 3").WaitForExit();
            Pump();
        }

        /// <summary>
        /// Lets the game's window take the pending X events (pointer focus, keys), as its run loop
        /// would between frames; RunOneFrame does not.
        /// </summary>
        public void Pump()
        {
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(platform, null);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Starts a match on a map, as a click on its preview does, with nothing else on screen.
        /// </summary>
        public FieldScreen StartMatch(string map = "debugMap")
        {
            var versus = new VersusScreen(Screens);
            versus.LoadContent();
            int index = versus.mapContent.FindIndex(names => names[0] == map);
            var field = new FieldScreen(Game, versus.mapImages[index]);
            foreach (Screen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            Screens.AddScreen(field, null);
            return field;
        }

        public static InputState Input(MouseState mouse = default, params Keys[] keys)
        {
            var input = new InputState();
            input.CurrentMouseState = mouse;
            input.CurrentKeyboardState = new KeyboardState(keys);
            return input;
        }

        public static MouseState LeftClick = new MouseState(0, 0, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        public static MouseState RightClick = new MouseState(0, 0, 0, ButtonState.Released, ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Released);
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
