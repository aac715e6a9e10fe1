using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using _4LSOpalKellyAPI.Camera;
using _4LSOpalKellyAPI.Model;
using _4lsopalkellyviewer.GUI;
using _4lsopalkellyviewer.Tests;
using SensorTestFramework.Events;
using SensorTestFramework.Storage;
using SensorTestFramework.TestSystem;
using Xunit;
using static Program.Tests.FormsDialogs;

namespace Program.Tests
{
    /// <summary>
    /// The calibration run as the main window starts it (after its confirmation box), the shipped
    /// scripts and the light calibrator, on the simulated board. Message boxes are answered OK and
    /// their captions kept in <see cref="boxes"/>.
    /// </summary>
    [Collection("DriverStack")]
    public class CalibrationTests : IDisposable
    {
        /// <summary>The scripts shipped beside the exe (the test host's base directory is elsewhere).</summary>
        private static readonly string scripts = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "scripts");
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly List<string> boxes = new List<string>();

        static CalibrationTests()
        {
            // StorageDirectory roots its folder in %USERPROFILE%, read once.
            if (Environment.GetEnvironmentVariable("USERPROFILE") == null)
                Environment.SetEnvironmentVariable("USERPROFILE", Path.Combine(Path.GetTempPath(), "stf-tests"));
            // A run ends with a system sound. Mono plays it through ALSA, and where there is no sound
            // card it never ends: a pool thread spins on it for good, and the pool then adds no thread
            // for the frames that later tests wait on. ALSA's default device is made a null one.
            var alsa = Path.Combine(Path.GetTempPath(), "asound-null.conf");
            File.WriteAllText(alsa, "pcm.!default { type null }");
            Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", alsa);
        }

        public CalibrationTests()
        {
            // The window's thread: awaits come back to it through its messages (see KeepingContext).
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(new ControlContext());
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>The main window after the device selection: the board initialized and the sensor's script loaded.</summary>
        private static MainForm Open(SensorFamily sensor, string script)
        {
            var form = MainWindowWithBoard(sensor);
            Call(form, "InitializeTestEngine");
            Field<TestEngine>(form, "testEngine").LoadScript(Path.Combine(scripts, script));
            return form;
        }

        /// <summary>btnRun_Click past its confirmation: light source and power meter, then the run; returns the run folder.</summary>
        private DirectoryInfo Run(MainForm form, string serial, BitMode mode, Action<ProgressMessageEventArgs> progress = null)
        {
            var wrapper = Field<DriverStackWrapper>(form, "dsWrapper");
            wrapper.Driver.SetBitMode(mode);
            Field<TextBox>(form, "txtSerialNumber").Text = serial;
            wrapper.CameraController.StopCapture();
            WaitFor(wrapper.InitializeLightController());
            WaitFor(wrapper.InitializePowerMeter());
            if (progress != null)
                Field<TestEngine>(form, "testEngine").ProgressMessage += (s, e) => form.BeginInvoke(progress, e);

            boxes.AddRange(Answer(() =>
            {
                Call(form, "RunTests");
                WaitFor(() => !LockedUI);
            }));
            return StorageDirectory.Singleton.DirectoryInfo.GetDirectories($"{SensorFamily.CurrentSensor.SystemName}-{serial}__*").Single();
        }

        /// <summary>The CSV report: column name to the lower limit, upper limit and result cells.</summary>
        private static Dictionary<string, string[]> Csv(DirectoryInfo run)
        {
            var rows = File.ReadAllLines(run.GetFiles("*.csv").Single().FullName).Select(l => l.Split(',')).ToArray();
            return rows[0].Select((name, i) => new { name, cells = rows.Skip(1).Select(r => r[i]).ToArray() }).ToDictionary(c => c.name, c => c.cells);
        }

        private static bool Toast(string text) =>
            Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.Cast<Control>()).Any(c => c.Text.Contains(text));

