/*
 * Declares the DRADEREX test codes and the test lot identifiers. Each member carries a
 * System.ComponentModel Description attribute that reflection can read as display text.
 */
using System.ComponentModel;

namespace SensorTestFramework.Reporting {
    /// <summary>
    /// No explicit values are assigned, so each member's integer follows declaration order from
    /// zero, and reordering members changes those integers.
    /// </summary>
    public enum DRADEREXTestCode {
        [Description("NoGlass Functional Test, or skip in case there is no NoGlass test")]
        T0500,
        [Description("With Glass Functional Test")]
        T0600,
        [Description("Module Test")]
        T0670,
        [Description("")]
        T0690,
        [Description("")]
        T3000,
        [Description("")]
        T3060,
        [Description("")]
        T3065,
        [Description("")]
        T3067,
        [Description("")]
        T5000,
        [Description("")]
        T6000,
        [Description("")]
        VALI,
    }
    /// <summary>
    /// PS1 is the only lot member.
    /// </summary>
    public enum DRADEREXTestLot {
        /// <summary>
        /// Production Lot
        /// </summary>
        [Description("Production Lot")]
        PS1,
    }
}
