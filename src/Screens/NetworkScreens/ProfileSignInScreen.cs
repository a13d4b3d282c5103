using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using HockeyAction.ScreenManagement;

namespace HockeyAction.Screens.NetworkScreens
{
    /// <summary>
    /// Makes sure the controlling player is signed in before a session is made: to LIVE for
    /// online session types, to any profile for local ones. It raises ProfileSignedIn and exits;
    /// when the sign-in panel closes with no suitable profile it shows the error instead.
    /// </summary>
    public class ProfileSignInScreen : GameScreen
    {
        NetworkSessionType sessionType;
        bool haveShownGuide;

        public event EventHandler<EventArgs> ProfileSignedIn;

        public ProfileSignInScreen(NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;

            IsPopup = true;
        }

        /// <summary>
        /// Only a player signed in to LIVE can buy the game.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];

            return gamer != null && gamer.IsSignedInToLive;
        }

        bool IsOnlineSessionType
        {
            get { return sessionType == NetworkSessionType.PlayerMatch || sessionType == NetworkSessionType.Ranked; }
        }

        bool ValidProfileSignedIn(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];

            return gamer != null && (gamer.IsSignedInToLive || !IsOnlineSessionType);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsExiting || Guide.IsVisible)
                return;

            PlayerIndex playerIndex = ControllingPlayer.GetValueOrDefault(PlayerIndex.One);

            if (ValidProfileSignedIn(playerIndex))
            {
                if (ProfileSignedIn != null)
                    ProfileSignedIn(this, EventArgs.Empty);

                ExitScreen();
            }
            else if (!haveShownGuide)
            {
                Guide.ShowSignIn(1, IsOnlineSessionType);
                haveShownGuide = true;
            }
            else
            {
                // The sign-in panel has closed and still nobody suitable is signed in.
                ExitScreen();
                ScreenManager.AddScreen(new NetworkErrorScreen(new InvalidOperationException(
                    "This requires a profile signed in to Xbox LIVE.")), ControllingPlayer);
            }
        }
    }
}
