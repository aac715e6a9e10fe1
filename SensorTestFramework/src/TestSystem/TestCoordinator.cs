using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.LightController;
using SensorTestFramework.Exceptions;
using SensorTestFramework.Reporting;
using SensorTestFramework.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SensorTestFramework.Events;
using Ralveto.Drivers.PowerMeter;

namespace SensorTestFramework.TestSystem
{
    /// <summary>
    /// Prepares and tests one sensor, then writes CSV and STDF reports into a per-run directory.
    /// </summary>
    public abstract class TestCoordinator<TResult, TSensorFamily> : Coordinator where TResult : ITestResult, new()
    {
        /// <summary>
        /// The lower test report definitions
        /// </summary>
        public abstract ITestResult LowerTestLimits { get; }
        /// <summary>
        /// The higher test report definitions
        /// </summary>
        public abstract ITestResult HigherTestLimits { get; }
        /// <summary>
        /// Collection of <see cref="ITesterCreator{TResult}"/> definitions
        /// </summary>
        /// <example>
        /// This sample shows how to query all the tester constructors
        /// <code>
        /// protected override IEnumerable&lt;ITesterCreator&lt;TestResult&gt;&gt; TestBuilders
        /// {
        ///     get => new ITesterCreator&lt;TestResult&gt;[]
        ///     {
        ///         new TesterCreator&lt;TestResult,Tester.XTalk&gt;(),
        ///         new TesterCreator&lt;TestResult,Tester.DarkCurrent&gt;()
        ///     };
        /// }
        /// </code></example>
        protected abstract IEnumerable<ITesterCreator<TResult>> TestBuilders { get; }

        /// <summary>
        /// Collection of <see cref="IPreparerCreator{TSensorFamily}"/> definitions
        /// </summary>
        /// <example>
        /// This sample shows how to query all the tester constructors
        /// <code>
        /// protected override IEnumerable&lt;IPreparerCreator&lt;IMX&gt;&gt; PreparerBuilders
        /// {
        ///     get => new IPreparerCreator&lt;IMX&gt;[]
        ///     {
        ///         new PreparerCreator&lt;IMX,Preparer.GeometryRotationalAlignment&gt;(),
        ///         new PreparerCreator&lt;IMX,Preparer.Centering&gt;()
        ///     };
        /// } 
        /// </code></example>
        protected virtual IEnumerable<IPreparerCreator<TSensorFamily>> PreparerBuilders { get;}

        /// <summary>
        /// The asynchronous tests of the current run; emptied when a run starts its tests, so a
        /// run waits only on its own.
        /// </summary>
        private List<Task> tasks = new List<Task>();

        /// <summary>
        /// Execute all preparers from the <see cref="PreparerBuilders"/> property  using the specified <paramref name="camera"/> for capturing 
        /// and subsequently all the testers from <see cref="TestBuilders"/>
        /// </summary>
        /// <remarks>All routines will be executed following the collection order and synchronously unless some of the <see cref="GenericTester{TResult}"/> 
        /// is using <see cref="GenericTester{TResult}.IsAsynchronous"/> property. If so, the test using this property,
        /// will run on an independent thread and must be taken into account
        /// in the end of the test in order to compute the total score</remarks>
        /// <param name="camera"><see cref="ICameraDataProvider"/> instance where capture images can be acquired</param>
        /// <param name="lightCtrller">Illumination controller instance where scene illumination can be requested</param>
        /// <param name="pwrMeter">The power meter to be used when performing XTalk and Photosensitivity tests. If not needed, it should be null</param>
        /// <param name="traceability">All sample traceability information</param>
        /// <param name="sensorType">Which family this sensor belongs. Please pass an enum value</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <param name="prepareSensor">Whether the sensor should be prepared, when set to true, the PreparerBuilders method should be implemented</param>
        /// <returns>The <see cref="TResult"/> instance containing all test results available</returns>
        public virtual TResult ExecuteTests(
            ICameraDataProvider camera,
            ILightController lightCtrller,
            IPowerMeter pwrMeter,
            ITraceabilityTestResult traceability,
            TSensorFamily sensorType,
            CancellationTokenSource cancellationToken = null,
            bool prepareSensor = true)
        {
            // TestStart is raised here and again after preparation, so clients receive it twice
            // per run.
            progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.TestStart));
            DateTime t0 = DateTime.UtcNow;

