/*
 * Exercises the options menu and the main menu's unlock entry through key presses. Entry texts
 * show the current setting, so each Choose names the text the entry shows at that moment. The
 * music entry pauses and resumes Program.menuMusic, and the camera entry cycles
 * Program.currentCamera. The unlock entry opens a sign-in box and leaves the menu unchanged.
 */
using Microsoft.Xna.Framework.Input;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.MenuScreens;
using Xunit;

namespace HockeyAction.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void OptionsToggleMusicCycleCameraAndOpenPages()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                harness.Choose("OPTIONS");
                OptionScreen options = harness.WaitForActive<OptionScreen>();

                // Choosing the entry while it reads ON turns the music off, and the entry then
                // reads OFF.
                harness.Choose("MENU MUSIC [ ON ]");
                Assert.True(Program.menuMusicOff);
                Assert.True(Program.menuMusic.IsPaused);
                harness.Choose("MENU MUSIC [ OFF ]");
                Assert.False(Program.menuMusicOff);
                Assert.False(Program.menuMusic.IsPaused);

                // Starting from camera 0, three picks go DEFAULT, ACTION, TOP and wrap back to 0,
                // so entry 1 reads DEFAULT again.
                Program.currentCamera = 0;
                harness.Choose("CAMERA [ DEFAULT ]");
                harness.Choose("CAMERA [ ACTION ]");
                harness.Choose("CAMERA [ TOP ]");
                Assert.Equal(0, Program.currentCamera);
                Assert.Equal("CAMERA [ DEFAULT ]", options.menuEntries[1].Text);

                harness.Choose("CREDITS");
                Assert.NotNull(harness.Top<CreditsScreen>());
                harness.Press(Keys.Escape);
                // 40 frames give the credits screen time to transition off after Escape.
                harness.Frames(40);
                Assert.Null(harness.Top<CreditsScreen>());

                harness.Choose(Resources.Back);
                harness.Frames(40);
                Assert.Null(harness.Top<OptionScreen>());
            }
        }

        [Fact]
        public void UnlockAsksForLiveSignInAndTheGameStaysATrial()
        {
            using (GameHarness harness = new GameHarness())
            {
                MainMenuScreen menu = harness.ToMainMenu();
                harness.Choose("UNLOCK THIS GAME");

                // Local profiles are not on LIVE, so the box asks to sign in; the panel signs nobody in.
                MessageBoxScreen signIn = harness.Top<MessageBoxScreen>();
                Assert.NotNull(signIn);
                // Enter is pressed only once the box is fully on, as the harness also does for the
                // main menu.
                harness.RunUntil(() => signIn.ScreenState == ScreenState.Active);
                harness.Press(Keys.Enter);
                harness.Frames(40);

                // The unlock entry is still listed after the box closes.
                Assert.Contains(menu.menuEntries, entry => entry.Text == "UNLOCK THIS GAME");
            }
        }
    }
}
