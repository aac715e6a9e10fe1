namespace Ralveto.Drivers.Multimeter
{
    using System;

    /// <summary>
    /// Contract for a multimeter driver: connection control, change notifications, and the latest
    /// reading paired with its unit text.
    ///   Interface to use the multimeter U3560A from Keysight.
    /// All four events carry plain EventArgs, so handlers must call GetReading or
    /// GetCurrentScreenDisplay to get data.
    /// </summary>
    public interface IMultimeter
    {
        /// <summary>
        /// Event that is triggered when the reading value changes.
        /// </summary>
        event EventHandler<EventArgs> OnReadingChange;

        /// <summary>
        /// Event that is triggered when the display value changes (On startup and when mode or range changes).
        /// </summary>
        event EventHandler<EventArgs> OnDisplayValueChange;

        event EventHandler<EventArgs> DeviceConnected;

        event EventHandler<EventArgs> DeviceDisConnected;

        void Connect();

        void Disconnect();

        string GetCurrentScreenDisplay();

        string GetFunction();

        /// <summary>
        /// Gets latest reading.
        /// Method to get the current measure read of the multimeter.
        /// </summary>
        /// <returns>Reading and unit: Tuple Item1 contains the current reading and Item2 contains the scale ("pA", for example)</returns>
        Tuple<double, string> GetReading();
    }
}

namespace Ralveto.Drivers.Multimeter
{
    using System;

    public class DummyMultimeter : IMultimeter
    {
        public event EventHandler<EventArgs> OnReadingChange;

        public event EventHandler<EventArgs> OnDisplayValueChange;

        public event EventHandler<EventArgs> DeviceConnected;

        public event EventHandler<EventArgs> DeviceDisConnected;

        public void Connect()
        {
        }

        public void Disconnect()
        {
        }

        public string GetCurrentScreenDisplay() => string.Empty;

        public string GetFunction() => string.Empty;

        public Tuple<double, string> GetReading() => new Tuple<double, string>(0, string.Empty);
    }
}
