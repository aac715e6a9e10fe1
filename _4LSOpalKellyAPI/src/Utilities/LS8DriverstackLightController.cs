using System;
using System.Collections.Generic;
using System.Linq;
using Ralveto.Drivers.LightController;
using _4LSOpalKellyAPI.Exceptions;
using _4LSOpalKellyAPI.Camera;

namespace _4LSOpalKellyAPI.Utilities
{
    /// <summary>
    /// Drives the light source as one scalar intensity that selects a colour band and a level
    /// within it.
    /// </summary>
    public class LS8DriverstackLightController : ILightController, IDisposable
    {
        private IntPtr lsi;
        private uint controlValue;

        /// <summary>
        /// Constructor.
        /// </summary>
        public LS8DriverstackLightController()
        {
            controlValue = 0;

            // The light source is opened and set to all-off in the constructor, so creating an
            // instance touches the driver stack.
            Inititalize();
        }

        /// <summary>
        /// Initializes the LS8 driverstack light controller.
        /// </summary>
        private void Inititalize()
        {
            lsi = DriverStack.GetLightSource("lsi");
            // Every driver stack call goes through CheckStatus, so a failed init or setting stops
            // the sequence at that step.
            DriverStack.CheckStatus(DriverStackBase.lsi_init(lsi));
            DriverStack.CheckStatus(DriverStackBase.lsi_set_magnitude(lsi, 1.0));
            DriverStack.CheckStatus(DriverStackBase.lsi_set_modulation(lsi, 1.0));
            // Starts dark: all channels zero before the mode is enabled and committed.
            DriverStack.CheckStatus(DriverStackBase.lsi_set_rgbw(lsi, 0, 0, 0, 0));
            DriverStack.CheckStatus(DriverStackBase.lsi_set_mode(lsi, DriverStackBase.LSI_MODE.ENABLED));
            // Settings take effect only on commit; the earlier calls only stage values.
            DriverStack.CheckStatus(DriverStackBase.lsi_commit(lsi));
        }

        /// <summary>
        /// Gets whether or not the light controller is connected.
        /// </summary>
        public bool IsConnected
        {
            // Dispose zeroes the handle, so this reports false afterwards even though the source
            // was never closed here.
            get { return lsi != IntPtr.Zero; }
        }

        /// <summary>
        /// Gets or sets the intensity value.
        /// </summary>
        public float ControlValue
        {
            get
            {
                return controlValue;
            }
            set
            {
                // The float is truncated to an unsigned integer; 300.7 becomes 300. It is kept only
                // once the light has taken it.
                SetValue((uint)value);

                controlValue = (uint)value;
            }
        }

        /// <summary>
        /// Gets the intensity range.
        /// </summary>
        public IEnumerable<float> ControlRange
        {
            get
            {
                // 0 through 511, the values SetValue accepts.
                return Enumerable.Range(0, 512).Select(c => (float)c);
            }
        }

        /// <summary>
        /// Implements <see cref="IDisposable"/> interface.
        /// </summary>
        public void Dispose()
        {
            lsi = IntPtr.Zero;
        }

        /// <summary>
        /// Sets the values in the driverstack
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(uint value)
        {
            // Each band of 128 drives one channel: 0-127 red, 128-255 green, 256-383 blue, 384-511
            // all three equally. Example: 300 gives blue 44, 450 gives 66 on each of the three.
            if (value < 128)
            {
                DriverStack.CheckStatus(DriverStackBase.lsi_set_rgbw(lsi, value, 0, 0, 0));
            }
            else if (value < 256)
            {
                DriverStack.CheckStatus(DriverStackBase.lsi_set_rgbw(lsi, 0, value - 128, 0, 0));
            }
            else if (value < 384)
            {
                DriverStack.CheckStatus(DriverStackBase.lsi_set_rgbw(lsi, 0, 0, value - 256, 0));
            }
            else if (value < 512)
            {
                DriverStack.CheckStatus(DriverStackBase.lsi_set_rgbw(lsi, value - 384, value - 384, value - 384, 0));
            }
            else
            {
                // Anything from 512 up is rejected before the commit, so the previous light
                // setting stays.
                throw new DriverstackException("Value out of range.");

            }

            // Commit applies the staged channel values; without it the new level is not shown.
            DriverStack.CheckStatus(DriverStackBase.lsi_commit(lsi));
        }
    }
}
