using System;

namespace SensorTestFramework.Exceptions
{
    /// <summary>
    /// The run was stopped on request; the coordinators mark it failed and rethrow.
    /// </summary>
    public class TestCanceledException : Exception
    {
        public TestCanceledException(string message)
            : base(message)
        {
        }
    }
}
