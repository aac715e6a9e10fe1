/*
 * Models a sensor calibration run as a test coordinator that a container can host as a component.
 * BitModeOperation picks which pair of offset and gain testers TestBuilders yields. The two limit
 * properties build matching Result objects whose per-tap and per-segment entries carry the
 * register range of each calibration. LoadScript must succeed before a run, because it sets the
 * inherited scriptLoaded flag. After Dispose, LoadScript refuses to work.
 */
using Ralveto;
using Ralveto.Drivers.LightController;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Utilities;
using _4lsopalkellyviewer.DataDomain;
using static _4lsopalkellyviewer.DataDomain.XmlScript;
using _4lsopalkellyviewer.Test;
using _4lsopalkellyviewer.Test.Test_Units;
using _4lsopalkellyviewer.Utilities;
using SensorTestFramework.TestSystem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using static _4lsopalkellyviewer.Test.Result;

namespace _4lsopalkellyviewer.Tests
{
    /// <summary>
    /// Represents a test engine that is capable of calibrating the camera and running a test script.
    /// </summary>
    public sealed class TestEngine : TestCoordinator<Result, SensorFamily>, IComponent, IDisposable
    {
        /// <summary>
        /// Set once by Dispose and never cleared, so disposal is one-way for the life of the
        /// instance.
        /// </summary>
        bool disposed;


        /// <summary>
        /// Initializes a new instance of the <see cref="TestEngine"/> class.
        /// </summary>
        public TestEngine() { disposed = false; scriptLoaded = false; }
        /// <summary>
        /// Initializes a new instance of the <see cref="TestEngine"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public TestEngine(IContainer container) : this() { container.Add(this); }

        /// <summary>
        /// Allows the managing of a component by a container.
        /// </summary>
        /// <value>The site.</value>
        [Browsable(false)]
        public ISite Site { get; set; }

        // Specific properties:
        /// <summary>
        /// Gets or sets the bit mode operation:
        /// 12 bits or 8 bits.
        /// </summary>
        /// <value>The bit mode operation.</value>
        public BitMode BitModeOperation { get; set; }

