/*
 * Carries a chart mouse press as event data: the button, the click count and a floating-point
 * position, which Location joins into one point.
 */
namespace Ralveto.Controls.Charting.Events
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class MouseDownCoordinatesEventArgs : EventArgs
    {
        public MouseDownCoordinatesEventArgs(MouseButtons button, int clicks, float x, float y)
        {
            this.Button = button;
            this.Clicks = clicks;
            this.X = x;
            this.Y = y;
        }

        public MouseButtons Button { get; }
        public int Clicks { get; }

        public float X { get; }

        public float Y { get; }

        /// <summary>
        /// Builds a new PointF from X and Y on each read, so it always matches them.
        /// </summary>
        public PointF Location
        {
            get { return new PointF(this.X, this.Y); }
        }
    }
}
