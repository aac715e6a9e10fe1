/*
 * Takes incoming MQTT topic messages and raises an event to request outgoing publishes.
 */
using System;

namespace Ralveto.Data.MQTT
{
    public interface IMQTT
    {
        void ReceivedMessage(string topic, string message);
        event EventHandler<MqttPublishMessageEventArgs> PublishMessage;
    }
}
