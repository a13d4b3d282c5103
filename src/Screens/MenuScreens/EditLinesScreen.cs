/*
 * Lets the user assign roster players to the 17 lineup slots of one team: two goalies, two players
 * on each of three defence lines and three on each of three forward lines. playerSelection
 * switches between two modes. In slot mode, menuEntries shows who is in each slot next to the
 * parallel lineHeadings labels. Choosing a slot switches to roster mode, where playerMenuEntries
 * lists every player, and choosing a player writes that player's index into the slot and switches
 * back. Both modes show ten entries per page around the current selection. Changes go straight
 * into the team object, and this screen does not write them to storage.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using HockeyAction.ScreenManagement;
using Microsoft.Xna.Framework.Storage;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.DataStorage;

namespace HockeyAction.Screens.MenuScreens
{
    public class EditLinesScreen : MenuScreen
    {
        /// <summary>
        /// Taken from Program.teamManager when the screen is built; PlayerSelected edits it and
        /// UpdateMenuEntryText reads every slot text from it.
        /// </summary>
        HockeyTeam currentHockeyTeam;

        MenuEntry[] playerMenuEntries;

        /// <summary>
        /// Entries shown per page in both modes; with 17 slots the slot list has two pages, slots 0
        /// to 9 and 10 to 16.
        /// </summary>
        int entriesPerPage = 10;
        /// <summary>
        /// Parallel to menuEntries by index: a label at the first slot of each group and an empty
        /// entry for the others. Both lists must keep 17 entries in the order UpdateMenuEntryText
        /// and PlayerSelected use.
        /// </summary>
        MenuEntry[] lineHeadings = new MenuEntry[17];

        /// <summary>
        /// Index into playerMenuEntries and team.players. It is not reset when roster mode closes,
        /// so the roster reopens at the last player chosen.
        /// </summary>
        int selectedPlayer = 0;

        /// <summary>
        /// False shows the slot list and true the roster; it decides which input, layout and draw
        /// branch runs.
        /// </summary>
        bool playerSelection = false;

        public EditLinesScreen(int teamIndex)
            : base("EDIT LINES")
        {
            currentHockeyTeam = Program.teamManager.hockeyTeams[teamIndex];

            PlayerInformation thisPlayer = null;

            lineHeadings[0] = new MenuEntry("GOALIES");
            lineHeadings[1] = new MenuEntry("");

            lineHeadings[2] = new MenuEntry("DEFENCE LINE 1");
            lineHeadings[3] = new MenuEntry("");

            lineHeadings[4] = new MenuEntry("DEFENCE LINE 2");
            lineHeadings[5] = new MenuEntry("");

            lineHeadings[6] = new MenuEntry("DEFENCE LINE 3");
            lineHeadings[7] = new MenuEntry("");

            lineHeadings[8] = new MenuEntry("FORWARD LINE 1");
            lineHeadings[9] = new MenuEntry("");
            lineHeadings[10] = new MenuEntry("");

            lineHeadings[11] = new MenuEntry("FORWARD LINE 2");
            lineHeadings[12] = new MenuEntry("");
            lineHeadings[13] = new MenuEntry("");

            lineHeadings[14] = new MenuEntry("FORWARD LINE 3");
            lineHeadings[15] = new MenuEntry("");
            lineHeadings[16] = new MenuEntry("");

            // One empty slot entry per heading is added before UpdateMenuEntryText runs, because
            // that method writes into menuEntries by index and would fail on a shorter list.
            for (int lineIterator = 0; lineIterator < lineHeadings.Length; lineIterator++)
            {
                menuEntries.Add(new MenuEntry(""));
            }

            UpdateMenuEntryText();

            foreach (MenuEntry thisEntry in menuEntries)
            {
                // A slot entry only switches to roster mode; which slot changes is read later from
                // selectedEntry.
                thisEntry.Selected += LineMemberSelected;
            }

            playerMenuEntries = new MenuEntry[currentHockeyTeam.players.Length];

            for (int playerMenuEntriesIterator = 0; playerMenuEntriesIterator < currentHockeyTeam.players.Length; playerMenuEntriesIterator++)
            {
                thisPlayer = currentHockeyTeam.players[playerMenuEntriesIterator];
                // Roster text is the number, first and last name, then the position name looked up
                // in PlayerInformation.gamePositions by the player's position byte.
                playerMenuEntries[playerMenuEntriesIterator] = new MenuEntry(thisPlayer.number.ToString() + " " + thisPlayer.firstName + " " + thisPlayer.lastName + ", " + PlayerInformation.gamePositions[thisPlayer.position]);
            }

            foreach (MenuEntry thisEntry in playerMenuEntries)
            {
                // Selecting a roster entry goes to PlayerSelected, the same path the A button and
                // Enter take in RespondToInput.
                thisEntry.Selected += PlayerSelected;
            }

        }

        /// <summary>
        /// In slot mode the base menu navigation handles input. In roster mode a key acts only on
        /// the frame it goes down (down now, up in the previous state), so holding a direction
        /// moves one step. Returns whether any input was handled.
        /// </summary>
        public override bool RespondToInput(PlayerIndex playerIndex)
        {
            bool responded = false;
            if (!playerSelection)
            {
                if (MenuUp(playerIndex))
                    responded = true;
                if (MenuDown(playerIndex))
                    responded = true;

                if (Select(playerIndex))
                    responded = true;
                else if (Cancel(playerIndex))
                    responded = true;
            }
            else if (playerSelection)
            {
                if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.LeftThumbstickUp) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.LeftThumbstickUp)) ||
                    (Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadUp) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.DPadUp)) ||
                    (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Up) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Up)))
                {
                    // Wraps around: from 0, Up gives -1, which becomes the last roster index.
                    selectedPlayer--; 
                    if (selectedPlayer < 0)
                        selectedPlayer = playerMenuEntries.Length - 1;

                    responded = true;
                }

                if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.LeftThumbstickDown) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.LeftThumbstickDown)) ||
                    (Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadDown) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.DPadDown)) ||
                    (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Down) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Down)))                   
                {
                    selectedPlayer++;
                    if (selectedPlayer >= playerMenuEntries.Length)
                        selectedPlayer = 0;

                    responded = true;
                }

                if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.A) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.A)) ||
                    (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Enter) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Enter)))                   
                {
                    // Calls PlayerSelected directly, so the slot chosen earlier, still held in
                    // selectedEntry, receives selectedPlayer.
                    PlayerSelected(playerMenuEntries[selectedPlayer], new PlayerIndexEventArgs(playerIndex));
                    responded = true;
                }
                else if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.B) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.B)) ||
                    (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Escape) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Escape)))               
                {
                    // Leaves roster mode without changing the slot.
                    playerSelection = false;
                    responded = true;
                }
            }

            return responded;
        }

        /// <summary>
        /// Slot mode places the slot entries at x 428 and their labels at x 128, both starting at y
        /// 200 and moving down by each entry's height. Roster mode places players at x 128. Only
        /// entries on the current page get positions.
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            Vector2 position;
            int firstEntry, lastEntry;
            MenuEntry selectedMenuEntry;

            if (!playerSelection)
            {
                // Text is refreshed on every layout pass, so a slot shows its new player as soon
                // as roster mode closes.
                UpdateMenuEntryText();
                position = new Vector2(428, 200);

                // Integer division rounds down to the page start: selectedEntry 13 gives (13 / 10)
                // * 10 = 10, and lastEntry = min(20, 17) = 17, so slots 10 to 16 are laid out.
                firstEntry = (selectedEntry / entriesPerPage) * entriesPerPage;
                lastEntry = (int)MathHelper.Min(firstEntry + entriesPerPage, menuEntries.Count);

                for (int menuEntryIterator = firstEntry; menuEntryIterator < lastEntry; menuEntryIterator++)
                {
                    selectedMenuEntry = menuEntries[menuEntryIterator];
                    selectedMenuEntry.Position = position;
                    position.Y += selectedMenuEntry.GetHeight(this);
                }

                position = new Vector2(128, 200);

                // Uses the same index range on lineHeadings, so labels follow their slots row by
                // row.
                for (int menuEntryIterator = firstEntry; menuEntryIterator < lastEntry; menuEntryIterator++)
                {
                    selectedMenuEntry = lineHeadings[menuEntryIterator];
                    selectedMenuEntry.Position = position;
                    position.Y += selectedMenuEntry.GetHeight(this);
                }
            }
            else if (playerSelection)
            {
                if (playerSelection)
                {
                    position = new Vector2(128, 200);

                    // Same paging over the roster: selectedPlayer 23 shows players 20 to 29, or up
                    // to the last player if there are fewer.
                    firstEntry = (selectedPlayer / entriesPerPage) * entriesPerPage;
                    lastEntry = (int)MathHelper.Min(firstEntry + entriesPerPage, playerMenuEntries.Length);

                    for (int menuEntryIterator = firstEntry; menuEntryIterator < lastEntry; menuEntryIterator++)
                    {
                        selectedMenuEntry = playerMenuEntries[menuEntryIterator];
                        selectedMenuEntry.Position = position;
                        position.Y += selectedMenuEntry.GetHeight(this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes the slot texts in a fixed order: goalies, then each defence line left and right,
        /// then each forward line left, centre and right, giving indexes 0 to 1, 2 to 7 and 8 to
        /// 16. Each slot stores a roster index, so every stored value must be a valid index into
        /// players.
        /// </summary>
        void UpdateMenuEntryText()
        {
            PlayerInformation playerSlot = null;

            int currentEntry = 0, goalieIterator = 0, defenceIterator = 0, forwardIterator = 0;

            for (; goalieIterator < currentHockeyTeam.goalies.Length; goalieIterator++)
            {
                playerSlot = currentHockeyTeam.players[currentHockeyTeam.goalies[goalieIterator]];
                // Same text format as the roster entries.
                menuEntries[currentEntry++].Text = playerSlot.number.ToString() + " " + playerSlot.firstName + " " + playerSlot.lastName + ", " + PlayerInformation.gamePositions[playerSlot.position];
            }

            for (; defenceIterator < currentHockeyTeam.defenceLines.Length; defenceIterator++)
            {
                playerSlot = currentHockeyTeam.players[currentHockeyTeam.defenceLines[defenceIterator].leftDefence];
                menuEntries[currentEntry++].Text = playerSlot.number.ToString() + " " + playerSlot.firstName + " " + playerSlot.lastName + ", " + PlayerInformation.gamePositions[playerSlot.position];

                playerSlot = currentHockeyTeam.players[currentHockeyTeam.defenceLines[defenceIterator].rightDefence];
                menuEntries[currentEntry++].Text = playerSlot.number.ToString() + " " + playerSlot.firstName + " " + playerSlot.lastName + ", " + PlayerInformation.gamePositions[playerSlot.position];
            }

            for (; forwardIterator < currentHockeyTeam.forwardLines.Length; forwardIterator++)
            {
                playerSlot = currentHockeyTeam.players[currentHockeyTeam.forwardLines[forwardIterator].leftForward];
                menuEntries[currentEntry++].Text = playerSlot.number.ToString() + " " + playerSlot.firstName + " " + playerSlot.lastName + ", " + PlayerInformation.gamePositions[playerSlot.position];

                playerSlot = currentHockeyTeam.players[currentHockeyTeam.forwardLines[forwardIterator].center];
                menuEntries[currentEntry++].Text = playerSlot.number.ToString() + " " + playerSlot.firstName + " " + playerSlot.lastName + ", " + PlayerInformation.gamePositions[playerSlot.position];

                playerSlot = currentHockeyTeam.players[currentHockeyTeam.forwardLines[forwardIterator].rightForward];
                menuEntries[currentEntry++].Text = playerSlot.number.ToString() + " " + playerSlot.firstName + " " + playerSlot.lastName + ", " + PlayerInformation.gamePositions[playerSlot.position];
            }
        }

        /// <summary>
        /// Draws only the current page. In slot mode the highlighted slot is drawn as selected and
        /// the labels never are; in roster mode the highlight follows selectedPlayer. Highlights
        /// appear only while IsActive is true.
        /// </summary>
        public override void DrawMenuEntries(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font18Bold;

            int firstEntry, lastEntry;
            MenuEntry selectedMenuEntry;
            bool isEntrySelected;

            if (!playerSelection)
            {
                firstEntry = (selectedEntry / entriesPerPage) * entriesPerPage;
                lastEntry = (int)MathHelper.Min(firstEntry + entriesPerPage, menuEntries.Count);

                for (int menuEntryIterator = firstEntry; menuEntryIterator < lastEntry; menuEntryIterator++)
                {
                    selectedMenuEntry = menuEntries[menuEntryIterator];
                    isEntrySelected = IsActive && (menuEntryIterator == selectedEntry);
                    selectedMenuEntry.Draw(this, isEntrySelected, gameTime);
                }

                for (int menuEntryIterator = firstEntry; menuEntryIterator < lastEntry; menuEntryIterator++)
                {
                    selectedMenuEntry = lineHeadings[menuEntryIterator];
                    selectedMenuEntry.Draw(this, false, gameTime);
                }
            }
            else if (playerSelection)
            {
                if (playerSelection)
                {
                    firstEntry = (selectedPlayer / entriesPerPage) * entriesPerPage;
                    lastEntry = (int)MathHelper.Min(firstEntry + entriesPerPage, playerMenuEntries.Length);

                    for (int menuEntryIterator = firstEntry; menuEntryIterator < lastEntry; menuEntryIterator++)
                    {
                        selectedMenuEntry = playerMenuEntries[menuEntryIterator];
                        isEntrySelected = IsActive && (menuEntryIterator == selectedPlayer);
                        selectedMenuEntry.Draw(this, isEntrySelected, gameTime);
                    }
                }
            }
        }

        /// <summary>
        /// Only switches mode; the slot to edit stays in selectedEntry, which PlayerSelected reads.
        /// </summary>
        void LineMemberSelected(object sender, PlayerIndexEventArgs e)
        {
            playerSelection = true;
        }

        /// <summary>
        /// Maps selectedEntry to the slot it displays, in the same order UpdateMenuEntryText uses:
        /// choosing slot 9 with player 5 highlighted sets forwardLines[0].center to 5. Goalies take
        /// the int index as it is, and line fields take it cast to a byte. It always returns to
        /// slot mode, and an index outside 0 to 16 changes nothing.
        /// </summary>
        void PlayerSelected(object sender, PlayerIndexEventArgs e)
        {
            switch(selectedEntry)
            {
                case 0:
                    currentHockeyTeam.goalies[0] = selectedPlayer;
                    break;
                case 1:
                    currentHockeyTeam.goalies[1] = selectedPlayer;
                    break;
                case 2:
                    currentHockeyTeam.defenceLines[0].leftDefence = (byte)selectedPlayer;
                    break;
                case 3:
                    currentHockeyTeam.defenceLines[0].rightDefence = (byte)selectedPlayer;
                    break;
                case 4:
                    currentHockeyTeam.defenceLines[1].leftDefence = (byte)selectedPlayer;
                    break;
                case 5:
                    currentHockeyTeam.defenceLines[1].rightDefence = (byte)selectedPlayer;
                    break;
                case 6:
                    currentHockeyTeam.defenceLines[2].leftDefence = (byte)selectedPlayer;
                    break;
                case 7:
                    currentHockeyTeam.defenceLines[2].rightDefence = (byte)selectedPlayer;
                    break;
                case 8:
                    currentHockeyTeam.forwardLines[0].leftForward = (byte)selectedPlayer;
                    break;
                case 9:
                    currentHockeyTeam.forwardLines[0].center = (byte)selectedPlayer;
                    break;
                case 10:
                    currentHockeyTeam.forwardLines[0].rightForward = (byte)selectedPlayer;
                    break;
                case 11:
                    currentHockeyTeam.forwardLines[1].leftForward = (byte)selectedPlayer;
                    break;
                case 12:
                    currentHockeyTeam.forwardLines[1].center = (byte)selectedPlayer;
                    break;
                case 13:
                    currentHockeyTeam.forwardLines[1].rightForward = (byte)selectedPlayer;
                    break;
                case 14:
                    currentHockeyTeam.forwardLines[2].leftForward = (byte)selectedPlayer;
                    break;
                case 15:
                    currentHockeyTeam.forwardLines[2].center = (byte)selectedPlayer;
                    break;
                case 16:
                    currentHockeyTeam.forwardLines[2].rightForward = (byte)selectedPlayer;
                    break;            
            }

            playerSelection = false;
        }
    }
}
