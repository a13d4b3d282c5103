/*
 * Shows a settings menu whose entries each cycle one game option held in static Program fields:
 * goalie skill, period length, offside, icing and penalty percentage, plus an entry that leaves
 * the screen. Each change is written to Program at once, so leaving needs no extra save step. Draw
 * adds the current value of each setting in a column at x 628, one row per entry, in the same
 * order as the entries are added.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HockeyAction.ScreenManagement;

namespace HockeyAction.Screens.LobbyScreens
{
    public class GameSettingsScreen : MenuScreen
    {
        #region Fields

        MenuEntry difficultyMenuEntry;

        MenuEntry periodLengthMenuEntry;
        /// <summary>
        /// Minutes per period shown on screen, kept in step with Program.periodLengthMultiplier,
        /// which the handler below derives from it.
        /// </summary>
        int periodLength;

        MenuEntry offsideOnOffMenuEntry;

        MenuEntry icingOnOffEntry;

        MenuEntry penaltiesMenuEntry;

        MenuEntry saveAndExitMenuEntry;
        #endregion

        #region Initialization

        public GameSettingsScreen()
            : base("GAME SETTINGS")
        {
            // Difficulty
            difficultyMenuEntry = new MenuEntry("GOALIE SKILL");
            // Recovers the minutes from the stored multiplier, e.g. a multiplier of 2 gives 10;
            // the cast drops any fraction.
            periodLength = (int)(20 / Program.periodLengthMultiplier);
            periodLengthMenuEntry = new MenuEntry("PERIOD LENGTH (MINUTES)");

            offsideOnOffMenuEntry = new MenuEntry("OFFSIDE");

            icingOnOffEntry = new MenuEntry("ICING");

            penaltiesMenuEntry = new MenuEntry("PENALTIES %");

            // Cancel
            saveAndExitMenuEntry = new MenuEntry("RETURN TO THE LOBBY");

            difficultyMenuEntry.Selected += DifficultyMenuEntrySelected;
            periodLengthMenuEntry.Selected += PeriodLengthMenuEntrySelected;
            offsideOnOffMenuEntry.Selected += OffsideOnOffMenuEntrySelected;
            icingOnOffEntry.Selected += IcingOnOffMenuEntrySelected;
            penaltiesMenuEntry.Selected += PenaltiesMenuEntrySelected;

            saveAndExitMenuEntry.Selected += SaveAndExitMenuEntrySelected;

            // Add entries to the menu.
            menuEntries.Add(difficultyMenuEntry);
            // Order matters: Draw puts the value for the entry at index i on the row 200 plus i
            // line spacings down, so reordering these would put values beside the wrong labels.
            menuEntries.Add(periodLengthMenuEntry);
            menuEntries.Add(offsideOnOffMenuEntry);
            menuEntries.Add(icingOnOffEntry);
            menuEntries.Add(penaltiesMenuEntry);
            menuEntries.Add(saveAndExitMenuEntry);
        }
        #endregion

        public override void Draw(GameTime gameTime)
        {
            // The base draw ends its sprite batch, so the values are drawn in a second batch on
            // top of the finished menu.
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font18Bold;
            int lineSpacing = font.LineSpacing;
            // Used as the text origin, this lifts each value by half a line, with integer
            // division.
            Vector2 padding = new Vector2(0, lineSpacing / 2);
            string offsideValueString = Program.offsideOn ? "ON" : "OFF";
            string icingValueString = Program.icingOn ? "ON" : "OFF";

            spriteBatch.Begin();

            // Row 0 starts at y 200, the same y the base layout gives the first entry; each later
            // row adds one LineSpacing of this bold font.
            spriteBatch.DrawString(font, Program.goalieSkillString[Program.currentSkill], new Vector2(628, 200), Color.White * TransitionAlpha, 0, padding, 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, periodLength + ":00", new Vector2(628, 200 + lineSpacing), Color.White * TransitionAlpha, 0, padding, 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, offsideValueString, new Vector2(628, 200 + (lineSpacing * 2)), Color.White * TransitionAlpha, 0, padding, 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, icingValueString, new Vector2(628, 200 + (lineSpacing * 3)), Color.White * TransitionAlpha, 0, padding, 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, Program.penaltiesInPercent + "", new Vector2(628, 200 + (lineSpacing * 4)), Color.White * TransitionAlpha, 0, padding, 1.0f, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Program.currentSkill++;

            // Wraps past the last name back to 0, keeping currentSkill a valid index for the name
            // lookup in Draw.
            if (Program.currentSkill >= Program.goalieSkillString.Length)
            {
                Program.currentSkill = 0;
            }
        }

        void PeriodLengthMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles 1 through 20; going past 20 returns to 1, never 0, so the division below
            // never divides by zero.
            periodLength++;

            if (periodLength > 20)
                periodLength = 1;

            // The clock runs this many times faster than real time, so a period lasts the
            // minutes shown: 20 minutes stores 1, 10 stores 2, and 7 stores about 2.86.
            Program.periodLengthMultiplier = 20f / periodLength;
        }

        void OffsideOnOffMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Flips the flag on each press.
            Program.offsideOn = !Program.offsideOn ? true : false;
        }

        void IcingOnOffMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Program.icingOn = !Program.icingOn ? true : false;
        }

        void PenaltiesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Steps by 5 and wraps after 100: 95 becomes 100, and 100 becomes 105, which resets to
            // 0.
            Program.penaltiesInPercent += 5;

            if (Program.penaltiesInPercent > 100)
                Program.penaltiesInPercent = 0;
        }

        void SaveAndExitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Takes the same exit path as pressing B or Escape.
            OnCancel(e.PlayerIndex);
        }
    }
}
