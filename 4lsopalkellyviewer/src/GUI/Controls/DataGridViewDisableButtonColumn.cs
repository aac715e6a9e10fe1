using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI.Controls
{
    public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
    {
        public DataGridViewDisableButtonColumn()
        {
            // New cells in this column are built from a DataGridViewDisableButtonCell template
            // instead of the default button cell.
            this.CellTemplate = new DataGridViewDisableButtonCell();
        }
    }
}
