using HockeyAction.Cameras;
using HockeyAction.PlayerProfiles;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.LobbyScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using SkinnedModelLibrary;
using System.Linq;

namespace HockeyAction.GameLogic
{
    /// <summary>
    /// Runs a match for two gamers signed in on one console, each controlling one side from its own
    /// controller index.
    /// </summary>
    public class LocalTwoPlayerLogic:GamePlayLogic
    {

        public LocalTwoPlayerLogic(ContentManager content, NetworkSession networkSession, ScreenManager screenManager) : base(content, networkSession, screenManager)
        {
            camera = new Camera(screenManager.GraphicsDevice.Viewport, Vector3.Zero);
            foreach (LocalNetworkGamer localGamer in this.networkSession.LocalGamers)
            {
                // Each local gamer's Tag must hold LobbyPlayerSettings marked Home or Away on
                // entry, and is replaced with that side's HumanPlayerProfile. Both sides must have
                // been filled before the jersey calls below.
                LobbyPlayerSettings lps = localGamer.Tag as LobbyPlayerSettings;

                if (lps.homeAwayTeam == Team.Home)
                {
                    // The third argument is true only for the home side.
                    localGamer.Tag = new HumanPlayerProfile(localGamer.Id, localGamer.Gamertag, true, Program.teamManager.hockeyTeams[lps.selectedTeam], lps.homeTeamJersey, content);
                    homeTeam = localGamer.Tag as HumanPlayerProfile;
                }

                else if (lps.homeAwayTeam == Team.Away)
                {
                    localGamer.Tag = new HumanPlayerProfile(localGamer.Id, localGamer.Gamertag, false, Program.teamManager.hockeyTeams[lps.selectedTeam], lps.homeTeamJersey, content);
                    awayTeam = localGamer.Tag as HumanPlayerProfile;
                }
            }
            homeTeam.CreatePlayerJerseys(screenManager.GraphicsDevice, screenManager.spriteBatch, screenManager.font28Bold);
            awayTeam.CreatePlayerJerseys(screenManager.GraphicsDevice, screenManager.spriteBatch, screenManager.font28Bold);
            // The face-off position has to be set before CreateFaceOff runs on the next line.
            currentFaceOffPosition = 4;
            CreateFaceOff(false);
            SetStartingLines();
            everyOneReadyToPlay = true;
        }

        public override void HandlePlayerInput(ScreenManager screenManager)
        {

            foreach (LocalNetworkGamer localGamer in networkSession.LocalGamers)
            {
                HumanPlayerProfile currentPlayerProfile = localGamer.Tag as HumanPlayerProfile;

                // The gamer's PlayerIndex selects the same slot in every input state array below,
                // so each side reads only its own controller and keyboard state.
                int playerIndex = (int)localGamer.SignedInGamer.PlayerIndex;

                GamePadState currentGamePadState = Program.inputState.currentGamePadStates[playerIndex];
                GamePadState previousGamePadState = Program.inputState.previousGamePadStates[playerIndex];
                KeyboardState currentKeyboardState = Program.inputState.currentKeyboardStates[playerIndex];
                KeyboardState previousKeyboardState = Program.inputState.previousKeyboardStates[playerIndex];

                // Counts as a pause only when the pad was connected before and is not now. A pad
                // that was never connected does not pause the game.
                bool gamePadDisconnected = !currentGamePadState.IsConnected && Program.inputState.gamePadWasConnected[playerIndex];

                // Start and Escape trigger only on the frame they go down, so holding one opens a
                // single pause screen.
                if ((currentGamePadState.IsButtonDown(Buttons.Start) && previousGamePadState.IsButtonUp(Buttons.Start)) || (currentKeyboardState.IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape)) || gamePadDisconnected)
                {
                    screenManager.AddScreen(new PauseMenuScreen(networkSession, homeTeam, awayTeam, gameEvents, currentPlayerProfile), (PlayerIndex)playerIndex);
                    //The return statement is to prevent the game from registering both players pressing the pause buttons.
                    return;
                }

                //If there is no faceoff running perform normal game control actions
                if (!faceOff)
                {
                    currentPlayerProfile.HandlePlayerInput(playerIndex, hockeyArena, hockeyPuck, faceOffBreak);
                }

                //Perform faceoff actions
                else
                {
                    currentPlayerProfile.HandleFaceOffInput(playerIndex);
                }
            }
        }

        /// <summary>
        /// Order matters: players move first, then the face-off and puck are resolved against those
        /// positions, and the camera follows the puck afterwards. The clock and goalie checks run
        /// even during a face-off.
        /// </summary>
        public override void Update(GameTime gameTime, ScreenManager screenManager)
        {
            //Update player positions and collision with rink
            PlayerCollisionAndPositionUpdate(gameTime);

            #region FaceOffUpdate

            //Update the faceoff                        
            if (faceOffBreak)
            {
                //Initial wait prior to dditing the faceoff
                if (faceOffDelayCounter > 0)
                {
                    // The counter can go below zero. The face-off is created on the first update
                    // after it reaches zero or less.
                    faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                }

                else
                {
                    faceOffBreak = false;
                    // The puck is set to rest at ice level so the new face-off starts from a still
                    // puck.
                    hockeyPuck.speed = 0f;
                    hockeyPuck.currentHeight = 0f;
                    //Create the faceoff
                    CreateFaceOff(false);
                }
            }

            //Fall of puck after faceoff, Update the faceoff while it is occurring
            if (faceOff)
            {
                // The drop is one unit per update, not scaled by elapsed time.
                hockeyPuck.position.Y -= 1f;

                //Update the puck BoundingSphere, this is necessary for the puck to fall.
                hockeyPuck.UpdateBoundingSphere();

                //Check to see if the puck has hit the ground
                if (hockeyPuck.position.Y <= 0f)
                {
                    hockeyPuck.position.Y = 0f;
                    // Home is checked first, so when both sides qualify in the same update, home
                    // takes the face-off. The strict < 0 means a 500 ms counter needs 32 updates
                    // of 16 ms.
                    if (homeTeam.faceOffAttempt && homeTeam.faceOffDelayCounter < 0)
                    {
                        // Both centres get the same delays whichever side wins, so neither can
                        // grab or tackle straight away.
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].getPuckDelayCounter = 500;
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].tacklingDelayCounter = 300;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].getPuckDelayCounter = 500;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].tacklingDelayCounter = 300;

