using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.MenuScreens;


namespace HockeyAction.Screens.MenuScreens
{
    /// <summary>
    /// Lists the players of a team, a page at a time, so that one
    /// of them can be chosen for editing.
    /// </summary>
    public class EditPlayersScreen : MenuScreen
    {
        int currentTeamIndex;
        /// <summary>
        /// Ten players are shown per page.
        /// </summary>
        int entriesPerPage = 10;

        public EditPlayersScreen(int teamIndex):base("EDIT PLAYERS")
        {
            currentTeamIndex = teamIndex;

            //Using the menu entries list, display the player's number, first and last name and position in one entry
            for (int i = 0; i < Program.teamManager.hockeyTeams[currentTeamIndex].players.Length; i++)
            {
                // Entries are added in player order, so entry i is always players[i].
                // EditPlayerSelected relies on this.
                HockeyTeamManagement.PlayerInformation playerInfo = Program.teamManager.hockeyTeams[currentTeamIndex].players[i];
                menuEntries.Add(new MenuEntry(playerInfo.number.ToString() + " " + playerInfo.firstName + " " + playerInfo.lastName + ", " + HockeyTeamManagement.PlayerInformation.gamePositions[playerInfo.position]));
            }

            //Set the event so when selected the next view is loaded
            foreach (MenuEntry entry in menuEntries)
            {
                entry.Selected += EditPlayerSelected;
            }
        }

        /// <summary>
        /// Fills in the latest texts and positions of the menu entries on the current page.
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            // Only entries on the current page are placed, starting at (128, 200) and stacked by
            // their height.
            Vector2 position = new Vector2(128, 200);

            // Integer division gives the first entry of the page. For example, selectedEntry 23
            // gives 20, so entries 20 to 29 are shown.
            int page = selectedEntry / entriesPerPage * entriesPerPage;
            // Cuts the last page short at the entry count.
            int lastEntry = (int)MathHelper.Min(page + entriesPerPage, menuEntries.Count);
            for (int i = page; i < lastEntry; i++)
            {
                HockeyTeamManagement.PlayerInformation playerInfo = Program.teamManager.hockeyTeams[currentTeamIndex].players[i];
                // The text is rebuilt on every layout, so edits made on the player screen show up
                // on return.
                menuEntries[i].Text = playerInfo.number.ToString() + " " + playerInfo.firstName + " " + playerInfo.lastName + ", " + HockeyTeamManagement.PlayerInformation.gamePositions[playerInfo.position];
                MenuEntry menuEntry = menuEntries[i];

                menuEntry.Position = position;

                position.Y += menuEntry.GetHeight(this);
            }

        }

        /// <summary>
        /// Draws the menu entries of the current page.
        /// </summary>
        public override void DrawMenuEntries(GameTime gameTime)
        {
            int page = selectedEntry / entriesPerPage * entriesPerPage;
            int lastEntry = (int)MathHelper.Min(page + entriesPerPage, menuEntries.Count);
            for (int i = page; i < lastEntry; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }
        }

        void EditPlayerSelected(object sender, PlayerIndexEventArgs e)
        {
            // selectedEntry is passed as the player index; this works because entries match
            // players one to one.
            ScreenManager.AddScreen(new EditPlayerScreen(currentTeamIndex,this.selectedEntry), e.PlayerIndex);
        }
    }
}
