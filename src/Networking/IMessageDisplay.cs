#region File Description
//-----------------------------------------------------------------------------
// IMessageDisplay.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;


namespace HockeyAction.Networking
{
    /// <summary>
    /// A common interface for components that can be
    /// used to display text messages.
    /// </summary>
    public interface IMessageDisplay : IDrawable, IUpdateable
    {
        /// <summary>
        /// Show a text message. This method has a params
        /// parameter list so it can take formatting arguments.
        /// </summary>
        void ShowMessage(string message, params object[] parameters);
    }
}
