/*
 * Renders up to four X/Y point series as line plots inside a WinForms control, with a gradient
 * background, a title, axis labels and grid, optional mean and variance text and a cursor readout.
 * Callers pass data to a DrawCurve overload, which sets both axis ranges, stores the series and
 * forces an immediate repaint of the affected region. OnPaint first checks the clip bounds to
 * decide whether the border around chartArea needs drawing. It then renders both axes, whose
 * grid-painting event handlers here draw tick labels and grid lines, and maps each series from
 * data units to pixels in RenderCurve. chartArea is recomputed on resize and shared by all
 * drawing, invalidation and the mouse lookup, which reads the pixel points kept from the last
 * render.
 */
using Ralveto.Controls.Charting.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Ralveto.Controls.Charting
{
    /// <summary>
    /// Draws a curve in a control.
    /// </summary>
    public class FastPlot : Control
    {
        /// <summary>Padding between the client area and chart area</summary>        
        protected int graphPadding;
        /// <summary>Maximum padding between the client area and chart area</summary>        
        protected int graphMaxPadding;

        /// <summary>
        /// Color of the line chart.
        /// </summary>
        private Color[] seriesColors = { Color.Lime, Color.Tomato, Color.SkyBlue, Color.WhiteSmoke };
        /// <summary>
        /// Labels and the colors above are indexed by series position, so their four entries set
        /// the four-series limit checked in DrawCurve. The tuple overload overwrites entries in
        /// place, and the other overloads recreate both arrays with these defaults.
        /// </summary>
        private string[] seriesLabels = { "Line 1", "Line 2", "Line 3", "Line 4" };

        /// <summary>Horizontal axis used to draw the curve</summary>
        private Axis xAxis;

        /// <summary>Vertical axis used to draw the curve</summary>       
        private Axis yAxis;

        /// <summary>Brush secondary color used in the background</summary>               
        private Color altBackColor;

        /// <summary>Grid color</summary>              
        private Color gridClr;

        /// <summary>
        /// Band where the title is drawn. It is set only while the border is painted and is used by
        /// the Text setter to repaint just that strip, so it is empty until the first such paint.
        /// </summary>
        private RectangleF titleArea;
        /// <summary>
        /// Plot rectangle in client pixels, sized by UpdateChartArea on resize and temporarily by
        /// RenderToBitmap(int, int). Axes, grid, curve scaling, clipping and invalidation all read
        /// it.
        /// </summary>
        private RectangleF chartArea;
        /// <summary>
        /// Rectangles of the mean and variance text, rebuilt on each paint that draws them.
        /// DrawCurve invalidates both so the figures refresh even when only the chart area would
        /// otherwise be repainted.
        /// </summary>
        private RectangleF meanArea;
        private RectangleF varianceArea;

        /// <summary>
        /// Series in data units; null means nothing to draw. The single-series and enumerable
        /// overloads keep the caller's sequences, which are enumerated again on every paint, while
        /// the tuple overload stores copied lists.
        /// </summary>
        private IEnumerable<PointF>[] series;

        /// <summary>
        /// True when the current paint's clip reaches outside chartArea. Labels, title and the
        /// mouse readout are drawn only then, so repaints limited to the chart area skip them.
        /// </summary>
        private bool isBorderAreaInvalid;

        /// <summary>
        /// Pixel positions of the last series rendered by RenderCurve, in the same order as its
        /// data. GetValueForXPosition searches them to map a cursor column back to a data point.
        /// </summary>
        private PointF[] dataPoints;

        /// <summary>
        /// Data values of the point last found under the cursor, or (0, 0) when none matched. They
        /// are shown in the readout and passed with MouseDownCoordinates.
        /// </summary>
        private Tuple<float, float> lastMousePositionValues = new Tuple<float, float>(0, 0);

        /// <summary>
        /// Client pixel position of the cursor at that lookup, used to place the readout box.
        /// </summary>
        private Tuple<int, int> lastMouseCoordinates = new Tuple<int, int>(0, 0);

        /// <summary>Specify if it is necessary to update the graph X and Y axis position</summary>
        private bool showMouseXYPosition;

        /// <summary>
        /// Mean and variance are shown only when exactly one series is loaded, and are recomputed
        /// from series[0] on each paint.
        /// </summary>
        private bool showVariance;

        private bool showMean;

        /// <summary>
        /// Set by mouse move and hover and cleared on leave; DrawXYMousePosition draws nothing
        /// while it is false.
        /// </summary>
        private bool isMouseHover;

        /// <summary>
        /// Init the object, set to double buffer, define the default axis and scale limit.
        /// </summary>
        public FastPlot()
        {
            // No data until a DrawCurve overload runs; RenderCurve and the mouse handlers check
            // for null.
            series = null;

            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaintBackground and
            // OnPaint, and OptimizedDoubleBuffer draws them off-screen first. ResizeRedraw
            // repaints the whole control on every resize, because chartArea changes with size.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Defaults for the secondary gradient color and the grid color, matching the
            // DefaultValue attributes of their properties.
            altBackColor = SystemColors.Control;
            gridClr = Color.DimGray;

            // These match the DefaultValue attributes of GraphPadding and GraphMaxPadding;
            // UpdateChartArea clamps the chart margins between them.
            this.GraphPadding = 20;
            this.graphMaxPadding = 70;

            // Assigned through the properties so the grid-painting handlers get attached to both
            // axes.
            this.XAxis = new Axis(1, 0);
            this.YAxis = new Axis(0, -1);
        }

        #region "Properties"

        /// <summary>
        /// Background image, its layout and right-to-left are hidden from the designer and fixed:
        /// the getters return constants and the setters ignore the value. The background comes only
        /// from the gradient in OnPaintBackground.
        /// </summary>
        [Browsable(false)]
        public override Image BackgroundImage { get { return null; } set {; } }

        [Browsable(false)]
        public override ImageLayout BackgroundImageLayout { get { return ImageLayout.None; } set {; } }

        [Browsable(false)]
        new public RightToLeft RightToLeft { get { return RightToLeft.Inherit; } set {; } }

        /// <summary>
        /// Gets or sets the padding between the chart area and the client area.
        /// </summary>
        [DefaultValue(20)]
        [Category("Appearance"), Description("Graph Padding.")]
        [Browsable(true)]
        public int GraphPadding { get { return graphPadding; } set { graphPadding = value; } }

        /// <summary>
        /// Gets or sets the maximum padding between the chart area and the client area.
        /// </summary>
        [DefaultValue(70)]
        [Category("Appearance"), Description("Maximum Graph Padding.")]
        [Browsable(true)]
        public int GraphMaxPadding { get { return graphMaxPadding; } set { graphMaxPadding = value; } }

        /// <summary>
        /// Gets or sets the horizontal axis.
        /// </summary>
        [Category("Axes"), Description("Horizontal Axis.")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Axis XAxis
        {
            get { return xAxis; }
            set
            {
                // The old axis is detached first so it no longer calls into this control once
                // replaced.
                if (xAxis != null)
                    xAxis.OnGridPainting -= xAxis_OnGridPainting;

                xAxis = value;

                xAxis.OnGridPainting += xAxis_OnGridPainting;
            }
        }

        /// <summary>
        /// Gets or sets the vertical axis.
        /// </summary>
        [Category("Axes"), Description("Vertical Axis.")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Axis YAxis
        {
            get { return yAxis; }
            set
            {
                // Same detach-then-attach order as XAxis.
                if (yAxis != null)
                    yAxis.OnGridPainting -= yAxis_OnGridPainting;

                yAxis = value;

                yAxis.OnGridPainting += yAxis_OnGridPainting;
            }
        }

        /// <summary>
        /// Gets or sets the secondary color used in the background.
        /// </summary>
        [DefaultValue(typeof(SystemColors), "Control"), Category("Appearance"), Description("Secondary color used for drawing the background with gradient.")]
        [Browsable(true)]
        public Color AlternateBackColor { get { return altBackColor; } set { altBackColor = value; } }

        /// <summary>
        /// Gets or sets the grid color.
        /// </summary>
        [DefaultValue(typeof(Color), "DimGray"), Category("Appearance"), Description("Grid color.")]
        [Browsable(true)]
        public Color GridColor { get { return gridClr; } set { gridClr = value; } }

        /// <summary>
        /// Gets or sets to update mouse X and Y position or not
        /// </summary>
        [DefaultValue(false), Category("Appearance"), Description("Show the value of X and Y axis when moving mouse over image.")]
        [Browsable(true)]
        public bool ShowMouseXYPosition { get { return showMouseXYPosition; } set { showMouseXYPosition = value; } }

        /// <summary>
        /// Read on each paint; changing it does not trigger a repaint by itself.
        /// </summary>
        [DefaultValue(false), Category("Appearance"), Description("Show the variance for the current plot")]
        [Browsable(true)]
        public bool ShowVariance { get { return showVariance; } set { showVariance = value; } }

        [DefaultValue(false), Category("Appearance"), Description("Show the mean for the current plot")]
        [Browsable(true)]
        public bool ShowMean { get { return showMean; } set { showMean = value; } }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Only the title strip is repainted, and only when the text actually changes;
                // titleArea is empty until the border has been painted once.
                if (base.Text != value)
                {
                    base.Text = value;
                    Invalidate(new Region(titleArea));
                }
            }
        }

        #endregion

        #region "Events"
        /// <summary>
        /// Event raised after the control is painted
        /// </summary>
        [Category("Events"), Description("Event raised after the Chart is painted.")]
        public event EventHandler ChartPainted;

        /// <summary>
        /// Raised from OnMouseDown for every button press, carrying the button, the click count and
        /// the data values last found under the cursor by OnMouseMove.
        /// </summary>
        [Category("Events"), Description("Event raised after double click in the Chart.")]
        public event MouseDownCoordinatesEventHandler MouseDownCoordinates;
        #endregion

        #region "Event handlers"

        /// <summary>
        /// Draws one X tick's label and vertical grid line at the position supplied by the axis,
        /// using the Graphics, pen and brush in the event args.
        /// </summary>
        private void xAxis_OnGridPainting(object sender, AxisGridPaintEventArgs e)
        {
            // Pixel spacing between ticks; for example, a 400 px chart with 10 divisions gives 40
            // px.
            float gridWidth = this.chartArea.Width / this.xAxis.NumberOfDivision;

            // Labels lie outside the chart area, so they are drawn only when the paint covers the
            // border.
            if (this.isBorderAreaInvalid) // Optimization...
            {
                // Draw the labels. A area is defined: 
                // X = position X - half distance of two values
                // Y = Position Y
                // Width = distance between the values
                // Height = 40
                // Draw the label in the middle of the created rectangle
                RectangleF r = new RectangleF(e.Position.X - gridWidth / 2, e.Position.Y, gridWidth, 40);

                using (Font f = new Font(this.Font.FontFamily, this.Font.SizeInPoints))
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    e.Graphics.DrawString(e.Label, f, e.Brush, r, stringFormat);
                }
            }

            // With 40 px spacing, the tick at chartArea.Left fails the Left + 20 test and gets no
            // grid line, while the one at Left + 40 passes.
            if (e.Position.X > (this.chartArea.Left + gridWidth / 2)) // Draw the line except the first one
            {
                // The pen belongs to the event args, so its color is switched to the grid color
                // and then restored, leaving it as the axis supplied it.
                Color bckpColor = e.Pen.Color;
                e.Pen.Color = this.gridClr;

                // Draw a gray grid line
                e.Graphics.DrawLine(e.Pen, e.Position.X, e.Position.Y, e.Position.X, this.chartArea.Top);

                e.Pen.Color = bckpColor;
            }
        }

        /// <summary>
        /// Y counterpart: draws a label to the left of the chart and a horizontal grid line for
        /// each tick.
        /// </summary>
        private void yAxis_OnGridPainting(object sender, AxisGridPaintEventArgs e)
        {
            // Pixel spacing between ticks; for example, 300 px over 5 divisions gives 60 px.
            float gridHeight = this.chartArea.Height / this.yAxis.NumberOfDivision;

            if (this.isBorderAreaInvalid) // Optimization...
            {
                // Draw the labels. A area is defined: 
                // X = position X - client area X position - padding, this moves the strings to the left, in other words, it moves it 
                //      outside the drawing area
                // Y = Position Y - half distance of two values
                // Width = 40
                // Height = distance between the values
                // Draw the label in the middle of the created rectangle
                RectangleF r = new RectangleF(e.Position.X - this.chartArea.Left + this.graphPadding, e.Position.Y - gridHeight / 2, this.chartArea.Left - this.graphPadding, gridHeight);

                using (Font f = new Font(this.Font.FontFamily, this.Font.SizeInPoints))
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    e.Graphics.DrawString(e.Label, f, e.Brush, r, stringFormat);
                }
            }

            // The tick at chartArea.Bottom fails this test and gets no horizontal line; ticks a
            // full step higher pass.
            if (e.Position.Y < (this.chartArea.Bottom - gridHeight / 2)) // Draw the line except the first one
            {
                Color bckpColor = e.Pen.Color;
                e.Pen.Color = this.gridClr;

                // Draw a gray grid line
                e.Graphics.DrawLine(e.Pen, e.Position.X, e.Position.Y, this.chartArea.Right, e.Position.Y);

                e.Pen.Color = bckpColor;
            }
        }
        #endregion

        #region "Drawing"
        /// <summary>
        /// Draws Text right-aligned in the band above the chart area and records that band in
        /// titleArea for the Text setter.
        /// </summary>
        private void DrawChartTitle(Graphics gUnit)
        {
            if (isBorderAreaInvalid == false)
            {
                return;
            }
            // The band runs from graphPadding below the top down to the chart's top edge; for
            // example, y 20 to 60 with padding 20 and chart top 60.
            titleArea = new RectangleF(chartArea.Left, ClientRectangle.Top + graphPadding, chartArea.Width, chartArea.Top - graphPadding);

            using (Brush brush = new SolidBrush(this.ForeColor))
            using (StringFormat stringFormat = new StringFormat())
            {
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Alignment = StringAlignment.Far;

                gUnit.DrawString(this.Text, this.Font, brush, titleArea, stringFormat);

            }
        }

        /// <summary>
        /// Writes the mean of series[0]'s Y values in a 300 px box at the chart's left, starting 5
        /// px above graphPadding. OnPaint calls it only when exactly one series is loaded.
        /// </summary>
        private void DrawMean(Graphics gUnit)
        {
            var values = series[0];
            meanArea = new RectangleF(chartArea.Left, ClientRectangle.Top + (graphPadding - 5), 300, chartArea.Top - graphPadding);

            using (Brush brush = new SolidBrush(this.ForeColor))
            using (StringFormat stringFormat = new StringFormat())
            {
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Alignment = StringAlignment.Near;
                // A null series prints 0.
                float mean = values != null ? values.Average(c => c.Y) : 0;
                gUnit.DrawString($"Mean Y: {mean:0.000}", this.Font, brush, meanArea, stringFormat);

            }
        }

        /// <summary>
        /// Same layout for the sample variance from GetVariance, placed 10 px below graphPadding.
        /// </summary>
        private void DrawVariance(Graphics gUnit)
        {
            var values = series[0];
            varianceArea = new RectangleF(chartArea.Left, ClientRectangle.Top + graphPadding + 10, 300, chartArea.Top - graphPadding);

            using (Brush brush = new SolidBrush(this.ForeColor))
            using (StringFormat stringFormat = new StringFormat())
            {
                stringFormat.LineAlignment = StringAlignment.Center;
                stringFormat.Alignment = StringAlignment.Near;
                double variance = values != null ? GetVariance() : 0;
                gUnit.DrawString($"Variance Y: {variance:0.000}", this.Font, brush, varianceArea, stringFormat);
            }
        }

        /// <summary>
        /// Legend for multiple series: for each series, a 15 px stroke in its color followed by its
        /// label, in rows 10 px apart from graphPadding down, at the chart's left edge.
        /// </summary>
        private void DrawLabels(Graphics gUnit)
        {
            // More than four series would overrun seriesColors and seriesLabels; the DrawCurve
            // overloads reject such counts.
            for(int i = 0; i < series.Count(); i++)
            {
                using (Pen pen = new Pen(seriesColors[i]))
                using (Brush brush = new SolidBrush(this.ForeColor))
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.Alignment = StringAlignment.Near;
                    gUnit.DrawLine(pen, new PointF(chartArea.Left, ClientRectangle.Top + graphPadding + 10 * i),
                        new PointF(chartArea.Left + 15, ClientRectangle.Top + graphPadding + 10 * i));
                    gUnit.DrawString(seriesLabels[i], this.Font, brush, new PointF(chartArea.Left + 20, ClientRectangle.Top + graphPadding + 10 * i), stringFormat);
                }
            }
        }

        /// <summary>
        /// Draw the X and Y position of the cursor.
        /// </summary>
        /// <param name="gUnit"></param>
        private void DrawXYMousePosition(Graphics gUnit)
        {
            // Draws nothing once the mouse has left the control.
            if(isMouseHover == false)
            {
                return;
            }
            // Also draws nothing on paints that do not reach the border area. OnMouseMove and
            // OnMouseLeave invalidate the whole control, which does reach it.
            if (isBorderAreaInvalid == false)
            {
                return;
            }
            string combined = $"X = {lastMousePositionValues.Item1:0.000}, Y= {lastMousePositionValues.Item2:0.000}";
            // The box sits 10 px right of and 10 px above the cursor, is 12 px tall and is 5 px
            // wide per character; for example, "X = 1.000, Y= 2.000" has 19 characters and gives
            // 95 px.
            Rectangle rect = new Rectangle(lastMouseCoordinates.Item1 + 10, lastMouseCoordinates.Item2 - 10, combined.Length * 5, 12);

            using (Brush brush = new SolidBrush(this.ForeColor))
            using (Brush brushRect = new SolidBrush(Color.White))
            using (StringFormat stringFormat = new StringFormat())
            {
                // The box is filled white before the text, which is drawn in ForeColor.
                gUnit.FillRectangle(brushRect, rect);
                gUnit.DrawRectangle(new Pen(brushRect, 1), rect);

                stringFormat.LineAlignment = StringAlignment.Near;
                stringFormat.Alignment = StringAlignment.Near;

                RectangleF rc = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);

                gUnit.DrawString(combined, this.Font, brush, rc, stringFormat);
            }
        }

        /// <summary>
        /// Draw the given curve.
        /// </summary>
        /// <param name="gUnit"></param>
        private void RenderCurve(Graphics gUnit)
        {
            // Nothing is drawn without data or when the chart area has collapsed to zero width or
            // height.
            if (this.series != null && this.chartArea.IsEmpty == false)
            {
                // Obtain positive scaling factor for axis -- pixels per unit for x
                float xFactor = this.chartArea.Width / (this.xAxis.MaxValue - this.xAxis.MinValue);

                // Calculate pixel offsets to x axis reference for 
                // positioning axis on Control
                float xOffset = this.chartArea.Left - xFactor * this.xAxis.MinValue;

                // Obtain negative scaling factor for Y axis -- pixels per unit for y
                // Negative because we are moving from a higher Y value (top)
                // to a lower Y value (bottom), i.e. from 100 to 0.
                float yFactor = -1 * this.chartArea.Height / (this.yAxis.MaxValue - this.yAxis.MinValue);

                // Calculate pixel offsets to y axis reference for 
                // positioning axis on Control
                float yOffset = this.chartArea.Bottom - yFactor * this.yAxis.MinValue;

                // Worked mapping: chart Left 70, Width 400 and X range 0..10 give xFactor 40 and
                // xOffset 70, so x = 5 lands at pixel 270. Bottom 370, Height 300 and Y range
                // 0..100 give yFactor -3 and yOffset 370, so y = 50 lands at 220. yOffset is the
                // pixel row of Y = 0.
                if (series.Count() == 1)
                {
                    using (Pen pen = new Pen(seriesColors[0], 1))
                    {
                        IEnumerable<PointF> points = this.series.First().Select(pnt => new PointF(xFactor * pnt.X + xOffset, yFactor * pnt.Y + yOffset));

                        // The fill runs from the top to the bottom of the chart area through the
                        // blend colors at 0, 15, 40 and 100 percent, ending transparent at the
                        // bottom.
                        using (GraphicsPath path = new GraphicsPath())
                        using (Brush gradientBrush = new LinearGradientBrush(this.chartArea, Color.FromArgb(100, 0, 255, 0), Color.Transparent, LinearGradientMode.Vertical))
                        {
                            (gradientBrush as LinearGradientBrush).InterpolationColors = new ColorBlend()
                            {
                                Colors = new Color[] { Color.FromArgb(80, 255, 0, 0), Color.FromArgb(60, 255, 255, 0), Color.FromArgb(50, 0, 255, 0), Color.Transparent },
                                Positions = new float[] { 0f, 0.15f, 0.4f, 1f }
                            };

                            PointF[] dataPoints = points.ToArray();
                            // Kept for GetValueForXPosition, which looks up the cursor column in
                            // these pixels.
                            this.dataPoints = dataPoints;

                            // A single point is drawn as a vertical stroke from the Y = 0 row to
                            // the point, and two points as a plain segment; neither case is
                            // filled.
                            if (dataPoints.Length == 1)
                            {
                                gUnit.DrawLine(pen, new PointF(dataPoints[0].X, yOffset), dataPoints[0]);
                            }
                            else if (dataPoints.Length == 2)
                            {
                                gUnit.DrawLine(pen, dataPoints[0], dataPoints[1]);
                            }
                            else
                            {
                                path.AddLines(dataPoints);
                                gUnit.DrawPath(pen, path);

                                // Closing the outline along the Y = 0 row, from the X maximum back
                                // to the X minimum, turns the polyline into a region, so the
                                // gradient fills between the curve and zero.
                                path.AddLine(new PointF(xFactor * this.xAxis.MaxValue + xOffset, yOffset), new PointF(xFactor * this.xAxis.MinValue + xOffset, yOffset));
                                path.CloseFigure();

                                gUnit.FillPath(gradientBrush, path);
                            }
                        }
                    }
                }
                else if (series.Count() > 1)
                {
                    // Each series uses its own color and no fill is drawn. dataPoints ends up
                    // holding the last series, which the mouse lookup never reaches because
                    // OnMouseMove requires a single series.
                    for(int i = 0; i < series.Count(); i++)
                    {
                        using (Pen pen = new Pen(seriesColors[i], 1))
                        {
                            IEnumerable<PointF> points = this.series[i].Select(pnt => new PointF(xFactor * pnt.X + xOffset, yFactor * pnt.Y + yOffset));
                            using (GraphicsPath path = new GraphicsPath())
                            {
                                PointF[] dataPoints = points.ToArray();
                                this.dataPoints = dataPoints;

                                if (dataPoints.Length == 1)
                                {
                                    gUnit.DrawLine(pen, new PointF(dataPoints[0].X, yOffset), dataPoints[0]);
                                }
                                else if (dataPoints.Length == 2)
                                {
                                    gUnit.DrawLine(pen, dataPoints[0], dataPoints[1]);
                                }
                                else
                                {
                                    path.AddLines(dataPoints);
                                    gUnit.DrawPath(pen, path);

                                    path.AddLine(new PointF(xFactor * this.xAxis.MaxValue + xOffset, yOffset), new PointF(xFactor * this.xAxis.MinValue + xOffset, yOffset));
                                    path.CloseFigure();
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region "Event methods"

        /// <summary>
        /// Raised at the end of every OnPaint, including the ones RenderToBitmap triggers.
        /// </summary>
        protected virtual void OnChartPainted(EventArgs e)
        {
            ChartPainted?.Invoke(this, e);
        }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Replaces the default background with a vertical gradient over the whole client area,
        /// from BackColor at the top to AlternateBackColor at the bottom.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            using (Brush gBrush = new LinearGradientBrush(this.ClientRectangle, this.BackColor, this.altBackColor, LinearGradientMode.Vertical))
            {
                pevent.Graphics.FillRectangle(gBrush, this.ClientRectangle);
            }
        }

        /// <summary>
        /// Maps the cursor column to a data point only when one series is loaded, storing both the
        /// values and the pixel position.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            isMouseHover = true;
            base.OnMouseMove(e);
            
            if(series?.Length == 1)
            {
                var currentPosition = GetValueForXPosition(e.Location.X);
                if (lastMousePositionValues != currentPosition)
                {
                    lastMousePositionValues = currentPosition;
                    lastMouseCoordinates = new Tuple<int, int>(e.Location.X, e.Location.Y);
                    // The readout is drawn only by a paint, so the control is repainted to show it
                    // at the new position.
                    if (showMouseXYPosition)
                    {
                        Invalidate();
                    }
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            isMouseHover = false;
            base.OnMouseLeave(e);
            // Repainted so the readout does not stay behind after the mouse has left.
            if (showMouseXYPosition)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// The reported values come from the last mouse move, not from the click position.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            MouseDownCoordinates?.Invoke(this, new MouseDownCoordinatesEventArgs(e.Button, e.Clicks, lastMousePositionValues.Item1, lastMousePositionValues.Item2));
        }

        /// <summary>
        /// Hover sets the same flag as a mouse move, marking the cursor as inside the control.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            isMouseHover = true;
            base.OnMouseHover(e);
        }

        /// <summary>
        /// Paint the curve.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Saved so the clip set for the curve is undone before the mouse readout, which may
            // lie outside the chart.
            GraphicsState gState = e.Graphics.Save();

            // Is necessary to update the graph border?
            using (Region r1 = new Region(ClientRectangle))
            {
                // Takes the client area minus the chart, limited to what this paint covers. For
                // example, invalidating only chartArea leaves it empty, so labels and title are
                // skipped and stay as last drawn.
                r1.Exclude(chartArea);
                r1.Intersect(e.Graphics.ClipBounds);
                isBorderAreaInvalid = r1.IsEmpty(e.Graphics) == false;
            }

            // r keeps the full chart rectangle for clipping the curve, while the axes and the
            // curve's scaling use chartArea narrowed by 1 px on each side: Left 70 and Width 400
            // become 71 and 398. The Inflate(1, 0) below must always follow to undo it.
            RectangleF r = chartArea;
            chartArea.Inflate(-1, 0);

            // Favors speed over antialiasing for all drawing in this pass.
            e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;

            DrawChartTitle(e.Graphics);

            if(showMean)
            {
                if(series?.Length == 1)
                {
                    DrawMean(e.Graphics);
                }
            }

            if (showVariance)
            {
                if (series?.Length == 1)
                {
                    DrawVariance(e.Graphics);
                }
            }

            // The legend appears only with more than one series.
            if(series?.Length > 1)
            {
                DrawLabels(e.Graphics);
            }

            // Both axes are rendered from the chart's bottom-left corner, with the chart width and
            // height as their lengths.
            PointF orig = new PointF()
            {
                X = this.chartArea.Left,
                Y = this.chartArea.Bottom
            };

            // Render X axis
            this.xAxis.Render(e.Graphics, orig, this.chartArea.Width);

            // Render Y axis
            this.yAxis.Render(e.Graphics, orig, this.chartArea.Height);

            // Clipping keeps curve points outside the axis ranges from drawing over the labels and
            // margins.
            e.Graphics.SetClip(r);

            RenderCurve(e.Graphics);

            chartArea.Inflate(1, 0);

            // Restoring the saved state removes the clip and smoothing settings of this pass.
            e.Graphics.Restore(gState);

            if (this.showMouseXYPosition)
            {
                DrawXYMousePosition(e.Graphics);
            }

            // base.OnPaint raises the Paint event for handlers that draw on top; ChartPainted
            // follows it.
            base.OnPaint(e);

            this.OnChartPainted(EventArgs.Empty);
        }

        /// <summary>
        /// Chart margins are 20% of the control size, clamped to graphPadding..graphMaxPadding.
        /// With the defaults, a 500 x 300 control gives an X margin of 70 (100 clamped) and a Y
        /// margin of 60, so chartArea is 70, 60, 360, 180; an 80 px wide control gets a margin of
        /// 20.
        /// </summary>
        private void UpdateChartArea()
        {
            float x = ClientRectangle.Left + ClientRectangle.Width * 0.2f;
            x = (x > this.graphPadding) ? ((x > this.graphMaxPadding) ? this.graphMaxPadding : x) : this.graphPadding;

            float y = ClientRectangle.Left + ClientRectangle.Height * 0.2f;
            y = (y > this.graphPadding) ? ((y > this.graphMaxPadding) ? this.graphMaxPadding : y) : this.graphPadding;

            // Sizes clamp at 0 when the margins exceed the control, which RenderCurve then treats
            // as empty.
            chartArea = new RectangleF(x, y, ((Width - 2 * x) >= 0) ? Width - 2 * x : 0, ((Height - 2 * y) >= 0) ? Height - (2 * y) : 0);
        }

        protected override void OnResize(EventArgs e)
        {
            // Recomputed before base.OnResize so Resize handlers and the ResizeRedraw repaint see
            // the new area.
            UpdateChartArea();
            base.OnResize(e);
        }
        #endregion

        /// <summary>
        /// Binary-searches for the data point whose pixel X, floored, equals the given client
        /// column exactly, so dataPoints must ascend in X, meaning the data was given in increasing
        /// X order. A miss or missing data returns (0, 0).
        /// </summary>
        public Tuple<float, float> GetValueForXPosition(int x)
        {
            if(dataPoints == null)
            {
                return new Tuple<float, float>(0, 0);
            }
            // For pixels 70.4, 110.9 and 150.2 the floored columns are 70, 110 and 150; column 110
            // returns the second data point, and column 111 returns (0, 0).
            var index = Array.BinarySearch(dataPoints.Select(c => Math.Floor(c.X)).ToArray(), x);
            if(index >= 0)
            {
                // An index into dataPoints is also an index into the first series, because
                // RenderCurve maps the points one to one in order.
                var value = series.FirstOrDefault().ElementAtOrDefault(index);
                return new Tuple<float, float>(value.X, value.Y);
            }
            return new Tuple<float, float>(0, 0);
        }

        #region "Public methods"

        /// <summary>
        /// Draw the given curve
        /// </summary>
        /// <param name="data"></param>
        public void DrawCurve(IEnumerable<PointF> data)
        {
            seriesColors = new Color[] { Color.Lime, Color.Tomato, Color.SkyBlue, Color.WhiteSmoke };
            seriesLabels = new string[] { "Line 1", "Line 2", "Line 3", "Line 4" };
            // The limits are the data's own extremes; for example, points (0, 2) and (5, 8) give X
            // 0..5 and Y 2..8.
            var xMin = data.Min(pnt => pnt.X);
            var xMax = data.Max(pnt => pnt.X);
            var yMin = data.Min(pnt => pnt.Y);
            var yMax = data.Max(pnt => pnt.Y);

            this.DrawCurve(data, xMin, xMax, yMin, yMax);
        }

        /// <summary>
        /// Draw the given curve with absolute min and max values
        /// </summary>
        /// <param name="data"></param>
        public void DrawCurve(IEnumerable<PointF> data, float xMin, float xMax, float yMin, float yMax)
        {
            // Calls from another thread are posted to the UI thread and return at once, so the
            // drawing and any exception happen later on that thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<IEnumerable<PointF>, float, float, float, float>(DrawCurve), data, xMin, xMax, yMin, yMax);
                return;
            }
            // The defaults are restored here because the tuple overload overwrites these arrays.
            seriesColors = new Color[] { Color.Lime, Color.Tomato, Color.SkyBlue, Color.WhiteSmoke };
            seriesLabels = new string[] { "Line 1", "Line 2", "Line 3", "Line 4" };

            if (xMax < xMin || yMax < yMin)
            {
                throw new ArgumentException("Minimun cannot be greater than Maximum.");
            }

            // A zero-width range is widened by one on each side, so the scale factors in
            // RenderCurve do not divide by zero; for example, all Y at 5 gives 4..6.
            if (xMax == xMin)
            {
                xMin--;
                xMax++;
            }
            if (yMax == yMin)
            {
                yMin--;
                yMax++;
            }

            // Changed limits change every axis label, so the whole client area is repainted;
            // otherwise only the chart area and the mean and variance text are.
            bool redrawAll = (this.xAxis.MinValue != xMin || this.xAxis.MaxValue != xMax || this.yAxis.MinValue != yMin || this.yAxis.MaxValue != yMax);
            this.xAxis.MinValue = xMin;
            this.xAxis.MaxValue = xMax;
            this.yAxis.MinValue = yMin;
            this.yAxis.MaxValue = yMax;

            this.series = new[] { data };

            // Get the area to repaint
            using (Region invalidationRegion = new Region((redrawAll == true) ? (RectangleF)ClientRectangle : chartArea))
            {
                this.Invalidate(invalidationRegion);
                this.Invalidate(new Region(meanArea));
                this.Invalidate(new Region(varianceArea));
                // Update paints the invalidated regions immediately instead of waiting for the
                // message loop.
                this.Update();
            }
        }

        /// <summary>
        /// Draw the given curve with absolute min and max values
        /// </summary>
        /// <param name="data"></param>
        public void DrawCurve(IEnumerable<IEnumerable<PointF>> data, float xMin, float xMax, float yMin, float yMax)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<IEnumerable<IEnumerable<PointF>>, float, float, float, float>(DrawCurve), data, xMin, xMax, yMin, yMax);
                return;
            }
            seriesColors = new Color[] { Color.Lime, Color.Tomato, Color.SkyBlue, Color.WhiteSmoke };
            seriesLabels = new string[] { "Line 1", "Line 2", "Line 3", "Line 4" };

            if (xMax < xMin || yMax < yMin)
            {
                throw new ArgumentException("Minimun cannot be greater than Maximum.");
            }

            if (xMax == xMin)
            {
                xMin--;
                xMax++;
            }
            if (yMax == yMin)
            {
                yMin--;
                yMax++;
            }

            bool redrawAll = (this.xAxis.MinValue != xMin || this.xAxis.MaxValue != xMax || this.yAxis.MinValue != yMin || this.yAxis.MaxValue != yMax);
            this.xAxis.MinValue = xMin;
            this.xAxis.MaxValue = xMax;
            this.yAxis.MinValue = yMin;
            this.yAxis.MaxValue = yMax;

            // The four-series limit matches the length of the color and label arrays.
            if(data.Count() > 4)
            {
                throw new ArgumentException("Cannot plot more than 4 series.");
            }
            // The inner sequences are stored as given and enumerated on each paint.
            this.series = data.ToArray();

            // Get the area to repaint
            using (Region invalidationRegion = new Region((redrawAll == true) ? (RectangleF)ClientRectangle : chartArea))
            {
                this.Invalidate(invalidationRegion);
                this.Invalidate(new Region(meanArea));
                this.Invalidate(new Region(varianceArea));
                this.Update();
            }
        }

        /// <summary>
        /// Draw the given curve with absolute min and max values
        /// </summary>
        /// <param name="data"></param>
        public void DrawCurve(IEnumerable<Tuple<IEnumerable<PointF>, Color, string>> data, float xMin, float xMax, float yMin, float yMax)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<IEnumerable<Tuple<IEnumerable<PointF>, Color, string>>, float, float, float, float>(DrawCurve), data, xMin, xMax, yMin, yMax);
                return;
            }

            // Unlike the other overloads, this one keeps the color and label arrays and writes
            // into them below.
            if (xMax < xMin || yMax < yMin)
            {
                throw new ArgumentException("Minimun cannot be greater than Maximum.");
            }

            if (xMax == xMin)
            {
                xMin--;
                xMax++;
            }
            if (yMax == yMin)
            {
                yMin--;
                yMax++;
            }

            bool redrawAll = (this.xAxis.MinValue != xMin || this.xAxis.MaxValue != xMax || this.yAxis.MinValue != yMin || this.yAxis.MaxValue != yMax);
            this.xAxis.MinValue = xMin;
            this.xAxis.MaxValue = xMax;
            this.yAxis.MinValue = yMin;
            this.yAxis.MaxValue = yMax;

            if (data.Count() > 4)
            {
                throw new ArgumentException("Cannot plot more than 4 series.");
            }

            // Each series is copied into a list, so later changes to the caller's sequences do not
            // show; its color and label replace the default at the same index.
            series = new List<PointF>[data.Count()];
            var d = data.ToArray();
            for (int i = 0; i < d.Length; i++)
            {
                this.series[i] = d[i].Item1.ToList();
                this.seriesColors[i] = d[i].Item2;
                this.seriesLabels[i] = d[i].Item3;
            }

            // Get the area to repaint
            using (Region invalidationRegion = new Region((redrawAll == true) ? (RectangleF)ClientRectangle : chartArea))
            {
                this.Invalidate(invalidationRegion);
                this.Invalidate(new Region(meanArea));
                this.Invalidate(new Region(varianceArea));
                this.Update();
            }
        }

        /// <summary>
        /// Clear the chart area.
        /// </summary>
        public void Clear()
        {
            // Only chartArea is repainted, so the title, the axis labels and any mean, variance or
            // legend text outside it stay as last drawn.
            this.series = null;

            using (Region invalidationRegion = new Region(chartArea))
            {
                this.Invalidate(invalidationRegion);
                this.Update();
            }
        }

        /// <summary>
        /// Render the current chart in a bitmap
        /// </summary>
        /// <returns></returns>
        public Bitmap RenderToBitmap()
        {
            // The bitmap omits graphPadding on every side; with default padding, a 500 x 300
            // client gives 460 x 260. The translation below moves client point (20, 20) to the
            // bitmap origin.
            Bitmap result = new Bitmap(this.ClientRectangle.Width - 2 * graphPadding, this.ClientRectangle.Height - 2 * graphPadding);

            using (Graphics gResult = Graphics.FromImage(result))
            using (Brush brush = new SolidBrush(this.BackColor))
            {
                // OnPaintBackground is not called, so the bitmap gets a flat BackColor instead of
                // the gradient.
                gResult.FillRectangle(brush, 0, 0, result.Width, result.Height);

                gResult.TranslateTransform(-graphPadding, -graphPadding);

                // OnPaint is called directly, so it also raises Paint and ChartPainted as a screen
                // paint would.
                this.OnPaint(new PaintEventArgs(gResult, this.ClientRectangle));
            }

            return result;
        }

        /// <summary>
        /// Render the current chart in a bitmap object with given size
        /// </summary>
        /// <returns></returns>
        public Bitmap RenderToBitmap(int width, int height)
        {
            // Computes a chartArea for the requested size with the same clamped 20% margins as
            // UpdateChartArea; for example, 800 x 600 gives 70, 70, 660, 460. UpdateChartArea
            // below restores the control's own area.
            float x = width * 0.2f;
            x = (x > this.graphPadding) ? ((x > this.graphMaxPadding) ? this.graphMaxPadding : x) : this.graphPadding;

            float y = height * 0.2f;
            y = (y > this.graphPadding) ? ((y > this.graphMaxPadding) ? this.graphMaxPadding : y) : this.graphPadding;

            chartArea = new RectangleF(x, y, ((width - 2 * x) >= 0) ? width - 2 * x : 0, ((height - 2 * y) >= 0) ? height - (2 * y) : 0);

            Bitmap result = new Bitmap(width, height);

            using (Graphics gResult = Graphics.FromImage(result))
            using (Brush brush = new SolidBrush(this.BackColor))
            {
                gResult.FillRectangle(brush, 0, 0, result.Width, result.Height);

                // The drawing is shifted up and left by graphPadding, as in the other overload.
                gResult.TranslateTransform(-graphPadding, -graphPadding);

                this.OnPaint(new PaintEventArgs(gResult, new Rectangle(0, 0, 0, 0)));
            }

            UpdateChartArea();
            return result;
        }
        #endregion

        /// <summary>
        /// Sample variance of series[0]'s Y values, computed as the mean of squares minus the
        /// squared mean and scaled by n / (n - 1). Both sums are divided by n term by term.
        /// </summary>
        private double GetVariance()
        {
            double somaQuadrados = 0, quadradoSomas = 0, varianca;
            var points = series[0].Select(c => c.Y).ToArray();

            int n = points.Length;
            for (int i = 0; i < points.Length; i++)
            {
                somaQuadrados += Math.Pow(points[i], 2) / n;
                quadradoSomas += points[i] / n;
            }
            // For Y = 1, 2, 3: 14/3 - 2 * 2 = 2/3, times 3/2 gives 1. With one point the result is
            // 0 times an infinite factor, which is NaN.
            varianca = (somaQuadrados - quadradoSomas * quadradoSomas) * (n / (n - 1.0));
            return varianca;
        }
    }
}
