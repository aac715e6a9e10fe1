/*
 * Draws statistics for camera frames. PlotImageStats picks one of two image lines and clips the
 * user's region of interest to the frame. It then draws a histogram, line profile, column mean or
 * column variance. While the statistics panel is open, each plotted frame is also cropped and
 * added to per-pixel running sums. Once the chosen number of frames is reached,
 * CalculateStatistics derives the mean level, fixed-pattern noise and temporal noise, shows them
 * and resets the sums. The region boxes, Y-axis limits and frame count are read from the controls
 * on every call.
 */
#region Using Directives

using Ralveto.Controls.Charting;
using Ralveto.Controls.Charting.Events;
using Ralveto.Imaging;
using Ralveto.Imaging.Processing;
using Ralveto.Imaging.Statistics;
using _4lsopalkellyviewer.Camera.ImageProcessing;
using _4lsopalkellyviewer.GUI.Controls;
using _4lsopalkellyviewer.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

#endregion

namespace _4lsopalkellyviewer.GUI
{
    public class StatsForm : Form
    {
        /// <summary>
        /// Size the accumulators were last allocated for. Both start at 0, so the first frame from
        /// a region of any non-zero size always allocates them.
        /// </summary>
        private int roiWidth;
        private int roiHeight;
        /// <summary>
        /// Frames added since the last reset. It is compared with imagesToCapture after each frame.
        /// </summary>
        private int imagesCaptured;
        /// <summary>
        /// Running per-pixel sums of value/N and value²/N over the current batch, indexed [row,
        /// column] and sized roiHeight by roiWidth. varImage is filled from them only when a batch
        /// completes.
        /// </summary>
        private double[,] meanImage;
        private double[,] meanSquaredImage;
        private double[,] varImage;
        /// <summary>
        /// Batch size N, used as the divisor. Its start value of 5 differs from the box's starting
        /// 20, so the first frame triggers a reset and picks up the box's value.
        /// </summary>
        private int imagesToCapture = 5;
        private bool autoScaleY = true;
        /// <summary>
        /// The window handed out by GetInstance, or null when none is open.
        /// </summary>
        private static StatsForm openForm;
        private ToolTip tooltip = new ToolTip();

        /// <summary>
        /// Container given to the context menu and the balloon tooltip.
        /// </summary>
        private IContainer components;
        private CustomPanel customPanel1;
        private Label lblHeader;
        private PictureBox picBoxHeader;
        private CustomPanel customPanel2;
        private GroupBox gBoxPlotType;
        private RadioButton rbtLinePlot;
        private RadioButton rbtVariance;
        private RadioButton rbtMean;
        private RadioButton rbtHistogram;
        private NumericUpDown udBoxX;
        private GroupBox gboxRoi;
        private Label lblHeight;
        private NumericUpDown udBoxHeight;
        private Label lblWidth;
        private NumericUpDown udBoxWidth;
        private Label lblY;
        private NumericUpDown udBoxY;
        private Label lblX;
        private ContextMenuStrip plotCtxMenu;
        private ToolStripMenuItem saveToolStripMenuItem;
        private CustomPanel customPanel3;
        private GroupBox gBoxStatistics;
        private NumericUpDown nudPictsToAnalyse;
        private Label lblPicsToAnalyse;
        private Label lblTempNoiseDN;
        private Label lblFPNppPerc;
        private Label lblFPNrmsPerc;
        private Label lblFPNppDN;
        private Label lblFPNrmsDN;
        private Label lblMeanImgDN;
        private TextBox tbTempNoiseDN;
        private TextBox tbFPNppPerc;
        private TextBox tbFPNrmsPerc;
        private TextBox tbFPNppDN;
        private TextBox tbFPNrmsDN;
        private TextBox tbMeanImgDN;
        private TextBox tbPicturesCollected;
        private Label lblPicturesCollected;
        private TextBox textBox1;
        private TextBox tb;
        private FastPlot myChart;
        private GroupBox groupBox1;
        private CustomNumericUpDown nudMaxYAxis;
        private CustomCheckBoxButton cbSetScaleYAxis;
        private CustomNumericUpDown nudMinYAxis;
        private SplitContainer splitContainer;
        private Button btnCloseStatistics;
        private Button btnOpenStatistics;
        private Panel panel1;
        private ToolTip toolTip;
        private GroupBox gboxLineSelector;
        private ComboBox cboxLineSelection;

        public StatsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The four selection properties read and write the region boxes directly. Their getters
        /// cast the decimal value to int, and the attribute hides them from the designer's property
        /// grid.
        /// </summary>
        [Browsable(false)]
        public int SelectionX
        {
            get { return (int)udBoxX.Value; }
            // NumericUpDown throws when a value falls outside its Minimum or Maximum, so negative
            // values are rejected here.
            set { udBoxX.Value = value; }
        }

        [Browsable(false)]
        public int SelectionY
        {
            get { return (int)udBoxY.Value; }
            set { udBoxY.Value = value; }
        }

        [Browsable(false)]
        public int SelectionWidth
        {
            get { return (int)udBoxWidth.Value; }
            set { udBoxWidth.Value = value; }
        }

        [Browsable(false)]
        public int SelectionHeight
        {
            get { return (int)udBoxHeight.Value; }
            set { udBoxHeight.Value = value; }
        }

        /// <summary>
        /// Keeps one window at a time. The FormClosed handler clears the field, so the next call
        /// builds a fresh form.
        /// </summary>
        public static StatsForm GetInstance()
        {
            if (openForm == null)
            {
                openForm = new StatsForm();
                openForm.FormClosed += (a, b) => { openForm = null; };
            }

            return openForm;
        }

        /// <summary>
        /// Crops the frame to the clipped region and adds it to the running sums. The region and
        /// batch checks run before accumulating, so a frame that triggers a reset becomes frame 1
        /// of the new batch. Example: with N 20, the twentieth call computes and shows the
        /// statistics and leaves the count at 0.
        /// </summary>
        public void AddImageToStatistics(GrayImage image)
        {
            Rectangle r = GetRegionOfInterest(image);

            // The accumulators are sized to the region, so a size change reallocates them. Only
            // the size is compared; a region moved at the same size keeps accumulating.
            if (roiWidth != r.Width || roiHeight != r.Height)
            {
                roiWidth = r.Width;
                roiHeight = r.Height;
                ResetStats();
            }

            // Frames already added were divided by the old count, so a new count has to discard
            // them and start over.
            if (imagesToCapture != (int)nudPictsToAnalyse.Value)
            {
                imagesToCapture = (int)nudPictsToAnalyse.Value;
                ResetStats();
            }

            // The crop size comes from the fields, which now equal r.Width and r.Height.
            SubImageDecorator subImg = new SubImageDecorator(image, r.X, r.Y, roiWidth, roiHeight);
            SequentialMeanImage(subImg);
            imagesCaptured++;
            // The box shows the count before a completed batch resets it, so it reads N until the
            // next frame shows 1.
            tbPicturesCollected.Text = imagesCaptured.ToString();

            if (imagesCaptured >= imagesToCapture)
            {
                CalculateStatistics();
            }
        }

