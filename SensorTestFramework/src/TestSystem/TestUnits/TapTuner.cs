/*
 * Tunes one camera register until the mean gray level of a sampled region reaches a setpoint.
 * Adjust resets the per-run state and starts Interpolate with the register's minimum and maximum.
 * Interpolate keeps the setpoint bracketed by two measured values, interpolates a new one and
 * recurses until a point lands within the threshold, then steps one value at a time toward a
 * closer one. RecordTuple writes, captures and caches each value, so no value is measured twice in
 * a run.
 */
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.Grabbers.CameraExtensions;
using Ralveto.Imaging;
using SensorTestFramework.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SensorTestFramework.TestSystem.TestUnits
{
    public class TapTuner
    {
        #region Static and readonly fields
        /// <summary>
        /// Interpolate throws on its 32nd nested call, so at most 31 bracketing rounds run per
        /// Adjust.
        /// </summary>
        private const int maxRecursiveDepth = 32;
        #endregion

        #region Private Fields
        private System.Diagnostics.TraceSource traceSrc = new TraceSource("TapTuner");

        private ITapRegionDefinition roi;

        private ICameraDataProvider camera;

        private int recursiveDepth;

        /// <summary>
        /// Maps register value to measured mean for the current Adjust run; Adjust clears it at the
        /// start of each run.
        /// </summary>
        private Dictionary<int, float> pairSet = new Dictionary<int, float>();
        #endregion


        #region Ctor
        public TapTuner(ICameraDataProvider camera, ITapRegionDefinition roi)
        {
            this.camera = camera;
            this.roi = roi;
        }
        #endregion

        private void WriteRegister(IRegisterAccess accToken)
        {
            // Writes go in the order Selector, Target, Updater, and a null Selector or Updater is
            // skipped.
            if (accToken.Selector != null)
                this.camera.WriteRegister(accToken.Selector);

            this.camera.WriteRegister(accToken.Target);

            if (accToken.Updater != null)
                this.camera.WriteRegister(accToken.Updater);
        }

        private float ComputeMean(GrayImage img)
        {
            uint sum = 0;
            uint counter = 0;
            // Samples a grid every StepX columns and StepY rows; with Width 4 and StepX 2, columns
            // X and X+2 are read. An empty grid leaves counter at 0, and the result is NaN.
            for (var y = roi.Y; y < roi.Y + roi.Height; y += roi.StepY)
                for (var x = roi.X; x < roi.X + roi.Width; x += roi.StepX)
                {
                    sum += (uint)img[y, x];
                    counter++;
                }

            return sum / (float)counter;
        }

        private Tuple<float, int> RecordTuple(int regValue, IRegisterAccess accessToken)
        {
            // A cached value returns its earlier mean without writing the register or capturing.
            if (this.pairSet.ContainsKey(regValue))
                return Tuple.Create(this.pairSet[regValue], regValue);

            accessToken.Target.Value = regValue;

            WriteRegister(accessToken);

            // Single throws unless the capture yields exactly one image.
            var img = this.camera.CaptureSequence(1, 10000).Single();
            var meanVal = this.ComputeMean(img);
            
            this.pairSet.Add(regValue, meanVal);
            
            return Tuple.Create(meanVal, regValue);
        }

        private Tuple<float, int> Interpolate(IRegisterAccess accessToken, int setpoint, int threshold, IEnumerable<int> extremePoints)
        {
            if (++this.recursiveDepth == maxRecursiveDepth)
                throw new InvalidOperationException("Unable to tune the sensor within the max number of iterations");

            // The query is lazy, so each First, Last or OrderBy below enumerates it again, but
            // RecordTuple's cache prevents repeat captures. Pairs are ordered by mean, so p1 has
            // the lowest mean and p2 the highest.
            var orderPairList = extremePoints.Select(i => new { i, pair = RecordTuple(i, accessToken) })
                                        .OrderBy(c => c.pair.Item1)
                                        .Select(c => c.pair);

            try
            {
                var p1 = orderPairList.First();
                var p2 = orderPairList.Last();

                this.traceSrc.TraceEvent(TraceEventType.Verbose, 0, "first interpolation node -> Reg Value {0}, DN {1}", p1.Item2, p1.Item1);
                this.traceSrc.TraceEvent(TraceEventType.Verbose, 0, "second interpolation node  -> Reg Value {0}, DN {1}", p2.Item2, p2.Item1);

                // If even the brightest mean, p2, is at or below the setpoint, p2 is written and
                // returned; if the darkest, p1, is at or above it, p1 is.
                if (p1.Item1 < setpoint && p2.Item1 <= setpoint)
                {
                    accessToken.Target.Value = p2.Item2;
                    WriteRegister(accessToken);

                    return p2;
                }
                else if (p1.Item1 >= setpoint)
                {
                    accessToken.Target.Value = p1.Item2;
                    WriteRegister(accessToken);

                    return p1;
                }

                // Adjacent register values cannot be split further, so the one closer to the
                // setpoint wins and is written back.
                if (Math.Abs(p1.Item2 - p2.Item2) <= 1)
                {
                    var closest = orderPairList.OrderBy(pair => Math.Abs(setpoint - pair.Item1)).First();
                    accessToken.Target.Value = closest.Item2;
                    WriteRegister(accessToken);

                    return closest;
                }

                // Gives the register value where the line through both points meets the setpoint.
                // For example, reg 100 at mean 50 and reg 200 at mean 150 with setpoint 100 give
                // (-50*100 + -50*200)/-100 = 150.
                var xInt = (((setpoint - p2.Item1) * p1.Item2) + ((p1.Item1 - setpoint) * p2.Item2)) / (p1.Item1 - p2.Item1);

                var interpolatedPoint = RecordTuple((int)Math.Round(xInt), accessToken);

                this.traceSrc.TraceEvent(TraceEventType.Verbose, 0, "interpolated point -> Reg Value {0}, DN {1}", interpolatedPoint.Item2, interpolatedPoint.Item1);

                if (Math.Abs(interpolatedPoint.Item1 - setpoint) <= threshold)
                {
                    /*
                    * instead of returning it right away, it must proceed in searching for the better adjacent 
                    * point in order to achieve the best tap voltage
                    */

                    var lastStep = interpolatedPoint;
                    // Together these make delta move toward p2's register when the mean is below
                    // the setpoint and toward p1's when above; the walk continues on ties and
                    // stops at the first worse step.
                    var increasing = interpolatedPoint.Item2 < p2.Item2 ? true : false;
                    var decrease = interpolatedPoint.Item1 < setpoint ? true : false;
                    while (true)
                    {
                        var delta = decrease ? (increasing ? 1 : -1) : (increasing ? -1 : 1);

                        var newStep = RecordTuple(lastStep.Item2 + delta, accessToken);

                        this.traceSrc.TraceEvent(TraceEventType.Verbose, 0, "last incremental point -> Reg Value {0}, DN {1}", lastStep.Item2, lastStep.Item1);
                        this.traceSrc.TraceEvent(TraceEventType.Verbose, 0, "new incremental point -> Reg Value {0}, DN {1}", newStep.Item2, newStep.Item1);

                        var lastScore = Math.Abs(lastStep.Item1 - setpoint);
                        var newScore = Math.Abs(newStep.Item1 - setpoint);

                        if (newScore > lastScore)
                        {
                            accessToken.Target.Value = lastStep.Item2;
                            WriteRegister(accessToken);

                            return lastStep;
                        }

                        lastStep = newStep;
                    }
                }

                // This is only reached with p1 below and p2 above the setpoint, so it pairs the
                // interpolated point with p2 while that point is still below and with p1
                // otherwise, keeping the setpoint bracketed.
                var newExtreme = interpolatedPoint.Item1 < setpoint ?
                    p2.Item1 > setpoint && p1.Item1 < setpoint ? p2.Item2 :
                    p1.Item2 : p1.Item1 < setpoint ?
                    p1.Item2 : p2.Item2;

                return Interpolate(accessToken, setpoint, threshold, new int[] { interpolatedPoint.Item2, newExtreme });
            }
            catch
            {
                throw;
            }
        }

        public void Adjust(ITapAdjustResult result, IRegisterAccess accessToken, int setpoint, int threshold, int regMinVal, int regMaxVal)
        {
            this.traceSrc.Switch.Level = SourceLevels.All;
            // Verbose tuning steps go to the global Trace listeners, such as a coordinator's run
            // log, instead of the default listener.
            traceSrc.Listeners.Remove("Default");
            traceSrc.Listeners.AddRange(System.Diagnostics.Trace.Listeners);

            try
            {
                this.recursiveDepth = 0;
                this.pairSet.Clear();

                Tuple<float, int> pair = this.Interpolate(accessToken, setpoint, threshold, new int[] { regMinVal, regMaxVal });
                result.Value = pair.Item2;
                result.Setpoint = pair.Item1;
                // The pass bounds are exclusive: with setpoint 1000 and threshold 20, a mean of
                // 1020 fails here, though Interpolate's inclusive threshold test lets such a point
                // through.
                result.Score = pair.Item1 > (setpoint - threshold) &&
                                pair.Item1 < (setpoint + threshold) ? Score.Pass : Score.Fail;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Removes the listeners added above, so repeated Adjust calls do not stack
                // duplicate listeners on this source.
                foreach (TraceListener traceListener in Trace.Listeners)
                {
                    traceSrc.Listeners.Remove(traceListener);
                }
            }
        }
    }
}
