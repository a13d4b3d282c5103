using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using HockeyAction.ScreenManagement;
using HockeyAction.Networking;
using HockeyAction.Screens.NetworkScreens;
using HockeyAction.Screens.LobbyScreens;

namespace HockeyAction.Screens.MenuScreens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    public class MainMenuScreen : MenuScreen
    {
        #region Initialization

        ContentManager content;
        MenuEntry buyMenuEntry;
        Texture2D hockeyFeelHeading;

        /// <summary>
        /// Starts true so the first Update checks the licence; once the game is found unlocked the
        /// buy entry is removed and the check stops.
        /// </summary>
        bool isTrialGame = true;

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("")
        {
            isTrialGame = true;

            // Create our menu entries.
            MenuEntry quickMatchMenuEntry = new MenuEntry(Resources.QuickMatch);
            MenuEntry networkMatchMenuEntry = new MenuEntry(Resources.NetworkMatch);
            MenuEntry editTeamsMenuEntry = new MenuEntry(Resources.EditTeams);
            MenuEntry optionsMenuEntry = new MenuEntry(Resources.Options);
            // Kept in a field so Update can remove this entry from the menu once the game is no
            // longer in trial mode.
            buyMenuEntry = new MenuEntry("UNLOCK THIS GAME");
            MenuEntry exitMenuEntry = new MenuEntry(Resources.Exit);

            // Hook up menu event handlers.
            quickMatchMenuEntry.Selected += QuickMatchMenuEntrySelected;
            networkMatchMenuEntry.Selected += NetworkMatchMenuEntrySelected;
            editTeamsMenuEntry.Selected += EditTeamsMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            buyMenuEntry.Selected += ShowMarketPlace;
            // Exit goes through the same confirmation box as pressing back on the menu.
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            menuEntries.Add(quickMatchMenuEntry);
            menuEntries.Add(networkMatchMenuEntry);
            menuEntries.Add(editTeamsMenuEntry);
            menuEntries.Add(optionsMenuEntry);
            menuEntries.Add(buyMenuEntry);
            menuEntries.Add(exitMenuEntry);
          
            //resume our menu music when this happens
            if (Program.menuMusic != null && Program.menuMusic.IsPaused )
            {
                //only resume if our menu music isn't turned off
                if (!Program.menuMusicOff)
                {
                    Program.menuMusic.Resume();
                }
            }
        }

        /// <summary>
        /// Loads the content required for this screen
        /// </summary>
        public override void LoadContent()
        {
            // using the base's version allows us to get the sample screenshot to draw behind our menu
            base.LoadContent();
            //check to see if we have initialized the content before prompting for soundtrack or anything
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            hockeyFeelHeading = content.Load<Texture2D>("MenuTextures/hockeyHeading");
            // Runs each time the screen loads, after the base content, so the storage device is
            // chosen before any screen reached from this menu reads or saves data.
            Program.dataStorageManager.SelectCommonStorageDevice();
        }

        /// <summary>
        /// Unloads our content.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            // Guide.IsTrialMode can change while the menu is open after a purchase, so it is
            // polled every frame until the full version is seen.
            if (isTrialGame)
            {
                if (!Guide.IsTrialMode)
                {
                    menuEntries.Remove(buyMenuEntry);
                    isTrialGame = false;
                }
            }
        }


        /// <summary>
        /// Draws the main menu screen.  We use the base's drawing a background, then draw the title of this screen
        /// and then the menus.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // this does the common drawing of the background image
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.spriteBatch;

            spriteBatch.Begin();
            // Fixed 512x72 rectangle at (148, 72); multiplying by TransitionAlpha fades the
            // heading in and out with the screen.
            spriteBatch.Draw(hockeyFeelHeading,
                new Rectangle(148, 72, 512, 72),
                Color.White * TransitionAlpha);
            spriteBatch.End();
        }
        #endregion

         #region Handle Input

        void QuickMatchMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Local play still needs a signed-in profile, so the session is only created from the
            // sign-in callback.
            ProfileSignInScreen profileSignInScreen = new ProfileSignInScreen(NetworkSessionType.Local);
            profileSignInScreen.ProfileSignedIn += delegate
            {
                // Captures the index of the player who chose the entry, so that player's profile
                // is the one placed in the session.
                StartQuickMatchSessionOperation(e.PlayerIndex);
            };

            ScreenManager.AddScreen(profileSignInScreen, e.PlayerIndex);
        }

        private void StartQuickMatchSessionOperation(PlayerIndex playerIndex)
        {
            // Async Pattern: Start operation
            NetworkSessionComponent.MaxLocalGamers = 2;
            try
            {
                List<SignedInGamer> localGamers = new List<SignedInGamer>(1);
                // Only the selecting player joins at creation; the second local slot is filled
                // later.
                localGamers.Add(Gamer.SignedInGamers[playerIndex]);
                // No callback is passed; the busy screen polls the IAsyncResult and raises
                // OperationCompleted when it finishes.
                IAsyncResult result = NetworkSession.BeginCreate(
                    NetworkSessionType.Local, // sessionType
                    localGamers, // localGamers
                    2, // maxGamers
                    0, // privateGamerSlots
                    null, // networkSessionProperties
                    null, // asyncCallback
                    null); // asyncState

                NetworkBusyScreen busyScreen = new NetworkBusyScreen(result);
                busyScreen.OperationCompleted += QuickMatchSessionOperationCompleted;
                ScreenManager.AddScreen(busyScreen, playerIndex);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);
                ScreenManager.AddScreen(errorScreen, playerIndex);
            }
        }

        void QuickMatchSessionOperationCompleted(object sender, OperationCompletedEventArgs e)
        {
            try
            {
                // Async Pattern: End operation
                NetworkSession networkSession = NetworkSession.EndCreate(e.AsyncResult);
                NetworkSessionComponent.Create(ScreenManager, networkSession);
                // Added with no controlling player so every local gamer can drive the lobby.
                ScreenManager.AddScreen(new QuickMatchLobbyScreen(networkSession), null);
            }
            catch (Exception exception)
            {
                NetworkErrorScreen errorScreen = new NetworkErrorScreen(exception);
                ScreenManager.AddScreen(errorScreen, ControllingPlayer);
            }
        }


        void NetworkMatchMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new NetworkMatchScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Edit Teams menu entry is selected.
        /// </summary>
        void EditTeamsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new SelectTeamScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(Resources.ConfirmExitSample);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        void ShowMarketPlace(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen signInText = new MessageBoxScreen(Resources.ConfirmSignIn);
            //no sign in needed
            if (ProfileSignInScreen.CanPlayerBuyGame(e.PlayerIndex))
            {
                Guide.ShowMarketplace(e.PlayerIndex);
            }else
            {
                // Opens the sign-in panel for one pane, online profiles only, because buying needs
                // an online account.
                signInText.Accepted += delegate { Guide.ShowSignIn(1, true); };
                ScreenManager.AddScreen(signInText, e.PlayerIndex);
            }

        }

       
        #endregion
    }
}
