/*
 * Lets a user rename or renumber one player of one team. The constructor looks up the player by
 * team and player index and wires three menu entries. Each entry opens the Guide's on-screen
 * keyboard prefilled with the current value, and the matching callback cleans the text and stores
 * it into currentPlayer. A header line showing number, names and position is drawn above the menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using HockeyAction.Models;
using HockeyAction.ScreenManagement;
using HockeyAction.HockeyTeamManagement;

namespace HockeyAction.Screens.MenuScreens
{
    /// <summary>
    /// Lets the user change a player's number, first name and last name.
    /// </summary>
    public class EditPlayerScreen : MenuScreen
    {
        /// <summary>
        /// The callbacks write to this and the header reads from it every frame, so edits show up
        /// once the dialog closes.
        /// </summary>
        PlayerInformation currentPlayer;
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public EditPlayerScreen(int teamIndex, int playerIndex)
            : base("EDIT PLAYER")
        {
            // Both indices must be in range for the team list and that team's players, or
            // construction throws.
            currentPlayer = Program.teamManager.hockeyTeams[teamIndex].players[playerIndex];
            // Create our menu entries.
            MenuEntry editPlayerNumberEntry = new MenuEntry("EDIT PLAYER NUMBER");
            MenuEntry editPlayerFirstNameEntry = new MenuEntry("EDIT PLAYER FIRST NAME");
            MenuEntry editPlayerLastNameEntry = new MenuEntry("EDIT PLAYER LAST NAME");

            // Hook up menu event handlers.
            editPlayerNumberEntry.Selected += EditPlayerNumberSelected;
            editPlayerFirstNameEntry.Selected += EditPlayerFirstNameSelected;
            editPlayerLastNameEntry.Selected += EditPlayerLastNameSelected;

            // Add entries to the menu.
            menuEntries.Add(editPlayerNumberEntry);
            menuEntries.Add(editPlayerFirstNameEntry);
            menuEntries.Add(editPlayerLastNameEntry);
        }

        /// <summary>
        /// Entries are stacked downward from (128, 280), each moved by the previous entry's height.
        /// This keeps them below the header drawn at y = 200.
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            // The menu starts at a fixed position.
            Vector2 position = new Vector2(128f, 280f);

            // update each menu entry's location in turn
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                menuEntry.Position = position;

                // move down for the next entry the size of this entry
                position.Y += menuEntry.GetHeight(this);
            }
        }

        public override void DrawMenuEntries(GameTime gameTime)
        {
            // Draw each menu entry in turn.
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font28bold = ScreenManager.font28Bold;

            // The position field indexes gamePositions directly, so it must be a valid index into
            // that array.
            string title = currentPlayer.number.ToString() + " " + currentPlayer.firstName + " " + currentPlayer.lastName + ", " + PlayerInformation.gamePositions[currentPlayer.position];

            // Drawn twice: gray offset by 2 pixels as a shadow, then white on top. Both fade with
            // TransitionAlpha.
            spriteBatch.DrawString(font28bold,
                title,
                new Vector2(128 + 2, 200 + 2),
                Color.Gray * TransitionAlpha);

            spriteBatch.DrawString(font28bold,
                title,
                new Vector2(128, 200),
                Color.White * TransitionAlpha);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                // An entry is highlighted only while this screen is active, so a covering dialog
                // removes the highlight.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }
        }
        #endregion





        #region Handle Input

        /// <summary>
        /// Passing e.PlayerIndex ties the keyboard dialog to the controller that made the
        /// selection.
        /// </summary>
        void EditPlayerNumberSelected(object sender, PlayerIndexEventArgs e)
        {
            Guide.BeginShowKeyboardInput(e.PlayerIndex,
                 "EDIT PLAYER NUMBER",
                 "Enter a new number for the player (Between 0 and 999)",
                 currentPlayer.number.ToString(),
                 ChangePlayerNumber, null);
        }

        void EditPlayerFirstNameSelected(object sender, PlayerIndexEventArgs e)
        {
            Guide.BeginShowKeyboardInput(e.PlayerIndex,
                 "EDIT PLAYER FIRST NAME",
                 "Enter a new first name for the player (Max 12 characters)",
                 currentPlayer.firstName,
                 ChangePlayerFirstName, null);
        }

        void EditPlayerLastNameSelected(object sender, PlayerIndexEventArgs e)
        {
            Guide.BeginShowKeyboardInput(e.PlayerIndex,
                 "EDIT PLAYER LAST NAME",
                 "Enter a new last name for the player (Max 12 characters)",
                 currentPlayer.lastName,
                 ChangePlayerLastName, null);
        }

        /// <summary>
        /// Event handler for when the user changes the player number.
        /// </summary>
        void ChangePlayerNumber(IAsyncResult result)
        {
            // A null result means the dialog was cancelled, and the player is left unchanged.
            string text = Guide.EndShowKeyboardInput(result);

            if (text != null)
            {
                int num = 0;
                // A failed parse leaves num at 0, so "12a" or a value too large for int stores 0.
                int.TryParse(text, out num);
                // Clamped to 0–999; for example "1500" becomes 999 and "-5" becomes 0.
                if (num > 999) num = 999;
                if (num < 0) num = 0;
                currentPlayer.number = num;
            }
        }

        /// <summary>
        /// Event handler for when the user changes the player first name.
        /// </summary>
        void ChangePlayerFirstName(IAsyncResult result)
        {
            string text = Guide.EndShowKeyboardInput(result);

            if (text != null)
            {
                // Keeps at most the first 12 characters, so a 13-letter name loses its last
                // letter.
                char[] name = text.ToCharArray();
                string finalname = string.Empty;
                for (int i = 0; i < name.Length; i++)
                {
                    if (i < 12)
                    {
                        finalname += name[i].ToString();
                    }
                    else
                    {
                        break;
                    }
                }
                // An empty entry becomes "A", so the stored name is never empty. Whitespace-only
                // text is kept as typed.
                if (name.Length < 1)
                    finalname += "A";
                currentPlayer.firstName = finalname;
            }
        }

        /// <summary>
        /// Event handler for when the user changes the player last name.
        /// </summary>
        void ChangePlayerLastName(IAsyncResult result)
        {
            // Same trimming and empty-name rule as the first name, applied to lastName.
            string text = Guide.EndShowKeyboardInput(result);

            if (text != null)
            {
                char[] name = text.ToCharArray();
                string finalname = string.Empty;
                for (int i = 0; i < name.Length; i++)
                {
                    if (i < 12)
                    {
                        finalname += name[i].ToString();
                    }
                    else
                    {
                        break;
                    }
                }
                if (name.Length < 1)
                    finalname += "A";
                currentPlayer.lastName = finalname;
            }
        }
        #endregion
    }
}
