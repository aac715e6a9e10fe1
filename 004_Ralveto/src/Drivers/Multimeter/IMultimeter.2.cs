using System;
using System.IO.Ports;
using System.Linq.Expressions;


namespace Ralveto.Drivers.Multimeter
{
    /// <summary>
    ///   Interface to use the multimeter U3560A from Keysight.
    /// </summary>
    public interface IMultimeter
    {
        /// <summary>
        /// All four events carry plain EventArgs, so handlers must call GetReading or
        /// GetCurrentScreenDisplay to get data.
        /// </summary>
        event EventHandler<EventArgs> OnReadingChange;
        event EventHandler<EventArgs> OnDisplayValueChange;
        event EventHandler<EventArgs> DeviceConnected;
        event EventHandler<EventArgs> DeviceDisConnected;

        /// <summary>
        /// Method to get the current measure read of the multimeter.
        /// </summary>
        /// <returns>Reading and unit.</returns>
        Tuple<double, string> GetReading();

        string GetCurrentScreenDisplay();

        string GetFunction();

        void Connect();

        void Disconnect();
    }
}
