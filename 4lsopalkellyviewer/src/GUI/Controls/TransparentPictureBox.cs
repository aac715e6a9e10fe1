/*
 * Fakes transparency by painting onto its background the visible siblings that lie behind it and
 * overlap it, so a transparent image shows them.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _4lsopalkellyviewer.GUI.Controls
{
    public class TransparentPictureBox : PictureBox
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Graphics g = e.Graphics;
            if (this.Parent != null)
            {
                int index = this.Parent.Controls.GetChildIndex(this);
                // Higher child indexes sit lower in z-order, so the loop draws from the
                // bottom-most sibling up to the one just behind this control.
                for (int i = this.Parent.Controls.Count - 1; i > index; i--)
                {
                    Control c = this.Parent.Controls[i];
                    if (c.Bounds.IntersectsWith(this.Bounds) && c.Visible == true)
                    {
                        Bitmap bmp = new Bitmap(c.Width, c.Height, g);
                        c.DrawToBitmap(bmp, c.ClientRectangle);
                        // This moves the origin to the sibling's offset and then moves it back. A
                        // sibling at (10,20) and a box at (30,50) give an offset of (-20,-30).
                        g.TranslateTransform(c.Left - this.Left, c.Top - this.Top);
                        g.DrawImageUnscaled(bmp, Point.Empty);
                        g.TranslateTransform(this.Left - c.Left, this.Top - c.Top);
                        bmp.Dispose();
                    }
                }
            }
        }
    }
}
