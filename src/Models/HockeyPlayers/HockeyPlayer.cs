using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModelLibrary;
using HockeyAction.Models.Arenas;
using HockeyAction.Models.HockeyPucks;
using HockeyAction.GameLogic;
using HockeyAction.Calculators;


namespace HockeyAction.Models.HockeyPlayers
{   
    /******************************************************************************************************
    * The HockeyPlayer class. This is the parent class of all the hockey player classes. The child classes
    * of HockeyPlayer will use these functions to create and adjust the virtual methods to suit the child
    * classes unique needs.
    ******************************************************************************************************/
    public class HockeyPlayer
    {
        public const float SCALE = 3.4f;

        public const float X_BOUND = 10.200001f;
        public const float Z_BOUND = 10.200001f;
        public const float Y_BOUND = 57.800003f;

        // player specific variables
        public int playerInformationIndex = 0;//used when connecting with to the network, the general version of the player class always gets allocated the 
                                              //the same index
        public const float SKATE_SPEED_WITHOUT_PUCK = 5.0f;
        public const float SKATE_SPEED_WITH_PUCK = 4.0f;
        public short puckHolderId = 0;
        protected Model model;
        protected Matrix hockeyPlayerWorld;
        /// <summary>
        /// The model is authored lying down and facing away. The X turn stands it up and the Y turn
        /// faces it forward.
        /// </summary>
        protected Matrix defaultRotation = Matrix.CreateRotationX(MathHelper.ToRadians(-90f)) * Matrix.CreateRotationY(MathHelper.ToRadians(180f));
        /// <summary>
        /// Used as the half-width of the big box, the board and goal clearance, and the sphere
        /// radius, so changing it moves all of them together.
        /// </summary>
        public float RADIUS = 47.600002f;
              
        // animation variables
        protected AnimationPlayer animationPlayer;
        protected SkinningData skinningData;
        protected Matrix[] boneTransforms;
        public byte animationState = 0;
        /// <summary>
        /// Starting at byte.MaxValue makes the first PlayAnimation call always start a clip, since
        /// no real animation uses that number.
        /// </summary>
        protected byte currentAnimation = byte.MaxValue;
        protected string[] animations;

        //0 		Idle
        //1 		FaceOffPosition
        //2 		IdleWithPuck
        //3 		SkateWithoutPuck
        //4 		SkateWithPuck
        //5 		SkateBackwardsWithoutPuck
        //6 		FaceOffDraw
        //7 		Pass
        //8 		WristShot
        //9 		Slapshot
        //10 	    SlapshotUp
        //11 	    SlapshotDown
        //12 	    IsHitting
        //13 	    Falling
        //14        SitsDown

        public BoundingBox playerBoundingBox;
        public BoundingBox stickBoundingBox;

        public Vector3 puckPosition;
        public Vector3 startPosition, startDirection, currentPosition, currentDirection, shootingDirection;
        public Vector3 targetPosition, targetDirection;
        public Matrix rotationMatrix;
        public Quaternion rotation;
        public Vector3 networkPosition, localPosition;
        /// <summary>
        /// Index 0 is the Z to hold when defending with the puck in the own zone; index 1 is the
        /// forward line used when attacking or holding the puck.
        /// </summary>
        public int[] movementRestrictionsZ = new int[2];
        public int randomOffsetX = 0;
        public int followPuckOffset = 0;
        public int defensiveZonePuckOffset = 0;
        public int middleZoneTargetZ = 0;
        public float speed = SKATE_SPEED_WITHOUT_PUCK;
        public float accumulatedSpeed = 0f;
        /// <summary>
        /// Values 1 to 3 map to animation states 7 to 9 in ArtificialAction.
        /// </summary>
        public byte isShootingPassing = 0; //0 - false, 1 - pass, 2 - wristshot, 3 - slapshot
        public bool isTackling = false;
        public bool inPenaltyBox = false;
        public int shootPassDelayCounter = 0;
        public int shootPassAnimationDelayCounter = 0;
        public int getPuckDelayCounter = 0;
        public int movementDelayCounter = 0;
        public int actionDelayCounter = 0;
        public int tacklingDelayCounter = 0;
        public float currentPositionSmoothing = 0f;
        public float previousSpeed = 0f;
        public bool isAccelerating = false;
        public Random rndGenerator = new Random();

        /// <summary>
        /// The id passed here is what Equals compares, so it must be unique among all players in a
        /// game.
        /// </summary>
        public HockeyPlayer(short puckHolderId)
        {
            // initializes the Vector3
            startPosition = Vector3.Zero;
            startDirection = Vector3.Zero;
            currentPosition = Vector3.Zero;
            currentDirection = Vector3.Zero;
            shootingDirection = Vector3.Zero;
            targetPosition = Vector3.Zero;
            targetDirection = Vector3.Zero;
            this.puckHolderId = puckHolderId;
            networkPosition = Vector3.Zero;
            localPosition = Vector3.Zero;
        }
        /******************************************************************************************************
        * This function load the hockey model with the given content manager and creates and sets the player
        * up for playing the animations of the player.
        ******************************************************************************************************/
        public virtual void CreateHockeyPlayer(ContentManager content)
        {
            model = content.Load<Model>("Models/HockeyPlayers/PlayerIdle");
            skinningData = model.Tag as SkinningData;
            // One matrix is needed for each bone in the bind pose. This array is overwritten with
            // the animation's bone transforms on every update.
            boneTransforms = new Matrix[skinningData.BindPose.Count];

            // create the animation array containing all the names of the animations. The index is the
            // value to give the PlayAnimation function to animate that animation.
            animations = new[] { "Idle", "FaceOffPosition", "IdleWithPuck", "SkateWithoutPuck",
                "SkateWithPuck", "SkateBackwardsWithoutPuck", "FaceOffDraw", "Pass", "WristShot", "Slapshot", "SlapshotUp", "SlapshotDown", "IsHitting", "Falling", "SitsDown"};
            
            // creates an animation player
            animationPlayer = new AnimationPlayer(skinningData);

            // start the animation
            PlayAnimation(0, true);
            
        }
        /******************************************************************************************************
        * This functions starts the given animation if the given animaiton is not the same as the 
        * same currently playing animation.
        ******************************************************************************************************/
        public virtual void PlayAnimation(byte animationNumber, bool infiniteDuration)
        {
            //only starts an animation if the animation isn't the same as the current animation
            if (animationNumber != currentAnimation)
            {
                // The clip is restarted only when the number changes. Setting the same state on
                // every call keeps the animation running instead of resetting it to its first
                // frame.
                currentAnimation = animationNumber;

                AnimationClip clip = skinningData.AnimationClips[animations[animationNumber]];
                animationPlayer.StartClip(clip, infiniteDuration);
            }
        }

