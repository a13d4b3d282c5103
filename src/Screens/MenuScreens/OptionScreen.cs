/*
 * Shows the options menu: two entries toggle settings held on Program, three open further screens,
 * and the last cancels through the base class. The order entries are added to menuEntries is the
 * order they are listed and selected in. The two toggle entries take their text from
 * SetMenuEntryText, which each toggle handler calls again so the label follows the setting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HockeyAction.ScreenManagement;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace HockeyAction.Screens.MenuScreens
{
    public class OptionScreen : MenuScreen
    {
        #region Fields

        MenuEntry musicOnOffMenuEntry;
        MenuEntry cameraViewMenuEntry;
        MenuEntry gamePadControlMenuEntry;
        MenuEntry aboutUsMenuEntry;
        MenuEntry creditsMenuEntry;
        MenuEntry backMenuEntry;

        #endregion

        #region Constructor

        public OptionScreen()
            : base("OPTIONS")
        {
            // Create the menu entries
            musicOnOffMenuEntry = new MenuEntry("Unknown");
            // These "Unknown" texts are replaced by SetMenuEntryText at the end of the
            // constructor.
            cameraViewMenuEntry = new MenuEntry("Unknown");
            gamePadControlMenuEntry = new MenuEntry(Resources.GamePadControl);
            aboutUsMenuEntry = new MenuEntry("ABOUT US");
            creditsMenuEntry = new MenuEntry(Resources.Credits);
            backMenuEntry = new MenuEntry(Resources.Back);

            // Hook up menu event handlers
            musicOnOffMenuEntry.Selected += MusicOnOffMenuEntrySelected;
            cameraViewMenuEntry.Selected += CameraMenuEntrySelected;
            gamePadControlMenuEntry.Selected += GamePadControlMenuEntrySelected;
            aboutUsMenuEntry.Selected += AboutUsMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            // Back has no handler of its own; it reuses the menu's cancel handler.
            backMenuEntry.Selected += OnCancel;

            // add entries to the menu
            menuEntries.Add(musicOnOffMenuEntry);
            menuEntries.Add(cameraViewMenuEntry);
            menuEntries.Add(gamePadControlMenuEntry);
            menuEntries.Add(aboutUsMenuEntry);
            menuEntries.Add(creditsMenuEntry);
            menuEntries.Add(backMenuEntry);

            SetMenuEntryText();
        }

        #endregion

        private void SetMenuEntryText()
        {
            // Labels are rebuilt from Program's current state each time, e.g. MENU MUSIC [ OFF ]
            // when menuMusicOff is true, and the camera name at index currentCamera of
            // cameraViews.
            string musicState = Program.menuMusicOff ? "[ OFF ]" : "[ ON ]";

            musicOnOffMenuEntry.Text = "MENU MUSIC " + musicState;
            cameraViewMenuEntry.Text = "CAMERA [ " + Program.cameraViews[Program.currentCamera] + " ]";
        }


        #region Handle Input

        /// <summary>
        /// Event handler for when the menu music menu entry is selected.
        /// </summary>
        void MusicOnOffMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Turning music off pauses it only if it exists and is playing; turning it on resumes
            // it only if paused, so music that was never started is not started here.
            if (!Program.menuMusicOff)
            {
                Program.menuMusicOff = true;

                if (Program.menuMusic != null && Program.menuMusic.IsPlaying)
                    Program.menuMusic.Pause();
            }
            else if (Program.menuMusicOff)
            {
                Program.menuMusicOff = false;

                if (Program.menuMusic != null && Program.menuMusic.IsPaused)
                    Program.menuMusic.Resume();
            }

            SetMenuEntryText();
        }

        void CameraMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Steps to the next camera view and wraps to 0 past the last; with three views the
            // index goes 0, 1, 2, 0.
            Program.currentCamera += 1;

            if (Program.currentCamera >= (byte)(Program.cameraViews.Length))
                Program.currentCamera = 0;

            SetMenuEntryText();
        }

        /// <summary>
        /// Event handler for when the GamePad Control Info menu entry is selected.
        /// </summary>
        void GamePadControlMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new GamePadControlScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the About Us menu entry is selected.
        /// </summary>
        void AboutUsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new AboutUsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);
        }
        #endregion
    }
}
