/*
 * Lets a preparer start with an optional cancellation source, which is stored in CancellationToken
 * before the parameterless abstract Run executes.
 */
using System.Threading;

namespace SensorTestFramework.TestSystem
{
    public abstract class GenericPreparer : GenericRoutine
    {
        #region Properties
        public CancellationTokenSource CancellationToken { get; private set; }
        #endregion
        public abstract void Run();

        public void Run(CancellationTokenSource cancellationToken = null)
        {
            CancellationToken = cancellationToken;
            Run();
        }
    }
}