        /******************************************************************************************************
        * This function is the physical representation and imitation of a human playing the hockey game. The
        * function takes in a few variables to determine the state of the game in order to calculate what the
        * player should do. The function broken down into three smaller function in order to make things
        * easier to handle.
        * @param playOnHomeSide the boolean variabel used to keep track of which side we are playing on. True
        * is plays of the home side, false plays on the away side
        * @param hockeyArena the current arena
        * @param hockeyPuck the current hockey puck being played with at the moment
        * @param teamMatePosition the position of one of the team mates to make a pass to
        * @param isPuckHolderOnTheSameTeam boolean is going to be true if the current hockey puck is being held
        * by a player from the same team, false if not
        ******************************************************************************************************/
        public virtual void ArtificalPlayerInput(bool playOnHomeSide ,HockeyArena hockeyArena, HockeyPuck hockeyPuck, Vector3 teamMatePosition,
            bool isPuckHolderOnTheSameTeam, bool closestPlayer, bool faceOffBreak)
        {        
            // While the counter runs, the player does not move, turn or decide anything. It also
            // cancels any pending action and holds the falling animation, so a knocked-down player
            // stays down for that many calls.
            if (movementDelayCounter > 0)
            {
                // if the movement delay counter is greater than 0 the players shouldn't make any
                // movements at the moment
                movementDelayCounter--;

                ResetActionVariables();
                animationState = 13;// falling animation
            }
            else
            {
                // The idle state is only a default here. The movement and action steps below
                // overwrite it.
                animationState = 0; // idle animation

                // The order matters. Movement picks the target, direction moves the player and
                // sets the skating animation, and only then can an action replace that animation.
                targetPosition = ArtificialMovement(playOnHomeSide, hockeyArena, hockeyPuck, isPuckHolderOnTheSameTeam,
                    closestPlayer, faceOffBreak);

                targetDirection = ArtificialDirection(targetPosition, hockeyPuck, playOnHomeSide);

                ArtificialAction(playOnHomeSide, hockeyArena, hockeyPuck, teamMatePosition, isPuckHolderOnTheSameTeam);          

                // set up the direction and rotation
                SetDirectionAndRotation(targetDirection);                
            }
        }
        /******************************************************************************************************
        * This function calculate the target position for the player. Different settings have be taking into
        * account to make the players behave in a calculated fashion. Example of settings are, where the
        * player is going to move to(defensive zone, offensive zone or in the middle zone), if the puck holder
        * is on the same team and in what zone the puck holder is located at the moment.
        * @param playOnHomeSide the boolean variabel used to keep track of which side we are playing on. True
        * is plays of the home side, false plays on the away side
        * @param hockeyArena the current arena
        * @param hockeyPuck the current hockey puck being played with at the moment
        * @param isPuckHolderOnTheSameTeam boolean is going to be true if the current hockey puck is being held
        * by a player from the same team, false if not
        * @return Vector3 the calculated target position
        ******************************************************************************************************/
        public virtual Vector3 ArtificialMovement(bool playOnHomeSide ,HockeyArena hockeyArena, HockeyPuck hockeyPuck,
            bool isPuckHolderOnTheSameTeam, bool closestPlayer, bool faceOffBreak)
        {
            // Every target starts from the spawn point, so X is the spawn X plus offsets and only
            // Z follows the play.
            Vector3 targetPosition = startPosition;
            // A player counts as the puck holder by matching puckHolderId, not by being the same
            // object.
            bool isThisPlayerPuckHolder = Equals(hockeyPuck.GetTheCurrentPuckHolder());

            if (isThisPlayerPuckHolder)
            {
                // The puck holder heads to the forward restriction line, offset sideways by this
                // player's own random X offset.
                targetPosition.Z = movementRestrictionsZ[1];  //Move XX steps back just like other players
                targetPosition.X += randomOffsetX;
            }
            // goe for the puck if it's on the team himself and it at the closest player, or if no player on the other team is controlling the puck
            else if(closestPlayer && !isPuckHolderOnTheSameTeam && !faceOffBreak)
            {
                targetPosition.Z = hockeyPuck.position.Z + followPuckOffset;
                targetPosition.X = hockeyPuck.position.X;
            }
            else
            {
                // if the puck is in the defensive zone
                if (hockeyArena.InDefensiveZone(playOnHomeSide, hockeyPuck.position.Z))
                {
                    // if the player has the puck, go a bit forward with the puck or
                    // or stay at his spawn point and wait for a pass
                    if (isPuckHolderOnTheSameTeam)
                    {
                        // go forward a bit forward with the puck, this will prevent the players to spread out
                        // too much if there's a pass from one defence to another
                        if (playOnHomeSide)
                        {
                            targetPosition.Z = hockeyPuck.position.Z + defensiveZonePuckOffset;
                            // The push forward is capped at Z 750 on the home side and Z -750 on
                            // the away side, so a pass between the defence cannot pull players
                            // past that line.
                            if (targetPosition.Z > 750)
                                targetPosition.Z = 750;
                        }
                        else
                        {
                            targetPosition.Z = hockeyPuck.position.Z - defensiveZonePuckOffset;
                            if (targetPosition.Z < -750)
                                targetPosition.Z = -750;
                        }

                        targetPosition.X += randomOffsetX;
                    }
                    else
                    {
                        // doesn't have the puck, stay back at the movement restriction position
                        targetPosition.Z = movementRestrictionsZ[0];
                        targetPosition.X += randomOffsetX;
                    }
                }
                else if (hockeyArena.InOffensiveZone(playOnHomeSide, hockeyPuck.position.Z))
                {
                    // if the player is a defence is going to stay back a little bit further when the puck is
                    // in the offensive zone.
                    if ((this is LeftDefence || this is RightDefence) && hockeyPuck.GetTheCurrentPuckHolder() != null && !isPuckHolderOnTheSameTeam)
                    {
                        // Defence players stay back further when the opposing team holds the puck
                        // in this zone. Eight times the follow offset is added to the blueline
                        // position; for example, an offset of -5 gives 40 units further back.
                        targetPosition.Z = movementRestrictionsZ[1] + followPuckOffset * 8;
                        targetPosition.X += randomOffsetX;
                    }
                    else
                    {
                        // otherwise offensive players should stay at the blueline ( movementRestrictionsZ )
                        targetPosition.Z = movementRestrictionsZ[1];
                        targetPosition.X += randomOffsetX;
                    }
                }
                else
                {
                    // In the neutral zone every player without the puck goes to the same fixed Z,
                    // keeping only their X spread.
                    targetPosition.Z = middleZoneTargetZ;
                    targetPosition.X += randomOffsetX;
                }
            }

            return targetPosition;
        }

