using System.Linq;
using SkinnedModelLibrary;
using HockeyAction.Screens.LobbyScreens;
using HockeyAction.Screens.GameScreens;
using HockeyAction.GameLogicManagers;
using HockeyAction.Cameras;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using HockeyAction.ScreenManagement;
using HockeyAction.PlayerProfiles;
using HockeyAction.Calculators;

namespace HockeyAction.GameLogic
{
    /// <summary>
    /// Single-player game logic: the local human gamer plays one team and a ComputerPlayerProfile
    /// is created for the other, so homeTeam and awayTeam are always one of each.
    /// </summary>
    public class SinglePlayerLogic : GamePlayLogic
    {
        public HumanPlayerProfile humanPlayer; //Human player profile
        public ComputerPlayerProfile computerPlayer; //Computer player profile

        public SinglePlayerLogic(ContentManager content, NetworkSession networkSession, ScreenManager screenManager)
            : base(content, networkSession, screenManager)
        {
            camera = new Camera(screenManager.GraphicsDevice.Viewport, Vector3.Zero);

            //Loop through the local gamers
            bool humanWhenComputerIsAway = false;//Check it the players in the lobby if the computer will control the home or away team
            bool showHomeTeamJersey = false; //Check if the computer's team are the same as the human's team (one jersey is different).

            byte computerPlayersTeam = 0;

            // With several local gamers, the last one in the loop wins for the computer team, the
            // jersey flag and humanPlayer.
            foreach (LocalNetworkGamer localGamer in networkSession.LocalGamers)
            {
                //Get and cast the current gamer
                LobbyPlayerSettings lobbyPlayerSettings = localGamer.Tag as LobbyPlayerSettings;

                //Get the computer team to player against.
                computerPlayersTeam = lobbyPlayerSettings.computerTeam;

                //Check that the player has chosen a team to control
                if (lobbyPlayerSettings.homeAwayTeam == Team.Home)
                {
                    // Only homeAwayTeam values 0 and 2 create a human profile; any other value
                    // leaves the Tag as lobby settings, and humanPlayer then becomes null.
                    showHomeTeamJersey = lobbyPlayerSettings.computerHomeTeamJersey;

                    //Associate a Profile with each local gamer
                    localGamer.Tag = new HumanPlayerProfile(localGamer.Id, localGamer.Gamertag,
                                                              true, Program.teamManager.hockeyTeams[lobbyPlayerSettings.selectedTeam],
                                                              lobbyPlayerSettings.homeTeamJersey, content);

                    homeTeam = localGamer.Tag as HumanPlayerProfile;

                    humanWhenComputerIsAway = false;
                }
                //Check that the player has chosen a team to control
                else if (lobbyPlayerSettings.homeAwayTeam == Team.Away)
                {
                    showHomeTeamJersey = lobbyPlayerSettings.computerHomeTeamJersey;

                    //Associate a Profile with each local gamer
                    localGamer.Tag = new HumanPlayerProfile(localGamer.Id, localGamer.Gamertag,
                                                              false, Program.teamManager.hockeyTeams[lobbyPlayerSettings.selectedTeam],
                                                              lobbyPlayerSettings.homeTeamJersey, content);

                    awayTeam = localGamer.Tag as HumanPlayerProfile;

                    humanWhenComputerIsAway = true;
                }

                // Set on every pass, so it is null when the Tag is not a HumanPlayerProfile, and
                // later calls on humanPlayer would fail.
                humanPlayer = (localGamer.Tag as HumanPlayerProfile);
            }

            //Sets up a computer player profile to play against
            if (humanWhenComputerIsAway)
            {
                // The isHomeTeam argument is true here because the human chose the away side.
                computerPlayer = new ComputerPlayerProfile(0, "Computer AI", humanWhenComputerIsAway, Program.teamManager.hockeyTeams[computerPlayersTeam],
                                                             showHomeTeamJersey, content);
                homeTeam = computerPlayer;
            }
            else if (!humanWhenComputerIsAway)
            {
                computerPlayer = new ComputerPlayerProfile(0, "Computer AI", humanWhenComputerIsAway, Program.teamManager.hockeyTeams[computerPlayersTeam],
                                                        showHomeTeamJersey, content);
                awayTeam = computerPlayer;
            }

            // Jerseys are built only after both profiles exist, since the jersey flag from the
            // lobby depends on which team the computer wears.
            humanPlayer.CreatePlayerJerseys(screenManager.GraphicsDevice, screenManager.spriteBatch, screenManager.font28Bold);
            computerPlayer.CreatePlayerJerseys(screenManager.GraphicsDevice, screenManager.spriteBatch, screenManager.font28Bold);

            // Face-off spot 4 is the opening face-off; CreateFaceOff must run before
            // SetStartingLines and before play is marked ready.
            currentFaceOffPosition = 4;
            CreateFaceOff(false);

            SetStartingLines();

            everyOneReadyToPlay = true;
        }

