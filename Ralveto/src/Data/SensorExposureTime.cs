using System;

namespace Ralveto.Data {
    /// <summary>
    /// Exposure time in milliseconds per sensor model from frame rate and row settings. fps must be
    /// non-zero.
    /// </summary>
    public static class SensorExposureTime {
        public static double NanEyeM_ExposureTime_Viewer(double fps, int rowsInDelay, int rowsInReset) {
            // Seconds per frame; the final multiplication by 1000 turns
            // it into milliseconds.
            double secBetweenFrames = 1.0 / fps;

            int controlAndDataOutputLine = 12; // 12 Pixels
            int demuxHeight = 2 * 328; // 2 * 328 Pixels

            int activeArrayRowsOut = 648;
            // For example, rowsInDelay 1 gives (16+2)*328 = 5904.
            int activeArrayRowsIn = (16 * rowsInDelay + 2) * 328; // 328 Pixels
            int pixelDelayLine = activeArrayRowsOut + demuxHeight + activeArrayRowsIn;
          
            int sensorArrayHeight = 104968;
          
            int rowsForDummyReset = (2 * rowsInReset + 2) * 328; // 328 Pixels
          
            int zeroReferenceHeight = 2 * 328; // 328 Pixels
          
            int defaultRowsHeight = sensorArrayHeight + pixelDelayLine;

            // RowTime - A time spent by sensor to process an entire row of imager plus outputDemux.
            double rowTime = secBetweenFrames / (defaultRowsHeight * controlAndDataOutputLine);

            // Vexp == Overall exposure time (Inter Frame Time) - RowsDummyResetTime - ZeroReferenceTime
            double exposureTime = ((pixelDelayLine + sensorArrayHeight) - rowsForDummyReset - zeroReferenceHeight) * rowTime;

            // controlAndDataOutputLine cancels the divisor in rowTime, so the result equals (total
            // - reset - zeroRef) / total / fps * 1000.
            return exposureTime * controlAndDataOutputLine * 1000;
        }

        public static double NanEyeXS_ExposureTime_Viewer(double fps, int rowsInDelay, int rowsInReset) {

            int controlAndDataOutputLine = 12; // 12 Pixels
            double secBetweenFrames = 1.0 / fps; // fps

            int demuxHeight = 417;

            int activeArrayRowsOut = 407;
            int activeArrayRowsIn = (8 * rowsInDelay + 2) * 208; // 208 Pixels
            int pixelDelayLine = activeArrayRowsOut + demuxHeight + activeArrayRowsIn;
          
            int sensorArrayHeight = 41608;
          
            int rowsForDummyReset = (2 * rowsInReset + 2) * 208; // 208 Pixels
          
            int zeroReferenceHeight = 2 * 208; // 208 Pixels
          
            int defaultRowsHeight = sensorArrayHeight + pixelDelayLine;
          
            // RowTime - A time spent by sensor to process an entire row of imager plus outputDemux.
            double rowTime = secBetweenFrames / (defaultRowsHeight * (double)controlAndDataOutputLine);

            // Vexp == Overall exposure time (Inter Frame Time) - RowsDummyResetTime - ZeroReferenceTime
            double exposureTime = ((pixelDelayLine + sensorArrayHeight) - rowsForDummyReset - zeroReferenceHeight) * rowTime;

            return exposureTime * controlAndDataOutputLine * 1000;
        }

        /// <summary>
        /// For example, at 50 fps with rowsInReset 0 this gives 250 * 0.02 / 250 * 1000 = 20 ms.
        /// The result is clamped to at least 2 rows of exposure.
        /// </summary>
        public static double NanEye2D_ExposureTime_Viewer(double fps, int rowsInReset) {

            int sensorArrayHeight = 250; // 250 Pixels
            double secBetweenFrames = 1.0 / fps; // fps

            return Math.Max(sensorArrayHeight - rowsInReset, 2) * secBetweenFrames / sensorArrayHeight * 1000;
        }
    }
}