        /******************************************************************************************************
        * This function controls the direction on the player for it to look natural. The function also control
        * the speed of the player based on if the player is has the puck or not.
        * @param targetPosition the calculated target position
        * @param hockeyPuck the current hockey puck being played with at the moment
        * @param playOnHomeSide the boolean variabel used to keep track of which side we are playing on. True
        * is plays of the home side, false plays on the away side
        * @return Vector3 the calculated target direction
        ******************************************************************************************************/
        public virtual Vector3 ArtificialDirection(Vector3 targetPosition, HockeyPuck hockeyPuck, bool playOnHomeSide)
        {
            Vector3 targetDirection = Vector3.Subtract(targetPosition, currentPosition);

            bool isThisPlayerPuckHolder = Equals(hockeyPuck.GetTheCurrentPuckHolder());

            //Avoiding jerky movements
            if (targetDirection.Length() < 10)
                targetDirection = Vector3.Zero;

            if (targetDirection != Vector3.Zero)
                targetDirection.Normalize();

            //speed
            if (isThisPlayerPuckHolder)
                speed = SKATE_SPEED_WITH_PUCK;
            else
                speed = SKATE_SPEED_WITHOUT_PUCK;

            float distance;
            float coeff;

            if (targetDirection != Vector3.Zero)
            {
                distance = Vector3.Distance(currentDirection, targetDirection);
                // Distance between the two unit directions ranges from 0 to 2, so the blend factor
                // shrinks as the turn gets larger and the player turns at a steady rate. For
                // example, a gap of 0.3 gives a factor of 0.1, and any gap of 0.03 or less gives
                // 1, which snaps straight onto the target. A zero gap divides to infinity, and the
                // clamp turns that into 1.
                coeff = MathHelper.Clamp(0.03f / distance, 0f, 1f);
                targetDirection = Vector3.Lerp(currentDirection, targetDirection, coeff);

                // Speed ramps up by 0.05 for every call that has somewhere to go. From standstill
                // it takes 80 calls to reach 4 with the puck and 100 calls to reach 5 without it.
                accumulatedSpeed += 0.05f;

                //Makes it more natural and avoids jerks
                if (accumulatedSpeed > speed)
                    accumulatedSpeed = speed;
                                
                // The player moves along the blended direction, not the exact one, so while
                // turning the path curves instead of jumping to a new heading.
                currentPosition = currentPosition + targetDirection * accumulatedSpeed;
                
                // set the animation to the walking frame the one with stick and without stick
                if (isThisPlayerPuckHolder)
                    animationState = 4;
                else if (playOnHomeSide && currentDirection.Z >= 0 && hockeyPuck.position.Z - 20 < currentPosition.Z)
                {
                    animationState = 5;
                }
                else if (!playOnHomeSide && currentDirection.Z <= 0 && hockeyPuck.position.Z + 20 > currentPosition.Z)
                {
                    animationState = 5;
                }
                else
                {
                    animationState = 3;
                }          
            }
            else
            {
                // With no target direction, the player slowly turns back toward the start
                // direction at the same rate used for skating turns.
                distance = Vector3.Distance(currentDirection, startDirection);
                coeff = MathHelper.Clamp(0.03f / distance, 0f, 1f);
                targetDirection = Vector3.Lerp(currentDirection, startDirection, coeff);

                // Stopping drops the ramped speed to 0, so the next move starts slow again.
                accumulatedSpeed = 0f;

                //Makes it more natural and avoids jerks
                currentPosition.Z = MathHelper.SmoothStep(currentPosition.Z, targetPosition.Z, 0.1f);
                currentPosition.X = MathHelper.SmoothStep(currentPosition.X, targetPosition.X, 0.1f);

                if (isThisPlayerPuckHolder)
                    animationState = 2; //idleWithStick animation
                else
                    animationState = 0; //idle animation
            }
            
            return targetDirection;
        }
        /******************************************************************************************************
        * This function calulcates when the player shoots on the net, makes a pass or checks another player.
        * The calculations are partly random depending on the rndValue variable.
        * @param playOnHomeSide the boolean variabel used to keep track of which side we are playing on. True
        * is plays of the home side, false plays on the away side
        * @param hockeyArena the current arena
        * @param hockeyPuck the current hockey puck being played with at the moment
        * @param teamMatePosition the position of one of the team mates to make a pass to
        * @param isPuckHolderOnTheSameTeam boolean is going to be true if the current hockey puck is being held
        * by a player from the same team, false if not
        ******************************************************************************************************/        
        public virtual void ArtificialAction(bool playOnHomeSide, HockeyArena hockeyArena, HockeyPuck hockeyPuck, Vector3 teamMatePosition, bool isPuckHolderOnTheSameTeam)
        {              
            double rndValue = rndGenerator.NextDouble();
            bool isThisPlayerPuckHolder = Equals(hockeyPuck.GetTheCurrentPuckHolder());

            // action delay
            if (actionDelayCounter <= 0)
            {
                // A new decision is made only when the counter runs out. After that, 60 calls just
                // count down, so one decision covers 61 calls.
                actionDelayCounter = 60;

                if (isThisPlayerPuckHolder)
                {
                    if (hockeyArena.InOffensiveZone(playOnHomeSide, hockeyPuck.position.Z))
                    {
                        // In the offensive zone the random roll splits roughly as: 60 percent do
                        // nothing, 20 percent pass, 10 percent wrist shot, 10 percent slapshot. A
                        // roll of exactly 0.6, 0.8 or 0.9 matches no branch and counts as doing
                        // nothing.
                        if (rndValue > 0.6 && rndValue < 0.8)
                        {
                            // pass
                            if (isShootingPassing == 0)
                                shootPassDelayCounter = 100;

                            Vector3 direction = Vector3.Subtract(teamMatePosition, currentPosition);
                            if (direction != Vector3.Zero)
                                direction.Normalize();

                            shootingDirection = direction;
                            isShootingPassing = 1;

                        }
                        else if (rndValue > 0.8 && rndValue < 0.9)
                        {
                            // wristshot
                            if (isShootingPassing == 0)
                                shootPassDelayCounter = 150;

                            // The shot is aimed at the goal the team attacks: the away goal for
                            // the home side, and the home goal otherwise.
                            Vector3 goalPosition = GamePlayLogic.awaySideGoal.position;
                            if(!playOnHomeSide) goalPosition = GamePlayLogic.homeSideGoal.position;
                            Vector3 direction = Vector3.Subtract(goalPosition, currentPosition);
                            if (direction != Vector3.Zero)
                                direction.Normalize();

                            shootingDirection = direction;
                            isShootingPassing = 2;
                        }
                        else if (rndValue > 0.9)
                        {
                            // slapshot
                            if (isShootingPassing == 0)
                                shootPassDelayCounter = 300;

                            Vector3 goalPosition = GamePlayLogic.awaySideGoal.position;
                            if (!playOnHomeSide) goalPosition = GamePlayLogic.homeSideGoal.position;
                            Vector3 direction = Vector3.Subtract(goalPosition, currentPosition);
                            if (direction != Vector3.Zero)
                                direction.Normalize();

                            shootingDirection = direction;
                            isShootingPassing = 3;
                        }
                        else
                        {
                            isShootingPassing = 0;
                        }
                    }
                    else
                    {
                        // Outside the offensive zone the puck holder only passes, on roughly 40
                        // percent of rolls. Otherwise any pending action is kept as it is.
                        if (rndValue > 0.6)
                        {
                            // pass
                            if (isShootingPassing == 0)
                                shootPassDelayCounter = 100;

                            Vector3 direction = Vector3.Subtract(teamMatePosition, currentPosition);
                            if (direction != Vector3.Zero)
                                direction.Normalize();

                            shootingDirection = direction;
                            isShootingPassing = 1;
                        }
                    }
                }
                else
                {
                    // A player without the puck never keeps a pending pass or shot.
                    isShootingPassing = 0;

                    // A check is considered only against an opposing puck holder within 20 units,
                    // and it happens on roughly 80 percent of rolls.
                    if (hockeyPuck.GetTheCurrentPuckHolder() != null && Vector3.Distance(currentPosition, hockeyPuck.GetTheCurrentPuckHolder().currentPosition) < 20 && !isPuckHolderOnTheSameTeam)
                    {
                        if (rndValue > 0.2)
                        {
                            isTackling = true;
                            // The long delay after a check keeps the checking player from passing
                            // or shooting straight away.
                            shootPassDelayCounter = 500;
                            animationState = 12;
                        }
                        else
                        {
                            isTackling = false;
                        }
                    }
                }
            }
            else
            {
                actionDelayCounter--;
            }

            // A pending pass or shot overrides the skating animation chosen earlier in the same
            // call, and it is re-applied on every call until it is reset.
            if (isShootingPassing == 1)
                animationState = 7;
            else if (isShootingPassing == 2)
                animationState = 8;
            else if (isShootingPassing == 3)
                animationState = 9;            
        }