        /// <summary>
        /// Reads each local gamer's pad and keyboard, opens the pause menu on Start, Escape or a
        /// pad being unplugged, then drives the computer team.
        /// </summary>
        public override void HandlePlayerInput(ScreenManager screenManager)
        {
            //Loop through the local players
            foreach (LocalNetworkGamer localGamer in networkSession.LocalGamers)
            {
                //Get and cast the current gamer
                HumanPlayerProfile playerProfile = localGamer.Tag as HumanPlayerProfile;

                int playerIndex = (int)localGamer.SignedInGamer.PlayerIndex;

                GamePadState gamePadState = Program.inputState.currentGamePadStates[playerIndex];
                GamePadState previousGamePadState = Program.inputState.previousGamePadStates[playerIndex];
                KeyboardState keyboardState = Program.inputState.currentKeyboardStates[playerIndex];
                KeyboardState previousKeyboardState = Program.inputState.previousKeyboardStates[playerIndex];

                // The game pauses either if the user presses pause, or if they
                // unplug the active gamepad.  This requires us to keep track of
                // whether a gamepad was ever plugged in, because we don't want to pause
                // on PC if they are playing with a keyboard and have no gamepad at all.
                bool gamePadDisconnected = !gamePadState.IsConnected &&
                                           Program.inputState.gamePadWasConnected[playerIndex];
                // Start and Escape act only on the press edge, so holding the button does not
                // reopen the menu every frame.
                if ((gamePadState.IsButtonDown(Buttons.Start) && previousGamePadState.IsButtonUp(Buttons.Start)) ||
                    (keyboardState.IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape)) ||
                    gamePadDisconnected)
                {
                    screenManager.AddScreen(new PauseMenuScreen(networkSession, homeTeam, awayTeam, gameEvents, playerProfile), localGamer.SignedInGamer.PlayerIndex);
                    // Returns at once, so neither the remaining gamers nor the computer team get
                    // input on the frame the game pauses.
                    return;
                }
                
                //If there is no face-off, the player have control of his hockey characters and can play the game
                if (!faceOff)
                {
                    //Update the player profile to handle game play input
                    playerProfile.HandlePlayerInput(playerIndex, hockeyArena, hockeyPuck, faceOffBreak);
                }
                //face-off
                else
                {
                    playerProfile.HandleFaceOffInput(playerIndex);
                }
            }

            //If there is no face-off, the player have control of his hockey characters and can play the game
            if (!faceOff)
            {
                computerPlayer.HandlePlayerInput(hockeyArena, hockeyPuck, faceOffBreak);
            }
            //face-off
            else
            {
                computerPlayer.HandleFaceOffInput();
            }
        }

        /// <summary>
        /// Per-frame step: player movement, the face-off break delay, the face-off puck drop, then
        /// normal play, camera, clock and goalie checks.
        /// </summary>
        public override void Update(GameTime gameTime, ScreenManager screenManager)
        {
            PlayerCollisionAndPositionUpdate(gameTime);

            #region Face off breaks after 5 seconds

            if (faceOffBreak)
            {
                // faceOffDelayCounter counts down in milliseconds; once it reaches zero the puck
                // is stopped and a new face-off is set up.
                if (faceOffDelayCounter <= 0)
                {
                    faceOffBreak = false;
                    hockeyPuck.speed = 0; //Stop the puck
                    hockeyPuck.currentHeight = 0; //Stop the puck
                    CreateFaceOff(false); //Move the players from the victor crosses
                }
                else
                {
                    faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                }
            }
            #endregion

            #region Face off updates
            // Face off updates
            if (faceOff)
            {
                // During a face-off the puck drops 1 unit per frame, so how long it takes to land
                // depends on the frame rate, not on elapsed time.
                hockeyPuck.position.Y -= 1.0f;
                hockeyPuck.UpdateBoundingSphere();

                //If the puck has reached the ground
                if (hockeyPuck.position.Y <= 0.0f)
                {
                    hockeyPuck.position.Y = 0;

                    //Human player has tried to pass the puck the player
                    if ((humanPlayer.faceOffAttempt) && (humanPlayer.faceOffDelayCounter < 0))
                    {
                        //Set up all the delay counters so the human player can gain control of his players straight away
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].getPuckDelayCounter = 500;
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].tacklingDelayCounter = 300;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].getPuckDelayCounter = 500;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].tacklingDelayCounter = 300;

