/*
 * Base for full-screen text pages that close on B or Escape. LoadContent creates a content manager
 * once, loads the three textures every page uses, then calls LoadSpecificContent for the subclass;
 * UnloadContent releases everything that manager loaded, subclass content included. Draw opens one
 * sprite batch, lets the subclass draw its body through DrawSpecificInformation, then paints
 * header and footer bands, puck, title and exit hint over it, all faded by TransitionAlpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using HockeyAction.ScreenManagement;

namespace HockeyAction.Screens.MenuScreens
{
    public abstract class InformationScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Pixel offsets on a 1280-wide screen; header bands, puck, title and footer hint positions
        /// in Draw are derived from them.
        /// </summary>
        public const int X_OFFSET = 128;
        public const int Y_OFFSET = 72;

        public ContentManager content;
        public string title;
        public string message;
        public Texture2D bButtonTexture;
        public Texture2D escapeButtonTexture;
        public Texture2D puckTexture;

        #endregion

        #region Constructors

        public InformationScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Methods

        public override void LoadContent()
        {
            // The manager is created only on the first load, so a later load reuses it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            bButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonB");
            escapeButtonTexture = content.Load<Texture2D>("MenuTextures/escapeKey");
            puckTexture = content.Load<Texture2D>("MenuTextures/puckOnFire");

            LoadSpecificContent();
        }

        public virtual void LoadSpecificContent()
        {
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput()
        {
            // Without a controlling player no input is read, so the screen cannot be closed from
            // here.
            if (ControllingPlayer != null)
            {
                PlayerIndex playerIndex = (PlayerIndex)ControllingPlayer;

                // The button or key must be down now and up in the previous state, so holding it
                // fires the cancel once rather than on every frame.
                if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.B) &&
                    Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.B)) ||
                    (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Escape) &&
                    Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Escape)))
                {
                    HandleMenuCancel();
                }
            }
        }

        private void HandleMenuCancel()
        {
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font36Bold;
            SpriteFont font2 = ScreenManager.font18Regular;
            Texture2D blankTexture = ScreenManager.blankTexture;

            spriteBatch.Begin();

            // With X_OFFSET 128 and Y_OFFSET 72 the title starts at (153, 82), inside the black
            // header band drawn below from y 73 to 144 between 5-pixel red lines at y 68 and 145;
            // its shadow is the same text one pixel right and down.
            Vector2 menuTitlePosition = new Vector2(X_OFFSET + 25, Y_OFFSET + 10);
            Vector2 origin = new Vector2(0, 0);
            Color titleColor = new Color(255, 255, 255) * TransitionAlpha;
            float titleScale = 1.0f;

            // The subclass body is drawn first, so the bands drawn after it cover anything that
            // runs into the header or footer areas.
            DrawSpecificInformation(spriteBatch, font2);

            // Upper red border
            spriteBatch.Draw(blankTexture, new Rectangle(0, (Y_OFFSET - 4), 1280, 5),
                Color.Red * TransitionAlpha);

            // Black screen background for the header
            spriteBatch.Draw(blankTexture, new Rectangle(0, (Y_OFFSET + 1), 1280, Y_OFFSET),
                Color.Black * TransitionAlpha);

            // Lower red border
            spriteBatch.Draw(blankTexture, new Rectangle(0, 2 * Y_OFFSET + 1, 1280, 5),
                Color.Red * TransitionAlpha);

            // Puck
            spriteBatch.Draw(puckTexture, new Rectangle(Y_OFFSET + 24, Y_OFFSET - 32, X_OFFSET, X_OFFSET), Color.White * TransitionAlpha);

            // Shadow
            spriteBatch.DrawString(font, title, new Vector2(menuTitlePosition.X + 1, menuTitlePosition.Y + 1),
                Color.DarkGray * TransitionAlpha, 0, origin, titleScale, SpriteEffects.None, 0);

            // the Menu Title
            spriteBatch.DrawString(font, title, menuTitlePosition,
                titleColor, 0, origin, titleScale, SpriteEffects.None, 0);

            // Upper red border
            spriteBatch.Draw(blankTexture, new Rectangle(0, 600, 1280, 5),
                Color.Red * TransitionAlpha);

            // Black screen background for the bottom commands
            spriteBatch.Draw(blankTexture, new Rectangle(0, 605, 1280, 115),
                Color.Black * TransitionAlpha);

            float commandScale = 1.0f;
            string commands = "EXIT FROM THIS SCREEN";

            // The back button for the menu
            spriteBatch.Draw(bButtonTexture, new Rectangle(X_OFFSET, 606, 32, 32),
                Color.White * TransitionAlpha);
            // The hint is drawn twice, dark gray one pixel right and down and then white, beside
            // the B button image at (128, 606).
            spriteBatch.DrawString(font2, commands, new Vector2(X_OFFSET + 41, 608),
                Color.DarkGray * TransitionAlpha, 0, new Vector2(0, 0), commandScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font2, commands, new Vector2(X_OFFSET + 40, 607),
                Color.White * TransitionAlpha, 0, new Vector2(0, 0), commandScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion

        /// <summary>
        /// Draws the subclass body; it runs inside the sprite batch Draw has already begun, so it
        /// must not call Begin or End itself.
        /// </summary>
        public abstract void DrawSpecificInformation(SpriteBatch spriteBatch, SpriteFont font);
    }
}