        /******************************************************************************************************
        * This function us used to update the direciton and the rotational part of the current player everyframe
        * @param targetDirection the already calcualted target direction that came as the result on the 
        * ArtificielDirection function
        ******************************************************************************************************/
        public void SetDirectionAndRotation(Vector3 targetDirection)
        {
            float angle = 0;

            if (targetDirection != Vector3.Zero && targetDirection != currentDirection)
            {
                // The cross product with Up gives the axis used to decide the sign of the turn, so
                // left and right turns get opposite angles.
                Vector3 rightOfTarget = -Vector3.Cross(Vector3.Up, targetDirection);

                angle = Calculation.GetSignedAngleBetween2Vectors(currentDirection, targetDirection, rightOfTarget);

                //Update current direction
                currentDirection = targetDirection;
            }
            // Rotation is always updated, even with a zero angle, so the rotation quaternion is
            // rebuilt from the matrix on every call.
            UpdatePlayerRotation(angle);            
        }

        /******************************************************************************************************
        * This function us used to set the action variable back to its defalut state the next frame the game
        * should calculate the next action. For example if the player is going to make a pass instead of shooting
        * this function should be used after the pass has been made and the next frame is about to be calculated
        * ****************************************************************************************************/
        public void ResetActionVariables()
        {
            isTackling = false;
            // A full reset also restarts the 300-call tackle cooldown.
            tacklingDelayCounter = 300;
            isShootingPassing = 0;
        }
        /// <summary>
        /// The face-off version also clears the movement and puck delays, so a fallen player can
        /// take part in the face-off at once.
        /// </summary>
        public void ResetActionVariablesFaceOff()
        {
            isTackling = false;
            tacklingDelayCounter = 300;
            isShootingPassing = 0;//sets the player to be able to use another action

            movementDelayCounter = 0;
            getPuckDelayCounter = 0;
        }

        /******************************************************************************************************
        * This function update the players new current postition and then it update the players animation 
        * transformation according to the new position. The function also creates new bounding boxes for the
        * player.
        ******************************************************************************************************/
        public virtual void Update(GameTime gameTime)
        {               
            // play animation by number and infinite duration depending on the state
            if (animationState < 6)
                PlayAnimation(animationState, true);
            else
                PlayAnimation(animationState, false);

            // set the world matrix of the player to the animation player
            hockeyPlayerWorld =  defaultRotation * Matrix.Transform(Matrix.Identity, rotation) * Matrix.CreateScale(SCALE) * Matrix.CreateTranslation(currentPosition);
            animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);
            //Copies boneTransforms from animtionPlayer
            animationPlayer.GetBoneTransforms().CopyTo(boneTransforms, 0);
            //Copies from boneTransforms to animationPlayer and updates boneTransforms since it was passed as a reference (out Matrix)
            animationPlayer.UpdateWorldTransforms(hockeyPlayerWorld, boneTransforms);
            animationPlayer.UpdateSkinTransforms();

            // bounding boxes
            if (animationState > 6 && animationState < 12)
            {
                Vector3 sideDirection = Vector3.Cross(Vector3.Up, currentDirection);
                sideDirection.Normalize();
                puckPosition = currentPosition + sideDirection * 30; // create a perpendicular vector to the direction vector for a correct offset
                // The puck point is always placed on the ice at Y 0, whatever the player's height.
                puckPosition.Y = 0;
            }
            else
            {
                puckPosition = currentPosition + (Vector3.Normalize(currentDirection) * 45);
                puckPosition.Y = 0;
            }

            playerBoundingBox = GetPlayerBoundingBox(currentPosition);

