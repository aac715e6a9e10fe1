using System;

namespace SensorTestFramework.Exceptions
{
    /// <summary>
    /// The tester's maintenance date has passed, so no test may run.
    /// </summary>
    public class MaintenanceExpiredException : Exception
    {
        public MaintenanceExpiredException(string message)
            : base(message)
        {
        }
    }
}
