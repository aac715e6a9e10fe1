/*
 * Extends ITraceabilityTestResult with three settable string IDs: LightSourceID, TestBoxID and
 * OpalKellySN.
 */
using SensorTestFramework.TestSystem;

namespace _4lsopalkellyviewer.Test
{
    interface I4LSTraceabilityTestResult : ITraceabilityTestResult
    {
        string LightSourceID { get; set; }
        string TestBoxID { get; set; }
        string OpalKellySN { get; set; }
    }
}
