/*
 * Provides a base menu screen: a list of entries, a selected index, and per-player input checks
 * that move the selection, pick an entry or back out. HandleInput tries one player or each input
 * in turn, and RespondToInput fans out to MenuUp, MenuDown, Select and Cancel, which compare this
 * frame's and last frame's pad and keyboard states from Program.inputState so a held button acts
 * once. Selecting hands off to the chosen MenuEntry, and cancelling exits the screen. Draw lays
 * the entries out in a vertical list, then paints a title band and a bottom button panel sized for
 * a 1280 by 720 screen, fading everything with TransitionAlpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace HockeyAction.ScreenManagement
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Constants

        /// <summary>
        /// Left edge shared by the entry list, the title text and the first button prompt.
        /// </summary>
        public const short X_OFFSET = 128;
        /// <summary>
        /// Evaluates to 72, half of the 144 rows left when 576 is taken from 720.
        /// </summary>
        public const short Y_OFFSET = (720 - 576) / 2;

        #endregion
        
        #region Fields

        /// <summary>
        /// Entries in display and navigation order, filled by derived screens such as the settings
        /// screen; selectedEntry is an index into this list.
        /// </summary>
        public List<MenuEntry> menuEntries = new List<MenuEntry>();
        
        /// <summary>
        /// Index into menuEntries; Up and Down wrap it around and Select uses it directly, so it
        /// must stay in range whenever the list has entries.
        /// </summary>
        public int selectedEntry = 0;
        string menuTitle;

        /// <summary>
        /// A content manager owned by this screen, so UnloadContent frees only the textures loaded
        /// here, not the fonts and blank texture the screen manager loads through Game.Content.
        /// </summary>
        ContentManager content;
        Texture2D puckTexture;
        
        Texture2D aButtonTexture, bButtonTexture, enterButtonTexture, escapeButtonTexture;
        public Texture2D xButtonTexture, yButtonTexture, xKeyButtonTexture, zKeyButtonTexture;
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // Half a second to fade in and half to fade out; every draw call below scales its
            // colour by TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        
        public override void LoadContent()
        {
            // Created only on the first load, so loading again reuses the same manager instead of
            // leaving a second one holding textures.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            aButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonA");
            bButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonB");
            xButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonX");
            yButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonY");
            enterButtonTexture = content.Load<Texture2D>("MenuTextures/enterKey");
            escapeButtonTexture = content.Load<Texture2D>("MenuTextures/escapeKey");
            xKeyButtonTexture = content.Load<Texture2D>("MenuTextures/xKey");
            zKeyButtonTexture = content.Load<Texture2D>("MenuTextures/zKey");
            puckTexture = content.Load<Texture2D>("MenuTextures/puckOnFire");
        }

        public override void UnloadContent()
        {
            // Releases every texture loaded through content above; the fields still refer to them,
            // so LoadContent must run again before the next Draw.
            content.Unload();
        }

        #region Handle Input

        /// <summary>
        /// Responds to user input
        /// </summary>
        public override void HandleInput()
        {
            // With a controlling player set, only that player's pad and keyboard state is read.
            if (ControllingPlayer.HasValue)
            {
                // Respond to input from only the controlling player.
                RespondToInput(ControllingPlayer.Value);
            }
            else
            {
                // Input not limited to one player
                for (int input = 0; input < Program.inputState.MAX_INPUTS; input++)
                {
                    // Break out after the first input respond so 
                    // multiple menu actions don't occur with analog input
                    if (RespondToInput((PlayerIndex)input))
                    {
                        // For example, if players one and two both press down in the same frame,
                        // only player one's move is applied.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Up and Down are both tested, so pressing both in one frame moves away and back to the
        /// same entry; Select is tested before Cancel, and when it fires, Cancel is skipped that
        /// frame.
        /// </summary>
        public virtual bool RespondToInput(PlayerIndex playerIndex)
        {
            bool handledInput = false;

            if (MenuUp(playerIndex))
                handledInput = true;

            if (MenuDown(playerIndex))
                handledInput = true;
            
            if (Select(playerIndex))
                handledInput = true;
            else if (Cancel(playerIndex))
                handledInput = true;

            return handledInput;
        }

        public virtual bool MenuUp(PlayerIndex playerIndex)
        {
            // Each check needs the button down now and up last frame, so holding it moves one step
            // until it is released and pressed again.
            bool bInput = false;
            // Move to the previous menu entry?
            if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.LeftThumbstickUp) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.LeftThumbstickUp)) ||
                (Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadUp) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.DPadUp))||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Up) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Up)))
            {
                selectedEntry--;

                // Wraps from the first entry to the last; with an empty list this yields -1.
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;

                bInput = true;
            }
            return bInput;
        }

        public virtual bool MenuDown(PlayerIndex playerIndex)
        {
            bool bInput = false;
            // Move to the next menu entry?
            if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.LeftThumbstickDown) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.LeftThumbstickDown)) ||
                (Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.DPadDown) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.DPadDown)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Down) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Down)))
            {
                selectedEntry++;

                // Wraps from the last entry back to the first, e.g. with six entries index 5 goes
                // to 6 and then to 0.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                bInput = true;
            }
            return bInput;
        }

        public virtual bool Select(PlayerIndex playerIndex)
        {
            bool bInput = false;
            // A or Enter on a fresh press; the thumbstick and D-pad are not read here.
            if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.A) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.A)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Enter) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Enter)))
            {
                // Indexes menuEntries with selectedEntry, so this needs at least one entry.
                OnSelectEntry(selectedEntry, playerIndex);
                bInput = true;
            }
            return bInput;
        }

        public virtual bool Cancel(PlayerIndex playerIndex)
        {
            bool bInput = false;
            // B or Escape, also on a fresh press only, goes to the overridable OnCancel.
            if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.B) && Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.B)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Escape) && Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Escape)))
            {
                OnCancel(playerIndex);
                bInput = true;
            }
            return bInput;
        }

        

        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // Hands the choice to the MenuEntry at that index, along with the player who made it.
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            // By default backing out starts the screen's exit; derived screens can override this
            // to do something first.
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Matches the sender and PlayerIndexEventArgs shape of an entry handler, so a return
            // entry can take the same path as pressing B or Escape.
            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// Allows the screen the chance to position the menu entries. By default
        /// all menu entries are lined up in a vertical list.
        /// </summary>
        protected virtual void UpdateMenuEntryLocations()
        {
            // The first entry sits at y 200, and each following one is placed below the previous
            // by its height, e.g. heights of 30 give 200, 230 and 260.
            Vector2 position = new Vector2(X_OFFSET, 200);
            
            // update each menu entry's location in turn
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                menuEntry.Position = position;
                
                position.Y += menuEntry.GetHeight(this);
            }
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // When IsActive is false no entry is passed as selected, so nothing is marked
                // while the screen lacks focus.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // make sure our entries are in the right place before we draw them
            UpdateMenuEntryLocations();

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont titleFont = ScreenManager.font36Bold;
            SpriteFont buttonFont = ScreenManager.font18Regular;
            Texture2D blank = ScreenManager.blankTexture;

            // One batch covers entries, title and button panel; entries go first, so the title
            // band, drawn later, paints over any entry that reaches up into it.
            spriteBatch.Begin();

            DrawMenuEntries(gameTime);

            #region Title
            // Draw the title header and main bar
            Vector2 titleTextPosition = new Vector2(X_OFFSET + 25, 82);
            Vector2 titleTextOrigin = new Vector2(0, 0);
            Color titleColor = Color.White * TransitionAlpha;
            // The title band is a red line over rows 68 to 72, a black bar over 73 to 144 and a
            // red line over 145 to 149, across the full 1280 width.
            spriteBatch.Draw(blank, new Rectangle(0, 68, 1280, 5), Color.Red * TransitionAlpha);
            spriteBatch.Draw(blank, new Rectangle(0, 73, 1280, 72), Color.Black * TransitionAlpha);
            spriteBatch.Draw(blank, new Rectangle(0, 145, 1280, 5), Color.Red * TransitionAlpha);

            // The 128-pixel puck image at y 40 reaches down to 168, overlapping both red lines of
            // the band.
            spriteBatch.Draw(puckTexture, new Rectangle(96, 40, 128, 128), Color.White * TransitionAlpha);

            // Shadow
            spriteBatch.DrawString(titleFont, menuTitle, new Vector2(titleTextPosition.X + 1, titleTextPosition.Y + 1), Color.DarkGray * TransitionAlpha, 0, titleTextOrigin, 1f, SpriteEffects.None, 0);
            // Text Fill
            spriteBatch.DrawString(titleFont, menuTitle, titleTextPosition, titleColor, 0, titleTextOrigin, 1f, SpriteEffects.None, 0);
            #endregion

            #region Button Panel
            // Bottom panel: a red line from 600 and a black block from 605 that reaches 720, the
            // bottom edge of the assumed screen height.
            spriteBatch.Draw(blank, new Rectangle(0, 600, 1280, 5), Color.Red * TransitionAlpha);
            spriteBatch.Draw(blank, new Rectangle(0, 605, 1280, 115), Color.Black * TransitionAlpha);

            DrawButtonPanel();
            #endregion

            spriteBatch.End();
        }


        /// <summary>
        /// Helper draws the menu entries.
        /// </summary>
        public virtual void DrawMenuEntries(GameTime gameTime)
        {
            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // Uses the same selection rule as Update, so what is drawn agrees with the update
                // state.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, isSelected, gameTime);
            }
        }

        public virtual void DrawButtonPanel()
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font = ScreenManager.font18Regular;

            float scale = 1.0f;
            string select = "SELECT";
            string back = "BACK";

            // Left edge of the B prompt: 200 plus the measured width of the SELECT label plus 5,
            // so if SELECT measures 80 pixels the B icon starts at x 285.
            float widthToText = 200 + (font.MeasureString(select).X * scale) + 5;

            // The 1280 - 1280 term is zero, so the A icon starts at X_OFFSET, 128, and its label
            // at 168.
            spriteBatch.Draw(aButtonTexture, new Rectangle((X_OFFSET + (1280 - 1280)), 606, 32, 32), Color.White * TransitionAlpha);
            // Each label is drawn twice, dark gray one pixel down and right, then white, giving
            // the same drop shadow as the title.
            spriteBatch.DrawString(font, select, new Vector2((X_OFFSET + (1280 - 1280)) + 41, 608), Color.DarkGray * TransitionAlpha, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, select, new Vector2((X_OFFSET + (1280 - 1280)) + 40, 607), Color.White * TransitionAlpha, 0, Vector2.Zero, scale, SpriteEffects.None, 0);

            // Unlike the A prompt, this position is absolute and does not include X_OFFSET.
            spriteBatch.Draw(bButtonTexture, new Rectangle((int)widthToText, 606, 32, 32), Color.White * TransitionAlpha);
            spriteBatch.DrawString(font, back, new Vector2(widthToText + 41, 608), Color.DarkGray * TransitionAlpha, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, back, new Vector2(widthToText + 40, 607), Color.White * TransitionAlpha, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
        }

        #endregion
    }
}
