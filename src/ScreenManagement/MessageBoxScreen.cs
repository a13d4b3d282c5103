/*
 * Shows a popup that centres a message over the dimmed screens beneath it and reports whether the
 * player accepted. The constructor fixes the text, optionally adding the OK and CANCEL lines, and
 * marks the screen as a popup so the screens beneath keep drawing. LoadContent must run before
 * Draw, because Draw uses the gradient texture. HandleInput reads Program.inputState for each
 * input slot, raises Accepted on a new A or Enter press, and exits on either accept or cancel.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HockeyAction.ScreenManagement
{
    /// <summary>
    /// A popup message box that dims the screens beneath it. A or Enter raises Accepted and
    /// closes it; B or Escape closes it.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        string message;
        Texture2D gradientTexture;

        public event EventHandler<PlayerIndexEventArgs> Accepted;

        public MessageBoxScreen(string message)
            : this(message, true)
        {
        }

        public MessageBoxScreen(string message, bool includeUsageText)
        {
            const string usageText = "\nA / ENTER = OK" +
                                     "\nB / ESC = CANCEL";

            // With includeUsageText true, the two usage lines follow the message on new lines and
            // are measured and boxed with it.
            this.message = includeUsageText ? message + usageText : message;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            gradientTexture = ScreenManager.Game.Content.Load<Texture2D>("MenuTextures/gradient");
        }

        public override void HandleInput()
        {
            for (int input = 0; input < Program.inputState.MAX_INPUTS; input++)
            {
                PlayerIndex playerIndex = (PlayerIndex)input;

                // With a controlling player only that player's input answers the box.
                if (ControllingPlayer.HasValue && ControllingPlayer.Value != playerIndex)
                    continue;

                // A is checked before B, so if both are pressed in the same frame, Accepted wins.
                // The return stops later slots from acting on a box that is already exiting.
                if (IsNewPress(playerIndex, Buttons.A, Keys.Enter))
                {
                    if (Accepted != null)
                        Accepted(this, new PlayerIndexEventArgs(playerIndex));

                    ExitScreen();
                    return;
                }

                if (IsNewPress(playerIndex, Buttons.B, Keys.Escape))
                {
                    ExitScreen();
                    return;
                }
            }
        }

        /// <summary>
        /// True only on the frame a button or key goes from up to down, so holding it does not
        /// repeat the action. Slot i's keyboard state is read alongside its gamepad.
        /// </summary>
        static bool IsNewPress(PlayerIndex playerIndex, Buttons button, Keys key)
        {
            InputState input = Program.inputState;
            int i = (int)playerIndex;

            return (input.currentGamePadStates[i].IsButtonDown(button) && input.previousGamePadStates[i].IsButtonUp(button)) ||
                   (input.currentKeyboardStates[i].IsKeyDown(key) && input.previousKeyboardStates[i].IsKeyUp(key));
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font18Regular;

            // Dims the screens beneath to at most two thirds black: fully on gives 0.667, and at
            // half transition it gives 0.333.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // Centres the text. For example, on a 1280x720 viewport with text measuring 400x100,
            // the text starts at (440,310), and the background rectangle below is (408,294) with
            // size 464x132.
            Vector2 textPosition = (viewportSize - textSize) / 2;

            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                                                          (int)textSize.X + 64, (int)textSize.Y + 32);

            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.End();
        }
    }
}
