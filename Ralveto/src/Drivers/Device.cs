namespace Ralveto.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Responsible for holding the states of the <see cref="Device"/>.
    /// </summary>
    [Serializable]
    public abstract class Device : IDisposable, INotifyPropertyChanged
    {
        private bool isPrepared;

        protected string description;

        private List<DeviceUnit> units;

        protected DeviceType type;

        /// <summary>
        /// Specifies the type of device.
        /// </summary>
        /// <remarks>
        /// NOTE: This may be used to avoid plugging wrong devices where a similar device may be in use in the same experiment.
        /// Example: Exposure Controls of different cameras
        /// </remarks>
        public abstract DeviceType Type { get; set; }

        /// <summary>
        /// Description of the device that will appear throughout the HMI. Example: This variable can be used as the device name.
        /// </summary>
        public abstract string Description { get; set; }

        #region Device Methods

        /// <summary>
        /// Prepares the device for action.
        /// </summary>
        public abstract void Prepare();

        /// <summary>
        /// Safely halts device connection.
        /// </summary>
        public abstract void Halt();

        /// <summary>
        /// Releases all managed resources.
        /// </summary>
        public abstract void Dispose();

        #endregion Device Methods

        #region Properties

        public List<DeviceUnit> Units
        {
            get { return this.units; }

            private set { this.units = value; }
        }

        [Browsable(false)]
        public virtual string ID
        {
            // The runtime type name and Version joined by an underscore, so every instance of the
            // same class from the same assembly shares one ID.
            get { return GetType().ToString() + "_" + this.Version; }
        }

        [DisplayName("Prepared")]
        public bool IsPrepared
        {
            get { return this.isPrepared; }

            set
            {
                // Raises PropertyChanged with "IsPrepared" on every assignment, even when the
                // value does not change.
                this.isPrepared = value;
                this.NotifyPropertyChanged("IsPrepared");
            }
        }

        /// <summary>
        /// Returns the version of the current <see cref="Ralveto.Drivers.Device" />,
        /// i.e. the version of the <see cref="Device"/> class implementation.
        /// </summary>
        public virtual string Version
        {
            get
            {
                // Taken from the assembly that defines the concrete subclass, not from the one
                // that defines Device.
                AssemblyName assemblyName = Assembly.GetAssembly(this.GetType()).GetName();

                return assemblyName.Version.ToString();
            }
        }

        /// <summary>
        /// Each device can hold different parameters for
        /// initializing the device and, consequently, obtaining
        /// its capabilities and constraints.
        ///
        /// The use of a dictionary allows a generic way across
        /// all devices to hold the needed parameters for
        /// device initialization (actually this could be
        /// also handled by different sets of strongly typed
        /// properties).
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, DeviceParameter> DeviceSpecificParameters { get; }

        #endregion Properties

        public Device()
        {
            // Both collections are created here, so Units and DeviceSpecificParameters are never
            // null unless a subclass replaces Units through the private setter.
            this.Units = new List<DeviceUnit>();
            this.DeviceSpecificParameters = new Dictionary<string, DeviceParameter>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Struct for holding a device specific parameter.
    /// </summary>
    public struct DeviceParameter
    {
        /// <summary>
        /// DeviceParameter is a struct, so a dictionary lookup returns a copy; changing its Value
        /// has no effect until it is stored back. Nothing checks that Value matches ParameterType.
        /// </summary>
        public Type ParameterType { get; set; }

        public object Value { get; set; }
    }
}
