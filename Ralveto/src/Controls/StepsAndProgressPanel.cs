/*
 * A panel that shows an ordered list of named steps as status icons with numbered labels along a
 * dotted line, laid out horizontally or vertically. Setting Tests records the names with every
 * status Pending; Draw or a size change then rebuilds the header, icons and labels as child
 * controls. ShowStartTest and ShowFinishTest change one step's status and icon, and
 * currentTestIndex tracks which step ShowStartTest expects next. The testsControl and pictures
 * lists are index-aligned, so a rebuild must happen after Tests is set and before any Show call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel;

namespace Ralveto.Controls
{
    public class StepsAndProgressPanel : Panel
    {
        /// <summary>
        /// Each step's status decides its icon; RestoreIconsAndLabelsState maps every value to an
        /// image.
        /// </summary>
        private enum StepStatus
        {
            Working,
            Success,
            Fail,
            Pending
        }

        /// <summary>
        /// X of the icons in vertical layout; lineY is their Y in horizontal layout.
        /// </summary>
        private int lineX = 15;
        private int lineY = 30;
        private int iconSize = 18;
        private List<PictureBox> pictures = new List<PictureBox>();
        /// <summary>
        /// Tuples are immutable, so every status change replaces the whole entry at its index.
        /// </summary>
        private List<Tuple<string, StepStatus>> testsControl = new List<Tuple<string, StepStatus>>();
        private int spaceBetweenElements;
        /// <summary>
        /// Width kept free at the far end for the last label; it also caps that label's width.
        /// </summary>
        private int lastElementPadding = 80;
        private int initialOffset = 10;
        /// <summary>
        /// Index of the step that ShowStartTest will accept; ShowFinishTest moves it past the
        /// finished step.
        /// </summary>
        private int currentTestIndex = 0;

        /// <summary>
        /// The getter returns a new list of names. The setter does not rebuild icons or reset
        /// currentTestIndex, so Draw or Reset is needed afterwards.
        /// </summary>
        public List<string> Tests
        {
            get
            {
                List<string> ret = new List<string>();

                for (int i = 0; i < testsControl.Count; i++)
                {
                    ret.Add(testsControl[i].Item1);
                }

                return ret;
            }
            set
            {
                testsControl.Clear();

                for (int i = 0; i < value.Count; i++)
                {
                    testsControl.Add(new Tuple<string, StepStatus>(value[i], StepStatus.Pending));
                }
            }
        }

        private string header = "Test Progress:";
        /// <summary>
        /// Header, DisplayOrientation and TextColor are read only while rebuilding, so changes show
        /// after the next Draw or resize.
        /// </summary>
        [Browsable(true)]
        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        private System.Windows.Forms.Orientation displayOrientation = Orientation.Horizontal;
        [Browsable(true)]
        public System.Windows.Forms.Orientation DisplayOrientation
        {
            get { return displayOrientation; }
            set { displayOrientation = value; }
        }

        private Color textColor = Color.WhiteSmoke;
        [Browsable(true)]
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        public StepsAndProgressPanel()
        {
            this.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Only the step at currentTestIndex can be started, and only by its exact name; any other
        /// name is ignored and the index is not advanced here.
        /// </summary>
        public void ShowStartTest(string test)
        {
            if (testsControl[currentTestIndex]?.Item1.Equals(test) ?? false)
            {
                pictures[currentTestIndex].Image = Properties.Resources.step_working;
                testsControl[currentTestIndex] = new Tuple<string, StepStatus>(testsControl[currentTestIndex].Item1, StepStatus.Working);
            }
        }

        public void ShowFinishTest(string test, bool? pass)
        {
            // The first step with this name that is in the Working state is finished; if none is
            // Working the call does nothing.
            var testItem = testsControl.FirstOrDefault(x => x.Item1 == test && x.Item2.Equals(StepStatus.Working));

            if (testItem == null)
            {
                return;
            }

            currentTestIndex = testsControl.IndexOf(testItem);

            if (testsControl[currentTestIndex].Item1.Equals(test))
            {
                // A null result returns the step to Pending instead of marking it passed or
                // failed.
                if (!pass.HasValue)
                {
                    pictures[currentTestIndex].Image = Properties.Resources.step_pending;
                    testsControl[currentTestIndex] = new Tuple<string, StepStatus>(testsControl[currentTestIndex].Item1, StepStatus.Pending);
                }
                else
                {
                    pictures[currentTestIndex].Image = pass.Value ? Properties.Resources.step_pass : Properties.Resources.step_failed;
                    testsControl[currentTestIndex] = pass.Value ? new Tuple<string, StepStatus>(testsControl[currentTestIndex].Item1, StepStatus.Success) : new Tuple<string, StepStatus>(testsControl[currentTestIndex].Item1, StepStatus.Fail);
                }
                // Example with steps A, B, C: starting A sets it Working; finishing A with true
                // marks it Success and moves the index to 1, so ShowStartTest("B") is accepted
                // next.
                currentTestIndex++;
            }
        }

        /// <summary>
        /// Keeps the step names and clears only their state, so the same list can run again from
        /// the first step.
        /// </summary>
        public void Reset()
        {
            foreach (var picture in pictures)
            {
                picture.Image = Properties.Resources.step_pending;
            }

            SetTestControl();

            this.currentTestIndex = 0;
        }

        private void SetTestControl()
        {
            for (int i = 0; i < testsControl.Count; i++)
            {
                testsControl[i] = new Tuple<string, StepStatus>(testsControl[i].Item1, StepStatus.Pending);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The progress line is drawn through CreateGraphics in DrawProgressLine rather than on
            // e.Graphics.
            DrawProgressLine();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Positions depend on Width and Height, so a resize rebuilds every child; the new
            // icons start Pending, so the stored statuses are then applied to them.
            DrawIconsAndLabels();
            RestoreIconsAndLabelsState();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            //Draw background
            using (var backBrush = new SolidBrush(Color.FromArgb(50, 0, 0, 0)))
            {
                // Alpha 50 of 255 gives a faint dark tint over the Transparent BackColor.
                e.Graphics.FillRectangle(backBrush, this.ClientRectangle);
            }

            //Draw border
            using (var pen = new Pen(Color.FromArgb(150, 0, 0, 0)))
            {
                // Width - 1 and Height - 1 keep the right and bottom edges inside the client area.
                e.Graphics.DrawRectangle(pen, 0, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
            }
        }

        private void RestoreIconsAndLabelsState()
        {
            // Relies on pictures[i] belonging to testsControl[i], which holds because icons are
            // added one per entry in order.
            for (int i = 0; i < testsControl.Count; i++)
            {
                switch (testsControl[i].Item2)
                {
                    case StepStatus.Working:
                        pictures[i].Image = Properties.Resources.step_working;                       
                        break;
                    case StepStatus.Success:
                        pictures[i].Image = Properties.Resources.step_pass;
                        break;
                    case StepStatus.Fail:
                        pictures[i].Image = Properties.Resources.step_failed;
                        break;
                    case StepStatus.Pending:
                        pictures[i].Image = Properties.Resources.step_pending;
                        break;
                }
            }
        }

        public void Draw()
        {
            // Unlike a resize, this leaves every icon showing the pending image whatever the
            // stored status is.
            DrawIconsAndLabels();
        }

        private void DrawIconsAndLabels()
        {
            // The old header, icons and labels are disposed, with the fonts the step labels own.
            foreach (Control control in this.Controls.Cast<Control>().ToList())
            {
                control.Dispose();
                // The header label uses the panel's own Font, so only the step labels' fonts are
                // disposed.
                if (control is System.Windows.Forms.Label && control != headerLabel)
                    control.Font.Dispose();
            }

            this.Controls.Clear();
            // Cleared together with Controls so the rebuilt icons line up with testsControl from
            // index 0.
            pictures.Clear();

            // Created first because the vertical icon and label positions read the header's
            // location and height.
            DrawHeaderLabel();

            if (testsControl.Count > 1)
            {
                if (DisplayOrientation.Equals(Orientation.Horizontal))
                {
                    // Example: Width 500 and 4 steps give (500 - 10 - 80) / 3 = 136, so icons sit
                    // at x = 10, 146, 282 and 418, and the last label fits in the final 80 pixels.
                    spaceBetweenElements = (this.Width - initialOffset - lastElementPadding) / (testsControl.Count - 1);
                }
                else
                {
                    // Example: Height 300 and 4 steps give (300 - 10 - 50) / 3 = 80 pixels between
                    // rows.
                    spaceBetweenElements = (this.Height - initialOffset - 50) / (testsControl.Count - 1);
                }
            }
            else
            {
                // With one step or none, Count - 1 would be zero, so the spacing is 0 and no
                // division happens.
                spaceBetweenElements = 0;
            }
            for (int i = 0; i < testsControl.Count; i++)
            {
                pictures.Add(GetIcon(i));
                this.Controls.Add(pictures[i]);      
                // The step name is stored in Tag for the hover tooltip; the header label gets no
                // Tag.
                this.Controls[this.Controls.Count - 1].Tag = testsControl[i].Item1;

                this.Controls.Add(GetLabel(i));
                this.Controls[this.Controls.Count - 1].Tag = testsControl[i].Item1;
            }

            foreach (var item in this.Controls)
            {
                (item as Control).MouseHover += new EventHandler(StepsAndProgressPanel_MouseHover);
            }
        }

        private void StepsAndProgressPanel_MouseHover(object sender, EventArgs e)
        {
            try
            {
                // A new ToolTip is created on each hover; when the control has no Tag the
                // exception is swallowed and no tip is set.
                ToolTip t = new ToolTip();
                t.SetToolTip(sender as Control, (sender as Control).Tag.ToString());
            }
            catch
            {
            }
        }

        private void DrawProgressLine()
        {
            if (testsControl.Count == 0)
            {
                return;
            }

            using (Pen pen = new Pen(Color.LightSlateGray))
            using (Graphics graphics = this.CreateGraphics())
            {
                pen.DashStyle = DashStyle.Dot;

                if (DisplayOrientation.Equals(Orientation.Horizontal))
                {
                    // Drawn through the icons' vertical centre (30 + 9 = 39); with Width 500 it
                    // runs from x 10 to 430, just past the last icon's centre at 427.
                    graphics.DrawLine(pen, new Point(initialOffset, lineY + iconSize / 2), new Point(this.Width + initialOffset - lastElementPadding, lineY + iconSize / 2));
                }
                else if (DisplayOrientation.Equals(Orientation.Vertical))
                {
                    // Runs at x = 24 through the icons' centres, starting 10 pixels below the
                    // header (or at initialOffset if lower) and ending 50 pixels above the panel's
                    // height plus that start.
                    graphics.DrawLine(pen, new Point(lineX + iconSize / 2, Math.Max(initialOffset, headerLabel.Location.Y + headerLabel.Height + 10)), new Point(lineX + iconSize / 2, this.Height + (Math.Max(initialOffset, headerLabel.Location.Y + headerLabel.Height + 10)) - 50));
                }
            }
        }

        private void DrawHeaderLabel()
        {
            headerLabel = new System.Windows.Forms.Label();
            // Horizontal layout puts the header at the top left with the icons below it; vertical
            // layout shifts it down by initialOffset instead.
            headerLabel.Location = this.DisplayOrientation.Equals(Orientation.Horizontal) ?
                   new Point(this.initialOffset, 4) :
                   new Point(4, this.initialOffset);
            headerLabel.Name = "lblTstHeader";
            headerLabel.Font = this.Font;
            headerLabel.Text = this.Header;
            headerLabel.ForeColor = this.TextColor;
            headerLabel.AutoSize = true;
            this.Controls.Add(headerLabel);
        }

        private System.Windows.Forms.Label headerLabel;

        private System.Windows.Forms.Label GetLabel(int position)
        {
            var lbl = new System.Windows.Forms.Label();
            // Horizontally the label sits under its icon (y = 30 + 18 = 48); vertically it sits
            // right of the icon at x = 33, 2 pixels lower than the icon.
            lbl.Location = this.DisplayOrientation.Equals(Orientation.Horizontal) ?
                   new Point(this.initialOffset + (position * this.spaceBetweenElements), this.lineY + this.iconSize) :
                   new Point(this.lineX + this.iconSize, Math.Max(initialOffset, headerLabel.Location.Y + headerLabel.Height + 12) + position * this.spaceBetweenElements);
            lbl.Name = "lblTst" + testsControl[position].Item1;
            lbl.Text = $"{position + 1}.{testsControl[position].Item1}";
            // Each label gets its own Font, which DrawIconsAndLabels disposes on the next rebuild.
            lbl.Font = new Font("Calibri", 7.7f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lbl.ForeColor = this.TextColor;

            if (position == testsControl.Count - 1)
            {
                // Height 12 keeps labels on one line; horizontally a label is no wider than the
                // gap to the next icon, or the end padding for the last one.
                lbl.MaximumSize = this.DisplayOrientation.Equals(Orientation.Horizontal) ?
                    new Size(this.lastElementPadding, 12) :
                    new Size(this.Width - this.lineY + this.iconSize, 12);
            }
            else
            {
                lbl.MaximumSize = this.DisplayOrientation.Equals(Orientation.Horizontal) ?
                    new Size(this.spaceBetweenElements, 12) :
                    new Size(this.Width - this.lineY + this.iconSize, 12);
            }

            return lbl;
        }

        private PictureBox GetIcon(int position)
        {
            // Placed with the same spacing as its label; vertically 2 pixels above the label, so
            // the line passes through the icon centres.
            var pBox = new PictureBox()
            {
                BackColor = Color.Transparent,
                Location = this.DisplayOrientation.Equals(Orientation.Horizontal) ?
                    new Point(this.initialOffset + position * this.spaceBetweenElements, this.lineY) :
                    new Point(this.lineX, Math.Max(initialOffset, headerLabel.Location.Y + headerLabel.Height + 10) + position * this.spaceBetweenElements),
                Name = "pbProgress" + (position).ToString(),
                Size = new Size(iconSize, iconSize),
                SizeMode = PictureBoxSizeMode.CenterImage,
                Image = Properties.Resources.step_pending
            };

            return pBox;
        }
    }
}
