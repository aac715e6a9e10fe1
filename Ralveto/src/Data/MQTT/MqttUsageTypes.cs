/*
 * Distinguishes two MQTT usage kinds, Get and Set, as its members name.
 */
namespace Ralveto.Data.MQTT
{
    public enum MqttUsageTypes
    {
        Get,
        Set
    }
}
