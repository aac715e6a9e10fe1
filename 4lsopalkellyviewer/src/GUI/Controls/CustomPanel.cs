/*
 * Paints the panel background, darkens it with translucent black and frames it with a darker
 * one-pixel border.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _4lsopalkellyviewer.GUI.Controls
{
    class CustomPanel : Panel
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            using (SolidBrush overlayBrush = new SolidBrush(Color.FromArgb(50, 0, 0, 0)))
            using (Pen pen = new Pen(new SolidBrush(Color.FromArgb(150, 0, 0, 0))))
            {
                e.Graphics.FillRectangle(overlayBrush, ClientRectangle);
                // Subtracting one from width and height keeps the right and bottom lines inside
                // the client area.
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            Invalidate();
            base.OnResize(eventargs);
        }
    }
}
