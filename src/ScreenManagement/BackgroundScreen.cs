using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Net;
using HockeyAction.ScreenManagement;

namespace HockeyAction.ScreenManagement
{
    /// <summary>
    /// Kind of like the MenuScreen we plan to be the background for all the other menus.
    /// </summary>
    public class BackgroundScreen : GameScreen
    {
        #region Fields

        ContentManager content;

        Texture2D backgroundTexture;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            // Half-second fade in and out, matching the menus that are drawn over this backdrop.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads graphics content for this screen. This uses its own ContentManager,
        /// so the content is released again when the screen is unloaded.
        /// </summary>
        public override void LoadContent()
        {
            // The manager is kept between loads, so a reload reuses it instead of leaving the old
            // one orphaned.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            // The texture belongs to this screen's own manager, so it lives only as long as this
            // screen.
            backgroundTexture = content.Load<Texture2D>("MenuTextures/menuBackground");
        }


        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            // This releases the backdrop texture. Draw must not run after this until LoadContent
            // is called again.
            content.Unload();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of this menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Always call the base class method!
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Draws this menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The font is fetched but not used in this method.
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            SpriteFont font = ScreenManager.font18Regular;

            spriteBatch.Begin();
            // Tinting every channel by TransitionAlpha fades the picture to and from black during
            // transitions instead of making it transparent.
            spriteBatch.Draw(backgroundTexture, fullscreen,
                             new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha));
            spriteBatch.End();
        }

        #endregion
    }
}
