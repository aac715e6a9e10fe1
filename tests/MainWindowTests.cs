using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using Ralveto.Controls;
using Ralveto.Controls.Charting;
using Ralveto.Controls.Charting.Events;
using Ralveto.Imaging;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The main window's jobs, each through the handler its control runs, on the simulated board
    /// with 5K RGB frames of 4 rows.
    /// </summary>
    [Collection("DriverStack")]
    public class MainWindowTests : IClassFixture<MainWindowHarness>
    {
        private readonly MainWindowHarness w;
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public MainWindowTests(MainWindowHarness w)
        {
            this.w = w;
            Directory.CreateDirectory(dir);
            if (!w.Wrapper.CameraController.IsCapturing)
                w.Call("btnPlay_Click");
            w.Frames();
        }

        private void TestPattern(bool on)
        {
            if (w.Wrapper.Driver.IsLiveMode == on)
                w.Call("btnTestMode_Click");
            w.Frames();
        }

        private void Plots()
        {
            if (w.Get<SplitContainer>("splitContainer1").Panel2Collapsed)
                w.Call("btnExpandBottom_Click");
            w.Frames();
        }

        private FastPlot Plot(string name) => w.Get<FastPlot>(name);

        /// <summary>
        /// Runs a context menu item as if the menu had been opened on the plot by a right click,
        /// which in Mono's WinForms sets the menu's source control through SetSourceControl.
        /// </summary>
        private void PlotMenu(string plot, string item, string handler)
        {
            var menu = w.Get<ContextMenuStrip>(plot.StartsWith("line") ? "linePlotCtxMenu" : "histogramCtxMenu");
            w.Ui(() => typeof(ContextMenuStrip).GetMethod("SetSourceControl", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(menu, new object[] { Plot(plot) }));
            w.Call(handler, w.Get<ToolStripItem>(item));
        }

        /// <summary>The file's bytes once its writer has closed it.</summary>
        private static byte[] Closed(string path)
        {
            byte[] bytes = null;
            FormsDialogs.WaitFor(() =>
            {
                try
                {
                    bytes = File.ReadAllBytes(path);
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            });
            return bytes;
        }

        private string Text(string label) => w.Ui(() => w.Get<Label>(label).Text);

        [Fact]
        public void CapturedImagesArePgmAndCsvFilesNamedWithSensorSerialTapAndIndex()
        {
            TestPattern(true);
            w.Ui(() =>
            {
                w.Get<NumericUpDown>("nudNumImages").Value = 3;
                w.Get<TextBox>("txtOutFolder").Text = dir;
                w.Get<TextBox>("txtSerialNumber").Text = "SN1";
                w.Get<RadioButton>("rdbSaveAsPGMCSV").Checked = true;
            });

            w.Call("btnCapture_Click");
            FormsDialogs.WaitFor(() => !FormsDialogs.LockedUI && Directory.GetFiles(dir, "*.csv").Length == 3);

            // The test pattern gives three equal frames, still saved as three files.
            for (var i = 0; i < 3; i++)
            {
                var pgm = File.ReadAllBytes(Path.Combine(dir, $"_4LS_5K_RGB_SN1_Top_{i}.pgm"));
                var csv = File.ReadAllLines(Path.Combine(dir, $"_4LS_5K_RGB_SN1_Top_{i}.csv"));
                Assert.Equal("P5\n5152 4\n4095\n\0\0\0\u0001", Encoding.ASCII.GetString(pgm, 0, 19));
                Assert.Equal(15 + 5152 * 4 * 2, pgm.Length);
                Assert.Equal(6, csv.Length);
                Assert.Equal("Image data.", csv[0]);
                Assert.StartsWith("Y;0;1;2;", csv[1]);
                Assert.StartsWith("Row_1;64;65;", csv[3]);
            }
            TestPattern(false);
        }

        [Theory]
        [InlineData("rbAvi", ".avi")]
        [InlineData("rbAwVideo", ".awvideo")]
        public void RecordingWritesTheFramesUntilStoppedAlsoAfterACancelledSaveAs(string format, string extension)
        {
            w.Ui(() => w.Get<RadioButton>(format).Checked = true);
            // Cancel in the Save As dialog first: the next click asks again.
            w.NextFile = null;
            w.Call("btnRecord_Click");
            w.NextFile = Path.Combine(dir, "video" + extension);

            w.Call("btnRecord_Click");
            w.Frames(3);
            w.Call("btnRecord_Click");
            var file = Closed(w.NextFile);

            if (extension == ".avi")
            {
                var avi = file;
                var frames = BitConverter.ToInt32(avi, 48);
                Assert.Equal("RIFF", Encoding.ASCII.GetString(avi, 0, 4));
                Assert.Equal("AVI ", Encoding.ASCII.GetString(avi, 8, 4));
                Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
                Assert.Equal(new[] { 5152, 4 }, new[] { BitConverter.ToInt32(avi, 64), BitConverter.ToInt32(avi, 68) });
                Assert.Equal("idx1", Encoding.ASCII.GetString(avi, avi.Length - 8 - 16 * frames, 4));
                Assert.InRange(frames, 2, 100);
            }
            else
            {
                const string header = "P5\n5152 4\n4095\n";
                var frames = file.Length / (header.Length + 5152 * 4 * 2);
                Assert.Equal(0, file.Length % (header.Length + 5152 * 4 * 2));
                Assert.InRange(frames, 2, 100);
                Assert.Equal(frames, Regex.Matches(Encoding.ASCII.GetString(file), header).Count);
            }
            Assert.Equal("Capture", w.Ui(() => w.Get<Button>("btnRecord").Text));
        }

        [Fact]
        public void ZoomFollowsTheButtonsTheKeysAndDoubleClicks()
        {
            var display = w.Get<DisplayAdapter>("myDisplay");
            Func<int> width = () => w.Ui(() => display.AutoScrollMinSize.Width);
            var widths = new[]
            {
                Run(() => w.Call("btnZoomIn_Click"), width),
                Run(() => w.Key(Keys.Control | Keys.Subtract), width),
                Run(() => w.Key(Keys.Control | Keys.Oemplus), width),
                Run(() => w.Call("myDisplay_DoubleClick", display, new MouseEventArgs(MouseButtons.Right, 2, 10, 1, 0)), width),
                Run(() => w.Call("myDisplay_DoubleClick", display, new MouseEventArgs(MouseButtons.Left, 2, 10, 1, 0)), width),
                Run(() => w.Call("btnZoomOut_Click"), width),
            };

            Assert.Equal(new[] { 10304, 5152, 10304, 5152, 10304, 5152 }, widths);
        }

        private static int Run(Action action, Func<int> result)
        {
            action();
            return result();
        }

        [Fact]
        public void ClickOnAPlotScrollsTheImageToThatColumn()
        {
            var display = w.Get<DisplayAdapter>("myDisplay");

            w.Call("linePlot_MouseDownCoordinates", Plot("linePlot0"), new MouseDownCoordinatesEventArgs(MouseButtons.Left, 1, 4000, 0));
            var scrolled = w.Ui(() => display.HorizontalScroll.Value + display.ClientRectangle.Width / 2);
            w.Call("linePlot_MouseDownCoordinates", Plot("linePlot0"), new MouseDownCoordinatesEventArgs(MouseButtons.Left, 1, 0, 0));

            Assert.Equal(4000, scrolled);
            Assert.Equal(0, w.Ui(() => display.HorizontalScroll.Value));
        }

        [Fact]
        public void FullScreenOpensOnCtrlFAndTheWindowGoesOnAfterwards()
        {
            w.Key(Keys.Control | Keys.F);
            w.Frames();

            Assert.Equal("Full screen", w.Captions.Last());
            Assert.True(w.Field<System.Threading.ManualResetEventSlim>("_canDisplayImage").IsSet);
        }

        [Fact]
        public void RegionOfInterestCropsThePlotsAndResetGivesTheFullWidth()
        {
            Plots();

            // A first pixel past the length left over: the plots end at the last column.
            w.Ui(() => w.Form.XMin = 2000);
            w.Frames();
            var cropped = Plot("linePlot0").XAxis.MaxValue;
            // A first pixel past the width, as the box passes each keystroke on: the frames go on.
            w.Ui(() => w.Form.XMin = 99999);
            w.Frames();
            w.Call("btnResetRegionOfInterest_Click");
            w.Frames();

            Assert.Equal(3151, cropped);
            Assert.Equal(5151, Plot("linePlot0").XAxis.MaxValue);
            Assert.Equal(new[] { 0, 5152 }, new[] { w.Form.XMin, w.Form.XLength });
        }

        [Fact]
        public void HeightFollowsTheFieldAndCtrlUpDownAlsoOddHeights()
        {
            var height = w.Get<NumericUpDown>("nudHeight");
            w.Ui(() => w.Get<ToolStripButton>("btnHeight").Checked = true);

            w.Ui(() => height.Value = 6);
            w.Key(Keys.Control | Keys.Up);
            w.Frames(3);
            var odd = w.Form.ImageHeight;
            var rows = w.Ui(() => w.Get<DisplayAdapter>("myDisplay").Image.Height);
            w.Key(Keys.Control | Keys.Down);
            w.Ui(() => height.Value = 4);

            Assert.Equal(7, odd);
            Assert.Equal(6, rows);
            Assert.Equal(4, w.Form.ImageHeight);
        }

        [Fact]
        public void BottomTapShowsItsLinesAndFilters()
        {
            Plots();

            w.Ui(() => w.Get<RadioButton>("rbBTM").Checked = true);
            w.Frames();
            var bottom = new[] { w.Wrapper.Driver.Tap.ToString(), Plot("linePlot0").Text, Plot("histogramPlot1").Text };
            var filters = w.Ui(() => w.Get<ListBox>("panelImageDecorators").Items.Cast<string>().ToList());
            w.Ui(() => w.Get<RadioButton>("rbTop").Checked = true);
            w.Frames();

            Assert.Equal(new[] { "Bottom", "Line Blue", "Line Green" }, bottom);
            Assert.Contains("Green Line Filter", filters);
            Assert.DoesNotContain("Red Line Filter", filters);
            Assert.Equal(Tap.Top, w.Wrapper.Driver.Tap);
            Assert.Equal("Line Mono", Plot("linePlot0").Text);
        }

        [Fact]
        public void PlotsShowBothLinesAndYAutoScaleSwitchesToTheFullRange()
        {
            Plots();
            var auto = Plot("linePlot0").YAxis.MaxValue;

            w.Call("autoScaleYAxisToolStripMenuItem_Click", w.Get<ToolStripMenuItem>("autoScaleYAxisToolStripMenuItem"));
            w.Frames();
            var full = Plot("linePlot1").YAxis.MaxValue;
            w.Call("autoScaleYAxisToolStripMenuItem_Click", w.Get<ToolStripMenuItem>("autoScaleYAxisToolStripMenuItem"));

            Assert.InRange(auto, 50, 200);
            Assert.Equal(4095, full);
            Assert.Equal(new[] { "Line Mono", "Line Red", "Line Mono" }, new[] { Plot("linePlot0").Text, Plot("linePlot1").Text, Plot("histogramPlot0").Text });
            Assert.Equal(1, Plot("histogramPlot1").YAxis.MaxValue);
        }

        [Fact]
        public void PlotIsSavedAsAnImageFile()
        {
            Plots();
            w.NextFile = Path.Combine(dir, "plot.png");

            PlotMenu("linePlot1", "saveToolStripMenuItem", "savePlotMenuItem_Click");

            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(w.NextFile).Take(4));
            Assert.Equal("Saved successfully", w.Captions.Last());
        }

        [Fact]
        public void ImageLineOfEachPlotIsSavedAsPgmOrCsv()
        {
            Plots();
            TestPattern(true);

            w.NextFile = Path.Combine(dir, "line0.pgm");
            PlotMenu("linePlot0", "saveImageToolStripMenuItem", "saveImagePlotMenuItem_Click");
            w.NextFile = Path.Combine(dir, "line1.csv");
            PlotMenu("linePlot1", "saveImageToolStripMenuItem", "saveImagePlotMenuItem_Click");
            w.NextFile = Path.Combine(dir, "histogram1.csv");
            PlotMenu("histogramPlot1", "toolStripMenuItem2", "saveImagePlotMenuItem_Click");
            TestPattern(false);

            // Line 0 of the pattern counts up from 0, line 1 from 64.
            var pgm = File.ReadAllBytes(Path.Combine(dir, "line0.pgm"));
            var csv = File.ReadAllLines(Path.Combine(dir, "line1.csv"));
            Assert.Equal("P5\n5152 1\n4095\n\0\0\0\u0001\0\u0002", Encoding.ASCII.GetString(pgm, 0, 21));
            Assert.Equal(15 + 5152 * 2, pgm.Length);
            Assert.Equal(3, csv.Length);
            Assert.StartsWith("Row_0;64;65;66;", csv[2]);
            Assert.StartsWith("Row_0;64;65;66;", File.ReadAllLines(Path.Combine(dir, "histogram1.csv"))[2]);
        }

        [Fact]
        public void DecoratorChosenFromTheListAppliesToTheLiveImage()
        {
            var list = w.Get<ListBox>("panelImageDecorators");
            Func<int> rows = () => { w.Frames(); return w.Ui(() => w.Get<DisplayAdapter>("myDisplay").Image.Height); };
            // A click selects the item in the list, then the list's handler runs.
            Action<string> click = name =>
            {
                var item = w.Ui(() =>
                {
                    var index = list.Items.IndexOf(name);
                    list.SetSelected(index, true);
                    return list.GetItemRectangle(index);
                });
                w.Call("panelImageDecorators_MouseClick", list, new MouseEventArgs(MouseButtons.Left, 1, item.X + 2, item.Y + 2, 0));
            };
            w.Ui(() => w.Get<ToolStripButton>("btnImageProcessing").Checked = true);

            click("Red Line Filter");
            var red = rows();
            click("None");

            Assert.Equal(2, red);
            Assert.Equal(4, rows());
        }

        [Fact]
        public void SupplyLevelsGoToBothSupplies()
        {
            w.Ui(() => w.Get<RadioButton>("rb17V32V").Checked = true);
            var low = new[] { w.Wrapper.Driver.VDDD, w.Wrapper.Driver.VDDA };
            var volts = w.Wrapper.Driver.ReadVoltageVDDA();
            w.Ui(() => w.Get<RadioButton>("rb18V33V").Checked = true);

            Assert.Equal(new[] { PowerLevel.Min, PowerLevel.Min }, low);
            Assert.Equal(3.2, volts, 1);
            Assert.Equal(PowerLevel.Nominal, w.Wrapper.Driver.VDDA);
        }

        [Fact]
        public void ReadOutModeIsSetOnTheSensor()
        {
            w.Ui(() => w.Get<RadioButton>("rb4TO1").Checked = true);
            var mode = w.Wrapper.Driver.ReadOutMode;
            w.Ui(() => w.Get<RadioButton>("rb1TO1").Checked = true);

            Assert.Equal(ReadOutMode.Read4TO1, mode);
            Assert.Equal(ReadOutMode.Read1TO1, w.Wrapper.Driver.ReadOutMode);
        }

        [Fact]
        public void EightBitModeGivesEightBitFramesAndItsExposureAndLineRateAndEachClickInitializesItsModeOnce()
        {
            Plots();
            var twelve = Text("lblExposureTime") + Text("lblLineRate");
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);

            w.Ui(() => w.Get<RadioButton>("rb8bit").Checked = true);
            w.Frames();
            var eight = Text("lblExposureTime") + Text("lblLineRate");
            var bits = w.Field<GrayImage>("image").BitsPerPixel;
            // Camera > 12 bit mode is bound to the radios.
            w.Ui(() => w.Get<ToolStripMenuItem>("btn12BitMode").PerformClick());
            w.Frames();
            Trace.Listeners.Remove(listener);

            Assert.Equal(8, bits);
            Assert.NotEqual(twelve, eight);
            Assert.Equal(twelve, Text("lblExposureTime") + Text("lblLineRate"));
            Assert.Equal(BitMode.TwelveBit, w.Wrapper.Driver.BitMode);
            Assert.Equal(new[] { "8bit", "12bit" }, Regex.Matches(log.ToString(), "trigger_init_(\\w+)_HFR").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void TestModeSwitchesBetweenThePatternAndTheLiveImage()
        {
            Plots();

            w.Call("btnTestMode_Click");
            w.Frames();
            var pattern = w.Field<GrayImage>("image");
            var row = Enumerable.Range(0, 5).Select(x => pattern[0, x]).ToArray();
            var live = w.Wrapper.Driver.IsLiveMode;
            var checkedButton = w.Ui(() => w.Get<ToolStripButton>("btnTestMode").Checked);
            w.Call("btnTestMode_Click");

            Assert.False(live);
            Assert.True(checkedButton);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, row);
            Assert.True(w.Wrapper.Driver.IsLiveMode);
        }

        [Fact]
        public void MaxLineRateChangesTheExposureAndLineRateAndBack()
        {
            var before = Text("lblExposureTime") + Text("lblLineRate");

            w.Call("btnMaxLineRate_Click");
            w.Frames();
            var max = Text("lblExposureTime") + Text("lblLineRate");
            var isMax = w.Wrapper.Driver.IsMaxFramerate;
            w.Call("btnMaxLineRate_Click");
            w.Frames();

            Assert.True(isMax);
            Assert.StartsWith("11.334 Exp (µs)", max);
            Assert.NotEqual(before, max);
            Assert.Equal(before, Text("lblExposureTime") + Text("lblLineRate"));
        }

        [Fact]
        public void VoltageTemperatureAndPowerMeterAreShown()
        {
            var shown = w.Captions.Count;

            w.Call("btnReadVoltage_Click");
            w.Call("btnTemperature_Click");
            w.Call("btnReadPowerMeter_Click");
            FormsDialogs.WaitFor(() => w.Captions.Count == shown + 3);

            Assert.Equal(new[] { "Monitor information", "Temperature", "Power Meter" }, w.Captions.Skip(shown));
        }

        [Fact]
        public void EachLightTrackbarDrivesItsColourAlone()
        {
            Func<string, double> meter = colour => DriverStack.ReadMonitor("monitor_lpm_" + colour);
            foreach (var colour in new[] { "Red", "Green", "Blue", "Clear" })
            {
                var trackbar = w.Get<TrackBar>($"tb{colour}LightAdjustment");
                w.Ui(() => trackbar.Value = 60);
                w.Call($"tb{colour}LightAdjustment_MouseUp", trackbar, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                FormsDialogs.WaitFor(() => !FormsDialogs.LockedUI && meter(colour.ToLower()) > 300);

                var lit = new[] { "red", "green", "blue" }.Where(c => meter(c) > 300);
                Assert.Equal(colour == "Clear" ? new[] { "red", "green", "blue" } : new[] { colour.ToLower() }, lit);
            }
            var clear = w.Get<TrackBar>("tbClearLightAdjustment");
            w.Ui(() => clear.Value = 0);
            w.Call("tbClearLightAdjustment_MouseUp", clear, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            FormsDialogs.WaitFor(() => !FormsDialogs.LockedUI && meter("clear") < 100);
        }
    }

    /// <summary>
    /// Power down, power up again and exit, on a window of its own.
    /// </summary>
    [Collection("DriverStack")]
    public class MainWindowLifeTests
    {
        [Fact]
        public void StartAsksForTheSensorInitializesItAndPlaysUntilStopped()
        {
            using (var w = new MainWindowHarness())
            {
                var title = w.Ui(() => w.Form.Text);
                var hardware = w.Ui(() => w.Get<ToolStripStatusLabel>("tbConnectedHardware").Text);
                w.Call("btnStop_Click");
                w.Call("btnPlay_Click");
                w.Frames(3);
                var frames = w.Ui(() => w.Get<Label>("lblFrameCount").Text);
                w.Call("btnStop_Click");

                Assert.Equal("Select the device", w.Captions.First());
                Assert.Equal("4LS Viewer - 4LS 5K RGB", title);
                Assert.EndsWith(" / 4LS 5K RGB", hardware);
                Assert.Matches("Frame: [1-9]", frames);
                Assert.False(w.Wrapper.CameraController.IsCapturing);
            }
        }

        [Fact]
        public void PowerDownThenUpAgainAndExitPowersDown()
        {
            using (var w = new MainWindowHarness())
            {
                w.Call("btnPowerDown_Click", w.Get<ToolStripItem>("btnPowerOFF"));
                var down = w.Wrapper.Driver.IsConfigured;
                w.Call("btInitialize_Click", w.Get<ToolStripItem>("btnPowerON"));
                FormsDialogs.WaitFor(() => w.Wrapper.Driver?.IsConfigured == true && !w.Field<bool>("initiating"));
                w.Call("btnPlay_Click");
                w.Frames();
                var driver = w.Wrapper.Driver;

                w.Call("btnClose_Click");
                FormsDialogs.WaitFor(() => w.Closed);

                Assert.False(down);
                Assert.True(w.Form.IsDisposed);
                Assert.False(driver.IsConfigured);
                Assert.False(driver.IsCapturing);
            }
        }
    }
}
