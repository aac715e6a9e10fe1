// Stand-in for ADGV's AdvancedDataGridView (Zuby.ADGV), with only the members the viewer uses.
// A click on a column header opens a menu to sort the column or filter it by a text its values contain;
// the filter and sort strings are DataView expressions, the filter passed through FilterStringChanged, and
// then set on the grid's BindingSource data source. Values are matched as stored
// (numbers in decimal, enums as their numbers), not as the grid formats them.
// The viewer's grid handlers are written for .NET's DataGridView, which Mono's differs from in two places:
// Mono raises no DataBindingComplete when a new filter or sort resets the rows, and it commits an edit by
// converting the typed text with the column type's converter first, raising CellValidating with the converted
// value and never raising CellParsing. This grid raises DataBindingComplete after each filter and sort, and its
// text cells hand CellValidating the typed text and convert it through CellParsing, as .NET's grid does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Zuby.ADGV
{
    /// <summary>
    /// DataGridView that sorts and filters the rows of its BindingSource from its column headers.
    /// </summary>
    public class AdvancedDataGridView : DataGridView
    {
        private readonly Dictionary<DataGridViewColumn, string> filters = new Dictionary<DataGridViewColumn, string>();
        private readonly List<DataGridViewColumn> disabledColumns = new List<DataGridViewColumn>();
        private ContextMenuStrip headerMenu;

        public class FilterEventArgs : EventArgs
        {
            /// <summary>
            /// The filter about to be set on the data source; handlers may change it.
            /// </summary>
            public string FilterString { get; set; }
        }

        public event EventHandler<FilterEventArgs> FilterStringChanged;

        public bool FilterAndSortEnabled { get; set; }

        /// <summary>
        /// When set, FilterStringChanged runs before the filter reaches the data source, so a
        /// handler's change to FilterString is what gets applied.
        /// </summary>
        public bool FilterStringChangedInvokeBeforeDatasourceUpdate { get; set; } = true;

        public bool SortStringChangedInvokeBeforeDatasourceUpdate { get; set; } = true;

        public void SetDoubleBuffered()
        {
            DoubleBuffered = true;
        }

        public void DisableFilterAndSort(DataGridViewColumn column)
        {
            disabledColumns.Add(column);
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        /// <summary>
        /// Removes every column filter and the sort, and applies both again.
        /// </summary>
        public void CleanFilterAndSort()
        {
            filters.Clear();
            SetSort(null, SortOrder.None);
            TriggerFilterStringChanged();
        }

        /// <summary>
        /// Applies the current filter again, through FilterStringChanged.
        /// </summary>
        public void TriggerFilterStringChanged()
        {
            var e = new FilterEventArgs
            {
                // A filter "x" on Name gives (Convert([Name], 'System.String') LIKE '%x%'); the LIKE wildcards and
                // quotes in the text are escaped, and the filters of several columns are joined with AND.
                FilterString = string.Join(" AND ", filters.Select(f =>
                    $"(Convert([{f.Key.DataPropertyName}], 'System.String') LIKE '%{Regex.Replace(f.Value, @"[\[\]*%]", "[$0]").Replace("'", "''")}%')"))
            };
            RaiseAndApply(FilterStringChanged, e, FilterStringChangedInvokeBeforeDatasourceUpdate, source => source.Filter = e.FilterString);
        }

        private void SetSort(DataGridViewColumn column, SortOrder order)
        {
            foreach (DataGridViewColumn c in Columns)
            {
                c.HeaderCell.SortGlyphDirection = c == column ? order : SortOrder.None;
            }
            string sort = column == null ? "" : $"{column.DataPropertyName} {(order == SortOrder.Ascending ? "ASC" : "DESC")}";
            RaiseAndApply(null, EventArgs.Empty, true, source => source.Sort = sort);
        }

        /// <summary>
        /// Raises the event before or after the change reaches the BindingSource data source.
        /// </summary>
        private void RaiseAndApply<T>(EventHandler<T> changed, T e, bool invokeBefore, Action<BindingSource> apply) where T : EventArgs
        {
            if (invokeBefore)
            {
                changed?.Invoke(this, e);
            }
            if (DataSource is BindingSource source)
            {
                apply(source);
                OnDataBindingComplete(new DataGridViewBindingCompleteEventArgs(ListChangedType.Reset));
            }
            if (!invokeBefore)
            {
                changed?.Invoke(this, e);
            }
        }

        private void SetFilter(DataGridViewColumn column, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                filters.Remove(column);
            }
            else
            {
                filters[column] = text;
            }
            TriggerFilterStringChanged();
        }

        /// <summary>
        /// Asks for the text the column's values must contain; an empty text removes the filter.
        /// </summary>
        private void AskFilter(DataGridViewColumn column)
        {
            string current;
            filters.TryGetValue(column, out current);
            using (var dialog = new Form { Text = "Filter " + column.HeaderText, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(260, 64) })
            {
                var text = new TextBox { Text = current, Left = 8, Top = 8, Width = 244 };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 96, Top = 34 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 177, Top = 34 };
                dialog.Controls.AddRange(new Control[] { text, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SetFilter(column, text.Text);
                }
            }
        }

        protected override void OnColumnAdded(DataGridViewColumnEventArgs e)
        {
            base.OnColumnAdded(e);
            if (e.Column.CellTemplate?.GetType() == typeof(DataGridViewTextBoxCell))
            {
                e.Column.CellTemplate = new TextBoxCell();
            }
            // The grid sorts its columns itself, through the data source's sort string.
            if (FilterAndSortEnabled && e.Column.SortMode == DataGridViewColumnSortMode.Automatic)
            {
                e.Column.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            DataGridViewColumn column = Columns[e.ColumnIndex];
            if (!FilterAndSortEnabled || e.Button != MouseButtons.Left || disabledColumns.Contains(column) || string.IsNullOrEmpty(column.DataPropertyName))
            {
                return;
            }

            headerMenu?.Dispose();
            headerMenu = new ContextMenuStrip();
            headerMenu.Items.Add("Sort ascending", null, (s, a) => SetSort(column, SortOrder.Ascending));
            headerMenu.Items.Add("Sort descending", null, (s, a) => SetSort(column, SortOrder.Descending));
            headerMenu.Items.Add(new ToolStripSeparator());
            headerMenu.Items.Add("Filter...", null, (s, a) => AskFilter(column));
            headerMenu.Items.Add("Clear filter", null, (s, a) => SetFilter(column, null));
            headerMenu.Show(this, GetCellDisplayRectangle(e.ColumnIndex, -1, false).Left, ColumnHeadersHeight);
        }

        /// <summary>
        /// Text cell that keeps the typed text through the parse, so CellValidating sees the text, and converts it
        /// when the value is stored: through CellParsing, else with the column type's converter.
        /// </summary>
        private sealed class TextBoxCell : DataGridViewTextBoxCell
        {
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                return formattedValue;
            }

            protected override bool SetValue(int rowIndex, object value)
            {
                // Mono gives its cells no value type of their own; the bound column has it.
                Type type = OwningColumn?.ValueType ?? ValueType;
                if (value is string text && type != typeof(string))
                {
                    var e = new DataGridViewCellParsingEventArgs(rowIndex, ColumnIndex, text, type, InheritedStyle);
                    ((AdvancedDataGridView)DataGridView).OnCellParsing(e);
                    value = e.ParsingApplied ? e.Value : base.ParseFormattedValue(e.Value, InheritedStyle, null, null);
                }
                return base.SetValue(rowIndex, value);
            }
        }
    }
}
