using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using HockeyAction.ScreenManagement;
using HockeyAction.PlayerProfiles;
using HockeyAction.Networking;
using HockeyAction.GameLogicManagers;

namespace HockeyAction.Screens.GameScreens
{
    /// <summary>
    /// Shown between periods. It offers the next period, a goalie change, return to lobby (host
    /// only) and leaving, with statistics drawn over the menu.
    /// </summary>
    public class PeriodPauseScreen : MenuScreen
    {
        #region Variables

        NetworkSession networkSession;

        HockeyAction.PlayerProfiles.PlayerProfile homeTeam;

        HockeyAction.PlayerProfiles.PlayerProfile awayTeam;

        GameEventManager gameEvents;

        MenuEntry changeGoalieMenuEntry;

        GameStatistics gameStatistics;

        #endregion

        #region Initialization methods


        /// <summary>
        /// Constructor.
        /// </summary>
        public PeriodPauseScreen(NetworkSession networkSession, HockeyAction.PlayerProfiles.PlayerProfile homeTeam,
            HockeyAction.PlayerProfiles.PlayerProfile awayTeam, GameEventManager gameEvents)
            : base("PERIOD INTERMISSION")
        {
            // References are kept so the statistics, built in LoadContent, can read the current
            // teams and events.
            this.networkSession = networkSession;

            this.homeTeam = homeTeam;
            this.awayTeam = awayTeam;

            this.gameEvents = gameEvents;

            // Start next period
            MenuEntry nextPeriodEntry = new MenuEntry("NEXT PERIOD");
            nextPeriodEntry.Selected += StartNextPeriodMenuEntrySelected;
            menuEntries.Add(nextPeriodEntry);

            // Change goalie
            changeGoalieMenuEntry = new MenuEntry(Resources.ChangeGoalie);
            changeGoalieMenuEntry.Selected += ChangeGoalie;
            menuEntries.Add(changeGoalieMenuEntry);

            if (networkSession.IsHost)
            {
                // Add a menu entry to let the user return to the lobby.
                MenuEntry returnToLobbyMenuEntry = new MenuEntry(Resources.ReturnToLobby);
                returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                menuEntries.Add(returnToLobbyMenuEntry);
            }

            string exitMenuEntryText = networkSession.IsHost ? Resources.EndSession : Resources.LeaveSession;

            // Add a menu entry to let the user exit the session.
            MenuEntry exitMenuEntry = new MenuEntry(exitMenuEntryText);
            exitMenuEntry.Selected += LeaveSessionMenuEntrySelected;
            menuEntries.Add(exitMenuEntry);

            TransitionOnTime = TimeSpan.FromSeconds(1.5);

            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads the graphics content for the scene.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // This must run before the first HandleInput or Draw, which use gameStatistics without
            // a null check.
            gameStatistics = new GameStatistics(homeTeam, awayTeam, gameEvents, this, ScreenManager.font18Regular);
        }

        #endregion

        #region Handle input, GameScreen methods

        /// <summary>
        /// Respond to user input, changing the selected entry and accepting
        /// or cancelling the message box.
        /// </summary>
        public override void HandleInput()
        {
            // Polling stops at the first local gamer whose input is handled.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;

                if (RespondToInput(playerIndex))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Handle an input at a time, this checks all local gamers on the system, see if some pressed a button.
        /// </summary>
        /// <param name="playerIndex"> The controller that short press a button </param>
        public override bool RespondToInput(PlayerIndex playerIndex)
        {
            bool hasFoundInput = false;

            if (MenuUp(playerIndex))
            {
                hasFoundInput = true;
            }

            if (MenuDown(playerIndex))
            {
                hasFoundInput = true;
            }

            if (Select(playerIndex))
            {
                hasFoundInput = true;
            }

            hasFoundInput |= gameStatistics.HandleInput(playerIndex);

            return hasFoundInput;
        }

        #endregion

        #region Draw method

        /// <summary>
        /// Draw the information isn't in the lobby.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            gameStatistics.Draw(gameTime, ScreenManager.spriteBatch, ScreenManager.blankTexture);
        }

        #endregion

        #region Handle user input, event handlers

        /// <summary>
        /// Starts next period.
        /// </summary>
        void StartNextPeriodMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The IsExiting guard keeps a second press during the fade-out from marking gamers
            // ready again.
            if (!IsExiting)
            {
                MarkGamersAsReady();

                // Leaving goes through OnCancel, so starting the next period and backing out share
                // a single exit path.
                OnCancel(e.PlayerIndex);
            }
        }


        /// <summary>
        /// On cancel event, capture every possible way that can exit this screen
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Every way off this screen, including back or cancel, marks the local gamers ready.
            // Otherwise the next period could wait on them.
            if (!IsExiting)
            {
                MarkGamersAsReady();
            }

            // The base call starts the exit transition. It runs even when already exiting.
            base.OnCancel(playerIndex);
        }


        /// <summary>
        /// Event handler for when change goalie screen menu entry is selected.
        /// </summary>
        void ChangeGoalie(object sender, PlayerIndexEventArgs e)
        {
            // This stays null if no local gamer matches the pressing controller, or if that
            // gamer's Tag is not a HumanPlayerProfile.
            HockeyAction.PlayerProfiles.PlayerProfile goalieProfile = null;

            foreach (var gamer in networkSession.LocalGamers)
            {
                if (gamer.SignedInGamer.PlayerIndex == e.PlayerIndex)
                    goalieProfile = gamer.Tag as HumanPlayerProfile;
            }

            // The change screen is opened for the controller that pressed, on top of this one.
            ScreenManager.AddScreen(new ChangeGoalieScreen(goalieProfile), e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when Return to Lobby menu entry is selected.
        /// </summary>
        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Only the host can return to the lobby
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                // Ending the game is what returns every gamer in the session to the lobby.
                networkSession.EndGame();
            }
        }


        /// <summary>
        /// Let the user leave the current network session he/she is in
        /// </summary>
        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Hosts end the session and others leave it. This is handled inside the session
            // component.
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }


        /// <summary>
        /// Every local gamer's Tag must hold a PlayerProfile. Otherwise profile is null and the
        /// assignment throws.
        /// </summary>
        public void MarkGamersAsReady()
        {
            // Change states for all player controlled players
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // Get the player's profile
                PlayerProfile profile = gamer.Tag as PlayerProfile;

                profile.isReadyToPlay = true;
            }
        }


        /// <summary>
        /// This reverses MarkGamersAsReady for all local gamers, with the same Tag precondition.
        /// </summary>
        public void MarkGamersAsUnready()
        {
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // Get the player's profile
                PlayerProfile profile = gamer.Tag as PlayerProfile;

                profile.isReadyToPlay = false;
            }
        }

        #endregion
    }
}