        /// <summary>
        /// Draws the selected plot for the chosen line of the frame. It then adjusts the Y-limit
        /// controls for the plot type and, when the statistics panel is open, passes the same line
        /// image to AddImageToStatistics. The image is used as a FourLSVisualDecorator for its two
        /// line descriptions.
        /// </summary>
        public void PlotImageStats(GrayImage image)
        {
            FourLSVisualDecorator fourLSVisualImg = image as FourLSVisualDecorator;

            // DataSource is reassigned only when the line descriptions change, because reassigning
            // it resets the user's selection.
            if (cboxLineSelection.DataSource == null ||
                cboxLineSelection.GetItemText(cboxLineSelection.Items[0]) != fourLSVisualImg.Line0Description) {

                // Only the first item is compared with Line0Description, so a change to
                // Line1Description alone keeps the old list. Binding a string array makes
                // SelectedValue the chosen description itself.
                cboxLineSelection.DataSource = new string[] { fourLSVisualImg.Line0Description, fourLSVisualImg.Line1Description };

            }

            // The chosen description decides which line the LineSelector exposes. The region, the
            // plots and the statistics all work on this image.
            LineSelector lineSelectorImage = new LineSelector(fourLSVisualImg, cboxLineSelection.SelectedValue.ToString());

            Rectangle r = GetRegionOfInterest(lineSelectorImage);
            // The checked button's Tag becomes the chart title. In the layout the histogram button
            // starts checked.
            RadioButton rbtn = gBoxPlotType.Controls.OfType<RadioButton>().FirstOrDefault(n => n.Checked);

            myChart.Text = (rbtn.Tag as string) + Environment.NewLine + "Line " + cboxLineSelection.SelectedValue?.ToString();

            // All four plot buttons sit in one group, so the final else is the variance plot.
            if (rbtHistogram.Checked)
            {
                float[] hist = ImageStatistics.Histogram(lineSelectorImage, r, out float max);

                // Counts are divided by the largest bin, so the curve and its fixed Y range run
                // from 0 to 1.
                myChart.DrawCurve(Enumerable.Range(0, hist.Length).Select(i => new PointF(i, hist[i] / max)), 0,
                    hist.Length - 1, 0, 1);
            }
            else if (rbtLinePlot.Checked)
            {
                // Sized to the region width. BuildLineProfile fills it, and its Max sets the top
                // of the automatic Y range.
                Serie line = new Serie(r.Width);
                ImageStatistics.BuildLineProfile(lineSelectorImage, r, line);

                // A one-pixel-wide region gives a vertical profile, so the X range uses the rows
                // instead of the columns.
                myChart.DrawCurve(line.Select(tuple => new PointF(tuple.Item1, tuple.Item2)),
                    r.Width == 1 ? r.Top : r.Left,
                    r.Width == 1 ? r.Top + r.Height - 1 : r.Left + r.Width - 1,
                    cbSetScaleYAxis.Checked ? (float)nudMinYAxis.Value : 0,
                    cbSetScaleYAxis.Checked ? (float)nudMaxYAxis.Value : line.Max);
            }
            else if (rbtMean.Checked)
            {
                Serie means = new Serie(r.Width);
                ImageStatistics.BuildColumnsMean(lineSelectorImage, r, means);

                // With a single column the range becomes Left-1 to Left+1, so the axis never has
                // zero span. Example: Left 10 gives 9 to 11.
                myChart.DrawCurve(means.Select(tuple => new PointF(tuple.Item1, tuple.Item2)),
                    r.Width > 1 ? r.Left : r.Left - 1, r.Width > 1 ? r.Right - 1 : r.Left + 1,
                    cbSetScaleYAxis.Checked ? (float)nudMinYAxis.Value : 0,
                    cbSetScaleYAxis.Checked ? (float)nudMaxYAxis.Value : means.Max);
            }
            else
            {
                // Uses the same axis rule as the mean plot, including the Left-1 to Left+1 range
                // for a single column.
                Serie variances = new Serie(r.Width);
                ImageStatistics.BuildColumnsVariance(lineSelectorImage, r, variances);

                myChart.DrawCurve(variances.Select(tuple => new PointF(tuple.Item1, tuple.Item2)),
                    r.Width > 1 ? r.Left : r.Left - 1, r.Width > 1 ? r.Right - 1 : r.Left + 1,
                    cbSetScaleYAxis.Checked ? (float)nudMinYAxis.Value : 0,
                    cbSetScaleYAxis.Checked ? (float)nudMaxYAxis.Value : variances.Max);
            }

            if (rbtHistogram.Checked)
            {
                // The chained assignment disables the check box and unchecks it. Through the
                // bindings made in StatsForm_Load, the unchecked box also disables both limit
                // boxes.
                cbSetScaleYAxis.Checked = cbSetScaleYAxis.Enabled = false;
                // Limits the max box to 1, the top of the normalised histogram scale.
                nudMaxYAxis.Maximum = 1;
                nudMaxYAxis.Value = nudMaxYAxis.Maximum;
            }
            else
            {
                // Re-enabled for every non-histogram plot, keeping whatever checked state the user
                // left.
                cbSetScaleYAxis.Enabled = true;
                // The manual Y limit tops out at the largest pixel value, e.g. 4095 for 12 bits.
                // These limits are applied after drawing, so they take effect from the next plot.
                nudMaxYAxis.Maximum = (1 << image.BitsPerPixel) - 1;
                // The max box follows the bit depth only while the limits are not fixed, so a
                // fixed maximum set by the user is kept. The depth comes from the incoming image,
                // not from the line-selected one.
                if (!cbSetScaleYAxis.Checked)
                {
                    nudMaxYAxis.Value = nudMaxYAxis.Maximum;
                }
            }

            // Frames are accumulated only while the statistics panel is shown. It is the
            // line-selected image that is added.
            if (!splitContainer.Panel2Collapsed)
            {
                AddImageToStatistics(lineSelectorImage);
            }
        }

        /// <summary>
        /// Turns the completed sums into the displayed figures. It must run only after N frames,
        /// because the sums are divided by N as frames arrive and equal the means only at that
        /// point.
        /// </summary>
        private void CalculateStatistics()
        {
            PGMImage meanCapturedImage = PGMImage.From2DArray(meanImage);
            // Fills varImage from the two sums. It has to run before varImage is converted, which
            // otherwise still holds the zeros left by ResetStats.
            ComputeVarianceImage();
            PGMImage varImg = PGMImage.From2DArray(varImage);

            float meanGrey = (float)ImageStatistics.MeanDN(meanCapturedImage);
            // Fixed-pattern noise is the spatial spread of the averaged frame, where temporal
            // noise has mostly averaged out. Example: meanGrey 200 and fpnRms 4 give 2.00%. With
            // meanGrey 0 the float divisions give infinity or NaN rather than throwing.
            float fpnRms = (float)Math.Sqrt(ImageStatistics.VarianceDN(meanCapturedImage));
            float fpnRmsPercentage = fpnRms / meanGrey * 100;
            // Peak-to-peak spread of the averaged frame in DN. Being an int, it prints with .00,
            // e.g. 12.00. Example: max 212, min 200 and meanGrey 200 give 12 and 6.00%.
            int minMaxDiff = meanCapturedImage.MaxGreyValue - meanCapturedImage.MinGreyValue;
            float fpnpp = minMaxDiff / meanGrey * 100;
            // Temporal noise is the square root of the per-pixel frame-to-frame variance averaged
            // over the region.
            double tempNoise = Math.Sqrt((float)ImageStatistics.MeanDN(varImg));
            tbMeanImgDN.Text = $"{meanGrey:0.00}";
            tbFPNppDN.Text = $"{minMaxDiff:0.00}";
            tbFPNrmsDN.Text = $"{fpnRms:0.00}";
            tbFPNrmsPerc.Text = $"{fpnRmsPercentage:0.00}%";
            tbFPNppPerc.Text = $"{fpnpp:0.00}%";
            tbTempNoiseDN.Text = $"{tempNoise:0.00}";
            // Clears the accumulators so the next batch of frames starts from zero.
            ResetStats();
        }

