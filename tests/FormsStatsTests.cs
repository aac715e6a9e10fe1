using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using _4LSOpalKellyAPI.Utilities;
using _4lsopalkellyviewer.Camera.ImageProcessing;
using _4lsopalkellyviewer.GUI;
using Ralveto.Controls.Charting;
using Xunit;
using static Program.Tests.FormsDialogs;

namespace Program.Tests
{
    /// <summary>
    /// The Statistics window, opened from the main window's Statistics button, fed with frames of the
    /// simulated board as the main window feeds it.
    /// </summary>
    [Collection("DriverStack")]
    public class FormsStatsTests
    {
        private StatsForm stats;
        private DriverStackWrapper wrapper;

        private void WithStatistics(Action test) => WithWindow(() =>
        {
            MainForm main = MainWindowWithBoard(SensorFamily._4LS_5K_RGB);
            wrapper = Field<DriverStackWrapper>(main, "dsWrapper");
            DriverStack.SetCounter("counter_number_of_frames", 4);
            wrapper.CameraController.Height = 8;
            return main;
        }, "btnStatistics_Click", StatsForm.GetInstance, opened =>
        {
            stats = opened;
            test();
        }, opened => opened.Close());

        private FourLSVisualDecorator Frame() => new FourLSVisualDecorator(wrapper.Driver.GrabImage(), SensorFamily.CurrentSensor, Tap.Top);

        [Fact]
        public void EachPlotTypeChartsTheSelectedLineOfTheFrame()
        {
            WithStatistics(() =>
            {
                var chart = Field<FastPlot>(stats, "myChart");
                var frame = Frame();
                var line = new LineSelector(frame, frame.Line0Description);

                var plots = new[] { "rbtHistogram", "rbtLinePlot", "rbtMean", "rbtVariance" }.Select(plot =>
                {
                    Field<RadioButton>(stats, plot).Checked = true;
                    stats.PlotImageStats(frame);
                    return new { chart.Text, XMax = chart.XAxis.MaxValue, YMax = chart.YAxis.MaxValue };
                }).ToList();

                double maxColumnMean = Enumerable.Range(0, line.Width).Max(x => Enumerable.Range(0, line.Height).Average(y => line[y, x]));
                Assert.Equal(4, plots.Select(p => p.Text).Distinct().Count());
                Assert.All(plots, p => Assert.EndsWith("Line " + frame.Line0Description, p.Text));
                Assert.Equal(new[] { 4095f, 1f }, new[] { plots[0].XMax, plots[0].YMax });
                Assert.Equal(line.Width - 1, plots[2].XMax);
                Assert.Equal(maxColumnMean, plots[2].YMax, 3);
            });
        }

        [Fact]
        public void StatisticsPanelGivesMeanFixedPatternAndTemporalNoiseOfTheFrames()
        {
            WithStatistics(() =>
            {
                Call(stats, "btnOpenCloseStatistics_Click", null, EventArgs.Empty);
                Field<NumericUpDown>(stats, "nudPictsToAnalyse").Value = 5;

                var lines = Enumerable.Range(0, 5).Select(i =>
                {
                    var frame = Frame();
                    stats.PlotImageStats(frame);
                    return new LineSelector(frame, frame.Line0Description);
                }).ToList();

                int width = lines[0].Width, height = lines[0].Height;
                var pixels = Enumerable.Range(0, height).SelectMany(y => Enumerable.Range(0, width).Select(x => lines.Select(l => (double)l[y, x]).ToList())).ToList();
                var means = pixels.Select(p => p.Average()).ToList();
                double mean = means.Average();
                double fpnRms = Math.Sqrt(means.Sum(m => (m - mean) * (m - mean)) / (means.Count - 1));
                double temporal = Math.Sqrt(pixels.Average(p => p.Sum(v => (v - p.Average()) * (v - p.Average())) / (p.Count - 1)));
                double Shown(string box) => double.Parse(Field<TextBox>(stats, box).Text.TrimEnd('%'));
                Assert.InRange(Shown("tbMeanImgDN"), mean - 0.5, mean + 0.5);
                Assert.InRange(Shown("tbFPNrmsDN"), fpnRms - 0.2, fpnRms + 0.2);
                Assert.InRange(Shown("tbFPNrmsPerc"), fpnRms / mean * 100 - 0.2, fpnRms / mean * 100 + 0.2);
                Assert.InRange(Shown("tbTempNoiseDN"), temporal * 0.95, temporal * 1.05);
            });
        }

        [Fact]
        public void SavedChartIsAPngImageAndAFolderThatIsMissingIsReported()
        {
            WithStatistics(() =>
            {
                string file = Path.Combine(Path.GetTempPath(), $"FormsStats_{Guid.NewGuid():N}.png");
                try
                {
                    stats.PlotImageStats(Frame());

                    var captions = Answer(() => Call(stats, "saveToolStripMenuItem_Click", null, EventArgs.Empty), file, "OK");
                    var missing = Answer(() => Call(stats, "saveToolStripMenuItem_Click", null, EventArgs.Empty), Path.Combine(file + "_missing", "chart.png"), "OK");

                    Assert.Equal(new[] { "Save Chart", "The operation was successfull" }, captions);
                    Assert.Equal(new[] { "Save Chart", "Save Image Operation Failed" }, missing);
                    Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
                }
                finally
                {
                    File.Delete(file);
                }
            });
        }
    }
}
