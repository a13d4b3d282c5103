// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net, which MonoGame lacks.
// The SystemLink transport: where sessions are hosted and found (environment settings), the
// message format, and a framed TCP connection whose reads and writes run on their own background
// threads, so the game thread never waits on a socket.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Where SystemLink sessions live. HOCKEYACTION_SYSTEMLINK_HOST (default "localhost", this
    /// machine) is the host name or address a host listens on and a finder connects to;
    /// HOCKEYACTION_SYSTEMLINK_PORT (default 31410) is the TCP port of both. Both are read each
    /// time a session is created or searched for.
    /// </summary>
    static class SystemLinkSettings
    {
        internal const string HostVariable = "HOCKEYACTION_SYSTEMLINK_HOST";
        internal const string PortVariable = "HOCKEYACTION_SYSTEMLINK_PORT";
        internal const string DefaultHost = "localhost";
        internal const int DefaultPort = 31410;

        /// <summary>The host name or address from the setting.</summary>
        internal static string Host
        {
            get
            {
                string host = Environment.GetEnvironmentVariable(HostVariable);
                return string.IsNullOrWhiteSpace(host) ? DefaultHost : host.Trim();
            }
        }

        /// <summary>The port from the setting; an unusable value is reported, not replaced.</summary>
        internal static int Port
        {
            get
            {
                string text = Environment.GetEnvironmentVariable(PortVariable);
                if (string.IsNullOrWhiteSpace(text))
                {
                    return DefaultPort;
                }

                int port;
                if (!int.TryParse(text.Trim(), out port) || port < 1 || port > 65535)
                {
                    throw new InvalidOperationException(PortVariable + " is \"" + text + "\", which is not a TCP port (1-65535).");
                }

                return port;
            }
        }

        /// <summary>The addresses the host setting names (a literal address, or every address of a name).</summary>
        internal static IPAddress[] ResolveAddresses()
        {
            string host = Host;
            IPAddress literal;
            if (IPAddress.TryParse(host, out literal))
            {
                return new IPAddress[] { literal };
            }

            try
            {
                IPAddress[] addresses = Dns.GetHostAddresses(host);
                if (addresses.Length == 0)
                {
                    throw new InvalidOperationException(HostVariable + " is \"" + host + "\", which has no address.");
                }

                return addresses;
            }
            catch (SocketException exception)
            {
                throw new InvalidOperationException(HostVariable + " is \"" + host + "\", which could not be resolved: " + exception.Message, exception);
            }
        }

        /// <summary>Describes the setting for error messages, as host:port.</summary>
        internal static string Describe(int port)
        {
            return Host + ":" + port;
        }
    }

    /// <summary>The kinds of message; each message is one frame whose first byte is its kind.</summary>
    enum MessageKind : byte
    {
        /// <summary>Finder to host: magic, version.</summary>
        FindQuery = 1,

        /// <summary>Host to finder: magic, version, session id, host gamertag, gamer count, open slots, state.</summary>
        FindReply = 2,

        /// <summary>Joiner to host: magic, version, session id, gamer count, gamertags.</summary>
        Hello = 3,

        /// <summary>Host to joiner: slot, max gamers, state, gamer count, then id, gamertag, is-host of each gamer already there.</summary>
        Welcome = 4,

        /// <summary>Host to joiner: reason.</summary>
        Reject = 5,

        /// <summary>Id, gamertag, is-host: a gamer joined (host to clients) or a client added a local gamer (client to host).</summary>
        GamerJoined = 6,

        /// <summary>Host to clients: id of a gamer who left.</summary>
        GamerLeft = 7,

        /// <summary>Host to clients: the new session state.</summary>
        State = 8,

        /// <summary>Host to clients: the session ended; reason.</summary>
        Ended = 9,

        /// <summary>Client to host: this machine leaves.</summary>
        Leave = 10,

        /// <summary>Sender id, to-all flag, recipient id, byte count, bytes.</summary>
        Packet = 11,

        /// <summary>Timestamp, echoed back in a Pong to measure the round trip.</summary>
        Ping = 12,

        /// <summary>The timestamp of a Ping, sent back.</summary>
        Pong = 13
    }

    /// <summary>Builds and opens messages.</summary>
    static class Wire
    {
        /// <summary>"HAXN": marks this game's messages, so that another service on the port is not mistaken for a session.</summary>
        internal const int Magic = 0x4E584148;
        internal const int Version = 1;

        /// <summary>Starts a message of the given kind; finish it with Finish.</summary>
        internal static BinaryWriter Begin(MessageKind kind)
        {
            BinaryWriter writer = new BinaryWriter(new MemoryStream(), Encoding.UTF8);
            writer.Write((byte)kind);
            return writer;
        }

        /// <summary>The bytes of a message started with Begin.</summary>
        internal static byte[] Finish(BinaryWriter writer)
        {
            writer.Flush();
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        /// <summary>A reader over a message's body (the bytes after its kind).</summary>
        internal static BinaryReader Open(byte[] message)
        {
            return new BinaryReader(new MemoryStream(message, 1, message.Length - 1, false), Encoding.UTF8);
        }

        /// <summary>Reads and checks the magic and version at the start of a handshake message.</summary>
        internal static void CheckMagic(BinaryReader reader)
        {
            if (reader.ReadInt32() != Magic)
            {
                throw new InvalidDataException("Not a HockeyAction session.");
            }

            int version = reader.ReadInt32();
            if (version != Version)
            {
                throw new InvalidDataException("The other machine speaks version " + version + " of the session protocol; this one speaks " + Version + ".");
            }
        }

        /// <summary>Writes the magic and version.</summary>
        internal static void WriteMagic(BinaryWriter writer)
        {
            writer.Write(Magic);
            writer.Write(Version);
        }

        /// <summary>Adds the 4-byte little-endian length in front of a message.</summary>
        internal static byte[] Frame(byte[] message)
        {
            byte[] frame = new byte[message.Length + 4];
            frame[0] = (byte)message.Length;
            frame[1] = (byte)(message.Length >> 8);
            frame[2] = (byte)(message.Length >> 16);
            frame[3] = (byte)(message.Length >> 24);
            Buffer.BlockCopy(message, 0, frame, 4, message.Length);
            return frame;
        }

        /// <summary>Writes one framed message straight to the stream (used before a connection's threads start).</summary>
        internal static void WriteFrame(Stream stream, byte[] message)
        {
            byte[] frame = Frame(message);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one framed message; null if the stream ended cleanly between messages.</summary>
        internal static byte[] ReadFrame(Stream stream)
        {
            byte[] header = new byte[4];
            if (!ReadExactly(stream, header, true))
            {
                return null;
            }

            int length = header[0] | (header[1] << 8) | (header[2] << 16) | (header[3] << 24);
            if (length <= 0 || length > Connection.MaxMessageLength)
            {
                throw new InvalidDataException("A message of " + length + " bytes is not valid.");
            }

            byte[] message = new byte[length];
            ReadExactly(stream, message, false);
            return message;
        }

        static bool ReadExactly(Stream stream, byte[] buffer, bool endAllowed)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read == 0)
                {
                    if (offset == 0 && endAllowed)
                    {
                        return false;
                    }

                    throw new EndOfStreamException("The connection closed in the middle of a message.");
                }

                offset += read;
            }

            return true;
        }

        /// <summary>Opens a TCP connection, giving up after the timeout; null if it could not connect.</summary>
        internal static Socket Connect(IPEndPoint endPoint, int timeoutMilliseconds)
        {
            Socket socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                Task connect = socket.ConnectAsync(endPoint);
                if (connect.Wait(timeoutMilliseconds) && socket.Connected)
                {
                    socket.NoDelay = true;
                    return socket;
                }
            }
            catch (AggregateException)
            {
            }
            catch (SocketException)
            {
            }

            socket.Dispose();
            return null;
        }

        /// <summary>Closes a socket that never got a Connection (a find reply or a refused join), after sending what was written.</summary>
        internal static void CloseAfterSending(Socket socket)
        {
            try
            {
                socket.Shutdown(SocketShutdown.Send);
                socket.ReceiveTimeout = 1000;
                byte[] rest = new byte[256];
                while (socket.Receive(rest) > 0)
                {
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            socket.Dispose();
        }

        /// <summary>A monotonic timestamp in Stopwatch ticks.</summary>
        internal static long Now
        {
            get { return Stopwatch.GetTimestamp(); }
        }

        /// <summary>Converts a duration to Stopwatch ticks.</summary>
        internal static long ToTimestampTicks(TimeSpan span)
        {
            if (span <= TimeSpan.Zero)
            {
                return 0;
            }

            return (long)(span.TotalSeconds * Stopwatch.Frequency);
        }

        /// <summary>Converts Stopwatch ticks to a duration.</summary>
        internal static TimeSpan FromTimestampTicks(long ticks)
        {
            return TimeSpan.FromSeconds((double)ticks / Stopwatch.Frequency);
        }
    }

    /// <summary>
    /// One TCP connection carrying framed messages. A writer thread sends queued messages (each
    /// no earlier than its due time) and a ping every second; a reader thread answers pings,
    /// measures round trips from pongs and hands every other message to the owner, and gives up
    /// after 15 seconds without any message. Send never blocks. When the connection finishes (the other side closed it, it failed, or Close was
    /// called and the other side answered) the owner's closed handler runs once, on a background
    /// thread.
    /// </summary>
    sealed class Connection
    {
        internal const int MaxMessageLength = 16 * 1024 * 1024;
        const int PingIntervalMilliseconds = 1000;
        const int CloseTimeoutMilliseconds = 3000;

        /// <summary>Both sides ping every second, so this long without any message means the other side is gone.</summary>
        const int SilenceTimeoutMilliseconds = 15000;

        readonly Socket socket;
        readonly NetworkStream stream;
        readonly BlockingCollection<Outgoing> outbox = new BlockingCollection<Outgoing>();
        readonly ManualResetEventSlim writerDone = new ManualResetEventSlim(false);
        Action<Connection, byte[]> messageHandler;
        Action<Connection> closedHandler;
        Action<Connection, TimeSpan> roundtripHandler;
        volatile bool closing;
        int finished;

        internal Connection(Socket socket)
        {
            this.socket = socket;
            socket.NoDelay = true;
            stream = new NetworkStream(socket, false);
        }

        /// <summary>On a host, the slot of the machine at the other end (its gamers' ids are slot * 8 + n).</summary>
        internal int Slot { get; set; }

        /// <summary>Starts the reader and writer threads. Messages queued before this are sent first.</summary>
        internal void Start(Action<Connection, byte[]> onMessage, Action<Connection> onClosed, Action<Connection, TimeSpan> onRoundtrip, string name)
        {
            messageHandler = onMessage;
            closedHandler = onClosed;
            roundtripHandler = onRoundtrip;
            socket.ReceiveTimeout = SilenceTimeoutMilliseconds;
            socket.SendTimeout = 0;

            Thread writer = new Thread(WriterLoop);
            writer.IsBackground = true;
            writer.Name = name + " writer";
            writer.Start();

            Thread reader = new Thread(ReaderLoop);
            reader.IsBackground = true;
            reader.Name = name + " reader";
            reader.Start();
        }

        /// <summary>Queues a message to be sent once due (a Stopwatch timestamp; 0 = at once). Dropped once closing.</summary>
        internal void Send(byte[] message, long due)
        {
            try
            {
                outbox.Add(new Outgoing(Wire.Frame(message), due));
            }
            catch (InvalidOperationException)
            {
                // Closing: nothing more is sent.
            }
        }

        /// <summary>
        /// Sends what is queued, then closes the sending side; the connection finishes when the
        /// other side closes too, or after a few seconds. Messages that arrive meanwhile are dropped.
        /// </summary>
        internal void Close()
        {
            closing = true;
            outbox.CompleteAdding();
            Task.Delay(CloseTimeoutMilliseconds).ContinueWith(t => Abort(), TaskScheduler.Default);
        }

        /// <summary>Waits until the queued messages have been handed to the network, or the timeout passes.</summary>
        internal bool WaitSent(int timeoutMilliseconds)
        {
            return writerDone.Wait(timeoutMilliseconds);
        }

        /// <summary>Closes the socket at once; the reader thread then finishes the connection.</summary>
        internal void Abort()
        {
            outbox.CompleteAdding();
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            socket.Dispose();
        }

        void WriterLoop()
        {
            long pingInterval = Wire.ToTimestampTicks(TimeSpan.FromMilliseconds(PingIntervalMilliseconds));
            long lastPing = 0;
            try
            {
                while (true)
                {
                    Outgoing item;
                    if (outbox.TryTake(out item, PingIntervalMilliseconds))
                    {
                        long wait = item.Due - Wire.Now;
                        if (wait > 0)
                        {
                            Thread.Sleep(Wire.FromTimestampTicks(wait));
                        }

                        stream.Write(item.Frame, 0, item.Frame.Length);
                    }
                    else if (outbox.IsCompleted)
                    {
                        break;
                    }

                    long now = Wire.Now;
                    if (!outbox.IsAddingCompleted && now - lastPing >= pingInterval)
                    {
                        BinaryWriter ping = Wire.Begin(MessageKind.Ping);
                        ping.Write(now);
                        byte[] frame = Wire.Frame(Wire.Finish(ping));
                        stream.Write(frame, 0, frame.Length);
                        lastPing = now;
                    }
                }

                socket.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                // The socket failed or was closed; the reader thread finishes the connection.
                Abort();
            }
            finally
            {
                writerDone.Set();
            }
        }

        void ReaderLoop()
        {
            try
            {
                while (true)
                {
                    byte[] message = Wire.ReadFrame(stream);
                    if (message == null)
                    {
                        break;
                    }

                    MessageKind kind = (MessageKind)message[0];
                    if (kind == MessageKind.Ping)
                    {
                        byte[] pong = (byte[])message.Clone();
                        pong[0] = (byte)MessageKind.Pong;
                        Send(pong, 0);
                    }
                    else if (kind == MessageKind.Pong)
                    {
                        long sent = Wire.Open(message).ReadInt64();
                        if (roundtripHandler != null)
                        {
                            roundtripHandler(this, Wire.FromTimestampTicks(Wire.Now - sent));
                        }
                    }
                    else if (!closing)
                    {
                        messageHandler(this, message);
                    }
                }
            }
            catch (Exception)
            {
                // A failed socket or a malformed message ends the connection.
            }

            Finish();
        }

        void Finish()
        {
            outbox.CompleteAdding();
            writerDone.Wait(1000);
            Abort();
            if (Interlocked.Exchange(ref finished, 1) == 0 && closedHandler != null)
            {
                closedHandler(this);
            }
        }

        struct Outgoing
        {
            public Outgoing(byte[] frame, long due)
            {
                Frame = frame;
                Due = due;
            }

            public readonly byte[] Frame;
            public readonly long Due;
        }
    }
}
