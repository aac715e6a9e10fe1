/*
 * A borderless, centered dark form that shows a busy animation and a centered text message, with
 * an optional Cancel button. Loading the form starts the animation and closing it stops it. Paint
 * draws a two-tone inset border using the shared palette and the current message; setting
 * TextMessage repaints it. Pressing Cancel disables the button and raises CancelationRequested,
 * and the button is enabled again the next time the form is activated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralveto.Controls
{
    public partial class ProcessNotificationForm : Form
    {
        /// <summary>
        /// Drawn until TextMessage is set.
        /// </summary>
        private string msg = "Busy...";

        public string TextMessage
        {
            get
            {
                return msg;
            }
            set
            {
                msg = value;
                // Invalidate schedules a repaint, so the new text appears on the next Paint
                // without further calls.
                this.Invalidate();
            }
        }

        public event EventHandler<EventArgs> CancelationRequested;

        public ProcessNotificationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Cancel button stays hidden and unwired unless true is passed, so
        /// CancelationRequested can only fire from forms built this way.
        /// </summary>
        public ProcessNotificationForm(bool showCancelButton) : this()
        {
            if (showCancelButton)
            {
                btnCancel.Visible = true;
                btnCancel.Click += new EventHandler(BtnCancel_Click);
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Disabling first means further clicks are ignored until Activated enables the button
            // again, so handlers see one request per activation.
            btnCancel.Enabled = false;
            CancelationRequested?.Invoke(this, EventArgs.Empty);
        }

        private void ProcessNotification_Load(object sender, EventArgs e)
        {
            animationCtrl.StartAnimation();
        }

        private void ProcessNotification_FormClosing(object sender, FormClosingEventArgs e)
        {
            animationCtrl.StopAnimation();
        }

        private void ProcessNotification_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rect = this.ClientRectangle;
            // With the designer's 482 x 212 client size, the rectangle becomes (10, 10, 462, 192),
            // then (11, 11, 460, 190) after the inner inflate.
            rect.Inflate(-10, -10);

            //create pens to draw basic rectangles with complementary borders simulating 3d effect
            using (Pen darkPen = new Pen(ThemePalette.Singleton.DarkBorderColor))
            using (Pen lightPen = new Pen(ThemePalette.Singleton.LightBorderColor))
            {
                e.Graphics.DrawRectangle(darkPen, rect);
                rect.Inflate(-1, -1);
                e.Graphics.DrawRectangle(lightPen, rect);

                //calculate the text size so it is always centered
                float heightText = e.Graphics.MeasureString(msg, this.Font).Height;

                //draw the text
                using (StringFormat stringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    // The text band spans the full client width and ends 50 pixels above the inner
                    // border's bottom: with bottom 201 and a 19-pixel text height, Y = 201 - 19 -
                    // 50 = 132.
                    e.Graphics.DrawString(msg, this.Font, System.Drawing.Brushes.DarkOrange, new RectangleF { X = 0, Y = rect.Bottom - heightText - 50, Width = ClientRectangle.Width, Height = heightText }, stringFormat);
                }
            }
        }

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ProcessNotificationForm_Activated(object sender, EventArgs e)
        {
            // Re-enables a Cancel button that a previous click disabled.
            btnCancel.Enabled = true;
        }
    }
}
