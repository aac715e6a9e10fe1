/*
 * Adds a flag to the extended window style used when the handle is created, and paints nothing as
 * its background, so no fill is drawn behind child controls.
 */
using System.Windows.Forms;

namespace Ralveto.Controls
{
    class TransparentFlowLayoutPanel : FlowLayoutPanel
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams ret = base.CreateParams;
                ret.ExStyle |= 0x20;

                return ret;
            }
        }

        //empty background - not moving.
        protected override void OnPaintBackground(PaintEventArgs e) { }
    }
}
