/*
 * Checks the title screen: its exit choice and Escape both make MonoGame's Game request exit, and
 * versus mode leads through the map choice into a match on the clicked map. The exit request is
 * read and reset through Game's private _shouldExit field so that the shared game keeps running
 * for later tests.
 */
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TurnBasedStrategy.Map;
using TurnBasedStrategy.Screens;
using Xunit;

namespace TurnBasedStrategy.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ExitAndEscapeOnTheTitleScreenCloseTheGame()
        {
            var shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            var menu = new MainMenuScreen(fixture.Game.Content, fixture.Game.GraphicsDevice);
            fixture.Screens.AddScreen(menu, null);

            menu.HandleInput(GameFixture.Input(default, Keys.Down));
            var enter = GameFixture.Input(default, Keys.Enter);
            // Down is given as the previous keyboard state so that only Enter reads as new; after
            // one Down, Enter picks the exit entry.
            enter.LastKeyboardState = new KeyboardState(Keys.Down);
            menu.HandleInput(enter);
            Assert.True((bool)shouldExit.GetValue(fixture.Game));
            shouldExit.SetValue(fixture.Game, false);

            menu.HandleInput(GameFixture.Input(default, Keys.Escape));
            Assert.True((bool)shouldExit.GetValue(fixture.Game));
            shouldExit.SetValue(fixture.Game, false);
            fixture.Screens.RemoveScreen(menu);
        }

        [Fact]
        public void VersusModeLeadsToTheMapChoiceAndAClickOnAPreviewStartsThatMap()
        {
            var menu = new MainMenuScreen(fixture.Game.Content, fixture.Game.GraphicsDevice);
            // All screens are removed first so that Single finds only the screen that follows.
            foreach (Screen screen in fixture.Screens.GetScreens())
                fixture.Screens.RemoveScreen(screen);
            fixture.Screens.AddScreen(menu, null);
            menu.HandleInput(GameFixture.Input(default, Keys.Enter));
            // Enter on the first entry, followed by three frames, leaves VersusScreen as the only
            // screen.
            fixture.Frames(3);
            var versus = Assert.IsType<VersusScreen>(fixture.Screens.GetScreens().Single());

            // Clicking the centre of the second preview must start a 36-cell-wide map.
            Rectangle preview = versus.mapButtons[1];
            fixture.Pointer(preview.Center.X, preview.Center.Y, left: true);
            versus.Update(new GameTime(), false);
            fixture.Pointer(0, 0);
            fixture.Frames(3);
            var field = Assert.IsType<FieldScreen>(fixture.Screens.GetScreens().Single());
            Assert.Equal(36, field.currentPlayer.map.MapCellWidth);
        }
    }
}
