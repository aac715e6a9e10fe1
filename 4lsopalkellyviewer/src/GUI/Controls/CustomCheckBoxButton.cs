/*
 * Draws a check box as a flat square button with a theme-coloured bevel, a hover bar along its top
 * and an optional image. The mouse and check handlers only set the hover flag or the raised/sunken
 * state and invalidate. The Paint handler then draws everything from those fields. The handlers
 * are attached in InitializeComponent, which the constructor must call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ralveto.Controls;

namespace _4lsopalkellyviewer.GUI.Controls
{
    [DefaultEvent("CheckedChanged")]
    public class CustomCheckBoxButton : CheckBox
    {
        /// <summary>
        /// Sunken goes with Checked being true and Risen with false, so the field starts Risen to
        /// match an unchecked box.
        /// </summary>
        private enum ButtomState : byte
        {
            Sunken = 0x00,
            Risen = 0x01,
        }
        ButtomState state = ButtomState.Risen;
        bool isHovering = false;
        private Image img;
        private Image imgChecked;
        private System.ComponentModel.IContainer components;

        public CustomCheckBoxButton()
        {
            this.InitializeComponent();
            // With UserPaint the control paints itself, double buffering hides the overlapping
            // draws, and ResizeRedraw repaints the whole face after a size change.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint |
                          ControlStyles.OptimizedDoubleBuffer, true);
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        public Image Image
        {
            get { return this.img; }
            set
            {
                // Invalidating makes the next paint read the new field.
                this.img = value;
                this.Invalidate();
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(null)]
        public Image ImageChecked
        {
            get { return this.imgChecked; }
            set
            {
                this.imgChecked = value;
                this.Invalidate();
            }
        }

        private void CustomCheckBoxButton_MouseEnter(object sender, EventArgs e)
        {
            isHovering = true;
            this.Invalidate();
        }

        private void CustomCheckBoxButton_MouseLeave(object sender, EventArgs e)
        {
            isHovering = false;
            this.Invalidate();
        }

        private void CustomCheckBoxButton_CheckedChanged(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked == false)
                this.state = ButtomState.Risen;
            else
                this.state = ButtomState.Sunken;

            Invalidate();
        }

        private void CustomCheckBoxButton_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // A 3-pixel line is overdrawn by a 2-pixel line on the same row in a second colour, so
            // only a thin edge of the first colour shows.
            if (isHovering)
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    using (Pen pen = new Pen(ThemePalette.Singleton.NormalHightlight))
                    {
                        pen.Width = 3;
                        e.Graphics.DrawLine(pen, 3, 3, Width - 3, 3);

                        pen.Width = 2;
                        pen.Color = ThemePalette.Singleton.ComplementaryHighlight;
                        e.Graphics.DrawLine(pen, 3, 3, Width - 3, 3);
                    }
                }
            }

            using (Pen lightPen = new Pen(ThemePalette.Singleton.LightBorderColor))
            {
                using (Pen darkPen = new Pen(ThemePalette.Singleton.DarkBorderColor))
                {
                    switch (state)
                    {
                        // Risen puts the dark frame 1 px in and the light frame 2 px in, then
                        // moves rect back to 1 px in as the base for the image box.
                        case ButtomState.Risen:
                            rect.Inflate(-1, -1);
                            e.Graphics.DrawRectangle(darkPen, rect);

                            rect.Inflate(-1, -1);
                            e.Graphics.DrawRectangle(lightPen, rect);

                            rect.Inflate(1, 1);

                            break;
                        // Sunken puts the dark frame on the edge and the light frame 1 px in, and
                        // leaves rect 2 px in, so the image sits one pixel deeper and looks
                        // pressed.
                        case ButtomState.Sunken:
                            e.Graphics.DrawRectangle(darkPen, rect);
                            rect.Inflate(-1, -1);
                            e.Graphics.DrawRectangle(lightPen, rect);

                            rect.Inflate(-1, -1);

                            break;
                    }
                }
            }

            if (img != null)
            {
                // Each side shrinks by 17.5% of the size, truncated. On 64 x 64 that is 11 px, so
                // a risen image lands at (12,12) 40 x 40 and a sunken one at (13,13) 38 x 38.
                // Nothing is drawn without Image, even when ImageChecked is set.
                rect.Inflate((int)(Width * -0.175), (int)(Height * -0.175));
                // When checked, ImageChecked is drawn, or Image while no ImageChecked is set.
                e.Graphics.DrawImage(((CheckBox)sender).Checked == true ? imgChecked ?? img : img, rect);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The flat button look with transparent hover and press colours leaves all visual feedback
        /// to the Paint handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CustomCheckBoxButton
            // 
            this.Appearance = Appearance.Button;
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.Name = "CustomCheckBoxButton";
            this.Size = new Size(64, 64);

            this.Paint += new PaintEventHandler(this.CustomCheckBoxButton_Paint);
            this.MouseEnter += new EventHandler(this.CustomCheckBoxButton_MouseEnter);
            this.MouseLeave += new EventHandler(this.CustomCheckBoxButton_MouseLeave);
            this.CheckedChanged += new EventHandler(this.CustomCheckBoxButton_CheckedChanged);
            this.ResumeLayout(false);
        }
    }
}
