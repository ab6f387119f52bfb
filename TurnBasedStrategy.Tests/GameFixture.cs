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
using TurnBasedStrategy.Units;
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
            // RunOneFrame leaves the window unmapped, and X gives keys to mapped windows only.
            var window = typeof(Game).Assembly.GetType("Sdl+Window");
            var show = (Delegate)window.GetField("Show", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            show.DynamicInvoke(Game.Window.Handle);
            Xdotool("search --sync --onlyvisible --name . windowfocus --sync");
        }

        public ScreenManager Screens
        {
            get { return Game.Components.OfType<ScreenManager>().Single(); }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Moves the pointer to a window position and sets its buttons.
        /// </summary>
        public void Pointer(int x, int y, bool left = false, bool right = false)
        {
            Xdotool($"mousemove --sync {x} {y} {(left ? "mousedown" : "mouseup")} 1 {(right ? "mousedown" : "mouseup")} 3");
        }

        /// <summary>
        /// Runs xdotool on the game's display, then lets the window take what it did.
        /// </summary>
        public void Xdotool(string arguments)
        {
            Process.Start("xdotool", arguments).WaitForExit();
            for (int i = 0; i < 5; i++)
            {
                System.Threading.Thread.Sleep(10);
                Pump();
            }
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

        /// <summary>
        /// Puts the cursor on a cell and hands the current player one frame of input there.
        /// </summary>
        public static void ClickCell(FieldScreen field, int x, int y, MouseState mouse, MouseState last = default)
        {
            Grid grid = field.currentPlayer.map;
            InputState input = Input(mouse);
            input.LastMouseState = last;
            field.currentPlayer.Cursor.Position = grid.GridToWorld(new Vector2(x, y));
            field.currentPlayer.updateInput(input, grid);
        }

        public static T Private<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Clicks the row of a unit menu that bears the label, with the real pointer.
        /// </summary>
        public void ClickMenuRow(UnitMenu menu, string label)
        {
            Rectangle row = MenuRows(menu)[label];
            Pointer(row.Center.X, row.Center.Y, left: true);
            menu.Update(new GameTime(), false);
            Pointer(0, 0);
        }

        public static Dictionary<string, Rectangle> MenuRows(UnitMenu menu)
        {
            var labels = Private<List<string>>(menu, "allowedMoves");
            var rows = Private<List<Rectangle>>(menu, "menuRegions");
            return labels.Zip(rows).ToDictionary(pair => pair.First, pair => pair.Second);
        }

        /// <summary>
        /// Selects the unit on one cell, clicks another, lets the walk finish, and returns the
        /// unit menu that opens.
        /// </summary>
        public static UnitMenu Move(FieldScreen field, int fromX, int fromY, int toX, int toY)
        {
            ClickCell(field, fromX, fromY, LeftClick);
            ClickCell(field, toX, toY, default);
            ClickCell(field, toX, toY, LeftClick);
            field.currentPlayer.state.Update(new GameTime(default, TimeSpan.FromSeconds(10)));
            return field.currentPlayer.map.activeUnitMenu;
        }

        public static void Place(Grid grid, Unit unit, int x, int y)
        {
            grid.GetCell(unit.Position).Unit = null;
            grid.Cells[x, y].Unit = unit;
            unit.Position = new Vector2(x, y);
        }

        /// <summary>
        /// A map of one row, loaded as the field loads its own: '.' plain, 'f' forest, 'm'
        /// mountain, 'w' water; each unit is (column, name, side 1 or 2).
        /// </summary>
        public Grid Row(FieldScreen field, string ground, params (int x, string name, int side)[] units)
        {
            string[] kinds = { "Plain", "Forest", "Mountain", "Water" };
            Color[] terrain = ground.Select(c => MapLoader.TerrainLegend.First(kv => kv.Value == kinds[".fmw".IndexOf(c)]).Key).ToArray();
            Color[] unitPixels = new Color[ground.Length], buildingPixels = new Color[ground.Length];
            foreach (var unit in units)
                unitPixels[unit.x] = new Color(MapLoader.UnitLegend.First(kv => kv.Value == unit.name).Key, (byte)unit.side, (byte)0);
            Texture2D Image(Color[] pixels)
            {
                var texture = new Texture2D(Game.GraphicsDevice, pixels.Length, 1);
                texture.SetData(pixels);
                return texture;
            }
            Grid grid = field.mapLoader.LoadMap(field, Image(terrain), Image(unitPixels), Image(buildingPixels), 120f, field.currentPlayer.Team, field.otherPlayer.Team);
            grid.gridPlanner.CurrentTeam = field.currentPlayer.Team;
            return grid;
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
