using System;
using System.Linq;
using System.Reflection;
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
            Program.inputState.previousGamePadStates[1] = new GamePadState();
            Program.inputState.currentGamePadStates[1] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(button), new GamePadDPad());
            handleInput();
            Program.inputState.currentGamePadStates[1] = new GamePadState();
        }

        [Fact]
        public void SecondPadJoinsTheLobbyAndDrivesOnlyItsOwnSide()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                harness.Choose("QUICK MATCH");
                harness.RunUntil(() => harness.Top<QuickMatchLobbyScreen>() != null && harness.Top<QuickMatchLobbyScreen>().ScreenState == ScreenState.Active);
                QuickMatchLobbyScreen lobby = harness.Top<QuickMatchLobbyScreen>();
                NetworkSession session = (NetworkSession)harness.Game.Services.GetService(typeof(NetworkSession));

                PadTwo(lobby.HandleInput, Buttons.X);
                harness.RunUntil(() => session.LocalGamers.Count == 2);
                LocalNetworkGamer second = session.LocalGamers.Single(gamer => gamer.SignedInGamer.PlayerIndex == PlayerIndex.Two);
                Assert.IsType<LobbyPlayerSettings>(second.Tag);
                harness.Frames(10);

                harness.Press(Keys.Left);
                PadTwo(lobby.HandleInput, Buttons.LeftThumbstickRight);
                Assert.Equal(Team.Home, ((LobbyPlayerSettings)session.LocalGamers[0].Tag).homeAwayTeam);
                Assert.Equal(Team.Away, ((LobbyPlayerSettings)second.Tag).homeAwayTeam);

                harness.Press(Keys.Enter);
                PadTwo(lobby.HandleInput, Buttons.A);
                harness.RunUntil(() => harness.Top<GameplayScreen>() != null && harness.Top<GameplayScreen>().ScreenState == ScreenState.Active);

                FieldInfo gameLogic = typeof(GameplayScreen).GetField("gameLogic", BindingFlags.NonPublic | BindingFlags.Instance);
                GamePlayLogic logic = (GamePlayLogic)gameLogic.GetValue(harness.Top<GameplayScreen>());
                Assert.IsType<LocalTwoPlayerLogic>(logic);
                // Both sides are human, so somebody has to take the face-off.
                for (int i = 0; i < 100 && (logic.faceOff || logic.faceOffBreak); i++)
                    harness.Hold(10, Keys.Up);
                harness.Hold(1);
                Assert.False(logic.faceOff || logic.faceOffBreak);

                HockeyPlayer home = logic.homeTeam.hockeyPlayers[logic.homeTeam.activePlayer];
                HockeyPlayer away = logic.awayTeam.hockeyPlayers[logic.awayTeam.activePlayer];
                Vector3 homeStart = home.currentPosition, awayStart = away.currentPosition;

                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
                GamePadState stickRight = new GamePadState(new GamePadThumbSticks(new Vector2(1, 0), Vector2.Zero), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
                for (int i = 0; i < 40; i++)
                {
                    Program.inputState.previousGamePadStates[1] = Program.inputState.currentGamePadStates[1];
                    Program.inputState.currentGamePadStates[1] = stickRight;
                    logic.HandlePlayerInput(harness.ScreenManager);
                    logic.Update(frame, harness.ScreenManager);
                }

                Assert.True(away.currentPosition.X - awayStart.X > 20, "side two did not move");
                Assert.True(Vector3.Distance(homeStart, home.currentPosition) < 1, "side one moved");
            }
        }
    }
}
