/*
 * Internal record of a sensor: its system name, name, product key and the taps it exposes. Each
 * tap holds its lines and each line holds its segments, so a sensor is described as a tree down to
 * pixel ranges.
 */
using System.Collections.Generic;

namespace _4LSOpalKellyAPI.Model
{
    struct SensorInfo
    {
        /// <summary>
        /// Chains to this() so the fields are zero-initialised before the private setters run, as a
        /// struct constructor requires.
        /// </summary>
        internal SensorInfo(
            string systemName, string name, string productKey, IEnumerable<TapInfo> tapInfo)
            : this()
        {
            SystemName = systemName;
            Name = name;
            ProductKey = productKey;
            TapInfo = tapInfo;
        }

       
        private string systemName;
        public string SystemName
        {
            get { return systemName; }
            private set { systemName = value; }
        }
        
        private string name;
        public string Name
        {
            get { return name; }
            private set { name = value; }
        }
        
        private string productKey;
        public string ProductKey
        {
            get { return productKey; }
            private set { productKey = value; }
        }
        
        private IEnumerable<TapInfo> tapInfo;
        public IEnumerable<TapInfo> TapInfo
        {
            get { return tapInfo; }
            private set { tapInfo = value; }
        }
    }
}
