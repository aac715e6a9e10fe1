using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.LightController;
using SensorTestFramework.Controlling;
using SensorTestFramework.Events;
using SensorTestFramework.Reporting;
using SensorTestFramework.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace SensorTestFramework.TestSystem
{
    /// <summary>
    /// Base for the objects that drive a station: keeps the client's message handlers and forwards
    /// them to each routine while it runs.
    /// </summary>
    public abstract class Coordinator
    {
        protected bool scriptLoaded;
        protected IMaintenanceController maintenanceAuditor;
        protected EventHandler<MessageEventArgs> userMsgEvt;
        protected EventHandler<ProgressMessageEventArgs> progressMsgEvt;

        public abstract void LoadScript(string path);

        /// <summary>
        /// Event that will be raised when an information/warning message has to be sent to the client
        /// </summary>
        public event EventHandler<MessageEventArgs> UserMessage
        {
            add
            {
                userMsgEvt += value;
            }
            remove
            {
                userMsgEvt -= value;
            }
        }

        /// <summary>
        /// Event that will be raised when an information message regarding the loadinf of a script, or the execution of a test or preparation has to be sent to the client
        /// </summary>
        public event EventHandler<ProgressMessageEventArgs> ProgressMessage
        {
            add
            {
                progressMsgEvt += value;
            }
            remove
            {
                progressMsgEvt -= value;
            }
        }

        /// <summary>
        /// One id per coordinator instance; progress messages raised by the coordinator itself
        /// carry it, routines carry their own.
        /// </summary>
        protected Guid id = Guid.NewGuid();

        /// <summary>
        /// Name combines sensor, serial and local timestamp to the second, e.g.
        /// "IMX-123__2020-01-02_13h05m09s"; two runs of the same sensor within one second share a
        /// directory. CreateSubdirectory does not fail if it already exists.
        /// </summary>
        protected virtual DirectoryInfo GetTestRunDirectoryInfo(string sensorName, string serialNumber, DateTime date)
        {
            var testRunDirectoryName = string.Format(sensorName + "-" + serialNumber + "__{0:yyyy-MM-dd}_{0:HH}h{0:mm}m{0:ss}", date);
            var testRunDirectory = StorageDirectory.Singleton.DirectoryInfo.CreateSubdirectory(testRunDirectoryName);

            return testRunDirectory;
        }

        /// <summary>
        /// Must be paired with CleanUpRoutine so the handler subscriptions added here are removed;
        /// otherwise each routine keeps references to the client's handlers.
        /// </summary>
        protected void InitializeRoutine(GenericRoutine routine)
        {
            // The start message goes out before subscribing, so it comes from the coordinator
            // rather than through the routine's own event.
            progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(routine.Id, routine.GetType(), ProgressType.RoutineStart));

            //If the routine supports user interaction, the test coordinator must subscribe the event. This routine will be unsubscribe at the end of the test.
            if (routine is IUserInteractive)
            {
                (routine as IUserInteractive).UserMessage += this.userMsgEvt;
            }
            //Subscribe every routine to the ReportProgess event to report progress information
            routine.ReportProgess += this.progressMsgEvt;
        }

        /// <summary>
        /// Raised before unsubscribing; Score is whatever the routine set during Run, or the
        /// default if it never set one.
        /// </summary>
        protected void CleanUpRoutine(GenericRoutine routine)
        {
            progressMsgEvt?.Invoke(this, new ProgressMessageEventArgs(routine.Score, routine.Id, routine.GetType(), ProgressType.RoutineFinish));

            if (routine is IUserInteractive)
            {
                (routine as IUserInteractive).UserMessage -= userMsgEvt;
            }

            routine.ReportProgess -= progressMsgEvt;
        }

        /// <summary>
        /// Synchronous; if Run throws, CleanUpRoutine is skipped and the routine stays subscribed.
        /// </summary>
        protected void ExecutePreparer(GenericPreparer preparer, CancellationTokenSource cancellationToken)
        {
            Trace.TraceInformation("Start routine" + preparer.ToString());
            InitializeRoutine(preparer);
            preparer.Run(cancellationToken);
            CleanUpRoutine(preparer);
        }

        /// <summary>
        /// Asynchronous tests are started here and only added to tasks; the caller must wait on
        /// that list before reading the result. Both paths write into the same result instance, so
        /// concurrent tests share it.
        /// </summary>
        protected void ExecuteTest<TResult>(GenericTester<TResult> test, TResult result, ref List<Task> tasks, CancellationTokenSource cancellationToken) where TResult : ITestResult
        {
            Trace.TraceInformation("Start test " + test.ToString());
            InitializeRoutine(test);
            if (test.IsAsynchronous)
            {
                Task task = new Task(() =>
                {
                    test.Run(result, cancellationToken);
                });

                // Cleanup runs whether the task faulted or not; an exception in Run surfaces only
                // when the caller waits on the task.
                task.ContinueWith(t =>
                {
                    CleanUpRoutine(test);
                });

                task.Start();
                tasks.Add(task);
            }
            else
            {
                test.Run(result, cancellationToken);
                CleanUpRoutine(test);
            }
        }

        /// <summary>
        /// Uses the <see cref="ITraceabilityTestResult"/> properties 
        /// and injects into the <see cref="TResult"/> using Reflection
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="traceability"></param>
        /// <param name="result"></param>
        protected void WriteTraceabilityFieldsIntoResult<TResult>(ITraceabilityTestResult traceability, TResult result)
            where TResult : ITestResult
        {
            // Every public property of the traceability object must exist with a writable setter
            // of a compatible type on the result, otherwise the whole copy stops with
            // KeyNotFoundException, leaving earlier properties already copied.
            foreach (PropertyInfo pInfo in traceability.GetType().GetProperties())
            {
                try
                {
                    result.GetType().GetProperty(pInfo.Name).SetValue(result, pInfo.GetValue(traceability), null);
                }
                catch
                {
                    throw new System.Collections.Generic.KeyNotFoundException(
                        string.Format("Property {0} is not present on the result instance.{1}Please consider implementing {2} class on the result definition."
                        , pInfo.Name, Environment.NewLine, typeof(ITraceabilityTestResult).Name));
                }
            }
        }

        /// <summary>
        /// Sets a <see cref="IMaintenanceController"/> instance that will verify and inhibit the execution of tests 
        /// when a machine maintenance date has passed.
        /// </summary>
        /// <param name="auditor">The <see cref="IMaintenanceController"/> instance responsible for verification</param>
        public void LoadMaintenanceAuditor(IMaintenanceController auditor)
        {
            // Subscribes only the handlers registered at this moment; handlers added to
            // UserMessage later are not forwarded to the auditor. Calling twice subscribes twice.
            maintenanceAuditor = auditor;
            maintenanceAuditor.UserMessage += userMsgEvt;
        }
    }
}
