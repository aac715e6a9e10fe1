/*
 * Describes a register with an address, a value, a type and a precedence, and raises property
 * change notifications.
 */
using System.ComponentModel;

namespace Ralveto.Data
{
    public interface IDbRegister : INotifyPropertyChanged
    {
        uint Address { get; set; }
        uint Value { get; set; }

        bool IsReadOnly { get; }
        IDbType Type { get; set; }
        int Precedence { get; set; }
    }
}
