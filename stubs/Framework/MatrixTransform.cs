// Stand-in for XNA 4.0's Matrix.Transform(Matrix, Quaternion), which MonoGame's Matrix lacks.
namespace Microsoft.Xna.Framework
{
    public static class MatrixTransformExtension
    {
        extension(Matrix)
        {
            /// <summary>Rotates a matrix by a quaternion: value times the quaternion's rotation matrix.</summary>
            public static Matrix Transform(Matrix value, Quaternion rotation)
            {
                return value * Matrix.CreateFromQuaternion(rotation);
            }
        }
    }
}
