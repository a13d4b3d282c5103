/*
 * Shared hockey-match rules and rendering. Subclasses supply input handling and the per-frame
 * Update, and they call the virtual checks here to run the clock, move players and puck, and
 * detect goals, offsides, icing, goalie freezes and penalties. A check that stops play calls
 * CreateFaceOffBreak, which sets faceOffBreak, a message index and a face-off spot. CreateFaceOff
 * later resets lines, players and puck at that spot. A penalty takes two steps:
 * CheckForHitCollisions writes a team's awaitingPenalty, and HandlePenalties turns it into a
 * penalty-box entry. The arena, puck, goals and crowd are static, so every instance shares them.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;

using HockeyAction.Models;
using HockeyAction.GameLogicManagers;
using HockeyAction.PlayerProfiles;
using HockeyAction.Models.Arenas;
using HockeyAction.Models.HockeyPucks;
using HockeyAction.Screens.GameScreens;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.Models.HockeyPlayers;
using HockeyAction.Models.Crowds;
using HockeyAction.Cameras;
using HockeyAction.ScreenManagement;

#endregion

namespace HockeyAction.GameLogic
{
    /// <summary>
    /// Holds both teams, the shared scene objects and the match state. The clock, the face-off
    /// delay and the penalty timers are all kept in milliseconds. The constructor never assigns
    /// camera, homeTeam or awayTeam, yet Draw and every rule check dereference them, so a subclass
    /// must set them before the first frame.
    /// </summary>
    public abstract class GamePlayLogic
    {
        #region Constant Data

        /// <summary>
        /// Milliseconds. CreateFaceOffBreak loads it into faceOffDelayCounter. It is also how long
        /// a goalie may hold the puck inside his area before CheckIfTheGoalieHasBlockedThePuck
        /// whistles play dead.
        /// </summary>
        public const int FACE_OFF_DELAY = 3000;
        /// <summary>
        /// Screen-pixel origin shared by the scoreboard and the face-off banner. X_OFFSET is the
        /// left edge of both, and the hard-coded x values in DrawScoreBoard line up with it (128 +
        /// 5 = 133 for the first text column).
        /// </summary>
        public const int X_OFFSET = 128;
        /// <summary>
        /// Top edge of the scoreboard's first row of boxes; the text in that row sits five pixels
        /// lower, at y 77.
        /// </summary>
        public const int Y_OFFSET = 72;

        #endregion

        #region Fields

        /// <summary>
        /// Used to reach the local gamers when marking them ready or unready, and passed on to the
        /// period-pause and end-game screens.
        /// </summary>
        public NetworkSession networkSession;
        public Camera camera;
        /// <summary>
        /// Static: each constructor call assigns these five scene objects again, so building a
        /// second instance replaces the objects the first instance draws and tests against.
        /// </summary>
        public static HockeyArena hockeyArena;
        public static HockeyPuck hockeyPuck;
        public static HockeyGoal homeSideGoal;
        public static HockeyGoal awaySideGoal;
        public static Crowd crowd;
        /// <summary>
        /// A single Center model reused for every bench and penalty-box figure; DrawStaticPlayers
        /// moves it and draws it once per figure.
        /// </summary>
        public HockeyPlayer playerToBeDrawn;
        public SpriteFont smallBoldFont;
        public SpriteFont smallFont;
        public SpriteFont normalFont;
        public SpriteFont bigFont;

        /// <summary>
        /// True while the teams are lined up for a face-off. Together with faceOffBreak it stops
        /// the period clock and suppresses the goalie-freeze check.
        /// </summary>
        public bool faceOff = false;
        /// <summary>
        /// True while play is stopped after a whistle. Only CreateFaceOffBreak sets it here. While
        /// it holds, the offside, icing, shot, goal and new-penalty handling all skip, and the
        /// penalty timers freeze.
        /// </summary>
        public bool faceOffBreak = false;
        /// <summary>
        /// Indexed by currentFaceOffBreak. The callers pass 0 for a goalie freeze, 1 for offside, 2
        /// for icing, 3 for a goal and 4 for a penalty, matching this order.
        /// </summary>
        public string[] faceOffBreakMessages = { "PUCK BLOCKED", "OFFSIDE", "ICING", "GOAL", "PENALTY" };
        public int currentFaceOffBreak = 0;
        /// <summary>
        /// Face-off spot index passed to FaceOffManager. The rule checks pick 0/1, 2/3, 5/6 or 7/8
        /// by the sign of the puck's X. The value 4 is used at a period start and after every goal.
        /// </summary>
        public byte currentFaceOffPosition = 4;
        /// <summary>
        /// CreateFaceOffBreak sets it to FACE_OFF_DELAY for each new break; nothing in this class
        /// counts it down.
        /// </summary>
        public int faceOffDelayCounter = 0;

        /// <summary>
        /// Static index into penaltyTypes. CheckForHitCollisions writes it and HandlePenalties
        /// reads it when logging the penalty; this class only ever assigns 0.
        /// </summary>
        public static int currentPenaltyType = 0;
        public string[] penaltyTypes = { "Interference", "Slashing" };

        /// <summary>
        /// Values 1 to 3 are regular periods; DrawScoreBoard labels any other value OT.
        /// </summary>
        public int currentPeriod = 1;
        /// <summary>
        /// Time left in the current period in milliseconds, so 1200000 ms is 20:00.
        /// CalculatePeriodTime counts it down and clamps it at 0.
        /// </summary>
        public int currentPeriodTime = 1200000;
        /// <summary>
        /// The value currentPeriodTime is reset to when period 1 or 2 ends.
        /// </summary>
        public int periodTime = 1200000;

        public bool gameHasEnded = false;
        public string winningTeam = "";

        /// <summary>
        /// When false, Draw skips the player names above the skaters.
        /// </summary>
        public bool everyOneReadyToPlay = false;

        public PlayerProfile homeTeam;
        public PlayerProfile awayTeam;

        /// <summary>
        /// Log of goals and penalties. Draw reads the newest entries for the goal and penalty
        /// banners, and the pause and end-game screens receive it.
        /// </summary>
        public GameEventManager gameEvents;

        /// <summary>
        /// Used only for the penalty chance rolls in CheckForHitCollisions.
        /// </summary>
        public Random rndGenerator = new Random();

        #endregion

        #region Public Methods
        /// <summary>
        /// Loads the four fonts and builds the shared scene objects and the event log. Camera and
        /// both teams are left unset, so a subclass must assign them before Draw or any rule check
        /// runs.
        /// </summary>
        public GamePlayLogic(ContentManager content, NetworkSession networkSession, ScreenManager screenManager)
        {
            this.networkSession = networkSession;
            this.smallBoldFont = content.Load<SpriteFont>("Fonts/font10Bold");
            this.smallFont = content.Load<SpriteFont>("Fonts/font12Normal");
            this.normalFont = content.Load<SpriteFont>("Fonts/font14Normal");
            this.bigFont = content.Load<SpriteFont>("Fonts/font28Bold");

            hockeyArena = new HockeyArena(content);
            homeSideGoal = new HockeyGoal(content, true);
            awaySideGoal = new HockeyGoal(content, false);
            hockeyPuck = new HockeyPuck(content);
            playerToBeDrawn = new Center(content, 100);
            // Puts the reused bench figure into a fixed animation before any frame draws it.
            playerToBeDrawn.PlayAnimation(14, false);
            crowd = new Crowd(content);

            gameEvents = new GameEventManager();
        }

        public abstract void HandlePlayerInput(ScreenManager screenManager);
        /// <summary>
        /// Updates the state of the game.
        /// </summary>
        public abstract void Update(GameTime gameTime, ScreenManager screenManager);
        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public virtual void Draw(GameTime gameTime, ScreenManager screenManager)
        {
            //We have to clear the buffer manually now
            screenManager.GraphicsDevice.Clear(Color.Gray);

            #region 3D GRAPHICS
            //must be done before the spritebatch begin call
            hockeyArena.DrawArena(camera);

            // Bench and penalty-box figures are drawn first. The crowd, puck, both teams and both
            // goals follow, all with the same camera view and projection.
            DrawStaticPlayers(gameTime, homeTeam, awayTeam);
            crowd.Draw(camera.view, camera.projection);
            hockeyPuck.Draw(screenManager.GraphicsDevice, camera.view, camera.projection);
            homeTeam.Draw(screenManager.GraphicsDevice, camera.view, camera.projection);
            awayTeam.Draw(screenManager.GraphicsDevice, camera.view, camera.projection);
            homeSideGoal.Draw(screenManager.GraphicsDevice, camera.view, camera.projection);
            awaySideGoal.Draw(screenManager.GraphicsDevice, camera.view, camera.projection);

            // The plexiglass is drawn last in the 3D pass, after everything inside the rink.
            hockeyArena.DrawPlexiglass(camera);
            #endregion

            #region 2D GRAPHICS
            // All 2D drawing below happens inside one Begin/End pair, after the 3D pass has
            // finished.
            SpriteBatch spriteBatch = screenManager.spriteBatch;
            Texture2D frameTexture = screenManager.blankTexture;

            spriteBatch.Begin();
            DrawScoreBoard(spriteBatch, frameTexture, homeTeam, awayTeam);
            if (everyOneReadyToPlay)
            {
                // Names are projected from the players' 3D positions onto the viewport, so they
                // need the same view and projection as the models.
                homeTeam.DrawPlayerNames(screenManager.GraphicsDevice.Viewport,
                    camera.view, camera.projection, spriteBatch, smallBoldFont);
                awayTeam.DrawPlayerNames(screenManager.GraphicsDevice.Viewport,
                    camera.view, camera.projection, spriteBatch, smallBoldFont);
            }

            // Banner shown while play is stopped, with each band 1024 pixels wide from X_OFFSET. A
            // black band from y 572 to 612 holds the message, then comes a 5-pixel red stripe,
            // then a gray band from y 617 to 647 holds the detail line.
            if (faceOffBreak)
            {
                spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, 572, 1024, 40), Color.Black);
                spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, 612, 1024, 5), Color.Red);
                spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, 617, 1024, 30), Color.Gray);
                spriteBatch.DrawString(bigFont, faceOffBreakMessages[currentFaceOffBreak], new Vector2(133, 572), Color.White);
                // Only goal (3) and penalty (4) breaks get a detail line: the newest matching
                // entry in gameEvents. AddScoreInformation and HandlePenalties log that entry
                // before calling CreateFaceOffBreak, so the banner finds it on the first frame it
                // is drawn.
                if (currentFaceOffBreak == 3)
                {
                    spriteBatch.DrawString(normalFont, gameEvents.GetTheLatestGoalEvent(), new Vector2(133, 622), Color.White);
                }
                else if (currentFaceOffBreak == 4)
                {
                    spriteBatch.DrawString(normalFont, gameEvents.GetTheLatestPenaltyEvent(), new Vector2(133, 622), Color.White);
                }
            }

            // The puck arrow is drawn every frame, whether or not play is stopped.
            hockeyPuck.DrawArrowForPuck(screenManager.GraphicsDevice.Viewport,
                camera.view, camera.projection, spriteBatch);

            // Hook called while the SpriteBatch is already open. It is empty here, and an override
            // must not call Begin again, because Draw has already begun the batch.
            DrawWatingOnOpponentMessage(spriteBatch, bigFont);

            spriteBatch.End();
            #endregion
        }

        /// <summary>
        /// The top row is six gray boxes, alternately 50 and 60 pixels wide with 5-pixel gaps, at x
        /// 128, 183, 248, 303, 368 and 423. They hold the home abbreviation, home goals, away
        /// abbreviation, away goals, period and clock. A red rule runs under them at y 102. A
        /// second row at y 107 appears only while somebody is in a penalty box.
        /// </summary>
        public virtual void DrawScoreBoard(SpriteBatch spriteBatch, Texture2D frameTexture, PlayerProfile homeTeam, PlayerProfile awayTeam)
        {
            spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, Y_OFFSET, 50, 30), Color.Gray);
            spriteBatch.Draw(frameTexture, new Rectangle(183, Y_OFFSET, 60, 30), Color.Gray);
            spriteBatch.Draw(frameTexture, new Rectangle(248, Y_OFFSET, 50, 30), Color.Gray);
            spriteBatch.Draw(frameTexture, new Rectangle(303,  Y_OFFSET, 60, 30), Color.Gray);
            spriteBatch.Draw(frameTexture, new Rectangle(368, Y_OFFSET, 50, 30), Color.Gray);
            spriteBatch.Draw(frameTexture, new Rectangle(423, Y_OFFSET, 60, 30), Color.Gray);
            spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, 102, 355, 5), Color.Red);
            string period = "OT";
            if (currentPeriod == 1) period = "1ST";
            else if (currentPeriod == 2) period = "2ND";
            else if (currentPeriod == 3) period = "3RD";
            spriteBatch.DrawString(normalFont, homeTeam.hockeyTeam.teamAbbreviation, new Vector2(133, 77), Color.White);
            spriteBatch.DrawString(normalFont, homeTeam.goals.ToString(), new Vector2(188, 77), Color.White);
            spriteBatch.DrawString(normalFont, awayTeam.hockeyTeam.teamAbbreviation, new Vector2(253, 77), Color.White);
            spriteBatch.DrawString(normalFont, awayTeam.goals.ToString(), new Vector2(308, 77), Color.White);
            spriteBatch.DrawString(normalFont, period, new Vector2(373, 77), Color.White);
            // Converts milliseconds to m:ss. For 754321 ms, 754321 / 60000 gives 12 minutes, and
            // (754321 - 720000) / 1000 gives 34 seconds, shown as 12:34. Integer division
            // truncates, so 59999 ms shows 0:59.
            int minutes = currentPeriodTime / 60000;
            string periodTime = minutes + ":" + String.Format("{0:00}", ((currentPeriodTime - (minutes * 60000)) / 1000));
            spriteBatch.DrawString(normalFont, periodTime, new Vector2(428, 77), Color.White);

            //penalties time
            int homePenalties = homeTeam.playersInPenaltyBox.Count;
            int awayPenalties = awayTeam.playersInPenaltyBox.Count;
            // Per-team penalty time. One boxed player shows spot one, and two show the
            // sooner-expiring spot. With more than two, each extra player adds a full 120000 ms,
            // because he only starts once a spot frees. Example: three boxed with spots at 90000
            // and 30000 give 30000 + 120000 = 150000 ms, shown as 2:30.
            if (homePenalties > 0 || awayPenalties > 0)
            {
                int homePenaltyTime = 0;
                if (homePenalties == 1)
                {
                    homePenaltyTime = homeTeam.penaltyTimeSpotOne;
                }
                else if (homePenalties == 2)
                {
                    homePenaltyTime = Math.Min(homeTeam.penaltyTimeSpotOne,
                        homeTeam.penaltyTimeSpotTwo);
                }
                else if (homePenalties > 2)
                {
                    homePenaltyTime = Math.Min(homeTeam.penaltyTimeSpotOne,
                        homeTeam.penaltyTimeSpotTwo);
                    homePenaltyTime += (homePenalties - 2) * 120000;
                }

                int awayPenaltyTime = 0;
                if (awayPenalties == 1)
                {
                    awayPenaltyTime = awayTeam.penaltyTimeSpotOne;
                }
                else if (awayPenalties == 2)
                {
                    awayPenaltyTime = Math.Min(awayTeam.penaltyTimeSpotOne,
                        awayTeam.penaltyTimeSpotTwo);
                }
                else if (awayPenalties > 2)
                {
                    awayPenaltyTime = Math.Min(awayTeam.penaltyTimeSpotOne,
                        awayTeam.penaltyTimeSpotTwo);
                    awayPenaltyTime += (awayPenalties - 2) * 120000;
                }

                if (homePenalties == 1 && awayPenalties == 1)
                {
                    // Even strength: a centred panel shows the time until the first of the two
                    // penalties ends, which is the smaller of the two team totals.
                    int delta = Math.Min(homePenaltyTime, awayPenaltyTime);
                    int deltaMinutes = delta / 60000;
                    string penaltyDelta = "4 on 4 " + deltaMinutes + ":" + String.Format("{0:00}", ((delta - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(183, 107, 180, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, penaltyDelta, new Vector2(228, 109), Color.White);
                }
                else if (homePenalties > 1 && awayPenalties > 1)
                {
                    // Both teams have two or more players boxed; the label reads 3 on 3 for any
                    // such counts, and the panel shows the smaller of the two totals.
                    int delta = Math.Min(homePenaltyTime, awayPenaltyTime);
                    int deltaMinutes = delta / 60000;
                    string penaltyDelta = "3 on 3 " + deltaMinutes + ":" + String.Format("{0:00}", ((delta - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(183, 107, 180, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, penaltyDelta, new Vector2(228, 109), Color.White);
                }
                else if (homePenalties == 0 && awayPenalties > 1)
                {
                    // Only the away team is short. The panel sits at the left, under the home
                    // columns (x 128 to 243), and shows the away team's penalty time.
                    int deltaMinutes = awayPenaltyTime / 60000;
                    string awayPenaltiesString = "5 on 3 " + deltaMinutes + ":" + String.Format("{0:00}", ((awayPenaltyTime - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, 107, 115, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, awayPenaltiesString, new Vector2(133, 109), Color.White);
                }
                else if (homePenalties == 0 && awayPenalties == 1)
                {
                    int deltaMinutes = awayPenaltyTime / 60000;
                    string awayPenaltiesString = "5 on 4 " + deltaMinutes + ":" + String.Format("{0:00}", ((awayPenaltyTime - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, 107, 115, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, awayPenaltiesString, new Vector2(133, 109), Color.White);
                }
                else if (homePenalties == 1 && awayPenalties > 1)
                {
                    // One home player boxed against two or more away players: the label reads 4 on
                    // 3, and the panel on the left shows the away team's total.
                    int deltaMinutes = awayPenaltyTime / 60000;
                    string awayPenaltiesString = "4 on 3 " + deltaMinutes + ":" + String.Format("{0:00}", ((awayPenaltyTime - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(X_OFFSET, 107, 115, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, awayPenaltiesString, new Vector2(133, 109), Color.White);
                }
                else if (homePenalties > 1 && awayPenalties == 0)
                {
                    // Mirror cases where the home team is short. The panel moves under the away
                    // columns (x 248 to 363) and shows the home team's penalty time.
                    int deltaMinutes = homePenaltyTime / 60000;
                    string homePenaltiesString = "5 on 3 " + deltaMinutes + ":" + String.Format("{0:00}", ((homePenaltyTime - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(248, 107, 115, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, homePenaltiesString, new Vector2(253, 109), Color.White);
                }
                else if (homePenalties == 1 && awayPenalties == 0)
                {
                    int deltaMinutes = homePenaltyTime / 60000;
                    string homePenaltiesString = "5 on 4 " + deltaMinutes + ":" + String.Format("{0:00}", ((homePenaltyTime - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(248, 107, 115, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, homePenaltiesString, new Vector2(253, 109), Color.White);
                }
                else if (homePenalties > 1 && awayPenalties == 1)
                {
                    // Two or more home players against one away player: the label reads 4 on 3,
                    // timed by the home total. This branch and the ones above cover every pair of
                    // counts in which at least one team has a boxed player.
                    int deltaMinutes = homePenaltyTime / 60000;
                    string homePenaltiesString = "4 on 3 " + deltaMinutes + ":" + String.Format("{0:00}", ((homePenaltyTime - (deltaMinutes * 60000)) / 1000));
                    spriteBatch.Draw(frameTexture, new Rectangle(248, 107, 115, 30), Color.Gray);
                    spriteBatch.DrawString(normalFont, homePenaltiesString, new Vector2(253, 109), Color.White);
                }
            }
        }
        public virtual void DrawWatingOnOpponentMessage(SpriteBatch spriteBatch, SpriteFont font)
        {
        }

        /// <summary>
        /// Draws the non-playing figures with the single playerToBeDrawn model. Each
        /// UpdateStaticPlayer must come directly before its DrawStaticPlayer, because they share
        /// one position and rotation. The figures in each row are 30 units apart in Z.
        /// </summary>
        public virtual void DrawStaticPlayers(GameTime gameTime, PlayerProfile homeTeam, PlayerProfile awayTeam)
        {
            // Sets opaque blending, default depth testing and counter-clockwise culling for the 3D
            // figures, whatever earlier drawing, such as the previous frame's SpriteBatch, left on
            // the device.
            Program.graphicsDevice.BlendState = BlendState.Opaque;
            Program.graphicsDevice.DepthStencilState = DepthStencilState.Default;
            Program.graphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            Vector3 playerPosition = new Vector3(-460.0f, 0, 270.0f);
            float rotation = MathHelper.ToRadians(-90.0f);
            // Home bench: eight figures at X -460 facing -90 degrees, from Z 270 down to Z 60.
            for (int j = 0; j < 8; j++)
            {
                playerToBeDrawn.UpdateStaticPlayer(gameTime, playerPosition, rotation);
                playerToBeDrawn.DrawStaticPlayer(camera.view,
                    camera.projection, homeTeam.playerTeamJersey);

                playerPosition.Z -= 30.0f;
            }

            playerPosition = new Vector3(460.0f, 0, 60.0f);
            rotation = MathHelper.ToRadians(90.0f);
            // Home penalty box at X 460, starting at Z 60 and rising. More than five boxed players
            // draws six figures: 7 boxed draws 6, while 3 boxed draws 3.
            int numberOfPlayers = homeTeam.playersInPenaltyBox.Count;
            int numberOfTimesToLoop = numberOfPlayers > 5 ? 6 : numberOfPlayers;
            for (int j = 0; j < numberOfTimesToLoop; j++)
            {
                playerToBeDrawn.UpdateStaticPlayer(gameTime, playerPosition, rotation);
                playerToBeDrawn.DrawStaticPlayer(camera.view,
                    camera.projection, homeTeam.playerTeamJersey);

                playerPosition.Z += 30.0f;
            }

            // Away bench: seven figures at X -460, from Z -240 up to Z -60, mirroring the home
            // bench across Z 0.
            playerPosition = new Vector3(-460.0f, 0, -240.0f);
            rotation = MathHelper.ToRadians(-90.0f);
            for (int j = 0; j < 7; j++)
            {
                playerToBeDrawn.UpdateStaticPlayer(gameTime, playerPosition, rotation);
                playerToBeDrawn.DrawStaticPlayer(camera.view,
                    camera.projection, awayTeam.playerTeamJersey);

                playerPosition.Z += 30.0f;
            }

            // Away penalty box at X 460, from Z -60 going down, capped the same way as the home
            // box.
            playerPosition = new Vector3(460.0f, 0, -60.0f);
            rotation = MathHelper.ToRadians(90.0f);
            numberOfPlayers = awayTeam.playersInPenaltyBox.Count;
            numberOfTimesToLoop = numberOfPlayers > 5 ? 6 : numberOfPlayers;
            for (int j = 0; j < numberOfTimesToLoop; j++)
            {
                playerToBeDrawn.UpdateStaticPlayer(gameTime, playerPosition, rotation);
                playerToBeDrawn.DrawStaticPlayer(camera.view,
                    camera.projection, awayTeam.playerTeamJersey);

                playerPosition.Z -= 30.0f;
            }
        }

        /// <summary>
        /// Stops play. Every rule check calls this with a message index and a face-off spot, and
        /// the spot is kept for the CreateFaceOff that follows.
        /// </summary>
        public virtual void CreateFaceOffBreak(int faceOffEvent, byte faceOffPosition)
        {
            faceOffBreak = true;
            currentFaceOffBreak = faceOffEvent;
            currentFaceOffPosition = faceOffPosition;
            faceOffDelayCounter = FACE_OFF_DELAY;
        }

        /// <summary>
        /// Sets up the face-off at currentFaceOffPosition, so a break or a period change must store
        /// the spot first. Lines change before the centres are made active and placed, so the
        /// positions apply to the players now on the ice.
        /// </summary>
        public virtual void CreateFaceOff(bool sendLines)
        {
            // The base ChangeLines does not read sendLines.
            ChangeLines(sendLines);

            faceOff = true;
            homeTeam.SetCenterAsActivePlayer();
            awayTeam.SetCenterAsActivePlayer();
            // Dropping the holder and clearing the holder list also wipes the history that
            // AddScoreInformation uses to credit the scorer and assists.
            hockeyPuck.RemoveTheCurrentPuckHolder();
            hockeyPuck.ClearListWithPuckHolders();

            FaceOffManager.SetPlayerFaceOffPositions(currentFaceOffPosition,
                    homeTeam.playOnHomeSide, homeTeam.hockeyPlayers);
            FaceOffManager.SetPlayerFaceOffPositions(currentFaceOffPosition,
                    awayTeam.playOnHomeSide, awayTeam.hockeyPlayers);

            // The puck is stopped and set down on the ice at the spot's puck position.
            hockeyPuck.speed = 0.0f;
            hockeyPuck.currentHeight = 0.0f;
            hockeyPuck.position = FaceOffManager.GetPuckFaceOffPosition(currentFaceOffPosition);

            // Skating sound loops are paused while the teams stand still for the face-off.
            if (homeTeam.skateLoop.IsPlaying)
                homeTeam.skateLoop.Pause();

            if (awayTeam.skateLoop.IsPlaying)
                awayTeam.skateLoop.Pause();
        }

        /// <summary>
        /// Called at each period change, after the face-off has been built.
        /// </summary>
        public virtual void SetStartingLines()
        {
            homeTeam.SetStartingLines();
            awayTeam.SetStartingLines();
        }

        public virtual void ChangeLines(bool sendLines)
        {
            homeTeam.ChangeLines();
            awayTeam.ChangeLines();
        }

        /// <summary>
        /// Swaps which end each team defends. Flipping both flags keeps exactly one team on the
        /// home side if exactly one was there before. New skating targets are chosen relative to
        /// the puck's Z.
        /// </summary>
        public virtual void SwitchSides()
        {
            homeTeam.playOnHomeSide = (homeTeam.playOnHomeSide ? false : true);
            awayTeam.playOnHomeSide = (awayTeam.playOnHomeSide ? false : true);

            //Give all players new target positions for their new side.
            homeTeam.SetRandomTargetPositions(hockeyArena, hockeyPuck.position.Z);
            awayTeam.SetRandomTargetPositions(hockeyArena, hockeyPuck.position.Z);
        }

        /// <summary>
        /// Whistles a frozen puck. A goalie who holds the puck inside his area box while play is
        /// live may keep it for puckBlockTimeCounter milliseconds; after that a break with message
        /// 0 is raised. The check is skipped while the goalie is pulled.
        /// </summary>
        public virtual void CheckIfTheGoalieHasBlockedThePuck(GameTime gameTime,
            PlayerProfile playerProfile)
        {
            if (playerProfile.isGoaliePulled)
                return;

            // Slot 0 of hockeyPlayers is cast to Goalie, so it must hold one whenever the goalie
            // is not pulled; any other type there throws InvalidCastException.
            Goalie goalie = (Goalie)playerProfile.hockeyPlayers[0];
            if (goalie.IsGoalieInsideAreaBox(playerProfile.playOnHomeSide))
            {
                if (goalie.Equals(hockeyPuck.GetTheCurrentPuckHolder()) && !faceOffBreak && !faceOff)
                {
                    // Counts down by the unscaled frame time, not scaled by
                    // periodLengthMultiplier, so a 3000 ms hold is about three real seconds.
                    if (goalie.puckBlockTimeCounter > 0)
                    {
                        goalie.puckBlockTimeCounter -= gameTime.ElapsedGameTime.Milliseconds;
                    }
                    else
                    {
                        Program.soundBank.PlayCue("RefereeWhistle");
                        byte faceOffPosition = 4;
                        Vector3 puckPosition = hockeyPuck.position;
                        // The face-off spot depends on the puck's end of the ice. A puck below
                        // AWAY_SIDE_BLUE_LINE gives 0 or 1, otherwise 7 or 8, taking the second of
                        // each pair when X is zero or positive.
                        if (puckPosition.Z < hockeyArena.AWAY_SIDE_BLUE_LINE)
                        {
                            faceOffPosition = 0;
                            if (puckPosition.X >= 0)
                                faceOffPosition = 1;
                        }
                        else
                        {
                            faceOffPosition = 7;
                            if (puckPosition.X >= 0)
                                faceOffPosition = 8;
                        }

                        CreateFaceOffBreak(0, faceOffPosition);
                    }
                }
                else
                {
                    // A goalie inside the box who lacks the puck, or who holds it during a
                    // stoppage, gets the full delay back, so the hold time runs from the moment he
                    // gains the puck. Outside the box the counter is left unchanged.
                    goalie.puckBlockTimeCounter = FACE_OFF_DELAY;
                }
            }
        }

        /// <summary>
        /// Runs the period clock only while play is live. Elapsed milliseconds are scaled by
        /// Program.periodLengthMultiplier: with a multiplier of 4, a 16 ms frame takes 64 ms off
        /// the clock.
        /// </summary>
        public virtual void CalculatePeriodTime(GameTime gameTime, ScreenManager screenManager)
        {
            if (!faceOffBreak && !faceOff)
            {
                currentPeriodTime -= (int)(gameTime.ElapsedGameTime.Milliseconds * Program.periodLengthMultiplier);
                if (currentPeriodTime < 0)
                    currentPeriodTime = 0;

                // The end of period 1 or 2 rolls over into the next period; when any later period
                // ends, the end-game screen opens instead.
                if (currentPeriod < 3)
                {
                    if (currentPeriodTime <= 0)
                    {
                        Program.soundBank.PlayCue("PeriodEndHorn");
                        currentPeriod++;
                        currentPeriodTime = periodTime;
                        // Order matters here. Sides are swapped before CreateFaceOff so the
                        // face-off positions use the new ends. SetStartingLines runs after the
                        // line change inside CreateFaceOff and replaces it with the starting
                        // lines.
                        SwitchSides();
                        currentFaceOffPosition = 4;
                        CreateFaceOff(false);
                        SetStartingLines();
                        // Local gamers are marked unready before the pause screen is pushed, so
                        // they must confirm again before play resumes.
                        MarkGamersAsUnready();

                        screenManager.AddScreen(new PeriodPauseScreen(networkSession, homeTeam, awayTeam, gameEvents), null);
                    }
                }
                else
                {
                    if (currentPeriodTime <= 0)
                    {
                        Program.soundBank.PlayCue("PeriodEndHorn");
                        screenManager.AddScreen(new EndGameScreen(networkSession, homeTeam, awayTeam, gameEvents), null);
                    }
                }
            }
        }

        /// <summary>
        /// Detects offside when the puck crosses a blue line between its previous and current
        /// position. Only those two points are compared, so a crossing within a single frame is
        /// still caught.
        /// </summary>
        public virtual void CheckForOffside()
        {
            //dont check offsides if there is a faceoff break (puck blocked, offsides, icing, goal, penalty)

            if (faceOffBreak)
                return;

            //cant be offsides if there is no puck holder on the team
            if (hockeyPuck.previousPosition.Z > hockeyArena.AWAY_SIDE_BLUE_LINE && hockeyPuck.position.Z < hockeyArena.AWAY_SIDE_BLUE_LINE)
            {
                // Crossing AWAY_SIDE_BLUE_LINE toward smaller Z: the team whose playOnHomeSide is
                // true is the one tested.
                PlayerProfile possibleOffsidePlayer = null;
                if (homeTeam.playOnHomeSide)
                    possibleOffsidePlayer = homeTeam;
                else if (awayTeam.playOnHomeSide)
                    possibleOffsidePlayer = awayTeam;

                // The rule applies if that team holds the puck, or if nobody holds it and the
                // home-side team started the puck's last movement. Then any of its players below
                // AWAY_SIDE_BLUE_LINE - 20, more than 20 units past the line, triggers offside.
                if (possibleOffsidePlayer.IsCurrentPuckHolderOnTheSameTeam() || (hockeyPuck.GetTheCurrentPuckHolder() == null && hockeyPuck.startMovementByHomeSideTeam))
                {
                    for (int i = 0; i < possibleOffsidePlayer.hockeyPlayers.Length; i++)
                    {
                        if (possibleOffsidePlayer.hockeyPlayers[i].currentPosition.Z < hockeyArena.AWAY_SIDE_BLUE_LINE - 20)
                        {
                            // Spot 2 or 3 by the sign of the puck's X. The loop stops at the first
                            // offending player, so only one break is raised.
                            byte faceOffPosition = 2;
                            if (hockeyPuck.position.X >= 0)
                                faceOffPosition = 3;

                            CreateFaceOffBreak(1, faceOffPosition);
                            Program.soundBank.PlayCue("RefereeWhistle");
                            break;
                        }
                    }
                }
            }

            //calculate offsides at the home side blue line
            if (hockeyPuck.previousPosition.Z < hockeyArena.HOME_SIDE_BLUE_LINE && hockeyPuck.position.Z > hockeyArena.HOME_SIDE_BLUE_LINE)
            {
                //cant be offsides if there is no puck holder
                PlayerProfile possibleOffsidePlayer = null;
                // Mirror case for crossing HOME_SIDE_BLUE_LINE toward larger Z. The team not on
                // the home side is tested, the 20-unit margin lies above the line, and the spots
                // are 5 or 6.
                if (!homeTeam.playOnHomeSide)
                    possibleOffsidePlayer = homeTeam;
                else if (!awayTeam.playOnHomeSide)
                    possibleOffsidePlayer = awayTeam;

                if (possibleOffsidePlayer.IsCurrentPuckHolderOnTheSameTeam() ||
                    (hockeyPuck.GetTheCurrentPuckHolder() == null && !hockeyPuck.startMovementByHomeSideTeam))
                {
                    for (int i = 0; i < possibleOffsidePlayer.hockeyPlayers.Length; i++)
                    {
                        if (possibleOffsidePlayer.hockeyPlayers[i].currentPosition.Z > hockeyArena.HOME_SIDE_BLUE_LINE + 20)
                        {
                            byte faceOffPosition = 5;
                            if (hockeyPuck.position.X >= 0)
                                faceOffPosition = 6;

                            CreateFaceOffBreak(1, faceOffPosition);
                            Program.soundBank.PlayCue("RefereeWhistle");
                            break;
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// Icing needs a loose puck and live play. The puck must have started moving from beyond a
        /// 5-unit band around Z 0 on the shooter's side, then crossed the far icing line without
        /// anyone holding it.
        /// </summary>
        public virtual void CheckForIcing()
        {
            if (hockeyPuck.GetTheCurrentPuckHolder() != null || faceOffBreak)
                return;

            // The team not on the home side moved the puck, it started below Z -5 and it passed
            // HOME_SIDE_ICING_LINE: spots 0 or 1.
            if (!hockeyPuck.startMovementByHomeSideTeam && hockeyPuck.position.Z > hockeyArena.HOME_SIDE_ICING_LINE && hockeyPuck.startMovementPositionZ < -5.0f)
            {
                // No icing is called for a shooting team with a player in the penalty box. Both
                // checks here test the team not on the home side, which is the team that sent the
                // puck.
                if (!homeTeam.playOnHomeSide && homeTeam.playersInPenaltyBox.Count > 0)
                    return;
                if (!awayTeam.playOnHomeSide && awayTeam.playersInPenaltyBox.Count > 0)
                    return;

                Program.soundBank.PlayCue("RefereeWhistle");
                byte faceOffPosition = 0;
                if (hockeyPuck.position.X >= 0)
                    faceOffPosition = 1;

                CreateFaceOffBreak(2, faceOffPosition);
            }
            else if (hockeyPuck.startMovementByHomeSideTeam && hockeyPuck.position.Z < hockeyArena.AWAY_SIDE_ICING_LINE && hockeyPuck.startMovementPositionZ > 5.0f)
            {
                // Mirror case for the home-side team: the puck started above Z 5 and passed
                // AWAY_SIDE_ICING_LINE. The spots are 7 or 8, and the call is waived while that
                // team is shorthanded.
                if (homeTeam.playOnHomeSide && homeTeam.playersInPenaltyBox.Count > 0)
                    return;
                if (awayTeam.playOnHomeSide && awayTeam.playersInPenaltyBox.Count > 0)
                    return;

                Program.soundBank.PlayCue("RefereeWhistle");
                byte faceOffPosition = 7;
                if (hockeyPuck.position.X >= 0)
                    faceOffPosition = 8;

                CreateFaceOffBreak(2, faceOffPosition);
            }
        }

        /// <summary>
        /// The home team is handled before the away team, and each call also ticks that team's
        /// penalty timers.
        /// </summary>
        public virtual void CheckForPenalties(GameTime gameTime)
        {
            //Home team penalties
            HandlePenalties(gameTime, homeTeam, awayTeam);
            //Away team penalties
            HandlePenalties(gameTime, awayTeam, homeTeam);
        }
        /// <summary>
        /// Turns a pending penalty into a box entry and advances one team's two penalty timers. At
        /// most two penalties are timed at once, in spot one and spot two. Any further boxed
        /// players wait in playersInPenaltyBox until a spot frees.
        /// </summary>
        public virtual void HandlePenalties(GameTime gameTime, PlayerProfile teamToCheckFor,
            PlayerProfile theOtherTeam)
        {
            if (!faceOffBreak)
            {
                #region CALCULATE IF A NEW PENALTY HAS BEEN GENERATED
                // -1 means no penalty is pending; any other value is the offender's index into
                // hockeyTeam.players.
                if (teamToCheckFor.awaitingPenalty != -1)
                {
                    teamToCheckFor.playersInPenaltyBox.Add((byte)teamToCheckFor.awaitingPenalty);

                    PlayerInformation player = teamToCheckFor.hockeyTeam.players[teamToCheckFor.awaitingPenalty];
                    string teamAbbreviation = teamToCheckFor.hockeyTeam.teamAbbreviation;
                    gameEvents.AddPenaltyEvent(currentPeriod, currentPeriodTime, penaltyTypes[currentPenaltyType],
                        player.firstName + " " + player.lastName + " (" + teamAbbreviation + ")");

                    // Only the first two boxed players start a 120000 ms (2:00) timer here; a
                    // third gets no timer until one expires.
                    if (teamToCheckFor.playersInPenaltyBox.Count == 1)
                        teamToCheckFor.penaltyTimeSpotOne = 120000;
                    else if (teamToCheckFor.playersInPenaltyBox.Count == 2)
                        teamToCheckFor.penaltyTimeSpotTwo = 120000;

                    teamToCheckFor.penaltyMinutes += 2;
                    Program.soundBank.PlayCue("RefereeWhistle");

                    // The face-off goes to the penalized team's end, by the sign of the puck's X:
                    // 7 or 8 when that team plays on the home side, 0 or 1 otherwise.
                    byte faceOffPosition = 4;
                    if (teamToCheckFor.playOnHomeSide)
                    {
                        faceOffPosition = 7;
                        Vector3 puckPosition = hockeyPuck.position;
                        if (puckPosition.X >= 0)
                            faceOffPosition = 8;
                    }
                    else
                    {
                        faceOffPosition = 0;
                        Vector3 puckPosition = hockeyPuck.position;                        
                        if (puckPosition.X >= 0)
                            faceOffPosition = 1;
                    }
                    CreateFaceOffBreak(4, faceOffPosition);
                }
                #endregion
            }

            #region UPDATE PENALTIES
            // Cleared on every call, even when a stoppage skipped the block above, so a penalty
            // flagged during a face-off break is dropped.
            teamToCheckFor.awaitingPenalty = -1;
            //first time spot
            if (teamToCheckFor.penaltyTimeSpotOne > 0)
            {
                // Timers run only while play is live and use the same scaled time as the period
                // clock, so a penalty runs down at the clock's rate.
                if (!faceOffBreak)
                    teamToCheckFor.penaltyTimeSpotOne -= (int)(gameTime.ElapsedGameTime.Milliseconds * Program.periodLengthMultiplier);
                // A goal by the other team ends the first penalty at once.
                // PuckCollisionAndPositionUpdate clears and sets hasTeamScored each time it runs,
                // so this reads the latest result.
                if (theOtherTeam.hasTeamScored)
                    teamToCheckFor.penaltyTimeSpotOne = 0;

                //penalty has expired
                if (teamToCheckFor.penaltyTimeSpotOne <= 0)
                {
                    // The first boxed player leaves. The list works as a queue, so players come
                    // out in the order they were penalized.
                    byte playerIndex = teamToCheckFor.playersInPenaltyBox[0];
                    teamToCheckFor.playersInPenaltyBox.RemoveAt(0);
                    // Two or more still boxed: the second timer moves up and a fresh 2:00 starts
                    // for the next player. Example: with 3 boxed, spot one expires, spot two at
                    // 45000 becomes spot one, and spot two resets to 120000.
                    if (teamToCheckFor.playersInPenaltyBox.Count > 1)
                    {
                        teamToCheckFor.penaltyTimeSpotOne = teamToCheckFor.penaltyTimeSpotTwo;
                        teamToCheckFor.penaltyTimeSpotTwo = 120000;
                    }
                    else if (teamToCheckFor.playersInPenaltyBox.Count == 1)
                    {
                        // One player left: the released player's index goes into on-ice slot 3.
                        // The remaining player's running timer moves to spot one, or a full 2:00
                        // starts if none was running.
                        teamToCheckFor.hockeyPlayers[3].playerInformationIndex = playerIndex;
                        if (teamToCheckFor.penaltyTimeSpotTwo > 0)
                        {
                            teamToCheckFor.penaltyTimeSpotOne = teamToCheckFor.penaltyTimeSpotTwo;
                            teamToCheckFor.penaltyTimeSpotTwo = 0;
                        }
                        else
                        {
                            teamToCheckFor.penaltyTimeSpotOne = 120000;
                        }
                    }
                    else
                    {
                        // Box now empty: the released player's index goes into on-ice slot 5.
                        teamToCheckFor.hockeyPlayers[5].playerInformationIndex = playerIndex;
                    }
                }
            }
            //second time spot
            if (teamToCheckFor.penaltyTimeSpotTwo > 0)
            {
                // Spot two only counts down here; it moves into spot one above when spot one
                // expires.
                if (!faceOffBreak)
                    teamToCheckFor.penaltyTimeSpotTwo -= (int)(gameTime.ElapsedGameTime.Milliseconds * Program.periodLengthMultiplier);
            }
            #endregion
        }


        /// <summary>
        /// Each team's collisions with the arena, the goals and the other team are resolved before
        /// that team moves, home first, then away. Hit checks run last, using the positions after
        /// both updates.
        /// </summary>
        public virtual void PlayerCollisionAndPositionUpdate(GameTime gameTime)
        {
            #region Home players collisions and movement
            //home players arena collisions
            homeTeam.CollisionPlayersAndArena(hockeyArena);
            //home players goal collisions
            homeTeam.CollisionPlayersAndGoals(homeSideGoal, awaySideGoal);
            //home players versus away players collisions
            homeTeam.CollisionWithOtherPlayers(awayTeam.hockeyPlayers);
            //home player movements
            homeTeam.Update(gameTime, faceOffBreak);
            #endregion

            #region Away players collisions and movement
            //away players arena collisions
            awayTeam.CollisionPlayersAndArena(hockeyArena);
            //away players goal collisions
            awayTeam.CollisionPlayersAndGoals(homeSideGoal, awaySideGoal);
            //away players versus home players collisions
            awayTeam.CollisionWithOtherPlayers(homeTeam.hockeyPlayers);
            //away player movements
            awayTeam.Update(gameTime, faceOffBreak);
            #endregion

            //check if a player hit another player, if collision with goalie then
            //give player a penalty
            CheckForHitCollisions();
        }

        /// <summary>
        /// Moves the puck, resolves puck contact with both teams, then checks both goals. The
        /// arrays returned by CollisionPuckAndGoal are read as follows: element 0 means a goal, 1 a
        /// shot on goal and 2 a post hit.
        /// </summary>
        public virtual void PuckCollisionAndPositionUpdate(GameTime gameTime)
        {
            #region Puck updates
            bool puckBouncedOfPlexiglass = hockeyPuck.Update(hockeyArena);
            bool homePuckCollisionWithPlayer = homeTeam.CollisionPlayersAndPuck(gameTime, hockeyPuck);
            bool awayPuckCollisionWithPlayer = awayTeam.CollisionPlayersAndPuck(gameTime, hockeyPuck);
            #endregion

            #region SetUp Goal Data
            // Cleared on every call, so hasTeamScored reflects only this update; HandlePenalties
            // reads it to end a power play.
            homeTeam.hasTeamScored = false;
            awayTeam.hasTeamScored = false;
            bool[] homeGoalCollision = hockeyPuck.CollisionPuckAndGoal(homeSideGoal, true);
            bool[] awayGoalCollision = hockeyPuck.CollisionPuckAndGoal(awaySideGoal, false);
            #endregion

            #region Shots On Goal
            // Shot credit follows from the sides. The team with playOnHomeSide defends the
            // home-side goal, so a shot there counts for the other team.
            if (homeGoalCollision[1])
            {
                if (!faceOffBreak)
                {
                    if (homeTeam.playOnHomeSide)
                    {
                        awayTeam.shotsOnGoal++;
                    }
                    else
                    {
                        homeTeam.shotsOnGoal++;
                    }
                }
            }
            if (awayGoalCollision[1])
            {
                if (!faceOffBreak)
                {
                    if (homeTeam.playOnHomeSide)
                    {
                        homeTeam.shotsOnGoal++;
                    }
                    else
                    {
                        awayTeam.shotsOnGoal++;
                    }
                }
            }
            #endregion

            #region Goal And Penalty Data Update
            // Goals are credited by the same side rule. Nothing is counted during a stoppage, so a
            // puck still in the net after the whistle adds no second goal.
            if (homeGoalCollision[0])
            {
                if (!faceOffBreak)
                {
                    if (homeTeam.playOnHomeSide)
                    {
                        awayTeam.hasTeamScored = true;
                        awayTeam.goals += 1;
                    }
                    else
                    {
                        homeTeam.hasTeamScored = true;
                        homeTeam.goals += 1;
                    }
                }
            }
            if (awayGoalCollision[0])
            {
                if (!faceOffBreak)
                {
                    if (homeTeam.playOnHomeSide)
                    {
                        homeTeam.hasTeamScored = true;
                        homeTeam.goals += 1;
                    }
                    else
                    {
                        awayTeam.hasTeamScored = true;
                        awayTeam.goals += 1;
                    }
                }
            }
            #endregion

            #region Team Scored And Player Sounds
            // Only one scoring team is handled per call. Its event is logged before
            // CreateFaceOffBreak so the goal banner in Draw can find it, and the restart spot is 4
            // whichever team scored.
            if (homeTeam.hasTeamScored)
            {
                //If a player from the home team has scored, create a new face off
                Program.soundBank.PlayCue("GoalHorn");
                // The cheering cue plays only for a home-team goal.
                Program.soundBank.PlayCue("GoalScoredCheering");
                AddScoreInformation(homeTeam);
                //Create a face off, put players on the correct positions for the face off
                CreateFaceOffBreak(3, 4);
            }
            else if (awayTeam.hasTeamScored)
            {
                //If a player from the away team has scored, create a new face off
                Program.soundBank.PlayCue("GoalHorn");
                AddScoreInformation(awayTeam);
                //Create a face off, put players on the correct positions for the face off
                CreateFaceOffBreak(3, 4);
            }

            // At most one contact sound plays per update, in priority order: boards, then player
            // contact, then the post.
            if (puckBouncedOfPlexiglass)
            {
                Program.soundBank.PlayCue("ShotInBoards");
            }
            else if (homePuckCollisionWithPlayer == true || awayPuckCollisionWithPlayer == true)
            {
                Program.soundBank.PlayCue("BodyHit");
            }
            else if (homeGoalCollision[2] || awayGoalCollision[2])
            {
                Program.soundBank.PlayCue("GoalPostHit");
            }
            #endregion
        }

        /// <summary>
        /// Credits a goal from the puck-holder history. The first unique holder on the scoring team
        /// is the scorer, and up to two more get assists. With no holder the text reads "the own
        /// team" and no player stats change.
        /// </summary>
        public void AddScoreInformation(PlayerProfile scoringTeam)
        {
            // Goals for periods 1 to 3 go into slots 0 to 2, and all later periods share slot 3;
            // period 5, for example, gives Math.Min(4, 3) = 3.
            scoringTeam.periodGoals[Math.Min(currentPeriod - 1, 3)]++;

            string teamAbbreviation = scoringTeam.hockeyTeam.teamAbbreviation;
            List<PuckHolderInformation> puckHolders = hockeyPuck.GetUniquePuckHoldersOnTheSameTeam(scoringTeam.isHomeTeam);
            string goalInformation = string.Empty;
            if (puckHolders.Count <= 0)
            {
                goalInformation = "the own team";
            }
            else if (puckHolders.Count == 1)
            {
                goalInformation = scoringTeam.hockeyTeam.GetPlayerNumberAndName(puckHolders[0].playerIndex) + " (" + teamAbbreviation + ")";
                scoringTeam.hockeyTeam.players[puckHolders[0].playerIndex].goals++;
            }
            else if (puckHolders.Count == 2)
            {
                goalInformation = scoringTeam.hockeyTeam.GetPlayerNumberAndName(puckHolders[0].playerIndex) + " (" + teamAbbreviation + ") (" +
                    scoringTeam.hockeyTeam.GetPlayerNumberAndName(puckHolders[1].playerIndex) + ")";
                scoringTeam.hockeyTeam.players[puckHolders[0].playerIndex].goals++;
                scoringTeam.hockeyTeam.players[puckHolders[1].playerIndex].assists++;
            }
            else if (puckHolders.Count == 3)
            {
                // The text is the scorer with the team abbreviation, then both assists in
                // parentheses separated by a comma. With more than three holders no branch runs,
                // so goalInformation stays empty and no stats change.
                goalInformation = scoringTeam.hockeyTeam.GetPlayerNumberAndName(puckHolders[0].playerIndex) + " (" + teamAbbreviation + ") (" +
                    scoringTeam.hockeyTeam.GetPlayerNumberAndName(puckHolders[1].playerIndex) + ", " +
                    scoringTeam.hockeyTeam.GetPlayerNumberAndName(puckHolders[2].playerIndex) + ")";
                scoringTeam.hockeyTeam.players[puckHolders[0].playerIndex].goals++;
                scoringTeam.hockeyTeam.players[puckHolders[1].playerIndex].assists++;
                scoringTeam.hockeyTeam.players[puckHolders[2].playerIndex].assists++;
            }

            // The score string is home:away, built from the totals already incremented in
            // PuckCollisionAndPositionUpdate.
            gameEvents.AddGoalEvent(currentPeriod, currentPeriodTime, homeTeam.goals + ":" + awayTeam.goals, goalInformation);
        }

        /// <summary>
        /// Resolves tackles for home players, then for away players. A player tackles only when his
        /// tacklingDelayCounter is below 0 and isTackling is set. Otherwise the counter drops by
        /// one per call, so the 300 set after a hit counts calls, not milliseconds.
        /// </summary>
        public virtual void CheckForHitCollisions()
        {
            int i = 0;
            int j;
            double rndClumsyness;

            //Do collision detection for home players
            for (i = 0; i < homeTeam.hockeyPlayers.Length; i++)
            {
                if (homeTeam.hockeyPlayers[i].tacklingDelayCounter < 0)
                {
                    if (homeTeam.hockeyPlayers[i].isTackling)
                    {
                        for (j = 0; j < awayTeam.hockeyPlayers.Length; j++)
                        {
                            // Any opponent within 30 units is hit. The inner loop keeps going
                            // after a hit, so every opponent in range is hit by the same tackle.
                            if (Vector3.Distance(homeTeam.hockeyPlayers[i].currentPosition,
                                awayTeam.hockeyPlayers[j].currentPosition) < 30)
                            {
                                Program.soundBank.PlayCue("BodyHit");
                                if (awayTeam.hockeyPlayers[j] is Goalie &&
                                    awayTeam.hockeyPlayers[j].IsGoalieInsideAreaBox(awayTeam.playOnHomeSide))
                                {
                                    // Hitting a goalie inside his area box flags the tackler for a
                                    // penalty 95 percent of the time.
                                    rndClumsyness = rndGenerator.NextDouble() * 100.0;
                                    if (rndClumsyness < 95.0)
                                    {
                                        homeTeam.awaitingPenalty = homeTeam.hockeyPlayers[i].playerInformationIndex;
                                        currentPenaltyType = 0;
                                    }
                                    // After any hit, the victim's getPuckDelayCounter is set to
                                    // 2500, movementDelayCounter to 150 and tacklingDelayCounter
                                    // to 300. The tackler stops tackling and waits 300 calls
                                    // before he can tackle again.
                                    awayTeam.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    awayTeam.hockeyPlayers[j].movementDelayCounter = 150;
                                    awayTeam.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    homeTeam.hockeyPlayers[i].isTackling = false;
                                    homeTeam.hockeyPlayers[i].tacklingDelayCounter = 300;
                                    homeTeam.hits++;
                                }
                                else if (awayTeam.hockeyPlayers[j].Equals(hockeyPuck.GetTheCurrentPuckHolder()))
                                {
                                    // Hitting the puck carrier knocks the puck loose, with no
                                    // chance of a penalty.
                                    hockeyPuck.RemoveTheCurrentPuckHolder();
                                    awayTeam.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    awayTeam.hockeyPlayers[j].movementDelayCounter = 150;
                                    awayTeam.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    homeTeam.hockeyPlayers[i].isTackling = false;
                                    homeTeam.hockeyPlayers[i].tacklingDelayCounter = 300;
                                    homeTeam.hits++;
                                }
                                else
                                {
                                    // Hitting anyone else risks a penalty only when the victim is
                                    // more than 200 units from the puck; the chance is
                                    // Program.penaltiesInPercent percent.
                                    if (Vector3.Distance(hockeyPuck.position,
                                        awayTeam.hockeyPlayers[j].currentPosition) > 200)
                                    {
                                        rndClumsyness = rndGenerator.NextDouble() * 100;
                                        if (rndClumsyness < Program.penaltiesInPercent)
                                        {
                                            homeTeam.awaitingPenalty = homeTeam.hockeyPlayers[i].playerInformationIndex;
                                            currentPenaltyType = 0;
                                        }
                                    }
                                    awayTeam.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    awayTeam.hockeyPlayers[j].movementDelayCounter = 150;
                                    awayTeam.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    homeTeam.hockeyPlayers[i].isTackling = false;
                                    homeTeam.hockeyPlayers[i].tacklingDelayCounter = 300;
                                    homeTeam.hits++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    homeTeam.hockeyPlayers[i].tacklingDelayCounter--;
                }
            }

            //Do collision detection for away players
            for (i = 0; i < awayTeam.hockeyPlayers.Length; i++)
            {
                // Same rules with the teams swapped; away hits are resolved after the home hits,
                // against the same positions.
                if (awayTeam.hockeyPlayers[i].tacklingDelayCounter < 0)
                {
                    if (awayTeam.hockeyPlayers[i].isTackling)
                    {
                        for (j = 0; j < homeTeam.hockeyPlayers.Length; j++)
                        {
                            if (Vector3.Distance(awayTeam.hockeyPlayers[i].currentPosition,
                                homeTeam.hockeyPlayers[j].currentPosition) < 30)
                            {
                                Program.soundBank.PlayCue("BodyHit");
                                if (homeTeam.hockeyPlayers[j] is Goalie &&
                                    homeTeam.hockeyPlayers[j].IsGoalieInsideAreaBox(homeTeam.playOnHomeSide))
                                {

                                    rndClumsyness = rndGenerator.NextDouble() * 100.0;
                                    if (rndClumsyness < 95.0)
                                    {
                                        awayTeam.awaitingPenalty = awayTeam.hockeyPlayers[i].playerInformationIndex;
                                        currentPenaltyType = 0;
                                    }
                                    homeTeam.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    homeTeam.hockeyPlayers[j].movementDelayCounter = 150;
                                    homeTeam.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    awayTeam.hockeyPlayers[i].isTackling = false;
                                    awayTeam.hockeyPlayers[i].tacklingDelayCounter = 300;
                                    awayTeam.hits++;
                                }
                                else if (homeTeam.hockeyPlayers[j].Equals(hockeyPuck.GetTheCurrentPuckHolder()))
                                {
                                    hockeyPuck.RemoveTheCurrentPuckHolder();
                                    homeTeam.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    homeTeam.hockeyPlayers[j].movementDelayCounter = 150;
                                    homeTeam.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    awayTeam.hockeyPlayers[i].isTackling = false;
                                    awayTeam.hockeyPlayers[i].tacklingDelayCounter = 300;
                                    awayTeam.hits++;
                                }
                                else
                                {
                                    if (Vector3.Distance(hockeyPuck.position,
                                        homeTeam.hockeyPlayers[j].currentPosition) > 200)
                                    {
                                        rndClumsyness = rndGenerator.NextDouble() * 100;
                                        if (rndClumsyness < Program.penaltiesInPercent)
                                        {
                                            awayTeam.awaitingPenalty = awayTeam.hockeyPlayers[i].playerInformationIndex;
                                            currentPenaltyType = 0;
                                        }
                                    }
                                    homeTeam.hockeyPlayers[j].getPuckDelayCounter = 2500;
                                    homeTeam.hockeyPlayers[j].movementDelayCounter = 150;
                                    homeTeam.hockeyPlayers[j].tacklingDelayCounter = 300;
                                    awayTeam.hockeyPlayers[i].isTackling = false;
                                    awayTeam.hockeyPlayers[i].tacklingDelayCounter = 300;
                                    awayTeam.hits++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    awayTeam.hockeyPlayers[i].tacklingDelayCounter--;
                }
            }
        }

        /// <summary>
        /// Each local gamer's Tag must hold a PlayerProfile. With any other object, "as" returns
        /// null and the assignment throws NullReferenceException.
        /// </summary>
        public void MarkGamersAsReady()
        {
            //Mark all players as ready
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerProfile playerProfile = gamer.Tag as PlayerProfile;
                playerProfile.isReadyToPlay = true;
            }
        }

        /// <summary>
        /// Called when a period ends, so every local gamer must confirm again before play resumes.
        /// </summary>
        public void MarkGamersAsUnready()
        {
            //Mark all players as unready
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerProfile playerProfile = gamer.Tag as PlayerProfile;
                playerProfile.isReadyToPlay = false;
            }
        }

        #endregion
    }
}