            // The stick box is 60 by 60 units around the puck point and 6 units tall, flat on the
            // ice.
            Vector3 min = new Vector3(puckPosition.X - 30, puckPosition.Y, puckPosition.Z - 30);
            Vector3 max = new Vector3(puckPosition.X + 30, puckPosition.Y + 6, puckPosition.Z + 30);
            stickBoundingBox = new BoundingBox(min, max);
        }
        /******************************************************************************************************
        * Same as the one above, only the static version of this method.
        ******************************************************************************************************/
        //Update when using static objects        
        public virtual void UpdateStaticPlayer(GameTime gameTime, Vector3 position, float rotation)
        {
            //defaultRoatation - makes sure the player is standing on its feet
            //Rotation - because of the boundingbox calculations, the player model got to be calculated with the rotaiton
            //because everytime the player rotates the stick, the current player boundingcox also rotates
            //so we can squeeze the player in between tha stick to check if there's no more room for him to move there
            hockeyPlayerWorld = defaultRotation * Matrix.CreateRotationY(rotation) * Matrix.CreateScale(SCALE) * Matrix.CreateTranslation(position);
            animationPlayer.UpdateBoneTransforms(gameTime.ElapsedGameTime, true);
            //Copies boneTransforms from animtionPlayer
            animationPlayer.GetBoneTransforms().CopyTo(boneTransforms, 0);
            //Copies from boneTransforms to animationPlayer and updates boneTransforms since it was passed as a reference (out Matrix)
            animationPlayer.UpdateWorldTransforms(hockeyPlayerWorld, boneTransforms);
            animationPlayer.UpdateSkinTransforms();
        }