                        short passReceiver = humanPlayer.GetPassReceiver(humanPlayer.activePlayer, humanPlayer.faceOffDirection);

                        int passReceiverIndex = passReceiver;

                        // Pass receiver numbers for the away team appear to be offset by 6;
                        // subtracting gives the index into hockeyPlayers, and a negative result
                        // falls back to a plain directional pass.
                        if (!humanPlayer.isHomeTeam) passReceiverIndex -= 6;

                        if (passReceiverIndex > -1)
                        {
                            hockeyPuck.AddPassWithAutoAim(humanPlayer.hockeyPlayers[passReceiverIndex], humanPlayer.playOnHomeSide);
                        }
                        else
                        {
                            hockeyPuck.AddPass(humanPlayer.faceOffDirection, humanPlayer.playOnHomeSide);
                        }

                        hockeyPuck.AddPlayerAsPuckHolder((byte)humanPlayer.hockeyPlayers[humanPlayer.activePlayer].playerInformationIndex, humanPlayer.isHomeTeam);

                        humanPlayer.faceOffsWon++;

                        faceOff = false;
                    }
                    //Computer player has tried to pass the puck the player
                    else if ((computerPlayer.faceOffAttempt) && (computerPlayer.faceOffDelayCounter < 0))
                    {
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].getPuckDelayCounter = 500;
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].tacklingDelayCounter = 300;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].getPuckDelayCounter = 500;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].tacklingDelayCounter = 300;

                        short passReceiver = computerPlayer.GetPassReceiver(computerPlayer.activePlayer, computerPlayer.faceOffDirection);

                        int passReceiverIndex = passReceiver;

                        if (!computerPlayer.isHomeTeam) passReceiverIndex -= 6;

                        if (passReceiverIndex > -1)
                        {
                            hockeyPuck.AddPassWithAutoAim(computerPlayer.hockeyPlayers[passReceiverIndex], computerPlayer.playOnHomeSide);
                        }
                        else
                        {
                            hockeyPuck.AddPass(computerPlayer.faceOffDirection, computerPlayer.playOnHomeSide);
                        }

                        hockeyPuck.AddPlayerAsPuckHolder((byte)computerPlayer.hockeyPlayers[computerPlayer.activePlayer].playerInformationIndex, computerPlayer.isHomeTeam);

                        computerPlayer.faceOffsWon++;

                        faceOff = false;
                    }
                    else
                    {
                        // Neither side has won yet, so both counters keep counting down by the
                        // milliseconds elapsed since the last frame.
                        humanPlayer.faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                        computerPlayer.faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                    }
                }
                else
                {
                    // While the puck is still in the air, an attempt only re-arms a 500 ms delay,
                    // so pressing early gives no advantage once the puck lands.
                    if (humanPlayer.faceOffAttempt) humanPlayer.faceOffDelayCounter = 500;
                    if (computerPlayer.faceOffAttempt) computerPlayer.faceOffDelayCounter = 500;
                }
            }
            #endregion

            #region Normal updates
            // Normal updates
            if (!faceOff)
            {
                // A value above zero means that team hit or passed the puck this frame; the other
                // team then gets a pickup delay. The human is checked first.
                byte homePlayerWhoHasHitOrPassThePuck = humanPlayer.AddPassOrShot(gameTime, hockeyPuck, hockeyArena);
                byte awayPlayerWhoHasHitOrPassThePuck = computerPlayer.AddPassOrShot(gameTime, hockeyPuck, hockeyArena);

                if (homePlayerWhoHasHitOrPassThePuck > 0)
                    computerPlayer.SetGetPuckDelayForAllPlayers();
                else if (awayPlayerWhoHasHitOrPassThePuck > 0)
                    humanPlayer.SetGetPuckDelayForAllPlayers();

                PuckCollisionAndPositionUpdate(gameTime);
                CheckForPenalties(gameTime);
                if (Program.icingOn)
                    CheckForIcing();
                if (Program.offsideOn)
                    CheckForOffside();
            }
            #endregion

            camera.Update(hockeyPuck.position, faceOff);

            CalculatePeriodTime(gameTime, screenManager);
            // Runs in every frame, including face-offs, after the clock update.
            CheckIfTheGoalieHasBlockedThePuck(gameTime, humanPlayer); //Check if the home goalie has the "puck holder"
            CheckIfTheGoalieHasBlockedThePuck(gameTime, computerPlayer); //Check if the away goalie has the "puck holder"
        }       
    }
}
