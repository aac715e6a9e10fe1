namespace SensorTestFramework.Exceptions
{
    /// <summary>
    /// An abort the user is not told about; caught before its base.
    /// </summary>
    public class SilentTestAbortedException : TestAbortedException
    {
        public SilentTestAbortedException(string message)
            : base(message)
        {
        }
    }
}