        /******************************************************************************************************
        * This functions calcualtes the new rotation for the hockey player. The angle is calculated from the
        * input the YAxisrotation function.
        * @param turnAmount the angle/rotation needed to have a smooth rotaional movement without getting
        * jumpy.
        ******************************************************************************************************/
        public virtual void UpdatePlayerRotation( float turnAmount)
        {
            // The rotation is built up step by step. Each call adds one yaw step to the matrix
            // instead of setting an absolute heading.
            rotationMatrix *= Matrix.CreateRotationY(turnAmount);
            rotation = Quaternion.CreateFromRotationMatrix(rotationMatrix);
        }
        /******************************************************************************************************
        * The function is going to create a player's bounding box and return it.
        * @param position The position of the player when the function is called
        * @return BoundingBox the newly created bounding box
        ******************************************************************************************************/
        public virtual BoundingBox GetPlayerBoundingBox( Vector3 position)
        {
            // The player box is 20.4 units wide in both X and Z. It rises from 6 to 57.8 units
            // above the position, so its bottom sits just above the ice.
            Vector3 min = new Vector3( position.X - X_BOUND, position.Y + 6, position.Z -Z_BOUND);
            Vector3 max = new Vector3( position.X + X_BOUND, position.Y + Y_BOUND, position.Z + Z_BOUND);

            return new BoundingBox( min, max);
        }
        /******************************************************************************************************
        * The function is going to create a player's big bounding box and return it. The function is mostly
        * used for collsion detection with the hockey player against goals, referee and the arena. 
        * @param position The position of the player when the function is called
        * @return BoundingBox the newly created big bounding box
        ******************************************************************************************************/
        public virtual BoundingBox GetBigBoundingBox(Vector3 position)
        {
            // The big box reaches 47.6 units out on each side, more than four times the player
            // box. It is used for boards and goals so the stick side is included.
            Vector3 min = new Vector3(position.X - RADIUS, position.Y + 6, position.Z - RADIUS);
            Vector3 max = new Vector3(position.X + RADIUS, position.Y + Y_BOUND, position.Z + RADIUS);

            return new BoundingBox(min, max);
        }       
        /******************************************************************************************************
        * The function is going to create a player's  bounding spehre and return it. The function is used to
        * created a respawn point on the player if the player gets stad and then return to it's start position.
        * @param position The position of the player when the function is called
        * @return BoundingSphere the newly created bounding spehre
        ******************************************************************************************************/
        public virtual BoundingSphere GetPlayerBoundingSphere(Vector3 position)
        {
            // The sphere is centred 64 units above position, with the same 47.6 radius as the big
            // box.
            Vector3 center = position;
            center.Y += 64f;
            return new BoundingSphere(center, RADIUS);
        }
        /******************************************************************************************************
        * The function is going to return the movement box area of the player. The function is going to check
        * if the player is in the defence, offense or in the middle zone. Depending on the zone the players
        * calculations are going to differ in different manners.
        * @param playOnHomeSide the boolean variabel used to keep track of which side we are playing on. True
        * is plays of the home side, false plays on the away side
        * @param hockeyArena the current arena
        * @param puckPositionZ the z-position value of the hockey puck
        ******************************************************************************************************/
        public virtual BoundingBox GetMovementAreaBox(bool playOnHomeSide, HockeyArena hockeyArena, float puckPositionZ)
        {
            // The base class gives an empty box. Player types that need a movement area override
            // this.
            return new BoundingBox();
        }
        /******************************************************************************************************
        * This function draws the skeletal hockey player and the skeletal's player's stick.
        * @param view the matrix used for the view
        * @param projection the matrix used for the fieldOfView, aspectRatio, nearPlaneDIstance and farPlaneDistance
        * @param texture the texture of the hockey player
        ******************************************************************************************************/
        public virtual void Draw(Matrix view, Matrix projection, Texture2D texture)
        {
            // get the associated matrices
            Matrix[] boneTransforms = animationPlayer.GetSkinTransforms();

            foreach (ModelMesh mesh in model.Meshes)
            {               
                // Every effect in the model must be a SkinnedEffect; otherwise the foreach cast
                // throws.
                foreach (SkinnedEffect effect in mesh.Effects)
                {
                    // set the bone transforms
                    effect.SetBoneTransforms(boneTransforms);

                    // set the player texture
                    effect.Texture = texture;

                    // set the matrices
                    effect.View = view;
                    effect.Projection = projection;
                    
                    // set the default light
                    effect.EnableDefaultLighting();
                    
                    // set some effect values
                    effect.SpecularColor = new Vector3(0.3f);
                    effect.SpecularPower = 16f; 
                }
                mesh.Draw();
            }
        }
        /******************************************************************************************************
        * This function draws the skeletal hockey player and the skeletal player's stick for the menu. The
        * difference bwetween the dynamic model is that the static one lacks location and the rotational
        * position.
        * @param view the matrix used for the view
        * @param projection the matrix used for the fieldOfView, aspectRatio, nearPlaneDIstance and farPlaneDistance
        * @param texture the texture of the hockey player
        ******************************************************************************************************/
        public virtual void DrawStaticPlayer(Matrix view, Matrix projection, Texture2D texture)
        {
            // get the associated matrices
            Matrix[] boneTransforms = animationPlayer.GetSkinTransforms();

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (SkinnedEffect effect in mesh.Effects)
                {
                    // set the bone transforms
                    effect.SetBoneTransforms(boneTransforms);

                    // set the player texture
                    effect.Texture = texture;

                    // set the matrices
                    effect.View = view;
                    effect.Projection = projection;

                    // set the default light
                    effect.EnableDefaultLighting();

                    // set some effect values
                    effect.SpecularColor = new Vector3(0.5f);
                    effect.SpecularPower = 16f; 
                       
                }
                mesh.Draw();
            }
        }
        /******************************************************************************************************
        * This functions calcualtes where a player can not move because of colliding with any of the corners,
        * the spawn areas, or the boards around the entire arena.
        * @param hockeyArena The HockeyArena used in the game. The boundingboxes in the corners are stored 
        * in this class
        * @param position The hockey player's current position
        * @return Vector3 the newly calculated position.
        ******************************************************************************************************/
        public Vector3 CollisionPlayerAndArena(HockeyArena hockeyArena, Vector3 position)
        {
            Vector3 currenPosition = position;

            // Board checks use the big box, so the player is kept a whole RADIUS of 47.6 away from
            // the boards.
            BoundingBox currentBigBoundingBox = GetBigBoundingBox(currenPosition);
            float totX; //Keeps track of how far the player is on the x-axis of the corner
            float totZ; //Same thing but for the z-axis
            float tempBBoxZ;
            float tempBBoxX;

            // Only the first corner the box touches is handled. Corner array index n uses the
            // arena's corner bound number n + 1.
            if (hockeyArena.corners[0].Intersects(currentBigBoundingBox)) //bottomright corner
            {
                // totX and totZ measure how far the player is from the side board and from the end
                // board of this corner.
                totX = Math.Abs(currenPosition.X) - Math.Abs(hockeyArena.minBounds.X);
                totZ = Math.Abs(currenPosition.Z) - Math.Abs(hockeyArena.maxBounds.Z);

                totX = Math.Abs(totX);
                totZ = Math.Abs(totZ);


                // Within 40 units of the side board, only X is pushed out; within 40 of the end
                // board, only Z is pushed out. Deeper inside the curve both axes are pushed.
                if (totX < 40)
                {
                    // The curve bound is sampled one RADIUS further along Z, then the player is
                    // moved a further RADIUS inward from it.
                    tempBBoxX = hockeyArena.GetCornerBoundX(1, currenPosition.Z + RADIUS);
                    tempBBoxX += RADIUS;
                    currenPosition.X = currenPosition.X < tempBBoxX ? tempBBoxX : currenPosition.X;
                }
                else if (totZ < 40)
                {
                    tempBBoxZ = hockeyArena.GetCornerBoundZ(1, currenPosition.X - RADIUS);
                    tempBBoxZ -= RADIUS;
                    currenPosition.Z = currenPosition.Z > tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                }
                else
                {
                    // The axis closer to its board is corrected first. The second correction then
                    // reads the already corrected coordinate, so swapping the two steps changes
                    // the result.
                    if (totZ < totX)
                    {
                        tempBBoxZ = hockeyArena.GetCornerBoundZ(1, currenPosition.X - RADIUS);
                        tempBBoxZ -= RADIUS;
                        currenPosition.Z = currenPosition.Z > tempBBoxZ ? tempBBoxZ : currenPosition.Z;

                        tempBBoxX = hockeyArena.GetCornerBoundX(1, currenPosition.Z + RADIUS);
                        tempBBoxX += RADIUS;
                        currenPosition.X = currenPosition.X < tempBBoxX ? tempBBoxX : currenPosition.X;
                    }
                    else
                    {
                        tempBBoxX = hockeyArena.GetCornerBoundX(1, currenPosition.Z + RADIUS);
                        tempBBoxX += RADIUS;
                        currenPosition.X = currenPosition.X < tempBBoxX ? tempBBoxX : currenPosition.X;

                        tempBBoxZ = hockeyArena.GetCornerBoundZ(1, currenPosition.X - RADIUS);
                        tempBBoxZ -= RADIUS;
                        currenPosition.Z = currenPosition.Z > tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                    }
                }
            }
            else if (hockeyArena.corners[1].Intersects(currentBigBoundingBox)) // bottomleft
            {
                totX = Math.Abs(currenPosition.X) - Math.Abs(hockeyArena.minBounds.X);
                totZ = Math.Abs(currenPosition.Z) - Math.Abs(hockeyArena.minBounds.Z);

                totX = Math.Abs(totX);
                totZ = Math.Abs(totZ);

                if (totX < 40)
                {
                    tempBBoxX = hockeyArena.GetCornerBoundX(2, currenPosition.Z - RADIUS);
                    tempBBoxX += RADIUS;
                    currenPosition.X = currenPosition.X < tempBBoxX ? tempBBoxX : currenPosition.X;
                }
                else if (totZ < 40)
                {
                    tempBBoxZ = hockeyArena.GetCornerBoundZ(2, currenPosition.X - RADIUS);
                    tempBBoxZ += RADIUS;
                    currenPosition.Z = currenPosition.Z < tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                }
                else
                {
                    if (totZ < totX)
                    {
                        tempBBoxZ = hockeyArena.GetCornerBoundZ(2, currenPosition.X - RADIUS);
                        tempBBoxZ += RADIUS;
                        currenPosition.Z = currenPosition.Z < tempBBoxZ ? tempBBoxZ : currenPosition.Z;

                        tempBBoxX = hockeyArena.GetCornerBoundX(2, currenPosition.Z - RADIUS);
                        tempBBoxX += RADIUS;
                        currenPosition.X = currenPosition.X < tempBBoxX ? tempBBoxX : currenPosition.X;
                    }
                    else
                    {
                        tempBBoxX = hockeyArena.GetCornerBoundX(2, currenPosition.Z - RADIUS);
                        tempBBoxX += RADIUS;
                        currenPosition.X = currenPosition.X < tempBBoxX ? tempBBoxX : currenPosition.X;

                        tempBBoxZ = hockeyArena.GetCornerBoundZ(2, currenPosition.X - RADIUS);
                        tempBBoxZ += RADIUS;
                        currenPosition.Z = currenPosition.Z < tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                    }
                }
            }
            else if (hockeyArena.corners[2].Intersects(currentBigBoundingBox)) //topleft
            {
                totX = Math.Abs(currenPosition.X) - Math.Abs(hockeyArena.maxBounds.X);
                totZ = Math.Abs(currenPosition.Z) - Math.Abs(hockeyArena.minBounds.Z);

                totX = Math.Abs(totX);
                totZ = Math.Abs(totZ);

                if (totX < 40)
                {
                    tempBBoxX = hockeyArena.GetCornerBoundX(3, currenPosition.Z - RADIUS);
                    tempBBoxX -= RADIUS;
                    currenPosition.X = currenPosition.X > tempBBoxX ? tempBBoxX : currenPosition.X;
                }
                else if (totZ < 40)
                {
                    tempBBoxZ = hockeyArena.GetCornerBoundZ(3, currenPosition.X + RADIUS);
                    tempBBoxZ += RADIUS;
                    currenPosition.Z = currenPosition.Z < tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                }
                else
                {
                    if (totZ < totX)
                    {
                        tempBBoxZ = hockeyArena.GetCornerBoundZ(3, currenPosition.X + RADIUS);
                        tempBBoxZ += RADIUS;
                        currenPosition.Z = currenPosition.Z < tempBBoxZ ? tempBBoxZ : currenPosition.Z;

                        tempBBoxX = hockeyArena.GetCornerBoundX(3, currenPosition.Z - RADIUS);
                        tempBBoxX -= RADIUS;
                        currenPosition.X = currenPosition.X > tempBBoxX ? tempBBoxX : currenPosition.X;
                    }
                    else
                    {
                        tempBBoxX = hockeyArena.GetCornerBoundX(3, currenPosition.Z - RADIUS);
                        tempBBoxX -= RADIUS;
                        currenPosition.X = currenPosition.X > tempBBoxX ? tempBBoxX : currenPosition.X;

                        tempBBoxZ = hockeyArena.GetCornerBoundZ(3, currenPosition.X + RADIUS);
                        tempBBoxZ += RADIUS;
                        currenPosition.Z = currenPosition.Z < tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                    }
                }
            }
            else if (hockeyArena.corners[3].Intersects(currentBigBoundingBox)) //topright
            {
                totX = Math.Abs(currenPosition.X) - Math.Abs(hockeyArena.maxBounds.X);
                totZ = Math.Abs(currenPosition.Z) - Math.Abs(hockeyArena.minBounds.Z);

                totX = Math.Abs(totX);
                totZ = Math.Abs(totZ);

                if (totX < 40)
                {
                    tempBBoxX = hockeyArena.GetCornerBoundX(4, currenPosition.Z + RADIUS);
                    tempBBoxX -= RADIUS;
                    currenPosition.X = currenPosition.X > tempBBoxX ? tempBBoxX : currenPosition.X;
                }
                else if (totZ < 40)
                {
                    tempBBoxZ = hockeyArena.GetCornerBoundZ(4, currenPosition.X + RADIUS);
                    tempBBoxZ -= RADIUS;
                    currenPosition.Z = currenPosition.Z > tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                }
                else
                {
                    if (totZ < totX)
                    {
                        tempBBoxZ = hockeyArena.GetCornerBoundZ(4, currenPosition.X + RADIUS);
                        tempBBoxZ -= RADIUS;
                        currenPosition.Z = currenPosition.Z > tempBBoxZ ? tempBBoxZ : currenPosition.Z;

                        tempBBoxX = hockeyArena.GetCornerBoundX(4, currenPosition.Z + RADIUS);
                        tempBBoxX -= RADIUS;
                        currenPosition.X = currenPosition.X > tempBBoxX ? tempBBoxX : currenPosition.X;
                    }
                    else
                    {
                        tempBBoxX = hockeyArena.GetCornerBoundX(4, currenPosition.Z + RADIUS);
                        tempBBoxX -= RADIUS;
                        currenPosition.X = currenPosition.X > tempBBoxX ? tempBBoxX : currenPosition.X;

                        tempBBoxZ = hockeyArena.GetCornerBoundZ(4, currenPosition.X + RADIUS);
                        tempBBoxZ -= RADIUS;
                        currenPosition.Z = currenPosition.Z > tempBBoxZ ? tempBBoxZ : currenPosition.Z;
                    }
                }
            }
            else //check the border when in safezone between the corners
            {
                // Between the corners the position is clamped to the rink shrunk by RADIUS on each
                // side. For example, a maxBounds.X of 500 allows an X of at most 452.4.
                if (currenPosition.X + RADIUS > hockeyArena.maxBounds.X)
                {
                    currenPosition.X = hockeyArena.maxBounds.X - RADIUS;
                }
                else if (currenPosition.X - RADIUS < hockeyArena.minBounds.X)
                {
                    currenPosition.X = hockeyArena.minBounds.X + RADIUS;
                }

                if (currenPosition.Z + RADIUS > hockeyArena.maxBounds.Z)
                {
                    currenPosition.Z = hockeyArena.maxBounds.Z - RADIUS;
                }
                else if (currenPosition.Z - RADIUS < hockeyArena.minBounds.Z)
                {
                    currenPosition.Z = hockeyArena.minBounds.Z + RADIUS;
                }
            }
                     
            return currenPosition;
        }
        /******************************************************************************************************
        * This function calculates the players movement so the player doesn't move inside the goal net or into
        * any of the goalposts of the goal. The function handles the player's movement on each of the sides
        * of the players bounding box.
        * @param homeGoal one side of the two goals used for the hockey arena
        * @param awayGoal one side of the two goals used for the hockey arena
        * @param position the hockey player's current position
        * @return Vector3 the newly calculate position
        ******************************************************************************************************/
        public Vector3 CollisionPlayerAndGoals(HockeyGoal homeGoal, HockeyGoal awayGoal, Vector3 position)
        {           
            Vector3 currenPosition = position;

            BoundingBox currentBigBoundingBox = GetBigBoundingBox(currenPosition);
          
            // The push is along the first axis on which the player's centre lies outside the goal
            // frame: X is checked first, then Z. A centre inside the frame on both axes is left
            // unchanged.
            if (currentBigBoundingBox.Intersects(homeGoal.frameBox))
            {
                if (currenPosition.X > homeGoal.frameBox.Max.X)
                {
                    // Placing the centre one RADIUS past the frame edge puts the big box just
                    // clear of the goal.
                    currenPosition.X = homeGoal.frameBox.Max.X + RADIUS;
                }
                else if (currenPosition.X < homeGoal.frameBox.Min.X)
                {
                    currenPosition.X = homeGoal.frameBox.Min.X - RADIUS;
                }
                else if (currenPosition.Z > homeGoal.frameBox.Max.Z)
                {
                    currenPosition.Z = homeGoal.frameBox.Max.Z + RADIUS;
                }
                else if (currenPosition.Z < homeGoal.frameBox.Min.Z)
                {
                    currenPosition.Z = homeGoal.frameBox.Min.Z - RADIUS;
                }
            }

            // The away goal is checked after the home goal and uses the box from the original
            // position, so a push out of the home goal is not re-tested here.
            if (currentBigBoundingBox.Intersects(awayGoal.frameBox))
            {
                if (currenPosition.X > awayGoal.frameBox.Max.X)
                {
                    currenPosition.X = awayGoal.frameBox.Max.X + RADIUS;
                }
                else if (currenPosition.X < awayGoal.frameBox.Min.X)
                {
                    currenPosition.X = awayGoal.frameBox.Min.X - RADIUS;
                }
                else if (currenPosition.Z > awayGoal.frameBox.Max.Z)
                {
                    currenPosition.Z = awayGoal.frameBox.Max.Z + RADIUS;
                }
                else if (currenPosition.Z < awayGoal.frameBox.Min.Z)
                {
                    currenPosition.Z = awayGoal.frameBox.Min.Z - RADIUS;
                }
            }

            return currenPosition;
        }
        /******************************************************************************************************
        * This function calculates the player's movement so the player doesn't move past another player. The
        * function handles the player's movement on each of the sides of the players bounding box.
        * @param sameTeamPlayers an array of players with the players from the same team as the bounding box check is
        * being executed on
        * @param otherTeamPlayers an array of players with the players from the other team as the bounding box check is
        * being executed on
        * @param position the hockey player's current position
        * @param playerIndex what number of the player is being used. We need this information to not check
        * collision against the player itself.
        * @param networkPosition a boolean to be used when using two xboxs not knowing where the local position of the
        * other player is on the other computer.
        * @return Vector3 the newly calculate position
        ******************************************************************************************************/
        public Vector3 CollisionPlayerWithOtherPlayers(HockeyPlayer[] sameTeamPlayers, HockeyPlayer[] otherTeamPlayers, Vector3 position, int playerIndex, bool networkPosition)
        {
            Vector3 currenPosition = position;

            // Every check in this method uses the box from the original position. A push from one
            // player is not re-tested against the others.
            BoundingBox currentPlayerBoundingBox = GetPlayerBoundingBox(currenPosition);

            for (int i = 0; i < sameTeamPlayers.Length; i++)
            {                
                // Teammates are checked at their network position in networked play and at their
                // local position otherwise.
                BoundingBox otherPlayerBoundingBox = networkPosition ? sameTeamPlayers[i].GetPlayerBoundingBox(sameTeamPlayers[i].networkPosition) : sameTeamPlayers[i].GetPlayerBoundingBox(sameTeamPlayers[i].localPosition);

                // The entry at playerIndex is skipped so the player never collides with itself.
                // The index must therefore match this player's slot in sameTeamPlayers.
                if (playerIndex != i && currentPlayerBoundingBox.Intersects(otherPlayerBoundingBox))
                {
                    if (currenPosition.X > otherPlayerBoundingBox.Max.X)
                    {
                        // Moving the centre X_BOUND past the other box edge leaves the two boxes
                        // exactly touching.
                        currenPosition.X = otherPlayerBoundingBox.Max.X + X_BOUND;
                    }
                    else if (currenPosition.X < otherPlayerBoundingBox.Min.X)
                    {
                        currenPosition.X = otherPlayerBoundingBox.Min.X - X_BOUND;
                    }
                    else if (currenPosition.Z > otherPlayerBoundingBox.Max.Z)
                    {
                        currenPosition.Z = otherPlayerBoundingBox.Max.Z + Z_BOUND;
                    }
                    else if (currenPosition.Z < otherPlayerBoundingBox.Min.Z)
                    {
                        currenPosition.Z = otherPlayerBoundingBox.Min.Z - Z_BOUND;
                    }
                }
            }

            for (int i = 0; i < otherTeamPlayers.Length; i++)
            {
                // Opponents are always checked at their current position, and no entry is skipped.
                BoundingBox otherPlayerBoundingBox = otherTeamPlayers[i].GetPlayerBoundingBox(otherTeamPlayers[i].currentPosition);

                if (currentPlayerBoundingBox.Intersects(otherPlayerBoundingBox))
                {
                    if (currenPosition.X > otherPlayerBoundingBox.Max.X)
                    {
                        currenPosition.X = otherPlayerBoundingBox.Max.X + X_BOUND;
                    }
                    else if (currenPosition.X < otherPlayerBoundingBox.Min.X)
                    {
                        currenPosition.X = otherPlayerBoundingBox.Min.X - X_BOUND;
                    }
                    else if (currenPosition.Z > otherPlayerBoundingBox.Max.Z)
                    {
                        currenPosition.Z = otherPlayerBoundingBox.Max.Z + Z_BOUND;
                    }
                    else if (currenPosition.Z < otherPlayerBoundingBox.Min.Z)
                    {
                        currenPosition.Z = otherPlayerBoundingBox.Min.Z - Z_BOUND;
                    }
                }
            }

            

            return currenPosition;
        }

        /******************************************************************************************************
        * This function is to used to check if a player is the same as an other player. We do this for the when
        * we want to update a certain player with new playerinformation in the networking process.
        * @param otherPlayer the other player to check against
        * @return bool true if the players are the same
        ******************************************************************************************************/
        public bool Equals(HockeyPlayer otherPlayer)
        {
            bool result = false;

            // A null holder never matches, so a loose puck makes no player the puck holder.
            if (otherPlayer == null) return result;

            // Identity is by puckHolderId alone. Two instances with the same id count as the same
            // player, and every id must be unique for the holder checks to work.
            if (this.puckHolderId == otherPlayer.puckHolderId)
                result = true;

            return result;
        }

        /******************************************************************************************************
        * This function is a virtual functions to check if a hockey player is a goalie. Since only goalies
        * has the right to never leave the goal net area.
        * @param playOnHomeSide the parameter is used to check if the hockey player plays on the home side or
        * on the away side
        * @return bool true if the player is a goalie
        ******************************************************************************************************/
        public virtual bool IsGoalieInsideAreaBox(bool playOnHomeSide)
        {
            // The base class returns true for every player. Goalie types override this to report
            // their own area.
            return true;
        }
    }
}
