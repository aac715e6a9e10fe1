/*
 * Defines a fixed set of sensor descriptions that act like an enumeration. Each static instance
 * pairs a numeric ID, a SensorInfo record and a driver type, and registers itself in a shared list
 * as it is constructed. Parse looks instances up by any of their three names. CreateInstance
 * builds the driver for an instance by reflection, passing the instance to the driver's
 * constructor. DriverStackWrapper builds its DriverStack option from SystemName and casts the
 * created driver to ICameraDataProvider.
 */
using Ralveto.Drivers.Grabbers;
using _4LSOpalKellyAPI.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace _4LSOpalKellyAPI.Camera
{
    /// <summary>
    /// Describes the sensor
    /// </summary>
    public sealed class SensorFamily
    {
        #region Enum instances
        /// <summary>
        /// Must stay declared above the instances because static field initializers run in textual
        /// order, so each constructor below finds the list already created; moved after them,
        /// list.Add would throw a NullReferenceException during type initialization.
        /// </summary>
        private static List<SensorFamily> list = new List<SensorFamily>();

        /// <summary>
        /// IDs run from 100 to 108 in declaration order, which is also the order of SensorList and
        /// of Parse's search.
        /// </summary>
        public static readonly SensorFamily _4LS_15K_RGB = new SensorFamily(100, SensorInfoDB.tapInfo15KRGB, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_15K_Mono = new SensorFamily(101, SensorInfoDB.tapInfo15KMono, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_12K5_RGB = new SensorFamily(102, SensorInfoDB.tapInfo12KRGB, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_10K_RGB = new SensorFamily(103, SensorInfoDB.tapInfo10KRGB, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_10K_Mono = new SensorFamily(104, SensorInfoDB.tapInfo10KMono, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_5K_RGB = new SensorFamily(105, SensorInfoDB.tapInfo5KRGB, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_5K_Mono = new SensorFamily(106, SensorInfoDB.tapInfo5KMono, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_5K_ROI_RGB = new SensorFamily(107, SensorInfoDB.tapInfo5KROIRGB, typeof(Driver4LS));
        public static readonly SensorFamily _4LS_5K_ROI_Mono = new SensorFamily(108, SensorInfoDB.tapInfo5KROIMono, typeof(Driver4LS));
        #endregion

        #region Fields & Constructor
        private readonly uint id;
        private SensorInfo sensorInfo;
        private bool enabled;

        private readonly Type controller;

        /// <summary>
        /// Private, so the instances declared above are the only ones; each appends itself to list,
        /// and enabled is true for all of them.
        /// </summary>
        private SensorFamily(uint id, SensorInfo sensorInfo, Type controller, bool enabled = true)
        {
            this.id = id;
            this.sensorInfo = sensorInfo;
            this.controller = controller;
            this.enabled = enabled;
            list.Add(this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the shared list itself, so changes made through it also change what Parse
        /// searches.
        /// </summary>
        public static List<SensorFamily> SensorList => list;

        public uint ID => id;

        public string SystemName => sensorInfo.SystemName;

        public string Name => sensorInfo.Name;

        public string ProductKey => sensorInfo.ProductKey;

        public bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public Type Controller => this.controller;

        /// <summary>
        /// Chosen by a case-sensitive search of Name for the text "RGB"; any name without it counts
        /// as Mono.
        /// </summary>
        public SensorColor Color
        {
            get
            {
                if (this.Name.Contains(SensorColor.RGB.ToString()))
                    return SensorColor.RGB;
                return SensorColor.Mono;
            }
        }

        public IEnumerable<TapInfo> TapInfo => sensorInfo.TapInfo;
        #endregion

        #region Methods

        /// <summary>
        /// Checks each sensor in list order and returns the first whose SystemName, Name or
        /// ProductKey equals text ignoring case; with no match it throws KeyNotFoundException
        /// rather than returning null.
        /// </summary>
        public static SensorFamily Parse(string text)
        {
            foreach (var sensor in list)
            {
                if (string.Equals(text, sensor.SystemName, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(text, sensor.Name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(text, sensor.ProductKey, StringComparison.OrdinalIgnoreCase))
                {
                    return sensor;
                }
            }
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// A disabled sensor prints as an empty string while it stays in SensorList.
        /// </summary>
        public override string ToString()
        {
            if (this.Enabled == true)
            {
                return this.SystemName;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #region Static Properties
        public static SensorFamily CurrentSensor { get; set; }  
        #endregion
    }

    internal static class SensorFamilyExtension
    {
        /// <summary>
        /// False when Controller does not implement ICameraDataProvider.
        /// </summary>
        private static bool HasValidDriver(this SensorFamily sensor)
        {
            return typeof(ICameraDataProvider).IsAssignableFrom(sensor.Controller);
        }

        /// <summary>
        /// Creates a perspective driver instance using the argument sensor.
        /// </summary>
        /// <param name="sensor">Sensor to use for driver instantiation.</param>
        /// <returns>An object instance of the sensor driver class.</returns>
        public static object CreateInstance(this SensorFamily sensor)
        {
            object instantiated;
            //Checks if ICameraDataProvider interface type is implemented in the driver class.
            if (HasValidDriver(sensor))
            {
                // Activator calls the driver constructor that takes one SensorFamily argument; an
                // exception thrown inside that constructor arrives wrapped in
                // TargetInvocationException, and its inner exception is rethrown so callers such
                // as ConfigureCameraController see the driver's own error.
                try
                {
                    //Activator invokes the constructor of the specified class with the given parameters
                    instantiated = Activator.CreateInstance(sensor.Controller, sensor);
                }
                catch (TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                //Throws exception if no ICameraDataProvider implemented in the driver class.
                throw new ArgumentException("Type argument is not a compliant controller");
            }
            return instantiated;
        }
    }
}
