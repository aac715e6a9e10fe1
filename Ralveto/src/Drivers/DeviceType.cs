/*
 * Lists the kinds of device a driver can be, including an Unknown member.
 */
namespace Ralveto.Drivers
{
    public enum DeviceType
    {
        Multimeter,
        LightSource,
        LightMeter,
        Unknown
    }
}