            // Checked after the first progress message, so a client may see TestStart with no
            // matching TestFinish.
            if(!scriptLoaded)
            {
                throw new InvalidOperationException("Script file not loaded");
            }

            // SensorType comes from ToString of the family value, which is why an enum value is
            // expected; TestDate is UTC.
            TResult result = new TResult() { SensorType = sensorType.ToString(), TestDate = t0 };

            // The directory is created before any checks, so even a run that fails immediately
            // leaves a directory with its log and reports.
            DirectoryInfo dir = GetTestRunDirectoryInfo(result.SensorType, traceability.SerialNumber, result.TestDate);
            using (TraceListener fileTrace = new TextWriterTraceListener(dir + @"\Test_Log.txt"))
            {
                try
                {
                    Trace.Listeners.Add(fileTrace);

                    // Done inside try so a mismatch is logged, marked Fail and still reported by
                    // the finally block.
                    WriteTraceabilityFieldsIntoResult(traceability, result);

                    
                    //security maintenance check
                    if (maintenanceAuditor != null && !maintenanceAuditor.CheckMaintenance())
                    {
                        throw new MaintenanceExpiredException("Tester maintenance date already past. Please contact Northwind administrator");
                    }

                    //check if lamp is connected
                    if (!lightCtrller.IsConnected)
                    {
                        throw new InvalidOperationException("No illumination controller found");
                    }

                    //check if camera is connected
                    if(!camera.IsConnected)
                    {
                        throw new InvalidOperationException("There are connection issues with the camera.");
                    }

                    /*
                     * PREPARATION PHASE
                     */

                    if (prepareSensor)
                    {
                        progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.PrepareStart));
                        // A null PreparerBuilders, the default, silently skips preparation even
                        // when prepareSensor is true.
                        if (this.PreparerBuilders != null)
                        {
                            foreach (IPreparerCreator<TSensorFamily> builder in this.PreparerBuilders)
                            {
                                GenericPreparer preparer = builder.Create(sensorType, camera, dir);

                                // Checked only between routines and after the next routine is
                                // created; running routines must poll the token.
                                if (cancellationToken?.IsCancellationRequested == true)
                                {
                                    throw new TestCanceledException("Test canceled by the user");
                                }

                                ExecutePreparer(preparer, cancellationToken);
                            }
                        }
                        progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.PrepareFinish));
                    }

                    progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.TestStart));
                    /*
                     * TESTING PHASE
                     */
                    this.tasks.Clear();
                    foreach (ITesterCreator<TResult> builder in this.TestBuilders)
                    {
                        GenericTester<TResult> test = builder.Create(camera, lightCtrller, pwrMeter, dir);

                        if (cancellationToken?.IsCancellationRequested == true)
                        {
                            throw new TestCanceledException("Test canceled by the user");
                        }

                        ExecuteTest(test, result, ref this.tasks, cancellationToken);
                    }

                    // Waits for asynchronous tests; a fault in any of them arrives here as
                    // AggregateException and takes the generic failure path.
                    Task.WaitAll(this.tasks.ToArray());

                    var rate = result.TotalScore;
                    string message = string.Format("Global test score for {0}-{1}: {2}", result.SensorType, result.SerialNumber, rate);
                    // Only Pass and Fail are logged; any other score produces no log line.
                    switch (rate)
                    {
                        case Score.Pass:
                            Trace.TraceInformation(message);
                            break;
                        case Score.Fail:
                            Trace.TraceError(message);
                            break;
                    }
                }
                catch (OperationCanceledException canEx)
                {
                    // OperationCanceledException from a routine marks the run NotRated, while the
                    // framework's own cancellation marks it Fail.
                    result.TestComplete = Score.NotRated;
                    Trace.TraceError("Aborting Test: " + canEx.Message);
                    throw;
                }
                catch(TestCanceledException canCEx)
                {
                    result.TestComplete = Score.Fail;
                    Trace.TraceError("Exiting test prematurely: " + canCEx.Message);
                    throw;
                }
                catch (SilentTestAbortedException silentAbortEx)
                {
                    result.TestComplete = Score.Fail;
                    Trace.TraceError("Exiting test prematurely: " + silentAbortEx.Message);
                }
                catch (TestAbortedException abortEx)
                {
                    result.TestComplete = Score.Fail;
                    userMsgEvt?.Invoke(this, new MessageEventArgs(abortEx.Message));
                    Trace.TraceError("Exiting test prematurely: " + abortEx.Message);
                }
                catch (Exception ex)
                {
                    result.TestComplete = Score.Fail;
                    userMsgEvt?.Invoke(this, new MessageEventArgs(ex.Message));
                    Trace.TraceError("Test failed: " + ex.Message);
                    throw; //raises the exception to the GUI level;
                }
                finally
                {
                    try
                    {
                        DateTime t1 = DateTime.UtcNow;
                        result.TestSpan = t1.Subtract(t0);

                        // The CSV rows are lower limits, upper limits, then this result, in that
                        // order.
                        TestReport.SaveCsv(dir.ToString(), new ITestResult[] { LowerTestLimits, HigherTestLimits }.Concat(new ITestResult[] { result }));
                        TestReport.SaveStdf(dir.ToString(), LowerTestLimits, HigherTestLimits, new List<ITestResult>() { result }, sensorType);

                        // Added only when both reports were saved.
                        TestResultList.Singleton.Add(result);
                    }
                    catch (Exception ex2)
                    {
                        userMsgEvt?.Invoke(this, new MessageEventArgs(ex2.Message));
                        Trace.TraceError("Failed to save report: " + ex2.Message);
                        // An exception thrown here replaces any exception already being propagated
                        // from the try block.
                        throw;
                    }
                    finally
                    {
                        // Always raised, and the listener always detached, even if saving failed.
                        progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(result.TotalScore, id, GetType(), ProgressType.TestFinish));
                        Trace.Listeners.Remove(fileTrace);
                        fileTrace.Flush();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Execute all preparers from the <see cref="PreparerBuilders"/> property  using the specified <paramref name="camera"/> for capturing 
        /// and subsequently all the testers from <see cref="TestBuilders"/>
        /// </summary>
        /// <remarks>All routines will be executed following the collection order and synchronously unless some of the <see cref="GenericTester{TResult}"/> 
        /// is using <see cref="GenericTester{TResult}.IsAsynchronous"/> property. If so, the test using this property,
        /// will run on an independent thread and must be taken into account
        /// in the end of the test in order to compute the total score</remarks>
        /// <param name="camera"><see cref="ICameraDataProvider"/> instance where capture images can be acquired</param>
        /// <param name="lightCtrller">Illumination controller instance where scene illumination can be requested</param>
        /// <param name="pwrMeter">The power meter to be used when performing XTalk and Photosensitivity tests. If not needed, it should be null</param>
        /// <param name="traceability">All sample traceability information</param>
        /// <param name="sensorType">Which family this sensor belongs. Please pass an enum value</param>
        /// <param name="prepareSensor">Whether the sensor should be prepared, when set to true, the PreparerBuilders method should be implemented</param>
        /// <returns>The <see cref="TResult"/> instance containing all test results available</returns>
        public virtual TResult ExecuteTests(
            ICameraDataProvider camera,
            ILightController lightCtrller,
            IPowerMeter pwrMeter,
            ITraceabilityTestResult traceability,
            TSensorFamily sensorType,
            bool prepareSensor = true)
        {
            // Overload without a cancellation token.
            return this.ExecuteTests(camera, lightCtrller, pwrMeter, traceability, sensorType, null, prepareSensor);
        }
    }
}