                        //Sets the puck forward or auto aims the puck to a specific player, Also set this player to be the puck receiver.
                        short passReceiver = homeTeam.GetPassReceiver(homeTeam.activePlayer, homeTeam.faceOffDirection);
                        int receiverIndex = passReceiver;
                        if (receiverIndex > -1)
                            hockeyPuck.AddPassWithAutoAim(homeTeam.hockeyPlayers[receiverIndex], homeTeam.playOnHomeSide);

                        else
                            hockeyPuck.AddPass(homeTeam.faceOffDirection, homeTeam.playOnHomeSide);

                        //Add player to puck holder.
                        hockeyPuck.AddPlayerAsPuckHolder((byte)homeTeam.hockeyPlayers[homeTeam.activePlayer].playerInformationIndex, homeTeam.isHomeTeam);

                        homeTeam.faceOffsWon++;

                        faceOff = false;
                    }

                    else if (awayTeam.faceOffAttempt && awayTeam.faceOffDelayCounter < 0)
                    {
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].getPuckDelayCounter = 500;
                        homeTeam.hockeyPlayers[homeTeam.activePlayer].tacklingDelayCounter = 300;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].getPuckDelayCounter = 500;
                        awayTeam.hockeyPlayers[awayTeam.activePlayer].tacklingDelayCounter = 300;

                        //Sets the puck forward or auto aims the puck to a specific player, Also set this player to be the puck receiver.
                        short passReceiver = awayTeam.GetPassReceiver(awayTeam.activePlayer, awayTeam.faceOffDirection);
                        // Away receiver numbers are offset by 6. For example, 8 selects
                        // hockeyPlayers[2], and anything below 6 gives a plain pass in
                        // faceOffDirection.
                        int receiverIndex = passReceiver - 6;

                        if (receiverIndex > -1)
                            hockeyPuck.AddPassWithAutoAim(awayTeam.hockeyPlayers[receiverIndex], awayTeam.playOnHomeSide);

                        else
                            hockeyPuck.AddPass(awayTeam.faceOffDirection, awayTeam.playOnHomeSide);

                        //Add player to puck holder.
                        hockeyPuck.AddPlayerAsPuckHolder((byte)awayTeam.hockeyPlayers[awayTeam.activePlayer].playerInformationIndex, awayTeam.isHomeTeam);

                        awayTeam.faceOffsWon++;
                        faceOff = false;
                    }

                    //The following will make the players wait 500ms before attempting to pass the puck
                    else
                    {
                        // Counters drop only once the puck has landed, so the 500 ms wait is
                        // measured from touchdown.
                        homeTeam.faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                        awayTeam.faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                    }
                }

                //The following will make the players wait 500ms before attempting to pass the puck
                else
                {
                    // While the puck is still falling, any attempt keeps resetting the counter to
                    // 500.
                    if (homeTeam.faceOffAttempt)
                        homeTeam.faceOffDelayCounter = 500;

                    if (awayTeam.faceOffAttempt)
                        awayTeam.faceOffDelayCounter = 500;
                }


            }

            #endregion

            #region PuckControlUpdate

            // Passes, shots, penalties, icing and offside are handled only outside a face-off.
            if (!faceOff)
            {
                //Check to see if any of the players are trying to pass or shoot, also update hockeyPuck.goalerInControl if shots are on target
                byte homePass = homeTeam.AddPassOrShot(gameTime, hockeyPuck, hockeyArena);
                // Both teams are asked every update. When both pass in the same update, only the
                // away team gets the pick-up delay.
                byte awayPass = awayTeam.AddPassOrShot(gameTime, hockeyPuck, hockeyArena);

                //If there is a pass make sure no one can pick the puck up
                if (homePass != 0)
                    awayTeam.SetGetPuckDelayForAllPlayers();

                else if (awayPass != 0)
                    homeTeam.SetGetPuckDelayForAllPlayers();

                //This handles that actual movement of the puck, also delays hockeyPuck.goalerInControl if shots are on target
                PuckCollisionAndPositionUpdate(gameTime);

                //Checks for penalties
                CheckForPenalties(gameTime);

                //Is icing on?
                if(Program.icingOn)
                    CheckForIcing();

                //Is offside on?
                if (Program.offsideOn)
                    CheckForOffside();

            }

            #endregion
            
            // Runs after the puck update so the camera follows this update's puck position.
            camera.Update(hockeyPuck.position, faceOff);

            CalculatePeriodTime(gameTime, screenManager);

            CheckIfTheGoalieHasBlockedThePuck(gameTime, homeTeam);
            CheckIfTheGoalieHasBlockedThePuck(gameTime, awayTeam);
        }
    }
}
