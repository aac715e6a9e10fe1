using System.ComponentModel;

namespace Ralveto.Data
{
    /// <summary>
    /// These members hide IDbRegister's only so they can carry Browsable. Callers holding an
    /// IDbRegister reach the base declarations, so both should return the same values.
    /// </summary>
    public interface IViewDbRegister : IDbRegister, INotifyPropertyChanged
    {
        [Browsable(true)]
        new int Precedence { get; set; }

        [Browsable(true)]
        new uint Address { get; set; }

        [Browsable(true)]
        new uint Value { get; set; }

        [Browsable(true)]
        string Description { get; set; }

        [Browsable(true)]
        int? SensorID { get; set; }

        [Browsable(true)]
        int? Segment { get; set; }

        [Browsable(true)]
        bool IsSensorRegister { get; set; }


        /// <summary>
        /// Gets a value indicating whether this instance can edit.
        /// Determined from DB by level -> IsGuiEditable
        /// #Ro is Read Only
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can edit; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        bool IsGUIEditable { get; }
    }
}
