using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using HockeyAction.PlayerProfiles;
using HockeyAction.ScreenManagement;
using HockeyAction.Networking;
using HockeyAction.GameLogic;
using HockeyAction.GameLogicManagers;
using HockeyAction.Screens.MenuScreens;

namespace HockeyAction.Screens.GameScreens
{
    /// <summary>
    /// Pause menu. Goalie, pull-goalie, controller and camera options all act on
    /// controllingPlayerProfile, the gamer who paused.
    /// </summary>
    public class PauseMenuScreen : MenuScreen
    {
        NetworkSession networkSession; //This network session
        PlayerProfile homeTeam;
        PlayerProfile awayTeam;
        GameEventManager gameEvents;
        PlayerProfile controllingPlayerProfile; //The player who can change goalie, pull goalie, change camera and swap controler settings

        MenuEntry changeGoalieMenuEntry;
        MenuEntry pullGoalieMenuEntry;
        MenuEntry gamePadControlMenuEntry;
        MenuEntry cameraViewMenuEntry;

        GameStatistics gameStatistics;

        /// <summary>
        /// Constructor
        /// </summary>
        public PauseMenuScreen(NetworkSession networkSession, PlayerProfile homeTeam, PlayerProfile awayTeam,
                                   GameEventManager gameEvents, PlayerProfile controllingPlayer)
            : base(Resources.Paused)
        {
            this.networkSession = networkSession;
            this.homeTeam = homeTeam;
            this.awayTeam = awayTeam;
            this.gameEvents = gameEvents;
            this.controllingPlayerProfile = controllingPlayer;

            MenuEntry resumeGameMenuEntry = new MenuEntry(Resources.ResumeGame);

            resumeGameMenuEntry.Selected += ResumeGame;

            menuEntries.Add(resumeGameMenuEntry);

            changeGoalieMenuEntry = new MenuEntry(Resources.ChangeGoalie);
            changeGoalieMenuEntry.Selected += ChangeGoalie;
            menuEntries.Add(changeGoalieMenuEntry);

            // Text is blank here and is filled in by UpdateMenuEntryText whenever menu locations
            // are updated, so it follows the goalie-pulled state.
            pullGoalieMenuEntry = new MenuEntry("");
            pullGoalieMenuEntry.Selected += PullGoalieOrPutGoalieBack;
            menuEntries.Add(pullGoalieMenuEntry);

            gamePadControlMenuEntry = new MenuEntry(Resources.GamePadControl);
            gamePadControlMenuEntry.Selected += GamePadControlMenuEntrySelected;
            menuEntries.Add(gamePadControlMenuEntry);

            cameraViewMenuEntry = new MenuEntry("Unknown");
            cameraViewMenuEntry.Selected += CameraMenuEntrySelected;
            menuEntries.Add(cameraViewMenuEntry);

            //Update the menu text to display the current camera
            SetMenuEntryText();
                   
            // Only the host gets the return-to-lobby entry, and the end entry's wording also
            // depends on being host.
            if (networkSession.IsHost)
            {
                //Add entry to end the game
                MenuEntry returnToLobbyMenuEntry = new MenuEntry(Resources.ReturnToLobby);

                //Hook up the menu entry
                returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                
                //Add the menu entry to the menu
                menuEntries.Add(returnToLobbyMenuEntry);
            }

            //Text for ending session
            string endMenuEntryText = networkSession.IsHost ? Resources.EndSession : Resources.LeaveSession;

            //Add endsession menu entry
            MenuEntry endMenuEntry = new MenuEntry(endMenuEntryText);

            //Hook up menu entry
            endMenuEntry.Selected += LeaveSessionMenuEntrySelected;

            //Add the menu entry to the menu
            menuEntries.Add(endMenuEntry);
        }

        /// <summary>
        /// Creates the game statistics display.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // The statistics panel needs ScreenManager fonts, which are not available in the
            // constructor, so it is created here.
            gameStatistics = new GameStatistics(homeTeam, awayTeam, gameEvents, this, ScreenManager.font18Regular);
        }

