// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net, which MonoGame lacks.
// This file holds the small public types: enums, event arguments, the join exception and the
// collections. Sessions are in NetworkSession.cs (Local sessions run in this process) and
// NetworkSession.SystemLink.cs (SystemLink sessions run over TCP, see SystemLinkTransport.cs);
// Xbox LIVE session types are refused with an explanatory exception.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>The kind of session: on this machine only, over the local network, or on Xbox LIVE.</summary>
    public enum NetworkSessionType
    {
        /// <summary>All gamers play on this machine; no network traffic.</summary>
        Local,

        /// <summary>Machines on the local network (here: TCP to a configurable address).</summary>
        SystemLink,

        /// <summary>Xbox LIVE unranked; not available here.</summary>
        PlayerMatch,

        /// <summary>Xbox LIVE ranked; not available here.</summary>
        Ranked
    }

    /// <summary>Where a session is in its life.</summary>
    public enum NetworkSessionState
    {
        /// <summary>Gamers are gathering; the game has not started.</summary>
        Lobby,

        /// <summary>The host has started the game.</summary>
        Playing,

        /// <summary>The session is over (disposed, or ended by the host or the network).</summary>
        Ended
    }

    /// <summary>How a packet should travel. Every packet here is delivered reliably and in order.</summary>
    [Flags]
    public enum SendDataOptions
    {
        /// <summary>No guarantee asked for.</summary>
        None = 0,

        /// <summary>The packet must arrive.</summary>
        Reliable = 1,

        /// <summary>Packets must arrive in the order sent.</summary>
        InOrder = 2,

        /// <summary>Both Reliable and InOrder.</summary>
        ReliableInOrder = 3,

        /// <summary>A chat message.</summary>
        Chat = 4
    }

    /// <summary>Why a session ended.</summary>
    public enum NetworkSessionEndReason
    {
        /// <summary>The local gamer left (disposed the session) without being the host.</summary>
        ClientSignedOut,

        /// <summary>The host ended (disposed) the session.</summary>
        HostEndedSession,

        /// <summary>The host removed this machine from the session.</summary>
        RemovedByHost,

        /// <summary>The connection to the host was lost.</summary>
        Disconnected
    }

    /// <summary>Search and creation properties of a session; they are not used to match sessions here.</summary>
    public class NetworkSessionProperties : List<int?>
    {
    }

    /// <summary>Arguments of NetworkSession.GamerJoined.</summary>
    public class GamerJoinedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for a gamer who joined.</summary>
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        /// <summary>The gamer who joined.</summary>
        public NetworkGamer Gamer { get; private set; }
    }

    /// <summary>Arguments of NetworkSession.GamerLeft.</summary>
    public class GamerLeftEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for a gamer who left.</summary>
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        /// <summary>The gamer who left.</summary>
        public NetworkGamer Gamer { get; private set; }
    }

    /// <summary>Arguments of NetworkSession.SessionEnded.</summary>
    public class NetworkSessionEndedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for a session that ended for the given reason.</summary>
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason reason)
        {
            EndReason = reason;
        }

        /// <summary>Why the session ended.</summary>
        public NetworkSessionEndReason EndReason { get; private set; }
    }

    /// <summary>A session could not be joined (it is full, has ended, or could not be reached).</summary>
    public class NetworkSessionJoinException : Exception
    {
        /// <summary>Creates the exception with a message saying why the join failed.</summary>
        public NetworkSessionJoinException(string message)
            : base(message)
        {
        }

        internal NetworkSessionJoinException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A read-only list of gamers. A session hands out a new collection whenever its gamers change,
    /// so a collection that is being enumerated never changes under the caller.
    /// </summary>
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : NetworkGamer
    {
        internal GamerCollection(IList<T> list)
            : base(list)
        {
        }
    }

    /// <summary>A session that a find operation saw and that may be joined.</summary>
    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession()
        {
        }

        /// <summary>The gamertag of the session's host.</summary>
        public string HostGamertag { get; internal set; }

        /// <summary>How many gamers were in the session when it was found.</summary>
        public int CurrentGamerCount { get; internal set; }

        /// <summary>How many more gamers could join when it was found.</summary>
        public int OpenPublicGamerSlots { get; internal set; }

        /// <summary>Where the host answered.</summary>
        internal IPEndPoint EndPoint { get; set; }

        /// <summary>The host's session, so that a join never lands in a newer session on the same port.</summary>
        internal Guid SessionId { get; set; }

        /// <summary>The local gamers given to the find operation; they are the ones who join.</summary>
        internal IList<SignedInGamer> LocalGamers { get; set; }
    }

    /// <summary>The sessions a find operation returned.</summary>
    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }

        /// <summary>Nothing is held open by a find result; disposing it does nothing.</summary>
        public void Dispose()
        {
        }
    }
}