        /// <summary>
        /// Allocates zeroed sums at the current region size and restarts the count. It is called on
        /// a region-size change, a batch-size change and after each completed batch.
        /// </summary>
        private void ResetStats()
        {
            meanImage = new double[roiHeight, roiWidth];
            meanSquaredImage = new double[roiHeight, roiWidth];
            varImage = new double[roiHeight, roiWidth];
            imagesCaptured = 0;
        }

        /// <summary>
        /// Loops over the cropped image's own size, which matches the allocated arrays because the
        /// crop is built from roiWidth and roiHeight.
        /// </summary>
        private void SequentialMeanImage(GrayImage image)
        {
            int imgWidth = image.Width;
            int imgHeight = image.Height;

            Parallel.For(0, imgHeight, i =>
            {
                for (int j = 0; j < imgWidth; j++)
                {
                    // Each frame is divided by imagesToCapture as it arrives, so after exactly
                    // that many frames the sums are the per-pixel mean and mean of squares. Each
                    // parallel task writes only its own row i.
                    meanImage[i, j] += ((double)image[i, j] / imagesToCapture);
                    meanSquaredImage[i, j] += ((double)image[i, j] * image[i, j]) / imagesToCapture;
                }
            });
        }

        /// <summary>
        /// Computes each pixel's variance as the mean of squares minus the squared mean, processing
        /// rows in parallel.
        /// </summary>
        private void ComputeVarianceImage()
        {
            Parallel.For(0, roiHeight, i =>
            {
                // Declared inside the lambda, so each row task has its own copies.
                double meanSquared, tmpEntry = 0;

                for (int j = 0; j < roiWidth; j++)
                {
                    meanSquared = 0;
                    tmpEntry = meanImage[i, j];
                    meanSquared += meanSquaredImage[i, j];
                    varImage[i, j] = meanSquared;
                    varImage[i, j] -= tmpEntry * tmpEntry;
                    // Scales the population variance by N/(N-1) to get the sample variance.
                    // Example with N=5 and values 10,12,10,12,11: mean 11, mean of squares 121.8,
                    // 121.8-121 = 0.8, times 5/4 = 1.0. The minimum of 5 on nudPictsToAnalyse
                    // keeps N-1 above zero.
                    varImage[i, j] *= (double)imagesToCapture / (imagesToCapture - 1);
                }
            });
        }

        /// <summary>
        /// The locals shadow the roiWidth and roiHeight fields. This method only computes the
        /// rectangle, and AddImageToStatistics stores the size. The boxes' default Minimum of 0
        /// keeps X and Y from going negative.
        /// </summary>
        private Rectangle GetRegionOfInterest(GrayImage image)
        {
            // Clamps the start to the last pixel and the size to what is left. Example: width 640,
            // X 600 and width 100 give a width of 40; X 700 becomes 639 with width 1.
            int xPos = (int)((udBoxX.Value > image.Width - 1) ? (image.Width - 1) : udBoxX.Value);
            int yPos = (int)((udBoxY.Value > image.Height - 1) ? (image.Height - 1) : udBoxY.Value);
            int roiWidth = (int)((udBoxWidth.Value + xPos > image.Width) ? image.Width - xPos : udBoxWidth.Value);
            int roiHeight = (int)((udBoxHeight.Value + yPos > image.Height) ? image.Height - yPos : udBoxHeight.Value);

            return new Rectangle(xPos, yPos, roiWidth, roiHeight);
        }

        #region Event Handlers

        /// <summary>
        /// The bindings are added at load, once InitializeComponent has created the controls. The
        /// statistics panel starts collapsed, so no frames are accumulated until the user opens it.
        /// </summary>
        private void StatsForm_Load(object sender, EventArgs e)
        {
            // These bindings make the check box enable both limit boxes and let each limit bound
            // the other, so min cannot pass max. The Validating handlers reject the same crossing
            // on typed input.
            cbSetScaleYAxis.DataBindings.Add("Checked", nudMaxYAxis, "Enabled", false,
                DataSourceUpdateMode.OnPropertyChanged);
            nudMaxYAxis.DataBindings.Add("Enabled", nudMinYAxis, "Enabled", false,
                DataSourceUpdateMode.OnPropertyChanged);
            nudMinYAxis.DataBindings.Add("Maximum", nudMaxYAxis, "Value", false,
                DataSourceUpdateMode.OnPropertyChanged);
            nudMaxYAxis.DataBindings.Add("Minimum", nudMinYAxis, "Value", false,
                DataSourceUpdateMode.OnPropertyChanged);

            splitContainer.Panel2Collapsed = true;
        }

