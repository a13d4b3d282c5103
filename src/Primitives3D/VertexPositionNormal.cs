/*
 * Defines a vertex layout of a position followed by a normal, each a Vector3, and exposes the
 * matching VertexDeclaration so graphics calls can read buffers of this struct.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Primitives3D
{
    /// <summary>
    /// Custom vertex structure holding a position and a normal.
    /// </summary>
    public struct VertexPositionNormal : IVertexType
    {
        public Vector3 Position;
        public Vector3 Normal;


        public VertexPositionNormal(Vector3 position, Vector3 normal)
        {
            Position = position;
            Normal = normal;
        }

        #region IVertexType Members

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }

        /// <summary>
        /// The normal starts at byte 12 because the position before it is three 4-byte floats,
        /// making each vertex 24 bytes.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),  // position
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0)  // normal
        );

        #endregion
    }
}
