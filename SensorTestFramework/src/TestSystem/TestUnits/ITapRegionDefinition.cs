/*
 * Describes a rectangle by X, Y, Width and Height, plus a step value for each axis.
 */
namespace SensorTestFramework.TestSystem.TestUnits {
    public interface ITapRegionDefinition {
        int X { get; }
        int Y { get; }
        int Width { get; }
        int Height { get; }
        int StepX { get; }
        int StepY { get; }
    }
}
