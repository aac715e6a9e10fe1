/*
 * Attribute that tags a member with an MqttUsageTypes value, set through Type.
 */
using System;

namespace Ralveto.Data.MQTT
{
    public class MqttUsageAttribute : Attribute
    {
        public MqttUsageTypes Type { get; set; }

        public MqttUsageAttribute()
        {

        }
    }
}