        /// <summary>
        /// Flips autoScaleY and shows the apply or cancel icon on the clicked menu item to match
        /// the new state.
        /// </summary>
        private void menuAutoScaleYAxis_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnuI = sender as ToolStripMenuItem;
            autoScaleY = !autoScaleY;
            mnuI.Image = autoScaleY ? Resources.apply : Resources.cancel;
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Title = "Save Chart";
                dlg.RestoreDirectory = true;
                // Starts in the Documents folder under the path held in the USERPROFILE
                // environment variable.
                dlg.InitialDirectory = Environment.GetEnvironmentVariable("USERPROFILE") + @"\Documents";
                dlg.Filter =
                    "Bitmap Images (*.bmp)|*.bmp|Windows Metafile (*.emf)|*.emf|JPEG (*.jpeg)|*.jpeg|PNG Images (*.png)|*.png|All Files (*.*)|*.*";
                dlg.FilterIndex = 0;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    try
                    {
                        // OpenFile creates the file before rendering, so a failure later on can
                        // leave an empty or partial file behind. Under Mono it gives null for a
                        // path it cannot create, which is thrown so the message below tells it.
                        using (Stream stream = dlg.OpenFile() ?? throw new IOException("Could not create " + dlg.FileName))
                        {
                            using (Image renderedImg = myChart.RenderToBitmap())
                            {
                                // The match is case-sensitive, so ".PNG", ".jpg" or any other
                                // extension is saved as BMP.
                                switch (Path.GetExtension(dlg.FileName))
                                {
                                case ".emf":
                                    renderedImg.Save(stream, System.Drawing.Imaging.ImageFormat.Emf);
                                    break;

                                case ".jpeg":
                                    renderedImg.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    break;

                                case ".png":
                                    renderedImg.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                                    break;

                                case ".bmp":
                                default:
                                    renderedImg.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                                    break;
                                }
                            }
                        }

                        // Reached only when opening, rendering and saving all succeed. Any
                        // exception goes to the error box instead.
                        MessageBox.Show(this, "The chart has been saved!!!", "The operation was successfull",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, "Save Image Operation Failed", MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// A left click on a position plot asks the owning main window to scroll to the clicked
        /// plot coordinates, rounded to whole pixels.
        /// </summary>
        private void myChart_MousePlotDown(object sender, MouseDownCoordinatesEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only these plots have image coordinates on X. A histogram's X is a grey level,
                // so it does not scroll the image.
                if (rbtLinePlot.Checked || rbtMean.Checked || rbtVariance.Checked)
                {
                    MainForm mainForm = Owner as MainForm;
                    // Does nothing when the owner is not a MainForm.
                    mainForm?.ScrollImageToCoordinates(Point.Round(e.Location));
                }
            }
        }

        private void nudMaxYAxis_Validating(object sender, CancelEventArgs e)
        {
            // Cancelling keeps focus in the box until the maximum is at least the minimum.
            if (nudMaxYAxis.Value < nudMinYAxis.Value)
            {
                e.Cancel = true;
            }
        }

        private void nudMinYAxis_Validating(object sender, CancelEventArgs e)
        {
            // Applies the same rule from the minimum box's side. Equal values pass.
            if (nudMinYAxis.Value > nudMaxYAxis.Value)
            {
                e.Cancel = true;
            }
        }

        private void btnOpenCloseStatistics_Click(object sender, EventArgs e)
        {
            splitContainer.Panel2Collapsed = !splitContainer.Panel2Collapsed;
            // The open button appears only while the panel is collapsed. Both buttons share this
            // handler.
            btnOpenStatistics.Visible = splitContainer.Panel2Collapsed;
        }

        private void cboxLineSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only repaints. The data for the newly chosen line is rebuilt on the next
            // PlotImageStats call.
            myChart.Invalidate();
        }
        #endregion

