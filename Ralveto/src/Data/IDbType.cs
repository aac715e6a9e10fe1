/*
 * Describes a register type: its ID, description, sensor and segment links, the operations named
 * for before and after reads and writes, and whether the GUI may edit it. Changes raise property
 * notifications.
 */
using System.ComponentModel;

namespace Ralveto.Data
{
    [TypeConverter(typeof(TypeConverter))]
    public interface IDbType : INotifyPropertyChanged
    {
        int ID { get; }
        string Description { get; set; }
        bool IsFicticial { get; }
        bool IsSensorRegister { get; set; }
        int? SensorID { get; set; }
        int? Segment { get; set; }

        #region User Level 3 Needed Data
        IDbOperation WritePreCondition { get; }
        IDbOperation WritePostCondition { get; }
        IDbOperation ReadPreCondition { get; }
        IDbOperation ReadPostCondition { get; }
        bool IsGUIEditable { get; }
        #endregion User Level 3 Needed Data
    }
}
