using System;

namespace SensorTestFramework.Exceptions
{
    /// <summary>
    /// The run cannot go on; the coordinators mark it failed, tell the user and return normally.
    /// </summary>
    public class TestAbortedException : Exception
    {
        public TestAbortedException(string message)
            : base(message)
        {
        }
    }
}
