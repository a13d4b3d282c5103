/*
 * Turns a collection of found network sessions into a menu, with one entry per session plus Back.
 * Choosing a session starts an asynchronous join that a busy screen waits on. When the join
 * completes, the session is created from the async result, wrapped in a session component and
 * given a lobby screen, and this screen exits. The collection is disposed when a join succeeds or
 * the player backs out, but not when a join fails.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using HockeyAction.ScreenManagement;
using HockeyAction.Networking;
using HockeyAction.Screens.LobbyScreens;

namespace HockeyAction.Screens.NetworkScreens
{
    /// <summary>
    /// Lists the sessions a find operation returned; choosing one joins it and opens its lobby.
    /// </summary>
    public class JoinSessionScreen : MenuScreen
    {
        AvailableNetworkSessionCollection availableSessions;

        public JoinSessionScreen(AvailableNetworkSessionCollection availableSessions)
            : base("JOIN SESSION")
        {
            this.availableSessions = availableSessions;

            foreach (AvailableNetworkSession availableSession in availableSessions)
            {
                // Shows the host and the filled versus total slots. For example, 3 gamers with 5
                // open public slots reads "Host (3/8)".
                MenuEntry menuEntry = new MenuEntry(availableSession.HostGamertag + " (" +
                    availableSession.CurrentGamerCount + "/" +
                    (availableSession.CurrentGamerCount + availableSession.OpenPublicGamerSlots) + ")");

                // The delegate keeps the session that belongs to this entry.
                AvailableNetworkSession session = availableSession;
                menuEntry.Selected += delegate(object sender, PlayerIndexEventArgs e)
                {
                    JoinSession(session);
                };

                menuEntries.Add(menuEntry);
            }

            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);
            backMenuEntry.Selected += OnCancel;
            menuEntries.Add(backMenuEntry);
        }

        void JoinSession(AvailableNetworkSession availableSession)
        {
            try
            {
                // If BeginJoin throws at once, the error screen opens over this one, which stays
                // open so that another entry can be picked.
                IAsyncResult asyncResult = NetworkSession.BeginJoin(availableSession, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);
                busyScreen.OperationCompleted += JoinSessionOperationCompleted;
                ScreenManager.AddScreen(busyScreen, ControllingPlayer);
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        void JoinSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                NetworkSession networkSession = NetworkSession.EndJoin(e.AsyncResult);

                NetworkSessionComponent.Create(ScreenManager, networkSession);
                // The lobby gets no controlling player, so any input slot can drive it.
                ScreenManager.AddScreen(new NetworkMatchLobbyScreen(networkSession), null);

                // Disposed only after EndJoin succeeded. On a failed join the list stays alive for
                // another try.
                availableSessions.Dispose();
                ExitScreen();
            }
            catch (Exception exception)
            {
                ScreenManager.AddScreen(new NetworkErrorScreen(exception), ControllingPlayer);
            }
        }

        /// <summary>
        /// Backing out means no join from this list will follow, so the sessions are disposed
        /// before the screen leaves.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            availableSessions.Dispose();
            base.OnCancel(playerIndex);
        }
    }
}
