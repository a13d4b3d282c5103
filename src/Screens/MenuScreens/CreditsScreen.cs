/*
 * Shows a credits page that scrolls upward on top of the shared information-screen layout. The
 * constructor fills the inherited title and message and starts the text at Y 650. Each Update
 * moves the text up one unit and wraps it back when it has risen far enough.
 * DrawSpecificInformation paints the text twice to give a drop shadow and hides it during
 * transitions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using HockeyAction.ScreenManagement;
using Microsoft.Xna.Framework.Graphics;

namespace HockeyAction.Screens.MenuScreens
{
    public class CreditsScreen : InformationScreen
    {
        private Vector2 textPosition;

        public CreditsScreen()
        {
            title = "CREDITS";

            // The message is a single string with its sections separated by blank lines, so each
            // layer needs only one DrawString call.
            message = "PROGRAMMING" + Environment.NewLine +
                        "Jordan Blake " + Environment.NewLine + Environment.NewLine +
                        "CODE SAMPLES" + Environment.NewLine +
                        "Microsoft (APP HUB) " + Environment.NewLine + Environment.NewLine +
                        "GRAPHICS" + Environment.NewLine +
                        "Jordan Blake " + Environment.NewLine + Environment.NewLine +
                        "TEXTURES" + Environment.NewLine +
                        "ArtistUser01, officialpsds.com" + "/The-Ring-of-Fire-PSD70716.html" + Environment.NewLine +
                        "Spiralgraphics.biz" + Environment.NewLine +
                        "Xbox 360 Controller Button Images (APP HUB)" + Environment.NewLine + Environment.NewLine +
                        "3D MODELS" + Environment.NewLine +
                        "Jordan Blake" + Environment.NewLine + Environment.NewLine +
                        "ANIMATIONS" + Environment.NewLine +
                        "Jordan Blake" + Environment.NewLine + Environment.NewLine +
                        "SOUND" + Environment.NewLine +
                        "Will Never Last by Jamie Holt, freesoundtrackmusic.com" + Environment.NewLine +
                        "Audiomicro.com, sound effects" + Environment.NewLine +
                        "Microsoft SoundLab sample" + Environment.NewLine + Environment.NewLine +
                        "PLAYTESTERS" + Environment.NewLine +
                        "TesterOne" + Environment.NewLine +
                        "Frozen Software" + Environment.NewLine +
                        "TesterTwo" + Environment.NewLine +
                        "Chris Palmer" + Environment.NewLine +
                        "Pat Rivers" + Environment.NewLine + Environment.NewLine +
                        "SPECIAL THANKS TO" + Environment.NewLine +
                        "All the people that have bought this game, thank you!" + Environment.NewLine + Environment.NewLine +
                        "Copyright 2012 Sample Games Studio";

            textPosition = new Vector2(133, 650);
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The scroll speed is set per update, not per elapsed time. Starting at 650, the text
            // takes 1900 steps to reach -1250, and the next update resets it.
            if (textPosition.Y > -1250)
            {
                textPosition.Y -= 1;
            }
            else
            {
                textPosition.Y = 650;
            }
        }

        public override void DrawSpecificInformation(SpriteBatch spriteBatch, SpriteFont font)
        {
            // The bold font from the screen manager is used, and the font parameter is ignored.
            SpriteFont spriteFont = ScreenManager.font18Bold;
            float changeColor = 1;
            // changeColor is either 1 or 0, so the text is fully transparent whenever
            // TransitionAlpha is below 1.
            if (TransitionAlpha < 1)
                changeColor = 0;

            // The dark copy is drawn first, 2 units right and down, so the white copy drawn after
            // it sits on top.
            spriteBatch.DrawString(spriteFont, message, new Vector2(textPosition.X + 2, textPosition.Y + 2), Color.DarkGray * changeColor);
            spriteBatch.DrawString(spriteFont, message, new Vector2(textPosition.X, textPosition.Y), Color.White * changeColor);
        }
    }
}
