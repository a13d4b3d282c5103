/*
 * Menu for choosing a network match type. The System Link and Live Unranked entries both go
 * through CreateOrFindSession, which first pushes a profile sign-in screen for the chosen session
 * type. Only once that screen raises ProfileSignedIn is the create-or-find session screen added,
 * for the same player. Back closes the menu through OnCancel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

using HockeyAction.ScreenManagement;
using HockeyAction.Screens.NetworkScreens;


namespace HockeyAction.Screens.MenuScreens
{
	public class NetworkMatchScreen : MenuScreen
	{
		#region Fields

		MenuEntry systemLinkMenuEntry;
		MenuEntry liveUnrankedMenuEntry;
		MenuEntry backMenuEntry;


		#endregion
		
		#region Initialization


		public NetworkMatchScreen()
			: base(Resources.NetworkMatch)
		{
			systemLinkMenuEntry = new MenuEntry(Resources.SystemLink);
			liveUnrankedMenuEntry = new MenuEntry(Resources.LiveUnranked);
			backMenuEntry = new MenuEntry(Resources.Back);
			
			systemLinkMenuEntry.Selected += SystemLinkSelected;
			liveUnrankedMenuEntry.Selected += LiveUnrankedSelected;
			backMenuEntry.Selected += OnCancel;

			// Entries appear in the order they are added.
			menuEntries.Add(systemLinkMenuEntry);
			menuEntries.Add(liveUnrankedMenuEntry);
			menuEntries.Add(backMenuEntry);

		}


		#endregion
		
		#region Handle Input

		
		void SystemLinkSelected(object sender, PlayerIndexEventArgs e)
		{
			CreateOrFindSession(NetworkSessionType.SystemLink, e.PlayerIndex);
		}

		void LiveUnrankedSelected(object sender, PlayerIndexEventArgs e)
		{
			CreateOrFindSession(NetworkSessionType.PlayerMatch, e.PlayerIndex);
		}
		
		/// <summary>
		/// Helper method shared by the SystemLinkSelected and LiveUnrankedSelected event handlers.
		/// </summary>
		void CreateOrFindSession(NetworkSessionType sessionType,
												 PlayerIndex playerIndex)
		{
			ProfileSignInScreen profileSignInScreen = new ProfileSignInScreen(sessionType);
			
			// The handler captures sessionType and playerIndex, so the session screen opens with
			// the same choice and controller after sign-in.
			profileSignInScreen.ProfileSignedIn += delegate
			{
				ScreenManager.AddScreen(new CreateOrFindSessionScreen(sessionType), playerIndex);
			};
			
			// The sign-in screen is added after the handler is attached, so a ProfileSignedIn
			// raised once it is on screen is not missed.
			ScreenManager.AddScreen(profileSignInScreen, playerIndex);
		}

		
		#endregion
	}
}
