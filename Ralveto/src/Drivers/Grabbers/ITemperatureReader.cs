/*
 * Returns a single temperature reading as a float, with no parameters.
 */
namespace Ralveto.Drivers.Grabbers
{
    public interface ITemperatureReader
    {
        float GetTemperature();
    }
}
