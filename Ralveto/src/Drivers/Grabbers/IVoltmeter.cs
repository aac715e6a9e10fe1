/*
 * Exposes a single read-only voltage reading as a double value.
 */
namespace Ralveto.Drivers.Grabbers
{
    public interface IVoltmeter
    {
        double Voltage { get; }
    }
}
