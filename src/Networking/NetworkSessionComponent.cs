/*
 * Wraps one NetworkSession in a game component. Create registers the session as a service and adds
 * the component; Update pumps the session every frame; the session's events queue join, leave and
 * end messages; and an update exception or the session ending both lead to LeaveToMainMenu, which
 * disposes the component and loads the main menu. Dispose unregisters everything and nulls
 * networkSession, which later Update and Dispose calls check. The static LeaveSession and
 * InviteAccepted reach the live instance by scanning Game.Components.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.LobbyScreens;
using HockeyAction.Screens.MenuScreens;
using HockeyAction.Screens.NetworkScreens;

namespace HockeyAction.Networking
{
    /// <summary>
    /// Owns the running network session: registers it as a game service, updates it every
    /// frame, shows who joins and leaves, and returns to the main menu when it ends.
    /// </summary>
    public class NetworkSessionComponent : GameComponent
    {
        /// <summary>
        /// How many gamers of this machine may be in the session.
        /// </summary>
        public static int MaxLocalGamers { get; set; }

        ScreenManager screenManager;
        NetworkSession networkSession;
        IMessageDisplay messageDisplay;

        /// <summary>
        /// Private, so only Create builds one, keeping the service registration and component
        /// registration together.
        /// </summary>
        NetworkSessionComponent(ScreenManager screenManager, NetworkSession networkSession)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.networkSession = networkSession;

            networkSession.GamerJoined += GamerJoined;
            networkSession.GamerLeft += GamerLeft;
            networkSession.SessionEnded += NetworkSessionEnded;
        }

        /// <summary>
        /// Starts managing a session; LoadingScreen and the lobbies find it through the game's
        /// services.
        /// </summary>
        public static void Create(ScreenManager screenManager, NetworkSession networkSession)
        {
            Game game = screenManager.Game;

            game.Services.AddService(typeof(NetworkSession), networkSession);
            game.Components.Add(new NetworkSessionComponent(screenManager, networkSession));
        }

        public override void Initialize()
        {
            base.Initialize();

            // If no IMessageDisplay service was registered by now, messageDisplay stays null and
            // every message below is skipped.
            messageDisplay = (IMessageDisplay)Game.Services.GetService(typeof(IMessageDisplay));
        }

        public override void Update(GameTime gameTime)
        {
            // Null after Dispose, so a disposed component that still gets updated does nothing.
            if (networkSession == null)
                return;

            try
            {
                // The session raises GamerJoined, GamerLeft and SessionEnded from inside this
                // call, so those handlers can run here.
                networkSession.Update();
            }
            catch (Exception exception)
            {
                if (messageDisplay != null)
                    messageDisplay.ShowMessage("NETWORK ERROR: {0}", exception.Message);

                // Any failure ends this component's session instead of leaving it half working.
                LeaveToMainMenu();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && networkSession != null)
            {
                // Removing the service and component first means FindSessionComponent no longer
                // returns this instance.
                Game.Services.RemoveService(typeof(NetworkSession));
                Game.Components.Remove(this);

                // Leaving on purpose is not the session ending under us.
                networkSession.SessionEnded -= NetworkSessionEnded;
                networkSession.Dispose();
                // Both the catch in Update and NetworkSessionEnded can reach LeaveToMainMenu;
                // nulling here makes a second Dispose skip this block.
                networkSession = null;
            }

            base.Dispose(disposing);
        }

        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            // Gamers on this machine are skipped, so only remote players produce messages.
            if (messageDisplay != null && !e.Gamer.IsLocal)
                messageDisplay.ShowMessage("{0} JOINED", e.Gamer.Gamertag);
        }

        void GamerLeft(object sender, GamerLeftEventArgs e)
        {
            if (messageDisplay != null && !e.Gamer.IsLocal)
                messageDisplay.ShowMessage("{0} LEFT", e.Gamer.Gamertag);
        }

        void NetworkSessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            if (messageDisplay != null)
                messageDisplay.ShowMessage("THE SESSION HAS ENDED");

            LeaveToMainMenu();
        }

        void LeaveToMainMenu()
        {
            // The old session is torn down before the menu screens are loaded.
            Dispose();

            LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        static NetworkSessionComponent FindSessionComponent(Game game)
        {
            // Returns the first NetworkSessionComponent in component order, or null when there is
            // none.
            foreach (IGameComponent component in game.Components)
            {
                if (component is NetworkSessionComponent)
                    return (NetworkSessionComponent)component;
            }

            return null;
        }

        /// <summary>
        /// Asks to confirm, then ends the session (host) or leaves it (others) and goes back to
        /// the main menu.
        /// </summary>
        public static void LeaveSession(ScreenManager screenManager, PlayerIndex playerIndex)
        {
            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            // Without a running session no confirmation is shown.
            if (self == null)
                return;

            // The host's prompt is to end the session for everyone; other players are asked to
            // leave it.
            string message = self.networkSession.IsHost ? Resources.EndSession : Resources.LeaveSession;

            MessageBoxScreen confirmMessageBox = new MessageBoxScreen(message + "?");
            // Nothing happens until the player accepts; the handler captures self, the instance
            // found at this moment.
            confirmMessageBox.Accepted += delegate { self.LeaveToMainMenu(); };

            screenManager.AddScreen(confirmMessageBox, playerIndex);
        }

        /// <summary>
        /// Leaves any current session and joins the one the invitation is for.
        /// </summary>
        public static void InviteAccepted(ScreenManager screenManager, InviteAcceptedEventArgs e)
        {
            // An invitation to the session already joined is ignored.
            if (e.IsCurrentSession)
                return;

            NetworkSessionComponent self = FindSessionComponent(screenManager.Game);

            // The old session must be disposed first: Dispose removes the NetworkSession service,
            // and Create adds it again, which fails while one is registered.
            if (self != null)
                self.Dispose();

            PlayerIndex playerIndex = e.Gamer.PlayerIndex;

            try
            {
                // The join runs asynchronously; NetworkBusyScreen waits for it and raises
                // OperationCompleted with its result.
                IAsyncResult asyncResult = NetworkSession.BeginJoinInvited(new List<SignedInGamer> { e.Gamer }, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(asyncResult);
                busyScreen.OperationCompleted += delegate(object sender, OperationCompletedEventArgs args)
                {
                    try
                    {
                        // EndJoinInvited rethrows any join failure, which is shown as an error
                        // screen instead of reaching the lobby.
                        NetworkSession networkSession = NetworkSession.EndJoinInvited(args.AsyncResult);

                        Create(screenManager, networkSession);
                        LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(), new NetworkMatchLobbyScreen(networkSession));
                    }
                    catch (Exception exception)
                    {
                        screenManager.AddScreen(new NetworkErrorScreen(exception), playerIndex);
                    }
                };

                screenManager.AddScreen(busyScreen, playerIndex);
            }
            catch (Exception exception)
            {
                // This catch covers failures when starting the join, before the busy screen
                // exists.
                screenManager.AddScreen(new NetworkErrorScreen(exception), playerIndex);
            }
        }
    }
}