        [Theory]
        [InlineData(BitMode.TwelveBit, "12Bit", "8Bit", 2048)]
        [InlineData(BitMode.EightBit, "8Bit", "12Bit", 128)]
        public void RunCalibratesOffsetAndGainOfTheBitModeAndReportsIt(BitMode mode, string bits, string otherBits, int lit)
        {
            var titles = new List<string>();
            var form = Open(SensorFamily._4LS_5K_RGB, "4LS-5K-RGB.xml");
            form.TextChanged += (s, e) => titles.Add(form.Text);

            var serial = $"SN{bits}-{DateTime.Now.Ticks}";
            var run = Run(form, serial, mode);

            var csv = Csv(run);
            var log = File.ReadAllText(run.GetFiles("Test_Log.txt").Single().FullName);
            var records = StdfFile.Read(run.GetFiles("*.stdf").Single().FullName);
            // PRR: head, site, flags and test count, then the hard bin (1 = pass).
            var prr = records.Single(r => r.Item1 == 5 && r.Item2 == 20).Item3;
            prr.ReadBytes(5);
            var offsets = csv.Where(c => c.Key.StartsWith($"Value [Offset Adjusment {bits}")).Select(c => c.Value).ToList();
            var gains = csv.Where(c => c.Key.StartsWith("Value [Gain") && c.Key.Contains(bits)).Select(c => c.Value).ToList();
            var driver = Field<DriverStackWrapper>(form, "dsWrapper").Driver;
            // The light is left at the last line's step: the bottom tap's line 1 (row 1).
            var image = driver.GrabImage();
            form.Dispose();

            Assert.Empty(boxes);
            Assert.Contains($"Global test score for _4LS_5K_RGB-{serial}: Pass", log);
            Assert.StartsWith("DRADEREX508120002.4LSUS_NA_VALI_", run.GetFiles("*.csv").Single().Name);
            Assert.Equal("Pass", csv["Total Score"][2]);
            Assert.Equal(2, offsets.Count);
            Assert.Equal(8, gains.Count);
            Assert.All(offsets.Concat(gains), c => Assert.InRange(int.Parse(c[2]), int.Parse(c[0]), int.Parse(c[1])));
            Assert.All(csv.Where(c => c.Key.Contains(otherBits) && c.Key.StartsWith("Value")), c => Assert.Equal("", c.Value[2]));
            Assert.Equal(new[] { int.Parse(offsets[0][2]), int.Parse(offsets[1][2]) },
                new[] { "top", "btm" }.Select(t => (int)DriverStack.ReadRegister($"regbus_sensor_spi_{t}_all", "BLOReg")));
            Assert.Equal(int.Parse(gains[6][2]), (int)DriverStack.ReadRegister("regbus_sensor_spi_btm_A", "AGL1Reg"));
            Assert.Equal(1, prr.ReadUInt16());
            Assert.InRange(Enumerable.Range(16, 2560).Average(x => image[1, x]), lit * 0.97, lit * 1.03);
            Assert.Contains(titles, t => t.EndsWith(" [50%]"));
            Assert.False(form.Text.EndsWith("%]"));
            Assert.True(Toast($"Calibration on _4LS_5K_RGB - {serial} completed with score - Pass"));
            Assert.Empty(Application.OpenForms.OfType<LoadingScreen>());
        }

        [Fact]
        public void StopTestCancelsTheRunWhichStillReportsAndUnlocksTheWindow()
        {
            var form = Open(SensorFamily._4LS_5K_RGB, "4LS-5K-RGB.xml");
            var stop = Field<ToolStripStatusLabel>(form, "btnStopTest");

            var run = Run(form, $"SNstop-{DateTime.Now.Ticks}", BitMode.TwelveBit, e =>
            {
                if (e.Message == "Calibrating gain...") stop.PerformClick();
            });

            var csv = Csv(run);
            var log = File.ReadAllText(run.GetFiles("Test_Log.txt").Single().FullName);
            form.Dispose();

            Assert.Equal(new[] { "Error" }, boxes);
            Assert.Contains("Exiting test prematurely: Test canceled by the user", log);
            Assert.Equal("Fail", csv["Total Score"][2]);
            Assert.NotEqual("", csv["Value [Offset Adjusment 12Bit - Tap 1]"][2]);
            Assert.All(csv.Where(c => c.Key.StartsWith("Value [Gain")), c => Assert.Equal("", c.Value[2]));
            Assert.True(Toast("completed with score - Fail"));
            Assert.Empty(Application.OpenForms.OfType<LoadingScreen>());
        }

