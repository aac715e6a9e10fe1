/*
 * Holds the traceability data recorded with a test: the sensor family plus identifiers for the
 * light source, boards, test box, tester, serial number, lot and article, exposed through
 * I4LSTraceabilityTestResult.
 */
using _4lsopalkellyviewer.Test;
using _4LSOpalKellyAPI.Camera;
using SensorTestFramework.TestSystem;

namespace _4lsopalkellyviewer.Test
{
    /// <summary>
    /// This class stores traceability information regarding a test.
    /// </summary>
    internal class TraceabilityTestResult : I4LSTraceabilityTestResult
    {
        /// <summary>
        /// Plain settable auto-properties with no checks on assignment.
        /// </summary>
        public SensorFamily Sensor { get; set; }
        public string LightSourceID { get; set; }
        public string OpalKellySN { get; set; }
        public string CarrierBoardID { get; set; }
        public string TestBoxID { get; set; }
        public string Tester { get; set; }
        public string SerialNumber { get; set; }
        public string LotId { get; set; }
        public string ArticleNumber { get; set; }
    }
}
