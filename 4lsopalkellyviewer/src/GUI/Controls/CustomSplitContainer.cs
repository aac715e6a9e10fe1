/*
 * Frames both split panels with a black one-pixel border. One shared Paint handler, attached in
 * the constructor, takes the panel from the sender and draws the border each time that panel
 * paints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI.Controls
{
    class CustomSplitContainer : SplitContainer
    {
        public CustomSplitContainer()
        {
            this.Panel1.Paint += new PaintEventHandler(Panel_Paint);
            this.Panel2.Paint += new PaintEventHandler(Panel_Paint);
        }

        private void Panel_Paint(object sender, PaintEventArgs e)
        {
            // The border follows the panel's edge; a partial repaint is clipped to it.
            ControlPaint.DrawBorder(e.Graphics, ((Control)sender).ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            Invalidate();
            base.OnResize(eventargs);
        }
    }
}
