/*
 * Shows the lobby of a network session: the selected home and away teams with their jerseys, one
 * controller icon per gamer coloured by readiness, and a footer legend of the buttons. HandleInput
 * passes each local gamer to RespondToInput until one of them responds. A or Enter marks that
 * gamer ready, or, when a ready host presses it again, asks for confirmation before forcing the
 * game to start. B or Escape clears ready, or leaves the session. Draw and isEveryOneReady both
 * expect each gamer's Tag to hold a LobbyPlayerSettings, which gives that gamer's side and ready
 * flag.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using HockeyAction.Networking;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.NetworkScreens;
#endregion

namespace HockeyAction.Screens.LobbyScreens
{
    /// <summary>
    /// Very basic screen shown while waiting for NetworkSession state to change,
    /// for instance while waiting for other players to join and start the game.
    /// </summary>
    public class LobbyScreen : GameScreen
    {
        /// <summary>
        /// Layout grid unit in pixels; most positions below are multiples of these. For example,
        /// the footer starts at 8 * Y_OFFSET = 576.
        /// </summary>
        public const int X_OFFSET = 128;
        public const int Y_OFFSET = 72;

        public NetworkSession networkSession;
        /// <summary>
        /// Index into Program.teamManager.hockeyTeams. The team name is cached from it in the
        /// constructor, but jerseys and name centring are looked up from the index on every draw,
        /// so changing the index also needs selectedHomeTeamName updated.
        /// </summary>
        public int selectedHomeTeam = 0;
        /// <summary>
        /// When true, Draw uses the team's homeJersey texture for this side; otherwise it uses
        /// awayJersey.
        /// </summary>
        public bool homeJerseyHomeTeam = true;
        public int selectedAwayTeam = 1;
        public bool homeJerseyAwayTeam = true;

        ContentManager content;
        public Texture2D aButtonTexture;
        public Texture2D bButtonTexture;
        public Texture2D xButtonTexture;
        public Texture2D yButtonTexture;
        public Texture2D enterButtonTexture;
        public Texture2D escapeButtonTexture;
        public Texture2D xKeyButtonTexture;
        public Texture2D zKeyButtonTexture;
        public Texture2D xboxControllerTexture;
        public Texture2D redFrameTexture;
        public Texture2D puckTexture;
        public String selectedHomeTeamName;
        public String selectedAwayTeamName;

        /// <summary>
        /// Indexed directly by LobbyPlayerSettings.homeAwayTeam in Draw, so that value must be 0, 1
        /// or 2.
        /// </summary>
        private Vector2[] controllerPositions = 
        {
            new Vector2(320, 180),
            new Vector2(608, 180),
            new Vector2(892, 180),
        };

        #region Initialization


        /// <summary>
        /// Constructs a new lobby screen.
        /// </summary>
        public LobbyScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            // Fade-in and fade-out durations; TransitionAlpha, which scales every colour in Draw,
            // follows these.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
            // Uses indices 0 and 1, so the team list must hold at least two teams when this screen
            // is built.
            selectedHomeTeamName = Program.teamManager.hockeyTeams[selectedHomeTeam].teamName;
            selectedAwayTeamName = Program.teamManager.hockeyTeams[selectedAwayTeam].teamName;

            // Resumes menu music only if it exists, is paused and the player has not switched
            // music off.
            if (Program.menuMusic != null && Program.menuMusic.IsPaused && !Program.menuMusicOff)
            {
                Program.menuMusic.Resume();
            }

        }


        /// <summary>
        /// Loads graphics content for this screen, using a ContentManager
        /// owned by this screen.
        /// </summary>
        public override void LoadContent()
        {
            // Create our own content manager, to reload all level assets.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Asset names are relative to the "Content" root given to the screen's own
            // ContentManager.
            aButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonA");
            bButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonB");
            xButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonX");
            yButtonTexture = content.Load<Texture2D>("MenuTextures/xboxControllerButtonY");
            enterButtonTexture = content.Load<Texture2D>("MenuTextures/enterKey");
            escapeButtonTexture = content.Load<Texture2D>("MenuTextures/escapeKey");
            xKeyButtonTexture = content.Load<Texture2D>("MenuTextures/xKey");
            zKeyButtonTexture = content.Load<Texture2D>("MenuTextures/zKey");
            xboxControllerTexture = content.Load<Texture2D>("MenuTextures/xboxController");
            redFrameTexture = content.Load<Texture2D>("MenuTextures/redFrame");
            puckTexture = content.Load<Texture2D>("MenuTextures/puckOnFire");
        }


        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            // Releases every texture loaded above in one call; the texture fields must not be
            // drawn after this.
            content.Unload();
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Handles at most one local gamer per frame: the loop stops at the first gamer whose input
        /// produced an action.
        /// </summary>
        public override void HandleInput()
        {
            // Look up inputs for all local players.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // This index selects the gamer's slot in the per-player gamepad and keyboard state
                // arrays read by RespondToInput.
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;

                if (RespondToInput(gamer, playerIndex))
                    break;
            }
        }

        /// <summary>
        /// Uses edge detection: an action fires only when a button is down this frame and was up
        /// last frame, so holding it triggers once. A or Enter is checked before B or Escape, so
        /// pressing both runs only the select action. Returns true when an action ran, which stops
        /// HandleInput's loop.
        /// </summary>
        public virtual bool RespondToInput(LocalNetworkGamer gamer, PlayerIndex playerIndex)
        {
            bool hasResponded = false;

            if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.A) &&
                Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.A)) ||
                (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Enter) &&
                Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Enter)))
            {
                // Reports the press as handled even when HandleMenuSelect changes nothing, as
                // happens for a non-host who is already ready.
                HandleMenuSelect(gamer);
                hasResponded = true;
            }
            else if ((Program.inputState.currentGamePadStates[(int)playerIndex].IsButtonDown(Buttons.B) &&
                      Program.inputState.previousGamePadStates[(int)playerIndex].IsButtonUp(Buttons.B)) ||
                     (Program.inputState.currentKeyboardStates[(int)playerIndex].IsKeyDown(Keys.Escape) &&
                      Program.inputState.previousKeyboardStates[(int)playerIndex].IsKeyUp(Keys.Escape)))
            {
                HandleMenuCancel(gamer);
                hasResponded = true;
            }

            return hasResponded;
        }

        /// <summary>
        /// Adds nothing beyond the base screen update; readiness and session changes are driven by
        /// input and by the session itself.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Handles the Select menu element.
        /// </summary>
        private void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            // A first press marks the gamer ready. A second press does something only for the
            // host, so a ready guest pressing A again has no effect.
            if (gamer.IsReady == false)
            {
                // If this player isn't ready, toggle their ready state.
                gamer.IsReady = true;
            }
            else
            {
                if (gamer.IsHost)
                {
                    // If player is ready, host can force the game to start.
                    MessageBoxScreen confirmForceStartGame = new MessageBoxScreen(Resources.ConfirmForceStartGame);

                    // Starting is deferred to the accept handler, so declining the box leaves the
                    // session in the lobby.
                    confirmForceStartGame.Accepted += ConfirmStartGameMessageBoxAccepted;

                    // The box is added under the host's own player index.
                    ScreenManager.AddScreen(confirmForceStartGame, gamer.SignedInGamer.PlayerIndex);
                }
            }
        }


        /// <summary>
        /// Handles the Cancel menu element.
        /// </summary>
        private void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            // Mirrors HandleMenuSelect in reverse: the first cancel clears ready, and a cancel
            // while not ready leaves the session.
            if (gamer.IsReady)
            {
                // If this player is ready, toggle their ready state.
                gamer.IsReady = false;
            }
            else
            {
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
                // Leaving is delegated to NetworkSessionComponent together with the screen manager
                // and the gamer's index.
                NetworkSessionComponent.LeaveSession(ScreenManager, playerIndex);
            }
        }

        /// <summary>
        /// Event handler for when the host selects ok on the
        /// "force the game to start?" message box.
        /// </summary>
        private void ConfirmStartGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The session may have left the Lobby state while the box was open, so the game is
            // started only if it is still in the lobby.
            if (networkSession.SessionState == NetworkSessionState.Lobby)
            {
                // Start the game
                networkSession.StartGame();
            }
        }

        /// <summary>
        /// Draws the lobby screen, showing messages that include
        /// the current number of available players.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.spriteBatch;
            SpriteFont font36Bold = ScreenManager.font36Bold;
            SpriteFont font28Regular = ScreenManager.font28Regular;
            SpriteFont font18Regular = ScreenManager.font18Regular;
            Texture2D blankTexture = ScreenManager.blankTexture;
            // Starts blue, and after each gamer it is reset to red, so only the first gamer drawn
            // can be blue. With three unready gamers the colours are blue, red, red; a ready gamer
            // is always green.
            Color gamerColor = Color.Blue * TransitionAlpha;
            
            // Start drawing.
            spriteBatch.Begin();

            // GUI
            // Home / Away controller backgrounds
            spriteBatch.Draw(redFrameTexture, new Rectangle(1 * X_OFFSET + 4, 2 * Y_OFFSET - 2, 440, 420), Color.White * TransitionAlpha);
            // The two frames sit at x = 132 and x = 644, both at y = 142, and are 440 by 420.
            spriteBatch.Draw(redFrameTexture, new Rectangle(5 * X_OFFSET + 4, 2 * Y_OFFSET - 2, 440, 420), Color.White * TransitionAlpha);

            // Counts every gamer drawn so far, on either side, so stacking offsets depend on list
            // order rather than on the count per side.
            int yAdjustment = 0;
            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                // Side and ready flag come from this settings object, not from the NetworkGamer
                // itself.
                LobbyPlayerSettings lobbyData = gamer.Tag as LobbyPlayerSettings;
                if (lobbyData.isReady)
                    gamerColor = Color.Green * TransitionAlpha;
                
                // Players are drawn differently depending on their team side.
                if (lobbyData.homeAwayTeam == 1)
                {
                    // Side 1 stacks its controllers down by 85 pixels per earlier gamer in the
                    // list; the third gamer lands at y = 180 + 2 * 85 = 350. No name label is
                    // drawn for this side.
                    int x = (int)controllerPositions[lobbyData.homeAwayTeam].X;
                    int y = (int)controllerPositions[lobbyData.homeAwayTeam].Y + yAdjustment * 85;
                    spriteBatch.Draw(xboxControllerTexture, new Rectangle(x, y, X_OFFSET / 2, X_OFFSET / 2), gamerColor);
                }
                else
                {
                    // Other sides use a fixed spot, so several gamers with the same side are drawn
                    // on top of each other, each with a name label.
                    int x = (int)controllerPositions[lobbyData.homeAwayTeam].X;
                    int y = (int)controllerPositions[lobbyData.homeAwayTeam].Y;
                    spriteBatch.Draw(xboxControllerTexture, new Rectangle(x, y, X_OFFSET / 2, X_OFFSET / 2), gamerColor);

                    Color shadowColor = Color.Black * TransitionAlpha * 0.6f;
                    Color gamerShadedColor = Color.Gray * TransitionAlpha * 0.6f;
                    String gamerName = gamer.Gamertag;

                    // A voice status suffix is added only outside SystemLink sessions; muted takes
                    // precedence over talking, and talking over having voice.
                    if (networkSession.SessionType != NetworkSessionType.SystemLink)
                    {
                        if (gamer.IsMutedByLocalUser)
                            gamerName += " (muted)";
                        else if (gamer.IsTalking)
                            gamerName += " (talking)";
                        else if (gamer.HasVoice)
                            gamerName += " (voice)";
                        else
                            gamerName += " (no mic)";
                    }
                    // The origin is half the text size, so the label is centred on its position.
                    // For side 0 that is x = 320 + 32 = 352 and y = 180 + 72 + 10 = 262.
                    Vector2 gamerNameOrigin = font18Regular.MeasureString(gamerName) / 2;
                    spriteBatch.DrawString(font18Regular, gamerName,
                        new Vector2(x + X_OFFSET / 4.0f, y + Y_OFFSET + 10), shadowColor, 0, gamerNameOrigin, 1, 0, 0);
                    spriteBatch.DrawString(font18Regular, gamerName,
                        new Vector2(x + X_OFFSET / 4.0f + 1, y + Y_OFFSET + 10 + 1), gamerShadedColor, 0, gamerNameOrigin, 1, 0, 0);
                }

                ++yAdjustment;

                // Resets the colour so the next unready gamer is red rather than inheriting green.
                gamerColor = Color.Red * TransitionAlpha;
            }


            // Each side's jersey is picked by its jersey flag from the team at the current index.
            Texture2D homeJersey = (homeJerseyHomeTeam)
                    ? Program.teamManager.hockeyTeams[selectedHomeTeam].homeJersey
                    : Program.teamManager.hockeyTeams[selectedHomeTeam].awayJersey;
            Texture2D awayJersey = (homeJerseyAwayTeam)
                ? Program.teamManager.hockeyTeams[selectedAwayTeam].homeJersey
                : Program.teamManager.hockeyTeams[selectedAwayTeam].awayJersey;

            // The origin is half the word width, so "HOME" is centred on x = 192 at y = 360;
            // "AWAY" uses x = 960.
            spriteBatch.DrawString(font36Bold, "HOME", new Vector2(1 * X_OFFSET + X_OFFSET / 2, 5 * Y_OFFSET),
                Color.Gainsboro * TransitionAlpha, 0, new Vector2(font36Bold.MeasureString("HOME").X / 2, 0), 1, 0, 0);
            // The jersey is a 128 pixel square at (288, 288); the away jersey is at x = 800.
            spriteBatch.Draw(homeJersey, new Rectangle(2 * X_OFFSET + X_OFFSET / 4, 4 * Y_OFFSET, X_OFFSET, X_OFFSET), Color.White * TransitionAlpha);
            // The string drawn is the cached name, while the centring width is measured from the
            // team list entry, so the two must match for the text to be centred.
            spriteBatch.DrawString(font28Regular, selectedHomeTeamName, new Vector2(1 * X_OFFSET + X_OFFSET / 2, 8 * Y_OFFSET - Y_OFFSET / 2),
                Color.White * TransitionAlpha, 0, new Vector2(font28Regular.MeasureString(Program.teamManager.hockeyTeams[selectedHomeTeam].teamName).X / 2, 0), 1, 0, 0);

            spriteBatch.DrawString(font36Bold, "AWAY", new Vector2(7 * X_OFFSET + X_OFFSET / 2, 5 * Y_OFFSET),
                Color.Gainsboro * TransitionAlpha, 0, new Vector2(font36Bold.MeasureString("AWAY").X / 2, 0), 1, 0, 0);
            spriteBatch.Draw(awayJersey, new Rectangle(6 * X_OFFSET + X_OFFSET / 4, 4 * Y_OFFSET, X_OFFSET, X_OFFSET), Color.White * TransitionAlpha);
            spriteBatch.DrawString(font28Regular, selectedAwayTeamName, new Vector2(7 * X_OFFSET + X_OFFSET / 2, 8 * Y_OFFSET - Y_OFFSET / 2),
                Color.White * TransitionAlpha, 0, new Vector2(font28Regular.MeasureString(Program.teamManager.hockeyTeams[selectedAwayTeam].teamName).X / 2, 0), 1, 0, 0);
            
            // Draw the header text.
            String header = "LOBBY";
            // The header text is placed at (153, 82), inside the black band drawn below.
            Vector2 headerPostion = new Vector2(X_OFFSET + 25, Y_OFFSET + 10);
            Vector2 headerOrigin = Vector2.Zero;
            Color headerColor = Color.White * TransitionAlpha;
            float headerScale = 1;

            // The three bands form a red line at y 68 to 73, a black strip from 73 to 145 and a
            // second red line from 145 to 150.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 1 * Y_OFFSET - 4, GraphicsDevice.Viewport.Width, 5), Color.Red * TransitionAlpha);
            spriteBatch.Draw(blankTexture, new Rectangle(0, 1 * Y_OFFSET + 1, GraphicsDevice.Viewport.Width, Y_OFFSET), Color.Black * TransitionAlpha);
            spriteBatch.Draw(blankTexture, new Rectangle(0, 2 * Y_OFFSET + 1, GraphicsDevice.Viewport.Width, 5), Color.Red * TransitionAlpha);
            
            // The puck is a 128 pixel square at (96, 36) and spans the header band.
            spriteBatch.Draw(puckTexture, new Rectangle(1 * X_OFFSET - X_OFFSET / 4, Y_OFFSET / 2, X_OFFSET, X_OFFSET), Color.White * TransitionAlpha);

            // A dark grey copy offset by one pixel is drawn first so the white text appears
            // shadowed.
            spriteBatch.DrawString(font36Bold, header, new Vector2(headerPostion.X + 1, headerPostion.Y + 1),
                                   Color.DarkGray * TransitionAlpha, 0, headerOrigin, headerScale, 0, 0);
            spriteBatch.DrawString(font36Bold, header, headerPostion, headerColor, 0, headerOrigin,
                                   headerScale, 0, 0);

            // Draw the footer.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 8 * Y_OFFSET, GraphicsDevice.Viewport.Width, 5), Color.Red * TransitionAlpha);
            // The footer area from y = 581 holds the button panel drawn next.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 8 * Y_OFFSET + 5, GraphicsDevice.Viewport.Width, 2 * Y_OFFSET), Color.Black * TransitionAlpha);

            DrawButtonPanel(spriteBatch, font18Regular);

            spriteBatch.End();
        }

        /// <summary>
        /// Lays out button icons left to right, placing each icon from the measured width of the
        /// previous label. The A icon and its text use fixed positions. If "READY" measures 70
        /// pixels, cancelStringOffset is 200 + 70 + 5 = 275, and the B label is drawn at x = 315.
        /// </summary>
        public virtual void DrawButtonPanel(SpriteBatch spriteBatch, SpriteFont font)
        {
            float textScale = 1;
            String readyString = "READY";
            String cancelString = "LEAVE GAME/NOT READY";
            String gameOptionsString = "GAME SETTINGS";

            float cancelStringOffset = (200 + (font.MeasureString(readyString).X * textScale) + 5);

            // Draw A Button
            spriteBatch.Draw(aButtonTexture,
                             new Rectangle(X_OFFSET, 8 * Y_OFFSET + 30,
                                           32, 32),
                             Color.White * TransitionAlpha);
            // The text y of 608 lines up with the icon row at 8 * 72 + 30 = 606. The dark grey
            // copy one pixel right and down acts as a shadow.
            spriteBatch.DrawString(font, readyString, new Vector2(169f, 608),
                                   Color.DarkGray * TransitionAlpha, 0, Vector2.Zero,
                                   textScale, 0, 0);
            spriteBatch.DrawString(font, readyString, new Vector2(168f, 607),
                                   Color.White * TransitionAlpha, 0, Vector2.Zero,
                                   textScale, 0, 0);

            // Draw B Button
            spriteBatch.Draw(bButtonTexture,
                             new Rectangle((int)cancelStringOffset, 8 * Y_OFFSET + 30,
                                           32, 32),
                             Color.White * TransitionAlpha);
            spriteBatch.DrawString(font, cancelString, new Vector2(cancelStringOffset + 41, 608),
                       Color.DarkGray * TransitionAlpha, 0, Vector2.Zero,
                       textScale, 0, 0);
            spriteBatch.DrawString(font, cancelString, new Vector2(cancelStringOffset + 40, 607),
                       Color.White * TransitionAlpha, 0, Vector2.Zero,
                       textScale, 0, 0);

            // Y Button/Game Settings
            if (networkSession.IsHost)
            {
                // Placed after the B icon, its 40 pixel text gap and the cancel label. With a
                // cancel label of 250 pixels and the earlier example, this gives 275 + 72 + 250 +
                // 5 = 602. The entry is shown only when the session is hosted here.
                float gameSettingsOffset = (cancelStringOffset + (32 + 40) + (font.MeasureString(cancelString).X * textScale) + 5);
                spriteBatch.Draw(yButtonTexture,
                                 new Rectangle((int)gameSettingsOffset, 8 * Y_OFFSET + 30,
                                               32, 32),
                                 Color.White * TransitionAlpha);
                spriteBatch.DrawString(font, gameOptionsString, new Vector2(gameSettingsOffset + 41, 608),
                           Color.DarkGray * TransitionAlpha, 0, Vector2.Zero,
                           textScale, 0, 0);
                spriteBatch.DrawString(font, gameOptionsString, new Vector2(gameSettingsOffset + 40, 607),
                           Color.White * TransitionAlpha, 0, Vector2.Zero,
                           textScale, 0, 0);
            }
        }

        /// <summary>
        /// Returns true only if every gamer's Tag settings has isReady set, and true for an empty
        /// gamer list. This flag is separate from the NetworkGamer.IsReady value that
        /// HandleMenuSelect and HandleMenuCancel change.
        /// </summary>
        public bool isEveryOneReady()
        {
            bool isEveryOneReady = true;

            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                LobbyPlayerSettings lobbyData = gamer.Tag as LobbyPlayerSettings;
                // The loop does not stop early; one unready gamer is enough to make the result
                // false.
                if (!lobbyData.isReady)
                    isEveryOneReady = false;
            }

            return isEveryOneReady;
        }

        #endregion


    }
}
