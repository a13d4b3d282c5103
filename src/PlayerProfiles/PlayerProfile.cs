/*
 * Manages one team's side of a match: six on-ice player models, the jersey textures drawn on them,
 * line changes, penalties, puck possession and match statistics. The constructor loads textures
 * and builds the players, and CreatePlayerJerseys must run before Draw, which looks up each
 * player's jersey by playerInformationIndex. Each frame, Update hides penalized forwards before
 * updating every player. The collision methods then push players out of the boards, goals and each
 * other and settle puck pickups and bounces, and AddPassOrShot turns a held puck into a pass or
 * shot. The hockeyPlayers slots, activePlayer and playersInPenaltyBox are shared by all of these,
 * together with the static puck and goals on GamePlayLogic.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.Models.HockeyPlayers;
using HockeyAction.Models.HockeyPucks;
using HockeyAction.Models.Arenas;
using HockeyAction.Controllers;
using HockeyAction.GameLogic;
using HockeyAction.Calculators;

namespace HockeyAction.PlayerProfiles
{
    /*
     * In this class all the player information will be managed, including position, jersey etc.
     * */
    public abstract class PlayerProfile
    {
        /// <summary>
        /// FACE_OFF_DELAY is also reused outside face-offs: AddPassOrShot uses it to lock out the
        /// player who just released the puck, and SetActivePlayer uses it to keep the outgoing
        /// player from shooting or passing, so changing it changes both timings.
        /// </summary>
        public const int FACE_OFF_DELAY = 500; // milliseconds
        public const int MOVEMENT_DELAY = 150; // milliseconds
        public const int ACTION_DELAY = 60; // milliseconds
        public const int NEW_RANDOM_POSITION_DELAY = 300; // milliseconds
        public const int PENALTY_TIME = 120000; // milliseconds (two minutes)
        public const int TACKLING_DELAY = 300; // milliseconds
        public const float SHOW_NAME_TIME = 1; // Number of seconds where name should be visible on screen

        public byte playerId; //Id given by the server army
        public string playerName;
        public bool isHomeTeam;
        public bool isUsingHomeJersey;
        public HockeyTeam hockeyTeam;

        public Texture2D goalieTeamJersey, playerTeamJersey;
        /// <summary>
        /// Eighteen prebuilt jersey textures, one per roster entry, indexed by a player's
        /// playerInformationIndex. Entries 0 to 2 get the goalie jersey in CreatePlayerJerseys, and
        /// the rest get the skater jersey.
        /// </summary>
        public Texture2D[] playerJerseys = new Texture2D[18];

        /// <summary>
        /// Slots follow the Positions values: slot 0 holds the goalie model (or a SixthPlayer,
        /// which several methods check for) and the other five hold the skaters. Methods such as
        /// CalculateRandomTargetPosition and HidePlayersInThePenaltyBox rely on a slot's index
        /// equalling its Positions value.
        /// </summary>
        public HockeyPlayer[] hockeyPlayers = new HockeyPlayer[6];

        /// <summary>
        /// Holds a roster index taken from hockeyTeam.goalies, not a slot in hockeyPlayers;
        /// SetStartingLines copies it into slot 0's playerInformationIndex.
        /// </summary>
        public int currentGoalie = 0;
        public int currentDefenceLine = 0;
        public int currentForwardLine = 0;
        public bool isGoaliePulled = false;
        public bool faceOffAttempt = false;
        public int faceOffDelayCounter = 0;
        public Vector3 faceOffDirection = Vector3.Zero;
        public int newRandomPositionDelayCounter = 0;

        public bool playOnHomeSide;

        /// <summary>
        /// Holds an index into hockeyPlayers, not a roster index. It is switched through
        /// SetActivePlayer, which also resets the name display and the outgoing player's shoot/pass
        /// delay.
        /// </summary>
        public byte activePlayer = (byte)Positions.Center; // The player controlled by the user, 4=Center
        public int awaitingPenalty = -1;
        /// <summary>
        /// Holds roster indices that are compared against playerInformationIndex. Its Count alone
        /// decides how many forwards are hidden and skipped as pass targets: more than one hides
        /// both wings, and exactly one hides only the right forward.
        /// </summary>
        public List<byte> playersInPenaltyBox = new List<byte>(10);
        public int penaltyTimeSpotOne = 0;
        public int penaltyTimeSpotTwo = 0;
        public bool hasTeamScored = false;
        /// <summary>
        /// One generator per profile, used for the random positioning limits and for the goal-side
        /// aim offsets.
        /// </summary>
        protected Random rndGenerator = new Random();

        public int goals = 0;
        public int[] periodGoals = new int[4];
        public int faceOffsWon = 0;
        public int penaltyMinutes = 0;
        public int shotsOnGoal = 0;
        public int hits = 0;

        public Goalie goalieModel;
        public SixthPlayer sixthPlayerModel;
        public Cue skateLoop;

        public Model activePlayerPyramid;
        /// <summary>
        /// A scale of 6 followed by a world matrix with forward (0,1,0) and up (0,0,1), which sets
        /// the marker's orientation. DrawActivePlayerLight multiplies a translation onto this fixed
        /// matrix every frame, so the matrix itself is never changed.
        /// </summary>
        private Matrix activePlayerPyramidWorld = Matrix.CreateScale(6) *
            Matrix.CreateWorld(Vector3.Zero, new Vector3(0,1,0), new Vector3(0,0,1));

        public float showNameClock = 0f;
        public byte isShootingPassing = 0;
        public Vector3 shotTarget = Vector3.Zero;
        public short passReceiver = -1;
        public int shootPassDelayCounter = 0;
        public bool isReadyToPlay = false;


        /// <summary>
        /// Builds the team's models and loads its assets, but leaves playerJerseys empty;
        /// CreatePlayerJerseys has to be called before Draw. Home players are built with base index
        /// 0 and away players with base 6. With each position adding 1 to 5, home models get 0 to 5
        /// and away models get 6 to 11.
        /// </summary>
        public PlayerProfile(byte playerId, String playerName, bool isHomeTeam, HockeyTeam hockeyTeam, 
            bool homeJersey, ContentManager content)
        {
            this.playerId = playerId;
            this.playerName = playerName;
            this.isHomeTeam = isHomeTeam;
            this.isUsingHomeJersey = homeJersey;
            this.playOnHomeSide = isHomeTeam;
            this.hockeyTeam = hockeyTeam;

            // Picks the home or away texture maps from the team's texture folder. Both the goalie
            // and skater base maps are kept because CreatePlayerJerseys paints numbers onto them
            // later.
            this.goalieTeamJersey = homeJersey ? content.Load<Texture2D>(this.hockeyTeam.teamTexturesFolder + "GoalieHomeTextureMap") : 
                content.Load<Texture2D>(this.hockeyTeam.teamTexturesFolder + "GoalieAwayTextureMap");
            this.playerTeamJersey = homeJersey ? content.Load<Texture2D>(this.hockeyTeam.teamTexturesFolder + "HomeTextureMap") : 
                content.Load<Texture2D>(this.hockeyTeam.teamTexturesFolder + "AwayTextureMap");

            short playerIndex = 0;
            if (!this.isHomeTeam) playerIndex = 6;

            this.currentGoalie = this.hockeyTeam.goalies[0];
            this.goalieModel = new Goalie(content, playerIndex);
            // The sixth-player model is created with the goalie's base index but is not placed in
            // hockeyPlayers here. Other methods detect when slot 0 holds a SixthPlayer.
            this.sixthPlayerModel = new SixthPlayer(content, playerIndex);
            this.hockeyPlayers[0] = this.goalieModel;
            this.hockeyPlayers[(byte)Positions.LeftDefence] = new LeftDefence(content, (short)(playerIndex + 1));
            this.hockeyPlayers[(byte)Positions.RightDefence] = new RightDefence(content, (short)(playerIndex + 2));
            this.hockeyPlayers[(byte)Positions.LeftForward] = new LeftForward(content, (short)(playerIndex + 3));
            this.hockeyPlayers[(byte)Positions.Center] = new Center(content, (short)(playerIndex + 4));
            this.hockeyPlayers[(byte)Positions.RightForward] = new RightForward(content, (short)(playerIndex + 5));

            if (this.isHomeTeam) this.activePlayerPyramid = content.Load<Model>("Models/HockeyPlayers/RedPyramid");
            else if (!this.isHomeTeam) this.activePlayerPyramid = content.Load<Model>("Models/HockeyPlayers/BluePyramid");

            // The cue is started and immediately paused, which leaves it loaded and paused so
            // later code only has to resume or pause it as skating starts and stops.
            this.skateLoop = Program.soundBank.GetCue("SkateLoop");
            this.skateLoop.Play();
            this.skateLoop.Pause();
        }

        /// <summary>
        /// Renders each of the 18 roster numbers onto a copy of the base jersey through one shared
        /// 1024x1024 render target. It then copies the pixels into a separate Texture2D, because
        /// the target is reused for the next jersey and is created with DiscardContents.
        /// hockeyTeam.players must have at least 18 entries.
        /// </summary>
        public void CreatePlayerJerseys(GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, SpriteFont font)
        {
            RenderTarget2D target = new RenderTarget2D(graphicsDevice, 1024, 1024, false, SurfaceFormat.Color, 
                DepthFormat.None, 0, RenderTargetUsage.DiscardContents);

            for (int i = 0; i < playerJerseys.Length; i++)
            {
                playerJerseys[i] = new Texture2D(graphicsDevice, 1024, 1024);
                Color numberColor = this.isUsingHomeJersey ? Color.White : Color.Black;

                // The render-target switch, the sprite batch and the reset to the back buffer are
                // all held under Program.drawLock, so no other drawing that takes the same lock
                // can run while the target is bound.
                lock (Program.drawLock)
                {
                    graphicsDevice.SetRenderTarget(target);
                    spriteBatch.Begin();

                    float scale = 6;

                    // Indices below 3 are treated as goalies: they get the goalie map and a
                    // smaller number scale of 4.5 instead of 6.
                    if (i < 3)
                    {
                        spriteBatch.Draw(this.goalieTeamJersey, new Vector2(0, 0), Color.White);
                        scale = 4.5f;
                    }
                    else
                    {
                        spriteBatch.Draw(this.playerTeamJersey, new Vector2(0, 0), Color.White);
                        scale = 6f;
                    }

                    string number = this.hockeyTeam.players[i].number.ToString();
                    // Half the scaled text width is taken off so the number is centred on x = 175.
                    // For example, a number measuring 20 px at scale 6 is 120 px wide, so it is
                    // drawn from x = 175 - 60 = 115.
                    float numberWidth = font.MeasureString(number).X * scale / 2;
                    spriteBatch.DrawString(font, number, new Vector2(175 - numberWidth, 70), numberColor, 0, Vector2.Zero,
                        scale, SpriteEffects.None, 0);

                    spriteBatch.End();
                    graphicsDevice.SetRenderTarget(null);
                }

                // The read-back happens after SetRenderTarget(null), because a render target's
                // data can only be read once it is no longer bound to the device. The 1024*1024
                // array matches the target's size exactly.
                Color[] pixels = new Color[1024 * 1024];
                target.GetData<Color>(pixels);
                playerJerseys[i].SetData<Color>(pixels);
            }

            target.Dispose();
        }

        /// <summary>
        /// The penalty-box hiding runs before the players update. A hidden forward's position is
        /// therefore overwritten at the start of every frame, whatever its own Update does
        /// afterwards.
        /// </summary>
        public void Update(GameTime gameTime, bool faceOffBreak)
        {
            HidePlayersInThePenaltyBox(faceOffBreak);

            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                this.hockeyPlayers[i].Update(gameTime);
            }
        }

        /// <summary>
        /// The device states are set on Program.graphicsDevice rather than on the graphicsDevice
        /// parameter. Each player is drawn with playerJerseys[playerInformationIndex], so that
        /// index must be below 18, and the jerseys must already have been built.
        /// </summary>
        public void Draw(GraphicsDevice graphicsDevice, Matrix view, Matrix projection)
        {
            Program.graphicsDevice.BlendState = BlendState.Opaque;
            Program.graphicsDevice.DepthStencilState = DepthStencilState.Default;
            Program.graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;

            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                this.hockeyPlayers[i].Draw(view, projection, this.playerJerseys[hockeyPlayers[i].playerInformationIndex]);
            }

            DrawActivePlayerLight(view, projection);
        }

        /// <summary>
        /// Draws a marker above the active player with alpha blending. It is drawn after the
        /// players, so the opaque players are already in the depth buffer when the translucent
        /// marker is drawn.
        /// </summary>
        protected virtual void DrawActivePlayerLight(Matrix view, Matrix projection)
        {
            Program.graphicsDevice.BlendState = BlendState.AlphaBlend;
            Program.graphicsDevice.DepthStencilState = DepthStencilState.Default;
            Program.graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;

            Vector3 playerPosition = this.hockeyPlayers[this.activePlayer].currentPosition;
            // Lifts the marker 80 units up the Y axis from the player's position, so it floats
            // above the player instead of sitting inside the model.
            playerPosition.Y += 80;

            Matrix pyramidWorld = activePlayerPyramidWorld * Matrix.CreateTranslation(playerPosition);

            float alpha = 1f;

            // The marker is fully opaque only while the active player holds the puck, and it fades
            // to 0.4 otherwise, so possession can be seen from the marker alone.
            if(!this.hockeyPlayers[this.activePlayer].Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder())) 
                alpha = 0.4f;

            foreach (ModelMesh mesh in this.activePlayerPyramid.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = pyramidWorld;
                    effect.View = view;
                    effect.Projection = projection;
                    effect.Alpha = alpha;
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws the active player's surname over their projected screen position while
        /// showNameClock is above zero. It does not call Begin or End itself, so the caller must
        /// wrap it in an open SpriteBatch.
        /// </summary>
        public void DrawPlayerNames(Viewport viewport, Matrix view, Matrix projection, SpriteBatch spriteBatch,
            SpriteFont font)
        {
            float scale = 1f;
            Vector2 position = Vector2.Zero;
            Color color = Color.Black;
            string name = string.Empty;
            // This offset is added in Z before projection, while the pyramid above is raised in Y.
            Vector3 heightOffset = new Vector3(0, 0, 20);

            if (this.showNameClock > 0)
            {
                Vector3 pos = viewport.Project(this.hockeyPlayers[this.activePlayer].currentPosition + heightOffset, projection, view, Matrix.Identity);
                position.X = pos.X;
                position.Y = pos.Y;
                name = this.hockeyTeam.players[this.hockeyPlayers[this.activePlayer].playerInformationIndex].lastName;
                // Draws a 1-pixel-offset AntiqueWhite shadow first and the black name over it.
                // Both colours are multiplied by showNameClock, so the text fades as the clock
                // runs down, and both are drawn with the text's centre as the origin.
                spriteBatch.DrawString(font, name, new Vector2(position.X + 1, position.Y + 1), Color.AntiqueWhite * this.showNameClock,
                    0f, font.MeasureString(name) / 2, scale, SpriteEffects.None, 0);
                spriteBatch.DrawString(font, name, new Vector2(position.X, position.Y), color * this.showNameClock, 0f,
                    font.MeasureString(name) / 2, scale, SpriteEffects.None, 0);
                // The clock drops by a fixed 0.005 per call rather than by elapsed time. Starting
                // from SHOW_NAME_TIME = 1, the name stays on screen for about 200 calls, however
                // long each frame takes.
                this.showNameClock -= 0.005f;
            }
        }

        /// <summary>
        /// Scans every slot, and for a player whose two delay counters have expired, who has a
        /// nonzero isShootingPassing and who holds the puck, it releases the puck and passes or
        /// shoots. It returns the kind of the last action taken this call. Players whose counters
        /// are still running only have them counted down, so an action can start no earlier than
        /// the call after the counters go negative.
        /// </summary>
        public byte AddPassOrShot(GameTime gameTime, HockeyPuck puck, HockeyArena hockeyArena)
        {
            byte action = 0; // 0 = nothing, 1 = pass, 2 = wrist, 3 = slap

            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                // Both counters must be strictly negative. For example, a counter set to 500 and
                // reduced by 16 ms per call reaches -12 after 32 calls, and the action can fire on
                // the next call.
                if (this.hockeyPlayers[i].shootPassDelayCounter < 0 && this.hockeyPlayers[i].shootPassAnimationDelayCounter < 0)
                {
                    if (this.hockeyPlayers[i].isShootingPassing != 0 && this.hockeyPlayers[i].Equals(puck.GetTheCurrentPuckHolder()))
                    {
                        // The holder is cleared before the pass or shot is added to the puck.
                        puck.RemoveTheCurrentPuckHolder();

                        if (this.hockeyPlayers[i].isShootingPassing == 1)
                        {
                            // GetPassReceiver returns a puckHolderId or -1. When it returns -1, no
                            // teammate lies within 45 degrees of the aim, and the pass simply
                            // follows the stick direction.
                            short passReceiver = this.GetPassReceiver(i, this.hockeyPlayers[i].shootingDirection);

                            if (passReceiver != -1)
                            {
                                int receiver = passReceiver;
                                // The receiver id is turned back into a slot by subtracting 6 for
                                // the away profile, matching the base index of 6 that the
                                // constructor gives away-team models, so hockeyPlayers[receiver]
                                // stays within 0 to 5.
                                if (!this.isHomeTeam) receiver -= 6;
                                puck.AddPassWithAutoAim(this.hockeyPlayers[receiver], this.playOnHomeSide);
                            }
                            else
                            {
                                puck.AddPass(this.hockeyPlayers[i].shootingDirection, this.playOnHomeSide);
                            }

                            action = 1;
                        }
                        else
                        {
                            Vector3 shootingDirection;

                            if (this.hockeyPlayers[i].isShootingPassing == 2)
                            {
                                shootingDirection = this.hockeyPlayers[i].shootingDirection;

                                // Auto-aim at the goal only applies once the puck is past the far
                                // blue line and the shooter is facing the attacking end. The home
                                // side attacks toward negative Z, so it needs Z below
                                // AWAY_SIDE_BLUE_LINE and currentDirection.Z <= 0, and the away
                                // side needs the mirror case. Anywhere else the shot keeps the raw
                                // stick direction.
                                if (this.playOnHomeSide && puck.position.Z < hockeyArena.AWAY_SIDE_BLUE_LINE &&
                                    this.hockeyPlayers[i].currentDirection.Z <= 0)
                                    shootingDirection = GetShootingDirectionToGoal(i, this.hockeyPlayers[i].shootingDirection);
                                else if (!this.playOnHomeSide && puck.position.Z > hockeyArena.HOME_SIDE_BLUE_LINE &&
                                    this.hockeyPlayers[i].currentDirection.Z >= 0)
                                    shootingDirection = GetShootingDirectionToGoal(i, this.hockeyPlayers[i].shootingDirection);

                                puck.AddWristShot(shootingDirection, this.playOnHomeSide);
                                action = 2;
                            }
                            else if (this.hockeyPlayers[i].isShootingPassing == 3)
                            {
                                shootingDirection = this.hockeyPlayers[i].shootingDirection;

                                if (this.playOnHomeSide && puck.position.Z < hockeyArena.AWAY_SIDE_BLUE_LINE &&
                                    this.hockeyPlayers[i].currentDirection.Z <= 0)
                                    shootingDirection = GetShootingDirectionToGoal(i, this.hockeyPlayers[i].shootingDirection);
                                else if (!this.playOnHomeSide && puck.position.Z > hockeyArena.HOME_SIDE_BLUE_LINE &&
                                    this.hockeyPlayers[i].currentDirection.Z >= 0)
                                    shootingDirection = GetShootingDirectionToGoal(i, this.hockeyPlayers[i].shootingDirection);

                                puck.AddSlapShot(shootingDirection, this.playOnHomeSide);
                                action = 3;
                            }
                        }

                        // Setting both counters to FACE_OFF_DELAY stops the shooter from picking
                        // the puck straight back up off their own stick and from firing again for
                        // 500 ms. isShootingPassing is left unchanged here.
                        this.hockeyPlayers[i].getPuckDelayCounter = FACE_OFF_DELAY;
                        this.hockeyPlayers[i].shootPassDelayCounter = FACE_OFF_DELAY;
                    }
                }
                else
                {
                    // Counters stop at the first negative value, so they stay slightly below zero
                    // rather than counting down forever.
                    if (this.hockeyPlayers[i].shootPassDelayCounter > -1)
                        this.hockeyPlayers[i].shootPassDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;

                    if (this.hockeyPlayers[i].shootPassAnimationDelayCounter > -1)
                        this.hockeyPlayers[i].shootPassAnimationDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                }
            }

            return action;
        }

        /// <summary>
        /// Keeps every player's centre at least RADIUS inside the rink. Each of the four corner
        /// boxes uses its own GetCornerBoundX and GetCornerBoundZ pair (corners 1 to 4), and any
        /// other position is clamped against the straight min and max bounds. Only the first corner
        /// box that intersects the player is handled, because the tests form an else-if chain.
        /// </summary>
        public void CollisionPlayersAndArena(HockeyArena hockeyArena)
        {
            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                BoundingBox playerBoundingBox = this.hockeyPlayers[i].GetBigBoundingBox(this.hockeyPlayers[i].currentPosition);
                float xDistance, zDistance, cornerX, cornerZ;

                // Inside a corner, xDistance and zDistance measure how close the player is to the
                // side board and the end board, as the gap between the absolute position and the
                // absolute bound. For example, X = -380 against minBounds.X = -400 gives |380 -
                // 400| = 20. That is under 40, so only the X side of the curve is enforced.
                if (hockeyArena.corners[0].Intersects(playerBoundingBox))
                {
                    xDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.X) - Math.Abs(hockeyArena.minBounds.X);
                    zDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.Z) - Math.Abs(hockeyArena.maxBounds.Z);
                    xDistance = Math.Abs(xDistance);
                    zDistance = Math.Abs(zDistance);

                    // Near the side board only X is corrected, and near the end board only Z. Deep
                    // in the curve both are corrected, starting with the axis whose board is
                    // nearer, and the second correction uses the position the first has already
                    // moved. The signs added to RADIUS and the min/max choice differ per corner,
                    // so each corner pushes the player back toward the middle of the rink.
                    if (xDistance < 40f)
                    {
                        cornerX = hockeyArena.GetCornerBoundX(1, this.hockeyPlayers[i].currentPosition.Z + 
                            this.hockeyPlayers[i].RADIUS);
                        cornerX += this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X <
                            cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                    }
                    else if (zDistance < 40f)
                    {
                        cornerZ = hockeyArena.GetCornerBoundZ(1, this.hockeyPlayers[i].currentPosition.X - 
                            this.hockeyPlayers[i].RADIUS);
                        cornerZ -= this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z > 
                            cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                    }
                    else
                    {
                        if (zDistance < xDistance)
                        {
                            cornerZ = hockeyArena.GetCornerBoundZ(1, this.hockeyPlayers[i].currentPosition.X - this.hockeyPlayers[i].RADIUS);
                            cornerZ -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z > cornerZ ?
                                cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                            cornerX = hockeyArena.GetCornerBoundX(1, this.hockeyPlayers[i].currentPosition.Z + this.hockeyPlayers[i].RADIUS);
                            cornerX += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X <
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                        }
                        else
                        {
                            cornerX = hockeyArena.GetCornerBoundX(1, this.hockeyPlayers[i].currentPosition.Z + this.hockeyPlayers[i].RADIUS);
                            cornerX += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X <
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                            cornerZ = hockeyArena.GetCornerBoundZ(1, this.hockeyPlayers[i].currentPosition.X - this.hockeyPlayers[i].RADIUS);
                            cornerZ -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z > cornerZ ?
                                cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                        }
                    }
                }
                else if (hockeyArena.corners[1].Intersects(playerBoundingBox))
                {
                    // Second corner: the same scheme, but now Z is measured against minBounds.Z
                    // and the correction pushes Z up instead of down.
                    xDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.X) - Math.Abs(hockeyArena.minBounds.X);
                    zDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.Z) - Math.Abs(hockeyArena.minBounds.Z);
                    xDistance = Math.Abs(xDistance);
                    zDistance = Math.Abs(zDistance);

                    if (xDistance < 40f)
                    {
                        cornerX = hockeyArena.GetCornerBoundX(2, this.hockeyPlayers[i].currentPosition.Z - this.hockeyPlayers[i].RADIUS);
                        cornerX += this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X <
                            cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                    }
                    else if (zDistance < 40f)
                    {
                        cornerZ = hockeyArena.GetCornerBoundZ(2, this.hockeyPlayers[i].currentPosition.X - this.hockeyPlayers[i].RADIUS);
                        cornerZ += this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z <
                            cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                    }
                    else
                    {
                        if (zDistance < xDistance)
                        {
                            cornerZ = hockeyArena.GetCornerBoundZ(2, this.hockeyPlayers[i].currentPosition.X - this.hockeyPlayers[i].RADIUS);
                            cornerZ += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z <
                                cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                            cornerX = hockeyArena.GetCornerBoundX(2, this.hockeyPlayers[i].currentPosition.Z - this.hockeyPlayers[i].RADIUS);
                            cornerX += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X <
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                        }
                        else
                        {
                            cornerX = hockeyArena.GetCornerBoundX(2, this.hockeyPlayers[i].currentPosition.Z - this.hockeyPlayers[i].RADIUS);
                            cornerX += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X <
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                            cornerZ = hockeyArena.GetCornerBoundZ(2, this.hockeyPlayers[i].currentPosition.X - this.hockeyPlayers[i].RADIUS);
                            cornerZ += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z <
                                cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                        }
                    }
                }
                else if (hockeyArena.corners[2].Intersects(playerBoundingBox))
                {
                    // Third corner: X is measured against maxBounds.X and pushed down, and Z is
                    // pushed up.
                    xDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.X) - Math.Abs(hockeyArena.maxBounds.X);
                    zDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.Z) - Math.Abs(hockeyArena.minBounds.Z);
                    xDistance = Math.Abs(xDistance);
                    zDistance = Math.Abs(zDistance);

                    if (xDistance < 40f)
                    {
                        cornerX = hockeyArena.GetCornerBoundX(3, this.hockeyPlayers[i].currentPosition.Z - this.hockeyPlayers[i].RADIUS);
                        cornerX -= this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X >
                            cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                    }
                    else if (zDistance < 40f)
                    {
                        cornerZ = hockeyArena.GetCornerBoundZ(3, this.hockeyPlayers[i].currentPosition.X + this.hockeyPlayers[i].RADIUS);
                        cornerZ += this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z <
                            cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                    }
                    else
                    {
                        if (zDistance < xDistance)
                        {
                            cornerZ = hockeyArena.GetCornerBoundZ(3, this.hockeyPlayers[i].currentPosition.X + this.hockeyPlayers[i].RADIUS);
                            cornerZ += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z <
                                cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                            cornerX = hockeyArena.GetCornerBoundX(3, this.hockeyPlayers[i].currentPosition.Z - this.hockeyPlayers[i].RADIUS);
                            cornerX -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X >
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                        }
                        else
                        {
                            cornerX = hockeyArena.GetCornerBoundX(3, this.hockeyPlayers[i].currentPosition.Z - this.hockeyPlayers[i].RADIUS);
                            cornerX -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X >
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                            cornerZ = hockeyArena.GetCornerBoundZ(3, this.hockeyPlayers[i].currentPosition.X + this.hockeyPlayers[i].RADIUS);
                            cornerZ += this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z <
                                cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                        }
                    }
                }
                else if (hockeyArena.corners[3].Intersects(playerBoundingBox))
                {
                    // Fourth corner: X is pushed down and Z is pushed down, with the corner bounds
                    // sampled at position plus RADIUS.
                    xDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.X) - Math.Abs(hockeyArena.maxBounds.X);
                    zDistance = Math.Abs(this.hockeyPlayers[i].currentPosition.Z) - Math.Abs(hockeyArena.minBounds.Z);
                    xDistance = Math.Abs(xDistance);
                    zDistance = Math.Abs(zDistance);

                    if (xDistance < 40f)
                    {
                        cornerX = hockeyArena.GetCornerBoundX(4, this.hockeyPlayers[i].currentPosition.Z + this.hockeyPlayers[i].RADIUS);
                        cornerX -= this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X >
                            cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                    }
                    else if (zDistance < 40f)
                    {
                        cornerZ = hockeyArena.GetCornerBoundZ(4, this.hockeyPlayers[i].currentPosition.X + this.hockeyPlayers[i].RADIUS);
                        cornerZ -= this.hockeyPlayers[i].RADIUS;
                        this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z >
                            cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                    }
                    else
                    {
                        if (zDistance < xDistance)
                        {
                            cornerZ = hockeyArena.GetCornerBoundZ(4, this.hockeyPlayers[i].currentPosition.X + this.hockeyPlayers[i].RADIUS);
                            cornerZ -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z >
                                cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                            cornerX = hockeyArena.GetCornerBoundX(4, this.hockeyPlayers[i].currentPosition.Z + this.hockeyPlayers[i].RADIUS);
                            cornerX -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X > 
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                        }
                        else
                        {
                            cornerX = hockeyArena.GetCornerBoundX(4, this.hockeyPlayers[i].currentPosition.Z + this.hockeyPlayers[i].RADIUS);
                            cornerX -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.X = this.hockeyPlayers[i].currentPosition.X >
                                cornerX ? cornerX : this.hockeyPlayers[i].currentPosition.X;
                            cornerZ = hockeyArena.GetCornerBoundZ(4, this.hockeyPlayers[i].currentPosition.X + this.hockeyPlayers[i].RADIUS);
                            cornerZ -= this.hockeyPlayers[i].RADIUS;
                            this.hockeyPlayers[i].currentPosition.Z = this.hockeyPlayers[i].currentPosition.Z >
                                cornerZ ? cornerZ : this.hockeyPlayers[i].currentPosition.Z;
                        }
                    }
                }
                else
                {
                    // On straight boards the centre is clamped to the bound minus RADIUS. For
                    // example, with maxBounds.X = 400, RADIUS = 10 and X = 395, X becomes 390. X
                    // and Z are checked separately, so both can be corrected in one call.
                    if (this.hockeyPlayers[i].currentPosition.X + this.hockeyPlayers[i].RADIUS > hockeyArena.maxBounds.X)
                        this.hockeyPlayers[i].currentPosition.X = hockeyArena.maxBounds.X - this.hockeyPlayers[i].RADIUS;
                    else if (this.hockeyPlayers[i].currentPosition.X - this.hockeyPlayers[i].RADIUS < hockeyArena.minBounds.X)
                        this.hockeyPlayers[i].currentPosition.X = hockeyArena.minBounds.X + this.hockeyPlayers[i].RADIUS;
                    if (this.hockeyPlayers[i].currentPosition.Z + this.hockeyPlayers[i].RADIUS > hockeyArena.maxBounds.Z)
                        this.hockeyPlayers[i].currentPosition.Z = hockeyArena.maxBounds.Z - this.hockeyPlayers[i].RADIUS;
                    else if (this.hockeyPlayers[i].currentPosition.Z - this.hockeyPlayers[i].RADIUS < hockeyArena.minBounds.Z)
                        this.hockeyPlayers[i].currentPosition.Z = hockeyArena.minBounds.Z + this.hockeyPlayers[i].RADIUS;
                }
            }
        }

        /// <summary>
        /// Pushes a player out of a goal frame to one RADIUS beyond whichever face its centre has
        /// already passed, checking X before Z. A player whose centre lies inside the frame box on
        /// both axes matches no branch and is not moved. Both goals are tested independently.
        /// </summary>
        public void CollisionPlayersAndGoals(HockeyGoal homeGoal, HockeyGoal awayGoal)
        {
            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                BoundingBox playerBoundingBox = this.hockeyPlayers[i].GetBigBoundingBox(this.hockeyPlayers[i].currentPosition);

                if (playerBoundingBox.Intersects(homeGoal.frameBox))
                {
                    // Only the first matching face in the order +X, -X, +Z, -Z is used.
                    if (this.hockeyPlayers[i].currentPosition.X > homeGoal.frameBox.Max.X)
                    {
                        this.hockeyPlayers[i].currentPosition.X = homeGoal.frameBox.Max.X + this.hockeyPlayers[i].RADIUS;
                    }
                    else if (this.hockeyPlayers[i].currentPosition.X < homeGoal.frameBox.Min.X)
                    {
                        this.hockeyPlayers[i].currentPosition.X = homeGoal.frameBox.Min.X - this.hockeyPlayers[i].RADIUS;
                    }
                    else if (this.hockeyPlayers[i].currentPosition.Z > homeGoal.frameBox.Max.Z)
                    {
                        this.hockeyPlayers[i].currentPosition.Z = homeGoal.frameBox.Max.Z + this.hockeyPlayers[i].RADIUS;
                    }
                    else if (this.hockeyPlayers[i].currentPosition.Z < homeGoal.frameBox.Min.Z)
                    {
                        this.hockeyPlayers[i].currentPosition.Z = homeGoal.frameBox.Min.Z - this.hockeyPlayers[i].RADIUS;
                    }
                }

                if (playerBoundingBox.Intersects(awayGoal.frameBox))
                {
                    if (this.hockeyPlayers[i].currentPosition.X > awayGoal.frameBox.Max.X)
                    {
                        this.hockeyPlayers[i].currentPosition.X = awayGoal.frameBox.Max.X + this.hockeyPlayers[i].RADIUS;
                    }
                    else if (this.hockeyPlayers[i].currentPosition.X < awayGoal.frameBox.Min.X)
                    {
                        this.hockeyPlayers[i].currentPosition.X = awayGoal.frameBox.Min.X - this.hockeyPlayers[i].RADIUS;
                    }
                    else if (this.hockeyPlayers[i].currentPosition.Z > awayGoal.frameBox.Max.Z)
                    {
                        this.hockeyPlayers[i].currentPosition.Z = awayGoal.frameBox.Max.Z + this.hockeyPlayers[i].RADIUS;
                    }
                    else if (this.hockeyPlayers[i].currentPosition.Z < awayGoal.frameBox.Min.Z)
                    {
                        this.hockeyPlayers[i].currentPosition.Z = awayGoal.frameBox.Min.Z - this.hockeyPlayers[i].RADIUS;
                    }
                }
            }
        }

        /// <summary>
        /// Moves only player i for each overlap. An overlapping pair is met twice, once as (i, j)
        /// and once as (j, i), so both players get pushed apart. playerBoundingBox is taken once,
        /// before any pushes, while positions change as the loops run, so results depend on slot
        /// order.
        /// </summary>
        public void CollisionWithOtherPlayers(HockeyPlayer[] otherTeamPlayers)
        {
            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                BoundingBox playerBoundingBox = this.hockeyPlayers[i].GetPlayerBoundingBox(this.hockeyPlayers[i].currentPosition);

                for (int j = 0; j < this.hockeyPlayers.Length; j++)
                {
                    BoundingBox boxToCheck = this.hockeyPlayers[j].GetPlayerBoundingBox(this.hockeyPlayers[j].currentPosition);

                    // The i != j check keeps a player from colliding with themself. The push uses
                    // the fixed HockeyPlayer X_BOUND or Z_BOUND half-sizes rather than RADIUS.
                    if (i != j && playerBoundingBox.Intersects(boxToCheck))
                    {
                        if (this.hockeyPlayers[i].currentPosition.X > boxToCheck.Max.X)
                        {
                            this.hockeyPlayers[i].currentPosition.X = boxToCheck.Max.X + HockeyPlayer.X_BOUND;
                        }
                        else if (this.hockeyPlayers[i].currentPosition.X < boxToCheck.Min.X)
                        {
                            this.hockeyPlayers[i].currentPosition.X = boxToCheck.Min.X - HockeyPlayer.X_BOUND;
                        }
                        else if (this.hockeyPlayers[i].currentPosition.Z > boxToCheck.Max.Z)
                        {
                            this.hockeyPlayers[i].currentPosition.Z = boxToCheck.Max.Z + HockeyPlayer.Z_BOUND;
                        }
                        else if (this.hockeyPlayers[i].currentPosition.Z < boxToCheck.Min.Z)
                        {
                            this.hockeyPlayers[i].currentPosition.Z = boxToCheck.Min.Z - HockeyPlayer.Z_BOUND;
                        }
                    }
                }

                // Opponents are only read: their positions are moved when the other profile runs
                // this same method with this team's players passed in.
                for (int j = 0; j < otherTeamPlayers.Length; j++)
                {
                    BoundingBox boxToCheck = otherTeamPlayers[j].GetPlayerBoundingBox(otherTeamPlayers[j].currentPosition);

                    if (playerBoundingBox.Intersects(boxToCheck))
                    {
                        if (this.hockeyPlayers[i].currentPosition.X > boxToCheck.Max.X)
                        {
                            this.hockeyPlayers[i].currentPosition.X = boxToCheck.Max.X + HockeyPlayer.X_BOUND;
                        }
                        else if (this.hockeyPlayers[i].currentPosition.X < boxToCheck.Min.X)
                        {
                            this.hockeyPlayers[i].currentPosition.X = boxToCheck.Min.X - HockeyPlayer.X_BOUND;
                        }
                        else if (this.hockeyPlayers[i].currentPosition.Z > boxToCheck.Max.Z)
                        {
                            this.hockeyPlayers[i].currentPosition.Z = boxToCheck.Max.Z + HockeyPlayer.Z_BOUND;
                        }
                        else if (this.hockeyPlayers[i].currentPosition.Z < boxToCheck.Min.Z)
                        {
                            this.hockeyPlayers[i].currentPosition.Z = boxToCheck.Min.Z - HockeyPlayer.Z_BOUND;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Settles, for each player, whether the puck is picked up, saved or bounced, and returns
        /// true when any body bounce counted as a tackle. Possession needs a free puck and
        /// getPuckDelayCounter below zero. Otherwise the counter is counted down by the frame time,
        /// even while someone else holds the puck, and the puck can still bounce off the player's
        /// body.
        /// </summary>
        public virtual bool CollisionPlayersAndPuck(GameTime gameTime, HockeyPuck hockeyPuck)
        {
            bool isTackling = false;

            // The sphere is refreshed first so the stick tests below use this frame's puck
            // position. The ray runs from the previous position along the travel direction to
            // catch a puck that moved through a box within one step.
            hockeyPuck.UpdateBoundingSphere();
            Ray ray = new Ray(hockeyPuck.previousPosition, hockeyPuck.direction);

            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                if (this.hockeyPlayers[i] is Goalie)
                {
                    Goalie goalie = (Goalie)this.hockeyPlayers[i];

                    // A goalie can take the puck with the stick, or through the save box when the
                    // ray hits it within the puck's speed. Either way the goalie becomes the
                    // active player.
                    if (hockeyPuck.GetTheCurrentPuckHolder() == null && goalie.getPuckDelayCounter < 0)
                    {
                        if (goalie.stickBoundingBox.Intersects(hockeyPuck.boundingSphere))
                        {
                            hockeyPuck.SetCurrentPuckHolder(goalie, (byte)goalie.playerInformationIndex, this.isHomeTeam);
                            SetActivePlayer((byte)i);
                        }
                        else
                        {
                            // Comparing a null float? with <= gives false in C#, so a miss never
                            // counts as a save. The hit distance must be no greater than
                            // hockeyPuck.speed, the distance travelled in one step.
                            float? saved = ray.Intersects(goalie.goalieSaveBox);
                            if (saved <= hockeyPuck.speed && saved != null)
                            {
                                hockeyPuck.SetCurrentPuckHolder(goalie, (byte)goalie.playerInformationIndex, this.isHomeTeam);
                                SetActivePlayer((byte)i);
                            }
                            else
                            {
                                // The |= keeps a tackle seen on an earlier player in the loop from
                                // being erased by a later one.
                                isTackling |= CheckIfPuckCollidesWithUpperbody(goalie, hockeyPuck);
                            }
                        }
                    }
                    else
                    {
                        // After a ResetGetPuckDelayForAllPlayers sets the counter to 0, this
                        // subtraction makes it negative, so pickup becomes possible on the
                        // following call and not on the same one.
                        goalie.getPuckDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                        isTackling |= CheckIfPuckCollidesWithUpperbody(this.hockeyPlayers[i], hockeyPuck);
                    }
                }
                else
                {

                    if (hockeyPuck.GetTheCurrentPuckHolder() == null && this.hockeyPlayers[i].getPuckDelayCounter < 0)
                    {
                        if (this.hockeyPlayers[i].stickBoundingBox.Intersects(hockeyPuck.boundingSphere))
                        {
                            hockeyPuck.SetCurrentPuckHolder(this.hockeyPlayers[i], (byte)this.hockeyPlayers[i].playerInformationIndex, this.isHomeTeam);
                            SetActivePlayer((byte)i);
                        }
                        else
                        {
                            isTackling |= CheckIfPuckCollidesWithUpperbody(this.hockeyPlayers[i], hockeyPuck);
                        }
                    }
                    else
                    {
                        this.hockeyPlayers[i].getPuckDelayCounter -= gameTime.ElapsedGameTime.Milliseconds;
                        isTackling |= CheckIfPuckCollidesWithUpperbody(this.hockeyPlayers[i], hockeyPuck);
                    }
                }
            }

            return isTackling;
        }

        /// <summary>
        /// Bounces the puck off a player's body box when the ray from the puck's previous position
        /// hits the box within one step. It places the puck on the face it came through and
        /// reverses the matching direction component. Any hit at a speed above 6 is reported as a
        /// tackle, and the speed is then capped at 6.
        /// </summary>
        protected virtual bool CheckIfPuckCollidesWithUpperbody(HockeyPlayer hockeyPlayer, HockeyPuck hockeyPuck)
        {
            bool isTackling = false;
            Ray ray = new Ray(hockeyPuck.previousPosition, hockeyPuck.direction);
            float? saved = ray.Intersects(hockeyPlayer.playerBoundingBox);

            // The face is picked from the previous position, checked in the order +X, -X, +Z, -Z,
            // so only one axis is reflected per hit.
            if (saved <= hockeyPuck.speed && saved != null)
            {
                if (hockeyPuck.previousPosition.X > hockeyPlayer.playerBoundingBox.Max.X)
                {
                    hockeyPuck.position.X = hockeyPlayer.playerBoundingBox.Max.X;
                    hockeyPuck.direction.X *= -1;
                }
                else if (hockeyPuck.previousPosition.X < hockeyPlayer.playerBoundingBox.Min.X)
                {
                    hockeyPuck.position.X = hockeyPlayer.playerBoundingBox.Min.X;
                    hockeyPuck.direction.X *= -1;
                }
                else if (hockeyPuck.previousPosition.Z > hockeyPlayer.playerBoundingBox.Max.Z)
                {
                    hockeyPuck.position.Z = hockeyPlayer.playerBoundingBox.Max.Z;
                    hockeyPuck.direction.Z *= -1;
                }
                else if (hockeyPuck.previousPosition.Z < hockeyPlayer.playerBoundingBox.Min.Z)
                {
                    hockeyPuck.position.Z = hockeyPlayer.playerBoundingBox.Min.Z;
                    hockeyPuck.direction.Z *= -1;
                }

                // For example, a shot at speed 14 that hits a body drops to 6 and returns true. A
                // puck already at 6 or slower bounces without counting as a tackle.
                if (hockeyPuck.speed > 6f)
                {
                    isTackling = true;
                    hockeyPuck.speed = 6f;
                }
            }

            return isTackling;
        }

        /// <summary>
        /// Runs the same contact rules as the host path on a PuckState instead of the puck itself.
        /// It only moves the state's position and direction and never changes the puck holder. A
        /// stick or save contact snaps the state onto the player's puckPosition, and the skater
        /// stick check accepts a delay counter of exactly 0.
        /// </summary>
        public virtual bool CheckIfPuckCollidesWithPlayerOnClient(HockeyPlayer hockeyPlayer, HockeyPuck hockeyPuck, PuckState puckState)
        {
            bool isTackling = false;

            puckState.UpdateBoundingSphere(HockeyPuck.RADIUS);
            Ray ray = new Ray(puckState.previousPosition, puckState.direction);

            if (hockeyPlayer is Goalie)
            {
                Goalie goalie = (Goalie)hockeyPlayer;

                if (hockeyPuck.GetTheCurrentPuckHolder() == null && goalie.stickBoundingBox.Intersects(puckState.boundingSphere))
                {
                    // The goalie stick check here does not look at getPuckDelayCounter.
                    puckState.position = goalie.puckPosition;
                }
                else
                {
                    float? saved = ray.Intersects(goalie.goalieSaveBox);
                    if (saved <= puckState.speed && saved != null)
                    {
                        puckState.position = goalie.puckPosition;
                    }
                    else
                    {
                        saved = ray.Intersects(goalie.playerBoundingBox);
                        if (saved <= puckState.speed && saved != null)
                        {
                            if (puckState.previousPosition.X > goalie.playerBoundingBox.Max.X)
                            {
                                puckState.position.X = goalie.playerBoundingBox.Max.X;
                                puckState.direction.X *= -1;
                            }
                            else if (puckState.previousPosition.X < goalie.playerBoundingBox.Min.X)
                            {
                                puckState.position.X = goalie.playerBoundingBox.Min.X;
                                puckState.direction.X *= -1;
                            }
                            else if (puckState.previousPosition.Z > goalie.playerBoundingBox.Max.Z)
                            {
                                puckState.position.Z = goalie.playerBoundingBox.Max.Z;
                                puckState.direction.Z *= -1;
                            }
                            else if (puckState.previousPosition.Z < goalie.playerBoundingBox.Min.Z)
                            {
                                puckState.position.Z = goalie.playerBoundingBox.Min.Z;
                                puckState.direction.Z *= -1;
                            }

                            if (puckState.speed > 6f)
                            {
                                isTackling = true;
                                puckState.speed = 6f;
                            }
                        }
                    }
                }
            }
            else
            {
                // All three conditions must hold for the stick snap: the puck is free, the stick
                // touches the state's sphere, and the pickup delay has reached zero or below.
                // Otherwise the state can only bounce off the body.
                if (hockeyPuck.GetTheCurrentPuckHolder() == null &&
                    hockeyPlayer.stickBoundingBox.Intersects(puckState.boundingSphere) &&
                    hockeyPlayer.getPuckDelayCounter <= 0)
                {
                    puckState.position = hockeyPlayer.puckPosition;
                }
                else
                {
                    float? saved = ray.Intersects(hockeyPlayer.playerBoundingBox);
                    if (saved <= puckState.speed && saved != null)
                    {
                        if (puckState.previousPosition.X > hockeyPlayer.playerBoundingBox.Max.X)
                        {
                            puckState.position.X = hockeyPlayer.playerBoundingBox.Max.X;
                            puckState.direction.X *= -1;
                        }
                        else if (puckState.previousPosition.X < hockeyPlayer.playerBoundingBox.Min.X)
                        {
                            puckState.position.X = hockeyPlayer.playerBoundingBox.Min.X;
                            puckState.direction.X *= -1;
                        }
                        else if (puckState.previousPosition.Z > hockeyPlayer.playerBoundingBox.Max.Z)
                        {
                            puckState.position.Z = hockeyPlayer.playerBoundingBox.Max.Z;
                            puckState.direction.Z *= -1;
                        }
                        else if (puckState.previousPosition.Z < hockeyPlayer.playerBoundingBox.Min.Z)
                        {
                            puckState.position.Z = hockeyPlayer.playerBoundingBox.Min.Z;
                            puckState.direction.Z *= -1;
                        }

                        if (puckState.speed > 6f)
                        {
                            isTackling = true;
                            puckState.speed = 6f;
                        }
                    }
                }
            }

            return isTackling;
        }

        /// <summary>
        /// The outgoing player's lockout is set before the index changes, so it lands on the
        /// previous active player. The name display is then restarted for the new one.
        /// </summary>
        public void SetActivePlayer(byte index)
        {
            this.hockeyPlayers[this.activePlayer].shootPassDelayCounter = FACE_OFF_DELAY;
            this.activePlayer = index;
            showNameClock = SHOW_NAME_TIME;
        }

        /// <summary>
        /// Hands control back to the Center slot, for example after a face-off.
        /// </summary>
        public void SetCenterAsActivePlayer()
        {
            SetActivePlayer((byte)Positions.Center);
        }

        /// <summary>
        /// Slot 0 is skipped unless it holds a SixthPlayer, so a goalie keeps whatever pickup delay
        /// it already has while all skaters get FACE_OFF_DELAY.
        /// </summary>
        public void SetGetPuckDelayForAllPlayers()
        {
            int i = 1;
            if (this.hockeyPlayers[0] is SixthPlayer) i = 0;

            for (; i < this.hockeyPlayers.Length; i++)
            {
                this.hockeyPlayers[i].getPuckDelayCounter = FACE_OFF_DELAY;
            }
        }

        /// <summary>
        /// This one includes slot 0. A counter of 0 still fails the strict "&lt; 0" pickup check
        /// until CollisionPlayersAndPuck has counted it down once.
        /// </summary>
        public void ResetGetPuckDelayForAllPlayers()
        {
            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                this.hockeyPlayers[i].getPuckDelayCounter = 0;
            }
        }

        /// <summary>
        /// Chooses a positioning layout for each slot. Skater slots use their own index as the
        /// layout, which relies on slot order matching Positions, and a SixthPlayer always uses
        /// layout 6. With exactly one player penalized, the Center takes layout 5 instead of its
        /// own.
        /// </summary>
        public virtual void SetRandomTargetPositions(HockeyArena hockeyArena, float puckPositionZ)
        {
            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                if (this.hockeyPlayers[i] is SixthPlayer)
                {
                    CalculateRandomTargetPosition(this.hockeyPlayers[i], 6);
                }
                else if (this.playersInPenaltyBox.Count == 1)
                {
                    if (this.hockeyPlayers[i] is Center)
                        CalculateRandomTargetPosition(this.hockeyPlayers[i], 5);
                    else
                        CalculateRandomTargetPosition(this.hockeyPlayers[i], i);
                }
                else
                {
                    CalculateRandomTargetPosition(this.hockeyPlayers[i], i);
                }
            }
        }

        /// <summary>
        /// Sets a player's start spot, facing, Z movement limits, random X offset and middle-zone
        /// target from a layout number. The home-side block faces -Z, and the away block mirrors it
        /// by flipping the Z signs and swapping left and right X, so each position keeps its side
        /// relative to the direction it faces. An unknown layout number sets only followPuckOffset.
        /// </summary>
        public void CalculateRandomTargetPosition(HockeyPlayer hockeyPlayer, int playerType)
        {
            if (this.playOnHomeSide)
            {
                // The offset's sign follows the attacking direction: +30 for the home side and -30
                // for the away side.
                hockeyPlayer.followPuckOffset = 30;

                switch (playerType)
                {
                    case (int)Positions.Goalie:
                        hockeyPlayer.startPosition = new Vector3(0, 0, 640);
                        hockeyPlayer.startDirection = new Vector3(0, 0, -1);
                        hockeyPlayer.movementRestrictionsZ[0] = 600;
                        hockeyPlayer.movementRestrictionsZ[1] = 680;
                        hockeyPlayer.randomOffsetX = 0;
                        break;
                    case (int)Positions.LeftDefence:
                        hockeyPlayer.startPosition = new Vector3(-100, 0, 180);
                        // Next(100) returns 0 to 99, so this limit falls between 450 and 549. For
                        // example, a roll of 37 gives 487. The random X offset below falls between
                        // -100 and 99.
                        hockeyPlayer.movementRestrictionsZ[0] = this.rndGenerator.Next(100) + 450;
                        hockeyPlayer.movementRestrictionsZ[1] = -260;

                        hockeyPlayer.startDirection = new Vector3(0, 0, -1);
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = 350;

                        break;
                    case (int)Positions.RightDefence:
                        hockeyPlayer.startPosition = new Vector3(100, 0, 180);
                        hockeyPlayer.movementRestrictionsZ[0] = this.rndGenerator.Next(100) + 450;
                        hockeyPlayer.movementRestrictionsZ[1] = -260;

                        hockeyPlayer.startDirection = new Vector3(0, 0, -1);
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = 350;
                        break;
                    case (int)Positions.LeftForward:
                        hockeyPlayer.startPosition = new Vector3(-200, 0, 40);
                        hockeyPlayer.startDirection = new Vector3(0, 0, -1);
                        hockeyPlayer.movementRestrictionsZ[0] = this.rndGenerator.Next(100) + 180;
                        hockeyPlayer.movementRestrictionsZ[1] = (this.rndGenerator.Next(100) + 550) * -1;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = -160;
                        break;
                    case (int)Positions.Center:
                        hockeyPlayer.startPosition = new Vector3(0, 0, 40);
                        hockeyPlayer.startDirection = new Vector3(0, 0, -1);
                        hockeyPlayer.movementRestrictionsZ[0] = this.rndGenerator.Next(100) + 450;
                        hockeyPlayer.movementRestrictionsZ[1] = (this.rndGenerator.Next(100) + 450) * -1;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = 50;
                        break;
                    case (int)Positions.RightForward:
                        hockeyPlayer.startPosition = new Vector3(200, 0, 40);
                        hockeyPlayer.startDirection = new Vector3(0, 0, -1);
                        hockeyPlayer.movementRestrictionsZ[0] = this.rndGenerator.Next(100) + 180;
                        hockeyPlayer.movementRestrictionsZ[1] = (this.rndGenerator.Next(100) + 550) * -1;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = -160;
                        break;
                    case 6:
                        hockeyPlayer.startPosition = new Vector3(150, 0, 80);
                        hockeyPlayer.startDirection = new Vector3(0, 0, -1);
                        hockeyPlayer.movementRestrictionsZ[0] = this.rndGenerator.Next(100) + 140;
                        hockeyPlayer.movementRestrictionsZ[1] = (this.rndGenerator.Next(100) + 350) * -1;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = -40;
                        break;
                }
            }
            else if (!this.playOnHomeSide)
            {
                // The away side mirrors the home layouts: the goalie sits at -640 facing +Z, and
                // the skaters' Z limits and targets change sign.
                hockeyPlayer.followPuckOffset = -30;

                switch (playerType)
                {
                    case (int)Positions.Goalie:
                        hockeyPlayer.startPosition = new Vector3(0, 0, -640);
                        hockeyPlayer.startDirection = new Vector3(0, 0, 1);
                        hockeyPlayer.movementRestrictionsZ[0] = -600;
                        hockeyPlayer.movementRestrictionsZ[1] = -680;
                        hockeyPlayer.randomOffsetX = 0;
                        break;
                    case (int)Positions.LeftDefence:
                        hockeyPlayer.startPosition = new Vector3(100, 0, -180);
                        hockeyPlayer.movementRestrictionsZ[0] = (this.rndGenerator.Next(100) + 450) * -1;
                        hockeyPlayer.movementRestrictionsZ[1] = 260;
                        hockeyPlayer.startDirection = new Vector3(0, 0, 1);
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = -350;
                        break;
                    case (int)Positions.RightDefence:
                        hockeyPlayer.startPosition = new Vector3(-100, 0, -180);
                        hockeyPlayer.movementRestrictionsZ[0] = (this.rndGenerator.Next(100) + 450) * -1;
                        hockeyPlayer.movementRestrictionsZ[1] = 260;
                        
                        hockeyPlayer.startDirection = new Vector3(0, 0, 1);
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = -350;
                        break;
                    case (int)Positions.LeftForward:
                        hockeyPlayer.startPosition = new Vector3(200, 0, -40);
                        hockeyPlayer.startDirection = new Vector3(0, 0, 1);
                        hockeyPlayer.movementRestrictionsZ[0] = (this.rndGenerator.Next(100) + 180) * -1;
                        hockeyPlayer.movementRestrictionsZ[1] = this.rndGenerator.Next(100) + 550;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = 160;
                        break;
                    case (int)Positions.Center:
                        hockeyPlayer.startPosition = new Vector3(0, 0, -40);
                        hockeyPlayer.startDirection = new Vector3(0, 0, 1);
                        hockeyPlayer.movementRestrictionsZ[0] = (this.rndGenerator.Next(100) + 450) * -1;
                        hockeyPlayer.movementRestrictionsZ[1] = this.rndGenerator.Next(100) + 450;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = -50;
                        break;
                    case (int)Positions.RightForward:
                        hockeyPlayer.startPosition = new Vector3(-200, 0, -40);
                        hockeyPlayer.startDirection = new Vector3(0, 0, 1);
                        hockeyPlayer.movementRestrictionsZ[0] = (this.rndGenerator.Next(100) + 180) * -1;
                        hockeyPlayer.movementRestrictionsZ[1] = this.rndGenerator.Next(100) + 550;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = 160;
                        break;
                    case 6:
                        hockeyPlayer.startPosition = new Vector3(150, 0, -80);
                        hockeyPlayer.startDirection = new Vector3(0, 0, 1);
                        hockeyPlayer.movementRestrictionsZ[0] = this.rndGenerator.Next(100) + -140;
                        hockeyPlayer.movementRestrictionsZ[1] = this.rndGenerator.Next(100) + 350;
                        hockeyPlayer.randomOffsetX = this.rndGenerator.Next(200) - 100;
                        hockeyPlayer.middleZoneTargetZ = 40;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the inPenaltyBox flags only outside a face-off break, so the flags set before the
        /// break stay in force during it. Any forward still flagged is moved to (1500, 0, 0) on
        /// every call. The hidden forwards match the ones GetPassReceiver skips: both wings for two
        /// or more penalties, and only the right forward for one.
        /// </summary>
        public void HidePlayersInThePenaltyBox(bool faceOffBreak)
        {
            if (!faceOffBreak && this.playersInPenaltyBox.Count > 1)
            {
                this.hockeyPlayers[(int)Positions.LeftForward].inPenaltyBox = true;
                this.hockeyPlayers[(int)Positions.RightForward].inPenaltyBox = true;
            }
            else if (!faceOffBreak && this.playersInPenaltyBox.Count == 1)
            {
                this.hockeyPlayers[(int)Positions.LeftForward].inPenaltyBox = false;
                this.hockeyPlayers[(int)Positions.RightForward].inPenaltyBox = true;
            }
            else if (!faceOffBreak)
            {
                this.hockeyPlayers[(int)Positions.LeftForward].inPenaltyBox = false;
                this.hockeyPlayers[(int)Positions.RightForward].inPenaltyBox = false;
            }

            // The off-rink position is reapplied on every call, because Update hides players first
            // and player updates may move them afterwards.
            if (this.hockeyPlayers[(int)Positions.LeftForward].inPenaltyBox)
                this.hockeyPlayers[(int)Positions.LeftForward].currentPosition = new Vector3(1500, 0, 0);
            if (this.hockeyPlayers[(int)Positions.RightForward].inPenaltyBox)
                this.hockeyPlayers[(int)Positions.RightForward].currentPosition = new Vector3(1500, 0, 0);
        }

        /// <summary>
        /// Puts the first defence and forward lines on the ice with the current goalie, then swaps
        /// out any skater whose roster index is in the penalty box. availablePlayers is shared
        /// across the swaps, so two penalized skaters cannot be given the same replacement.
        /// </summary>
        public void SetStartingLines()
        {
            this.currentDefenceLine = 0;
            this.currentForwardLine = 0;
            this.hockeyPlayers[0].playerInformationIndex = this.currentGoalie;
            this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex = this.hockeyTeam.GetDefensePlayerInformation(0, 0);
            this.hockeyPlayers[(int)Positions.RightDefence].playerInformationIndex = this.hockeyTeam.GetDefensePlayerInformation(0, 1);
            this.hockeyPlayers[(int)Positions.LeftForward].playerInformationIndex = this.hockeyTeam.GetForwardPlayerInformation(0, 0);
            this.hockeyPlayers[(int)Positions.Center].playerInformationIndex = this.hockeyTeam.GetForwardPlayerInformation(0, 1);
            this.hockeyPlayers[(int)Positions.RightForward].playerInformationIndex = this.hockeyTeam.GetForwardPlayerInformation(0, 2);

            // The array has to be built after the line indices are reset, since it depends on the
            // line numbers.
            bool[] availablePlayers = hockeyTeam.GetAvailablePlayers(this.playersInPenaltyBox, this.currentDefenceLine, this.currentForwardLine);

            for (int i = 0; i < this.playersInPenaltyBox.Count; i++)
            {
                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.RightDefence].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.RightDefence].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.LeftForward].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.LeftForward].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.Center].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.Center].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.RightForward].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.RightForward].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }
            }
        }

        public void ChangeLines()
        {
            this.currentDefenceLine = (this.currentDefenceLine + 1) % this.hockeyTeam.defenceLines.Length;
            this.currentForwardLine = (this.currentForwardLine + 1) % this.hockeyTeam.forwardLines.Length;
            this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex = this.hockeyTeam.GetDefensePlayerInformation(this.currentDefenceLine, 0);
            this.hockeyPlayers[(int)Positions.RightDefence].playerInformationIndex = this.hockeyTeam.GetDefensePlayerInformation(this.currentDefenceLine, 1);
            this.hockeyPlayers[(int)Positions.LeftForward].playerInformationIndex = this.hockeyTeam.GetForwardPlayerInformation(this.currentForwardLine, 0);
            this.hockeyPlayers[(int)Positions.Center].playerInformationIndex = this.hockeyTeam.GetForwardPlayerInformation(this.currentForwardLine, 1);
            this.hockeyPlayers[(int)Positions.RightForward].playerInformationIndex = this.hockeyTeam.GetForwardPlayerInformation(this.currentForwardLine, 2);

            bool[] availablePlayers = this.hockeyTeam.GetAvailablePlayers(this.playersInPenaltyBox, this.currentDefenceLine, this.currentForwardLine);

            // When slot 0 holds a SixthPlayer, it takes a roster index before the penalty
            // replacements run. Because GetFirstAvailablePlayer marks its pick as taken, the
            // replacements below cannot choose the same skater.
            if (this.hockeyPlayers[0] is SixthPlayer) this.hockeyPlayers[0].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, (int)Positions.Center);

            for (int i = 0; i < this.playersInPenaltyBox.Count; i++)
            {
                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.RightDefence].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.RightDefence].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.LeftForward].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.LeftForward].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.Center].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.Center].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }

                if (this.playersInPenaltyBox[i] == this.hockeyPlayers[(int)Positions.RightForward].playerInformationIndex)
                {
                    this.hockeyPlayers[(int)Positions.RightForward].playerInformationIndex = GetFirstAvailablePlayer(availablePlayers, 
                        this.hockeyPlayers[(int)Positions.LeftDefence].playerInformationIndex);
                }
            }
        }

        /// <summary>
        /// Returns the lowest available index starting at 3, skipping the three goalie roster
        /// entries, and marks it as taken in the array passed in, so that change is seen by the
        /// caller's later calls. If no entry is available, currentPlayer is returned unchanged.
        /// </summary>
        public int GetFirstAvailablePlayer(bool[] availablePlayers, int currentPlayer)
        {
            int resultIndex = currentPlayer;

            for (int i = 3; i < availablePlayers.Length; i++)
            {
                if (availablePlayers[i])
                {
                    resultIndex = i;
                    availablePlayers[i] = false;
                    break;
                }
            }

            return resultIndex;
        }

        /// <summary>
        /// Returns the slot of the player whose position is nearest the puck, excluding
        /// currentIndex and allowing slot 0. Squared distances keep the same order as real
        /// distances without a square root.
        /// </summary>
        public int GetPlayerClosestToThePuck(int currentIndex)
        {
            int receiver = 0;
            float lowestValue = float.MaxValue;

            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                if (i != currentIndex) //otherwise it would try to pass to itself
                {
                    float value = Vector3.DistanceSquared(GamePlayLogic.hockeyPuck.position, this.hockeyPlayers[i].currentPosition);

                    if (value < lowestValue)
                    {
                        lowestValue = value;
                        receiver = i;
                    }
                }
            }

            return receiver;
        }

        /// <summary>
        /// Unlike the overload above, slot 0 is skipped unless it holds a SixthPlayer, so a goalie
        /// is never returned but a sixth skater can be.
        /// </summary>
        public int GetPlayerClosestToThePuck()
        {
            int receiver = 0;
            float lowestValue = float.MaxValue;
            int startIndex = 1;
            if (this.hockeyPlayers[0] is SixthPlayer) startIndex = 0;

            for (int i = startIndex; i < this.hockeyPlayers.Length; i++)
            {
                float value = Vector3.DistanceSquared(GamePlayLogic.hockeyPuck.position, this.hockeyPlayers[i].currentPosition);

                if (value < lowestValue)
                {
                    lowestValue = value;
                    receiver = i;
                }
            }

            return receiver;
        }

        /// <summary>
        /// Compares puck-carry positions rather than body positions and never considers slot 0. If
        /// currentIndex is 0, all five skaters are candidates.
        /// </summary>
        public Vector3 GetPositionForClosestTeamMate(int currentIndex)
        {
            Vector3 passPosition = Vector3.Zero;
            float lowestValue = float.MaxValue;
            int startIndex = 1;

            for (int i = startIndex; i < this.hockeyPlayers.Length; i++)
            {
                if (i != currentIndex) //otherwise it would try to pass to itself
                {
                    float value = Vector3.Distance(this.hockeyPlayers[currentIndex].puckPosition, this.hockeyPlayers[i].puckPosition);

                    if (value < lowestValue)
                    {
                        lowestValue = value;
                        passPosition = this.hockeyPlayers[i].puckPosition;
                    }
                }
            }

            return passPosition;
        }

        /// <summary>
        /// Works like GetPassReceiver, but returns the vector from the puck to the first teammate
        /// within 45 degrees of passDirection, or passDirection unchanged if none qualifies. The
        /// result is not normalized, so its length equals the distance to that teammate.
        /// </summary>
        public Vector3 GetPassDirectionToTeamMate(int currentIndex, Vector3 passDirection)
        {
            Vector3 result = passDirection;
            int inPenaltyBox = playersInPenaltyBox.Count;

            for (int i = (int)Positions.LeftDefence; i < this.hockeyPlayers.Length; i++)
            {
                if (currentIndex != i)
                {
                    if (inPenaltyBox > 1 && (i == (int)Positions.LeftForward || i == (int)Positions.RightForward))
                        continue;
                    else if (inPenaltyBox == 1 && i == (int)Positions.RightForward)
                        continue;
                    // A teammate whose movementDelayCounter is still running is skipped as a pass
                    // target.
                    if (this.hockeyPlayers[i].movementDelayCounter > 0)
                        continue;

                    Vector3 teammatePosition = this.hockeyPlayers[i].puckPosition;
                    Vector3 directionToTeamMate = Vector3.Subtract(teammatePosition, GamePlayLogic.hockeyPuck.position);
                    Vector3 neutralAxis = -Vector3.Cross(Vector3.Up, directionToTeamMate);

                    // The angle is signed about an axis perpendicular to the flat direction to the
                    // teammate, and the test accepts anything strictly between -45 and +45
                    // degrees.
                    float angle = Calculation.GetSignedAngleBetween2Vectors(passDirection, directionToTeamMate, neutralAxis);

                    if (angle > MathHelper.ToRadians(-45) && angle < MathHelper.ToRadians(45))
                    {
                        result = directionToTeamMate;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Picks the first teammate in slot order, starting at LeftDefence, whose carry position
        /// lies within 45 degrees of the pass direction. This is the first match, not the
        /// best-aligned or nearest one. Forwards hidden by penalties and players with a running
        /// movement delay are skipped. It returns that player's puckHolderId, or -1 when nobody
        /// qualifies.
        /// </summary>
        public short GetPassReceiver(int currentIndex, Vector3 passDirection)
        {
            short passReceiver = -1;
            int inPenaltyBox = this.playersInPenaltyBox.Count;

            for (int i = (int)Positions.LeftDefence; i < this.hockeyPlayers.Length; i++)
            {
                if (currentIndex != i)
                {
                    if (inPenaltyBox > 1 && (i == (int)Positions.LeftForward || i == (int)Positions.RightForward))
                        continue;
                    else if (inPenaltyBox == 1 && i == (int)Positions.RightForward)
                        continue;
                    if (this.hockeyPlayers[i].movementDelayCounter > 0) 
                        continue;

                    Vector3 teammatePosition = this.hockeyPlayers[i].puckPosition;
                    Vector3 directionToTeamMate = Vector3.Subtract(teammatePosition, GamePlayLogic.hockeyPuck.position);
                    Vector3 neutralAxis = -Vector3.Cross(Vector3.Up, directionToTeamMate);

                    float angle = Calculation.GetSignedAngleBetween2Vectors(passDirection, directionToTeamMate, neutralAxis);

                    // The returned value is the player's puckHolderId, not the slot index, which
                    // is why AddPassOrShot converts it back before indexing.
                    if (angle > MathHelper.ToRadians(-45) && angle < MathHelper.ToRadians(45))
                    {
                        passReceiver = this.hockeyPlayers[i].puckHolderId;
                        break;
                    }
                }
            }

            return passReceiver;
        }

        /// <summary>
        /// Aims at the opposing goal: the home side targets awaySideGoal. The goal's X is replaced
        /// with a random point 20 to 35 units to the side that the shot already leans toward. The
        /// direction runs from the shooter's carry position and is normalized when it is not zero.
        /// currentIndex only chooses the shooter.
        /// </summary>
        public Vector3 GetShootingDirectionToGoal(int currentIndex, Vector3 shootingDirection)
        {
            Vector3 result = Vector3.Zero;

            if (this.playOnHomeSide)
            {
                result = GamePlayLogic.awaySideGoal.position;
            }
            else
            {
                result = GamePlayLogic.homeSideGoal.position;
            }

            // NextDouble is in [0, 1), so the width falls between 20 and 35. For example, a roll
            // of 0.5 gives 27.5, and with a negative shootingDirection.X the target X becomes
            // -27.5. A shot with X exactly 0 aims at the goal's centre line.
            float randomGoalWidth = (float) (this.rndGenerator.NextDouble() * 15 + 20);
            int offset = 0;
            if (shootingDirection.X > 0)
                offset = 1;
            else if (shootingDirection.X < 0)
                offset = -1;
            result.X = offset * randomGoalWidth;

            Vector3 shootingDirectionToGoal = Vector3.Subtract(result, this.hockeyPlayers[currentIndex].puckPosition);
            if (shootingDirectionToGoal != Vector3.Zero) shootingDirectionToGoal.Normalize();

            return shootingDirectionToGoal;
        }

        /// <summary>
        /// Uses the same target rule as GetShootingDirectionToGoal but returns the point itself
        /// instead of a direction. Each call draws a fresh random width, so two calls give
        /// different targets.
        /// </summary>
        public Vector3 GetShotTargetToGoal(Vector3 shootingDirection)
        {
            Vector3 result = Vector3.Zero;

            if (this.playOnHomeSide)
            {
                result = GamePlayLogic.awaySideGoal.position;
            }
            else
            {
                result = GamePlayLogic.homeSideGoal.position;
            }

            float randomGoalWidth = (float)(this.rndGenerator.NextDouble() * 15 + 20);
            int offset = 0;
            if (shootingDirection.X > 0)
                offset = 1;
            else if (shootingDirection.X < 0)
                offset = -1;
            result.X = offset * randomGoalWidth;

            return result;
        }

        /// <summary>
        /// Returns true when any of this team's six slots equals the puck's current holder. With no
        /// holder, the comparison against null fails for every slot, so the result is false.
        /// </summary>
        public bool IsCurrentPuckHolderOnTheSameTeam()
        {
            bool result = false;

            for (int i = 0; i < this.hockeyPlayers.Length; i++)
            {
                if (this.hockeyPlayers[i].Equals(GamePlayLogic.hockeyPuck.GetTheCurrentPuckHolder()))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}
