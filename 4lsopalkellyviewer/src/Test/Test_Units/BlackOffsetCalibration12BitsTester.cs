/*
 * Calibrates the black offset register of each sensor tap in the dark. Run sets up a two-row,
 * single-frame live capture and turns the light off. For each tap it selects that tap's lines,
 * aligns the data and calls Search. Search bisects the register range, using MeanForGain to write
 * each candidate and measure the mean DN of one captured row. It then writes back the value
 * closest to the setpoint and returns it for the 12-bit offset result list. MeanForGain reads the
 * driver field that Run assigns, so Search depends on Run having started first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using static _4lsopalkellyviewer.DataDomain.XmlScript;
using _4lsopalkellyviewer.Utilities;
using _4LSOpalKellyAPI;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Utilities;

using Ralveto.Components;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.LightController;
using Ralveto.Drivers.PowerMeter;
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using Ralveto.Imaging.Statistics;
using Ralveto.Utilities;

using SensorTestFramework.Exceptions;
using SensorTestFramework.TestSystem;

namespace _4lsopalkellyviewer.Test.Test_Units
{
    /// <summary>
    /// Searches for the offset adjust register setpoint that returns a certain value of Black DN.
    /// </summary>
    internal sealed class BlackOffsetCalibration12BitsTester : GenericTester<Result>
    {
        /// <summary>
        /// Set in Run from the camera controller and used by MeanForGain to grab frames; it is null
        /// before Run.
        /// </summary>
        private Driver4LS driver;

        #region Test Parameters

        /// <summary>
        /// Taps of the current sensor, supplied by Creator; each tap gets its own search and its
        /// own result entry.
        /// </summary>
        private IEnumerable<TapInfo> taps;
        private CalibrationTestParams testInfo;

        #endregion

        /// <summary>
        /// Private so that instances are built only by the nested Creator, which fills these
        /// fields.
        /// </summary>
        private BlackOffsetCalibration12BitsTester()
        { }

        public static ITesterCreator<Result> Factory
        {
            get
            {
                return new Creator();
            }
        }

        public override void Run(Result result)
        {
            OnReportProgress("Calibrating Offset...");

            Trace.WriteLine("Calibrating black offset register");
            Trace.Indent();

            var cameraController = Camera as CameraController;
            this.driver = cameraController.Controller as Driver4LS;
            cameraController.Height = 2; // Only two lines are needed for one line of DN        

            DriverStack.SetCounter("counter_number_of_frames", 1u);
            DriverStack.ActivateTrigger("trigger_sensor_live_mode");

            // Offset is calibrated on the dark level, so the light stays off for every measurement
            // below.
            LightController.TurnOff((TCSDriverstackPowermeter)PowerMeter);

            // Cleared so a repeated run replaces the previous entries; one entry per tap is then
            // added in tap order.
            result.OffsetAdjustment12BitResults.Clear();

            foreach (TapInfo tap in this.taps)
            {
                DriverStack.ActivateTrigger("trigger_" + tap.Description.GetDescription().ToLower() + "_lines_select");

                driver.AlignData();

                // Tap calibration
                result.OffsetAdjustment12BitResults.Add(Search(testInfo.RegisterStart, testInfo.RegisterStop, tap, testInfo.SetpointDN));
            }

            this.Score = Score.Pass;

            Trace.Unindent();
            Trace.WriteLine(string.Empty);
        }

        /// <summary>
        /// Search for the register (between start and stop) that its value returns the DN closest to setPoint
        /// </summary>
        private Result.TapAdjustmentResult Search(int start, int stop, TapInfo tap, int setPoint)
        {
            string regName = "BLOReg";

            Trace.WriteLine("\nCalibrating tap: " + tap.Description.ToString());

            Dictionary<int, double> values = new Dictionary<int, double>();
            Trace.WriteLine(string.Format("Values range for register {0}: [{1} , {2}]", regName, start, stop));

            double result = 0;
            int midPoint = start;

            // Assumes mean DN rises with the register value. Example with bounds 0 and 255 and
            // setpoint 100: midpoint 127 reads 150, so stop becomes 127; midpoint 63 reads 80, so
            // start becomes 63; this continues until the bounds are one apart.
            while (true)
            {
                if (this.CancellationToken?.IsCancellationRequested ?? false)
                {
                    throw new TestCanceledException("Test canceled by the user");
                }

                // Floor of the average, strictly between the bounds while they differ by two or
                // more, so no midpoint repeats and values.Add never meets a duplicate key.
                midPoint = (int)Math.Floor((double)(start + stop) / 2);

                // If the low and high point are too close...
                if (midPoint == start)
                {
                    double startResult = MeanForGain(ref tap, regName, start);
                    if (!values.ContainsKey(start))
                    {
                        values.Add(start, startResult);
                    }

                    double stopResult = MeanForGain(ref tap, regName, stop);
                    if (!values.ContainsKey(stop))
                    {
                        values.Add(stop, stopResult);
                    }

                    break;
                }

                result = MeanForGain(ref tap, regName, midPoint);
                Trace.WriteLine(string.Format("Register value: {0} -> {1:0.00} DN", midPoint, result));

                values.Add(midPoint, result);

                if (result < setPoint)
                {
                    start = midPoint;
                }
                else
                {
                    stop = midPoint;
                }
            }

            Trace.WriteLine(string.Format("Best values: {0}->{1:0.00} and {2}->{3:0.00}", start, values[start], stop, values[stop]));
            // The closer end wins and a tie goes to stop. Example: setpoint 100, start 95 reads
            // 97.5 and stop 96 reads 101, giving distances 2.5 and 1, so 96 is chosen.
            if (Math.Abs(values[start] - setPoint) < Math.Abs(values[stop] - setPoint))
            {
                result = values[start];
                midPoint = start;
            }
            else
            {
                result = values[stop];
                midPoint = stop;
            }

            // Write the test result into the camera register.
            DriverStack.WriteRegister("regbus_sensor_spi_" + tap.Description.GetDescription().ToLower() + "_all", regName, (uint)midPoint);

            Trace.WriteLine(string.Format("Found ideal value: {0:0.00} at register value {1} ({2})",
                                          result,
                                          midPoint,
                                          Score.Pass));

            return new Result.TapAdjustmentResult()
                {
                    Description = tap.Description.ToString(),
                    Register = regName,
                    Score = Score.Pass,
                    Setpoint = setPoint,
                    Value = midPoint
                };
        }

        /// <summary>
        /// Writes the candidate to the tap-wide bus, grabs one frame and averages row 0. The window
        /// starts at the first segment's FirstPixel and spans up to the LastPixel of the last
        /// segment of the tap's first line. Example: FirstPixel 0 and LastPixel 2048 give a
        /// 2048-pixel window.
        /// </summary>
        private double MeanForGain(ref TapInfo tap, string regName, int currentRegValue)
        {
            DriverStack.WriteRegister("regbus_sensor_spi_" + tap.Description.GetDescription().ToLower() + "_all", regName, (uint)currentRegValue);

            PGMImage pgm = this.driver.GrabImage();

            int start = tap.Lines.First().Segments.First().FirstPixel;
            int length = tap.Lines.First().Segments.Last().LastPixel - start;

            return ImageStatistics.MeanDN(pgm.SubImage(start, 0, length, 1));
        }

        /// <summary>
        /// Copies the hardware handles, the current sensor's taps and the 12-bit offset parameters
        /// into a new tester each time Create is called.
        /// </summary>
        private class Creator : ITesterCreator<Result>
        {
            public GenericTester<Result> Create(ICameraDataProvider camera, ILightController lightCtrller, IPowerMeter pwrMeter, System.IO.DirectoryInfo outDirInfo)
            {
                return new BlackOffsetCalibration12BitsTester()
                {
                    Camera = camera,
                    LightController = lightCtrller,
                    PowerMeter = pwrMeter,
                    OutDirectoryInfo = outDirInfo,
                    taps = SensorFamily.CurrentSensor.TapInfo,
                    testInfo = Singleton.Offset12BitCalibration
                };
            }
        }
    }
}
