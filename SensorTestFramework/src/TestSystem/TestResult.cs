/*
 * Base result whose constructor gives every null public property typed from
 * System.Collections.Generic a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SensorTestFramework.TestSystem
{
    public abstract class TestResult
    {
        public TestResult()
        {
            foreach (PropertyInfo pInfo in this.GetType().GetProperties())
            {
                // An interface type from that namespace would make Activator.CreateInstance throw.
                if (pInfo.PropertyType.Namespace.Equals(typeof(List<>).Namespace)
                    && pInfo.GetValue(this) == null)
                {
                    pInfo.SetValue(this, Activator.CreateInstance(pInfo.PropertyType));
                }
            }
        }
    }
}
