/*
 * Starts the game, waits for the splash to give way to the main menu, and checks its six entries,
 * the background screen and the playing music. It then shows that cancelling the Escape box keeps
 * the game running, and that accepting the box behind EXIT raises the Exiting event the harness
 * watches.
 */
using System.Linq;
using Microsoft.Xna.Framework.Input;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.MenuScreens;
using Xunit;

namespace HockeyAction.Tests
{
    public class StartTests
    {
        [Fact]
        public void SplashLeadsToMainMenuAndExitBoxClosesTheGame()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.RunUntil(() => harness.Top<MainMenuScreen>() != null, 1000);
                MainMenuScreen menu = harness.Top<MainMenuScreen>();

                Assert.Equal(new[] { "QUICK MATCH", "NETWORK MATCH", "EDIT TEAMS", "OPTIONS", "UNLOCK THIS GAME", "EXIT" },
                             menu.menuEntries.Select(entry => entry.Text).ToArray());
                Assert.NotNull(harness.Top<BackgroundScreen>());
                Assert.False(Program.menuMusic.IsPaused);

                // Keys are sent only once the menu is fully on.
                harness.RunUntil(() => menu.ScreenState == ScreenState.Active);

                // Escape asks first; cancelling the box keeps the game running.
                harness.Press(Keys.Escape);
                Assert.NotNull(harness.Top<MessageBoxScreen>());
                harness.Press(Keys.Escape);
                harness.Frames(20);
                Assert.Null(harness.Top<MessageBoxScreen>());
                Assert.False(harness.Exited);

                // EXIT, then accepting the box, ends the game.
                harness.Press(Keys.Up);
                Assert.Equal(5, menu.selectedEntry);
                harness.Press(Keys.Enter);
                Assert.NotNull(harness.Top<MessageBoxScreen>());
                harness.Press(Keys.Enter);
                Assert.True(harness.Exited);
            }
        }
    }
}
