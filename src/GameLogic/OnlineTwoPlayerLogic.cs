/*
 * Runs a two-player online hockey match over an XNA NetworkSession. The host runs the puck, rules,
 * clock and body hits, and each peer drives its own team while extrapolating the other team from
 * received snapshots. Each Update reads incoming packets, predicts the remote team, updates local
 * players, then runs either the host-only rules or the client-side puck blending. It finishes by
 * sending throttled messages whose first byte is an id from 10 to 24. A sender and the reader for
 * a given id must write and read the same fields in the same order through the shared packetWriter
 * and packetReader. While someone is not ready, the send step carries only ready flags and, on the
 * host, periodic statistics.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using HockeyAction.Cameras;
using HockeyAction.PlayerProfiles;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.LobbyScreens;
using HockeyAction.ScreenManagement;
using HockeyAction.Models.Arenas;
using HockeyAction.Networking;
using HockeyAction.Models.HockeyPlayers;
using HockeyAction.GameLogicManagers;
#endregion

namespace HockeyAction.GameLogic
{
    /// <summary>
    /// serverPlayer is the host's profile and clientPlayer the other gamer's profile, whichever of
    /// home or away each plays. Code that means "this peer's team" picks between them with
    /// networkSession.IsHost.
    /// </summary>
    public class OnlineTwoPlayerLogic : GamePlayLogic
    {        
        /// <summary>
        /// Frames between game-statistics messages, which the host sends only while someone is not
        /// ready. The counter drops once per frame and is reset to 240 after a send, so a message
        /// goes out every 241 frames.
        /// </summary>
        private const int SEND_STATISTICS_DELAY = 240;
        /// <summary>
        /// Frames skipped between position snapshots (message 10). The counter is reset to 4 after
        /// a send and must fall to 0 again, so a snapshot goes out every fifth frame. Host and
        /// client share this one counter, since a peer runs only one of the two paths.
        /// </summary>
        private const int SEND_POSITION_DATA_DELAY = 4;
        /// <summary>
        /// Frames skipped between host game-state messages (11), which gives one every seventh
        /// ready frame.
        /// </summary>
        private const int SEND_GAME_DATA_DELAY = 6;
        /// <summary>
        /// Frames skipped between host puck messages (23), which gives one every third ready frame.
        /// </summary>
        private const int SEND_PUCK_DATA_DELAY = 2;       
        /// <summary>
        /// Step by which blend factors move each frame. Puck smoothing climbs 0, 0.251, 0.502,
        /// 0.753 and then clamps at 1. Player smoothing falls 1, 0.749, 0.498, 0.247 and then
        /// clamps at 0. Either way a correction is fully applied after four updates.
        /// </summary>
        private const float SMOOTHING_POSITION_VALUE = 0.251f;

        /// <summary>
        /// Starts at the full delay, so the first statistics message goes out only after 240
        /// decrements.
        /// </summary>
        private int sendGameStatisticsCounter = SEND_STATISTICS_DELAY;
        /// <summary>
        /// The position, game and puck counters start at zero, so the first ready frame sends each
        /// of those messages at once.
        /// </summary>
        private int sendPositionDataDelayCounter = 0;
        private int sendGameDataDelayCounter = 0;
        private int sendPuckDataDelayCounter = 0;

        /// <summary>
        /// Rolling average of local clock minus sender clock. CalculateCurrentLatency subtracts it
        /// so that the fixed offset between the two game clocks cancels and only its change adds to
        /// the latency.
        /// </summary>
        private RollingAverageManager deltaClock = new RollingAverageManager(100);
        /// <summary>
        /// Estimated one-way delay in seconds, never below zero. The packet handlers replay
        /// prediction in 1/60 s steps to cover it.
        /// </summary>
        private float currentLatency = 0.0f;
        private bool rankedMatch;

        /// <summary>
        /// One writer and one reader are reused by every send and receive method. SendData sends
        /// the writer's contents and empties it, so each message starts at its id byte.
        /// </summary>
        private PacketWriter packetWriter = new PacketWriter();
        private PacketReader packetReader = new PacketReader();

        /// <summary>
        /// The host's profile. The host runs rules and hit checks for both teams through this field
        /// and clientPlayer.
        /// </summary>
        private PlayerProfile serverPlayer;
        /// <summary>
        /// The other gamer's profile. On the client this is the local gamer's own profile.
        /// </summary>
        private PlayerProfile clientPlayer;

        /// <summary>
        /// Replaces each gamer's LobbyPlayerSettings tag with a HumanPlayerProfile, so every later
        /// cast of gamer.Tag to a profile depends on this running first. The home or away choice
        /// fills homeTeam or awayTeam, and IsHost decides which of the two becomes serverPlayer.
        /// </summary>
        public OnlineTwoPlayerLogic(ContentManager content, NetworkSession networkSession, ScreenManager screenManager, bool rankedMatch)
            : base(content, networkSession, screenManager)
        {
            this.rankedMatch = rankedMatch;

            this.camera = new Camera(screenManager.GraphicsDevice.Viewport, Vector3.Zero);

            foreach (NetworkGamer networkGamer in networkSession.AllGamers)
            {
                LobbyPlayerSettings gamerSettings = networkGamer.Tag as LobbyPlayerSettings;

                if (gamerSettings.homeAwayTeam == Team.Home)
                {
                    // Home profiles get true and away profiles get false as the third argument.
                    // The same profile object then sits in the gamer's Tag and in homeTeam or
                    // awayTeam.
                    networkGamer.Tag = new HumanPlayerProfile(networkGamer.Id, networkGamer.Gamertag, 
                        true, gamerSettings.hockeyTeam, 
                        gamerSettings.homeTeamJersey, content);
                    this.homeTeam = networkGamer.Tag as HumanPlayerProfile;

                    if (networkGamer.IsHost)
                    {
                        this.serverPlayer = homeTeam;
                    }
                    else
                    {
                        this.clientPlayer = homeTeam;
                    }
                }
                else if (gamerSettings.homeAwayTeam == Team.Away)
                {
                    networkGamer.Tag = new HumanPlayerProfile(networkGamer.Id, networkGamer.Gamertag,
                        false, gamerSettings.hockeyTeam,
                        gamerSettings.homeTeamJersey, content);
                    this.awayTeam = networkGamer.Tag as HumanPlayerProfile;

                    if (networkGamer.IsHost)
                    {
                        this.serverPlayer = awayTeam;
                    }
                    else
                    {
                        this.clientPlayer = awayTeam;
                    }
                }
            }

            // Jerseys are built only after the loop, since homeTeam and awayTeam are set only once
            // both gamers have been seen.
            homeTeam.CreatePlayerJerseys(screenManager.GraphicsDevice, screenManager.spriteBatch, screenManager.font28Bold);
            awayTeam.CreatePlayerJerseys(screenManager.GraphicsDevice, screenManager.spriteBatch, screenManager.font28Bold);

            // Spot 4 is also the face-off spot used after each period ends.
            this.currentFaceOffPosition = 4;
            // With false, CreateFaceOff places this peer's team, and on the host it also sets the
            // puck and changes lines without sending them. The host sends the lines through
            // SetStartingLines just below.
            this.CreateFaceOff(false);

            // Only the host picks lines and sends them as message 18. The client enters the
            // face-off state directly and waits for those lines and for the host's message 11.
            if (this.networkSession.IsHost)
                this.SetStartingLines();
            else
                this.faceOff = true;

            // Marks the local gamers ready through the base class. Play starts once
            // IsEveryOneReadyToPlay sees every profile ready.
            MarkGamersAsReady();
        }

        /// <summary>
        /// Reads each local gamer's pad and keyboard slots by its signed-in player index and routes
        /// them to that gamer's profile. Skating and face-off input are passed on only while
        /// everyone is ready, so no one moves while the other peer is paused.
        /// </summary>
        public override void HandlePlayerInput(ScreenManager screenManager)
        {
            foreach (LocalNetworkGamer localNetworkGamer in networkSession.LocalGamers)
            {
                // gamer.Tag holds the profile that the constructor put there.
                HumanPlayerProfile humanPlayerProfile = localNetworkGamer.Tag as HumanPlayerProfile;
                // The PlayerIndex value indexes the arrays in Program.inputState, so a gamer
                // signed in as PlayerIndex.Two reads slot 1.
                int index = (int)localNetworkGamer.SignedInGamer.PlayerIndex;
                GamePadState currentState = Program.inputState.currentGamePadStates[index];
                GamePadState previousState = Program.inputState.previousGamePadStates[index];

                KeyboardState currentKeyboardState = Program.inputState.currentKeyboardStates[index];
                KeyboardState previousKeyboardState = Program.inputState.previousKeyboardStates[index];

                bool gamepadDisconnected = !currentState.IsConnected && Program.inputState.gamePadWasConnected[index];

                // The game pauses either if the user presses the pause button, or if
                // they unplug the active gamepad. This requires us to keep track of
                // whether a gamepad was ever plugged in, because we don't want to pause
                // on PC if they are playing with a keyboard and have no gamepad at all!
                if ((currentState.IsButtonDown(Buttons.Start) &&
                    previousState.IsButtonUp(Buttons.Start)) ||
                    ((currentKeyboardState.IsKeyDown(Keys.Escape) &&
                    previousKeyboardState.IsKeyUp(Keys.Escape))) ||
                    gamepadDisconnected)
                {
                    // Marking the gamer unready first lets the ready message stop play on both
                    // peers. The return skips any remaining local gamers for this frame.
                    MarkGamersAsUnready();
                    screenManager.AddScreen(new PauseMenuScreen(networkSession, homeTeam, awayTeam, gameEvents, humanPlayerProfile), (PlayerIndex)index);
                    return;
                }
                else
                {
                    // Outside a face-off the profile gets full input handling with the arena, the
                    // puck and the face-off break flag. During a face-off only the face-off
                    // control is read.
                    if (this.faceOff == false)
                    {
                        if(everyOneReadyToPlay)
                            humanPlayerProfile.HandlePlayerInput(index, hockeyArena, hockeyPuck, faceOffBreak);
                    }
                    else
                    {
                        if(everyOneReadyToPlay)
                            humanPlayerProfile.HandleFaceOffInput(index);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters. Readiness is recomputed before packets are read, remote players are
        /// extrapolated before local collisions use their positions, and sends run last. Sends also
        /// run when someone is not ready, so ready flags keep flowing and play can resume.
        /// </summary>
        public override void Update(GameTime gameTime, ScreenManager screenManager)
        {
            IsEveryOneReadyToPlay();

            ReadNetworkData(gameTime, screenManager);

            // While play is stopped the skating loops are paused rather than left running.
            if (everyOneReadyToPlay == false)
            {
                if (this.homeTeam.skateLoop.IsPlaying)
                    this.homeTeam.skateLoop.Pause();
                if (this.awayTeam.skateLoop.IsPlaying)
                    this.awayTeam.skateLoop.Pause();
            }

            if (everyOneReadyToPlay == true)
            {
                // Each peer extrapolates the other peer's team and then runs that team's profile
                // Update with the face-off break flag. Its own team is moved in
                // PlayerCollisionAndPositionUpdate.
                if (networkSession.IsHost)
                {
                    PredictPlayerMovementOnTheOtherTeam(serverPlayer, clientPlayer, false);
                    clientPlayer.Update(gameTime, this.faceOffBreak);
                }
                else
                {
                    PredictPlayerMovementOnTheOtherTeam(clientPlayer, serverPlayer, false);
                    serverPlayer.Update(gameTime, this.faceOffBreak);
                }

                PlayerCollisionAndPositionUpdate(gameTime);

                // Only the host runs rules, the clock and puck physics. The client instead blends
                // its puck toward the host's snapshots.
                if (networkSession.IsHost)
                {
                    UpdateOnHost(gameTime, screenManager);
                }

                if (networkSession.IsHost == false)
                {
                    UpdatePuckMovementOnClient(gameTime);
                }

                // The camera follows the displayed puck position, which on the client is the
                // blended one.
                camera.Update(GamePlayLogic.hockeyPuck.position, this.faceOff);
            }
            SendNetworkData(gameTime);
        }

        /// <summary>
        /// Host-only game step. It counts down a face-off break, then runs either the face-off drop
        /// or live play, then the clock and the goalie checks. When the break counter reaches zero
        /// or below, a new face-off is created with sendLines true, so the line change made there
        /// is sent to the client.
        /// </summary>
        private void UpdateOnHost(GameTime gameTime, ScreenManager screenManager)
        {
            if (this.faceOffBreak == true)
            {
                if (this.faceOffDelayCounter <= 0)
                {
                    this.faceOffBreak = false;

                    // The puck is stopped before CreateFaceOff moves it, so it carries no speed or
                    // height into the drop.
                    GamePlayLogic.hockeyPuck.speed = 0.0f;
                    GamePlayLogic.hockeyPuck.currentHeight = 0.0f;

                    this.CreateFaceOff(true);
                }
                else
                {
                    // Counts down in milliseconds of elapsed game time. At 16 ms frames it takes
                    // about delay/16 frames.
                    this.faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                }
            }

            if (this.faceOff == true)
            {
                UpdateFaceOff(gameTime);
            }

            if (this.faceOff == false)
            {
                // A nonzero result is sent as the sound code of message 22, whose reader plays
                // Pass for 1, WristShot for 2 and SlapShot for 3.
                byte successfulPassShotEvent = serverPlayer.AddPassOrShot(gameTime, hockeyPuck, hockeyArena);

                if (successfulPassShotEvent != 0)
                {
                    SendSoundInformation(successfulPassShotEvent);
                    // After a host release, the client's players get a get-puck delay. This
                    // matches serverPlayer.SetGetPuckDelayForAllPlayers after a client release in
                    // message 24.
                    clientPlayer.SetGetPuckDelayForAllPlayers();
                }

                // Puck physics, penalty checks and the optional icing and offside checks run only
                // in live play, never during the face-off drop.
                PuckCollisionAndPositionUpdate(gameTime);
                this.CheckForPenalties(gameTime);

                if (Program.icingOn)
                    this.CheckForIcing();

                if (Program.offsideOn)
                    this.CheckForOffside();
            }

            // This is called on every host frame, but CalculatePeriodTime ignores frames that fall
            // in a break or a face-off.
            CalculatePeriodTime(gameTime, screenManager);

            // Goalie checks run for both teams whether or not a face-off is on.
            CheckIfTheGoalieHasBlockedThePuck(gameTime, homeTeam);
            CheckIfTheGoalieHasBlockedThePuck(gameTime, awayTeam);            
        }

        /// <summary>
        /// Client puck display. The puck is drawn at a blend from localState, which starts where
        /// the puck was shown when the last snapshot arrived, toward networkState, the host's
        /// snapshot. Each message 23 resets currentSmoothing to 0, and it rises by 0.251 per frame.
        /// During a face-off both states just fall 1 unit per frame to the ice with zero speed. In
        /// live play both states are simulated one step before the blend.
        /// </summary>
        private void UpdatePuckMovementOnClient(GameTime gameTime)
        {
            if (faceOff == true)
            {
                // Both states fall together, so the blend stays a pure drop, like UpdateFaceOff on
                // the host.
                GamePlayLogic.hockeyPuck.networkState.position.Y -= 1.0f;
                GamePlayLogic.hockeyPuck.localState.position.Y -= 1.0f;

                GamePlayLogic.hockeyPuck.networkState.speed = 0.0f;
                GamePlayLogic.hockeyPuck.localState.speed = 0.0f;

                // Height is clamped at 0, so the dropped puck rests on the ice.
                if (GamePlayLogic.hockeyPuck.networkState.position.Y < 0.0f)
                    GamePlayLogic.hockeyPuck.networkState.position.Y = 0.0f;
                if (GamePlayLogic.hockeyPuck.localState.position.Y < 0.0f)
                    GamePlayLogic.hockeyPuck.localState.position.Y = 0.0f;

                GamePlayLogic.hockeyPuck.currentSmoothing = GamePlayLogic.hockeyPuck.currentSmoothing + SMOOTHING_POSITION_VALUE;
                if (GamePlayLogic.hockeyPuck.currentSmoothing > 1.0f)
                    GamePlayLogic.hockeyPuck.currentSmoothing = 1.0f;

                // During the drop only position and speed are blended; direction and currentHeight
                // keep their previous values.
                GamePlayLogic.hockeyPuck.position = Vector3.Lerp(GamePlayLogic.hockeyPuck.localState.position, GamePlayLogic.hockeyPuck.networkState.position,
                    GamePlayLogic.hockeyPuck.currentSmoothing);

                GamePlayLogic.hockeyPuck.speed = MathHelper.Lerp(GamePlayLogic.hockeyPuck.localState.speed, GamePlayLogic.hockeyPuck.networkState.speed, 
                    GamePlayLogic.hockeyPuck.currentSmoothing);
            }                
            else 
            {
                // Only the networkState pass plays sounds, so a board or post hit is heard once
                // rather than once per state.
                this.UpdatePuckStateOnClient(GamePlayLogic.hockeyPuck.networkState, false); // RECIEVING STATE FROM SERVER
                this.UpdatePuckStateOnClient(GamePlayLogic.hockeyPuck.localState, true); // PREDICTION

                GamePlayLogic.hockeyPuck.currentSmoothing = GamePlayLogic.hockeyPuck.currentSmoothing + SMOOTHING_POSITION_VALUE;
                if (GamePlayLogic.hockeyPuck.currentSmoothing > 1.0f)
                    GamePlayLogic.hockeyPuck.currentSmoothing = 1.0f;

                GamePlayLogic.hockeyPuck.position = Vector3.Lerp(GamePlayLogic.hockeyPuck.localState.position, GamePlayLogic.hockeyPuck.networkState.position,
                    GamePlayLogic.hockeyPuck.currentSmoothing);

                GamePlayLogic.hockeyPuck.direction = Vector3.Lerp(GamePlayLogic.hockeyPuck.localState.direction, GamePlayLogic.hockeyPuck.networkState.direction, 
                    GamePlayLogic.hockeyPuck.currentSmoothing);

                GamePlayLogic.hockeyPuck.speed = MathHelper.Lerp(GamePlayLogic.hockeyPuck.localState.speed, GamePlayLogic.hockeyPuck.networkState.speed, 
                    GamePlayLogic.hockeyPuck.currentSmoothing);
                // The blended height goes into currentHeight, the same field the host sends in
                // message 23.
                GamePlayLogic.hockeyPuck.currentHeight = MathHelper.Lerp(GamePlayLogic.hockeyPuck.localState.height, GamePlayLogic.hockeyPuck.networkState.height, 
                    GamePlayLogic.hockeyPuck.currentSmoothing);               
            }
        }

        /// <summary>
        /// Advances one puck state by one client-side step, testing that state against the arena,
        /// every player of both teams and both goals. With prediction false, an arena hit plays
        /// ShotInBoards, or else a true third element from either goal check plays GoalPostHit.
        /// With prediction true the step is silent, which keeps the localState pass and the latency
        /// replay in message 23 quiet.
        /// </summary>
        private void UpdatePuckStateOnClient(HockeyAction.Models.HockeyPucks.PuckState puckState, bool prediction)
        {
            bool arenaCollision = GamePlayLogic.hockeyPuck.UpdateOnClient(hockeyArena, puckState);

            for (int index = 0; index < homeTeam.hockeyPlayers.Length; index++)
            {
                homeTeam.CheckIfPuckCollidesWithPlayerOnClient(homeTeam.hockeyPlayers[index],
                    GamePlayLogic.hockeyPuck, puckState);
            }

            for (int index = 0; index < awayTeam.hockeyPlayers.Length; index++)
            {
                awayTeam.CheckIfPuckCollidesWithPlayerOnClient(awayTeam.hockeyPlayers[index],
                    GamePlayLogic.hockeyPuck, puckState);
            }

            bool[] homeGoalCollision = GamePlayLogic.hockeyPuck.CollisionPuckAndGoalOnClient(homeSideGoal, puckState, true);
            bool[] awayGoalCollision = GamePlayLogic.hockeyPuck.CollisionPuckAndGoalOnClient(awaySideGoal, puckState, true);

            if (prediction == false)
            {
                if (arenaCollision)
                    Program.soundBank.PlayCue("ShotInBoards");
                else if (homeGoalCollision[2] || awayGoalCollision[2])
                    Program.soundBank.PlayCue("GoalPostHit");
            }
        }

        /// <summary>
        /// Extrapolates the other team's players from the last snapshot. During a face-off they are
        /// snapped to networkPosition with no blending. In live play each player speeds up by 0.05
        /// or slows by 0.1 per call, capped at 4 for the puck holder and 5 otherwise, then moves
        /// along currentDirection. With prediction true, used for the latency replay, only
        /// networkPosition moves. With prediction false, run once per frame, both positions move
        /// and currentPosition is blended between them.
        /// </summary>
        private void PredictPlayerMovementOnTheOtherTeam(PlayerProfile ourTeam, PlayerProfile otherTeam, bool prediction)
        {
            if (this.faceOff == true)
            {
                for (int index = 0; index < otherTeam.hockeyPlayers.Length; index++)
                {
                    otherTeam.hockeyPlayers[index].currentPosition = otherTeam.hockeyPlayers[index].networkPosition;
                    otherTeam.hockeyPlayers[index].localPosition = otherTeam.hockeyPlayers[index].networkPosition;
                }
            }
            else
            {
                for (int index = 0; index < otherTeam.hockeyPlayers.Length; index++)
                {
                    HockeyPlayer player = otherTeam.hockeyPlayers[index];

                    // Players in animationState 13 are left in place, with their speed values
                    // unchanged.
                    if (player.animationState == 13)
                        continue;

                    // From rest, an accelerating non-holder reaches the cap of 5 after 100 calls
                    // at 0.05 each, and a slowing one stops from 5 after 50 calls.
                    if (player.Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder()))
                        player.speed = 4.0f;
                    else
                        player.speed = 5.0f;

                    if (player.isAccelerating)
                    {
                        player.accumulatedSpeed += 0.05f;
                        if (player.accumulatedSpeed > player.speed)
                            player.accumulatedSpeed = player.speed;
                    }
                    else
                    {
                        player.accumulatedSpeed -= 0.1f;
                        if (player.accumulatedSpeed < 0.0f)
                            player.accumulatedSpeed = 0.0f;
                    }

                    // The other team's active player gets no goalie tracking, even when it is the
                    // goalie. It moves straight along currentDirection and is then corrected for
                    // collisions.
                    if (otherTeam.activePlayer == index)
                    {
                        if (prediction)
                        {
                            player.networkPosition += (player.currentDirection * player.accumulatedSpeed);
                            player.networkPosition = player.CollisionPlayerWithOtherPlayers(otherTeam.hockeyPlayers, ourTeam.hockeyPlayers, player.networkPosition, index, true);
                            player.networkPosition = player.CollisionPlayerAndArena(GamePlayLogic.hockeyArena, player.networkPosition);
                            player.networkPosition = player.CollisionPlayerAndGoals(homeSideGoal, awaySideGoal, player.networkPosition);
                        }
                        else
                        {
                            player.networkPosition += (player.currentDirection * player.accumulatedSpeed);
                            player.networkPosition = player.CollisionPlayerWithOtherPlayers(otherTeam.hockeyPlayers, ourTeam.hockeyPlayers, player.networkPosition, index, true);
                            player.networkPosition = player.CollisionPlayerAndArena(GamePlayLogic.hockeyArena, player.networkPosition);
                            player.networkPosition = player.CollisionPlayerAndGoals(homeSideGoal, awaySideGoal, player.networkPosition);

                            player.localPosition += (player.currentDirection * player.accumulatedSpeed);
                            player.localPosition = player.CollisionPlayerWithOtherPlayers(otherTeam.hockeyPlayers, ourTeam.hockeyPlayers, player.localPosition, index, false);
                            player.localPosition = player.CollisionPlayerAndArena(GamePlayLogic.hockeyArena, player.localPosition);
                            player.localPosition = player.CollisionPlayerAndGoals(homeSideGoal, awaySideGoal, player.localPosition);

                            // Each frame the blend moves toward networkPosition. A value of 1,
                            // right after a snapshot, shows localPosition, and after four steps of
                            // 0.251 it is 0 and shows networkPosition alone.
                            player.currentPositionSmoothing = player.currentPositionSmoothing - SMOOTHING_POSITION_VALUE;
                            if(player.currentPositionSmoothing < 0.0f)
                                player.currentPositionSmoothing = 0.0f;

                            player.currentPosition = Vector3.Lerp(player.networkPosition, player.localPosition, player.currentPositionSmoothing);
                        }
                    }
                    else
                    {
                        if (prediction)
                        {
                            // A goalie without the puck is pulled toward a spot in front of its
                            // own goal when it is within 60 units of that spot; otherwise it
                            // skates freely.
                            if (player is Goalie && !player.Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder()))
                            {
                                Vector3 dest = Vector3.Zero;
                                // X follows the puck but stays within -20 to 20, and it is 0
                                // during a face-off break.
                                dest.X = GamePlayLogic.hockeyPuck.position.X;
                                if (dest.X < -20.0f)
                                    dest.X = -20.0f;
                                if (dest.X > 20.0f)
                                    dest.X = 20.0f;
                                if (this.faceOffBreak == true)
                                    dest.X = 0.0f;

                                if (otherTeam.playOnHomeSide == true)
                                {
                                    // Puck Z is mapped linearly onto the crease depth. Puck Z 300
                                    // gives 300/600*80+600 = 640, and puck Z -300 gives 560, which
                                    // is raised to 600. During a break the spot is 640.
                                    dest.Z = GamePlayLogic.hockeyPuck.position.Z / 600.0f * 80.0f + 600.0f;

                                    if (dest.Z < 600.0f)
                                        dest.Z = 600.0f;

                                    if (dest.Z > 680.0f)
                                        dest.Z = 680.0f;

                                    if (this.faceOffBreak == true)
                                        dest.Z = 640.0f;
                                }
                                else if (otherTeam.playOnHomeSide == false)
                                {
                                    // Mirror for the other end. Puck Z -300 gives -640, and puck Z
                                    // 300 gives -560, which is clamped to -600.
                                    dest.Z = GamePlayLogic.hockeyPuck.position.Z / 600.0f * 80.0f - 600.0f;

                                    if (dest.Z > -600.0f)
                                        dest.Z = -600.0f;

                                    if (dest.Z < -680.0f)
                                        dest.Z = -680.0f;

                                    if (this.faceOffBreak == true)
                                        dest.Z = -640.0f;
                                }

                                // Within 60 units the goalie closes a fraction of the gap each
                                // call. With a skill speed of 2 and a distance of 10 it covers 0.2
                                // of the gap. When the distance is below the speed value, the
                                // factor clamps to 1 and the goalie lands on the spot. Farther
                                // away it skates along its received direction.
                                if (Vector3.Distance(player.networkPosition, dest) < 60.0f)
                                {
                                    float distance = Vector3.Distance(player.networkPosition, dest);
                                    float speedFactor = MathHelper.Clamp(Program.goalieSpeeds[Program.currentSkill] / distance, 0.0f, 1.0f);

                                    player.networkPosition.Z = MathHelper.Lerp(player.networkPosition.Z, dest.Z, speedFactor);
                                    player.networkPosition.X = MathHelper.Lerp(player.networkPosition.X, dest.X, speedFactor);
                                }
                                else
                                {
                                    player.networkPosition += (player.currentDirection * player.accumulatedSpeed);
                                }
                            }
                            else
                            {
                                player.networkPosition += (player.currentDirection * player.accumulatedSpeed);
                            }

                            player.networkPosition = player.CollisionPlayerWithOtherPlayers(otherTeam.hockeyPlayers, ourTeam.hockeyPlayers, player.networkPosition, index, true);
                            player.networkPosition = player.CollisionPlayerAndArena(GamePlayLogic.hockeyArena, player.networkPosition);
                            player.networkPosition = player.CollisionPlayerAndGoals(homeSideGoal, awaySideGoal, player.networkPosition);
                        }
                        else
                        {
                            // Same goalie tracking as in the prediction branch, applied separately
                            // to networkPosition and localPosition so the two stay comparable
                            // before blending.
                            if (player is Goalie && !player.Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder()))
                            {
                                Vector3 dest = Vector3.Zero;
                                dest.X = GamePlayLogic.hockeyPuck.position.X;
                                if (dest.X < -20.0f)
                                    dest.X = -20.0f;
                                if (dest.X > 20.0f)
                                    dest.X = 20.0f;
                                if (this.faceOffBreak == true)
                                    dest.X = 0.0f;

                                if (otherTeam.playOnHomeSide == true)
                                {
                                    dest.Z = GamePlayLogic.hockeyPuck.position.Z / 600.0f * 80.0f + 600.0f;

                                    if (dest.Z < 600.0f)
                                        dest.Z = 600.0f;

                                    if (dest.Z > 680.0f)
                                        dest.Z = 680.0f;

                                    if (this.faceOffBreak == true)
                                        dest.Z = 640.0f;
                                }
                                else if (otherTeam.playOnHomeSide == false)
                                {
                                    dest.Z = GamePlayLogic.hockeyPuck.position.Z / 600.0f * 80.0f - 600.0f;

                                    if (dest.Z > -600.0f)
                                        dest.Z = -600.0f;

                                    if (dest.Z < -680.0f)
                                        dest.Z = -680.0f;

                                    if (this.faceOffBreak == true)
                                        dest.Z = -640.0f;
                                }

                                if (Vector3.Distance(player.networkPosition, dest) < 60.0f)
                                {
                                    float distance = Vector3.Distance(player.networkPosition, dest);
                                    float speedFactor = MathHelper.Clamp(Program.goalieSpeeds[Program.currentSkill] / distance, 0.0f, 1.0f);

                                    player.networkPosition.Z = MathHelper.Lerp(player.networkPosition.Z, dest.Z, speedFactor);
                                    player.networkPosition.X = MathHelper.Lerp(player.networkPosition.X, dest.X, speedFactor);
                                }
                                else
                                {
                                    player.networkPosition += (player.currentDirection * player.accumulatedSpeed);
                                }

                                if (Vector3.Distance(player.localPosition, dest) < 60.0f)
                                {
                                    float distance = Vector3.Distance(player.localPosition, dest);
                                    float speedFactor = MathHelper.Clamp(Program.goalieSpeeds[Program.currentSkill] / distance, 0.0f, 1.0f);

                                    player.localPosition.Z = MathHelper.Lerp(player.localPosition.Z, dest.Z, speedFactor);
                                    player.localPosition.X = MathHelper.Lerp(player.localPosition.X, dest.X, speedFactor);
                                }
                                else
                                {
                                    player.localPosition += (player.currentDirection * player.accumulatedSpeed);
                                }
                            }
                            else
                            {
                                player.networkPosition += (player.currentDirection * player.accumulatedSpeed);
                                player.localPosition += (player.currentDirection * player.accumulatedSpeed);
                            }
                           
                            // Both positions are then corrected for players, boards and goals. The
                            // flag passed to the player collision check is true for the network
                            // pass and false for the local pass.
                            player.networkPosition = player.CollisionPlayerWithOtherPlayers(otherTeam.hockeyPlayers, ourTeam.hockeyPlayers, player.networkPosition, index, true);
                            player.networkPosition = player.CollisionPlayerAndArena(GamePlayLogic.hockeyArena, player.networkPosition);
                            player.networkPosition = player.CollisionPlayerAndGoals(homeSideGoal, awaySideGoal, player.networkPosition);

                            player.localPosition = player.CollisionPlayerWithOtherPlayers(otherTeam.hockeyPlayers, ourTeam.hockeyPlayers, player.localPosition, index, false);
                            player.localPosition = player.CollisionPlayerAndArena(GamePlayLogic.hockeyArena, player.localPosition);
                            player.localPosition = player.CollisionPlayerAndGoals(homeSideGoal, awaySideGoal, player.localPosition);

                            player.currentPositionSmoothing = player.currentPositionSmoothing - SMOOTHING_POSITION_VALUE;
                            if (player.currentPositionSmoothing < 0.0f)
                                player.currentPositionSmoothing = 0.0f;

                            // Same four-step blend as for the active player.
                            player.currentPosition = Vector3.Lerp(player.networkPosition, player.localPosition, player.currentPositionSmoothing);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Host face-off. The puck drops 1 unit per frame, and while it is in the air any side that
        /// has already pressed has its delay reset to 500 ms. Once the puck is down, each frame
        /// either gives the face-off to the first side with an attempt and a negative delay, or
        /// subtracts the elapsed milliseconds from both delays. The host's side is checked first,
        /// so it wins a tie.
        /// </summary>
        private void UpdateFaceOff(GameTime gameTime)
        {
            GamePlayLogic.hockeyPuck.position.Y -= 1.0f;
            GamePlayLogic.hockeyPuck.UpdateBoundingSphere();

            if (GamePlayLogic.hockeyPuck.position.Y <= 0.0f)
            {
                GamePlayLogic.hockeyPuck.position.Y = 0.0f;

                // At 16 ms frames a delay of 500 first goes negative after 32 frames (500 - 512 =
                // -12).
                if (serverPlayer.faceOffAttempt == true && serverPlayer.faceOffDelayCounter < 0)
                {
                    // Both centers get a 500 get-puck delay and a 300 tackling delay, so neither
                    // can take the released puck or hit at once.
                    serverPlayer.hockeyPlayers[serverPlayer.activePlayer].getPuckDelayCounter = 500;
                    serverPlayer.hockeyPlayers[serverPlayer.activePlayer].tacklingDelayCounter = 300;
                    clientPlayer.hockeyPlayers[clientPlayer.activePlayer].getPuckDelayCounter = 500;
                    clientPlayer.hockeyPlayers[clientPlayer.activePlayer].tacklingDelayCounter = 300;

                    // Sound code 1 makes the client play the Pass cue.
                    SendSoundInformation(1);

                    // passReceiver is a team-wide id in which away players are numbered from 6, so
                    // 6 is subtracted to index the away team's array. A value of -1 means no
                    // receiver, and the puck goes toward shotTarget instead.
                    if (serverPlayer.passReceiver != -1)
                    {
                        int index = serverPlayer.passReceiver;
                        if (serverPlayer.isHomeTeam == false)
                            index -= 6;
                        GamePlayLogic.hockeyPuck.AddPassWithAutoAim(serverPlayer.hockeyPlayers[index], serverPlayer.playOnHomeSide);
                    }
                    else
                    {
                        Vector3 direction = Vector3.Subtract(serverPlayer.shotTarget, GamePlayLogic.hockeyPuck.position);

                        // A zero vector is not normalized, because normalizing it would give NaN
                        // components.
                        if (direction != Vector3.Zero)
                            direction.Normalize();

                        GamePlayLogic.hockeyPuck.AddPass(direction, serverPlayer.playOnHomeSide);
                    }

                    // The winning center is recorded as the puck holder by its
                    // playerInformationIndex and team.
                    GamePlayLogic.hockeyPuck.AddPlayerAsPuckHolder(
                        (byte)serverPlayer.hockeyPlayers[serverPlayer.activePlayer].playerInformationIndex, serverPlayer.isHomeTeam);

                    serverPlayer.faceOffsWon++;
                    // The losing team gets get-puck delays, so it cannot take the pass at once.
                    clientPlayer.SetGetPuckDelayForAllPlayers();
                    faceOff = false;
                }
                else if (clientPlayer.faceOffAttempt == true && clientPlayer.faceOffDelayCounter < 0)
                {
                    serverPlayer.hockeyPlayers[serverPlayer.activePlayer].getPuckDelayCounter = 500;
                    serverPlayer.hockeyPlayers[serverPlayer.activePlayer].tacklingDelayCounter = 300;
                    clientPlayer.hockeyPlayers[clientPlayer.activePlayer].getPuckDelayCounter = 500;
                    clientPlayer.hockeyPlayers[clientPlayer.activePlayer].tacklingDelayCounter = 300;

                    SendSoundInformation(1);

                    if (clientPlayer.passReceiver != -1)
                    {
                        int index = clientPlayer.passReceiver;
                        if (clientPlayer.isHomeTeam == false)
                            index -= 6;
                        GamePlayLogic.hockeyPuck.AddPassWithAutoAim(clientPlayer.hockeyPlayers[index], clientPlayer.playOnHomeSide);
                    }
                    else
                    {
                        Vector3 direction = Vector3.Subtract(clientPlayer.shotTarget, GamePlayLogic.hockeyPuck.position);

                        if (direction != Vector3.Zero)
                            direction.Normalize();

                        GamePlayLogic.hockeyPuck.AddPass(direction, clientPlayer.playOnHomeSide);
                    }

                    GamePlayLogic.hockeyPuck.AddPlayerAsPuckHolder(
                        (byte)clientPlayer.hockeyPlayers[clientPlayer.activePlayer].playerInformationIndex, clientPlayer.isHomeTeam);

                    clientPlayer.faceOffsWon++;
                    serverPlayer.SetGetPuckDelayForAllPlayers();
                    faceOff = false;
                }
                else
                {
                    // Both delays count down on every frame the puck is down, whether or not that
                    // side has attempted.
                    serverPlayer.faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                    clientPlayer.faceOffDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                }
            }
            else
            {
                if (serverPlayer.faceOffAttempt)
                    serverPlayer.faceOffDelayCounter = 500;
                if (clientPlayer.faceOffAttempt)
                    clientPlayer.faceOffDelayCounter = 500;
            }
        }

        /// <summary>
        /// On the client, each local gamer sends a throttled position snapshot (10) and an
        /// unthrottled shot message (24) while everyone is ready, and always its ready flag (19).
        /// On the host, while everyone is ready, positions (10), game state (11) and puck (23) go
        /// out on their own counters. While someone is not ready the host sends only statistics
        /// (15) every 241 frames. Either way it always sends its ready flag.
        /// </summary>
        private void SendNetworkData(GameTime gameTime)
        {
            if (networkSession.IsHost == false)
            {
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    if (everyOneReadyToPlay == true)
                    {
                        if (sendPositionDataDelayCounter <= 0)
                        {
                            this.SendPositionDataToServer(gamer, gameTime);
                            sendPositionDataDelayCounter = SEND_POSITION_DATA_DELAY;
                        }
                        else
                        {
                            sendPositionDataDelayCounter--;
                        }

                        // The host counts the shoot-pass delay down only when this message
                        // arrives, so it is sent on every ready frame.
                        this.SendShotDataToServer(gamer);
                    }

                    this.SendIsReadyMessage(gamer);
                }
            }

            if (networkSession.IsHost == true)
            {
                if (everyOneReadyToPlay == true)
                {
                    if (sendPositionDataDelayCounter <= 0)
                    {
                        this.SendPositionDataToClients(gameTime);
                        sendPositionDataDelayCounter = SEND_POSITION_DATA_DELAY;
                    }
                    else
                    {
                        sendPositionDataDelayCounter--;
                    }

                    if (sendGameDataDelayCounter <= 0)
                    {
                        this.SendGameDataToClients();
                        sendGameDataDelayCounter = SEND_GAME_DATA_DELAY;
                    }
                    else
                    {
                        sendGameDataDelayCounter--;
                    }

                    if (sendPuckDataDelayCounter <= 0)
                    {
                        this.SendPuckDataToClients();
                        sendPuckDataDelayCounter = SEND_PUCK_DATA_DELAY;
                    }
                    else
                    {
                        sendPuckDataDelayCounter--;
                    }
                }
                else
                {
                    // Statistics go out only while someone is not ready, for example while a pause
                    // or period screen is up.
                    if (sendGameStatisticsCounter <= 0)
                    {
                        this.SendGameStatisticsToClients();
                        sendGameStatisticsCounter = SEND_STATISTICS_DELAY;
                    }
                    else
                        sendGameStatisticsCounter--;
                }

                // The host's NetworkGamer is cast to LocalNetworkGamer, which holds because this
                // branch runs only on the host.
                this.SendIsReadyMessage((LocalNetworkGamer)networkSession.Host);
            }
        }

        /// <summary>
        /// Each local gamer drains its own queue. The host gamer uses the host reader, and any
        /// other local gamer uses the client reader.
        /// </summary>
        private void ReadNetworkData(GameTime gameTime, ScreenManager screenManager)
        {
            if (networkSession == null)
                return;

            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                if (gamer.IsHost)
                {
                    this.ServerReadDataFromClients(gamer, gameTime);
                }
                else
                {
                    this.ClientReadDataFromServer(gamer, screenManager, gameTime);
                }
            }
        }

        /// <summary>
        /// Estimates the one-way delay from the sender's clock and its round-trip time. delta is
        /// the local clock minus the sender clock, which includes the offset between the two game
        /// clocks. Subtracting the rolling average, which includes this delta, leaves only the
        /// current change. Example: latency 0.05 s, delta 2.10 and average 2.08 give 0.05 + 0.02 =
        /// 0.07 s. The result is clamped between 0 and the local clock.
        /// </summary>
        private void CalculateCurrentLatency(GameTime gameTime, float latency, float senderTime)
        {
            
            float clock = (float)gameTime.TotalGameTime.TotalSeconds;

            // A NaN or infinite sender time is dropped before it can enter the rolling average.
            if (float.IsNaN(senderTime) || float.IsInfinity(senderTime))
                return;

            float delta = (clock - senderTime);

            deltaClock.AddValue(delta);
            float averageDelta = delta - deltaClock.GetRollingAverage();
            
            currentLatency = MathHelper.Clamp(latency + averageDelta, 0.0f, clock); 
        }

        /// <summary>
        /// Picks starting lines for both teams and sends the result to the client as message 18.
        /// </summary>
        public override void SetStartingLines()
        {
            this.homeTeam.SetStartingLines();
            this.awayTeam.SetStartingLines();

            this.SendLinesToClient();
        }

        /// <summary>
        /// Changes lines on both teams. Sending is optional because the period rollover calls
        /// CreateFaceOff(false) right before SetStartingLines, which sends the lines anyway.
        /// </summary>
        public override void ChangeLines(bool sendLines)
        {
            this.homeTeam.ChangeLines();
            this.awayTeam.ChangeLines();

            if ( sendLines == true )
                this.SendLinesToClient();
        }

        /// <summary>
        /// Flips which end each team plays on. Only serverPlayer gets new random target positions
        /// here; the client does the same for its own team when message 20 arrives.
        /// </summary>
        public override void SwitchSides()
        {
            this.homeTeam.playOnHomeSide = (this.homeTeam.playOnHomeSide == false) ? true : false;
            this.awayTeam.playOnHomeSide = (this.awayTeam.playOnHomeSide == false) ? true : false;
            serverPlayer.SetRandomTargetPositions(hockeyArena, hockeyPuck.position.Z);
        }

        /// <summary>
        /// Runs the period clock on the host during live play only. Elapsed milliseconds times
        /// Program.periodLengthMultiplier are truncated to whole milliseconds, so a 16 ms frame
        /// with a multiplier of 1.5 subtracts 24. When the time reaches 0 while currentPeriod is
        /// below 3, the next period starts; from 3 on, reaching 0 ends the game.
        /// </summary>
        public override void CalculatePeriodTime(GameTime gameTime, ScreenManager screenManager)
        {
            if (this.faceOffBreak == false && this.faceOff == false)
            {
                currentPeriodTime -= (int)(gameTime.ElapsedGameTime.Milliseconds * Program.periodLengthMultiplier);

                if (currentPeriodTime < 0)
                    currentPeriodTime = 0;

                if (currentPeriod < 3)
                {
                    if (currentPeriodTime <= 0)
                    {
                        // Rollover order: the sides, face-off and starting lines are set before
                        // message 20 and the unready mark go out, so the pause screen opens on the
                        // reset rink.
                        Program.soundBank.PlayCue("PeriodEndHorn");
                        currentPeriod++;
                        currentPeriodTime = periodTime;
                        SwitchSides();
                        currentFaceOffPosition = 4;
                        CreateFaceOff(false);
                        SetStartingLines();
                        SendEndOfPeriodMessageToClients();
                        MarkGamersAsUnready();
                        screenManager.AddScreen(new PeriodPauseScreen(networkSession, homeTeam, awayTeam,
                            gameEvents), null);
                    }
                }
                else
                {
                    if (currentPeriodTime <= 0)
                    {
                        Program.soundBank.PlayCue("PeriodEndHorn");
                        // End of game: the client is told with message 21, play stops through
                        // MarkGamersAsUnready, and the end screen is added.
                        SendEndOfGameMessageToClients();
                        MarkGamersAsUnready();
                        screenManager.AddScreen(new EndGameScreen(networkSession, homeTeam, awayTeam,
                            gameEvents), null);
                    }
                }
            }
        }

        /// <summary>
        /// Starts a face-off break on the host. It records the event kind and the spot, loads the
        /// base-class delay, then tells the client. An event below 3 sends message 14, 3 sends the
        /// goal message 12 and 4 sends the penalty message 13; any other value sends nothing.
        /// </summary>
        public override void CreateFaceOffBreak(int faceOffEvent, byte faceOffPosition)
        {
            this.faceOffBreak = true;
            this.currentFaceOffBreak = faceOffEvent;
            this.currentFaceOffPosition = faceOffPosition;
            this.faceOffDelayCounter = GamePlayLogic.FACE_OFF_DELAY;

            if (currentFaceOffBreak < 3)
                this.SendOtherEventToClients();
            else if (currentFaceOffBreak == 3)
                this.SendGoalEventToClients();
            else if (currentFaceOffBreak == 4)
                this.SendPenaltyEventToClients();
        }

        /// <summary>
        /// Sets up a face-off for this peer's own team. The host also enters the face-off state,
        /// clears the puck holder and its holder list, and resets the client team's get-puck
        /// delays. It then puts the puck on the face-off spot with no speed or height and changes
        /// lines, sending them only when asked. The client only sets its center and positions,
        /// since its face-off flag comes from message 11.
        /// </summary>
        public override void CreateFaceOff(bool sendLines)
        {

            if (networkSession.IsHost == true)
            {
                this.faceOff = true;

                serverPlayer.SetCenterAsActivePlayer();
                GamePlayLogic.hockeyPuck.RemoveTheCurrentPuckHolder();
                GamePlayLogic.hockeyPuck.ClearListWithPuckHolders();
                this.clientPlayer.ResetGetPuckDelayForAllPlayers();

                FaceOffManager.SetPlayerFaceOffPositions(currentFaceOffPosition, serverPlayer.playOnHomeSide,
                serverPlayer.hockeyPlayers);

                GamePlayLogic.hockeyPuck.speed = 0.0f;
                GamePlayLogic.hockeyPuck.currentHeight = 0.0f;
                GamePlayLogic.hockeyPuck.position = FaceOffManager.GetPuckFaceOffPosition(
                    currentFaceOffPosition);

                ChangeLines(sendLines);                                
            }
            else
            {
                clientPlayer.SetCenterAsActivePlayer();
                FaceOffManager.SetPlayerFaceOffPositions(currentFaceOffPosition, clientPlayer.playOnHomeSide,
                    clientPlayer.hockeyPlayers);
            }

            if (this.homeTeam.skateLoop.IsPlaying)
                this.homeTeam.skateLoop.Pause();
            if (this.awayTeam.skateLoop.IsPlaying)
                this.awayTeam.skateLoop.Pause();        
        }

        /// <summary>
        /// Shown while any gamer is not ready. The text is drawn twice, first in black 2 pixels
        /// right and down, then in gray. Its origin is half its measured size, so it is centered on
        /// the given point.
        /// </summary>
        public override void DrawWatingOnOpponentMessage(
            SpriteBatch spriteBatch,
            SpriteFont font)
        {
            if (everyOneReadyToPlay == false)
            {
                string text = "WAITING ON USER";

                Vector2 textSize = font.MeasureString(text) / 2;

                spriteBatch.DrawString(font, text,
                    new Vector2(642, 362), Color.Black, 0.0f, textSize, 1.0f, SpriteEffects.None, 0);
                spriteBatch.DrawString(font, text,
                    new Vector2(640, 360), Color.Gray, 0.0f, textSize, 1.0f, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Moves only this peer's team: collisions with boards, goals and the other team's current
        /// positions, then the profile update. Only the host then checks body hits.
        /// </summary>
        public override void PlayerCollisionAndPositionUpdate(GameTime gameTime)
        {
            if (networkSession.IsHost == true)
            {
                serverPlayer.CollisionPlayersAndArena(hockeyArena);
                serverPlayer.CollisionPlayersAndGoals(homeSideGoal, awaySideGoal);
                serverPlayer.CollisionWithOtherPlayers(clientPlayer.hockeyPlayers);
                serverPlayer.Update(gameTime, this.faceOffBreak);
            }
            else
            {
                clientPlayer.CollisionPlayersAndArena(hockeyArena);
                clientPlayer.CollisionPlayersAndGoals(homeSideGoal, awaySideGoal);
                clientPlayer.CollisionWithOtherPlayers(serverPlayer.hockeyPlayers);
                clientPlayer.Update(gameTime, this.faceOffBreak);
            }


            if (networkSession.IsHost == true)
                CheckForHitCollisions();
        }

        /// <summary>
        /// Host-side body checks in both directions. A tackler whose tacklingDelayCounter is
        /// negative and that is tackling hits every opponent within 30 units. A goalie inside its
        /// area box draws a penalty on 95 of 100 rolls, and a puck holder loses the puck. Any other
        /// player draws a penalty at Program.penaltiesInPercent, and only when the puck is more
        /// than 200 units away. Every hit sets delays on both players, adds a hit and sends message
        /// 16 or 17.
        /// </summary>
        public override void CheckForHitCollisions()
        {
            for (int i = 0; i < serverPlayer.hockeyPlayers.Length; i++)
            {
                if (serverPlayer.hockeyPlayers[i].tacklingDelayCounter < 0)
                {
                    if (serverPlayer.hockeyPlayers[i].isTackling == true)
                    {
                        // The counter is checked before this inner loop, so a tackler within 30
                        // units of two opponents hits both in the same call.
                        for (int j = 0; j < clientPlayer.hockeyPlayers.Length; j++)
                        {
                            if (Vector3.Distance(serverPlayer.hockeyPlayers[i].currentPosition, clientPlayer.hockeyPlayers[j].currentPosition) < 30.0f)
                            {
                                Program.soundBank.PlayCue("BodyHit");

                                if (clientPlayer.hockeyPlayers[j] is Goalie && clientPlayer.hockeyPlayers[j].IsGoalieInsideAreaBox(clientPlayer.playOnHomeSide))
                                {
                                    // NextDouble times 100 lies in [0, 100), so values below 95
                                    // give a 95 percent chance.
                                    double random = rndGenerator.NextDouble() * 100;

                                    if (random < 95)
                                    {
                                        // The penalty is only queued on the tackler's profile by
                                        // its playerInformationIndex, with currentPenaltyType set
                                        // to 0.
                                        serverPlayer.awaitingPenalty = serverPlayer.hockeyPlayers[i].playerInformationIndex;
                                        currentPenaltyType = 0;
                                    }

                                    // The victim cannot take the puck for 2500, cannot move for
                                    // 150 and cannot tackle for 300, and the tackler cannot tackle
                                    // again for 300.
                                    clientPlayer.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    clientPlayer.hockeyPlayers[j].movementDelayCounter = 150;
                                    clientPlayer.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    serverPlayer.hockeyPlayers[i].tacklingDelayCounter = 300;

                                    serverPlayer.hits++;
                                }
                                else if (clientPlayer.hockeyPlayers[j].Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder()))
                                {
                                    GamePlayLogic.hockeyPuck.RemoveTheCurrentPuckHolder();
                                    clientPlayer.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    clientPlayer.hockeyPlayers[j].movementDelayCounter = 150;
                                    clientPlayer.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    serverPlayer.hockeyPlayers[i].tacklingDelayCounter = 300;

                                    serverPlayer.hits++;
                                }
                                else
                                {
                                    if (Vector3.Distance(hockeyPuck.position, clientPlayer.hockeyPlayers[j].currentPosition) > 200)
                                    {
                                        double random = rndGenerator.NextDouble() * 100;

                                        if (random < Program.penaltiesInPercent)
                                        {
                                            serverPlayer.awaitingPenalty = serverPlayer.hockeyPlayers[i].playerInformationIndex;
                                            currentPenaltyType = 0;
                                        }
                                    }

                                    clientPlayer.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    clientPlayer.hockeyPlayers[j].movementDelayCounter = 150;
                                    clientPlayer.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    serverPlayer.hockeyPlayers[i].tacklingDelayCounter = 300;

                                    serverPlayer.hits++;
                                }

                                // j is the victim's slot in the client team's array. The client
                                // applies the movement and get-puck delays to that slot itself.
                                this.SendServerHitClientMessage((byte)j);
                            }
                        }
                    }
                }
                else
                {
                    // Counters at zero or above drop by one per call here, so a counter reset to
                    // 300 takes 301 calls to go negative.
                    serverPlayer.hockeyPlayers[i].tacklingDelayCounter--;
                }
            }

            // Same rules with the client's players as tacklers and the host's players as victims,
            // reported as message 17.
            for (int i = 0; i < clientPlayer.hockeyPlayers.Length; i++)
            {
                if (clientPlayer.hockeyPlayers[i].tacklingDelayCounter < 0)
                {
                    if (clientPlayer.hockeyPlayers[i].isTackling == true)
                    {
                        for (int j = 0; j < serverPlayer.hockeyPlayers.Length; j++)
                        {
                            if (Vector3.Distance(clientPlayer.hockeyPlayers[i].currentPosition, serverPlayer.hockeyPlayers[j].currentPosition) < 30.0f)
                            {
                                Program.soundBank.PlayCue("BodyHit");

                                if (serverPlayer.hockeyPlayers[j] is Goalie && serverPlayer.hockeyPlayers[j].IsGoalieInsideAreaBox(serverPlayer.playOnHomeSide))
                                {
                                    double random = rndGenerator.NextDouble() * 100;

                                    if (random < 95)
                                    {
                                        clientPlayer.awaitingPenalty = clientPlayer.hockeyPlayers[i].playerInformationIndex;
                                        currentPenaltyType = 0;
                                    }

                                    serverPlayer.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    serverPlayer.hockeyPlayers[j].movementDelayCounter = 150;
                                    serverPlayer.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    clientPlayer.hockeyPlayers[i].tacklingDelayCounter = 300;

                                    clientPlayer.hits++;
                                }
                                else if (serverPlayer.hockeyPlayers[j].Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder()))
                                {
                                    GamePlayLogic.hockeyPuck.RemoveTheCurrentPuckHolder();
                                    serverPlayer.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    serverPlayer.hockeyPlayers[j].movementDelayCounter = 150;
                                    serverPlayer.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    clientPlayer.hockeyPlayers[i].tacklingDelayCounter = 300;

                                    clientPlayer.hits++;
                                }
                                else
                                {
                                    if (Vector3.Distance(hockeyPuck.position, serverPlayer.hockeyPlayers[j].currentPosition) > 200)
                                    {
                                        double random = rndGenerator.NextDouble() * 100;

                                        if (random < Program.penaltiesInPercent)
                                        {
                                            clientPlayer.awaitingPenalty = clientPlayer.hockeyPlayers[i].playerInformationIndex;
                                            currentPenaltyType = 0;
                                        }
                                    }

                                    serverPlayer.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    serverPlayer.hockeyPlayers[j].movementDelayCounter = 150;
                                    serverPlayer.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    clientPlayer.hockeyPlayers[i].tacklingDelayCounter = 300;

                                    clientPlayer.hits++;
                                }

                                this.SendClientHitServerMessage((byte)j);
                            }
                        }
                    }
                }
                else
                {
                    clientPlayer.hockeyPlayers[i].tacklingDelayCounter--;
                }
            }
        }

        /// <summary>
        /// Recomputes everyOneReadyToPlay from scratch on each call. It ends true only when every
        /// gamer's profile has isReadyToPlay set, and an empty session leaves it true.
        /// </summary>
        public void IsEveryOneReadyToPlay()
        {
            everyOneReadyToPlay = true;

            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                PlayerProfile profile = gamer.Tag as PlayerProfile;

                if (profile.isReadyToPlay == false)
                    everyOneReadyToPlay = false;
            }
        }

        /// <summary>
        /// Message 10 from the client: its clock in seconds, the active player, the current goalie
        /// as a byte and the goalie-pulled flag. Then, for each player, position, direction,
        /// rotation, speed, animation state and tackling flag. ServerReadDataFromClients reads
        /// exactly these fields in this order.
        /// </summary>
        private void SendPositionDataToServer(LocalNetworkGamer gamer, GameTime gameTime)
        {
            HumanPlayerProfile localProfile = gamer.Tag as HumanPlayerProfile;

            byte message = 10;
            packetWriter.Write(message);

            // The sender's game time lets the reader estimate latency in CalculateCurrentLatency.
            packetWriter.Write((float)gameTime.TotalGameTime.TotalSeconds);

            packetWriter.Write(localProfile.activePlayer);
            packetWriter.Write((byte)localProfile.currentGoalie);
            packetWriter.Write(localProfile.isGoaliePulled);

            for (int i = 0; i < localProfile.hockeyPlayers.Length; i++)
            {
                packetWriter.Write(localProfile.hockeyPlayers[i].currentPosition);
                packetWriter.Write(localProfile.hockeyPlayers[i].currentDirection);
                packetWriter.Write(localProfile.hockeyPlayers[i].rotation);
                packetWriter.Write(localProfile.hockeyPlayers[i].accumulatedSpeed);
                packetWriter.Write(localProfile.hockeyPlayers[i].animationState);
                packetWriter.Write(localProfile.hockeyPlayers[i].isTackling);
            }

            // The recipient is networkSession.Host, so only the host receives client snapshots.
            gamer.SendData(packetWriter, SendDataOptions.InOrder, networkSession.Host);
        }

        /// <summary>
        /// Host version of message 10, built from the host's own profile. It leaves out the
        /// tackling flag, and the client reader reads one field fewer per player to match.
        /// </summary>
        private void SendPositionDataToClients(GameTime gameTime)
        {
            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            HumanPlayerProfile localProfile = gamer.Tag as HumanPlayerProfile;

            byte message = 10;
            packetWriter.Write(message);

            packetWriter.Write((float)gameTime.TotalGameTime.TotalSeconds);

            packetWriter.Write(localProfile.activePlayer);
            packetWriter.Write((byte)localProfile.currentGoalie);
            packetWriter.Write(localProfile.isGoaliePulled);

            for (int i = 0; i < localProfile.hockeyPlayers.Length; i++)
            {
                packetWriter.Write(localProfile.hockeyPlayers[i].currentPosition);
                packetWriter.Write(localProfile.hockeyPlayers[i].currentDirection);
                packetWriter.Write(localProfile.hockeyPlayers[i].rotation);
                packetWriter.Write(localProfile.hockeyPlayers[i].accumulatedSpeed);
                packetWriter.Write(localProfile.hockeyPlayers[i].animationState);
            }

            // No recipient is given, so the snapshot goes to every gamer in the session.
            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Message 11: period and period time as Int32, the face-off break and face-off flags, four
        /// penalty timers, and the penalty box counts as bytes. The client uses the counts only to
        /// rebuild list sizes.
        /// </summary>
        private void SendGameDataToClients()
        {
            byte message = 11;
            packetWriter.Write(message);

            packetWriter.Write(this.currentPeriod);
            packetWriter.Write(this.currentPeriodTime);
            packetWriter.Write(this.faceOffBreak);
            packetWriter.Write(this.faceOff);

            packetWriter.Write(homeTeam.penaltyTimeSpotOne);
            packetWriter.Write(homeTeam.penaltyTimeSpotTwo);
            packetWriter.Write(awayTeam.penaltyTimeSpotOne);
            packetWriter.Write(awayTeam.penaltyTimeSpotTwo);

            packetWriter.Write((byte)homeTeam.playersInPenaltyBox.Count);
            packetWriter.Write((byte)awayTeam.playersInPenaltyBox.Count);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Message 12, sent reliably when a goal starts a break. It carries the newest goal event's
        /// text, so at least one goal event must already be recorded.
        /// </summary>
        private void SendGoalEventToClients()
        {
            byte message = 12;
            int lastGoalEvent = gameEvents.goalEvents.Count - 1;

            packetWriter.Write(message);

            packetWriter.Write(this.currentFaceOffPosition);
            packetWriter.Write(homeTeam.goals);
            packetWriter.Write(awayTeam.goals);

            // The period slot is currentPeriod - 1 capped at 3: period 2 uses slot 1, and period 4
            // or later all use slot 3.
            packetWriter.Write(homeTeam.periodGoals[Math.Min(currentPeriod - 1,3)]);
            packetWriter.Write(awayTeam.periodGoals[Math.Min(currentPeriod - 1,3)]);

            packetWriter.Write(gameEvents.goalEvents[lastGoalEvent].message);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Message 13 with the face-off spot and the newest penalty event's text, so at least one
        /// penalty event must already be recorded.
        /// </summary>
        private void SendPenaltyEventToClients()
        {
            byte message = 13;
            int lastPenaltyEvent = gameEvents.penaltyEvents.Count - 1;

            packetWriter.Write(message);

            packetWriter.Write(this.currentFaceOffPosition);
            packetWriter.Write(gameEvents.penaltyEvents[lastPenaltyEvent].message);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Message 14 for breaks other than goals and penalties: the event kind as Int32 and the
        /// spot as a byte.
        /// </summary>
        private void SendOtherEventToClients()
        {
            byte message = 14;
            packetWriter.Write(message);

            packetWriter.Write(this.currentFaceOffBreak);
            packetWriter.Write(this.currentFaceOffPosition);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Message 15: four team totals, then the goals and assists of every roster player, home
        /// team first. The reader loops over its own rosters, so both peers need rosters of equal
        /// length.
        /// </summary>
        private void SendGameStatisticsToClients()
        {
            byte message = 15;

            packetWriter.Write(message);

            packetWriter.Write(this.homeTeam.faceOffsWon);
            packetWriter.Write(this.homeTeam.shotsOnGoal);
            packetWriter.Write(this.homeTeam.hits);
            packetWriter.Write(this.homeTeam.penaltyMinutes);
            for (int index = 0; index < homeTeam.hockeyTeam.players.Length; index++)
            {
                packetWriter.Write(homeTeam.hockeyTeam.players[index].goals);
                packetWriter.Write(homeTeam.hockeyTeam.players[index].assists);
            }

            packetWriter.Write(this.awayTeam.faceOffsWon);
            packetWriter.Write(this.awayTeam.shotsOnGoal);
            packetWriter.Write(this.awayTeam.hits);
            packetWriter.Write(this.awayTeam.penaltyMinutes);
            for (int index = 0; index < awayTeam.hockeyTeam.players.Length; index++)
            {
                packetWriter.Write(awayTeam.hockeyTeam.players[index].goals);
                packetWriter.Write(awayTeam.hockeyTeam.players[index].assists);
            }

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Message 16: a host player hit the client's player at this index. Message 17 is the
        /// reverse.
        /// </summary>
        private void SendServerHitClientMessage(byte index)
        {
            byte message = 16;

            packetWriter.Write(message);

            packetWriter.Write(index);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        private void SendClientHitServerMessage(byte index)
        {
            byte message = 17;

            packetWriter.Write(message);

            packetWriter.Write(index);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Message 18: the playerInformationIndex of slots 0 to 5 of home and then away, as bytes.
        /// Each team array must therefore have at least six slots, and each index must fit in a
        /// byte.
        /// </summary>
        private void SendLinesToClient()
        {
            byte message = 18;
            packetWriter.Write(message);

            packetWriter.Write((byte)this.homeTeam.hockeyPlayers[0].playerInformationIndex);
            packetWriter.Write((byte)this.homeTeam.hockeyPlayers[1].playerInformationIndex);
            packetWriter.Write((byte)this.homeTeam.hockeyPlayers[2].playerInformationIndex);
            packetWriter.Write((byte)this.homeTeam.hockeyPlayers[3].playerInformationIndex);
            packetWriter.Write((byte)this.homeTeam.hockeyPlayers[4].playerInformationIndex);
            packetWriter.Write((byte)this.homeTeam.hockeyPlayers[5].playerInformationIndex);
            packetWriter.Write((byte)this.awayTeam.hockeyPlayers[0].playerInformationIndex);
            packetWriter.Write((byte)this.awayTeam.hockeyPlayers[1].playerInformationIndex);
            packetWriter.Write((byte)this.awayTeam.hockeyPlayers[2].playerInformationIndex);
            packetWriter.Write((byte)this.awayTeam.hockeyPlayers[3].playerInformationIndex);
            packetWriter.Write((byte)this.awayTeam.hockeyPlayers[4].playerInformationIndex);
            packetWriter.Write((byte)this.awayTeam.hockeyPlayers[5].playerInformationIndex);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Message 19 with the gamer's ready flag, sent every frame by both peers. Readers store it
        /// on the sender's profile.
        /// </summary>
        private void SendIsReadyMessage(LocalNetworkGamer gamer)
        {
            HumanPlayerProfile localProfile = gamer.Tag as HumanPlayerProfile;

            byte message = 19;
            packetWriter.Write(message);

            packetWriter.Write(localProfile.isReadyToPlay);

            gamer.SendData(packetWriter, SendDataOptions.InOrder);            
        }

        /// <summary>
        /// Message 20, sent reliably: the side flags after SwitchSides, which the client applies
        /// before building its own face-off.
        /// </summary>
        private void SendEndOfPeriodMessageToClients()
        {
            byte message = 20;
            packetWriter.Write(message);

            packetWriter.Write(this.homeTeam.playOnHomeSide);
            packetWriter.Write(this.awayTeam.playOnHomeSide);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Message 21 carries only its id.
        /// </summary>
        private void SendEndOfGameMessageToClients()
        {
            byte message = 21;
            packetWriter.Write(message);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Message 22 with a sound code. The client plays Pass for 1, WristShot for 2 and SlapShot
        /// for 3, and nothing for other codes.
        /// </summary>
        private void SendSoundInformation(byte soundInformation)
        {
            byte message = 22;
            packetWriter.Write(message);

            packetWriter.Write(soundInformation);

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        /// <summary>
        /// Message 23: puck position, direction, speed, halfSpeed, height, heightAcceleration and
        /// holder id. Then the get-puck delay of every host player and every client player, in that
        /// order.
        /// </summary>
        private void SendPuckDataToClients()
        {
            byte message = 23;
            packetWriter.Write(message);

            packetWriter.Write(GamePlayLogic.hockeyPuck.position);
            packetWriter.Write(GamePlayLogic.hockeyPuck.direction);
            packetWriter.Write(GamePlayLogic.hockeyPuck.speed);
            packetWriter.Write(GamePlayLogic.hockeyPuck.halfSpeed);
            packetWriter.Write(GamePlayLogic.hockeyPuck.currentHeight);
            packetWriter.Write(GamePlayLogic.hockeyPuck.heightAcceleration);

            packetWriter.Write(GamePlayLogic.hockeyPuck.currentPuckHolderId);

            for (int index = 0; index < serverPlayer.hockeyPlayers.Length; index++)
            {
                packetWriter.Write(serverPlayer.hockeyPlayers[index].getPuckDelayCounter);
            }

            for (int index = 0; index < clientPlayer.hockeyPlayers.Length; index++)
            {
                packetWriter.Write(clientPlayer.hockeyPlayers[index].getPuckDelayCounter);
            }

            LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host;
            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Message 24 from the client: face-off attempt, shoot or pass code, pass receiver id and
        /// shot target. The host acts on these, because only the host moves the puck.
        /// </summary>
        private void SendShotDataToServer(LocalNetworkGamer gamer)
        {
            HumanPlayerProfile localProfile = gamer.Tag as HumanPlayerProfile;

            byte message = 24;
            packetWriter.Write(message);

            packetWriter.Write(localProfile.faceOffAttempt);
            packetWriter.Write(localProfile.isShootingPassing);
            packetWriter.Write(localProfile.passReceiver);
            packetWriter.Write(localProfile.shotTarget);

            gamer.SendData(packetWriter, SendDataOptions.InOrder);
        }

        /// <summary>
        /// Drains every packet queued for the host. Packets from local gamers are skipped after
        /// their id byte. Message 10 updates the client team's snapshot and replays prediction for
        /// the latency, 19 stores the ready flag, and 24 turns the client's shot or pass into puck
        /// movement on the host.
        /// </summary>
        private void ServerReadDataFromClients(LocalNetworkGamer gamer, GameTime gameTime)
        {
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;

                gamer.ReceiveData(packetReader, out sender);

                byte message = packetReader.ReadByte();

                if (sender.IsLocal)
                {
                    continue;
                }

                if (message == 10)
                {
                    HumanPlayerProfile profile = sender.Tag as HumanPlayerProfile;

                    float senderTime = packetReader.ReadSingle();
                    byte activePlayerIndex = packetReader.ReadByte();
                    profile.currentGoalie = packetReader.ReadByte();
                    profile.isGoaliePulled = packetReader.ReadBoolean();

                    // An active-player index outside the team array is ignored.
                    if (activePlayerIndex != clientPlayer.activePlayer && activePlayerIndex < clientPlayer.hockeyPlayers.Length)
                        clientPlayer.SetActivePlayer(activePlayerIndex);

                    for (int index = 0; index < profile.hockeyPlayers.Length; index++)
                    {
                        profile.hockeyPlayers[index].networkPosition = packetReader.ReadVector3();
                        profile.hockeyPlayers[index].currentDirection = packetReader.ReadVector3();
                        profile.hockeyPlayers[index].rotation = packetReader.ReadQuaternion();
                        float speed = packetReader.ReadSingle();
                        profile.hockeyPlayers[index].animationState = packetReader.ReadByte();
                        profile.hockeyPlayers[index].isTackling = packetReader.ReadBoolean();

                        // Acceleration is inferred from successive snapshots: a speed above the
                        // previous one marks the player as accelerating for prediction.
                        if (speed > profile.hockeyPlayers[index].previousSpeed)
                            profile.hockeyPlayers[index].isAccelerating = true;
                        else
                            profile.hockeyPlayers[index].isAccelerating = false;
                        profile.hockeyPlayers[index].previousSpeed = speed;

                        // localPosition takes the drawn position and smoothing is set to 1. The
                        // display therefore starts where it was and blends toward the new
                        // networkPosition over four frames instead of jumping.
                        profile.hockeyPlayers[index].accumulatedSpeed = speed;
                        profile.hockeyPlayers[index].localPosition = profile.hockeyPlayers[index].currentPosition;
                        profile.hockeyPlayers[index].currentPositionSmoothing = 1.0f;
                    }

                    // One-way latency is the simulated latency plus half the round trip, for
                    // example 0 + 0.1 / 2 = 0.05 s.
                    float senderlatency = (float)(networkSession.SimulatedLatency.TotalSeconds + (sender.RoundtripTime.TotalSeconds / 2));

                    this.CalculateCurrentLatency(gameTime, senderlatency, senderTime);

                    // When the goalie is pulled, slot 0 holds the extra skater model. Otherwise
                    // it holds the goalie model again, with the current goalie's identity.
                    if (profile.isGoaliePulled)
                    {
                        profile.hockeyPlayers[0] = profile.sixthPlayerModel;
                    }
                    else
                    {
                        profile.hockeyPlayers[0] = profile.goalieModel;
                        profile.hockeyPlayers[0].playerInformationIndex = profile.currentGoalie;
                    }

                    // Prediction is replayed in 1/60 s steps across the latency. With
                    // currentLatency 0.07 the loop runs at 0.07, 0.0533, 0.0367 and 0.02, then
                    // stops at 0.0033, giving four steps. The loop variable hides the field of the
                    // same name and leaves it unchanged.
                    float currentUpdateTime = (1.0f / 60.0f);

                    for (float currentLatency = this.currentLatency; currentLatency >= currentUpdateTime; currentLatency -= currentUpdateTime)
                    {
                        PredictPlayerMovementOnTheOtherTeam(serverPlayer, clientPlayer, true);
                    }
                }

                if (message == 19)
                {
                    HumanPlayerProfile profile = sender.Tag as HumanPlayerProfile;
                    profile.isReadyToPlay = packetReader.ReadBoolean();
                }

                if (message == 24)
                {
                    HumanPlayerProfile profile = sender.Tag as HumanPlayerProfile;

                    profile.faceOffAttempt = packetReader.ReadBoolean();
                    profile.isShootingPassing = packetReader.ReadByte();
                    // passReceiver is a team-wide id with away players numbered from 6. It is kept
                    // only if it is -1 or maps inside the profile's array. For an away team, 9
                    // becomes index 3 and is kept if the array has more than 3 slots, while 5 maps
                    // to -1 and is replaced by -1.
                    short passReceiver = packetReader.ReadInt16();
                    int receiverIndex = profile.isHomeTeam ? passReceiver : passReceiver - 6;
                    profile.passReceiver = (passReceiver == -1 || (receiverIndex >= 0 && receiverIndex < profile.hockeyPlayers.Length))
                        ? passReceiver : (short)-1;
                    profile.shotTarget = packetReader.ReadVector3();

                    // A release needs the client's active player to hold the puck, a nonzero
                    // action code and an expired shoot-pass delay. The delay is then set to 500,
                    // and that player cannot retake the puck for 500.
                    if (profile.hockeyPlayers[profile.activePlayer].Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder())
                        && profile.isShootingPassing != 0 && profile.shootPassDelayCounter <= 0)
                    {
                        profile.hockeyPlayers[profile.activePlayer].getPuckDelayCounter = 500;
                        GamePlayLogic.hockeyPuck.RemoveTheCurrentPuckHolder();

                        profile.shootPassDelayCounter = 500;

                        // Codes: 1 is a pass, auto-aimed to a receiver or else sent toward
                        // shotTarget; 2 is a wrist shot and 3 a slap shot, both toward shotTarget.
                        if (profile.isShootingPassing == 1)
                        {
                            if (profile.passReceiver != -1)
                            {
                                int index = profile.passReceiver;
                                if (profile.isHomeTeam == false)
                                    index -= 6;
                                GamePlayLogic.hockeyPuck.AddPassWithAutoAim(profile.hockeyPlayers[index], profile.playOnHomeSide);
                            }
                            else
                            {
                                Vector3 direction = Vector3.Subtract(profile.shotTarget, GamePlayLogic.hockeyPuck.position);

                                if (direction != Vector3.Zero)
                                    direction.Normalize();

                                GamePlayLogic.hockeyPuck.AddPass(direction, profile.playOnHomeSide);
                            }
                        }
                        else if (profile.isShootingPassing == 2)
                        {
                            Vector3 direction = Vector3.Subtract(profile.shotTarget, GamePlayLogic.hockeyPuck.position);

                            if (direction != Vector3.Zero)
                                direction.Normalize();

                            GamePlayLogic.hockeyPuck.AddWristShot(direction, profile.playOnHomeSide);
                        }
                        else if (profile.isShootingPassing == 3)
                        {
                            Vector3 direction = Vector3.Subtract(profile.shotTarget, GamePlayLogic.hockeyPuck.position);

                            if (direction != Vector3.Zero)
                                direction.Normalize();

                            GamePlayLogic.hockeyPuck.AddSlapShot(direction, profile.playOnHomeSide);
                        }

                        // The same code is echoed as message 22 so the client plays the matching
                        // cue, and the host's players get get-puck delays.
                        SendSoundInformation(profile.isShootingPassing);
                        serverPlayer.SetGetPuckDelayForAllPlayers();
                    }
                    else
                    {
                        // Without a release, the delay drops by the frame's milliseconds once per
                        // message 24 received, not once per frame.
                        profile.shootPassDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                    }
                }
            }
        }

        /// <summary>
        /// Drains every packet queued for a client gamer and applies each host message by its id.
        /// All ids share one reader, so each branch must read exactly what its sender wrote.
        /// Message 10 here has no tackling flag per player.
        /// </summary>
        private void ClientReadDataFromServer(LocalNetworkGamer gamer, ScreenManager screenManager, GameTime gameTime)
        {
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;

                gamer.ReceiveData(packetReader, out sender);

                byte message = packetReader.ReadByte();

                if (sender.IsLocal)
                {
                    continue;
                }

                if (message == 10)
                {
                    HumanPlayerProfile profile = sender.Tag as HumanPlayerProfile;

                    float senderTime = packetReader.ReadSingle();
                    byte activePlayerIndex = packetReader.ReadByte();
                    profile.currentGoalie = packetReader.ReadByte();
                    profile.isGoaliePulled = packetReader.ReadBoolean();

                    // An index beyond the host team's array is ignored.
                    if (activePlayerIndex != serverPlayer.activePlayer && activePlayerIndex < serverPlayer.hockeyPlayers.Length)
                        serverPlayer.SetActivePlayer(activePlayerIndex);

                    for (int index = 0; index < profile.hockeyPlayers.Length; index++)
                    {
                        profile.hockeyPlayers[index].networkPosition = packetReader.ReadVector3();
                        profile.hockeyPlayers[index].currentDirection = packetReader.ReadVector3();
                        profile.hockeyPlayers[index].rotation = packetReader.ReadQuaternion();
                        float speed = packetReader.ReadSingle();
                        profile.hockeyPlayers[index].animationState = packetReader.ReadByte();
                        
                        if (speed > profile.hockeyPlayers[index].previousSpeed)
                            profile.hockeyPlayers[index].isAccelerating = true;
                        else
                            profile.hockeyPlayers[index].isAccelerating = false;
                        profile.hockeyPlayers[index].previousSpeed = speed;

                        profile.hockeyPlayers[index].accumulatedSpeed = speed;
                        // Restarts the four-frame blend from the drawn position, as the host
                        // handler does.
                        profile.hockeyPlayers[index].localPosition = profile.hockeyPlayers[index].currentPosition;
                        profile.hockeyPlayers[index].currentPositionSmoothing = 1.0f;
                    }

                    float senderlatency = (float)(networkSession.SimulatedLatency.TotalSeconds + (sender.RoundtripTime.TotalSeconds / 2));

                    this.CalculateCurrentLatency(gameTime, senderlatency, senderTime);

                    // Same slot-0 swap for a pulled goalie as in the host handler.
                    if (profile.isGoaliePulled)
                    {
                        profile.hockeyPlayers[0] = profile.sixthPlayerModel;
                    }
                    else
                    {
                        profile.hockeyPlayers[0] = profile.goalieModel;
                        profile.hockeyPlayers[0].playerInformationIndex = profile.currentGoalie;
                    }

                    float currentUpdateTime = (1.0f / 60.0f);

                    // Replays the host team forward by the latency in 1/60 s steps.
                    for (float currentLatency = this.currentLatency; currentLatency >= currentUpdateTime; currentLatency -= currentUpdateTime)
                    {
                        PredictPlayerMovementOnTheOtherTeam(clientPlayer, serverPlayer, true);
                    }
                }

                if (message == 11)
                {
                    this.currentPeriod = packetReader.ReadInt32();
                    this.currentPeriodTime = packetReader.ReadInt32();
                    this.faceOffBreak = packetReader.ReadBoolean();
                    // Read into a local so that the field still holds the old value for the
                    // transition check below.
                    bool faceOff = packetReader.ReadBoolean();

                    homeTeam.penaltyTimeSpotOne = packetReader.ReadInt32();
                    homeTeam.penaltyTimeSpotTwo = packetReader.ReadInt32();
                    awayTeam.penaltyTimeSpotOne = packetReader.ReadInt32();
                    awayTeam.penaltyTimeSpotTwo = packetReader.ReadInt32();

                    int numberOfPlayersInPenaltyHome = packetReader.ReadByte();
                    // Only the number of penalized players is sent, so the lists are rebuilt with
                    // that many zero entries that carry no player ids.
                    homeTeam.playersInPenaltyBox = new List<byte>(numberOfPlayersInPenaltyHome);
                    for (int index = 0; index < numberOfPlayersInPenaltyHome; index++)
                    {
                        homeTeam.playersInPenaltyBox.Add(0);
                    }

                    int numberOfPlayersInPenaltyAway = packetReader.ReadByte();
                    awayTeam.playersInPenaltyBox = new List<byte>(numberOfPlayersInPenaltyAway);
                    for (int index = 0; index < numberOfPlayersInPenaltyAway; index++)
                    {
                        awayTeam.playersInPenaltyBox.Add(0);
                    }

                    // A face-off is built locally only on the change from live play to face-off,
                    // so repeated message 11 packets during one face-off do not reposition players
                    // again.
                    if (this.faceOff == false && faceOff == true)
                        CreateFaceOff(false);

                    this.faceOff = faceOff;
                }

                if (message == 12)
                {
                    this.currentFaceOffPosition = packetReader.ReadByte();
                    int homeGoals = packetReader.ReadInt32();
                    int awayGoals = packetReader.ReadInt32();

                    // Same capped period slot as the sender uses.
                    homeTeam.periodGoals[Math.Min(currentPeriod - 1,3)] = packetReader.ReadInt32();
                    awayTeam.periodGoals[Math.Min(currentPeriod - 1,3)] = packetReader.ReadInt32();

                    string calledEvent = packetReader.ReadString();

                    // The horn always plays; cheering is added only when the home score went up.
                    if (homeGoals > homeTeam.goals)
                    {
                        Program.soundBank.PlayCue("GoalHorn");
                        Program.soundBank.PlayCue("GoalScoredCheering");
                    }
                    else
                        Program.soundBank.PlayCue("GoalHorn");

                    homeTeam.goals = homeGoals;
                    awayTeam.goals = awayGoals;
                    // The event is logged with the client's own period and clock, which follow the
                    // host only as of the last message 11.
                    gameEvents.goalEvents.Add(new GameEventInformation(currentPeriod, currentPeriodTime, calledEvent));
                    // Break kind 3 matches the host's goal event.
                    this.currentFaceOffBreak = 3;
                }

                if (message == 13)
                {
                    this.currentFaceOffPosition = packetReader.ReadByte();

                    String calledEvent = packetReader.ReadString();

                    Program.soundBank.PlayCue("RefereeWhistle");

                    gameEvents.penaltyEvents.Add(new GameEventInformation(currentPeriod, currentPeriodTime, calledEvent));
                    this.currentFaceOffBreak = 4;
                }

                if (message == 14)
                {
                    Program.soundBank.PlayCue("RefereeWhistle");
                    // Read order, an Int32 kind and then a byte spot, matches
                    // SendOtherEventToClients.
                    this.currentFaceOffBreak = packetReader.ReadInt32();
                    this.currentFaceOffPosition = packetReader.ReadByte();
                }

                if (message == 15)
                {
                    homeTeam.faceOffsWon = packetReader.ReadInt32();
                    homeTeam.shotsOnGoal = packetReader.ReadInt32();
                    homeTeam.hits = packetReader.ReadInt32();
                    homeTeam.penaltyMinutes = packetReader.ReadInt32();
                    for (int index = 0; index < homeTeam.hockeyTeam.players.Length; index++)
                    {
                        homeTeam.hockeyTeam.players[index].goals = packetReader.ReadInt32();
                        homeTeam.hockeyTeam.players[index].assists = packetReader.ReadInt32();
                    }      


                    awayTeam.faceOffsWon = packetReader.ReadInt32();
                    awayTeam.shotsOnGoal = packetReader.ReadInt32();
                    awayTeam.hits = packetReader.ReadInt32();
                    awayTeam.penaltyMinutes = packetReader.ReadInt32();
                    for (int index = 0; index < awayTeam.hockeyTeam.players.Length; index++)
                    {
                        awayTeam.hockeyTeam.players[index].goals = packetReader.ReadInt32();
                        awayTeam.hockeyTeam.players[index].assists = packetReader.ReadInt32();
                    }
                }

                if (message == 16)
                {
                    int index = packetReader.ReadByte();

                    // An out-of-range index is ignored, but the hit sound still plays. No tackling
                    // delay is set here, since hits are checked only on the host.
                    if (index < clientPlayer.hockeyPlayers.Length)
                    {
                        clientPlayer.hockeyPlayers[index].movementDelayCounter = 150;
                        clientPlayer.hockeyPlayers[index].getPuckDelayCounter = 2500;
                    }

                    Program.soundBank.PlayCue("BodyHit");
                }

                if (message == 17)
                {
                    int index = packetReader.ReadByte();

                    // Reverse direction: the client's player hit one of the host's players.
                    if (index < serverPlayer.hockeyPlayers.Length)
                    {
                        serverPlayer.hockeyPlayers[index].movementDelayCounter = 150;
                        serverPlayer.hockeyPlayers[index].getPuckDelayCounter = 2500;
                    }

                    Program.soundBank.PlayCue("BodyHit");
                }

                if (message == 18)
                {
                    // Line assignments overwrite playerInformationIndex for the first six slots of
                    // each team.
                    this.homeTeam.hockeyPlayers[0].playerInformationIndex = packetReader.ReadByte();
                    this.homeTeam.hockeyPlayers[1].playerInformationIndex = packetReader.ReadByte();
                    this.homeTeam.hockeyPlayers[2].playerInformationIndex = packetReader.ReadByte();
                    this.homeTeam.hockeyPlayers[3].playerInformationIndex = packetReader.ReadByte();
                    this.homeTeam.hockeyPlayers[4].playerInformationIndex = packetReader.ReadByte();
                    this.homeTeam.hockeyPlayers[5].playerInformationIndex = packetReader.ReadByte();
                    this.awayTeam.hockeyPlayers[0].playerInformationIndex = packetReader.ReadByte();
                    this.awayTeam.hockeyPlayers[1].playerInformationIndex = packetReader.ReadByte();
                    this.awayTeam.hockeyPlayers[2].playerInformationIndex = packetReader.ReadByte();
                    this.awayTeam.hockeyPlayers[3].playerInformationIndex = packetReader.ReadByte();
                    this.awayTeam.hockeyPlayers[4].playerInformationIndex = packetReader.ReadByte();
                    this.awayTeam.hockeyPlayers[5].playerInformationIndex = packetReader.ReadByte();
                }

                if (message == 19)
                {
                    HumanPlayerProfile profile = sender.Tag as HumanPlayerProfile;
                    profile.isReadyToPlay = packetReader.ReadBoolean();
                }

                if (message == 20)
                {
                    // Mirrors the host's period rollover: new sides, the horn, paused skating and
                    // new targets for the client's team. Then a face-off at spot 4, the unready
                    // mark and the pause screen.
                    this.homeTeam.playOnHomeSide = packetReader.ReadBoolean();
                    this.awayTeam.playOnHomeSide = packetReader.ReadBoolean();
                    Program.soundBank.PlayCue("PeriodEndHorn");

                    if (this.homeTeam.skateLoop.IsPlaying)
                        this.homeTeam.skateLoop.Pause();
                    if (this.awayTeam.skateLoop.IsPlaying)
                        this.awayTeam.skateLoop.Pause();

                    clientPlayer.SetRandomTargetPositions(hockeyArena, hockeyPuck.position.Z);
                    currentFaceOffPosition = 4;
                    CreateFaceOff(false);
                    MarkGamersAsUnready();
                    screenManager.AddScreen(new PeriodPauseScreen(networkSession, homeTeam, awayTeam,
                            gameEvents), null);
                }

                if (message == 21)
                {
                    Program.soundBank.PlayCue("PeriodEndHorn");

                    if (this.homeTeam.skateLoop.IsPlaying)
                        this.homeTeam.skateLoop.Pause();
                    if (this.awayTeam.skateLoop.IsPlaying)
                        this.awayTeam.skateLoop.Pause();
                    MarkGamersAsUnready();
                    screenManager.AddScreen(new EndGameScreen(networkSession, homeTeam, awayTeam,
                            gameEvents), null);
                }

                if (message == 22)
                {
                    byte soundInformation = packetReader.ReadByte();

                    // Codes other than 1 to 3 play nothing.
                    if (soundInformation == 1)
                        Program.soundBank.PlayCue("Pass");
                    else if (soundInformation == 2)
                        Program.soundBank.PlayCue("WristShot");
                    else if (soundInformation == 3)
                        Program.soundBank.PlayCue("SlapShot");
                }

                if (message == 23)
                {
                    // The new snapshot goes into networkState, while halfSpeed and
                    // heightAcceleration are written on the puck directly.
                    GamePlayLogic.hockeyPuck.networkState.position = packetReader.ReadVector3();
                    GamePlayLogic.hockeyPuck.networkState.direction = packetReader.ReadVector3();
                    GamePlayLogic.hockeyPuck.networkState.speed = packetReader.ReadSingle();
                    GamePlayLogic.hockeyPuck.halfSpeed = packetReader.ReadSingle();
                    GamePlayLogic.hockeyPuck.networkState.height = packetReader.ReadSingle();
                    GamePlayLogic.hockeyPuck.heightAcceleration = packetReader.ReadSingle();

                    short idHolder = packetReader.ReadInt16();

                    for (int index = 0; index < serverPlayer.hockeyPlayers.Length; index++)
                    {
                        serverPlayer.hockeyPlayers[index].getPuckDelayCounter = packetReader.ReadInt32();
                    }

                    for (int index = 0; index < clientPlayer.hockeyPlayers.Length; index++)
                    {
                        clientPlayer.hockeyPlayers[index].getPuckDelayCounter = packetReader.ReadInt32();
                    }
                    
                    // localState is reset to what is on screen and smoothing to 0, so the
                    // displayed puck starts from its current place and reaches the snapshot after
                    // four frames.
                    GamePlayLogic.hockeyPuck.localState.position = GamePlayLogic.hockeyPuck.position;
                    GamePlayLogic.hockeyPuck.localState.direction = GamePlayLogic.hockeyPuck.direction;
                    GamePlayLogic.hockeyPuck.localState.speed = GamePlayLogic.hockeyPuck.speed;
                    GamePlayLogic.hockeyPuck.localState.height = GamePlayLogic.hockeyPuck.currentHeight;

                    GamePlayLogic.hockeyPuck.currentSmoothing = 0.0f;

                    // Holder ids 0 to 5 are home slots and 6 and up are away slots: id 8 selects
                    // away slot 2 and makes it the away team's active player. An id that is
                    // already the holder, negative but not -1, or past the array is ignored, and
                    // -1 clears the holder.
                    if (idHolder != -1)
                    {
                        if (idHolder != GamePlayLogic.hockeyPuck.currentPuckHolderId && idHolder >= 0
                            && (idHolder < 6 ? idHolder < homeTeam.hockeyPlayers.Length : idHolder - 6 < awayTeam.hockeyPlayers.Length))
                        {
                            if (idHolder < 6)
                            {
                                HockeyPlayer player = homeTeam.hockeyPlayers[idHolder];
                                homeTeam.activePlayer = (byte)idHolder;
                                GamePlayLogic.hockeyPuck.SetCurrentPuckHolder(player, (byte)player.playerInformationIndex, true);
                            }
                            else
                            {
                                HockeyPlayer player = awayTeam.hockeyPlayers[idHolder - 6];
                                awayTeam.activePlayer = (byte)(idHolder - 6);
                                GamePlayLogic.hockeyPuck.SetCurrentPuckHolder(player, (byte)player.playerInformationIndex, true);
                            }
                        }
                    }
                    else
                    {
                        GamePlayLogic.hockeyPuck.RemoveTheCurrentPuckHolder();
                    }

                    float currentUpdateTime = (1.0f / 60.0f);

                    // Advances networkState by the latency without sounds, since prediction is
                    // true.
                    for (float currentLatency = this.currentLatency; currentLatency >= currentUpdateTime; currentLatency -= currentUpdateTime)
                    {
                        UpdatePuckStateOnClient(GamePlayLogic.hockeyPuck.networkState, true);
                    }
                }
            }
        }
    }
}
