using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using HockeyAction.PlayerProfiles;
using HockeyAction.Models.Arenas;
using Microsoft.Xna.Framework.Content;
using HockeyAction.Models.HockeyPlayers;

namespace HockeyAction.Models.HockeyPucks
{
    public class HockeyPuck
    {
        public const float SCALE = 3.0f;
        public const float RADIUS = 3.0f;
        public const int SHOOT_PASS_DELAY = 500;
        public const int FRAMES_SHOOT_PASS_DELAY = 0;
        public const int SHORT_GET_PUCK_DELAY = 500;
        public const int MEDIUM_GET_PUCK_DELAY = 1000;
        public const int LONG_GET_PUCK_DELAY = 2500;
        public const int PUCK_BLOCK_TIME = 3000;

        public const int SLAPSHOT_ANIMATION_DELAY = 300;
        public const int WRISTSHOT_ANIMATION_DELAY = 150;
        public const int PASS_ANIMATION_DELAY = 100;

        //Speed transition between the server and the client. The client says where
        //the puck is currently and then sends it information to the server. The server
        //changes the data it got from the client and then sends data back. This is were
        //things can get choppy on the client side. So we alert the client of this value
        //We use it when we get our data from the server and use it in the SmoothPuck method
        public const float PUCK_SMOOTING_VALUE = .251f;

        Model model;
        Model shadow;
        Texture2D puckArrow;

        public Vector3 position;
        public Vector3 previousPosition;
        public Vector3 direction;
        public float speed;
        public float halfSpeed;
        public BoundingSphere boundingSphere;

        

        public PuckState networkState;
        public PuckState localState;

        Matrix defaultRotation = Matrix.CreateRotationX(MathHelper.ToRadians(90))
                               * Matrix.CreateRotationY(MathHelper.ToRadians(-180));
        public float startMovementPositionZ = 0.0f;
        public bool startMovementByHomeSideTeam = false;
        public Matrix randomRotation = Matrix.Identity;
        public Random rndGenerator = new Random();
        float drag = 0.2f;

        public float heightAcceleration = 0.0f;
        public float currentHeight = 0.0f;

        HockeyPlayer currentPuckHolder = null;
        public Int16 currentPuckHolderId = -1;

        //Keeps the last three players who held the puck.
        List<PuckHolderInformation> lastThreePuckHolders = new List<PuckHolderInformation>(4);

        public HockeyPlayer passReceiver = null;

        public float currentSmoothing = 0.0f;

        public HockeyPuck(ContentManager content)
        {
            //load models
            this.model = content.Load<Model>("Models/HockeyPucks/HockeyPuck");
            this.shadow = content.Load<Model>("Models/HockeyPucks/PuckShadow");

            puckArrow = content.Load<Texture2D>("GameTextures/down-arrow");

            //init hockey puck vars
            this.position = Vector3.Zero;
            this.direction = Vector3.Zero;
            this.speed = 0.0f;
            this.halfSpeed = 0.0f;

            networkState = new PuckState();
            localState = new PuckState();
        }

        /// <summary>
        /// Passes and shots all record where the movement started and which side made it, then set
        /// the launch speed and the speed at which the puck stops rising. A zero direction is left
        /// unnormalized, because normalizing a zero vector gives NaN.
        /// </summary>
        public void AddPass(Vector3 direction, bool startMovementByHomeSideTeam)
        {
            Program.soundBank.PlayCue("Pass");
            this.startMovementPositionZ = position.Z;
            this.startMovementByHomeSideTeam = startMovementByHomeSideTeam;
            this.direction = direction;
            this.speed = 20.0f;
            this.halfSpeed = 10.0f;
            this.heightAcceleration = 0.0f;

            if (this.direction != Vector3.Zero)
                this.direction.Normalize();
        }

        /// <summary>
        /// No direction is set here. Update points the puck at passReceiver on every frame.
        /// </summary>
        public void AddPassWithAutoAim(HockeyPlayer passReceiver, bool startMovementByHomeSideTeam)
        {
            Program.soundBank.PlayCue("Pass");
            this.passReceiver = passReceiver;
            this.startMovementPositionZ = position.Z;
            this.startMovementByHomeSideTeam = startMovementByHomeSideTeam;
            this.speed = 20.0f;
            this.halfSpeed = 10.0f;
            this.heightAcceleration = 0.0f;
         }

        /// <summary>
        /// A random lift of 0 to 4 per frame is used while the speed is above halfSpeed. At 25 to
        /// 17 with drag 0.2 that lasts about 40 frames.
        /// </summary>
        public void AddWristShot(Vector3 direction, bool startMovementByHomeSideTeam)
        {
            Program.soundBank.PlayCue("WristShot");
            float randomnHeightAcceleration = (float)(rndGenerator.NextDouble() * 4.0);
          
            this.startMovementPositionZ = position.Z;
            this.startMovementByHomeSideTeam = startMovementByHomeSideTeam;
            this.direction = direction;
            this.speed = 25.0f;
            this.halfSpeed = 17.0f;
            this.heightAcceleration = randomnHeightAcceleration;

            if (this.direction != Vector3.Zero)
                this.direction.Normalize();
        }

