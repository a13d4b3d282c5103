/*
 * Averages the most recent float samples in a fixed-size ring buffer. AddValue overwrites the
 * oldest slot and adjusts a running sum, and GetRollingAverage divides that sum by how many slots
 * have been filled.
 */
namespace HockeyAction.Networking
{
    public class RollingAverageManager
    {
        #region Fields

        private float[] sampleValues;
        private int sampleCount;
        private float sampleSum;
        private int currentIndex;

        #endregion

        #region Constructors

        public RollingAverageManager(int numberOfSamples)
        {
            sampleValues = new float[numberOfSamples];
            sampleCount = 0;
            sampleSum = 0.0f;
            currentIndex = 0;
        }

        #endregion

        #region Methods

        public void AddValue(float newValue)
        {
            // Subtracting the value being overwritten keeps sampleSum equal to the buffer total;
            // unwritten slots hold 0, so the first pass subtracts nothing.
            sampleSum -= sampleValues[currentIndex];
            sampleSum += newValue;
            sampleValues[currentIndex] = newValue;
            currentIndex++;

            if(currentIndex > sampleCount)
                sampleCount = currentIndex;

            if(currentIndex >= sampleValues.Length)
            {
                // Recalculate the sum on a regular basis to avoid
                // accumulation of floating-point rounding errors
                currentIndex = 0;
                sampleSum = 0.0f;

                foreach(float value in sampleValues)
                {
                    sampleSum += value;
                }
            }
        }

        public float GetRollingAverage()
        {
            float average = 0.0f;

            // sampleCount reaches the buffer length after the first pass, so until then only
            // written values are averaged: a 3-slot buffer holding 2 and 4 gives 6 / 2 = 3, and
            // with no values the result is 0.
            if (sampleCount > 0)
                average = sampleSum / sampleCount;

            return average;
        }

        #endregion
    }
}
