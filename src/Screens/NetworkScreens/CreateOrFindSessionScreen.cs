/*
 * Offers create, find and back for a network session of the type passed in, and turns each choice
 * into an asynchronous XNA networking call. Create and find both start the operation for only the
 * pad that made the choice, hand the IAsyncResult to a NetworkBusyScreen, and finish in a
 * completion handler that the busy screen raises. A created session leads to the match lobby; a
 * search leads to the join screen or a no-sessions message. An exception thrown while starting or
 * ending either operation is shown on a NetworkErrorScreen.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using HockeyAction.ScreenManagement;
using HockeyAction.Networking;
using HockeyAction.Screens.LobbyScreens;
using HockeyAction.Screens.MenuScreens;

#endregion

namespace HockeyAction.Screens.NetworkScreens
{
    public class CreateOrFindSessionScreen : MenuScreen
    {

        /// <summary>
        /// The session type chosen by the caller; create and find both use it, so they create and
        /// search for the same kind of session.
        /// </summary>
        NetworkSessionType sessionType;

        /// <summary>
        /// Constructor lets you choose what type of session will be created.
        /// </summary>
        public CreateOrFindSessionScreen(NetworkSessionType sessionType)
            : base(GetMenuTitle(sessionType))
        {
            this.sessionType = sessionType;

            // Create our menu entries.
            MenuEntry createSessionMenuEntry = new MenuEntry(Resources.CreateSession);
            MenuEntry findSessionsMenuEntry = new MenuEntry(Resources.FindSessions);
            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);

            // Hook up menu event handlers.
            createSessionMenuEntry.Selected += CreateSessionMenuEntrySelected;
            findSessionsMenuEntry.Selected += FindSessionsMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            menuEntries.Add(createSessionMenuEntry);
            menuEntries.Add(findSessionsMenuEntry);
            menuEntries.Add(backMenuEntry);
        }


        /// <summary>
        /// Helper chooses a title string based on the session type.
        /// </summary>
        static string GetMenuTitle(NetworkSessionType sessionType)
        {
            // Only system link, player match and ranked are accepted. Any other type, such as
            // Local, throws here inside the base constructor call, so the screen cannot be built
            // for it.
            switch (sessionType)
            {
                case NetworkSessionType.SystemLink:
                    return "SYSTEM LINK (UNRANKED)";

                case NetworkSessionType.PlayerMatch:
                    return "XBOX LIVE (UNRANKED)";

                case NetworkSessionType.Ranked:
                    return "XBOX LIVE (RANKED)";

                default:
                    throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Event handler for when the Create Session menu entry is selected.
        /// </summary>
        void CreateSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Begin an asynchronous network session create operation.
            NetworkSessionComponent.MaxLocalGamers = 1;

            try
            {
                // Only the gamer on the pad that chose the entry is passed in, matching
                // MaxLocalGamers set to 1 just above.
                List<SignedInGamer> gamers = new List<SignedInGamer>(1);
                gamers.Add(Gamer.SignedInGamers[e.PlayerIndex]);
                // The session allows 2 gamers in total with 0 private slots and no session
                // properties. No callback or state is passed; completion arrives through the busy
                // screen's OperationCompleted event.
                IAsyncResult asyncResult = NetworkSession.BeginCreate(sessionType, gamers, 2, 0, null, null, null);

                NetworkBusyScreen networkBusy = new NetworkBusyScreen(asyncResult);
                networkBusy.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(CreateSessionOperationCompleted);
                ScreenManager.AddScreen(networkBusy, ControllingPlayer);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }


        /// <summary>
        /// Event handler for when our network create operation completes.
        /// </summary>
        void CreateSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // End the create operation, and if it worked go to the lobby screen.
                NetworkSession networkSession = NetworkSession.EndCreate(e.AsyncResult);

                // EndCreate throws if creation failed, so the lobby is only added once a session
                // exists, and the session is handed to NetworkSessionComponent before the lobby
                // screen gets it.
                NetworkSessionComponent.Create(ScreenManager, networkSession);
                ScreenManager.AddScreen(new NetworkMatchLobbyScreen(networkSession), null);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }

        }


        /// <summary>
        /// Event handler for when the Find Sessions menu entry is selected.
        /// </summary>
        void FindSessionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Begin an asynchronous network session find operation.
            NetworkSessionComponent.MaxLocalGamers = 1;
            try
            {
                List<SignedInGamer> gamers = new List<SignedInGamer>(1);
                gamers.Add(Gamer.SignedInGamers[e.PlayerIndex]);
                IAsyncResult asyncResult = NetworkSession.BeginFind(sessionType, gamers, null, null, null);

                NetworkBusyScreen networkBusy = new NetworkBusyScreen(asyncResult);
                networkBusy.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(FindSessionsOperationCompleted);
                ScreenManager.AddScreen(networkBusy, ControllingPlayer);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }

        /// <summary>
        /// Event handler for when our network find operation completes.
        /// </summary>
        void FindSessionsOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            GameScreen results;

            try
            {
                AvailableNetworkSessionCollection availableSessions =
                                    NetworkSession.EndFind(e.AsyncResult);

                // With no matches the empty collection is disposed here and a message is shown;
                // otherwise it is passed to JoinSessionScreen undisposed, leaving that screen to
                // own it.
                if (availableSessions.Count == 0)
                {
                    availableSessions.Dispose();
                    results = new MessageBoxScreen(Resources.NoSessionsFound, false);
                }
                else
                {
                    results = new JoinSessionScreen(availableSessions);
                }
            }
            catch (Exception exception)
            {
                results = new NetworkErrorScreen(exception);
            }

            // The try only picks which screen to show, so success, no results and failure all
            // reach this single AddScreen.
            ScreenManager.AddScreen(results, ControllingPlayer);
        }
    }
}
