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
    public class EndGameScreen : MenuScreen
    {
        #region Variables

        NetworkSession networkSession;

        HockeyAction.PlayerProfiles.PlayerProfile homeTeam;

        HockeyAction.PlayerProfiles.PlayerProfile awayTeam;

        GameEventManager gameEvents;

        GameStatistics gameStatistics;

        #endregion

        #region Initialization methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public EndGameScreen(NetworkSession networkSession, HockeyAction.PlayerProfiles.PlayerProfile homeTeam,
            HockeyAction.PlayerProfiles.PlayerProfile awayTeam, GameEventManager gameEvents)
            : base("END OF THE GAME")
        {
            this.networkSession = networkSession;

            this.homeTeam = homeTeam;
            this.awayTeam = awayTeam;

            this.gameEvents = gameEvents;

            // Only the host gets the return-to-lobby entry, because ending the game affects the
            // whole session.
            if (networkSession.IsHost)
            {
                // Add a menu entry to let the user return to the lobby.
                MenuEntry returnToLobbyMenuEntry = new MenuEntry(Resources.ReturnToLobby);
                returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                menuEntries.Add(returnToLobbyMenuEntry);
            }

            // For the host, exiting ends the session for everyone. For others, it only removes
            // them.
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

            // Statistics are built here rather than in the constructor because they need
            // ScreenManager's font. HandleInput and Draw depend on this having run first.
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
            // Local gamers are polled in order. The first one whose input is handled stops the
            // loop, so one press cannot act twice in a frame.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // Each local gamer is assumed to have a signed-in profile here.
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

            // Statistics are drawn after the menu, so they appear on top of it.
            gameStatistics.Draw(gameTime, ScreenManager.spriteBatch, ScreenManager.blankTexture);
        }

        #endregion

        #region Handle user input, event handlers

        /// <summary>
        /// Event handler for when the Return to Lobby menu entry is selected.
        /// </summary>
        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Only the host can return to the lobby
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                // EndGame is called only while the session is still playing. Calling it in another
                // state is skipped, and a second selection does nothing.
                networkSession.EndGame();
            } 
        }


        /// <summary>
        /// Let the user leave the current network session he/she is in
        /// </summary>
        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The session component decides the host-or-member behaviour. The pressing controller
            // is passed so that the prompt goes to that player.
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }


        #endregion
    }
}
