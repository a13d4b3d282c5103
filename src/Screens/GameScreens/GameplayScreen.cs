using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;

using HockeyAction.ScreenManagement;
using HockeyAction.Screens.MenuScreens;
using HockeyAction.Screens.LobbyScreens;
using HockeyAction.GameLogic;

namespace HockeyAction.Screens.GameScreens
{
    /// <summary>
    /// Match screen that hands input, update and drawing to a game logic object chosen by game
    /// mode, and handles crowd sound, pause fading and the return to the lobby.
    /// </summary>
    public class GameplayScreen : GameScreen
    {
        #region Fields

        NetworkSession networkSession;
        ContentManager content;

        // Game mode - 1 player, 2 player on split screen, or 2 player online
        byte gameMode;

        GamePlayLogic gameLogic;

        // Background sound effect
        public Cue backgroundSound;

        float pauseAlpha;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new gameplay screen.
        /// </summary>
        public GameplayScreen(NetworkSession networkSession, byte gameMode)
        {
            this.networkSession = networkSession;
            this.gameMode = gameMode;

            // Fades in over 1.5 seconds and out over 0.5 seconds.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            bool rankedMatch = false;

            // This flag is the online logic's rankedMatch, true only in a ranked session; which
            // machine hosts comes from networkSession.IsHost. networkSession is read here without
            // a null check, so a session object is required in every mode.
            if (networkSession.SessionType == NetworkSessionType.Ranked)
                rankedMatch = true;

            // Check for game mode
            switch(this.gameMode)
            {
                // Check if it's single player mode 
                case 0:
                    this.gameLogic = new SinglePlayerLogic(this.content, this.networkSession, this.ScreenManager);
                    break;

                // Check if it's pass and play mode
                case 1:
                        this.gameLogic = new LocalTwoPlayerLogic(this.content, this.networkSession, this.ScreenManager);
                    break;

                // Check if it's online mode
                case 2:
                    this.gameLogic = new OnlineTwoPlayerLogic(this.content, this.networkSession, this.ScreenManager, rankedMatch);
                    break;

                // Any unknown mode value falls back to single player logic.
                default:
                    this.gameLogic = new SinglePlayerLogic(this.content, this.networkSession, this.ScreenManager);
                    break;
            }

            // If the menu music is currently playing, pause it
            if (Program.menuMusic != null && Program.menuMusic.IsPlaying)
                Program.menuMusic.Pause();

            // The crowd cue starts at load and is later paused and resumed by Update as the screen
            // loses and gains focus.
            backgroundSound = Program.soundBank.GetCue("ArenaCrowdAmbience");
            backgroundSound.Play();

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Handles user input
        /// </summary>
        public override void HandleInput()
        {
            this.gameLogic.HandlePlayerInput(ScreenManager);
        }


        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for covered keeps the screen from transitioning off when the pause
            // menu covers it; the cover is shown only through pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            // This reads the local IsActive property, which in online mode also marks gamers ready
            // or unready as a side effect.
            if (IsActive)
            {
                if (this.backgroundSound != null && this.backgroundSound.IsPaused)
                    this.backgroundSound.Resume();

                this.gameLogic.Update(gameTime, ScreenManager);
            }

            // This reads the base screen state, so in online mode the sounds pause when the screen
            // loses focus even though the match keeps updating.
            if (!base.IsActive)
            {
                if (this.backgroundSound != null && this.backgroundSound.IsPlaying)
                    this.backgroundSound.Pause();

                if (this.gameLogic.homeTeam.skateLoop.IsPlaying)
                    this.gameLogic.homeTeam.skateLoop.Pause();

                if (this.gameLogic.awayTeam.skateLoop.IsPlaying)
                    this.gameLogic.awayTeam.skateLoop.Pause();
            }

            // if the network session has returned to the lobby, go back
            // to the matching lobby screen.
            if (networkSession != null && !IsExiting)
            {
                if (networkSession.SessionState == NetworkSessionState.Lobby)
                {
                    // Modes 0 and 1 both go back to the quick match lobby; mode 2 goes to the
                    // network match lobby.
                    if (gameMode == 0)
                    {
                        LoadingScreen.Load(ScreenManager, true, null,
                            new BackgroundScreen(), 
                            new QuickMatchLobbyScreen(networkSession));
                    }
                    else if (gameMode == 1)
                    {
                        LoadingScreen.Load(ScreenManager, true, null,
                            new BackgroundScreen(),
                            new QuickMatchLobbyScreen(networkSession));
                    }
                    else if (gameMode == 2)
                    {
                        LoadingScreen.Load(ScreenManager, true, null,
                            new BackgroundScreen(),
                            new NetworkMatchLobbyScreen(networkSession));
                    }
                }
            }
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            this.gameLogic.Draw(gameTime, ScreenManager);

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Blends transition fade with pause dim; full pause dims only halfway, for example
                // a fully shown screen at pauseAlpha 1 gives alpha 0.5.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        /// <summary>
        /// Resets controller vibration.
        /// </summary>
        private void ResetGamePadVibration()
        {
            // A controlling player wins; otherwise every local gamer in the session has vibration
            // cleared.
            if (ControllingPlayer.HasValue)
            {
                // Reset the controlling player's controller
                GamePad.SetVibration(ControllingPlayer.Value, 0, 0);
            }
            else if (networkSession != null)
            {
                // Reset the controllers of all our local gamers
                foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
                {
                    GamePad.SetVibration(gamer.SignedInGamer.PlayerIndex, 0, 0);
                }
            }
        }
        #endregion



        #region Properties

        /// <summary>
        /// Determines whether or not the game is active. If this is a local
        /// session, the game is active if the game screen is active. If the
        /// multiplayer session is not local, we consider the game to not be
        /// active if the game is paused or if the network session has lost
        /// connection. Since a multiplayer session will not tie itself to one
        /// player, the other conditions will cause the game to pause. This
        /// requires that all gamers be marked as not ready when the game is
        /// paused or otherwise possibly inactive (e.g. unplugged controller or
        /// lost connection).
        /// </summary>
        private new bool IsActive
        {
            get
            {
                // Online mode never stops updating on lost focus, since the other player's game
                // continues; instead gamers are marked unready once per change and gameIsPaused
                // records that state. An exiting screen marks nobody: the lobby it returns to has
                // already replaced the gamers' profiles.
                if (this.gameMode == 2)
                {
                    if (!base.IsActive && !this.gameIsPaused && !IsExiting)
                    {
                        this.gameLogic.MarkGamersAsUnready();
                        this.gameIsPaused = true;
                    }
                    else if (base.IsActive && this.gameIsPaused)
                    {
                        this.gameLogic.MarkGamersAsReady();
                        this.gameIsPaused = false;
                    }

                    // Online play counts as active until the screen starts exiting, whatever the
                    // focus.
                    return !IsExiting;
                }

                return base.IsActive;
            }
        }

            #endregion

        // Keeps track of if the game is paused or viewing game statistics
        private bool gameIsPaused = false;
    }
}
