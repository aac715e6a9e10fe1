using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FastMember;

namespace _4LSOpalKellyAPI.Model
{
    /// <summary>
    /// Provides a dynamic data container for registers.
    /// </summary>
    public sealed class Registers : BindingList<Register>, System.IDisposable
    {
        // Holds records of the registers.
        public RegDataTable Table
        {
            get { return table; }
            set { table = value; }
        }
        private RegDataTable table = new RegDataTable();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="registersList"></param>
        public Registers(IEnumerable<Register> registersList)
        {
            // Initializes table information.
            table.TableName = "Registers";

            // Uses the register list to populate the datatable.
            using (var reader = ObjectReader.Create(registersList))
            {
                table.Load(reader);
            }

            // Uses the register list to populate its list of registers.
            foreach (var r in registersList)
            {
                Add(r);
            }

            // Subscribes methods to events.
            ListChanged += Registers_ListChanged;
            table.RegisterValueChanged += Table_RegisterValueChanged;
            table.RegisterVisibilityChanged += Table_RegisterVisibilityChanged;
            table.RegistersCleared += Table_RegistersCleared;
            table.RowChanged += Table_RowChanged;
        }

        /// <summary>
        /// Occurs when a register's value is changed.
        /// </summary>
        public event System.EventHandler<RegisterChangedEventArgs> RegisterValueChanged;

        /// <summary>
        /// Occurs when a register's visibility is changed.
        /// </summary>
        public event System.EventHandler<RegisterChangedEventArgs> VisibilityChanged;

        /// <summary>
        /// Method called when the list of registers is changed.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e"></param>
        private void Registers_ListChanged(object sender, ListChangedEventArgs e)
        {         
            // BindingList reports item property changes only because Register implements
            // INotifyPropertyChanged.
            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor != null)
            {
                switch (e.PropertyDescriptor.Name)
                {
                    case "Value":
                        // Assumes list index equals table row index; inserting or removing on only
                        // one side breaks this mapping.
                        table.Rows[e.NewIndex]["Value"] = this[e.NewIndex].Value;
                        // This event carries the list index as the id, while the table events
                        // carry the Id column.
                        RegisterValueChanged?.Invoke(this, new RegisterChangedEventArgs("Value", e.NewIndex, this[e.NewIndex].Value));
                        break;
                    case "IsVisible":
                        table.Rows[e.NewIndex]["IsVisible"] = this[e.NewIndex].IsVisible;
                        VisibilityChanged?.Invoke(this, new RegisterChangedEventArgs("IsVisible", e.NewIndex, this[e.NewIndex].IsVisible));
                        break;
                }
            }
        }

        /// <summary>
        /// Method called when a register's value is changed.
        /// Updates the value of the element in its index position.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">Holds information about the register that was changed.</param>
        private void Table_RegisterValueChanged(object sender, RegisterChangedEventArgs e)
        {
            // Single throws when no register, or more than one register, has this Id, so Ids must
            // be unique.
            var item = this.Single(x => x.Id == e.RegisterID);
            // Writing the same value does not notify, so this update does not bounce back to the
            // table.
            item.Value = (uint)e.Value;
        }

        /// <summary>
        /// Method called when a register's visibility is changed.
        /// Updates the visibility of the element in its index position.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">Holds information about the register that was changed.</param>
        private void Table_RegisterVisibilityChanged(object sender, RegisterChangedEventArgs e)
        {
            var item = this.Single(x => x.Id == e.RegisterID);
            item.IsVisible = (bool)e.Value;
        }

        /// <summary>
        /// Method called when a register (row in the datatable) is changed.
        /// Adds a new row to the list of registers,
        /// using the data of the register that was just added.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">Holds information about the register that was changed.</param>
        private void Table_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Rows added to the table afterwards become new Register items; rows added during
            // construction do not.
            if (e.Action == DataRowAction.Add)
            {
                var id = (int)e.Row["Id"];
                var name = (string)e.Row["Name"];
                var address = (uint)e.Row["Address"];
                var isSensorRegister = (bool)e.Row["IsSensorRegister"];

                // Tap and Segment are read only for sensor registers; for others they stay null.
                var tap = (bool)e.Row["IsSensorRegister"] ? (Tap?)(int?)e.Row["Tap"] : null;
                var segment = (bool)e.Row["IsSensorRegister"] ? (Segment?)(int?)e.Row["Segment"] : null;

                var value = (uint)e.Row["Value"];
                var length = (uint)e.Row["Length"];
                var accessibility = (Access)(int)e.Row["Accessibility"];
                var isVisible = (bool)e.Row["IsVisible"];

                this.Add(new Register(
                    id, name, address, isSensorRegister, tap, segment, value,
                    length, accessibility, isVisible));
            }
        }

        /// <summary>
        /// Method called when the registers are cleared.
        /// Clears its list of registers.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e"></param>
        private void Table_RegistersCleared(object sender, System.EventArgs e)
        {
            // Calls the Clear below, which clears the table again; a table without rows raises no
            // TableCleared, so this ends there.
            Clear();
        }

        /// <summary>
        /// Implements IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            // The table is disposed before Clear, which still calls table.Clear on it.
            table?.Dispose();
            ListChanged -= Registers_ListChanged;
            table.RegisterValueChanged -= Table_RegisterValueChanged;
            table.RegisterVisibilityChanged -= Table_RegisterVisibilityChanged;
            Clear();
        }

        /// <summary>
        /// Wipes the table and the list of registers.
        /// </summary>
        public new void Clear()
        {
            // The list is cleared first, then the table.
            base.Clear();
            table.Clear();
        }

        /// <summary>
        /// Identifies and returns the register, which is in a given Datarow.
        /// </summary>
        /// <param name="row">The Datarow that hosts the register.</param>
        /// <returns>The identified register.</returns>
        public Register GetRegister(DataRow row)
        {
            return this.Single(x => x.Id == System.Convert.ToInt32(row["Id"]));
        }

        public Register GetUpdateReg(Tap? tap)
        {
            // Throws unless exactly one STS1Reg exists for that tap with segment ALL; a null
            // segment counts as the default segment value.
            return this.Single(x => x.Name == "STS1Reg" && x.Tap == tap && x.Segment.GetValueOrDefault() == Segment.ALL);
        }
    }
}
