/*
 * Tests match rules directly on one live quick match. xUnit creates QuickMatchFixture once for the
 * class and shares it across its tests. It builds a new RinkRulesTests before each test, so the
 * constructor puts the shared logic back into live play. Every test then sets only the state it
 * needs and calls a rule method directly. Puck and arena are static on GamePlayLogic, so changes
 * to them carry from test to test.
 */
using System;
using Microsoft.Xna.Framework;
using HockeyAction.GameLogic;
using HockeyAction.Models.Arenas;
using HockeyAction.Models.HockeyPucks;
using HockeyAction.PlayerProfiles;
using Xunit;

namespace HockeyAction.Tests
{
    /// <summary>One quick match, started from the main menu, shared by the rule tests.</summary>
    public sealed class QuickMatchFixture : IDisposable
    {
        /// <summary>
        /// The field initializer creates the harness before the constructor body starts the match
        /// on it.
        /// </summary>
        public readonly GameHarness Harness = new GameHarness();
        public readonly GamePlayLogic Logic;

        public QuickMatchFixture()
        {
            Logic = MatchTests.StartQuickMatch(Harness);
            Harness.RunUntil(() => !Logic.faceOff && !Logic.faceOffBreak);
        }

        public void Dispose()
        {
            Harness.Dispose();
        }
    }

    public class RinkRulesTests : IClassFixture<QuickMatchFixture>
    {
        readonly GamePlayLogic logic;
        readonly HockeyPuck puck = GamePlayLogic.hockeyPuck;
        readonly HockeyArena arena = GamePlayLogic.hockeyArena;

        /// <summary>
        /// Runs before every test: no face-off, empty penalty boxes, and a puck with no holder or
        /// holder history. The home team defends +z.
        /// </summary>
        public RinkRulesTests(QuickMatchFixture fixture)
        {
            logic = fixture.Logic;
            // Live play, home team defending the +z end, a loose puck with no history.
            logic.faceOff = false;
            logic.faceOffBreak = false;
            logic.homeTeam.playOnHomeSide = true;
            logic.awayTeam.playOnHomeSide = false;
            logic.homeTeam.playersInPenaltyBox.Clear();
            logic.awayTeam.playersInPenaltyBox.Clear();
            puck.RemoveTheCurrentPuckHolder();
            puck.ClearListWithPuckHolders();
        }

        /// <summary>
        /// Setting both ends lets rules that look at a crossing see the puck move from one point to
        /// the other.
        /// </summary>
        void MovePuck(Vector3 from, Vector3 to)
        {
            puck.previousPosition = from;
            puck.position = to;
        }

        [Fact]
        public void ZonesAreMirroredAndAwaySkatersFollowThePuckToEachEnd()
        {
            // Home defends +z, so z 300 is its defensive zone and -300 its offensive one. For the
            // away team it is the reverse. z 0 is in the middle zone and 200 is not.
            Assert.True(arena.InDefensiveZone(true, 300));
            Assert.True(arena.InOffensiveZone(true, -300));
            Assert.True(arena.InDefensiveZone(false, -300));
            Assert.True(arena.InOffensiveZone(false, 300));
            Assert.True(arena.InMiddleZone(0));
            Assert.False(arena.InMiddleZone(200));

            // The away centre drops back to its own end when the puck is there, and follows it
            // up the ice when its team attacks.
            var center = logic.awayTeam.hockeyPlayers[4];
            // Puck at -500 and 500 gives a box Min.Z 50 below the puck. Puck at 0 gives Min.Z
            // -100.
            Assert.Equal(-500, center.GetMovementAreaBox(false, arena, -500).Min.Z + 50);
            Assert.Equal(500, center.GetMovementAreaBox(false, arena, 500).Min.Z + 50);
            Assert.Equal(-50, center.GetMovementAreaBox(false, arena, 0).Min.Z + 50);

            // So does every other away skater: its own end is -z, the end it attacks +z.
            for (int i = 1; i < logic.awayTeam.hockeyPlayers.Length; i++)
            {
                var skater = logic.awayTeam.hockeyPlayers[i];
                Assert.True(skater.GetMovementAreaBox(false, arena, -500).Max.Z < 0, skater.GetType().Name);
                Assert.True(skater.GetMovementAreaBox(false, arena, 500).Min.Z > 0, skater.GetType().Name);
            }
        }

