/*
 * Draws a fixed two-column table of gamepad controls, with a bold action label on the left and a
 * regular-font instruction on the right. There are nine rows, followed by a footnote. Every piece
 * of text is drawn twice: first in dark gray, offset down and right, and then in white on top,
 * which produces a drop shadow. Both colors are scaled by TransitionAlpha so the table fades with
 * the screen. Instruction texts are held in fields, labels are string literals, and all positions
 * are hard-coded pixel coordinates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;

namespace HockeyAction.Screens.MenuScreens
{
    /// <summary>
    /// This screen shows the gamepad controls of the game.
    /// </summary>
    public class GamePadControlScreen : InformationScreen
    {
        /// <summary>
        /// Right-column instruction texts, one per row. Some rows share wording: face-off and hit
        /// both use the right stick, and change player and pass both use the right trigger.
        /// </summary>
        private string faceOffString = "USE THE RIGHT STICK";
        private string skateString = "USE THE LEFT STICK";
        private string skateFastString = "PRESS THE LEFT STICK BUTTON";
        private string changePlayerString = "PRESS THE RIGHT TRIGGER BUTTON";
        private string hitString = "USE THE RIGHT STICK";
        private string passString = "PRESS THE RIGHT TRIGGER BUTTON";
        /// <summary>
        /// The trailing asterisk on both shot texts refers to the footnote drawn at the bottom of
        /// the table.
        /// </summary>
        private string wristShotString = "RIGHT STICK UP OR RIGHT STICK DOWN *";
        private string slapShotString = "RIGHT STICK UP/DOWN OR RIGHT STICK DOWN/UP IN ORDER *";
        private string pauseString = "PRESS THE START BUTTON";

        /// <summary>
        /// Sets the inherited title and message fields; message is set to an empty string.
        /// </summary>
        public GamePadControlScreen()
        {
            title = "GAMEPAD CONTROL";
            message = "";
        }

        /// <summary>
        /// Nothing is loaded here, because the fonts used for drawing are read from ScreenManager
        /// each time the table is drawn.
        /// </summary>
        public override void LoadSpecificContent()
        {
        }

        /// <summary>
        /// Draws every row with ScreenManager's bold font for labels and its regular font for
        /// instructions.
        /// </summary>
        public override void DrawSpecificInformation(SpriteBatch spriteBatch, SpriteFont font)
        {
            #region Variables

            // Multiplying a Color by a float scales all four channels, so at a TransitionAlpha of
            // 0.5 the white text is drawn at half intensity and half opacity.
            Color shadowGrayColor = Color.DarkGray * TransitionAlpha;
            Color registeredWhiteColor = Color.White * TransitionAlpha;
            // registeredGrayColor has the same value as shadowGrayColor, so the rows that
            // alternate between the two look identical.
            Color registeredGrayColor = Color.DarkGray * TransitionAlpha;
            float scale = 1.0f;
            SpriteFont boldFont = ScreenManager.font18Bold;
            SpriteFont regularFont = ScreenManager.font18Regular;
            
            #endregion

            // The gray copy sits 2 pixels right and 2 pixels down from the white copy at (138,
            // 192). Drawing gray first keeps it underneath; reversing the two calls would put the
            // shadow over the text.
            spriteBatch.DrawString(boldFont, "FACEOFF", new Vector2(140, 194), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "FACEOFF", new Vector2(138, 192), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            // The instruction column starts at x 398, 2 pixels lower than its label, and its
            // shadow is offset by only 1 pixel each way.
            spriteBatch.DrawString(regularFont, faceOffString, new Vector2(399, 195), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, faceOffString, new Vector2(398, 194), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            // Rows step down 35 pixels: label Y goes 192, 227, 262 and on to 472 for the ninth
            // row. A row inserted here would need every later row, and the footnote, moved down by
            // 35.
            spriteBatch.DrawString(boldFont, "SKATE AND AIM", new Vector2(140, 229), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "SKATE AND AIM", new Vector2(138, 227), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, skateString, new Vector2(399, 230), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, skateString, new Vector2(398, 229), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(boldFont, "SKATE FAST", new Vector2(140, 264), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "SKATE FAST", new Vector2(138, 262), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, skateFastString, new Vector2(399, 265), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, skateFastString, new Vector2(398, 264), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(boldFont, "CHANGE PLAYER", new Vector2(140, 299), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "CHANGE PLAYER", new Vector2(138, 297), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, changePlayerString, new Vector2(399, 300), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, changePlayerString, new Vector2(398, 299), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(boldFont, "HIT", new Vector2(140, 334), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "HIT", new Vector2(138, 332), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, hitString, new Vector2(399, 335), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, hitString, new Vector2(398, 334), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(boldFont, "PASS", new Vector2(140, 369), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "PASS", new Vector2(138, 367), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, passString, new Vector2(399, 370), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, passString, new Vector2(398, 369), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(boldFont, "WRIST SHOT", new Vector2(140, 404), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "WRIST SHOT", new Vector2(138, 402), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, wristShotString, new Vector2(399, 405), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, wristShotString, new Vector2(398, 404), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            // The slap-shot row is the only one whose instruction describes a two-step stick
            // motion that must be made in order.
            spriteBatch.DrawString(boldFont, "SLAP SHOT", new Vector2(140, 439), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "SLAP SHOT", new Vector2(138, 437), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, slapShotString, new Vector2(399, 440), registeredGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, slapShotString, new Vector2(398, 439), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(boldFont, "PAUSE", new Vector2(140, 474), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(boldFont, "PAUSE", new Vector2(138, 472), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            spriteBatch.DrawString(regularFont, pauseString, new Vector2(399, 475), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, pauseString, new Vector2(398, 474), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            // The footnote sits 55 pixels below the pause label and uses a 1-pixel shadow, the
            // same as the instruction column.
            spriteBatch.DrawString(regularFont, "* DEPENDS ON THE FACING DIRECTION OF THE HOCKEY PLAYER", new Vector2(139, 528), shadowGrayColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(regularFont, "* DEPENDS ON THE FACING DIRECTION OF THE HOCKEY PLAYER", new Vector2(138, 527), registeredWhiteColor, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }
    }
}