        /// <summary>
        /// Gets the lower test limits.
        /// </summary>
        /// <value>The lower test limits.</value>
        [Browsable(false)]
        public override ITestResult LowerTestLimits
        {
            // Builds a new Result on every read, so the counts follow whatever
            // SensorFamily.CurrentSensor is at that moment.
            get
            {
                // Negative infinity means no finite ambient temperature can fall below this lower
                // bound.
                var results = new Result
                {
                    TestDate = DateTime.UtcNow,
                    AmbientTemperature = Double.NegativeInfinity
                };
                // First() throws InvalidOperationException when the sensor has no taps or its
                // first tap has no lines.
                var numTaps = SensorFamily.CurrentSensor.TapInfo.Count();
                // The segment count comes from the first line of the first tap only, and the same
                // count is used for all four lines below. For example, 4 taps and 3 segments give
                // 4 entries in each offset list and 3 in each of the eight gain lists.
                var numSegments = SensorFamily.CurrentSensor.TapInfo.First().Lines.First().Segments.Count();

                // Adds one offset entry per tap for each bit depth, so index n of either list
                // lines up with tap n.
                for (var tap = 0; tap < numTaps; tap++)
                {
                    // The lower limit for each tap is the first register value the 12-bit offset
                    // calibration uses.
                    results.OffsetAdjustment12BitResults.Add(new TapAdjustmentResult()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.Offset12BitCalibration.RegisterStart,
                        Register = string.Empty
                    });
                    // The 8-bit list takes its start value from the separate 8-bit offset
                    // calibration.
                    results.OffsetAdjustment8BitResults.Add(new TapAdjustmentResult()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.Offset8BitCalibration.RegisterStart,
                        Register = string.Empty
                    });
                }
                for (var seg = 0; seg < numSegments; seg++)
                {
                    // Every 12-bit gain entry, on any line, takes the same RegisterStart of the
                    // 12-bit gain calibration.
                    results.GainAdjustmentLine012BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStart,
                        Register = string.Empty
                    });
                    // Every 8-bit gain entry takes RegisterStart of the 8-bit gain calibration.
                    results.GainAdjustmentLine08BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStart,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine112BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStart,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine18BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStart,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine212BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStart,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine28BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStart,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine312BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStart,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine38BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStart,
                        Register = string.Empty
                    });
                }
                // The returned object has the same list lengths as HigherTestLimits, so the two
                // can be compared entry by entry.
                return results;
            }
        }

        /// <summary>
        /// Gets the higher test limits.
        /// </summary>
        /// <value>The higher test limits.</value>
        [Browsable(false)]
        public override ITestResult HigherTestLimits
        {
            // Mirrors LowerTestLimits entry for entry, with RegisterStop in place of RegisterStart
            // and positive infinity as the temperature bound.
            get
            {
                var results = new Result
                {
                    TestDate = DateTime.UtcNow,
                    AmbientTemperature = Double.PositiveInfinity
                };
                // As in the lower limits, this throws when the sensor has no taps or the first tap
                // has no lines.
                var numTaps = SensorFamily.CurrentSensor.TapInfo.Count();
                var numSegments = SensorFamily.CurrentSensor.TapInfo.First().Lines.First().Segments.Count();

                // The upper bound of each tap's offset register is the calibration's RegisterStop.
                for (var tap = 0; tap < numTaps; tap++)
                {
                    results.OffsetAdjustment12BitResults.Add(new TapAdjustmentResult()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.Offset12BitCalibration.RegisterStop,
                        Register = string.Empty
                    });
                    results.OffsetAdjustment8BitResults.Add(new TapAdjustmentResult()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.Offset8BitCalibration.RegisterStop,
                        Register = string.Empty
                    });
                }
                // The segment loop fills the eight gain lists in the same order as
                // LowerTestLimits, so indexes match across both results.
                for (var seg = 0; seg < numSegments; seg++)
                {
                    results.GainAdjustmentLine012BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStop,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine08BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStop,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine112BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStop,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine18BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStop,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine212BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStop,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine28BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStop,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine312BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration12Bit.RegisterStop,
                        Register = string.Empty
                    });
                    results.GainAdjustmentLine38BitResults.Add(new SegmentAdjustmentResults()
                    {
                        Description = default,
                        Setpoint = default,
                        Value = Singleton.GainCalibration8Bit.RegisterStop,
                        Register = string.Empty
                    });
                }
                // A fresh object on each read, so a caller that changes it does not alter later
                // limits.
                return results;
            }
        }

        /// <summary>
        /// This is an iterator, so BitModeOperation is read when the sequence is enumerated, not
        /// when the property is fetched.
        /// </summary>
        protected override IEnumerable<ITesterCreator<Result>> TestBuilders
        {
            // Always yields exactly two factories: offset first, then gain.
            get
            {
                // Any mode other than TwelveBit runs the 8-bit testers.
                if (BitModeOperation == BitMode.TwelveBit)
                {
                    // Offset calibration comes before gain for either bit depth, and the order of
                    // these yields is the order the testers are produced.
                    yield return BlackOffsetCalibration12BitsTester.Factory;
                    yield return GainCalibration12BitsTester.Factory;
                }
                else
                {
                    // The 8-bit pair is yielded for any BitMode value other than TwelveBit.
                    yield return BlackOffsetCalibration8BitsTester.Factory;
                    yield return GainCalibration8BitsTester.Factory;
                }
            }
        }

        /// <summary>
        /// Exposes the inherited preparer factories inside the assembly without copying them.
        /// </summary>
        internal IEnumerable<IPreparerCreator<SensorFamily>> Preparers => PreparerBuilders;

        /// <summary>
        /// Casts the inherited sequence to List to read its Count, so this works only while
        /// PreparerBuilders is a List instance.
        /// </summary>
        public int PreparerUnitsCount => ((List<IPreparerCreator<SensorFamily>>)PreparerBuilders).Count;

        /// <summary>
        /// Returns the list of available tests to be ran, so they can be disables as desired by the user
        /// </summary>
        public List<ITesterCreator<Result>> Tests => TestBuilders.ToList();

        /// <summary>
        /// Occurs when one is disposed.
        /// </summary>
        [Browsable(true)]
        public event EventHandler Disposed;


        /// <summary>
        /// Clears this instance, effectively disposing it.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;

            disposed = true;
            // The flag is set before the event is raised, so a handler that calls Dispose again
            // returns at once. The event fires at most once.
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Loads a test XML script from disk.
        /// </summary>
        /// <param name="path">The path to the script file.</param>
        public override void LoadScript(string path)
        {
            // Once Dispose has run, a script load throws ObjectDisposedException, named after this
            // type.
            if (disposed) throw new ObjectDisposedException(typeof(TestEngine).Name);
            // Keeps scriptLoaded in step with the outcome of the most recent load attempt.
            try
            {
                Singleton.ValidateAndLoad(path);
                // Set only after the load call returns without throwing.
                scriptLoaded = true;
            }
            catch
            {
                // A failed load also clears a flag left by an earlier successful load.
                scriptLoaded = false;
                // A bare throw rethrows the original exception and keeps its stack trace.
                throw;
            }
        }
    }
}
