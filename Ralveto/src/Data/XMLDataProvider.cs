/*
 * Keeps register data in a DataSet whose schema comes from an embedded XSD resource, loads and
 * saves it as XML, and exposes it through interface wrappers over single DataRows. RegisterFile
 * yields one RegisterDataRowBridge per Register row, in Precedence order. A register's Type wraps
 * its parent Type row; it becomes a ComplexTypeDataRowBridge when that row has dictionary child
 * rows, and a type's pre- and post-conditions wrap parent Operation rows. Wrappers hold no copies:
 * getters read the row and setters write it, so edits land in the DataSet that Save writes. Load,
 * Save, RegisterFile and Site throw ObjectDisposedException once the provider is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using Ralveto.Data;
using System.Collections;

namespace Ralveto.Data
{
    public class XMLDataProvider : IComponent, IDisposable
    {
        private ISite _site;
        private bool _disposed = false;
        /// <summary>
        /// Owned by this provider and disposed with it; Load replaces its contents, but the object
        /// and its schema stay the same.
        /// </summary>
        private DataSet dataSrc = new DataSet();

        /// <summary>
        /// Name of the embedded XSD resource; every table, column and relation that this class
        /// looks up by string must be defined in it.
        /// </summary>
        private string schemaResourceName = "Ralveto.src.Data.Schemas.RegistersDBSchema.xsd";

        public XMLDataProvider()
        {
            // The schema is read once here, before any data, so Load reads data into tables that
            // already exist.
            using (Stream schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(schemaResourceName))
            {
                dataSrc.ReadXmlSchema(schemaStream);
            }
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose it along with its other
        /// components.
        /// </summary>
        public XMLDataProvider(IContainer container):this()
        {
            container.Add(this);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The flag is set before any work, so repeated calls return at once and Disposed is raised
        /// at most once. The DataSet is disposed only when disposing is true, but the event is
        /// raised either way.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (_disposed)
                return;  
            _disposed = true;
            if(disposing)
            {
                dataSrc.Dispose();
            }
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }


        public event EventHandler Disposed;

        /// <summary>
        /// The disposed check runs when the getter is called, but the query is deferred: rows are
        /// sorted and wrapped only when enumerated. Each pass builds new wrappers, so two passes
        /// yield different objects for the same row. Sorting is ascending, so precedences 3, 1, 2
        /// come out as 1, 2, 3.
        /// </summary>
        [Browsable(false)]
        public IEnumerable<IViewDbRegister> RegisterFile
        {
            get
            {
                if (_disposed)
                    throw new ObjectDisposedException("XMLDataProvider");
                return dataSrc.Tables["Register"].AsEnumerable().OrderBy(reg => reg.Field<int>("Precedence")).Select(reg => new RegisterDataRowBridge(reg));
            }
        }

        [Browsable(false)]
        public ISite Site
        {
            get
            {
                if (_disposed)
                    throw new ObjectDisposedException("XMLDataProvider");
                return _site;
            }

            set
            {
                if (_disposed)
                    throw new ObjectDisposedException("XMLDataProvider");
                _site = value;
            }
        }

        /// <summary>
        /// Adds a Type row and then a Register row that points to it, so each blank register gets
        /// its own type and shares it with no one. The arrays are positional and must match the
        /// column order of the schema's tables. TypeID goes in as null but is read back as an int
        /// right after Add, so the table itself must give that column a value; the new id becomes
        /// the register's foreign key.
        /// </summary>
        public IViewDbRegister GetBlankRegister()
        {
            var type = dataSrc.Tables["Type"].Rows.Add(new object[] { null, "", false, true, 0, 0, null, null, null, null });    //type id, description, sensorRegister, isFicticious, sensorID, segment, operationw_pre, operationw_pos, operationr_pre, operationr_post
            return new RegisterDataRowBridge(dataSrc.Tables["Register"].Rows.Add(new object[] { null, 0x00, 0, false, type.Field<int>("TypeID"), null}));//reg id, Address, value, isreadonly, typeID, operationid
        }

        /// <summary>
        /// rowIndex indexes the Register table's Rows collection, which need not match the
        /// Precedence order of RegisterFile. When the register's Type is shared with other
        /// registers, only the register row is deleted. When it is the type's last user, the Type
        /// row is deleted instead, and whether the register row goes with it depends on the
        /// relation's delete rule.
        /// </summary>
        public void DeleteRow(int rowIndex)
        {
            var rowToDelete = dataSrc.Tables["Register"].Rows[rowIndex];
            var parentRow = rowToDelete.GetParentRow(dataSrc.Relations["RegisterForeingKey"]);
            if (parentRow.GetChildRows(dataSrc.Relations["RegisterForeingKey"]).Length > 1)    //We are in a hard link
                rowToDelete.Delete();
            else
                parentRow.Delete();

            // Committing removes the deleted rows for good, so later indexes shift down: deleting
            // index 2 of five rows moves the old index 3 to 2.
            dataSrc.AcceptChanges();
        }

        public void Load(StreamReader xmlDoc)
        {
            if (_disposed)
                throw new ObjectDisposedException("XMLDataProvider");
            try
            {
                // Clearing first keeps the file's rows from mixing with the previous contents.
                dataSrc.Clear();
                // Constraints are switched on before reading, so the loaded data is held to the
                // schema's keys and relations.
                dataSrc.EnforceConstraints = true;
                dataSrc.ReadXml(xmlDoc);
            }
            catch (Exception ex)
            {
                // On failure the DataSet is emptied so no half-read data remains, and the original
                // exception is rethrown with its stack intact.
                Trace.TraceError("Failed to load db: " + ex.Message);
                dataSrc.Clear();
                throw;
            }
        }

        public void Save(StreamWriter stream)
        {
            if (_disposed)
                throw new ObjectDisposedException("XMLDataProvider");
            try
            {
                // Only data is written; the schema stays in the embedded resource and is not part
                // of the file.
                dataSrc.WriteXml(stream);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Wraps one Type row. Setters compare first and write and raise PropertyChanged only when
        /// the value differs. Getters read the row every time, so two wrappers over the same row
        /// see each other's writes.
        /// </summary>
        private class TypeDataRowBridge : IDbType
        {
            /// <summary>
            /// Exposed so the subclass can reach the row's dictionary children.
            /// </summary>
            protected DataRow Row { get { return row; } }

            private DataRow row;

            public TypeDataRowBridge(DataRow row)
            {
                this.row = row;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public int ID
            {
                get
                {
                    return row.Field<int>("TypeID");
                }
            }

            public string Description
            {
                get
                {
                    return row.Field<string>("Description");
                }
                set
                {
                    if (Description != value)
                    {
                        row["Description"] = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Description"));
                    }
                }
            }

            public bool IsFicticial
            {
                get
                {
                    return row.Field<bool>("IsFicticial");
                }
            }

            /// <summary>
            /// A null column falls back to the description: "FPGA" anywhere in it, in any case,
            /// gives false, so "fpga ctrl" gives false and "Temp" gives true. A null description
            /// with a null column throws. The setter compares against this derived value, so
            /// setting the value it already derives leaves the column null.
            /// </summary>
            public bool IsSensorRegister
            {
                get
                {
                    return row.Field<bool?>("IsSensorRegister") ?? !(this.Description.ToUpper().Contains("FPGA"));
                }
                set
                {
                    if (IsSensorRegister != value)
                    {
                        row["IsSensorRegister"] = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("IsSensorRegister"));
                    }
                }
            }

            public int? SensorID
            {
                get
                {
                    return row.Field<int?>("SensorID");
                }
                set
                {
                    if (SensorID != value)
                    {
                        row["SensorID"] = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("SensorID"));
                    }
                }
            }

            public int? Segment
            {
                get
                {
                    return row.Field<int?>("Segment");
                }
                set
                {
                    if (Segment != value)
                    {
                        row["Segment"] = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Segment"));
                    }
                }
            }

            public IDbOperation WritePreCondition //From sensor's perspective
            {
                // Each condition is the parent Operation row reached through its named relation,
                // or null when the row has none.
                get
                {
                    var row = this.row.GetParentRow("WritePreconditionRelation");
                    return (row == null) ? null : new OperationDataRowBridge(row);
                }
            }

            public IDbOperation WritePostCondition
            {
                get
                {
                    var row = this.row.GetParentRow("WritePostconditionRelation");
                    return (row == null) ? null : new OperationDataRowBridge(row);
                }
            }

            public IDbOperation ReadPreCondition
            {
                get
                {
                    var row = this.row.GetParentRow("ReadPreconditionRelation");
                    return (row == null) ? null : new OperationDataRowBridge(row);
                }
            }

            public IDbOperation ReadPostCondition
            {
                get
                {
                    var row = this.row.GetParentRow("ReadPostconditionRelation");
                    return (row == null) ? null : new OperationDataRowBridge(row);
                }
            }

            /// <summary>
            /// False when more than one register row uses this type, because an edit to the type
            /// through one register would show on all of them.
            /// </summary>
            public bool IsGUIEditable
            {
                get{
                    if (row.GetChildRows("RegisterForeingKey").Count() > 1)
                        return false;
                    return true;
                }
            }

            public override string ToString()
            {
                return this.Description;
            }
        }

        /// <summary>
        /// Read-only dictionary from a numeric value to its translation, built from the type row's
        /// child rows through DictionaryForeingKey. Nothing is cached: every member queries the
        /// child rows again, and every mutating member throws NotSupportedException.
        /// </summary>
        private class ComplexTypeDataRowBridge : TypeDataRowBridge, IDbComplexType
        {
            private string errorMsg = "ComplexTypeDataRowBridge collection is Read-Only";

            public ComplexTypeDataRowBridge(DataRow row): base(row)
            {
            }

            public int Count
            {
                get
                {
                    return this.Row.GetChildRows("DictionaryForeingKey").Length;
                }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>
            /// An unknown key throws InvalidOperationException rather than KeyNotFoundException,
            /// and Single throws if two child rows share the same Value.
            /// </summary>
            public string this[uint key]
            {
                get
                {
                    if (!this.Keys.Contains(key))
                        throw new InvalidOperationException("Invalid Key");
                    return this.Row.GetChildRows("DictionaryForeingKey").Where(dataRow => dataRow.Field<uint>("Value") == key).Single().Field<string>("Translation");
                }
                set
                {
                    throw new NotSupportedException(errorMsg);
                }
            }

            public ICollection<uint> Keys
            {
                get
                {
                    return this.Row.GetChildRows("DictionaryForeingKey").Select(dataRow => dataRow.Field<uint>("Value")).ToList();
                }
            }

            public ICollection<string> Values
            {
                get
                {
                    return this.Row.GetChildRows("DictionaryForeingKey").Select(dataRow => dataRow.Field<string>("Translation")).ToList();
                }
            }
            

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            public void Add(KeyValuePair<uint, string> item)
            {
                throw new NotSupportedException(errorMsg);
            }

            public void Add(uint key, string value)
            {
                throw new NotSupportedException(errorMsg);
            }

            public void Clear()
            {
                throw new NotSupportedException(errorMsg);
            }

            /// <summary>
            /// KeyValuePair equality compares both the key and the translation, so a known key
            /// paired with other text is not contained.
            /// </summary>
            public bool Contains(KeyValuePair<uint, string> item)
            {
                return this.Any(pair => pair.Equals(item));
            }

            public bool ContainsKey(uint key)
            {
                return this.Keys.Contains(key);
            }

            /// <summary>
            /// Room is checked against Count before copying: an array of 5 with arrayIndex 3 has
            /// room for 2, so a dictionary of 3 entries throws.
            /// </summary>
            public void CopyTo(KeyValuePair<uint, string>[] array, int arrayIndex)
            {
                if (array == null)
                    throw new ArgumentNullException("Array is null.");

                if (arrayIndex < 0)
                    throw new ArgumentOutOfRangeException("arrayIndex cannot be less than 0.");

                if ((array.Length - arrayIndex) < this.Count)
                    throw new ArgumentException("The number of elements is greater than the available");
                foreach (KeyValuePair<uint, string> item in this)
                    array[arrayIndex++] = item;
            }

            /// <summary>
            /// The child rows are fetched when enumeration starts, so rows added after that point
            /// are not seen by that enumeration.
            /// </summary>
            public IEnumerator<KeyValuePair<uint, string>> GetEnumerator()
            {
                DataRow[] dictionaryRow = this.Row.GetChildRows("DictionaryForeingKey");
                foreach (var row in dictionaryRow)
                    yield return new KeyValuePair<uint, string>(row.Field<uint>("Value"), row.Field<string>("Translation"));
            }

            public bool Remove(KeyValuePair<uint, string> item)
            {
                throw new NotSupportedException(errorMsg);
            }

            public bool Remove(uint key)
            {
                throw new NotSupportedException(errorMsg);
            }

            /// <summary>
            /// The key is looked up twice, once in ContainsKey and again in the indexer; value is
            /// null when the key is missing.
            /// </summary>
            public bool TryGetValue(uint key, out string value)
            {
                bool found = this.ContainsKey(key);
                value = (found) ? this[key] : null;
                return found;
            }
        }

        /// <summary>
        /// Wraps one Register row. Address, Value and Precedence live on the row itself.
        /// Description, SensorID, Segment, IsSensorRegister and IsGUIEditable go through Type to
        /// the parent Type row, so a write through one register changes every register linked to
        /// that type.
        /// </summary>
        private class RegisterDataRowBridge : IViewDbRegister
        {

            DataRow row;

            public RegisterDataRowBridge(DataRow row)
            {
                this.row = row;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            //IViewDbRegister
            public uint Address
            {
                get
                {
                    return row.Field<uint>("Address");
                }
                set
                {
                    if (Address != value)
                    {
                        row["Address"] = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Address"));
                    }
                }
            }

            public uint Value
            {
                get
                {
                    return row.Field<uint>("Value");
                }
                set
                {
                    if (Value != value)
                    {
                        row["Value"] = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    }
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return row.Field<bool>("IsReadOnly");
                }
            }

            public IDbType Type
            {
                // A new wrapper is built on each access, and the parent counts as complex once it
                // has at least one dictionary child row. The row must have a parent; a register
                // without one throws here.
                get
                {
                    var row = this.row.GetParentRow("RegisterForeingKey");
                    if (row.GetChildRows("DictionaryForeingKey").Count() != 0)
                        return new ComplexTypeDataRowBridge(row);
                    else
                        return new TypeDataRowBridge(row);

                }
                set
                {
                    // Only copies the given type's description onto the current parent Type row;
                    // it neither relinks the register nor raises PropertyChanged.
                    this.row.GetParentRow("RegisterForeingKey")["Description"] = value.Description;
                }
            }

            public int Precedence
            {
                // Precedence sets the order in which RegisterFile yields registers.
                get
                {
                    return row.Field<int>("Precedence");
                }
                set
                {
                    if (Precedence != value)
                    {
                        row["Precedence"] = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Precedence"));
                    }
                }
            }

            //IDbType - inheritance via composition :(
            public string Description
            {
                get
                {
                    return this.Type.Description;
                }
                set
                {
                    // Each access to Type builds a fresh wrapper with no listeners, so the
                    // register raises its own PropertyChanged after writing through it.
                    if (this.Type.Description != value)
                    {
                        this.Type.Description = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Description"));
                    }
                }
            }

            public int? SensorID
            {
                get
                {
                    return this.Type.SensorID;
                }
                set
                {
                    if (this.Type.SensorID != value)
                    {
                        this.Type.SensorID = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("SensorID"));
                    }
                }
            }

            public int? Segment
            {
                get
                {
                    return this.Type.Segment;
                }
                set
                {
                    if (this.Type.Segment != value)
                    {
                        this.Type.Segment = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("Segment"));
                    }
                }
            }

            public bool IsSensorRegister
            {
                get
                {
                    return this.Type.IsSensorRegister;
                }
                set
                {
                    if (this.Type.IsSensorRegister != value)
                    {
                        this.Type.IsSensorRegister = value;
                        if (PropertyChanged != null)
                            PropertyChanged(this, new PropertyChangedEventArgs("IsSensorRegister"));
                    }
                }   
            }

            public bool IsGUIEditable
            {
                get { return this.Type.IsGUIEditable; }
            }

            public override string ToString()
            {
                // Formats the address as upper-case hex with at least two digits, so 5 gives
                // "0x05" and 0x1A3 gives "0x1A3", then appends the type's ToString, which is its
                // description.
                return string.Format("IDbRegister: 0x{0:X2} - {1}", this.Address, this.Type);
            }
        }

        /// <summary>
        /// Wraps one Operation row that serves as a type's read or write pre- or post-condition;
        /// all its members are read-only.
        /// </summary>
        private class OperationDataRowBridge : IDbOperation
        {
            DataRow row;

            public OperationDataRowBridge(DataRow row)
            {
                this.row = row;
            }

            public IDbRegister Referral
            {
                get
                {
                    // The referred register is the Operation row's parent through
                    // OperationForeingKey, wrapped as a register, or null when there is none.
                    var row = this.row.GetParentRow("OperationForeingKey");
                    return (row == null) ? null : new RegisterDataRowBridge(row);
                }
            }

            public bool ShouldApplyOR
            {
                get
                {
                    return row.Field<bool>("ShouldApplyOR");
                }
            }

            public uint Value
            {
                get
                {
                    return row.Field<uint>("Value");
                }
            }
        }
    }
}
