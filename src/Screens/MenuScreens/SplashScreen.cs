/*
 * Plays the opening splash sequence and then hands over to the menus. Update counts elapsed
 * milliseconds, fades the first image, plays a sound once and exits after 8000 ms; once the exit
 * transition completes it adds the background and main menu screens. Draw layers the first image
 * and a caption over the second image only during the first 4200 ms.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HockeyAction.ScreenManagement;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace HockeyAction.Screens.MenuScreens
{
    public class SplashScreen : GameScreen
    {
        #region Fields

        const float splashScreenDuration = 8000;

        ContentManager content;

        Texture2D splashScreenTextureOne;
        Texture2D splashScreenTextureTwo;
        bool skateSoundPlayed = false;
        /// <summary>
        /// Opacity of the first image and caption, lowered by 0.0003 per update rather than per
        /// elapsed time; at 60 updates a second it is about 0.92 when those layers stop drawing at
        /// 4.2 s.
        /// </summary>
        float alphaTransition = 1;

        float durationCounter = 0;

        #endregion

        #region Constructor

        public SplashScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Methods

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            splashScreenTextureOne = content.Load<Texture2D>("MenuTextures/companySplashScreen");
            splashScreenTextureTwo = content.Load<Texture2D>("MenuTextures/hockeySplashScreen");
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!IsExiting)
            {
                // Milliseconds is the millisecond component of the frame time, which equals the
                // whole elapsed time for frames shorter than one second.
                durationCounter += gameTime.ElapsedGameTime.Milliseconds;

                if (alphaTransition > 0)
                    alphaTransition -= 0.0003f;

                if (durationCounter >= splashScreenDuration)
                {
                    ExitScreen();
                }

                // skateSoundPlayed makes the cue play only once, on the first update past 3500 ms.
                if (durationCounter > 3500 && !skateSoundPlayed)
                {
                    Program.soundBank.PlayCue("SkateAndStop");
                    skateSoundPlayed = true;
                }
            }
            else
            {
                // When the screen has finished transitioning off
                // load the main menu screen
                if (TransitionPosition == 1.0f)
                {
                    // Runs only once TransitionPosition is exactly 1.0, fully transitioned off;
                    // the new screens get no controlling player.
                    ScreenManager.AddScreen(new BackgroundScreen(), null);
                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font36Bold;

            spriteBatch.Begin();

            spriteBatch.Draw(splashScreenTextureTwo, new Rectangle(0, 0, 1280, 720), new Color(255, 255, 255) * TransitionAlpha);

            if (durationCounter < 4200)
            {
                // The first image is drawn after the second so it covers it; both are scaled to
                // the full 1280 by 720 screen.
                spriteBatch.Draw(splashScreenTextureOne, new Rectangle(0, 0, 1280, 720), new Color(255,255,255) * alphaTransition);

                // Half the measured text size as origin centres the caption on (640, 420).
                spriteBatch.DrawString(font, "PRESENTS", new Vector2(640, 420), Color.Gray * alphaTransition, 0,
                    font.MeasureString("PRESENTS") / 2, 1.0f, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
