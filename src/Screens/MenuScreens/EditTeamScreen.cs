using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using HockeyAction.ScreenManagement;
using HockeyAction.GameLogicManagers;

namespace HockeyAction.Screens.MenuScreens
{
    /// <summary>
    /// Menu for editing one team, chosen by its index in Program.teamManager.hockeyTeams.
    /// </summary>
    public class EditTeamScreen : MenuScreen
    {
        int currentTeamIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        public EditTeamScreen(int teamIndex)
            : base("EDIT TEAM")
        {
            currentTeamIndex = teamIndex;

            //Create the menu items
            MenuEntry editNameMenuEntry = new MenuEntry("EDIT TEAM NAME");
            MenuEntry editAbbreviationMenuEntry = new MenuEntry("EDIT TEAM ABBREVIATION");
            MenuEntry editPlayersMenuEntry = new MenuEntry("EDIT PLAYERS");
            MenuEntry editLinesMenuEntry = new MenuEntry("EDIT LINES");

            //Hook up menu event handlers
            editNameMenuEntry.Selected += EditTeamNameSelected;
            editAbbreviationMenuEntry.Selected += EditTeamAbbreviationSelected;
            editPlayersMenuEntry.Selected += EditPlayersSelected;
            editLinesMenuEntry.Selected += EditLinesSelected;

            //Add the menu items to the menu
            menuEntries.Add(editNameMenuEntry);
            menuEntries.Add(editAbbreviationMenuEntry);
            menuEntries.Add(editPlayersMenuEntry);
            menuEntries.Add(editLinesMenuEntry);            
        }

        /// <summary>
        /// Updates the menu entries
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            //Calculate the startng point for the first menu item
            Vector2 position = new Vector2(128, 280);
            
            //Go through each menu item to create the menu
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                menuEntry.Position = position;

                position.Y += menuEntry.GetHeight(this);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void DrawMenuEntries(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font28Bold;

            // Header reads as name plus abbreviation in brackets; the gray copy drawn 2 pixels
            // offset acts as a drop shadow under the white text.
            string teamNameString = Program.teamManager.hockeyTeams[currentTeamIndex].teamName + " (" + Program.teamManager.hockeyTeams[currentTeamIndex].teamAbbreviation + ")";

            spriteBatch.DrawString(font, teamNameString, new Vector2(130, 202), Color.Gray * TransitionAlpha);
            spriteBatch.DrawString(font, teamNameString, new Vector2(128, 200), Color.White * TransitionAlpha);
                        
            //Go through each menu item to create the menu
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Event handler for when the Edit team name menu entry is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditTeamNameSelected(object sender, PlayerIndexEventArgs e)
        {
            // The keyboard dialog is asynchronous; ChangeTeamName runs later, when the dialog
            // closes.
            Guide.BeginShowKeyboardInput(e.PlayerIndex, "EDIT TEAM NAME", "Enter a new name for the team (Max 25 characters)", Program.teamManager.hockeyTeams[currentTeamIndex].teamName, ChangeTeamName, null);
        }

        /// <summary>
        /// Event handler for when the Edit team abbreviation menu entry is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditTeamAbbreviationSelected(object sender, PlayerIndexEventArgs e)
        {
            Guide.BeginShowKeyboardInput(e.PlayerIndex, "EDIT TEAM ABBREVIATION", "Enter a new abbreviation for the team (3 characters)", Program.teamManager.hockeyTeams[currentTeamIndex].teamAbbreviation, ChangeTeamAbbreviation, null);
        }

        /// <summary>
        /// Event handler for when the Edit players menu entry is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditPlayersSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new EditPlayersScreen(currentTeamIndex), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Edit lines menu entry is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditLinesSelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new EditLinesScreen(currentTeamIndex), e.PlayerIndex);
        }

        /// <summary>
        /// Change the name of the team
        /// </summary>
        private void ChangeTeamName(IAsyncResult result)
        {
            // A null result means the dialog was cancelled, and the name is left unchanged.
            string text = Guide.EndShowKeyboardInput(result);

            if (text != null)
            {
                char[] charArray = text.ToCharArray();
                string newTeamName = string.Empty;

                // Keeps at most the first 25 characters; for example, 30 typed characters are cut
                // to 25.
                for (int i = 0; i < charArray.Length; i++)
                {
                    if (i < 25)
                    {
                        newTeamName += charArray[i].ToString();
                    }
                    else
                    {
                        break;
                    }
                }

                // An empty entry becomes "@" so the name is never an empty string.
                if (charArray.Length < 1) newTeamName += "@";

                Program.teamManager.hockeyTeams[currentTeamIndex].teamName = newTeamName;
            }
        }

        /// <summary>
        /// Change the abbreviation of the team
        /// </summary>
        private void ChangeTeamAbbreviation(IAsyncResult result)
        {
            string text = Guide.EndShowKeyboardInput(result);

            if (text != null)
            {
                char[] charArray = text.ToCharArray();
                string newTeamAbbreviation = string.Empty;

                // Keeps at most 3 characters, then pads shorter input with "@" up to 3: "NY"
                // becomes "NY@" and an empty entry becomes "@@@".
                for (int i = 0; i < charArray.Length; i++)
                {
                    if (i < 3)
                    {
                        newTeamAbbreviation += charArray[i].ToString();
                    }
                    else
                    {
                        break;
                    }
                }

                if (charArray.Length < 1) newTeamAbbreviation += "@@@";
                else if (charArray.Length < 2) newTeamAbbreviation += "@@";
                else if (charArray.Length < 3) newTeamAbbreviation += "@";

                Program.teamManager.hockeyTeams[currentTeamIndex].teamAbbreviation = newTeamAbbreviation;
            }
        }
    }
}
