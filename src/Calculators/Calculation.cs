/*
 * Returns the angle in radians between two vectors, made negative when FromVector points away from
 * DestVectorsRight, after normalizing the copies of all three vectors.
 */
using System;
using Microsoft.Xna.Framework;

namespace HockeyAction.Calculators
{
    public static class Calculation
    {
        public static float GetSignedAngleBetween2Vectors(Vector3 FromVector, Vector3 DestVector, Vector3 DestVectorsRight)
        {
            FromVector.Normalize();
            DestVector.Normalize();
            DestVectorsRight.Normalize();

            float dot = Vector3.Dot(FromVector, DestVector);
            float dotRight = Vector3.Dot(FromVector, DestVectorsRight);

            // Rounding can push a dot product of unit vectors just past ±1, where Acos returns
            // NaN.
            dot = MathHelper.Clamp(dot, -1.0f, 1.0f);

            var retVal = (float)Math.Acos(dot);

            // A dotRight of exactly zero keeps the angle positive.
            if (dotRight < 0.0f) retVal *= -1;

            return retVal;
        }
    }
}
