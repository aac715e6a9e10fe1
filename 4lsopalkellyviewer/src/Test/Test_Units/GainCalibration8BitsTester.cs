/*
 * Calibrates the per-segment gain registers of every sensor line at a lit target level. Run sets
 * up a two-row, single-frame capture, then selects and aligns each tap. For each line of a tap it
 * looks up the 8-bit light calibration step whose target matches the setpoint, drives the light to
 * it and runs Search on every segment twice. Search bisects the register range through
 * MeanForGain, which writes a candidate to the segment's bus and averages that segment's pixels on
 * the line's row. Each line's segment results are stored by reflection in a property numbered by a
 * running line counter.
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
    internal sealed class GainCalibration8BitsTester : GenericTester<Result>
    {
        /// <summary>
        /// Assigned in Run and used by MeanForGain to grab frames.
        /// </summary>
        private Driver4LS driver;

        #region Test Parameters

        private IEnumerable<TapInfo> taps;
        private CalibrationTestParams testInfo;
        /// <summary>
        /// Light calibration steps; Run picks, for every line, the one matching the setpoint at 8
        /// bits.
        /// </summary>
        private LightCalibrationTestParams lightCalibrationInfo;

        #endregion

        private GainCalibration8BitsTester()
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
            OnReportProgress("Calibrating gain...");

            Trace.WriteLine("Calibrating gain register");
            Trace.Indent();

            var cameraController = Camera as CameraController;
            this.driver = cameraController.Controller as Driver4LS;
            cameraController.Height = 2; // Only two lines are needed for one line of DN        

            DriverStack.SetCounter("counter_number_of_frames", 1u);
            DriverStack.ActivateTrigger("trigger_sensor_live_mode");

            // Starts from dark; the light is driven to the required level per line further down.
            LightController.TurnOff((TCSDriverstackPowermeter)PowerMeter);

            result.GainAdjustmentLine08BitResults.Clear();
            result.GainAdjustmentLine18BitResults.Clear();
            result.GainAdjustmentLine28BitResults.Clear();
            result.GainAdjustmentLine38BitResults.Clear();

            // Counts lines across all taps and is not reset per tap, so the total must not exceed
            // four. GetProperty finds no fifth numbered property, and the SetValue call then
            // throws.
            int line = 0;
            foreach (TapInfo tap in this.taps)
            {
                Trace.WriteLine(string.Format("Tap {0}", tap.Description));
                DriverStack.ActivateTrigger("trigger_" + tap.Description.GetDescription().ToLower() + "_lines_select");

                driver.AlignData();

                foreach (LineInfo gainLine in tap.Lines)
                {
                    Trace.WriteLine(string.Format("Line {0}", gainLine.Description));

                    LightCalibrationTestParams.Step calStep;
                    try
                    {
                        // Single throws when no step or more than one step matches, and either
                        // case ends the test through the abort below.
                        calStep = this.lightCalibrationInfo.Steps.Single(x => x.TargetDN == this.testInfo.SetpointDN && x.BitDepth == 8);
                    }
                    catch (Exception)
                    {
                        throw new TestAbortedException(string.Format("There is no LightCalibration Step matching the {0}DN setpoint.", this.testInfo.SetpointDN));
                    }

                    // Each line gets its own light adjustment before its segments are searched.
                    LightController.DriveLightToSetPoint(gainLine, (TCSDriverstackPowermeter)PowerMeter, calStep, 10);

                    #region Segment Calibration

                    var segmentResults = new List<Result.SegmentAdjustmentResults>();
                    // Two full passes over the segments: the second runs with every segment
                    // register already set by the first. The Clear at the start of each pass keeps
                    // only the second pass's results.
                    for (int repetitions = 0; repetitions < 2; repetitions++)
                    {
                        segmentResults.Clear();
                        foreach (SegmentInfo segment in gainLine.Segments)
                        {
                            Trace.WriteLine(string.Format("Segment {0}", segment.Description));

                            // Gain calibration
                            segmentResults.Add(Search(testInfo.RegisterStart, testInfo.RegisterStop, tap, gainLine, segment, testInfo.SetpointDN));
                        }
                    }

                    // set test results
                    result.GetType().GetProperty(string.Format("GainAdjustmentLine{0}8BitResults", line)).SetValue(result, segmentResults);

                    line++;
                    #endregion
                }
            }

            this.Score = Score.Pass;
            
            Trace.Unindent();
            Trace.WriteLine(string.Empty);
        }

        /// <summary>
        /// Search for the register (between start and stop) that its value returns the DN closest to setPoint
        /// </summary>
        private Result.SegmentAdjustmentResults Search(int start, int stop, TapInfo tap, LineInfo line, SegmentInfo segment, int setPoint)
        {
            // Line index 0 uses AGL2Reg and any other index uses AGL1Reg. The register is written
            // on the segment's own bus, so each segment is calibrated separately.
            string regName = string.Format("AGL{0}Reg", line.Index == 0 ? 2 : 1);

            Dictionary<int, double> values = new Dictionary<int, double>();
            Trace.WriteLine(string.Format("Values range for register {0}: [{1} , {2}]", regName, start, stop));

            double result = 0;

            int midPoint = start;
            // Same bisection as the offset search, assuming mean DN rises with the register value:
            // start moves up when below the setpoint and stop moves down otherwise, until the
            // bounds are one apart. Example with bounds 0 and 63 and setpoint 128: midpoint 31
            // reads 110, so start becomes 31; midpoint 47 reads 140, so stop becomes 47.
            while (true)
            {
                if (this.CancellationToken?.IsCancellationRequested ?? false)
                {
                    throw new TestCanceledException("Test canceled by the user");
                }

                // The floor of the average stays strictly inside the bounds while they differ by
                // two or more, so values.Add never sees a repeated key.
                midPoint = (int)Math.Floor((double)(start + stop) / 2);

                // If the low and high point are too close...
                if (midPoint == start)
                {
                    double startResult = MeanForGain(ref tap, ref line, ref segment, regName, start);
                    if (!values.ContainsKey(start))
                    {
                        values.Add(start, startResult);
                    }

                    double stopResult = MeanForGain(ref tap, ref line, ref segment, regName, stop);
                    if (!values.ContainsKey(stop))
                    {
                        values.Add(stop, stopResult);
                    }

                    break;
                }

                result = MeanForGain(ref tap, ref line, ref segment, regName, midPoint);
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
            // The closer end wins and ties go to stop. Example: setpoint 128, start 40 reads 126
            // and stop 41 reads 130, giving distances 2 and 2, so 41 is kept.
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
            DriverStack.WriteRegister("regbus_sensor_spi_" + tap.Description.GetDescription().ToLower() + "_" + segment.Description, regName, (uint)midPoint);

            Trace.WriteLine(string.Format("Found ideal value: {0:0.00} at register value {1} ({2})",
                                          result,
                                          midPoint,
                                          Score.Pass));

            // Score is always Pass; the register value and setpoint are recorded, while the
            // measured DN is only traced.
            return new Result.SegmentAdjustmentResults() { Description = segment.Description.ToString(),
                                                           Line = line.Description.ToString(), 
                                                           Register = regName,
                                                           Score = Score.Pass,
                                                           Setpoint = setPoint,
                                                           Value = midPoint };
        }

        /// <summary>
        /// Writes the candidate to the segment's bus, grabs one frame and averages LastPixel -
        /// FirstPixel pixels starting at the segment's FirstPixel on row line.Index. Example:
        /// FirstPixel 512 and LastPixel 1024 on line index 1 average 512 pixels of row 1.
        /// </summary>
        private double MeanForGain(ref TapInfo tap, ref LineInfo line, ref SegmentInfo segment, string regName, int currentRegValue)
        {
            DriverStack.WriteRegister("regbus_sensor_spi_" + tap.Description.GetDescription().ToLower() + "_" + segment.Description, regName, (uint)currentRegValue);

            PGMImage pgm = this.driver.GrabImage();

            return ImageStatistics.MeanDN(pgm.SubImage(segment.FirstPixel, line.Index, (segment.LastPixel - segment.FirstPixel), 1));
        }

        private class Creator : ITesterCreator<Result>
        {
            /// <summary>
            /// Besides the hardware, taps and 8-bit gain parameters, the tester also takes the
            /// shared light calibration steps, which Run searches per line.
            /// </summary>
            public GenericTester<Result> Create(ICameraDataProvider camera, ILightController lightCtrller, IPowerMeter pwrMeter, System.IO.DirectoryInfo outDirInfo)
            {
                return new GainCalibration8BitsTester()
                {
                    Camera = camera,
                    LightController = lightCtrller,
                    PowerMeter = pwrMeter,
                    OutDirectoryInfo = outDirInfo,
                    taps = SensorFamily.CurrentSensor.TapInfo,
                    testInfo = Singleton.GainCalibration8Bit,
                    lightCalibrationInfo = Singleton.LightCalibration
                };
            }
        }
    }
}
