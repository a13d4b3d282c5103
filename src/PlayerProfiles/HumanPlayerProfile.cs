/*
 * Runs one human-controlled team each frame. HandlePlayerInput reads this player's current and
 * previous keyboard and gamepad states from Program.inputState and refreshes the team's random
 * target positions on a timer. It then lets the user switch, skate, shoot, pass or tackle with the
 * active player, and HandleArtificialInput drives the other team members through their AI routine.
 * HandleFaceOffInput takes over during a face-off, turning right-stick or arrow input into a
 * face-off direction and pass target. Results travel through state kept in the base PlayerProfile,
 * such as activePlayer, passReceiver, shotTarget and the delay counters, which this class both
 * reads and writes.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using SkinnedModelLibrary;
using Primitives3D;
using Microsoft.Xna.Framework.Media;

using HockeyAction.HockeyTeamManagement;
using HockeyAction.Calculators;
using HockeyAction.Models.Arenas;
using HockeyAction.Models.HockeyPlayers;
using HockeyAction.Models.HockeyPucks;
using HockeyAction.Controllers;

namespace HockeyAction.PlayerProfiles
{
    public class HumanPlayerProfile : PlayerProfile
    {
        #region Constants

        /// <summary>
        /// Number of input calls after a wind-up during which a release still counts as a slapshot
        /// rather than a wrist shot.
        /// </summary>
        private const int SLAPSHOT_TIME_ALLOWANCE = 30;

        #endregion //Constants

        #region Fields

        /// <summary>
        /// Remaining slapshot window; reloaded to SLAPSHOT_TIME_ALLOWANCE on every frame the
        /// wind-up direction is held.
        /// </summary>
        private int slapShotTimeAllowanceCounter = 0;

        #endregion //Fields

        #region Constructor

        /// <summary>
        /// Adds no state of its own beyond the slapshot window, so all setup is left to
        /// PlayerProfile.
        /// </summary>
        public HumanPlayerProfile(byte playerId, string playerName, bool isHomeTeam, HockeyTeam hockeyTeam,
            bool homeJersey, ContentManager content)
            : base(playerId, playerName, isHomeTeam, hockeyTeam, homeJersey, content)
        {
        }

        #endregion //Constructor 

        #region Methods

        /// <summary>
        /// Processes one frame of play for the team on input slot playerIndex; faceOffBreak is only
        /// passed on to the AI routines. Movement, animation state, the shooting flag and the
        /// target are written onto hockeyPlayers[activePlayer], and both branches end by handing
        /// the rest of the team to HandleArtificialInput.
        /// </summary>
        public void HandlePlayerInput(int playerIndex, HockeyArena hockeyArena, HockeyPuck hockeyPuck, bool faceOffBreak)
        {
            // Get the current and previous keyboard and gomepad state for this player
            KeyboardState currentKeyboardState = Program.inputState.currentKeyboardStates[playerIndex];
            KeyboardState previousKeyboardState = Program.inputState.previousKeyboardStates[playerIndex];
            GamePadState currentGamePadState = Program.inputState.currentGamePadStates[playerIndex];
            GamePadState previousGamePadState = Program.inputState.previousGamePadStates[playerIndex];

            // Targets are refreshed when the counter has run out, and then the counter is
            // reloaded, so with a delay of N they are recomputed once every N + 1 calls. The
            // puck's Z is handed on to the movement-area boxes used there.
            if (newRandomPositionDelayCounter <= 0)
            {
                SetRandomTargetPositions(hockeyArena, hockeyPuck.position.Z);
                newRandomPositionDelayCounter = NEW_RANDOM_POSITION_DELAY;
            }
            else
                --newRandomPositionDelayCounter;

            // Computed once, before any switch below, and reused for the rest of the call.
            bool isActivePlayerPuckHolder = hockeyPlayers[activePlayer].
                Equals(hockeyPuck.GetTheCurrentPuckHolder());

            //Check whether player is attempting to switch player
            if ((currentGamePadState.IsButtonDown(Buttons.RightTrigger) &&
                previousGamePadState.IsButtonUp(Buttons.RightTrigger)) ||
                (currentKeyboardState.IsKeyDown(Keys.Z) && previousKeyboardState.IsKeyUp(Keys.Z)))
            {
                //Only switch if puck holder is not human and if he has finished his last player movement
                if (!isActivePlayerPuckHolder || hockeyPlayers[activePlayer].movementDelayCounter > 0)
                {
                    // Reached only on the frame the right trigger or Z goes from up to down, so
                    // holding it switches once. A switch is refused while the active player holds
                    // the puck, unless he is still serving a movement delay.
                    int closestPlayer = GetPlayerClosestToThePuck(activePlayer);
                    SetActivePlayer((byte)closestPlayer);
                } //if block

            }

            // Check if player has been penalized for switching player to quickly
            if (hockeyPlayers[activePlayer].movementDelayCounter > 0)
            {
                // While the movement delay runs, the counter drops by one per call and the active
                // player gets no user control. His actions are reset, he shows animation state 13,
                // the skating loop is paused, and the AI routine moves him like everyone else.
                hockeyPlayers[activePlayer].movementDelayCounter--;
                hockeyPlayers[activePlayer].ResetActionVariables();
                hockeyPlayers[activePlayer].animationState = 13;

                // Stop sound effect
                if (this.skateLoop.IsPlaying)
                    this.skateLoop.Pause();

                HandleArtificialInput(hockeyArena, hockeyPuck, faceOffBreak);
            } // if block

            //Normal player
            else
            {
                // Default state for the frame; the movement, shooting and tackling checks below
                // overwrite it, and the last one to write wins.
                hockeyPlayers[activePlayer].animationState = 0;
                 
                #region Check input whether player want to move, shoot or pass

                // Handle movement input
                Vector3 direction = Vector3.Zero;
                //Z-Axis is positive from behind player to in-front-of player (in HockeyAction.
                //X Axis from the side goal in towards the game play arrea is positive
                if (currentGamePadState.ThumbSticks.Left.Y > 0.1f ||
                    currentKeyboardState.IsKeyDown(Keys.Up))
                    direction.Z += -1;

                // Each pressed axis adds its own unit, so opposite inputs cancel. Up with Down
                // gives zero, while Up with Right gives (1, 0, -1), which is normalized later to
                // about (0.71, 0, -0.71). The 0.1 threshold is a dead zone for the stick.
                if (currentGamePadState.ThumbSticks.Left.Y < -0.1f ||
                    currentKeyboardState.IsKeyDown(Keys.Down))
                    direction.Z += 1;

                if (currentGamePadState.ThumbSticks.Left.X < -0.1f ||
                     currentKeyboardState.IsKeyDown(Keys.Left))
                    direction.X += -1;

                if (currentGamePadState.ThumbSticks.Left.X > 0.1f ||
                     currentKeyboardState.IsKeyDown(Keys.Right))
                    direction.X += 1;

                //Handle acceleration input
                float playerAccelerationFactor = 0.0f;
                // The boost adds 1.0 to whichever base speed applies below; that sum is the cap
                // accumulatedSpeed climbs toward, not an instant speed.
                if (currentGamePadState.IsButtonDown(Buttons.LeftStick) ||
                    currentKeyboardState.IsKeyDown(Keys.LeftShift))
                    playerAccelerationFactor = 1.0f;

                if (isActivePlayerPuckHolder)
                    hockeyPlayers[activePlayer].speed = HockeyPlayer.SKATE_SPEED_WITH_PUCK + playerAccelerationFactor;
                else
                    hockeyPlayers[activePlayer].speed = HockeyPlayer.SKATE_SPEED_WITHOUT_PUCK + playerAccelerationFactor;    

                //If there was any movement input, update position, stance, skate-sound and quaternion direction
                if (direction != Vector3.Zero)
                {
                    // Skating animation is 4 for the puck holder. It is 5 on the home side when
                    // facing zero or positive Z and standing beyond puck Z minus 20 (puck Z 100,
                    // player Z 90 gives 80 < 90, so 5); the away side uses the mirrored test with
                    // plus 20. Every other case gets 3.
                    if (isActivePlayerPuckHolder)
                    {
                        hockeyPlayers[activePlayer].animationState = 4;
                    } // if block
                    else if (playOnHomeSide && 
                        hockeyPlayers[activePlayer].currentDirection.Z >= 0 &&
                        (hockeyPuck.position.Z - 20) < hockeyPlayers[activePlayer].currentPosition.Z)
                    {
                        hockeyPlayers[activePlayer].animationState = 5;
                    } // else if block
                    else if (!playOnHomeSide &&
                        hockeyPlayers[activePlayer].currentDirection.Z <= 0 &&
                        (hockeyPuck.position.Z + 20) > hockeyPlayers[activePlayer].currentPosition.Z)
                    {
                        hockeyPlayers[activePlayer].animationState = 5;
                    } // else if block
                    else
                        hockeyPlayers[activePlayer].animationState = 3;


                    // Play sound effect
                    if (this.skateLoop.IsPaused)
                        this.skateLoop.Resume();
                }
                else
                {
                    // Standing still, the puck holder shows state 2 and anyone else keeps state 0.
                    if (isActivePlayerPuckHolder)
                        hockeyPlayers[activePlayer].animationState = 2;

                    // Stop sound effect
                    if (this.skateLoop.IsPlaying)
                        this.skateLoop.Pause(); //pause
                }

                //Compute the mv-direction for the player
                if (direction != Vector3.Zero)
                    direction.Normalize();
                //Handle the shoot and pass input
                if(isActivePlayerPuckHolder && hockeyPlayers[activePlayer].currentDirection.Z < 0)
                    if (currentGamePadState.IsButtonDown(Buttons.RightThumbstickDown))
                    {
                        // Shooting and passing read only the gamepad, and the stick directions
                        // depend on facing. Facing negative Z, stick down is the wind-up: it
                        // reloads the slapshot window and shows state 10 without shooting.
                        slapShotTimeAllowanceCounter = SLAPSHOT_TIME_ALLOWANCE;
                        hockeyPlayers[activePlayer].animationState = 10;
                    }
                    else if(currentGamePadState.IsButtonDown(Buttons.RightThumbstickUp))
                    {
                        // Stick up is the release. Inside the window a non-goalie makes a slapshot
                        // (3, state 11); a goalie, or a release after the window, makes a wrist
                        // shot (2, state 8).
                        if (slapShotTimeAllowanceCounter > 0 && hockeyPlayers[activePlayer] as Goalie == null)
                        {
                            // The animation delay is loaded only on the first frame of a shot, so
                            // holding the stick does not restart it.
                            if (hockeyPlayers[activePlayer].isShootingPassing == 0)
                                hockeyPlayers[activePlayer].shootPassAnimationDelayCounter = HockeyPuck.SLAPSHOT_ANIMATION_DELAY;

                            hockeyPlayers[activePlayer].isShootingPassing = 3;
                            hockeyPlayers[activePlayer].animationState = 11;
                        }
                        else
                        {
                            if (hockeyPlayers[activePlayer].isShootingPassing == 0)
                                hockeyPlayers[activePlayer].shootPassAnimationDelayCounter = HockeyPuck.WRISTSHOT_ANIMATION_DELAY;

                            hockeyPlayers[activePlayer].isShootingPassing = 2;
                            hockeyPlayers[activePlayer].animationState = 8;
                        }
                    }
                    else if(currentGamePadState.IsButtonDown(Buttons.RightTrigger))
                    {
                        if (hockeyPlayers[activePlayer].isShootingPassing == 0)
                            hockeyPlayers[activePlayer].shootPassAnimationDelayCounter = HockeyPuck.PASS_ANIMATION_DELAY;

                        // Right trigger passes (1, state 7) whichever way the player faces.
                        hockeyPlayers[activePlayer].isShootingPassing = 1;
                        hockeyPlayers[activePlayer].animationState = 7;
                    }
                    else
                    {
                        // With no shoot or pass input the flag is cleared, so an action lasts only
                        // while its input is held.
                        hockeyPlayers[activePlayer].isShootingPassing = 0;
                    }
                else if (isActivePlayerPuckHolder && hockeyPlayers[activePlayer].currentDirection.Z >= 0)
                    if (currentGamePadState.IsButtonDown(Buttons.RightThumbstickUp))
                    {
                        // Facing zero or positive Z the stick is mirrored: up winds up and down
                        // releases, with the same window and goalie rules.
                        slapShotTimeAllowanceCounter = SLAPSHOT_TIME_ALLOWANCE;
                        hockeyPlayers[activePlayer].animationState = 10;
                    }
                    else if (currentGamePadState.IsButtonDown(Buttons.RightThumbstickDown))
                    {
                        if (slapShotTimeAllowanceCounter > 0 && hockeyPlayers[activePlayer] as Goalie == null)
                        {
                            if (hockeyPlayers[activePlayer].isShootingPassing == 0)
                                hockeyPlayers[activePlayer].shootPassAnimationDelayCounter = HockeyPuck.SLAPSHOT_ANIMATION_DELAY;

                            hockeyPlayers[activePlayer].isShootingPassing = 3;
                            hockeyPlayers[activePlayer].animationState = 11;
                        }
                        else
                        {
                            if (hockeyPlayers[activePlayer].isShootingPassing == 0)
                                hockeyPlayers[activePlayer].shootPassAnimationDelayCounter = HockeyPuck.WRISTSHOT_ANIMATION_DELAY;

                            hockeyPlayers[activePlayer].isShootingPassing = 2;
                            hockeyPlayers[activePlayer].animationState = 8;
                        }
                    }
                    else if (currentGamePadState.IsButtonDown(Buttons.RightTrigger))
                    {
                        if (hockeyPlayers[activePlayer].isShootingPassing == 0)
                            hockeyPlayers[activePlayer].shootPassAnimationDelayCounter = HockeyPuck.PASS_ANIMATION_DELAY;

                        hockeyPlayers[activePlayer].isShootingPassing = 1;
                        hockeyPlayers[activePlayer].animationState = 7;
                    }
                    else
                    {
                        hockeyPlayers[activePlayer].isShootingPassing = 0;
                    }
                else
                {
                    // A player without the puck is never left shooting or passing.
                    hockeyPlayers[activePlayer].isShootingPassing = 0;
                } // else block

                // Decremented after the checks, so a wind-up leaves 29 after its own frame and a
                // release is a slapshot only within the next 29 calls; holding the wind-up keeps
                // reloading it.
                if (slapShotTimeAllowanceCounter > 0)
                    slapShotTimeAllowanceCounter--;

                //Handle tackeling input
                if (currentGamePadState.ThumbSticks.Right.Length() > 0.25f ||
                    currentKeyboardState.IsKeyDown(Keys.C))
                {
                    // A tackle needs a right-stick deflection above 0.25 or the C key, a
                    // non-goalie without the puck, and getPuckDelayCounter below 1. It reuses
                    // FACE_OFF_DELAY as the player's shoot/pass delay and shows state 12. Any
                    // failed condition clears isTackling, so a tackle also lasts only while held.
                    if (!isActivePlayerPuckHolder &&
                        hockeyPlayers[activePlayer] as Goalie == null &&
                        hockeyPlayers[activePlayer].getPuckDelayCounter < 1)
                    {
                        hockeyPlayers[activePlayer].isTackling = true;
                        hockeyPlayers[activePlayer].shootPassDelayCounter = FACE_OFF_DELAY;
                        hockeyPlayers[activePlayer].animationState = 12;
                    }
                    else
                        hockeyPlayers[activePlayer].isTackling = false;
                } // if block
                else
                    hockeyPlayers[activePlayer].isTackling = false;

                // Copies the active player's action onto the profile-level field once all input
                // checks are done.
                isShootingPassing = hockeyPlayers[activePlayer].isShootingPassing;

                #endregion //Check input whether player want to move, shoot or pass

                #region Set trajectory direction and target for puck

                // A trajectory is set only while an action is flagged and the profile's delay has
                // run out. In every other call the else branch decrements the delay with no floor,
                // so it can fall below zero.
                if (hockeyPlayers[activePlayer].isShootingPassing != 0 &&
                    shootPassDelayCounter <= 0)
                {
                    // Clears any negative value left by that unbounded decrement.
                    shootPassDelayCounter = 0;

                    //If user shoot and gave directional input at the same time set the new shoot-direction 
                    //trajectory
                    if (direction != Vector3.Zero)
                        hockeyPlayers[activePlayer].shootingDirection = direction;
                    else
                        hockeyPlayers[activePlayer].shootingDirection =
                            hockeyPlayers[activePlayer].currentDirection;

                    //Set shoot target
                    if (hockeyPlayers[activePlayer].isShootingPassing == 1)
                    {
                        // A result of -1 means no receiver was found. The target is then the
                        // direction scaled to 400, e.g. (0, 0, -1) gives (0, 0, -400), a vector
                        // not offset by the player's position.
                        passReceiver = GetPassReceiver(activePlayer, hockeyPlayers[activePlayer].shootingDirection);
                        if (passReceiver == -1)
                        {
                            //No pass was detected set apropiate shot target 
                            shotTarget = hockeyPlayers[activePlayer].shootingDirection * 400f;
                        }
                        //Pass receive was detected and its already assigned inside
                    } // if block
                    else
                    {
                        //Make check so that player close to the opponent side blue and goal, will
                        //always try to shoot towards the goal area
                        if (playOnHomeSide &&
                                hockeyPuck.position.Z < hockeyArena.AWAY_SIDE_BLUE_LINE &&
                                hockeyPlayers[activePlayer].currentDirection.Z <= 0)
                        {
                            // The away side mirrors this test: puck beyond the home blue line
                            // while facing zero or positive Z.
                            shotTarget = GetShotTargetToGoal(hockeyPlayers[activePlayer].shootingDirection);
                        } // if block
                        else if (!playOnHomeSide &&
                            hockeyPuck.position.Z > hockeyArena.HOME_SIDE_BLUE_LINE &&
                            hockeyPlayers[activePlayer].currentDirection.Z >= 0)
                        {
                            shotTarget = GetShotTargetToGoal(hockeyPlayers[activePlayer].shootingDirection);
                        } // else if block
                        else // final else block
                            shotTarget = hockeyPlayers[activePlayer].shootingDirection * 400f;

                    } // else block
                } // if block
                else
                    shootPassDelayCounter--;  

                #endregion //Set trajectory direction and target for puck

                #region Update Sticks Animation Configuration and Rotation

                //Apply smooth turn aka 'ice correlation' 
                float distance;
                if (direction != Vector3.Zero)
                {
                    // The factor 0.03 / distance turns the heading a fixed amount toward the
                    // input. From (0, 0, -1) to (1, 0, 0) the distance is about 1.414, so each
                    // call covers about 2% of the way. Differences of 0.03 or less snap fully, and
                    // a zero distance gives infinity, which the clamp turns into 1.
                    distance = Vector3.Distance(hockeyPlayers[activePlayer].currentDirection, direction);
                    float turnSpeedFactor = MathHelper.Clamp(0.03f / distance, 0, 1);

                    // The blended vector is not renormalized, so mid-turn it is shorter than 1 and
                    // shortens the step taken below.
                    direction.Z = MathHelper.Lerp(hockeyPlayers[activePlayer].currentDirection.Z, direction.Z, turnSpeedFactor);
                    direction.X = MathHelper.Lerp(hockeyPlayers[activePlayer].currentDirection.X, direction.X, turnSpeedFactor);

                    // Store the input in the player's velocity.  
                    hockeyPlayers[activePlayer].accumulatedSpeed += 0.05F;
                    // Speed ramps up by 0.05 per call until it reaches the cap, so reaching 1.0
                    // from rest takes 20 calls.
                    if (hockeyPlayers[activePlayer].accumulatedSpeed > hockeyPlayers[activePlayer].speed)
                        hockeyPlayers[activePlayer].accumulatedSpeed = hockeyPlayers[activePlayer].speed;
                    hockeyPlayers[activePlayer].currentPosition += direction * hockeyPlayers[activePlayer].accumulatedSpeed;
                } // if block
                else
                {
                    // Without input the player glides along his current facing and slows by 0.1
                    // per call, twice as fast as he speeds up, stopping at zero.
                    hockeyPlayers[activePlayer].accumulatedSpeed -= 0.1F;
                    if (hockeyPlayers[activePlayer].accumulatedSpeed < 0)
                        hockeyPlayers[activePlayer].accumulatedSpeed = 0;
                    hockeyPlayers[activePlayer].currentPosition += hockeyPlayers[activePlayer].currentDirection *
                        hockeyPlayers[activePlayer].accumulatedSpeed;
                }

                //Rotate the player towards his mv-direction
                float rotation = 0.0f;
                // Rotation happens only when the input points somewhere new; otherwise
                // UpdatePlayerRotation gets 0.
                if (direction != Vector3.Zero && direction != hockeyPlayers[activePlayer].currentDirection)
                {
                    // Calculate new rotation axes.
                    Vector3 newRotationAxes = -Vector3.Cross(Vector3.Up, direction);
                    // The signed angle must be measured from the old facing, so currentDirection
                    // is overwritten only afterwards. The axis, -Cross(Up, direction), lies in the
                    // horizontal plane perpendicular to the new direction.
                    rotation = Calculation.GetSignedAngleBetween2Vectors(
                        hockeyPlayers[activePlayer].currentDirection, direction, newRotationAxes);

                    // Update the current direction to new direction player is facing
                    // this is required for the dot product calculation
                    hockeyPlayers[activePlayer].currentDirection = direction;
                } // if block

                // Update the player rotation
                hockeyPlayers[activePlayer].UpdatePlayerRotation(rotation);

                // Get the input for the rest of the player
                HandleArtificialInput(hockeyArena, hockeyPuck, faceOffBreak);

                #endregion //Update Sticks Animation Configuration and Rotation

            } //else block

        } //HandlePlayerInput(.)

        /// <summary>
        /// Gives every team member except the active one its AI step, passing whether the puck
        /// holder is on this team and whether that member is closest to the puck. Both are computed
        /// once per call, so all members see the same answers.
        /// </summary>
        private void HandleArtificialInput(HockeyArena hockeyArena, HockeyPuck hockeyPuck, bool faceOffBreak)
        {
            bool isCurrentPuckHolderOnHumanTeam = IsCurrentPuckHolderOnTheSameTeam();
            int closestPlayerId = GetPlayerClosestToThePuck();

            for (int i = 0; i < hockeyPlayers.Length; i++)
            {
                Vector3 currentPositionToClosestTeamMate = GetPositionForClosestTeamMate(i);
                bool closestToPuck = false;
                if (closestPlayerId == i)
                    closestToPuck = true;

                if (i != activePlayer)
                    hockeyPlayers[i].ArtificalPlayerInput(playOnHomeSide, hockeyArena, hockeyPuck,
                        currentPositionToClosestTeamMate, isCurrentPuckHolderOnHumanTeam,
                        closestToPuck, faceOffBreak);
            } //for each loop
        } //HandleArtificialInput(.)

        /// <summary>
        /// Handles one frame of face-off input for the team on slot playerIndex, using the right
        /// stick rather than the left stick used in open play.
        /// </summary>
        public void HandleFaceOffInput(int playerIndex)
        {
            // Get the current and previous keyboard and gomepad state for this player
            KeyboardState currentKeyboardState = Program.inputState.currentKeyboardStates[playerIndex];
            KeyboardState previousKeyboardState = Program.inputState.previousKeyboardStates[playerIndex];
            GamePadState currentGamePadState = Program.inputState.currentGamePadStates[playerIndex];
            GamePadState previousGamePadState = Program.inputState.previousGamePadStates[playerIndex];

            #region Standard Stance

            // Every player is reset to the face-off stance each call, before the center may switch
            // to state 6 below.
            for (int i = 0; i < hockeyPlayers.Length; i++)
                hockeyPlayers[i].animationState = 1;

            #endregion //Standard Stance

            #region Face-Off Pass/Movement

            Vector3 direction = Vector3.Zero;
            // Cleared each call, so an attempt is reported only on frames with input.
            faceOffAttempt = false;
            //Z-Axis is positive from behind player to in-front-of player (in HockeyAction.
            //X Axis from the side goal in towards the game play arrea is positive
            if (currentGamePadState.ThumbSticks.Right.Y > 0.1f ||
                currentKeyboardState.IsKeyDown(Keys.Up))
            {
                direction.Z += -1;
                faceOffAttempt = true;
            }

            if (currentGamePadState.ThumbSticks.Right.Y < -0.1f ||
                currentKeyboardState.IsKeyDown(Keys.Down))
            {
                direction.Z += 1;
                faceOffAttempt = true;
            }

            if (currentGamePadState.ThumbSticks.Right.X < -0.1f ||
                currentKeyboardState.IsKeyDown(Keys.Left))
            {
                direction.X += -1;
                faceOffAttempt = true;
            }

            if (currentGamePadState.ThumbSticks.Right.X > 0.1f ||
                currentKeyboardState.IsKeyDown(Keys.Right))
            {
                direction.X += 1;
                faceOffAttempt = true;
            }

            if (faceOffAttempt)
            {
                // Only the center shows the attempt; the cast relies on Positions.Center matching
                // the center's index in hockeyPlayers.
                hockeyPlayers[(int)Positions.Center].animationState = 6;

                // Store the input in the player's facing direction for rotation
                if (direction != Vector3.Zero)
                    direction.Normalize();

                // Normalizing is skipped when opposite inputs cancel to zero. The receiver search
                // still runs with that direction, and a -1 result aims the puck 400 units along
                // it.
                passReceiver = GetPassReceiver(activePlayer, direction);
                if (passReceiver == -1)
                    shotTarget = direction * 400f;

                // A zero direction, such as Left and Right held together, still sets the attempt
                // flag, so it falls back to (1, 0, 0) to leave the face-off a usable direction.
                faceOffDirection = direction;
                if (faceOffDirection == Vector3.Zero)
                    faceOffDirection = new Vector3(1, 0, 0);
            } // if block

            #endregion //Face-Off Pass/Movement

        } //HandleFaceOffInput(.)

        /// <summary>
        /// Chooses a movement target for each player by calling CalculateRandomTargetPosition with
        /// an index that is usually the player's own, but is replaced in the cases below.
        /// </summary>
        public override void SetRandomTargetPositions(HockeyArena hockeyArena, float puckPositionZ)
        {
            for (int i = 0; i < hockeyPlayers.Length; i++)
            {
                // The SixthPlayer always uses index 6.
                if (hockeyPlayers[i] as SixthPlayer != null)
                    CalculateRandomTargetPosition(hockeyPlayers[i], 6);
                else if (playersInPenaltyBox.Count == 1)
                {
                    // With exactly one player in the penalty box, the Center uses index 5 and the
                    // others use their own; counts of zero, or two or more, take the final branch.
                    if (hockeyPlayers[i] as Center != null)
                        CalculateRandomTargetPosition(hockeyPlayers[i], 5);
                    else
                        CalculateRandomTargetPosition(hockeyPlayers[i], i);
                }//else if block
                else
                {
                    //If this player hasnt been randomize and his position is not insde the active player movement area, 
                    //randomize his position else randomize the active player so that he must move away from this player
                    //movement area. GK will always get random (in other words be placed).
                    if (i != 0 && i != activePlayer)
                    {
                        // Index 0 and the active player skip this test. For any other player whose
                        // movement box, built from the puck's Z, contains the active player's
                        // position, the active player's index is used instead of his own.
                        if (hockeyPlayers[i].GetMovementAreaBox(playOnHomeSide, hockeyArena, puckPositionZ).Contains(
                            hockeyPlayers[activePlayer].currentPosition) == ContainmentType.Contains)
                        {
                            //Force human player away
                            CalculateRandomTargetPosition(hockeyPlayers[i], activePlayer);
                            //Force away
                        }
                        else
                            //Apply normal random movement
                            CalculateRandomTargetPosition(hockeyPlayers[i], i);
                    } // if block
                    else                    
                        //Apply normal random movement
                        CalculateRandomTargetPosition(hockeyPlayers[i], i);

                } //else block

            } //for loop
        }//SetRandomTargetPositions(.)

        #endregion //Methods
    } //class
} //namespace
