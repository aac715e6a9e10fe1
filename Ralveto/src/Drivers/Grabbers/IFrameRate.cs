namespace Ralveto.Drivers.Grabbers
{
    /// <summary>
    ///   Class to calculate the CPU and exposure frame rate of the camera.
    /// </summary>
    public interface IFrameRate
    {
        /// <summary>
        ///   Calculates the cpu frame rate of the camera.
        /// </summary>
        /// <param name = "manId">The camera's man ID</param>
        double GetFrameRate(int manId);

        /// <summary>
        ///   Get the display rate for a specific ManID of the camera.
        /// </summary>
        /// <param name = "manId">Value to get the display rate.</param>
        /// <returns>The Display Rate</returns>
        double DisplayRate(int manId);

        /// <summary>
        ///   Calculates the cpu max frame rate for the module.
        /// </summary>
        /// <param name = "manId">The camera's man ID</param>
        /// <returns>The max frame rate [frames/s] for the camera</returns>
        double MaxCPUFrameRate(int manId);

        /// <summary>
        ///   Calculates the camera exposition time.
        /// </summary>
        /// <param name = "manId">The camera's man ID</param>
        /// <returns>The exposition time in ms</returns>
        double CalculateExposureTime(int manId);
    }
}
