/*
 * Fills the shared information-screen layout with an about page. The constructor sets the title
 * and a multi-line message, LoadSpecificContent adds one image through the base class's content
 * manager, and DrawSpecificInformation places the message, a text line and that image between the
 * header and footer bands that InformationScreen draws.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using HockeyAction.ScreenManagement;

namespace HockeyAction.Screens.MenuScreens
{
    public class AboutUsScreen : InformationScreen
    {
        #region Fields

        Texture2D urlImage;

        #endregion

        #region Constructor

        public AboutUsScreen()
        {
            title = "ABOUT US";
            // Line breaks are embedded with Environment.NewLine because DrawString renders the
            // message as given and does not wrap it.
            message =
                "Brightfield Studio is a accounting and programming" + Environment.NewLine + 
                "company that only consist of one person. I am an accountant" + Environment.NewLine + 
                "that started to learn programming in the beginning of 2011," + Environment.NewLine + 
                "I have worked a little bit with html and visual basic before" + Environment.NewLine + 
                "but that was mostly by copy and paste. I think that it is" + Environment.NewLine + 
                "fun to make games and I want to continue with that, together" + Environment.NewLine + 
                "with one or two employees." + 
                Environment.NewLine + 
                Environment.NewLine + 
                "Thank you for taking interest in this game, you" + Environment.NewLine +
                "can contact us and like the game on facebook.";
        }

        public override void LoadSpecificContent()
        {
            // Runs from InformationScreen.LoadContent after the shared textures load, so content
            // already exists here.
            urlImage = content.Load<Texture2D>("MenuTextures/qrcode");
        }

        public override void DrawSpecificInformation(SpriteBatch spriteBatch, SpriteFont font)
        {
            // The message uses this smaller bold font instead of the font passed in, which is used
            // only for the single text line below it.
            SpriteFont font2 = ScreenManager.font18Bold;

                        spriteBatch.DrawString(font2, message, new Vector2(X_OFFSET + 6, 173),
                Color.DarkGray * TransitionAlpha, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font2, message, new Vector2(X_OFFSET + 5, 172),
                Color.White * TransitionAlpha, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, "www.hockeygame.example", new Vector2(X_OFFSET + 7, 526),
                Color.DarkGray * TransitionAlpha, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, "www.hockeygame.example", new Vector2(X_OFFSET + 6, 525),
                Color.White * TransitionAlpha, 0, new Vector2(0, 0), 1.0f, SpriteEffects.None, 0);

            // The image's left edge is 1280 - 128 - 342 = 810, so the 120-pixel square spans x 810
            // to 930 and y 429 to 549.
            spriteBatch.Draw(urlImage, new Rectangle(1280 - X_OFFSET - 342, 429, 120, 120), Color.White * TransitionAlpha);
        }
    }
    #endregion
}