        [Fact]
        public void FastPuckDeflectedByAnEarlierSkaterIsATackle()
        {
            PlayerProfile team = logic.awayTeam;
            foreach (var player in team.hockeyPlayers)
                player.getPuckDelayCounter = 1000;
            BoundingBox body = team.hockeyPlayers[1].playerBoundingBox;
            Vector3 centre = (body.Min + body.Max) / 2;
            // The puck sits 2 units left of skater 1's box at its centre height and depth, moving
            // +X at speed 20. Within one 16 ms frame the collision leaves it at speed 6, heading
            // back along -X.
            Vector3 beside = new Vector3(body.Min.X - 2, centre.Y, centre.Z);
            MovePuck(beside, beside);
            puck.direction = Vector3.UnitX;
            puck.speed = 20;

            Assert.True(team.CollisionPlayersAndPuck(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)), puck));
            Assert.Equal(6, puck.speed);
            Assert.Equal(-1, puck.direction.X);
        }

        [Fact]
        public void PuckCollisionSpheresHaveThePuckRadiusAroundThePuck()
        {
            // Both the puck's own sphere and a predicted PuckState sphere are centred on the
            // position with HockeyPuck.RADIUS.
            puck.position = new Vector3(100, 0, 200);
            puck.UpdateBoundingSphere();
            Assert.Equal(new BoundingSphere(puck.position, HockeyPuck.RADIUS), puck.boundingSphere);

            PuckState predicted = new PuckState();
            predicted.position = puck.position;
            predicted.UpdateBoundingSphere(HockeyPuck.RADIUS);
            Assert.Equal(new BoundingSphere(predicted.position, HockeyPuck.RADIUS), predicted.boundingSphere);
        }

        [Fact]
        public void OffsideIsCalledOnlyWhenAnAttackerIsAheadOfThePuck()
        {
            // Every home skater starts at z 100, behind a puck that moves from -190 to -210 after
            // the home team played it. The call is made only after skater 3 is moved to -300,
            // ahead of the puck, and it sets face-off break 1.
            var attackers = logic.homeTeam.hockeyPlayers;
            foreach (var player in attackers)
                player.currentPosition = new Vector3(0, 0, 100);
            puck.startMovementByHomeSideTeam = true;

            MovePuck(new Vector3(0, 0, -190), new Vector3(0, 0, -210));
            logic.CheckForOffside();
            Assert.False(logic.faceOffBreak);

            attackers[3].currentPosition = new Vector3(0, 0, -300);
            MovePuck(new Vector3(0, 0, -190), new Vector3(0, 0, -210));
            logic.CheckForOffside();
            Assert.True(logic.faceOffBreak);
            Assert.Equal(1, logic.currentFaceOffBreak);
        }

        [Fact]
        public void IcingIsCalledUnlessTheShootingTeamIsShortHanded()
        {
            // The home team plays the puck from z 300 in its own end to -720. With player 7 in the
            // box there is no call. With the box empty, icing sets break 2.
            puck.startMovementByHomeSideTeam = true;
            puck.startMovementPositionZ = 300;
            MovePuck(new Vector3(0, 0, -700), new Vector3(0, 0, -720));

            logic.homeTeam.playersInPenaltyBox.Add(7);
            logic.CheckForIcing();
            Assert.False(logic.faceOffBreak);

            logic.homeTeam.playersInPenaltyBox.Clear();
            logic.CheckForIcing();
            Assert.True(logic.faceOffBreak);
            Assert.Equal(2, logic.currentFaceOffBreak);
        }

        [Fact]
        public void GoalsAndShotsCountOnlyThroughTheGoalMouth()
        {
            // The puck moves -z at speed 20 toward the away goal. Element 0 is asserted for a
            // start at -680, and element 1 for starts at -600, first centred and then 200 units
            // wide.
            puck.speed = 20;
            puck.direction = new Vector3(0, 0, -1);

            puck.previousPosition = new Vector3(0, 1, -680);
            Assert.True(puck.CollisionPuckAndGoal(GamePlayLogic.awaySideGoal, false)[0]);

            puck.previousPosition = new Vector3(0, 1, -600);
            Assert.True(puck.CollisionPuckAndGoal(GamePlayLogic.awaySideGoal, false)[1]);

            // A puck sliding down the boards, far wide of the net, is no shot on goal.
            puck.previousPosition = new Vector3(200, 1, -600);
            Assert.False(puck.CollisionPuckAndGoal(GamePlayLogic.awaySideGoal, false)[1]);
        }

        [Fact]
        public void GoalIsCreditedOnlyToPlayersOfTheScoringTeam()
        {
            PlayerProfile scorers = logic.homeTeam;
            // The totals are recorded first, so the asserts compare changes and not absolute
            // counts.
            int goals = scorers.hockeyTeam.players[9].goals;
            int assists = scorers.hockeyTeam.players[5].assists;

            // An opponent touched the puck before the home player who scored.
            puck.AddPlayerAsPuckHolder(5, false);
            puck.AddPlayerAsPuckHolder(9, true);
            scorers.goals++;
            logic.AddScoreInformation(scorers);

            Assert.Equal(goals + 1, scorers.hockeyTeam.players[9].goals);
            Assert.Equal(assists, scorers.hockeyTeam.players[5].assists);
        }

        [Fact]
        public void PenaltySendsThePlayerToTheBoxAndStopsPlay()
        {
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
            int minutes = logic.awayTeam.penaltyMinutes;
            int penalties = logic.gameEvents.penaltyEvents.Count;

            // Player 8's waiting penalty sends it to the box. It adds 2 minutes, sets spot one to
            // 120000 (2 × 60 × 1000), logs one event and sets face-off break 4.
            logic.awayTeam.awaitingPenalty = 8;
            logic.HandlePenalties(frame, logic.awayTeam, logic.homeTeam);

            Assert.Equal(new byte[] { 8 }, logic.awayTeam.playersInPenaltyBox.ToArray());
            Assert.Equal(minutes + 2, logic.awayTeam.penaltyMinutes);
            Assert.Equal(120000, logic.awayTeam.penaltyTimeSpotOne);
            Assert.Equal(penalties + 1, logic.gameEvents.penaltyEvents.Count);
            Assert.True(logic.faceOffBreak);
            Assert.Equal(4, logic.currentFaceOffBreak);
        }
    }
}
