using Microsoft.Xna.Framework;

namespace HockeyAction.Models.HockeyPucks
{
    /// <summary>
    /// Holds the puck's position, motion and collision sphere; the constructor starts everything at
    /// rest at the origin.
    /// </summary>
    public class PuckState
    {
        public Vector3 position;
        public Vector3 previousPosition;
        public Vector3 direction;
        public float speed;
        public float height;
        public BoundingSphere boundingSphere;

        public PuckState()
        {
            position = Vector3.Zero;
            previousPosition = Vector3.Zero;
            direction = Vector3.Zero;
            speed = 0.0f;
            height = 0.0f;
        }

        public void UpdateBoundingSphere(float scale)
        {
            // The sphere is rebuilt around position with radius 1 and then scaled, so the centre
            // stays at position: scale 3 gives radius 3.
            boundingSphere = new BoundingSphere(position, 1.0f);
            boundingSphere.Radius *= scale;
        }
    }
}
