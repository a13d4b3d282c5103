/*
 * Shows the post-game statistics as six pages, selected by currentGameInformation: team totals,
 * goals by period, penalty events, goal events, and home and away player tables. The four list
 * pages each keep their own cursor. The constructor turns the penalty and goal events into display
 * lines once. HandleInput reads new presses for one player from the shared Program.inputState:
 * left and right cycle the pages with wraparound, and up and down move the current list's cursor
 * by one page. Draw renders only the current page, starting from the page boundary at or below
 * that cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;

using HockeyAction.PlayerProfiles;
using HockeyAction.GameLogicManagers;
using HockeyAction.ScreenManagement;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.Screens.MenuScreens;
using HockeyAction.Screens.LobbyScreens;

namespace HockeyAction.Screens.GameScreens
{
    /// <summary>
    /// Holds no game data itself; it reads totals and player lists from the two profiles and fades
    /// with the menu screen passed to the constructor.
    /// </summary>
    public class GameStatistics
    {
        // Player profiles
        PlayerProfile homeTeam;
        PlayerProfile awayTeam;
        
        GameEventManager gameEvents;
        MenuScreen menuScreen;

        // The font used when drawing text
        SpriteFont font;

        /// <summary>
        /// Page titles; the array length sets how many pages exist and where the wraparound
        /// happens, and Draw prints the title at the current index in the header band.
        /// </summary>
        String[] gameInformation = { "GAME STATISTICS", "PERIOD GOALS", "PENALTIES", "GOALS", "HOME TEAM PLAYER STATISTICS", "AWAY TEAM PLAYER STATISTICS" };
        /// <summary>
        /// Always kept in the range 0 to gameInformation.Length - 1 by the wraparound in
        /// HandleInput.
        /// </summary>
        int currentGameInformation = 0;
        /// <summary>
        /// These four cursors are row indices, not page numbers, so paging steps them by
        /// entriesPerPage and Draw rounds them down to a page start.
        /// </summary>
        int currentPenaltyEvent = 0;
        int currentGoalEvent = 0;
        int currentHomePlayer = 0;
        int currentAwayPlayer = 0;

        /// <summary>
        /// Filled once in the constructor and only read afterwards, by the paging clamps and by
        /// Draw.
        /// </summary>
        List<String> linesPenaltyEvents;
        List<String> linesGoalEvents;

        /// <summary>
        /// Ten rows spaced 30 pixels apart from y 205 put the last row at y 475, inside the gray
        /// body that ends at y 560.
        /// </summary>
        int entriesPerPage = 10;

        public GameStatistics(PlayerProfile homeTeam, PlayerProfile awayTeam, GameEventManager gameEvents, MenuScreen menuScreen, SpriteFont font)
        {
            this.homeTeam = homeTeam;
            this.awayTeam = awayTeam;
            this.gameEvents = gameEvents;
            this.menuScreen = menuScreen;
            this.font = font;

            // Building the wrapped lines here means Draw only indexes into a ready list each
            // frame.
            linesPenaltyEvents = gameEvents.GetGameEventLines(gameEvents.penaltyEvents, this.font, 600);
            linesGoalEvents = gameEvents.GetGameEventLines(gameEvents.goalEvents, this.font, 600);
        }

        /// <summary>
        /// Returns true if any navigation press was seen this frame, even when it changed nothing,
        /// such as paging on a page without a list.
        /// </summary>
        public bool HandleInput(PlayerIndex playerIndex)
        {
            bool keyPressed = false;

            // A press counts only when the button or key is down now and was up last frame, so
            // holding it moves one step, not one step per frame.
            if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.RightThumbstickLeft) &&
                Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.RightThumbstickLeft)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Left) &&
                Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Left)))
            {
                this.currentGameInformation--;

                // Stepping left from the first page wraps to the last, 0 to 5.
                if (this.currentGameInformation < 0)
                    this.currentGameInformation = this.gameInformation.Length - 1;

                keyPressed = true;
            }
            else if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.RightThumbstickRight) &&
                Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.RightThumbstickRight)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Right) &&
                Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Right)))
            {
                this.currentGameInformation++;

                // Stepping right from the last page wraps back to 0.
                if (this.currentGameInformation > this.gameInformation.Length - 1)
                    this.currentGameInformation = 0;

                keyPressed = true;
            }

            // Unlike the left/right pair, this is a separate if, so one frame can both switch
            // pages and scroll; the scroll then applies to the page just selected.
            if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.RightThumbstickUp) &&
                Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.RightThumbstickUp)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.PageUp) &&
                Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.PageUp)))
            {
                // Pages 0 and 1 have no case, so paging there leaves every cursor as it was.
                switch (this.currentGameInformation)
                {
                    // Page up in penalty events
                    case 2:
                        // Example: cursor 23 becomes 13, which Draw shows as rows 10 to 19; cursor
                        // 5 becomes -5 and is clamped to 0.
                        this.currentPenaltyEvent -= this.entriesPerPage;

                        if (this.currentPenaltyEvent < 0)
                            this.currentPenaltyEvent = 0;
                        break;

                    // Page up in goal events
                    case 3:
                        this.currentGoalEvent -= this.entriesPerPage;

                        if (this.currentGoalEvent < 0)
                            this.currentGoalEvent = 0;
                        break;

                    // Page up in home player stats
                    case 4:
                        this.currentHomePlayer -= this.entriesPerPage;

                        if (this.currentHomePlayer < 0)
                            this.currentHomePlayer = 0;
                        break;

                    // Page up in away player stats
                    case 5:
                        this.currentAwayPlayer -= this.entriesPerPage;

                        if (this.currentAwayPlayer < 0)
                            this.currentAwayPlayer = 0;
                        break;
                }

                keyPressed = true;
            }
            else if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.RightThumbstickDown) &&
                Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.RightThumbstickDown)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.PageDown) &&
                Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.PageDown)))
            {
                switch (this.currentGameInformation)
                {
                    // Page down in penalty events
                    case 2:
                        // Example with 23 lines: cursor 15 becomes 25 and is clamped to 22, so
                        // Draw shows rows 20 to 22. With no lines the clamp gives -1, which Draw
                        // truncates to a page start of 0 and draws nothing.
                        this.currentPenaltyEvent += this.entriesPerPage;

                        if (this.currentPenaltyEvent >= this.linesPenaltyEvents.Count)
                            this.currentPenaltyEvent = this.linesPenaltyEvents.Count - 1;
                        break;

                    // Page down in goal events
                    case 3:
                        this.currentGoalEvent += this.entriesPerPage;

                        if (this.currentGoalEvent >= this.linesGoalEvents.Count)
                            this.currentGoalEvent = this.linesGoalEvents.Count - 1;
                        break;

                    // Page down in home player stats
                    case 4:
                        this.currentHomePlayer += this.entriesPerPage;

                        // Clamped against the roster array length rather than a list count; the
                        // same -1 case arises for an empty roster.
                        if (this.currentHomePlayer >= this.homeTeam.hockeyTeam.players.Length)
                            this.currentHomePlayer = this.homeTeam.hockeyTeam.players.Length - 1;
                        break;

                    // Page down in away player stats
                    case 5:
                        this.currentAwayPlayer += this.entriesPerPage;

                        if (this.currentAwayPlayer >= this.awayTeam.hockeyTeam.players.Length)
                            this.currentAwayPlayer = this.awayTeam.hockeyTeam.players.Length - 1;
                        break;
                }

                keyPressed = true;
            }

            // The caller gets the flag; this class takes no other action on a press.
            return keyPressed;
        }
        
        /// <summary>
        /// Draws the game statistics screen
        /// </summary>
        /// <param name="gameTime">Tells previouse and current frame times</param>
        /// <param name="spriteBatch">Draws sprites, fonts, and textures</param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Texture2D frameTexture)
        {
            // This method opens and closes its own sprite batch, so it must be called while no
            // other batch is between Begin and End.
            spriteBatch.Begin();

            // Taking the alpha from the menu screen makes the whole statistics panel fade in and
            // out with that screen's transition.
            float transitionAlpha = this.menuScreen.TransitionAlpha;

            // Multiplying a Color by the alpha scales all four channels, so at alpha 0 every piece
            // drawn below is invisible.
            Color frameColor = Color.Black * transitionAlpha;
            Color borderColor = Color.Red * transitionAlpha;
            Color innerFrameColor = Color.Gray * transitionAlpha;
            Color textColor = Color.White * transitionAlpha;

            // Draw the menu frame for the game statistics screen
            spriteBatch.Draw(frameTexture, new Rectangle(450, 150, 700, 35), frameColor);
            // Panel layout from top: black header 150 to 185, red border to 190, gray body to 560,
            // red border to 565, black footer to 600, all 700 pixels wide from x 450.
            spriteBatch.Draw(frameTexture, new Rectangle(450, 185, 700, 5), borderColor);
            spriteBatch.Draw(frameTexture, new Rectangle(450, 190, 700, 370), innerFrameColor);
            spriteBatch.Draw(frameTexture, new Rectangle(450, 560, 700, 5), borderColor);
            spriteBatch.Draw(frameTexture, new Rectangle(450, 565, 700, 35), frameColor);

            // Team totals page: labels at x 460, home values at x 802 and away values at x 1002,
            // matching the two abbreviations in the header.
            if (this.currentGameInformation == 0)
            {
                spriteBatch.DrawString(this.font, this.gameInformation[this.currentGameInformation], new Vector2(460, 160), textColor);
                spriteBatch.DrawString(this.font, this.homeTeam.hockeyTeam.teamAbbreviation, new Vector2(802, 160), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.hockeyTeam.teamAbbreviation, new Vector2(1002, 160), textColor);

                spriteBatch.DrawString(this.font, "Goals: ", new Vector2(460, 205), textColor);
                spriteBatch.DrawString(this.font, "Shots on goal: ", new Vector2(460, 235), textColor);
                spriteBatch.DrawString(this.font, "Hits: ", new Vector2(460, 265), textColor);
                spriteBatch.DrawString(this.font, "Faceoffs won: ", new Vector2(460, 295), textColor);
                spriteBatch.DrawString(this.font, "Penalty minutes: ", new Vector2(460, 325), textColor);

                spriteBatch.DrawString(this.font, this.homeTeam.goals.ToString(), new Vector2(802, 205), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.goals.ToString(), new Vector2(1002, 205), textColor);
                spriteBatch.DrawString(this.font, this.homeTeam.shotsOnGoal.ToString(), new Vector2(802, 235), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.shotsOnGoal.ToString(), new Vector2(1002, 235), textColor);
                spriteBatch.DrawString(this.font, this.homeTeam.hits.ToString(), new Vector2(802, 265), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.hits.ToString(), new Vector2(1002, 265), textColor);
                spriteBatch.DrawString(this.font, this.homeTeam.faceOffsWon.ToString(), new Vector2(802, 295), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.faceOffsWon.ToString(), new Vector2(1002, 295), textColor);
                // Penalty minutes are shown as whole minutes with ":00" appended, so 4 is drawn as
                // "4:00".
                spriteBatch.DrawString(this.font, this.homeTeam.penaltyMinutes.ToString() + ":00", new Vector2(802, 325), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.penaltyMinutes.ToString() + ":00", new Vector2(1002, 325), textColor);
            }
            else if (this.currentGameInformation == 1)
            {
                spriteBatch.DrawString(this.font, this.gameInformation[this.currentGameInformation], new Vector2(460, 160), textColor);
                spriteBatch.DrawString(this.font, "1", new Vector2(660, 160), textColor);
                spriteBatch.DrawString(this.font, "2", new Vector2(760, 160), textColor);
                spriteBatch.DrawString(this.font, "3", new Vector2(860, 160), textColor);
                spriteBatch.DrawString(this.font, "OT", new Vector2(960, 160), textColor);

                spriteBatch.DrawString(this.font, this.homeTeam.hockeyTeam.teamAbbreviation, new Vector2(460, 205), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.hockeyTeam.teamAbbreviation, new Vector2(460, 235), textColor);

                // Reads periodGoals indices 0 to 3, with index 3 drawn under "OT", so each
                // profile's array needs at least four entries.
                spriteBatch.DrawString(this.font, this.homeTeam.periodGoals[0].ToString(), new Vector2(660, 205), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.periodGoals[0].ToString(), new Vector2(660, 235), textColor);
                spriteBatch.DrawString(this.font, this.homeTeam.periodGoals[1].ToString(), new Vector2(760, 205), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.periodGoals[1].ToString(), new Vector2(760, 235), textColor);
                spriteBatch.DrawString(this.font, this.homeTeam.periodGoals[2].ToString(), new Vector2(860, 205), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.periodGoals[2].ToString(), new Vector2(860, 235), textColor);
                spriteBatch.DrawString(this.font, this.homeTeam.periodGoals[3].ToString(), new Vector2(960, 205), textColor);
                spriteBatch.DrawString(this.font, this.awayTeam.periodGoals[3].ToString(), new Vector2(960, 235), textColor);
            }
            else if (this.currentGameInformation == 2)
            {
                // Penalty events page: one prepared line per row, no column headers.
                spriteBatch.DrawString(font, this.gameInformation[this.currentGameInformation], new Vector2(460, 160), textColor);

                float lineY = 205;

                // Integer division rounds the cursor down to a page start; with cursor 17 and 13
                // lines this gives 10, and lastPenaltyEvent below is min(20, 13) = 13, so rows 10
                // to 12 are drawn.
                int firstPenaltyEvent = this.currentPenaltyEvent / this.entriesPerPage * this.entriesPerPage;
                // MathHelper.Min works on floats, so the result is cast back to an index.
                int lastPenaltyEvent = (int)MathHelper.Min(firstPenaltyEvent + this.entriesPerPage, this.linesPenaltyEvents.Count);

                for (int i = firstPenaltyEvent; i < lastPenaltyEvent; i++)
                {
                    spriteBatch.DrawString(font, this.linesPenaltyEvents[i], new Vector2(460, lineY), textColor);

                    // Fixed 30-pixel row spacing, the same on every list page.
                    lineY += 30;
                }
            }
            else if (this.currentGameInformation == 3)
            {
                spriteBatch.DrawString(font, this.gameInformation[this.currentGameInformation], new Vector2(460, 160), textColor);

                float lineY = 205;

                // Same paging as the penalty page, driven by currentGoalEvent.
                int firstGoalEvent = this.currentGoalEvent / this.entriesPerPage * this.entriesPerPage;
                int lastGoalEvent = (int)MathHelper.Min(firstGoalEvent + this.entriesPerPage, this.linesGoalEvents.Count);

                for (int i = firstGoalEvent; i < lastGoalEvent; i++)
                {
                    spriteBatch.DrawString(font, this.linesGoalEvents[i], new Vector2(460, lineY), textColor);

                    lineY += 30;
                }
            }
            else if (this.currentGameInformation == 4)
            {
                spriteBatch.DrawString(this.font, this.gameInformation[this.currentGameInformation], new Vector2(460, 160), textColor);
                spriteBatch.DrawString(this.font, "POS", new Vector2(860, 160), textColor);
                spriteBatch.DrawString(this.font, "G", new Vector2(960, 160), textColor);
                spriteBatch.DrawString(this.font, "A", new Vector2(1060, 160), textColor);

                float lineY = 205;

                // Same rounding to a page start, bounded by the home roster length instead of a
                // line count.
                int firstHomePlayer = this.currentHomePlayer / this.entriesPerPage * this.entriesPerPage;
                int lastHomePlayer = (int)MathHelper.Min(firstHomePlayer + this.entriesPerPage, this.homeTeam.hockeyTeam.players.Length);

                for (int i = firstHomePlayer; i < lastHomePlayer; i++)
                {
                    // Each row shows number, full name, position, goals and assists, under the
                    // POS, G and A headers drawn above.
                    PlayerInformation currentPlayer = this.homeTeam.hockeyTeam.players[i];

                    spriteBatch.DrawString(this.font, currentPlayer.number.ToString(), new Vector2(460, lineY), textColor);
                    spriteBatch.DrawString(this.font, currentPlayer.firstName + " " + currentPlayer.lastName, new Vector2(510, lineY), textColor);
                    // The position value is used directly as an index into
                    // PlayerInformation.gamePositions, so it must fall within that array.
                    spriteBatch.DrawString(this.font, PlayerInformation.gamePositions[currentPlayer.position], new Vector2(860, lineY), textColor);
                    spriteBatch.DrawString(this.font, currentPlayer.goals.ToString(), new Vector2(960, lineY), textColor);
                    spriteBatch.DrawString(this.font, currentPlayer.assists.ToString(), new Vector2(1060, lineY), textColor);

                    lineY += 30;
                }
            }
            else if (this.currentGameInformation == 5)
            {
                spriteBatch.DrawString(this.font, this.gameInformation[this.currentGameInformation], new Vector2(460, 160), textColor);
                spriteBatch.DrawString(this.font, "POS", new Vector2(860, 160), textColor);
                spriteBatch.DrawString(this.font, "G", new Vector2(960, 160), textColor);
                spriteBatch.DrawString(this.font, "A", new Vector2(1060, 160), textColor);

                float lineY = 205;

                // Mirrors the home page, using currentAwayPlayer and the away roster.
                int firstAwayPlayer = this.currentAwayPlayer / this.entriesPerPage * this.entriesPerPage;
                int lastAwayPlayer = (int)MathHelper.Min(firstAwayPlayer + this.entriesPerPage, this.awayTeam.hockeyTeam.players.Length);

                for (int i = firstAwayPlayer; i < lastAwayPlayer; i++)
                {
                    PlayerInformation currentPlayer = this.awayTeam.hockeyTeam.players[i];

                    spriteBatch.DrawString(this.font, currentPlayer.number.ToString(), new Vector2(460, lineY), textColor);
                    spriteBatch.DrawString(this.font, currentPlayer.firstName + " " + currentPlayer.lastName, new Vector2(510, lineY), textColor);
                    spriteBatch.DrawString(this.font, PlayerInformation.gamePositions[currentPlayer.position], new Vector2(860, lineY), textColor);
                    spriteBatch.DrawString(this.font, currentPlayer.goals.ToString(), new Vector2(960, lineY), textColor);
                    spriteBatch.DrawString(this.font, currentPlayer.assists.ToString(), new Vector2(1060, lineY), textColor);

                    lineY += 30;
                }
            }

            // The navigation hint is drawn in the footer band on every page.
            spriteBatch.DrawString(this.font, "Use the right stick to navigate the statistics", new Vector2(460, 570), textColor);

            // Closes the batch opened at the top, after every page branch has finished drawing.
            spriteBatch.End();
        }
    }
}
