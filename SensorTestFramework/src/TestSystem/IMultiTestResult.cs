/*
 * Declares two factory contracts and a result contract. One factory builds a preparer for a sensor
 * family, and the other builds a tester typed by its result. Both take a camera data provider and
 * an output directory.
 */
using System.IO;

using Ralveto.Drivers.LightController;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.PowerMeter;
using SensorTestFramework.TestSystem.TestUnits;
using SensorTestFramework.Events;

namespace SensorTestFramework.TestSystem
{
    #region -IMultiTestResult

    public interface IMultiTestResult<TChannel> :ITestResult, ITraceabilityTestResult
    {
        /// <summary>
        /// This property is write-only, so callers can assign a channel but cannot read it back
        /// through this interface.
        /// </summary>
        TChannel Channel { set; }
    }

    #endregion

    #region -IPreparerCreator

    public interface IPreparerCreator<TSensorFamily>
    {
        GenericPreparer Create(TSensorFamily sensor, ICameraDataProvider camera, DirectoryInfo outDirInfo);
    }

    #endregion

    #region -ITester<TResult> 

    /// <summary>
    /// The constraint ties the created tester's result type to ITestResult.
    /// </summary>
    public interface ITesterCreator<TResult> where TResult : ITestResult
    {
        GenericTester<TResult> Create(ICameraDataProvider camera, ILightController lightCtrller, IPowerMeter pwrMeter, DirectoryInfo outDirInfo);
    }

    #endregion
}
