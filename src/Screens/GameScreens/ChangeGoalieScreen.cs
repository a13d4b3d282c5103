/*
 * Lets a player choose which of the team's goalies is current. The constructor adds one menu entry
 * per index in hockeyTeam.goalies, in that order, so the selected entry number indexes goalies
 * directly. Selecting an entry writes that goalie back to the profile. The list is headed by the
 * current goalie, which UpdateMenuEntryLocations re-reads from the profile and DrawMenuEntries
 * prints.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.PlayerProfiles;
using HockeyAction.ScreenManagement;

namespace HockeyAction.Screens.GameScreens
{
    public class ChangeGoalieScreen : MenuScreen
    {
        #region Fields

        PlayerProfile currentPlayerProfile;
        /// <summary>
        /// Record in hockeyTeam.players for the goalie shown as the heading; it is refreshed from
        /// the profile rather than tracked by this screen.
        /// </summary>
        PlayerInformation currentGoalie;

        #endregion

        #region Constructor
        public ChangeGoalieScreen(PlayerProfile playerProfile)
            : base(Resources.ChangeGoalie)
        {
            currentPlayerProfile = playerProfile;

            int currentGoalieIndex = currentPlayerProfile.currentGoalie;
            currentGoalie = currentPlayerProfile.hockeyTeam.players[currentGoalieIndex];

            // goalies holds indices into players, so each entry's text is built from the player
            // record it points at.
            for (int i = 0; i < currentPlayerProfile.hockeyTeam.goalies.Length; i++)
            {
                currentGoalieIndex = currentPlayerProfile.hockeyTeam.goalies[i];
                PlayerInformation goalie = currentPlayerProfile.hockeyTeam.players[currentGoalieIndex];

                menuEntries.Add(new MenuEntry(goalie.number.ToString() + " " + goalie.firstName + " " + goalie.lastName +
                    ", " + PlayerInformation.gamePositions[goalie.position]));
            }

            foreach (MenuEntry menuEntry in menuEntries)
            {
                menuEntry.Selected += ChangeCurrentGoalieSelected;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Re-reads the current goalie before laying out, so a change made by
        /// ChangeCurrentGoalieSelected shows in the heading; entries then stack down from (128,
        /// 280), each placed its own height below the one before.
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            int currentGoalieIndex = currentPlayerProfile.currentGoalie;
            currentGoalie = currentPlayerProfile.hockeyTeam.players[currentGoalieIndex];

            Vector2 position = new Vector2(128, 280);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                menuEntry.Position = position;
                position.Y += menuEntry.GetHeight(this);
            }
        }

        public override void DrawMenuEntries(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font28Bold;

            string currentGoalieString = currentGoalie.number.ToString() + " " + currentGoalie.firstName + " " +
                currentGoalie.lastName + ", " + PlayerInformation.gamePositions[currentGoalie.position];

            // The gray copy 2 pixels right and down, drawn before the white one, gives the heading
            // a drop shadow; both fade with TransitionAlpha.
            spriteBatch.DrawString(font, currentGoalieString, new Vector2(130, 202),
                Color.Gray * TransitionAlpha, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, currentGoalieString, new Vector2(128, 200),
                Color.White * TransitionAlpha, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Event handler for when a goalie menu entry is selected.
        /// </summary>
        void ChangeCurrentGoalieSelected(object sender, PlayerIndexEventArgs e)
        {
            currentPlayerProfile.currentGoalie =
                currentPlayerProfile.hockeyTeam.goalies[selectedEntry];

            // Slot 0 of hockeyPlayers is repointed at the new goalie only while the goalie is not
            // pulled; otherwise only currentGoalie changes and slot 0 keeps its player.
            if (!currentPlayerProfile.isGoaliePulled)
            {
                currentPlayerProfile.hockeyPlayers[0].playerInformationIndex =
                    currentPlayerProfile.hockeyTeam.goalies[selectedEntry];
            }
        }
        #endregion
    }
}
