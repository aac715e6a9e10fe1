/*
 * Event data for publishing an MQTT message: the topic to set and the message text, both fixed
 * when the object is built.
 */
using System;
using Ralveto.Data;

namespace Ralveto.Data.MQTT
{
    public class MqttPublishMessageEventArgs : EventArgs
    {
        public string Message { get; private set; }
        public string SetTopic { get; private set; }

        public MqttPublishMessageEventArgs(string setTopic, string message) : base(){
            this.Message = message;
            this.SetTopic = setTopic;
        }
    }

}
