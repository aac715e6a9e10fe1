using System;
using Ralveto.Drivers.Grabbers.Events;
using System.Linq;

namespace Ralveto.Drivers.PowerMeter
{
    /// <summary>
    /// ZeroDevice subtracts the quiescent detector signal from every later reading. Mask the
    /// detector first, or later readings may go out of range. Configure needs all three arguments
    /// even when the selected mode ignores some of them.
    /// </summary>
    public interface IPowerMeter : IDisposable
    {
        event EventHandler<MessageCancelEventArgs> Message;

        string Id { get; }
        bool PowerOn { get; }
        bool IsConnected { get; }
        bool IsProbeConnected { get; }

        /// <summary>
        /// Get the dead time in milliseconds.
        /// </summary>
        int PwrMeterSettlingTime { get; }

        /// <summary>
        /// Get or Sets the device calibration date.
        /// </summary>
        DateTime CalibrationDate { get; set; }
        /// <summary>
        /// Allow PwrMeterSettlingTime milliseconds before relying on this value.
        /// </summary>
        double Measure { get; }

        /// <summary>
        /// Perform autozero for the PM For convenience and speed of operation, the quiescent light power signal at the detector is read and deducted from all subsequent readings. The signal is typically very small and should be masked during autozeroing to not cause out of range readings.
        /// </summary>
        void ZeroDevice();

        /// <summary>
        /// modulation state before configuration
        /// </summary>
        /// <remarks>
        /// Do set arguments for the to the unused parameters for the selected mode
        /// </remarks>
        void Configure(int wavelength, double areaDiameter, double attenuationFactor);
    }
}