         /// <summary>
         /// Sets the camera menu entry text to the current camera view.
         /// </summary>
        private void SetMenuEntryText()
        {
            cameraViewMenuEntry.Text = "CAMERA [ " + Program.cameraViews[Program.currentCamera] + " ]";
        }

        /// <summary>
        /// Initial processing at the beginning of input handling.
        /// </summary>
        public override void HandleInput()
        {
            //Go through each gamer on the computer
            foreach (LocalNetworkGamer localGamer in networkSession.LocalGamers)
            {
                PlayerIndex playerIndex = localGamer.SignedInGamer.PlayerIndex;

                if (RespondToInput(playerIndex))
                {
                    // Stops after the first gamer whose input was handled, so one press is not
                    // acted on twice in a frame.
                    break;
                }
            }
        }

        /// <summary>
        /// Performs all input handling for this screen.
        /// </summary>
        public override bool RespondToInput(PlayerIndex playerIndex)
        {
            bool buttonPressed = false;

            //Check for button responses
            if (MenuUp(playerIndex))
                buttonPressed = true;

            if (MenuDown(playerIndex))
                buttonPressed = true;

            if (Select(playerIndex))
                buttonPressed = true;
            else if (Cancel(playerIndex))
                buttonPressed = true;

            buttonPressed |= gameStatistics.HandleInput(playerIndex);

            return buttonPressed;          
        }

        /// <summary>
        /// Updates the locations of the menu entries
        /// </summary>
        protected override void UpdateMenuEntryLocations()
        {
            UpdateMenuEntryText();

            base.UpdateMenuEntryLocations();
        }

        private void UpdateMenuEntryText()
        {
            if (!controllingPlayerProfile.isGoaliePulled) pullGoalieMenuEntry.Text = "PULL GOALIE";
            else pullGoalieMenuEntry.Text = "RETURN GOALIE";
        }

