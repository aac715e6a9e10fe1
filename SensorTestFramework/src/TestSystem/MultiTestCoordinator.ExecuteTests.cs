using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.LightController;
using Ralveto.Drivers.PowerMeter;
using SensorTestFramework.Events;
using SensorTestFramework.Exceptions;
using SensorTestFramework.Reporting;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SensorTestFramework.TestSystem
{
    public abstract partial class MultiTestCoordinator<TResult, TSensorFamily, TChannel>
    {
        /// <summary>
        /// As <see cref="TestCoordinator{TResult, TSensorFamily}.ExecuteTests(ICameraDataProvider, ILightController, IPowerMeter, ITraceabilityTestResult, TSensorFamily, CancellationTokenSource, bool)"/>,
        /// but the testers run channel by channel in <see cref="TestBuilders"/> order, all writing into one result:
        /// its Channel is set before a channel's testers start, and that channel's asynchronous tests
        /// are waited on before the next channel is set. A camera of several channels is switched with it,
        /// and put back on the channel it started on when the run ends.
        /// </summary>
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
            progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.TestStart));
            DateTime t0 = DateTime.UtcNow;

            if (!scriptLoaded)
            {
                throw new InvalidOperationException("Script file not loaded");
            }

            TResult result = new TResult() { SensorType = sensorType.ToString(), TestDate = t0 };
            DirectoryInfo dir = GetTestRunDirectoryInfo(result.SensorType, traceability.SerialNumber, result.TestDate);
            IMultiChannelCamera<TChannel> multiChannelCamera = camera as IMultiChannelCamera<TChannel>;
            if (multiChannelCamera != null)
            {
                initialState = multiChannelCamera.Channel;
            }
            using (TraceListener fileTrace = new TextWriterTraceListener(dir + @"\Test_Log.txt"))
            {
                try
                {
                    Trace.Listeners.Add(fileTrace);
                    WriteTraceabilityFieldsIntoResult(traceability, result);

                    if (maintenanceAuditor != null && !maintenanceAuditor.CheckMaintenance())
                    {
                        throw new MaintenanceExpiredException("Tester maintenance date already past. Please contact Northwind administrator");
                    }
                    if (!lightCtrller.IsConnected)
                    {
                        throw new InvalidOperationException("No illumination controller found");
                    }
                    if (!camera.IsConnected)
                    {
                        throw new InvalidOperationException("There are connection issues with the camera.");
                    }

                    if (prepareSensor)
                    {
                        progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.PrepareStart));
                        foreach (IPreparerCreator<TSensorFamily> builder in this.PreparerBuilders ?? Enumerable.Empty<IPreparerCreator<TSensorFamily>>())
                        {
                            GenericPreparer preparer = builder.Create(sensorType, camera, dir);
                            if (cancellationToken?.IsCancellationRequested == true)
                            {
                                throw new TestCanceledException("Test canceled by the user");
                            }
                            ExecutePreparer(preparer, cancellationToken);
                        }
                        progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.PrepareFinish));
                    }

                    progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.TestStart));
                    this.tasks.Clear();
                    foreach (KeyValuePair<TChannel, IEnumerable<ITesterCreator<TResult>>> channel in this.TestBuilders)
                    {
                        result.Channel = channel.Key;
                        if (multiChannelCamera != null)
                        {
                            multiChannelCamera.Channel = channel.Key;
                        }
                        foreach (ITesterCreator<TResult> builder in channel.Value)
                        {
                            GenericTester<TResult> test = builder.Create(camera, lightCtrller, pwrMeter, dir);
                            if (cancellationToken?.IsCancellationRequested == true)
                            {
                                throw new TestCanceledException("Test canceled by the user");
                            }
                            ExecuteTest(test, result, ref this.tasks, cancellationToken);
                        }
                        Task.WaitAll(this.tasks.ToArray());
                    }

                    Trace.TraceInformation(string.Format("Global test score for {0}-{1}: {2}", result.SensorType, result.SerialNumber, result.TotalScore));
                }
                catch (OperationCanceledException canEx)
                {
                    result.TestComplete = Score.NotRated;
                    Trace.TraceError("Aborting Test: " + canEx.Message);
                    throw;
                }
                catch (TestCanceledException canCEx)
                {
                    result.TestComplete = Score.Fail;
                    Trace.TraceError("Exiting test prematurely: " + canCEx.Message);
                    throw;
                }
                catch (TestAbortedException abortEx)
                {
                    result.TestComplete = Score.Fail;
                    if (!(abortEx is SilentTestAbortedException))
                    {
                        userMsgEvt?.Invoke(this, new MessageEventArgs(abortEx.Message));
                    }
                    Trace.TraceError("Exiting test prematurely: " + abortEx.Message);
                }
                catch (Exception ex)
                {
                    result.TestComplete = Score.Fail;
                    userMsgEvt?.Invoke(this, new MessageEventArgs(ex.Message));
                    Trace.TraceError("Test failed: " + ex.Message);
                    throw;
                }
                finally
                {
                    if (multiChannelCamera != null)
                    {
                        multiChannelCamera.Channel = initialState;
                    }
                    try
                    {
                        result.TestSpan = DateTime.UtcNow.Subtract(t0);
                        TestReport.SaveCsv(dir.ToString(), new ITestResult[] { LowerTestLimits, HigherTestLimits, result });
                        TestReport.SaveStdf(dir.ToString(), LowerTestLimits, HigherTestLimits, new List<ITestResult>() { result }, sensorType);
                        TestResultList.Singleton.Add(result);
                    }
                    catch (Exception ex2)
                    {
                        userMsgEvt?.Invoke(this, new MessageEventArgs(ex2.Message));
                        Trace.TraceError("Failed to save report: " + ex2.Message);
                        throw;
                    }
                    finally
                    {
                        progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(result.TotalScore, id, GetType(), ProgressType.TestFinish));
                        Trace.Listeners.Remove(fileTrace);
                        fileTrace.Flush();
                    }
                }
            }

            return result;
        }
    }
}
