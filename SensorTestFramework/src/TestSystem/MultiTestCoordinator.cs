using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ralveto.Drivers.Grabbers;
using SensorTestFramework.Exceptions;
using SensorTestFramework.Reporting;
using SensorTestFramework.Storage;
using SensorTestFramework.Events;
using Ralveto.Drivers.LightController;
using Ralveto.Drivers.PowerMeter;

namespace SensorTestFramework.TestSystem
{
    public abstract partial class MultiTestCoordinator<TResult, TSensorFamily, TChannel> : Coordinator where TResult : IMultiTestResult<TChannel>, new()
    {
        /// <summary>
        /// The lower test report definitions
        /// </summary>
        public abstract ITestResult LowerTestLimits { get; }
        /// <summary>
        /// The higher test report definitions
        /// </summary>
        public abstract ITestResult HigherTestLimits { get; }
        /// <summary>
        /// Collection of <see cref="ITesterCreator{TResult}"/> definitions, indexed by channel
        /// </summary>
        /// <example>
        /// This sample shows how to query all the tester constructors
        /// <code>
        /// protected override IDictionary&lt;Channel,IEnumerable&lt;ITesterCreator&lt;IMultiTestResult&gt;&gt;&gt; TestBuilders
        /// {
        ///     get => new Dictionary&lt;Channel,IEnumerable&lt;ITesterCreator&lt;IMultiTestResult&gt;&gt;&gt;()
        ///     {
        ///         {
        ///             Channel.ChannelA,
        ///             new ITesterCreator&lt;TestResult&gt;[]
        ///             {
        ///                 new TesterCreator&lt;TestResult,Tester.XTalk&gt;(),
        ///                 new TesterCreator&lt;TestResult,Tester.DarkCurrent&gt;()
        ///             }
        ///         },
        ///         {
        ///             Channel.ChannelB,
        ///             new ITesterCreator&lt;TestResult&gt;[]
        ///             {
        ///             new TesterCreator&lt;TestResult,Tester.Saturation&gt;()
        ///             }
        ///         }
        ///     };
        /// }
        /// </code></example>
        protected abstract IDictionary<TChannel, IEnumerable<ITesterCreator<TResult>>> TestBuilders { get; }

        /// <summary>
        /// Collection of <see cref="IPreparerCreator{TSensorFamily}"/> definitions
        /// </summary>
        protected virtual IEnumerable<IPreparerCreator<TSensorFamily>> PreparerBuilders { get; }

        /// <summary>
        /// Same pattern as TestCoordinator: the asynchronous tests of the current run, emptied
        /// when a run starts its tests.
        /// </summary>
        private List<Task> tasks = new List<Task>();
        
        private TChannel initialState;

        /// <summary>
        /// Execute all preparers from the <see cref="PreparerBuilders"/> property  using the specified <paramref name="camera"/> for capturing 
        /// and subsequently all the testers from <see cref="TestBuilders"/>
        /// </summary>
        /// <remarks>All routines will be executed following the collection order and synchronously unless some of the <see cref="GenericTester{TResult}"/> 
        /// is using <see cref="GenericTester{TResult}.IsAsynchronous"/> property. If so, the test using this property,
        /// will run on an independent thread and must be taken into account
        /// in the end of the test in order to compute the total score</remarks>
        /// <param name="camera"><see cref="ICameraDataProvider"/> instance where capture images can be acquired</param>
        /// <param name="lightCtrller">Illumination controller instance where scene illumination can be requested</param>
        /// <param name="pwrMeter">The power meter to be used when performing XTalk and Photosensitivity tests. If not needed, it should be null</param>
        /// <param name="traceability">All sample traceability information</param>
        /// <param name="sensorType">Which family this sensor belongs. Please pass an enum value</param>
        /// <param name="prepareSensor">Whether the sensor should be prepared, when set to true, the PreparerBuilders method should be implemented</param>
        /// <returns>The <see cref="TResult"/> instance containing all test results available</returns>
        public virtual TResult ExecuteTests(
            ICameraDataProvider camera,
            ILightController lightCtrller,
            IPowerMeter pwrMeter,
            ITraceabilityTestResult traceability,
            TSensorFamily sensorType,
            bool prepareSensor = true)
        {
            // Overload without a cancellation token; forwards to the overload with the token.
            return this.ExecuteTests(camera, lightCtrller, pwrMeter, traceability, sensorType, null, prepareSensor);
        }
    }
}
