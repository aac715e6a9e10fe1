/*
 * Exception type for driver stack failures, carrying a message and, optionally, the exception that
 * caused it.
 */
using System;

namespace _4LSOpalKellyAPI.Exceptions
{
    public class DriverstackException : Exception
    {
        public DriverstackException(string text) : base(text)
        {
        }

        public DriverstackException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