        [Fact]
        public void MessageTheEngineRaisesFromItsThreadReturnsTheAnswer()
        {
            using (var form = new MainForm())
            {
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                var message = new MessageEventArgs("Go on with the next line?") { Title = "Light", Buttons = MessageBoxButtons.YesNo };
                var reply = DialogResult.None;

                // The engine's thread reads the reply as soon as the handler returns.
                boxes.AddRange(Answer(() => WaitFor(Task.Run(() =>
                {
                    Call(form, "testEngine_UserMessage", null, message);
                    reply = message.Result;
                })), "Yes"));

                Assert.Equal(new[] { "Light" }, boxes);
                Assert.Equal(DialogResult.Yes, reply);
            }
        }

        [Fact]
        public void EveryMappedSensorHasAScriptTheSchemaAcceptsAndABrokenOneIsRefused()
        {
            var mapping = (System.Collections.Specialized.StringCollection)ViewerSettings["DeviceScriptMapping"];
            var engine = new TestEngine();
            var broken = Path.Combine(Path.GetTempPath(), "broken-script.xml");
            // The 8-bit step turned into a second 12-bit step at 50 %.
            File.WriteAllText(broken, File.ReadAllText(Path.Combine(scripts, "4LS-5K-RGB.xml")).Replace("BitDepth=\"8\"", "BitDepth=\"12\""));

            foreach (var entry in mapping)
                engine.LoadScript(Path.Combine(scripts, entry.Split(';')[1]));
            Assert.Throws<InvalidDataException>(() => engine.LoadScript(broken));

            Assert.Equal(7, mapping.Count);
            Assert.Equal(mapping.Cast<string>().Select(m => m.Split(';')[1]).OrderBy(f => f), Directory.GetFiles(scripts).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Throws<InvalidOperationException>(() => engine.ExecuteTests(null, null, null, new Traceability(), SensorFamily._4LS_5K_RGB, null, false));
        }

        [Fact]
        public void LightCalibrationHoldsItsFormOpenAndWritesTheFoundLevelsIntoEveryScriptWhichThenLoads()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), $"light-{DateTime.Now.Ticks}", "scripts"));
            foreach (var file in Directory.GetFiles(scripts))
                File.Copy(file, Path.Combine(folder.FullName, Path.GetFileName(file)));
            var script = Path.Combine(folder.FullName, "4LS-5K-RGB.xml");
            var xml = XDocument.Load(script);
            foreach (var setpoint in xml.Descendants().Where(x => (string)x.Attribute("BitDepth") == "12").Descendants().Attributes("Setpoint"))
                setpoint.Value = "10";
            xml.Save(script);
            var main = MainWindowWithBoard(SensorFamily._4LS_5K_RGB);
            new TestEngine().LoadScript(script);
            // As a calibration run leaves it: one line pair per frame.
            DriverStack.SetCounter("counter_number_of_frames", 1);

            var form = new LightCalibratorForm(Field<DriverStackWrapper>(main, "dsWrapper"));
            var passed = false;
            boxes.AddRange(Answer(() =>
            {
                form.Show();
                var calibrate = Field<Button>(form, "btnCalibrate");
                WaitFor(() => calibrate.Enabled);
                calibrate.PerformClick();
                // Closing is refused while it runs, and allowed once it has ended.
                form.Close();
                Assert.False(form.IsDisposed);
                WaitFor(() => Field<Label>(form, "lblCalibrationDone").Visible);
                passed = Field<PictureBox>(form, "pbPass").Visible;
                form.Close();
            }));
            main.Dispose();

            Assert.True(form.IsDisposed);
            Assert.Empty(boxes);
            Assert.True(passed);
            Assert.Equal(7, folder.GetFiles().Length);
            foreach (var file in folder.GetFiles())
            {
                new TestEngine().LoadScript(file.FullName);
                var calibration = XDocument.Load(file.FullName).Root.Elements().Single(x => x.Name.LocalName == "LightCalibration");
                var steps = calibration.Elements().ToDictionary(x => (string)x.Attribute("BitDepth"));
                Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), (string)calibration.Attribute("LastCalibration"));
                Assert.All(steps["12"].Elements().First().Elements(), c => Assert.InRange((int)c.Attribute("Setpoint"), 58, 66));
                Assert.All(steps["12"].Elements().Last().Elements(), c => Assert.InRange((int)c.Attribute("Setpoint"), 450, 530));
                Assert.All(steps["8"].Elements().First().Elements(), c => Assert.Equal(86, (int)c.Attribute("Setpoint")));
            }
        }
    }
}