        /// <summary>
        /// Disposes the components container with the menu and tooltip it holds, then lets the base
        /// form dispose itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out every control, wires the event handlers and sets the starting
        /// values. These are: histogram plot selected, 20 frames to analyse with a step and minimum
        /// of 5, Y maximum 4095 with a minimum of 1, and fixed-Y controls disabled.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StatsForm));
            plotCtxMenu = new ContextMenuStrip(components);
            saveToolStripMenuItem = new ToolStripMenuItem();
            textBox1 = new TextBox();
            tb = new TextBox();
            myChart = new FastPlot();
            splitContainer = new SplitContainer();
            panel1 = new Panel();
            btnOpenStatistics = new Button();
            customPanel3 = new CustomPanel();
            gBoxStatistics = new GroupBox();
            btnCloseStatistics = new Button();
            tbPicturesCollected = new TextBox();
            lblPicturesCollected = new Label();
            tbTempNoiseDN = new TextBox();
            tbFPNppPerc = new TextBox();
            tbFPNrmsPerc = new TextBox();
            tbFPNppDN = new TextBox();
            tbFPNrmsDN = new TextBox();
            tbMeanImgDN = new TextBox();
            lblTempNoiseDN = new Label();
            lblFPNppPerc = new Label();
            lblFPNrmsPerc = new Label();
            lblFPNppDN = new Label();
            lblFPNrmsDN = new Label();
            lblMeanImgDN = new Label();
            nudPictsToAnalyse = new NumericUpDown();
            lblPicsToAnalyse = new Label();
            toolTip = new ToolTip(components);
            customPanel2 = new CustomPanel();
            gboxLineSelector = new GroupBox();
            cboxLineSelection = new ComboBox();
            groupBox1 = new GroupBox();
            nudMinYAxis = new CustomNumericUpDown();
            nudMaxYAxis = new CustomNumericUpDown();
            cbSetScaleYAxis = new CustomCheckBoxButton();
            gboxRoi = new GroupBox();
            lblHeight = new Label();
            udBoxHeight = new NumericUpDown();
            lblWidth = new Label();
            udBoxWidth = new NumericUpDown();
            lblY = new Label();
            udBoxY = new NumericUpDown();
            lblX = new Label();
            udBoxX = new NumericUpDown();
            gBoxPlotType = new GroupBox();
            rbtLinePlot = new RadioButton();
            rbtVariance = new RadioButton();
            rbtMean = new RadioButton();
            rbtHistogram = new RadioButton();
            customPanel1 = new CustomPanel();
            lblHeader = new Label();
            picBoxHeader = new PictureBox();
            plotCtxMenu.SuspendLayout();
            ((ISupportInitialize)splitContainer).BeginInit();
            splitContainer.Panel1.SuspendLayout();
            splitContainer.Panel2.SuspendLayout();
            splitContainer.SuspendLayout();
            panel1.SuspendLayout();
            customPanel3.SuspendLayout();
            gBoxStatistics.SuspendLayout();
            ((ISupportInitialize)nudPictsToAnalyse).BeginInit();
            customPanel2.SuspendLayout();
            gboxLineSelector.SuspendLayout();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)nudMinYAxis).BeginInit();
            ((ISupportInitialize)nudMaxYAxis).BeginInit();
            gboxRoi.SuspendLayout();
            ((ISupportInitialize)udBoxHeight).BeginInit();
            ((ISupportInitialize)udBoxWidth).BeginInit();
            ((ISupportInitialize)udBoxY).BeginInit();
            ((ISupportInitialize)udBoxX).BeginInit();
            gBoxPlotType.SuspendLayout();
            customPanel1.SuspendLayout();
            ((ISupportInitialize)picBoxHeader).BeginInit();
            SuspendLayout();
            //
            // plotCtxMenu
            //
            plotCtxMenu.Items.AddRange(new ToolStripItem[] { saveToolStripMenuItem });
            plotCtxMenu.Name = "plotCtxMenu";
            plotCtxMenu.Size = new Size(99, 26);
            //
            // saveToolStripMenuItem
            //
            saveToolStripMenuItem.Image = (Image)resources.GetObject("saveToolStripMenuItem.Image");
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            saveToolStripMenuItem.Size = new Size(98, 22);
            saveToolStripMenuItem.Text = "&Save";
            saveToolStripMenuItem.Click += saveToolStripMenuItem_Click;
            //
            // textBox1
            //
            textBox1.Location = new Point(145, 53);
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(79, 20);
            textBox1.TabIndex = 15;
            //
            // tb
            //
            tb.Location = new Point(145, 53);
            tb.Name = "tb";
            tb.Size = new Size(79, 20);
            tb.TabIndex = 15;
            //
            // myChart
            //
            myChart.AlternateBackColor = Color.Black;
            myChart.BackColor = Color.Black;
            myChart.BackgroundImageLayout = ImageLayout.None;
            myChart.ContextMenuStrip = plotCtxMenu;
            myChart.Dock = DockStyle.Fill;
            myChart.Font = new Font("Calibri", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            myChart.ForeColor = Color.SteelBlue;
            myChart.GridColor = Color.Gray;
            myChart.Location = new Point(0, 0);
            myChart.Margin = new Padding(10);
            myChart.Name = "myChart";
            myChart.ShowMean = true;
            myChart.ShowMouseXYPosition = true;
            myChart.ShowVariance = true;
            myChart.Size = new Size(659, 379);
            myChart.TabIndex = 0;
            myChart.Text = "Histogram of Pixel Intensities";
            myChart.XAxis.Color = Color.White;
            myChart.YAxis.Color = Color.White;
            myChart.MouseDownCoordinates += myChart_MousePlotDown;
            //
            // splitContainer
            //
            splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer.Location = new Point(220, 86);
            splitContainer.Name = "splitContainer";
            splitContainer.Panel1.Controls.Add(panel1);
            splitContainer.Panel2.Controls.Add(customPanel3);
            splitContainer.Panel2MinSize = 260;
            splitContainer.Size = new Size(934, 379);
            splitContainer.SplitterDistance = 659;
            splitContainer.SplitterWidth = 15;
            splitContainer.TabIndex = 4;
            //
            // panel1
            //
            panel1.Controls.Add(btnOpenStatistics);
            panel1.Controls.Add(myChart);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(659, 379);
            panel1.TabIndex = 1;
            //
            // btnOpenStatistics
            //
            btnOpenStatistics.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOpenStatistics.BackColor = Color.Black;
            btnOpenStatistics.BackgroundImage = Resources.arrow_left;
            btnOpenStatistics.BackgroundImageLayout = ImageLayout.Zoom;
            btnOpenStatistics.FlatAppearance.BorderSize = 0;
            btnOpenStatistics.FlatStyle = FlatStyle.Flat;
            btnOpenStatistics.ForeColor = Color.Transparent;
            btnOpenStatistics.Location = new Point(618, 6);
            btnOpenStatistics.Name = "btnOpenStatistics";
            btnOpenStatistics.Size = new Size(38, 27);
            btnOpenStatistics.TabIndex = 16;
            toolTip.SetToolTip(btnOpenStatistics, "Show real-time statistics");
            btnOpenStatistics.UseVisualStyleBackColor = false;
            btnOpenStatistics.Click += btnOpenCloseStatistics_Click;
            //
            // customPanel3
            //
            customPanel3.BackColor = Color.Transparent;
            customPanel3.Controls.Add(gBoxStatistics);
            customPanel3.Dock = DockStyle.Fill;
            customPanel3.Location = new Point(0, 0);
            customPanel3.Name = "customPanel3";
            customPanel3.Padding = new Padding(11, 10, 11, 10);
            customPanel3.Size = new Size(260, 379);
            customPanel3.TabIndex = 3;
            //
            // gBoxStatistics
            //
            gBoxStatistics.Controls.Add(btnCloseStatistics);
            gBoxStatistics.Controls.Add(tbPicturesCollected);
            gBoxStatistics.Controls.Add(lblPicturesCollected);
            gBoxStatistics.Controls.Add(tbTempNoiseDN);
            gBoxStatistics.Controls.Add(tbFPNppPerc);
            gBoxStatistics.Controls.Add(tbFPNrmsPerc);
            gBoxStatistics.Controls.Add(tbFPNppDN);
            gBoxStatistics.Controls.Add(tbFPNrmsDN);
            gBoxStatistics.Controls.Add(tbMeanImgDN);
            gBoxStatistics.Controls.Add(lblTempNoiseDN);
            gBoxStatistics.Controls.Add(lblFPNppPerc);
            gBoxStatistics.Controls.Add(lblFPNrmsPerc);
            gBoxStatistics.Controls.Add(lblFPNppDN);
            gBoxStatistics.Controls.Add(lblFPNrmsDN);
            gBoxStatistics.Controls.Add(lblMeanImgDN);
            gBoxStatistics.Controls.Add(nudPictsToAnalyse);
            gBoxStatistics.Controls.Add(lblPicsToAnalyse);
            gBoxStatistics.Dock = DockStyle.Fill;
            gBoxStatistics.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            gBoxStatistics.ForeColor = Color.WhiteSmoke;
            gBoxStatistics.Location = new Point(11, 10);
            gBoxStatistics.Name = "gBoxStatistics";
            gBoxStatistics.Padding = new Padding(20, 5, 5, 5);
            gBoxStatistics.Size = new Size(238, 359);
            gBoxStatistics.TabIndex = 1;
            gBoxStatistics.TabStop = false;
            gBoxStatistics.Text = "Statistics";
            //
            // btnCloseStatistics
            //
            btnCloseStatistics.BackgroundImage = Resources.arrow_right;
            btnCloseStatistics.BackgroundImageLayout = ImageLayout.Zoom;
            btnCloseStatistics.FlatAppearance.BorderSize = 0;
            btnCloseStatistics.FlatStyle = FlatStyle.Flat;
            btnCloseStatistics.ForeColor = Color.Transparent;
            btnCloseStatistics.Location = new Point(7, 322);
            btnCloseStatistics.Name = "btnCloseStatistics";
            btnCloseStatistics.Size = new Size(38, 27);
            btnCloseStatistics.TabIndex = 16;
            toolTip.SetToolTip(btnCloseStatistics, "Hide statistics");
            btnCloseStatistics.UseVisualStyleBackColor = false;
            btnCloseStatistics.Click += btnOpenCloseStatistics_Click;
            //
            // tbPicturesCollected
            //
            tbPicturesCollected.Location = new Point(145, 53);
            tbPicturesCollected.Name = "tbPicturesCollected";
            tbPicturesCollected.ReadOnly = true;
            tbPicturesCollected.Size = new Size(79, 20);
            tbPicturesCollected.TabIndex = 15;
            //
            // lblPicturesCollected
            //
            lblPicturesCollected.AutoSize = true;
            lblPicturesCollected.Location = new Point(12, 60);
            lblPicturesCollected.Name = "lblPicturesCollected";
            lblPicturesCollected.Size = new Size(121, 13);
            lblPicturesCollected.TabIndex = 14;
            lblPicturesCollected.Text = "Pictures Collected:";
            //
            // tbTempNoiseDN
            //
            tbTempNoiseDN.Location = new Point(124, 236);
            tbTempNoiseDN.Name = "tbTempNoiseDN";
            tbTempNoiseDN.ReadOnly = true;
            tbTempNoiseDN.Size = new Size(100, 20);
            tbTempNoiseDN.TabIndex = 13;
            //
            // tbFPNppPerc
            //
            tbFPNppPerc.Location = new Point(124, 212);
            tbFPNppPerc.Name = "tbFPNppPerc";
            tbFPNppPerc.ReadOnly = true;
            tbFPNppPerc.Size = new Size(100, 20);
            tbFPNppPerc.TabIndex = 12;
            //
            // tbFPNrmsPerc
            //
            tbFPNrmsPerc.Location = new Point(124, 188);
            tbFPNrmsPerc.Name = "tbFPNrmsPerc";
            tbFPNrmsPerc.ReadOnly = true;
            tbFPNrmsPerc.Size = new Size(100, 20);
            tbFPNrmsPerc.TabIndex = 11;
            //
            // tbFPNppDN
            //
            tbFPNppDN.Location = new Point(124, 164);
            tbFPNppDN.Name = "tbFPNppDN";
            tbFPNppDN.ReadOnly = true;
            tbFPNppDN.Size = new Size(100, 20);
            tbFPNppDN.TabIndex = 10;
            //
            // tbFPNrmsDN
            //
            tbFPNrmsDN.Location = new Point(124, 140);
            tbFPNrmsDN.Name = "tbFPNrmsDN";
            tbFPNrmsDN.ReadOnly = true;
            tbFPNrmsDN.Size = new Size(100, 20);
            tbFPNrmsDN.TabIndex = 9;
            //
            // tbMeanImgDN
            //
            tbMeanImgDN.Location = new Point(124, 116);
            tbMeanImgDN.Name = "tbMeanImgDN";
            tbMeanImgDN.ReadOnly = true;
            tbMeanImgDN.Size = new Size(100, 20);
            tbMeanImgDN.TabIndex = 8;
            //
            // lblTempNoiseDN
            //
            lblTempNoiseDN.AutoSize = true;
            lblTempNoiseDN.Location = new Point(12, 239);
            lblTempNoiseDN.Name = "lblTempNoiseDN";
            lblTempNoiseDN.Size = new Size(109, 13);
            lblTempNoiseDN.TabIndex = 7;
            lblTempNoiseDN.Text = "Temp. Noise (DN):";
            //
            // lblFPNppPerc
            //
            lblFPNppPerc.AutoSize = true;
            lblFPNppPerc.Location = new Point(12, 215);
            lblFPNppPerc.Name = "lblFPNppPerc";
            lblFPNppPerc.Size = new Size(73, 13);
            lblFPNppPerc.TabIndex = 6;
            lblFPNppPerc.Text = "FPN pp (%):";
            //
            // lblFPNrmsPerc
            //
            lblFPNrmsPerc.AutoSize = true;
            lblFPNrmsPerc.Location = new Point(12, 191);
            lblFPNrmsPerc.Name = "lblFPNrmsPerc";
            lblFPNrmsPerc.Size = new Size(79, 13);
            lblFPNrmsPerc.TabIndex = 5;
            lblFPNrmsPerc.Text = "FPN rms (%):";
            //
            // lblFPNppDN
            //
            lblFPNppDN.AutoSize = true;
            lblFPNppDN.Location = new Point(12, 167);
            lblFPNppDN.Name = "lblFPNppDN";
            lblFPNppDN.Size = new Size(79, 13);
            lblFPNppDN.TabIndex = 4;
            lblFPNppDN.Text = "FPN pp (DN):";
            //
            // lblFPNrmsDN
            //
            lblFPNrmsDN.AutoSize = true;
            lblFPNrmsDN.Location = new Point(12, 143);
            lblFPNrmsDN.Name = "lblFPNrmsDN";
            lblFPNrmsDN.Size = new Size(85, 13);
            lblFPNrmsDN.TabIndex = 3;
            lblFPNrmsDN.Text = "FPN rms (DN):";
            //
            // lblMeanImgDN
            //
            lblMeanImgDN.AutoSize = true;
            lblMeanImgDN.Location = new Point(12, 119);
            lblMeanImgDN.Name = "lblMeanImgDN";
            lblMeanImgDN.Size = new Size(103, 13);
            lblMeanImgDN.TabIndex = 2;
            lblMeanImgDN.Text = "Mean Image (DN):";
            //
            // nudPictsToAnalyse
            //
            nudPictsToAnalyse.Increment = new decimal(new int[] { 5, 0, 0, 0 });
            nudPictsToAnalyse.Location = new Point(145, 25);
            nudPictsToAnalyse.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            nudPictsToAnalyse.Name = "nudPictsToAnalyse";
            nudPictsToAnalyse.Size = new Size(79, 20);
            nudPictsToAnalyse.TabIndex = 1;
            nudPictsToAnalyse.Value = new decimal(new int[] { 20, 0, 0, 0 });
            //
            // lblPicsToAnalyse
            //
            lblPicsToAnalyse.AutoSize = true;
            lblPicsToAnalyse.Location = new Point(12, 30);
            lblPicsToAnalyse.Name = "lblPicsToAnalyse";
            lblPicsToAnalyse.Size = new Size(127, 13);
            lblPicsToAnalyse.TabIndex = 0;
            lblPicsToAnalyse.Text = "Pictures to Analyse:";
            //
            // toolTip
            //
            toolTip.IsBalloon = true;
            //
            // customPanel2
            //
            customPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            customPanel2.BackColor = Color.Transparent;
            customPanel2.Controls.Add(gboxLineSelector);
            customPanel2.Controls.Add(groupBox1);
            customPanel2.Controls.Add(gboxRoi);
            customPanel2.Controls.Add(gBoxPlotType);
            customPanel2.Location = new Point(19, 86);
            customPanel2.Margin = new Padding(10);
            customPanel2.Name = "customPanel2";
            customPanel2.Size = new Size(188, 379);
            customPanel2.TabIndex = 2;
            //
            // gboxLineSelector
            //
            gboxLineSelector.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gboxLineSelector.Controls.Add(cboxLineSelection);
            gboxLineSelector.Font = new Font("Consolas", 8.25F);
            gboxLineSelector.ForeColor = Color.WhiteSmoke;
            gboxLineSelector.Location = new Point(15, 322);
            gboxLineSelector.Name = "gboxLineSelector";
            gboxLineSelector.Size = new Size(157, 44);
            gboxLineSelector.TabIndex = 5;
            gboxLineSelector.TabStop = false;
            gboxLineSelector.Text = "Line selection";
            //
            // cboxLineSelection
            //
            cboxLineSelection.BackColor = Color.FromArgb(35, 35, 35);
            cboxLineSelection.ForeColor = Color.WhiteSmoke;
            cboxLineSelection.FormattingEnabled = true;
            cboxLineSelection.Location = new Point(23, 15);
            cboxLineSelection.Name = "cboxLineSelection";
            cboxLineSelection.Size = new Size(113, 21);
            cboxLineSelection.TabIndex = 0;
            cboxLineSelection.SelectedIndexChanged += cboxLineSelection_SelectedIndexChanged;
            //
            // groupBox1
            //
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(nudMinYAxis);
            groupBox1.Controls.Add(nudMaxYAxis);
            groupBox1.Controls.Add(cbSetScaleYAxis);
            groupBox1.Font = new Font("Consolas", 8.25F);
            groupBox1.ForeColor = Color.WhiteSmoke;
            groupBox1.Location = new Point(15, 270);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(157, 44);
            groupBox1.TabIndex = 4;
            groupBox1.TabStop = false;
            groupBox1.Text = "Fixed Y axis ";
            //
            // nudMinYAxis
            //
            nudMinYAxis.BackColor = Color.FromArgb(35, 35, 35);
            nudMinYAxis.Enabled = false;
            nudMinYAxis.Font = new Font("Consolas", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            nudMinYAxis.ForeColor = Color.WhiteSmoke;
            nudMinYAxis.Location = new Point(36, 15);
            nudMinYAxis.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            nudMinYAxis.Name = "nudMinYAxis";
            nudMinYAxis.Size = new Size(53, 22);
            nudMinYAxis.TabIndex = 10;
            nudMinYAxis.Validating += nudMinYAxis_Validating;
            //
            // nudMaxYAxis
            //
            nudMaxYAxis.BackColor = Color.FromArgb(35, 35, 35);
            nudMaxYAxis.Enabled = false;
            nudMaxYAxis.Font = new Font("Consolas", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            nudMaxYAxis.ForeColor = Color.WhiteSmoke;
            nudMaxYAxis.Location = new Point(95, 15);
            nudMaxYAxis.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            nudMaxYAxis.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudMaxYAxis.Name = "nudMaxYAxis";
            nudMaxYAxis.Size = new Size(53, 22);
            nudMaxYAxis.TabIndex = 8;
            nudMaxYAxis.Value = new decimal(new int[] { 4095, 0, 0, 0 });
            nudMaxYAxis.Validating += nudMaxYAxis_Validating;
            //
            // cbSetScaleYAxis
            //
            cbSetScaleYAxis.Appearance = Appearance.Button;
            cbSetScaleYAxis.BackColor = Color.Transparent;
            cbSetScaleYAxis.Enabled = false;
            cbSetScaleYAxis.FlatAppearance.CheckedBackColor = Color.Transparent;
            cbSetScaleYAxis.FlatStyle = FlatStyle.Flat;
            cbSetScaleYAxis.ForeColor = Color.Transparent;
            cbSetScaleYAxis.Image = (Image)resources.GetObject("cbSetScaleYAxis.Image");
            cbSetScaleYAxis.ImageChecked = Resources.apply;
            cbSetScaleYAxis.Location = new Point(7, 15);
            cbSetScaleYAxis.Name = "cbSetScaleYAxis";
            cbSetScaleYAxis.Size = new Size(22, 22);
            cbSetScaleYAxis.TabIndex = 9;
            cbSetScaleYAxis.UseVisualStyleBackColor = false;
            //
            // gboxRoi
            //
            gboxRoi.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gboxRoi.Controls.Add(lblHeight);
            gboxRoi.Controls.Add(udBoxHeight);
            gboxRoi.Controls.Add(lblWidth);
            gboxRoi.Controls.Add(udBoxWidth);
            gboxRoi.Controls.Add(lblY);
            gboxRoi.Controls.Add(udBoxY);
            gboxRoi.Controls.Add(lblX);
            gboxRoi.Controls.Add(udBoxX);
            gboxRoi.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            gboxRoi.ForeColor = Color.WhiteSmoke;
            gboxRoi.Location = new Point(15, 129);
            gboxRoi.Name = "gboxRoi";
            gboxRoi.Padding = new Padding(15, 5, 5, 5);
            gboxRoi.Size = new Size(157, 135);
            gboxRoi.TabIndex = 2;
            gboxRoi.TabStop = false;
            gboxRoi.Text = "Region of Interest";
            //
            // lblHeight
            //
            lblHeight.AutoSize = true;
            lblHeight.Location = new Point(17, 105);
            lblHeight.Name = "lblHeight";
            lblHeight.Size = new Size(43, 13);
            lblHeight.TabIndex = 8;
            lblHeight.Text = "Height";
            //
            // udBoxHeight
            //
            udBoxHeight.BackColor = Color.FromArgb(35, 35, 35);
            udBoxHeight.Font = new Font("Consolas", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            udBoxHeight.ForeColor = Color.WhiteSmoke;
            udBoxHeight.Location = new Point(73, 102);
            udBoxHeight.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            udBoxHeight.Name = "udBoxHeight";
            udBoxHeight.Size = new Size(63, 22);
            udBoxHeight.TabIndex = 7;
            //
            // lblWidth
            //
            lblWidth.AutoSize = true;
            lblWidth.Location = new Point(17, 77);
            lblWidth.Name = "lblWidth";
            lblWidth.Size = new Size(37, 13);
            lblWidth.TabIndex = 6;
            lblWidth.Text = "Width";
            //
            // udBoxWidth
            //
            udBoxWidth.BackColor = Color.FromArgb(35, 35, 35);
            udBoxWidth.Font = new Font("Consolas", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            udBoxWidth.ForeColor = Color.WhiteSmoke;
            udBoxWidth.Location = new Point(73, 74);
            udBoxWidth.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            udBoxWidth.Name = "udBoxWidth";
            udBoxWidth.Size = new Size(63, 22);
            udBoxWidth.TabIndex = 5;
            //
            // lblY
            //
            lblY.AutoSize = true;
            lblY.Location = new Point(17, 49);
            lblY.Name = "lblY";
            lblY.Size = new Size(13, 13);
            lblY.TabIndex = 4;
            lblY.Text = "Y";
            //
            // udBoxY
            //
            udBoxY.BackColor = Color.FromArgb(35, 35, 35);
            udBoxY.Font = new Font("Consolas", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            udBoxY.ForeColor = Color.WhiteSmoke;
            udBoxY.Location = new Point(73, 46);
            udBoxY.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            udBoxY.Name = "udBoxY";
            udBoxY.Size = new Size(63, 22);
            udBoxY.TabIndex = 3;
            //
            // lblX
            //
            lblX.AutoSize = true;
            lblX.Location = new Point(17, 21);
            lblX.Name = "lblX";
            lblX.Size = new Size(13, 13);
            lblX.TabIndex = 2;
            lblX.Text = "X";
            //
            // udBoxX
            //
            udBoxX.BackColor = Color.FromArgb(35, 35, 35);
            udBoxX.Font = new Font("Consolas", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            udBoxX.ForeColor = Color.WhiteSmoke;
            udBoxX.Location = new Point(73, 18);
            udBoxX.Maximum = new decimal(new int[] { int.MaxValue, 0, 0, 0 });
            udBoxX.Name = "udBoxX";
            udBoxX.Size = new Size(63, 22);
            udBoxX.TabIndex = 1;
            //
            // gBoxPlotType
            //
            gBoxPlotType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gBoxPlotType.Controls.Add(rbtLinePlot);
            gBoxPlotType.Controls.Add(rbtVariance);
            gBoxPlotType.Controls.Add(rbtMean);
            gBoxPlotType.Controls.Add(rbtHistogram);
            gBoxPlotType.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            gBoxPlotType.ForeColor = Color.WhiteSmoke;
            gBoxPlotType.Location = new Point(15, 13);
            gBoxPlotType.Name = "gBoxPlotType";
            gBoxPlotType.Padding = new Padding(20, 5, 5, 5);
            gBoxPlotType.Size = new Size(157, 110);
            gBoxPlotType.TabIndex = 0;
            gBoxPlotType.TabStop = false;
            gBoxPlotType.Text = "Plot Type";
            //
            // rbtLinePlot
            //
            rbtLinePlot.AutoSize = true;
            rbtLinePlot.Location = new Point(20, 40);
            rbtLinePlot.Name = "rbtLinePlot";
            rbtLinePlot.Size = new Size(79, 17);
            rbtLinePlot.TabIndex = 3;
            rbtLinePlot.Tag = "Line Profile: Intensity (Y) vs. Distance (X)";
            rbtLinePlot.Text = "Line Plot";
            rbtLinePlot.UseVisualStyleBackColor = true;
            //
            // rbtVariance
            //
            rbtVariance.AutoSize = true;
            rbtVariance.Location = new Point(20, 86);
            rbtVariance.Name = "rbtVariance";
            rbtVariance.Size = new Size(73, 17);
            rbtVariance.TabIndex = 2;
            rbtVariance.Tag = "Variance of Intensities (Y) along Columns (X)";
            rbtVariance.Text = "Variance";
            rbtVariance.UseVisualStyleBackColor = true;
            //
            // rbtMean
            //
            rbtMean.AutoSize = true;
            rbtMean.Location = new Point(20, 63);
            rbtMean.Name = "rbtMean";
            rbtMean.Size = new Size(103, 17);
            rbtMean.TabIndex = 1;
            rbtMean.Tag = "Mean of Intensities (Y)  along Columns (X)";
            rbtMean.Text = "Mean of Cols.";
            rbtMean.UseVisualStyleBackColor = true;
            //
            // rbtHistogram
            //
            rbtHistogram.AutoSize = true;
            rbtHistogram.Checked = true;
            rbtHistogram.Location = new Point(20, 17);
            rbtHistogram.Name = "rbtHistogram";
            rbtHistogram.Size = new Size(79, 17);
            rbtHistogram.TabIndex = 0;
            rbtHistogram.TabStop = true;
            rbtHistogram.Tag = "Histogram of Pixel Intensities";
            rbtHistogram.Text = "Histogram";
            rbtHistogram.UseVisualStyleBackColor = true;
            //
            // customPanel1
            //
            customPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            customPanel1.BackColor = Color.Transparent;
            customPanel1.Controls.Add(lblHeader);
            customPanel1.Controls.Add(picBoxHeader);
            customPanel1.Location = new Point(19, 19);
            customPanel1.Margin = new Padding(10);
            customPanel1.Name = "customPanel1";
            customPanel1.Size = new Size(1135, 47);
            customPanel1.TabIndex = 1;
            //
            // lblHeader
            //
            lblHeader.AutoSize = true;
            lblHeader.BackColor = Color.FromArgb(0, 0, 0, 0);
            lblHeader.Font = new Font("Consolas", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblHeader.ForeColor = Color.WhiteSmoke;
            lblHeader.Location = new Point(57, 14);
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new Size(153, 19);
            lblHeader.TabIndex = 19;
            lblHeader.Text = "Image Statistics";
            //
            // picBoxHeader
            //
            picBoxHeader.BackColor = Color.Transparent;
            picBoxHeader.Image = Resources.iconfinder_graphs_532641;
            picBoxHeader.Location = new Point(15, 3);
            picBoxHeader.Name = "picBoxHeader";
            picBoxHeader.Size = new Size(38, 38);
            picBoxHeader.SizeMode = PictureBoxSizeMode.CenterImage;
            picBoxHeader.TabIndex = 18;
            picBoxHeader.TabStop = false;
            //
            // StatsForm
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(70, 85, 95);
            ClientSize = new Size(1173, 484);
            Controls.Add(splitContainer);
            Controls.Add(customPanel2);
            Controls.Add(customPanel1);
            DoubleBuffered = true;
            Font = new Font("Microsoft Sans Serif", 8.25F);
            ForeColor = SystemColors.ControlText;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(620, 466);
            Name = "StatsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Load += StatsForm_Load;
            plotCtxMenu.ResumeLayout(false);
            splitContainer.Panel1.ResumeLayout(false);
            splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer).EndInit();
            splitContainer.ResumeLayout(false);
            panel1.ResumeLayout(false);
            customPanel3.ResumeLayout(false);
            gBoxStatistics.ResumeLayout(false);
            gBoxStatistics.PerformLayout();
            ((ISupportInitialize)nudPictsToAnalyse).EndInit();
            customPanel2.ResumeLayout(false);
            gboxLineSelector.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            ((ISupportInitialize)nudMinYAxis).EndInit();
            ((ISupportInitialize)nudMaxYAxis).EndInit();
            gboxRoi.ResumeLayout(false);
            gboxRoi.PerformLayout();
            ((ISupportInitialize)udBoxHeight).EndInit();
            ((ISupportInitialize)udBoxWidth).EndInit();
            ((ISupportInitialize)udBoxY).EndInit();
            ((ISupportInitialize)udBoxX).EndInit();
            gBoxPlotType.ResumeLayout(false);
            gBoxPlotType.PerformLayout();
            customPanel1.ResumeLayout(false);
            customPanel1.PerformLayout();
            ((ISupportInitialize)picBoxHeader).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// A list of (x, y) points that tracks the largest y, which is used as the top of the
        /// automatic Y axis.
        /// </summary>
        private class Serie : ICollection<Tuple<int, float>>
        {
            /// <summary>
            /// Entries keep insertion order, which is the order DrawCurve receives them through the
            /// enumerator.
            /// </summary>
            private List<Tuple<int, float>> lst;
            /// <summary>
            /// Stays at negative infinity while the series is empty.
            /// </summary>
            private float yMax = float.NegativeInfinity;

            public Serie()
            {
                lst = new List<Tuple<int, float>>();
            }

            public Serie(int capacity)
            {
                lst = new List<Tuple<int, float>>(capacity);
            }

            public float Max => yMax;

            public int Count => lst.Count;

            public bool IsReadOnly => false;

            public IEnumerator<Tuple<int, float>> GetEnumerator()
            {
                return lst.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            /// <summary>
            /// Raises yMax when the new y is larger. Adding never lowers it.
            /// </summary>
            public void Add(Tuple<int, float> item)
            {
                lst.Add(item);

                if (item.Item2 > yMax)
                {
                    yMax = item.Item2;
                }
            }

            public bool Remove(Tuple<int, float> item)
            {
                bool removed = lst.Remove(item);

                // A full rescan is needed only when the removed point held the maximum. Emptying
                // the series restores negative infinity.
                if (removed && yMax == item.Item2)
                {
                    yMax = lst.Count > 0 ? lst.Max(entry => entry.Item2) : float.NegativeInfinity;
                }

                return removed;
            }

            /// <summary>
            /// Resets yMax together with the list, so a cleared series matches a new one.
            /// </summary>
            public void Clear()
            {
                lst.Clear();
                yMax = float.NegativeInfinity;
            }

            public bool Contains(Tuple<int, float> item)
            {
                return lst.Contains(item);
            }

            public void CopyTo(Tuple<int, float>[] array, int arrayIndex)
            {
                lst.CopyTo(array, arrayIndex);
            }
        }

        public enum Line
        {
            Top,
            Bottom
        }
    }
}
