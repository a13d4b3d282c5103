/*
 * Keeps a chase camera over the ice that follows the puck along Z. Its height, viewing direction
 * and Z lead all come from three parallel arrays indexed by Program.currentCamera, so the arrays
 * must stay the same length. Each Update call eases position and direction a fixed fraction toward
 * the target, then rebuilds the view and projection matrices. Those matrices stay unset until the
 * first Update call.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;



using HockeyAction.Models;

namespace HockeyAction.Cameras
{
    public class Camera
    {
        public const int FACE_OFF_TILT_TIME = 120;
        public Viewport viewPort;
        public Matrix view, projection;
        public Vector3 position, direction, up;
        public Vector3 previousPosition, previousDirection; //Store these values from 1 frame to the next.
        public float fieldOfView = MathHelper.ToRadians(60.0f);

        // position the camera above center ice looking down (in 3 ways)
        public float[] heightOverIce = new float[] { 390, 150, 800 };
        /// <summary>
        /// The third direction's tiny Z part keeps it from pointing exactly opposite the up vector,
        /// which would leave the look-at matrix undefined.
        /// </summary>
        public Vector3[] directionToIce = new Vector3[] {Vector3.Normalize(new Vector3(0,-1.0f,-1)),
                                                          Vector3.Normalize(new Vector3(0,-0.65f,-1)),
                                                          Vector3.Normalize( new Vector3(0,-1.0f,-.001f))};

        /// <summary>
        /// Added to the puck's Z, so with view 0 and the puck at Z 100 the camera aims for Z 600.
        /// </summary>
        public float[] zOffsetToPuck = new float[] { 500, 400, 0 };

        /// <summary>
        /// Counts down only while a face-off lasts and refills whenever none is under way, so the
        /// overhead tilt holds for at most 120 updates per face-off.
        /// </summary>
        public int faceOffClock = FACE_OFF_TILT_TIME;

        //--------------------------------------------------------
        //
        // constructor
        //
        //--------------------------------------------------------
        public Camera(Viewport viewPort, Vector3 cameraPosition)
        {
            this.viewPort = viewPort;
            position = cameraPosition;
            position.Y = heightOverIce[(int)Program.currentCamera];

            direction = directionToIce[(int)Program.currentCamera];
            up = Vector3.Up;
        }

        //--------------------------------------------------------
        //
        // update
        //
        //--------------------------------------------------------
        public void Update(Vector3 puckPosition, bool faceOff)
        {
            previousPosition = position;
            previousDirection = direction;
            Vector3 target = new Vector3(0, heightOverIce[(int)Program.currentCamera], puckPosition.Z + zOffsetToPuck[(int)Program.currentCamera]);
            Vector3 dirToIce = directionToIce[(int)Program.currentCamera];

            // During a face-off the camera moves to 390 above the puck and looks almost straight
            // down, for up to FACE_OFF_TILT_TIME updates.
            if (faceOff && faceOffClock > 0)
            {
                target.X = puckPosition.X;
                target.Z = puckPosition.Z;
                target.Y = 390;
                dirToIce = Vector3.Normalize(new Vector3(0, -1.0f, -.001f));
                faceOffClock--;  // count down using our screen fps
            }

            if (!faceOff)
                faceOffClock = FACE_OFF_TILT_TIME;
            // make sure our position will not exceed our arena length
            if( target.Z > 1200)
                target.Z = 1200;

            // Each call closes 7 percent of the remaining gap, so moving from Z 0 toward 600 the
            // first step lands at 42.
            position = Vector3.Lerp(previousPosition, target, 0.07f);
            direction = Vector3.Lerp(previousDirection, dirToIce, 0.07f);
            
            if (float.IsNaN(position.Z))
                position.Z = 0;

            // Direction is not renormalized after the blend, since only the point it aims at
            // matters here.
            view = Matrix.CreateLookAt(position, position + direction, up);

            projection = Matrix.CreatePerspectiveFieldOfView(fieldOfView, (float)viewPort.Width /
                                                             (float)viewPort.Height, 1f, 2500f);

        }
    }
}
