using Microsoft.Xna.Framework;
using HockeyAction.ScreenManagement;

namespace HockeyAction.Screens.MenuScreens
{
    /// <summary>
    /// Lists the teams of Program.teamManager so that one can be edited, and saves the teams or
    /// resets them to the built-in ones. B or Escape goes back.
    /// </summary>
    public class SelectTeamScreen : MenuScreen
    {
        public SelectTeamScreen()
            : base("SELECT TEAM")
        {
            // Entry i edits team i; SetMenuEntryText relies on this order.
            for (int i = 0; i < Program.teamManager.hockeyTeams.Length; i++)
            {
                int teamIndex = i;
                MenuEntry teamMenuEntry = new MenuEntry(string.Empty);
                teamMenuEntry.Selected += delegate(object sender, PlayerIndexEventArgs e)
                {
                    ScreenManager.AddScreen(new EditTeamScreen(teamIndex), e.PlayerIndex);
                };
                menuEntries.Add(teamMenuEntry);
            }

            MenuEntry saveMenuEntry = new MenuEntry("SAVE TEAMS");
            MenuEntry resetMenuEntry = new MenuEntry("RESET TEAMS TO DEFAULT");

            saveMenuEntry.Selected += delegate { Program.dataStorageManager.SaveTeamData(); };
            resetMenuEntry.Selected += delegate { Program.dataStorageManager.ResetTeamsToDefault(); };

            menuEntries.Add(saveMenuEntry);
            menuEntries.Add(resetMenuEntry);

            SetMenuEntryText();
        }

        /// <summary>
        /// The team names can change under this screen (edited, or reset), so they are read anew.
        /// </summary>
        void SetMenuEntryText()
        {
            for (int i = 0; i < Program.teamManager.hockeyTeams.Length; i++)
            {
                menuEntries[i].Text = Program.teamManager.hockeyTeams[i].teamName + " (" + Program.teamManager.hockeyTeams[i].teamAbbreviation + ")";
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            SetMenuEntryText();

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
