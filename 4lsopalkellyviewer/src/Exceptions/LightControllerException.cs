/*
 * Reports a light controller failure as a TestCanceledException carrying only a message.
 */
using SensorTestFramework.Exceptions;

namespace _4lsopalkellyviewer.Exceptions
{
    class LightControllerException : TestCanceledException
    {
        public LightControllerException(string message)
            : base(message)
        {

        }
    }
}
