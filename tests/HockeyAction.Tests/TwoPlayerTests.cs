/*
 * A test drives a quick match through a GameHarness, feeding a second gamepad's state into the
 * shared Program.inputState arrays at slot 1. It checks that pad two joins the lobby, picks the
 * away team, wins the face-off, and then moves only the away side's active skater. PadTwo sends a
 * single button to a screen's input handler. Drive holds one pad state for one frame of the
 * match's own input and update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using HockeyAction.GameLogic;
using HockeyAction.Models.HockeyPlayers;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.LobbyScreens;
using Xunit;

namespace HockeyAction.Tests
{
    public class TwoPlayerTests
    {
        /// <summary>
        /// No gamepad exists under Xvfb, so pad two's state is put into the game's input state and
        /// the screen reads it through its own input handler.
        /// </summary>
        static void PadTwo(Action handleInput, Buttons button)
        {
            // The previous state is emptied first, so the button goes from released to down within
            // this one call.
            Program.inputState.previousGamePadStates[1] = new GamePadState();
            Program.inputState.currentGamePadStates[1] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(button), new GamePadDPad());
            handleInput();
            // Slot 1 is cleared afterwards so the button does not stay down for later frames.
            Program.inputState.currentGamePadStates[1] = new GamePadState();
        }

        /// <summary>One frame of the match's own input and update with pad two in this state.</summary>
        static void Drive(GamePlayLogic logic, GameHarness harness, GamePadState padTwo, GameTime frame)
        {
            // The last current state becomes the previous one, as a real frame advance would do. A
            // stick held over many Drive calls then reads as held, not re-pressed.
            Program.inputState.previousGamePadStates[1] = Program.inputState.currentGamePadStates[1];
            Program.inputState.currentGamePadStates[1] = padTwo;
            logic.HandlePlayerInput(harness.ScreenManager);
            logic.Update(frame, harness.ScreenManager);
        }

        [Fact]
        public void SecondPadJoinsTheLobbyAndDrivesOnlyItsOwnSide()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                harness.Choose("QUICK MATCH");
                QuickMatchLobbyScreen lobby = harness.WaitForActive<QuickMatchLobbyScreen>();
                NetworkSession session = (NetworkSession)harness.Game.Services.GetService(typeof(NetworkSession));

                PadTwo(lobby.HandleInput, Buttons.X);
                // The join happens inside the harness's frames, so the test waits until the
                // session shows both local gamers.
                harness.RunUntil(() => session.LocalGamers.Count == 2);
                // Single throws unless exactly one local gamer has PlayerIndex.Two, which also
                // checks there is no duplicate join.
                LocalNetworkGamer second = session.LocalGamers.Single(gamer => gamer.SignedInGamer.PlayerIndex == PlayerIndex.Two);
                Assert.IsType<LobbyPlayerSettings>(second.Tag);
                harness.Frames(10);

                // Keyboard Left moves gamer one to Home and pad two's stick right moves it to
                // Away, as the two asserts below check.
                harness.Press(Keys.Left);
                PadTwo(lobby.HandleInput, Buttons.LeftThumbstickRight);
                Assert.Equal(Team.Home, ((LobbyPlayerSettings)session.LocalGamers[0].Tag).homeAwayTeam);
                Assert.Equal(Team.Away, ((LobbyPlayerSettings)second.Tag).homeAwayTeam);

                harness.Press(Keys.Enter);
                PadTwo(lobby.HandleInput, Buttons.A);
                harness.WaitForActive<GameplayScreen>();

                GamePlayLogic logic = harness.MatchLogic();
                Assert.IsType<LocalTwoPlayerLogic>(logic);
                // Pad two takes the face-off; side one gets no input at all.
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
                GamePadState rightStickDown = new GamePadState(new GamePadThumbSticks(Vector2.Zero, new Vector2(0, -1)), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
                // The 2000-frame cap keeps a face-off that never ends from hanging the test; the
                // assert below then fails instead.
                for (int i = 0; i < 2000 && (logic.faceOff || logic.faceOffBreak); i++)
                    Drive(logic, harness, rightStickDown, frame);
                Assert.False(logic.faceOff || logic.faceOffBreak);
                // Side one got no input, so an away face-off win shows pad two's stick reached the
                // away side.
                Assert.Equal(1, logic.awayTeam.faceOffsWon);

                // Nobody may pick up the puck meanwhile, so control stays with these two skaters.
                GamePlayLogic.hockeyPuck.RemoveTheCurrentPuckHolder();
                foreach (HockeyPlayer player in logic.homeTeam.hockeyPlayers.Concat(logic.awayTeam.hockeyPlayers))
                    player.getPuckDelayCounter = 100000;

                GamePadState stickRight = new GamePadState(new GamePadThumbSticks(new Vector2(1, 0), Vector2.Zero), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
                // Only the away skater's X change is summed, so this measures rightward travel;
                // for home, full 3D distance is summed so drift in any direction counts.
                float awayMovedRight = 0, homeMoved = 0;
                for (int i = 0; i < 40; i++)
                {
                    // Active players are read again each frame because activePlayer can change
                    // between frames.
                    HockeyPlayer home = logic.homeTeam.hockeyPlayers[logic.homeTeam.activePlayer];
                    HockeyPlayer away = logic.awayTeam.hockeyPlayers[logic.awayTeam.activePlayer];
                    Vector3 homeBefore = home.currentPosition, awayBefore = away.currentPosition;

                    Drive(logic, harness, stickRight, frame);

                    awayMovedRight += away.currentPosition.X - awayBefore.X;
                    homeMoved += Vector3.Distance(homeBefore, home.currentPosition);
                }

                // Over 40 frames of 16 ms, away must gain more than 20 units in X while home moves
                // less than 1 in total.
                Assert.True(awayMovedRight > 20, "side two did not move");
                Assert.True(homeMoved < 1, "side one moved");

                // The pause menu reads the one keyboard for both players; one press moves one entry.
                harness.Press(Keys.Escape);
                PauseMenuScreen pause = harness.WaitForActive<PauseMenuScreen>();
                harness.Press(Keys.Down);
                Assert.Equal(1, pause.selectedEntry);
            }
        }
    }
}
