// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices, which MonoGame lacks.
// There is no Xbox LIVE here: every PlayerIndex has a local profile that is signed in but not
// to LIVE, the game stays a trial, and the marketplace and sign-in panels do nothing.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>Stand-in for the component that pumps gamer services; there is nothing to pump.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    /// <summary>Stand-in for the Xbox Guide (system overlay).</summary>
    public static partial class Guide
    {
        /// <summary>The game is unpaid.</summary>
        public static bool IsTrialMode { get { return true; } }

        /// <summary>No system overlay is ever shown over the game.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>There is no marketplace to open; nothing is bought.</summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        /// <summary>There is no LIVE to sign in to, so nobody is signed in by this panel.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly) { }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(
            Enumerable.Range(0, 4).Select(i => new SignedInGamer((PlayerIndex)i)).ToList());

        /// <summary>The local profiles, one for each PlayerIndex.</summary>
        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }

        public string Gamertag { get; protected set; }
        public object Tag { get; set; }
    }

    /// <summary>A local profile: signed in on this machine, not to LIVE.</summary>
    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            Gamertag = "Player " + ((int)playerIndex + 1);
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(System.Collections.Generic.IList<SignedInGamer> gamers) : base(gamers) { }

        public SignedInGamer this[PlayerIndex index]
        {
            get { return this.FirstOrDefault(g => g.PlayerIndex == index); }
        }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        public InviteAcceptedEventArgs(SignedInGamer gamer, bool isCurrentSession)
        {
            Gamer = gamer;
            IsCurrentSession = isCurrentSession;
        }

        public SignedInGamer Gamer { get; private set; }
        public bool IsCurrentSession { get; private set; }
    }
}
