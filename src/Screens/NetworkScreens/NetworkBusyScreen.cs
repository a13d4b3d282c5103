/*
 * A popup screen that polls an IAsyncResult on every Update while drawing a message and a spinning
 * icon. When the operation reports completion, the screen raises OperationCompleted with that same
 * result, begins exiting and clears its reference. Draw centres the text and icon inside a
 * gradient box that fades with TransitionAlpha. LoadContent must run before Draw, because Draw
 * reads the icon texture's size.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using HockeyAction.ScreenManagement;


namespace HockeyAction.Screens.NetworkScreens
{
    /// <summary>
    /// Helper screen shown when a time consuming network operation is in progress, to
    /// disable user interaction while the backend is busy.
    /// </summary>
    public class NetworkBusyScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Set to null once completion has been handled, which is how Update avoids reporting it
        /// twice.
        /// </summary>
        IAsyncResult asyncResult;

        Texture2D gradientTexture;
        Texture2D rotatingTexture;

        #endregion

        #region Events


        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;


        #endregion

        #region Initialization


        public NetworkBusyScreen(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.1);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("MenuTextures/gradient");
            rotatingTexture = content.Load<Texture2D>("MenuTextures/hockeyStick");
        }

        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Has the operation completed?
            if ((asyncResult != null) && asyncResult.IsCompleted)
            {
                if (OperationCompleted != null)
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));

                ExitScreen();
                // Clearing the reference keeps the completion check false on any later Update
                // while the screen transitions off, so handlers run once.
                asyncResult = null;
            }
        }


        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font18Bold;

            string message = Resources.NetworkBusy;

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);

            // A square size taken from the texture width alone: a 64-pixel-wide texture counts as
            // 64 by 64.
            Vector2 iconSize = new Vector2(rotatingTexture.Width);

            textSize.X = Math.Max(textSize.X, iconSize.X);
            // For example, text measuring 200 by 30 with a 64-pixel icon gives a block 200 wide
            // and 30 + 64 + 16 = 110 tall.
            textSize.Y += iconSize.Y + 16;

            // Center the text in the viewport.
            Vector2 textOrigin = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            Rectangle backgroundRectangle = new Rectangle((int)textOrigin.X - 32,
                                                          (int)textOrigin.Y - 16,
                                                          (int)textSize.X + 64,
                                                          (int)textSize.Y + 32);

            Color backgroundShade = Color.White * TransitionAlpha;

            spriteBatch.Begin();

            spriteBatch.Draw(gradientTexture, backgroundRectangle, backgroundShade);

            spriteBatch.DrawString(font, message, textOrigin + new Vector2(1f, 1f), Color.Gray);
            spriteBatch.DrawString(font, message, textOrigin, backgroundShade);

            // Draw the spinner, rotating it based on the current gameplay time.
            float rotation = (float)gameTime.TotalGameTime.TotalSeconds * 3f;
            
            // With that example, the icon centre sits 100 right of textOrigin and 110 - 32 - 15 =
            // 63 down. The icon then spans 31 to 95, just below the 30-pixel text.
            Vector2 iconOrigin = new Vector2(textOrigin.X + textSize.X / 2,
                                            textOrigin.Y + textSize.Y - iconSize.Y / 2 - 15);

            // The rotation is in radians at 3 per second, about one turn every 2.1 seconds. Using
            // iconSize / 2 as the origin spins the icon around its own centre.
            spriteBatch.Draw(rotatingTexture, iconOrigin, null, backgroundShade, rotation,
                                                      iconSize / 2, 1f, SpriteEffects.None, 0);

            spriteBatch.End();
        }


        #endregion
    }
}
