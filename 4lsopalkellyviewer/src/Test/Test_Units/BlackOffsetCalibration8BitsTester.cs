/*
 * Finds, tap by tap, the black offset register value whose dark-level mean DN comes closest to the
 * 8-bit setpoint. Run prepares a two-row, one-frame live capture with the light off, then switches
 * the line selection to each tap, realigns the data and hands the tap to Search. Search narrows
 * the register range by halving it. Each candidate goes through MeanForGain, which writes the
 * register, grabs a frame and averages one row. The chosen value is written back and appended to
 * the 8-bit offset result list. The driver field is filled in Run before any measurement reads it.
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
    internal sealed class BlackOffsetCalibration8BitsTester : GenericTester<Result>
    {
        /// <summary>
        /// Filled in Run from the camera controller; MeanForGain grabs every frame through it.
        /// </summary>
        private Driver4LS driver;

        #region Test Parameters

        /// <summary>
        /// Sensor taps taken from the current sensor by Creator; the order of this sequence is the
        /// order of the result entries.
        /// </summary>
        private IEnumerable<TapInfo> taps;
        private CalibrationTestParams testInfo;

        #endregion

        /// <summary>
        /// Only the nested Creator can construct the tester, so the parameter fields are always
        /// filled through its initializer.
        /// </summary>
        private BlackOffsetCalibration8BitsTester()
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
            OnReportProgress("Calibrating offset...");

            Trace.WriteLine("Calibrating black offset register");
            Trace.Indent();

            var cameraController = Camera as CameraController;
            this.driver = cameraController.Controller as Driver4LS;
            cameraController.Height = 2; // Only two lines are needed for one line of DN       

            DriverStack.SetCounter("counter_number_of_frames", 1u);
            DriverStack.ActivateTrigger("trigger_sensor_live_mode");

            // Black level is measured in darkness, so the light is turned off once before all taps
            // are searched.
            LightController.TurnOff((TCSDriverstackPowermeter)PowerMeter);

            // Prevents entries from an earlier run from piling up; each tap then adds exactly one
            // entry.
            result.OffsetAdjustment8BitResults.Clear();

            foreach (TapInfo tap in this.taps)
            {
                DriverStack.ActivateTrigger("trigger_" + tap.Description.GetDescription().ToLower() + "_lines_select");

                driver.AlignData();

                // Tap calibration
                result.OffsetAdjustment8BitResults.Add(Search(testInfo.RegisterStart, testInfo.RegisterStop, tap, testInfo.SetpointDN));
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

            // Bisection that relies on mean DN growing with the register value. Example with
            // bounds 0 and 127 and setpoint 20: midpoint 63 reads 35, so stop becomes 63; midpoint
            // 31 reads 15, so start becomes 31; the loop ends when the bounds are adjacent.
            while (true)
            {
                if (this.CancellationToken?.IsCancellationRequested ?? false)
                {
                    throw new TestCanceledException("Test canceled by the user");
                }

                // Integer floor of the average; while the bounds are two or more apart it lies
                // strictly between them, so each midpoint is new and values.Add cannot hit an
                // existing key.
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
            // Chooses whichever end lies nearer the setpoint, with stop taking ties. Example:
            // setpoint 20, start 47 reads 18 and stop 48 reads 21, giving distances 2 and 1, so 48
            // is written.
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

            return new Result.TapAdjustmentResult() { Description = tap.Description.ToString(),
                                                      Register = regName,
                                                      Score = Score.Pass,
                                                      Setpoint = setPoint,
                                                      Value = midPoint };
        }

        /// <summary>
        /// Writes the candidate on the tap's "_all" bus and grabs one frame. It averages row 0 from
        /// the FirstPixel of the first segment of the tap's first line, over LastPixel - FirstPixel
        /// pixels, where LastPixel comes from that line's last segment.
        /// </summary>
        private double MeanForGain(ref TapInfo tap, string regName, int currentRegValue)
        {
            DriverStack.WriteRegister("regbus_sensor_spi_" + tap.Description.GetDescription().ToLower() + "_all", regName, (uint)currentRegValue);

            PGMImage pgm = this.driver.GrabImage();

            int start = tap.Lines.First().Segments.First().FirstPixel;
            int length = tap.Lines.First().Segments.Last().LastPixel - start;

            return ImageStatistics.MeanDN(pgm.SubImage(start, 0, length, 1));
        }

        private class Creator : ITesterCreator<Result>
        {
            /// <summary>
            /// Each call builds a new tester from the given hardware, the current sensor's taps and
            /// the 8-bit offset parameters.
            /// </summary>
            public GenericTester<Result> Create(ICameraDataProvider camera, ILightController lightCtrller, IPowerMeter pwrMeter, System.IO.DirectoryInfo outDirInfo)
            {
                return new BlackOffsetCalibration8BitsTester()
                {
                    Camera = camera,
                    LightController = lightCtrller,
                    PowerMeter = pwrMeter,
                    OutDirectoryInfo = outDirInfo,
                    taps = SensorFamily.CurrentSensor.TapInfo,
                    testInfo = Singleton.Offset8BitCalibration
                };
            }
        }
    }
}
