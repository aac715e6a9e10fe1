using System.Drawing;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI.Controls
{
    /// <summary>
    /// Button cell that can be disabled: a disabled cell shows its text greyed out. Clicks still
    /// reach the grid, whose handlers check Enabled.
    /// </summary>
    public class DataGridViewDisableButtonCell : DataGridViewButtonCell
    {
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// The grid makes its cells by cloning the column's template, so Enabled is copied too.
        /// </summary>
        public override object Clone()
        {
            var cell = (DataGridViewDisableButtonCell)base.Clone();
            cell.Enabled = this.Enabled;
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (!this.Enabled)
                cellStyle = new DataGridViewCellStyle(cellStyle) { ForeColor = SystemColors.GrayText };
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }
    }
}