        /// <summary>
        /// Draw entirety of pause menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            gameStatistics.Draw(gameTime, ScreenManager.spriteBatch, ScreenManager.blankTexture);
        }

        /// <summary>
        /// Event handler for when the Resume game menu entry is selected.
        /// </summary>
        public void ResumeGame(object sender, PlayerIndexEventArgs e)
        {
            if (!IsExiting)
            {
                MarkGamersAsReady();

                ExitScreen();
            }
        }

        /// <summary>
        /// When the user cancels the menu, mark the gamers as ready to play.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            if (!IsExiting)
            {
                MarkGamersAsReady();
            }

            base.OnCancel(playerIndex);
        }

        /// <summary>
        /// Event handler for when the Chance goalie menu entry is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangeGoalie(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ChangeGoalieScreen(controllingPlayerProfile), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Pull goalie menu entry is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PullGoalieOrPutGoalieBack(object sender, PlayerIndexEventArgs e)
        {
            if (!controllingPlayerProfile.isGoaliePulled)
            {
                // Swaps slot 0 from the goalie model to the extra skater model, giving it the
                // first available player from group 4.
                controllingPlayerProfile.hockeyPlayers[0] = controllingPlayerProfile.sixthPlayerModel;

                bool[] activeForwardDefencesAndGoalies = controllingPlayerProfile.hockeyTeam.GetAvailablePlayers(controllingPlayerProfile.playersInPenaltyBox, controllingPlayerProfile.currentDefenceLine, controllingPlayerProfile.currentForwardLine);

                controllingPlayerProfile.hockeyPlayers[0].playerInformationIndex = controllingPlayerProfile.GetFirstAvailablePlayer(activeForwardDefencesAndGoalies, 4);

                // Positions and facing are reset for the swapped player, and it is placed at x =
                // -1000 before play resumes.
                controllingPlayerProfile.SetRandomTargetPositions(GamePlayLogic.hockeyArena, GamePlayLogic.hockeyPuck.position.Z);

                controllingPlayerProfile.hockeyPlayers[0].rotationMatrix = Matrix.Identity;
                controllingPlayerProfile.hockeyPlayers[0].currentDirection = new Vector3(0, 0, -1);
                controllingPlayerProfile.hockeyPlayers[0].rotationMatrix *= Matrix.CreateRotationY(0.0f);
                controllingPlayerProfile.hockeyPlayers[0].rotation = Quaternion.CreateFromRotationMatrix(controllingPlayerProfile.hockeyPlayers[0].rotationMatrix);

                controllingPlayerProfile.hockeyPlayers[0].currentPosition = new Vector3(-1000.0f, 0, 0);

                controllingPlayerProfile.isGoaliePulled = true;
            }
            else if (controllingPlayerProfile.isGoaliePulled)
            {
                // Putting the goalie back restores the goalie model and the currently selected
                // goalie into slot 0.
                controllingPlayerProfile.hockeyPlayers[0] = controllingPlayerProfile.goalieModel;

                controllingPlayerProfile.hockeyPlayers[0].playerInformationIndex = controllingPlayerProfile.currentGoalie;

                controllingPlayerProfile.SetRandomTargetPositions(GamePlayLogic.hockeyArena, GamePlayLogic.hockeyPuck.position.Z);

                controllingPlayerProfile.hockeyPlayers[0].rotationMatrix = Matrix.Identity;
                controllingPlayerProfile.hockeyPlayers[0].currentDirection = new Vector3(0, 0, -1);
                controllingPlayerProfile.hockeyPlayers[0].rotationMatrix *= Matrix.CreateRotationY(0.0f);
                controllingPlayerProfile.hockeyPlayers[0].rotation = Quaternion.CreateFromRotationMatrix(controllingPlayerProfile.hockeyPlayers[0].rotationMatrix);

                controllingPlayerProfile.hockeyPlayers[0].currentPosition = new Vector3(-1000.0f, 0, 0);

                controllingPlayerProfile.isGoaliePulled = false;
            }
        }

        /// <summary>
        /// Event handler for when the Gamepad control menu entry is selected.
        /// </summary>
        private void GamePadControlMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new GamePadControlScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Camera menu entry is selected.
        /// </summary>
        private void CameraMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Steps through the camera views and wraps back to 0 after the last one.
            Program.currentCamera++;
            if (Program.currentCamera >= Program.cameraViews.Length) Program.currentCamera = 0;

            SetMenuEntryText();
        }

        /// <summary>
        /// Event handler for when the Return to lobby menu entry is selected
        /// </summary>
        private void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // EndGame is called only while the session is playing, so a second selection during
            // the transition does nothing.
            if (networkSession.SessionState == NetworkSessionState.Playing)
            {
                networkSession.EndGame();
            }
        }

        /// <summary>
        /// Event handler for when the Leave Session menu entry is selected
        /// </summary>
        private void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {   
            NetworkSessionComponent.LeaveSession(ScreenManager, e.PlayerIndex);
        }

        /// <summary>
        /// Marks the local gamers as ready to play.
        /// </summary>
        public void MarkGamersAsReady()
        {
            // Mark all the signed in local gamers as ready to play again
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // Get the profile of the controlling gamer
                PlayerProfile playerProfile = gamer.Tag as PlayerProfile;

                // Each local gamer's Tag must be a PlayerProfile by now; a different Tag would
                // make this a null dereference.
                playerProfile.isReadyToPlay = true;
            }
        }

        /// <summary>
        /// Marks the local gamers as not ready to play.
        /// </summary>
        public void MarkGamersAsUnready()
        {
            // Mark all the signed in local gamers as not ready to play
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                // Get the profile of the controlling gamer
                PlayerProfile playerProfile = gamer.Tag as PlayerProfile;

                playerProfile.isReadyToPlay = false;
            }
        }
    }
}
