/*
 * Groups three read-only IRegisterPayload properties, Selector, Target and Updater, under one
 * contract.
 */
using Ralveto.Drivers.LightController;
using Ralveto.Drivers.Grabbers;

namespace SensorTestFramework.TestSystem.TestUnits {
    public interface IRegisterAccess {
        IRegisterPayload Selector { get; }
        IRegisterPayload Target { get; }
        IRegisterPayload Updater { get; }
    }
}   
