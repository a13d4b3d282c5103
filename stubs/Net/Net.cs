// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net, which MonoGame lacks.
// (Declarations only for now; sessions are filled in by their own issues.)
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }
    public enum NetworkSessionState { Lobby, Playing, Ended }
    [Flags] public enum SendDataOptions { None = 0, Reliable = 1, InOrder = 2, ReliableInOrder = 3, Chat = 4 }
    public enum NetworkSessionEndReason { ClientSignedOut, HostEndedSession, RemovedByHost, Disconnected }

    public class NetworkSessionProperties : List<int?> { }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason reason) { EndReason = reason; }
        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class NetworkSessionJoinException : Exception
    {
        public NetworkSessionJoinException(string message) : base(message) { }
    }

    public class NetworkGamer : Gamer
    {
        public byte Id { get; internal set; }
        public bool IsHost { get; internal set; }
        public bool IsLocal { get { return this is LocalNetworkGamer; } }
        public bool IsReady { get; set; }
        public bool IsMutedByLocalUser { get { return false; } }
        public bool IsTalking { get { return false; } }
        public bool HasVoice { get { return false; } }
        public TimeSpan RoundtripTime { get; internal set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        public SignedInGamer SignedInGamer { get; internal set; }
        public bool IsDataAvailable { get { throw new NotImplementedException(); } }
        public int ReceiveData(PacketReader data, out NetworkGamer sender) { throw new NotImplementedException(); }
        public void SendData(PacketWriter data, SendDataOptions options) { throw new NotImplementedException(); }
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient) { throw new NotImplementedException(); }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : NetworkGamer
    {
        internal GamerCollection(IList<T> list) : base(list) { }
    }

    public class AvailableNetworkSession
    {
        public string HostGamertag { get; internal set; }
        public int CurrentGamerCount { get; internal set; }
        public int OpenPublicGamerSlots { get; internal set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list) { }
        public void Dispose() { }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }
        public int Length { get { return (int)BaseStream.Length; } }
        public void Write(Vector3 value) { Write(value.X); Write(value.Y); Write(value.Z); }
        public void Write(Quaternion value) { Write(value.X); Write(value.Y); Write(value.Z); Write(value.W); }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }
        public int Length { get { return (int)BaseStream.Length; } }
        public int Position { get { return (int)BaseStream.Position; } }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
    }

    public class NetworkSession : IDisposable
    {
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }
        public NetworkGamer Host { get; private set; }
        public bool IsHost { get; private set; }
        public NetworkSessionState SessionState { get; private set; }
        public NetworkSessionType SessionType { get; private set; }
        public TimeSpan SimulatedLatency { get; set; }
        public bool IsDisposed { get; private set; }

        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
        public static NetworkSession EndCreate(IAsyncResult result) { throw new NotImplementedException(); }
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result) { throw new NotImplementedException(); }
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
        public static NetworkSession EndJoin(IAsyncResult result) { throw new NotImplementedException(); }
        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState) { throw new NotImplementedException(); }
        public static NetworkSession EndJoinInvited(IAsyncResult result) { throw new NotImplementedException(); }

        public void AddLocalGamer(SignedInGamer gamer) { throw new NotImplementedException(); }
        public void StartGame() { throw new NotImplementedException(); }
        public void EndGame() { throw new NotImplementedException(); }
        public void Update() { throw new NotImplementedException(); }
        public void Dispose() { IsDisposed = true; }
    }
}
