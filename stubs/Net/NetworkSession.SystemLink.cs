// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net, which MonoGame lacks.
// SystemLink sessions over TCP. The host listens on the configured address and port (see
// SystemLinkSettings) and answers both finders and joiners there. Each joining machine keeps one
// connection to the host; the host relays what one client sends to the others. The host gives
// each machine a slot (the host's is 0) and a gamer's Id is slot * 8 + n, so a machine numbers its
// own gamers without asking. Socket threads only queue what arrives; Update applies it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public partial class NetworkSession
    {
        const int FindConnectTimeoutMilliseconds = 1500;
        const int JoinConnectTimeoutMilliseconds = 3000;
        const int HandshakeTimeoutMilliseconds = 5000;
        const int DisposeSendTimeoutMilliseconds = 1000;

        /// <summary>Gamers of other machines by Id (on a host, each has its Route). Under sync.</summary>
        readonly Dictionary<byte, NetworkGamer> remoteGamers = new Dictionary<byte, NetworkGamer>();

        /// <summary>Host: the connections of the joined machines. Under sync.</summary>
        readonly List<Connection> connections = new List<Connection>();

        /// <summary>Host: the listening sockets.</summary>
        List<Socket> listeners = new List<Socket>();

        CancellationTokenSource acceptCancel;

        /// <summary>Client: the connection to the host. Under sync.</summary>
        Connection hostConnection;

        /// <summary>Tells this host's session from a later one on the same port.</summary>
        Guid sessionId;

        /// <summary>Gamers in the session as far as this machine knows, including joins Update has not applied yet. Under sync.</summary>
        int KnownGamerCount()
        {
            return localGamers.Count + remoteGamers.Count;
        }

        #region Hosting

        /// <summary>Listens on every address of the host setting; throws if none can be used.</summary>
        void StartHosting()
        {
            int port = SystemLinkSettings.Port;
            IPAddress[] addresses = SystemLinkSettings.ResolveAddresses();
            List<Socket> bound = new List<Socket>();
            List<string> problems = new List<string>();
            bool inUse = false;

            foreach (IPAddress address in addresses.Distinct())
            {
                Socket listener = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    if (address.Equals(IPAddress.IPv6Any))
                    {
                        listener.DualMode = true;
                    }

                    listener.Bind(new IPEndPoint(address, port));
                    listener.Listen(16);
                    bound.Add(listener);
                }
                catch (SocketException exception)
                {
                    listener.Dispose();
                    problems.Add(address + ": " + exception.Message);
                    inUse |= exception.SocketErrorCode == SocketError.AddressAlreadyInUse;
                }
            }

            if (inUse || bound.Count == 0)
            {
                foreach (Socket listener in bound)
                {
                    listener.Dispose();
                }

                throw new InvalidOperationException("Could not host a System Link session on " + SystemLinkSettings.Describe(port) +
                    " (" + string.Join("; ", problems) + "). Another session may already be hosted there; " +
                    SystemLinkSettings.PortVariable + " and " + SystemLinkSettings.HostVariable + " choose the port and address.");
            }

            CancellationToken token;
            lock (sync)
            {
                sessionId = Guid.NewGuid();
                listeners = bound;
                acceptCancel = new CancellationTokenSource();
                token = acceptCancel.Token;
            }

            foreach (Socket listener in bound)
            {
                Socket listening = listener;
                Task.Run(() => AcceptLoop(listening, token));
            }
        }

        async Task AcceptLoop(Socket listener, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Socket accepted;
                try
                {
                    accepted = await listener.AcceptAsync(token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    await Task.Delay(100).ConfigureAwait(false);
                    continue;
                }

                Thread handshake = new Thread(() => HandleNewConnection(accepted));
                handshake.IsBackground = true;
                handshake.Name = "SystemLink handshake";
                handshake.Start();
            }
        }

        /// <summary>Reads the first message of a new connection: answers a finder, or admits or refuses a joiner.</summary>
        void HandleNewConnection(Socket socket)
        {
            try
            {
                socket.NoDelay = true;
                socket.ReceiveTimeout = HandshakeTimeoutMilliseconds;
                socket.SendTimeout = HandshakeTimeoutMilliseconds;
                NetworkStream stream = new NetworkStream(socket, false);
                byte[] first = Wire.ReadFrame(stream);
                if (first == null)
                {
                    socket.Dispose();
                    return;
                }

                BinaryReader reader = Wire.Open(first);
                MessageKind kind = (MessageKind)first[0];
                if (kind == MessageKind.FindQuery)
                {
                    Wire.CheckMagic(reader);
                    Wire.WriteFrame(stream, BuildFindReply());
                    Wire.CloseAfterSending(socket);
                }
                else if (kind == MessageKind.Hello)
                {
                    Wire.CheckMagic(reader);
                    Guid wanted = new Guid(reader.ReadBytes(16));
                    int count = reader.ReadByte();
                    List<string> gamertags = new List<string>();
                    for (int i = 0; i < count; i++)
                    {
                        gamertags.Add(reader.ReadString());
                    }

                    string refusal;
                    Connection connection = Admit(socket, wanted, gamertags, out refusal);
                    if (connection == null)
                    {
                        BinaryWriter reject = Wire.Begin(MessageKind.Reject);
                        reject.Write(refusal);
                        Wire.WriteFrame(stream, Wire.Finish(reject));
                        Wire.CloseAfterSending(socket);
                        return;
                    }

                    try
                    {
                        connection.Start(OnMessageFromClient, OnClientConnectionClosed, OnRoundtripMeasured, "SystemLink host");
                    }
                    catch (Exception)
                    {
                        connection.Abort();
                        OnClientConnectionClosed(connection);
                    }
                }
                else
                {
                    socket.Dispose();
                }
            }
            catch (Exception)
            {
                // A stranger, a broken handshake or a session that is shutting down: drop it.
                socket.Dispose();
            }
        }

        byte[] BuildFindReply()
        {
            BinaryWriter reply = Wire.Begin(MessageKind.FindReply);
            Wire.WriteMagic(reply);
            lock (sync)
            {
                int count = KnownGamerCount();
                reply.Write(sessionId.ToByteArray());
                reply.Write(Host != null ? Host.Gamertag : string.Empty);
                reply.Write(count);
                reply.Write(Math.Max(0, maxGamers - privateGamerSlots - count));
                reply.Write((byte)(IsDisposed ? NetworkSessionState.Ended : SessionState));
            }

            return Wire.Finish(reply);
        }

        /// <summary>Admits a joining machine: gives it a slot, its gamers and a Welcome; null (with the reason) if it cannot join.</summary>
        Connection Admit(Socket socket, Guid wanted, List<string> gamertags, out string refusal)
        {
            lock (sync)
            {
                refusal = null;
                if (IsDisposed || SessionState == NetworkSessionState.Ended || wanted != sessionId)
                {
                    refusal = "The session has ended.";
                    return null;
                }

                if (SessionState != NetworkSessionState.Lobby)
                {
                    refusal = "The game has already started.";
                    return null;
                }

                if (gamertags.Count == 0 || gamertags.Count > MaxGamersPerMachine)
                {
                    refusal = "Between 1 and " + MaxGamersPerMachine + " gamers can join from one machine.";
                    return null;
                }

                int slot = 1;
                while (slot * MaxGamersPerMachine <= byte.MaxValue && connections.Any(c => c.Slot == slot))
                {
                    slot++;
                }

                if (KnownGamerCount() + gamertags.Count > maxGamers - privateGamerSlots || slot * MaxGamersPerMachine > byte.MaxValue)
                {
                    refusal = "The session is full.";
                    return null;
                }

                Connection connection = new Connection(socket);
                connection.Slot = slot;

                // The Welcome is the first message on the connection: the session as it is
                // before the new gamers, whom the joiner numbers itself from the slot.
                BinaryWriter welcome = Wire.Begin(MessageKind.Welcome);
                welcome.Write((byte)slot);
                welcome.Write(maxGamers);
                welcome.Write((byte)SessionState);
                List<NetworkGamer> present = localGamers.Cast<NetworkGamer>().Concat(remoteGamers.Values).OrderBy(g => g.Id).ToList();
                welcome.Write((byte)present.Count);
                foreach (NetworkGamer gamer in present)
                {
                    welcome.Write(gamer.Id);
                    welcome.Write(gamer.Gamertag ?? string.Empty);
                    welcome.Write(gamer.IsHost);
                }

                connection.Send(Wire.Finish(welcome), 0);

                for (int i = 0; i < gamertags.Count; i++)
                {
                    NetworkGamer gamer = new NetworkGamer(this, (byte)(slot * MaxGamersPerMachine + i), gamertags[i], false);
                    gamer.Route = connection;
                    remoteGamers[gamer.Id] = gamer;
                    pending.Enqueue(SessionEvent.Joined(gamer, true));
                    SendToConnections(GamerJoinedMessage(gamer), connection);
                }

                connections.Add(connection);
                return connection;
            }
        }

        /// <summary>Host: a message from a joined machine.</summary>
        void OnMessageFromClient(Connection connection, byte[] message)
        {
            BinaryReader reader = Wire.Open(message);
            switch ((MessageKind)message[0])
            {
                case MessageKind.Packet:
                    byte senderId = reader.ReadByte();
                    bool toAll = reader.ReadBoolean();
                    byte recipientId = reader.ReadByte();
                    byte[] data = reader.ReadBytes(reader.ReadInt32());
                    lock (sync)
                    {
                        NetworkGamer sender;
                        if (!remoteGamers.TryGetValue(senderId, out sender) || sender.Route != connection)
                        {
                            return;
                        }

                        if (toAll)
                        {
                            pending.Enqueue(SessionEvent.Packet(sender, null, data, 0));
                            SendToConnections(message, connection);
                            return;
                        }

                        LocalNetworkGamer local = localGamers.Find(g => g.Id == recipientId);
                        NetworkGamer remote;
                        if (local != null)
                        {
                            pending.Enqueue(SessionEvent.Packet(sender, local, data, 0));
                        }
                        else if (remoteGamers.TryGetValue(recipientId, out remote) && remote.Route != null)
                        {
                            remote.Route.Send(message, 0);
                        }
                    }

                    break;

                case MessageKind.GamerJoined:
                    byte id = reader.ReadByte();
                    string gamertag = reader.ReadString();
                    lock (sync)
                    {
                        if (id / MaxGamersPerMachine != connection.Slot || remoteGamers.ContainsKey(id) || !connections.Contains(connection))
                        {
                            return;
                        }

                        NetworkGamer gamer = new NetworkGamer(this, id, gamertag, false);
                        gamer.Route = connection;
                        remoteGamers[id] = gamer;
                        pending.Enqueue(SessionEvent.Joined(gamer, true));
                        SendToConnections(GamerJoinedMessage(gamer), connection);
                    }

                    break;

                case MessageKind.Leave:
                    connection.Close();
                    break;
            }
        }

        /// <summary>Host: a joined machine left or was lost; its gamers leave.</summary>
        void OnClientConnectionClosed(Connection connection)
        {
            lock (sync)
            {
                if (!connections.Remove(connection))
                {
                    return;
                }

                foreach (NetworkGamer gamer in remoteGamers.Values.Where(g => g.Route == connection).OrderBy(g => g.Id).ToList())
                {
                    remoteGamers.Remove(gamer.Id);
                    pending.Enqueue(SessionEvent.Left(gamer));
                    BinaryWriter left = Wire.Begin(MessageKind.GamerLeft);
                    left.Write(gamer.Id);
                    SendToConnections(Wire.Finish(left), null);
                }
            }
        }

        /// <summary>Host: sends a message to every joined machine but one (null: all). Under sync.</summary>
        void SendToConnections(byte[] message, Connection except)
        {
            foreach (Connection connection in connections)
            {
                if (connection != except)
                {
                    connection.Send(message, 0);
                }
            }
        }

        #endregion

        #region Finding and joining

        /// <summary>
        /// Sessions are looked for only at the addresses and port that SystemLinkSettings gives,
        /// with one TCP query each. XNA's System Link search looks across the local subnet instead.
        /// A session is kept only if it is still in the Lobby, has an open slot for every gamer in
        /// the list, and has a session Id not already seen. So the same host reached through two
        /// addresses is listed once.
        /// </summary>
        static AvailableNetworkSessionCollection FindSystemLinkSessions(List<SignedInGamer> gamers)
        {
            int port = SystemLinkSettings.Port;
            IPAddress[] addresses = SystemLinkSettings.ResolveAddresses();
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            HashSet<Guid> seen = new HashSet<Guid>();

            foreach (IPAddress address in addresses.Distinct())
            {
                IPEndPoint endPoint = new IPEndPoint(address, port);
                Socket socket = Wire.Connect(endPoint, FindConnectTimeoutMilliseconds);
                if (socket == null)
                {
                    continue;
                }

                try
                {
                    socket.ReceiveTimeout = HandshakeTimeoutMilliseconds;
                    socket.SendTimeout = HandshakeTimeoutMilliseconds;
                    NetworkStream stream = new NetworkStream(socket, false);
                    BinaryWriter query = Wire.Begin(MessageKind.FindQuery);
                    Wire.WriteMagic(query);
                    Wire.WriteFrame(stream, Wire.Finish(query));

                    byte[] reply = Wire.ReadFrame(stream);
                    if (reply == null || (MessageKind)reply[0] != MessageKind.FindReply)
                    {
                        continue;
                    }

                    BinaryReader reader = Wire.Open(reply);
                    Wire.CheckMagic(reader);
                    Guid id = new Guid(reader.ReadBytes(16));
                    string hostGamertag = reader.ReadString();
                    int count = reader.ReadInt32();
                    int open = reader.ReadInt32();
                    NetworkSessionState state = (NetworkSessionState)reader.ReadByte();
                    if (state == NetworkSessionState.Lobby && open >= gamers.Count && seen.Add(id))
                    {
                        AvailableNetworkSession session = new AvailableNetworkSession();
                        session.HostGamertag = hostGamertag;
                        session.CurrentGamerCount = count;
                        session.OpenPublicGamerSlots = open;
                        session.EndPoint = endPoint;
                        session.SessionId = id;
                        session.LocalGamers = gamers.AsReadOnly();
                        found.Add(session);
                    }
                }
                catch (Exception exception) when (exception is IOException || exception is SocketException || exception is ObjectDisposedException)
                {
                    // Not a session (or it went away while answering): nothing found there.
                }
                finally
                {
                    socket.Dispose();
                }
            }

            return new AvailableNetworkSessionCollection(found);
        }

        static NetworkSession JoinSystemLinkSession(AvailableNetworkSession available)
        {
            if (available.EndPoint == null || available.LocalGamers == null)
            {
                throw new NetworkSessionJoinException("Only a session returned by EndFind can be joined.");
            }

            Socket socket = Wire.Connect(available.EndPoint, JoinConnectTimeoutMilliseconds);
            if (socket == null)
            {
                throw new NetworkSessionJoinException("The session at " + available.EndPoint + " could not be reached; it may have ended.");
            }

            try
            {
                socket.ReceiveTimeout = HandshakeTimeoutMilliseconds;
                socket.SendTimeout = HandshakeTimeoutMilliseconds;
                NetworkStream stream = new NetworkStream(socket, false);

                BinaryWriter hello = Wire.Begin(MessageKind.Hello);
                Wire.WriteMagic(hello);
                hello.Write(available.SessionId.ToByteArray());
                hello.Write((byte)available.LocalGamers.Count);
                foreach (SignedInGamer gamer in available.LocalGamers)
                {
                    hello.Write(gamer.Gamertag ?? string.Empty);
                }

                long asked = Wire.Now;
                Wire.WriteFrame(stream, Wire.Finish(hello));
                byte[] reply = Wire.ReadFrame(stream);
                TimeSpan roundtrip = Wire.FromTimestampTicks(Wire.Now - asked);
                if (reply == null)
                {
                    throw new NetworkSessionJoinException("The host closed the connection; the session may have ended.");
                }

                BinaryReader reader = Wire.Open(reply);
                if ((MessageKind)reply[0] == MessageKind.Reject)
                {
                    throw new NetworkSessionJoinException(reader.ReadString());
                }

                if ((MessageKind)reply[0] != MessageKind.Welcome)
                {
                    throw new InvalidDataException("The host answered with message " + reply[0] + ".");
                }

                int slot = reader.ReadByte();
                int maxGamers = reader.ReadInt32();
                NetworkSessionState state = (NetworkSessionState)reader.ReadByte();
                NetworkSession session = new NetworkSession(NetworkSessionType.SystemLink, false, maxGamers, 0, state);
                lock (session.sync)
                {
                    session.sessionId = available.SessionId;
                    session.machineSlot = slot;
                    int count = reader.ReadByte();
                    for (int i = 0; i < count; i++)
                    {
                        NetworkGamer gamer = new NetworkGamer(session, reader.ReadByte(), reader.ReadString(), reader.ReadBoolean());
                        gamer.RoundtripTime = roundtrip;
                        session.remoteGamers[gamer.Id] = gamer;
                        session.AddGamer(gamer);
                        if (gamer.IsHost)
                        {
                            session.Host = gamer;
                        }
                    }

                    if (session.Host == null)
                    {
                        throw new InvalidDataException("The host did not name itself.");
                    }

                    foreach (SignedInGamer signedInGamer in available.LocalGamers)
                    {
                        session.AddGamer(new LocalNetworkGamer(session, session.NextLocalId(), signedInGamer, false));
                    }

                    foreach (NetworkGamer gamer in session.allGamers)
                    {
                        session.pending.Enqueue(SessionEvent.Joined(gamer, false));
                    }

                    session.hostConnection = new Connection(socket);
                }

                session.hostConnection.Start(session.OnMessageFromHost, session.OnHostConnectionClosed, session.OnRoundtripMeasured, "SystemLink client");
                return session;
            }
            catch (NetworkSessionJoinException)
            {
                socket.Dispose();
                throw;
            }
            catch (Exception exception) when (exception is IOException || exception is SocketException || exception is ObjectDisposedException)
            {
                socket.Dispose();
                throw new NetworkSessionJoinException("The session could not be joined: " + exception.Message, exception);
            }
        }

        /// <summary>Client: a message from the host.</summary>
        void OnMessageFromHost(Connection connection, byte[] message)
        {
            BinaryReader reader = Wire.Open(message);
            switch ((MessageKind)message[0])
            {
                case MessageKind.Packet:
                    byte senderId = reader.ReadByte();
                    bool toAll = reader.ReadBoolean();
                    byte recipientId = reader.ReadByte();
                    byte[] data = reader.ReadBytes(reader.ReadInt32());
                    lock (sync)
                    {
                        NetworkGamer sender;
                        if (!remoteGamers.TryGetValue(senderId, out sender))
                        {
                            return;
                        }

                        if (toAll)
                        {
                            pending.Enqueue(SessionEvent.Packet(sender, null, data, 0));
                            return;
                        }

                        LocalNetworkGamer local = localGamers.Find(g => g.Id == recipientId);
                        if (local != null)
                        {
                            pending.Enqueue(SessionEvent.Packet(sender, local, data, 0));
                        }
                    }

                    break;

                case MessageKind.GamerJoined:
                    byte id = reader.ReadByte();
                    string gamertag = reader.ReadString();
                    bool isHost = reader.ReadBoolean();
                    lock (sync)
                    {
                        if (!remoteGamers.ContainsKey(id) && !localGamers.Any(g => g.Id == id))
                        {
                            NetworkGamer gamer = new NetworkGamer(this, id, gamertag, isHost);
                            remoteGamers[id] = gamer;
                            pending.Enqueue(SessionEvent.Joined(gamer, true));
                        }
                    }

                    break;

                case MessageKind.GamerLeft:
                    byte leftId = reader.ReadByte();
                    lock (sync)
                    {
                        NetworkGamer gamer;
                        if (remoteGamers.TryGetValue(leftId, out gamer))
                        {
                            remoteGamers.Remove(leftId);
                            pending.Enqueue(SessionEvent.Left(gamer));
                        }
                    }

                    break;

                case MessageKind.State:
                    NetworkSessionState state = (NetworkSessionState)reader.ReadByte();
                    lock (sync)
                    {
                        pending.Enqueue(SessionEvent.StateChange(state));
                    }

                    break;

                case MessageKind.Ended:
                    NetworkSessionEndReason reason = (NetworkSessionEndReason)reader.ReadByte();
                    lock (sync)
                    {
                        QueueEnd(reason);
                    }

                    break;
            }
        }

        /// <summary>Client: the connection to the host is gone; unless the host said why, the session ends as Disconnected.</summary>
        void OnHostConnectionClosed(Connection connection)
        {
            lock (sync)
            {
                if (hostConnection == connection)
                {
                    QueueEnd(NetworkSessionEndReason.Disconnected);
                }
            }
        }

        #endregion

        #region Shared

        /// <summary>The round trip to a machine was measured; it becomes the RoundtripTime of the gamers reached through it.</summary>
        void OnRoundtripMeasured(Connection connection, TimeSpan roundtrip)
        {
            lock (sync)
            {
                foreach (NetworkGamer gamer in remoteGamers.Values)
                {
                    // On a client, every remote gamer takes the round trip to the host, including
                    // gamers of other clients whose packets the host relays. In XNA every machine
                    // of a session connects directly to every other, so each gamer's time is the
                    // one to that gamer's own machine.
                    if (!IsHost || gamer.Route == connection)
                    {
                        gamer.RoundtripTime = roundtrip;
                    }
                }
            }
        }

        static byte[] GamerJoinedMessage(NetworkGamer gamer)
        {
            BinaryWriter joined = Wire.Begin(MessageKind.GamerJoined);
            joined.Write(gamer.Id);
            joined.Write(gamer.Gamertag ?? string.Empty);
            joined.Write(gamer.IsHost);
            return Wire.Finish(joined);
        }

        /// <summary>
        /// No SendDataOptions travel with the packet, and every message goes over one TCP
        /// connection. So each packet arrives reliably and in order whatever options the sender
        /// chose. This is unlike XNA, where a packet sent without Reliable may be lost and one sent
        /// without InOrder may arrive out of order.
        /// </summary>
        static byte[] PacketMessage(NetworkGamer sender, bool toAll, NetworkGamer recipient, byte[] data)
        {
            BinaryWriter packet = Wire.Begin(MessageKind.Packet);
            packet.Write(sender.Id);
            packet.Write(toAll);
            packet.Write(recipient != null ? recipient.Id : (byte)0);
            packet.Write(data.Length);
            packet.Write(data);
            return Wire.Finish(packet);
        }

        /// <summary>Sends a local gamer's packet to every other machine. Under sync.</summary>
        void SendToAllRemote(LocalNetworkGamer sender, byte[] data, long due)
        {
            if (IsHost)
            {
                if (connections.Count > 0)
                {
                    byte[] message = PacketMessage(sender, true, null, data);
                    foreach (Connection connection in connections)
                    {
                        connection.Send(message, due);
                    }
                }
            }
            else if (hostConnection != null)
            {
                hostConnection.Send(PacketMessage(sender, true, null, data), due);
            }
        }

        /// <summary>Sends a local gamer's packet to a gamer of another machine (dropped if that gamer has left). Under sync.</summary>
        void SendToRemote(LocalNetworkGamer sender, NetworkGamer recipient, byte[] data, long due)
        {
            NetworkGamer known;
            if (!remoteGamers.TryGetValue(recipient.Id, out known) || known != recipient)
            {
                return;
            }

            if (IsHost)
            {
                if (recipient.Route != null)
                {
                    recipient.Route.Send(PacketMessage(sender, false, recipient, data), due);
                }
            }
            else if (hostConnection != null)
            {
                hostConnection.Send(PacketMessage(sender, false, recipient, data), due);
            }
        }

        /// <summary>Tells the other machines about a gamer added on this one. Under sync.</summary>
        void AnnounceLocalGamer(LocalNetworkGamer gamer)
        {
            byte[] message = GamerJoinedMessage(gamer);
            if (IsHost)
            {
                SendToConnections(message, null);
            }
            else if (hostConnection != null)
            {
                hostConnection.Send(message, 0);
            }
        }

        /// <summary>Host: tells the other machines the new state. Under sync.</summary>
        void AnnounceState(NetworkSessionState state)
        {
            BinaryWriter message = Wire.Begin(MessageKind.State);
            message.Write((byte)state);
            SendToConnections(Wire.Finish(message), null);
        }

        /// <summary>
        /// Stops listening and closes the connections. When disposing, a host first tells every
        /// machine the session ended and a client tells the host it leaves, and this waits (up to
        /// a second) until those messages are on their way.
        /// </summary>
        void ShutDownTransport(bool disposing)
        {
            List<Connection> closing = new List<Connection>();
            List<Socket> listening;
            CancellationTokenSource cancel;
            lock (sync)
            {
                closing.AddRange(connections);
                connections.Clear();
                if (hostConnection != null)
                {
                    closing.Add(hostConnection);
                    hostConnection = null;
                }

                listening = listeners;
                listeners = new List<Socket>();
                cancel = acceptCancel;
                acceptCancel = null;
            }

            if (cancel != null)
            {
                cancel.Cancel();
            }

            foreach (Socket listener in listening)
            {
                listener.Dispose();
            }

            foreach (Connection connection in closing)
            {
                if (disposing)
                {
                    BinaryWriter farewell = Wire.Begin(IsHost ? MessageKind.Ended : MessageKind.Leave);
                    if (IsHost)
                    {
                        farewell.Write((byte)NetworkSessionEndReason.HostEndedSession);
                    }

                    connection.Send(Wire.Finish(farewell), 0);
                }

                connection.Close();
            }

            if (disposing)
            {
                long deadline = Wire.Now + Wire.ToTimestampTicks(TimeSpan.FromMilliseconds(DisposeSendTimeoutMilliseconds));
                foreach (Connection connection in closing)
                {
                    long left = deadline - Wire.Now;
                    connection.WaitSent(Math.Max(0, (int)Wire.FromTimestampTicks(left).TotalMilliseconds));
                }
            }
        }

        #endregion
    }
}
