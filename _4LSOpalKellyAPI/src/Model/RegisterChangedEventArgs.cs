using System;

namespace _4LSOpalKellyAPI.Model
{
    /// <summary>
    /// Holds information about a register that was changed.    
    /// </summary>
    public class RegisterChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Value is boxed; receivers cast it to uint for value changes and to bool for visibility
        /// changes.
        /// </summary>
        public RegisterChangedEventArgs(string propertyName, int id, object newValue)
        {
            RegisterID = id;
            PropertyName = propertyName;
            Value = newValue;
        }

        public string PropertyName { get; }
        public int RegisterID { get; }
        public object Value { get; }
    }
}
