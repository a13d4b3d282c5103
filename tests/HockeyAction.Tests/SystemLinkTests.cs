/*
 * Hosts a system link session through the game's menus. A second NetworkSession in the same
 * process finds and joins it as player two. A NetworkMatchLobbyScreen built on the client session
 * is used only for its packet methods. Each step runs one host frame and one client update, sends
 * lobby settings in the lobby or the team data once after the game starts, and reads the host's
 * settings. Later parts send raw match packets and check how the host handles them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using HockeyAction.GameLogic;
using HockeyAction.PlayerProfiles;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.LobbyScreens;
using Xunit;

namespace HockeyAction.Tests
{
    public class SystemLinkTests
    {
        /// <summary>
        /// The game hosts through its menus; a second session in this process, driven by the
        /// game's own lobby packet methods, plays the other machine.
        /// </summary>
        [Fact]
        public void HostedMatchExchangesLobbyAndMatchPacketsWithAJoinedClient()
        {
            // The port is set before the harness creates the game.
            Environment.SetEnvironmentVariable("HOCKEYACTION_SYSTEMLINK_PORT", "31477");
            using (GameHarness harness = new GameHarness())
            {
                harness.ToMainMenu();
                harness.Choose(Resources.NetworkMatch);
                harness.Choose(Resources.SystemLink);

                // With nobody hosting, finding shows the no-sessions box.
                harness.Choose(Resources.FindSessions);
                // With nobody hosting, Escape dismisses the no-sessions box so the menu takes
                // input again.
                harness.RunUntil(() => harness.Top<MessageBoxScreen>() != null);
                harness.Frames(20);
                harness.Press(Keys.Escape);
                harness.Frames(20);

                harness.Choose(Resources.CreateSession);
                harness.WaitForActive<NetworkMatchLobbyScreen>();
                NetworkSession host = (NetworkSession)harness.Game.Services.GetService(typeof(NetworkSession));

                // Player two's gamer joins, so the client's local gamer is separate from the
                // host's own.
                List<SignedInGamer> gamers = new List<SignedInGamer> { Gamer.SignedInGamers[PlayerIndex.Two] };
                AvailableNetworkSessionCollection found = NetworkSession.EndFind(NetworkSession.BeginFind(NetworkSessionType.SystemLink, gamers, null, null, null));
                Assert.Single(found);
                NetworkSession client = NetworkSession.EndJoin(NetworkSession.BeginJoin(found[0], null, null));
                Assert.Contains(client.AllGamers, gamer => gamer.IsHost && !gamer.IsLocal);

                NetworkMatchLobbyScreen clientLobby = new NetworkMatchLobbyScreen(client);
                LocalNetworkGamer clientGamer = client.LocalGamers[0];
                // The client's choices live in its gamer's Tag: away side, team 3, ready.
                LobbyPlayerSettings clientChoice = (LobbyPlayerSettings)clientGamer.Tag;
                clientChoice.homeAwayTeam = Team.Away;
                clientChoice.selectedTeam = 3;
                clientChoice.isReady = true;

                bool sentTeam = false;
                Action step = delegate
                {
                    harness.Frames(1);
                    client.Update();
                    if (client.SessionState == NetworkSessionState.Lobby)
                        clientLobby.SendLobbySettings(clientGamer);
                    else if (!sentTeam)
                    {
                        clientLobby.SendHockeyTeamData(clientGamer);
                        sentTeam = true;
                    }
                    clientLobby.GetLobbySettings(clientGamer);
                };

                // Each lobby shows the other's side, team and ready mark.
                for (int i = 0; i < 100 && host.AllGamers.Count < 2; i++)
                    step();
                NetworkGamer remoteOnHost = host.AllGamers.Single(gamer => !gamer.IsLocal);
                for (int i = 0; i < 600 && !(remoteOnHost.Tag is LobbyPlayerSettings && ((LobbyPlayerSettings)remoteOnHost.Tag).isReady); i++)
                    step();
                LobbyPlayerSettings clientOnHost = (LobbyPlayerSettings)remoteOnHost.Tag;
                Assert.Equal(Team.Away, clientOnHost.homeAwayTeam);
                Assert.Equal(3, clientOnHost.selectedTeam);

                // Left moves the host to the home side. The loop waits until the client's copy of
                // the host shows it.
                harness.Press(Keys.Left);
                LobbyPlayerSettings hostOnClient = (LobbyPlayerSettings)client.AllGamers.Single(gamer => gamer.IsHost).Tag;
                for (int i = 0; i < 300 && hostOnClient.homeAwayTeam != Team.Home; i++)
                    step();
                Assert.Equal(Team.Home, hostOnClient.homeAwayTeam);

                // Ready on the host starts the game on both machines.
                harness.Press(Keys.Enter);
                for (int i = 0; i < 3000 && !harness.IsActive<GameplayScreen>(); i++)
                    step();
                Assert.Equal(NetworkSessionState.Playing, client.SessionState);
                Assert.IsType<OnlineTwoPlayerLogic>(harness.MatchLogic());

                // Once the client says it is ready, the host streams match packets to it.
                HashSet<byte> messages = new HashSet<byte>();
                PacketReader reader = new PacketReader();
                PacketWriter writer = new PacketWriter();
                // A packet of type 19 carrying true is the client's ready signal. Until it is
                // handled, the host-side profile of the remote gamer, now a HumanPlayerProfile in
                // its Tag, stays not ready.
                writer.Write((byte)19);
                writer.Write(true);
                clientGamer.SendData(writer, SendDataOptions.InOrder);
                HumanPlayerProfile clientProfile = (HumanPlayerProfile)remoteOnHost.Tag;
                Assert.False(clientProfile.isReadyToPlay);
                // Only the first byte of each received packet is read. The loop runs until a type
                // 10 has arrived and the host marks the client ready.
                for (int i = 0; i < 300 && (!messages.Contains(10) || !clientProfile.isReadyToPlay); i++)
                {
                    harness.Frames(1);
                    client.Update();
                    NetworkGamer sender;
                    while (clientGamer.IsDataAvailable)
                    {
                        clientGamer.ReceiveData(reader, out sender);
                        messages.Add(reader.ReadByte());
                    }
                }
                Assert.Contains((byte)10, messages);
                Assert.All(messages, message => Assert.InRange(message, (byte)1, (byte)24));
                Assert.True(clientProfile.isReadyToPlay);

                // The client's positions are carried forward by the time they took to arrive,
                // here the session's simulated half second.
                host.SimulatedLatency = TimeSpan.FromSeconds(0.5);
                writer.Write((byte)10);
                writer.Write(0f);
                writer.Write(clientProfile.activePlayer);
                writer.Write((byte)clientProfile.currentGoalie);
                writer.Write(false);
                foreach (var player in clientProfile.hockeyPlayers)
                {
                    writer.Write(player.currentPosition);
                    writer.Write(player.currentDirection);
                    writer.Write(player.rotation);
                    writer.Write(0f);
                    writer.Write(player.animationState);
                    writer.Write(false);
                }
                clientGamer.SendData(writer, SendDataOptions.InOrder);
                FieldInfo latency = typeof(OnlineTwoPlayerLogic).GetField("currentLatency", BindingFlags.NonPublic | BindingFlags.Instance);
                // Waits until the host records a nonzero latency, which must then fall between 0.5
                // and 1 second.
                for (int i = 0; i < 100 && (float)latency.GetValue(harness.MatchLogic()) == 0; i++)
                {
                    harness.Frames(1);
                    client.Update();
                }
                Assert.InRange((float)latency.GetValue(harness.MatchLogic()), 0.5f, 1f);

                client.Dispose();
            }
        }
    }
}
