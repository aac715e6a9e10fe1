/*
 * Runs only the preparation phase for a sensor. Once a script is loaded, it logs to the current
 * preparation log file, checks the camera, then creates and runs each preparer from
 * PreparerBuilders in order on the calling thread. Progress events bracket the whole run.
 * InitializeRoutine and CleanUpRoutine connect each preparer's progress and user messages to this
 * coordinator's subscribers for as long as that preparer runs.
 */
using Ralveto.Drivers.Grabbers;
using SensorTestFramework.Exceptions;
using SensorTestFramework.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using SensorTestFramework.Events;

namespace SensorTestFramework.TestSystem
{
    public abstract class PreparerCoordinator<TSensorFamily> : Coordinator
    {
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
        protected abstract IEnumerable<IPreparerCreator<TSensorFamily>> PreparerBuilders { get; }

        /// <summary>
        /// Prepare the sensor using the <see cref="PreparerBuilders"/> collection, using the specified <paramref name="camera"/> for capturing
        /// </summary>
        /// <remarks>All routines will be executed synchronously</remarks>
        /// <param name="camera"><see cref="ICameraDataProvider"/> instance where capture images can be acquired</param>
        public void ExecutePreparation(ICameraDataProvider camera, TSensorFamily sensorType, string serialNumber, CancellationTokenSource cancellationToken = null)
        {
            // Checked before the log file is opened, so a call without a loaded script leaves no
            // log behind.
            if(!scriptLoaded)
            {
                throw new InvalidOperationException("Script file not loaded");
            }

            using(TraceListener fileTrace = new TextWriterTraceListener(StorageDirectory.Singleton.GetCurrentPreparationLogFile().FullName))
            {
                try
                {
                    // While it is registered, every Trace call in the process, including those the
                    // preparers make, is also written to the preparation log.
                    Trace.Listeners.Add(fileTrace);
                    fileTrace.WriteLine(string.Format("*****{0}Preparing Sensor {1} - {2}{0}*****",
                        Environment.NewLine, sensorType.ToString(), DateTime.UtcNow));

                    //check if camera is connected
                    if (!camera.IsConnected)
                    {
                        // Thrown inside the try, so the general handler logs it and rethrows it.
                        throw new InvalidOperationException("There are connection issues with the camera.");
                    }

                    progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.PrepareStart));

                    foreach (IPreparerCreator<TSensorFamily> creator in this.PreparerBuilders)
                    {
                        // Each preparer is created before the cancellation check, and cancellation
                        // is only checked here, between preparers.
                        GenericPreparer preparer = creator.Create(sensorType, camera, StorageDirectory.Singleton.DirectoryInfo);
                        
                        if (cancellationToken?.IsCancellationRequested == true)
                        {
                            throw new TestCanceledException("Preparation canceled by the user");
                        }
                        
                        Trace.TraceInformation("Start routine" + preparer.ToString());
                        InitializeRoutine(preparer);
                        preparer.Run();
                        CleanUpRoutine(preparer);
                    }
                    // Returning from inside the try still runs the finally block, so PrepareFinish
                    // is raised and the listener is removed.
                    return;
                }
                catch (TestCanceledException canceledEx)
                {
                    Trace.TraceError("Exiting operation prematurely: " + canceledEx.Message);
                    // Cancellation and unexpected errors reach the caller, while the two abort
                    // kinds below end preparation without rethrowing; the plain abort also sends
                    // its message to the user.
                    throw;
                }
                catch (SilentTestAbortedException silentAbortEx)
                {
                    Trace.TraceError("Exiting operation prematurely: " + silentAbortEx.Message);
                }
                catch (TestAbortedException abortEx)
                {
                    userMsgEvt?.Invoke(this, new MessageEventArgs(abortEx.Message));
                    Trace.TraceError("Exiting operation prematurely: " + abortEx.Message);
                }
                catch(Exception e)
                {
                    Trace.TraceError("Sensor prepare failed: " + e.Message);
                    throw;
                }
                finally
                {
                    // Raised on every exit path, whether preparation completed, was aborted or
                    // threw.
                    progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(id, GetType(), ProgressType.PrepareFinish));

                    // Removed before the using block disposes the listener, so later Trace calls
                    // do not reach a closed writer.
                    Trace.Listeners.Remove(fileTrace);
                    fileTrace.Flush();
                }
            }


        }
    }
}
