// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net, which MonoGame lacks.
// Packet writer and reader: binary writer and reader over a memory buffer, plus the vector and
// quaternion helpers the game uses. Values are little-endian, strings length-prefixed UTF-8.
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>Builds one packet; SendData takes its bytes and leaves it empty for the next packet.</summary>
    public class PacketWriter : BinaryWriter
    {
        /// <summary>Creates an empty writer.</summary>
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        /// <summary>Writes the three components X, Y, Z as floats.</summary>
        public void Write(Vector3 value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
        }

        /// <summary>Writes the four components X, Y, Z, W as floats.</summary>
        public void Write(Quaternion value)
        {
            Write(value.X);
            Write(value.Y);
            Write(value.Z);
            Write(value.W);
        }

        /// <summary>Returns a copy of what was written and empties the writer.</summary>
        internal byte[] TakeBytes()
        {
            Flush();
            MemoryStream stream = (MemoryStream)OutStream;
            byte[] bytes = stream.ToArray();
            stream.SetLength(0);
            stream.Position = 0;
            return bytes;
        }
    }

    /// <summary>Reads one received packet; ReceiveData replaces its contents with the next packet.</summary>
    public class PacketReader : BinaryReader
    {
        /// <summary>Creates an empty reader.</summary>
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        /// <summary>Reads three floats as a Vector3 (X, Y, Z).</summary>
        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        /// <summary>Reads four floats as a Quaternion (X, Y, Z, W).</summary>
        public Quaternion ReadQuaternion()
        {
            return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        /// <summary>Replaces the contents with a packet and moves back to its start.</summary>
        internal void Load(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }
}