        /// <summary>
        /// The slap shot is faster than the wrist shot, but its halfSpeed of 24 means it only
        /// climbs for about 30 frames.
        /// </summary>
        public void AddSlapShot(Vector3 direction, bool startMovementByHomeSideTeam)
        {
            Program.soundBank.PlayCue("SlapShot");

            float randomnHeightAcceleration = (float)(rndGenerator.NextDouble() * 4.0);

            this.startMovementPositionZ = position.Z;
            this.startMovementByHomeSideTeam = startMovementByHomeSideTeam;
            this.direction = direction;
            this.speed = 30.0f;
            this.halfSpeed = 24.0f;
            this.heightAcceleration = randomnHeightAcceleration;
            
            if (this.direction != Vector3.Zero)
                this.direction.Normalize();
        }

        /// <summary>
        /// One server-side physics step. The puck follows its holder, homes in on a pass receiver,
        /// loses drag per frame, rises and falls, moves, and is then clamped to the arena. Returns
        /// true when it touched the boards or a corner this frame.
        /// </summary>
        public bool Update(HockeyArena hockeyArena)
        {
            bool collidedWithArena = false;
            // The position is saved before moving, because the goal checks walk the path from
            // here.
            previousPosition = position;

            if (currentPuckHolder != null)
                SetPuckPositionToCurrentPuckHolder();

            // An auto-aimed pass turns toward the receiver's current puck position every frame, so
            // the puck curves after a moving receiver. SetPuckPositionToCurrentPuckHolder clears
            // passReceiver once someone takes the puck.
            if (passReceiver != null)
            {
                direction = Vector3.Subtract(passReceiver.puckPosition, position);
                if(direction != Vector3.Zero)
                    direction.Normalize();
            }

            // Speed drops by a fixed drag of 0.2 per frame. It is set to 0 only on the frame after
            // it reaches zero or below, so it can briefly be slightly negative and then stop
            // moving. A pass at 20 stops after about 100 frames.
            if (speed > 0.0f)
                speed -= drag; //Slow down
            else
                speed = 0.0f;

            // While speed is above halfSpeed the puck climbs by heightAcceleration each frame.
            // Once it falls below, it comes down at 0.7 of that rate until it reaches the ice. For
            // example, a slap shot goes from 30 to 24 in 30 frames, climbing 30 times
            // heightAcceleration.
            if (speed > halfSpeed)
            {
                currentHeight += heightAcceleration;
                position.Y = currentHeight;
            }
            if (speed <= halfSpeed && currentHeight > 0.0f)
            {
                currentHeight -= (heightAcceleration * 0.7f); //Slow down
                position.Y = currentHeight;

                // Only position.Y is clamped. currentHeight can go slightly negative, which ends
                // the descent because the check needs currentHeight above 0.
                if (position.Y < 0.0f)
                    position.Y = 0.0f;
            }

            if (speed > 0.0f)
            {
                position += direction * speed;
                collidedWithArena = CollisionPuckAndArena(hockeyArena);
            }

            return collidedWithArena;
        }

        /// <summary>
        /// The client-side prediction of Update, run on a separate PuckState. A held puck copies
        /// the holder's position and reports no collision. halfSpeed and heightAcceleration still
        /// come from this puck's last shot or pass.
        /// </summary>
        public bool UpdateOnClient(HockeyArena hockeyArena, PuckState puckState)
        {
            bool collidedWithArena = false;
            
            puckState.previousPosition = puckState.position;

            if (currentPuckHolder != null)
            {
                puckState.position = currentPuckHolder.puckPosition;

                return false;
            }

            if (puckState.speed > 0.0f)
                puckState.speed -= drag; //Slow down
            else
                puckState.speed = 0.0f;

            if (puckState.speed > halfSpeed)
            {
                puckState.height += heightAcceleration;
                puckState.position.Y = puckState.height;
            }
            if (puckState.speed <= halfSpeed && puckState.height > 0.0f)
            {
                puckState.height -= (heightAcceleration * 0.7f); //Slow down
                puckState.position.Y = puckState.height;

                if (puckState.position.Y < 0.0f)
                    puckState.position.Y = 0.0f;
            }

            if (puckState.speed > 0.0f)
            {
                puckState.position += puckState.direction * puckState.speed;
                collidedWithArena = CollisionPuckAndArenaOnClient(hockeyArena, puckState);
            }

            return collidedWithArena;
        }
       
