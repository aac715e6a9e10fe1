/*
 * Turns raw driver values into timing readouts: a frame rate from two tick timestamps, and an
 * exposure time and a line rate from the driver's integer settings. Both setting-based getters
 * cast Controller to Driver4LS and read it again on every get. They pick a formula in the same
 * order: twelve-bit mode first whatever the sensor, then the two 5K ROI sensors, then 12K5 RGB,
 * then a default. Sensors are matched by comparing SystemName with SensorInfoDB entries.
 */
using System;
using Ralveto.Components;
using System.ComponentModel;
using _4LSOpalKellyAPI.Model;
using System.Runtime.CompilerServices;

namespace _4LSOpalKellyAPI.Camera
{
    public class CameraController4LS : CameraControllerProcessor
    {
        [Browsable(false)]
        public override float FPGAFrameRate
        {
            get
            {
                // Timestamps are in 100 ns ticks, so a gap of 100000 ticks is 0.01 s and gives
                // 100. Equal timestamps divide a float by zero, which yields infinity rather than
                // throwing.
                return 1f / (float)(TimeSpan.FromTicks(curTimestampt).TotalSeconds - TimeSpan.FromTicks(prevTimestampt).TotalSeconds);
            }
        }

        public float ExposureTime
        {
            get
            {
                Driver4LS controller = (Driver4LS)Controller;
                uint exposureSetting = controller.ExposureSetting;
                if (controller.BitMode == BitMode.TwelveBit)
                {
                    // exposureSetting * 256 is unsigned arithmetic done before the conversion to
                    // double. For example, a setting of 10 gives (2560 + 680) * 0.016667 ≈ 54.0.
                    return (float)(((exposureSetting * 256) + 680) * 0.016667);
                }
                else if (controller.Sensor.SystemName.Equals(SensorInfoDB.tapInfo5KROIRGB.SystemName) || controller.Sensor.SystemName.Equals(SensorInfoDB.tapInfo5KROIMono.SystemName))
                {
                    return (float)(((exposureSetting * 256) + 223) * 0.0125);
                }
                else if (controller.Sensor.SystemName.Equals(SensorInfoDB.tapInfo12KRGB.SystemName))
                {
                    return (float)(((exposureSetting * 256) + 562) * 0.0125);
                }
                else
                    return (float)(((exposureSetting * 256) + 558) * 0.0125);
            }
        }

        public float LineRate
        {
            get
            {
                Driver4LS controller = (Driver4LS)Controller;

                uint exposureSetting = controller.ExposureSetting;
                uint lineRateSetting = controller.LineRateSetting;

                // Example for the default branch: line-rate setting 10 and exposure 10 give 1280 +
                // 2550 + 670 = 4500, times 12.5e-9 is 5.625e-5, about 17778. This branch and the
                // twelve-bit one scale exposure by 255; the other two scale it by 256.
                if (controller.BitMode == BitMode.TwelveBit)
                {
                    return (float)(1.0 / ((lineRateSetting * 128 + exposureSetting * 255 + 748) * 16.667e-9));
                }
                else if (controller.Sensor.SystemName.Equals(SensorInfoDB.tapInfo5KROIRGB.SystemName) || controller.Sensor.SystemName.Equals(SensorInfoDB.tapInfo5KROIMono.SystemName))
                {
                    return (float)(1.0 / (((lineRateSetting * 128) + (exposureSetting * 256) + 335) * 12.5e-9));
                }
                else if (controller.Sensor.SystemName.Equals(SensorInfoDB.tapInfo12KRGB.SystemName))
                {
                    return (float)(1.0 / (((lineRateSetting * 128) + (exposureSetting * 256) + 674) * 12.5e-9));
                }
                else
                    return (float)(1.0 / ((lineRateSetting * 128 + exposureSetting * 255 + 670) * 12.5e-9));

            }
        }

    }
}
