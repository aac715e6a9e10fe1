/*
 * Holds one process-wide bindable list of test results, reachable only through Singleton because
 * the constructor is private.
 */
using System.ComponentModel;
using SensorTestFramework.TestSystem;

namespace SensorTestFramework.Reporting
{
    public class TestResultList : BindingList<ITestResult>
    {
        private TestResultList() { }
        public static TestResultList Singleton => instance;
        private static TestResultList instance = new TestResultList();
    }
}
