using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace HockeyAction.ScreenManagement
{
    /// <summary>
    /// One line of a MenuScreen. It raises Selected when the player picks it; the menu draws it
    /// inside its own open SpriteBatch.
    /// </summary>
    public class MenuEntry
    {
        public string Text { get; set; }

        public Vector2 Position { get; set; }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public MenuEntry(string text)
        {
            Text = text;
        }

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws the entry; the highlight comes from isSelected alone and every colour fades with
        /// the screen's transition.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            SpriteBatch spriteBatch = screen.ScreenManager.spriteBatch;
            SpriteFont font = screen.ScreenManager.font18Bold;

            Color color = isSelected ? Color.Yellow : Color.White;

            // The text is centred on Position vertically, like the value columns some menus draw
            // beside their entries.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, Text, Position + new Vector2(1, 1), Color.DarkGray * screen.TransitionAlpha, 0, origin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Text, Position, color * screen.TransitionAlpha, 0, origin, 1.0f, SpriteEffects.None, 0);
        }

        /// <summary>
        /// One line of the menu font, so ten rows starting at y = 200 end above the footer.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.font18Bold.LineSpacing;
        }
    }
}
