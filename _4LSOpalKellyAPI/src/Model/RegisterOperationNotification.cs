/*
 * Event data for one register operation: the bus and register as strings, plus the value and
 * operation type, all fixed at construction.
 */
using System;

namespace _4LSOpalKellyAPI.Model
{
    public class RegisterOperationNotification: EventArgs
    {
        public RegisterOperationNotification(string regBus, string register, uint value, RegisterOperation type)
        {
            Bus = regBus;

            Register = register;

            Value = value;

            Type = type;
        }

        public string Bus { get; }
        public string Register { get; }
        public uint Value { get; }
        public RegisterOperation Type { get; }
    }
}
