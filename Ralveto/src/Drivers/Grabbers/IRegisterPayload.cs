namespace Ralveto.Drivers.Grabbers
{
    /// <summary>
    /// Contract that defines the register information.
    /// </summary>
    public interface IRegisterPayload
    {
        /// <summary>
        /// Sensoris ID
        /// </summary>
        int SensorID { get; }

        /// <summary>
        /// GCE segment.
        /// </summary>
        int Segment { get; }

        /// <summary>
        /// Register address.
        /// </summary>
        int Address { get; }

        /// <summary>
        /// Value to be written.
        /// </summary>
        int Value { get; set; }

        /// <summary>
        /// Indicates if it is a sensor register.
        /// </summary>
        bool IsSensorRegister { get; }
    }
}
