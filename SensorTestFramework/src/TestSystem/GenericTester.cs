/*
 * Base for tests that fill a shared result object; IsAsynchronous lets coordinators run a test on
 * its own task.
 */
using System.Threading;

namespace SensorTestFramework.TestSystem
{
    public abstract class GenericTester<TResult> : GenericRoutine where TResult : ITestResult
    {
        public abstract void Run(TResult result);
        public virtual bool IsAsynchronous { get; protected set; }

        public CancellationTokenSource CancellationToken { get; private set; }

        public void Run(TResult result, CancellationTokenSource cancellationToken = null)
        {
            // Stored before the abstract Run executes, so the test can poll it.
            CancellationToken = cancellationToken;
            Run(result);
        }
    }
}
