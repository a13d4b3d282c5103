/*
 * Starts a quick match from the main menu and checks that it plays and ends. StartQuickMatch walks
 * menu, lobby and ready, then returns the private match logic. The rink rule fixture uses the same
 * helper. One test moves the controlled skater and leaves through the pause menu and lobby. The
 * other raises the static period length multiplier and plays all three periods, restoring the
 * multiplier afterwards.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using HockeyAction.GameLogic;
using HockeyAction.Models.HockeyPlayers;
using HockeyAction.PlayerProfiles;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.LobbyScreens;
using HockeyAction.Screens.MenuScreens;
using Xunit;

namespace HockeyAction.Tests
{
    public class MatchTests
    {
        /// <summary>Main menu, QUICK MATCH, home side, ready: returns the running match.</summary>
        public static GamePlayLogic StartQuickMatch(GameHarness harness)
        {
            harness.ToMainMenu();
            harness.Choose("QUICK MATCH");
            harness.WaitForActive<QuickMatchLobbyScreen>();
            // Left puts the local player on the home side, which the next test asserts is the
            // human profile. Enter marks them ready.
            harness.Press(Keys.Left);
            harness.Press(Keys.Enter);
            harness.WaitForActive<GameplayScreen>();
            return harness.MatchLogic();
        }

        [Fact]
        public void QuickMatchRunsAgainstTheComputerWithKeyboardSkating()
        {
            using (GameHarness harness = new GameHarness())
            {
                GamePlayLogic logic = StartQuickMatch(harness);

                Assert.IsType<SinglePlayerLogic>(logic);
                Assert.IsType<HumanPlayerProfile>(logic.homeTeam);
                Assert.IsType<ComputerPlayerProfile>(logic.awayTeam);

                // Waits until the face-off and its break are over, so the clock runs and the
                // skater can move.
                harness.RunUntil(() => !logic.faceOff && !logic.faceOffBreak);
                int clock = logic.currentPeriodTime;

                HockeyPlayer skater = logic.homeTeam.hockeyPlayers[logic.homeTeam.activePlayer];
                Vector3 start = skater.currentPosition;
                // Holds Left for 60 frames. Hold(1) with no keys then releases everything for one
                // frame before the position is measured.
                harness.Hold(60, Keys.Left);
                harness.Hold(1);

                Assert.True(Vector3.Distance(start, skater.currentPosition) > 10, "the controlled skater did not move");
                // The period clock counts down while play is live.
                Assert.True(logic.currentPeriodTime < clock, "the clock did not run");

                // Escape pauses; the host can take everyone back to the lobby, then end the session.
                harness.Press(Keys.Escape);
                harness.WaitForActive<PauseMenuScreen>();
                harness.Choose(Resources.ReturnToLobby);
                harness.WaitForActive<QuickMatchLobbyScreen>();
                Assert.Null(harness.Top<GameplayScreen>());
                harness.Press(Keys.Escape);
                // Escape then Enter leave the lobby. The wait holds until the main menu is back
                // and the lobby gone. After that, no NetworkSession may remain registered as a
                // game service.
                harness.Press(Keys.Enter);
                harness.RunUntil(() => harness.Top<MainMenuScreen>() != null && harness.Top<QuickMatchLobbyScreen>() == null);
                Assert.Null(harness.Game.Services.GetService(typeof(Microsoft.Xna.Framework.Net.NetworkSession)));
            }
        }

        [Fact]
        public void GameEndsAfterTheThirdPeriodOnTheEndGameScreen()
        {
            using (GameHarness harness = new GameHarness())
            {
                GamePlayLogic logic = StartQuickMatch(harness);
                // The multiplier is static Program state. The finally block puts it back to 4 so
                // later tests in the same process start with it.
                Program.periodLengthMultiplier = 2000;
                try
                {
                    for (int period = 1; period < 3; period++)
                    {
                        // Each period ends on a PeriodPauseScreen, and currentPeriod has already
                        // advanced by then: it is 2 after the first period and 3 after the second.
                        harness.RunUntil(() => harness.Top<PeriodPauseScreen>() != null, 5000);
                        Assert.Equal(period + 1, logic.currentPeriod);
                        harness.WaitForActive<PeriodPauseScreen>();
                        harness.Choose("NEXT PERIOD");
                        harness.RunUntil(() => harness.Top<PeriodPauseScreen>() == null);
                    }

                    harness.RunUntil(() => harness.Top<EndGameScreen>() != null, 5000);
                    // The extra 30 frames check that only one EndGameScreen is pushed and that the
                    // period does not advance past 3.
                    harness.Frames(30);
                    Assert.Equal(3, logic.currentPeriod);
                    Assert.Single(harness.ScreenManager.GetScreens().OfType<EndGameScreen>());
                }
                finally
                {
                    Program.periodLengthMultiplier = 4;
                }
            }
        }
    }
}
