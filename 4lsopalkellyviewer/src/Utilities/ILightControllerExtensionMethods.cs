/*
 * Drives a multi-channel light through one ILightController and reads the result back from a power
 * meter. Red, green and blue share one ControlValue: red uses the raw value, green adds 128 and
 * blue adds 256. The saturation values 127, 255 and 383 are the top of each 128-wide band.
 * Settling waits resend the value at most three times, 500 ms apart, then check the meter once
 * more. An out-of-range reading shows a modal error box instead of throwing.
 */
using static _4lsopalkellyviewer.DataDomain.XmlScript.LightCalibrationTestParams;
using Ralveto.Drivers.LightController;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Utilities;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.Utilities
{
    static class ILightControllerExtensionMethods
    {
        /// <summary>
        /// Sets the line's colour to the step's control value and waits for the meter to read
        /// within setpoint ± threshold. For example, setpoint 1000 and threshold 50 accept readings
        /// from 950 to 1050 inclusive.
        /// </summary>
        public static void DriveLightToSetPoint(this ILightController light, LineInfo line, TCSDriverstackPowermeter meter, Step step, int fullWell)
        {
            // The channel is the colour the line is lit with, so Mono, TOP and BOTTOM lines find
            // theirs too.
            DriverStackBase.COLOR channel = line.LightColor;
            // Single throws if the step has no entry, or more than one entry, for this colour, in
            // either the meter list or the light list.
            var setpoint = step.LightMeter.Channel.Single(x => x.Channel == channel).Setpoint;
            var controlValue = step.Light.Channel.Single(x => x.Channel == channel).Setpoint;

            // A colour other than red, green or blue matches no branch: nothing is sent or
            // checked, though the lookups above still run.
            if (line.LightColor == DriverStackBase.COLOR.RED)
            {
                light.ControlValue = controlValue;

                // Trace for the wait: the first and second passes raise the counter to 1 and 2,
                // and the third pass breaks after its sleep and resend. So there are at most three
                // sleeps, about 1.5 s in all.
                int safeCounter = 0;
                while ((meter.MeasureRed > (setpoint + step.LightMeter.Threshold)) || (meter.MeasureRed < (setpoint - step.LightMeter.Threshold)))
                {
                    Trace.WriteLine("Waiting for light to settle...");
                    Thread.Sleep(500);

                    light.ControlValue = controlValue; // Apparently the lights are not stable so this needs to be sent again.

                    if (safeCounter == 2)
                        break;

                    safeCounter++;
                }

                // Logs the control value without the channel offset, so a green line shows
                // controlValue, not controlValue + 128.
                Trace.WriteLine(string.Format("Light bightness set to ({0}%): {1}. Expecting {2} from the light meter", step.Percentage, controlValue, setpoint));
                Trace.WriteLine(string.Format("Light values ({0}%): R:{1} G:{2} B:{3}", step.Percentage, meter.MeasureRed, meter.MeasureGreen, meter.MeasureBlue));
                // After the wait, the meter is read again. Only a reading still outside the band
                // raises the dialog, and the method then returns normally.
                if (meter.MeasureRed > (setpoint + step.LightMeter.Threshold))
                {
                    ShowError("Reading more light than expected in channel Red. Review the lighting system for any defects.");
                }
                else if (meter.MeasureRed < (setpoint - step.LightMeter.Threshold))
                {
                    ShowError("Reading less light than expected in channel Red. Review the lighting system for any defects.");
                }
            }
            else if (line.LightColor == DriverStackBase.COLOR.GREEN)
            {
                // The +128 offset puts green in control values 128 to 255.
                light.ControlValue = controlValue + 128;

                int safeCounter = 0;
                while ((meter.MeasureGreen > (setpoint + step.LightMeter.Threshold)) || (meter.MeasureGreen < (setpoint - step.LightMeter.Threshold)))
                {
                    Trace.WriteLine("Waiting for light to settle...");
                    Thread.Sleep(500);

                    light.ControlValue = controlValue + 128; // Apparently the lights are not stable so this needs to be sent again.

                    if (safeCounter == 2)
                        break;

                    safeCounter++;
                }

                Trace.WriteLine(string.Format("Light bightness set to ({0}%): {1}. Expecting {2} from the light meter", step.Percentage, controlValue, setpoint));
                Trace.WriteLine(string.Format("Light values ({0}%): R:{1} G:{2} B:{3}", step.Percentage, meter.MeasureRed, meter.MeasureGreen, meter.MeasureBlue));
                if (meter.MeasureGreen > (setpoint + step.LightMeter.Threshold))
                {
                    ShowError("Reading more light than expected in channel Green. Review the lighting system for any defects.");
                }
                else if (meter.MeasureGreen < (setpoint - step.LightMeter.Threshold))
                {
                    ShowError("Reading less light than expected in channel Green. Review the lighting system for any defects.");
                }
            }
            else if (line.LightColor == DriverStackBase.COLOR.BLUE)
            {
                // The +256 offset puts blue in control values 256 to 383.
                light.ControlValue = controlValue + 256;

                int safeCounter = 0;
                while ((meter.MeasureBlue > (setpoint + step.LightMeter.Threshold)) || (meter.MeasureBlue < (setpoint - step.LightMeter.Threshold)))
                {
                    Trace.WriteLine("Waiting for light to settle...");
                    Thread.Sleep(500);

                    light.ControlValue = controlValue + 256; // Apparently the lights are not stable so this needs to be sent again.

                    if (safeCounter == 2)
                        break;

                    safeCounter++;
                }

                Trace.WriteLine(string.Format("Light bightness set to ({0}%): {1}. Expecting {2} from the light meter", step.Percentage, controlValue, setpoint));
                Trace.WriteLine(string.Format("Light values ({0}%): R:{1} G:{2} B:{3}", step.Percentage, meter.MeasureRed, meter.MeasureGreen, meter.MeasureBlue));
                if (meter.MeasureBlue > (setpoint + step.LightMeter.Threshold))
                {
                    ShowError("Reading more light than expected in channel Blue. Review the lighting system for any defects.");
                }
                else if (meter.MeasureBlue < (setpoint - step.LightMeter.Threshold))
                {
                    ShowError("Reading less light than expected in channel Blue. Review the lighting system for any defects.");
                }
            }
        }

        /// <summary>
        /// Sends the value with the same colour offsets as DriveLightToSetPoint, but waits for no
        /// reading. Any other colour leaves the light unchanged.
        /// </summary>
        public static void Set(this ILightController light, LineInfo line, int value)
        {
            if (line.LightColor == DriverStackBase.COLOR.RED)
            {
                light.ControlValue = value;
            }
            else if (line.LightColor == DriverStackBase.COLOR.GREEN)
            {
                light.ControlValue = value + 128;
            }
            else if (line.LightColor == DriverStackBase.COLOR.BLUE)
            {
                light.ControlValue = value + 256;
            }
        }

        /// <summary>
        /// Sends the top of the colour's band without checking the result. The wait and log still
        /// run for a colour with no branch.
        /// </summary>
        public static void DriveLightToSaturation(this ILightController light, LineInfo line, TCSDriverstackPowermeter meter)
        {
            if (line.LightColor == DriverStackBase.COLOR.RED)
            {
                light.ControlValue = 127;
            }
            else if (line.LightColor == DriverStackBase.COLOR.GREEN)
            {
                light.ControlValue = 255;
            }
            else if (line.LightColor == DriverStackBase.COLOR.BLUE)
            {
                light.ControlValue = 383; 
            }
            else if (line.LightColor == DriverStackBase.COLOR.WHITE)
            {
                // White is given 255, the same value as green at full level.
                light.ControlValue = 255;
            }

            Thread.Sleep(500);
            Trace.WriteLine(string.Format("Light values (100%): R:{0} G:{1} B:{2}", meter.MeasureRed, meter.MeasureGreen, meter.MeasureBlue));
        }

        /// <summary>
        /// Sends 0 and waits up to three times, 500 ms apart, for every channel to read at or below
        /// 50.
        /// </summary>
        public static void TurnOff(this ILightController light, TCSDriverstackPowermeter meter)
        {
            int threshold = 50;

            light.ControlValue = 0;

            int safeCounter = 0;
            // The wait continues while any single channel is above the threshold.
            while ((meter.MeasureRed > threshold) || (meter.MeasureGreen > threshold) || (meter.MeasureBlue > threshold))
            {
                Trace.WriteLine("Waiting for light to settle...");
                Thread.Sleep(500);

                light.ControlValue = 0; // Apparently the lights are not stable so this needs to be sent again.

                if (safeCounter == 2)
                    break;

                safeCounter++;
            }

            Trace.WriteLine(string.Format("Light values (0%): R:{0} G:{1} B:{2}", meter.MeasureRed, meter.MeasureGreen, meter.MeasureBlue));
            // The final check uses the mean of the three channels, not each one. For example, R
            // 120, G 10 and B 10 keep the loop waiting, but they average 46.7, which is not above
            // 50, so no error is shown.
            var lightAverage = new double[] { meter.MeasureRed, meter.MeasureGreen, meter.MeasureBlue }.Average();
            Trace.WriteLine(string.Format("Average color light {0}", lightAverage));
            Trace.WriteLine(string.Format("Measure: {0} Light Meter Threshold: {1}", meter.Measure, threshold));
            if (lightAverage > threshold)
            {
                ShowError("Reading more light than expected. Review the lighting system for any defects.");
            }
        }

        /// <summary>
        /// Shows a modal error box and returns; it never throws.
        /// </summary>
        static void ShowError(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

    }
}
