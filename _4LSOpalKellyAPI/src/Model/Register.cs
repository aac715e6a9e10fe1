using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.ComponentModel.DataAnnotations;

namespace _4LSOpalKellyAPI.Model {
    /// <summary>
    /// Represents a sensor register.
    /// </summary>
    public class Register : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields, so Value and IsVisible raise PropertyChanged only on a real change.
        /// </summary>
        private bool isVisible;
        private uint regValue;

        /// <summary>
        /// Constructor (for registers that are not sensor registers).
        /// </summary>
        /// <param name="id">Register index.</param>
        /// <param name="name">Register name.</param>
        /// <param name="value">Register value.</param>
        /// <param name="length">Register length.</param>
        /// <param name="accessibility">Register accesibility (read-only, read-write, write-only)</param>
        public Register(
            int id,
            string name,
            uint value,
            uint length = 8,
            Access accessibility = Access.ReadWrite)
            : this(id, name, 0, false, null, null, value, length, accessibility, true)
        {
        }

        /// <summary>
        /// Constructor (for sensor registers).
        /// </summary>
        /// <param name="id">Register index.</param>
        /// <param name="name">Register name.</param>
        /// <param name="address">Register address.</param>
        /// <param name="value">Register value.</param>
        /// <param name="length">Register length.</param>
        /// <param name="accessibility">Register accesibility (read-only, read-write, write-only)</param>
        public Register(
            int id,
            string name,
            uint address,
            uint value,
            uint length = 8,
            Access accessibility = Access.ReadWrite)
            : this(id, name, address, true, null, null, value, length, accessibility, true)
        {
        }

        /// <summary>
        /// Constructor (for sensor registers).
        /// </summary>
        /// <param name="id">Register index.</param>
        /// <param name="name">Register name.</param>
        /// <param name="address">Register address.</param>
        /// <param name="isSensorRegister">Is the register a sensor register.</param>
        /// <param name="tap">Register target tap.</param>
        /// <param name="segment">Register target segment.</param>
        /// <param name="value">Register value.</param>
        /// <param name="length">Register length.</param>
        /// <param name="accessibility">Register accesibility (read-only, read-write, write-only)</param>
        /// <param name="isVisible">Is the register visible in the user interface?</param>
        public Register(
            int id,
            string name,
            uint address,
            bool isSensorRegister,
            Tap? tap,
            Segment? segment,
            uint value,
            uint length = 8,
            Access accessibility = Access.ReadWrite,
            bool isVisible = true)
        {
            // Properties are assigned through their setters, but no handler can be attached yet,
            // so no event is raised here.
            Id = id;
            Name = name;
            Address = address;
            IsSensorRegister = isSensorRegister;
            Tap = tap;
            Segment = segment;
            Value = value;
            Length = length;
            Accessibility = accessibility;
            IsVisible = isVisible;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Browsable hides a column in the grid; Display Order fixes the column order.
        /// </summary>
        [Browsable(false)]
        [Display(Order = 0)]
        public int Id { get; }

        [Browsable(true)]
        [Display(Order = 1)]
        public string Name { get; }

        [Browsable(true)]
        [Display(Order = 2)]
        public uint Address { get; }

        [Browsable(false)]
        [Display(Order = 3)]
        public bool IsSensorRegister { get; }

        [Browsable(true)]
        [Display(Order = 4, Name ="Target")]
        public Tap? Tap { get; }

        [Browsable(true)]
        [Display(Order = 5)]
        public Segment? Segment { get; }

        /// <summary>
        /// Position is never set in these constructors and so stays 0 unless set internally later.
        /// </summary>
        [Browsable(false)]
        [Display(Order = 6)]
        public uint Position { get; internal set; }

        [Browsable(false)]
        [Display(Order = 7)]
        [DefaultValue(8)]
        public uint Length { get; internal set; }

        [Browsable(true)]
        [Display(Order = 8)]
        public uint Value
        {
            get
            {
                return regValue;
            }
            set
            {
                // Setting the same value is a no-op, which stops table and list updates from
                // echoing each other forever.
                if (regValue != value)
                {
                    regValue = value;

                    // The name must match the property, because Registers switches on the
                    // descriptor name "Value".
                    Notify("Value");
                }
            }
        }

        [Browsable(false)]
        [Display(Order = 9)]
        public Access Accessibility { get; }

        [Browsable(false)]
        [Display(Order = 10)]
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;

                    // Registers forwards this to the table row only when the name is "IsVisible".
                    Notify("IsVisible");
                }
            }
        }

        public override string ToString()
        {
            // Tap and Segment print empty when null, as for non-sensor registers.
            return $"{Id}: {Name} {Tap} {Segment}";
        }
    }
}
