using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralveto.Controls
{
    /// <summary>
    /// A spinning ring of dots that shows work in progress while its animation runs.
    /// </summary>
    public class BusyNotificationControl : UserControl
    {
        private const int DotCount = 8;
        private readonly Timer timer = new Timer { Interval = 100 };
        private int step;

        public BusyNotificationControl()
        {
            this.DoubleBuffered = true;
            timer.Tick += (s, e) => { step = (step + 1) % DotCount; this.Invalidate(); };
        }

        public void StartAnimation() => timer.Start();

        public void StopAnimation() => timer.Stop();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float radius = Math.Min(this.Width, this.Height) / 2f;
            float dot = radius / 4f;
            for (int i = 0; i < DotCount; i++)
            {
                double angle = 2 * Math.PI * i / DotCount;
                int alpha = 255 * (1 + (i - step + DotCount) % DotCount) / DotCount;
                using (Brush brush = new SolidBrush(Color.FromArgb(alpha, this.ForeColor)))
                {
                    e.Graphics.FillEllipse(brush, radius + (float)Math.Cos(angle) * (radius - dot) - dot / 2,
                        radius + (float)Math.Sin(angle) * (radius - dot) - dot / 2, dot, dot);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
