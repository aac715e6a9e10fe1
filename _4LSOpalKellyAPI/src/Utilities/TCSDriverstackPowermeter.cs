/*
 * Presents the driver stack's light power monitors as a power meter with clear, red, green and
 * blue channels. ZeroDevice stores the current reading of each monitor as that channel's baseline.
 * Each Measure property then reads the monitor again, subtracts the baseline and returns 0 instead
 * of a negative result. Until ZeroDevice has run, the baselines are 0, so raw readings come back.
 * Connection follows the driver stack's attach state, while power, probe and settling time are
 * fixed values.
 */
using System;
using _4LSOpalKellyAPI.Camera;
using Ralveto.Drivers.PowerMeter;
using Ralveto.Drivers.Grabbers.Events;

namespace _4LSOpalKellyAPI.Utilities
{
    public class TCSDriverstackPowermeter : IPowerMeter, IDisposable
    {
        /// <summary>
        /// Occurs when a power meter's "exception" is pushed.
        /// </summary>
        public event EventHandler<MessageCancelEventArgs> Message;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TCSDriverstackPowermeter()
        {
        }

        public void Configure(int wavelength, double areaDiameter, double attenuationFactor)
        {
        }

        /// <summary>
        /// Implements <see cref="IDisposable"/> interface.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Zeros the power meter.
        /// </summary>
        public void ZeroDevice()
        {
            // Each baseline is one reading taken at this moment; calling again replaces all four.
            clearZero = ReadMonitor("monitor_lpm_clear");
            redZero = ReadMonitor("monitor_lpm_red");
            blueZero = ReadMonitor("monitor_lpm_blue");
            greenZero = ReadMonitor("monitor_lpm_green");
        }

        private double redZero;
        private double greenZero;
        private double blueZero;
        private double clearZero;
        private double ReadMonitor(string monitorName)
        {
            return DriverStack.ReadMonitor(monitorName);
        }

        /// <summary>
        /// Returns the power meter id.
        /// </summary>
        public string Id
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether the device is connected or not.
        /// </summary>
        public bool IsConnected
        {
            // Reports the driver stack's attach state; the meter itself is not queried.
            get { return DriverStack.IsAttached; }
        }

        /// <summary>
        /// Returns the current power measurement in mW/(cm2).
        /// </summary>
        public double Measure
        {
            get
            {
                // For example, a clear reading of 5.2 against a baseline of 5.5 gives -0.3, which
                // is returned as 0.
                var value = ReadMonitor("monitor_lpm_clear") - clearZero;                
                return value >= 0 ? value : 0;
            }
        }

        public double MeasureRed
        {
            get
            {
                var value = ReadMonitor("monitor_lpm_red") - redZero;
                return value >= 0 ? value : 0;
            }
        }

        public double MeasureGreen
        {
            get
            {
                var value = ReadMonitor("monitor_lpm_green") - greenZero;
                return value >= 0 ? value : 0;
            }
        }

        public double MeasureBlue
        {
            get
            {
                var value = ReadMonitor("monitor_lpm_blue") - blueZero;
                return value >= 0 ? value : 0;
            }
        }

        public bool PowerOn
        {
            // Fixed values: the meter is always reported as powered with its probe connected.
            get { return true; }
        }

        public bool IsProbeConnected
        {
            get { return true; }
        }

        public int PwrMeterSettlingTime
        {
            get { return 0; }
        }

        public System.DateTime CalibrationDate
        {
            get;
            set;
        }
    }
}
