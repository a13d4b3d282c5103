/*
 * Runs a local quick-match lobby where the gamers on one machine each pick a side, a team and a
 * jersey, then ready up. Every local gamer's Tag holds a LobbyPlayerSettings, created in the
 * constructor or when a gamer joins by pressing X, and every handler reads and writes it through
 * that Tag. The team indices, team names and jersey flags for both sides live on the screen
 * itself, so what one gamer changes is what the other gamer's settings are copied from. Update
 * lets the host start the game once its ready check passes, and swaps to the gameplay screen when
 * the session reports Playing.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using HockeyAction.ScreenManagement;
using HockeyAction.Networking;
using HockeyAction.Screens.NetworkScreens;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.MenuScreens;
using HockeyAction.HockeyTeamManagement;


namespace HockeyAction.Screens.LobbyScreens
{
    public class QuickMatchLobbyScreen : LobbyScreen
    {
        public QuickMatchLobbyScreen(NetworkSession networkSession)
            : base(networkSession)
        {
            // Each local gamer already in the session gets fresh settings, because every handler
            // below casts Tag to LobbyPlayerSettings and needs an object to read and change from
            // the first frame.
            foreach (LocalNetworkGamer gamer in this.networkSession.LocalGamers)
            {
                gamer.Tag = new LobbyPlayerSettings();
            }
        }

        public override void HandleInput()
        {
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex; // thats the int value for assigning a keyboard input for this player

                // Movement, team and jersey changes leave RespondToInput returning false, so the
                // loop goes on to the next gamer; only an A, B or Y press returns true and stops
                // the loop, so no later gamer acts on the frame of a ready, leave or settings
                // press.
                if (this.RespondToInput(gamer, playerIndex))
                    break; // for only One Player takes inputs
            }
            // Join checks run for all four pads, not only for gamers already in the session, so a
            // controller that is not yet in the lobby can press X to sign in and join.
            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                this.JoinSessionInput(playerIndex);
            }
            
        }

        public override bool RespondToInput(LocalNetworkGamer gamer, PlayerIndex playerIndex)
        {

            bool hasInput = false;
            // The input arrays are indexed by the gamer's own PlayerIndex, so each gamer reads
            // only the pad and keyboard slot they signed in on. Every check below fires only on
            // the frame a button goes from up to down, so holding it triggers once.
            GamePadState gamepadState = Program.inputState.currentGamePadStates[(int)playerIndex];
            GamePadState gamepadStateOld = Program.inputState.previousGamePadStates[(int)playerIndex];

            KeyboardState keyboardState = Program.inputState.currentKeyboardStates[(int)playerIndex];
            KeyboardState keyboardStateOld = Program.inputState.previousKeyboardStates[(int)playerIndex];

            // Move Left
            if (((gamepadState.IsButtonDown(Buttons.LeftThumbstickLeft)) && (gamepadStateOld.IsButtonUp(Buttons.LeftThumbstickLeft)))
            || ((keyboardState.IsKeyDown(Keys.Left)) && (keyboardStateOld.IsKeyUp(Keys.Left))))
            {
                // Left and right form an if/else-if pair, so pressing both on one frame moves only
                // left; up wins over down in the same way.
                this.HandleMoveLeft(gamer);
            }

            // Move Right
            else if (((gamepadState.IsButtonDown(Buttons.LeftThumbstickRight)) && (gamepadStateOld.IsButtonUp(Buttons.LeftThumbstickRight)))
            || ((keyboardState.IsKeyDown(Keys.Right)) && (keyboardStateOld.IsKeyUp(Keys.Right))))
            {
                this.HandleMoveRight(gamer);
            }

            // Team Change Up
            if (((gamepadState.IsButtonDown(Buttons.RightThumbstickUp)) && (gamepadStateOld.IsButtonUp(Buttons.RightThumbstickUp)))
            || ((keyboardState.IsKeyDown(Keys.Up)) && (keyboardStateOld.IsKeyUp(Keys.Up))))
            {
                this.HandleChangeTeamUp(gamer);
            }

            // Team Change Down
            else if (((gamepadState.IsButtonDown(Buttons.RightThumbstickDown)) && (gamepadStateOld.IsButtonUp(Buttons.RightThumbstickDown)))
            || ((keyboardState.IsKeyDown(Keys.Down)) && (keyboardStateOld.IsKeyUp(Keys.Down))))
            {
                this.HandleChangeTeamDown(gamer);
            }

            // Jersey Change
            if (((gamepadState.IsButtonDown(Buttons.RightThumbstickLeft)) && (gamepadStateOld.IsButtonUp(Buttons.RightThumbstickLeft)))
            || ((keyboardState.IsKeyDown(Keys.J)) && (keyboardStateOld.IsKeyUp(Keys.J))))
            {
                // Both right-stick directions and the J key just flip the jersey; the else branch
                // means a left and right press on the same frame flips it once, not twice.
                this.HandleChangeJersey(gamer);
            }
            else if (((gamepadState.IsButtonDown(Buttons.RightThumbstickRight)) && (gamepadStateOld.IsButtonUp(Buttons.RightThumbstickRight)))
            || ((keyboardState.IsKeyDown(Keys.J)) && (keyboardStateOld.IsKeyUp(Keys.J))))
            {
                this.HandleChangeJersey(gamer);
            }

            // "A" Button On X360 or Enter on PC / "OK"
            if (((gamepadState.IsButtonDown(Buttons.A)) && (gamepadStateOld.IsButtonUp(Buttons.A)))
            || ((keyboardState.IsKeyDown(Keys.Enter)) && (keyboardStateOld.IsKeyUp(Keys.Enter))))
            {
                this.HandleMenuSelect(gamer);
                hasInput = true;
            }
            // "B" Button On X360 or ESC on PC / "Cancel"
            else if (((gamepadState.IsButtonDown(Buttons.B)) && (gamepadStateOld.IsButtonUp(Buttons.B)))
            || ((keyboardState.IsKeyDown(Keys.Escape)) && (keyboardStateOld.IsKeyUp(Keys.Escape))))
            {
                this.HandleMenuCancel(gamer);
                hasInput = true;
            }
            // "Y" Button on X360 or Z on PC / Game Settings
            else if (((gamepadState.IsButtonDown(Buttons.Y)) && (gamepadStateOld.IsButtonUp(Buttons.Y)))
            || ((keyboardState.IsKeyDown(Keys.Z)) && (keyboardStateOld.IsKeyUp(Keys.Z))))
            {
                this.HandleMenuGameSettings(gamer);
                hasInput = true;
            }
            return hasInput;
        }

        private bool JoinSessionInput(PlayerIndex playerIndex)
        {
            bool hasInput = false;

            GamePadState gamepadState = Program.inputState.currentGamePadStates[(int)playerIndex];
            GamePadState gamepadStateOld = Program.inputState.previousGamePadStates[(int)playerIndex];

            // Only the gamepad X button is checked, so there is no keyboard path to join. The join
            // runs from the sign-in screen's ProfileSignedIn event, and the delegate captures
            // playerIndex so it looks up the profile signed in on that same pad.
            if ((gamepadState.IsButtonDown(Buttons.X)) && (gamepadStateOld.IsButtonUp(Buttons.X)))
            {
                Screens.NetworkScreens.ProfileSignInScreen profileSignInScreen = new Screens.NetworkScreens.ProfileSignInScreen(NetworkSessionType.Local);
                profileSignInScreen.ProfileSignedIn += new EventHandler<EventArgs>(delegate(object sender, EventArgs e)
                {
                    this.HandleMenuJoinGame(Gamer.SignedInGamers[playerIndex]);
                } );
                ScreenManager.AddScreen(profileSignInScreen, playerIndex);
                hasInput = true;
            }
            return hasInput;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!this.IsExiting)
            {
                // StartGame below moves the session into Playing, so on the host this branch runs
                // on a later update, not the same one. The second argument is 1 when the session
                // holds more than one gamer across all machines and 0 otherwise; two local gamers
                // give AllGamers.Count 2 and pass 1.
                if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    if (networkSession.AllGamers.Count > 1)
                    {
                        LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(networkSession, 1));
                    }
                    else
                    {
                        LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(networkSession, 0));
                    }
                }
                else if (networkSession.IsHost && this.isEveryOneReady())
                {
                    // Check if all players are ready
                    networkSession.StartGame();
                }
            }
        }

        public override void DrawButtonPanel(SpriteBatch spriteBatch, SpriteFont font)
        {
            // make a control panel
            float textScale = 1;
            string readyString = "READY";
            string leaveGameReadyString = "LEAVE GAME/NOT READY";
            string gameSettingsString = "GAME SETTINGS";
            string joinGameString = "JOIN GAME";

            // The A icon is drawn at x 128, and 200 is 128 + 32 + 40, the same step each later
            // button uses: previous offset plus 32 plus 40 plus the previous label's measured
            // width plus a 5-pixel gap. If READY measures 60 pixels, the B icon lands at 200 + 60
            // + 5 = 265.
            float leaveGameOffset = 200 + font.MeasureString(readyString).X * textScale + 5;
            float gameSettingsOffset = leaveGameOffset + 32 + 40 + font.MeasureString(leaveGameReadyString).X * textScale + 5;
            // This offset is measured past the settings label even when that label is not drawn,
            // so the X button keeps its position whether or not this machine is host.
            float joinGameOffset = gameSettingsOffset + 32 + 40 + font.MeasureString(gameSettingsString).X * textScale + 5;

            // Draw Ready Text
            spriteBatch.Draw(aButtonTexture, new Rectangle(128, 606, 32, 32), Color.White * TransitionAlpha);
            // Each label is drawn twice, dark gray one pixel right and down and then white over
            // it, giving a drop shadow; every color is multiplied by TransitionAlpha so the panel
            // fades with the screen transition.
            spriteBatch.DrawString(font, readyString, new Vector2((128 + 41), (606 + 2)), Color.DarkGray * TransitionAlpha);
            spriteBatch.DrawString(font, readyString, new Vector2((128 + 40), (606 + 1)), Color.White * TransitionAlpha);

            // Draw Leave Game Text
            spriteBatch.Draw(bButtonTexture, new Rectangle((int)leaveGameOffset, 606, 32, 32), Color.White * TransitionAlpha);
            spriteBatch.DrawString(font, leaveGameReadyString, new Vector2(leaveGameOffset + 41, (606 + 2)), Color.DarkGray * TransitionAlpha);
            spriteBatch.DrawString(font, leaveGameReadyString, new Vector2(leaveGameOffset + 40, (606 + 1)), Color.White * TransitionAlpha);

            if (networkSession.IsHost == true)
            {
                // Game Settings
                spriteBatch.Draw(yButtonTexture, new Rectangle((int)gameSettingsOffset, 606, 32, 32), Color.White * TransitionAlpha);
                spriteBatch.DrawString(font, gameSettingsString, new Vector2(gameSettingsOffset + 41, (606 + 2)), Color.DarkGray * TransitionAlpha);
                spriteBatch.DrawString(font, gameSettingsString, new Vector2(gameSettingsOffset + 41 - 1, (606 + 1)), Color.White * TransitionAlpha);
            }

            spriteBatch.Draw(xButtonTexture, new Rectangle((int)joinGameOffset, 606, 32, 32), Color.White * TransitionAlpha);
            spriteBatch.DrawString(font, joinGameString, new Vector2(joinGameOffset + 41, (606 + 2)), Color.DarkGray* TransitionAlpha);
            spriteBatch.DrawString(font, joinGameString, new Vector2(joinGameOffset + 41 - 1, (606 + 1)), Color.White * TransitionAlpha);

        }

        private void HandleMoveLeft(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings gamerTag = gamer.Tag as LobbyPlayerSettings;
            LobbyPlayerSettings gamerTagOtherGamers = new LobbyPlayerSettings();

            if (gamerTag.isReady) // Only if is not Ready
                return;


            // The loop keeps the tag of the last local gamer whose Id differs. With only one local
            // gamer it keeps the blank settings made above, so the blocking check compares against
            // default values.
            foreach (LocalNetworkGamer currentGamer in networkSession.LocalGamers)
            {
                if (gamer.Id != currentGamer.Id)
                {
                    gamerTagOtherGamers = currentGamer.Tag as LobbyPlayerSettings;
                }
            }
            // Moving left steps homeAwayTeam one value toward HomeTeam. If the step lands on
            // HomeTeam while the other gamer found above already holds it, the step is undone: a
            // gamer one step above HomeTeam, facing another gamer on HomeTeam, decrements and is
            // pushed straight back.
            if (gamerTag.homeAwayTeam > (int)HomeAwayTrainerChoice.HomeTeam)
            {
                gamerTag.homeAwayTeam--;

                if (gamerTagOtherGamers.homeAwayTeam == (int)HomeAwayTrainerChoice.HomeTeam && gamerTag.homeAwayTeam == gamerTagOtherGamers.homeAwayTeam)
                {
                    gamerTag.homeAwayTeam++;
                }
                // On reaching the home side the gamer takes the shared home team index and the
                // computer takes the away index.
                if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.HomeTeam)
                {
                    gamerTag.selectedTeam = (byte)this.selectedHomeTeam;
                    gamerTag.computerTeam = (byte)this.selectedAwayTeam;
                }
            }
        }

        private void HandleMoveRight(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings gamerTag = gamer.Tag as LobbyPlayerSettings;
            LobbyPlayerSettings gamerTagOtherGamers = new LobbyPlayerSettings();

            if (gamerTag.isReady) // Only if is not Ready
                return;

            foreach (LocalNetworkGamer currentGamer in networkSession.LocalGamers)
            {
                if (gamer.Id != currentGamer.Id)
                {
                    gamerTagOtherGamers = currentGamer.Tag as LobbyPlayerSettings;
                }
            }

            // Moving right mirrors moving left: one step toward AwayTeam, undone if the other
            // local gamer already holds AwayTeam.
            if (gamerTag.homeAwayTeam < (int)HomeAwayTrainerChoice.AwayTeam)
            {
                gamerTag.homeAwayTeam++;

                if (gamerTagOtherGamers.homeAwayTeam == (int)HomeAwayTrainerChoice.AwayTeam && gamerTag.homeAwayTeam == gamerTagOtherGamers.homeAwayTeam)
                {
                    gamerTag.homeAwayTeam--;
                }
                // On reaching the away side the gamer takes the away index and the computer the
                // home index.
                if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.AwayTeam)
                {
                    gamerTag.selectedTeam = (byte)this.selectedAwayTeam;
                    gamerTag.computerTeam = (byte)this.selectedHomeTeam;
                }
            }
        }

        private void HandleChangeTeamUp(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings gamerTag = gamer.Tag as LobbyPlayerSettings;

            if (gamerTag.isReady) // Only if is not Ready
                return;

            // if home team
            if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.HomeTeam)
            {
                // Up advances the index and wraps past the last team: with 8 teams, index 7 goes
                // to 8 and is reset to 0.
                this.selectedHomeTeam++;
                if (this.selectedHomeTeam == Program.teamManager.hockeyTeams.Length)
                    this.selectedHomeTeam = 0;
                this.selectedHomeTeamName = Program.teamManager.hockeyTeams[selectedHomeTeam].teamName;

                gamerTag.selectedTeam = (byte)this.selectedHomeTeam;
                gamerTag.computerTeam = (byte)this.selectedAwayTeam;

                gamerTag.homeTeamJersey = this.homeJerseyHomeTeam;
                gamerTag.computerHomeTeamJersey = this.homeJerseyAwayTeam;
            }
            // if away team
            if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.AwayTeam)
            {
                // Same wrap for the away side, kept separate so each side cycles on its own index.
                this.selectedAwayTeam++;
                if (this.selectedAwayTeam == Program.teamManager.hockeyTeams.Length)
                    this.selectedAwayTeam = 0;

                this.selectedAwayTeamName = Program.teamManager.hockeyTeams[selectedAwayTeam].teamName;

                gamerTag.selectedTeam = (byte)this.selectedAwayTeam;
                gamerTag.computerTeam = (byte)this.selectedHomeTeam;

                gamerTag.homeTeamJersey = this.homeJerseyAwayTeam;
                gamerTag.computerHomeTeamJersey = this.homeJerseyHomeTeam;
            }
        }

        private void HandleChangeTeamDown(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings gamerTag = gamer.Tag as LobbyPlayerSettings;

            if (gamerTag.isReady) // Only if is not Ready
                return;

            // if home team
            if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.HomeTeam)
            {
                // Down wraps the other way: index 0 goes to -1 and is reset to Length - 1, which
                // is 7 for 8 teams.
                this.selectedHomeTeam--;
                if (this.selectedHomeTeam < 0)
                    this.selectedHomeTeam = Program.teamManager.hockeyTeams.Length - 1;

                this.selectedHomeTeamName = Program.teamManager.hockeyTeams[selectedHomeTeam].teamName;

                gamerTag.selectedTeam = (byte)this.selectedHomeTeam;
                gamerTag.computerTeam = (byte)this.selectedAwayTeam;

                gamerTag.homeTeamJersey = this.homeJerseyHomeTeam;
                gamerTag.computerHomeTeamJersey = this.homeJerseyAwayTeam;
            }
            // if away team
            if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.AwayTeam)
            {
                this.selectedAwayTeam--;
                if (this.selectedAwayTeam < 0)
                    this.selectedAwayTeam = Program.teamManager.hockeyTeams.Length - 1;

                this.selectedAwayTeamName = Program.teamManager.hockeyTeams[selectedAwayTeam].teamName;

                gamerTag.selectedTeam = (byte)this.selectedAwayTeam;
                gamerTag.computerTeam = (byte)this.selectedHomeTeam;

                gamerTag.homeTeamJersey = this.homeJerseyAwayTeam;
                gamerTag.computerHomeTeamJersey = this.homeJerseyHomeTeam;
            }
        }

        private void HandleChangeJersey(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings gamerTag = gamer.Tag as LobbyPlayerSettings;

            if (gamerTag.isReady) // Only if is not Ready
                return;

            // if home team
            if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.HomeTeam)
            {
                // The tag stores its own side's jersey flag as homeTeamJersey and the opposing
                // side's as computerHomeTeamJersey, which is why the away branch below stores the
                // two shared flags the other way round.
                if (this.homeJerseyHomeTeam == true)
                    this.homeJerseyHomeTeam = false;
                else
                    this.homeJerseyHomeTeam = true;

                gamerTag.homeTeamJersey = this.homeJerseyHomeTeam;
                gamerTag.computerHomeTeamJersey = this.homeJerseyAwayTeam;
            }
            // if away team
            if (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.AwayTeam)
            {
                if (this.homeJerseyAwayTeam == true)
                    this.homeJerseyAwayTeam = false;
                else
                    this.homeJerseyAwayTeam = true;

                gamerTag.homeTeamJersey = this.homeJerseyAwayTeam;
                gamerTag.computerHomeTeamJersey = this.homeJerseyHomeTeam;
            }
        }


        private void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings gamerTag = gamer.Tag as LobbyPlayerSettings;
            // Ready is granted only on the home or away side, so a gamer between them must move
            // first. Once ready, the move, team and jersey handlers all return early until cancel
            // clears the flag.
            if (((gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.HomeTeam) || (gamerTag.homeAwayTeam == (int)HomeAwayTrainerChoice.AwayTeam)) && (gamerTag.isReady == false))
            {
                gamerTag.isReady = true;
            }
        }

        private void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings gamerTag = gamer.Tag as LobbyPlayerSettings;

            // Cancel works in two stages: a ready gamer is first only un-readied and stays in the
            // lobby; a press while not ready removes that gamer's pad from the session.
            if (gamerTag.isReady)
            {
                gamerTag.isReady = false;
                return;
            }
            PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;

            NetworkSessionComponent.LeaveSession(ScreenManager, playerIndex);
        }

        /// <summary>
        /// Matches DrawButtonPanel, which shows the Y prompt only on the host.
        /// </summary>
        private void HandleMenuGameSettings(LocalNetworkGamer gamer)
        {
            // Is Host
            if(networkSession.IsHost)
               ScreenManager.AddScreen(new GameSettingsScreen(), gamer.SignedInGamer.PlayerIndex);
        }

        private void HandleMenuJoinGame(SignedInGamer gamer)
        {
            bool alreadyHere = false;

            // The Gamertag comparison keeps a profile already in the session from being added
            // again, for example when the same pad presses X a second time.
            foreach (LocalNetworkGamer currentGamer in networkSession.LocalGamers)
            {
                if (currentGamer.Gamertag == gamer.Gamertag)
                {
                    alreadyHere = true;
                }
            }


            // Joining is also refused once LocalGamers reaches
            // NetworkSessionComponent.MaxLocalGamers.
            if (!alreadyHere && base.networkSession.LocalGamers.Count < NetworkSessionComponent.MaxLocalGamers)
            {
                networkSession.AddLocalGamer(gamer);
                // The new local gamer is found through its SignedInGamer and given fresh settings,
                // since every handler casts Tag to LobbyPlayerSettings; First throws if no local
                // gamer matches.
                networkSession.LocalGamers.First(localGamer => localGamer.SignedInGamer == gamer).Tag = new LobbyPlayerSettings();
            }
        }
    }
}