        /// <summary>
        /// A unit sphere scaled by SCALE gives radius 3, the same as RADIUS, which the board
        /// clamping relies on.
        /// </summary>
        public void UpdateBoundingSphere()
        {
            boundingSphere = new BoundingSphere(position, 1.0f);
            boundingSphere.Radius *= SCALE;
        }

        /// <summary>
        /// Holding the puck cancels all free movement, height and any auto-aim target.
        /// </summary>
        private void SetPuckPositionToCurrentPuckHolder()
        {
            position = currentPuckHolder.puckPosition;
            direction = Vector3.Zero;
            speed = 0.0f;
            currentHeight = 0.0f;
            passReceiver = null;
        }

        /// <summary>
        /// Takes possession. The start Z of the last movement is reset and the holder gets
        /// SHOOT_PASS_DELAY, so it cannot shoot or pass again at once. The holder is also added to
        /// the recent-holders history.
        /// </summary>
        public void SetCurrentPuckHolder(HockeyPlayer hockeyPlayer, byte playerIndex, bool isHomeTeam)
        {
            currentPuckHolder = hockeyPlayer;
            currentPuckHolderId = hockeyPlayer.puckHolderId;
            startMovementPositionZ = 0.0f;
            currentPuckHolder.shootPassDelayCounter = SHOOT_PASS_DELAY;

            //This keeps a list of the last three players that had the puck.
            lastThreePuckHolders.Add(new PuckHolderInformation(playerIndex, isHomeTeam));

            if (lastThreePuckHolders.Count == 4)
                lastThreePuckHolders.RemoveAt(0);
        }

        //This should be used when a puck was blocked/stopped/missed/or saved but we need to keep track of a player who is not currently the puck holder.
        public void AddPlayerAsPuckHolder(byte playerIndex, bool isHomeTeam)
        {
            lastThreePuckHolders.Add(new PuckHolderInformation(playerIndex, isHomeTeam));

            if (lastThreePuckHolders.Count == 4)
                lastThreePuckHolders.RemoveAt(0);
        }

        public void RemoveTheCurrentPuckHolder()
        {
            currentPuckHolder = null;
            currentPuckHolderId = -1;
        }

        public void ClearListWithPuckHolders()
        {
            lastThreePuckHolders.Clear();
        }

        public HockeyPlayer GetTheCurrentPuckHolder()
        {
            return currentPuckHolder;
        }

        /// <summary>
        /// Returns up to three recent holders on the given team, most recent first, with each
        /// player index kept only once. The list holds at most three entries, oldest first, so it
        /// is copied and reversed into a fixed array of three. Slots past Count stay null.
        /// </summary>
        public List<PuckHolderInformation> GetUniquePuckHoldersOnTheSameTeam(bool isHomeTeam)
        {
            PuckHolderInformation[] reversPuckHolders = new PuckHolderInformation[3];
            for (int i = 0; i < lastThreePuckHolders.Count; i++)
            {
                reversPuckHolders[i] = lastThreePuckHolders[i];
            }
            
            Array.Reverse(reversPuckHolders);

            // Team and duplicate filtering compare each slot with the newer ones, so the newest
            // holder of a player is the one kept.
            if (reversPuckHolders[0] != null && reversPuckHolders[0].isHomeTeam != isHomeTeam)
                reversPuckHolders[0] = null;

            if (reversPuckHolders[1] != null && reversPuckHolders[1].isHomeTeam != isHomeTeam)
                reversPuckHolders[1] = null;

            if (reversPuckHolders[2] != null && reversPuckHolders[2].isHomeTeam != isHomeTeam)
                reversPuckHolders[2] = null;


            if (reversPuckHolders[0] != null && reversPuckHolders[1] != null && reversPuckHolders[0].playerIndex == reversPuckHolders[1].playerIndex)
                reversPuckHolders[1] = null;

            if (reversPuckHolders[0] != null && reversPuckHolders[2] != null && reversPuckHolders[0].playerIndex == reversPuckHolders[2].playerIndex)
                reversPuckHolders[2] = null;

            if (reversPuckHolders[1] != null && reversPuckHolders[2] != null && reversPuckHolders[1].playerIndex == reversPuckHolders[2].playerIndex)
                reversPuckHolders[2] = null;


            // Nulled slots are dropped, so the result can hold zero to three entries in
            // most-recent-first order.
            List<PuckHolderInformation> returnPuckHolders = new List<PuckHolderInformation>(3);
            for (int i = 0; i < reversPuckHolders.Length; i++)
            {
                if (reversPuckHolders[i] != null)
                    returnPuckHolders.Add(reversPuckHolders[i]);
            }

            return returnPuckHolders;
        }

