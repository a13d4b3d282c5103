using System;
using Microsoft.Xna.Framework.Net;
using HockeyAction.ScreenManagement;

namespace HockeyAction.Screens.NetworkScreens
{
    /// <summary>
    /// A message box that tells the player why a network operation failed.
    /// </summary>
    public class NetworkErrorScreen : MessageBoxScreen
    {
        public NetworkErrorScreen(Exception exception)
            : base(GetErrorMessage(exception), false)
        {
        }

        static string GetErrorMessage(Exception exception)
        {
            if (exception is NetworkSessionJoinException)
                return "The session could not be joined:\n" + exception.Message;

            return "A network error occurred:\n" + exception.Message;
        }
    }
}
