/*
 * Marks a property as a report column with a fixed position and heading from the constructor;
 * unit, base-10 scaling exponent, format string and composite flag are optional named settings.
 */
using System;

namespace SensorTestFramework.Reporting
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TestColumnAttribute : Attribute
    {
        /// <summary>
        /// Values are signed powers of ten, with larger units taking negative exponents, so kilo is
        /// -3 where milli is 3.
        /// </summary>
        public enum ScalingOptions // Scale with base 10
        {
            femto = 15,
            pico = 12,
            nano = 9,
            micro = 6,
            milli = 3,
            percent = 2,
            baseUnit = 0,
            kilo = -3,
            Mega = -6,
            Giga = -9,
            Tera = -12
        };

        ScalingOptions scalingOption;

        public TestColumnAttribute(ushort ordinal, string name)
        {
            Ordinal = ordinal;
            Name = name;
        }
        public ushort Ordinal { get; }
        public string Name { get; }
        public string Unit { get; set; }
        public ScalingOptions ScalingExponent { get => scalingOption; set => scalingOption = value; }
        public string FormatString { get; set; }
        public bool IsComposite { get; set; }
    }
}
