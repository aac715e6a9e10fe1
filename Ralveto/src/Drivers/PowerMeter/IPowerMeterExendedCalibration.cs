using System;
using System.Linq;

namespace Ralveto.Drivers.PowerMeter
{
    /// <summary>
    /// Defines a power meter that supports an extended calibration
    /// </summary>
    public interface IPowerMeterExendedCalibration
    {
        /// <summary>
        /// How many days before calibration expires, should a warning be issued on the number of days left
        /// </summary>
        int PreRemainderDays { get; set; }

        /// <summary>
        /// Date when the lastest warning issued resulted from calibration being near expired
        /// </summary>
        DateTime LastWarningDate { get; set; }
    }
}
