/*
 * Lets a component raise user-facing messages as events carrying MessageEventArgs for any
 * subscriber to handle.
 */
using System;

using Ralveto.Drivers.LightController;
using Ralveto.Drivers.Grabbers;
using Ralveto.Drivers.PowerMeter;
using SensorTestFramework.TestSystem.TestUnits;
using SensorTestFramework.Events;

namespace SensorTestFramework.TestSystem
{ 
    public interface IUserInteractive
    {
        event EventHandler<MessageEventArgs> UserMessage;
    }
}
