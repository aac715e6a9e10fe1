using SensorTestFramework.Events;
using System;

namespace SensorTestFramework.Controlling
{
    /// <summary>
    /// Checks the tester's maintenance date before a run and may tell the user about it.
    /// </summary>
    public interface IMaintenanceController
    {
        /// <summary>
        /// False when the maintenance date has passed.
        /// </summary>
        bool CheckMaintenance();
        event EventHandler<MessageEventArgs> UserMessage;
    }
}
