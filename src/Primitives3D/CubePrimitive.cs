/*
 * Fills a GeometricPrimitive with an axis-aligned box mesh: six faces, each with four vertices of
 * its own carrying that face's outward normal and two triangles over them, then hands the lists to
 * InitializePrimitive. Corners are not shared between faces, so each corner appears three times
 * with different normals and the faces shade flat. The hard-coded indices are absolute, with face
 * k using 4k to 4k + 3, so faces must be added in the order written.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Primitives3D
{
    /// <summary>
    /// A 3D box spanning the given minimum and maximum points. 
    /// </summary>
    public class CubePrimitive : GeometricPrimitive
    {
        #region Public Methods

        /// <summary>
        /// Normals are fixed per face, so they point outward only when minPoint is below maxPoint
        /// on every axis; a swapped axis moves that pair of faces without flipping their normals.
        /// </summary>
        public CubePrimitive(GraphicsDevice graphicsDevice, Vector3 minPoint, Vector3 maxPoint)
        {
            // FRONT
            Vector3 vertex0 = new Vector3(minPoint.X, minPoint.Y, maxPoint.Z);
            Vector3 vertex1 = new Vector3(minPoint.X, maxPoint.Y, maxPoint.Z);
            Vector3 vertex2 = new Vector3(maxPoint.X, maxPoint.Y, maxPoint.Z);
            Vector3 vertex3 = new Vector3(maxPoint.X, minPoint.Y, maxPoint.Z);

            // Both triangles fan from vertex0, as (0, 1, 2) and (0, 2, 3). Seen from outside the
            // face, bottom-left, top-left, top-right runs clockwise, and every face below keeps
            // that winding.
            AddIndex(0);
            AddIndex(1);
            AddIndex(2);

            AddIndex(0);
            AddIndex(2);
            AddIndex(3);

            // Vertices follow the indices that name them; only the overall order of AddVertex
            // calls matters, since it sets which slot each index points to.
            AddVertex(vertex0, new Vector3(0, 0, 1));
            AddVertex(vertex1, new Vector3(0, 0, 1));
            AddVertex(vertex2, new Vector3(0, 0, 1));
            AddVertex(vertex3, new Vector3(0, 0, 1));

            // BACK

            vertex0 = new Vector3(maxPoint.X, minPoint.Y, minPoint.Z);
            // The back face runs from maxX to minX so that, seen from behind, it keeps the same
            // clockwise winding as the front.
            vertex1 = new Vector3(maxPoint.X, maxPoint.Y, minPoint.Z);
            vertex2 = new Vector3(minPoint.X, maxPoint.Y, minPoint.Z);
            vertex3 = new Vector3(minPoint.X, minPoint.Y, minPoint.Z);

            AddIndex(4);
            AddIndex(5);
            AddIndex(6);

            AddIndex(4);
            AddIndex(6);
            AddIndex(7);

            AddVertex(vertex0, new Vector3(0, 0, -1));
            AddVertex(vertex1, new Vector3(0, 0, -1));
            AddVertex(vertex2, new Vector3(0, 0, -1));
            AddVertex(vertex3, new Vector3(0, 0, -1));

            // RIGHT

            vertex0 = new Vector3(maxPoint.X, minPoint.Y, maxPoint.Z);
            vertex1 = new Vector3(maxPoint.X, maxPoint.Y, maxPoint.Z);
            vertex2 = new Vector3(maxPoint.X, maxPoint.Y, minPoint.Z);
            vertex3 = new Vector3(maxPoint.X, minPoint.Y, minPoint.Z);

            AddIndex(8);
            AddIndex(9);
            AddIndex(10);

            AddIndex(8);
            AddIndex(10);
            AddIndex(11);

            AddVertex(vertex0, new Vector3(1, 0, 0));
            AddVertex(vertex1, new Vector3(1, 0, 0));
            AddVertex(vertex2, new Vector3(1, 0, 0));
            AddVertex(vertex3, new Vector3(1, 0, 0));

            // LEFT 

            vertex0 = new Vector3(minPoint.X, minPoint.Y, minPoint.Z);
            vertex1 = new Vector3(minPoint.X, maxPoint.Y, minPoint.Z);
            vertex2 = new Vector3(minPoint.X, maxPoint.Y, maxPoint.Z);
            vertex3 = new Vector3(minPoint.X, minPoint.Y, maxPoint.Z);

            AddIndex(12);
            AddIndex(13);
            AddIndex(14);

            AddIndex(12);
            AddIndex(14);
            AddIndex(15);

            AddVertex(vertex0, new Vector3(-1, 0, 0));
            AddVertex(vertex1, new Vector3(-1, 0, 0));
            AddVertex(vertex2, new Vector3(-1, 0, 0));
            AddVertex(vertex3, new Vector3(-1, 0, 0));

            // TOP

            vertex0 = new Vector3(minPoint.X, maxPoint.Y, maxPoint.Z);
            vertex1 = new Vector3(minPoint.X, maxPoint.Y, minPoint.Z);
            vertex2 = new Vector3(maxPoint.X, maxPoint.Y, minPoint.Z);
            vertex3 = new Vector3(maxPoint.X, maxPoint.Y, maxPoint.Z);

            AddIndex(16);
            AddIndex(17);
            AddIndex(18);

            AddIndex(16);
            AddIndex(18);
            AddIndex(19);

            AddVertex(vertex0, new Vector3(0, 1, 0));
            AddVertex(vertex1, new Vector3(0, 1, 0));
            AddVertex(vertex2, new Vector3(0, 1, 0));
            AddVertex(vertex3, new Vector3(0, 1, 0));

            // BOTTOM

            vertex0 = new Vector3(minPoint.X, minPoint.Y, minPoint.Z);
            vertex1 = new Vector3(minPoint.X, minPoint.Y, maxPoint.Z);
            vertex2 = new Vector3(maxPoint.X, minPoint.Y, maxPoint.Z);
            vertex3 = new Vector3(maxPoint.X, minPoint.Y, minPoint.Z);

            AddIndex(20);
            AddIndex(21);
            AddIndex(22);

            AddIndex(20);
            AddIndex(22);
            AddIndex(23);

            AddVertex(vertex0, new Vector3(0, -1, 0));
            AddVertex(vertex1, new Vector3(0, -1, 0));
            AddVertex(vertex2, new Vector3(0, -1, 0));
            AddVertex(vertex3, new Vector3(0, -1, 0));


            // Called once, after all 24 vertices and 36 indices exist, so it receives the whole
            // box.
            InitializePrimitive(graphicsDevice);
        }

        #endregion
    }
}
