using System;
using System.Data;

namespace _4LSOpalKellyAPI.Model
{
    /// <summary>
    /// DataTable of registers that raises register-level events for value and visibility edits and
    /// for Clear.
    /// </summary>
    public class RegDataTable : DataTable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RegDataTable()
        {
            RowChanged += RegDataTable_RowChanged;
            TableCleared += RegDataTable_TableCleared;
        }

        /// <summary>
        /// Occurs when the registers are cleared.
        /// </summary>
        public event EventHandler RegistersCleared;

        /// <summary>
        /// Occurs when a register's value is changed.
        /// </summary>
        public event EventHandler<RegisterChangedEventArgs> RegisterValueChanged;

        /// <summary>
        /// Occurs when a register's visibility is changed.
        /// </summary>
        public event EventHandler<RegisterChangedEventArgs> RegisterVisibilityChanged;

        /// <summary>
        /// Method called when the registers are cleared.
        /// Notifies its listeners that the registers were cleared.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e"></param>
        private void RegDataTable_TableCleared(object sender, DataTableClearEventArgs e)
        {
            RegistersCleared?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Method called when a register (row) is changed.
        /// Notifies its listeners that a register's value or visibility was changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e"></param>
        private void RegDataTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Only edits of existing rows are reported; Add is handled by subscribers such as
            // Registers.
            if (e.Action == DataRowAction.Change)
            {
                // Compares the Current and Original versions; a row with no Original version, or a
                // value other than uint, throws here.
                if ((uint)e.Row["Value", DataRowVersion.Current] != (uint)e.Row["Value", DataRowVersion.Original])
                {
                    // The Id column, not the row index, identifies the register to listeners.
                    RegisterValueChanged?.Invoke(this, new RegisterChangedEventArgs(
                        "Value", 
                        Convert.ToInt32(e.Row["Id"]), 
                        Convert.ToUInt32(e.Row["Value", DataRowVersion.Current])));
                }
                // Checked on its own, as a value edited before and not yet accepted still
                // differs from its Original.
                if ((bool)e.Row["IsVisible", DataRowVersion.Current] != (bool)e.Row["IsVisible", DataRowVersion.Original])
                {
                    // The property name passed here is "Value" even for a visibility change;
                    // listeners tell the two apart by event.
                    RegisterVisibilityChanged?.Invoke(this, new RegisterChangedEventArgs(
                        "Value",
                        Convert.ToInt32(e.Row["Id"]),
                        Convert.ToBoolean(e.Row["IsVisible", DataRowVersion.Current])));
                }
            }
        }
    }
}
