/*
 * Maps MQTT topic names to properties marked with MqttGetAttribute and writes incoming string
 * messages into those properties by reflection. One shared instance keeps a list of (object,
 * topic, property) entries. SetPropertyValue fills in the entries for an object the first time it
 * sees that object, finds the entry for the topic, and converts the message to the property's
 * type. GetImqttSettings works apart from that list: it reports a type's topic names and marked
 * properties without storing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ralveto.Data.MQTT
{
    public class MqttGetAttribute : Attribute
    {
        public string Name { get; set; }

        public MqttGetAttribute(string name)
        {
            Name = name;
        }
    }

    

    public class MqttSettings
    {
        /// <summary>
        /// Entries are keyed by object reference plus topic name, and GetTopicPropertyInfo adds
        /// each pair only once.
        /// </summary>
        private List<Tuple<object, string, PropertyInfo>> topicPropertyInfo;
        private static MqttSettings instance;
        public static MqttSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MqttSettings();
                    instance.topicPropertyInfo = new List<Tuple<object, string, PropertyInfo>>();
                }
                return instance;
            }
        }

        public Tuple<IEnumerable<string>, IEnumerable<PropertyInfo>> GetImqttSettings(Type type)
        {
            List<string> topics = new List<string>();
            var ropertyInfos = from prop in type.GetProperties()
                        where Attribute.IsDefined(prop, typeof(MqttGetAttribute))
                        select prop;
            foreach (var pp in ropertyInfos)
                foreach (MqttGetAttribute subAttribute in pp.GetCustomAttributes(typeof(MqttGetAttribute), false))
                    topics.Add(subAttribute.Name);
                
            return new Tuple<IEnumerable<string>, IEnumerable<PropertyInfo>>(topics, ropertyInfos);

        }

        private void GetTopicPropertyInfo(object instance)
        {

            var ropertyInfos = from prop in instance.GetType().GetProperties()
                        where Attribute.IsDefined(prop, typeof(MqttGetAttribute))
                        select prop;
            
            foreach (PropertyInfo pp in ropertyInfos)
            {
                MqttGetAttribute[] subAttributes = (MqttGetAttribute[])pp.GetCustomAttributes(typeof(MqttGetAttribute), false);
                foreach (var attr in subAttributes) 
                    if(topicPropertyInfo.Count(x => (x.Item1 == instance && x.Item2 == attr.Name)) == 0)
                        topicPropertyInfo.Add(new Tuple<object, string, PropertyInfo>(instance, attr.Name, pp));
            }
        }

        public void SetPropertyValue(object instance, string topic, string message)
        {
            // The scan runs only when no entry exists yet for this object, so properties are
            // discovered once per object and a reference-equal object reuses its entries.
            if (topicPropertyInfo.Any(x => x.Item1 == instance) == false)
                GetTopicPropertyInfo(instance);
            var ppInfo = topicPropertyInfo.SingleOrDefault(x => x.Item1 == instance && x.Item2 == topic);
            // A topic with no marked property on this object is ignored without error.
            if (ppInfo == null)
                return;

            // Enum.Parse accepts member names or numbers and throws on unknown text; ChangeType
            // throws when the message can't be converted.
            if (ppInfo.Item3.PropertyType.IsEnum)
                ppInfo.Item3.SetValue(instance, Enum.Parse(ppInfo.Item3.PropertyType, message));
            else if(ppInfo.Item3.PropertyType == typeof(bool))
            {
                int boolValue;
                // Any integer goes through ToBoolean: "0" gives false, while "1" or "2" gives
                // true; other text such as "true" falls through to ChangeType.
                if (Int32.TryParse(message, out boolValue))
                    ppInfo.Item3.SetValue(instance, Convert.ToBoolean(boolValue)); //Allow 0 or 1 as input from mqtt
                else
                    ppInfo.Item3.SetValue(instance, Convert.ChangeType(message, ppInfo.Item3.PropertyType));
            }
            else
                ppInfo.Item3.SetValue(instance, Convert.ChangeType(message, ppInfo.Item3.PropertyType));
        }
    }
}
