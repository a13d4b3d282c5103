/*
 * Queues formatted notifications, ages them each frame and draws the live ones stacked from the
 * top-right corner. ShowMessage appends to the list, Update adds elapsed game time to each entry
 * and drops those older than messageDuration, and Draw reads the same list; all three hold
 * syncObject, so the list is never changed while another call walks it. LoadContent must run
 * before Draw, because it creates spriteBatch and font.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace HockeyAction.Networking
{
    /// <summary>
    /// Shows short notifications (a gamer joined or left, the session ended) over every screen.
    /// LoadingScreen also updates and draws it from its worker thread, so the queue is locked.
    /// </summary>
    public class MessageDisplayComponent : DrawableGameComponent, IMessageDisplay
    {
        static readonly TimeSpan messageDuration = TimeSpan.FromSeconds(3);

        SpriteBatch spriteBatch;
        SpriteFont font;

        List<NotificationMessage> messages = new List<NotificationMessage>();
        readonly object syncObject = new object();

        class NotificationMessage
        {
            public string Text;
            public TimeSpan Age;
        }

        public MessageDisplayComponent(Game game)
            : base(game)
        {
            game.Services.AddService(typeof(IMessageDisplay), this);
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = Game.Content.Load<SpriteFont>("Fonts/font14Normal");
        }

        public void ShowMessage(string message, params object[] parameters)
        {
            lock (syncObject)
            {
                // string.Format runs before Add, so a format error throws without queuing
                // anything; ShowMessage("{0} LEFT", "Player2") queues "Player2 LEFT".
                messages.Add(new NotificationMessage { Text = string.Format(message, parameters) });
            }
        }

        public override void Update(GameTime gameTime)
        {
            lock (syncObject)
            {
                foreach (NotificationMessage message in messages)
                    message.Age += gameTime.ElapsedGameTime;

                // The test is strictly greater, so a message aged exactly three seconds stays one
                // more frame with alpha 0.
                messages.RemoveAll(message => message.Age > messageDuration);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            lock (syncObject)
            {
                // Returning inside the lock still releases it, and skipping Begin avoids an empty
                // batch.
                if (messages.Count == 0)
                    return;

                // 48 pixels in from the right edge and 48 down; each text is moved left by its
                // measured width, so the lines are right-aligned.
                Vector2 position = new Vector2(GraphicsDevice.Viewport.Width - 48, 48);

                spriteBatch.Begin();

                // The fade is the remaining time times two, capped at 1: at age 2.75 seconds alpha
                // is 0.25 × 2 = 0.5, and below 2.5 seconds it stays 1.
                foreach (NotificationMessage message in messages)
                {
                    // Each message fades out over its last half second.
                    float alpha = (float)Math.Min(1, (messageDuration - message.Age).TotalSeconds * 2);
                    Vector2 size = font.MeasureString(message.Text);

                    // The black copy is drawn first, one pixel down and right, so it shows as a
                    // shadow under the white text.
                    spriteBatch.DrawString(font, message.Text, position - new Vector2(size.X, 0) + Vector2.One, Color.Black * alpha);
                    spriteBatch.DrawString(font, message.Text, position - new Vector2(size.X, 0), Color.White * alpha);

                    // Later messages go one line lower, so the newest is at the bottom.
                    position.Y += font.LineSpacing;
                }

                spriteBatch.End();
            }
        }
    }
}
