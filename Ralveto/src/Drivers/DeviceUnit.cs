/*
 * Lays out the abstract contract for a device unit: descriptions and a Reset for every unit, with
 * two subtypes that fix how its value is read and written.
 */
namespace Ralveto.Drivers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Abstract class from which all device unit wrappers must inherit.
    /// </summary>
    public abstract class DeviceUnit
    {
        public abstract string Description { get; }

        public abstract string MetaDescription { get; }

        public abstract void Reset();
    }

    /// <summary>
    /// Values here are strings, alongside the list that Range returns.
    /// </summary>
    public abstract class DiscreteDeviceUnit : DeviceUnit
    {
        public abstract List<string> Range { get; }

        public abstract string GetValue();

        public abstract void SetValue(string value);
    }

    /// <summary>
    /// Values here are doubles, alongside Min, Max and MinimumStep.
    /// </summary>
    public abstract class NumericDeviceUnit : DeviceUnit
    {
        public abstract double Min { get; }

        public abstract double Max { get; }

        public abstract double MinimumStep { get; }

        public abstract double GetValue();

        public abstract void SetValue(double value);
    }
}