        /// <summary>
        /// Compares every player on the team with the current holder and returns true on any match.
        /// If no one holds the puck, no player matches.
        /// </summary>
        public bool IsTheCurrentPuckholderOnTeam(PlayerProfile myTeam)
        {
            bool isCurrentPuckholderOnTheMyTeam = false;
            for (int i = 0, length = myTeam.hockeyPlayers.Length; i < length; i++)
            {
                if (myTeam.hockeyPlayers[i].Equals(GetTheCurrentPuckHolder()))
                    isCurrentPuckholderOnTheMyTeam = true;
            }
            return isCurrentPuckholderOnTheMyTeam;
        }

        /// <summary>
        /// Keeps the puck inside the rink and returns true on contact with the boards. The four
        /// rounded corners are tested first and only one branch runs. The straight boards are
        /// tested only when no corner touches the sphere.
        /// </summary>
        private bool CollisionPuckAndArena(HockeyArena hockeyArena)
        {
            bool collideWithArena = false;
            UpdateBoundingSphere();

            float boundX;
            float boundZ;

            //When the puck hits a corner:
            //Check to see if the puck goes through the middle of the corner or if it hits one of the boards.
            //!I do it this way because if the puck goes through the middle of the corner (down the middle) and is about to go into the corner, 
            //we need to move it close to the center of the corner and move it close to the board its about to hit so that its bouncings and waverings appear to be altered.
            if (hockeyArena.corners[0].Intersects(this.boundingSphere))//This hit the left side, bottom corner (when the net is facing the top, this is the right corner)
            {
                // Inside a corner the dominant direction axis picks which coordinate is clamped to
                // the corner curve. Moving mostly along Z clamps X, and moving mostly along X
                // clamps Z. Corners 0 to 3 match GetCornerBound indices 1 to 4.
                if (Math.Abs(direction.Z) > Math.Abs(direction.X))
                {
                    //compute the corner bounds
                    boundX = hockeyArena.GetCornerBoundX(1, position.Z + RADIUS);
                    boundX += RADIUS;
                    position.X = position.X < boundX ? boundX : position.X;

                    // ±856 and ±427 are the end and side board lines used inside corners. A puck
                    // pushed past them is set just inside, by RADIUS, and sent along the board.
                    if (position.Z + RADIUS > 856.0f)
                    {
                        collideWithArena = true;
                        position.Z = 856.0f - RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        direction.Z = 0.0f;
                        direction.X = 1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
                else
                {
                    //compute the corner bounds
                    boundZ = hockeyArena.GetCornerBoundZ(1, position.X - RADIUS);
                    boundZ -= RADIUS;
                    position.Z = position.Z > boundZ ? boundZ : position.Z;

                    if (position.X - RADIUS < -427.0f)
                    {
                        collideWithArena = true;
                        position.X = -427.0f + RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        direction.X = 0.0f;
                        direction.Z = -1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
            }
            else if (hockeyArena.corners[1].Intersects(this.boundingSphere)) //This hit the left side, top corner (when the net is facing the top, this is the left corner)
            {
                if (Math.Abs(direction.Z) > Math.Abs(direction.X))
                {
                    boundX = hockeyArena.GetCornerBoundX(2, position.Z - RADIUS);
                    boundX += RADIUS;
                    position.X = position.X < boundX ? boundX : position.X;

                    if (position.Z - RADIUS < -856.0f)
                    {
                        collideWithArena = true;
                        position.Z = -856.0f + RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        direction.Z = 0.0f;
                        direction.X = 1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
                else
                {
                    boundZ = hockeyArena.GetCornerBoundZ(2, position.X - RADIUS);
                    boundZ += RADIUS;
                    position.Z = position.Z < boundZ ? boundZ : position.Z;

                    if (position.X - RADIUS < -427.0f)
                    {
                        collideWithArena = true;
                        position.X = -427.0f + RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        direction.X = 0.0f;
                        direction.Z = 1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
            }
            else if (hockeyArena.corners[2].Intersects(this.boundingSphere)) //This hit the right side, top corner (when the net is facing the top, this is the left corner)
            {
                if (Math.Abs(direction.Z) > Math.Abs(direction.X))
                {
                    boundX = hockeyArena.GetCornerBoundX(3, position.Z - RADIUS);
                    boundX -= RADIUS;
                    position.X = position.X > boundX ? boundX : position.X;

                    if (position.Z - RADIUS < -856.0f)
                    {
                        collideWithArena = true;
                        position.Z = -856.0f + RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        direction.Z = 0.0f;
                        direction.X = -1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
                else
                {
                    boundZ = hockeyArena.GetCornerBoundZ(3, position.X + RADIUS);
                    boundZ += RADIUS;
                    position.Z = position.Z < boundZ ? boundZ : position.Z;

                    if (position.X + RADIUS > 427.0f)
                    {
                        collideWithArena = true;
                        position.X = 427.0f - RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        direction.X = 0.0f;
                        direction.Z = 1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
            }
            else if (hockeyArena.corners[3].Intersects(this.boundingSphere))//This hit the right side, bottom corner (when the net is facing the top, this is the right corner)
            {
                if (Math.Abs(direction.Z) > Math.Abs(direction.X))
                {
                    boundX = hockeyArena.GetCornerBoundX(4, position.Z + RADIUS);
                    boundX -= RADIUS;
                    position.X = position.X > boundX ? boundX : position.X;

                    if (position.Z + RADIUS > 856.0f)
                    {
                        collideWithArena = true;
                        position.Z = 856.0f - RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        direction.Z = 0.0f;
                        direction.X = -1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
                else
                {
                    boundZ = hockeyArena.GetCornerBoundZ(4, position.X + RADIUS);
                    boundZ -= RADIUS;
                    position.Z = position.Z > boundZ ? boundZ : position.Z;

                    if (position.X + RADIUS > 427.0f)
                    {
                        collideWithArena = true;
                        position.X = 427.0f - RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        direction.X = 0.0f;
                        direction.Z = -1.0f;

                        if (direction != Vector3.Zero)
                            direction.Normalize();
                    }
                }
            }

            else
            {
                bool normalBoards = false;

                // Each wall is checked separately, so a puck past two walls at once reflects on
                // both axes. It is placed one unit further in than RADIUS so it does not touch
                // again on the next frame and reverse back.
                if (position.X > hockeyArena.maxBounds.X - RADIUS)
                {
                    position.X = hockeyArena.maxBounds.X - RADIUS - 1;
                    direction.X *= -1;
                    normalBoards = true;
                }
                if (position.X < hockeyArena.minBounds.X + RADIUS)
                {
                    position.X = hockeyArena.minBounds.X + RADIUS + 1;
                    direction.X *= -1;
                    normalBoards = true;
                }
                if (position.Z > hockeyArena.maxBounds.Z - RADIUS)
                {
                    position.Z = hockeyArena.maxBounds.Z - RADIUS - 1;
                    direction.Z *= -1;
                    normalBoards = true;
                }
                if (position.Z < hockeyArena.minBounds.Z + RADIUS)
                {
                    position.Z = hockeyArena.minBounds.Z + RADIUS + 1;
                    direction.Z *= -1;
                    normalBoards = true;
                }

                if (normalBoards)
                {
                    collideWithArena = true;
                }
            }

            //limit how much the puck is allowed to "morph"/"deform" when it hits the boards so that it doesn't curve way too much
            if (collideWithArena && speed > 20.0f)
                speed = 20.0f;

            return collideWithArena;
        }

        /// <summary>
        /// The client copy of the arena collision, working on the given PuckState with the same
        /// constants and corner rules.
        /// </summary>
        private bool CollisionPuckAndArenaOnClient(HockeyArena hockeyArena, PuckState puckState)
        {
            bool collideWithArena = false;
            puckState.UpdateBoundingSphere(RADIUS);

            float boundX;
            float boundZ;

            //When the puck hits a corner:
            //Check to see if the puck goes through the middle of the corner or if it hits one of the boards.
            //!I do it this way because if the puck goes through the middle of the corner (down the middle) and is about to go into the corner, 
            //we need to move it close to the center of the corner and move it close to the board its about to hit so that its bouncings and waverings appear to be altered.
            if (hockeyArena.corners[0].Intersects(puckState.boundingSphere))//This hit the left side, bottom corner (when the net is facing the top, this is the right corner)
            {
                if (Math.Abs(puckState.direction.Z) > Math.Abs(puckState.direction.X))
                {
                    //compute the corner bounds
                    boundX = hockeyArena.GetCornerBoundX(1, puckState.position.Z + RADIUS);
                    boundX += RADIUS;
                    puckState.position.X = puckState.position.X < boundX ? boundX : puckState.position.X;

                    if (puckState.position.Z + RADIUS > 856.0f)
                    {
                        collideWithArena = true;
                        puckState.position.Z = 856.0f - RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        puckState.direction.Z = 0.0f;
                        puckState.direction.X = 1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
                else
                {
                    //compute the corner bounds
                    boundZ = hockeyArena.GetCornerBoundZ(1, puckState.position.X - RADIUS);
                    boundZ -= RADIUS;
                    puckState.position.Z = puckState.position.Z > boundZ ? boundZ : puckState.position.Z;

                    if (puckState.position.X - RADIUS < -427.0f)
                    {
                        collideWithArena = true;
                        puckState.position.X = -427.0f + RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        puckState.direction.X = 0.0f;
                        puckState.direction.Z = -1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
            }
            else if (hockeyArena.corners[1].Intersects(puckState.boundingSphere)) //This hit the left side, top corner (when the net is facing the top, this is the left corner)
            {
                if (Math.Abs(puckState.direction.Z) > Math.Abs(puckState.direction.X))
                {
                    boundX = hockeyArena.GetCornerBoundX(2, puckState.position.Z - RADIUS);
                    boundX += RADIUS;
                    puckState.position.X = puckState.position.X < boundX ? boundX : puckState.position.X;

                    if (puckState.position.Z - RADIUS < -856.0f)
                    {
                        collideWithArena = true;
                        puckState.position.Z = -856.0f + RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        puckState.direction.Z = 0.0f;
                        puckState.direction.X = 1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
                else
                {
                    boundZ = hockeyArena.GetCornerBoundZ(2, puckState.position.X - RADIUS);
                    boundZ += RADIUS;
                    puckState.position.Z = puckState.position.Z < boundZ ? boundZ : puckState.position.Z;

                    if (puckState.position.X - RADIUS < -427.0f)
                    {
                        collideWithArena = true;
                        puckState.position.X = -427.0f + RADIUS; //This is a special gimmick for the left corner because the puck rolled under the board down the middle.
                        puckState.direction.X = 0.0f;
                        puckState.direction.Z = 1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
            }
            else if (hockeyArena.corners[2].Intersects(puckState.boundingSphere)) //This hit the right side, top corner (when the net is facing the top, this is the left corner)
            {
                if (Math.Abs(puckState.direction.Z) > Math.Abs(puckState.direction.X))
                {
                    boundX = hockeyArena.GetCornerBoundX(3, puckState.position.Z - RADIUS);
                    boundX -= RADIUS;
                    puckState.position.X = puckState.position.X > boundX ? boundX : puckState.position.X;

                    if (puckState.position.Z - RADIUS < -856.0f)
                    {
                        collideWithArena = true;
                        puckState.position.Z = -856.0f + RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        puckState.direction.Z = 0.0f;
                        puckState.direction.X = -1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
                else
                {
                    boundZ = hockeyArena.GetCornerBoundZ(3, puckState.position.X + RADIUS);
                    boundZ += RADIUS;
                    puckState.position.Z = puckState.position.Z < boundZ ? boundZ : puckState.position.Z;

                    if (puckState.position.X + RADIUS > 427.0f)
                    {
                        collideWithArena = true;
                        puckState.position.X = 427.0f - RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        puckState.direction.X = 0.0f;
                        puckState.direction.Z = 1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
            }
            else if (hockeyArena.corners[3].Intersects(puckState.boundingSphere))//This hit the right side, bottom corner (when the net is facing the top, this is the right corner)
            {
                if (Math.Abs(puckState.direction.Z) > Math.Abs(puckState.direction.X))
                {
                    boundX = hockeyArena.GetCornerBoundX(4, puckState.position.Z + RADIUS);
                    boundX -= RADIUS;
                    puckState.position.X = puckState.position.X > boundX ? boundX : puckState.position.X;

                    if (puckState.position.Z + RADIUS > 856.0f)
                    {
                        collideWithArena = true;
                        puckState.position.Z = 856.0f - RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        puckState.direction.Z = 0.0f;
                        puckState.direction.X = -1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
                else
                {
                    boundZ = hockeyArena.GetCornerBoundZ(4, puckState.position.X + RADIUS);
                    boundZ -= RADIUS;
                    puckState.position.Z = puckState.position.Z > boundZ ? boundZ : puckState.position.Z;

                    if (puckState.position.X + RADIUS > 427.0f)
                    {
                        collideWithArena = true;
                        puckState.position.X = 427.0f - RADIUS; //This is a special gimmick for the right corner because the puck rolled under the board down the middle.
                        puckState.direction.X = 0.0f;
                        puckState.direction.Z = -1.0f;

                        if (puckState.direction != Vector3.Zero)
                            puckState.direction.Normalize();
                    }
                }
            }

            else
            {
                bool normalBoards = false;

                if (puckState.position.X > hockeyArena.maxBounds.X - RADIUS)
                {
                    puckState.position.X = hockeyArena.maxBounds.X - RADIUS - 1;
                    puckState.direction.X *= -1;
                    normalBoards = true;
                }
                if (puckState.position.X < hockeyArena.minBounds.X + RADIUS)
                {
                    puckState.position.X = hockeyArena.minBounds.X + RADIUS + 1;
                    puckState.direction.X *= -1;
                    normalBoards = true;
                }
                if (puckState.position.Z > hockeyArena.maxBounds.Z - RADIUS)
                {
                    puckState.position.Z = hockeyArena.maxBounds.Z - RADIUS - 1;
                    puckState.direction.Z *= -1;
                    normalBoards = true;
                }
                if (puckState.position.Z < hockeyArena.minBounds.Z + RADIUS)
                {
                    puckState.position.Z = hockeyArena.minBounds.Z + RADIUS + 1;
                    puckState.direction.Z *= -1;
                    normalBoards = true;
                }

                if (normalBoards)
                {
                    collideWithArena = true;
                }
            }

            //limit how much the puck is allowed to "morph"/"deform" when it hits the boards so that it doesn't curve way too much
            if (collideWithArena && puckState.speed > 20.0f)
                puckState.speed = 20.0f;

            return collideWithArena;
        }

        /// <summary>
        /// Walks the puck's path one unit at a time from previousPosition, so a fast puck cannot
        /// jump over the thin frame or goal boxes in a single frame. Result slots: [0] goal, [1]
        /// shot on goal, [2] frame or net hit from the front. For example, a speed of 24.3 gives 25
        /// steps, checked from i = 0 to i = 25.
        /// </summary>
        public bool[] CollisionPuckAndGoal(HockeyGoal hockeyGoal, bool homeSide)
        {
            bool[] collideWithGoal = new bool[3] { false, false, false };

            //How many iterations should the for loop go? (The puck's speed)
            int iterations = (int)Math.Ceiling(speed);

            //exam the path of the puck from where it was before the puck moved in the Update method.
            for (int i = 0; i <= iterations; i++)
            {
                //Simulate the puck's path
                Vector3 future = previousPosition + (direction * i);

                //Puck hits the frame
                if (hockeyGoal.frameBox.Contains(future) == ContainmentType.Contains)
                {
                    //If the puck passes through the net (the net is a part of the frame), then you got a goal.
                    if (hockeyGoal.goalBox.Contains(future) == ContainmentType.Contains)
                    {
                        //if had a goal before, then just ignore what happend before and only look at the new situation.
                        if (!collideWithGoal[0])
                        {
                            //We are dealing with a home team location here. If the puck went past this line, then you got a goal.
                            if (homeSide && previousPosition.Z < hockeyGoal.goalBox.Min.Z)
                                collideWithGoal[0] = true;
                            else if (!homeSide && previousPosition.Z > hockeyGoal.goalBox.Max.Z)
                                collideWithGoal[0] = true;
                        }
                    }
                    else //The puck hit the net(pipe)/frame. Not a goal
                    {
                        //We are dealing with a home team location here. If the puck went past this line, then it hit the net
                        if (homeSide && previousPosition.Z < hockeyGoal.goalBox.Min.Z)
                        {
                            collideWithGoal[2] = true;
                        }
                        else if (!homeSide && previousPosition.Z > hockeyGoal.goalBox.Max.Z)
                        {
                            collideWithGoal[2] = true;
                        }

                        //Set the puck back. Let the players get it again
                        if (speed > 1.0f)
                        {
                            direction *= -1.0f;
                            position = future + direction * 1.0f;
                            speed = 1.0f;
                        }

                        //Stop checking the rest of the puck path.
                        break;
                    }
                }
                else if (hockeyGoal.shotOnGoalBox.Contains(future) == ContainmentType.Contains) //if the puck entered the zone, then check to see if a shot was made on the hockey goal
                {
                    //Based on the previous puck position, lets see if its a shot
                    //Puck's height is ignored at this point
                    if (previousPosition.Z < hockeyGoal.shotOnGoalBox.Min.Z ||
                        previousPosition.Z > hockeyGoal.shotOnGoalBox.Max.Z ||
                        previousPosition.X < hockeyGoal.shotOnGoalBox.Min.X ||
                        previousPosition.X > hockeyGoal.shotOnGoalBox.Max.X)
                        collideWithGoal[1] = true;
                }
            }

            return collideWithGoal;
        }

        /// <summary>
        /// Does the same path walk as CollisionPuckAndGoal, but on a client-side PuckState. Goal
        /// and frame results come from the state's previous position and direction.
        /// </summary>
        public bool[] CollisionPuckAndGoalOnClient(HockeyGoal hockeyGoal, PuckState puckState, bool homeSide)
        {
            bool[] collideWithGoal = new bool[3] { false, false, false };

            //How many iterations should the for loop go? (The puck's speed)
            int iterations = (int)Math.Ceiling(puckState.speed);

            //exam the path of the puck from where it was before the puck moved in the Update method.
            for (int i = 0; i <= iterations; i++)
            {
                //Simulate the puck's path
                Vector3 future = puckState.previousPosition + (puckState.direction * i);

                //Puck hits the frame
                if (hockeyGoal.frameBox.Contains(future) == ContainmentType.Contains)
                {
                    //If the puck passes through the net (the net is a part of the frame), then you got a goal.
                    if (hockeyGoal.goalBox.Contains(future) == ContainmentType.Contains)
                    {
                        //if had a goal before, then just ignore what happend before and only look at the new situation.
                        if (!collideWithGoal[0])
                        {
                            //We are dealing with a home team location here. If the puck went past this line, then you got a goal.
                            if (homeSide && puckState.previousPosition.Z < hockeyGoal.goalBox.Min.Z)
                                collideWithGoal[0] = true;
                            else if (!homeSide && puckState.previousPosition.Z > hockeyGoal.goalBox.Max.Z)
                                collideWithGoal[0] = true;
                        }
                    }
                    else //The puck hit the net(pipe)/frame. Not a goal
                    {
                        //We are dealing with a home team location here. If the puck went past this line, then it hit the net
                        if (homeSide && puckState.previousPosition.Z < hockeyGoal.goalBox.Min.Z)
                        {
                            collideWithGoal[2] = true;
                        }
                        else if (!homeSide && puckState.previousPosition.Z > hockeyGoal.goalBox.Max.Z)
                        {
                            collideWithGoal[2] = true;
                        }

                        //Set the puck back. Let the players get it again
                        if (puckState.speed > 1.0f)
                        {
                            puckState.direction *= -1.0f;
                            puckState.position = future + puckState.direction * 1.0f;
                            puckState.speed = 1.0f;
                        }

                        //Stop checking the rest of the puck path.
                        break;
                    }
                }
                else if (hockeyGoal.shotOnGoalBox.Contains(future) == ContainmentType.Contains) //if the puck entered the zone, then check to see if a shot was made on the hockey goal
                {
                    //Based on the previous puck position, lets see if its a shot
                    //Puck's height is ignored at this point
                    if (puckState.previousPosition.Z < hockeyGoal.shotOnGoalBox.Min.Z ||
                        puckState.previousPosition.Z > hockeyGoal.shotOnGoalBox.Max.Z ||
                        puckState.previousPosition.X < hockeyGoal.shotOnGoalBox.Min.X ||
                        puckState.previousPosition.X > hockeyGoal.shotOnGoalBox.Max.X)
                        collideWithGoal[1] = true;
                }
            }

            return collideWithGoal;
        }


        /// <summary>
        /// The shadow stays on the ice at Y = 1 and shifts in Z by 0.2 of the puck's height, so a
        /// lifted puck shows its shadow apart from the puck.
        /// </summary>
        public void Draw(GraphicsDevice graphicsDevice, Matrix view, Matrix projection)
        {
            Vector3 shadowPosition = position;
            shadowPosition.Y = 1.0f;
            shadowPosition.Z = shadowPosition.Z + position.Y * 0.2f;
            Matrix shadowRotation =  defaultRotation * Matrix.CreateScale(7.0f) * Matrix.CreateTranslation(shadowPosition);

            //Modify and rotate the hockey puck to rotate on it's own direction and speed
            int randomX = (int)(rndGenerator.NextDouble() * 360.0 - 180.0);
            int randomZ = (int)(rndGenerator.NextDouble() * 360.0 - 180.0);

            // A moving puck gets a new random tilt every frame to look like it is tumbling. A
            // still puck lies flat.
            if (speed > 0.0f)
                randomRotation = Matrix.CreateRotationX(MathHelper.ToRadians(randomX)) * Matrix.CreateRotationZ(MathHelper.ToRadians(randomZ));
            else
                randomRotation = Matrix.Identity;


            //Rotate the puck on it's side
            Matrix hockeyPuckRotation = Matrix.CreateScale(SCALE) * defaultRotation * randomRotation * Matrix.CreateTranslation(position + new Vector3(0.0f, 1.0f, 0.0f));

            //draw the hockey puck
            Program.graphicsDevice.BlendState = BlendState.Opaque;
            Program.graphicsDevice.DepthStencilState = DepthStencilState.Default;
            Program.graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;

            // The shadow is drawn before the puck, with the same opaque, depth-tested state.
            foreach (ModelMesh mesh in shadow.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = shadowRotation;
                    effect.View = view;
                    effect.Projection = projection;
                    effect.EnableDefaultLighting();
                }
                mesh.Draw();
            }

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = hockeyPuckRotation;
                    effect.View = view;
                    effect.Projection = projection;
                    effect.EnableDefaultLighting();
                }
                mesh.Draw();
            }
            
        }

        /// <summary>
        /// The arrow is shown only when the puck is beyond Z 750. It is drawn 100 units above the
        /// puck, projected to the screen and centred on its 64x64 origin at half scale.
        /// </summary>
        public void DrawArrowForPuck(Viewport viewport, Matrix view, Matrix projection, SpriteBatch spriteBatch)
        {
            float scale = 0.5f;
            Vector2 arrowCoords = Vector2.Zero;
            Vector2 origin = new Vector2(32,32);

            Vector3 projPos = position;

            if (position.Z > 750.0f)
            {
                projPos.Y = projPos.Y + 100.0f;
                Vector3 addArrowCoords = viewport.Project(projPos, projection, view, Matrix.Identity);

                arrowCoords.X = addArrowCoords.X;
                arrowCoords.Y = addArrowCoords.Y;

                spriteBatch.Draw(puckArrow, arrowCoords, null, Color.White, 0.0f, origin, scale, SpriteEffects.None, 0f);
            }
        }
    }
}
