/*
 * Defines the score flags and the result contracts that carry artwork, timing, score and
 * traceability data for a test.
 */
using System;

using Ralveto.Drivers.LightController;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.PowerMeter;
using SensorTestFramework.TestSystem.TestUnits;
using SensorTestFramework.Events;

namespace SensorTestFramework.TestSystem
{
    #region -TestResult

    [Flags]
    public enum Score
    {
        [System.ComponentModel.Description("Not Rated")]
        NotRated = 0,
        [System.ComponentModel.Description("Passed")]
        Pass = 1,
        /// <summary>
        /// Fail is 2 | Pass, which is 3, so its Pass bit is set: HasFlag(Score.Pass) returns true
        /// for both Fail and Pass, and only an equality check tells them apart.
        /// </summary>
        [System.ComponentModel.Description("Failed")]
        Fail = 2 | Pass,
    }


    public interface ITestResult : ITraceabilityTestResult
    {
        /* Artwork settings */
        string ArticleNumber { get; set; }
        /// <summary>
        /// TestCode and ProductFamilyCode have no setters here, so each implementation decides how
        /// they are produced.
        /// </summary>
        string TestCode { get; }
        string ProductFamilyCode { get; }
        string SensorType { get; set; }

        /* General settings */
        DateTime TestDate { get; set; }
        TimeSpan TestSpan { get; set; }
        
        Score TestComplete { get; set; }
        /// <summary>
        /// TotalScore has no setter here, unlike TestComplete.
        /// </summary>
        Score TotalScore { get; }    
    }
    #endregion
    #region -idd
    public interface ITraceabilityTestResult
    {
        string Tester { get; set; }
        string SerialNumber { get; set; }
        string LotId { get; set; }
    }
    #endregion
}
