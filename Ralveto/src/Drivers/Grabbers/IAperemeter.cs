/*
 * Exposes a single read-only current reading as a double value.
 */
namespace Ralveto.Drivers.Grabbers
{
    public interface IAperemeter
    {
        double Current { get; }
    }
}
