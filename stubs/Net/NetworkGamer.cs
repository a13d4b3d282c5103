// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net, which MonoGame lacks.
// The gamers of a session. A LocalNetworkGamer plays on this machine and has a queue of packets
// that NetworkSession.Update fills; every other gamer is a NetworkGamer seen over the network.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>A gamer in a network session, on this machine or another.</summary>
    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(NetworkSession session, byte id, string gamertag, bool isHost)
        {
            Session = session;
            Id = id;
            Gamertag = gamertag;
            IsHost = isHost;
        }

        /// <summary>The gamer's number, unique within the session.</summary>
        public byte Id { get; internal set; }

        /// <summary>Whether this gamer is the session's host.</summary>
        public bool IsHost { get; internal set; }

        /// <summary>Whether this gamer plays on this machine.</summary>
        public bool IsLocal
        {
            get { return this is LocalNetworkGamer; }
        }

        /// <summary>A ready flag the game may use; it is not sent to other machines.</summary>
        public bool IsReady { get; set; }

        /// <summary>There is no voice chat here, so nobody is muted.</summary>
        public bool IsMutedByLocalUser
        {
            get { return false; }
        }

        /// <summary>There is no voice chat here, so nobody is talking.</summary>
        public bool IsTalking
        {
            get { return false; }
        }

        /// <summary>There is no voice chat here.</summary>
        public bool HasVoice
        {
            get { return false; }
        }

        /// <summary>
        /// The measured time for a message to reach this gamer's machine and come back; zero for
        /// local gamers and before the first measurement.
        /// </summary>
        public TimeSpan RoundtripTime { get; internal set; }

        /// <summary>The session the gamer belongs to.</summary>
        internal NetworkSession Session { get; private set; }

        /// <summary>On a SystemLink host, the connection of the machine this remote gamer plays on.</summary>
        internal Connection Route { get; set; }
    }

    /// <summary>A gamer who plays on this machine: sends and receives the session's packets.</summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<ReceivedPacket> inbox = new Queue<ReceivedPacket>();

        internal LocalNetworkGamer(NetworkSession session, byte id, SignedInGamer signedInGamer, bool isHost)
            : base(session, id, signedInGamer.Gamertag, isHost)
        {
            SignedInGamer = signedInGamer;
        }

        /// <summary>The profile of this machine that the gamer is.</summary>
        public SignedInGamer SignedInGamer { get; internal set; }

        /// <summary>Whether a packet is waiting for ReceiveData.</summary>
        public bool IsDataAvailable
        {
            get
            {
                lock (inbox)
                {
                    return inbox.Count > 0;
                }
            }
        }

        /// <summary>
        /// Takes the oldest waiting packet: loads it into the reader (replacing what it held, read
        /// position at the start), gives its sender and returns its length in bytes. Throws
        /// InvalidOperationException if no packet is waiting (check IsDataAvailable first).
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            ReceivedPacket packet;
            lock (inbox)
            {
                if (inbox.Count == 0)
                {
                    throw new InvalidOperationException("No packet is waiting for this gamer; check IsDataAvailable first.");
                }

                packet = inbox.Dequeue();
            }

            data.Load(packet.Data);
            sender = packet.Sender;
            return packet.Data.Length;
        }

        /// <summary>
        /// Sends the writer's bytes as one packet to every other gamer in the session (not back to
        /// this gamer), then empties the writer. The packet arrives at the next Update.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            SendData(data, options, null);
        }

        /// <summary>
        /// Sends the writer's bytes as one packet to the recipient (to every other gamer when the
        /// recipient is null), then empties the writer. The packet arrives at the next Update.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            if (recipient != null && recipient.Session != Session)
            {
                throw new ArgumentException("The recipient is not in this gamer's session.", "recipient");
            }

            byte[] bytes = data.TakeBytes();
            Session.Send(this, recipient, bytes);
        }

        /// <summary>Queues a packet for ReceiveData (called from NetworkSession.Update).</summary>
        internal void Deliver(NetworkGamer sender, byte[] data)
        {
            lock (inbox)
            {
                inbox.Enqueue(new ReceivedPacket(sender, data));
            }
        }

        struct ReceivedPacket
        {
            public ReceivedPacket(NetworkGamer sender, byte[] data)
            {
                Sender = sender;
                Data = data;
            }

            public readonly NetworkGamer Sender;
            public readonly byte[] Data;
        }
    }
}
