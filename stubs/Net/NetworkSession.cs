// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net, which MonoGame lacks.
// NetworkSession: creating, finding and joining sessions (Begin/End pairs that run on a
// background task), the gamer lists, and Update, which applies what happened since the last
// call and raises the events. Local sessions stay in this process; the SystemLink parts are in
// NetworkSession.SystemLink.cs. Xbox LIVE (PlayerMatch, Ranked, invitations) is not available.
//
// Threading: any thread may call the members (the game's loading screen calls Update from a
// worker thread). Gamer lists are replaced, never changed in place, so enumerating AllGamers or
// LocalGamers is always safe. Events are raised only from Update, on the thread calling it, and
// from Dispose (SessionEnded), on the thread calling it; never from a socket thread.
//
// Packets: SendData without a recipient goes to every gamer in the session except the sender
// (other local gamers included); with a recipient, to that gamer only (which may be the sender).
// Packets, joins, leaves and state changes are applied in the order they happened, at Update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>A multiplayer session: its gamers, its state, and the packets between them.</summary>
    public partial class NetworkSession : IDisposable
    {
        /// <summary>Most gamers a session can hold.</summary>
        const int MaxSessionGamers = 31;

        /// <summary>Most gamers one machine can bring (ids are machine slot * 8 + n).</summary>
        const int MaxGamersPerMachine = 8;

        const string LiveUnavailable = "Xbox LIVE is not available here. Play a Quick Match on this machine or a System Link match instead.";

        readonly object sync = new object();
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly Queue<SessionEvent> pending = new Queue<SessionEvent>();
        readonly int maxGamers;
        readonly int privateGamerSlots;
        int machineSlot;
        int nextLocalIndex;
        bool endedRaised;
        bool endQueued;

#pragma warning disable 0067
        /// <summary>Raised when a LIVE invitation is accepted; there is no LIVE here, so never.</summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;
#pragma warning restore 0067

        /// <summary>A gamer joined (raised from Update; also for the gamers present when the session was created or joined).</summary>
        public event EventHandler<GamerJoinedEventArgs> GamerJoined;

        /// <summary>A gamer left (raised from Update).</summary>
        public event EventHandler<GamerLeftEventArgs> GamerLeft;

        /// <summary>The session ended (raised from Update when the host or network ended it, or from Dispose).</summary>
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        NetworkSession(NetworkSessionType sessionType, bool isHost, int maxGamers, int privateGamerSlots, NetworkSessionState state)
        {
            SessionType = sessionType;
            IsHost = isHost;
            this.maxGamers = maxGamers;
            this.privateGamerSlots = privateGamerSlots;
            SessionState = state;
            Publish();
        }

        /// <summary>Every gamer in the session, ordered by Id. A new collection replaces it whenever gamers change.</summary>
        public GamerCollection<NetworkGamer> AllGamers { get; private set; }

        /// <summary>The gamers of this machine, ordered by Id. A new collection replaces it whenever they change.</summary>
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        /// <summary>The host gamer: a LocalNetworkGamer on the hosting machine, a remote gamer elsewhere.</summary>
        public NetworkGamer Host { get; private set; }

        /// <summary>Whether this machine hosts the session.</summary>
        public bool IsHost { get; private set; }

        /// <summary>Lobby, Playing or Ended. On other machines, the host's changes apply at their next Update.</summary>
        public NetworkSessionState SessionState { get; private set; }

        /// <summary>Local or SystemLink.</summary>
        public NetworkSessionType SessionType { get; private set; }

        /// <summary>Extra delay added to every packet this machine sends (default zero).</summary>
        public TimeSpan SimulatedLatency { get; set; }

        /// <summary>Whether Dispose has been called.</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Starts creating a session with the given local gamers (the first is the host). Local
        /// sessions stay on this machine; SystemLink sessions listen on the configured address and
        /// port. LIVE session types throw NotSupportedException at once.
        /// </summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            RefuseLive(sessionType);
            List<SignedInGamer> gamers = CheckLocalGamers(localGamers);
            if (maxGamers < gamers.Count || maxGamers > MaxSessionGamers)
            {
                throw new ArgumentOutOfRangeException("maxGamers", "A session holds between the number of local gamers and " + MaxSessionGamers + " gamers.");
            }

            if (privateGamerSlots < 0 || privateGamerSlots > maxGamers)
            {
                throw new ArgumentOutOfRangeException("privateGamerSlots");
            }

            return StartOperation(() => Create(sessionType, gamers, maxGamers, privateGamerSlots), callback, asyncState);
        }

        /// <summary>Finishes BeginCreate: returns the session in the Lobby state, or throws what went wrong.</summary>
        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return FinishOperation<NetworkSession>(result, "BeginCreate");
        }

        /// <summary>
        /// Starts looking for SystemLink sessions at the configured address and port. LIVE session
        /// types throw NotSupportedException at once; Local sessions cannot be found.
        /// </summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            RefuseLive(sessionType);
            if (sessionType != NetworkSessionType.SystemLink)
            {
                throw new NotSupportedException("A Local session is only on the machine that created it and cannot be found.");
            }

            List<SignedInGamer> gamers = CheckLocalGamers(localGamers);
            return StartOperation(() => FindSystemLinkSessions(gamers), callback, asyncState);
        }

        /// <summary>Finishes BeginFind: the sessions that can be joined (empty if there are none).</summary>
        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return FinishOperation<AvailableNetworkSessionCollection>(result, "BeginFind");
        }

        /// <summary>Starts joining a found session with the local gamers that were given to the find.</summary>
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            if (availableSession == null)
            {
                throw new ArgumentNullException("availableSession");
            }

            return StartOperation(() => JoinSystemLinkSession(availableSession), callback, asyncState);
        }

        /// <summary>
        /// Finishes BeginJoin: the joined session, whose AllGamers already holds the host and the
        /// other gamers. Throws NetworkSessionJoinException if the session is full, has ended or
        /// cannot be reached.
        /// </summary>
        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return FinishOperation<NetworkSession>(result, "BeginJoin");
        }

        /// <summary>There are no LIVE invitations here: always throws NetworkSessionJoinException.</summary>
        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState)
        {
            throw new NetworkSessionJoinException("There is no pending invitation to join: " + LiveUnavailable);
        }

        /// <summary>There are no LIVE invitations here: always throws NetworkSessionJoinException.</summary>
        public static NetworkSession EndJoinInvited(IAsyncResult result)
        {
            throw new NetworkSessionJoinException("There is no pending invitation to join: " + LiveUnavailable);
        }

        /// <summary>
        /// Adds a gamer of this machine to the session at once (GamerJoined follows at the next
        /// Update). Throws InvalidOperationException if the gamer is already in, the session is
        /// full or ended, and ObjectDisposedException after Dispose.
        /// </summary>
        public void AddLocalGamer(SignedInGamer gamer)
        {
            if (gamer == null)
            {
                throw new ArgumentNullException("gamer");
            }

            lock (sync)
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException("NetworkSession");
                }

                if (SessionState == NetworkSessionState.Ended)
                {
                    throw new InvalidOperationException("The session has ended.");
                }

                if (localGamers.Any(g => g.SignedInGamer == gamer))
                {
                    throw new InvalidOperationException(gamer.Gamertag + " is already in the session.");
                }

                if (KnownGamerCount() >= maxGamers)
                {
                    throw new InvalidOperationException("The session is full.");
                }

                if (nextLocalIndex >= MaxGamersPerMachine)
                {
                    throw new InvalidOperationException("No more than " + MaxGamersPerMachine + " gamers of one machine can be in a session.");
                }

                LocalNetworkGamer localGamer = new LocalNetworkGamer(this, NextLocalId(), gamer, false);
                AddGamer(localGamer);
                pending.Enqueue(SessionEvent.Joined(localGamer, false));
                AnnounceLocalGamer(localGamer);
            }
        }

        /// <summary>
        /// Host only: moves the session from Lobby to Playing (other machines follow at their next
        /// Update). Does nothing if the session is not in the Lobby.
        /// </summary>
        public void StartGame()
        {
            ChangeState(NetworkSessionState.Lobby, NetworkSessionState.Playing);
        }

        /// <summary>
        /// Host only: moves the session from Playing back to Lobby (other machines follow at their
        /// next Update). Does nothing if the session is not Playing.
        /// </summary>
        public void EndGame()
        {
            ChangeState(NetworkSessionState.Playing, NetworkSessionState.Lobby);
        }

        /// <summary>
        /// Applies, in order, what happened since the last call: delivers packets that are due to
        /// the local gamers' queues, adds and removes gamers, changes the state, and raises
        /// GamerJoined, GamerLeft and SessionEnded on the calling thread. Does nothing after Dispose.
        /// </summary>
        public void Update()
        {
            List<SessionEvent> toRaise = new List<SessionEvent>();
            bool ended = false;
            lock (sync)
            {
                if (IsDisposed)
                {
                    return;
                }

                long now = Wire.Now;
                while (pending.Count > 0)
                {
                    SessionEvent item = pending.Peek();
                    if (item.Kind == SessionEventKind.Packet && item.Due > now)
                    {
                        break;
                    }

                    pending.Dequeue();
                    switch (item.Kind)
                    {
                        case SessionEventKind.Packet:
                            DeliverPacket(item);
                            break;

                        case SessionEventKind.Joined:
                            if (item.AddToLists)
                            {
                                AddGamer(item.Gamer);
                            }

                            toRaise.Add(item);
                            break;

                        case SessionEventKind.Left:
                            RemoveGamer(item.Gamer);
                            toRaise.Add(item);
                            break;

                        case SessionEventKind.State:
                            if (SessionState != NetworkSessionState.Ended)
                            {
                                SessionState = item.State;
                            }

                            break;

                        case SessionEventKind.Ended:
                            SessionState = NetworkSessionState.Ended;
                            if (!endedRaised)
                            {
                                endedRaised = true;
                                toRaise.Add(item);
                            }

                            pending.Clear();
                            ended = true;
                            break;
                    }
                }
            }

            if (ended)
            {
                ShutDownTransport(false);
            }

            foreach (SessionEvent item in toRaise)
            {
                // A handler that disposed the session stops the joins and leaves after it; the
                // end itself is still reported, since Dispose leaves that to this call.
                if (IsDisposed && item.Kind != SessionEventKind.Ended)
                {
                    continue;
                }

                Raise(item);
            }
        }

        /// <summary>
        /// Ends the session on this machine: the state becomes Ended and SessionEnded is raised (on
        /// this thread) unless it was raised already. A host's session ends for everyone; another
        /// machine just leaves (its gamers leave the host's session). Further calls do nothing.
        /// </summary>
        public void Dispose()
        {
            bool raise;
            lock (sync)
            {
                if (IsDisposed)
                {
                    return;
                }

                IsDisposed = true;
                SessionState = NetworkSessionState.Ended;
                raise = !endedRaised;
                endedRaised = true;
                pending.Clear();
            }

            ShutDownTransport(true);

            if (raise)
            {
                EventHandler<NetworkSessionEndedEventArgs> handler = SessionEnded;
                if (handler != null)
                {
                    handler(this, new NetworkSessionEndedEventArgs(IsHost ? NetworkSessionEndReason.HostEndedSession : NetworkSessionEndReason.ClientSignedOut));
                }
            }
        }

        /// <summary>Routes a packet from a local gamer (recipient null: everyone but the sender). Dropped once the session has ended.</summary>
        internal void Send(LocalNetworkGamer sender, NetworkGamer recipient, byte[] data)
        {
            long due = Wire.Now + Wire.ToTimestampTicks(SimulatedLatency);
            lock (sync)
            {
                if (IsDisposed || SessionState == NetworkSessionState.Ended || !localGamers.Contains(sender))
                {
                    return;
                }

                if (recipient == null)
                {
                    if (localGamers.Count > 1)
                    {
                        pending.Enqueue(SessionEvent.Packet(sender, null, data, due));
                    }

                    SendToAllRemote(sender, data, due);
                }
                else if (recipient.IsLocal)
                {
                    pending.Enqueue(SessionEvent.Packet(sender, (LocalNetworkGamer)recipient, data, due));
                }
                else
                {
                    SendToRemote(sender, recipient, data, due);
                }
            }
        }

        static void RefuseLive(NetworkSessionType sessionType)
        {
            if (sessionType == NetworkSessionType.PlayerMatch || sessionType == NetworkSessionType.Ranked)
            {
                throw new NotSupportedException(LiveUnavailable);
            }

            if (sessionType != NetworkSessionType.Local && sessionType != NetworkSessionType.SystemLink)
            {
                throw new ArgumentOutOfRangeException("sessionType");
            }
        }

        static List<SignedInGamer> CheckLocalGamers(IEnumerable<SignedInGamer> localGamers)
        {
            if (localGamers == null)
            {
                throw new ArgumentNullException("localGamers");
            }

            List<SignedInGamer> gamers = localGamers.ToList();
            if (gamers.Count == 0 || gamers.Count > MaxGamersPerMachine)
            {
                throw new ArgumentException("Between 1 and " + MaxGamersPerMachine + " local gamers are needed.", "localGamers");
            }

            if (gamers.Contains(null) || gamers.Distinct().Count() != gamers.Count)
            {
                throw new ArgumentException("The local gamers must be distinct signed-in gamers.", "localGamers");
            }

            return gamers;
        }

        static IAsyncResult StartOperation<T>(Func<T> work, AsyncCallback callback, object asyncState)
        {
            Task<T> task = Task.Factory.StartNew(state => work(), asyncState, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            if (callback != null)
            {
                task.ContinueWith(finished => callback(finished), TaskScheduler.Default);
            }

            return task;
        }

        static T FinishOperation<T>(IAsyncResult result, string beginName)
        {
            Task<T> task = result as Task<T>;
            if (task == null)
            {
                throw new ArgumentException("The result did not come from " + beginName + ".", "result");
            }

            return task.GetAwaiter().GetResult();
        }

        static NetworkSession Create(NetworkSessionType sessionType, List<SignedInGamer> gamers, int maxGamers, int privateGamerSlots)
        {
            NetworkSession session = new NetworkSession(sessionType, true, maxGamers, privateGamerSlots, NetworkSessionState.Lobby);
            lock (session.sync)
            {
                for (int i = 0; i < gamers.Count; i++)
                {
                    LocalNetworkGamer gamer = new LocalNetworkGamer(session, session.NextLocalId(), gamers[i], i == 0);
                    if (i == 0)
                    {
                        session.Host = gamer;
                    }

                    session.AddGamer(gamer);
                    session.pending.Enqueue(SessionEvent.Joined(gamer, false));
                }
            }

            if (sessionType == NetworkSessionType.SystemLink)
            {
                session.StartHosting();
            }

            return session;
        }

        void ChangeState(NetworkSessionState from, NetworkSessionState to)
        {
            lock (sync)
            {
                if (!IsHost)
                {
                    throw new InvalidOperationException("Only the host can start or end the game.");
                }

                if (IsDisposed || SessionState != from)
                {
                    return;
                }

                SessionState = to;
                AnnounceState(to);
            }
        }

        byte NextLocalId()
        {
            return (byte)(machineSlot * MaxGamersPerMachine + nextLocalIndex++);
        }

        /// <summary>Adds a gamer to the lists (kept in Id order) and publishes new collections. Under sync.</summary>
        void AddGamer(NetworkGamer gamer)
        {
            if (allGamers.Contains(gamer))
            {
                return;
            }

            int index = allGamers.FindIndex(g => g.Id > gamer.Id);
            allGamers.Insert(index < 0 ? allGamers.Count : index, gamer);
            LocalNetworkGamer local = gamer as LocalNetworkGamer;
            if (local != null)
            {
                int localIndex = localGamers.FindIndex(g => g.Id > gamer.Id);
                localGamers.Insert(localIndex < 0 ? localGamers.Count : localIndex, local);
            }

            Publish();
        }

        /// <summary>Removes a gamer from the lists and publishes new collections. Under sync.</summary>
        void RemoveGamer(NetworkGamer gamer)
        {
            allGamers.Remove(gamer);
            LocalNetworkGamer local = gamer as LocalNetworkGamer;
            if (local != null)
            {
                localGamers.Remove(local);
            }

            Publish();
        }

        void Publish()
        {
            AllGamers = new GamerCollection<NetworkGamer>(allGamers.ToArray());
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers.ToArray());
        }

        /// <summary>Hands a due packet to its local recipient(s). Under sync.</summary>
        void DeliverPacket(SessionEvent item)
        {
            if (item.Recipient != null)
            {
                if (localGamers.Contains(item.Recipient))
                {
                    item.Recipient.Deliver(item.Gamer, item.Data);
                }

                return;
            }

            foreach (LocalNetworkGamer gamer in localGamers)
            {
                if (gamer != item.Gamer)
                {
                    gamer.Deliver(item.Gamer, item.Data);
                }
            }
        }

        void Raise(SessionEvent item)
        {
            switch (item.Kind)
            {
                case SessionEventKind.Joined:
                    EventHandler<GamerJoinedEventArgs> joined = GamerJoined;
                    if (joined != null)
                    {
                        joined(this, new GamerJoinedEventArgs(item.Gamer));
                    }

                    break;

                case SessionEventKind.Left:
                    EventHandler<GamerLeftEventArgs> left = GamerLeft;
                    if (left != null)
                    {
                        left(this, new GamerLeftEventArgs(item.Gamer));
                    }

                    break;

                case SessionEventKind.Ended:
                    EventHandler<NetworkSessionEndedEventArgs> ended = SessionEnded;
                    if (ended != null)
                    {
                        ended(this, new NetworkSessionEndedEventArgs(item.Reason));
                    }

                    break;
            }
        }

        /// <summary>Queues the end of the session for Update, once. Under sync.</summary>
        void QueueEnd(NetworkSessionEndReason reason)
        {
            if (!endQueued && !IsDisposed)
            {
                endQueued = true;
                pending.Enqueue(SessionEvent.End(reason));
            }
        }

        enum SessionEventKind
        {
            Joined,
            Left,
            State,
            Ended,
            Packet
        }

        /// <summary>Something that happened and is applied at the next Update.</summary>
        sealed class SessionEvent
        {
            public SessionEventKind Kind;
            public NetworkGamer Gamer;
            public LocalNetworkGamer Recipient;
            public bool AddToLists;
            public NetworkSessionState State;
            public NetworkSessionEndReason Reason;
            public byte[] Data;
            public long Due;

            public static SessionEvent Joined(NetworkGamer gamer, bool addToLists)
            {
                return new SessionEvent { Kind = SessionEventKind.Joined, Gamer = gamer, AddToLists = addToLists };
            }

            public static SessionEvent Left(NetworkGamer gamer)
            {
                return new SessionEvent { Kind = SessionEventKind.Left, Gamer = gamer };
            }

            public static SessionEvent StateChange(NetworkSessionState state)
            {
                return new SessionEvent { Kind = SessionEventKind.State, State = state };
            }

            public static SessionEvent End(NetworkSessionEndReason reason)
            {
                return new SessionEvent { Kind = SessionEventKind.Ended, Reason = reason };
            }

            /// <summary>A packet for one local gamer, or (recipient null) for every local gamer but the sender.</summary>
            public static SessionEvent Packet(NetworkGamer sender, LocalNetworkGamer recipient, byte[] data, long due)
            {
                return new SessionEvent { Kind = SessionEventKind.Packet, Gamer = sender, Recipient = recipient, Data = data, Due = due };
            }
        }
    }
}
